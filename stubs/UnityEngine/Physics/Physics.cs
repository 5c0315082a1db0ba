// Stand-in for the Unity engine: Physics (raycasts, overlap, the step that moves bodies and sends collision and trigger messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        private static Vector3 s_Gravity = new Vector3(0f, -9.81f, 0f);
        private static bool s_QueriesHitTriggers = true;
        private static Dictionary<Rigidbody, HashSet<Collider>> s_Touching = new Dictionary<Rigidbody, HashSet<Collider>>(ReferenceEqualityComparer.Instance);
        private static HashSet<(Collider trigger, Collider mover)> s_Overlaps = new HashSet<(Collider, Collider)>(new PairComparer());

        public static Vector3 gravity
        {
            get { return s_Gravity; }
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(origin, direction, out RaycastHit hit, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(Object.FindObjectsOfType<Collider>(), origin, direction, maxDistance, layerMask, HitsTriggers(queryTriggerInteraction), null, false, out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            bool triggers = HitsTriggers(queryTriggerInteraction);
            List<Collider> result = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.IsLive || (c.isTrigger && !triggers) || ((1 << c.gameObject.layer) & layerMask) == 0)
                {
                    continue;
                }
                if (c.bounds.SqrDistance(position) <= radius * radius)
                {
                    result.Add(c);
                }
            }
            return result.ToArray();
        }

        private static bool HitsTriggers(QueryTriggerInteraction query)
        {
            return query == QueryTriggerInteraction.Collide || (query == QueryTriggerInteraction.UseGlobal && s_QueriesHitTriggers);
        }

        // The nearest hit among the live colliders; ignoreRoot skips colliders on that transform and its children,
        // ignoreControllers skips character controllers.
        internal static bool Cast(Collider[] colliders, Vector3 origin, Vector3 direction, float maxDistance, int layerMask, bool hitTriggers, Transform ignoreRoot, bool ignoreControllers, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            float length = direction.magnitude;
            if (length < 1e-12f || maxDistance < 0f)
            {
                return false;
            }
            Vector3 dir = direction / length;
            float best = maxDistance;
            Collider bestCollider = null;
            Vector3 bestNormal = Vector3.zero;
            foreach (Collider c in colliders)
            {
                if (!c.IsLive || (c.isTrigger && !hitTriggers) || ((1 << c.gameObject.layer) & layerMask) == 0)
                {
                    continue;
                }
                if (ignoreControllers && c is CharacterController)
                {
                    continue;
                }
                if (ignoreRoot != null && IsInside(c.transform, ignoreRoot))
                {
                    continue;
                }
                if (c.RaycastWorld(origin, dir, best, out float distance, out Vector3 normal) && (bestCollider == null || distance < best))
                {
                    best = distance;
                    bestCollider = c;
                    bestNormal = normal;
                }
            }
            if (bestCollider == null)
            {
                return false;
            }
            hitInfo = new RaycastHit(origin + dir * best, bestNormal, best, bestCollider);
            return true;
        }

        private static bool IsInside(Transform t, Transform root)
        {
            for (; t != null; t = t.parent)
            {
                if (ReferenceEquals(t, root))
                {
                    return true;
                }
            }
            return false;
        }

        public static void Simulate(float step)
        {
            Collider[] colliders = Object.FindObjectsOfType<Collider>();
            Dictionary<Rigidbody, HashSet<Collider>> touching = new Dictionary<Rigidbody, HashSet<Collider>>(ReferenceEqualityComparer.Instance);
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (!body || !body.gameObject.activeInHierarchy)
                {
                    continue;
                }
                s_Touching.TryGetValue(body, out HashSet<Collider> was);
                HashSet<Collider> now = new HashSet<Collider>(ReferenceEqualityComparer.Instance);
                body.Step(step, colliders, was, now);
                touching[body] = now;
            }
            s_Touching = touching;
            UpdateTriggers(Object.FindObjectsOfType<Collider>());
        }

        // Triggers against movers (character controllers and colliders on a rigidbody): Enter on the first step of
        // overlap, Stay on each later one, Exit on the step after.
        private static void UpdateTriggers(Collider[] colliders)
        {
            List<Collider> triggers = new List<Collider>();
            List<Collider> movers = new List<Collider>();
            List<Bounds> moverBounds = new List<Bounds>();
            HashSet<Collider> live = new HashSet<Collider>(ReferenceEqualityComparer.Instance);
            foreach (Collider c in colliders)
            {
                if (!c.IsLive)
                {
                    continue;
                }
                live.Add(c);
                if (c.isTrigger && !(c is CharacterController))
                {
                    triggers.Add(c);
                }
                if (c is CharacterController || c.attachedRigidbody != null)
                {
                    movers.Add(c);
                    moverBounds.Add(c.bounds);
                }
            }
            HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>(new PairComparer());
            List<(Collider, Collider, string)> messages = new List<(Collider, Collider, string)>();
            foreach (Collider trigger in triggers)
            {
                Bounds area = trigger.bounds;
                Rigidbody triggerBody = trigger.attachedRigidbody;
                for (int i = 0; i < movers.Count; i++)
                {
                    Collider mover = movers[i];
                    if (ReferenceEquals(mover, trigger) || ReferenceEquals(mover.gameObject, trigger.gameObject))
                    {
                        continue;
                    }
                    Rigidbody moverBody = mover.attachedRigidbody;
                    if (moverBody != null && ReferenceEquals(moverBody, triggerBody))
                    {
                        continue;
                    }
                    if (overlaps.Contains((mover, trigger)) || !area.Intersects(moverBounds[i]))
                    {
                        continue;
                    }
                    overlaps.Add((trigger, mover));
                    bool was = s_Overlaps.Contains((trigger, mover)) || s_Overlaps.Contains((mover, trigger));
                    messages.Add((trigger, mover, was ? "OnTriggerStay" : "OnTriggerEnter"));
                }
            }
            foreach ((Collider trigger, Collider mover) in s_Overlaps)
            {
                if (overlaps.Contains((trigger, mover)) || overlaps.Contains((mover, trigger)))
                {
                    continue;
                }
                if (live.Contains(trigger) && live.Contains(mover))
                {
                    messages.Add((trigger, mover, "OnTriggerExit"));
                }
            }
            s_Overlaps = overlaps;
            foreach ((Collider trigger, Collider mover, string message) in messages)
            {
                Send(trigger, mover, message);
                Send(mover, trigger, message);
            }
        }

        // To the collider's object, and to its rigidbody's object when that is another one.
        private static void Send(Collider to, Collider other, string message)
        {
            GameObject target = to.gameObject;
            target.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = to.attachedRigidbody;
            if (body != null && !ReferenceEquals(body.gameObject, target))
            {
                body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            }
        }

        private sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) a, (Collider, Collider) b)
            {
                return ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2);
            }

            public int GetHashCode((Collider, Collider) pair)
            {
                return HashCode.Combine(pair.Item1.GetInstanceID(), pair.Item2.GetInstanceID());
            }
        }
    }
}
