// Stand-in for the Unity engine: Object, GameObject, Component and MonoBehaviour, with
// Instantiate, Destroy, the component look-ups and SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static GameObject Instantiate(GameObject original)
        {
            return Instantiate(original, original.transform.position, original.transform.rotation);
        }

        /// <summary>
        /// Copies the tree and its components into the scene; references into the copied tree
        /// point at the copies.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(original, null, copies);
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, (Component)pair.Value, copies);
                }
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // Before PlayerLoop.Begin, no Awake or OnEnable runs here, while Unity runs them on an
            // active copy during Instantiate.
            PlayerLoop.Wake(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            // The copy keeps the original's name, while Unity adds "(Clone)" to the name of the
            // copied root.
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.SetActive(original.activeSelf);
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components)
            {
                if (!(c is Transform))
                {
                    copies[c] = copy.AddComponent(c.GetType());
                }
            }
            foreach (Transform child in original.transform.children.ToList())
            {
                CopyTree(child.gameObject, copy.transform, copies);
            }
            return copy;
        }

        // Scripts' public fields are copied, as Unity copies serialized ones; the engine's own
        // components keep all their state.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> copies)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only IsPublic is checked, so public fields marked NonSerialized are copied
                    // and private fields marked SerializeField are not, the reverse of Unity.
                    if (f.IsPublic || t.Assembly == typeof(Object).Assembly)
                    {
                        f.SetValue(to, Remap(f.GetValue(from), copies));
                    }
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> copies)
        {
            if (value is Object o && copies.TryGetValue(o, out Object copy))
            {
                return copy;
            }
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array result = (Array)array.Clone();
                for (int i = 0; i < result.Length; i++)
                {
                    result.SetValue(Remap(result.GetValue(i), copies), i);
                }
                return result;
            }
            // Other arrays, lists and reference values are shared between the original and the
            // copy, while Unity gives the copy its own serialized data.
            return value;
        }

        public static void Destroy(Object obj)
        {
            // Neither this nor DestroyImmediate calls OnDisable or OnDestroy on the scripts, which
            // Unity does.
            PlayerLoop.destroyQueue.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            PlayerLoop.DestroyNow(obj);
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        bool active = true;

        public string tag = "Untagged";

        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            PlayerLoop.roots.Add(this);
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // No OnDisable runs on deactivation and no second OnEnable runs on reactivation,
            // unlike Unity, because Wake only reaches components that have never been awoken.
            active = value;
            if (value)
            {
                PlayerLoop.Wake(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            // Awake is not called here, even on an active object, unlike Unity; it waits for
            // PlayerLoop.Begin or the next Frame.
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            PlayerLoop.all.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        /// <summary>
        /// This object's and its descendants' components, active objects only, as Unity.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found)
        {
            if (!go.active)
            {
                return;
            }
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObject, found);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array here, while Unity throws.
            return PlayerLoop.SceneObjects().Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
        }

        /// <summary>
        /// Calls the method of that name, public or not, on each of this object's scripts.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!PlayerLoop.Call(this, methodName, value))
            {
                Debug.Log("SendMessage " + methodName + " has no receiver!");
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        internal bool awoken;
        internal bool started;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return PlayerLoop.StartCoroutine(this, routine);
        }
    }

    public class Coroutine
    {
    }
}
