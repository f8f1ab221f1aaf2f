// Plain stand-in for the Unity engine (UnityEngine): GameObject, a named, tagged holder of components in the Transform tree.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal bool m_InScene = true;
        [NonSerialized] internal bool m_KeepOnLoad;
        [NonSerialized] internal bool m_Destroying;
        readonly Transform m_Transform;
        string m_Tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            Attach(m_Transform);
            Engine.Register(this);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return m_Tag; }
            // Any string is accepted as a tag here, while Unity throws when the tag is not defined
            // in its tag manager.
            set { m_Tag = value; }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        public NetworkView networkView
        {
            get { return GetComponent<NetworkView>(); }
        }

        public ParticleEmitter particleEmitter
        {
            get { return GetComponent<ParticleEmitter>(); }
        }

        public Rigidbody rigidbody
        {
            get { return GetComponent<Rigidbody>(); }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        public bool CompareTag(string tag)
        {
            return m_Tag == tag;
        }

        // Awake runs at once on a live object, after the builder on a scene being built, never on a prefab
        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            Attach(component);
            if (Engine.IsLive(this))
            {
                Engine.AwakenNew(new Component[] { component });
            }
            return component;
        }

        internal void Attach(Component component)
        {
            component.m_GameObject = this;
            m_Components.Add(component);
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> found = new List<T>();
            Gather(this, found);
            return found.ToArray();
        }

        static void Gather<T>(GameObject go, List<T> found) where T : Component
        {
            foreach (Component c in go.m_Components)
            {
                if (!c.m_Destroyed && c is T t)
                {
                    found.Add(t);
                }
            }
            foreach (Transform child in go.transform.m_Children)
            {
                if (!child.m_Destroyed)
                {
                    Gather(child.gameObject, found);
                }
            }
        }

        public void SendMessage(string methodName)
        {
            Send(methodName, new object[0]);
        }

        public void SendMessage(string methodName, object value)
        {
            Send(methodName, new object[] { value });
        }

        void Send(string methodName, object[] args)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (c is MonoBehaviour && Engine.CallMethod(c, methodName, args))
                {
                    received = true;
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// Compares whole names only: unlike Unity, a name holding a slash is not taken as a path
        /// through the Transform tree.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.name == name)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An unknown or undefined tag just gives an empty array here, while Unity throws for a
            // tag that is not defined.
            return Engine.LiveObjects().FindAll(go => go.m_Tag == tag).ToArray();
        }
    }
}
