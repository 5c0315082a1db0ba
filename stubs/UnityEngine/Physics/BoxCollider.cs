// Stand-in for the Unity engine: BoxCollider (a box in the transform's local space).
using System;

namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        private Vector3 m_Center = Vector3.zero;
        private Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        private Vector3 LocalMin
        {
            get { return m_Center - Abs(m_Size) * 0.5f; }
        }

        private Vector3 LocalMax
        {
            get { return m_Center + Abs(m_Size) * 0.5f; }
        }

        private static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        }

        internal override Bounds ComputeBounds()
        {
            return LocalBoxToWorldBounds(transform, LocalMin, LocalMax);
        }

        internal override bool RaycastWorld(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Transform t = transform;
            Vector3 o = PointToLocal(t, origin);
            Vector3 d = VectorToLocal(t, dir);
            Vector3 min = LocalMin, max = LocalMax;
            if (o.x >= min.x && o.x <= max.x && o.y >= min.y && o.y <= max.y && o.z >= min.z && o.z <= max.z)
            {
                return false;
            }
            if (!SlabTest(o, d, min, max, out float tEnter, out float tExit, out int axis, out float sign))
            {
                return false;
            }
            if (tEnter < 0f || tEnter > maxDistance)
            {
                return false;
            }
            Vector3 n = Vector3.zero;
            n[axis] = sign;
            distance = tEnter;
            normal = NormalToWorld(t, n);
            return true;
        }
    }
}
