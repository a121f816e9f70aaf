// Stand-in for the Unity engine: the UnityEngine.Assertions namespace (imported by the game; nothing in it is used).
namespace UnityEngine.Assertions
{
    internal static class Assert
    {
    }
}
