// Stand-in for UnityEngine.Animator (Unity engine): keeps parameters (bool, int, float, trigger) and a current state.
// There are no controller assets: the state is `defaultState` at first, then the one the last trigger leads to through
// `triggerStates` (a trigger missing from the table makes its own name the state), or, from the default state, the one a
// row without trigger leads to while its int parameter has its value (a bool counts as 1). As in Unity, the change
// happens at the animator's update in the frame (after Update), not at the call. A state's animation events call their
// function on the animator's object when the state's clock passes their time; a row with neither trigger nor parameter
// gives its state (the default one, or one a row goes on to) its own time, next state and events.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Animator : Behaviour, ITickable
    {
        // One row of the trigger table: `trigger` (or, without trigger, `parameter` == `value` in the default state) leads to
        // `state`. Optional: after `duration` seconds in it, go to `then`; `events` are its animation events.
        [Serializable]
        public class StateLink
        {
            public string trigger = "";
            public string state = "";
            public float duration;
            public string then = "";
            public string parameter = "";
            public int value;
            public StateEvent[] events = new StateEvent[0];
        }

        // An animation event: `function` (given `intParameter` if it takes an argument) at `time` seconds into the state.
        [Serializable]
        public class StateEvent
        {
            public float time;
            public string function = "";
            public int intParameter;
        }

        public StateLink[] triggerStates = new StateLink[0];
        public string defaultState = "";
        public float speed = 1f;

        // Run-time state: a copy starts fresh, as an instantiated Animator does.
        [NonSerialized] Dictionary<string, float> floats;
        [NonSerialized] Dictionary<string, int> ints;
        [NonSerialized] Dictionary<string, bool> bools;
        [NonSerialized] List<string> pendingTriggers;
        [NonSerialized] string current;
        [NonSerialized] float stateTime;
        [NonSerialized] StateLink currentLink;

        internal override void OnStandInAttached() { Engine.AddTickable(this); }

        Dictionary<string, float> Floats => floats ?? (floats = new Dictionary<string, float>());
        Dictionary<string, int> Ints => ints ?? (ints = new Dictionary<string, int>());
        Dictionary<string, bool> Bools => bools ?? (bools = new Dictionary<string, bool>());
        List<string> Triggers => pendingTriggers ?? (pendingTriggers = new List<string>());
        string Current { get { if (current == null) Enter(defaultState, null); return current; } }

        public bool isInitialized => true;

        public void SetBool(string name, bool value) { Bools[name] = value; }
        public bool GetBool(string name) { return Bools.TryGetValue(name, out var v) ? v : Triggers.Contains(name); }
        public void SetInteger(string name, int value) { Ints[name] = value; }
        public int GetInteger(string name) { return Ints.TryGetValue(name, out var v) ? v : 0; }
        public void SetFloat(string name, float value) { Floats[name] = value; }
        public float GetFloat(string name) { return Floats.TryGetValue(name, out var v) ? v : 0f; }

        public void SetTrigger(string name)
        {
            Triggers.Remove(name);
            Triggers.Add(name);
            Engine.AddTickable(this);
        }

        public void ResetTrigger(string name) { Triggers.Remove(name); }

        public bool IsInTransition(int layerIndex) { return false; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(Current);
        }

        // There are no transitions, so there is never a next state.
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(null); }

        void Enter(string state, StateLink link)
        {
            current = state ?? "";
            currentLink = link ?? Array.Find(triggerStates ?? new StateLink[0], l => l != null && l.state == current && string.IsNullOrEmpty(l.trigger) && string.IsNullOrEmpty(l.parameter));
            stateTime = 0f;
        }

        // The animator's update: the trigger set last wins; then the state's clock runs.
        void ITickable.Tick()
        {
            if (!isActiveAndEnabled) return;
            float before = -1f;
            StateLink byParameter = Current == (defaultState ?? "") ? ParameterLink() : null;
            if (Triggers.Count > 0)
            {
                string trigger = Triggers[Triggers.Count - 1];
                Triggers.Clear();
                StateLink link = null;
                foreach (var l in triggerStates ?? new StateLink[0])
                    if (l != null && l.trigger == trigger) { link = l; break; }
                Enter(link != null ? link.state : trigger, link);
            }
            else if (byParameter != null)
            {
                Enter(byParameter.state, byParameter);
            }
            else
            {
                before = stateTime;
                stateTime += Time.deltaTime * speed;
                if (currentLink != null && currentLink.duration > 0f && !string.IsNullOrEmpty(currentLink.then) && stateTime >= currentLink.duration)
                {
                    FireEvents(currentLink, before, currentLink.duration);
                    Enter(currentLink.then, null);
                    return;
                }
            }
            FireEvents(currentLink, before, stateTime);
        }

        StateLink ParameterLink()
        {
            foreach (var l in triggerStates ?? new StateLink[0])
                if (l != null && string.IsNullOrEmpty(l.trigger) && !string.IsNullOrEmpty(l.parameter)
                    && (Ints.TryGetValue(l.parameter, out var i) ? i == l.value : Bools.TryGetValue(l.parameter, out var b) && b == (l.value == 1)))
                    return l;
            return null;
        }

        // Animation events whose time is in (from, to], sent to the scripts of this object as Unity does.
        void FireEvents(StateLink link, float from, float to)
        {
            if (link?.events == null) return;
            foreach (var e in link.events)
            {
                if (e == null || string.IsNullOrEmpty(e.function) || e.time <= from || e.time > to) continue;
                foreach (var script in GetComponents<MonoBehaviour>())
                {
                    if (Messages.Find(script.GetType(), e.function, 0) != null) Messages.Send(script, e.function);
                    else Messages.Send(script, e.function, e.intParameter);
                }
            }
        }
    }
}
