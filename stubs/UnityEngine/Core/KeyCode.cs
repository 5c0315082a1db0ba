// Stand-in for the Unity engine: KeyCode (the keys the game and the host use, with Unity's values).
namespace UnityEngine
{
    public enum KeyCode
    {
        Tab = 9,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52,
        Alpha5 = 53, Alpha6 = 54, Alpha9 = 57,
        C = 99, G = 103, H = 104,
        O = 111, Q = 113,
        X = 120,
        F5 = 286,
        F9 = 290,
        LeftShift = 304,
        LeftControl = 306,
        LeftAlt = 308
    }
}
