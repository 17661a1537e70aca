// Stand-in for the Unity player itself (UnityEngine): the world of objects, the frame loop, scene loading and prefabs.
// EngineHost is the host's handle on it (the example and the tests); Engine holds the world for the other stand-in classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<KeyValuePair<string, AsyncOperation>> pendingLoads = new List<KeyValuePair<string, AsyncOperation>>();
        internal static readonly List<GameObject> prefabs = new List<GameObject>();

        // (host's) Screen size in pixels (Screen.width / height); portrait phone by default.
        public static int screenWidth = 1080, screenHeight = 1920;
        // (host's) What EventSystem.IsPointerOverGameObject() answers.
        public static bool pointerOverUI;
        // (host's) Set once the application has quit (Application.Quit or Quit()).
        public static bool quitRequested;
        // (host's) The last URL Application.OpenURL opened.
        public static string lastOpenedUrl;

        // (host's) Starts afresh: no objects, scenes or prefabs, time 0, input cleared, persistent data in that folder.
        public static void Reset(string persistentDataPath)
        {
            foreach (GameObject g in Engine.objects.Concat(prefabs))
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            Engine.objects.Clear();
            Engine.toDestroy.Clear();
            Engine.loading = 0;
            Engine.buildingPrefab = 0;
            Engine.collect = null;
            Scheduler.Clear();
            scenes.Clear();
            pendingLoads.Clear();
            prefabs.Clear();
            Time.now = 0; Time.levelLoaded = 0; Time.delta = 0; Time.frame = 0;
            Input.Clear();
            UnityEngine.EventSystems.EventSystem.current = null;
            AudioListener.volume = 1f;
            Random.seed = Environment.TickCount;
            Directory.CreateDirectory(persistentDataPath);
            Application.persistentDataPath = persistentDataPath;
            Application.loadedLevelName = "";
            PlayerPrefs.Load();
            pointerOverUI = false;
            quitRequested = false;
            lastOpenedUrl = null;
        }

        // (host's) What Application.LoadLevelAdditiveAsync(name) builds.
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        // (host's) Builds a registered scene at once (the launch's first scene); Awake and OnEnable come when the build is done.
        public static void LoadScene(string name)
        {
            Time.levelLoaded = Time.now;   // timeSinceLevelLoad counts from the last scene that is not additive
            Build(name);
        }

        static void Build(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build)) throw new ArgumentException("No scene registered as " + name);
            List<Component> before = Engine.collect;
            List<Component> added = Engine.collect = new List<Component>();
            Engine.loading++;
            try { build(); }
            finally { Engine.loading--; Engine.collect = before; }
            foreach (Component c in added) Engine.FillEmpty(c, c.GetType(), 0);
            Application.loadedLevelName = name;
            Engine.WakeAll(added);
        }

        // (host's) Builds a prefab: a hierarchy outside the world that Object.Instantiate clones.
        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            Engine.buildingPrefab++;
            GameObject root;
            try { root = new GameObject(name); build(root); }
            finally { Engine.buildingPrefab--; }
            foreach (GameObject g in GameObject.Walk(root))
                foreach (Component c in g.components) Engine.FillEmpty(c, c.GetType(), 0);
            prefabs.Add(root);
            return root;
        }

        // (host's) One frame of deltaTime seconds.
        public static void Step(float deltaTime)
        {
            Time.frame++;
            Time.delta = deltaTime;
            Time.now += deltaTime;

            foreach (KeyValuePair<string, AsyncOperation> load in pendingLoads.ToList())
            {
                pendingLoads.Remove(load);
                Build(load.Key);
                load.Value.done = true;
            }

            List<MonoBehaviour> all = Engine.Behaviours();
            foreach (MonoBehaviour b in all)
                if (!b.destroyed && b.awoken && !b.started && b.isActiveAndEnabled) { b.started = true; Engine.Send(b, "Start"); }
            foreach (MonoBehaviour b in all)
                if (!b.destroyed && b.started && b.isActiveAndEnabled) Engine.Send(b, "Update");
            Scheduler.Tick();
            foreach (MonoBehaviour b in all)
                if (!b.destroyed && b.started && b.isActiveAndEnabled) Engine.Send(b, "LateUpdate");

            Engine.DestroyDue();
            Input.EndFrame();
        }

        // (host's) Steps frames of 1/60 s until that much simulated time has passed (or the application quits).
        public static void Run(float seconds)
        {
            double end = Time.now + seconds;
            while (Time.now < end - 1e-6 && !quitRequested) Step(1f / 60f);
        }

        // (host's) A key pressed: Input.GetKeyDown(k) is true during the next frame.
        public static void KeyDown(KeyCode k) { Input.keysDown.Add(k); }
        // (host's) A key let go: Input.GetKeyUp(k) is true during the next frame.
        public static void KeyUp(KeyCode k) { Input.keysUp.Add(k); }
        // (host's) The pointer's place in screen pixels (Input.mousePosition).
        public static Vector3 mousePosition { get { return Input.mouse; } set { Input.mouse = value; } }
        // (host's) A mouse button pressed: GetMouseButtonDown during the next frame.
        public static void MouseDown(int button = 0) { Input.mouseDown[button] = true; }
        // (host's) A mouse button let go: GetMouseButtonUp during the next frame.
        public static void MouseUp(int button = 0) { Input.mouseUp[button] = true; }

        // (host's) The application leaving (true) or coming back (false): OnApplicationPause to every active behaviour.
        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour b in Engine.Behaviours())
                if (!b.destroyed && b.awoken && b.gameObject.activeInHierarchy) Engine.Send(b, "OnApplicationPause", paused);
        }

        // (host's) Quits as the application does: OnApplicationQuit to every active behaviour, then quitRequested.
        public static void Quit()
        {
            foreach (MonoBehaviour b in Engine.Behaviours())
                if (!b.destroyed && b.awoken && b.gameObject.activeInHierarchy) Engine.Send(b, "OnApplicationQuit");
            quitRequested = true;
        }

        // (host's) Every live object in the world, active or not, in creation order.
        public static IEnumerable<GameObject> Objects { get { return Engine.objects.Where(g => !g.destroyed).ToList(); } }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static int loading, buildingPrefab;
        internal static List<Component> collect;   // components whose Awake waits (scene build, clone)
        static int counter;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static int NextOrder() { return ++counter; }

        // Removes that very item (Object.Equals makes every destroyed object equal).
        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0) list.RemoveAt(i);
        }

        internal static void Register(GameObject g)
        {
            g.order = NextOrder();
            if (buildingPrefab > 0) g.asset = true;
            else objects.Add(g);
        }

        // A component just added: Awake at once on an active object, later while a scene is built or a clone made,
        // on first activation on an inactive one, never on a prefab.
        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour) || c.go.asset) return;
            if (collect != null) collect.Add(c);
            else if (c.go.activeInHierarchy) Wake(c);
        }

        internal static void WakeAll(List<Component> added)
        {
            foreach (Component c in added)
                if (!c.destroyed && !c.awoken && !c.go.asset && c.go.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            c.awoken = true;
            Send(c, "Awake");
            if (!c.destroyed && c is Behaviour b && b.enabled && c.go.activeInHierarchy) Send(c, "OnEnable");
        }

        // g's activeInHierarchy changed: Awake / OnEnable or OnDisable (and its routines stop) below it.
        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            if (g.asset) return;
            foreach (Component c in ActiveBelow(g, true).SelectMany(x => x.components).ToList())
            {
                if (!(c is MonoBehaviour m) || c.destroyed) continue;
                if (nowActive)
                {
                    if (!c.awoken) { if (collect == null) Wake(c); else if (!collect.Contains(c)) collect.Add(c); }
                    else if (m.enabled) Send(c, "OnEnable");
                }
                else
                {
                    if (c.awoken && m.enabled) Send(c, "OnDisable");
                    Scheduler.StopAll(m);
                }
            }
        }
        // g and the objects under it whose own active flags are on (those g's change reaches).
        static IEnumerable<GameObject> ActiveBelow(GameObject g, bool root)
        {
            if (!root && !g.activeSelf) yield break;
            yield return g;
            foreach (Transform t in g.transform.children.ToList())
                foreach (GameObject d in ActiveBelow(t.gameObject, false)) yield return d;
        }

        internal static List<MonoBehaviour> Behaviours()
        {
            return objects.Where(g => !g.destroyed).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
        }

        // Calls a message method (public or not, declared here or on a base class); false if the class has none.
        internal static bool Send(Component c, string name, params object[] args)
        {
            Type type = c.GetType();
            var key = (type, name, args.Length);
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
                methods[key] = m;
            }
            if (m == null) return false;
            try
            {
                object r = m.Invoke(c, args);
                if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            return true;
        }

        // At the end of the frame: the objects Destroy was given.
        internal static void DestroyDue()
        {
            while (toDestroy.Count > 0)
            {
                List<Object> due = new List<Object>(toDestroy);
                toDestroy.Clear();
                foreach (Object d in due)
                    if (d) DestroyNow(d);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject g) DestroyObject(g);
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c)
            {
                Ending(new List<Component> { c });
                c.go.Detach(c);
            }
            else obj.destroyed = true;
        }

        // The object and everything under it: OnDisable, OnDestroy, routines stopped, out of the world.
        static void DestroyObject(GameObject g)
        {
            List<GameObject> all = GameObject.Walk(g).ToList();
            Ending(all.SelectMany(x => x.components).ToList());
            foreach (GameObject x in all)
            {
                x.destroyed = true;
                RemoveRef(objects, x);
            }
            Transform p = g.transform._parent;
            if (p != null) RemoveRef(p.children, g.transform);
            g.transform._parent = null;
        }

        static void Ending(List<Component> comps)
        {
            foreach (Component c in comps)
                if (c is MonoBehaviour m && c.awoken && !c.destroyed && m.isActiveAndEnabled) Send(c, "OnDisable");
            foreach (Component c in comps)
            {
                if (c is MonoBehaviour m && !c.destroyed)
                {
                    if (c.awoken) Send(c, "OnDestroy");
                    Scheduler.StopAll(m);
                }
                c.destroyed = true;
            }
        }

        // Active objects (or their components) of that type, in creation order.
        internal static IEnumerable<Object> FindActive(Type type)
        {
            IEnumerable<GameObject> live = objects.Where(g => !g.destroyed && g.activeInHierarchy).ToList();
            if (typeof(GameObject).IsAssignableFrom(type)) return live;
            return live.SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        // As Unity's loading gives them: serialized lists, arrays and strings left null are empty, serializable classes made.
        internal static void FillEmpty(object target, Type type, int depth)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in Cloner.SerializedFields(type))
            {
                Type ft = f.FieldType;
                object v = f.GetValue(target);
                if (v == null)
                {
                    if (ft == typeof(string)) v = "";
                    else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                    else if (Cloner.IsSerializableClass(ft)) v = Activator.CreateInstance(ft, true);
                    else continue;
                    f.SetValue(target, v);
                }
                if (Cloner.IsSerializableClass(ft)) FillEmpty(v, ft, depth + 1);
            }
        }
    }
}
