// Stand-in for the Unity engine's core (UnityEngine): objects, components, messages, the frame, time, input and the application.
// Members marked "host's" are not Unity's: the host program (example/, tests/) runs the frames and feeds the input with them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the core of the Unity engine with no renderer: every GameObject is listed in
    /// Engine.objects, and each Engine.Frame call advances Time.frameCount, then runs Awake and
    /// OnEnable, Start, Update, waiting coroutines, due repeating invokes, animations, LateUpdate,
    /// Physics.Contacts, the frame's destructions and any pending scene load, in that order.
    /// Messages are looked up by reflection, and one that returns an IEnumerator becomes a
    /// coroutine.
    /// </summary>
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        /// <summary>
        /// Only a GameObject can be destroyed here, at the end of the frame; a Component fails the
        /// cast, where Unity's Destroy removes just that component.
        /// </summary>
        public static void Destroy(Object obj) => Engine.destroying.Add((GameObject)obj);

        public static void DontDestroyOnLoad(Object target)
        {
            Transform t = (target as Component)?.transform ?? ((GameObject)target).transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.keep = true;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = Engine.Clone((GameObject)original, null, copies);
            foreach (Component c in copies.Values.OfType<Component>())
                for (Type type = c.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && copies.TryGetValue(o, out Object to)) f.SetValue(c, to);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual Component Copy(GameObject to)
        {
            var c = (Component)MemberwiseClone();
            c.gameObject = to;
            return c;
        }
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                bool was = isActiveAndEnabled;
                on = value;
                Engine.Toggled(this, was);
            }
        }

        public bool isActiveAndEnabled => on && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Console.WriteLine(message);

        /// <summary>
        /// Returns nothing here, where Unity's StartCoroutine returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { owner = this, routine = routine });

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, time = Time.time + time, rate = repeatRate });

        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool keep;
        public int layer;
        public string tag = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type type in components.Where(t => t != typeof(RectTransform))) AddComponent(type);
            Engine.objects.Add(this);
        }

        internal GameObject(GameObject source)
        {
            name = source.name;
            layer = source.layer;
            tag = source.tag;
            activeSelf = source.activeSelf;
            transform = (Transform)Attach(source.transform.Copy(this));
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type) => Attach((Component)Activator.CreateInstance(type));

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public void SetActive(bool value)
        {
            var was = transform.Subtree().SelectMany(t => t.gameObject.components.OfType<Behaviour>()).Select(b => (b, b.isActiveAndEnabled)).ToList();
            activeSelf = value;
            foreach (var (b, on) in was) Engine.Toggled(b, on);
        }

        /// <summary>
        /// A method that no component has is skipped silently here, while Unity's SendMessage by
        /// default logs an error when nothing receives it.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) Engine.Send(b, methodName, value);
        }
    }

    public class Transform : Component
    {
        Transform up;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>Keeps the local position, rotation and scale.</summary>
        public Transform parent
        {
            get => up;
            set
            {
                up?.children.Remove(this);
                up = value;
                up?.children.Add(this);
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only direct children match here, by exact name, while Unity's Transform.Find also takes
        /// a path such as "a/b".
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
        internal Vector3 lossyScale => up == null ? localScale : Vector3.Scale(up.lossyScale, localScale);

        public Vector3 position
        {
            get => up == null ? localPosition : up.position + up.rotation * Vector3.Scale(up.lossyScale, localPosition);
            set
            {
                if (up == null) { localPosition = value; return; }
                Vector3 p = Quaternion.Inverse(up.rotation) * (value - up.position), s = up.lossyScale;
                localPosition = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get => up == null ? localRotation : up.rotation * localRotation;
            set => localRotation = up == null ? value : Quaternion.Inverse(up.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);

        internal IEnumerable<Transform> Subtree() => new[] { this }.Concat(children.ToList().SelectMany(c => c.Subtree()));

        internal override Component Copy(GameObject to)
        {
            var t = (Transform)base.Copy(to);
            t.up = null;
            t.children = new List<Transform>();
            return t;
        }
    }

    public class RectTransform : Transform { }

    /// <summary>The host's: the scene's objects and the frame, in Unity's order.</summary>
    public static class Engine
    {
        internal class Routine { public MonoBehaviour owner; public IEnumerator routine; public int frame; }
        internal class Invocation { public MonoBehaviour owner; public string method; public float time, rate; }

        public static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> destroying = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        static HashSet<Behaviour> awoken = new HashSet<Behaviour>(), started = new HashSet<Behaviour>();

        /// <summary>The host's: takes an object and its children out of the scene, as a prefab asset.</summary>
        public static void Prefab(GameObject asset)
        {
            foreach (Transform t in asset.transform.Subtree()) objects.Remove(t.gameObject);
        }

        /// <summary>The host's: runs one frame; true when a scene was loaded at its end.</summary>
        public static bool Frame()
        {
            Time.frameCount++;
            Input.BeginFrame();
            foreach (MonoBehaviour b in Live())
                if (awoken.Add(b))
                {
                    Send(b, "Awake");
                    if (b.isActiveAndEnabled) Send(b, "OnEnable");
                }
            foreach (MonoBehaviour b in Live()) if (b.isActiveAndEnabled && awoken.Contains(b) && started.Add(b)) Send(b, "Start");
            Call("Update");
            foreach (Routine r in routines.ToList()) if (r.frame < Time.frameCount) Step(r);
            foreach (Invocation i in invokes.ToList())
                if (!i.owner) invokes.Remove(i);
                else if (i.time <= Time.time)
                {
                    i.time += i.rate;
                    Send(i.owner, i.method);
                }
            foreach (Animation a in Live<Animation>()) a.Advance();
            Call("LateUpdate");
            Physics.Contacts();
            foreach (GameObject o in destroying.ToList()) Kill(o);
            destroying.Clear();
            int scene = SceneManager.pending;
            if (scene >= 0)
            {
                foreach (GameObject o in objects.Where(o => o.transform.parent == null && !o.keep).ToList()) Kill(o);
                SceneManager.active = scene;
                SceneManager.pending = -1;
                SceneManager.scenes[scene]();
            }
            Input.EndFrame();
            return scene >= 0;
        }

        /// <summary>The components of the scene's active objects, newest first (as Unity's player tends to call them).</summary>
        internal static List<T> Live<T>() =>
            objects.AsEnumerable().Reverse().Where(o => o.activeInHierarchy && !destroying.Contains(o)).SelectMany(o => o.components.OfType<T>()).ToList();

        static List<MonoBehaviour> Live() => Live<MonoBehaviour>();

        static void Call(string message)
        {
            foreach (MonoBehaviour b in Live()) if (b.isActiveAndEnabled && started.Contains(b)) Send(b, message);
        }

        internal static void Send(MonoBehaviour b, string message, object value = null)
        {
            MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return;
            try
            {
                if (m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value }) is IEnumerator routine) b.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }

        internal static void Step(Routine r)
        {
            r.frame = Time.frameCount;
            routines.Remove(r);
            try
            {
                if (r.owner && r.routine.MoveNext()) routines.Add(r);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        internal static void Toggled(Behaviour b, bool was)
        {
            if (b is MonoBehaviour m && awoken.Contains(m) && was != b.isActiveAndEnabled) Send(m, was ? "OnDisable" : "OnEnable");
        }

        internal static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source);
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1)) copies[c] = copy.Attach(c.Copy(copy));
            copy.transform.parent = parent;
            foreach (Transform child in source.transform.children) Clone(child.gameObject, copy.transform, copies);
            return copy;
        }

        static void Kill(GameObject o)
        {
            foreach (Transform t in o.transform.Subtree())
                foreach (MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>())
                    if (b.isActiveAndEnabled && awoken.Contains(b)) Send(b, "OnDisable");
            foreach (Transform t in o.transform.Subtree())
            {
                t.gameObject.destroyed = true;
                t.gameObject.components.ForEach(c => c.destroyed = true);
                objects.Remove(t.gameObject);
            }
            o.transform.parent = null;
        }
    }

    public static class Time
    {
        public static int frameCount;
        /// <summary>
        /// Every frame lasts exactly 0.02 seconds here, where Unity's deltaTime is the measured
        /// length of the last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time => frameCount * deltaTime;
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        /// <summary>The host's to set; the desktop player's by default.</summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        /// <summary>The host's: Quit was called.</summary>
        public static bool quit;

        /// <summary>
        /// Only prints the address here, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
        public static void Quit() => quit = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// Draws nothing here, where Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Gizmos
    {
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }

    public static class Screen
    {
        /// <summary>
        /// Fixed and writable here, where Unity's Screen width and height are read-only and follow
        /// the window.
        /// </summary>
        public static int width = 800, height = 480;
    }

    public enum KeyCode { Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position, deltaPosition;
    }

    public static class Input
    {
        /// <summary>The host's: the fingers on the screen and the keys pressed, this frame.</summary>
        public static List<Touch> touches = new List<Touch>();
        public static List<KeyCode> keys = new List<KeyCode>();
        public static Vector3 mousePosition;
        static Vector2 mouseDelta;
        static bool held, released;

        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static float GetAxis(string axisName) => axisName == "Mouse X" ? mouseDelta.x : axisName == "Mouse Y" ? mouseDelta.y : 0;
        /// <summary>
        /// The button argument is ignored here and every button reads as the first touch, where
        /// Unity tells mouse buttons apart.
        /// </summary>
        public static bool GetMouseButton(int button) => held;
        public static bool GetMouseButtonUp(int button) => released;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        /// <summary>One finger is also the mouse, as on a phone.</summary>
        internal static void BeginFrame()
        {
            held = touchCount > 0 && touches[0].phase != TouchPhase.Ended;
            released = touchCount > 0 && touches[0].phase == TouchPhase.Ended;
            Vector3 at = touchCount > 0 ? touches[0].position : mousePosition;
            mouseDelta = touchCount > 0 && touches[0].phase == TouchPhase.Began ? Vector2.zero : at - mousePosition;
            mousePosition = at;
        }

        internal static void EndFrame()
        {
            keys.Clear();
            touches = touches.Where(t => t.phase != TouchPhase.Ended).Select(t => new Touch { phase = TouchPhase.Stationary, position = t.position }).ToList();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>The host's: the builder of each scene, by build index.</summary>
        public static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static int active, pending = -1;

        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = active };
    }
}
