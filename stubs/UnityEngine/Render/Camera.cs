// Stand-in for the Unity engine: Camera (perspective projection to the viewport) and Projector.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float aspect = 16f / 9f;

        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                    first ??= camera;
                }
                return first;
            }
        }

        private float HalfHeightAtUnitDistance()
        {
            return (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 origin = t.position, right = t.right, up = t.up, forward = t.forward;
            float dx = position.x - origin.x, dy = position.y - origin.y, dz = position.z - origin.z;
            float x = dx * right.x + dy * right.y + dz * right.z;
            float y = dx * up.x + dy * up.y + dz * up.z;
            float z = dx * forward.x + dy * forward.y + dz * forward.z;
            float halfHeight = HalfHeightAtUnitDistance() * z;
            float halfWidth = halfHeight * aspect;
            return new Vector3(0.5f + 0.5f * x / halfWidth, 0.5f + 0.5f * y / halfHeight, z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 origin = t.position, right = t.right, up = t.up, forward = t.forward;
            float halfHeight = HalfHeightAtUnitDistance() * position.z;
            float x = (position.x - 0.5f) * 2f * halfHeight * aspect;
            float y = (position.y - 0.5f) * 2f * halfHeight;
            float z = position.z;
            return new Vector3(
                origin.x + right.x * x + up.x * y + forward.x * z,
                origin.y + right.y * x + up.y * y + forward.y * z,
                origin.z + right.z * x + up.z * y + forward.z * z);
        }
    }

    public class Projector : Behaviour
    {
    }
}
