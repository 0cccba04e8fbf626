// Stands in for Unity's built-in components: Camera, Renderer and its kinds, MeshFilter, Animator,
// Animation, AnimationCurve/Keyframe, ParticleSystem, AudioSource, colliders, Rigidbody, Light. They
// keep the state set on them and draw, simulate or play nothing; the time a state or sound has run is
// measured on the player loop's clock.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public float depth { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; }
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }
        public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }
        internal int pixelWidth { get { return (int)(rect.width * (targetTexture != null ? targetTexture.width : Screen.width)); } }
        internal int pixelHeight { get { return (int)(rect.height * (targetTexture != null ? targetTexture.height : Screen.height)); } }

        public void Render() { }

        // Projection through the camera's transform (orthographic or perspective), in pixels.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = transform.InverseTransformPoint(position);
            float hx, hy;
            if (orthographic) { hy = orthographicSize; hx = hy * aspect; }
            else
            {
                float t = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * (l.z != 0f ? l.z : 1E-6f);
                hy = t; hx = t * aspect;
            }
            float x = (l.x / hx + 1f) * 0.5f * pixelWidth + rect.x * Screen.width;
            float y = (l.y / hy + 1f) * 0.5f * pixelHeight + rect.y * Screen.height;
            return new Vector3(x, y, l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float nx = ((position.x - rect.x * Screen.width) / Math.Max(1, pixelWidth)) * 2f - 1f;
            float ny = ((position.y - rect.y * Screen.height) / Math.Max(1, pixelHeight)) * 2f - 1f;
            float hx, hy;
            if (orthographic) { hy = orthographicSize; hx = hy * aspect; }
            else { hy = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * position.z; hx = hy * aspect; }
            return transform.TransformPoint(new Vector3(nx * hx, ny * hy, position.z));
        }
    }

    public class Renderer : Component
    {
        Material[] m_shared = new Material[0];
        bool m_instanced;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        /// <summary>
        /// Unity bounds the mesh in world space. Here the box is centred on the transform with the
        /// lossy scale as its size, as if every mesh were a unit cube.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        /// <summary>
        /// True whenever the renderer is enabled and its object is active, whereas Unity reports
        /// whether some camera sees it.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

        public Material sharedMaterial
        {
            get { return m_shared.Length > 0 ? m_shared[0] : null; }
            set { m_shared = new[] { value }; m_instanced = false; }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])m_shared.Clone(); }
            set { m_shared = (Material[])value.Clone(); m_instanced = false; }
        }
        // The first read makes this renderer's own copies of its materials.
        public Material material
        {
            get { Instance(); return m_shared[0]; }
            set { sharedMaterial = value; m_instanced = true; }
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])m_shared.Clone(); }
            set { sharedMaterials = value; m_instanced = true; }
        }
        void Instance()
        {
            if (m_instanced && m_shared.Length > 0) return;
            if (m_shared.Length == 0) m_shared = new[] { new Material(Shader.Find("Standard")) };
            else for (int i = 0; i < m_shared.Length; i++) m_shared[i] = m_shared[i] != null ? new Material(m_shared[i]) { name = m_shared[i].name + " (Instance)" } : null;
            m_instanced = true;
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }
    public class ParticleSystemRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
    public class MeshFilter : Component
    {
        Mesh m_mesh;
        public Mesh sharedMesh { get { return m_mesh; } set { m_mesh = value; } }
        public Mesh mesh { get { return m_mesh ?? (m_mesh = new Mesh()); } set { m_mesh = value; } }
    }

    // ---- Animator ----
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
        public int nameHash { get { return Animator.StringToHash(name); } }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal int m_hash;
        internal float m_normalizedTime, m_length;
        public bool IsName(string name) { return m_hash != 0 && Animator.StringToHash(name) == m_hash; }
        public int nameHash { get { return m_hash; } }
        public float normalizedTime { get { return m_normalizedTime; } }
        public float length { get { return m_length; } }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // Keeps the state asked for and its parameters; a state "runs" for StateLength seconds.
    public class Animator : Behaviour
    {
        const float StateLength = 1f;
        int m_state;
        float m_stateStart;
        readonly Dictionary<string, KeyValuePair<AnimatorControllerParameterType, object>> m_params = new Dictionary<string, KeyValuePair<AnimatorControllerParameterType, object>>();

        public float speed { get; set; } = 1f;
        public float playbackTime { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new RuntimeAnimatorController();

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (char ch in name ?? "")
            {
                crc ^= (byte)ch;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                List<AnimatorControllerParameter> l = new List<AnimatorControllerParameter>();
                foreach (var p in m_params) l.Add(new AnimatorControllerParameter { name = p.Key, type = p.Value.Key });
                return l.ToArray();
            }
        }

        public void Play(string stateName) { Play(StringToHash(stateName), -1, 0f); }
        public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, 0f); }
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            m_state = stateNameHash;
            // Unity treats the default normalizedTime of negative infinity as keeping the state's
            // current time. Here any infinite value restarts the state at the present time, and
            // the layer is ignored.
            m_stateStart = Time.time - (float.IsInfinity(normalizedTime) ? 0f : normalizedTime * StateLength);
        }
        /// <summary>
        /// The transition duration is ignored, so the state switches at once, unlike Unity's blend
        /// over that time.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { Play(StringToHash(stateName), -1, 0f); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(StringToHash(stateName), layer, 0f); }
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void CrossFade(int stateNameHash, float transitionDuration, int layer, float normalizedTime) { Play(stateNameHash, layer, normalizedTime); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_hash = m_state, m_length = StateLength, m_normalizedTime = m_state == 0 ? 0f : (Time.time - m_stateStart) * speed / StateLength };
        }
        public void Rebind() { m_state = 0; m_params.Clear(); }
        public void StopPlayback() { }

        void SetParam(string name, AnimatorControllerParameterType t, object v) { m_params[name] = new KeyValuePair<AnimatorControllerParameterType, object>(t, v); }
        public void SetTrigger(string name) { SetParam(name, AnimatorControllerParameterType.Trigger, true); }
        /// <summary>
        /// The hash becomes a parameter named by its decimal digits, so SetTrigger(id) and
        /// SetTrigger(name) keep separate entries. In Unity both reach the same parameter.
        /// </summary>
        public void SetTrigger(int id) { SetTrigger(id.ToString()); }
        public void ResetTrigger(string name) { SetParam(name, AnimatorControllerParameterType.Trigger, false); }
        public void ResetTrigger(int id) { ResetTrigger(id.ToString()); }
        public void SetBool(string name, bool value) { SetParam(name, AnimatorControllerParameterType.Bool, value); }
        public void SetFloat(string name, float value) { SetParam(name, AnimatorControllerParameterType.Float, value); }
    }

    // ---- Animation (legacy) ----
    public class AnimationState
    {
        internal float m_start = -1f;
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
        public bool enabled { get; set; }
        public float weight { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
        AnimationState m_playing;
        float m_playStart;

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        /// <summary>
        /// Reading an unknown name creates an empty state, where Unity gives null.
        /// </summary>
        public AnimationState this[string name] { get { return State(name, null); } }
        AnimationState State(string name, AnimationClip c)
        {
            if (!m_states.TryGetValue(name, out AnimationState s)) m_states[name] = s = new AnimationState { name = name, clip = c };
            return s;
        }
        public AnimationClip GetClip(string name) { return m_states.TryGetValue(name, out AnimationState s) ? s.clip : null; }

        public bool Play() { return clip != null ? Play(clip.name) : Play(""); }
        /// <summary>
        /// Always returns true, even for a name with no clip, where Unity returns false and plays
        /// nothing.
        /// </summary>
        public bool Play(string animation)
        {
            m_playing = State(animation, clip != null && clip.name == animation ? clip : null);
            m_playing.enabled = true;
            m_playStart = Time.time;
            return true;
        }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation, PlayMode mode) { return Play(animation); }
        public void Stop() { if (m_playing != null) m_playing.enabled = false; m_playing = null; }
        public void Stop(string name) { if (m_playing != null && m_playing.name == name) Stop(); }
        public void Sample() { }
        // Playing until the clip's length has passed (loops play on).
        public bool isPlaying
        {
            get
            {
                if (m_playing == null) return false;
                WrapMode w = m_playing.wrapMode != WrapMode.Default ? m_playing.wrapMode : wrapMode;
                return w == WrapMode.Loop || w == WrapMode.PingPong || Time.time - m_playStart < m_playing.length / Math.Max(1E-4f, m_playing.speed);
            }
        }
        public bool IsPlaying(string name) { return isPlaying && m_playing.name == name; }
        public IEnumerator GetEnumerator() { return new List<AnimationState>(m_states.Values).GetEnumerator(); }
    }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    // ---- AnimationCurve ----
    public struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] m_keys;
        public AnimationCurve() { m_keys = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { m_keys = (Keyframe[])keys.Clone(); Array.Sort(m_keys, (a, b) => a.time.CompareTo(b.time)); }
        public Keyframe[] keys { get { return (Keyframe[])m_keys.Clone(); } set { m_keys = (Keyframe[])value.Clone(); } }
        public int length { get { return m_keys.Length; } }
        public Keyframe this[int i] { get { return m_keys[i]; } }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float t = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
        }
        public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
        /// <summary>
        /// A key at a time that already has a key is added as a second key, where Unity adds
        /// nothing and returns -1.
        /// </summary>
        public int AddKey(Keyframe key)
        {
            List<Keyframe> l = new List<Keyframe>(m_keys) { key };
            l.Sort((a, b) => a.time.CompareTo(b.time));
            m_keys = l.ToArray();
            return l.IndexOf(key);
        }

        public void RemoveKey(int index)
        {
            List<Keyframe> l = new List<Keyframe>(m_keys);
            l.RemoveAt(index);
            m_keys = l.ToArray();
        }

        // Cubic Hermite between the keys around t, clamped outside them.
        public float Evaluate(float t)
        {
            if (m_keys.Length == 0) return 0f;
            if (t <= m_keys[0].time) return m_keys[0].value;
            Keyframe last = m_keys[m_keys.Length - 1];
            if (t >= last.time) return last.value;
            int i = 1;
            while (m_keys[i].time < t) i++;
            Keyframe a = m_keys[i - 1], b = m_keys[i];
            float dt = b.time - a.time, s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent
                 + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
    }

    // ---- ParticleSystem ----
    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float constant { get { return constantMax; } set { constantMin = constantMax = value; } }
            public MinMaxCurve(float constant) { constantMin = constantMax = constant; }
            public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }
        public struct MinMaxGradient
        {
            public Color color { get; set; }
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
        public struct MainModule
        {
            readonly ParticleSystem m_ps;
            internal MainModule(ParticleSystem ps) { m_ps = ps; }
            public MinMaxGradient startColor { get { return m_ps.startColor; } set { m_ps.startColor = value.color; } }
            public MinMaxCurve startSize { get { return m_ps.m_startSize; } set { m_ps.m_startSize = value; } }
            public MinMaxCurve startSpeed { get { return m_ps.m_startSpeed; } set { m_ps.m_startSpeed = value; } }
            public MinMaxCurve gravityModifier { get { return m_ps.m_gravity; } set { m_ps.m_gravity = value; } }
            public bool playOnAwake { get { return m_ps.playOnAwake; } set { m_ps.playOnAwake = value; } }
            public bool loop { get { return m_ps.loop; } set { m_ps.loop = value; } }
        }

        MinMaxCurve m_startSize = 1f, m_startSpeed = 5f, m_gravity = 0f;
        bool m_playing;
        public MainModule main { get { return new MainModule(this); } }
        public Color startColor { get; set; } = Color.white;
        public float startSize { get { return m_startSize.constant; } set { m_startSize = value; } }
        public float startSpeed { get { return m_startSpeed.constant; } set { m_startSpeed = value; } }
        public float gravityModifier { get { return m_gravity.constant; } set { m_gravity = value; } }
        public float emissionRate { get; set; } = 10f;
        public bool enableEmission { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; } = true;
        public bool isPlaying { get { return m_playing; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { ForEach(withChildren, p => p.m_playing = true); }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { ForEach(withChildren, p => p.m_playing = false); }
        /// <summary>
        /// Pause acts as Stop here, so isPlaying turns false and there is no separate paused state
        /// as in Unity.
        /// </summary>
        public void Pause() { Stop(true); }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        void ForEach(bool withChildren, Action<ParticleSystem> a)
        {
            if (!withChildren) { a(this); return; }
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) a(p);
        }
    }

    [Obsolete]
    public class ParticleEmitter : Component
    {
        public bool enabled { get; set; } = true;
    }

    // ---- audio ----
    // Plays nothing; a sound counts as playing until its clip's length has passed.
    public class AudioSource : Behaviour
    {
        float m_start = float.NegativeInfinity;
        bool m_paused;
        float m_pausedAt;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get { return isPlaying ? Time.time - m_start : 0f; } set { m_start = Time.time - value; } }
        public bool isPlaying
        {
            get
            {
                if (clip == null || m_paused || float.IsNegativeInfinity(m_start)) return false;
                return loop || Time.time - m_start < clip.length;
            }
        }
        public void Play() { m_start = Time.time; m_paused = false; }
        /// <summary>
        /// The delay is ignored, and the sound counts as playing at once.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        /// <summary>
        /// No sound starts and neither isPlaying nor time changes, unlike Unity, which plays the
        /// clip.
        /// </summary>
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        public void Stop() { m_start = float.NegativeInfinity; m_paused = false; }
        public void Pause() { if (isPlaying) { m_paused = true; m_pausedAt = Time.time; } }
        public void UnPause() { if (m_paused) { m_start += Time.time - m_pausedAt; m_paused = false; } }
    }

    // ---- physics (no simulation) ----
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }
    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
    }
    public class Rigidbody : Component { }

    public class Light : Behaviour { }
}
