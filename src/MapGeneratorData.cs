using System;
using VoxelEngine;
using VoxelEngine.Persistence;

/// <summary>
/// Persistent configuration of the MapGenerator, which is saved and loaded together with the map.
/// </summary>
[Serializable]
public class MapGeneratorData : persistentData
{
    public int chunkCount;
    /// <summary>
    /// These defaults give 32 voxels of 0.5 per axis, so a chunk is 16 world units wide.
    /// </summary>
    public int voxelQuantityOption = 32;
    public float voxelSideLenghtOption = 0.5f;
    public GenerationType generateFrom = GenerationType.heightMap;
    /// <summary>
    /// Index 0 is the noise scale and index 1 the magnitude, as LandscapeNoise expects them.
    /// </summary>
    public float[] NoiseOptions = new float[] { 50f, 25f };

    public MapGeneratorData(GenerationType generateFrom) : base("MapGenerator")
    {
        this.generateFrom = generateFrom;
    }
}
