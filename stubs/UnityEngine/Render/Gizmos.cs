// Stand-in for the Unity engine: Gizmos (editor drawing; nothing is drawn here).
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color = new Color(1f, 1f, 1f, 1f);

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
