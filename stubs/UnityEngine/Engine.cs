// Stands in for the Unity engine (not Unity): objects, components, transforms and the frame loop that the start runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // Copies the object's hierarchy and components. Fields that point inside it point at the copies.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (GameObject go in original.Hierarchy())
            {
                map[go] = go.MemberwiseClone();
                foreach (Component c in go.components)
                {
                    map[c] = c.MemberwiseClone();
                }
            }
            foreach (object copy in map.Values)
            {
                for (Type t = copy.GetType(); t != null; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.FieldType.IsValueType)
                        {
                            // Every instance field is copied in this stub, private and
                            // non-serialized ones too, while Unity's Instantiate carries over only
                            // serialized fields.
                            f.SetValue(copy, Remap(f.GetValue(copy), map));
                        }
                    }
                }
                if (copy is MonoBehaviour m)
                {
                    m.started = false;
                }
                if (copy is GameObject g)
                {
                    PlayerLoop.objects.Add(g);
                }
            }
            var root = (GameObject)map[original];
            root.transform.parent = null;
            root.transform.position = position;
            root.transform.rotation = rotation;
            return root;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value != null && map.TryGetValue(value, out object copy))
            {
                return copy;
            }
            if (value is Array array)
            {
                var result = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++)
                {
                    result.SetValue(Remap(array.GetValue(i), map), i);
                }
                return result;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var result = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    result.Add(Remap(item, map));
                }
                return result;
            }
            return value;
        }

        public static void Destroy(GameObject obj, float t = 0)
        {
            PlayerLoop.destroys.Add((obj, Time.time + t));
        }

        public static void DontDestroyOnLoad(GameObject target)
        {
            target.keep = true;
        }

        public static T[] FindObjectsOfType<T>()
        {
            return PlayerLoop.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool destroyed, keep;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            PlayerLoop.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only the flag changes in this stub; Unity also sends OnEnable or OnDisable to the
            // object's scripts.
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake is ever sent in this stub; Unity calls Awake on a script as it is added.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Inactive objects are searched too in this stub; Unity's GetComponentInChildren() skips
        /// components on inactive objects.
        /// </summary>
        public T GetComponentInChildren<T>() => Hierarchy().SelectMany(g => g.components.OfType<T>()).FirstOrDefault();

        internal IEnumerable<GameObject> Hierarchy() => transform.children.SelectMany(c => c.gameObject.Hierarchy()).Prepend(this);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            PlayerLoop.invokes.Add((this, Time.time + time, () => Send(methodName)));
        }

        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                // A null yield waits for the next frame.
                float wait = routine.Current is WaitForSeconds w ? w.seconds : 0.001f;
                // Routines here go on while their object is inactive; Unity stops a script's
                // coroutines when its object is deactivated.
                PlayerLoop.routines.Add((this, Time.time + wait, () => StartCoroutine(routine)));
            }
        }

        internal void Send(string methodName, params object[] args)
        {
            PlayerLoop.Find(GetType(), methodName)?.Invoke(this, args);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        // Setting it keeps the world position and rotation.
        public Transform parent
        {
            get => parentTransform;
            // localScale is left as it was in this stub, so the world scale can change; Unity also
            // keeps the world scale.
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = Quaternion.Inverse(parent?.rotation ?? Quaternion.identity) * value.normalized;
        }

        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public Transform Find(string n) => children.Find(c => c.gameObject.name == n);

        Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = localPosition + localRotation * new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            return parent == null ? inParent : parent.TransformPoint(inParent);
        }

        Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = Quaternion.Inverse(localRotation) * ((parent == null ? p : parent.InverseTransformPoint(p)) - localPosition);
            return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 1/60 s in this stub; in Unity deltaTime is the measured length
        /// of the last frame.
        /// </summary>
        public const float deltaTime = 1f / 60;
        internal static int frameCount;
        public static float time => frameCount * deltaTime;
    }

    public static class Input
    {
        // Set by the start; a touch lasts one frame, so it is always in its first phase.
        public static int touchCount;

        public static Touch GetTouch(int index) => new Touch();
    }

    public struct Touch
    {
        public TouchPhase phase => TouchPhase.Began;
    }

    public enum TouchPhase
    {
        Began
    }

    // The frame loop: Start, Update, due Invokes, coroutines, physics, then pending destroys and scene loads.
    public static class PlayerLoop
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(GameObject obj, float time)> destroys = new List<(GameObject, float)>();
        internal static List<(MonoBehaviour owner, float time, Action run)> invokes = new(), routines = new();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                methods[(type, name)] = method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            return method;
        }

        public static void Frame()
        {
            Time.frameCount++;
            var scripts = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour s in scripts)
            {
                if (!s.started && s.gameObject.activeInHierarchy)
                {
                    s.started = true;
                    s.Send("Start");
                }
            }
            foreach (MonoBehaviour s in scripts)
            {
                if (s.started && s.gameObject.activeInHierarchy)
                {
                    s.Send("Update");
                }
            }
            RunDue(ref invokes);
            RunDue(ref routines);
            // Physics runs after Update in this stub; Unity steps its physics and sends contact
            // messages before Update.
            Physics();
            Input.touchCount = 0;
            foreach (var d in destroys.Where(d => Due(d.time)).ToList())
            {
                destroys.Remove(d);
                Kill(d.obj);
            }
            if (SceneManager.pending != null)
            {
                objects.Where(o => !o.keep && o.transform.parent == null).ToList().ForEach(Kill);
                string scene = SceneManager.pending;
                SceneManager.pending = null;
                SceneManager.builders[scene]();
            }
            objects.RemoveAll(o => o.destroyed);
        }

        static void RunDue(ref List<(MonoBehaviour owner, float time, Action run)> pending)
        {
            var all = pending;
            pending = new List<(MonoBehaviour, float, Action)>();
            foreach (var p in all.Where(p => !p.owner.gameObject.destroyed))
            {
                if (Due(p.time))
                {
                    p.run();
                }
                else
                {
                    pending.Add(p);
                }
            }
        }

        // Allows for the rounding of frame times.
        static bool Due(float time) => time <= Time.time + 1e-4f;

        static void Kill(GameObject obj)
        {
            obj.transform.parent?.children.Remove(obj.transform);
            foreach (GameObject g in obj.Hierarchy())
            {
                // No OnDestroy is sent in this stub; Unity sends it to the scripts of a destroyed
                // object.
                g.destroyed = true;
            }
        }

        // Moves each simulated body, then tells its scripts of each collider it has begun to overlap.
        static void Physics()
        {
            var colliders = Object.FindObjectsOfType<BoxCollider2D>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>().Where(r => r.simulated))
            {
                if (!rb.isKinematic)
                {
                    rb.velocity = rb.velocity + new Vector3(0, -9.81f * rb.gravityScale * Time.deltaTime, 0);
                    rb.transform.Rotate(new Vector3(0, 0, rb.angularVelocity * Time.deltaTime));
                }
                rb.transform.position += (Vector3)rb.velocity * Time.deltaTime;
                foreach (BoxCollider2D mine in rb.gameObject.components.OfType<BoxCollider2D>())
                {
                    foreach (BoxCollider2D other in colliders.Where(o => o.gameObject != rb.gameObject && mine.Overlaps(o)))
                    {
                        if (now.Add((mine, other)) && !contacts.Contains((mine, other)))
                        {
                            // Only scripts on the moving body's own object are told in this stub;
                            // Unity sends the message to the other collider's object as well.
                            foreach (MonoBehaviour s in rb.gameObject.components.OfType<MonoBehaviour>())
                            {
                                if (mine.isTrigger || other.isTrigger)
                                {
                                    s.Send("OnTriggerEnter2D", other);
                                }
                                else
                                {
                                    // Solid bodies pass through each other in this stub; Unity's
                                    // physics keeps them from overlapping.
                                    s.Send("OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
                                }
                            }
                        }
                    }
                }
            }
            contacts = now;
        }
    }
}
