// Stand-in for the Unity engine's player loop (Unity engine): the frame loop that the start (player/) and the tests drive.
// Order of a frame: scene loads, Start, Update, Invoke, coroutines, ticks, LateUpdate, end of frame, destroys.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    // A stand-in component that needs work every frame (tweens, play clocks, movers).
    internal interface ITickable { void Tick(); }

    public static class Engine
    {
        // Seconds of one frame (unscaled).
        public static float frameTime = 1f / 60f;
        // Set by Application.Quit().
        public static bool quitRequested;
        // Folder that holds the Resources assets (src/**/Resources copied beside the program).
        internal static readonly string resourcesPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<ITickable> tickables = new List<ITickable>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static string pendingScene;
        internal static int deferAwake;
        internal static readonly List<GameObject> deferred = new List<GameObject>();

        // A scene that a test builds in code (there are no scene files).
        public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }
        internal static bool HasScene(string name) { return name != null && sceneBuilders.ContainsKey(name); }
        internal static void RunSceneBuilder(string name) { sceneBuilders[name](); }
        internal static IEnumerable<string> SceneNames => sceneBuilders.Keys;

        // Runs `build` the way a scene load creates its objects: every Awake after all objects exist.
        public static void BuildScene(Action build)
        {
            deferAwake++;
            try { build(); }
            finally { deferAwake--; }
            if (deferAwake == 0) FlushDeferred();
        }

        internal static void FlushDeferred()
        {
            var list = new List<GameObject>(deferred);
            deferred.Clear();
            foreach (var go in list)
                if (go && go.activeInHierarchy) go.Awaken();
        }

        internal static void AddTickable(ITickable t) { if (!tickables.Contains(t)) tickables.Add(t); }
        internal static void RemoveTickable(ITickable t) { tickables.Remove(t); }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (ReferenceEquals(obj, null)) return;
            destroys.Add((obj, Time.time + delay));
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        // Runs frames until the condition holds; false when maxFrames ran out first.
        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        static void Frame()
        {
            Time.Advance(frameTime);
            Input.BeginFrame();
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; SceneManager.DoLoad(s); }

            // As in Unity, behaviours created by a Start (objects it instantiates) start in the same frame, before Update.
            for (bool startedAny = true; startedAny && startQueue.Count > 0; )
            {
                startedAny = false;
                var starting = new List<MonoBehaviour>(startQueue);
                startQueue.Clear();
                foreach (var mb in starting)
                {
                    if (!mb || mb.started) continue;
                    if (!mb.isActiveAndEnabled) { startQueue.Add(mb); continue; }
                    mb.started = true;
                    startedAny = true;
                    Messages.Send(mb, "Start");
                }
            }

            foreach (var mb in Behaviours())
                if (mb.started && mb.isActiveAndEnabled) Messages.Send(mb, "Update");

            RunInvocations();
            RunCoroutines(false);

            foreach (var t in tickables.ToArray())
            {
                if (t is Object o && !o) { tickables.Remove(t); continue; }
                try { t.Tick(); } catch (Exception e) { Debug.LogException(e); }
            }

            foreach (var mb in Behaviours())
                if (mb.started && mb.isActiveAndEnabled) Messages.Send(mb, "LateUpdate");

            RunCoroutines(true);
            RunDestroys();
            Input.EndFrame();
        }

        internal static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in objects.ToArray())
            {
                if (!go || !go.activeInHierarchy) continue;
                foreach (var c in go.components)
                    if (c is MonoBehaviour mb) list.Add(mb);
            }
            return list;
        }

        static void RunInvocations()
        {
            foreach (var inv in invocations.ToArray())
            {
                if (!inv.target) { invocations.Remove(inv); continue; }
                if (Time.time < inv.at) continue;
                if (inv.repeat > 0) inv.at += inv.repeat; else invocations.Remove(inv);
                Messages.Send(inv.target, inv.method);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) { coroutines.Remove(co); continue; }
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) { co.Stop(); coroutines.Remove(co); continue; }
                if (co.startFrame == Time.frameCount && !endOfFrame) continue;
                if (co.Ready(endOfFrame)) co.MoveNext();
                if (co.done) coroutines.Remove(co);
            }
        }

        static void RunDestroys()
        {
            foreach (var d in destroys.ToArray())
            {
                if (d.at > Time.time) continue;
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c) c.DestroyComponent();
            else obj.destroyed = true;
        }

        // Everything goes: objects, scenes, queues, input, time. For tests that want a fresh engine.
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) if (go && go.transform.parent == null) go.DestroyTree();
            objects.Clear(); startQueue.Clear(); coroutines.Clear(); invocations.Clear(); tickables.Clear();
            destroys.Clear(); sceneBuilders.Clear(); deferred.Clear(); pendingScene = null; deferAwake = 0; quitRequested = false;
            SceneManager.ResetScenes();
            Input.Clear();
            Time.ResetClock();
            AssetLoader.Forget(); // loaded assets too: the next run reads them afresh
        }
    }

    internal class Invocation
    {
        public MonoBehaviour target;
        public string method;
        public float at, repeat;
    }
}
