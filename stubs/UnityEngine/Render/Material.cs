// Stand-in for the Unity engine: Material, a holder of shader properties.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Dictionary<string, float[]> floatArrays = new Dictionary<string, float[]>();
        internal Renderer instanceOwner;

        public Color color = new Color(1f, 1f, 1f, 1f);

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            foreach (var pair in source.floatArrays)
            {
                floatArrays[pair.Key] = (float[])pair.Value.Clone();
            }
        }

        /// <summary>
        /// Discards the value, whereas Unity stores it on the material; SetTexture below discards
        /// its texture in the same way.
        /// </summary>
        public void SetFloat(string name, float value)
        {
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
        }
    }
}
