// Stand-in for the Unity engine: the part that runs the game. The player (and the tests) register the
// scenes and prefabs here, load a scene, step frames and hand in touches, mouse and keys; the rest
// (lifecycle, fixed steps, triggers, coroutines, clip events, destroys, scene changes) works as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class SceneData
        {
            public readonly List<GameObject> roots = new List<GameObject>();
        }

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public double until;
            public int frame;
            public bool done;
        }

        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<Object>> assetBuilders = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<GameObject> toDestroy = new List<GameObject>();
        static readonly List<Animator> animating = new List<Animator>();
        static Dictionary<long, (Collider2D, Collider2D)> contacts = new Dictionary<long, (Collider2D, Collider2D)>();
        static SceneData loaded, building;
        static int buildingAsset, lastId;
        static AsyncOperation pendingScene;
        static double fixedTime;

        internal static int frameCount;
        internal static double time, realtime;

        const double FrameTime = 1.0 / 60.0;

        /// <summary>The root objects of the loaded scene.</summary>
        public static IReadOnlyList<GameObject> Roots => loaded == null ? (IReadOnlyList<GameObject>)Array.Empty<GameObject>() : loaded.roots;

        /// <summary>Destroys the loaded scene and forgets every scene, prefab, clock and input.</summary>
        public static void Reset()
        {
            UnloadScene();
            loaded = null;
            sceneBuilders.Clear();
            assetBuilders.Clear();
            assets.Clear();
            routines.Clear();
            toDestroy.Clear();
            animating.Clear();
            pendingScene = null;
            frameCount = 0;
            time = realtime = fixedTime = 0;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            ClearInput();
            PlayerPrefs.Forget();
        }

        public static void RegisterScene(string name, Action build) => sceneBuilders[name] = build;

        /// <summary>A prefab (GameObject) or Sprite that Resources.Load gives under this path; built once, on first load.</summary>
        public static void RegisterAsset(string path, Func<Object> build) => assetBuilders[path] = build;

        public static void Touch(TouchPhase phase, Vector2 screenPosition)
        {
            Input.touches.Clear();
            Input.touches.Add(new Touch { phase = phase, position = screenPosition });
            Input.mousePosition = screenPosition;
        }

        public static void Mouse(bool down, bool held, bool up, Vector2 screenPosition)
        {
            Input.mouseDown = down;
            Input.mouseHeld = held;
            Input.mouseUp = up;
            Input.mousePosition = screenPosition;
        }

        public static void Key(KeyCode key) => Input.keysDown.Add(key);

        /// <summary>One frame: fixed steps with their trigger pass, Update, clip events, coroutines, then the frame's destroys.</summary>
        public static void Step()
        {
            frameCount++;
            if (pendingScene != null && pendingScene.allowSceneActivation && pendingScene.activationFrame < frameCount)
            {
                var op = pendingScene;
                pendingScene = null;
                LoadNow(op.sceneName);
                op.done = true;
            }
            realtime += FrameTime;
            time += FrameTime * Time.timeScale;
            if (Time.timeScale > 0f && Time.fixedDeltaTime > 0f)
            {
                fixedTime += FrameTime * Time.timeScale;
                while (Time.timeScale > 0f && Time.fixedDeltaTime > 0f && fixedTime >= Time.fixedDeltaTime)
                {
                    fixedTime -= Time.fixedDeltaTime;
                    RunStarts();
                    Broadcast("FixedUpdate");
                    TriggerPass();
                }
            }
            RunStarts();
            // Only FixedUpdate and Update are broadcast, and LateUpdate is never called, unlike
            // Unity, which calls it on every enabled script after Update each frame.
            Broadcast("Update");
            AnimatorPass();
            CoroutinePass();
            foreach (var go in toDestroy.ToArray())
                if (!go.destroyed) DestroyNow(go);
            toDestroy.Clear();
            ClearInput();
        }

        static void ClearInput()
        {
            Input.touches.Clear();
            Input.keysDown.Clear();
            Input.mouseDown = Input.mouseHeld = Input.mouseUp = false;
        }

        // ***** objects and scenes *****

        internal static int NextId() => ++lastId;

        internal static SceneData ConstructionScene => buildingAsset > 0 ? null : (building ?? loaded);

        internal static void AddRoot(GameObject go, SceneData scene)
        {
            go.scene = scene;
            scene?.roots.Add(go);
        }

        static GameObject RootOf(GameObject go)
        {
            var t = go.transform;
            while (t.parent_ != null) t = t.parent_;
            return t.gameObject;
        }

        internal static SceneData SceneOf(GameObject go) => RootOf(go).scene;

        internal static bool IsLive(GameObject go) => !go.destroyed && loaded != null && SceneOf(go) == loaded;

        internal static List<GameObject> LiveObjects()
        {
            var list = new List<GameObject>();
            if (loaded != null)
                foreach (var root in loaded.roots) Collect(root, list);
            return list;
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            if (!go.activeSelf_ || go.destroyed) return;
            list.Add(go);
            foreach (var child in go.transform.children) Collect(child.gameObject, list);
        }

        internal static List<Collider2D> LiveColliders()
        {
            var list = new List<Collider2D>();
            foreach (var go in LiveObjects())
                foreach (var c in go.components)
                    if (c is Collider2D col) list.Add(col);
            return list;
        }

        internal static void RequestScene(AsyncOperation op)
        {
            if (op.activationFrame < 0) op.activationFrame = frameCount;
            pendingScene = op;
        }

        static void LoadNow(string name)
        {
            if (!sceneBuilders.TryGetValue(name, out var build))
            {
                Console.Error.WriteLine($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            UnloadScene();
            var scene = new SceneData();
            building = scene;
            try { build(); }
            finally { building = null; }
            loaded = scene;
            foreach (var root in scene.roots.ToArray())
                if (root.activeSelf_) AwakeTree(root);
        }

        static void UnloadScene()
        {
            if (loaded != null)
                foreach (var root in loaded.roots.ToArray()) DestroyNow(root);
            contacts.Clear();
        }

        internal static Object LoadAsset(string path)
        {
            if (assets.TryGetValue(path, out var asset)) return asset;
            if (!assetBuilders.TryGetValue(path, out var build)) return null;
            buildingAsset++;
            try { asset = build(); }
            finally { buildingAsset--; }
            assets[path] = asset;
            return asset;
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            // Only a GameObject can be cloned: passing a component throws the same error as null,
            // unlike Unity, which clones the component's whole GameObject and returns the matching
            // component of the copy.
            if (!(original is GameObject source)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is MonoBehaviour b) CopyFields(b, (Component)pair.Value, map);
            AddRoot(copy, ConstructionScene);
            if (position.HasValue) copy.transform.localPosition = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            if (IsLive(copy) && copy.activeSelf_) AwakeTree(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false) { activeSelf_ = source.activeSelf_ };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.CopyFrom(source.transform);
            if (parent != null)
            {
                go.transform.parent_ = parent;
                parent.children.Add(go.transform);
            }
            for (int i = 1; i < source.components.Count; i++)
            {
                var c = source.components[i];
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
                copy.CopyFrom(c);
            }
            foreach (var child in source.transform.children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        // 스크립트의 public 필드를 복사한다 (배열과 리스트는 새로 만들고, 복제된 계층 안의 참조는 복제본으로)
        static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            // Only public fields declared below MonoBehaviour are copied, unlike Unity, which also
            // copies private fields marked SerializeField and the enabled flag; here those keep
            // their initial values in the clone.
            for (var t = source.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    f.SetValue(target, CopyValue(f.GetValue(source), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(CopyValue(item, map));
                    return newList;
                default:
                    return value;
            }
        }

        internal static void AwakeTree(GameObject go)
        {
            if (!go.activeSelf_ || go.destroyed) return;
            foreach (var c in go.components.ToArray()) AwakeComponent(c);
            foreach (var child in go.transform.children.ToArray()) AwakeTree(child.gameObject);
        }

        internal static void AwakeComponent(Component c)
        {
            if (c is MonoBehaviour b && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            else if (c is Animator a && !a.begun)
            {
                a.begun = true;
                a.EnterState("");
            }
        }

        internal static void Destroy(Object obj)
        {
            // Only GameObjects are queued, and destroying a component does nothing here, unlike
            // Unity, which removes that component at the end of the frame.
            if (obj is GameObject go && !toDestroy.Contains(go)) toDestroy.Add(go);
        }

        static void DestroyNow(GameObject go)
        {
            var t = go.transform;
            if (t.parent_ != null) t.parent_.children.Remove(t);
            else go.scene?.roots.Remove(go);
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (var c in go.components)
                if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
            go.destroyed = true;
            foreach (var child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
        }

        // ***** messages *****

        internal static MethodInfo FindMethod(Type type, string name, int parameters = 0)
        {
            var key = (type, name, parameters);
            if (methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == parameters) { found = m; break; }
            return methods[key] = found;
        }

        static void Call(MonoBehaviour b, string name, object argument = null)
        {
            var method = FindMethod(b.GetType(), name, argument == null ? 0 : 1);
            if (method == null) return;
            try { method.Invoke(b, argument == null ? null : new[] { argument }); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        static void LogException(Exception e) => Console.Error.WriteLine(e);

        static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in LiveObjects())
                foreach (var c in go.components)
                    if (c is MonoBehaviour b) list.Add(b);
            return list;
        }

        static bool Running(MonoBehaviour b) => !b.gameObject.destroyed && b.gameObject.activeInHierarchy && IsLive(b.gameObject);

        static void RunStarts()
        {
            // Start is called here even for a script whose enabled is false, unlike Unity, which
            // waits to call Start until the script is enabled.
            foreach (var b in LiveBehaviours())
                if (b.awoken && !b.started && Running(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
        }

        static void Broadcast(string name)
        {
            foreach (var b in LiveBehaviours())
                if (b.started && b.enabled && Running(b)) Call(b, name);
        }

        static void Send(GameObject go, string name, object argument)
        {
            if (go.destroyed) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour b && b.awoken) Call(b, name, argument);
        }

        // ***** physics *****

        static void TriggerPass()
        {
            var colliders = LiveColliders();
            var now = new Dictionary<long, (Collider2D, Collider2D)>();
            var events = new List<(string, Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // A pair counts as soon as either side is a trigger, unlike Unity, which also
                    // needs a Rigidbody2D on one of the two and checks the layer collision matrix.
                    if ((!a.isTrigger && !b.isTrigger) || !Overlap(a, b)) continue;
                    long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
                    now[key] = (a, b);
                    events.Add((contacts.ContainsKey(key) ? "OnTriggerStay2D" : "OnTriggerEnter2D", a, b));
                }
            foreach (var pair in contacts)
                if (!now.ContainsKey(pair.Key)) events.Add(("OnTriggerExit2D", pair.Value.Item1, pair.Value.Item2));
            contacts = now;
            foreach (var (name, a, b) in events)
            {
                Send(a.gameObject, name, b);
                Send(b.gameObject, name, a);
            }
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D && b is BoxCollider2D) return Overlap(b, a);
            Vector2 ca = a.Center, cb = b.Center;
            float dx = cb.x - ca.x, dy = cb.y - ca.y;
            if (a is BoxCollider2D ba && b is BoxCollider2D bb)
                return Math.Abs(dx) < (ba.size.x + bb.size.x) / 2f && Math.Abs(dy) < (ba.size.y + bb.size.y) / 2f;
            // Radius and box size are used as set, without the transform's scale, unlike Unity,
            // which scales colliders by the object's lossy scale.
            float r = ((CircleCollider2D)b).radius;
            if (a is BoxCollider2D box)
            {
                float ex = Math.Max(Math.Abs(dx) - box.size.x / 2f, 0f), ey = Math.Max(Math.Abs(dy) - box.size.y / 2f, 0f);
                return ex * ex + ey * ey < r * r;
            }
            float sum = ((CircleCollider2D)a).radius + r;
            return dx * dx + dy * dy < sum * sum;
        }

        internal static bool Contains(Collider2D c, Vector2 point)
        {
            Vector2 center = c.Center;
            float dx = point.x - center.x, dy = point.y - center.y;
            if (c is BoxCollider2D box) return Math.Abs(dx) <= box.size.x / 2f && Math.Abs(dy) <= box.size.y / 2f;
            float r = ((CircleCollider2D)c).radius;
            return dx * dx + dy * dy <= r * r;
        }

        // ***** animation and coroutines *****

        internal static void Animate(Animator a)
        {
            if (!animating.Contains(a)) animating.Add(a);
        }

        static void AnimatorPass()
        {
            foreach (var a in animating.ToArray())
            {
                if (!a.gameObject || !IsLive(a.gameObject)) { animating.Remove(a); continue; }
                if (!a.gameObject.activeInHierarchy) continue;
                foreach (var e in a.pending.ToArray())
                    if (e.due <= time + 1e-9)
                    {
                        a.pending.Remove(e);
                        Send(a.gameObject, e.method, null);
                    }
                if (a.pending.Count == 0) animating.Remove(a);
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Advance(r);
            return new Coroutine();
        }

        static void Advance(Routine r)
        {
            r.frame = frameCount;
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (!more) { r.done = true; return; }
            r.wait = r.body.Current;
            if (r.wait is WaitForSeconds w) r.until = time + w.seconds;
            else if (r.wait is WaitForSecondsRealtime rw) r.until = realtime + rw.seconds;
        }

        static bool Ready(Routine r)
        {
            switch (r.wait)
            {
                case WaitForSeconds _: return time + 1e-9 >= r.until;
                case WaitForSecondsRealtime _: return realtime + 1e-9 >= r.until;
                case AsyncOperation op: return op.done;
                // Any other yielded value, including a Coroutine or a nested IEnumerator, resumes
                // the routine on the next frame, unlike Unity, which waits until that inner
                // coroutine has finished.
                default: return true;
            }
        }

        static void CoroutinePass()
        {
            foreach (var r in routines.ToArray())
            {
                if (r.done) continue;
                if (!r.owner) { r.done = true; continue; }
                // A routine whose object is inactive is only paused and goes on once the object is
                // active again, unlike Unity, which stops every coroutine of a script when its
                // GameObject is deactivated.
                if (r.frame >= frameCount || !r.owner.gameObject.activeInHierarchy || !Ready(r)) continue;
                Advance(r);
            }
            routines.RemoveAll(r => r.done);
        }
    }
}
