// Stand-in for the Unity engine: Renderer, MeshRenderer and LineRenderer.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool enabledField = true;
        private Material sharedMaterialField;

        public bool enabled
        {
            get { return enabledField; }
            set { enabledField = value; }
        }

        public Material sharedMaterial
        {
            get { return sharedMaterialField; }
            set { sharedMaterialField = value; }
        }

        public Material material
        {
            get
            {
                if (sharedMaterialField == null)
                {
                    sharedMaterialField = new Material();
                    sharedMaterialField.instanceOwner = this;
                }
                else if (!ReferenceEquals(sharedMaterialField.instanceOwner, this))
                {
                    Material copy = new Material(sharedMaterialField);
                    copy.name = sharedMaterialField.name + " (Instance)";
                    copy.instanceOwner = this;
                    sharedMaterialField = copy;
                }
                return sharedMaterialField;
            }
            set
            {
                sharedMaterialField = value;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public Color startColor = new Color(1f, 1f, 1f, 1f);
        public Color endColor = new Color(1f, 1f, 1f, 1f);

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, Math.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }
}
