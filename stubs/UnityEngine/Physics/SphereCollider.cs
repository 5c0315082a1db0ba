// Stand-in for the Unity engine: SphereCollider.
using System;

namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        private Vector3 m_Center = Vector3.zero;
        private float m_Radius = 0.5f;

        private Vector3 WorldCenter
        {
            get { return PointToWorld(transform, m_Center); }
        }

        private float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return Math.Abs(m_Radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        internal override Bounds ComputeBounds()
        {
            return new Bounds(WorldCenter, Vector3.one * (2f * WorldRadius));
        }

        internal override bool RaycastWorld(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 c = WorldCenter;
            float r = WorldRadius;
            if (!RaySphere(origin, dir, c, r, out float t) || t > maxDistance)
            {
                return false;
            }
            distance = t;
            normal = (origin + dir * t - c).normalized;
            return true;
        }

        // Entry distance of a ray (normalized dir) into a sphere; false when the origin is inside or it misses.
        internal static bool RaySphere(Vector3 origin, Vector3 dir, Vector3 c, float r, out float t)
        {
            t = 0f;
            Vector3 oc = origin - c;
            float cc = Vector3.Dot(oc, oc) - r * r;
            if (cc <= 0f)
            {
                return false;
            }
            float b = Vector3.Dot(oc, dir);
            if (b >= 0f)
            {
                return false;
            }
            float disc = b * b - cc;
            if (disc < 0f)
            {
                return false;
            }
            t = -b - (float)Math.Sqrt(disc);
            return t >= 0f;
        }
    }
}
