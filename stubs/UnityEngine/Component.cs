// Plain stand-in for the Unity engine (UnityEngine): Component, a part of a GameObject, with Unity 4's shortcuts to its siblings.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;
        [NonSerialized] internal bool m_Awoken;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
        }

        public override string name
        {
            // With no GameObject this stub falls back to the object's own name; in Unity every
            // component belongs to a GameObject and gives that object's name.
            get { return ReferenceEquals(m_GameObject, null) ? base.name : m_GameObject.name; }
        }

        public Renderer renderer
        {
            get { return m_GameObject.renderer; }
        }

        public AudioSource audio
        {
            get { return m_GameObject.audio; }
        }

        public NetworkView networkView
        {
            get { return m_GameObject.networkView; }
        }

        public ParticleEmitter particleEmitter
        {
            get { return m_GameObject.particleEmitter; }
        }

        public Rigidbody rigidbody
        {
            get { return m_GameObject.rigidbody; }
        }

        public Collider collider
        {
            get { return m_GameObject.collider; }
        }

        public Animation animation
        {
            get { return m_GameObject.animation; }
        }

        public T GetComponent<T>() where T : Component
        {
            return m_GameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return m_GameObject.GetComponentsInChildren<T>();
        }

        public bool CompareTag(string tag)
        {
            return m_GameObject.CompareTag(tag);
        }

        public void SendMessage(string methodName)
        {
            m_GameObject.SendMessage(methodName);
        }

        // called on a fresh copy made by Instantiate, after its fields were copied
        internal virtual void AfterClone()
        {
        }
    }
}
