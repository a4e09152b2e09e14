// Stand-in for the Unity engine (UnityEngine): object life, components, transforms, time, prefs,
// resources and scene loading, only as far as the game's scripts call them. The Host class at the
// end is not Unity's: it is the part that the example and the tests play (frames, reset, prefabs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only a prefab registered with Host and got from Resources.Load can be instantiated here,
        /// and any other object throws on the cast; Unity clones any object.
        /// </summary>
        public static Object Instantiate(Object original) => ((Prefab)original).build();

        /// <summary>
        /// Here the object and its children go at once and no OnDestroy is sent; Unity destroys
        /// after the current Update loop and calls OnDestroy on objects that have been active.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) Destroy(child.gameObject);
                go.transform.parent?.children.Remove(go.transform);
                foreach (Component c in go.components) c.destroyed = true;
                Host.objects.Remove(go);
            }
            else if (obj is Component component) component.gameObject.components.Remove(component);
            obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            return Resources.FindObjectsOfTypeAll<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy);
        }
    }

    class Prefab : Object
    {
        internal Func<GameObject> build;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        bool active = true;

        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name)
        {
            this.name = name;
            Host.objects.Add(this);
            transform = new Transform { gameObject = this };
            components.Add(transform);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            // Activation here only sends Awake to components not yet awoken; no OnEnable or
            // OnDisable is ever sent, unlike Unity.
            Host.Wake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            // As the engine's serializer does, no public array or list is left null.
            foreach (FieldInfo field in typeof(T).GetFields())
            {
                if (field.GetValue(component) != null) continue;
                if (field.FieldType.IsArray) field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                else if (typeof(IList).IsAssignableFrom(field.FieldType)) field.SetValue(component, Activator.CreateInstance(field.FieldType));
            }
            components.Add(component);
            Host.Wake(this);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            IEnumerable<T> found = activeInHierarchy ? components.OfType<T>() : Enumerable.Empty<T>();
            return found.Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }
    }

    public class Component : Object
    {
        internal bool awoken;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in gameObject.components.ToArray())
            {
                // A message with no receiver passes silently here; Unity's SendMessage with its
                // default options logs an error.
                c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, new[] { value });
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Host.invokes.Add(new Host.Pending { target = this, method = methodName, due = Time.time + time, rate = repeatRate });
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Quaternion localRot = Quaternion.identity;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                // The world position and rotation stay, as in the engine.
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                // The local scale is left as it was, so world scale changes under a scaled parent;
                // Unity also keeps the world scale.
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Transform root => parent == null ? this : parent.root;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRot : parent.rotation * localRot;
            set => localRot = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }

        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>
        /// Only a direct child with exactly that name is found; Unity's lookup also takes a path
        /// such as a/b.
        /// </summary>
        public Transform FindChild(string childName) => children.FirstOrDefault(c => c.gameObject.name == childName);

        public void Rotate(float xAngle, float yAngle, float zAngle) => localRot = localRot * Quaternion.Euler(xAngle, yAngle, zAngle);

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = localRot * Vector3.Scale(localScale, point) + localPosition;
            return parent == null ? inParent : parent.TransformPoint(inParent);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = parent == null ? point : parent.InverseTransformPoint(point);
            Vector3 unscaled = Quaternion.Inverse(localRot) * (inParent - localPosition);
            return new Vector3(unscaled.x / localScale.x, unscaled.y / localScale.y, unscaled.z / localScale.z);
        }

        public Vector3 TransformVector(Vector3 vector) => TransformPoint(vector) - TransformPoint(Vector3.zero);
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
        public static float timeScale = 1;
        public static float unscaledDeltaTime => Host.FrameSeconds;
    }

    public static class Debug
    {
        // The player log goes to standard error.
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory and Host.Reset clears them; Unity's PlayerPrefs persist
        /// between sessions.
        /// </summary>
        internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue) => ints.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Only public fields and public properties are filled here; Unity's JsonUtility also reads
        /// private fields marked SerializeField and never sets properties.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }

    public static class Application
    {
        public static string loadedLevelName = "";

        public static void LoadLevel(string name)
        {
            // The old objects are destroyed and the new scene built at once, inside the call;
            // Unity finishes the load in the next frame.
            foreach (GameObject go in Host.objects.Where(o => o.transform.parent == null && !o.keep).ToArray()) Object.Destroy(go);
            loadedLevelName = name;
            Host.sceneBuilder?.Invoke(name);
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        public static Object Load(string path) => Host.prefabs.TryGetValue(path, out Prefab prefab) ? prefab : null;

        public static T Load<T>(string path) where T : TextAsset, new()
        {
            // The text comes from a .json file under Resources beside the program, and a missing
            // file throws; Unity's Resources.Load returns null for a missing asset.
            return new T { text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json")) };
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Component
        {
            return Host.objects.SelectMany(o => o.components).OfType<T>().ToArray();
        }
    }

    /// <summary>
    /// Not Unity's: the host's part. It runs frames, resets to a new player, and holds the prefabs
    /// and the scene builder that the host registers.
    /// </summary>
    public static class Host
    {
        public const float FrameSeconds = 0.02f;
        internal class Pending { internal MonoBehaviour target; internal string method; internal float due, rate; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly Dictionary<string, Prefab> prefabs = new Dictionary<string, Prefab>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static float fixedTime;

        /// <summary>Called with the scene's name whenever Application.LoadLevel loads one.</summary>
        public static Action<string> sceneBuilder;
        /// <summary>What the scripts threw; the engine logs it and goes on.</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        public static void RegisterPrefab(string path, Func<GameObject> build) => prefabs[path] = new Prefab { name = path, build = build };

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) Object.Destroy(go);
            PlayerPrefs.ints.Clear();
            prefabs.Clear();
            invokes.Clear();
            errors.Clear();
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.axes.Clear();
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.buttons.Clear();
            Time.timeScale = 1;
            Time.time = 0;
            fixedTime = 0;
            Application.loadedLevelName = "";
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameSeconds); i++) Frame();
        }

        public static void Frame()
        {
            foreach (MonoBehaviour behaviour in Live(false))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            float delta = FrameSeconds * Time.timeScale;
            for (fixedTime += delta; fixedTime >= FrameSeconds - 1e-5f; fixedTime -= FrameSeconds)
            {
                Time.deltaTime = FrameSeconds;
                Broadcast("FixedUpdate");
                foreach (Rigidbody body in Resources.FindObjectsOfTypeAll<Rigidbody>().Where(b => b.gameObject.activeInHierarchy)) body.Step(FrameSeconds);
            }
            Time.deltaTime = delta;
            Time.time += delta;
            Broadcast("Update");
            foreach (Pending pending in invokes.Where(p => p.due <= Time.time + 1e-5f).ToArray())
            {
                if (pending.rate > 0) pending.due += pending.rate;
                else invokes.Remove(pending);
                if (pending.target == null) invokes.Remove(pending);
                else Send(pending.target, pending.method);
            }
            Broadcast("LateUpdate");
        }

        /// <summary>Awakes the components of the object and its children once they are active.</summary>
        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray().Where(c => !c.awoken))
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            foreach (Transform child in go.transform.children.ToArray()) Wake(child.gameObject);
        }

        static IEnumerable<MonoBehaviour> Live(bool started)
        {
            return objects.ToArray().SelectMany(o => o.components.ToArray()).OfType<MonoBehaviour>()
                .Where(b => b.started == started && b.enabled && b != null && b.gameObject.activeInHierarchy);
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour behaviour in Live(true)) Send(behaviour, message);
        }

        static void Send(Component target, string message)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                messages[(type, message)] = method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            }
            try
            {
                method?.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Fail(e.InnerException);
            }
        }

        /// <summary>Logs what a script threw and goes on, as the engine does.</summary>
        public static void Fail(Exception e)
        {
            errors.Add(e);
            Debug.Log(e);
        }
    }
}
