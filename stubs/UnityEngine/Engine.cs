// Stand-in for Unity's player loop, run headless: fixed frames of 1/30 s, the lifecycle messages in Unity's
// order, coroutines (yield null, WaitForSeconds, WaitForEndOfFrame, nested routines) and the end-of-frame
// destroys. Not Unity's API: the host and the tests call Engine.Step / Engine.Run to advance frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame lasts exactly 1/30 s of game time here, unlike Unity, where deltaTime
        /// follows the real time each frame took.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        private static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<Object> s_ToDestroy = new List<Object>();
        private static readonly List<Action> s_NextFrame = new List<Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        private static string s_AssetRoot;

        /// <summary>While true, new GameObjects are prefab templates outside the scene.</summary>
        internal static bool BuildingPrefab;

        /// <summary>Runs once per frame after the Update messages (tweens, the framework's pumps).</summary>
        public static event Action<float> FrameUpdate;

        /// <summary>The folder that holds Assets/ (found upwards from the working directory).</summary>
        public static string AssetRoot
        {
            get
            {
                if (s_AssetRoot != null) return s_AssetRoot;
                foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                    for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                        if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Game"))) return s_AssetRoot = d.FullName;
                return s_AssetRoot = Directory.GetCurrentDirectory();
            }
            set { s_AssetRoot = value; }
        }

        /// <summary>The file behind an asset path such as "Assets/Game/DataTables/Param.txt".</summary>
        public static string AssetPath(string assetName) { return Path.Combine(AssetRoot, assetName); }

        internal static void Register(GameObject go) { s_Objects.Add(go); }

        internal static IEnumerable<GameObject> SceneObjects() { return s_Objects.Where(o => !o.m_Destroyed).ToArray(); }

        /// <summary>The objects of the scene without a parent.</summary>
        public static GameObject[] Roots() { return SceneObjects().Where(o => o.transform.parent == null).ToArray(); }

        /// <summary>Runs the action at the start of the next frame.</summary>
        public static void NextFrame(Action action) { s_NextFrame.Add(action); }

        /// <summary>Runs frames for that many seconds of game time.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds / FrameTime - 0.001f);
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Step()
        {
            Time.Advance(FrameTime);
            Action[] next = s_NextFrame.ToArray();
            s_NextFrame.Clear();
            foreach (Action a in next)
            {
                try { a(); }
                catch (Exception e) { Report(e is TargetInvocationException t ? t.InnerException : e); }
            }
            foreach (Behaviour b in Behaviours().Where(b => !b.m_Started && b.m_Running).ToArray())
            {
                if (b.m_Started || !b.m_Running) continue;
                b.m_Started = true;
                Call(b, "Start");
            }
            // FixedUpdate runs exactly once per Step here, unlike Unity, which calls it zero or
            // more times per frame on its own fixed timestep.
            Message("FixedUpdate");
            Message("Update");
            ResumeCoroutines(c => (c.m_Wait == null && c.m_Frame < Time.frameCount)
                || (c.m_Wait is WaitForSeconds && Time.time >= c.m_ResumeTime) || (c.m_Wait is Coroutine other && other.m_Done));
            DG.Tweening.TweenRunner.Step(Time.deltaTime);
            FrameUpdate?.Invoke(Time.deltaTime);
            Message("LateUpdate");
            ResumeCoroutines(c => c.m_Wait is WaitForEndOfFrame);
            foreach (Object o in s_ToDestroy.ToArray()) DestroyNow(o);
            s_ToDestroy.Clear();
        }

        /// <summary>Destroys every object of the scene and resets the clock (a new start).</summary>
        public static void Reset()
        {
            foreach (GameObject go in Roots()) DestroyNow(go);
            s_Objects.Clear();
            s_Coroutines.Clear();
            s_ToDestroy.Clear();
            s_NextFrame.Clear();
            Time.Reset();
        }

        private static IEnumerable<Behaviour> Behaviours()
        {
            return SceneObjects().SelectMany(o => o.m_Components.OfType<Behaviour>());
        }

        private static void Message(string method)
        {
            foreach (Behaviour b in Behaviours().ToArray())
                if (b.m_Running && b.m_Started && !b.m_Destroyed) Call(b, method);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return s_Methods[(type, name)] = m;
        }

        private static void Call(Behaviour b, string method)
        {
            MethodInfo m = FindMethod(b.GetType(), method);
            if (m == null || m.GetParameters().Length != 0) return;
            object r;
            try { r = m.Invoke(b, null); }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return;
            }
            if (r is IEnumerator routine && b is MonoBehaviour mb && b.m_Running) mb.StartCoroutine(routine);
        }

        /// <summary>As in Unity, an exception in a script is logged and the frame goes on.</summary>
        public static void Report(Exception e)
        {
            Debug.LogError(e);
        }

        internal static void AwakeAndEnable(Component c)
        {
            if (!(c is Behaviour b) || b.m_Destroyed) return;
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                Call(b, "Awake");
            }
            if (b.m_Enabled && !b.m_Running && b.gameObject.activeInHierarchy)
            {
                b.m_Running = true;
                Call(b, "OnEnable");
            }
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.m_Running) return;
            b.m_Running = false;
            Call(b, "OnDisable");
        }

        /// <summary>Sends the activation messages when an object's active-in-hierarchy state changed.</summary>
        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now) return;
            if (now) Activate(go); else Deactivate(go);
        }

        private static void Activate(GameObject go)
        {
            if (!go.m_ActiveSelf) return;
            foreach (Component c in go.m_Components.ToArray()) AwakeAndEnable(c);
            foreach (Transform child in go.transform.m_Children.ToArray()) Activate(child.gameObject);
        }

        private static void Deactivate(GameObject go)
        {
            if (!go.m_ActiveSelf) return;
            foreach (Component c in go.m_Components.ToArray())
                if (c is Behaviour b) Disable(b);
            StopCoroutines(go);
            foreach (Transform child in go.transform.m_Children.ToArray()) Deactivate(child.gameObject);
        }

        /// <summary>Brings a cloned hierarchy into the scene and wakes what is active.</summary>
        internal static void EnterScene(GameObject go)
        {
            go.m_InScene = true;
            Register(go);
            foreach (Transform child in go.transform.m_Children) EnterScene(child.gameObject);
        }

        internal static void Wake(GameObject go)
        {
            if (go.activeInHierarchy) Activate(go);
        }

        internal static void DestroyLater(Object obj)
        {
            if (!s_ToDestroy.Contains(obj)) s_ToDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
                if (go.activeInHierarchy)
                    foreach (Behaviour b in go.m_Components.OfType<Behaviour>()) Disable(b);
                StopCoroutines(go);
                foreach (Behaviour b in go.m_Components.OfType<Behaviour>())
                    if (b.m_Awoken) Call(b, "OnDestroy");
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
                Transform p = go.transform.m_Parent;
                if (p != null) p.m_Children.Remove(go.transform);
                go.m_Destroyed = true;
                s_Objects.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b)
                {
                    Disable(b);
                    if (b is MonoBehaviour mb) StopCoroutines(mb, x => true);
                    if (b.m_Awoken) Call(b, "OnDestroy");
                }
                c.gameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else obj.m_Destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine };
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in s_Coroutines.Where(x => x.m_Owner == owner && which(x)).ToArray()) Finish(c);
        }

        private static void StopCoroutines(GameObject go)
        {
            foreach (Coroutine c in s_Coroutines.Where(x => x.m_Owner.m_GameObject == go).ToArray()) Finish(c);
        }

        private static void Finish(Coroutine c)
        {
            c.m_Done = true;
            s_Coroutines.Remove(c);
        }

        private static void ResumeCoroutines(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
                if (!c.m_Done && s_Coroutines.Contains(c) && ready(c)) Advance(c);
        }

        private static void Advance(Coroutine c)
        {
            c.m_Frame = Time.frameCount;
            bool more;
            try { more = c.m_Routine.MoveNext(); }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more)
            {
                Finish(c);
                return;
            }
            object y = c.m_Routine.Current;
            if (y is IEnumerator nested) y = StartCoroutine(c.m_Owner, nested);
            c.m_Wait = y is YieldInstruction ? y : null;
            if (y is WaitForSeconds w) c.m_ResumeTime = Time.time + w.m_Seconds - 0.0001f;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal object m_Wait;
        internal float m_ResumeTime;
        internal int m_Frame;
        internal bool m_Done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            unscaledTime += dt;
            time += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
