// Stand-in for the Unity engine: Input, answering from the frame's snapshot of StandIn.InputState.
using StandIn;

namespace UnityEngine
{
    public static class Input
    {
        public static bool GetKey(KeyCode key)
        {
            return InputState.Held(key.ToString());
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return InputState.Down(key.ToString());
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return InputState.Up(key.ToString());
        }

        public static bool GetKeyDown(string name)
        {
            return InputState.Down(InputState.KeyName(name));
        }

        public static bool GetButton(string buttonName)
        {
            return InputState.Held(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return InputState.Down(buttonName);
        }

        public static bool GetMouseButton(int button)
        {
            return InputState.Held("Mouse" + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return InputState.Down("Mouse" + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return InputState.Up("Mouse" + button);
        }

        public static float GetAxis(string axisName)
        {
            return InputState.Axis(axisName);
        }

        public static Vector2 mouseScrollDelta
        {
            // The x component is always 0 in this stub, whereas Unity reports horizontal scrolling
            // in x.
            get { return new Vector2(0, InputState.Scroll()); }
        }
    }
}
