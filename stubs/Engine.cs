// stand-in for the Unity engine's player loop: the host builds a scene and runs its frames here
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        // 50 frames a second, one physics step each
        public const float frameTime = 0.02f;
        internal const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> destroyed = new List<GameObject>();
        internal static List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        // takes a built object and its children out of the scene, to be instantiated
        public static GameObject Prefab(GameObject prefab)
        {
            foreach (var o in Tree(prefab))
            {
                objects.Remove(o);
            }
            return prefab;
        }

        // every scene object goes and the registered scene is built again
        public static void Load(int buildIndex)
        {
            objects.Clear();
            destroyed.Clear();
            invokes.Clear();
            touching.Clear();
            SceneManager.active = buildIndex;
            SceneManager.scenes[buildIndex]();
        }

        // holds the keys for that many frames; they go down in the first
        public static void Run(int frames, params KeyCode[] keys)
        {
            Input.held = new HashSet<KeyCode>(keys);
            Input.before.Clear();
            for (int i = 0; i < frames && !Application.quit; i++)
            {
                Frame();
            }
            Input.held.Clear();
        }

        // calls a method by name, unless the behaviour is disabled or out of the scene
        public static void Call(MonoBehaviour behaviour, string method, params object[] args)
        {
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy && objects.Contains(behaviour.gameObject))
            {
                behaviour.GetType().GetMethod(method, AnyInstance)?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }

        static void Frame()
        {
            var behaviours = Components<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (var b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in behaviours)
            {
                Call(b, "Update");
            }
            // Update runs before the physics step here, unlike Unity, whose frame runs FixedUpdate
            // and its physics step before Update.
            if (Time.timeScale > 0f)
            {
                Physics();
            }
            Time.time += Time.deltaTime;
            foreach (var due in invokes.Where(i => i.due <= Time.time + 0.0001f).ToList())
            {
                invokes.Remove(due);
                Call(due.target, due.method);
            }
            foreach (var animator in Components<Animator>().ToList())
            {
                animator.Play();
            }
            foreach (var o in destroyed.SelectMany(Tree).ToList())
            {
                objects.Remove(o);
            }
            destroyed.Clear();
            Input.before = new HashSet<KeyCode>(Input.held);
            if (SceneManager.pending is int index)
            {
                SceneManager.pending = null;
                Load(index);
            }
        }

        static void Physics()
        {
            foreach (var b in Components<MonoBehaviour>().Where(b => b.enabled && b.started).ToList())
            {
                Call(b, "FixedUpdate");
            }
            var colliders = Colliders();
            foreach (var body in Components<Rigidbody2D>().ToList())
            {
                // the move is undone where it would overlap a solid collider without a body
                var was = body.transform.position;
                body.transform.position = was + (Vector3)(body.velocity * Time.deltaTime);
                var own = colliders.FirstOrDefault(c => c.gameObject == body.gameObject);
                // Bodies pass through one another here, unlike Unity, where two dynamic
                // Rigidbody2D with solid colliders collide.
                if (own != null && colliders.Any(c => !c.isTrigger && c.GetComponent<Rigidbody2D>() == null && c.Overlaps(own)))
                {
                    body.transform.position = was;
                }
            }
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var a in colliders)
            {
                // Trigger pairs need no Rigidbody2D here, unlike Unity, which sends trigger
                // messages only when at least one collider has one.
                foreach (var b in colliders.Where(b => b != a && (a.isTrigger || b.isTrigger) && a.Overlaps(b)))
                {
                    now.Add((a, b));
                }
            }
            foreach (var (a, b) in now.Where(pair => !touching.Contains(pair)))
            {
                foreach (var behaviour in a.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    // Disabled behaviours get no trigger call here, since Call skips them; Unity
                    // sends trigger events to disabled MonoBehaviours too.
                    Call(behaviour, "OnTriggerEnter2D", b);
                }
            }
            touching = now;
        }

        internal static List<Collider2D> Colliders()
        {
            return Components<Collider2D>().Where(c => c.enabled).ToList();
        }

        static IEnumerable<T> Components<T>()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>());
        }

        static IEnumerable<GameObject> Tree(GameObject o)
        {
            return new[] { o }.Concat(o.transform.children.SelectMany(c => Tree(c.gameObject)));
        }
    }
}
