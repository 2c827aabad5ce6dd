// Stand-in for the Unity engine: AudioClip, AudioSource, AudioListener. Nothing is heard: a source keeps
// its settings and a playback clock that the frame loop advances (StepAudio).
using System;
using System.Collections.Generic;
using UnityEngine.Audio;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

    public sealed class AudioClip : Object
    {
        [SerializeField] float m_length = 1f;
        [SerializeField] int m_channels = 2;
        [SerializeField] int m_frequency = 44100;
        [NonSerialized] AudioDataLoadState m_loadState = AudioDataLoadState.Loaded;

        /// <summary>A blank clip of one second (what stands in for a clip asset).</summary>
        internal AudioClip() { }

        public float length => m_length;
        public int samples => (int)Math.Round(m_length * m_frequency);
        public int channels => m_channels;
        public int frequency => m_frequency;
        public AudioDataLoadState loadState => m_loadState;
        /// <summary>
        /// Always true in this stub; in Unity it follows the clip's import setting.
        /// </summary>
        public bool preloadAudioData => true;
        public bool LoadAudioData() { m_loadState = AudioDataLoadState.Loaded; return true; }
        public bool UnloadAudioData() { m_loadState = AudioDataLoadState.Unloaded; return true; }
    }

    public class AudioBehaviour : Behaviour { }

    public sealed class AudioListener : AudioBehaviour
    {
        static float s_volume = 1f;
        /// <summary>Pauses every source that does not ignore the listener pause.</summary>
        public static bool pause { get; set; }
        public static float volume { get => s_volume; set => s_volume = Math.Max(0f, Math.Min(1f, value)); }
        internal static void ResetState() { pause = false; s_volume = 1f; }
    }

    public sealed class AudioSource : AudioBehaviour
    {
        [SerializeField] AudioClip m_clip;
        [SerializeField] AudioMixerGroup m_output;
        [SerializeField] float m_volume = 1f, m_pitch = 1f, m_pan, m_spatialBlend;
        [SerializeField] int m_priority = 128;
        [SerializeField] bool m_loop, m_mute, m_playOnAwake = true, m_ignoreListenerPause;

        [NonSerialized] bool playing, paused;
        [NonSerialized] float clock, delay;
        [NonSerialized] readonly List<float> oneShots = new List<float>();

        internal static readonly List<AudioSource> active = new List<AudioSource>();

        public AudioClip clip
        {
            get => m_clip;
            set { if (!ReferenceEquals(m_clip, value)) { playing = false; paused = false; clock = 0; delay = 0; } m_clip = value; }
        }
        public AudioMixerGroup outputAudioMixerGroup { get => m_output; set => m_output = value; }
        public float volume { get => m_volume; set => m_volume = Mathf.Clamp(value, 0f, 1f); }
        public float pitch { get => m_pitch; set => m_pitch = Mathf.Clamp(value, -3f, 3f); }
        public float panStereo { get => m_pan; set => m_pan = Mathf.Clamp(value, -1f, 1f); }
        public float spatialBlend { get => m_spatialBlend; set => m_spatialBlend = Mathf.Clamp(value, 0f, 1f); }
        public int priority { get => m_priority; set => m_priority = Math.Max(0, Math.Min(256, value)); }
        public bool loop { get => m_loop; set => m_loop = value; }
        public bool mute { get => m_mute; set => m_mute = value; }
        public bool playOnAwake { get => m_playOnAwake; set => m_playOnAwake = value; }
        public bool ignoreListenerPause { get => m_ignoreListenerPause; set => m_ignoreListenerPause = value; }

        /// <summary>True while the clip or a one-shot plays (a paused source is not playing).</summary>
        public bool isPlaying => !paused && (playing || oneShots.Count > 0);
        /// <summary>Playback position in seconds within the clip.</summary>
        public float time
        {
            get => clock;
            set => clock = m_clip != null ? Mathf.Clamp(value, 0f, m_clip.length) : 0f;
        }
        public int timeSamples
        {
            get => m_clip != null ? (int)(clock * m_clip.frequency) : 0;
            set => time = m_clip != null ? (float)value / m_clip.frequency : 0f;
        }

        bool CanPlay()
        {
            if (isActiveAndEnabled) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        public void Play() => PlayDelayed(0f);
        public void PlayDelayed(float delay)
        {
            if (!CanPlay() || m_clip == null) return;
            if (paused && playing && delay <= 0) { paused = false; return; }
            if (playing) clock = 0;
            paused = false;
            playing = true;
            this.delay = Math.Max(0f, delay);
            m_clip.LoadAudioData();
        }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        /// <summary>
        /// volumeScale is ignored in this stub; in Unity it scales the one-shot's volume.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !CanPlay()) return;
            clip.LoadAudioData();
            oneShots.Add(clip.length);
        }
        public void Stop() { playing = false; paused = false; clock = 0; delay = 0; oneShots.Clear(); }
        public void Pause() { if (playing || oneShots.Count > 0) paused = true; }
        public void UnPause() => paused = false;

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => PlayClipAtPoint(clip, position, 1f);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var s = go.AddComponent<AudioSource>();
            s.clip = clip; s.spatialBlend = 1f; s.volume = volume;
            s.Play();
            Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
        }

        internal override void EngineEnable()
        {
            if (!active.Contains(this)) active.Add(this);
            if (m_playOnAwake && m_clip != null) Play();
        }
        internal override void EngineDisable() { Stop(); active.Remove(this); }
        internal override void EngineDestroy() { Stop(); active.Remove(this); }

        /// <summary>Advances the playback clock by one frame of audio time.</summary>
        internal void Advance(float dt)
        {
            if (paused || (AudioListener.pause && !m_ignoreListenerPause)) return;
            float step = dt * Math.Abs(m_pitch);
            for (int i = oneShots.Count - 1; i >= 0; i--) { oneShots[i] -= step; if (oneShots[i] <= 1e-5f) oneShots.RemoveAt(i); }
            if (!playing || m_clip == null) return;
            if (delay > 0) { delay -= dt; if (delay > 0) return; dt = -delay; delay = 0; }
            float len = m_clip.length;
            clock += dt * m_pitch;
            if (clock >= len - 1e-5f || clock < 0)
            {
                if (m_loop && len > 0) { clock %= len; if (clock < 0) clock += len; }
                else { playing = false; clock = 0; }
            }
        }
    }
}

namespace UnityEngine.StandIn
{
    /// <summary>Host-side view of the audio stand-in (not a Unity type).</summary>
    public static class AudioState
    {
        /// <summary>The enabled sources that are playing now.</summary>
        public static List<AudioSource> PlayingSources() => AudioSource.active.FindAll(s => s != null && s.isPlaying);
        /// <summary>Gives a (placeholder) mixer groups of these names under its Master group, as the real mixer asset has.</summary>
        public static void AddMixerGroups(AudioMixer mixer, params string[] names) { foreach (var n in names) mixer.AddGroup(n); }
        /// <summary>The snapshot a mixer last transitioned to (null before any).</summary>
        public static AudioMixerSnapshot CurrentSnapshot(AudioMixer mixer) => mixer.currentSnapshot;
    }

    public static partial class Engine
    {
        static partial void StepAudio()
        {
            float dt = Time.unscaledDeltaTime;
            foreach (var s in AudioSource.active.ToArray()) if (s != null) s.Advance(dt);
        }

        static partial void ResetAudio()
        {
            AudioSource.active.Clear();
            AudioListener.ResetState();
            NetLog.Clear();
        }
    }
}
