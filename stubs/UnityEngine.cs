// Stand-in for the Unity engine: the members the game's scripts call, and what a host needs to build a
// scene and run it frame by frame (Engine.Frame). Nothing is rendered; the only physics is trigger
// overlap of box colliders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        public virtual string name { get { return objectName; } set { objectName = value; } }

        /// <summary>
        /// Only null counts as false here; Unity's operator also gives false for a destroyed
        /// object.
        /// </summary>
        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        // Components of active objects only.
        public static Object[] FindObjectsOfType(Type type)
        {
            return GameObject.scene.Where(g => g.activeSelf).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
        }

        // Copies a GameObject with its components and their field values; the copy is as active as the original.
        public static T Instantiate<T>(T original) where T : Object
        {
            // The copy keeps the original's name, where Unity appends "(Clone)", and its
            // components get no Awake, which Unity would send to an active copy.
            GameObject source = original as GameObject, copy = new GameObject(source.name);
            copy.components.Clear();
            foreach (Component c in source.components)
            {
                Component clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.transform = (Transform)copy.components[0];
            copy.SetActive(source.activeSelf);
            return copy as T;
        }
    }

    public class GameObject : Object
    {
        public static List<GameObject> scene = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public Transform transform;
        public bool activeSelf { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            scene.Add(this);
            transform = AddComponent<Transform>();
        }

        public static GameObject Find(string name)
        {
            return scene.FirstOrDefault(g => g.activeSelf && g.name == name);
        }

        /// <summary>
        /// Only the flag changes here; Unity also sends OnEnable or OnDisable to the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            // Awake runs even on an inactive object here, while Unity waits until the object is
            // active.
            Engine.Send(component, "Awake");
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// A method that no behaviour has is silently ignored here, where Unity's default
        /// SendMessage logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
                Engine.Send(behaviour, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class Collider : Component
    {
    }

    // Centred on its transform's position.
    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class Texture : Object
    {
    }

    public class GUISkin : Object
    {
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public float xMin { get { return x; } }
        public float xMax { get { return x + width; } }
        public float yMin { get { return y; } }
        public float yMax { get { return y + height; } }

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public enum KeyCode { Return, A, D, RightArrow, LeftArrow, Mouse0 }

    public enum TouchPhase { Began, Moved }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    // The host presses and releases keys (mouse buttons are KeyCode.Mouse0 on); each counts for one frame.
    public static class Input
    {
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        public static Vector3 mousePosition, acceleration;
        public static Touch[] touches = new Touch[0];
        public static int touchCount { get { return touches.Length; } }

        public static void Press(KeyCode key)
        {
            down.Add(key);
        }

        public static void Release(KeyCode key)
        {
            up.Add(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return down.Contains(KeyCode.Mouse0 + button);
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }
    }

    public static class Time
    {
        public static float time, deltaTime, timeScale = 1;
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public static class Mathf
    {
        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f);
        }

        public static float Clamp(float value, float min, float max)
        {
            return Math.Min(Math.Max(value, min), max);
        }
    }

    public enum RuntimePlatform { OSXEditor, WindowsEditor, WindowsPlayer, IPhonePlayer, Android }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
        public static string loadedLevelName;
        // What the host registers: the code that builds each level.
        public static Dictionary<string, Action> levels = new Dictionary<string, Action>();

        public static void LoadLevel(string name)
        {
            // Old objects are only dropped from the list here, with none of the OnDisable or
            // OnDestroy that Unity sends, and static fields keep their values.
            GameObject.scene.Clear();
            loadedLevelName = name;
            if (levels.ContainsKey(name))
                levels[name]();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Prefs live only in memory for this process, unlike Unity, which saves them to disk.
        /// </summary>
        static Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static string GetString(string key)
        {
            return prefs.GetValueOrDefault(key) as string ?? "";
        }

        public static int GetInt(string key)
        {
            return prefs.GetValueOrDefault(key) is int value ? value : 0;
        }

        public static void SetString(string key, string value)
        {
            prefs[key] = value;
        }

        public static void SetInt(string key, int value)
        {
            prefs[key] = value;
        }

        public static void DeleteAll()
        {
            prefs.Clear();
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public static class Screen
    {
        public static int width = 960, height = 640;
    }

    public static class GUI
    {
        public static GUISkin skin;
        // What OnGUI drew in the last frame, for the host to read.
        public static List<string> drawn = new List<string>();

        /// <summary>
        /// Nothing is drawn and the rect and skin are ignored; only the text is recorded.
        /// </summary>
        public static void Label(Rect position, string text)
        {
            drawn.Add(text);
        }
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    public class SerializeField : Attribute
    {
    }

    // The host's side: Frame runs one frame at 60 a second the way Unity does.
    public static class Engine
    {
        const double fixedStep = 0.02;
        static double fixedAhead;
        static HashSet<(Collider, Collider)> overlapping = new HashSet<(Collider, Collider)>();

        public static void Frame()
        {
            float frameTime = Time.timeScale / 60f;
            Time.time += frameTime;
            for (fixedAhead += frameTime; fixedAhead > fixedStep - 1e-9; fixedAhead -= fixedStep)
            {
                Time.deltaTime = (float)fixedStep;
                Call("FixedUpdate");
                Triggers();
            }
            Time.deltaTime = frameTime;
            Call("Update");
            GUI.drawn.Clear();
            // OnGUI runs once a frame here, while Unity calls it several times per frame, once for
            // each GUI event.
            Call("OnGUI");
            Input.EndFrame();
        }

        // Start runs once on each behaviour before its first message.
        static void Call(string message)
        {
            MonoBehaviour[] behaviours = Object.FindObjectsOfType(typeof(MonoBehaviour)).Cast<MonoBehaviour>().Where(b => b.enabled).ToArray();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours)
                if (behaviour.enabled && behaviour.gameObject.activeSelf)
                    Send(behaviour, message);
        }

        // OnTriggerEnter goes to both objects of each pair of box colliders that have just begun to overlap.
        static void Triggers()
        {
            // Any two overlapping boxes trigger here, ignoring rotation and scale; Unity needs a
            // Rigidbody and a collider marked as trigger.
            BoxCollider[] boxes = Object.FindObjectsOfType(typeof(BoxCollider)).Cast<BoxCollider>().ToArray();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < boxes.Length; i++)
                for (int j = i + 1; j < boxes.Length; j++)
                    if (Overlap(boxes[i], boxes[j]) && now.Add((boxes[i], boxes[j])) && !overlapping.Contains((boxes[i], boxes[j])))
                    {
                        boxes[i].gameObject.SendMessage("OnTriggerEnter", boxes[j]);
                        boxes[j].gameObject.SendMessage("OnTriggerEnter", boxes[i]);
                    }
            overlapping = now;
        }

        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 p = a.transform.position, q = b.transform.position;
            return Math.Abs(p.x - q.x) * 2 < a.size.x + b.size.x && Math.Abs(p.y - q.y) * 2 < a.size.y + b.size.y
                && Math.Abs(p.z - q.z) * 2 < a.size.z + b.size.z;
        }

        // Calls the method of that name, public or private, if the behaviour has one.
        internal static void Send(Component target, string message, object argument = null)
        {
            MethodInfo method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { argument }, null);
        }
    }
}
