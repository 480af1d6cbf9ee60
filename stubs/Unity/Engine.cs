// Stands in for the Unity player itself (not Unity API): the host-facing engine that keeps the
// objects, switches scenes, runs the frame loop with the life-cycle messages and coroutines, and
// takes the host's posted actions, messages, key and back-button presses.
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace UnityStandIn
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };
        internal static HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        internal static bool s_BackDown;
        internal static string s_PendingScene;
        internal static AsyncOperation s_PendingAsync;

        private static readonly Dictionary<string, System.Action> s_Scenes = new Dictionary<string, System.Action>();
        private static readonly ConcurrentQueue<System.Action> s_Posted = new ConcurrentQueue<System.Action>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<Coroutine> s_TimingCoroutines = new List<Coroutine>();
        private static readonly Dictionary<(System.Type, string), MethodInfo> s_Messages = new Dictionary<(System.Type, string), MethodInfo>();
        private static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();
        private static HashSet<KeyCode> s_KeysPressed = new HashSet<KeyCode>();
        private static bool s_BackPressed;
        private static bool s_Building;

        public static string ActiveSceneName { get; private set; }
        public static bool QuitRequested { get; internal set; }
        public static int FrameCount { get; private set; }

        public static float Time
        {
            // This reads the clock at each call, so it moves on within a frame; Unity's Time.time
            // keeps the frame's start time for the whole frame.
            get { return (float)s_Clock.Elapsed.TotalSeconds; }
        }

        public static IEnumerable<GameObject> Objects
        {
            get { return s_Objects.ToArray(); }
        }

        public static void RegisterScene(string name, System.Action build)
        {
            s_Scenes[name] = build;
        }

        public static void LoadScene(string name)
        {
            s_PendingScene = null;
            s_PendingAsync = null;
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.transform.parent == null && !go.m_Kept)
                {
                    DestroyObject(go);
                }
            }
            if (!s_Scenes.TryGetValue(name, out System.Action build))
            {
                Debug.LogError("Scene '" + name + "' is not registered");
                return;
            }
            ActiveSceneName = name;
            s_Building = true;
            try
            {
                build();
            }
            finally
            {
                s_Building = false;
            }
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                Apply(b);
            }
        }

        public static void RunFrame()
        {
            FrameCount++;
            s_KeysDown = s_KeysPressed;
            s_KeysPressed = new HashSet<KeyCode>();
            s_BackDown = s_BackPressed;
            s_BackPressed = false;

            for (int n = s_Posted.Count; n > 0 && s_Posted.TryDequeue(out System.Action action); n--)
            {
                Guard(action);
            }

            MonoBehaviour[] behaviours = s_Behaviours.ToArray();
            foreach (MonoBehaviour b in behaviours)
            {
                Apply(b);
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.m_Destroyed && b.m_OnEnabled && !b.m_Started)
                {
                    b.m_Started = true;
                    Message(b, "Start");
                }
            }
            Each(behaviours, "Update");
            StepDue(s_Coroutines);
            StepDue(s_TimingCoroutines);
            Each(behaviours, "LateUpdate");

            if (s_PendingScene != null)
            {
                LoadScene(s_PendingScene);
            }
            else if (s_PendingAsync != null && s_PendingAsync.allowSceneActivation)
            {
                LoadScene(s_PendingAsync.m_Scene);
            }
            s_KeysDown.Clear();
            s_BackDown = false;
        }

        public static void Run(double seconds)
        {
            double end = s_Clock.Elapsed.TotalSeconds + seconds;
            double next = s_Clock.Elapsed.TotalSeconds;
            while (!QuitRequested && s_Clock.Elapsed.TotalSeconds < end)
            {
                RunFrame();
                next += 1.0 / 60;
                double wait = System.Math.Min(next, end) - s_Clock.Elapsed.TotalSeconds;
                if (wait > 0)
                {
                    System.Threading.Thread.Sleep(System.TimeSpan.FromSeconds(wait));
                }
            }
        }

        public static void Post(System.Action action)
        {
            s_Posted.Enqueue(action);
        }

        public static void SendMessage(string objectName, string methodName, string arg)
        {
            GameObject go = GameObject.Find(objectName);
            if (go == null)
            {
                Debug.LogError("SendMessage " + methodName + ": no active object '" + objectName + "'");
                return;
            }
            bool found = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                for (System.Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                {
                    MethodInfo m = System.Array.Find(t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic),
                                                     mi => mi.Name == methodName && mi.GetParameters().Length <= 1);
                    if (m != null)
                    {
                        found = true;
                        Guard(() => m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { arg }));
                        break;
                    }
                }
            }
            if (!found)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver on '" + objectName + "'");
            }
        }

        public static void PressKey(KeyCode key)
        {
            s_KeysPressed.Add(key);
        }

        public static void PressBackButton()
        {
            s_BackPressed = true;
        }

        public static void DefineLayer(int index, string name)
        {
            s_Layers[name] = index;
        }

        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyObject(go);
                }
            }
            s_Posted.Clear();
            s_Coroutines.Clear();
            s_TimingCoroutines.Clear();
            s_KeysPressed.Clear();
            s_KeysDown.Clear();
            s_BackPressed = s_BackDown = false;
            s_PendingScene = null;
            s_PendingAsync = null;
            s_Building = false;
            QuitRequested = false;
            ActiveSceneName = null;
        }

        internal static void Guard(System.Action action)
        {
            try
            {
                action();
            }
            catch (System.Exception e)
            {
                Debug.LogError((e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).ToString());
            }
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable in line with its object's active flag.
        private static void Apply(MonoBehaviour b)
        {
            if (b.m_Destroyed)
            {
                return;
            }
            if (!b.m_Awoken && b.gameObject.activeInHierarchy)
            {
                b.m_Awoken = true;
                Message(b, "Awake");
            }
            bool on = b.m_Awoken && !b.m_Destroyed && b.enabled && b.gameObject.activeInHierarchy;
            if (on != b.m_OnEnabled)
            {
                b.m_OnEnabled = on;
                Message(b, on ? "OnEnable" : "OnDisable");
            }
        }

        internal static void Sync(GameObject go)
        {
            if (s_Building)
            {
                return;
            }
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            Collect(go, found);
            foreach (MonoBehaviour b in found)
            {
                Apply(b);
            }
        }

        private static void Collect(GameObject go, List<MonoBehaviour> found)
        {
            foreach (Component c in go.m_Components)
            {
                if (c is MonoBehaviour b)
                {
                    found.Add(b);
                }
            }
            for (int i = 0; i < go.transform.childCount; i++)
            {
                Collect(go.transform.GetChild(i).gameObject, found);
            }
        }

        private static void Each(MonoBehaviour[] behaviours, string message)
        {
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.m_Destroyed && b.m_Started && b.m_OnEnabled)
                {
                    Message(b, message);
                }
            }
        }

        private static void Message(MonoBehaviour b, string name)
        {
            System.Type type = b.GetType();
            if (!s_Messages.TryGetValue((type, name), out MethodInfo m))
            {
                for (System.Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                                    null, System.Type.EmptyTypes, null);
                }
                s_Messages[(type, name)] = m;
            }
            if (m != null)
            {
                Guard(() =>
                {
                    // Any message that returns an IEnumerator is started as a coroutine, Awake
                    // included, which Unity does not run as a coroutine.
                    if (m.Invoke(b, null) is IEnumerator routine)
                    {
                        b.StartCoroutine(routine);
                    }
                });
            }
        }

        internal static void DestroyObject(GameObject go)
        {
            if (go.m_Destroyed)
            {
                return;
            }
            go.m_ActiveSelf = false;
            Sync(go);
            while (go.transform.childCount > 0)
            {
                DestroyObject(go.transform.GetChild(0).gameObject);
            }
            go.transform.Detach();
            foreach (Component c in go.m_Components.ToArray())
            {
                DestroyComponent(c);
            }
            go.m_Destroyed = true;
            s_Objects.Remove(go);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (b.m_OnEnabled)
                {
                    b.m_OnEnabled = false;
                    Message(b, "OnDisable");
                }
                s_Behaviours.Remove(b);
            }
            // No OnDestroy message is sent in this stub; Unity sends OnDestroy to each destroyed
            // behaviour that had awoken.
            c.m_Destroyed = true;
            if (!(c is Transform))
            {
                c.gameObject.m_Components.Remove(c);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StartTiming(IEnumerator<float> routine)
        {
            Coroutine c = new Coroutine(null, routine);
            s_TimingCoroutines.Add(c);
            Step(c);
        }

        // Runs a coroutine to its next yield and notes when it may go on; ends it when it is done
        // or threw.
        private static void Step(Coroutine c)
        {
            bool more = false;
            Guard(() => more = c.m_Routine.MoveNext());
            if (!more)
            {
                s_Coroutines.Remove(c);
                s_TimingCoroutines.Remove(c);
                return;
            }
            object current = c.m_Routine.Current;
            c.m_Frame = FrameCount;
            // Only WaitForSeconds and a float (read as the Time to wait until) delay a routine
            // here. Any other yielded value, such as a nested coroutine or WaitForEndOfFrame,
            // resumes it on the next frame, where Unity waits for the nested routine to end or for
            // the end of the frame.
            c.m_Until = current is WaitForSeconds w ? Time + w.m_Seconds : current is float f ? f : 0f;
        }

        private static void StepDue(List<Coroutine> list)
        {
            foreach (Coroutine c in list.ToArray())
            {
                if (c.m_Owner != null && (c.m_Owner.m_Destroyed || !c.m_Owner.gameObject.activeInHierarchy))
                {
                    list.Remove(c);
                }
                else if (FrameCount > c.m_Frame && Time >= c.m_Until)
                {
                    Step(c);
                }
            }
        }
    }
}
