using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Scriptable-object, which stores material properties and will be serialized into a File and loaded into the other classes, requesting its content.
/// </summary>
[Serializable]
[CreateAssetMenu(fileName = "Materiallibrary", menuName = "VoxelEngine/Materiallibrary", order = 1)]
public class VoxelMaterialLibrary : ScriptableObject
{
    /// <summary>
    /// List of MaterialProperties, which are a less crude way to work with materialindexes, which are byte-values.
    /// </summary>
    public List<MaterialProperty> materials = new List<MaterialProperty>();
}
