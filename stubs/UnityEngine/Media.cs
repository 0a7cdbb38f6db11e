// Stand-in for Unity's rendering, animation and audio components (UnityEngine). Nothing is drawn or heard:
// each keeps what the scripts set, for the host to show; AudioSource.isPlaying follows Play/PlayOneShot until
// Stop or the clip's length; Renderer bounds follow the transform for the visibility messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>
        /// ReadPixels and Apply do nothing in this stub. In Unity they copy screen pixels into the
        /// texture and upload them.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;
        public float pixelsPerUnit = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : string.Empty };
        }

        /// <summary>
        /// The pivot is ignored, so the box is always centred on the origin. In Unity, the pivot
        /// shifts the sprite's bounds.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f));
    }

    public class Shader : Object
    {
        /// <summary>
        /// This stub never fails to find a shader. Unity returns null for a shader name it does not
        /// know.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Vector2 mainTextureOffset;

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : string.Empty; }
        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            mainTextureOffset = source.mainTextureOffset;
            name = source.name;
        }
    }

    public class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetColor(string name, Color value) => values[name] = value;
        internal void CopyTo(MaterialPropertyBlock other)
        {
            other.values.Clear();
            foreach (KeyValuePair<string, object> p in values) other.values[p.Key] = p.Value;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        [NonSerialized] internal bool visible;
        [NonSerialized] MaterialPropertyBlock block = new MaterialPropertyBlock();

        public bool isVisible => visible;

        public Material material
        {
            get
            {
                if (sharedMaterial == null || !sharedMaterial.name.EndsWith(" (Instance)"))
                {
                    sharedMaterial = sharedMaterial == null ? new Material((Shader)null) : new Material(sharedMaterial);
                    sharedMaterial.name += " (Instance)";
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties) => block.CopyTo(properties);
        public void SetPropertyBlock(MaterialPropertyBlock properties) => properties.CopyTo(block);

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = sprite != null ? sprite.bounds.size : Vector3.zero;
                Vector3 l = transform.lossyScale;
                // The box ignores rotation. Unity's bounds enclose the rotated sprite.
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x * l.x), Math.Abs(s.y * l.y), s.z));
            }
        }
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
        public void SetPositions(Vector3[] p) => positions = (Vector3[])p.Clone();

        public override Bounds bounds
        {
            get
            {
                if (positions.Length == 0) return new Bounds(transform.position, Vector3.zero);
                Vector3 min = positions[0], max = positions[0];
                foreach (Vector3 p in positions)
                {
                    // The box uses the raw positions with z flattened to 0, ignoring line width
                    // and the transform. Unity's bounds include the width.
                    min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), 0);
                    max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), 0);
                }
                return new Bounds((min + max) / 2, max - min);
            }
        }
    }

    public class ParticleSystem : Component
    {
        public MinMaxCurve startSize = new MinMaxCurve(1f);
        public bool isPlaying = true;

        public MainModule main => new MainModule(this);
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public MinMaxCurve startSize { get { return system.startSize; } set { system.startSize = value; } }
        }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash;
        public bool IsName(string name) => Animator.StringToHash(name) == fullPathHash || Animator.StringToHash("Base Layer." + name) == fullPathHash;
    }

    /// <summary>Keeps triggers and parameters; Play(name) makes the current state "Base Layer.name".</summary>
    public class Animator : Behaviour
    {
        public float speed = 1f;
        [NonSerialized] public string lastTrigger;
        [NonSerialized] public string currentStateName;
        [NonSerialized] int currentState;
        [NonSerialized] readonly HashSet<string> triggers = new HashSet<string>();
        [NonSerialized] readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        /// <summary>
        /// Triggers are only recorded here. No state machine runs, so, unlike in Unity, a trigger
        /// never changes the current state.
        /// </summary>
        public void SetTrigger(string name)
        {
            triggers.Add(name);
            lastTrigger = name;
        }

        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out float v) ? v : 0f;

        public void Play(string stateName)
        {
            currentStateName = stateName;
            currentState = StringToHash("Base Layer." + stateName);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { fullPathHash = currentState };

        public void Rebind()
        {
            triggers.Clear();
            currentState = 0;
            currentStateName = null;
        }

        public void StopPlayback() { }
    }

    public class Animation : Behaviour
    {
        [NonSerialized] public string lastPlayed;

        /// <summary>
        /// This stub reports success for any name. Unity returns false when the animation is not
        /// found.
        /// </summary>
        public bool Play(string animation)
        {
            lastPlayed = animation;
            return true;
        }

    }

    public class AudioClip : Object
    {
        public float length;
        public int samples;
        public int frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency, length = lengthSamples / (float)frequency };
        }
    }

    /// <summary>isPlaying from Play/PlayOneShot until Stop, or until the clip's length has passed when not looping.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        [NonSerialized] float playEnd = -1;
        [NonSerialized] float oneShotEnd = -1;
        [NonSerialized] public AudioClip lastOneShot;

        public bool isPlaying => (loop && playEnd == float.MaxValue) || Time.time < playEnd || Time.time < oneShotEnd;

        public void Play()
        {
            if (clip == null) return;
            playEnd = loop ? float.MaxValue : Time.time + clip.length;
        }

        public void PlayOneShot(AudioClip c)
        {
            if (c == null) return;
            lastOneShot = c;
            oneShotEnd = Math.Max(oneShotEnd, Time.time + c.length);
        }

        public void Stop()
        {
            playEnd = -1;
            oneShotEnd = -1;
        }
    }

    /// <summary>An orthographic camera: the view the visibility messages are judged against.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic = true;

        public float aspect => Screen.width / (float)Screen.height;

        public static Camera main
        {
            get
            {
                foreach (GameObject g in Engine.SceneObjects())
                {
                    if (g.tag == "MainCamera" && g.activeInHierarchy)
                    {
                        Camera c = g.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * aspect;
            // Works as an orthographic camera facing along z with no rotation, whatever
            // orthographic and the rotation are set to. Unity also handles perspective and rotated
            // cameras.
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * w, c.y + (p.y / Screen.height - 0.5f) * 2 * h, c.z + p.z);
        }

        internal Bounds view
        {
            get
            {
                float h = orthographicSize;
                return new Bounds(transform.position, new Vector3(2 * h * aspect, 2 * h, 0));
            }
        }
    }
}
