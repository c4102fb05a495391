// Stands in for Unity's built-in components and engine services (UnityEngine): physics, camera,
// lights, renderers, audio, input, time and prefs. Nothing is drawn or heard: each keeps the state
// that the game's scripts set and read, and the host shows it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        // Hits the nearest collider sphere on the masked layers that the ray enters within maxDistance.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            float best = float.PositiveInfinity;
            Vector3 dir = direction.normalized;
            foreach (var c in Engine.Live<Collider>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                Vector3 to = c.transform.position - origin;
                float along = Vector3.Dot(to, dir), r = c.Radius, off = Vector3.Dot(to, to) - along * along;
                if (off > r * r) continue;
                float enter = along - MathF.Sqrt(r * r - off);
                if (enter >= 0 && enter < best) best = enter;
            }
            hitInfo = new RaycastHit { distance = best <= maxDistance ? best : 0 };
            return best <= maxDistance;
        }
    }

    // Layer names are the host's: a name gets the next free layer the first time it is asked for.
    public static class LayerMask
    {
        static readonly List<string> names = new List<string> { "Default" };
        public static int NameToLayer(string layerName)
        {
            if (!names.Contains(layerName)) names.Add(layerName);
            return names.IndexOf(layerName);
        }
        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
    }

    // Every collider is a trigger sphere of radius times the largest scale of its transform.
    public class Collider : Component
    {
        public float radius = 0.5f;
        internal float Radius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        internal bool Moves => GetComponent<Rigidbody>() != null || this is CharacterController;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    // Moves at once, never below the floor at y = 0.
    public class CharacterController : Collider
    {
        public void Move(Vector3 motion)
        {
            var p = transform.position + motion;
            if (p.y < 0) p.y = 0;
            transform.position = p;
        }
    }

    // An orthographic camera; the host sets its size and the screen's pixels.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public int pixelWidth = 1600, pixelHeight = 900;

        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        float Width => 2 * orthographicSize * pixelWidth / pixelHeight;
        Vector3 Point(float vx, float vy, float depth) => transform.position + transform.right * ((vx - 0.5f) * Width)
            + transform.up * ((vy - 0.5f) * 2 * orthographicSize) + transform.forward * depth;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var d = position - transform.position;
            return new Vector3(Vector3.Dot(d, transform.right) / Width + 0.5f, Vector3.Dot(d, transform.up) / (2 * orthographicSize) + 0.5f, Vector3.Dot(d, transform.forward));
        }
        public Ray ViewportPointToRay(Vector3 position) => new Ray(Point(position.x, position.y, 0), transform.forward);
        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(new Vector3(position.x / pixelWidth, position.y / pixelHeight, 0));
        public Vector3 ScreenToWorldPoint(Vector3 position) => Point(position.x / pixelWidth, position.y / pixelHeight, position.z);
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class Renderer : Behaviour
    {
        public Material[] materials = new Material[0];
    }

    public class ParticleSystemRenderer : Renderer
    {
        public Material material;
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> made = new Dictionary<string, Shader>();
        public Shader(string name) { this.name = name; made[name] = this; }
        public static Shader Find(string name) => made.TryGetValue(name, out var s) ? s : null;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly HashSet<string> keywords = new HashSet<string>();
        public Material(Shader shader) { name = shader.name; }
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : new Color(0, 0, 0, 0);
        public void SetColor(string name, Color value) => colors[name] = value;
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
    }

    public class ParticleSystem : Component
    {
        public MainModule main;
        public struct MainModule { public MinMaxCurve startLifetime; }
        public struct MinMaxCurve { public float constant; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;
    }

    public class Animation : Behaviour { }

    // Three levels, each with vsync on.
    public static class QualitySettings
    {
        static int level = 2;
        public static int vSyncCount = 1;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) { level = index; vSyncCount = 1; }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    // Plays nothing: a clip counts as playing for its length (a looping one until stopped), held
    // while the listener is paused unless the source ignores that. Each start is logged in Engine.Played.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool ignoreListenerPause, playOnAwake, loop;
        float left, delay = -1;

        public bool isPlaying => left > 0;
        public void Play() { delay = -1; left = clip == null ? 0 : loop ? float.PositiveInfinity : clip.length; if (clip != null) Engine.Played.Add(clip.name); }
        public void PlayDelayed(float delay) { left = 0; this.delay = delay; }
        public void Stop() { left = 0; delay = -1; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Engine.Played.Add(clip.name);

        internal void Tick()
        {
            if (AudioListener.pause && !ignoreListenerPause) return;
            if (delay >= 0) { if ((delay -= Engine.FrameTime) < 0) Play(); }
            else left -= Engine.FrameTime;
        }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public enum KeyCode { Space, Alpha1, Alpha2 }

    // Holds what the host sets: axes by name, the mouse, buttons held ("Mouse0"), and the keys and
    // buttons pressed this frame.
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;
        public static readonly HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>();

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
        public static bool GetButtonDown(string buttonName) => pressed.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key.ToString());
        public static bool GetMouseButton(int button) => held.Contains("Mouse" + button);
        public static bool GetMouseButtonDown(int button) => pressed.Contains("Mouse" + button);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1;
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
    }

    public static class Application
    {
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
    }

    public class AsyncOperation
    {
        internal string name;
        public float progress;
        public bool allowSceneActivation = true;
    }
}
