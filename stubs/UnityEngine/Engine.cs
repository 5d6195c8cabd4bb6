// Stand-in for the Unity engine (not the engine): its player loop. The host (the example or a test) does the
// engine's part through Engine: it runs frames, pauses, quits, builds a level's objects and resets the world.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Frames run only when the host calls Frame, Frames, RunSeconds or RunUntil, and each one
    /// lasts exactly step seconds times Time.timeScale, whereas Unity runs its own frames and
    /// measures how long each one took. Within a frame the order is: queued actions, Start, Update,
    /// coroutines, LateUpdate, level loading, end-of-frame coroutines, then due destroys. Messages
    /// are found by reflection and cached by type, name and argument count.
    /// </summary>
    public static class Engine
    {
        /// <summary>Seconds of one frame, before Time.timeScale.</summary>
        public static float step = 0.05f;
        /// <summary>The host's builders of each level's objects, by level name.</summary>
        public static Dictionary<string, Action> levels = new Dictionary<string, Action>();
        /// <summary>When set, each frame waits for its time to pass on the clock, as a player runs.</summary>
        public static bool realTime;
        /// <summary>Exceptions that scripts threw in messages and coroutines (logged, as the engine does).</summary>
        public static List<Exception> exceptions = new List<Exception>();

        internal static List<GameObject> world = new List<GameObject>();
        internal static HashSet<Type> seen = new HashSet<Type>();
        internal static List<Action> later = new List<Action>();
        internal static AsyncOperation loading;
        internal static string pendingLevel;
        static int frame;
        static List<Routine> routines = new List<Routine>();
        static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator it;
            public string name;
            public object wait;
            public float until;
            public int yieldedAt;
            public bool done;
            public bool invoke;
        }

        public static void Frame() {
            frame++;
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            // This clock advances by the unscaled step whether or not realTime is set, so it
            // counts simulated seconds; Unity's realtimeSinceStartup follows the wall clock.
            Time.realtimeSinceStartup += step;
            if (realTime && clock.Elapsed.TotalSeconds < Time.realtimeSinceStartup) {
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(Time.realtimeSinceStartup - clock.Elapsed.TotalSeconds));
            }
            Action[] due = later.ToArray();
            later.Clear();
            foreach (Action a in due) {
                Call(a);
            }
            foreach (MonoBehaviour mb in Live()) {
                if (!mb.started && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in Live()) {
                if (mb.started && mb.enabled && mb.gameObject.activeInHierarchy) {
                    Send(mb, "Update");
                }
            }
            Resume(false);
            foreach (MonoBehaviour mb in Live()) {
                if (mb.started && mb.enabled && mb.gameObject.activeInHierarchy) {
                    Send(mb, "LateUpdate");
                }
            }
            AdvanceLoading();
            Resume(true);
            DestroyDue();
        }

        public static void Frames(int count) {
            for (int i = 0; i < count; i++) {
                Frame();
            }
        }

        /// <summary>Runs frames for the given seconds of scaled time.</summary>
        public static void RunSeconds(float seconds) {
            float end = Time.time + seconds - 0.0001f;
            while (Time.time < end) {
                Frame();
            }
        }

        /// <summary>Runs frames until done() holds; false when it did not within maxFrames.</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames = 10000) {
            for (int i = 0; i < maxFrames && !done(); i++) {
                Frame();
            }
            return done();
        }

        /// <summary>The app goes to the background (true) or comes back; the prefs are written when it goes.</summary>
        public static void Pause(bool paused) {
            foreach (MonoBehaviour mb in Live()) {
                if (mb.awoken) {
                    Send(mb, "OnApplicationPause", paused);
                }
            }
            if (paused) {
                PlayerPrefs.Save();
            }
        }

        public static void Quit() {
            foreach (MonoBehaviour mb in Live()) {
                if (mb.awoken) {
                    Send(mb, "OnApplicationQuit");
                }
            }
            PlayerPrefs.Save();
        }

        /// <summary>A prefab: an asset object, outside the world until Instantiate clones it.</summary>
        public static GameObject Prefab(string name, Transform parent = null) {
            var go = new GameObject(name) { isPrefab = true };
            world.Remove(go);
            go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>
        /// Starts from an empty world, as a fresh start of the player: every static field of the stand-ins and of
        /// the scripts is set back to its initial value. Prefs are read from dataPath, or from a new empty folder.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Reset(string dataPath = null) {
            Assembly stubs = typeof(Engine).Assembly, caller = Assembly.GetCallingAssembly();
            var types = new List<Type>();
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies()) {
                if (asm == stubs || asm != caller && asm.GetReferencedAssemblies().Any(n => n.Name == stubs.GetName().Name)) {
                    types.AddRange(asm.GetTypes().Where(t => !t.ContainsGenericParameters));
                }
            }
            foreach (Type t in seen) {
                for (Type b = t; b != null; b = b.BaseType) {
                    if (b.IsConstructedGenericType) {
                        types.Add(b);
                    }
                }
            }
            foreach (Type t in types) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (!f.IsLiteral && !f.IsInitOnly) {
                        f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                    }
                }
            }
            // The static initializers run again, called as the runtime would call them.
            foreach (Type t in types.Where(t => t.TypeInitializer != null)) {
                var rerun = new System.Reflection.Emit.DynamicMethod("rerun", null, Type.EmptyTypes, t.Module, true);
                System.Reflection.Emit.ILGenerator il = rerun.GetILGenerator();
                il.Emit(System.Reflection.Emit.OpCodes.Call, t.TypeInitializer);
                il.Emit(System.Reflection.Emit.OpCodes.Ret);
                rerun.Invoke(null, null);
            }
            Application.persistentDataPath = dataPath ?? Directory.CreateTempSubdirectory("player").FullName;
        }

        static MonoBehaviour[] Live() {
            return world.ToArray().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
        }

        internal static MethodInfo FindMethod(Type type, string name, int args) {
            string key = type.FullName + "." + name + "/" + args;
            MethodInfo found;
            if (!methods.TryGetValue(key, out found)) {
                // The most derived type first, at any access level.
                for (Type t = type; found == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType) {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
                }
                methods[key] = found;
            }
            return found;
        }

        internal static void Send(MonoBehaviour mb, string message, params object[] args) {
            MethodInfo m = FindMethod(mb.GetType(), message, args.Length);
            if (m != null && !mb.destroyed) {
                Call(() => m.Invoke(mb, args.Length == 0 ? null : args));
            }
        }

        static void Call(Action a) {
            try {
                a();
            } catch (Exception e) {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                exceptions.Add(inner);
                Debug.LogError(inner);
            }
        }

        internal static void Wake(Component c) {
            var mb = c as MonoBehaviour;
            if (mb == null || mb.awoken) {
                return;
            }
            mb.awoken = true;
            Send(mb, "Awake");
            if (mb.enabled && mb.gameObject.activeInHierarchy) {
                Send(mb, "OnEnable");
            }
        }

        // The object went active or inactive in the hierarchy: OnEnable (Awake first) or OnDisable down the tree.
        internal static void Propagate(GameObject go, bool active) {
            foreach (Component c in go.components.ToArray()) {
                var mb = c as MonoBehaviour;
                if (mb == null) {
                    continue;
                }
                if (active && !mb.awoken) {
                    Wake(mb);
                } else if (mb.awoken && mb.enabled) {
                    if (!active) {
                        StopCoroutines(mb, r => !r.invoke);
                    }
                    Send(mb, active ? "OnEnable" : "OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) {
                if (child.gameObject.active) {
                    Propagate(child.gameObject, active);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator it, string name, bool invoke = false) {
            var r = new Routine { owner = owner, it = it, name = name, invoke = invoke };
            routines.Add(r);
            Step(r);
            return new Coroutine(r);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Routine, bool> match) {
            foreach (Routine r in routines.Where(r => r.owner == (object)owner && match(r)).ToArray()) {
                r.done = true;
                routines.Remove(r);
            }
        }

        static void Step(Routine r) {
            bool more = false;
            Call(() => more = r.it.MoveNext());
            if (!more || r.done) {
                r.done = true;
                routines.Remove(r);
                return;
            }
            r.wait = r.it.Current;
            r.yieldedAt = frame;
            var seconds = r.wait as WaitForSeconds;
            if (seconds != null) {
                r.until = Time.time + seconds.seconds - 0.0001f;
            }
        }

        static void Resume(bool endOfFrame) {
            foreach (Routine r in routines.ToArray()) {
                if (r.owner == null) {
                    routines.Remove(r);
                }
                if (r.done || r.owner == null || !(r.invoke || r.owner.gameObject.activeInHierarchy)) {
                    continue;
                }
                bool ready;
                if (endOfFrame) {
                    ready = r.wait is WaitForEndOfFrame;
                } else if (r.wait is WaitForEndOfFrame) {
                    ready = false;
                } else if (r.wait is WaitForSeconds) {
                    ready = Time.time >= r.until;
                } else if (r.wait is YieldInstruction) {
                    ready = !((YieldInstruction)r.wait).keepWaiting;
                } else {
                    ready = r.yieldedAt < frame;
                }
                if (ready) {
                    Step(r);
                }
            }
        }

        static void AdvanceLoading() {
            if (loading != null) {
                if (loading.progress >= 0.9f) {
                    LoadLevel(pendingLevel);
                    loading.isDone = true;
                    loading = null;
                } else {
                    // Progress rises by 0.3 a frame, capped at 0.9, and the level loads and isDone
                    // turns true on the frame after it reaches 0.9, so a load that starts at 0
                    // ends on the fourth frame; Unity's progress follows the real loading instead.
                    loading.progress = Mathf.Min(0.9f, loading.progress + 0.3f);
                }
            } else if (pendingLevel != null) {
                LoadLevel(pendingLevel);
            }
        }

        // Objects not kept by DontDestroyOnLoad go; the host builds the level's own.
        static void LoadLevel(string name) {
            pendingLevel = null;
            foreach (GameObject go in world.ToArray()) {
                if (go.transform.parent == null && !go.keep) {
                    DestroyNow(go);
                }
            }
            Application.loadedLevelName = name;
            Debug.Log("Loaded level " + name);
            Action build;
            if (levels.TryGetValue(name, out build)) {
                Call(build);
            }
        }

        internal static void Destroy(Object obj, float t) {
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void DestroyDue() {
            KeyValuePair<Object, float> next;
            while ((next = destroys.FirstOrDefault(d => d.Value <= Time.time + 0.0001f)).Key != (object)null) {
                destroys.Remove(next);
                DestroyNow(next.Key);
            }
        }

        static void DestroyNow(Object obj) {
            if (obj.destroyed) {
                return;
            }
            var go = obj as GameObject;
            if (go != null) {
                var all = new List<GameObject>();
                Subtree(go, all);
                foreach (GameObject g in all) {
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray()) {
                        if (mb.awoken && mb.enabled && g.activeInHierarchy) {
                            Send(mb, "OnDisable");
                        }
                    }
                }
                foreach (GameObject g in all) {
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray()) {
                        if (mb.awoken) {
                            Send(mb, "OnDestroy");
                        }
                        StopCoroutines(mb, r => true);
                    }
                }
                go.transform.SetParent(null, false);
                foreach (GameObject g in all) {
                    g.components.ForEach(c => c.destroyed = true);
                    g.destroyed = true;
                    world.Remove(g);
                }
                return;
            }
            var b = obj as MonoBehaviour;
            if (b != null && b.awoken) {
                if (b.enabled && b.gameObject.activeInHierarchy) {
                    Send(b, "OnDisable");
                }
                Send(b, "OnDestroy");
                StopCoroutines(b, r => true);
            }
            (obj as Component)?.gameObject.components.Remove((Component)obj);
            obj.destroyed = true;
        }

        static void Subtree(GameObject go, List<GameObject> all) {
            all.Add(go);
            foreach (Transform child in go.transform.children) {
                Subtree(child.gameObject, all);
            }
        }

        // A game object is cloned with its children and components: serialized fields are copied, and references
        // inside the original point at the clone's own parts.
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToArray()) {
                if (pair.Key is Component && !(pair.Key is Transform)) {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            copy.name = source.name + "(Clone)";
            if (position.HasValue) {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            copy.SetActive(source.active);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
            var go = new GameObject(source.name) { active = parent != null && source.active };
            map[source] = go;
            var from = (RectTransform)source.transform;
            var to = (RectTransform)go.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.rotation = from.rotation;
            to.sizeDelta = from.sizeDelta;
            to.offsetMin = from.offsetMin;
            to.offsetMax = from.offsetMax;
            to.pivot = from.pivot;
            to.SetParent(parent, false);
            foreach (Component c in source.components.Skip(1)) {
                Component clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.gameObject = go;
                go.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children) {
                CloneTree(child.gameObject, to, map);
            }
            return go;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map) {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    // A public field marked [NonSerialized] is copied here too, where Unity's
                    // serializer leaves it out of the clone.
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField));
                    if (serialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)) {
                        f.SetValue(to, MapValue(f.GetValue(from), map));
                    }
                }
            }
        }

        static object MapValue(object value, Dictionary<Object, Object> map) {
            Object o = value as Object;
            if ((object)o != null) {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            var unityEvent = value as Events.UnityEventBase;
            if (unityEvent != null) {
                return unityEvent.Clone(target => MapValue(target, map));
            }
            var list = value as IList;
            if (list != null && list.GetType().IsGenericType) {
                var copy = (IList)Activator.CreateInstance(list.GetType());
                foreach (object item in list) {
                    copy.Add(MapValue(item, map));
                }
                return copy;
            }
            var array = value as Array;
            if (array != null) {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) {
                    copy.SetValue(MapValue(copy.GetValue(i), map), i);
                }
                return copy;
            }
            // Any other reference value, such as an instance of a plain serializable class, is
            // shared by the original and the clone, while Unity gives the clone its own copy; only
            // Objects, UnityEvents, generic lists and arrays are remapped or rebuilt here.
            return value;
        }
    }
}
