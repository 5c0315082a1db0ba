// Stand-in for the Unity engine: Material, a holder of shader properties.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        private Dictionary<string, float[]> floatArrays = new Dictionary<string, float[]>();
        private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        internal Renderer instanceOwner;

        public Color color = new Color(1f, 1f, 1f, 1f);

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
            foreach (var pair in source.floatArrays)
            {
                floatArrays[pair.Key] = (float[])pair.Value.Clone();
            }
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public void SetFloatArray(string name, float[] values)
        {
            floatArrays[name] = (float[])values.Clone();
        }

        public float[] GetFloatArray(string name)
        {
            return floatArrays.TryGetValue(name, out float[] values) ? (float[])values.Clone() : null;
        }

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }
    }
}
