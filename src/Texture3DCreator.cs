using UnityEngine;

public class Texture3DCreator : MonoBehaviour
{
    /// <summary>
    /// Creates a 3D Texture for a quad grid of a given size. All voxels are black and serve as a base for final Size.
    /// Each pixel on the texture will carry information for useful shader things:
    /// - The material number on red
    /// - Optional: Noise on blue (window-pixels, maybe different effect?)
    /// - Optional: Sub-material on blue? (Effects?)
    /// - ALpha = 1
    /// </summary>
    /// <param name="voxelQuantity"></param>
    /// <returns></returns>
    public static Texture3D CreateTexture3D(int voxelQuantity)
    {
        Texture3D texture;

        // The texture holds one colour per voxel with x fastest, then z, then y; for q voxels the
        // index is x + z*q + y*q*q.
        Color[] colorArray = new Color[voxelQuantity * voxelQuantity * voxelQuantity];
        
        texture = new Texture3D(voxelQuantity, voxelQuantity, voxelQuantity, TextureFormat.RGBA32, false);
        for (int x = 0; x < voxelQuantity; x++)
        {
            for (int z = 0; z < voxelQuantity; z++)
            {
                for (int y = 0; y < voxelQuantity; y++)
                {
                        colorArray[x + z * (voxelQuantity) + y * voxelQuantity * voxelQuantity] = Color.black;
                }
            }
        }
        
        texture.SetPixels(colorArray);
        texture.Apply();
        // The filter and wrap mode are set after Apply; both are sampler settings and do not need
        // the pixels to be uploaded again.
        texture.filterMode = FilterMode.Trilinear;
        texture.wrapMode = TextureWrapMode.Clamp;
        return texture;
    }
}
