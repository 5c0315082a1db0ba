// Stand-in for the Unity engine: the Unity.Mathematics namespace (src/ only names it in a using directive).
namespace Unity.Mathematics
{
#pragma warning disable CS8981
    public static class math
    {
    }
#pragma warning restore CS8981
}
