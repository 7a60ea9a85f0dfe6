// Stand-in for the Unity engine's own work, not its API: the frame loop (Start, Update, Invoke,
// coroutines, 2D triggers and bodies), life-cycle messages, Instantiate, Destroy and scene loading.
// Its public members are the host side, used only by the example and the tests: register a scene
// builder, step or run frames on a simulated clock, make a prefab, touch the screen, and reset
// everything.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Each exception a message threw; the engine logs them and goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>
        /// Every frame lasts exactly this long on the simulated clock, so Run(1) takes 30 steps,
        /// whereas Unity's frame time varies with the device and its load.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static List<GameObject> loading;
        internal static int frameCount;

        class InvokeCall { public MonoBehaviour owner; public string method; public float at, repeat; }

        // ---- host side ----

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>An object outside every scene: never updated, found or unloaded, only copied.</summary>
        public static GameObject MakePrefab(string name)
        {
            var prefab = new GameObject(name);
            prefab.isPrefab = true;
            loading?.Remove(prefab);
            return prefab;
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += FrameTime) Step();
        }

        /// <summary>One frame: bodies and triggers, Start, Update, Invoke, coroutines, end of frame.</summary>
        public static void Step()
        {
            frameCount++;
            Time.realtimeSinceStartup += FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;

            StepPhysics();
            var behaviours = ActiveObjects()
                .SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in behaviours)
            {
                if (b.started || !b.isActiveAndEnabled || b.destroyed) continue;
                b.started = true;
                if (Send(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
            }
            foreach (var b in behaviours)
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Send(b, "Update");
            RunInvokes();
            RunCoroutines(false);
            RunCoroutines(true);
        }

        /// <summary>Puts a finger on the screen over the world point, or moves it there, until Release.</summary>
        public static void Touch(Vector3 worldPoint)
        {
            Camera camera = Camera.main;
            Vector3 offset = (worldPoint - camera.transform.position) * (Screen.height / (2 * camera.orthographicSize));
            Input.mousePosition = new Vector3(Screen.width / 2f + offset.x, Screen.height / 2f + offset.y, 0);
            Input.touching = true;
        }

        public static void Release() => Input.touching = false;

        public static void Reset()
        {
            Input.touching = false;
            foreach (var g in objects.ToList()) if (g.transform.parent_ == null) Destroy(g);
            objects.Clear();
            scenes.Clear();
            invokes.Clear();
            coroutines.Clear();
            touching.Clear();
            Errors.Clear();
            loading = null;
            frameCount = 0;
            Time.time = Time.realtimeSinceStartup = Time.deltaTime = 0;
            Time.timeScale = 1;
            AudioListener.pause = false;
            SceneManager.Clear();
            PlayerPrefs.Unload();
            UnityEngine.Monetization.Monetization.Clear();
        }

        // ---- the engine's work ----

        /// <summary>The objects of the loaded scenes that are active in the hierarchy.</summary>
        internal static List<GameObject> ActiveObjects() => SceneObjects().Where(g => g.activeInHierarchy).ToList();

        internal static IEnumerable<GameObject> SceneObjects() =>
            objects.Where(g => !g.destroyed && !g.transform.root.gameObject.isPrefab).ToList();

        internal static void Register(GameObject g)
        {
            objects.Add(g);
            loading?.Add(g);
        }

        internal static void ComponentAdded(Component c)
        {
            FillSerialized(c, 0);
            if (loading == null && c is Behaviour b && c.gameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled_ && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        internal static void ActivationChanged(GameObject g, bool was)
        {
            if (loading != null || was == g.activeInHierarchy) return;
            if (was) Deactivate(g);
            else Activate(g);
        }

        static void Activate(GameObject g)
        {
            foreach (var b in g.components.OfType<Behaviour>().ToList())
                if (!b.destroyed && g.activeInHierarchy) Wake(b);
            foreach (var child in g.transform.children.ToList())
                if (child.gameObject.activeSelf_ && g.activeInHierarchy) Activate(child.gameObject);
        }

        static void Deactivate(GameObject g)
        {
            foreach (var b in g.components.OfType<Behaviour>().ToList())
            {
                if (b.awoken && b.enabled_) Send(b, "OnDisable");
                coroutines.ForEach(c => c.stopped |= c.owner == b);
            }
            foreach (var child in g.transform.children.ToList())
                if (child.gameObject.activeSelf_) Deactivate(child.gameObject);
        }

        /// <summary>
        /// Destruction takes effect at once and OnDestroy is never sent; Unity defers Destroy until
        /// after the current frame's update loop and calls OnDestroy on the destroyed scripts.
        /// </summary>
        internal static void Destroy(Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) Deactivate(g);
                g.transform.parent_?.children.Remove(g.transform);
                MarkDestroyed(g);
            }
            else if (o is Component c)
            {
                if (c is Behaviour b && b.awoken && b.enabled_ && c.gameObject.activeInHierarchy) Send(b, "OnDisable");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            objects.Remove(g);
            g.components.ForEach(c => c.destroyed = true);
            g.transform.children.ForEach(t => MarkDestroyed(t.gameObject));
        }

        internal static IEnumerable<T> InChildren<T>(GameObject g)
        {
            if (!g.activeInHierarchy) return Enumerable.Empty<T>();
            return g.components.OfType<T>().Concat(g.transform.children.SelectMany(t => InChildren<T>(t.gameObject)));
        }

        /// <summary>Calls a message by name, private ones included; an exception is logged, not thrown.</summary>
        internal static object Send(object target, string name, params object[] args)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                messages[(type, name)] = method;
            }
            if (method == null) return null;
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                Errors.Add(e.InnerException);
                return null;
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) =>
            invokes.Add(new InvokeCall { owner = owner, method = method, at = Time.time + time, repeat = repeat });

        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));

        static void RunInvokes()
        {
            foreach (var call in invokes.Where(i => i.at <= Time.time).OrderBy(i => i.at).ToList())
            {
                while (invokes.Contains(call) && call.at <= Time.time)
                {
                    if (!call.owner) { invokes.Remove(call); break; }
                    if (call.repeat > 0) call.at += call.repeat;
                    else invokes.Remove(call);
                    Send(call.owner, call.method);
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because " + owner.name + " is inactive");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            Advance(c);
            if (!c.done) coroutines.Add(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (true)
            {
                bool moved;
                try
                {
                    moved = c.stack.Peek().MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Errors.Add(e);
                    c.done = true;
                    return;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; return; }
                    continue;
                }
                object y = c.stack.Peek().Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waitFor = y;
                c.resumeAt = y is WaitForSeconds w ? Time.time + w.seconds : frameCount;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            coroutines.RemoveAll(c => c.done || c.stopped || !c.owner || !c.owner.gameObject.activeInHierarchy);
            foreach (var c in coroutines.ToList())
            {
                if (c.stopped || (c.waitFor is WaitForEndOfFrame) != endOfFrame) continue;
                bool ready = c.waitFor switch
                {
                    WaitForSeconds _ => Time.time >= c.resumeAt - 1e-5f,
                    Coroutine other => other.done || other.stopped,
                    WaitForEndOfFrame _ => true,
                    _ => frameCount > c.resumeAt,
                };
                if (ready) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- 2D physics ----

        static void StepPhysics()
        {
            // Bodies move by their velocity alone, once per simulated frame; Unity's dynamic
            // Rigidbody2D also applies gravity and steps on a fixed timestep.
            foreach (var body in ActiveObjects().SelectMany(g => g.components.OfType<Rigidbody2D>()))
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);

            var colliders = ActiveColliders().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Only enter events are raised here, for overlapping bounds where either
                    // collider is a trigger. Unity also needs a Rigidbody2D on one of them and
                    // honours the layer collision matrix. It also sends OnTriggerStay2D and
                    // OnTriggerExit2D, which never happen here.
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !a.bounds.Intersects(b.bounds)) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) entered.Add((a, b));
                }
            touching.Clear();
            touching.UnionWith(now);
            foreach (var (a, b) in entered)
            {
                SendTrigger(a, b);
                SendTrigger(b, a);
            }
        }

        static void SendTrigger(Collider2D self, Collider2D other)
        {
            if (!self.gameObject.activeInHierarchy || !other.gameObject.activeInHierarchy) return;
            foreach (var b in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                Send(b, "OnTriggerEnter2D", other);
        }

        internal static IEnumerable<Collider2D> ActiveColliders() =>
            ActiveObjects().SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled);

        // ---- scenes ----

        internal static void LoadScene(string name)
        {
            // An unregistered name throws here, and the new scene is built and activated within
            // this call; Unity logs an error for a scene that is not in the build, and LoadScene
            // finishes only on the next frame.
            if (!scenes.TryGetValue(name, out Action build)) throw new ArgumentException("Scene '" + name + "' is not registered");
            foreach (var g in SceneObjects().Where(g => g.transform.parent_ == null && !g.keptOnLoad).ToList()) Destroy(g);
            touching.Clear();
            SceneManager.activeScene = new Scene { name = name };
            var created = loading = new List<GameObject>();
            try
            {
                build();
            }
            finally
            {
                loading = null;
            }
            foreach (var g in created.Where(g => g.transform.parent_ == null && g.activeInHierarchy).ToList()) Activate(g);
            SceneManager.RaiseLoaded();
        }

        // ---- Instantiate ----

        internal static GameObject Instantiate(GameObject source, Transform parent)
        {
            var map = new Dictionary<object, object>();
            GameObject copy = CopyHierarchy(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            if (loading == null && copy.activeInHierarchy) Activate(copy);
            return copy;
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.activeSelf_ = source.activeSelf_;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Skip(1))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType());
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[c] = clone;
            }
            Transform t = source.transform, ct = copy.transform;
            ct.localPosition = t.localPosition;
            ct.localRotation = t.localRotation;
            ct.localScale = t.localScale;
            foreach (var child in t.children)
            {
                GameObject childCopy = CopyHierarchy(child.gameObject, map);
                childCopy.transform.parent_ = ct;
                ct.children.Add(childCopy.transform);
            }
            return copy;
        }

        /// <summary>Copies what the engine serializes: public and [SerializeField] fields of the game's
        /// scripts, all fields of the engine's own components.</summary>
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(EngineHost).Assembly;
            for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engineType || Serialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map));
            if (from is Behaviour b) ((Behaviour)to).enabled_ = b.enabled_;
        }

        /// <summary>As the engine deserializes a new script or asset: serialized fields left null become
        /// empty strings, arrays and lists, and new instances of serializable classes.</summary>
        internal static void FillSerialized(object target, int depth)
        {
            if (depth > 6 || target.GetType().Assembly == typeof(EngineHost).Assembly) return;
            for (Type t = target.GetType(); t != null && t.Assembly != typeof(EngineHost).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (!Serialized(f) || f.GetValue(target) != null || typeof(Object).IsAssignableFrom(ft)) continue;
                    object value = ft == typeof(string) ? ""
                        : ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0)
                        : ft.IsClass && !ft.IsAbstract && ft.IsSerializable && ft.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(ft)
                        : null;
                    if (value == null) continue;
                    f.SetValue(target, value);
                    if (!(value is string) && !(value is IEnumerable)) FillSerialized(value, depth + 1);
                }
        }

        static bool Serialized(FieldInfo f) =>
            !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField)));

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out object mapped) ? mapped : o;
                case string _: return value;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                // Any IDictionary is copied into the clone; Unity itself does not serialize a
                // plain Dictionary field, so its Instantiate leaves that field as the new script's
                // own initializer makes it.
                case IDictionary d:
                    var dict = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry e in d) dict[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
                    return dict;
                case IList l:
                    var list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in l) list.Add(CopyValue(item, map));
                    return list;
            }
            Type type = value.GetType();
            // The reference of a class without [Serializable] is handed to the clone, which then
            // shares it with the source; Unity does not serialize such a field, so its clone keeps
            // its own initializer value.
            if (type.IsValueType || !type.IsSerializable) return value;
            object copy = Activator.CreateInstance(type, true);
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, CopyValue(f.GetValue(value), map));
            return copy;
        }
    }
}
