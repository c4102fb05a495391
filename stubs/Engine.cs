// Stands in for the Unity engine's player loop: scenes, the scripts' lifecycle called by name as
// Unity does, Invoke and coroutines, a sphere-trigger physics step, and the end-of-frame destroys
// and scene loads. Not Unity API: the host (example/) registers its scene builders here, loads the
// first scene and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        // A builder for each scene name: it creates the scene's objects, as a scene file would.
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static string Scene { get; private set; }
        // The clips that started playing, for the host to show and clear.
        public static readonly List<string> Played = new List<string>();
        public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed);

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Call> invokes = new List<Call>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static AsyncOperation pending;
        internal static string loading;
        static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int frame;

        internal class Call { public MonoBehaviour owner; public string method; public float due, rate; }
        internal class Routine { public MonoBehaviour owner; public IEnumerator steps; public float until; public int frame; }

        // A prefab stays out of the running scene: no lifecycle, not found by tag; Instantiate copies it.
        public static void Prefab(GameObject root)
        {
            foreach (var t in Tree(root.transform)) objects.Remove(t.gameObject);
        }

        // Destroys every object not kept by DontDestroyOnLoad, builds the scene and wakes it.
        public static void Load(string name)
        {
            foreach (var o in objects.Where(o => o.transform.parent == null && !o.kept).ToList()) DestroyNow(o);
            pending = null; loading = null;
            Scene = name;
            Scenes[name]();
            foreach (var o in objects.ToList()) if (!o.awoken && o.activeInHierarchy) Wake(o);
        }

        public static void Frame()
        {
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            if (Time.timeScale > 0) { Run("FixedUpdate"); Step(Time.deltaTime); }
            Run("Update");
            foreach (var c in invokes.Where(c => c.due <= Time.time).ToList())
            {
                if (c.rate > 0) c.due += c.rate; else invokes.Remove(c);
                Send(c.owner, c.method);
            }
            foreach (var r in routines.Where(r => r.frame < frame && r.until <= Time.time).ToList()) Resume(r);
            foreach (var source in Live<AudioSource>().ToList()) source.Tick();

            foreach (var d in destroys.Where(d => d.due <= Time.time).ToList()) { destroys.Remove(d); DestroyNow(d.obj); }
            if (pending != null)
            {
                // Loading takes one frame; then the scene waits for permission to show.
                if (pending.progress >= 0.9f && pending.allowSceneActivation) loading = pending.name;
                pending.progress = 0.9f;
            }
            if (loading != null) Load(loading);
            frame++;
        }

        // Start comes before a script's first FixedUpdate or Update.
        static void Run(string message)
        {
            foreach (var mb in Live<MonoBehaviour>().ToList())
            {
                if (mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                if (!mb.started) { mb.started = true; Send(mb, "Start"); }
                Send(mb, message);
            }
        }

        internal static IEnumerable<T> Live<T>() =>
            objects.Where(o => o.activeInHierarchy && !o.destroyed).SelectMany(o => o.components).OfType<T>();

        internal static void Send(Component c, string message, params object[] args)
        {
            var key = (c.GetType(), message);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // As in Unity, a script's exception is logged and the frame goes on.
            try { m?.Invoke(c, args); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }

        static IEnumerable<Transform> Tree(Transform t) => new[] { t }.Concat(t.children.ToList().SelectMany(Tree));

        internal static void Wake(GameObject go)
        {
            foreach (var o in Tree(go.transform).Select(t => t.gameObject).Where(o => o.activeInHierarchy && !o.awoken).ToList())
            {
                o.awoken = true;
                foreach (var c in o.components.ToList())
                {
                    Send(c, "Awake");
                    if (c is AudioSource s && s.playOnAwake) s.Play();
                }
            }
        }

        // Before an object goes inactive: its scripts hear OnDisable and their coroutines stop.
        internal static void Disable(GameObject go)
        {
            foreach (var o in Tree(go.transform).Select(t => t.gameObject).Where(o => o.activeInHierarchy).ToList())
            {
                foreach (var b in o.components.OfType<Behaviour>().Where(b => b.enabled)) Send(b, "OnDisable");
                routines.RemoveAll(r => r.owner.gameObject == o);
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj != null) destroys.Add((obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Disable(go);
                var tree = Tree(go.transform).Select(t => t.gameObject).ToList();
                foreach (var o in tree.Where(o => o.awoken))
                    foreach (var c in o.components.ToList()) Send(c, "OnDestroy");
                go.transform.parent?.children.Remove(go.transform);
                foreach (var o in tree)
                {
                    o.destroyed = true;
                    o.components.ForEach(c => c.destroyed = true);
                    objects.Remove(o);
                    invokes.RemoveAll(c => c.owner.gameObject == o);
                    routines.RemoveAll(r => r.owner.gameObject == o);
                }
            }
            obj.destroyed = true;
        }

        internal static void Resume(Routine r)
        {
            routines.Remove(r);
            if (!r.steps.MoveNext()) return;
            r.until = r.steps.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            r.frame = frame;
            routines.Add(r);
        }

        // Copies the object and its children with their components; the scripts get their public
        // fields, as Unity copies what it serialises; references into the copied tree point at the copies.
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = Copy(original.transform, null, map);
            copy.name = original.name + "(Clone)";
            copy.transform.localPosition = original.transform.position;
            copy.transform.localRotation = original.transform.rotation;
            foreach (var (source, target) in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                for (var type = source.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    if (type == typeof(MonoBehaviour)) continue;
                    var flags = BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.Public;
                    if (!type.IsSubclassOf(typeof(MonoBehaviour))) flags |= BindingFlags.NonPublic;
                    foreach (var f in type.GetFields(flags))
                    {
                        var value = f.GetValue(source);
                        f.SetValue(target, value is Object o && map.TryGetValue(o, out var mapped) ? mapped : value);
                    }
                }
            Wake(copy);
            return copy;
        }

        static GameObject Copy(Transform t, Transform parent, Dictionary<Object, Object> map)
        {
            var from = t.gameObject;
            var go = new GameObject(from.name) { tag = from.tag, layer = from.layer };
            go.activeSelf_ = from.activeSelf_;
            go.transform.parent = parent;
            go.transform.localPosition = t.localPosition; go.transform.localRotation = t.localRotation; go.transform.localScale = t.localScale;
            map[from] = go; map[t] = go.transform;
            foreach (var c in from.components.Where(c => !(c is Transform)))
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = go; go.components.Add(n); map[c] = n;
            }
            foreach (var child in t.children) Copy(child, go.transform, map);
            return go;
        }

        // Rigidbodies move by their velocity; then each touching pair of colliders, one of them
        // moving, hears OnTriggerEnter, OnTriggerStay and OnTriggerExit.
        static void Step(float dt)
        {
            foreach (var rb in Live<Rigidbody>()) rb.transform.position += rb.velocity * dt;
            var colliders = Live<Collider>().ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((a.Moves || b.Moves) && (a.transform.position - b.transform.position).magnitude < a.Radius + b.Radius) now.Add((a, b));
                }
            foreach (var p in now)
            {
                if (!touching.Contains(p)) Both(p, "OnTriggerEnter");
                Both(p, "OnTriggerStay");
            }
            // As in Unity, a collider destroyed inside a trigger raises no OnTriggerExit.
            foreach (var p in touching.Where(p => !now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed).ToList()) Both(p, "OnTriggerExit");
            touching = now;
        }

        static void Both((Collider a, Collider b) p, string message)
        {
            foreach (var (to, other) in new[] { (p.a, p.b), (p.b, p.a) })
                if (!to.destroyed)
                    foreach (var mb in to.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(mb, message, other);
        }
    }
}
