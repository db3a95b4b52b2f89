// Stand-in for the Unity engine (UnityEngine): the player loop. The host (Player/) registers scenes
// and drives frames through Engine; Runtime keeps the live objects, runs Awake/Start/Update,
// coroutines, trigger callbacks, animator events, render callbacks, destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // What the host calls: scene registry, frame stepping, clicks, prefabs and settings.
    public static class Engine
    {
        public const float FixedStep = 1f / 60f;
        public static event Action<string> SceneLoaded;
        public static event Action<string, bool> Logged;
        public static bool QuitRequested { get; internal set; }
        public static string CurrentScene { get; internal set; } = "";
        // The host may refuse a scene (it says why itself); the current scene then stays.
        public static Func<string, bool> CanLoad;

        public static void RegisterScene(string name, int buildIndex, Action build) => Runtime.scenes.Add((name, buildIndex, build));

        // Loads a scene at once (outside a frame), as the engine does with the first scene; false
        // when it is missing or refused.
        public static bool LoadScene(string nameOrIndex)
        {
            Runtime.pendingScene = nameOrIndex;
            return Runtime.LoadPending();
        }

        public static void Step() => Runtime.Step();

        // Presses the left mouse button over a world point for the next frame.
        public static void Click(Vector2 world)
        {
            Camera cam = Camera.main;
            Input.mousePosition = cam ? cam.WorldToScreenPoint(world) : (Vector3)world;
            Input.down = true;
        }

        // A template object outside the scene: it never runs, and Instantiate copies it into the scene.
        public static GameObject Prefab(string name) => new GameObject(name, false, false);

        public static IEnumerable<GameObject> Objects => Runtime.objects.Where(o => !o.destroyed);
        public static GameObject Find(string name) => Runtime.objects.FirstOrDefault(o => !o.destroyed && o.activeInHierarchy && o.name == name);

        public static string PrefsPath { get => PlayerPrefs.path; set { PlayerPrefs.path = value; PlayerPrefs.Load(); } }

        // Clears every scene, object and clock, so that a new run starts from nothing.
        public static void Reset()
        {
            Runtime.Clear();
            Runtime.scenes.Clear();
            Time.time = 0; Time.deltaTime = 0; Time.timeScale = 1; Time.frameCount = 0;
            QuitRequested = false;
            CurrentScene = "";
            SceneLoaded = null; Logged = null; CanLoad = null;
            Input.down = false;
        }

        internal static void Log(string text, bool error) => Logged?.Invoke(text, error);
        internal static void OnSceneLoaded(string name) => SceneLoaded?.Invoke(name);
    }

    static class Runtime
    {
        internal static readonly List<(string name, int index, Action build)> scenes = new List<(string, int, Action)>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float due)> doomed = new List<(Object, float)>();
        static Dictionary<(Collider2D, Collider2D), bool> touching = new Dictionary<(Collider2D, Collider2D), bool>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static string pendingScene;
        static bool building;

        internal static void Clear()
        {
            foreach (var o in objects) o.destroyed = true;
            foreach (var b in behaviours) b.destroyed = true;
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); doomed.Clear(); touching.Clear();
            pendingScene = null;
        }

        static IEnumerable<GameObject> Tree(GameObject g)
        {
            yield return g;
            foreach (var c in g.transform.children.ToArray())
                foreach (var d in Tree(c.gameObject)) yield return d;
        }

        // A new object or a fresh clone joins the scene; its active scripts wake at once.
        internal static void Enter(GameObject root, bool intoScene)
        {
            if (!intoScene) return;
            var tree = Tree(root).ToList();
            foreach (var g in tree)
            {
                g.inScene = true;
                objects.Add(g);
                foreach (var c in g.components)
                    if (c is MonoBehaviour b) behaviours.Add(b);
            }
            foreach (var g in tree) WakeAll(g);
        }

        internal static void Added(Component c)
        {
            if (!c.gameObject.inScene || !(c is MonoBehaviour b)) return;
            behaviours.Add(b);
            Wake(b);
        }

        static void WakeAll(GameObject g)
        {
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour b) Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (building || b.awoken || b.destroyed || !b.gameObject.inScene || !b.gameObject.activeInHierarchy) return;
            b.awoken = true;
            Call(b, "Awake", null, false);
        }

        // Under a prefab the object leaves the scene and becomes part of that template.
        internal static void Reparented(GameObject g)
        {
            var p = g.transform.parent;
            if (!g.inScene || p == null || p.gameObject.inScene) return;
            foreach (var d in Tree(g))
            {
                d.inScene = false;
                objects.Remove(d);
                foreach (var c in d.components) if (c is MonoBehaviour b) behaviours.Remove(b);
            }
        }

        internal static void ActiveChanged(GameObject g)
        {
            if (!g.inScene) return;
            foreach (var d in Tree(g))
            {
                if (g.activeInHierarchy) WakeAll(d);
                else foreach (var co in coroutines) if (co.owner.gameObject == d) co.stopped = true;
            }
        }

        /// <summary>
        /// A tag that is not defined matches nothing and gives null here, unlike Unity, which
        /// throws for an undefined tag.
        /// </summary>
        internal static GameObject FindWithTag(string tag)
        {
            foreach (var o in objects)
                if (!o.destroyed && o.tag == tag && o.activeInHierarchy) return o;
            return null;
        }

        internal static MethodInfo Find(Type t, string name, int arity)
        {
            if (methods.TryGetValue((t, name, arity), out var m)) return m;
            for (var k = t; k != null && m == null; k = k.BaseType)
                m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == arity);
            return methods[(t, name, arity)] = m;
        }

        // Calls a script's method by name; an exception is logged, as the engine does, and play goes on.
        internal static bool Call(MonoBehaviour b, string name, object arg, bool message)
        {
            var m = Find(b.GetType(), name, arg == null ? 0 : 1) ?? (message && arg != null ? Find(b.GetType(), name, 0) : null);
            if (m == null) return false;
            try
            {
                m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError($"{e.InnerException.GetType().Name} in {b.GetType().Name}.{name}: {e.InnerException.Message}");
            }
            catch (ArgumentException e)
            {
                Debug.LogError($"{b.GetType().Name}.{name}: {e.Message}");
            }
            return true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            if (Advance(co)) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines) if (co.owner == owner) co.stopped = true;
        }

        // Runs a coroutine to its next yield; false once it has ended.
        static bool Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogError($"{e.GetType().Name} in coroutine of {co.owner.GetType().Name}: {e.Message}");
                more = false;
            }
            if (!more || co.stopped) return false;
            // Only WaitForSeconds delays a coroutine here. Any other yielded value, a nested
            // Coroutine included, resumes it on the next frame, while Unity waits for a yielded
            // coroutine to finish.
            co.resumeAt = co.routine.Current is WaitForSeconds w ? Time.time + w.seconds - 1e-4f : 0f;
            return true;
        }

        internal static void ScheduleDestroy(Object obj, float due) => doomed.Add((obj, due));

        static bool Alive(MonoBehaviour b) => !b.destroyed && b.gameObject.inScene && b.isActiveAndEnabled;

        internal static void Step()
        {
            Time.frameCount++;
            // Each frame adds exactly FixedStep times timeScale: 1/60 s at scale 1 and nothing at
            // scale 0. Unity measures deltaTime from real frame time.
            Time.deltaTime = Engine.FixedStep * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (var b in behaviours.ToArray())
                if (Alive(b) && b.awoken && !b.started) { b.started = true; Call(b, "Start", null, false); }

            Physics2D.Triggers(ref touching);

            foreach (var b in behaviours.ToArray())
                if (Alive(b) && b.started) Call(b, "Update", null, false);

            foreach (var co in coroutines.ToArray())
            {
                if (co.stopped || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
                if (Time.time >= co.resumeAt && !Advance(co)) coroutines.Remove(co);
            }

            foreach (var o in objects.ToArray())
                if (!o.destroyed && o.activeInHierarchy) o.GetComponent<Animator>()?.Evaluate();

            // Every started behaviour gets OnWillRenderObject once per enabled camera here, while
            // Unity sends it only to objects with a renderer that the camera sees.
            foreach (var cam in objects.Where(o => !o.destroyed && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).Where(c => c != null && c.enabled).ToList())
            {
                Camera.current = cam;
                foreach (var b in behaviours.ToArray()) if (Alive(b) && b.started) Call(b, "OnWillRenderObject", null, false);
                foreach (var b in behaviours.ToArray()) if (Alive(b) && b.started) Call(b, "OnRenderObject", null, false);
                Camera.current = null;
            }

            foreach (var d in doomed.ToArray())
                if (d.due <= Time.time + 1e-5f) { doomed.Remove(d); Remove(d.obj); }

            Input.down = false;
            LoadPending();
        }

        static void Remove(Object obj)
        {
            if (obj.destroyed) return;
            // Destroying a Transform removes its whole GameObject here, while Unity refuses to
            // destroy a Transform and logs an error instead.
            if (obj is Component c && !(obj is Transform))
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour b) behaviours.Remove(b);
                return;
            }
            var g = obj as GameObject ?? ((Component)obj).gameObject;
            g.transform.parent?.children.Remove(g.transform);
            foreach (var d in Tree(g).ToList())
            {
                d.destroyed = true;
                objects.Remove(d);
                foreach (var comp in d.components)
                {
                    comp.destroyed = true;
                    if (comp is MonoBehaviour b) behaviours.Remove(b);
                }
            }
        }

        internal static void RequestScene(string nameOrIndex) => pendingScene = nameOrIndex;

        internal static bool LoadPending()
        {
            if (pendingScene == null) return false;
            string wanted = pendingScene;
            pendingScene = null;
            var scene = scenes.FirstOrDefault(s => s.name == wanted || s.index.ToString() == wanted);
            if (scene.build == null)
            {
                Debug.LogError($"Scene '{wanted}' couldn't be loaded because it has not been added to the build settings");
                return false;
            }
            if (Engine.CanLoad != null && !Engine.CanLoad(scene.name)) return false;
            Clear();
            building = true;
            try { scene.build(); }
            finally { building = false; }
            Engine.CurrentScene = scene.name;
            foreach (var g in objects.ToList()) WakeAll(g);
            Engine.OnSceneLoaded(scene.name);
            return true;
        }
    }
}
