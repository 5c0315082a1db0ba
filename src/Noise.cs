/*
 * Sums two Perlin layers sampled at the grid point, each scaled by the voxel side length.
 */
using UnityEngine;

/// <summary>
/// Creates noise.
/// </summary>
public class Noise : MonoBehaviour
{
    public static float LandscapeNoise(int x, int y, float scale, float mag)
    {
        x += 20000;
        y += 20000;
        float n1 = Mathf.PerlinNoise((x / scale) * MapGenerator.voxelSideLength, (y / scale) * MapGenerator.voxelSideLength) * mag;
        // With scale 50 and mag 25, the second layer uses scale 10 and mag 2.5.
        scale *= 0.2f;
        mag *= 0.1f;
        float n2 = Mathf.PerlinNoise((x / scale) * MapGenerator.voxelSideLength, (y / scale) * MapGenerator.voxelSideLength) * mag;
        
        return n1 + n2;
    }
}
