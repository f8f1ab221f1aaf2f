// Plain stand-in for the Unity engine (UnityEngine): blank art placeholders (renderers, materials, textures, particles, audio, animations, fonts) that record what the scripts do to them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool m_Enabled = true;
        // the shared materials (assets), or this renderer's own copies once instanced
        Material[] m_Materials = new Material[0];
        bool m_Instanced;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { sharedMaterials = new Material[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set
            {
                m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
                m_Instanced = false;
            }
        }

        // this renderer's own copy: changing it leaves the asset as it is
        public Material material
        {
            get
            {
                Instance();
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                Instance();
                return sharedMaterials;
            }
            set { sharedMaterials = value; }
        }

        void Instance()
        {
            if (m_Instanced)
            {
                return;
            }
            for (int i = 0; i < m_Materials.Length; i++)
            {
                if (m_Materials[i] != null)
                {
                    m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
                }
            }
            m_Instanced = true;
        }

        internal override void AfterClone()
        {
            if (!m_Instanced)
            {
                return;
            }
            for (int i = 0; i < m_Materials.Length; i++)
            {
                if (m_Materials[i] != null)
                {
                    m_Materials[i] = new Material(m_Materials[i]);
                }
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public Color color = Color.white;

        /// <summary>
        /// Here the string only becomes the material's name, while Unity's string constructor takes
        /// shader source.
        /// </summary>
        public Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public void SetFloat(string propertyName, float value)
        {
            m_Floats[propertyName] = value;
        }

        public float GetFloat(string propertyName)
        {
            return m_Floats.TryGetValue(propertyName, out float value) ? value : 0f;
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            color = mat.color;
            m_Floats.Clear();
            foreach (KeyValuePair<string, float> property in mat.m_Floats)
            {
                m_Floats[property.Key] = property.Value;
            }
        }
    }

    public class Texture2D : Object
    {
        public int width;
        public int height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
        // how many times Emit() was called (one burst each)
        public int emitted;

        /// <summary>
        /// Here Emit only counts the call and makes no particles, while Unity's emitter spawns a
        /// burst.
        /// </summary>
        public void Emit()
        {
            emitted++;
        }
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public float volume = 1f;
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        // every clip started by Play or PlayOneShot, in order
        public List<AudioClip> played = new List<AudioClip>();

        public List<string> playedNames
        {
            get { return played.ConvertAll(clip => clip.name); }
        }

        /// <summary>
        /// Here Play and PlayOneShot only append the clip to played and make no sound, while Unity
        /// plays audio.
        /// </summary>
        public void Play()
        {
            if (clip != null)
            {
                played.Add(clip);
            }
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
            {
                played.Add(clip);
            }
        }

        void Awake()
        {
            if (playOnAwake)
            {
                Play();
            }
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public enum AnimationBlendMode
    {
        Blend = 0,
        Additive = 1
    }

    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2
    }

    public class AnimationClip : Object
    {
        // seconds; a clip that does not loop stops at its end, and queued clips start then
        public float length = 1f;
        public WrapMode wrapMode = WrapMode.Default;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public int layer;
        public float speed = 1f;
        public AnimationBlendMode blendMode = AnimationBlendMode.Blend;
        public WrapMode wrapMode;
        public bool enabled;
        public float time;

        public float length
        {
            get { return clip.length; }
        }

        internal AnimationState Copy()
        {
            return (AnimationState)MemberwiseClone();
        }
    }

    public class Animation : Behaviour
    {
        List<AnimationState> m_States = new List<AnimationState>();
        List<string> m_Queue = new List<string>();
        // the name of every clip started, in order (a clip asked for while it plays goes on and is not listed again)
        public List<string> history = new List<string>();

        public AnimationState this[string name]
        {
            get { return m_States.Find(s => s.name == name); }
        }

        public bool isPlaying
        {
            get { return m_States.Exists(s => s.enabled); }
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state != null && state.enabled;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            m_States.RemoveAll(s => s.name == newName);
            m_States.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode });
        }

        // stops the others of its layer; one already playing goes on from where it is
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState other in m_States)
            {
                if (other != state && other.layer == state.layer)
                {
                    other.enabled = false;
                }
            }
            Begin(state);
            return true;
        }

        /// <summary>
        /// Here fadeLength is ignored and the switch happens at once, as with Play, while Unity
        /// fades the weights over fadeLength seconds.
        /// </summary>
        public void CrossFade(string animation, float fadeLength)
        {
            Play(animation);
        }

        // plays it beside the others
        public void Blend(string animation)
        {
            // Unity fades the state's weight in over time, but here there are no weights and the
            // state simply starts.
            AnimationState state = this[animation];
            if (state != null)
            {
                Begin(state);
            }
        }

        // starts when nothing else plays any more
        public AnimationState PlayQueued(string animation)
        {
            if (isPlaying)
            {
                m_Queue.Add(animation);
            }
            else
            {
                Play(animation);
            }
            return this[animation];
        }

        public void Stop()
        {
            foreach (AnimationState state in m_States)
            {
                state.enabled = false;
                state.time = 0;
            }
            m_Queue.Clear();
        }

        void Begin(AnimationState state)
        {
            if (state.enabled)
            {
                return;
            }
            state.enabled = true;
            state.time = 0;
            history.Add(state.name);
        }

        internal void Advance(float deltaTime)
        {
            foreach (AnimationState state in m_States)
            {
                if (!state.enabled)
                {
                    continue;
                }
                state.time += deltaTime * state.speed;
                if (state.wrapMode != WrapMode.Loop && state.time >= state.length)
                {
                    state.enabled = false;
                    state.time = 0;
                }
            }
            if (m_Queue.Count > 0 && !isPlaying)
            {
                string next = m_Queue[0];
                m_Queue.RemoveAt(0);
                Play(next);
            }
        }

        internal override void AfterClone()
        {
            m_States = m_States.ConvertAll(s => s.Copy());
        }
    }

    public class Font : Object
    {
    }
}
