using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scriptable-object line interface to be created in the project.
/// It can store material profiles and depth profiles, from which the MapGenerator can generate noise and values.
/// </summary>
[CreateAssetMenu(fileName = "MapProfile", menuName = "VoxelEngine/MapProfile", order = 1)]
public class MapProfile : ScriptableObject
{
    /// <summary>
    /// These settings control how materials are layered on top of each other.
    /// </summary>
    public List<byte> voxelMaterial = new List<byte>();
    /// <summary>
    /// These settings control how materials are layered on top of each other.
    /// </summary>
    public List<int> materialThickness = new List<int>();

    /// <summary>
    /// Get a material index, which is matching with the desired depth profile, which is also available in the same profile.
    /// </summary>
    /// <param name="depth"></param>
    /// <returns></returns>
    public byte getMaterialByDepth(int depth)
    {
        // A depth of zero or less, meaning the surface or air, always uses the first material; an
        // empty list would throw here.
        if (depth <= 0)
        {
            return voxelMaterial[0];
        }

        int residualThickness = 0;
        for (int i = 0; i < voxelMaterial.Count; i++)
        {
            // The thicknesses add up, so thicknesses 2 and 5 cover depth 1 with the first material
            // and depths 2 to 6 with the second; materialThickness must be at least as long as
            // voxelMaterial.
            residualThickness += materialThickness[i];
            if (depth< residualThickness)
            {
                return voxelMaterial[i];
            }
        }

        // Depths beyond all layers use the last material.
        return voxelMaterial[^1];
    }
}
