// Stand-in for the Unity engine: Debug (log lines to standard output; drawing does nothing).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(Text(message));
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("[warning] " + Text(message));
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine("[error] " + Text(message));
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        /// <summary>
        /// Draws nothing here; Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true)
        {
        }
    }
}
