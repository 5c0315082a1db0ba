// Stand-in for the Unity engine: the UnityEngine.PlayerLoop namespace (src only imports it).
namespace UnityEngine.PlayerLoop
{
    public struct Update
    {
    }
}
