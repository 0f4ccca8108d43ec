// Stand-in for the Unity engine: objects, components and the transform hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        internal virtual bool Alive => !destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || !x.Alive, yNull = y is null || !y.Alive;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object o) => !(o is null) && o.Alive;

        public static Object Instantiate(Object original) => Engine.Clone(original, null, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

        public static void Destroy(Object obj) => Engine.Destroy(obj);
    }
#pragma warning restore CS0660, CS0661

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Engine.SceneData scene;
        internal bool activeSelf_ = true;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            var t = new Transform();
            t.gameObject = this;
            components.Add(t);
            if (register) Engine.AddRoot(this, Engine.ConstructionScene);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelf_;
        public bool activeInHierarchy => activeSelf_ && (transform.parent_ == null || transform.parent_.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf_ == value) return;
            activeSelf_ = value;
            // Switching an object on or off never calls OnEnable or OnDisable on its scripts,
            // unlike Unity, which calls OnDisable on deactivation and OnEnable on activation.
            if (value && Engine.IsLive(this) && activeInHierarchy) Engine.AwakeTree(this);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t) return t;
            return default;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            c.gameObject = this;
            components.Add(c);
            if (Engine.IsLive(this) && activeInHierarchy) Engine.AwakeComponent(c);
            return c;
        }

        public static GameObject Find(string name)
        {
            foreach (var go in Engine.LiveObjects())
                if (go.name == name) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal readonly int id = Engine.NextId();
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool Alive => !destroyed && gameObject != null && !gameObject.destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // 복제 시 엔진 컴포넌트의 상태를 옮긴다
        internal virtual void CopyFrom(Component source) { }
    }

    public class Transform : Component
    {
        internal Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        /// <summary>
        /// The world position is the parents' local positions added up, ignoring their rotation and
        /// scale, unlike Unity, which carries the local position through the parent's rotation and
        /// scale as well.
        /// </summary>
        public Vector3 position
        {
            get => parent_ == null ? localPosition : parent_.position + localPosition;
            set => localPosition = parent_ == null ? value : value - parent_.position;
        }

        public Transform parent
        {
            get => parent_;
            set
            {
                Vector3 world = position;
                var scene = Engine.SceneOf(gameObject);
                if (parent_ != null) parent_.children.Remove(this);
                else scene?.roots.Remove(gameObject);
                parent_ = value;
                if (value != null) value.children.Add(this);
                else Engine.AddRoot(gameObject, scene);
                position = world;
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (var part in path.Split('/'))
            {
                current = current.children.Find(c => c.name == part);
                if (current == null) return null;
            }
            return current;
        }

        public void Translate(Vector3 translation) => position += translation;

        /// <summary>
        /// The space argument is ignored, and both overloads move along world axes, unlike Unity,
        /// where Translate defaults to Space.Self and turns the move by the object's own rotation.
        /// </summary>
        public void Translate(Vector3 translation, Space relativeTo) => position += translation;

        internal override void CopyFrom(Component source)
        {
            var t = (Transform)source;
            localPosition = t.localPosition;
            rotation = t.rotation;
            localScale = t.localScale;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        // 꺼진 스크립트는 FixedUpdate와 Update를 받지 않는다 (코루틴은 계속된다)
        public bool enabled = true;

        public Coroutine StartCoroutine(System.Collections.IEnumerator routine) => Engine.StartRoutine(this, routine);

        public Coroutine StartCoroutine(string methodName)
        {
            var method = Engine.FindMethod(GetType(), methodName);
            return StartCoroutine((System.Collections.IEnumerator)method.Invoke(this, null));
        }
    }

    public class Coroutine { }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public enum Space { World, Self }
}
