// Stand-in for UnityEngine.Events.UnityAction (Unity engine): the listener delegates (UnityEvent; the two-argument
// form is SceneManager.sceneLoaded's handler type).
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
