// Stand-in for UnityEngine.Events.UnityEventBase (Unity engine): there are no inspector-made (persistent) listeners here.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        public int GetPersistentEventCount() { return 0; }
    }
}
