// Stand-in for the Unity engine (UnityEngine): game objects, components, coroutines and the frame
// loop, run plainly in .NET. Engine is the stand-in's own entry point: the example and the tests
// register scene builders and run frames with it, as the Unity player would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string building;
        internal static int frame;

        public static void AddScene(string name, Action builder) { builders[name] = builder; }

        /// <summary>Drops every object, scene, tween and time setting, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject o in objects.ToList()) o.Remove();
            SceneManager.Reset();
            LeanTween.Reset();
            Time.timeScale = 1f;
            Time.time = 0f;
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) RunFrame();
        }

        /// <summary>Runs frames until done() holds, at most maxFrames; returns whether it holds.</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !done(); i++) RunFrame();
            return done();
        }

        /// <summary>
        /// This frame loop calls no FixedUpdate or LateUpdate and moves bodies after Update and
        /// coroutines, whereas Unity steps physics before Update.
        /// </summary>
        public static void RunFrame()
        {
            frame++;
            Time.time += Time.deltaTime;
            WakeAll();
            foreach (MonoBehaviour b in Behaviours())
                if (b.awoken && !b.started && b.isActiveAndEnabled) { b.started = true; b.Call("Start"); }
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && b.isActiveAndEnabled) b.Call("Update");
            foreach (MonoBehaviour b in Behaviours()) b.ResumeRoutines();
            LeanTween.Tick();
            foreach (GameObject o in objects.ToList())
            {
                Rigidbody2D body = o.GetComponent<Rigidbody2D>();
                if (body != null && o.activeInHierarchy && body.bodyType == RigidbodyType2D.Dynamic)
                    o.transform.position += (Vector3)body.velocity * Time.deltaTime;
            }
            SceneManager.Advance();
        }

        /// <summary>Runs Awake on behaviours of active objects that have not had it; while a scene is
        /// being built nothing wakes, so its fields are set first, as a scene file sets them.</summary>
        internal static void WakeAll()
        {
            if (building != null) return;
            foreach (MonoBehaviour b in Behaviours())
                if (!b.awoken && b.gameObject.activeInHierarchy) { b.awoken = true; b.Call("Awake"); }
        }

        static List<MonoBehaviour> Behaviours() => objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>Copies the object with its children and components; public fields that point into the
        /// original's hierarchy point at the matching copies.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, parent, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (!(pair.Key is Component from)) continue;
                // Only public fields are copied here; Unity also copies private fields marked
                // SerializeField, which in this stub keep their defaults.
                foreach (FieldInfo field in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object value = field.GetValue(from);
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) value = mapped;
                    else if (value is Object[] array)
                    {
                        var copied = (Object[])array.Clone();
                        for (int i = 0; i < array.Length; i++)
                            if (array[i] != null && map.TryGetValue(array[i], out mapped)) copied[i] = mapped;
                        value = copied;
                    }
                    field.SetValue(pair.Value, value);
                }
            }
            Engine.WakeAll();
            return copy;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { layer = original.layer, tag = original.tag, activeSelf = original.activeSelf };
            map[original] = copy;
            foreach (Component c in original.components)
                map[c] = c.GetType() == typeof(Transform) ? copy.transform : copy.Add((Component)Activator.CreateInstance(c.GetType()));
            copy.transform.parentTransform = parent;
            parent?.children.Add(copy.transform);
            foreach (Transform child in original.transform.children.ToList()) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>
        /// Only the target's own object is moved, so its children keep their scene and are removed
        /// when it unloads. Unity keeps the whole hierarchy.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((target as Component)?.gameObject ?? (GameObject)target).scene = "DontDestroyOnLoad";
        }
    }

    public class GameObject : Object
    {
        public int layer;
        public string tag = "Untagged";
        public Transform transform { get; private set; }
        internal List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal string scene;

        public GameObject(string name)
        {
            this.name = name;
            scene = Engine.building ?? SceneManager.GetActiveScene().name;
            Engine.objects.Add(this);
            Add(new Transform());
        }

        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>On an active object outside a scene build the component wakes at once, as in Unity.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = Add(new T());
            Engine.WakeAll();
            return component;
        }

        internal T Add<T>(T component) where T : Component
        {
            component.gameObject = this;
            if (component is Transform t)
            {
                components.Remove(transform);
                transform = t;
            }
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Unlike Unity, this stub calls no OnEnable or OnDisable; deactivating only stops
        /// coroutines.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            if (!value) foreach (MonoBehaviour b in Hierarchy().SelectMany(o => o.components.OfType<MonoBehaviour>())) b.StopAllCoroutines();
            else Engine.WakeAll();
        }

        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);

        /// <summary>
        /// This stub matches only whole names, while Unity's Find also accepts a path such as a
        /// parent and child name joined by a slash.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        /// <summary>Calls the method on every behaviour of an active object, passing value when it takes one.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            // A method that no behaviour has is skipped silently here, whereas Unity's default
            // RequireReceiver option logs an error.
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) b.Call(methodName, value);
        }

        internal IEnumerable<GameObject> Hierarchy() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Hierarchy()));

        internal void Remove()
        {
            destroyed = true;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>()) b.StopAllCoroutines();
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        /// <summary>Setting the parent keeps the world pose, as Unity's does.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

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
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// In this stub localScale exists only on RectTransform; in Unity every Transform has one.
        /// </summary>
        public Vector3 localScale = Vector3.one;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        List<Coroutine> routines = new List<Coroutine>();

        /// <summary>Runs the routine at once up to its first yield, as Unity does.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine };
            routines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine) { routines.RemoveAll(c => c.routine == routine); }

        public void StopAllCoroutines() { routines.Clear(); }

        internal void ResumeRoutines()
        {
            foreach (Coroutine c in routines.ToList())
            {
                if (!routines.Contains(c) || c.frame == Engine.frame) continue;
                // Only WaitForSeconds delays a routine here. A yielded Coroutine resumes the
                // caller on the next frame, whereas Unity waits for that coroutine to finish.
                if (c.routine.Current is WaitForSeconds wait && (wait.left -= Time.deltaTime) > 0) continue;
                Step(c);
            }
        }

        void Step(Coroutine c)
        {
            c.frame = Engine.frame;
            if (!c.routine.MoveNext()) routines.Remove(c);
        }

        internal void Call(string method, object value = null)
        {
            MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal int frame;
    }

    public class WaitForSeconds
    {
        internal float left;
        public WaitForSeconds(float seconds) { left = seconds; }
    }
}
