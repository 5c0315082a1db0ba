// Stand-in for the Unity engine: CharacterController (an upright capsule moved by Move with ground contact).
using System;

namespace UnityEngine
{
    public class CharacterController : Collider
    {
        private float m_Height = 2f;
        private float m_Radius = 0.5f;
        private Vector3 m_Center = Vector3.zero;
        private float m_StepOffset = 0.3f;
        private float m_SkinWidth = 0.08f;
        private float m_SlopeLimit = 45f;
        private bool m_IsGrounded;
        private Vector3 m_Velocity;

        public float height { get { return m_Height; } set { m_Height = value; } }
        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public bool isGrounded { get { return m_IsGrounded; } }
        public Vector3 velocity { get { return m_Velocity; } }

        // World radius, height, and the offset from the transform's position to the capsule's centre.
        private void Shape(out float r, out float h, out Vector3 offset)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            r = Math.Abs(m_Radius) * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
            h = Math.Max(Math.Abs(m_Height * s.y), 2f * r);
            offset = t.rotation * Vector3.Scale(m_Center, s);
        }

        internal override Bounds ComputeBounds()
        {
            Shape(out float r, out float h, out Vector3 offset);
            return new Bounds(transform.position + offset, new Vector3(2f * r, h, 2f * r));
        }

        internal override bool RaycastWorld(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Shape(out float r, out float h, out Vector3 offset);
            Vector3 c = transform.position + offset;
            float lowY = c.y - h * 0.5f + r, highY = c.y + h * 0.5f - r;
            // Origin inside the capsule: no hit.
            float clampedY = Math.Clamp(origin.y, lowY, highY);
            if ((origin - new Vector3(c.x, clampedY, c.z)).sqrMagnitude <= r * r)
            {
                return false;
            }
            float best = float.PositiveInfinity;
            Vector3 bestNormal = Vector3.zero;
            // The side of the cylinder.
            float ox = origin.x - c.x, oz = origin.z - c.z;
            float a = dir.x * dir.x + dir.z * dir.z;
            if (a > 1e-12f)
            {
                float b = ox * dir.x + oz * dir.z;
                float cc = ox * ox + oz * oz - r * r;
                float disc = b * b - a * cc;
                if (disc >= 0f)
                {
                    float t = (-b - (float)Math.Sqrt(disc)) / a;
                    float y = origin.y + dir.y * t;
                    if (t >= 0f && y >= lowY && y <= highY)
                    {
                        best = t;
                        Vector3 p = origin + dir * t;
                        bestNormal = new Vector3(p.x - c.x, 0f, p.z - c.z).normalized;
                    }
                }
            }
            // The two caps.
            foreach (float capY in new[] { lowY, highY })
            {
                Vector3 capCenter = new Vector3(c.x, capY, c.z);
                if (RaySphere(origin, dir, capCenter, r, out float t) && t < best)
                {
                    Vector3 p = origin + dir * t;
                    bool onCap = capY == lowY ? p.y <= lowY + 1e-4f : p.y >= highY - 1e-4f;
                    if (onCap)
                    {
                        best = t;
                        bestNormal = (p - capCenter).normalized;
                    }
                }
            }
            if (best > maxDistance)
            {
                return false;
            }
            distance = best;
            normal = bestNormal;
            return true;
        }

        // Entry distance of a ray (normalized dir) into a sphere; false when the origin is inside or it misses.
        private static bool RaySphere(Vector3 origin, Vector3 dir, Vector3 c, float r, out float t)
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

        /// <summary>
        /// Sends no OnControllerColliderHit message, unlike Unity, which reports each collider
        /// touched during the move. Every collider takes part whatever its layer, whereas Unity
        /// applies the layer collision matrix.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            Collider[] colliders = Object.FindObjectsOfType<Collider>();
            Transform self = transform;
            Shape(out float r, out float h, out Vector3 offset);
            Vector3 start = self.position;
            Vector3 pos = start;
            CollisionFlags flags = CollisionFlags.None;
            // The skin is clamped to 0.01..0.05, so the default 0.08 acts as 0.05; Unity uses the
            // skin width as set.
            float skin = Math.Min(Math.Max(m_SkinWidth, 0.01f), 0.05f);
            float walkable = (float)Math.Cos(m_SlopeLimit * Math.PI / 180.0);
            float step = Math.Max(0f, Math.Min(m_StepOffset, h - r));

            // Horizontal: rays at a few heights above the step offset; a wall stops the move and the rest slides along it.
            Vector3 horizontal = new Vector3(motion.x, 0f, motion.z);
            for (int iteration = 0; iteration < 3 && horizontal.sqrMagnitude > 1e-12f; iteration++)
            {
                float length = horizontal.magnitude;
                Vector3 dir = horizontal / length;
                Vector3 side = new Vector3(-dir.z, 0f, dir.x);
                float bottom = pos.y + offset.y - h * 0.5f;
                float top = bottom + h;
                float allowed = length;
                Vector3 wallNormal = Vector3.zero;
                bool blocked = false;
                // Walls are sensed with nine rays (three heights by three side offsets), not the
                // swept capsule Unity uses, so an obstacle that fits between the rays does not
                // block.
                float[] heights = { bottom + step + 0.05f, (bottom + step + top) * 0.5f, top - Math.Min(0.1f, r) };
                float[] laterals = { 0f, -0.7f * r, 0.7f * r };
                foreach (float y in heights)
                {
                    foreach (float lateral in laterals)
                    {
                        Vector3 origin = new Vector3(pos.x + offset.x, y, pos.z + offset.z) + side * lateral;
                        float reach = (float)Math.Sqrt(Math.Max(0f, r * r - lateral * lateral));
                        if (!Physics.Cast(colliders, origin, dir, length + reach + skin, Physics.AllLayers, false, self, false, out RaycastHit hit))
                        {
                            continue;
                        }
                        if (hit.normal.y >= walkable)
                        {
                            continue;
                        }
                        float free = Math.Max(0f, hit.distance - reach - skin);
                        if (free < allowed)
                        {
                            allowed = free;
                            wallNormal = hit.normal;
                            blocked = true;
                        }
                    }
                }
                Vector3 moved = dir * allowed;
                pos += moved;
                if (!blocked)
                {
                    break;
                }
                flags |= CollisionFlags.Sides;
                Vector3 n = new Vector3(wallNormal.x, 0f, wallNormal.z);
                if (n.sqrMagnitude < 1e-8f)
                {
                    break;
                }
                n = n.normalized;
                Vector3 rest = horizontal - moved;
                horizontal = rest - n * Vector3.Dot(rest, n);
            }

            // Vertical: a ceiling stops upward motion, then the ground is found under the new position.
            float vertical = motion.y;
            float bottomY = pos.y + offset.y - h * 0.5f;
            Vector3 axis = new Vector3(pos.x + offset.x, 0f, pos.z + offset.z);
            if (vertical > 0f)
            {
                Vector3 origin = new Vector3(axis.x, bottomY + h - 0.05f, axis.z);
                if (Physics.Cast(colliders, origin, Vector3.up, vertical + 0.05f + skin, Physics.AllLayers, false, self, false, out RaycastHit hit))
                {
                    float free = Math.Max(0f, hit.distance - 0.05f - skin);
                    if (free < vertical)
                    {
                        vertical = free;
                        flags |= CollisionFlags.Above;
                    }
                }
            }
            float snap = m_IsGrounded && motion.y <= 0f ? step : 0f;
            float target = bottomY + vertical;
            float probeTop = bottomY + step + 0.05f;
            float probeLength = probeTop - Math.Min(target, bottomY) + snap + 0.001f;
            float ground = float.NegativeInfinity;
            float ring = 0.5f * r;
            Vector3[] probes = { Vector3.zero, new Vector3(ring, 0f, 0f), new Vector3(-ring, 0f, 0f), new Vector3(0f, 0f, ring), new Vector3(0f, 0f, -ring) };
            foreach (Vector3 probe in probes)
            {
                Vector3 origin = new Vector3(axis.x + probe.x, probeTop, axis.z + probe.z);
                if (Physics.Cast(colliders, origin, Vector3.down, probeLength, Physics.AllLayers, false, self, false, out RaycastHit hit) && hit.point.y > ground)
                {
                    ground = hit.point.y;
                }
            }
            bool grounded = false;
            float newBottom = target;
            if (!float.IsNegativeInfinity(ground) && (target <= ground || (snap > 0f && target - ground <= snap)))
            {
                newBottom = ground;
                grounded = true;
                flags |= CollisionFlags.Below;
            }
            pos.y += newBottom - bottomY;

            self.position = pos;
            m_IsGrounded = grounded;
            float dt = Time.deltaTime;
            m_Velocity = dt > 0f ? (pos - start) / dt : Vector3.zero;
            return flags;
        }
    }
}
