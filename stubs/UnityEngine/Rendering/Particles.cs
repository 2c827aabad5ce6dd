// Stand-in for the Unity engine: ParticleSystem with its main and emission modules, and its renderer.
// Nothing is drawn: a plain simulation counts particles, each living its start lifetime; a system emits
// for its duration (again and again when looping) and is alive while it emits or holds particles.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            ParticleSystemCurveMode m_Mode;
            float m_Constant, m_ConstantMin, m_ConstantMax, m_Multiplier;
            AnimationCurve m_CurveMin, m_CurveMax;
            public MinMaxCurve(float constant) : this() { m_Mode = ParticleSystemCurveMode.Constant; m_Constant = m_ConstantMax = constant; m_Multiplier = 1; }
            public MinMaxCurve(float min, float max) : this() { m_Mode = ParticleSystemCurveMode.TwoConstants; m_ConstantMin = min; m_Constant = m_ConstantMax = max; m_Multiplier = 1; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { m_Mode = ParticleSystemCurveMode.Curve; m_Multiplier = multiplier; m_CurveMax = curve; }
            public MinMaxCurve(float multiplier, AnimationCurve min, AnimationCurve max) : this() { m_Mode = ParticleSystemCurveMode.TwoCurves; m_Multiplier = multiplier; m_CurveMin = min; m_CurveMax = max; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
            public ParticleSystemCurveMode mode { get => m_Mode; set => m_Mode = value; }
            public float constant { get => m_Constant; set => m_Constant = m_ConstantMax = value; }
            public float constantMin { get => m_ConstantMin; set => m_ConstantMin = value; }
            public float constantMax { get => m_ConstantMax; set => m_Constant = m_ConstantMax = value; }
            public float curveMultiplier { get => m_Multiplier; set => m_Multiplier = value; }
            public AnimationCurve curve { get => m_CurveMax; set => m_CurveMax = value; }
            public AnimationCurve curveMin { get => m_CurveMin; set => m_CurveMin = value; }
            public AnimationCurve curveMax { get => m_CurveMax; set => m_CurveMax = value; }
            public float Evaluate(float time) => Evaluate(time, 1f);
            /// <summary>The value at a normalized time; lerpFactor picks between the two constants or curves.</summary>
            public float Evaluate(float time, float lerpFactor)
            {
                switch (m_Mode)
                {
                    case ParticleSystemCurveMode.Curve: return m_CurveMax != null ? m_CurveMax.Evaluate(time) * m_Multiplier : 0f;
                    case ParticleSystemCurveMode.TwoCurves:
                        return Mathf.Lerp(m_CurveMin != null ? m_CurveMin.Evaluate(time) : 0f, m_CurveMax != null ? m_CurveMax.Evaluate(time) : 0f, lerpFactor) * m_Multiplier;
                    case ParticleSystemCurveMode.TwoConstants: return Mathf.Lerp(m_ConstantMin, m_ConstantMax, lerpFactor);
                    default: return m_Constant;
                }
            }
        }

        public struct MinMaxGradient
        {
            ParticleSystemGradientMode m_Mode;
            Color m_ColorMin, m_ColorMax;
            public MinMaxGradient(Color color) : this() { m_Mode = ParticleSystemGradientMode.Color; m_ColorMin = m_ColorMax = color; }
            public MinMaxGradient(Color min, Color max) : this() { m_Mode = ParticleSystemGradientMode.TwoColors; m_ColorMin = min; m_ColorMax = max; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
            public ParticleSystemGradientMode mode { get => m_Mode; set => m_Mode = value; }
            public Color color { get => m_ColorMax; set => m_ColorMin = m_ColorMax = value; }
            public Color colorMin { get => m_ColorMin; set => m_ColorMin = value; }
            public Color colorMax { get => m_ColorMax; set => m_ColorMax = value; }
            /// <summary>
            /// Unity evaluates the gradient at the given time in the gradient modes; this stub
            /// ignores the time and always returns the maximum colour.
            /// </summary>
            public Color Evaluate(float time) => m_ColorMax;
            public Color Evaluate(float time, float lerpFactor) => Color.Lerp(m_ColorMin, m_ColorMax, lerpFactor);
        }

        /// <summary>A view of the system's settings: assignments write through to the system.</summary>
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get => ps.m_Duration; set => ps.m_Duration = Math.Max(0.05f, value); }
            public bool loop { get => ps.m_Loop; set => ps.m_Loop = value; }
            public MinMaxCurve startDelay { get => ps.m_StartDelay; set => ps.m_StartDelay = value; }
            public MinMaxCurve startLifetime { get => ps.m_StartLifetime; set => ps.m_StartLifetime = value; }
            public MinMaxCurve startSpeed { get => ps.m_StartSpeed; set => ps.m_StartSpeed = value; }
            public MinMaxCurve startSize { get => ps.m_StartSize; set => ps.m_StartSize = value; }
            public MinMaxGradient startColor { get => ps.m_StartColor; set => ps.m_StartColor = value; }
            public MinMaxCurve gravityModifier { get => ps.m_GravityModifier; set => ps.m_GravityModifier = value; }
            public float simulationSpeed { get => ps.m_SimulationSpeed; set => ps.m_SimulationSpeed = value; }
            public bool playOnAwake { get => ps.m_PlayOnAwake; set => ps.m_PlayOnAwake = value; }
            public bool useUnscaledTime { get => ps.m_UseUnscaledTime; set => ps.m_UseUnscaledTime = value; }
            public int maxParticles { get => ps.m_MaxParticles; set => ps.m_MaxParticles = Math.Max(0, value); }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.m_EmissionEnabled; set => ps.m_EmissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => ps.m_RateOverTime; set => ps.m_RateOverTime = value; }
            /// <summary>
            /// In the curve modes Unity scales the curve by this multiplier; this stub only writes
            /// constantMax, which Evaluate ignores in those modes.
            /// </summary>
            public float rateOverTimeMultiplier { get => ps.m_RateOverTime.constantMax; set => ps.m_RateOverTime.constantMax = value; }
        }

        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Loop = true, m_PlayOnAwake = true, m_UseUnscaledTime, m_EmissionEnabled = true;
        [SerializeField] MinMaxCurve m_StartDelay = 0f, m_StartLifetime = 5f, m_StartSpeed = 5f, m_StartSize = 1f, m_GravityModifier = 0f, m_RateOverTime = 10f;
        [SerializeField] MinMaxGradient m_StartColor = Color.white;
        [SerializeField] float m_SimulationSpeed = 1f;
        [SerializeField] int m_MaxParticles = 1000;

        // Runtime state: started (until emission ended and the last particle died), paused, emitting.
        [NonSerialized] bool playing, paused, emitting;
        [NonSerialized] float systemTime, delayLeft, clock, toEmit;
        /// <summary>When each live particle dies, on this system's own clock.</summary>
        [NonSerialized] readonly List<float> deaths = new List<float>();

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public bool isPlaying => playing && !paused;
        public bool isPaused => paused;
        public bool isStopped => !playing && !paused;
        public bool isEmitting => playing && emitting && !paused;
        public int particleCount => deaths.Count;
        /// <summary>Seconds into the current cycle of the duration.</summary>
        public float time { get => systemTime; set => systemTime = Math.Max(0, value); }

        List<ParticleSystem> Systems(bool withChildren)
            => withChildren ? new List<ParticleSystem>(GetComponentsInChildren<ParticleSystem>()) : new List<ParticleSystem> { this };

        /// <summary>Starts the system (or resumes it when paused); a playing system carries on.</summary>
        public void Play(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren))
            {
                ps.paused = false;
                if (ps.playing && ps.emitting) continue;
                ps.playing = ps.emitting = true;
                ps.systemTime = 0; ps.toEmit = 0;
                ps.delayLeft = ps.m_StartDelay.Evaluate(0, 0.5f);
            }
        }
        public void Pause(bool withChildren = true) { foreach (var ps in Systems(withChildren)) ps.paused = true; }
        /// <summary>Stops emitting; the particles live on unless cleared.</summary>
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var ps in Systems(withChildren))
            {
                ps.playing = ps.emitting = ps.paused = false;
                ps.systemTime = 0;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) ps.deaths.Clear();
            }
        }
        public void Clear(bool withChildren = true) { foreach (var ps in Systems(withChildren)) ps.deaths.Clear(); }
        /// <summary>True while a system emits or holds particles.</summary>
        public bool IsAlive(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren)) if ((ps.playing && ps.emitting) || ps.deaths.Count > 0) return true;
            return false;
        }
        public void Emit(int count)
        {
            // Unity draws a random value between the two constants or curves for each particle;
            // this stub always takes the midpoint (lerp factor 0.5), as it also does for the start
            // delay and the emission rate.
            float life = m_StartLifetime.Evaluate(m_Duration > 0 ? systemTime / m_Duration : 0, 0.5f);
            for (int i = 0; i < count && deaths.Count < m_MaxParticles; i++) deaths.Add(clock + life);
        }
        /// <summary>Runs the system forward by t seconds at once.</summary>
        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
            foreach (var ps in Systems(withChildren))
            {
                if (restart) { ps.deaths.Clear(); ps.playing = ps.emitting = true; ps.systemTime = 0; ps.clock = 0; }
                ps.paused = false;
                ps.Step(t);
                ps.paused = true;
            }
        }

        internal override void EngineEnable() { if (m_PlayOnAwake) Play(false); }
        internal override void EngineDisable() => Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);

        internal void Advance() { if (!paused) Step((m_UseUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * m_SimulationSpeed); }

        void Step(float dt)
        {
            clock += dt;
            deaths.RemoveAll(d => d <= clock);
            if (!playing) return;
            if (emitting)
            {
                if (delayLeft > 0) { delayLeft -= dt; if (delayLeft > 0) return; dt = -delayLeft; delayLeft = 0; }
                systemTime += dt;
                if (m_EmissionEnabled)
                {
                    toEmit += m_RateOverTime.Evaluate(m_Duration > 0 ? Math.Min(1, systemTime / m_Duration) : 0, 0.5f) * dt;
                    int n = (int)toEmit;
                    toEmit -= n;
                    Emit(n);
                }
                if (systemTime >= m_Duration)
                {
                    if (m_Loop && m_Duration > 0) systemTime %= m_Duration;
                    else { systemTime = m_Duration; emitting = false; }
                }
            }
            if (!emitting && deaths.Count == 0) playing = false;
        }
    }

    /// <summary>
    /// Unity's particle renderer adds render mode, mesh and alignment settings; this stub adds
    /// nothing to Renderer.
    /// </summary>
    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}
