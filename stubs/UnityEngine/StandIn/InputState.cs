// Stand-in for the Unity engine: StandIn.InputState, the input the host sets for the frames that follow.
using System;
using System.Collections.Generic;

namespace StandIn
{
    public static class InputState
    {
        private static HashSet<string> pendingHeld = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static Dictionary<string, float> pendingAxes = new Dictionary<string, float>();
        private static float pendingScroll;

        private static HashSet<string> held = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static HashSet<string> previous = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static Dictionary<string, float> axes = new Dictionary<string, float>();
        private static float scroll;

        // Buttons that are also keys or mouse buttons, as in Unity's default input settings.
        private static readonly string[][] aliases =
        {
            new[] { "Fire1", "Mouse0" },
            new[] { "Fire2", "Mouse1" },
            new[] { "Jump", "Space" }
        };

        public static void Set(IEnumerable<string> heldNames, IDictionary<string, float> axisValues, float scrollDelta)
        {
            pendingHeld = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            if (heldNames != null)
            {
                foreach (string name in heldNames)
                {
                    pendingHeld.Add(name);
                }
            }
            // Fire1 here is only Mouse0 and Fire2 only Mouse1, while Unity's default input
            // settings also give Fire1 the left ctrl key and Fire2 the left alt key.
            foreach (string[] pair in aliases)
            {
                if (pendingHeld.Contains(pair[0]) || pendingHeld.Contains(pair[1]))
                {
                    pendingHeld.Add(pair[0]);
                    pendingHeld.Add(pair[1]);
                }
            }
            pendingAxes = axisValues == null ? new Dictionary<string, float>() : new Dictionary<string, float>(axisValues);
            pendingScroll = scrollDelta;
        }

        public static void Clear()
        {
            Set(null, null, 0f);
            held.Clear();
            previous.Clear();
            axes.Clear();
            scroll = 0f;
        }

        // Called by the frame loop at the start of each frame.
        internal static void Snapshot()
        {
            previous = held;
            held = new HashSet<string>(pendingHeld, StringComparer.OrdinalIgnoreCase);
            axes = new Dictionary<string, float>(pendingAxes);
            scroll = pendingScroll;
        }

        internal static bool Held(string name)
        {
            return held.Contains(name);
        }

        internal static bool Down(string name)
        {
            return held.Contains(name) && !previous.Contains(name);
        }

        internal static bool Up(string name)
        {
            return !held.Contains(name) && previous.Contains(name);
        }

        internal static float Axis(string name)
        {
            // An axis reads exactly the value the host set, with none of the sensitivity or
            // smoothing that Unity's Input Manager applies.
            return axes.TryGetValue(name, out float v) ? v : 0f;
        }

        internal static float Scroll()
        {
            return scroll;
        }

        // Unity's key names ("1", "q", "left shift", "tab") to KeyCode names.
        internal static string KeyName(string name)
        {
            if (name.Length == 1 && char.IsDigit(name[0]))
            {
                return "Alpha" + name;
            }
            return name.Replace(" ", "");
        }
    }
}
