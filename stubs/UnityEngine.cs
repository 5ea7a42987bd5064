// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement), written from the
// scripts' calls: only the members they and Scenes.cs use, and the frame loop of ../shared/design.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Photon.Pun;

namespace UnityEngine
{
    public class SerializeField : Attribute { }
    public struct LayerMask { }
    public enum KeyCode { R, Tab, Mouse0 }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new();
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public void Normalize() { float m = MathF.Sqrt(x * x + y * y + z * z); if (m > 0) this = this * (1 / m); }
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    // Every rotation in the scripts is about z, so a rotation is that angle in degrees.
    public struct Quaternion
    {
        float angle;
        public static Quaternion identity => new();
        public static Quaternion Euler(float x, float y, float z) => new() { angle = z };
        public static Quaternion Inverse(Quaternion q) => Euler(0, 0, -q.angle);
        public static Quaternion operator *(Quaternion a, Quaternion b) => Euler(0, 0, a.angle + b.angle);
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float r = q.angle * MathF.PI / 180;
            return new(v.x * MathF.Cos(r) - v.y * MathF.Sin(r), v.x * MathF.Sin(r) + v.y * MathF.Cos(r), v.z);
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180 / MathF.PI;
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
        public static float Round(float f) => MathF.Round(f);
    }

    public static class Random
    {
        static System.Random random = new();
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Application { public static int targetFrameRate = 60; }
    /// <summary>
    /// Fixed at 1/60 s from targetFrameRate, unlike Unity, where deltaTime is the measured frame
    /// time and targetFrameRate defaults to -1.
    /// </summary>
    public static class Time { public static float deltaTime => 1f / Application.targetFrameRate; }
    public static class Debug { public static void Log(object message) => Console.WriteLine($"[{World.current.number}] {message}"); }

    public static class Input
    {
        static World world => World.current;
        public static Vector3 mousePosition => world.mouse;
        /// <summary>
        /// Returns the stored value unsmoothed, unlike Unity's GetAxis; any name other than
        /// Horizontal reads the y value.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Horizontal" ? world.axis.x : world.axis.y;
        public static bool GetKey(KeyCode key) => world.held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => world.down.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
    }

    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        internal static Dictionary<string, string> prefs;
        static Dictionary<string, string> Prefs => prefs ??= File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new();
        public static string GetString(string key) => Prefs.GetValueOrDefault(key, "");
        /// <summary>
        /// Writes the file on every SetString, while Unity keeps values in memory until
        /// PlayerPrefs.Save or quitting and stores them per platform.
        /// </summary>
        public static void SetString(string key, string value) { Prefs[key] = value; File.WriteAllLines(file, Prefs.Select(p => p.Key + "\t" + p.Value)); }
    }

    public class Object
    {
        public virtual string name { get; set; }

        // Clones the hierarchy: serialized fields are copied, references into it point at the clone's parts.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>();
            GameObject copy = Clone(original, null, map);
            foreach (var (from, to) in map.Where(p => p.Key is Behaviour))
                foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(from) is var value && !(value is IDictionary))
                        f.SetValue(to, value != null && map.TryGetValue(value, out object mapped) ? mapped : value);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static GameObject Clone(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            // The copy keeps the original's name, while Unity appends (Clone); Mirror relies on
            // this to find the prefab by name.
            var copy = new GameObject(original.name) { tag = original.tag, active = original.active };
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.comps) map[c] = copy.Add((Component)Activator.CreateInstance(c.GetType()));
            foreach (Transform child in original.transform.kids) Clone(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>
        /// Only a GameObject may be passed here; Unity's Destroy also removes a single component.
        /// </summary>
        public static void Destroy(Object obj) => ((GameObject)obj).world.doomed.Add((GameObject)obj);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal bool active = true, destroyed;
        internal List<Component> comps = new();
        internal World world = World.current;

        public GameObject(string name)
        {
            this.name = name;
            transform = new() { gameObject = this };
            world?.objects.Add(this);
        }

        public bool activeInHierarchy => active && (transform.parent?.gameObject.activeInHierarchy ?? true);
        /// <summary>
        /// Only sets the flag; Unity would also call OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool value) => active = value;
        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
        internal Component Add(Component c) { c.gameObject = this; comps.Add(c); return c; }
        public static GameObject Find(string name) => World.current.Live.FirstOrDefault(o => o.name == name);
        public static GameObject[] FindGameObjectsWithTag(string tag) => World.current.Live.Where(o => o.tag == tag).ToArray();

        internal void Kill()
        {
            destroyed = true;
            world.objects.Remove(this);
            transform.kids.ForEach(t => t.gameObject.Kill());
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class Transform : Component
    {
        Transform p;
        internal List<Transform> kids = new();
        public Vector3 localPosition;
        public Quaternion localRotation;
        /// <summary>
        /// Setting parent keeps localPosition, so the world position shifts with the new parent;
        /// Unity keeps the world position instead.
        /// </summary>
        public Transform parent { get => p; set { p?.kids.Remove(this); p = value; p?.kids.Add(this); } }
        Vector3 origin => p?.position ?? default;
        Quaternion turn => p?.rotation ?? default;
        public Vector3 position { get => origin + turn * localPosition; set => localPosition = Quaternion.Inverse(turn) * (value - origin); }
        public Quaternion rotation { get => turn * localRotation; set => localRotation = Quaternion.Inverse(turn) * value; }
        public Vector3 right => rotation * new Vector3(1, 0, 0);
        public void Translate(Vector3 translation) => position += rotation * translation;
    }

    public class Behaviour : Component { public bool enabled = true; }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Calls a message such as Start if the script has one; an exception is logged, as Unity does.
        internal void Send(string message, params object[] args)
        {
            try { GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(this, args); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
        }

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => StartCoroutine(Repeat(methodName, time, repeatRate));
        public void StartCoroutine(IEnumerator routine) => gameObject.world.Run(this, routine);

        IEnumerator Repeat(string methodName, float time, float repeatRate)
        {
            yield return new WaitForSeconds(time);
            for (Send(methodName); repeatRate >= 0; Send(methodName)) yield return new WaitForSeconds(repeatRate);
        }
    }

    public class WaitForSeconds { internal float seconds; public WaitForSeconds(float seconds) => this.seconds = seconds; }
    /// <summary>
    /// Assumes a 1920×1080 screen at 108 pixels per world unit around the camera, ignoring its
    /// projection and z.
    /// </summary>
    public class Camera : Behaviour { public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + new Vector3((position.x - 960) / 108, (position.y - 540) / 108, 0); }
    public class ParticleSystem : Component { public void Play() { } }
    /// <summary>
    /// No gravity here: the frame loop only moves the body by velocity, while Unity applies gravity
    /// by default.
    /// </summary>
    public class Rigidbody2D : Behaviour { public Vector2 velocity; }
    public class Collider2D : Behaviour { public Vector2 size; }

    // One running copy of the game: its scene, input, clock and network client; the static API acts on `current`.
    public class World
    {
        public static World current;
        public static List<World> all = new();
        public readonly int number;
        internal List<GameObject> objects = new(), doomed = new();
        internal HashSet<KeyCode> held = new(), fresh = new(), down = new();
        internal Vector2 axis;
        internal Vector3 mouse;
        internal string load;
        internal Client net;
        double time;
        List<(MonoBehaviour owner, IEnumerator routine, double due)> routines = new();
        HashSet<(Collider2D, Collider2D)> touching = new();

        public World(int number) { this.number = number; all.Add(this); }

        internal IEnumerable<GameObject> Live => objects.Where(o => o.activeInHierarchy);
        List<MonoBehaviour> Scripts(bool started) => Live.SelectMany(o => o.comps.OfType<MonoBehaviour>()).Where(b => b.enabled && b.started == started).ToList();
        static bool Runs(MonoBehaviour b) => b.enabled && b.gameObject.activeInHierarchy;
        void Each(string message) => Scripts(true).ForEach(b => { if (Runs(b)) b.Send(message); });

        internal void Run(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext()) routines.Add((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        public void Frame()
        {
            current = this;
            time += Time.deltaTime;
            (down, fresh) = (fresh, new());
            PhotonNetwork.Dispatch();
            for (List<MonoBehaviour> todo; (todo = Scripts(false)).Count > 0;)
                foreach (MonoBehaviour b in todo)
                    if (!b.started && Runs(b)) { b.started = true; b.Send("Start"); }
            Each("Update");
            var due = routines.Where(r => r.due <= time + 1e-4).ToList();
            routines = routines.Except(due).ToList();
            foreach (var r in due) if (!r.owner.gameObject.destroyed) Run(r.owner, r.routine);
            foreach (Rigidbody2D body in Live.SelectMany(o => o.comps.OfType<Rigidbody2D>()).ToList())
                body.transform.position += body.velocity * Time.deltaTime;
            var colliders = Live.SelectMany(o => o.comps.OfType<Collider2D>()).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Vector3 d = a.transform.position - b.transform.position;
                    // Every overlapping pair gets trigger messages, with no isTrigger flag or
                    // Rigidbody2D needed as in Unity, and OnTriggerExit2D is never sent.
                    if (Math.Abs(d.x) * 2 >= a.size.x + b.size.x || Math.Abs(d.y) * 2 >= a.size.y + b.size.y) continue;
                    string message = touching.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    now.Add((a, b));
                    a.gameObject.comps.OfType<MonoBehaviour>().ToList().ForEach(s => s.Send(message, b));
                    b.gameObject.comps.OfType<MonoBehaviour>().ToList().ForEach(s => s.Send(message, a));
                }
            touching = now;
            // FixedUpdate runs once per frame after Update; Unity runs it on its own fixed
            // timestep before Update.
            Each("FixedUpdate");
            doomed.ForEach(o => o.Kill());
            doomed.Clear();
            if (load != null)
            {
                objects.ToList().ForEach(o => o.Kill());
                Scenes.Build(load);
                load = null;
            }
            PhotonNetwork.Mirror();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text = ""; }
    /// <summary>
    /// In Unity InputField is a Selectable, not a Text; here its own text field holds the typed
    /// input.
    /// </summary>
    public class InputField : Text { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { public static void LoadScene(string sceneName) => World.current.load = sceneName; }
}
