// The settings popup scene: a screen whose settings button opens the prefab "Prefabs/SettingsCanvas" as
// the app's side menu does (Object.Instantiate of the loaded prefab, at the root). The popup has the sound
// and music switches and volume sliders, the quality slider (mobile) and the screen-size slider (desktop).
using UnityEngine;
using UnityEngine.UI;
using static Player.Kit;

namespace Player.Scenes
{
    /// <summary>Stands for the side menu's settings button (SideGizmo.OnSoundButtonPress) and for the
    /// login that fills MCP.userInfo before the popup can be opened.</summary>
    public class SettingsOpener : MonoBehaviour
    {
        void Start()
        {
            // Only fills userInfo when nothing has set it, so real login data is kept.
            if (MCP.userInfo == null) MCP.userInfo = new MCP.UserInfo { guid = "local", firstName = "Player", memberProfile = new MCP.MemberProfile() };
        }

        public void OpenSettings() => Object.Instantiate(Resources.LoadAsync("Prefabs/SettingsCanvas").asset as GameObject);
    }

    public static class SettingsPopup
    {
        [Scene("SettingsPopup")]
        static void Build()
        {
            MainCamera();
            EventSystem();
            var canvas = Canvas("Canvas").transform;
            var opener = canvas.gameObject.AddComponent<SettingsOpener>();
            Button("SettingsButton", canvas, "Settings", 0, 0, target: opener, method: "OpenSettings");
        }

        static SimpleSwitch Switch(string name, Transform parent, float x, float y)
        {
            var rt = Rect(name, parent, x, y, 80, 40, typeof(Image), typeof(Button));
            var sw = rt.gameObject.AddComponent<SimpleSwitch>();
            // The pip sits 13 right of the centre of the 80-wide switch.
            sw.toggleSwitch = Image("Pip", rt, 13, 0, 36, 36).transform;
            // Index 0 is grey and index 1 is green; the pip stays white in both.
            sw.switchBackgroundColours = new[] { new Color(0.6f, 0.6f, 0.6f), new Color(0.2f, 0.7f, 0.3f) };
            sw.switchColours = new[] { Color.white, Color.white };
            On(rt.GetComponent<Button>().onClick, sw, "ToggleSwitch");
            return sw;
        }

        static Slider Stepped(string name, Transform parent, float y)
        {
            var s = Slider(name, parent, 0, 0, y);
            // Whole numbers up to 3 give four steps: 0, 1, 2 and 3.
            s.maxValue = 3;
            s.wholeNumbers = true;
            return s;
        }

        [Prefab("Prefabs/SettingsCanvas")]
        static GameObject SettingsCanvas()
        {
            var root = Canvas("SettingsCanvas", null, RenderMode.ScreenSpaceOverlay, 10);
            var settings = root.AddComponent<Settings_Screen>();
            var panel = Image("MainPanel", root.transform, 0, 0, 800, 700).transform;
            settings.mainPanel = panel.gameObject;
            Tmp("Title", panel, "Settings", 0, 300);

            Tmp("SoundLabel", panel, "Sound", -250, 200, 200);
            settings.soundEnabledObj = Switch("SoundSwitch", panel, 0, 200);
            settings.volumeSlider = Slider("VolumeSlider", panel, 0, 250, 200, 300);
            // Both sliders call SliderChangeClick; the string argument, "Sound" or "Music", tells
            // them apart.
            On(settings.volumeSlider.onValueChanged, settings, "SliderChangeClick", "Sound");

            Tmp("MusicLabel", panel, "Music", -250, 100, 200);
            settings.musicEnabledObj = Switch("MusicSwitch", panel, 0, 100);
            settings.musicSlider = Slider("MusicSlider", panel, 0, 250, 100, 300);
            On(settings.musicSlider.onValueChanged, settings, "SliderChangeClick", "Music");

            var quality = Rect("QualityPanel", panel, 0, -50, 700, 80);
            Tmp("QualityLabel", quality, "Quality", -250, 0, 200);
            settings.qualitySlider = Stepped("QualitySlider", quality, 0);
            On(settings.qualitySlider.onValueChanged, settings, "SetResolutionQuality", 0);

            // This shares the quality panel's spot at (0, -50): one is the mobile control and the
            // other the desktop one.
            var size = Rect("ScreenSizePanel", panel, 0, -50, 700, 80);
            Tmp("ScreenSizeLabel", size, "Screen size", -250, 0, 200);
            settings.screenSizeSlider = Stepped("ScreenSizeSlider", size, 0);
            On(settings.screenSizeSlider.onValueChanged, settings, "OnScreenSizeSelected", 0);

            Button("CancelButton", panel, "Close", 0, -250, target: settings, method: "Cancel");
            return root;
        }
    }
}
