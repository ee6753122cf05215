// Stand-in for the Unity engine, not the engine itself: the plain loop that the host (the example or a
// test) drives one frame at a time, and the few host-side members it needs to build scenes.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<GameObject> scene = new();
        /// <summary>What SceneManager.LoadScene builds, by scene name.</summary>
        public static readonly Dictionary<string, Action> builders = new();
        public static string sceneName;
        /// <summary>Game time, which Time.timeScale slows, and the frames' own time.</summary>
        public static double time, realTime;
        internal static float step;
        internal static string loading;
        internal static readonly List<Coroutine> coroutines = new();
        internal static readonly List<(MonoBehaviour target, string method, double at)> invokes = new();
        internal static readonly List<GameObject> destroyed = new();
        static readonly HashSet<(Collider, Collider)> contacts = new();

        public static void Reset()
        {
            scene.Clear(); coroutines.Clear(); invokes.Clear(); destroyed.Clear(); contacts.Clear(); AudioSource.played.Clear();
            time = realTime = 0; loading = null; Time.timeScale = 1;
            Input.mouseButtons = new bool[3]; Input.touches = new Touch[1]; Input.mousePosition = default;
        }

        /// <summary>Takes a built hierarchy out of the scene, to be copied by Instantiate.</summary>
        public static GameObject Prefab(GameObject root) { Remove(root); return root; }

        internal static IEnumerable<GameObject> Active() => scene.Where(g => g.activeInHierarchy);

        internal static object Call(MonoBehaviour target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            c.Step();
            return c;
        }

        public static void Frame()
        {
            // Every frame is a fixed 0.02 s, scaled by timeScale; only Start, Update, coroutines,
            // Invoke targets and trigger and collision messages run, with no Awake, OnEnable,
            // FixedUpdate or LateUpdate as in Unity.
            step = 0.02f * Time.timeScale;
            time += step;
            realTime += 0.02;
            var scripts = scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var s in scripts.Where(s => !s.started))
                if (s.gameObject.activeInHierarchy) { s.started = true; Call(s, "Start"); }
            Physics();
            foreach (var s in scripts.Where(s => s.started))
                if (s.gameObject.activeInHierarchy) Call(s, "Update");
            foreach (var c in coroutines.ToList())
            {
                if (!c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (!c.done && !c.waiting) c.Step();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var i in invokes.Where(i => i.at <= time + 1e-6).ToList())
            {
                invokes.Remove(i);
                if (i.target.gameObject.inScene) Call(i.target, i.method);
            }
            destroyed.ForEach(Remove);
            destroyed.Clear();
            if (loading == null) return;
            foreach (var g in scene.Where(g => g.transform.parent == null && !g.kept).ToList()) Remove(g);
            sceneName = loading;
            loading = null;
            builders[sceneName]();
        }

        static void Remove(GameObject g)
        {
            g.inScene = false;
            scene.Remove(g);
            foreach (var child in g.transform.children) Remove(child.gameObject);
        }

        /// <summary>Moves the bodies, finds the circles that overlap, then sends the trigger and collision messages.</summary>
        static void Physics()
        {
            // Unlike Unity, only trigger Enter and Stay and collision Enter are sent, never any
            // Exit or OnCollisionStay, and a collision only mirrors the moving body's velocity,
            // with no mass or bounciness.
            var active = Active().ToList();
            var messages = new List<(GameObject a, GameObject b, string message, object toA, object toB)>();
            foreach (var g in active)
            {
                var body = g.GetComponent<Rigidbody>();
                if (body == null) continue;
                bool moving = !body.isKinematic && (body.velocity.x != 0 || body.velocity.z != 0);
                if (!body.isKinematic)
                {
                    g.transform.position += body.velocity * step;
                    body.velocity = body.velocity * Math.Max(0, 1 - body.drag * step);
                }
                var mine = g.GetComponent<Collider>();
                if (mine == null) continue;
                foreach (var o in active)
                {
                    var other = o.GetComponent<Collider>();
                    if (o == g || other == null) continue;
                    var d = g.transform.position - o.transform.position;
                    float reach = mine.radius + other.radius, dd = d.x * d.x + d.z * d.z;
                    bool trigger = mine.isTrigger || other.isTrigger;
                    if (dd >= reach * reach || !trigger && !moving) { contacts.Remove((mine, other)); continue; }
                    bool first = contacts.Add((mine, other));
                    if (trigger)
                    {
                        if (first) messages.Add((g, o, "OnTriggerEnter", other, mine));
                        messages.Add((g, o, "OnTriggerStay", other, mine));
                        continue;
                    }
                    if (first) messages.Add((g, o, "OnCollisionEnter", new Collision { gameObject = o }, new Collision { gameObject = g }));
                    float dot = body.velocity.x * d.x + body.velocity.z * d.z;
                    if (dot < 0) body.velocity -= new Vector3(d.x, 0, d.z) * (2 * dot / dd);
                }
            }
            foreach (var m in messages)
            {
                foreach (var s in m.a.components.OfType<MonoBehaviour>().ToList()) Call(s, m.message, m.toA);
                foreach (var s in m.b.components.OfType<MonoBehaviour>().ToList()) Call(s, m.message, m.toB);
            }
        }

        /// <summary>Copies the hierarchy and its scripts, and points fields that referred inside the original at the copy.</summary>
        internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>();
            var copy = Copy(original, map);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.angle = rotation.angle;
            foreach (var c in map.Values.OfType<Component>())
                for (var t = c.GetType(); t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is { } value && map.TryGetValue(value, out var to)) f.SetValue(c, to);
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<object, object> map)
        {
            var g = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            map[original] = g;
            map[original.transform] = g.transform;
            g.transform.local = original.transform.local;
            g.transform.angle = original.transform.angle;
            g.transform.localScale = original.transform.localScale;
            foreach (var c in original.components)
            {
                var copy = (Component)c.Copy();
                g.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in original.transform.children) Copy(child.gameObject, map).transform.parent = g.transform;
            return g;
        }
    }
}
