// Stand-in for UnityEngine.Object (Unity engine): names, Unity's "fake null" after Destroy, Destroy at the end of the frame
// or after a delay, Instantiate as a deep copy named "<name>(Clone)", DontDestroyOnLoad and FindObject(s)OfType.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum HideFlags { HideAndDontSave = 61 }

    public class Object
    {
        static int nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal int instanceId = ++nextId;
        [NonSerialized] string objectName = "";

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return objectName; }
        internal virtual void SetName(string value) { objectName = value; }
        public HideFlags hideFlags;
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : base.Equals(other); }
        public override int GetHashCode() { return instanceId; }

        internal bool IsAlive => !destroyed;

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && o.IsAlive; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static void Destroy(Object obj) { Engine.ScheduleDestroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!go) return;
            // The root of whatever object is passed is moved here; Unity only applies
            // DontDestroyOnLoad to root GameObjects, or components on them, and logs a warning
            // otherwise.
            go.transform.root.gameObject.sceneData = SceneManagement.SceneManager.dontDestroyScene;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, false, default, default); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Instantiate(original, parent, false, default, default); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Instantiate(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Cloner.Instantiate(original, parent, true, position, rotation); }
        public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false, default, default); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Instantiate(original, parent, false, default, default); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, null, true, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Instantiate(original, parent, true, position, rotation); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var all = FindObjectsOfType(typeof(T));
            var result = new T[all.Length];
            for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
            return result;
        }

        public static Object FindObjectOfType(Type type)
        {
            var all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (var go in Engine.objects)
            {
                if (!go || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (var c in go.components)
                {
                    if (!type.IsInstanceOfType(c)) continue;
                    if (c is Behaviour b && !b.enabled) continue;
                    list.Add(c);
                }
            }
            return list.ToArray();
        }
    }
}
