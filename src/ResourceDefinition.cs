/*
 * Asset for a spawnable resource: a prefab, a list of materialOccurence integers and a spawn
 * probability defaulting to 0.2.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "ResourceDefinition", menuName = "VoxelEngine/ResourceDefinition", order = 1)]
public class ResourceDefinition : ScriptableObject
{
    public GameObject preset;
    public List<int> materialOccurence = new List<int>();
    public float spawnProbability = 0.2f;
}
