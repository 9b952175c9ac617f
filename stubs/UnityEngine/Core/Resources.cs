// Stand-in for UnityEngine.Resources (Unity engine): loads the assets that ship in Resources folders (see StandIn.AssetLoader);
// a missing path answers null, as in Unity.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) { return AssetLoader.Load(path); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var asset = AssetLoader.Load(path);
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            foreach (var p in AssetLoader.PathsUnder(path))
                if (Load(p, typeof(T)) is T t) list.Add(t);
            return list.ToArray();
        }
    }
}
