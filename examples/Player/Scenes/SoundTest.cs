// The sound test scene: a panel of buttons and switches that plays the app's music and effects through
// SoundManager the way the screens and games call it. Also registers the audio art SoundManager loads
// without naming a type: its clips, the music tracks and the "ZingAudioMixer" with its groups.
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Player.Kit;

namespace Player.Scenes
{
    /// <summary>Stands for the app's callers of SoundManager (screens crossfade music, buttons click).</summary>
    public class SoundBoard : MonoBehaviour
    {
        public Toggle musicToggle, soundToggle;

        void Start()
        {
            musicToggle.SetIsOnWithoutNotify(SoundManager.Instance.GetMusicEnabled());
            soundToggle.SetIsOnWithoutNotify(SoundManager.Instance.GetSoundEnabled());
        }

        public void PlayMusic(string track) => SoundManager.Instance.CrossFadeMusic(track, 1f);
        public void FadeOutMusic() => SoundManager.Instance.FadeOutMusic(1f);
        public void PlayClick() => SoundManager.Instance.PlaySFX(SoundManager.buttonClick);
        public void SetMusic(bool on) => SoundManager.Instance.SetMusicEnabled(on);
        public void SetSound(bool on) => SoundManager.Instance.SetSoundEnabled(on);
    }

    public static class SoundTest
    {
        public static readonly string[] MusicTracks =
        {
            MCP.menuMusic, "TrancerLoop", "BlueCreekTrailLoop", "SteelDrumLullabyLoop", "NimbusLoop", "AbstractusLoop",
            "AnaAnaILoop", "RetreatCircular", "SpaceChatterCircular", "SwayThisWayLoop", "OMGCircular"
        };

        [Assets]
        static void Audio()
        {
            Engine.RegisterArt(typeof(AudioClip), "Audio/ButtonClick", "Audio/Count", "Audio/Negative", "Audio/Pop", "Audio/GamesShared/Pause");
            foreach (var track in MusicTracks) Engine.RegisterArt(typeof(AudioClip), "Audio/Music/" + track);
            Engine.RegisterArt(typeof(AudioMixer), "ZingAudioMixer");
            AudioState.AddMixerGroups(Resources.Load<AudioMixer>("ZingAudioMixer"), "sfx", "music", "sfxreverb", "sfxdelay", "duck");
        }

        [Scene("SoundTest")]
        static void Build()
        {
            MainCamera();
            EventSystem();
            var canvas = Canvas("Canvas").transform;
            var board = canvas.gameObject.AddComponent<SoundBoard>();
            Tmp("Title", canvas, "Sound test", 0, 400);
            Button("MenuMusicButton", canvas, "Menu music", -200, 200, target: board, method: "PlayMusic", args: MCP.menuMusic);
            Button("GameMusicButton", canvas, "Game music", 0, 200, target: board, method: "PlayMusic", args: "TrancerLoop");
            Button("FadeOutButton", canvas, "Fade out", 200, 200, target: board, method: "FadeOutMusic");
            Button("ClickButton", canvas, "Click", 0, 100, target: board, method: "PlayClick");
            board.musicToggle = Toggle("MusicToggle", canvas, true, -100, 0);
            board.soundToggle = Toggle("SoundToggle", canvas, true, 100, 0);
            On(board.musicToggle.onValueChanged, board, "SetMusic");
            On(board.soundToggle.onValueChanged, board, "SetSound");
        }
    }
}
