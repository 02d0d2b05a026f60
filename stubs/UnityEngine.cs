// Stand-in for the Unity engine (UnityEngine): a scene of GameObjects and components, the engine's messages
// (Awake, OnEnable, Start, Update, OnDisable), a frame loop on a simulated clock that the host steps (Time.Frame,
// Time.Run), coroutines, Invoke, Instantiate and Destroy, scene loading through builders that the host registers
// (SceneManager.sceneBuilders), a prefab registry (Resources), box physics, and logging to the console.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }
        internal Object Copy() => (Object)MemberwiseClone();

        // As in Unity, a destroyed object counts as null.
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a is null ? b is null || b.destroyed : b is null ? a.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Engine.Clone(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // Every field of each copied component, private ones included, keeps the source's
            // runtime value, and only direct references and arrays are remapped into the copy;
            // Unity copies serialized fields only and remaps inside serialized lists too. A List
            // field here ends up as the same list object in both.
            foreach (Component c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(c, Engine.Remap(f.GetValue(c), map));
            Engine.Activate(copy);
            return (T)map[original];
        }

        /// <summary>
        /// Destruction waits for the next flush, at the start or end of a Frame. No OnDestroy
        /// message is ever sent, unlike Unity; only enabled, live components get OnDisable.
        /// </summary>
        public static void Destroy(Object obj) => Engine.destroyQueue.Add(obj);
        /// <summary>
        /// Casts to GameObject, so passing a component throws InvalidCastException here, whereas
        /// Unity also accepts a component and keeps its whole hierarchy.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) => ((GameObject)obj).transform.root.gameObject.keep = true;
        public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() => Engine.Live().SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, keep;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == active) return;
            active = value;
            if (value) Engine.Activate(this); else Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes<RequireComponent>(true))
                if (!components.Any(r.type.IsInstanceOfType)) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour m && !Engine.loading && activeInHierarchy) Engine.Wake(m);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        /// <summary>
        /// A tag that no live object carries gives null here whether or not it is defined, unlike
        /// Unity, which throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Live().FirstOrDefault(g => g.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get => parentTransform;
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }
        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field, unlike Unity's enabled property: setting it to false sends no OnDisable,
        /// and setting it back to true sends no OnEnable. While it is false the component only
        /// drops out of Start and Update.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Call { owner = this, method = methodName, at = Time.time + time, rate = repeatRate });
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float resumeAt;
        internal int frame;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class AsyncOperation : YieldInstruction
    {
        public float progress;
        public bool isDone;
    }

    public static class Time
    {
        /// <summary>
        /// deltaTime stays at 0.02 seconds every frame unless the host changes it, whereas Unity
        /// measures it each frame. time and frameCount are writable fields here, not read-only
        /// properties.
        /// </summary>
        public static float time, deltaTime = 0.02f;
        public static int frameCount;

        /// <summary>The host runs one frame.</summary>
        public static void Frame() => Engine.Frame();
        /// <summary>The host runs frames for this many seconds.</summary>
        public static void Run(float seconds)
        {
            for (float end = time + seconds - deltaTime / 2; time < end;) Frame();
        }
    }

    internal static class Engine
    {
        internal class Call { public MonoBehaviour owner; public string method; public float at, rate; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Call> invokes = new List<Call>();
        internal static bool loading;
        static string pendingScene;
        static int pendingFrame;
        static AsyncOperation pendingOperation;

        internal static IEnumerable<GameObject> Live() => objects.Where(g => g.activeInHierarchy).ToList();
        static List<MonoBehaviour> Running() => Live().SelectMany(g => g.components).OfType<MonoBehaviour>().Where(m => m.live && m.enabled).ToList();
        static bool Runs(MonoBehaviour m) => m && m.gameObject.activeInHierarchy;

        internal static void Send(MonoBehaviour m, string message)
        {
            for (Type t = m.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo f = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                // Only a parameterless method is found, and its return value is dropped. A Start
                // written as an IEnumerator therefore only builds its iterator and runs none of
                // its body, where Unity would run it as a coroutine.
                if (f != null) { f.Invoke(m, BindingFlags.DoNotWrapExceptions, null, null, null); return; }
            }
        }

        internal static void Wake(MonoBehaviour m)
        {
            if (!m.awoken) { m.awoken = true; Send(m, "Awake"); }
            if (!m.live && m.enabled && m.gameObject.activeInHierarchy) { m.live = true; Send(m, "OnEnable"); }
        }

        static void Disable(MonoBehaviour m)
        {
            if (m.live) { m.live = false; Send(m, "OnDisable"); }
        }

        internal static void Activate(GameObject g)
        {
            if (loading || !g.activeInHierarchy) return;
            foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList()) Wake(m);
            foreach (Transform child in g.transform.children.ToList()) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList()) Disable(m);
            foreach (Transform child in g.transform.children.ToList()) Deactivate(child.gameObject);
        }

        internal static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)c.Copy();
                clone.gameObject = copy;
                if (clone is MonoBehaviour m) m.awoken = m.started = m.live = false;
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children) Clone(child.gameObject, map).transform.parent = copy.transform;
            return copy;
        }

        internal static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object copy)) return copy;
            if (!(value is Array array)) return value;
            var result = (Array)array.Clone();
            for (int i = 0; i < array.Length; i++) result.SetValue(Remap(array.GetValue(i), map), i);
            return result;
        }

        static void Kill(GameObject g)
        {
            if (g.destroyed) return;
            Deactivate(g);
            g.transform.parent = null;
            foreach (GameObject part in g.GetComponentsInChildren<Transform>().Select(t => t.gameObject))
            {
                part.destroyed = true;
                foreach (Component c in part.components) c.destroyed = true;
                objects.Remove(part);
            }
        }

        static void Flush()
        {
            List<Object> queue = destroyQueue.ToList();
            destroyQueue.Clear();
            foreach (Object o in queue)
            {
                if (o is GameObject g) { Kill(g); continue; }
                var c = (Component)o;
                if (c is MonoBehaviour m) Disable(m);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
        }

        internal static AsyncOperation Request(string scene, int frames)
        {
            pendingScene = scene;
            pendingFrame = Time.frameCount + frames;
            return pendingOperation = new AsyncOperation { progress = 0.9f };
        }

        static void Load()
        {
            string scene = pendingScene;
            pendingScene = null;
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.keep).ToList()) Kill(g);
            Application.loadedLevelName = scene;
            loading = true;
            if (SceneManagement.SceneManager.sceneBuilders.TryGetValue(scene, out Action build)) build();
            loading = false;
            foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList()) Activate(g);
            pendingOperation.progress = 1;
            pendingOperation.isDone = true;
        }

        internal static void Frame()
        {
            Flush();
            if (pendingScene != null && Time.frameCount >= pendingFrame) Load();
            Time.time += Time.deltaTime;
            Time.frameCount++;
            // Bodies move only by their velocity, with no gravity, drag, mass or collision acting
            // on them, unlike Unity's Rigidbody.
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) body.transform.position += body.velocity * Time.deltaTime;
            List<MonoBehaviour> running = Running();
            foreach (MonoBehaviour m in running.Where(m => !m.started && Runs(m)))
            {
                m.started = true;
                if (m is Networking.NetworkBehaviour n) n.OnStartServer();
                Send(m, "Start");
            }
            // Only Start and Update are sent each frame; FixedUpdate and LateUpdate, which Unity
            // calls, never run here.
            foreach (MonoBehaviour m in running) if (m.live && Runs(m)) Send(m, "Update");
            foreach (Call call in invokes.ToList())
            {
                if (!Runs(call.owner) || Time.time < call.at - 0.0001f) continue;
                if (call.rate < 0) invokes.Remove(call); else call.at += call.rate;
                Send(call.owner, call.method);
            }
            // A yielded Coroutine or IEnumerator counts only as a one-frame wait, unlike Unity:
            // the routine resumes next frame without waiting, and a yielded IEnumerator is never
            // run.
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!Runs(c.owner)) coroutines.Remove(c);
                else if (c.wait is WaitForSeconds ? Time.time >= c.resumeAt - 0.0001f : c.wait is AsyncOperation op ? op.isDone : Time.frameCount > c.frame) Step(c);
            }
            Flush();
        }

        internal static void Step(Coroutine c)
        {
            if (!c.routine.MoveNext()) { coroutines.Remove(c); return; }
            c.wait = c.routine.Current;
            c.frame = Time.frameCount;
            if (c.wait is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
        }

        internal static void Quit()
        {
            foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList()) Kill(g);
            destroyQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            Resources.prefabs.Clear();
            pendingScene = null;
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static GameObject Load(string path) => prefabs.TryGetValue(path, out GameObject prefab) ? prefab : null;

        // The host's: an object it built leaves the scene and is kept by name.
        public static GameObject Register(GameObject prefab)
        {
            foreach (Transform t in prefab.GetComponentsInChildren<Transform>()) Engine.objects.Remove(t.gameObject);
            prefabs[prefab.name] = prefab;
            return prefab;
        }
    }

    public enum RuntimePlatform { LinuxPlayer, Android }
    public enum KeyCode { Escape }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-stand-in");
        public static string loadedLevelName { get; internal set; } = "";
        public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
        public static AsyncOperation LoadLevelAsync(string name) => Engine.Request(name, 1);
        // Everything goes, so that tests start afresh.
        public static void Quit() => Engine.Quit();
    }

    public static class Input
    {
        /// <summary>The keys that the host holds down.</summary>
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => held.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine(message);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 0 ? this / magnitude : this;
        internal float this[int i] => i == 0 ? x : i == 1 ? y : z;
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public override string ToString() => FormattableString.Invariant($"({x:0.0}, {y:0.0}, {z:0.0})");
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion p = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(p.x, p.y, p.z);
        }
        // A turn about y after a tilt about x.
        public static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 f = forward.normalized;
            double yaw = Math.Atan2(f.x, f.z) / 2, pitch = -Math.Asin(f.y) / 2;
            return new Quaternion(0, (float)Math.Sin(yaw), 0, (float)Math.Cos(yaw)) * new Quaternion((float)Math.Sin(pitch), 0, 0, (float)Math.Cos(pitch));
        }
    }

    // An axis-aligned box around its object's position.
    public class Collider : Component
    {
        public Vector3 size = Vector3.one;
        internal Vector3 low => transform.position - size / 2;
        internal Vector3 high => transform.position + size / 2;
    }
    /// <summary>
    /// The same axis-aligned box as Collider, not a capsule as in Unity.
    /// </summary>
    public class CapsuleCollider : Collider { }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        public static Collider[] OverlapSphere(Vector3 position, float radius) => Object.FindObjectsOfType<Collider>().Where(c =>
        {
            var nearest = new Vector3(Math.Clamp(position.x, c.low.x, c.high.x), Math.Clamp(position.y, c.low.y, c.high.y), Math.Clamp(position.z, c.low.z, c.high.z));
            return Vector3.Distance(nearest, position) <= radius;
        }).ToArray();

        // Boxes that the ray starts in are not seen.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                Vector3 low = c.low, high = c.high;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    if (d[i] == 0) { if (origin[i] < low[i] || origin[i] > high[i]) far = -1; continue; }
                    float a = (low[i] - origin[i]) / d[i], b = (high[i] - origin[i]) / d[i];
                    near = Math.Max(near, Math.Min(a, b));
                    far = Math.Min(far, Math.Max(a, b));
                }
                if (near >= 0 && near <= far && near <= maxDistance && (hitInfo.collider == null || near < hitInfo.distance))
                    hitInfo = new RaycastHit { point = origin + d * near, distance = near, collider = c };
            }
            return hitInfo.collider != null;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        // Weaker with distance, none beyond the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            Vector3 away = transform.position - (explosionPosition - Vector3.up * upwardsModifier);
            // The result is added straight to velocity, with no mass and no time step, unlike
            // Unity's default ForceMode.Force.
            velocity += away.normalized * (explosionForce * Math.Max(0, 1 - away.magnitude / explosionRadius));
        }
    }

    public class Camera : Behaviour { }
    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Nothing is played, unlike Unity; the clip's name and the position are only written to
        /// the console.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Debug.Log("sound " + clip.name + " at " + position);
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text = ""; }
    public class Image : Behaviour { public Sprite sprite; public float fillAmount = 1; }
    public class Slider : Behaviour { public float value; }
    public class Button : Behaviour { public bool interactable = true; }
}

namespace UnityEngine.Events
{
    // No listener is added to one here, so an invoke reaches none.
    public class UnityEvent<T0>
    {
        public void Invoke(T0 arg) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The host's builder for each scene; a scene with none loads empty.
        public static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        // No scene is built by index here.
        public static void LoadScene(int sceneBuildIndex) => LoadScene("scene " + sceneBuildIndex);
        public static void LoadScene(string sceneName) => Engine.Request(sceneName, 0);
    }
}

namespace UnityEngine.Networking
{
    // This process is the host, so OnStartServer runs when the object starts.
    public class NetworkBehaviour : MonoBehaviour
    {
        public virtual void OnStartServer() { }
    }
    public class ServerAttribute : Attribute { }
    public class ClientRpcAttribute : Attribute { }
}

namespace UnityEngine.Advertisements
{
    // Only here because a file imports the namespace.
    public static class Advertisement { }
}
