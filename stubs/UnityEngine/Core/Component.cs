// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine): components on a GameObject,
// enabled with OnEnable/OnDisable, coroutines and Invoke run by the stand-in's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        [NonSerialized] internal bool awoken;

        public GameObject gameObject => owner;
        public Transform transform => owner != null ? owner.transform : null;
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        internal override string GetName() { return owner != null ? owner.name : base.GetName(); }
        internal override void SetName(string value) { if (owner != null) owner.name = value; else base.SetName(value); }

        // Called once the component sits on its GameObject (stand-in components override it).
        internal virtual void OnStandInAttached() { }

        public bool CompareTag(string t) { return owner.CompareTag(t); }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }

        internal void DestroyComponent()
        {
            if (destroyed) return;
            if (this is Transform) { owner.DestroyTree(); return; }
            if (this is MonoBehaviour mb)
            {
                if (mb.enabled && owner.activeInHierarchy && awoken) Messages.Send(mb, "OnDisable");
                if (awoken) Messages.Send(mb, "OnDestroy");
            }
            destroyed = true;
            owner.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        [NonSerialized] bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && owner != null && owner.activeInHierarchy && awoken)
                {
                    if (value) { Messages.Send(mb, "OnEnable"); if (!mb.started) Engine.startQueue.Add(mb); }
                    else Messages.Send(mb, "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled => isEnabled && owner != null && owner.activeInHierarchy;
        internal bool enabledField { set { isEnabled = value; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Engine.coroutines.Add(co);
            co.MoveNext();
            return co.done ? null : co; // as Unity: a routine that ends in its first step gives no Coroutine
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Find(GetType(), methodName, value == null ? 0 : 1) ?? Messages.Find(GetType(), methodName, 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return StartCoroutine(routine);
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in Engine.coroutines)
                if (co.owner == this && co.routine == routine) co.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (var co in Engine.coroutines)
                if (ReferenceEquals(co.owner, this)) co.Stop();
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invocations.Add(new Invocation { target = this, method = methodName, at = Time.time + time });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invocations.Add(new Invocation { target = this, method = methodName, at = Time.time + time, repeat = Math.Max(repeatRate, 0.0001f) });
        }

        public bool IsInvoking(string methodName)
        {
            return Engine.invocations.Exists(inv => ReferenceEquals(inv.target, this) && inv.method == methodName);
        }
    }
}
