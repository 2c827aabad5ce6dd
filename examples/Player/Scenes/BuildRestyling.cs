// The per-build restyling scene: a screen whose parts carry the app's restyling components, each with its
// per-build mapping as the screens' inspectors hold it. Each restyles its object in Start for the build
// that BuildID reports (MCP.appTypeVanity). The build buttons stand for the app's builds: each build
// carries its own app type, so picking one reopens the screen as that build shows it.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Player.Kit;

namespace Player.Scenes
{
    /// <summary>Stands for the build settings: the app type that a build of the app carries.</summary>
    public class BuildPicker : MonoBehaviour
    {
        public TextMeshProUGUI buildText;

        void Start() => buildText.text = "Build: " + BuildID.Get();

        public void PickBuild(string appType)
        {
            // Set before the reload so every restyling component reads the new app type in its
            // Start.
            MCP.appTypeVanity = appType;
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }

    public static class BuildRestyling
    {
        /// <summary>The builds in the order of the app types ("1" to "6") and of GetBuildIndex.</summary>
        static readonly EBuildID[] Builds = { EBuildID.ZP3050W, EBuildID.BUSINESS, EBuildID.BUSINESS, EBuildID.SPORT, EBuildID.ZP30Y, EBuildID.ZP30J };
        static readonly string[] Names = { "Women", "Men", "Adult", "Sport", "Youth", "Junior" };
        /// <summary>
        /// Builds without the repeated BUSINESS. Types runs parallel to it: Types[i] is the colour
        /// type of Distinct[i].
        /// </summary>
        static readonly EBuildID[] Distinct = { EBuildID.ZP3050W, EBuildID.BUSINESS, EBuildID.SPORT, EBuildID.ZP30Y, EBuildID.ZP30J };
        static readonly SolriVioUtility.ColorType[] Types =
        {
            SolriVioUtility.ColorType.Primary, SolriVioUtility.ColorType.SecondaryDark, SolriVioUtility.ColorType.Extra,
            SolriVioUtility.ColorType.GreyDark, SolriVioUtility.ColorType.Extra
        };

        static T Art<T>(string path) where T : Object => Resources.Load<T>(path);

        [Scene("BuildRestyling")]
        static void Build()
        {
            MainCamera();
            EventSystem();
            var c = Canvas("Canvas").transform;

            var picker = c.gameObject.AddComponent<BuildPicker>();
            picker.buildText = Tmp("BuildText", c, "", -700, 480);
            for (int i = 0; i < Names.Length; i++)
                Button("Build" + Names[i] + "Button", c, Names[i], -750 + i * 170, 400, 160, 50, picker, "PickBuild", (i + 1).ToString());

            var header = Image("Header", c, 0, 300, 1920, 120);
            header.gameObject.Add<BuildColorSwapper>().m_asMapper =
                Distinct.Select((b, i) => new ColorTypeMapper(b, Types[i], i == 0 ? 1f : 0.8f)).ToArray();

            var logo = Image("Logo", c, -700, 300, 200, 100);
            logo.gameObject.Add<BuildSpriteSwapper>().m_asMapper =
                Distinct.Select(b => new SpriteMapper(b, Art<Sprite>("GUI/Logos/Logo_" + b))).ToArray();

            var title = Tmp("Title", c, "Welcome back", 0, 300, 800, 80);
            title.fontSize = 30;
            var titleColor = title.gameObject.Add<BuildTextColorSwapper>();
            titleColor.m_asMapper = Distinct.Select((b, i) => new ColorTypeMapper(b, Types[i], 1f)).ToArray();
            title.gameObject.Add<BuildFontSwapper>().m_asMapper =
                Distinct.Select(b => new FontTypeMapper(b, null, Art<TMP_FontAsset>("Fonts/" + b + " SDF"), 1f, FontStyles.Normal, 0)).ToArray();

            var subtitle = Tmp("Subtitle", c, "Your games for today", 0, 220, 800, 60);
            subtitle.gameObject.Add<BuildOutlineSwapper>().m_asMapper =
                Distinct.Select((b, i) => new OutlineMapper(b, Types[i], 1f, 0.1f * (i + 1))).ToArray();

            var body = Text("Body", c, "Play a game a day to keep your streak.", 0, 140, 900, 60);
            body.fontSize = 18;
            var bodyColor = body.gameObject.Add<ChangeTextColor>();
            bodyColor.colorType = SolriVioUtility.ColorType.SecondaryDark;
            bodyColor.alpha = 0.8f;
            var bodyFont = body.gameObject.Add<BuildFontSwapper>();
            // Of the font swappers, only the body one changes the font size, to 20.
            bodyFont.m_asMapper = Distinct.Select(b => new FontTypeMapper(b, Art<Font>("Fonts/" + b), null, 1f, FontStyles.Italic, 20) { changeFontSize = true }).ToArray();

            var hint = Text("Hint", c, "Tap a game to start", 0, 80, 600, 40);
            hint.gameObject.Add<Outline>();
            hint.gameObject.Add<TurnOffOutline>();

            var username = Input("UsernameInput", c, "Username", 0, 0);
            username.gameObject.Add<BuildSpriteSwapper_Input>().m_asMapper =
                Distinct.Select(b => new SpriteMapper(b, Art<Sprite>("GUI/Inputs/InputHighlight_" + b))).ToArray();
            var password = Input("PasswordInput", c, "Password", 0, -80);
            password.gameObject.Add<BuildSpriteSwapper_InputManual>().m_Sprite = Art<Sprite>("GUI/Inputs/InputHighlight");

            var sound = Toggle("SoundToggle", c, true, -300, -180);
            sound.gameObject.Add<ChangeToggleColor>().m_asMapper = Distinct.Select((b, i) => new ToggleColorTypeMapper(b, Types[i],
                SolriVioUtility.ColorType.GreyDark, SolriVioUtility.ColorType.SecondaryDark, SolriVioUtility.ColorType.GreyDark, 1f, 0.9f, 1f, 0.5f)).ToArray();

            var badge = Image("Badge", c, 300, -180, 80, 80);
            badge.gameObject.Add<BuildPositionOffset>().m_asMapper =
                Distinct.Select((b, i) => new PositionOffset(b, new Vector3(300 + 40 * i, -180, 0))).ToArray();

            var footer = Image("Footer", c, 0, -480, 1920, 120);
            footer.gameObject.Add<BuildColorSwapperManual>().m_asMapper = new[]
            {
                new ColorMapperRGB(EBuildID.ZP3050W, new Color(0.9f, 0.4f, 0.6f)), new ColorMapperRGB(EBuildID.BUSINESS, new Color(0.2f, 0.3f, 0.5f)),
                new ColorMapperRGB(EBuildID.SPORT, new Color(0.1f, 0.6f, 0.2f)), new ColorMapperRGB(EBuildID.ZP30Y, new Color(0.5f, 0.2f, 0.7f)),
                new ColorMapperRGB(EBuildID.ZP30J, new Color(1f, 0.7f, 0.1f)),
            };
            footer.color = new Color(1, 1, 1, 0.6f);

            // The coach avatar: its outfit trim per build index, and three tops a build for the exercise.
            var avatar = Go("Avatar", null, typeof(SkinnedMeshRenderer));
            avatar.transform.position = new Vector3(3, -1, 0);
            var trim = avatar.Add<ChangeAvatarTrim>();
            // Indexed by build index (six entries, Names order), not by Distinct, so Men and Adult
            // get their own trims.
            trim.texture = Names.Select(n => Art<Texture>("Avatar/Trim_" + n)).ToArray();
            // Three tops a build in the order "", "F", "S": build k's tops sit at 3k to 3k+2, so
            // Sport (3) uses 9, 10 and 11.
            trim.exerciseTopCollection = Names.SelectMany(n => new[] { "", "F", "S" }.Select(t => Art<Texture>("Avatar/Top_" + n + t))).ToArray();

            // The play button pulses and glows in the build's highlight colour.
            var play = Button("PlayButton", c, "Play", 0, -300, 240, 80);
            var icon = Image("Icon", play.transform, -90, 0, 50, 50);
            var highlight = play.gameObject.Add<ScaleAndHighlight>();
            highlight.objectsToScale = new[] { play.gameObject };
            highlight.textToScale = new[] { play.transform.Find("Text").GetComponent<TextMeshProUGUI>() };
            highlight.iconToScaleAndHighlight = icon.gameObject;
            // One colour per build index, found through Distinct; a build missing from Distinct
            // would give index -1 and throw.
            highlight.highlightColours = Builds.Select(b => SolriVioUtility.SetColorFromColorType(Types[System.Array.IndexOf(Distinct, b)])).ToArray();
        }
    }
}
