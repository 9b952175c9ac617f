// Stand-in for UnityEngine.ScriptableObject and TextAsset (Unity engine): data assets created in code or read by Resources.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloner.FillNulls(so, 0);
            so.StandInCreated();
            return so;
        }

        internal void StandInCreated()
        {
            Messages.Send(this, "Awake");
            Messages.Send(this, "OnEnable");
        }
    }

    public class TextAsset : Object
    {
        /// <summary>
        /// Unity exposes these bytes through a public bytes property; this stub keeps them
        /// internal.
        /// </summary>
        [NonSerialized] internal byte[] data = new byte[0];
        public TextAsset() { }
        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        public string text => System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public override string ToString() { return text; }
    }
}
