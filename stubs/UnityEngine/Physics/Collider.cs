// Stand-in for the Unity engine: Collider, the base of the colliders, with its world-space helpers.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        private bool m_Enabled = true;
        private bool m_IsTrigger;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get { return ComputeBounds(); }
        }

        internal bool IsLive
        {
            get { return m_Enabled && gameObject.activeInHierarchy; }
        }

        internal virtual Bounds ComputeBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }

        // dir is normalized; distance is measured in world units along it.
        internal virtual bool RaycastWorld(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            return false;
        }

        // Local (scaled, rotated, translated) space of the transform.
        internal static Vector3 PointToWorld(Transform t, Vector3 local)
        {
            return t.position + t.rotation * Vector3.Scale(local, t.lossyScale);
        }

        internal static Vector3 PointToLocal(Transform t, Vector3 world)
        {
            return DivideByScale(Quaternion.Inverse(t.rotation) * (world - t.position), t.lossyScale);
        }

        internal static Vector3 VectorToLocal(Transform t, Vector3 world)
        {
            return DivideByScale(Quaternion.Inverse(t.rotation) * world, t.lossyScale);
        }

        internal static Vector3 NormalToWorld(Transform t, Vector3 localNormal)
        {
            return (t.rotation * DivideByScale(localNormal, t.lossyScale)).normalized;
        }

        internal static Vector3 DivideByScale(Vector3 v, Vector3 scale)
        {
            return new Vector3(v.x / NonZero(scale.x), v.y / NonZero(scale.y), v.z / NonZero(scale.z));
        }

        private static float NonZero(float s)
        {
            return Math.Abs(s) < 1e-6f ? (s < 0f ? -1e-6f : 1e-6f) : s;
        }

        // World AABB of a local box given by its min and max corners.
        internal static Bounds LocalBoxToWorldBounds(Transform t, Vector3 min, Vector3 max)
        {
            Bounds result = new Bounds(PointToWorld(t, min), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
                result.Encapsulate(PointToWorld(t, corner));
            }
            return result;
        }

        // Slab test of a ray (origin o, direction d, any length) against an axis-aligned box.
        // Gives the entry and exit parameters and the axis of entry (0..2) with its sign.
        internal static bool SlabTest(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float tEnter, out float tExit, out int axis, out float sign)
        {
            tEnter = float.NegativeInfinity;
            tExit = float.PositiveInfinity;
            axis = 0;
            sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                float oi = o[i], di = d[i], lo = min[i], hi = max[i];
                if (Math.Abs(di) < 1e-12f)
                {
                    if (oi < lo || oi > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - oi) / di;
                float t2 = (hi - oi) / di;
                float s = -1f;
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                    s = 1f;
                }
                if (t1 > tEnter)
                {
                    tEnter = t1;
                    axis = i;
                    sign = s;
                }
                if (t2 < tExit)
                {
                    tExit = t2;
                }
                if (tEnter > tExit)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
