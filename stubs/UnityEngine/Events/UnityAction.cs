// Stand-in for the Unity engine: the UnityEngine.Events callback delegates.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);
}
