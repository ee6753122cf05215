// Stand-in for the Unity engine, not the engine itself: the objects, components and messages that the
// game's scripts call, with Unity's names and shapes. Sound is only recorded, nothing is drawn, and
// colliders are circles on X-Z (see Engine.cs for the loop that drives them).
using System.Collections;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal Object Copy() => (Object)MemberwiseClone();
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Engine.Instantiate(original, position, rotation);
        /// <summary>
        /// Destroying a component does nothing in this stub, unlike Unity, which removes that
        /// component.
        /// </summary>
        public static void Destroy(Object obj) { if (obj is GameObject g) Engine.destroyed.Add(g); }
        /// <summary>
        /// Only a GameObject is accepted here; a component throws a cast error, whereas Unity keeps
        /// the component's object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new();
        internal bool activeSelf = true, inScene = true, kept;

        /// <summary>A new object is in the scene, as in the engine; Engine.Prefab takes it out.</summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.scene.Add(this);
        }

        public bool activeInHierarchy => inScene && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;
        public T AddComponent<T>() where T : Component, new() { var c = new T { gameObject = this }; components.Add(c); return c; }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(g => g.name == name);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Active().Where(g => g.tag == tag).ToArray();
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    /// <summary>Position and turn are kept relative to the parent; a child follows its parent.</summary>
    public class Transform : Component
    {
        internal Vector3 local;
        internal float angle;
        internal readonly List<Transform> children = new();
        Transform parentTransform;
        public Vector3 localScale = new(1, 1, 1);

        public Transform parent
        {
            get => parentTransform;
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }

        /// <summary>
        /// The parent's turn and scale are ignored, while Unity rotates and scales a child's local
        /// position by its parent's.
        /// </summary>
        public Vector3 position
        {
            get => parent == null ? local : parent.position + local;
            set => local = parent == null ? value : value - parent.position;
        }

        float worldAngle => (parent == null ? 0 : parent.worldAngle) + angle;
        float radians => worldAngle * MathF.PI / 180;
        public Vector3 forward => new(MathF.Sin(radians), 0, MathF.Cos(radians));
        public Vector3 right => new(MathF.Cos(radians), 0, -MathF.Sin(radians));

        /// <summary>
        /// Only the turn about Y changes, where Unity also tilts the transform toward the point.
        /// </summary>
        public void LookAt(Vector3 worldPosition)
        {
            var d = worldPosition - position;
            angle += MathF.Atan2(d.x, d.z) * 180 / MathF.PI - worldAngle;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        public Coroutine StartCoroutine(string methodName) => Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName));
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        double until;

        internal void Step()
        {
            if (!routine.MoveNext()) done = true;
            else until = routine.Current is WaitForSeconds w ? Engine.time + w.seconds : 0;
        }

        internal bool waiting => routine.Current is WaitWhile w ? w.predicate() : Engine.time < until - 1e-6;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitWhile
    {
        internal Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) => this.predicate = predicate;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public float mass = 1, drag;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!isKinematic) velocity += mode == ForceMode.Impulse ? force / mass : force * Engine.step;
        }
    }

    /// <summary>A circle on X-Z.</summary>
    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Component
    {
        /// <summary>Every clip played, with its volume, for the host to read and clear.</summary>
        public static readonly List<(AudioClip clip, float volume)> played = new();
        double until;

        public bool isPlaying => Engine.realTime < until - 1e-6;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            played.Add((clip, volumeScale));
            until = Math.Max(until, Engine.realTime + clip.length);
        }
    }

    public class Sprite : Object { }

    public class Material
    {
        public Color color = new(1, 1, 1, 1);
    }

    public class Renderer : Component
    {
        Material own;
        public Material material => own ??= new Material();
    }

    public class SpriteRenderer : Renderer { }
}

namespace UnityEngine.UI
{
    public class Text : Component { public string text; }
    public class Image : Component { public Sprite sprite; }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.loading = sceneName;
    }
}
