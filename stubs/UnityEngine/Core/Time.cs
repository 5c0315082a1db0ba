// Stand-in for the Unity engine: Time (a fixed 0.02 s frame, advanced by the frame loop).
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        internal static float m_deltaTime = 0.02f;
        internal static float m_fixedDeltaTime = 0.02f;
        internal static float m_timeScale = 1f;
        internal static int m_frameCount;

        public static float time
        {
            get { return (float)Engine.timeNow; }
        }

        public static float deltaTime
        {
            get { return m_deltaTime; }
        }

        public static float fixedDeltaTime
        {
            get { return m_fixedDeltaTime; }
        }

        public static int frameCount
        {
            get { return m_frameCount; }
        }
    }
}
