// Stand-in for the Unity engine: the built-in components that the scripts and the player use.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Component
    {
        public bool isTrigger;
        public Vector2 offset;

        internal Vector2 Center
        {
            get { Vector3 p = transform.position; return new Vector2(p.x + offset.x, p.y + offset.y); }
        }

        internal override void CopyFrom(Component source)
        {
            var c = (Collider2D)source;
            isTrigger = c.isTrigger;
            offset = c.offset;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            size = ((BoxCollider2D)source).size;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            radius = ((CircleCollider2D)source).radius;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider == null ? null : collider.transform;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity);

        // 점을 품은 단단한 콜라이더 중 카메라에 가장 가까운 것 (z가 작을수록, 같으면 나중 것)
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            Collider2D best = null;
            foreach (var c in Engine.LiveColliders())
            {
                if (c.isTrigger || !Engine.Contains(c, origin)) continue;
                if (best == null || c.transform.position.z < best.transform.position.z
                    || (c.transform.position.z == best.transform.position.z && c.id > best.id)) best = c;
            }
            return new RaycastHit2D { collider = best };
        }
    }

    public class Camera : Component
    {
        internal float orthographicSize = 6.4f;

        /// <summary>
        /// Returns the camera on the first live object, with no check of the MainCamera tag that
        /// Unity requires.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (var go in Engine.LiveObjects())
                {
                    var cam = go.GetComponent<Camera>();
                    if (cam != null) return cam;
                }
                return null;
            }
        }

        float UnitsPerPixel => orthographicSize * 2f / Screen.height;

        /// <summary>
        /// This assumes an orthographic, unrotated camera, whereas Unity also applies the camera's
        /// rotation and projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - Screen.width / 2f) * UnitsPerPixel, p.y + (position.y - Screen.height / 2f) * UnitsPerPixel, p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3((position.x - p.x) / UnitsPerPixel + Screen.width / 2f, (position.y - p.y) / UnitsPerPixel + Screen.height / 2f, position.z - p.z);
        }

        internal override void CopyFrom(Component source) => orthographicSize = ((Camera)source).orthographicSize;
    }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;

        internal override void CopyFrom(Component source)
        {
            var r = (Renderer)source;
            sortingLayerName = r.sortingLayerName;
            sortingOrder = r.sortingOrder;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            var r = (SpriteRenderer)source;
            sprite = r.sprite;
            color = r.color;
        }
    }

    public class TextMesh : Component
    {
        public string text = "";

        internal override void CopyFrom(Component source) => text = ((TextMesh)source).text;
    }

    public class AudioSource : Component
    {
        public bool mute;

        // 소리는 내지 않는다
        public void Play() { }

        internal override void CopyFrom(Component source) => mute = ((AudioSource)source).mute;
    }

    public class Animator : Component
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        // 상태 이름("" 은 시작 상태) -> 클립 이벤트(메서드 이름, 지연 초)
        readonly List<(string state, string method, float delay)> clipEvents = new List<(string, string, float)>();
        internal readonly List<(string method, double due)> pending = new List<(string, double)>();
        internal bool begun;

        public void AddClipEvent(string state, string method, float delay) => clipEvents.Add((state, method, delay));

        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            bools[name] = value;
            if (value && !was) EnterState(name);
        }

        internal void EnterState(string state)
        {
            foreach (var e in clipEvents)
                if (e.state == state) pending.Add((e.method, Engine.time + e.delay));
            if (pending.Count > 0) Engine.Animate(this);
        }

        internal override void CopyFrom(Component source)
        {
            var a = (Animator)source;
            foreach (var kv in a.bools) bools[kv.Key] = kv.Value;
            clipEvents.AddRange(a.clipEvents);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";

        internal override void CopyFrom(Component source) => text = ((Text)source).text;
    }
}
