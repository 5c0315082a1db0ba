// Stand-in for the Unity engine: immediate-mode GUI (kept as text for the text screen) and the Cursor.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        internal static List<string> records = new List<string>();

        public static void Box(Rect position, string text)
        {
            records.Add(text);
        }

        public static void Label(Rect position, string text)
        {
            records.Add(text);
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState = CursorLockMode.None;
    }
}
