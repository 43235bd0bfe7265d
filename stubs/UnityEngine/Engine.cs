// Stands in for the Unity engine's player loop: levels, frames, messages, coroutines, triggers, host control.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        public static List<string> Sounds = new List<string>(), URLs = new List<string>(), Errors = new List<string>();
        public static List<int> LevelsLoaded = new List<int>();
        public static IReadOnlyList<GameObject> Objects => all;

        internal sealed class Repeat { internal MonoBehaviour mb; internal string method; internal float next, rate; }
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Repeat> repeats = new List<Repeat>();
        internal static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        internal static bool building;
        internal static int pendingLevel = -1;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void RegisterLevel(int index, Action build) => levels[index] = build;

        public static GameObject Prefab(GameObject go)
        {
            all.Remove(go);
            go.prefab = true;
            return go;
        }

        public static void LoadLevel(int index)
        {
            foreach (var g in all.ToArray())
                if (!g.Persistent) { foreach (var mb in g.comps.OfType<MonoBehaviour>().ToArray()) Call(mb, "OnDestroy"); Kill(g); }
            all.RemoveAll(g => g.dead);
            Application.loadedLevel = index;
            LevelsLoaded.Add(index);
            building = true;
            try { if (levels.TryGetValue(index, out var build)) build(); }
            catch (Exception e) { Error(e); }
            finally { building = false; }
            AwakeAll();
        }

        public static void Reset()
        {
            foreach (var g in all) Kill(g);
            all.Clear(); doomed.Clear(); routines.Clear(); repeats.Clear(); ignored.Clear(); touching.Clear();
            Sounds.Clear(); URLs.Clear(); LevelsLoaded.Clear(); Errors.Clear();
            pendingLevel = -1; building = false;
            Time.timeScale = 1; Time.time = Time.deltaTime = 0; Time.frameCount = 0;
            Application.loadedLevel = 0;
            Input.Reset(); GUI.Reset();
        }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        public static void Frame()
        {
            Time.frameCount++;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.Begin();
            GUI.Begin();
            AwakeAll();
            foreach (var mb in Live())
                if (mb.awoken && !mb.started) { mb.started = true; if (Call(mb, "Start") is IEnumerator e) mb.StartCoroutine(e); }
            foreach (var mb in Live()) if (mb.started) Call(mb, "Update");
            foreach (var c in routines.ToArray())
                if (c.owner.Dead || !c.owner.go.ActiveH) c.done = true;
                else if (c.frame < Time.frameCount) c.Step();
            routines.RemoveAll(c => c.done);
            foreach (var r in repeats.ToArray())
                if (r.mb.Dead) repeats.Remove(r);
                else if (Time.time >= r.next) { r.next += r.rate; Call(r.mb, r.method); }
            Contacts();
            foreach (var mb in Live()) if (mb.started) { GUI.Restore(); Call(mb, "OnGUI"); }
            GUI.End();
            foreach (var mb in Live())
                if (mb.started && mb.go.GetComponent<Camera>() is Camera cam && cam.enabled) Call(mb, "OnPostRender");
            Flush();
            if (pendingLevel >= 0) { int l = pendingLevel; pendingLevel = -1; LoadLevel(l); }
            Input.End(true);
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            foreach (var g in all.ToArray())
                foreach (var c in g.comps.ToArray())
                    if (c is MonoBehaviour mb && mb.enabled && !mb.Dead && g.ActiveH) yield return mb;
        }

        static void AwakeAll()
        {
            foreach (var g in all.ToArray())
                foreach (var c in g.comps.ToArray())
                    if (c is MonoBehaviour mb && !mb.awoken && g.ActiveH) { mb.awoken = true; Call(mb, "Awake"); }
        }

        internal static IEnumerable<Collider> Colliders() =>
            all.Where(g => g.ActiveH).SelectMany(g => g.comps.OfType<Collider>()).Where(c => c.Live).ToList();

        static void Contacts()
        {
            var cs = Colliders().ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                {
                    var (a, b) = (cs[i], cs[j]);
                    if (a.go != b.go && !ignored.Contains((a, b)) && !ignored.Contains((b, a))
                        && Vector3.Distance(a.transform.position, b.transform.position) <= a.radius + b.radius) now.Add((a, b));
                }
            foreach (var p in now) if (!touching.Contains(p)) Contact(p, "Enter");
            foreach (var p in touching) if (!now.Contains(p) && p.Item1.Live && p.Item2.Live) Contact(p, "Exit");
            touching = now;
        }

        static void Contact((Collider a, Collider b) p, string phase)
        {
            bool trigger = p.a.isTrigger || p.b.isTrigger;
            foreach (var (me, other) in new[] { (p.a, p.b), (p.b, p.a) })
                foreach (var mb in me.go.comps.OfType<MonoBehaviour>().ToArray())
                    if (trigger) Call(mb, "OnTrigger" + phase, other);
                    else Call(mb, "OnCollision" + phase, new Collision { transform = other.transform });
        }

        static void Flush()
        {
            while (doomed.Count > 0)
            {
                var list = doomed.ToArray();
                doomed.Clear();
                foreach (var o in list)
                {
                    if (o.Dead) continue;
                    if (o is GameObject g) { foreach (var mb in g.comps.OfType<MonoBehaviour>().ToArray()) Call(mb, "OnDestroy"); Kill(g); }
                    else if (o is Component c) { if (c is MonoBehaviour mb) Call(mb, "OnDestroy"); c.dead = true; c.go.comps.Remove(c); }
                }
                foreach (var g in all) if (!g.dead && g.Parent is not null && g.transform.p.Dead) doomed.Add(g);
            }
            all.RemoveAll(g => g.dead);
        }

        static void Kill(GameObject g)
        {
            g.dead = true;
            foreach (var c in g.comps) c.dead = true;
        }

        internal static GameObject Clone(GameObject src, Vector3? position, Quaternion rotation)
        {
            var g = new GameObject(src.n + "(Clone)", false) { tag = src.tag, layer = src.layer, active = src.active };
            var map = new Dictionary<object, object> { [src] = g };
            foreach (var c in src.comps)
            {
                var k = c.Copy();
                if (k is MonoBehaviour m) m.awoken = m.started = false;
                g.comps.Add(k);
                map[c] = k;
            }
            foreach (var k in g.comps)
                for (var t = k.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(k, Remap(f.GetValue(k), map));
            var tr = g.transform;
            var world = src.transform.position;
            tr.p = null;
            tr.lp = position ?? world;
            if (position != null) tr.rotation = rotation;
            if (!building && g.ActiveH)
                foreach (var mb in g.comps.OfType<MonoBehaviour>().ToArray()) { mb.awoken = true; Call(mb, "Awake"); }
            return g;
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v is Object && map.TryGetValue(v, out var m)) return m;
            if (v is Array a && a.Rank == 1)
            {
                var b = (Array)a.Clone();
                for (int i = 0; i < b.Length; i++) b.SetValue(Remap(b.GetValue(i), map), i);
                return b;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                var b = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) b.Add(Remap(x, map));
                return b;
            }
            return v;
        }

        internal static object Call(object target, string name, object arg = null)
        {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = target.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[key] = m;
            }
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (Exception e) { Error(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); return null; }
        }

        internal static void Error(Exception e)
        {
            Errors.Add(e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e);
        }
    }
}
