// Stand-in for Unity's object serialization (Unity engine): creates components, fills the fields Unity would serialize,
// and deep-copies hierarchies for Instantiate with references inside the copy pointing into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly stubs = typeof(Object).Assembly;
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        internal static bool IsStandIn(Type t) { return t.Assembly == stubs; }

        internal static Component CreateComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            if (!IsStandIn(type)) FillNulls(c, 0);
            return c;
        }

        // Fields Unity serializes: public or [SerializeField], not static, readonly, const or [NonSerialized].
        // For stand-in types: every instance field but [NonSerialized] ones.
        internal static List<FieldInfo> SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var list)) return list;
            list = new List<FieldInfo>();
            bool standIn = IsStandIn(type);
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                bool tStandIn = IsStandIn(t);
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsNotSerialized || f.IsLiteral) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!tStandIn)
                    {
                        if (f.IsInitOnly) continue;
                        if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                        if (!IsSerializableType(f.FieldType)) continue;
                    }
                    list.Add(f);
                }
            }
            fieldCache[type] = list;
            return list;
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (IsStandIn(t) && t.IsValueType) return true;
            if (t.IsAbstract || t.IsInterface || t.IsGenericType) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        // Unity never leaves a serialized string, array, list or [Serializable] class null.
        internal static void FillNulls(object target, int depth)
        {
            if (depth > 7) return;
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                var v = DefaultFor(f.FieldType, depth);
                if (v != null) f.SetValue(target, v);
            }
        }

        internal static object DefaultFor(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (t.IsClass && !typeof(Object).IsAssignableFrom(t) && !IsStandIn(t) && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract)
            {
                var o = New(t);
                FillNulls(o, depth + 1);
                return o;
            }
            return null;
        }

        internal static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // ----- Instantiate -----
        internal static Object Instantiate(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return CloneGameObject(go, parent, placed, position, rotation);
            if (original is Component comp)
            {
                var copy = CloneGameObject(comp.gameObject, parent, placed, position, rotation);
                int index = comp.gameObject.components.IndexOf(comp);
                return copy.components[index];
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = (Object)New(original.GetType());
            map[original] = clone;
            CopyFields(original, clone, map, 0);
            clone.name = original.name + "(Clone)";
            if (clone is ScriptableObject so) so.StandInCreated();
            return clone;
        }

        static GameObject CloneGameObject(GameObject original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(original, map);
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, map, 0);
            copy.name = original.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            if (placed) { copy.transform.position = position; copy.transform.rotation = rotation; }
            if (parent == null) copy.sceneData = SceneManagement.SceneManager.activeSceneData;
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Value is Component c) c.OnStandInAttached();
            if (copy.activeInHierarchy) copy.AwakenOrDefer();
            return copy;
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name);
            dst.m_active = src.m_active;
            dst.tag = src.tag;
            dst.layer = src.layer;
            map[src] = dst;
            var st = src.transform; var dt = dst.transform;
            map[st] = dt;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            ((RectTransform)dt).sizeDelta = ((RectTransform)st).sizeDelta;
            ((RectTransform)dt).pivot = ((RectTransform)st).pivot;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.owner = dst;
                if (c is Behaviour b) ((Behaviour)nc).enabledField = b.enabled;
                dst.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in st.children)
            {
                var cc = CopyTree(child.gameObject, map);
                cc.transform.m_parent = dt;
                cc.sceneData = null;
                dt.children.Add(cc.transform);
            }
            return dst;
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth, IsStandIn(f.DeclaringType)));
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth, bool standIn)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || typeof(Delegate).IsAssignableFrom(t) || t.IsPointer) return v;
            if (depth > 10) return v;
            if (v is Array a)
            {
                if (a.Rank != 1) return a.Clone();
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1, standIn), i);
                return na;
            }
            if (v is IList list && t.IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in list) nl.Add(CopyValue(e, map, depth + 1, standIn));
                return nl;
            }
            if (v is IDictionary dict)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) nd[CopyValue(e.Key, map, depth + 1, standIn)] = CopyValue(e.Value, map, depth + 1, standIn);
                return nd;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(HashSet<>))
                return Activator.CreateInstance(t, v);
            if (t.IsValueType && IsStandIn(t)) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (!t.IsValueType && !standIn && !t.IsDefined(typeof(SerializableAttribute), false)) return v;
            var copy = t.IsValueType ? v : New(t);
            // Shared plain objects stay shared in the copy, and cycles survive, because each
            // copied reference is recorded in map. Unity's serializer instead gives each field its
            // own separate copy of a plain [Serializable] object unless the field uses
            // [SerializeReference].
            if (!t.IsValueType) map[v] = copy;
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
