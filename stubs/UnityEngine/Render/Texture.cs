// Stand-in for the Unity engine: textures (2D, 3D, 2D array) as plain pixel stores, and their enums.
using System;
using UnityEngine.Experimental.Rendering;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4
    }

    public enum FilterMode
    {
        Bilinear,
        Trilinear
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public class Texture : Object
    {
        internal int widthField;
        internal int heightField;

        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;

        public int width
        {
            get { return widthField; }
        }

        public int height
        {
            get { return heightField; }
        }
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// Ignores the format and the mip chain: pixels are kept as full-precision Color, so values
        /// are not quantized to 8 bits per channel as Unity's RGBA32 would do.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            widthField = width;
            heightField = height;
            pixels = new Color[width * height];
        }

        public Color GetPixel(int x, int y)
        {
            if (pixels.Length == 0)
            {
                return new Color(0f, 0f, 0f, 0f);
            }
            // Clamps out-of-range coordinates whatever wrapMode says, whereas Unity repeats them
            // when wrapMode is Repeat.
            x = Math.Clamp(x, 0, widthField - 1);
            y = Math.Clamp(y, 0, heightField - 1);
            return pixels[x + y * widthField];
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < widthField && y < heightField)
            {
                pixels[x + y * widthField] = color;
            }
        }

        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
        }

        public bool Resize(int width, int height)
        {
            widthField = width;
            heightField = height;
            pixels = new Color[width * height];
            return true;
        }
    }

    public class Texture3D : Texture
    {
        private Color[] pixels;
        private int depthField;

        public Texture3D(int width, int height, int depth, TextureFormat format, bool mipChain)
        {
            Init(width, height, depth);
        }

        public Texture3D(int width, int height, int depth, GraphicsFormat format, TextureCreationFlags flags)
        {
            Init(width, height, depth);
        }

        private void Init(int width, int height, int depth)
        {
            widthField = width;
            heightField = height;
            depthField = depth;
            pixels = new Color[width * height * depth];
        }

        public void SetPixel(int x, int y, int z, Color color)
        {
            if (x >= 0 && y >= 0 && z >= 0 && x < widthField && y < heightField && z < depthField)
            {
                pixels[x + y * widthField + z * widthField * heightField] = color;
            }
        }

        public Color GetPixel(int x, int y, int z)
        {
            if (pixels.Length == 0)
            {
                return new Color(0f, 0f, 0f, 0f);
            }
            x = Math.Clamp(x, 0, widthField - 1);
            y = Math.Clamp(y, 0, heightField - 1);
            z = Math.Clamp(z, 0, depthField - 1);
            return pixels[x + y * widthField + z * widthField * heightField];
        }

        public void SetPixels(Color[] colors)
        {
            Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
        }

        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
        }
    }

    public class Texture2DArray : Texture
    {
        public Texture2DArray(int width, int height, int depth, TextureFormat textureFormat, bool mipChain)
        {
            widthField = width;
            heightField = height;
        }

        /// <summary>
        /// Discards the colors, so this array texture keeps no pixels, unlike Unity.
        /// </summary>
        public void SetPixels32(Color32[] colors, int arrayElement)
        {
        }

        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
        }
    }
}

namespace UnityEngine.Experimental.Rendering
{
    public enum GraphicsFormat
    {
        R8G8B8A8_SRGB = 8
    }

    public enum TextureCreationFlags
    {
        None = 0
    }
}
