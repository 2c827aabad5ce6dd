// Stand-in for the Unity engine: legacy Animation with its clips and states, and the Animator.
// Nothing moves: an Animation state is a clock that runs for its clip's length; an Animator holds its parameters.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public sealed class AnimationClip : Object
    {
        [SerializeField] float m_Length = 1f;
        [SerializeField] bool m_HasCurves;
        [SerializeField] WrapMode m_WrapMode;
        [SerializeField] float m_FrameRate = 60f;
        [SerializeField] bool m_Legacy;
        public AnimationClip() { }
        /// <summary>Seconds: the end of its last curve, 1 s for a clip without curves.</summary>
        public float length => m_Length;
        public WrapMode wrapMode { get => m_WrapMode; set => m_WrapMode = value; }
        public float frameRate { get => m_FrameRate; set => m_FrameRate = value; }
        public bool legacy { get => m_Legacy; set => m_Legacy = value; }
        /// <summary>Only the curve's time span counts: the clip lasts until its last key.</summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            if (curve == null || curve.length == 0) return;
            float end = curve.keys[curve.length - 1].time;
            m_Length = m_HasCurves ? Math.Max(m_Length, end) : end;
            m_HasCurves = true;
        }
    }

    /// <summary>One clip's playback on an Animation: a clock that runs while enabled.</summary>
    public sealed class AnimationState
    {
        [NonSerialized] internal Animation owner;
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float weight { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length => clip != null ? clip.length : 0f;
        public float normalizedTime { get => length > 0 ? time / length : 0f; set => time = value * length; }
        public float normalizedSpeed { get => length > 0 ? speed / length : 0f; set => speed = value * length; }

        WrapMode EffectiveWrap => wrapMode != WrapMode.Default ? wrapMode
            : owner != null && owner.wrapMode != WrapMode.Default ? owner.wrapMode : clip != null ? clip.wrapMode : WrapMode.Once;

        internal void Advance(float dt)
        {
            if (!enabled) return;
            time += dt * speed;
            var w = EffectiveWrap;
            if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return;
            if ((speed > 0 && time >= length) || (speed < 0 && time <= 0)) { enabled = false; time = 0; }
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        [SerializeField] AnimationClip m_Animation;
        [SerializeField] List<AnimationClip> m_Animations = new List<AnimationClip>();
        [SerializeField] List<string> m_Names = new List<string>();
        [SerializeField] WrapMode m_WrapMode;
        [SerializeField] bool m_PlayAutomatically = true;
        [NonSerialized] List<AnimationState> states;

        public AnimationClip clip { get => m_Animation; set => m_Animation = value; }
        public bool playAutomatically { get => m_PlayAutomatically; set => m_PlayAutomatically = value; }
        public WrapMode wrapMode { get => m_WrapMode; set => m_WrapMode = value; }

        List<AnimationState> States
        {
            get
            {
                if (states != null) return states;
                states = new List<AnimationState>();
                for (int i = 0; i < m_Animations.Count; i++) if (m_Animations[i] != null) states.Add(NewState(m_Animations[i], m_Names[i]));
                return states;
            }
        }
        AnimationState NewState(AnimationClip c, string n) => new AnimationState { owner = this, clip = c, name = n };

        /// <summary>The state of the clip added under that name, or null.</summary>
        public AnimationState this[string name] => States.Find(s => s.name == name);
        public IEnumerator GetEnumerator() => States.ToArray().GetEnumerator();
        public int GetClipCount() => States.Count;
        public AnimationClip GetClip(string name) => this[name]?.clip;

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            RemoveClip(newName);
            m_Animations.Add(clip); m_Names.Add(newName);
            States.Add(NewState(clip, newName));
        }
        public void RemoveClip(string clipName)
        {
            int i = m_Names.IndexOf(clipName);
            if (i >= 0) { m_Animations.RemoveAt(i); m_Names.RemoveAt(i); }
            States.RemoveAll(s => s.name == clipName);
        }

        public bool isPlaying => States.Exists(s => s.enabled);
        public bool IsPlaying(string name) { var s = this[name]; return s != null && s.enabled; }

        /// <summary>Plays the default clip.</summary>
        public bool Play(PlayMode mode = PlayMode.StopSameLayer)
        {
            if (m_Animation == null) return false;
            if (this[m_Animation.name] == null && !States.Exists(s => s.clip == m_Animation)) AddClip(m_Animation, m_Animation.name);
            var st = this[m_Animation.name] ?? States.Find(s => s.clip == m_Animation);
            return Play(st.name, mode);
        }
        /// <summary>Stops the others; a state already playing is not rewound.</summary>
        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            var st = this[animation];
            if (st == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!\nPlease attach an animation clip with the name '" + animation + "' or call this function only for existing animations.");
                return false;
            }
            foreach (var s in States)
                if (s != st && s.enabled && (mode == PlayMode.StopAll || s.layer == st.layer)) { s.enabled = false; s.time = 0; }
            st.enabled = true;
            st.weight = 1;
            return true;
        }
        /// <summary>No blending here: the same as Play.</summary>
        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) => Play(animation, mode);

        /// <summary>Stops every state and rewinds it.</summary>
        public void Stop() { foreach (var s in States) { s.enabled = false; s.time = 0; } }
        public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }
        public void Rewind() { foreach (var s in States) s.time = 0; }
        public void Rewind(string name) { var s = this[name]; if (s != null) s.time = 0; }

        internal override void EngineEnable()
        {
            if (m_PlayAutomatically && m_Animation != null) { Stop(); Play(); }
        }

        internal void Advance(float dt) { foreach (var s in States.ToArray()) s.Advance(dt); }
    }

    public class RuntimeAnimatorController : Object
    {
        protected RuntimeAnimatorController() { }
        /// <summary>
        /// This is always empty here, while Unity lists the clips that the controller uses.
        /// </summary>
        public AnimationClip[] animationClips => new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_Time, m_Length, m_Speed;
        /// <summary>The state's name, with or without its layer ("Base Layer.Idle").</summary>
        public bool IsName(string name) => name == m_Name || name == "Base Layer." + m_Name;
        public float normalizedTime => m_Length > 0 ? m_Time / m_Length : 0f;
        public float length => m_Length;
        public float speed => m_Speed;
        /// <summary>
        /// This is always false here, unlike Unity, which reports whether the state's motion loops.
        /// </summary>
        public bool loop => false;
        public int shortNameHash => Animator.StringToHash(m_Name ?? "");
        public int fullPathHash => Animator.StringToHash("Base Layer." + m_Name);
    }

    /// <summary>Holds its parameters and the name of the state last played; there is no state machine.</summary>
    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        [SerializeField] float m_Speed = 1f;
        /// <summary>Parameter values (bool, float, int; a trigger is a bool). Kept by Instantiate, as a controller's defaults would be.</summary>
        [SerializeField] Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
        [SerializeField] string m_State = "";
        [NonSerialized] float stateTime;

        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }
        public float speed { get => m_Speed; set => m_Speed = value; }

        public static int StringToHash(string name) { unchecked { int h = 17; foreach (char c in name) h = h * 31 + c; return h; } }

        /// <summary>
        /// A name never set silently gives the type's default, where Unity warns that the parameter
        /// does not exist. The setters below create any name without a controller.
        /// </summary>
        T Get<T>(string name) => m_Parameters.TryGetValue(name, out var v) && v is T t ? t : default;
        public bool GetBool(string name) => Get<bool>(name);
        public void SetBool(string name, bool value) => m_Parameters[name] = value;
        public float GetFloat(string name) => Get<float>(name);
        public void SetFloat(string name, float value) => m_Parameters[name] = value;
        /// <summary>
        /// Damping is ignored here and the value is set at once, whereas Unity moves it toward the
        /// target over dampTime.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => m_Parameters[name] = value;
        public int GetInteger(string name) => Get<int>(name);
        public void SetInteger(string name, int value) => m_Parameters[name] = value;
        /// <summary>Set until reset: nothing consumes it.</summary>
        public void SetTrigger(string name) => m_Parameters[name] = true;
        public void ResetTrigger(string name) => m_Parameters[name] = false;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            m_State = stateName ?? "";
            stateTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) => Play(stateName, layer, normalizedTimeOffset);
        /// <summary>The state last played, its clock counting one-second lengths.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { m_Name = m_State, m_Time = stateTime, m_Length = 1f, m_Speed = m_Speed };
        internal void Advance(float dt) => stateTime += dt * m_Speed;
    }
}

namespace UnityEngine.StandIn
{
    public static partial class Engine
    {
        /// <summary>After Update and coroutines: advances Animation states, Animators and ParticleSystems by the frame's time.</summary>
        static partial void StepAnimation()
        {
            float dt = Time.deltaTime;
            foreach (var o in FindObjects(typeof(Component), false))
            {
                if (o.destroyed) continue;
                switch (o)
                {
                    case Animation a when a.enabled: a.Advance(dt); break;
                    case Animator an when an.enabled: an.Advance(dt); break;
                    case ParticleSystem ps: ps.Advance(); break;
                }
            }
        }
    }
}
