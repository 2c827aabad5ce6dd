using UnityEngine;
using UnityEngine.Audio;
using System.Collections;

using static MCP;

public class SoundManager : MonoBehaviour
{
    private static SoundManager instance;

    /// <summary>
    /// Each table maps a scale step to a semitone offset above the clip's own pitch. Steps past the
    /// end are clamped to the last entry.
    /// </summary>
    private int[] chromaticModeIndex = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 };

    /// <summary>
    /// Whole-step and half-step pattern of a major scale across two octaves. For example, step 4 is
    /// 7 semitones.
    /// </summary>
    private int[] ionianModeIndex = new int[] { 0, 2, 4, 5, 7, 9, 11, 12, 14, 16, 17, 19, 21, 23, 24 }; //major

    private int[] aeolianModeIndex = new int[] { 0, 2, 3, 5, 7, 8, 10, 12, 14, 15, 17, 19, 20, 22, 24 }; //minor

    public static AudioClip buttonClick;
    public static AudioClip positive;
    public static AudioClip negative;
    public static AudioClip pop;
    public static AudioClip pause;

    private int musicEnabled = 1;
    private float musicVolume = 0.4f;

    private int soundEnabled = 1;
    private float soundVolume = 1.0f;

    public static string currentTrackName;

    private AudioMixer mixer;
    private AudioMixerGroup[] mixerGroups;
    private AudioMixerGroup sfxGroup;
    private int audioPolyphony = 12;

    private AudioSource[] sfxSource;
    [SerializeField] private bool[] sfxPauseStatus;

    private AudioSource[] musicSource;
    private AudioSource playingMusicSource;
    private AudioSource fadeOutMusicSource;
    private Coroutine musicFadeRoutine;
    public int currentMusicIndex = 1;

    private bool musicIsPaused = false;
    public int cuedMusicIndex = 1;

    private float musicFadeDuration;
    private float musicFadeTarget = 1.0f;
    private float musicFadeTimer;
    private float musicFadeStart;

    private float playingMusicFadeTarget = 1.0f;
    private float playingMusicFadeStart;

    public enum ScaleMode
    {
        Chromatic,
        Major,
        Minor
    }

    private AudioClip[] musicClip;

    private static bool isQuitting = false;

    private SilenceDetector silenceDetector;

    /// <summary>
    /// Equal-tempered pitch: each semitone multiplies the frequency by the twelfth root of 2 (about
    /// 1.0594631). For example, 12 semitones doubles the frequency.
    /// </summary>
    private double GetNoteFrequency(float baseFreq, int st)
    {
        return baseFreq * Mathf.Pow(1.0594631f, st);
    }

    #region Public Functions

    /// <summary>
    /// The base frequency cancels out, so the result is a pure pitch multiplier for an AudioSource.
    /// For example, 7 semitones gives about 1.498, whatever the base.
    /// </summary>
    private double GetNoteRatio(float baseFreq, int semitones)
    {
        return GetNoteFrequency(baseFreq, semitones) / (double)baseFreq;
    }

    // All public references and queries to the SoundManager instance should use this property.
    public static SoundManager Instance
    {
        get
        {
            if (isQuitting)
            {
                Debug.Log("SOUNDMANAGER IS QUITTING!");
                return null;
            }

            if (instance == null)
            {
                Debug.Log("CREATING SOUNDMANAGER");

                instance = new GameObject("SoundManager").AddComponent<SoundManager>();
                DontDestroyOnLoad(instance);
            }

            return instance;
        }
    }

    #endregion

    #region Unity Functions

    private void Awake()
    {
        Debug.Log("Soundmanager Awake");

        currentMusicIndex = 1;

        // Reset here because the flag is static and would otherwise stay true after a previous
        // instance was destroyed.
        isQuitting = false;
        mixer = Resources.Load("ZingAudioMixer") as AudioMixer;

        if (mixer != null)
        {
            Debug.Log("SoundManager loaded " + mixer.name + " successfully");
            // An empty search string matches every group in the mixer. GetMixerGroupByName
            // searches this list.
            mixerGroups = mixer.FindMatchingGroups("");
        }

        sfxGroup = GetMixerGroupByName("sfx");
        sfxSource = new AudioSource[audioPolyphony];
        sfxPauseStatus = new bool[audioPolyphony];

        for (int i = 0; i < audioPolyphony; i++)
        {
            sfxSource[i] = gameObject.AddComponent<AudioSource>();
            sfxSource[i].playOnAwake = false;
        }

        musicSource = new AudioSource[2];
        musicClip = new AudioClip[2];

        for (int i = 0; i < 2; i++)
        {
            musicSource[i] = gameObject.AddComponent<AudioSource>();

            musicSource[i].outputAudioMixerGroup = GetMixerGroupByName("music");
            musicSource[i].loop = true;
            musicSource[i].playOnAwake = false;
            musicClip[i] = null;
            musicSource[i].clip = musicClip[i];
        }

        playingMusicSource = musicSource[currentMusicIndex];

        // Each setting is read from PlayerPrefs if it exists. Otherwise the default is written
        // back, so the key exists from now on.
        if (PlayerPrefs.HasKey(PlayerPrefsManager.GetPlayerPrefsIdentifier(PlayerPrefsManager.PlayerPrefsIdenifier.MUSIC_ENABLED)))
        {
            musicEnabled = PlayerPrefs.GetInt(PlayerPrefsManager.GetPlayerPrefsIdentifier(PlayerPrefsManager.PlayerPrefsIdenifier.MUSIC_ENABLED));
        }
        else
        {
            musicEnabled = 1;
            PlayerPrefs.SetInt(PlayerPrefsManager.GetPlayerPrefsIdentifier(PlayerPrefsManager.PlayerPrefsIdenifier.MUSIC_ENABLED), 1);
        }

        if (PlayerPrefs.HasKey(PlayerPrefsManager.GetPlayerPrefsIdentifier(PlayerPrefsManager.PlayerPrefsIdenifier.MUSIC_VOLUME)))
        {
            // Volumes go through the setters so the mixer level is applied, not just the stored
            // field.
            SetMusicVolume(PlayerPrefs.GetFloat(PlayerPrefsManager.GetPlayerPrefsIdentifier(PlayerPrefsManager.PlayerPrefsIdenifier.MUSIC_VOLUME)));
        }
        else
        {
            SetMusicVolume(0.4f);
            PlayerPrefs.SetFloat(PlayerPrefsManager.GetPlayerPrefsIdentifier(PlayerPrefsManager.PlayerPrefsIdenifier.MUSIC_VOLUME), 0.4f);
        }

        if (PlayerPrefs.HasKey(PlayerPrefsManager.GetPlayerPrefsIdentifier(PlayerPrefsManager.PlayerPrefsIdenifier.SOUND_ENABLED)))
        {
            soundEnabled = PlayerPrefs.GetInt(PlayerPrefsManager.GetPlayerPrefsIdentifier(PlayerPrefsManager.PlayerPrefsIdenifier.SOUND_ENABLED));
        }
        else
        {
            soundEnabled = 1;
            PlayerPrefs.SetInt(PlayerPrefsManager.GetPlayerPrefsIdentifier(PlayerPrefsManager.PlayerPrefsIdenifier.SOUND_ENABLED), soundEnabled);
        }

        if (PlayerPrefs.HasKey(PlayerPrefsManager.GetPlayerPrefsIdentifier(PlayerPrefsManager.PlayerPrefsIdenifier.SOUND_VOLUME)))
        {
            SetSFXVolume(PlayerPrefs.GetFloat(PlayerPrefsManager.GetPlayerPrefsIdentifier(PlayerPrefsManager.PlayerPrefsIdenifier.SOUND_VOLUME)));
        }
        else
        {
            SetSFXVolume(1.0f);
            PlayerPrefs.SetFloat(PlayerPrefsManager.GetPlayerPrefsIdentifier(PlayerPrefsManager.PlayerPrefsIdenifier.SOUND_VOLUME), 1);
        }

        PlayerPrefs.Save();

        if (buttonClick == null)
        {
            buttonClick = (AudioClip)Resources.LoadAsync("Audio/ButtonClick").asset;
        }
        if (positive == null)
        {
            positive = (AudioClip)Resources.LoadAsync("Audio/Count").asset;
        }
        if (negative == null)
        {
            negative = (AudioClip)Resources.LoadAsync("Audio/Negative").asset;
        }
        if (pop == null)
        {
            pop = (AudioClip)Resources.LoadAsync("Audio/Pop").asset;
        }
        if (pause == null)
        {
            pause = (AudioClip)Resources.LoadAsync("Audio/GamesShared/Pause").asset;
        }
    }
    #endregion

    #region Utility Functions

    /// <summary>
    /// A voice is free only if it is neither playing nor marked paused. A paused source reports
    /// isPlaying as false, so without the pause flag a paused sound would be overwritten.
    /// </summary>
    private int GetFreeSFXSource(ref AudioSource src)
    {
        int srcIndex = -1;

        for (int i = 0; i < sfxSource.Length; i++)
        {
            if (!sfxSource[i].isPlaying && !sfxPauseStatus[i])
            {
                // Settings left over from the previous sound are reset before the source is handed
                // out.
                sfxSource[i].pitch = 1.0f;
                sfxSource[i].volume = 1.0f;
                sfxSource[i].loop = false;
                srcIndex = i;
                src = sfxSource[srcIndex];
                break;
            }
        }

        return srcIndex;
    }

    /// <summary>
    /// For one-shot sounds, a source that last held a clip with the same name is reused, even if it
    /// is still playing. This restarts that sound rather than layering copies. If there is no
    /// match, any free source is used.
    /// </summary>
    private int GetUsedSFXSource(ref AudioSource src, AudioClip clip)
    {
        int srcIndex = -1;

        if (clip == null)
        {
            return srcIndex;
        }

        for (int i = 0; i < sfxSource.Length; i++)
        {
            if (sfxSource[i].clip != null)
            {
                if (clip.name == sfxSource[i].clip.name)
                {
                    srcIndex = i;
                    src = sfxSource[srcIndex];
                    return srcIndex;
                }
            }
        }

        srcIndex = GetFreeSFXSource(ref src);
        return srcIndex;
    }

    public void SetSFXVolume(float volume)
    {
        soundVolume = volume;
        mixer.SetFloat("SFXLevel", LinearToDecibel(soundVolume));
    }

    public AudioSource GetSpeechAudioSource()
    {
        if (sfxSource != null && sfxSource.Length > 0)
        {
            // Voice 0 doubles as the speech source. StopSpeech stops this same voice, so an effect
            // placed on voice 0 can be cut off by speech calls.
            return sfxSource[0]; //Will always be the first audio source
        }
        return null;
    }

    /// <summary>
    /// Waits one frame before checking the index, then stops and resets the voice after the given
    /// time.
    /// </summary>
    private IEnumerator FreeAfterPlaying(int source, float time)
    {
        yield return null;
        if (source >= 0 && source < sfxSource.Length)
        {
            yield return new WaitForSeconds(time);
            StopSFXSource(source);
        }
    }

    /// <summary>
    /// Last resort when every voice is busy: the non-looping source furthest into its clip is
    /// reused. It returns -1 if every source is looping or empty.
    /// </summary>
    private int GetOldestSFXSource(ref AudioSource src)
    {
        Debug.LogWarning("FAILSAFE: Getting oldest audiosource for sfx");
        int srcIndex = -1;
        int mostSamples = 0;

        for (int i = 0; i < sfxSource.Length; i++)
        {
            if (sfxSource[i].clip != null)
            {
                if (sfxSource[i].timeSamples > mostSamples && !sfxSource[i].loop)
                {
                    mostSamples = sfxSource[i].timeSamples;
                    src = sfxSource[i];
                    srcIndex = i;
                }
            }
        }

        return srcIndex;
    }

    /// <summary>
    /// Plays through whichever group sfxGroup was last set to. The wrappers below set that group
    /// first. Returns the voice index, or -1 when sound is disabled.
    /// </summary>
    public int PlaySFXGroup(AudioClip clip, float vol = 1.0f, float pitch = 1.0f, float pan = 0.0f, bool oneshot = false, bool loop = false)
    {
        int idx = -1;
        if (soundEnabled == 0)
        {
            return idx;
        }

        AudioSource src = null;
        if (oneshot)
        {
            idx = GetUsedSFXSource(ref src, clip);
        }
        else
        {
            idx = GetFreeSFXSource(ref src);
        }

        if ((src == null) || (idx == -1))
        {
            Debug.LogWarning("ERROR getting sound source");
            idx = GetOldestSFXSource(ref src);
        }

        if (src != null)
        {
            src.clip = clip;
            src.volume = vol;
            src.pitch = pitch;
            src.panStereo = pan;
            src.loop = loop;
            src.outputAudioMixerGroup = sfxGroup;

            src.Play();
        }
        else
        {
            Debug.LogError("SRC NULL");
        }
        return idx;
    }

    public int PlaySFX(AudioClip clip, float vol = 1.0f, float pitch = 1.0f, float pan = 0.0f, bool oneshot = false, bool loop = false)
    {
        int idx = -1;
        if (soundEnabled == 0)
        {
            return idx;
        }

        // The group is resolved on every call, because the other PlaySFX variants overwrite the
        // shared sfxGroup field.
        sfxGroup = GetMixerGroupByName("sfx");
        idx = PlaySFXGroup(clip, vol, pitch, pan, oneshot, loop);

        return idx;
    }

    public int PlaySFXReverb(AudioClip clip, float vol = 1.0f, float pitch = 1.0f, float pan = 0.0f, bool oneshot = false, bool loop = false)
    {
        int idx = -1;
        if (soundEnabled == 0)
        {
            return idx;
        }
        
        sfxGroup = GetMixerGroupByName("sfxreverb");
        idx = PlaySFXGroup(clip, vol, pitch, pan, oneshot, loop);

        return idx;
    }

    public int PlaySFXDelay(AudioClip clip, float vol = 1.0f, float pitch = 1.0f, float pan = 0.0f, bool oneshot = false, bool loop = false)
    {
        int idx = -1;
        if (soundEnabled == 0)
        {
            return idx;
        }

        sfxGroup = GetMixerGroupByName("sfxdelay");
        idx = PlaySFXGroup(clip, vol, pitch, pan, oneshot, loop);

        return idx;
    }

    public int PlaySFXDuck(AudioClip clip, float vol = 1.0f, float pitch = 1.0f, float pan = 0.0f, bool oneshot = false, bool loop = false)
    {
        int idx = -1;
        if (soundEnabled == 0)
        {
            return idx;
        }

        sfxGroup = GetMixerGroupByName("duck");
        idx = PlaySFXGroup(clip, vol, pitch, pan, oneshot, loop);

        return idx;
    }

    public int PlaySFXScale(AudioClip clip, int scalestep = 0, ScaleMode mode = ScaleMode.Chromatic, float vol = 1.0f, float pan = 0.0f, bool oneshot = false)
    {
        int idx = -1;
        if (soundEnabled == 0)
        {
            return idx;
        }

        AudioSource src = null;
        if (oneshot)
        {
            idx = GetUsedSFXSource(ref src, clip);
        }
        else
        {
            idx = GetFreeSFXSource(ref src);
        }

        // Unlike PlaySFXGroup, this method never steals the oldest voice. If all voices are busy,
        // the note is silently dropped.
        if (src == null)
        {
            return idx;
        }

        float pitch = 1.0f;
        switch (mode)
        {
            case ScaleMode.Chromatic:
                // Clamping keeps the step inside the table, so the modulo that follows never
                // wraps. For example, step 20 in Major becomes step 14, which is 24 semitones, a
                // pitch of 4.
                scalestep = Mathf.Clamp(scalestep, 0, chromaticModeIndex.Length - 1);
                pitch = (float)GetNoteRatio(523.25f, chromaticModeIndex[(scalestep) % chromaticModeIndex.Length]);
                break;
            case ScaleMode.Major:
                scalestep = Mathf.Clamp(scalestep, 0, ionianModeIndex.Length - 1);
                pitch = (float)GetNoteRatio(523.25f, ionianModeIndex[(scalestep) % ionianModeIndex.Length]);
                break;
            case ScaleMode.Minor:
                scalestep = Mathf.Clamp(scalestep, 0, aeolianModeIndex.Length - 1);
                pitch = (float)GetNoteRatio(523.25f, aeolianModeIndex[(scalestep) % aeolianModeIndex.Length]);
                break;
            default:
                break;
        }

        src.pitch = pitch;
        src.panStereo = pan;

        src.volume = vol;
        src.clip = clip;
        src.outputAudioMixerGroup = GetMixerGroupByName("sfx");
        src.Play();

        return idx;
    }

    /// <summary>
    /// Returns a pitch multiplier for a scale step. startfreq does not change the result, because
    /// GetNoteRatio divides it back out.
    /// </summary>
    public float GetPitchForScale(int step, ScaleMode scale, float startfreq = 523.25f)
    {
        int restep = 0;
        float pitch = 1.0f;

        switch (scale)
        {
            case ScaleMode.Chromatic:
                restep = Mathf.Clamp(step, 0, chromaticModeIndex.Length - 1);
                pitch = (float)GetNoteRatio(startfreq, chromaticModeIndex[(restep) % chromaticModeIndex.Length]);
                break;
            case ScaleMode.Major:
                restep = Mathf.Clamp(step, 0, ionianModeIndex.Length - 1);
                pitch = (float)GetNoteRatio(startfreq, ionianModeIndex[(restep) % ionianModeIndex.Length]);
                break;
            case ScaleMode.Minor:
                restep = Mathf.Clamp(step, 0, aeolianModeIndex.Length - 1);
                pitch = (float)GetNoteRatio(startfreq, aeolianModeIndex[(restep) % aeolianModeIndex.Length]);
                break;
            default:
                break;
        }

        return pitch;
    }

    public void ResetMixerToDefault()
    {
        if (mixer != null)
        {
            AudioMixerSnapshot defaultSnapshot = mixer.FindSnapshot("DefaultShapshot");
            if (defaultSnapshot != null)
            {
                defaultSnapshot.TransitionTo(0.0f);
            }
        }
    }

    /// <summary>
    /// The lookup ignores case. It returns null if the name is unknown or the mixer failed to load.
    /// </summary>
    public AudioMixerGroup GetMixerGroupByName(string name)
    {
        name = name.ToUpper();

        if (mixerGroups != null)
        {
            for (int i = 0; i < mixerGroups.Length; i++)
            {
                if (mixerGroups[i].name.ToUpper() == name)
                {
                    return mixerGroups[i];
                }
            }
        }

        return null;
    }

    public void ResetSFX()
    {
        Debug.Log("Soundmanager ResetSFX called");

        for (int i = 0; i < sfxSource.Length; i++)
        {
            sfxSource[i].Stop();
            sfxPauseStatus[i] = false;
        }
    }

    /// <summary>
    /// Pausing marks the voice so GetFreeSFXSource will not take it over. Unpausing clears the
    /// mark, whether or not the voice had been paused.
    /// </summary>
    public void PauseSound(AudioClip clip, bool pause)
    {
        if (soundEnabled == 0)
        {
            return;
        }

        if (clip != null)
        {
            for (int i = 0; i < sfxSource.Length; i++)
            {
                if (sfxSource[i].clip != null)
                {
                    if (clip.name == sfxSource[i].clip.name)
                    {
                        if (pause)
                        {
                            Debug.LogWarning("pausing " + clip.name + " at index " + i + " timescale: " + Time.timeScale);
                            sfxSource[i].Pause();
                            sfxPauseStatus[i] = true;
                        }
                        else
                        {
                            if (sfxPauseStatus[i])
                            {
                                Debug.LogWarning("unpausing " + clip.name + " at index " + i + " timescale: " + Time.timeScale);
                                sfxSource[i].UnPause();
                            }
                            sfxPauseStatus[i] = false;
                        }
                    }
                }
            }
        }
    }

    public bool IsSilent()
    {
        bool silence = true;

        if (silenceDetector != null)
        {
            silence = silenceDetector.silence;
        }
       
        return silence;
    }

    public bool IsMusicPlaying()
    {
        return musicSource[currentMusicIndex].isPlaying;
    }

    public bool IsMusicPlaying(string trackname)
    {
        bool playing = false;

        if (musicSource[currentMusicIndex] != null && musicSource[currentMusicIndex].clip != null)
        {
            playing = musicSource[currentMusicIndex].clip.name == trackname;
        }

        return playing;
    }

    public float GetMusicVolume()
    {
        float val = 0.5f;
        mixer.GetFloat("MusicLevel", out val);

        return DecibelToLinear(val);
    }

    public float GetSoundVolume()
    {
        float val = 0f;
        mixer.GetFloat("SFXLevel", out val);

        return DecibelToLinear(val);
    }

    public bool IsSoundPlaying(AudioClip clip)
    {
        for (int i = 0; i < sfxSource.Length; i++)
        {
            if (sfxSource[i].clip == clip)
            {
                if (sfxSource[i].isPlaying)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool IsSoundPlaying()
    {
        for (int i = 0; i < sfxSource.Length; i++)
        {
            if (sfxSource[i].isPlaying)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsMuted
    {
        get
        {
            return (musicEnabled == 0 && soundEnabled == 0);
        }
    }

    public void StopSound(AudioClip clip)
    {
        for (int i = 0; i < sfxSource.Length; i++)
        {
            if (sfxSource[i].clip != null)
            {
                if (sfxSource[i].clip == clip)
                {
                    StopSFXSource(i);
                }
            }
        }
    }

    /// <summary>
    /// Clears loop, pan, volume and the pause mark so the voice goes back to the pool in a neutral
    /// state.
    /// </summary>
    public void StopSFXSource(int index)
    {
        sfxSource[index].loop = false;
        sfxSource[index].Stop();
        sfxSource[index].panStereo = 0.0f;
        sfxSource[index].volume = 1.0f;
        sfxPauseStatus[index] = false;
    }

    public void StopAllSFX()
    {
        for (int i = 0; i < sfxSource.Length; i++)
        {
            StopSFXSource(i);
        }
    }

    public void SetSFxSourcePan(int index, float pan)
    {
        if (index >= 0 & index < sfxSource.Length)
        {
            if (pan < -1.0f)
            {
                pan = -1.0f;
            }
            else if (pan > 1.0f)
            {
                pan = 1.0f;
            }

            sfxSource[index].panStereo = pan;
        }
        else
        {
            Debug.LogWarning("SetSFXSourcePan: Index " + index.ToString() + " out of range (" + sfxSource.Length.ToString() + ")");
        }
    }

    public void SetSFXSourceVolume(int index, float volume)
    {
        if (index >= 0 && index < sfxSource.Length)
        {
            sfxSource[index].volume = volume;
        }
        else
        {
            Debug.LogWarning("SetSFXSourceVolume: Index " + index.ToString() + " out of range (" + sfxSource.Length.ToString() + ")");
        }
    }

    public void StopSpeech()
    {
        sfxSource[0].Stop();
    }

    /// <summary>
    /// Turning music on does not resume it while the game reports itself as paused. The saved
    /// setting is updated either way.
    /// </summary>
    public void SetMusicEnabled(bool enabled)
    {
        musicEnabled = enabled ? 1 : 0;

        if (!enabled)
        {
            PauseMusic(true);
        }
        else
        {
            if (GameBase.Instance != null)
            {
                if (!GameBase.Instance.IsPaused())
                {
                    PauseMusic(false);
                }
            }
            else
            {
                PauseMusic(false);
            }
        }

        PlayerPrefs.SetInt(PlayerPrefsManager.GetPlayerPrefsIdentifier(PlayerPrefsManager.PlayerPrefsIdenifier.MUSIC_ENABLED), musicEnabled);
    }

    public bool GetMusicEnabled()
    {
        return (musicEnabled != 0);
    }

    /// <summary>
    /// Turning sound off stops every voice, but unlike StopAllSFX it leaves the pause marks in
    /// place.
    /// </summary>
    public void SetSoundEnabled(bool enabled)
    {
        soundEnabled = enabled ? 1 : 0;

        if (!enabled)
        {
            ForceStopAllSFX();
        }
        PlayerPrefs.SetInt(PlayerPrefsManager.GetPlayerPrefsIdentifier(PlayerPrefsManager.PlayerPrefsIdenifier.SOUND_ENABLED), soundEnabled);
    }

    public bool GetSoundEnabled()
    {
        return soundEnabled == 1;
    }

    private void ForceStopAllSFX()
    {
        for (int i = 0; i < sfxSource.Length; i++)
        {
            sfxSource[i].Stop();
            sfxSource[i].loop = false;
        }
    }

    public void OnDestroy()
    {
        isQuitting = true;
        Debug.LogWarning("SOUNDMANAGER HAS BEEN DESTROYED!");
    }

    #endregion

    #region Music Controls

    public bool CueMusicTrack(string trackName)
    {
        Debug.Log("Cueing music track: " + trackName);
        if (musicSource[currentMusicIndex].clip != null && musicSource[currentMusicIndex].clip.name == trackName)
        {
            Debug.Log("Already Loaded music: " + trackName);
            return false;
        }

        // There are always exactly two music sources, so 1 - index picks the other slot (0 becomes
        // 1, 1 becomes 0). The next track is loaded into that slot while the current one keeps
        // playing.
        int songToLoad = 1 - currentMusicIndex; //Find the empty track index

        bool bNewTrack = true;

        if (musicSource[songToLoad].clip != null)
        {
            if (musicSource[songToLoad].clip.name != trackName)
            {
                Debug.Log("Unloading music clip " + musicSource[songToLoad].clip.name + " from music track " + songToLoad);
                // Audio data for the old clip in the spare slot is released before it is replaced,
                // so at most the playing track and the cued track stay resident.
                musicSource[songToLoad].clip.UnloadAudioData();
            }
            else
            {
                // The spare slot already holds the requested track, so it is reused rather than
                // loaded again.
                bNewTrack = false;
            }
        }

        if (bNewTrack)
        {
            musicSource[songToLoad].clip = (AudioClip)Resources.LoadAsync("Audio/Music/" + trackName).asset;
        }

        if (musicSource[songToLoad].clip == null)
        {
            Debug.LogWarning("ERROR loading music track '" + trackName + "'");
        }

        cuedMusicIndex = songToLoad;

        // The cued source starts silent, so the fade-in always ramps up from zero.
        musicSource[cuedMusicIndex].volume = 0.0f;
        return true;
    }

    public void CrossFadeMusic(string track, float time = 1.0f, float pitch = 1.0f, bool restart = false)
    {
        Debug.Log("CrossFadeMusic() currentMusicIndex: " + currentMusicIndex + " cuedMusicIndex: " + cuedMusicIndex);
        
        if (musicSource[currentMusicIndex].clip != null && musicSource[currentMusicIndex].clip.name == track)
        {
            if (!musicSource[currentMusicIndex].isPlaying)
            {
                musicSource[currentMusicIndex].volume = 0.0f;
                FadeInMusic(time);
            }
            else
            {
                Debug.Log("Crossfade not neccessary - Already playing music: " + track);
            }
        }
        else
        {
            // A running fade, cross-fade or plain, is stopped before new fade fields are set. Both
            // kinds read the shared musicFade* fields every frame, so a fade left running would
            // fight the new one.
            if (musicFadeRoutine != null)
            {
                StopCoroutine(musicFadeRoutine);
            }

            CueMusicTrack(track);

            playingMusicSource = musicSource[cuedMusicIndex];
            fadeOutMusicSource = musicSource[currentMusicIndex];

            // The current and cued indices are flipped only after both sources have been captured.
            // From here on, the "current" slot is the track fading in, and PauseMusic, StopMusic
            // and IsMusicPlaying act on it.
            currentMusicIndex = 1 - currentMusicIndex;

            cuedMusicIndex = 1 - cuedMusicIndex;

            playingMusicFadeTarget = 1.0f;
            playingMusicFadeStart = playingMusicSource.volume;

            musicFadeTarget = 0.0f;
            musicFadeStart = fadeOutMusicSource.volume;

            musicFadeDuration = time;

            musicFadeTimer = Time.time;

            playingMusicSource.pitch = pitch;

            // After the flip this pauses the incoming source, which is played again below while
            // music is enabled. The outgoing track plays on until its fade-out ends.
            PauseMusic(true);

            if (!playingMusicSource.isPlaying)
            {
                Debug.Log("Playing fading in music");
                if (GetMusicEnabled())
                {
                    PauseMusic(false);
                    if (restart)
                    {
                        playingMusicSource.time = 0.0f;
                    }

                    playingMusicSource.Play();
                }
            }

            currentTrackName = track;

            musicFadeRoutine = StartCoroutine(CrossFadeMusicCoroutine());
        }
    }

    public AudioMixerGroup GetSFXMixerGroup()
    {
        return GetMixerGroupByName("sfx");
    }

    /// <summary>
    /// Fades the current music source to full volume, starting playback or resuming it first if it
    /// is not running.
    /// </summary>
    public void FadeInMusic(float time = 1.0f)
    {
        Debug.LogWarning("FADE IN MUSIC CALLED (" + time + " seconds)");
        if (!GetMusicEnabled())
        {
            return;
        }

        if (musicFadeRoutine != null)
        {
            StopCoroutine(musicFadeRoutine);
        }

        musicFadeTarget = 1.0f;
        musicFadeStart = playingMusicSource.volume;
        musicFadeTimer = Time.time;
        musicFadeDuration = time;

        if (!playingMusicSource.isPlaying)
        {
            playingMusicSource.volume = 0.0f;

            if (playingMusicSource.clip != null)
            {
                if (musicIsPaused)
                {
                    PauseMusic(false);
                }
                else
                {
                    playingMusicSource.Play();
                }

                musicIsPaused = false;
            }
            else
            {
                Debug.LogWarning("Can't fade music - Clip is NULL");
                return;
            }
        }

        musicFadeRoutine = StartCoroutine(FadeMusicCoroutine());
    }

    public void FadeOutMusic(float time = 1.0f, bool stop = false)
    {
        Debug.LogWarning("FADE OUT MUSIC CALLED (" + time + " seconds)");
        if (!GetMusicEnabled())
        {
            return;
        }

        if (musicFadeRoutine != null)
        {
            StopCoroutine(musicFadeRoutine);
        }

        musicFadeTarget = 0.0f;
        musicFadeStart = playingMusicSource.volume;
        musicFadeTimer = Time.time;
        musicFadeDuration = time;

        musicFadeRoutine = StartCoroutine(FadeMusicCoroutine(stop));
    }

    private IEnumerator CrossFadeMusicCoroutine()
    {
        float gradient = 0;

        while (true)
        {
            yield return null;

            // Progress runs from 0 to 1 over musicFadeDuration. For example, with a duration of 2
            // s and 1 s elapsed, the gradient is 0.5 and each volume is halfway to its target. A
            // duration of zero makes the gradient infinite on the first frame, so the volumes jump
            // straight to their targets.
            gradient = (Time.time - musicFadeTimer) / musicFadeDuration;

            if (gradient > 1.0f)
            {
                break;
            }

            playingMusicSource.volume = Mathf.Lerp(playingMusicFadeStart, playingMusicFadeTarget, gradient);
            fadeOutMusicSource.volume = Mathf.Lerp(musicFadeStart, musicFadeTarget, gradient);
        }

        // The loop exits before the last step is applied, so the final volumes are set here so
        // they end exactly on target.
        playingMusicSource.volume = playingMusicFadeTarget;
        fadeOutMusicSource.volume = musicFadeTarget;

        if (fadeOutMusicSource.volume == 0.0f)
        {
            fadeOutMusicSource.Pause();
        }
    }

    private IEnumerator FadeMusicCoroutine(bool stop = false)
    {
        float gradient = 0;

        // When fading in from silence with the source stopped, playback is started here so the
        // ramp can be heard.
        if (musicFadeTarget > 0.0f && musicFadeStart == 0.0f && !playingMusicSource.isPlaying)
        {
            playingMusicSource.Play();
            musicIsPaused = false;
        }

        while (true)
        {
            yield return null;
            gradient = (Time.time - musicFadeTimer) / musicFadeDuration;

            if (playingMusicSource != null && playingMusicSource.clip != null)
            {
                Debug.Log(playingMusicSource.clip.name + " " + gradient);
            }

            if (gradient > 1.0f)
            {
                break;
            }

            float val = Mathf.Lerp(musicFadeStart, musicFadeTarget, gradient);

            playingMusicSource.volume = val;
        }

        Debug.LogWarning("Exited fade loop");

        playingMusicSource.volume = musicFadeTarget;

        // When a fade-out ends, the track is either paused, so it can resume where it left off, or
        // stopped, which rewinds it to the start.
        if (musicFadeTarget == 0.0f)
        {
            if (stop)
            {
                StopMusic();
            }
            else
            {
                PauseMusic(true);
            }
        }
    }

    /// <summary>
    /// Converts a 0–1 slider value to decibels for the mixer. For example, 0.4 gives about -7.96 dB
    /// and 1 gives 0 dB. Zero maps to -80 dB, the mixer's floor, because log10(0) is undefined.
    /// </summary>
    private float LinearToDecibel(float linear)
    {
        float dB;

        if (linear != 0)
            dB = 20.0f * Mathf.Log10(linear);
        else
            dB = -80.0f;

        return dB;
    }

    /// <summary>
    /// Inverse of LinearToDecibel. -80 dB comes back as 0.0001, not 0.
    /// </summary>
    private float DecibelToLinear(float dB)
    {
        return Mathf.Pow(10.0f, dB / 20.0f);
    }

    public void SetMusicVolume(float volume)
    {
        Debug.Log("SetMusicVolume: " + volume);
        musicVolume = volume;
        mixer.SetFloat("MusicLevel", LinearToDecibel(musicVolume));
    }

    /// <summary>
    /// Resuming calls Play on the current source, which continues a paused clip. It does nothing
    /// while music is disabled, but the paused flag is still updated.
    /// </summary>
    public void PauseMusic(bool pause)
    {
        musicIsPaused = pause;
        if (pause)
        {
            musicSource[currentMusicIndex].Pause();
        }
        else
        {
            if (GetMusicEnabled())
            {
                musicSource[currentMusicIndex].Play();
            }
        }
    }

    public void UnloadCurrentMusicTrack()
    {
        Debug.LogWarning("Unloading current music track");

        if (musicSource[currentMusicIndex].isPlaying)
        {
            musicSource[currentMusicIndex].Stop();
        }

        if (musicClip[currentMusicIndex] != null)
        {
            musicClip[currentMusicIndex].UnloadAudioData();
            musicClip[currentMusicIndex] = null;
        }
    }

    public void StopMusic()
    {
        Debug.LogWarning("Stopping Music");
        musicSource[currentMusicIndex].Stop();
    }

    #endregion

    #region Mixer Controls

    /// <summary>
    /// The level is clamped to 0–1, so 0 maps to -80 dB, which silences the send.
    /// </summary>
    public void SetSFXReverbLevel(float level)
    {
        if (mixer != null)
        {
            mixer.SetFloat("SFXReverbSend", LinearToDecibel(Mathf.Clamp01(level)));
        }
    }

    public void SetSFXDelayLevel(float level)
    {
        if (mixer != null)
        {
            mixer.SetFloat("SFXDelaySend", LinearToDecibel(Mathf.Clamp01(level)));
        }
    }

    public void SetDelayReverbLevel(float level)
    {
        if (mixer != null)
        {
            mixer.SetFloat("DelayReverbSend", LinearToDecibel(Mathf.Clamp01(level)));
        }
    }

    public void TurnOffEffects()
    {
        SetSFXDelayLevel(0.0f);
        SetSFXReverbLevel(0.0f);
        SetDelayReverbLevel(0.0f);
    }

    #endregion
}
