// Stand-in for the Unity engine (namespace UnityEngine): objects, components and their lifecycle on one
// frame loop, scaled time, Invoke and coroutines, input set by the host, PlayerPrefs kept in a file,
// plain physics (velocity and gravity; the host reports contacts) and printed audio and URLs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    /// <summary>Holds Euler angles only: the stand-in does no rotation maths.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
        public static Color red => new Color(1, 0, 0);
        public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        public static bool operator !=(Color x, Color y) => !(x == y);
        /// <summary>
        /// Exactly yellow or red prints the color's name here; Unity always prints the RGBA form.
        /// </summary>
        public override string ToString() => this == yellow ? "yellow" : this == red ? "red" : $"RGBA({r:0.###}, {g:0.###}, {b:0.###}, {a:0.###})";
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static int Clamp(int v, int min, int max) => Math.Clamp(v, min, max);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum RuntimePlatform { Android, IPhonePlayer }
    public enum KeyCode { Escape, R }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static string identifier = "com.game.basketball";
        public static string persistentDataPath => Directory.CreateDirectory(Environment.GetEnvironmentVariable("GAME_DATA")
            ?? Path.Combine(AppContext.BaseDirectory, "save")).FullName;
        public static void OpenURL(string url) => Debug.Log("[URL] " + url);
    }

    public static class Time
    {
        public static float timeScale = 1, deltaTime, unscaledDeltaTime, time;
    }

    public static class Input
    {
        internal static HashSet<string> keys = new HashSet<string>();
        internal static bool mouse, mouseBefore;
        public static Vector3 mousePosition;
        public static bool GetKeyDown(string name) => keys.Contains(name);
        /// <summary>
        /// Keys are cleared at the end of each frame, so this is true only in the frame a key is
        /// pressed, unlike Unity, where it stays true while the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) => keys.Contains(key.ToString().ToLower());
        public static bool GetMouseButtonDown(int button) => mouse && !mouseBefore;
        public static bool GetMouseButton(int button) => mouse;
        public static bool GetMouseButtonUp(int button) => !mouse && mouseBefore;
    }

    /// <summary>Kept in one file, written on Save and when the run ends, so that the next run finds the values.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string file => Path.Combine(Application.persistentDataPath, "prefs.txt");
        static Dictionary<string, string> All => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p[1]))
            : new Dictionary<string, string>();
        public static bool HasKey(string key) => All.ContainsKey(key ?? "");
        public static string GetString(string key, string fallback = "") => All.TryGetValue(key ?? "", out string v) ? v : fallback;
        /// <summary>
        /// A stored value that is not a whole number makes int.Parse throw here; Unity keeps ints
        /// and strings apart and returns the fallback.
        /// </summary>
        public static int GetInt(string key, int fallback = 0) => HasKey(key) ? int.Parse(GetString(key)) : fallback;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static void SetString(string key, string value) => All[key ?? ""] = value;
        public static void Save() => File.WriteAllLines(file, All.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
        /// <summary>Host: forget the cached values (a new process).</summary>
        public static void Reload() => values = null;
    }

    public static class JsonUtility
    {
        static readonly System.Text.Json.JsonSerializerOptions options = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json also writes public properties and skips non-public fields, where
        /// Unity's JsonUtility writes only public fields and those marked SerializeField.
        /// </summary>
        public static string ToJson(object obj) => System.Text.Json.JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => System.Text.Json.JsonSerializer.Deserialize<T>(json, options);
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>Host: assets by path; text files under the build's Resources folder are found too.</summary>
        public static Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static Object Load(string path)
        {
            if (assets.TryGetValue(path, out Object asset)) return asset;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
        }
        public static T Load<T>(string path) where T : Object => Load(path) as T;
        /// <summary>Host: a prefab, kept out of the scene and never woken.</summary>
        public static void Add(string path, GameObject prefab)
        {
            prefab.asset = true;
            Engine.roots.Remove(prefab);
            assets[path] = prefab;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class RequireComponentAttribute : Attribute
    {
        public RequireComponentAttribute(Type type) { }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj)
        {
            // Destruction happens at once here, with OnDisable and OnDestroy called inside this
            // call; Unity waits until the end of the frame.
            if (!obj) return;
            if (obj is GameObject go) { go.Remove(); return; }
            Component c = (Component)obj;
            if (c is MonoBehaviour b && b.enabled && c.gameObject.activeInHierarchy) Engine.Call(b, "OnDisable");
            if (c is MonoBehaviour m && m.awoken) Engine.Call(m, "OnDestroy");
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }
        public static void DontDestroyOnLoad(Object obj) => ((obj as Component)?.gameObject ?? (GameObject)obj).kept = true;

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = (original as Component)?.gameObject ?? original as GameObject;
            GameObject copy = null;
            Engine.Build(() => copy = source.Copy(null));
            return original is Component c ? copy.GetComponent(c.GetType()) as T : copy as T;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true, kept, asset;
        public string tag = "Untagged";
        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            // Every object gets a RectTransform as its first component, where Unity gives a plain
            // Transform to objects outside a canvas.
            components.Add(new RectTransform { gameObject = this });
            Engine.roots.Add(this);
        }

        public T AddComponent<T>() where T : Component, new() => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (Engine.building == 0 && activeInHierarchy && c is MonoBehaviour b) Engine.Wake(b);
            return c;
        }
        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public void SetActive(bool value)
        {
            if (value == active) return;
            MonoBehaviour[] before = transform.GetComponentsInChildren<MonoBehaviour>();
            active = value;
            if (Engine.building > 0) return;
            if (!value) { foreach (MonoBehaviour b in before) if (b.enabled) Engine.Call(b, "OnDisable"); }
            else foreach (MonoBehaviour b in transform.GetComponentsInChildren<MonoBehaviour>()) Engine.Wake(b);
        }

        public static GameObject Find(string name) => Engine.roots.SelectMany(r => r.transform.GetComponentsInChildren<Transform>())
            .Select(t => t.gameObject).FirstOrDefault(g => g.name == name);

        internal void Remove()
        {
            foreach (Transform child in transform.Cast<Transform>().ToList()) child.gameObject.Remove();
            foreach (Component c in components.ToList().Skip(1)) Destroy(c);
            destroyed = transform.destroyed = true;
            transform.SetParent(null);
            Engine.roots.Remove(this);
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name) { tag = tag, active = active };
            Transform t = copy.transform;
            t.SetParent(parent);
            t.localPosition = transform.localPosition; t.localEulerAngles = transform.localEulerAngles; t.localScale = transform.localScale;
            foreach (Component c in components.Skip(1))
            {
                // A shallow copy: fields that point at other objects or components of the source
                // still point at them, whereas Unity's Instantiate points references inside the
                // copied hierarchy at the copies.
                Component cc = (Component)c.Clone();
                cc.gameObject = copy;
                if (cc is MonoBehaviour b) b.awoken = b.started = false;
                copy.components.Add(cc);
            }
            foreach (Transform child in transform) child.gameObject.Copy(t);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => GetComponentsInChildren<T>().FirstOrDefault();
        /// <summary>This object first, then its children depth first; inactive objects are skipped.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
        {
            if (!includeInactive && !gameObject.activeInHierarchy) return new T[0];
            return gameObject.components.OfType<T>().Concat(transform.Cast<Transform>().SelectMany(t => t.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }
        public void SendMessage(string method) { foreach (MonoBehaviour b in gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Call(b, method); }
        public void BroadcastMessage(string method) { foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>()) Engine.Call(b, method); }
        internal object Clone() => MemberwiseClone();
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        List<Transform> children = new List<Transform>();
        public Vector3 localPosition, localScale = Vector3.one, localEulerAngles;
        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public Vector3 position
        {
            // World position is the sum of local positions up the parents; parent rotation and
            // scale are ignored, unlike Unity.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }
        /// <summary>
        /// Returns and sets the local angles, not world ones as in Unity.
        /// </summary>
        public Vector3 eulerAngles { get => localEulerAngles; set => localEulerAngles = value; }
        public Quaternion rotation { get => Quaternion.Euler(localEulerAngles.x, localEulerAngles.y, localEulerAngles.z); set => localEulerAngles = value.eulerAngles; }
        public Quaternion localRotation { get => rotation; set => rotation = value; }
        public void SetParent(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (newParent == null) { if (!destroyed && !Engine.roots.Contains(gameObject)) Engine.roots.Add(gameObject); }
            else Engine.roots.Remove(gameObject);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin, sizeDelta = new Vector2(1080, 1920), pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = value; }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public void Invoke(string method, float delay) => Engine.timers.Add((this, Time.time + delay, null, method));
        public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);
        public void CancelInvoke(string method = null) => Engine.timers.RemoveAll(t => t.owner == this && t.routine == null && (method == null || t.method == method));
        public void StopAllCoroutines() => Engine.timers.RemoveAll(t => t.owner == this && t.routine != null);
    }

    /// <summary>The player's part: scenes by build index, the frame loop, contacts and lifecycle calls.</summary>
    public static class Engine
    {
        public static List<GameObject> roots = new List<GameObject>();
        public static List<(string name, Action build)> scenes = new List<(string, Action)>();
        /// <summary>Raised once a frame after the Updates, with the scaled and the unscaled delta time.</summary>
        public static event Action<float, float> Updated;
        internal static int building;
        internal static List<(MonoBehaviour owner, float at, IEnumerator routine, string method)> timers = new List<(MonoBehaviour, float, IEnumerator, string)>();
        internal static int pendingScene = -1;
        internal static Scene active;

        /// <summary>Builds objects without waking them, then wakes the new active ones: Awake and OnEnable.</summary>
        public static void Build(Action build)
        {
            List<GameObject> before = roots.ToList();
            building++;
            try { build(); } finally { building--; }
            foreach (GameObject go in roots.Except(before).ToList())
                foreach (MonoBehaviour b in go.transform.GetComponentsInChildren<MonoBehaviour>()) Wake(b);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && !b.destroyed) Call(b, "OnEnable");
        }

        internal static void Call(MonoBehaviour b, string method, object arg = null)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null || b.destroyed) return;
            try { m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        internal static void LoadNow(int index)
        {
            foreach (GameObject go in roots.Where(g => !g.kept).ToList()) go.Remove();
            timers.RemoveAll(t => !t.owner);
            active = new Scene { buildIndex = index, name = scenes[index].name };
            Build(scenes[index].build);
            SceneManager.Loaded(active);
        }

        static IEnumerable<MonoBehaviour> Live() => roots.ToList().SelectMany(r => r.transform.GetComponentsInChildren<MonoBehaviour>()).Where(b => b.enabled);

        /// <summary>One frame: a pending scene load, Start, Update, bodies, timers and coroutines, then Updated.</summary>
        public static void Frame(float dt)
        {
            if (pendingScene >= 0) { int index = pendingScene; pendingScene = -1; LoadNow(index); }
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in Live().Where(b => !b.started).ToList()) { b.started = true; Call(b, "Start"); }
            foreach (MonoBehaviour b in Live().Where(b => b.started).ToList()) Call(b, "Update");
            foreach (Rigidbody body in Bodies())
            {
                if (body.useGravity) body.velocity = body.velocity + new Vector3(0, -9.81f * Time.deltaTime, 0);
                body.transform.position = body.transform.position + body.velocity * Time.deltaTime;
            }
            foreach (var t in timers.ToList())
            {
                if (t.at > Time.time || !timers.Remove(t) || !t.owner) continue;
                if (t.routine == null) { Call(t.owner, t.method); continue; }
                if (t.owner.gameObject.activeInHierarchy) Step(t.owner, t.routine);
            }
            Updated?.Invoke(Time.deltaTime, dt);
            Input.keys.Clear();
            Input.mouseBefore = Input.mouse;
        }

        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext()) timers.Add((owner, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0), routine, null));
        }

        /// <summary>Runs frames of 1/60 s for the given unscaled seconds.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60); i++) Frame(1 / 60f);
        }

        static IEnumerable<Rigidbody> Bodies() => roots.ToList().SelectMany(r => r.transform.GetComponentsInChildren<Rigidbody>()).Where(b => !b.isKinematic);

        /// <summary>Every body in flight touches the object: OnTriggerEnter for a trigger, else OnCollisionEnter.</summary>
        public static bool Contact(GameObject other)
        {
            Collider collider = other.GetComponent<Collider>();
            List<Rigidbody> bodies = Bodies().ToList();
            foreach (Rigidbody body in bodies)
                foreach (MonoBehaviour b in body.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    if (collider.isTrigger) Call(b, "OnTriggerEnter", collider);
                    else Call(b, "OnCollisionEnter", new Collision { collider = collider });
                }
            return bodies.Count > 0;
        }

        public static void Press(string key) => Input.keys.Add(key);
        public static void Mouse(bool down, Vector3 position) { Input.mouse = down; Input.mousePosition = position; }

        /// <summary>Ends the run: OnApplicationQuit, every object goes and PlayerPrefs are written, as when the process ends.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour b in Live().ToList()) Call(b, "OnApplicationQuit");
            foreach (GameObject go in roots.ToList()) go.Remove();
            timers.Clear();
            PlayerPrefs.Save();
            PlayerPrefs.Reload();
        }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
        /// <summary>
        /// The first enabled camera found, whatever its tag; Unity picks the camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => Engine.roots.ToList().SelectMany(r => r.transform.GetComponentsInChildren<Camera>()).FirstOrDefault(c => c.enabled);
        /// <summary>
        /// A fixed mapping that ignores the camera's position and projection: world x and y from
        /// -10 to 10 fill the viewport, so x = 5 gives 5 / 20 + 0.5 = 0.75.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 p) => new Vector3(p.x / 20 + 0.5f, p.y / 20 + 0.5f, p.z);
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
    }

    public class Material
    {
        public Vector2 mainTextureOffset, mainTextureScale = new Vector2(1, 1);
    }
    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Texture : Object { }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
    }
    public class Sprite : Object { }

    public class AudioClip : Object { }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public void Play() => Debug.Log("[Audio] " + clip?.name);
        public void PlayOneShot(AudioClip sound) => Debug.Log("[Audio] " + sound?.name);
    }

    public class ParticleSystem : Component
    {
        public struct Burst
        {
            public float time;
            public int count;
            public Burst(float time, int count) { this.time = time; this.count = count; }
        }
        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get => system.emitting; set => system.emitting = value; }
            /// <summary>
            /// The index is ignored and only one burst is kept, unlike Unity, which keeps a list of
            /// bursts.
            /// </summary>
            public void SetBurst(int index, Burst burst) => system.burst = burst;
        }
        bool emitting;
        Burst burst;
        public EmissionModule emission => new EmissionModule { system = this };
        public void Play() => Debug.Log("[Particles] " + gameObject.name + " bursts " + burst.count);
        /// <summary>
        /// Does nothing here; Unity stops the system emitting.
        /// </summary>
        public void Stop() { }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }
    public class SphereCollider : Collider { }
    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
    }
    public struct ClothSphereColliderPair
    {
        public SphereCollider first, second;
    }
    public class Cloth : Component
    {
        public ClothSphereColliderPair[] sphereColliders;
    }
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true, isKinematic;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }
    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => Engine.active;
        /// <summary>Loads at the start of the next frame, as Unity does after the current one.</summary>
        public static void LoadScene(int buildIndex) => Engine.pendingScene = buildIndex;
        /// <summary>
        /// A name not in the list gives index -1, which Frame reads as no pending load, so nothing
        /// happens; Unity logs an error instead.
        /// </summary>
        public static void LoadScene(string name) => LoadScene(Engine.scenes.FindIndex(s => s.name == name));
        internal static void Loaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string name) => Debug.Log("[Analytics] " + name);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }
    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }
    public class RawImage : Graphic
    {
        public Texture texture;
    }
    public class Text : Graphic
    {
        public string text;
    }
    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }
    public class ToggleGroup : MonoBehaviour { }
    public class Toggle : MonoBehaviour
    {
        bool on;
        public ToggleGroup group;
        public event Action<bool> onValueChanged;
        /// <summary>Turning one on turns the others of its group off; a change calls the listeners.</summary>
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                // Only toggles below the group's object are switched off here; in Unity, toggles
                // join a group through their group field wherever they sit.
                if (on && group)
                    foreach (Toggle other in group.GetComponentsInChildren<Toggle>(true)) if (other != this) other.isOn = false;
                onValueChanged?.Invoke(on);
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text;
    }
}
