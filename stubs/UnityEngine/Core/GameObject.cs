// Stand-in for UnityEngine.GameObject (Unity engine): components with Awake/OnEnable on AddComponent, the GetComponent family
// matching subclasses, SetActive with OnEnable/OnDisable, tags and layers, Find/FindWithTag over the loaded objects.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Transform m_transform;
        [NonSerialized] internal bool m_active = true;
        [NonSerialized] internal bool isAsset;
        [NonSerialized] internal SceneData sceneData;
        [NonSerialized] string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            // Every GameObject gets a RectTransform here, even one that is not part of a UI; Unity
            // gives ordinary GameObjects a plain Transform and only UI objects a RectTransform.
            m_transform = new RectTransform();
            m_transform.owner = this;
            m_transform.awoken = true;
            components.Add(m_transform);
            if (!asset)
            {
                sceneData = SceneManager.activeSceneData;
                Engine.objects.Add(this);
            }
        }

        public GameObject gameObject => this;
        public Transform transform => m_transform;
        /// <summary>
        /// Any int is kept here; Unity only accepts layers 0 to 31 and logs an error for any other
        /// value.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, and null becomes "Untagged"; Unity throws a
        /// UnityException when the tag is not defined in the Tag Manager. CompareTag and the
        /// FindWithTag family below also skip that check.
        /// </summary>
        public string tag { get { return m_tag; } set { m_tag = value ?? "Untagged"; } }
        public bool activeSelf => m_active;
        public bool activeInHierarchy => m_active && !destroyed && (m_transform.parent == null ? !isAsset : m_transform.parent.gameObject.activeInHierarchy);

        public bool CompareTag(string t) { return m_tag == t; }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            bool before = activeInHierarchy;
            m_active = value;
            bool after = activeInHierarchy;
            if (before == after) return;
            if (after) AwakenOrDefer();
            else Disable();
        }

        // Awakens now, or once the scene being built exists (Engine.BuildScene).
        internal void AwakenOrDefer()
        {
            if (Engine.deferAwake > 0) { if (!Engine.deferred.Contains(this)) Engine.deferred.Add(this); }
            else Awaken();
        }

        // Awake (first time) and OnEnable for every enabled behaviour below this object that is active.
        internal void Awaken()
        {
            if (!activeInHierarchy) return;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !c.destroyed) AwakenComponent(mb);
            foreach (var child in m_transform.children.ToArray())
                if (child.gameObject.m_active) child.gameObject.Awaken();
        }

        void Disable()
        {
            foreach (var child in m_transform.children.ToArray())
                if (child.gameObject.m_active) child.gameObject.Disable();
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && c.awoken && mb.enabled) Messages.Send(mb, "OnDisable");
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            bool wasActive = activeInHierarchy;
            foreach (var child in m_transform.children.ToArray()) child.gameObject.DestroyTree();
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour mb && c.awoken)
                {
                    if (wasActive && mb.enabled) Messages.Send(mb, "OnDisable");
                    Messages.Send(mb, "OnDestroy");
                }
            }
            foreach (var c in components) c.destroyed = true;
            destroyed = true;
            if (m_transform.parent != null) m_transform.parent.children.Remove(m_transform);
            Engine.objects.Remove(this);
        }

        // ----- components -----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>
        /// DisallowMultipleComponent is not checked here; Unity refuses to add a second component
        /// of such a type and returns null.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform) || componentType == typeof(RectTransform)) return m_transform;
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            var c = Cloner.CreateComponent(componentType);
            Attach(c);
            if (c is MonoBehaviour && activeInHierarchy)
            {
                if (Engine.deferAwake > 0) { if (!Engine.deferred.Contains(this)) Engine.deferred.Add(this); }
                else AwakenComponent((MonoBehaviour)c);
            }
            return c;
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            c.OnStandInAttached();
        }

        // Awake (first time) and, when it is enabled and active, OnEnable and a place in the Start queue.
        void AwakenComponent(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Messages.Send(mb, "Awake"); }
            if (mb.enabled && !mb.destroyed && activeInHierarchy)
            {
                Messages.Send(mb, "OnEnable");
                if (!mb.started && !Engine.startQueue.Contains(mb)) Engine.startQueue.Add(mb);
            }
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t && !c.destroyed) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !isAsset) return default;
            var own = GetComponent<T>();
            if (own != null) return own;
            foreach (var child in m_transform.children)
            {
                if (!includeInactive && !child.gameObject.m_active) continue;
                var found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !m_active) return;
            list.AddRange(GetComponents<T>());
            foreach (var child in m_transform.children) child.gameObject.Collect(list, includeInactive);
        }

        /// <summary>
        /// Inactive GameObjects on the way up are searched too; Unity's GetComponentInParent with
        /// no arguments only returns components on active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = m_transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        // ----- lookup -----
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                bool rooted = name.StartsWith("/");
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                string rest = slash < 0 ? null : path.Substring(slash + 1);
                foreach (var go in Engine.objects.ToArray())
                {
                    if (!go || !go.activeInHierarchy || go.name != first) continue;
                    if (rooted && go.transform.parent != null) continue;
                    var t = rest == null ? go.transform : go.transform.Find(rest);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (var go in Engine.objects.ToArray())
                if (go && go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in Engine.objects.ToArray())
                if (go && go.m_tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var go in Engine.objects.ToArray())
                if (go && go.m_tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }
    }
}
