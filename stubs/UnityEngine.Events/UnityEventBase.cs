// Stand-in for UnityEngine.Events.UnityEventBase (Unity engine): holds the listener list; with no inspector-made
// (persistent) listeners here, GetPersistentEventCount answers the number of listeners added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> listeners = new List<Delegate>();

        public int GetPersistentEventCount() { return listeners.Count; }
    }
}
