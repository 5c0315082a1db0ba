// Stand-in for the Unity engine: Rigidbody, RigidbodyConstraints and ForceMode.
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezeRotation = 112
    }

    public class Rigidbody : Component
    {
        private Vector3 m_Velocity;
        private Vector3 m_AngularVelocity;
        private float m_Mass = 1f;
        private float m_AngularDrag = 0.05f;
        private bool m_UseGravity = true;
        private bool m_IsKinematic;
        private RigidbodyConstraints m_Constraints;
        private Vector3 m_CenterOfMass;
        private bool m_HasMoveTarget;
        private Vector3 m_MoveTarget;

        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
        public RigidbodyConstraints constraints { get { return m_Constraints; } set { m_Constraints = value; } }
        public Vector3 centerOfMass { get { return m_CenterOfMass; } set { m_CenterOfMass = value; } }

        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set
            {
                m_IsKinematic = value;
                if (value)
                {
                    m_Velocity = Vector3.zero;
                    m_AngularVelocity = Vector3.zero;
                }
            }
        }

        public bool freezeRotation
        {
            get { return (m_Constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set
            {
                m_Constraints = value ? m_Constraints | RigidbodyConstraints.FreezeRotation : m_Constraints & ~RigidbodyConstraints.FreezeRotation;
            }
        }

        /// <summary>
        /// Writes the transform at once, unlike Unity, where setting Rigidbody.position moves the
        /// body and the transform follows only after the next physics step.
        /// </summary>
        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void MovePosition(Vector3 position)
        {
            m_HasMoveTarget = true;
            m_MoveTarget = position;
        }

        /// <summary>
        /// Changes the velocity at once rather than at the next physics step as Unity does, and
        /// only Force and Acceleration exist here, without Unity's Impulse and VelocityChange
        /// modes.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic)
            {
                return;
            }
            switch (mode)
            {
                case ForceMode.Force:
                    m_Velocity += force / m_Mass * Time.fixedDeltaTime;
                    break;
                case ForceMode.Acceleration:
                    m_Velocity += force * Time.fixedDeltaTime;
                    break;
            }
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 bodyPosition = transform.position;
            float distance = Vector3.Distance(bodyPosition, explosionPosition);
            if (explosionRadius > 0f && distance > explosionRadius)
            {
                return;
            }
            float scale = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            Vector3 dir = bodyPosition - (explosionPosition + Vector3.down * upwardsModifier);
            dir = dir.sqrMagnitude > 1e-12f ? dir.normalized : Vector3.up;
            AddForce(dir * (explosionForce * scale), mode);
        }

        private void ApplyConstraints()
        {
            RigidbodyConstraints c = m_Constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) m_Velocity.x = 0f;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) m_Velocity.y = 0f;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) m_Velocity.z = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) m_AngularVelocity.x = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) m_AngularVelocity.y = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) m_AngularVelocity.z = 0f;
        }

        // One physics step: gravity, drag, constraints, then the movement swept vertically and horizontally
        // against the other colliders. Returns the colliders touched in this step.
        internal void Step(float dt, Collider[] colliders, System.Collections.Generic.HashSet<Collider> wasTouching, System.Collections.Generic.HashSet<Collider> touching)
        {
            // Collision here is a sweep of the combined axis-aligned bounds of the body's own
            // colliders, first horizontal and then vertical, with no bounce, no rotation of the
            // box and no physic materials, unlike Unity's contact solver.
            Transform self = transform;
            if (m_HasMoveTarget)
            {
                self.position = m_MoveTarget;
                m_HasMoveTarget = false;
            }
            if (m_IsKinematic)
            {
                return;
            }
            if (m_UseGravity)
            {
                m_Velocity += Physics.gravity * dt;
            }
            if (m_AngularDrag > 0f)
            {
                m_AngularVelocity *= Math.Clamp(1f - m_AngularDrag * dt, 0f, 1f);
            }
            ApplyConstraints();

            Collider own = null;
            bool hasBounds = false;
            Bounds box = default(Bounds);
            foreach (Collider c in GetComponentsInChildren<Collider>())
            {
                if (c.enabled && !c.isTrigger && !(c is CharacterController) && ReferenceEquals(c.attachedRigidbody, this))
                {
                    if (!hasBounds)
                    {
                        own = c;
                        box = c.bounds;
                        hasBounds = true;
                    }
                    else
                    {
                        box.Encapsulate(c.bounds);
                    }
                }
            }

            Vector3 motion = m_Velocity * dt;
            Vector3 pos = self.position;
            bool grounded = false;
            if (!hasBounds)
            {
                pos += motion;
            }
            else
            {
                const float contact = 0.01f;
                Vector3 centre = box.center;
                Vector3 extents = box.extents;
                Vector3 flat = new Vector3(motion.x, 0f, motion.z);
                float flatLength = flat.magnitude;
                if (flatLength > 1e-7f)
                {
                    Vector3 dir = flat / flatLength;
                    float half = Math.Abs(dir.x) * extents.x + Math.Abs(dir.z) * extents.z;
                    float move = flatLength;
                    if (Physics.Cast(colliders, centre, dir, flatLength + half + contact, Physics.AllLayers, false, self, true, out RaycastHit hit))
                    {
                        move = Math.Clamp(hit.distance - half, 0f, flatLength);
                        grounded |= Touch(own, hit, wasTouching, touching);
                    }
                    pos += dir * move;
                    centre += dir * move;
                }
                // A body that touched something on the last step keeps to the ground below it while it slides
                // (down slopes up to 45 degrees), so sliding does not count as a new impact.
                float snap = wasTouching != null && wasTouching.Count > 0 && motion.y <= 0f ? flatLength + contact : 0f;
                if (motion.y != 0f || snap > 0f)
                {
                    Vector3 dir = motion.y > 0f ? Vector3.up : Vector3.down;
                    float length = Math.Abs(motion.y);
                    float move = length;
                    if (Physics.Cast(colliders, centre, dir, length + extents.y + contact + snap, Physics.AllLayers, false, self, true, out RaycastHit hit))
                    {
                        float free = hit.distance - extents.y;
                        if (motion.y > 0f)
                        {
                            free = Math.Max(0f, free);
                        }
                        move = Math.Min(length + snap, free);
                        grounded |= Touch(own, hit, wasTouching, touching);
                    }
                    pos.y += dir.y * move;
                }
            }
            self.position = pos;

            // Floor friction is a fixed factor of 0.85 per step, independent of dt and of any
            // physic material, unlike Unity's friction.
            if (grounded)
            {
                // Friction with the floor brings a dropped body to rest.
                m_Velocity.x *= 0.85f;
                m_Velocity.z *= 0.85f;
                m_AngularVelocity *= 0.85f;
                if (m_Velocity.x * m_Velocity.x + m_Velocity.z * m_Velocity.z < 0.0025f)
                {
                    m_Velocity.x = 0f;
                    m_Velocity.z = 0f;
                }
            }
            if (m_AngularVelocity.sqrMagnitude > 1e-10f)
            {
                float angle = m_AngularVelocity.magnitude * dt * (float)(180.0 / Math.PI);
                self.rotation = Quaternion.AngleAxis(angle, m_AngularVelocity.normalized) * self.rotation;
            }
        }

        // A contact with another collider: the velocity into the surface is removed, then, as in Unity, OnCollisionEnter
        // on a new contact sees the resolved velocity, and the impact in relativeVelocity. Returns whether it was a floor.
        private bool Touch(Collider own, RaycastHit hit, System.Collections.Generic.HashSet<Collider> wasTouching, System.Collections.Generic.HashSet<Collider> touching)
        {
            Collider other = hit.collider;
            touching.Add(other);
            Rigidbody otherBody = other.attachedRigidbody;
            Vector3 otherVelocity = otherBody != null ? otherBody.m_Velocity : Vector3.zero;
            Vector3 impact = m_Velocity - otherVelocity;
            Vector3 n = hit.normal;
            bool floor = n.y > 0.5f;
            float into = Vector3.Dot(m_Velocity, n);
            if (floor && m_Velocity.y < 0f)
            {
                m_Velocity.y = 0f;
            }
            else if (!floor && into < 0f)
            {
                m_Velocity -= n * into;
            }
            // Only OnCollisionEnter is sent; Unity also sends OnCollisionStay and OnCollisionExit,
            // which this stub never raises.
            if (wasTouching == null || !wasTouching.Contains(other))
            {
                GameObject mine = gameObject;
                GameObject theirs = other.gameObject;
                mine.SendMessage("OnCollisionEnter", new Collision(other, otherBody, impact), SendMessageOptions.DontRequireReceiver);
                if (!ReferenceEquals(theirs, mine))
                {
                    theirs.SendMessage("OnCollisionEnter", new Collision(own, this, -impact), SendMessageOptions.DontRequireReceiver);
                    if (otherBody != null && !ReferenceEquals(otherBody.gameObject, theirs))
                    {
                        otherBody.gameObject.SendMessage("OnCollisionEnter", new Collision(own, this, -impact), SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
            return floor;
        }
    }
}
