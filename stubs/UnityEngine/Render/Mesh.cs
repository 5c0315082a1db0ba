// Stand-in for the Unity engine: Mesh and MeshFilter.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        internal Vector3[] vertexArray = new Vector3[0];
        internal int[] triangleArray = new int[0];
        internal Vector3[] normalArray = new Vector3[0];
        internal MeshFilter instanceOwner;
        private bool dynamic;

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
            normalArray = new Vector3[0];
        }

        public void MarkDynamic()
        {
            dynamic = true;
        }

        public void RecalculateNormals()
        {
            float[] sum = new float[vertexArray.Length * 3];
            for (int t = 0; t + 2 < triangleArray.Length; t += 3)
            {
                int i0 = triangleArray[t], i1 = triangleArray[t + 1], i2 = triangleArray[t + 2];
                Vector3 a = vertexArray[i0], b = vertexArray[i1], c = vertexArray[i2];
                float ux = b.x - a.x, uy = b.y - a.y, uz = b.z - a.z;
                float vx = c.x - a.x, vy = c.y - a.y, vz = c.z - a.z;
                float nx = uy * vz - uz * vy;
                float ny = uz * vx - ux * vz;
                float nz = ux * vy - uy * vx;
                foreach (int i in new[] { i0, i1, i2 })
                {
                    sum[i * 3] += nx;
                    sum[i * 3 + 1] += ny;
                    sum[i * 3 + 2] += nz;
                }
            }
            normalArray = new Vector3[vertexArray.Length];
            for (int i = 0; i < normalArray.Length; i++)
            {
                float x = sum[i * 3], y = sum[i * 3 + 1], z = sum[i * 3 + 2];
                float len = (float)Math.Sqrt(x * x + y * y + z * z);
                normalArray[i] = len > 1e-12f ? new Vector3(x / len, y / len, z / len) : new Vector3(0, 0, 0);
            }
        }

        internal Mesh Copy()
        {
            Mesh copy = new Mesh();
            copy.name = name + " Instance";
            copy.vertexArray = (Vector3[])vertexArray.Clone();
            copy.triangleArray = (int[])triangleArray.Clone();
            copy.normalArray = (Vector3[])normalArray.Clone();
            copy.dynamic = dynamic;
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
