// The motion and looks scene: a screen full of the app's moving and decorative parts. On the canvas: a
// zooming background (BackgroundAnimator), drifting clouds (ScrollCloud), a shine sliding over a banner
// (SlideMask), an info panel that slides in when its button shows it (SlideObjectOnScreen), a notice that
// fades away (FadeOut), a click ring (ClickObject), a pulsing play button (PulseGUIElement), a loading
// spinner (FillSpinner), random pictures and colours (SelectRandomImage, ChooseRandomColor,
// ChooseRandomSprite), a label that follows its button's disabled alpha (MimicTransformColor), a score
// text refreshed each frame (UpdateTextEveryFrame) and the coach's speech waveform (DrawWaveform, with a
// SilenceDetector on the listener). In the world: an animated flame sheet (AnimatedTexture), arrows
// scrolling while their track's animator says go (UVScroller), a day counter on a digit sheet
// (GUITextureRender), a balloon that comes back after leaving the screen (ResetPositionAfterLeavingScreen),
// an eye (LookAt) on a marker that follows the mouse (FollowMouse), particle bursts that remove themselves
// (ParticleSystemAutoDestroy, AutoDestroyParticlePrefab) and a hex board's colliders (FixCollider,
// SetPosition).
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Player.Kit;

namespace Player.Scenes
{
    /// <summary>Stands for the coach's voice lines: plays one on the speech voice of SoundManager.</summary>
    public class CoachVoice : MonoBehaviour
    {
        public void Speak(string line) => SoundManager.Instance.PlaySFX(Resources.Load<AudioClip>("Audio/Coach/" + line));
    }

    public static class MotionLooks
    {
        [Assets]
        static void Art() => Engine.RegisterArt(typeof(Texture2D), Enumerable.Range(0, 30).Select(i => "GUI/Waveform/waveform_" + i.ToString("00")).ToArray());

        static GameObject Quad(string name, Transform parent, Vector3 pos, string texture)
        {
            var go = GameObject.CreatePrimitive(PrimitiveType.Quad);
            go.name = name;
            go.transform.SetParent(parent, false);
            go.transform.localPosition = pos;
            go.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture>(texture);
            return go;
        }

        static ParticleSystem Burst(string name, Transform parent, float duration)
        {
            var ps = Go(name, parent, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            var main = ps.main;
            main.loop = false;
            main.duration = duration;
            main.startLifetime = 0.5f;
            return ps;
        }

        [Scene("MotionLooks")]
        static void Build()
        {
            var cam = MainCamera("Main Camera", false, 5, new Vector3(0, 0, -10));
            cam.gameObject.Add<SilenceDetector>();
            EventSystem();
            var canvas = Canvas("Canvas");
            var c = canvas.transform;

            Stretch(Image("Background", c).rectTransform).gameObject.Add<BackgroundAnimator>();
            Image("Cloud", c, -300, 420, 200, 80).gameObject.Add<ScrollCloud>().speed = 3;
            Image("SlowCloud", c, 500, 380, 160, 60).gameObject.Add<ScrollCloud>().speed = -1;

            var banner = Image("Banner", c, 0, 300, 1000, 100);
            var mask = Rect("Mask", banner.transform, 0, 0, 200, 100, typeof(Image));
            var shine = Image("ShineImage", mask, 0, 0, 1000, 100);
            var slide = banner.gameObject.Add<SlideMask>();
            slide.maskObject = mask.gameObject;
            slide.childImageObjects = new System.Collections.Generic.List<GameObject> { shine.gameObject };
            slide.waitBeforePulseTime = 0.5f;

            var info = Image("InfoPanel", c, 0, 0, 800, 400);
            Tmp("InfoText", info.transform, "Play every day to grow your streak", 0, 0, 700);
            info.gameObject.Add<SlideObjectOnScreen>().direction = SlideObjectOnScreen.Direction.Bottom;
            var infoToggle = info.gameObject.Add<ToggleEnabled>();
            info.gameObject.SetActive(false);
            Button("InfoButton", c, "Info", -800, -450, 160, 60, infoToggle, "Toggle");

            var notice = Image("SavedNotice", c, 700, 450, 300, 60);
            Tmp("Text", notice.transform, "Progress saved", 0, 0, 300, 60);
            var fade = notice.gameObject.Add<FadeOut>();
            fade.startAfterSeconds = 1f;
            fade.fadeDuration = 1f;

            var ring = Image("ClickRing", c, -500, -100, 100, 100).gameObject.Add<ClickObject>();
            ring.clickInterval = 0.5f;

            var play = Button("PlayButton", c, "Play", 0, -250, 240, 80);
            play.gameObject.Add<PulseGUIElement>().scaleFactor = 0.1f;

            var next = Button("NextButton", c, null, 300, -250, 240, 80);
            var nextLabel = Tmp("Label", next.transform, "Next", 0, 0, 240, 80);
            var mimic = nextLabel.gameObject.Add<MimicTransformColor>();
            mimic.transformToMimic = next.transform;
            mimic.mimicType = MimicTransformColor.MimicType.ButtonDisabledAlpha;
            next.interactable = false;

            var spinner = Image("LoadingSpinner", c, -300, -250, 80, 80);
            spinner.type = UnityEngine.UI.Image.Type.Filled;
            spinner.gameObject.Add<FillSpinner>();

            Image("TipImage", c, -700, 100, 150, 150).gameObject.Add<SelectRandomImage>().images =
                Enumerable.Range(1, 3).Select(i => Resources.Load<Sprite>("GUI/Tips/Tip" + i)).ToArray();
            Image("Confetti", c, -700, -100, 60, 60).gameObject.Add<ChooseRandomColor>().colors =
                new System.Collections.Generic.List<Color> { Color.red, Color.green, Color.blue };
            Image("Mascot", c, 700, 100, 150, 150).gameObject.Add<ChooseRandomSprite>().sprites =
                Enumerable.Range(1, 3).Select(i => Resources.Load<Sprite>("GUI/Mascots/Mascot" + i)).ToList();
            Tmp("ScoreText", c, "Score 120", 700, -100).gameObject.Add<UpdateTextEveryFrame>();

            Image("Waveform", c, 0, -400, 96, 96);
            var voice = Go("Coach", c, typeof(RectTransform));
            voice.Add<DrawWaveform>();
            Button("SpeakButton", c, "Hear the coach", 300, -400, 240, 60, voice.Add<CoachVoice>(), "Speak", "Welcome");

            // The world behind the canvas.
            var world = Go("World").transform;
            var flame = Quad("Flame", world, new Vector3(-6, 2, 0), "Textures/FlameSheet").Add<AnimatedTexture>();
            flame.totalCells = 8;
            var track = Go("ArrowTrack", world, typeof(Animator));
            track.transform.localPosition = new Vector3(-6, -2, 0);
            var animator = track.GetComponent<Animator>();
            animator.SetBool("ArrowGo", true);     // the track controller's defaults
            animator.SetFloat("ArrowSpeed", 0.5f);
            Quad("Arrows", track.transform, Vector3.zero, "Textures/Arrows").Add<UVScroller>();
            var day = Go("DayCounter", world).Add<GUITextureRender>();
            day.firstDigit = Quad("FirstDigit", day.transform, new Vector3(4, 3, 0), "Textures/Digits");
            day.secondDigit = Quad("SecondDigit", day.transform, new Vector3(5, 3, 0), "Textures/Digits");
            day.thirdDigit = Quad("ThirdDigit", day.transform, new Vector3(6, 3, 0), "Textures/Digits");
            day.day = 27;

            var balloon = Quad("Balloon", world, new Vector3(6, -3, 0), "Textures/Balloon");
            var body = balloon.Add<Rigidbody2D>();
            body.gravityScale = -1f;
            balloon.Add<ResetPositionAfterLeavingScreen>();

            var marker = Quad("Marker", null, Vector3.zero, "Textures/Marker").Add<FollowMouse>();
            marker.parentCanvas = canvas.GetComponent<Canvas>();
            marker.offset = new Vector3(0, 0, -80);
            Quad("Eye", world, new Vector3(0, 3, 0), "Textures/Eye").Add<LookAt>().go = marker.transform;

            Burst("Sparks", world, 1f).gameObject.Add<ParticleSystemAutoDestroy>();
            var edge = Go("EdgeBurst", world).Add<AutoDestroyParticlePrefab>();
            edge.posX = Burst("PosX", edge.transform, 0.5f);
            edge.negX = Burst("NegX", edge.transform, 0.5f);
            edge.posZ = Burst("PosZ", edge.transform, 0.5f);
            edge.negZ = Burst("NegZ", edge.transform, 1.5f);

            var board = Go("HexBoard", world).transform;
            board.localPosition = new Vector3(0, -3, 0);
            var hex = Go("Hex", board, typeof(PolygonCollider2D));
            var fix = hex.Add<FixCollider>();
            fix.a = 0.5f; fix.threshold = 1f;
            var place = hex.Add<SetPosition>();
            place.x = 2; place.y = 1; place.longestHexagonRadius = 0.5f;
            foreach (var side in new[] { "LeftBoundary", "BotBoundary", "RightBoundary" })
            {
                var b = Go(side, board, typeof(EdgeCollider2D)).Add<FixCollider>();
                b.a = 0.5f; b.threshold = 1f;
            }
        }
    }
}
