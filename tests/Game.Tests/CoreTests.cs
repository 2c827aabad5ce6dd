// The app's shared core: sound, the settings popup, toasts, the debug overlay, crypto, and the rules of
// SolriVioUtility, SceneTransitionManager and MCP that they rest on.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Player;
using Xunit;

namespace Game.Tests
{
    public class CoreTests : GameTest
    {
        static List<string> Playing() => AudioState.PlayingSources().Where(s => s.clip != null).Select(s => s.clip.name).ToList();

        [Fact]
        public void SoundPlaysCrossfadesAndKeepsTheSwitchAcrossStarts()
        {
            // The SoundTest scene supplies the menu-music, game-music and click buttons and the
            // MusicToggle that this test drives.
            Load("SoundTest");
            D.Press("MenuMusicButton");
            // The 70-frame waits give each music switch time to settle. Afterwards exactly one
            // clip, TrancerLoop, is expected, so the menu track must have stopped by then.
            D.Frames(70);
            D.Press("GameMusicButton");
            D.Frames(70);
            Assert.Equal(new[] { "TrancerLoop" }, Playing());
            // The playing music must be routed through the mixer group named "music".
            Assert.Equal("music", AudioState.PlayingSources()[0].outputAudioMixerGroup.name);
            D.Press("ClickButton");
            Assert.Contains("ButtonClick", Playing());
            // No frames are stepped after the toggle, so turning music off has to stop TrancerLoop
            // at once.
            D.Toggle("MusicToggle", false);
            Assert.DoesNotContain("TrancerLoop", Playing());

            // Booting again from DataDir and resetting the statics acts as a fresh start that
            // keeps saved data. The toggle state checked next must therefore come back from
            // storage, not from memory.
            Driver.Boot(DataDir);
            ResetAppStatics();
            Load("SoundTest");
            Assert.False(D.Get("MusicToggle").GetComponent<Toggle>().isOn);
            // With music switched off, pressing the menu-music button plays nothing, even after 10
            // frames.
            D.Press("MenuMusicButton");
            D.Frames(10);
            Assert.Empty(Playing());
            NoErrors();
        }

        [Fact]
        public void SettingsPopupSavesTheSwitchesVolumesAndWindowSize()
        {
            Load("SettingsPopup");
            D.Press("SettingsButton");
            D.Press("MusicSwitch");
            // The 30 frames let the switch's pip reach its off position, which is checked below as
            // x = -13.
            D.Frames(30);
            D.Slider("VolumeSlider", 0.5f);
            D.Slider("MusicSlider", 0.2f);
            // Sliding to 2 and then 1 leaves MEDIUM saved and a width of 1280, so the last slider
            // value is the one that counts.
            D.Slider("ScreenSizeSlider", 2);
            D.Slider("ScreenSizeSlider", 1);
            Assert.Equal(-13, D.Get("MusicSwitch/Pip").transform.localPosition.x);

            // These prefs are read before CancelButton is pressed, so each control writes its
            // value as it changes. Nothing waits for a confirm.
            Assert.Equal(0, PlayerPrefs.GetInt("MUSIC_ENABLED"));
            Assert.Equal(0.5f, PlayerPrefs.GetFloat("SOUND_VOLUME"), 3);
            // The music slider was set to 0.2 but 0.4 is stored, so the stored value here is twice
            // the slider's. The comparison allows 3 decimal places.
            Assert.Equal(0.4f, PlayerPrefs.GetFloat("MUSIC_VOLUME"), 3);
            Assert.Equal((int)Settings_Screen.ToggleState.MEDIUM, PlayerPrefs.GetInt("DESKTOP_WINDOW_SIZE"));
            Assert.Equal(1280, Screen.width);
            // The settings flow must leave the member profile's theme index equal to
            // MCP.appTypeVanity.
            Assert.Equal(MCP.appTypeVanity, MCP.userInfo.memberProfile.themeIndex);
            D.Press("CancelButton");
            // Cancel removes the instantiated popup, which is found by its "(Clone)" name.
            Assert.Null(D.Find("SettingsCanvas(Clone)"));
            NoErrors();
        }

        [Fact]
        public void ToastAppearsHoldsFadesCallsItsActionAndGoes()
        {
            Load("ToastTest");
            D.Type("MessageInput", "Level complete!");
            D.Press("ShowToastButton");
            Assert.Equal("Level complete!", Driver.Text("ToastMessage(Clone)/Text"));
            var text = D.Get("ToastMessage(Clone)/Text").GetComponent<TextMeshProUGUI>();
            // After 355 frames the toast is still fully opaque (its hold phase). After 30 more,
            // alpha must lie strictly between fully clear and fully opaque (its fade).
            D.Frames(355);
            Assert.Equal(1f, text.color.a);
            D.Frames(30);
            Assert.InRange(text.color.a, 0.1f, 0.9f);
            // "Toast shown" is the status while the fade runs. The action that writes "Toast
            // finished" has not fired yet.
            Assert.Equal("Toast shown", Driver.Text("Status"));
            // By frame 425 the toast has called its finish action and destroyed its clone.
            D.Frames(40);
            Assert.Equal("Toast finished", Driver.Text("Status"));
            Assert.Null(D.Find("ToastMessage(Clone)"));
            NoErrors();
        }

        [Fact]
        public void DebugOverlayShowsNetworkLinesGlobalCoroutinesAndTheSceneLoading()
        {
            // isDebug is set before Load so the overlay is active when the scene is built. The
            // next test relies on it being false when left unset.
            MCP.isDebug = true;
            Load("DebugOverlay");
            D.Press("NetworkButton");
            // EndsWith is used because earlier network lines may come before the newest request.
            Assert.EndsWith("GET /version 200\n", Driver.Text("NetworkText"));
            D.Press("CoroutineButton");
            // The expected text is a header line followed by one line per running global
            // coroutine.
            Assert.Equal("Active Global Coroutines: \nTask 1\n", Driver.Text("CoroutineText"));
            D.Frames(130);
            Assert.Null(Driver.Text("CoroutineText"));

            // UIHost.Press plus a single Engine.Step is used instead of the usual press so the
            // loading text can be read mid-load. After one step it already reads 100%.
            UIHost.Press(D.Get("LoadSceneButton"));
            Engine.Step();
            Assert.Equal("Loading Scene: SoundTest 100%", Driver.Text("SceneLoadingText"));
            // Two frames later the loading text is gone and SoundTest is the active scene.
            D.Frames(2);
            Assert.Null(Driver.Text("SceneLoadingText"));
            Assert.Equal("SoundTest", SceneManager.GetActiveScene().name);
            NoErrors();
        }

        [Fact]
        public void DebugOverlayHidesOutsideDebugBuilds()
        {
            // MCP.isDebug is left unset here, so the overlay's canvas must stay inactive even
            // after a network request.
            Load("DebugOverlay");
            D.Press("NetworkButton");
            Assert.False(D.Get("DebugCanvas").activeSelf);
        }

        [Fact]
        public void CryptoRoundTripsAndThePrefKeyIsTheUsers()
        {
            Load("CryptoTest");
            D.Type("TextInput", "Hello there 123");
            D.Press("EncryptButton");
            // The ciphertext must not contain the plaintext.
            Assert.DoesNotContain("Hello", Driver.Text("CipherText"));
            D.Press("DecryptButton");
            Assert.Equal("Hello there 123", Driver.Text("PlainText"));
            D.Type("TextInput", "Second text");
            D.Press("EncryptJasButton");
            D.Press("DecryptJasButton");
            Assert.Equal("Second text", Driver.Text("PlainText"));

            // A user guid is set before saving. The read-back shows the pref key is
            // "ppInsightJson" followed by that guid, so each user gets a separate key.
            MCP.userInfo = new MCP.UserInfo { guid = "u42" };
            D.Press("SaveButton");
            D.Press("ReadButton");
            Assert.Equal("ppInsightJsonu42 = Second text", Driver.Text("PrefText"));
            NoErrors();
        }

        [Fact]
        public void CryptoUsesAFreshIvEachTimeAndRejectsWhatIsNotItsOutput()
        {
            // Encrypting the same text twice gives different output, yet both decrypt back to it,
            // so each call must use a fresh IV.
            string a = Crypto.Encrypt("same"), b = Crypto.Encrypt("same");
            Assert.NotEqual(a, b);
            Assert.Equal("same", Crypto.Decrypt(a));
            Assert.Equal("same", Crypto.Decrypt(b));
            // Decrypt returns an empty string, rather than throwing, for input that is valid
            // Base64 but not its own output. The JAS variant below behaves the same.
            Assert.Equal("", Crypto.Decrypt("bm90IGl0cyBvdXRwdXQ="));
            Assert.NotEqual(Crypto_JAS.ENCRYPT("same"), Crypto_JAS.ENCRYPT("same"));
            Assert.Equal("", Crypto_JAS.DECRYPT("MDEyMzQ1Njc4OWFiY2RlZjo6YWJjZGVmZ2hpamtsbW5vcA=="));
        }

        [Fact]
        public void ObjectRandomChancePicksByWeightAndNeverAZeroWeight()
        {
            // Seed 7 makes the 9000 draws repeatable, so the range check is stable.
            UnityEngine.Random.InitState(7);
            var counts = new Dictionary<string, int> { { "a", 0 }, { "b", 0 }, { "c", 0 } };
            // Weights pair with items by index: c has 0, a has 80, b has 10. a's expected share is
            // 80/90 of 9000, which is 8000, and the check allows ±300. c must never be picked.
            for (int i = 0; i < 9000; i++) counts[SolriVioUtility.ObjectRandomChance(new[] { "c", "a", "b" }, new float[] { 0, 80, 10 })]++;
            Assert.Equal(0, counts["c"]);
            Assert.InRange(counts["a"], 7700, 8300);
            // With int items, a weight of 100 against 0 must always pick the first item.
            Assert.Equal(0, SolriVioUtility.ObjectRandomChance(new[] { 0, 1 }, new float[] { 100, 0 }));
        }

        [Theory]
        [InlineData(1, "st")] [InlineData(2, "nd")] [InlineData(3, "rd")] [InlineData(4, "th")]
        [InlineData(11, "th")] [InlineData(12, "th")] [InlineData(13, "th")] [InlineData(21, "st")] [InlineData(102, "nd")] [InlineData(111, "th")]
        public void GetOrdinal(int n, string suffix) => Assert.Equal(suffix, SolriVioUtility.GetOrdinal(n));

        /// <summary>
        /// The probe records the active scene name at each hook, showing which scene is active when
        /// the before and after hooks run.
        /// </summary>
        class TransitionProbe : MonoBehaviour, ISceneTransitionTrigger
        {
            public List<string> calls = new List<string>();
            public void DoBeforeEnterSceneTransition() => calls.Add("before " + SceneManager.GetActiveScene().name);
            public void DoAfterEnterSceneTransition() => calls.Add("after " + SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void LoadMenuRecordsTheScreenLeftAndTellsTheTriggers()
        {
            Load("SoundTest");
            var probe = new GameObject("Probe").AddComponent<TransitionProbe>();
            // DontDestroyOnLoad keeps the probe, and the coroutines it runs, alive across the
            // scene changes it watches.
            UnityEngine.Object.DontDestroyOnLoad(probe.gameObject);
            probe.StartCoroutine(SolriVioUtility.LoadMenu("ToastTest"));
            D.Frames(3);
            probe.StartCoroutine(SolriVioUtility.LoadMenu("CryptoTest", false, true));
            D.Frames(3);
            Assert.Equal("CryptoTest", SceneManager.GetActiveScene().name);
            // lastMenuScreen lists the screens left, oldest first: SoundTest when leaving for
            // ToastTest, then ToastTest.
            Assert.Equal(new[] { "SoundTest", "ToastTest" }, SolriVioUtility.lastMenuScreen);
            // Each "before" hook runs while the old scene is still active, and each "after" hook
            // runs once the new scene is active.
            Assert.Equal(new[] { "before SoundTest", "after ToastTest", "before ToastTest", "after CryptoTest" }, probe.calls);
            Assert.Equal("", SceneTransitionManager.GetInstance().GetCurrentSceneText());
        }

        [Fact]
        public void TextsAndLinksFallBackToTheKeyAndNotSetYet()
        {
            Assert.Equal("Space Blocks", MCP.Text("games_title_game04_maintitle01"));
            // An unknown key comes back as the key itself. An id that exists but has no value, and
            // an unknown id, both give NOT_SET_YET.
            Assert.Equal("no_such_key", MCP.Text("no_such_key"));
            Assert.Equal("We could not sign you in. Please try again.", MCP.Text(13));
            Assert.Equal("https://app.example/support", MCP.GetAppLinkByID("supportLink" + SolriVioUtility.GetAppTypeLinkPostfix()));
            Assert.Equal("NOT_SET_YET", MCP.GetAppLinkByID("gamesWithZingInstallerLinkURL"));
            Assert.Equal("NOT_SET_YET", MCP.GetAppLinkByID("noSuchLink"));
            // The expected value is the standard lowercase-hex MD5 digest of "abc".
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MCP.Md5Sum("abc"));
        }

        [Fact]
        public void ResolutionLevelIsAppliedAndSurvivesARestart()
        {
            MCP.SetResolutionLevel(2, true);
            // Level 2 maps to quality index names.Length − 3 and level 0 to names.Length − 1, so
            // the index is names.Length − 1 − level. With 6 quality names, level 2 gives index 3.
            Assert.Equal(QualitySettings.names.Length - 3, QualitySettings.GetQualityLevel());
            MCP.SetResolutionLevel(0, true);
            Assert.Equal(QualitySettings.names.Length - 1, QualitySettings.GetQualityLevel());
            Driver.Boot(DataDir);
            // The -1 default makes a missing key fail. The value saved must be the last level set,
            // 0.
            Assert.Equal(0, PlayerPrefs.GetInt("RESOLUTION_LEVEL", -1));
        }

        [Fact]
        public void EachBuildsServerIsASettingThatFallsBackToThisMachine()
        {
            try
            {
                Environment.SetEnvironmentVariable("ACCOUNT_SERVER_URL_STAGING", "http://127.0.0.1:9999");
                MCP.SetToAppBuild(MCP.AppBuild.Staging, true);
                // A trailing slash is added to the server URL taken from the environment variable.
                Assert.Equal("http://127.0.0.1:9999/", MCP.siteURL);
                Assert.Equal(MCP.AppBuild.Staging, MCP.GetAppBuild());
                MCP.SetToAppBuild(MCP.AppBuild.Production, false);
                string production = MCP.siteURL;
                // When ACCOUNT_SERVER_URL is unset, Production falls back to this machine's
                // default port. When it is set, only self-equality is checked.
                Assert.Equal(Environment.GetEnvironmentVariable("ACCOUNT_SERVER_URL") == null ? "http://127.0.0.1:8085/" : production, production);
                MCP.SetToAppBuild(MCP.AppBuild.Debug, false);
                // The Debug build uses the same site URL as Production.
                Assert.Equal(production, MCP.siteURL);
            }
            finally
            {
                // The variable is cleared and Production restored so that later tests do not start
                // on Staging.
                Environment.SetEnvironmentVariable("ACCOUNT_SERVER_URL_STAGING", null);
                MCP.SetToAppBuild(MCP.AppBuild.Production, false);
            }
        }

        [Fact]
        public void ErrorPopupRetriesWithTheArgumentAndGoes()
        {
            Load("ToastTest");
            int retried = 0;
            // The argument 7 is handed back to the retry action, and the popup is created under
            // the scene's Canvas.
            MCP.CreateErrorPopup<int>(n => retried = n, 7, D.Get("Canvas"));
            D.Press("Canvas/ErrorPopup/Background/RetryButton");
            Assert.Equal(7, retried);
            // Pressing Retry also removes the popup.
            Assert.Null(D.Find("Canvas/ErrorPopup"));
        }
    }
}
