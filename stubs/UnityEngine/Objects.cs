// Stands in for the Unity engine: objects, components, transforms, camera, sphere physics, audio records.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable CS0660, CS0661
namespace UnityEngine
{
    public class Object
    {
        internal string n;
        internal bool dead;
        internal virtual bool Dead => dead;
        internal virtual Object Named => this;
        public string name { get => Named.n; set => Named.n = value; }
        public static bool operator ==(Object a, Object b) => a is null || a.Dead ? b is null || b.Dead : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static void Destroy(Object o) { if (o != null) Engine.doomed.Add(o); }
        public static Object Instantiate(Object o) => Engine.Clone((GameObject)o, null, Quaternion.identity);
        public static Object Instantiate(Object o, Vector3 position, Quaternion rotation) => Engine.Clone((GameObject)o, position, rotation);
        public static void DontDestroyOnLoad(Object o) { if (o is Component c) o = c.go; if (o is GameObject g) g.persistent = true; }
        public override string ToString() => Named.n;
    }

    public class Component : Object
    {
        internal GameObject go;
        internal override bool Dead => dead || go is null || go.dead;
        internal override Object Named => go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public bool CompareTag(string t) => go.tag == t;
        internal Component Copy() => (Component)MemberwiseClone();
        [Obsolete("Use GetComponent<AudioSource>()")] public AudioSource audio => GetComponent<AudioSource>();
        [Obsolete("Use GetComponent<Camera>()")] public Camera camera => GetComponent<Camera>();
        [Obsolete("Use GetComponent<Collider>()")] public Collider collider => GetComponent<Collider>();
        [Obsolete("Use GetComponent<GUITexture>()")] public GUITexture guiTexture => GetComponent<GUITexture>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.repeats.Add(new Engine.Repeat { mb = this, method = methodName, next = Time.time + time, rate = repeatRate });
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this };
            c.stack.Push(routine);
            Engine.routines.Add(c);
            c.Step();
            return c;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int frame;
        Coroutine wait;
        internal void Step()
        {
            frame = Time.frameCount;
            if (wait != null && !wait.done) return;
            wait = null;
            while (stack.Count > 0)
            {
                var e = stack.Peek();
                bool more;
                try { more = e.MoveNext(); } catch (Exception x) { Engine.Error(x); break; }
                if (!more) { stack.Pop(); continue; }
                if (e.Current is IEnumerator nested) { stack.Push(nested); continue; }
                if (e.Current is Coroutine c && !c.done) { wait = c; return; }
                if (e.Current is Coroutine) continue;
                return;
            }
            done = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool active = true, persistent, prefab;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool withTransform)
        {
            n = name;
            Engine.all.Add(this);
            if (withTransform) AddComponent<Transform>();
        }
        public Transform transform => (Transform)comps[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public void SetActive(bool value) => active = value;
        internal GameObject Parent => transform.p is null ? null : transform.p.go;
        internal bool ActiveH => !dead && active && (Parent is null || Parent.ActiveH);
        internal bool Persistent => persistent || Parent is not null && Parent.Persistent;
        public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t) return t;
            return default;
        }
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T), true);
            c.go = this;
            comps.Add(c);
            if (!Engine.building && !prefab && ActiveH && c is MonoBehaviour m) { m.awoken = true; Engine.Call(m, "Awake"); }
            return c;
        }
        [Obsolete("Use GetComponent<AudioSource>()")] public AudioSource audio => GetComponent<AudioSource>();
        [Obsolete("Use GetComponent<Light>()")] public Light light => GetComponent<Light>();
        [Obsolete("Use GetComponent<Collider>()")] public Collider collider => GetComponent<Collider>();
        public static GameObject Find(string name) => Engine.all.Find(g => g.ActiveH && g.n == name);
        public static GameObject FindGameObjectWithTag(string tag) => Engine.all.Find(g => g.ActiveH && g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.all.FindAll(g => g.ActiveH && g.tag == tag).ToArray();
    }

    public class Transform : Component
    {
        internal Vector3 lp;
        internal Transform p;
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public Transform parent { get => p; set { var w = position; p = value; position = w; } }
        /// <summary>
        /// In this stub a child's world position is only the parent's position plus the local
        /// position, unlike Unity, which also applies the parent's rotation and scale.
        /// </summary>
        public Vector3 position { get => p is null ? lp : p.position + lp; set => lp = p is null ? value : value - p.position; }
        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 forward { get => rotation * Vector3.forward; set { if (value.magnitude > 0) rotation = Quaternion.Look(value); } }
        public void LookAt(Vector3 worldPosition) => forward = worldPosition - position;
        public void Translate(Vector3 translation) => position += rotation * translation;
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public Vector3 TransformPoint(float x, float y, float z) => position + rotation * new Vector3(x * localScale.x, y * localScale.y, z * localScale.z);
    }

    public class Camera : Behaviour
    {
        public Rect pixelRect { get; set; }
        public static Camera main
        {
            get
            {
                foreach (var g in Engine.all)
                    if (g.ActiveH && g.tag == "MainCamera" && g.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            // In this stub the projection is a fixed top-down view at 20 pixels per world unit
            // around the screen centre, ignoring camera rotation and field of view, unlike Unity.
            return new Vector3(Screen.width / 2f + (p.x - c.x) * 20, Screen.height / 2f + (p.z - c.z) * 20, c.y - p.y);
        }
        public Ray ScreenPointToRay(Vector3 s)
        {
            var c = transform.position;
            // In this stub every ray points straight down from the camera's height, whatever the
            // camera's rotation, unlike Unity, which casts through the camera's projection.
            return new Ray(new Vector3(c.x + (s.x - Screen.width / 2f) / 20, c.y, c.z + (s.y - Screen.height / 2f) / 20), new Vector3(0, -1, 0));
        }
    }

    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
        public bool enabled = true;
        internal bool Live => enabled && !Dead && go.ActiveH;
    }

    public class CharacterController : Collider
    {
        public float height = 2f;
        public Vector3 velocity { get; private set; }
        /// <summary>
        /// In this stub the motion never stops at colliders and is only held at y = 0 or above,
        /// unlike Unity's CharacterController, which slides along and stops at colliders.
        /// </summary>
        public void Move(Vector3 motion)
        {
            var p = transform.position + motion;
            if (p.y < 0) p.y = 0;
            transform.position = p;
            velocity = Time.deltaTime > 0 ? motion * (1 / Time.deltaTime) : Vector3.zero;
        }
    }

    public class Collision
    {
        public Transform transform { get; internal set; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public static void IgnoreCollision(Collider a, Collider b) => Engine.ignored.Add((a, b));
        /// <summary>
        /// In this stub every collider is tested as a sphere of its radius at the transform's
        /// position; Unity tests each collider's actual shape.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            foreach (var c in Engine.Colliders())
            {
                if ((layerMask & (1 << c.go.layer)) == 0) continue;
                var oc = c.transform.position - ray.origin;
                float t = Vector3.Dot(oc, ray.direction), d2 = Vector3.Dot(oc, oc) - t * t, r2 = c.radius * c.radius;
                if (d2 > r2) continue;
                float th = MathF.Sqrt(r2 - d2), hit = t - th < 0 ? t + th : t - th;
                if (hit < 0 || hit > maxDistance || hitInfo.collider is not null && hit >= hitInfo.distance) continue;
                hitInfo = new RaycastHit { collider = c, distance = hit };
            }
            return hitInfo.collider is not null;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// In this stub no sound is played; only the clip name is added to Engine.Sounds, and
        /// volume and position are ignored.
        /// </summary>
        static void Play(AudioClip c) { if (c != null) Engine.Sounds.Add(c.name); }
        public void PlayOneShot(AudioClip clip) => Play(clip);
        public void PlayOneShot(AudioClip clip, float volumeScale) => Play(clip);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Play(clip);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) => Play(clip);
    }

    public class Light : Behaviour
    {
        public LightShadows shadows;
    }

    public class Animation : Behaviour
    {
        public string playing;
        /// <summary>
        /// In this stub Play always returns true and only records the name, unlike Unity, which
        /// returns false when the clip does not exist.
        /// </summary>
        public bool Play(string animation) { playing = animation; return true; }
    }
}
