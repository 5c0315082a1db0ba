// Stand-in for the Unity engine: Camera (perspective projection to the viewport) and Projector.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float aspect = 16f / 9f;

        private float HalfHeightAtUnitDistance()
        {
            return (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0);
        }

        /// <summary>
        /// Always a perspective projection, whereas Unity also handles orthographic cameras and by
        /// default takes the aspect from the screen.
        /// </summary>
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
    }

    public class Projector : Behaviour
    {
    }
}
