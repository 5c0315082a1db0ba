/*
 * Serializable persistent record for one chunk. It passes "MapChunk" plus the chunk ID to its base
 * and holds the generation type, a filling material and per-voxel values.
 */
using System.Collections.Generic;
using UnityEngine;
using VoxelEngine.Persistence;

[System.Serializable]
public class MapChunkData : persistentData
{
    public Vector3Int ChunkID;
    public GenerationType generatedAs;

    public VoxelValue fillingMaterial = new VoxelValue(0, 0);
    public Dictionary<Vector3Int, VoxelValue> mapValues = new Dictionary<Vector3Int, VoxelValue>();

    public MapChunkData(Vector3Int chunkId) : base("MapChunk" + chunkId)
    {
        ChunkID = chunkId;
    }
}
