// Stand-in for the Unity engine (UnityEngine): coordinate space for Translate and Rotate.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
