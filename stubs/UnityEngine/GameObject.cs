// Stand-in for UnityEngine.GameObject: components, hierarchy active state, tags, layers, Find and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_active = true;
        internal bool m_keepOnLoad;
        /// <summary>A prefab asset: not part of the scene, so its scripts never run.</summary>
        internal bool m_isAsset;
        readonly Transform m_transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, Engine.CreatingAssets) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_isAsset = asset;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            Engine.Register(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws when the tag is not defined
        /// in its tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept as the layer, while Unity accepts only 0 to 31 and logs an error for
        /// other values.
        /// </summary>
        public int layer { get; set; }

        public bool CompareTag(string t) { return tag == t; }

        /// <summary>The old shortcut property of Unity 4.</summary>
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public bool activeSelf { get { return m_active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || !m_active) return false;
                Transform p = m_transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        internal bool inScene { get { return !m_destroyed && !m_transform.root.gameObject.m_isAsset; } }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            var before = SubtreeStates();
            m_active = value;
            Lifecycle.ApplyActivation(before);
        }

        internal List<KeyValuePair<GameObject, bool>> SubtreeStates()
        {
            var list = new List<KeyValuePair<GameObject, bool>>();
            foreach (Transform t in m_transform.SelfAndDescendants()) list.Add(new KeyValuePair<GameObject, bool>(t.gameObject, t.gameObject.activeInHierarchy));
            return list;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.type) == null) AddComponent(req.type);
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Cloner.InitSerializedDefaults(c);
            c.m_gameObject = this;
            m_components.Add(c);
            Physics.Track(c);
            Lifecycle.OnAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            return m_components.FirstOrDefault(c => !c.m_destroyed && c.GetType().Name == type);
        }

        public T[] GetComponents<T>() { return m_components.Where(c => !c.m_destroyed).OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (Transform t in m_transform.SelfAndDescendants())
            {
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            }
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null && !c.Equals(null)) return c;
            }
            return default(T);
        }

        public T[] GetComponentsInParent<T>()
        {
            var list = new List<T>();
            // Inactive objects are included here, while Unity's GetComponentsInParent without
            // includeInactive skips components on inactive objects.
            for (Transform t = m_transform; t != null; t = t.parent) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        /// <summary>Calls the method of that name, private ones too, on every script of this object.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component c in m_components.ToArray())
                {
                    if (c is MonoBehaviour && !c.m_destroyed) received |= Lifecycle.Call(c, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>A primitive with its collider and renderer; there is no mesh to draw.</summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
            else if (type == PrimitiveType.Capsule) go.AddComponent<CapsuleCollider>();
            else go.AddComponent<BoxCollider>();
            return go;
        }

        /// <summary>A name or a path of names ("Parent/Child"); active objects only.</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parent;
                    match = t != null && t.name == parts[i];
                }
                if (match && (!name.StartsWith("/") || t.parent == null)) return go;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws a UnityException for it.
            return Engine.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }
}
