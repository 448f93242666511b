// Stand-in for the Unity engine (not Unity's code): sound, animation, lights, cameras, materials,
// meshes and particles, written from what the game's scripts call. Nothing is drawn or heard: a
// renderer and a sound device are not rebuilt; these types hold and advance their values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public float spatialBlend;
        public float time;
        float vol = 1f, delay = -1f;
        bool playing;
        internal bool wasActive;

        public float volume { get => vol; set => vol = Mathf.Clamp01(value); }
        public bool isPlaying => playing;

        public void Play() { delay = -1f; time = 0f; playing = clip != null; }
        public void PlayDelayed(float seconds) { playing = false; delay = seconds; }
        public void Pause() => playing = false;
        public void Stop() { playing = false; delay = -1f; time = 0f; }

        // As in the engine, an enabled source set to play on awake starts when its object becomes active.
        internal void Awaken()
        {
            bool active = gameObject.activeInHierarchy;
            if (active && !wasActive && enabled && playOnAwake && clip != null) Play();
            wasActive = active;
        }

        internal void Advance(float dt)
        {
            if (delay >= 0f && (delay -= dt) < 0f) { delay = -1f; Play(); return; }
            if (!playing) return;
            time += dt;
            if (time < clip.length) return;
            if (loop) time %= clip.length;
            else Stop();
        }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        /// <summary>
        /// A name never set reads false without a warning, and SetBool creates any name; Unity's
        /// Animator warns about parameters its controller does not define.
        /// </summary>
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        internal void CopyState() => bools = new Dictionary<string, bool>(bools);
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    public class AnimationCurve
    {
        readonly Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) => this.keys = keys.OrderBy(k => k.time).ToArray();

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));

        /// <summary>Cubic Hermite between the keys around t, by their tangents; clamped outside.</summary>
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0f;
            if (t <= keys[0].time) return keys[0].value;
            if (t >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
            int i = 0;
            while (t > keys[i + 1].time) i++;
            Keyframe a = keys[i], b = keys[i + 1];
            float dt = b.time - a.time, s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
                 + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float aspect = 16f / 9f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
    }

    public class Shader : Object { }
    public class Texture : Object { }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are ignored; Unity's Texture2D keeps them as its size.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class RenderTexture : Texture { }

    public static class Graphics
    {
        /// <summary>
        /// Stand-in only: nothing is drawn, so the material of the last image effect is kept to be
        /// seen.
        /// </summary>
        public static Material LastBlitMaterial { get; private set; }
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat) => LastBlitMaterial = mat;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values;
        public HideFlags hideFlags;

        /// <summary>
        /// The shader is ignored and not kept; Unity's material keeps it as its shader.
        /// </summary>
        public Material(Shader shader) => values = new Dictionary<string, object>();
        public Material(Material source) { values = new Dictionary<string, object>(source.values); name = source.name; }

        T Get<T>(string key) => values.TryGetValue(key, out object v) ? (T)v : default;
        public void SetFloat(string key, float v) => values[key] = v;
        public float GetFloat(string key) => Get<float>(key);
        public void SetColor(string key, Color v) => values[key] = v;
        public Color GetColor(string key) => Get<Color>(key);
        public void SetVector(string key, Vector4 v) => values[key] = v;
        public Vector4 GetVector(string key) => Get<Vector4>(key);
        public void SetTexture(string key, Texture v) => values[key] = v;
        public Texture GetTexture(string key) => Get<Texture>(key);
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material sharedMaterial;
        bool ownMaterial;

        /// <summary>The renderer's own copy of its shared material, made on first read.</summary>
        public Material material
        {
            get
            {
                // The copy keeps the shared material's name as it is; Unity appends " (Instance)"
                // to the name of such a copy.
                if (!ownMaterial && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial); ownMaterial = true; }
                return sharedMaterial;
            }
            set { sharedMaterial = value; ownMaterial = true; }
        }

        internal void CopyState() => ownMaterial = false;
    }

    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];

        public void CombineMeshes(CombineInstance[] combine) =>
            vertices = combine.Where(c => c.mesh != null)
                .SelectMany(c => c.mesh.vertices.Select(v => c.transform.MultiplyPoint(v))).ToArray();
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Returns the shared mesh itself; Unity's MeshFilter.mesh hands back the filter's own
        /// copy, made on first read.
        /// </summary>
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public class ParticleSystem : Component
    {
        public float emissionRate;
        bool playing = true;
        public bool isPlaying => playing;
        public void Play() => playing = true;
        public void Stop() => playing = false;
    }

    public class OcclusionPortal : Component
    {
        public bool open = true;
    }
}
