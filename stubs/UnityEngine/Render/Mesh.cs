// Stand-in for the Unity engine: Mesh and MeshFilter.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        internal Vector3[] vertexArray = new Vector3[0];
        internal int[] triangleArray = new int[0];
        internal MeshFilter instanceOwner;

        public int[] triangles
        {
            get { return (int[])triangleArray.Clone(); }
            set { triangleArray = value == null ? new int[0] : (int[])value.Clone(); }
        }

        public int vertexCount
        {
            get { return vertexArray.Length; }
        }

        public void SetVertices(List<Vector3> inVertices)
        {
            vertexArray = inVertices.ToArray();
        }

        public void Clear()
        {
            vertexArray = new Vector3[0];
            triangleArray = new int[0];
        }

        public void MarkDynamic()
        {
        }

        /// <summary>
        /// Empty, whereas Unity computes vertex normals from the triangles; this mesh keeps no
        /// normals at all.
        /// </summary>
        public void RecalculateNormals()
        {
        }

        internal Mesh Copy()
        {
            Mesh copy = new Mesh();
            copy.name = name + " Instance";
            copy.vertexArray = (Vector3[])vertexArray.Clone();
            copy.triangleArray = (int[])triangleArray.Clone();
            return copy;
        }
    }

    public class MeshFilter : Component
    {
        private Mesh sharedMeshField;

        public Mesh sharedMesh
        {
            get { return sharedMeshField; }
            set { sharedMeshField = value; }
        }

        public Mesh mesh
        {
            get
            {
                if (sharedMeshField == null)
                {
                    sharedMeshField = new Mesh();
                    sharedMeshField.instanceOwner = this;
                }
                else if (!ReferenceEquals(sharedMeshField.instanceOwner, this))
                {
                    sharedMeshField = sharedMeshField.Copy();
                    sharedMeshField.instanceOwner = this;
                }
                return sharedMeshField;
            }
            set
            {
                sharedMeshField = value;
                if (value != null)
                {
                    value.instanceOwner = this;
                }
            }
        }
    }
}
