// Stand-in for the Unity engine: Rect, a 2D rectangle (position and size), as GUI calls take it.
namespace UnityEngine
{
    /// <summary>
    /// Unity's Rect also offers xMax, yMax, position, size and Contains; this stub has none.
    /// </summary>
    public struct Rect
    {
        private float m_XMin;
        private float m_YMin;
        private float m_Width;
        private float m_Height;

        public Rect(float x, float y, float width, float height)
        {
            m_XMin = x;
            m_YMin = y;
            m_Width = width;
            m_Height = height;
        }

        public float x { get => m_XMin; set => m_XMin = value; }
        public float y { get => m_YMin; set => m_YMin = value; }
        public float width { get => m_Width; set => m_Width = value; }
        public float height { get => m_Height; set => m_Height = value; }

        public override string ToString()
        {
            return "(x:" + Vector3.Format(x, "F2") + ", y:" + Vector3.Format(y, "F2") + ", width:" + Vector3.Format(width, "F2") + ", height:" + Vector3.Format(height, "F2") + ")";
        }
    }
}
