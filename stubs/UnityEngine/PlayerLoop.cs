// Stand-in for the Unity engine's player loop: the scene's objects, the event functions called on
// scripts each frame, coroutines, deferred destroys and trigger contacts; with Time and Input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Component> all = new List<Component>();
        internal static List<Object> destroyQueue = new List<Object>();
        static List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static bool begun;

        /// <summary>
        /// Takes an object out of the scene, to be used as a prefab: never updated, never found.
        /// </summary>
        public static void MakePrefab(GameObject go)
        {
            roots.Remove(go);
        }

        public static IEnumerable<GameObject> SceneObjects()
        {
            return roots.ToList().SelectMany(go => Tree(go.transform));
        }

        static IEnumerable<GameObject> Tree(Transform t)
        {
            return new[] { t.gameObject }.Concat(t.children.ToList().SelectMany(Tree));
        }

        static bool InScene(GameObject go)
        {
            return roots.Contains(go.transform.root.gameObject);
        }

        internal static List<Component> Live()
        {
            return all.Where(c => !c.destroyed && c.gameObject.activeInHierarchy && InScene(c.gameObject)).ToList();
        }

        /// <summary>
        /// What the editor and the engine do once a scene is built: OnValidate, then Awake and
        /// OnEnable on each component.
        /// </summary>
        public static void Begin()
        {
            begun = true;
            List<Component> live = Live();
            foreach (Component c in live)
            {
                Call(c, "OnValidate");
            }
            WakeAll(live);
        }

        static void WakeAll(List<Component> components)
        {
            foreach (Component c in components)
            {
                if (!c.awoken && !c.destroyed)
                {
                    c.awoken = true;
                    Call(c, "Awake");
                    Call(c, "OnEnable");
                }
            }
        }

        internal static void Wake(GameObject go)
        {
            if (begun && go.activeInHierarchy && InScene(go))
            {
                WakeAll(go.GetComponentsInChildren<Component>().ToList());
            }
        }

        /// <summary>
        /// One frame of the given length.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            WakeAll(Live());
            foreach (Component c in Live().Where(c => !c.started))
            {
                if (!c.destroyed && c.gameObject.activeInHierarchy)
                {
                    c.started = true;
                    Call(c, "Start");
                }
            }
            foreach (Component c in Live().Where(c => c.started))
            {
                if (!c.destroyed && c.gameObject.activeInHierarchy)
                {
                    Call(c, "Update");
                }
            }
            for (int i = 0; i < routines.Count; i++)
            {
                if (routines[i].owner == null || !Step(routines[i].routine))
                {
                    routines.RemoveAt(i);
                    i--;
                }
            }
            foreach (Object obj in destroyQueue.ToList())
            {
                DestroyNow(obj);
            }
            destroyQueue.Clear();
            all.RemoveAll(c => c.destroyed);
            Contacts();
            Input.keyDown = null;
            Input.mouseDown = false;
            OVRInput.EndFrame();
        }

        // OnTriggerEnter / OnTriggerExit on both objects when two colliders, one a trigger, start
        // or stop overlapping.
        static void Contacts()
        {
            List<Collider> colliders = Live().OfType<Collider>().ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && a.Overlaps(b))
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach ((Collider a, Collider b) in now.Where(p => !contacts.Contains(p)).ToList())
            {
                Call(a.gameObject, "OnTriggerEnter", b);
                Call(b.gameObject, "OnTriggerEnter", a);
            }
            foreach ((Collider a, Collider b) in contacts.Where(p => !now.Contains(p)).ToList())
            {
                if (colliders.Contains(a) && colliders.Contains(b))
                {
                    Call(a.gameObject, "OnTriggerExit", b);
                    Call(b.gameObject, "OnTriggerExit", a);
                }
            }
            contacts = now;
        }

        /// <summary>
        /// Calls the method on each of the object's scripts; false when none has it.
        /// </summary>
        internal static bool Call(GameObject go, string method, object value)
        {
            bool received = false;
            foreach (Component c in go.components.ToList())
            {
                received |= Call(c, method, value);
            }
            return received;
        }

        /// <summary>
        /// Calls a script's method by name, public or not; a parameter that gets no value gets its
        /// default. False when the script has no such method.
        /// </summary>
        internal static bool Call(Component c, string method, object value = null)
        {
            for (Type t = c.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name != method || (value != null && (ps.Length == 0 || !ps[0].ParameterType.IsInstanceOfType(value))))
                    {
                        continue;
                    }
                    object[] args = ps.Select((p, i) => i == 0 && value != null ? value
                        : p.HasDefaultValue ? p.DefaultValue
                        : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
                    try
                    {
                        m.Invoke(c, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.Log(e.InnerException);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs the coroutine to its first yield at once; it resumes on later frames. A yielded WWW
        /// has already finished its request.
        /// </summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (Step(routine))
            {
                routines.Add((owner, routine));
            }
            return new Coroutine();
        }

        static bool Step(IEnumerator routine)
        {
            try
            {
                return routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return false;
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
                go.transform.SetParent(null, false);
                roots.Remove(go);
                go.destroyed = true;
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        /// <summary>
        /// Tears the scene down, with its prefabs, input and coroutines.
        /// </summary>
        public static void Clear()
        {
            foreach (GameObject go in roots.ToList())
            {
                DestroyNow(go);
            }
            roots.Clear();
            all.Clear();
            destroyQueue.Clear();
            routines.Clear();
            contacts.Clear();
            begun = false;
            Input.keyDown = null;
            Input.mouseDown = false;
            OVRInput.Reset();
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    /// <summary>
    /// The host sets a key or mouse button down for the next frame.
    /// </summary>
    public static class Input
    {
        public static string keyDown;
        public static bool mouseDown;
        public static Vector3 mousePosition;

        public static bool GetKeyDown(string name)
        {
            return name == keyDown;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }
    }
}
