/*
 * A Unity asset keeps named groups of textures, a material, a material library and per-index
 * tiling factors. resizeTexturesTo rescales every texture in every group in place to a square
 * size. getTileSizes pads the tiling list to 256 values. applyTileSizeInMaterial writes those
 * values into the material's "_tileSize" array and into the material of each chunk renderer in
 * MapGenerator's chunk map. makeTextureFromBundle packs a texture list into a mipmapped
 * Texture2DArray, one layer per texture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(fileName = "VoxelTextureBundle", menuName = "VoxelEngine/TextureBundle", order = 1)]
public class TextureBundle : ScriptableObject  {
    public List<bundle> bundles = new List<bundle>();
    public Material material;
    [FormerlySerializedAs("materialLibrary")] public VoxelMaterialLibrary voxelMaterialLibrary;

    //store custom tiling
    public List<float> tiling = new List<float>(256);

    public void resizeTexturesTo(int resolution) {
        foreach (var b in bundles) {
            this.resizeEach(b.textures, resolution);
        }
    }

    private void resizeEach(List<Texture2D> textures, int resolution) {
        foreach (var texture in textures) {
            // Textures already at the target size are skipped, so only the rest are changed and
            // applied again.
            if (texture.width != resolution || texture.height != resolution) {
                // Resize drops the pixels, so the old ones are scaled into the new size.
                Color[] old = texture.GetPixels();
                int oldWidth = texture.width, oldHeight = texture.height;
                texture.Resize(resolution, resolution);
                for (int x = 0; x < resolution; x++) {
                    for (int y = 0; y < resolution; y++) {
                        // Nearest-neighbour lookup into the row-major old pixels. For a 4x4
                        // texture shrunk to 2, pixel (1,1) reads index 1*4/2 + (1*4/2)*4 = 10,
                        // which is column 2 of row 2.
                        texture.SetPixel(x, y, old[x * oldWidth / resolution + y * oldHeight / resolution * oldWidth]);
                    }
                }
                texture.Apply();
            }
        }
    }


    /// <summary>
    /// sets the _tileSize array of the material from the tiling values in the TextureBundle scriptableObject
    /// </summary>
    public static void applyTileSizeInMaterial(Material material, TextureBundle textureBundle) {
        var tilings = getTileSizes(textureBundle);

        material.SetFloatArray("_tileSize", tilings.ToArray());

        //apply also on existent chunks
        if (MapGenerator.instance) {
            // Chunks that already exist each hold their own renderer material, so the array is set
            // on each of them as well.
            foreach (var chunkID in MapGenerator.instance.chunksMap.Keys) {
                MapGenerator.instance.chunksMap[chunkID].GetComponent<Renderer>().material.SetFloatArray("_tileSize", tilings.ToArray());
            }
        }
    }

    public static List<float> getTileSizes(TextureBundle textureBundle) {
        List<float> tilings = new List<float>(256);
        // The result always has 256 entries. If tiling holds three values, indices 3 to 255 get 1,
        // and values past index 255 are ignored.
        for (int i = 0; i < 256; i++) {
            if (textureBundle.tiling.Count > i) {
                tilings.Add(textureBundle.tiling[i]);
            } else {
                tilings.Add(1);
            }
        }

        return tilings;
    }


    private static Texture2DArray makeTextureFromBundle(List<Texture2D> textures, int textureResolution) {
        var textureCount = textures.Count;
        Texture2DArray textureArray = new Texture2DArray(textureResolution, textureResolution, textureCount, TextureFormat.RGBA32,
            true);

        for (int x = 0; x < textureCount; x++) {
            Color32[] arr = new Color32[textureResolution * textureResolution];

            for (int sx = 0; sx < textureResolution; sx++) {
                for (int sy = 0; sy < textureResolution; sy++) {
                    Color32 color = textures[x].GetPixel(sx, sy);
                    // Layers follow the list order, and the buffer is row-major: sy picks the row.
                    arr[sx + (sy * textureResolution)] = color;
                }
            }

            textureArray.SetPixels32(arr, x);
        }

        textureArray.Apply();
        return textureArray;
    }

}

[Serializable]
public class bundle {
    public string name = "BundleName";
    public List<Texture2D> textures = new List<Texture2D>();
}
