// A plain stand-in for the Unity engine, not the real thing: the object model, the lifecycle and
// the frame loop that the game's scripts need to run in a console process. Engine is the host's
// side of it, for the example: scenes by build index, frames, and printing what a player would see.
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

        public Object(string name = null)
        {
            this.name = name;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Copy(original, null);
            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Show("spawn " + copy.name + " at " + position);
            Engine.Wake(copy);
            return copy;
        }

        // Shallow: the copies' fields point where the original's do.
        static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, active = original.active };
            copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.angle = original.transform.angle;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components)
            {
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is Behaviour behaviour)
                {
                    behaviour.awoken = behaviour.started = false;
                }
                copy.components.Add(clone);
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, copy.transform);
            }
            return copy;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(GameObject obj) => Engine.destroys.Add(obj);

        public static T FindObjectOfType<T>() where T : Object => Engine.Live().SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal bool active = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name) : base(name)
        {
            transform = new Transform { gameObject = this };
            Engine.roots.Add(this);
        }

        // A prefab, or a destroyed object, is in no scene and so never active.
        public bool activeInHierarchy => active && (transform.parent == null ? Engine.roots.Contains(this) : transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Unlike Unity, showing or hiding an object calls no OnEnable or OnDisable here. Showing
        /// only runs Awake on scripts that have not yet had it.
        /// </summary>
        public void SetActive(bool value)
        {
            Engine.Change(ref active, value, (value ? "show " : "hide ") + name);
            Engine.Wake(this);
        }

        /// <summary>
        /// In Unity, adding a script to an active object runs its Awake at once. Here Awake waits
        /// for Engine.Load, Instantiate or SetActive to wake the object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>
        /// Transform is not in the component list, so GetComponent&lt;Transform&gt;() gives null
        /// here. Unity returns the object's transform.
        /// </summary>
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public bool CompareTag(string tag) => this.tag == tag;

        // Calls the method, private ones too, on every script of this object that has it.
        public void SendMessage(string method, object value = null)
        {
            // A method that no script has is skipped silently here, whereas Unity's SendMessage
            // logs an error by default.
            foreach (Behaviour behaviour in components.OfType<Behaviour>().ToList())
            {
                behaviour.Call(method, value);
            }
        }

        /// <summary>
        /// Names are matched whole, so a path with '/' finds nothing here, unlike Unity's Find,
        /// which walks the path.
        /// </summary>
        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        /// <summary>
        /// A tag with no live object gives an empty array, even one that is not defined, whereas
        /// Unity throws for an undefined tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awoken, started;

        internal void Call(string method, object value = null)
        {
            MethodInfo info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            info?.Invoke(this, info.GetParameters().Length == 0 ? null : new[] { value });
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    // 2D: a child's world pose follows its parent's position and z rotation; scale is not passed on.
    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal float angle;
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();

        float worldAngle => angle + (parent == null ? 0 : parent.worldAngle);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Engine.Turn(localPosition, parent.worldAngle);
            set => localPosition = parent == null ? value : Engine.Turn(value - parent.position, -parent.worldAngle);
        }

        public Quaternion rotation
        {
            get => new Quaternion { eulerAngles = new Vector3(0, 0, worldAngle) };
            set => angle = value.eulerAngles.z - (parent == null ? 0 : parent.worldAngle);
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = new Quaternion { eulerAngles = value };
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Only direct children match by name here; Unity's Transform.Find also accepts a path
        /// through grandchildren.
        /// </summary>
        public Transform Find(string name) => children.Find(c => c.gameObject.name == name);

        public IEnumerator GetEnumerator() => children.GetEnumerator();

        // Moves along the object's own axes.
        public void Translate(Vector3 translation) => position += Engine.Turn(translation, worldAngle);

        // Keeps the world pose.
        public void SetParent(Transform newParent)
        {
            Vector3 keptPosition = position;
            Quaternion keptRotation = rotation;
            if (parent == null)
            {
                Engine.roots.Remove(gameObject);
            }
            else
            {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (parent == null)
            {
                Engine.roots.Add(gameObject);
            }
            else
            {
                parent.children.Add(this);
            }
            position = keptPosition;
            rotation = keptRotation;
        }
    }

    public static class Engine
    {
        // The game's scenes by build index, as the build settings list them, each with its builder.
        public static Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        public static bool quit;
        internal static List<GameObject> roots = new List<GameObject>();
        internal static Scene scene;
        internal static int next = -1, frame;
        internal static HashSet<GameObject> destroys = new HashSet<GameObject>();
        static Dictionary<IEnumerator, (MonoBehaviour owner, float resume)> routines = new Dictionary<IEnumerator, (MonoBehaviour, float)>();
        internal static List<(int frame, GameObject target, string method)> events = new List<(int, GameObject, string)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void Show(string text) => Console.WriteLine($"{Time.time,7:0.00}  {text}");

        internal static void Change<T>(ref T field, T value, string text)
        {
            if (!Equals(field, value))
            {
                Show(text);
            }
            field = value;
        }

        // Keeps an object the builder made out of the running scene, as a prefab.
        public static GameObject Prefab(GameObject obj)
        {
            roots.Remove(obj);
            return obj;
        }

        // Drops every object of the running scene, builds the scene of that index, then wakes it.
        public static void Load(int index)
        {
            next = -1;
            roots.Clear();
            destroys.Clear();
            routines.Clear();
            events.Clear();
            touching.Clear();
            scene = new Scene { name = scenes[index].name, buildIndex = index };
            Show("load scene " + index + " " + scene.name);
            scenes[index].build();
            foreach (GameObject obj in roots.ToList())
            {
                Wake(obj);
            }
        }

        // One frame, in Unity's order.
        public static void Frame()
        {
            frame++;
            Time.time += Time.deltaTime;
            foreach (Behaviour behaviour in Behaviours().Where(b => !b.started && Runs(b)))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            if (Time.timeScale > 0)
            {
                Each("FixedUpdate");
                Physics();
            }
            Each("Update");
            foreach ((IEnumerator routine, (MonoBehaviour owner, float resume)) in routines.ToList())
            {
                if (Time.time >= resume)
                {
                    Step(owner, routine);
                }
            }
            List<(int frame, GameObject target, string method)> due = events.Where(e => e.frame <= frame).ToList();
            events.RemoveAll(e => e.frame <= frame);
            foreach ((int frame, GameObject target, string method) call in due)
            {
                call.target.SendMessage(call.method);
            }
            foreach (GameObject obj in destroys)
            {
                Show("destroy " + obj.name + " at " + obj.transform.position);
                // No OnDestroy is called here, unlike in Unity.
                obj.transform.SetParent(null);
                roots.Remove(obj);
            }
            destroys.Clear();
            if (next >= 0)
            {
                Load(next);
            }
            Input.last = new HashSet<KeyCode>(Input.held);
        }

        // Runs a coroutine on to its next yield; one whose object has gone inactive stops.
        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.gameObject.activeInHierarchy && routine.MoveNext())
            {
                // A yield of null or of anything but WaitForSeconds resumes at the current time.
                // So a coroutine started in Start or Update steps again later in the same frame,
                // where Unity waits for the next frame.
                routines[routine] = (owner, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0));
            }
            else
            {
                routines.Remove(routine);
            }
        }

        internal static void Wake(GameObject obj)
        {
            if (!obj.activeInHierarchy)
            {
                return;
            }
            foreach (Behaviour behaviour in obj.components.OfType<Behaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                behaviour.Call("Awake");
            }
            foreach (Transform child in obj.transform.children.ToList())
            {
                Wake(child.gameObject);
            }
        }

        // The active objects of the running scene, parents before their children.
        internal static List<GameObject> Live() => roots.SelectMany(Tree).ToList();

        static IEnumerable<GameObject> Tree(GameObject obj) => obj.active ? obj.transform.children.SelectMany(c => Tree(c.gameObject)).Prepend(obj) : Enumerable.Empty<GameObject>();

        static List<Behaviour> Behaviours() => Live().SelectMany(g => g.components).OfType<Behaviour>().ToList();

        static bool Runs(Behaviour behaviour) => behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        static void Each(string method)
        {
            foreach (Behaviour behaviour in Behaviours())
            {
                if (behaviour.started && Runs(behaviour))
                {
                    behaviour.Call(method);
                }
            }
        }

        // One physics step: bodies move by their velocity, then colliders that start to overlap
        // tell the scripts of both objects. Colliders under one root object never touch.
        static void Physics()
        {
            List<Component> all = Live().SelectMany(g => g.components).ToList();
            foreach (Rigidbody2D body in all.OfType<Rigidbody2D>())
            {
                // No gravity or drag is applied here, unlike Unity's Rigidbody2D, whose default
                // gravity scale is 1.
                body.transform.position += (Vector3)(body.velocity * Rigidbody2D.step);
            }
            List<Collider2D> colliders = all.OfType<Collider2D>().Where(c => c.enabled).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D a in colliders)
            {
                foreach (Collider2D b in colliders)
                {
                    // Any two enabled colliders on different roots count here, with no Rigidbody2D
                    // or trigger setting needed, unlike in Unity.
                    if (Root(a.transform) != Root(b.transform) && Vector2.Distance(a.transform.position, b.transform.position) < a.radius + b.radius)
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in now.Except(touching))
            {
                a.gameObject.SendMessage("OnTriggerEnter2D", b);
            }
            touching = now;
        }

        static Transform Root(Transform transform) => transform.parent == null ? transform : Root(transform.parent);

        internal static Vector3 Turn(Vector3 v, float degrees)
        {
            float r = degrees * MathF.PI / 180;
            return new Vector3(v.x * MathF.Cos(r) - v.y * MathF.Sin(r), v.x * MathF.Sin(r) + v.y * MathF.Cos(r), v.z);
        }
    }
}
