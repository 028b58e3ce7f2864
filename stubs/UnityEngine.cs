// stand-in for the Unity engine: only the members that src/ calls, doing their work in plain C#
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // copies the prefab into the scene, pointing its references to its own parts at the copy's
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<Object, Object>();
            var copy = original.Copy(null, copies);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var component in copies.Values.OfType<Component>())
            {
                foreach (var field in component.GetType().GetFields(Engine.AnyInstance))
                {
                    if (field.GetValue(component) is Object value && copies.TryGetValue(value, out var mapped))
                    {
                        field.SetValue(component, mapped);
                    }
                }
            }
            return copy;
        }

        // the object leaves the scene at the end of the frame
        public static void Destroy(Object obj)
        {
            // Passing a component throws an invalid cast here, while Unity's Destroy removes just
            // that component.
            Engine.destroyed.Add((GameObject)obj);
        }
    }

    public class GameObject : Object
    {
        public int layer;
        public bool activeSelf = true;
        public Transform transform;
        public List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // the object first, then its active children
        public T GetComponentInChildren<T>()
        {
            var found = GetComponent<T>();
            foreach (var child in transform.children)
            {
                if (found == null && child.gameObject.activeSelf)
                {
                    found = child.gameObject.GetComponentInChildren<T>();
                }
            }
            return found;
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        internal GameObject Copy(Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(parent == null ? name + "(Clone)" : name) { layer = layer, activeSelf = activeSelf };
            copies[this] = copy;
            copies[transform] = copy.transform;
            copy.transform.localPosition = transform.localPosition;
            if (parent != null)
            {
                copy.transform.SetParent(parent);
            }
            foreach (var component in components.Where(c => !(c is Transform)))
            {
                var clone = component.Clone(copy);
                copy.components.Add(clone);
                copies[component] = clone;
            }
            foreach (var child in transform.children.ToList())
            {
                child.gameObject.Copy(copy.transform, copies);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Clone(GameObject owner)
        {
            var clone = (Component)MemberwiseClone();
            clone.gameObject = owner;
            return clone;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Time.time + time));
        }
    }

    public class Transform : Component
    {
        // relative to the parent, so a child follows it
        public Vector3 localPosition;
        public Quaternion rotation;
        public Transform parent;
        public List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            // This ignores the parent's rotation and scale, which Unity applies to a child's world
            // position.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        // keeps the local position
        public void SetParent(Transform newParent)
        {
            // Unity's one-argument SetParent keeps the world position instead, and it also removes
            // the child from its old parent, which this stub does not.
            parent = newParent;
            newParent.children.Add(this);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 0f ? this * (1f / magnitude) : this;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        /// <summary>
        /// Only x and y are printed, unlike Unity, which prints all three components.
        /// </summary>
        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    public struct Quaternion
    {
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public enum ForceMode2D
    {
        Impulse
    }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// No gravity acts on this velocity, while Unity's Rigidbody2D pulls down with a gravity
        /// scale of 1 by default.
        /// </summary>
        public Vector2 velocity;
        public float mass = 1f;

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity += force / mass;
        }
    }

    // a box of the given size around its object
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 size = new Vector2(1f, 1f);

        internal bool Meets(Vector2 center, float radius)
        {
            var p = transform.position;
            var dx = Math.Max(Math.Abs(center.x - p.x) - size.x / 2f, 0f);
            var dy = Math.Max(Math.Abs(center.y - p.y) - size.y / 2f, 0f);
            return dx * dx + dy * dy <= radius * radius;
        }

        internal bool Overlaps(Collider2D other)
        {
            var d = transform.position - other.transform.position;
            return Math.Abs(d.x) < (size.x + other.size.x) / 2f && Math.Abs(d.y) < (size.y + other.size.y) / 2f;
        }
    }

    public class Collision2D
    {
    }

    public static class Physics2D
    {
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Engine.Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && c.Meets(point, radius)).ToArray();
        }
    }

    // clips: for a trigger, the methods its clip calls and when (the animation events)
    public class Animator : Behaviour
    {
        public Dictionary<string, (float time, string method)[]> clips = new Dictionary<string, (float, string)[]>();
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public HashSet<string> triggers = new HashSet<string>();
        Dictionary<string, (float start, int next)> running = new Dictionary<string, (float, int)>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public void SetTrigger(string name)
        {
            // Triggers stay in the set for good here, unlike Unity, which resets a trigger once a
            // transition consumes it.
            triggers.Add(name);
            if (clips.ContainsKey(name) && !running.ContainsKey(name))
            {
                running[name] = (Time.time, 0);
            }
        }

        // calls the events that are due by name on the object's behaviours
        internal void Play()
        {
            foreach (var clip in running.Keys.ToList())
            {
                var (start, next) = running[clip];
                var events = clips[clip];
                for (; next < events.Length && start + events[next].time <= Time.time + 0.0001f; next++)
                {
                    foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>())
                    {
                        Engine.Call(behaviour, events[next].method);
                    }
                }
                if (next == events.Length)
                {
                    running.Remove(clip);
                }
                else
                {
                    running[clip] = (start, next);
                }
            }
        }

        internal override Component Clone(GameObject owner)
        {
            var clone = (Animator)base.Clone(owner);
            clone.bools = new Dictionary<string, bool>(bools);
            clone.triggers = new HashSet<string>(triggers);
            clone.running = new Dictionary<string, (float, int)>();
            return clone;
        }
    }

    public class SpriteRenderer : Component
    {
    }

    public enum KeyCode
    {
        W, A, S, D, J, K, I, Space, Escape
    }

    // the host says which keys are held
    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> before = new HashSet<KeyCode>();

        public static float GetAxisRaw(string axisName)
        {
            // Every name other than Horizontal reads W and S here, and arrow keys count for
            // nothing; Unity also maps the arrows and throws for an axis not set up.
            return axisName == "Horizontal" ? Axis(KeyCode.D, KeyCode.A) : Axis(KeyCode.W, KeyCode.S);
        }

        static float Axis(KeyCode plus, KeyCode minus)
        {
            return (held.Contains(plus) ? 1f : 0f) - (held.Contains(minus) ? 1f : 0f);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return held.Contains(key) && !before.Contains(key);
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        // scaled time since the program started
        internal static float time;

        public static float deltaTime => Engine.frameTime * timeScale;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Anything can set this field here, while Unity's isPlaying is read-only and changes
        /// through Play and Stop.
        /// </summary>
        public bool isPlaying;
        // every clip played, for the host to print
        public List<AudioClip> played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip)
        {
            played.Add(clip);
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public static class Resources
    {
        // the file of that name in Resources/ beside the program, or null
        public static T Load<T>(string path) where T : Object, new()
        {
            // A missing Resources folder throws DirectoryNotFoundException here, where Unity's
            // Resources.Load would give null.
            var files = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"));
            return files.Any(f => Path.GetFileNameWithoutExtension(f) == path) ? new T { name = path } : null;
        }
    }

    public static class Gizmos
    {
        public static List<string> drawn = new List<string>();

        public static void DrawLine(Vector3 from, Vector3 to)
        {
            drawn.Add($"line {from} to {to}");
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
            drawn.Add($"circle {center} radius {radius}");
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        // ends the host's loop
        public static bool quit;

        public static void Quit()
        {
            quit = true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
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
        // the scenes that the host registered, by build index
        public static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static int active;
        internal static int? pending;

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = active };
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            pending = sceneBuildIndex;
        }
    }
}
