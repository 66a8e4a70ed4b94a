// Stand-in for the Unity engine's player loop: not the engine. The host (the example, or a test)
// loads a scene, runs frames and unloads it; a frame runs Start and Update on active behaviours,
// then due Invokes, then the coroutines.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>A power of two, so that sums of frame times stay exact; a test may set a phone's own.</summary>
        public static float deltaTime = 1f / 64;
        public static float time { get; private set; }
        static bool playing;

        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float due, rate;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static HashSet<KeyCode> keysNext = new HashSet<KeyCode>();

        /// <summary>The key reads as pressed during the next frame.</summary>
        public static void PressKey(KeyCode key) { keysNext.Add(key); }

        /// <summary>Awake on every active component, then Start.</summary>
        public static void LoadScene()
        {
            playing = true;
            foreach (GameObject go in objects.ToList()) Awaken(go);
            foreach (MonoBehaviour b in Behaviours()) StartOnce(b);
        }

        /// <summary>Every object is destroyed, those kept across loads too.</summary>
        public static void UnloadScene()
        {
            foreach (GameObject go in objects.ToList()) Object.Destroy(go);
            invokes.Clear();
            routines.Clear();
            playing = false;
        }

        public static void Frame()
        {
            time += deltaTime;
            keysDown = keysNext;
            keysNext = new HashSet<KeyCode>();
            foreach (MonoBehaviour b in Behaviours())
            {
                StartOnce(b);
                if (b.gameObject.activeInHierarchy && b.enabled && !b.destroyed) Call(b, "Update");
            }
            // Invokes go on while their object is inactive, and stop when it is destroyed.
            foreach (Invocation i in invokes.ToList())
            {
                if (!invokes.Contains(i) || i.due > time) continue;
                if (i.rate > 0) i.due += i.rate;
                else invokes.Remove(i);
                Call(i.target, i.method);
            }
            foreach (Coroutine c in routines.ToList())
                if (routines.Contains(c) && !c.routine.MoveNext()) routines.Remove(c);
        }

        public static void Run(float seconds)
        {
            for (int n = Mathf.RoundToInt(seconds / deltaTime); n > 0; n--) Frame();
        }

        /// <summary>Awake, once, on each component of an active object at or below go.</summary>
        internal static void Awaken(GameObject go)
        {
            if (!playing || !go.activeInHierarchy) return;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
                if (!b.awake)
                {
                    b.awake = true;
                    Call(b, "Awake");
                }
            foreach (Transform child in go.transform.children.ToList()) Awaken(child.gameObject);
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

        static void StartOnce(MonoBehaviour b)
        {
            if (b.started || !b.enabled || b.destroyed) return;
            b.started = true;
            Call(b, "Start");
        }

        static void Call(MonoBehaviour b, string method)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
            try { m?.Invoke(b, null); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }
}
