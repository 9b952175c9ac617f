// Stand-in for UnityEngine.Events.UnityAction<T0, T1> (Unity engine): SceneManager.sceneLoaded's handler type.
namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
