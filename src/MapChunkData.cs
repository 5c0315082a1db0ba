using System.Collections.Generic;
using UnityEngine;
using VoxelEngine.Persistence;

[System.Serializable]
public class MapChunkData : persistentData
{
    /// <summary>
    /// A static counter gives each chunk's persistence key a different number. The numbering
    /// follows creation order within a session, not the chunk id.
    /// </summary>
    static int count = 0;

    public Vector3Int ChunkID;
    public GenerationType generatedAs;

    public VoxelValue fillingMaterial = new VoxelValue(0, 0);
    public Dictionary<Vector3Int, VoxelValue> mapValues = new Dictionary<Vector3Int, VoxelValue>();

    public MapChunkData(Vector3Int chunkId) : base("MapChunk" + count)
    {
        count++;
        ChunkID = chunkId;
    }
}
