// Stand-in for UnityEngine.Events.UnityEvent (Unity engine): an event with no listeners (nothing here adds one, and there
// are no inspector-made ones), so Invoke() calls nothing.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent() { }

        public void Invoke() { }
    }
}
