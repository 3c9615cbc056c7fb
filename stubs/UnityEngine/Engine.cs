// Stand-in for the Unity engine's player loop, scenes, assets and Instantiate. Not Unity: the host
// (the example program or the tests) registers scene builders and prefab assets, boots the first
// scene and runs frames of simulated time. Scenes and prefabs are engine assets and are not written.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        internal string m_Name;
        internal List<GameObject> m_Roots = new List<GameObject>();
    }

    /// <summary>The host's side of the engine: what the Unity editor and player would do.</summary>
    public static class Engine
    {
        public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");

        private static Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        private static Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        internal static List<SceneData> s_Scenes = new List<SceneData>();
        private static SceneData s_DontDestroy = new SceneData { m_Name = "DontDestroyOnLoad" };
        internal static SceneData s_Active;
        private static SceneData s_Target;
        private static int s_AssetDepth, s_DeferDepth;
        private static List<MonoBehaviour> s_AwakeQueue = new List<MonoBehaviour>();
        private static List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static List<Object> s_Destroy = new List<Object>();
        private static List<Tuple<string, SceneData, AsyncOperation, int>> s_SceneOps = new List<Tuple<string, SceneData, AsyncOperation, int>>();
        private static HashSet<Tuple<Collider2D, Collider2D>> s_Overlaps = new HashSet<Tuple<Collider2D, Collider2D>>();
        private static Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static Dictionary<Rigidbody2D, Vector3> s_Bodies = new Dictionary<Rigidbody2D, Vector3>();

        public static void RegisterScene(string name, Action build) { s_Builders[name] = build; }
        public static void RegisterAsset(string path, Object asset) { s_Assets[path] = asset; }

        /// <summary>Builds a prefab asset: it lives in no scene and its components get no Awake or Start.</summary>
        public static GameObject Prefab(string path, Action<GameObject> build)
        {
            s_AssetDepth++;
            try
            {
                var root = new GameObject(Path.GetFileName(path));
                build(root);
                s_Assets[path] = root;
                return root;
            }
            finally { s_AssetDepth--; }
        }

        /// <summary>Loads the first scene at once and makes it active, as the player does on start.</summary>
        public static void Boot(string sceneName) { s_Active = BuildScene(sceneName); }

        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            int frames = (int)Math.Round(seconds / deltaTime);
            for (int i = 0; i < frames; i++) Frame(deltaTime);
        }

        /// <summary>Live components of active objects in the loaded scenes, in hierarchy order.</summary>
        public static IEnumerable<T> FindAll<T>()
        {
            var list = new List<T>();
            foreach (var scene in new[] { s_DontDestroy }.Concat(s_Scenes))
            {
                foreach (var root in scene.m_Roots.ToArray()) list.AddRange(root.GetComponentsInChildren<T>());
            }
            return list;
        }

        /// <summary>The app goes to or comes back from the background.</summary>
        public static void Pause(bool isPaused) { foreach (var b in FindAll<MonoBehaviour>()) Invoke(b, "OnApplicationPause", isPaused); }

        /// <summary>The app quits: OnApplicationQuit, then PlayerPrefs are saved.</summary>
        public static void Quit()
        {
            foreach (var b in FindAll<MonoBehaviour>()) Invoke(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Frame(float deltaTime = 1f / 60f)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            // Real time advances by the simulated step as well, unlike Unity, where
            // realtimeSinceStartup follows the wall clock whatever the frame rate.
            Time.realtimeSinceStartup += deltaTime;
            Time.frameCount++;
            var behaviours = FindAll<MonoBehaviour>().Where(b => b.enabled).ToArray();
            foreach (var b in behaviours.Where(b => !b.m_Started && b.m_Awoken))
            {
                b.m_Started = true;
                if (Invoke(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
            }
            // As in Unity, physics (the trigger overlaps) steps after Start and before Update.
            RunTriggers();
            // This loop sends no FixedUpdate or LateUpdate, unlike Unity, so scripts that depend
            // on them never get those calls here.
            foreach (var b in behaviours.Where(b => b.m_Started && Running(b))) Invoke(b, "Update");
            StepCoroutines();
            foreach (var a in FindAll<Animation>().Where(a => a.enabled)) a.Advance(deltaTime);
            foreach (var d in FindAll<Playables.PlayableDirector>().Where(d => d.enabled)) d.Advance(deltaTime);
            StopBodies();
            foreach (var s in FindAll<AudioSource>()) s.Advance(deltaTime);
            RunSceneOps();
            // OnGUI is called once a frame here, while Unity calls it once for each GUI event, at
            // least one layout pass and one repaint pass.
            foreach (var b in FindAll<MonoBehaviour>().Where(b => b.enabled && b.m_Started)) Invoke(b, "OnGUI");
            foreach (var obj in s_Destroy.ToArray()) Kill(obj);
            s_Destroy.Clear();
            Input.EndFrame();
        }

        private static bool Running(MonoBehaviour b) { return b.IsAlive && b.enabled && b.gameObject.activeInHierarchy; }

        #region objects
        internal static void Register(GameObject go)
        {
            if (s_AssetDepth > 0) { go.m_IsAsset = true; return; }
            if (s_Target == null && s_Active == null) { s_Active = new SceneData { m_Name = "Untitled" }; s_Scenes.Add(s_Active); }
            AddRoot(go, s_Target ?? s_Active);
        }

        internal static void AddRoot(GameObject go, SceneData scene)
        {
            MoveTree(go, scene, go.m_IsAsset);
            if (scene != null) scene.m_Roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) { if (go.m_Scene != null) go.m_Scene.m_Roots.Remove(go); }

        internal static void MoveTree(GameObject go, SceneData scene, bool isAsset)
        {
            go.m_Scene = isAsset ? null : scene;
            go.m_IsAsset = isAsset;
            foreach (var child in go.transform.m_Children) MoveTree(child.gameObject, scene, isAsset);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var t = (target as GameObject ?? ((Component)target).gameObject).transform;
            while (t.parent != null) t = t.parent;
            RemoveRoot(t.gameObject);
            AddRoot(t.gameObject, s_DontDestroy);
        }

        internal static void Destroy(Object obj) { if (!(obj is null) && !s_Destroy.Contains(obj)) s_Destroy.Add(obj); }

        /// <summary>
        /// Destroyed objects and components get no OnDisable or OnDestroy here, unlike Unity: they
        /// are only marked destroyed and taken out of the hierarchy, and scene unloading works the
        /// same way.
        /// </summary>
        private static void Kill(Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.transform.m_Parent is null) RemoveRoot(go); else go.transform.m_Parent.m_Children.Remove(go.transform);
                KillTree(go);
            }
            else if (obj is Component c)
            {
                c.m_Destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
            }
        }

        private static void KillTree(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (var c in go.m_Components) c.m_Destroyed = true;
            foreach (var child in go.transform.m_Children) KillTree(child.gameObject);
        }
        #endregion

        #region messages
        internal static void QueueAwake(MonoBehaviour b)
        {
            if (b.gameObject.m_IsAsset) return;
            if (s_DeferDepth > 0) s_AwakeQueue.Add(b); else TryAwake(b);
        }

        internal static void AwakeTree(GameObject go)
        {
            foreach (var b in go.GetComponentsInChildren<MonoBehaviour>()) QueueAwake(b);
        }

        private static void TryAwake(MonoBehaviour b)
        {
            if (b.m_Awoken || !b.IsAlive || b.gameObject.m_IsAsset || !b.gameObject.activeInHierarchy) return;
            b.m_Awoken = true;
            Invoke(b, "Awake");
        }

        private static void FlushAwake()
        {
            if (s_DeferDepth > 0) return;
            var queue = s_AwakeQueue.ToArray();
            s_AwakeQueue.Clear();
            foreach (var b in queue) TryAwake(b);
        }

        /// <summary>Calls a message method found by name on the object's class or a base class, whatever its access.</summary>
        internal static object Invoke(object target, string methodName, params object[] args)
        {
            var method = FindMethod(target.GetType(), methodName, args.Length) ?? (args.Length > 0 ? FindMethod(target.GetType(), methodName, 0) : null);
            if (method == null) return null;
            // An exception thrown by a message method escapes to the host and ends the frame here,
            // while Unity logs it and goes on with the other scripts.
            try { return method.Invoke(target, method.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        private static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (!s_Methods.TryGetValue(key, out var method))
            {
                for (var t = type; method == null && t != null && t != typeof(Object); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc);
                }
                s_Methods[key] = method;
            }
            return method;
        }
        #endregion

        #region coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_Owner = owner };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            co.m_Frame = Time.frameCount;
            while (true)
            {
                var top = co.m_Stack.Peek();
                if (!top.MoveNext())
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { co.m_Done = true; return; }
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
                // Any other yielded value, null included, resumes in the next frame after Update,
                // because m_Frame blocks a second step in the same frame; Unity resumes
                // WaitForEndOfFrame later in the same frame.
                if (current is WaitForSeconds wait) co.m_WaitUntil = Time.time + wait.m_Seconds;
                else if (current is Coroutine || current is AsyncOperation) co.m_WaitFor = current;
                return;
            }
        }

        private static void StepCoroutines()
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done || co.m_Frame == Time.frameCount) continue;
                if (!co.m_Owner.IsAlive || !co.m_Owner.gameObject.activeInHierarchy) { co.m_Done = true; continue; }
                if (Time.time + 1e-4f < co.m_WaitUntil) continue;
                if (co.m_WaitFor is Coroutine c && !c.m_Done || co.m_WaitFor is AsyncOperation op && !op.isDone) continue;
                co.m_WaitFor = null;
                Step(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }
        #endregion

        #region scenes
        internal static AsyncOperation QueueSceneOp(string loadName, SceneData unload)
        {
            var op = new AsyncOperation();
            s_SceneOps.Add(Tuple.Create(loadName, unload, op, Time.frameCount));
            return op;
        }

        private static void RunSceneOps()
        {
            // An operation queued in one frame runs in the next frame's pass, and it builds the
            // whole scene at once, so isDone becomes true one frame later whatever the scene's
            // size; Unity loads over as many frames as it needs.
            foreach (var op in s_SceneOps.Where(o => o.Item4 < Time.frameCount).ToArray())
            {
                s_SceneOps.Remove(op);
                if (op.Item1 != null) BuildScene(op.Item1);
                else if (s_Scenes.Remove(op.Item2))
                {
                    foreach (var root in op.Item2.m_Roots.ToArray()) KillTree(root);
                    if (s_Active == op.Item2) s_Active = s_Scenes.FirstOrDefault();
                }
                op.Item3.isDone = true;
            }
        }

        private static SceneData BuildScene(string name)
        {
            var scene = new SceneData { m_Name = name };
            s_Scenes.Add(scene);
            var previous = s_Target;
            s_Target = scene;
            s_DeferDepth++;
            try { s_Builders[name](); }
            finally { s_Target = previous; s_DeferDepth--; }
            FlushAwake();
            return scene;
        }
        #endregion

        #region assets
        internal static Object LoadAsset(string path, Type type)
        {
            if (s_Assets.TryGetValue(path, out var asset)) return asset;
            string dir = Path.Combine(ResourcesRoot, Path.GetDirectoryName(path) ?? "");
            // Files are matched by name without extension under ResourcesRoot and the first match
            // wins; a cached asset is returned whatever type is requested, whereas Unity's
            // Resources.Load gives null when the asset is not of that type.
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)) : null;
            if (file == null) return null;
            string ext = Path.GetExtension(file).ToLowerInvariant();
            // Only these three extensions become text; Unity also imports files such as .bytes,
            // .xml and .csv as TextAsset, and this stub turns them into a Texture2D.
            if (ext == ".txt" || ext == ".json" || ext == ".html") asset = new TextAsset { text = File.ReadAllText(file) };
            else if (type == typeof(AudioClip) || ext == ".wav" || ext == ".mp3" || ext == ".ogg") asset = new AudioClip();
            else if (type == typeof(Sprite)) asset = new Sprite();
            else asset = new Texture2D();
            asset.name = Path.GetFileName(path);
            s_Assets[path] = asset;
            return asset;
        }
        #endregion

        #region instantiate
        /// <summary>
        /// Clones the whole hierarchy: each component is a new instance with its serialized fields
        /// copied, references inside the hierarchy pointed at the copies.
        /// </summary>
        internal static Object Clone(Object original, Vector3 position, Quaternion rotation)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            s_DeferDepth++;
            GameObject copy;
            try
            {
                copy = CloneTree(source, null, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), map);
                }
                copy.transform.position = position;
                copy.transform.localRotation = rotation;
            }
            finally { s_DeferDepth--; }
            FlushAwake();
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.m_Active = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null) copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            foreach (var c in source.m_Components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                map[c] = clone;
                copy.Attach(clone);
            }
            foreach (var child in source.transform.m_Children) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        private static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map)
        {
            for (var t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // Besides public and [SerializeField] fields, every field declared in the
                    // assembly that holds Engine is copied, private ones too, while Unity's
                    // Instantiate copies only serialized fields.
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Engine).Assembly)
                    {
                        f.SetValue(target, CloneValue(f.GetValue(source), map));
                    }
                }
            }
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj) return map.TryGetValue(obj, out var mapped) ? mapped : obj;
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(CloneValue(item, map));
                return copy;
            }
            // An instance of a class that is not marked [Serializable] is shared with the original
            // rather than copied; Unity does not serialize such a field, so in Unity the clone
            // does not share the original's object.
            if ((value.GetType().Attributes & TypeAttributes.Serializable) == 0) return value;
            var type = value.GetType();
            var instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, instance, type, map);
            return instance;
        }
        #endregion

        #region triggers
        private static void RunTriggers()
        {
            var colliders = FindAll<Collider2D>().Where(c => c.enabled).ToList();
            var current = new HashSet<Tuple<Collider2D, Collider2D>>();
            // A collider counts as a body only when a Rigidbody2D is on its own GameObject, and
            // only overlaps with triggers send messages; Unity also uses a Rigidbody2D on a parent
            // and sends collision messages for solid colliders.
            foreach (var body in colliders.Where(c => c.GetComponent<Rigidbody2D>() != null))
            {
                foreach (var trigger in colliders.Where(c => c.isTrigger && c.gameObject != body.gameObject && Overlaps(body, c)))
                {
                    current.Add(Tuple.Create(body, trigger));
                }
            }
            foreach (var pair in current) SendTrigger(pair, s_Overlaps.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var pair in s_Overlaps.Where(p => !current.Contains(p) && p.Item1.IsAlive && p.Item2.IsAlive)) SendTrigger(pair, "OnTriggerExit2D");
            s_Overlaps = current;
        }

        /// <summary>
        /// As Unity's physics does, a body does not move into a solid (not trigger) collider: a move
        /// this frame that made it overlap one it did not overlap before is undone. No forces.
        /// </summary>
        private static void StopBodies()
        {
            var solids = FindAll<Collider2D>().Where(c => c.enabled && !c.isTrigger).ToList();
            var bodies = new Dictionary<Rigidbody2D, Vector3>();
            foreach (var body in FindAll<Rigidbody2D>())
            {
                var collider = body.GetComponent<Collider2D>();
                Func<bool> blocked = () => collider != null && collider.enabled && solids.Any(s => s.gameObject != body.gameObject && Overlaps(collider, s));
                if (s_Bodies.TryGetValue(body, out var last) && blocked())
                {
                    var now = body.transform.position;
                    body.transform.position = last;
                    if (blocked()) body.transform.position = now;
                }
                bodies[body] = body.transform.position;
            }
            s_Bodies = bodies;
        }

        private static void SendTrigger(Tuple<Collider2D, Collider2D> pair, string message)
        {
            pair.Item1.gameObject.SendMessage(message, pair.Item2);
            pair.Item2.gameObject.SendMessage(message, pair.Item1);
        }

        private static bool Overlaps(Collider2D a, Collider2D b)
        {
            a.GetBounds(out var aMin, out var aMax);
            b.GetBounds(out var bMin, out var bMax);
            return aMin.x <= bMax.x && bMin.x <= aMax.x && aMin.y <= bMax.y && bMin.y <= aMax.y;
        }
        #endregion
    }
}
