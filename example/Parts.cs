/*
 * Small builders that create a GameObject or attach one component and set the few fields Prefabs
 * and Scenes need. Each returns what it made, so calls can nest inside one another. Obj places a
 * new object under a parent. The other methods add colliders, renderers, audio, animations,
 * textures, materials and GUI styles with the values given.
 */
using UnityEngine;

namespace Example
{
    // Small helpers that set up objects as the Unity editor's inspector would.
    public static class Parts
    {
        /// <summary>
        /// The parent is set before localPosition, so x, y and z are relative to the parent; with a
        /// null parent they are world coordinates. A null tag leaves the object's default tag.
        /// </summary>
        public static GameObject Obj(string name, GameObject parent, float x, float y, float z, string tag = null)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.parent = parent.transform;
            }
            go.transform.localPosition = new Vector3(x, y, z);
            if (tag != null)
            {
                go.tag = tag;
            }
            return go;
        }

        /// <summary>
        /// Places the object at the parent's origin with no tag.
        /// </summary>
        public static GameObject Obj(string name, GameObject parent)
        {
            return Obj(name, parent, 0, 0, 0);
        }

        /// <summary>
        /// x, y and z are the box's full size; trigger true makes it report overlaps without
        /// blocking movement.
        /// </summary>
        public static BoxCollider Box(GameObject go, float x, float y, float z, bool trigger = false)
        {
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.size = new Vector3(x, y, z);
            box.isTrigger = trigger;
            return box;
        }

        public static SphereCollider Ball(GameObject go, float radius, bool trigger = false)
        {
            SphereCollider ball = go.AddComponent<SphereCollider>();
            ball.radius = radius;
            ball.isTrigger = trigger;
            return ball;
        }

        public static MeshRenderer Mesh(GameObject go, Material material, bool enabled = true)
        {
            MeshRenderer mesh = go.AddComponent<MeshRenderer>();
            mesh.material = material;
            // Passing false keeps the renderer on the object but hidden.
            mesh.enabled = enabled;
            return mesh;
        }

        // A child object holding a particle system (emitter and renderer).
        public static GameObject Emitter(GameObject parent, string name, bool emitting = false)
        {
            GameObject go = Obj(name, parent);
            ParticleEmitter emitter = go.AddComponent<ParticleEmitter>();
            // Emission is off by default, so the effect stays idle until emit is set; the bullet
            // and missile smoke trails pass true.
            emitter.emit = emitting;
            // Each particle renderer gets its own white material named after the emitter.
            go.AddComponent<ParticleRenderer>().material = Mat("particle_" + name, 1, 1, 1);
            return go;
        }

        public static Texture2D Tex(string name, int width, int height)
        {
            Texture2D texture = new Texture2D(width, height);
            texture.name = name;
            return texture;
        }

        public static Material Mat(string name, float r, float g, float b, float a = 1)
        {
            Material material = new Material(name);
            material.color = new Color(r, g, b, a);
            return material;
        }

        public static AudioClip Clip(string name)
        {
            return new AudioClip(name);
        }

        public static AudioSource Audio(GameObject go, AudioClip clip = null, bool loop = false)
        {
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.loop = loop;
            // Plays on awake only when a clip is given, so sources made without a clip stay silent
            // on start.
            source.playOnAwake = clip != null;
            return source;
        }

        // An animation with looping clips and clips that play once.
        public static Animation Anim(GameObject go, string[] loops, params string[] once)
        {
            // loops is a plain array and the play-once names are params, so callers pass the
            // looping names in an array followed by the others.
            Animation animation = go.AddComponent<Animation>();
            foreach (string name in loops)
            {
                AddClip(animation, name, WrapMode.Loop);
            }
            foreach (string name in once)
            {
                AddClip(animation, name, WrapMode.Once);
            }
            return animation;
        }

        static void AddClip(Animation animation, string name, WrapMode wrapMode)
        {
            AnimationClip clip = new AnimationClip();
            clip.name = name;
            clip.wrapMode = wrapMode;
            // Each clip is registered under its own name, so it can be looked up by that name; the
            // clips hold no curves.
            animation.AddClip(clip, name);
        }

        public static GUIStyle Style(string name, float width = 0, float height = 0)
        {
            GUIStyle style = new GUIStyle();
            style.name = name;
            style.fixedWidth = width;
            style.fixedHeight = height;
            // A background texture is made only when both sizes are positive, sized by truncating
            // them to whole pixels. A zero size leaves that dimension unfixed.
            if (width > 0 && height > 0)
            {
                style.normal.background = Tex(name, (int)width, (int)height);
            }
            return style;
        }

        // The GUI skin: Unity's standard styles and the game's nine custom buttons.
        public static GUISkin Skin(string name)
        {
            GUISkin skin = new GUISkin();
            skin.name = name;
            // Each custom style carries a name so scripts can ask the skin for it by name; the
            // numbers are the button sizes in pixels.
            skin.customStyles = new GUIStyle[]
            {
                Style("btn_host", 250, 60),
                Style("btn_join", 250, 60),
                Style("btn_quit", 250, 60),
                Style("btn_options", 200, 60),
                Style("btn_credits", 200, 60),
                Style("btn_disconnect", 100, 30),
                Style("btn_create", 200, 50),
                Style("btn_back", 100, 30),
                Style("btn_help", 200, 60),
            };
            return skin;
        }
    }
}
