// Stand-in for the Unity engine: LayerMask, a bit mask of layers (one bit per layer 0..31).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private int m_Mask;

        // Unity's built-in layer names; the game defines no others here, so other names give no bit.
        private static readonly string[] builtinLayers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        public int value
        {
            get => m_Mask;
            set => m_Mask = value;
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = Array.IndexOf(builtinLayers, name);
                if (name != null && layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
