// Stand-in for the Unity engine: RaycastHit, Collision, QueryTriggerInteraction and CollisionFlags.
using System;

namespace UnityEngine
{
    public struct RaycastHit
    {
        private Vector3 m_Point;
        private Vector3 m_Normal;
        private float m_Distance;
        private Collider m_Collider;

        internal RaycastHit(Vector3 point, Vector3 normal, float distance, Collider collider)
        {
            m_Point = point;
            m_Normal = normal;
            m_Distance = distance;
            m_Collider = collider;
        }

        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public Collider collider { get { return m_Collider; } }
        /// <summary>
        /// Always the collider's own transform here, whereas Unity returns the transform of the
        /// collider's attached Rigidbody when there is one.
        /// </summary>
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }

    public class Collision
    {
        private Collider m_Collider;
        private Rigidbody m_Rigidbody;
        private Vector3 m_RelativeVelocity;

        internal Collision(Collider collider, Rigidbody rigidbody, Vector3 relativeVelocity)
        {
            m_Collider = collider;
            m_Rigidbody = rigidbody;
            m_RelativeVelocity = relativeVelocity;
        }

        public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }
}
