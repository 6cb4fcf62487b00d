// Stand-in for the Unity engine API (UnityEngine, UnityEngine.SceneManagement, UnityEngine.Networking):
// only the members the game's scripts call, with the small behaviour they depend on. The host's part
// (building scenes, calling Awake/Start, turning input into events) is done by player/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>A deep copy: children and components, with their fields.</summary>
        public static GameObject Instantiate(GameObject original) => original.Copy(null);

        public static void Destroy(Object obj)
        {
            // In Unity, destroying a component removes only that component, and destruction waits
            // until after the current frame; here the whole GameObject leaves GameObject.all at
            // once, while its children stay in that list.
            GameObject go = (obj as GameObject) ?? (obj as Component)?.gameObject;
            if (go == null) return;
            go.transform.SetParent(null);
            GameObject.all.Remove(go);
        }
    }

    public class GameObject : Object
    {
        /// <summary>The objects of the loaded scene; SceneManager.LoadScene clears it.</summary>
        public static readonly List<GameObject> all = new List<GameObject>();
        readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<RectTransform>();
            all.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Unity calls OnEnable or OnDisable when an object's active state changes; this only sets
        /// the flag.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // Unity calls Awake and OnEnable on a component added to an active object; nothing is
            // called here.
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)components.Find(c => c is T);

        public Component[] GetComponents() => components.ToArray();

        public static GameObject FindWithTag(string tag) => all.Find(g => g.tag == tag && g.activeInHierarchy);

        internal GameObject Copy(Transform parent)
        {
            // Unity names a clone "<name>(Clone)" and points references inside the copied
            // hierarchy at the copies; here the name is unchanged and MemberwiseClone leaves every
            // reference on the original's objects.
            GameObject go = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            go.transform.localPosition = transform.localPosition;
            go.transform.localScale = transform.localScale;
            foreach (Component c in components)
            {
                if (c is Transform) continue;
                Component copy = c.Clone();
                copy.gameObject = go;
                go.components.Add(copy);
            }
            if (parent != null) go.transform.SetParent(parent, false);
            for (int i = 0; i < transform.childCount; i++) transform.GetChild(i).gameObject.Copy(go.transform);
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly List<KeyValuePair<float, Action>> queue = new List<KeyValuePair<float, Action>>();
        static float now;

        static void Schedule(float delay, Action action) => queue.Add(new KeyValuePair<float, Action>(now + delay, action));

        /// <summary>Lets time pass, running the Invoke calls and coroutine steps that fall due, in order.</summary>
        public static void AdvanceTime(float seconds)
        {
            float end = now + seconds;
            while (true)
            {
                int next = -1;
                for (int i = 0; i < queue.Count; i++)
                    if (queue[i].Key <= end && (next < 0 || queue[i].Key < queue[next].Key)) next = i;
                if (next < 0) break;
                KeyValuePair<float, Action> due = queue[next];
                queue.RemoveAt(next);
                now = due.Key;
                due.Value();
            }
            now = end;
        }

        public static void ClearSchedule() => queue.Clear();

        public void Invoke(string methodName, float time)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Schedule(time, () => m.Invoke(this, null));
        }

        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                Schedule((routine.Current as WaitForSeconds)?.seconds ?? 0, () => StartCoroutine(routine));
        }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion localRotation;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            // Unity's position also applies rotation; localRotation is ignored here, so only scale
            // and offset count.
            get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
            set => localPosition = parent == null ? value : Vector3.Divide(value - parent.position, parent.lossyScale);
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position, worldScale = lossyScale;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (!worldPositionStays) return;
            position = worldPosition;
            localScale = newParent == null ? worldScale : Vector3.Divide(worldScale, newParent.lossyScale);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static float Distance(Vector2 a, Vector2 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        internal static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, b.z == 0 ? a.z : a.z / b.z);
        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1, 1);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", r, g, b, a);
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) { random = new System.Random(seed); }
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera main { get; } = new Camera();

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Unity's result also depends on the camera's position; this camera always keeps the
            // world origin at the screen's centre, and with size 5 one unit is 108 pixels.
            float unit = Screen.height / 2f / orthographicSize;
            return new Vector3((p.x - Screen.width / 2f) / unit, (p.y - Screen.height / 2f) / unit, 0);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float unit = Screen.height / 2f / orthographicSize;
            return new Vector3(p.x * unit + Screen.width / 2f, p.y * unit + Screen.height / 2f, 0);
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
    }

    public class Event
    {
        public static Event current;
        public bool isMouse;
        public int clickCount;
    }

    public enum SystemLanguage
    {
        Arabic, Chinese, English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish, Turkish,
        ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        public static string dataPath = "";
        public static string persistentDataPath = "";
        public static event Action quitting;

        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                if (c.Name.StartsWith("zh"))
                    return c.Name == "zh" ? SystemLanguage.Chinese
                        : c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional
                        : SystemLanguage.ChineseSimplified;
                SystemLanguage l;
                return Enum.TryParse(c.EnglishName.Split(' ')[0], out l) ? l : SystemLanguage.Unknown;
            }
        }

        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);

        public static void Quit() => quitting?.Invoke();
    }

    /// <summary>Settings kept in a file in Application.persistentDataPath, written on each Set.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (loadedFrom != File)
                {
                    loadedFrom = File;
                    values = new Dictionary<string, string>();
                    if (System.IO.File.Exists(File))
                        foreach (string line in System.IO.File.ReadAllLines(File))
                            values[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue) => Values.ContainsKey(key) ? int.Parse(Values[key]) : defaultValue;
        public static string GetString(string key, string defaultValue) => Values.ContainsKey(key) ? Values[key] : defaultValue;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static void SetString(string key, string value)
        {
            // Unity keeps changes in memory and writes them on Save or on quitting; this rewrites
            // the whole file on every Set.
            Values[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in values) lines.Add(kv.Key + "\t" + kv.Value);
            System.IO.File.WriteAllLines(File, lines);
        }
    }

    /// <summary>Reads a "jar:file://&lt;dataPath&gt;!/&lt;entry&gt;" address as the file &lt;dataPath&gt;/&lt;entry&gt;.</summary>
    public class WWW
    {
        public readonly byte[] bytes;
        public bool isDone => true;

        public WWW(string url)
        {
            int entry = url.IndexOf("!/");
            bytes = File.ReadAllBytes(Path.Combine(url.Substring("jar:file://".Length, entry - "jar:file://".Length), url.Substring(entry + 2)));
        }
    }

    public static class Resources
    {
        public static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        public static Object Load(string path, Type systemTypeInstance) => prefabs.ContainsKey(path) ? prefabs[path] : null;
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        readonly int width, height;
        readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
        }

        public Color GetPixel(int x, int y) => pixels[Math.Min(Math.Max(y, 0), height - 1) * width + Math.Min(Math.Max(x, 0), width - 1)];
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Unity clears isPlaying when the clip ends; here it stays true until Stop is called.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class PolygonCollider2D : Behaviour
    {
        public Vector2[] points = new Vector2[0];

        /// <summary>Whether a world point lies inside the polygon (even-odd rule).</summary>
        public bool OverlapPoint(Vector2 point)
        {
            bool inside = false;
            Vector3 s = transform.lossyScale, o = transform.position;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
            {
                float xi = o.x + points[i].x * s.x, yi = o.y + points[i].y * s.y;
                float xj = o.x + points[j].x * s.x, yj = o.y + points[j].y * s.y;
                if ((yi > point.y) != (yj > point.y) && point.x < (xj - xi) * (point.y - yi) / (yj - yi) + xi) inside = !inside;
            }
            return inside;
        }
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Builds the named scene; set by the host (player/).</summary>
        public static Action<string> sceneBuilder;

        public static void LoadScene(string sceneName)
        {
            // Unity switches scenes at the end of the frame; here the objects and scheduled calls
            // are dropped at once, and the builder runs before LoadScene returns.
            GameObject.all.Clear();
            MonoBehaviour.ClearSchedule();
            sceneBuilder(sceneName);
        }
    }
}

namespace UnityEngine.Networking
{
    // Imported by the scripts, none of its members used.
    internal static class NetworkingNamespace { }
}
