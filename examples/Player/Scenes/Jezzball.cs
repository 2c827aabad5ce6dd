// The Jezzball scene (SpikeBall), loaded by GameBase beside the shell: the game's camera carrying the
// GameManager, its canvas with the pitch (boundaries, walls, covers, balls), the digit HUD, the debug sliders,
// and the WallController with the swipe input; the ball prefab it clones; the game's sounds.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Jezzball;
using static Player.Kit;

namespace Player.Scenes
{
    public static class JezzballScene
    {
        [Scene("Jezzball")]
        public static void Build()
        {
            // GameBase owns the audio listener, so the game's camera has none.
            var cam = MainCamera(orthographic: false, listener: false);
            var gm = cam.gameObject.Add<GameManager>();

            var canvas = Canvas("JezzballCanvas", null, RenderMode.ScreenSpaceCamera);
            var scaler = canvas.GetComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(1920, 1080);
            gm.localCanvas = canvas.GetComponent<Canvas>();
            gm.localCanvas.worldCamera = cam;

            // The pitch: 1600 by 800 canvas units, 80 by 40 cells of one wall width, with a solid boundary on
            // each side that stops the walls and bounces the balls.
            var pitch = Rect("Pitch", canvas.transform, 0, -40, 1600, 800, typeof(Image));
            pitch.GetComponent<Image>().color = new Color(0.2f, 0.6f, 0.2f);
            gm.pitchLinesImage = Stretch(Rect("PitchLines", pitch, 0, 0, 0, 0, typeof(Image))).GetComponent<Image>();
            gm.ingamePitchLinesCol = new Color(1, 1, 1, 0.5f);
            gm.endgamePitchLinesCol = Color.white;
            Boundary("Top", pitch, 0, 420, 1680, 40);
            Boundary("Bottom", pitch, 0, -420, 1680, 40);
            Boundary("Left", pitch, -820, 0, 40, 880);
            Boundary("Right", pitch, 820, 0, 40, 880);

            var wc = Go("WallController", canvas.transform).Add<WallController>();
            gm.wallController = wc;
            wc.pitchArea = pitch;
            wc.coverParent = Panel("Covers", pitch);
            wc.wallParent = Panel("Walls", pitch);
            wc.wallMovingCol = new Color(1f, 0.6f, 0f);
            wc.wallFinishedCol = Color.white;
            wc.coverCol = new Color(0.1f, 0.35f, 0.1f);
            gm.ballParent = Panel("Balls", pitch).gameObject;
            gm.fullPitchObj = Stretch(Rect("FullPitch", pitch, 0, 0, 0, 0, typeof(Image))).gameObject;
            gm.fullPitchObj.SetActive(false);
            wc.footballerObjs = new List<GameObject>();
            for (int i = 0; i < 4; i++)
            {
                var footballer = Image("Footballer" + (i + 1), pitch, -450 + 300 * i, 0, 60, 120).gameObject;
                footballer.SetActive(false);
                wc.footballerObjs.Add(footballer);
            }

            wc.playerInput = wc.gameObject.Add<PlayerInput>();
            wc.playerInput.startPosObj = Image("StartPos", canvas.transform, 0, 0, 40, 40).gameObject;
            wc.playerInput.startPosObj.SetActive(false);

            // The HUD: two-digit percent, target and level, the lives digit and the progress lights.
            gm.numberSprites = new List<Sprite>();
            for (int i = 0; i < 10; i++) gm.numberSprites.Add(Resources.Load<Sprite>("Games/Jezzball/Numbers/" + i));
            var hud = Rect("Hud", canvas.transform, 0, 490, 1600, 100);
            gm.percentTensObj = Image("PercentTens", hud, -700, 0, 40, 60);
            gm.percentOnesObj = Image("PercentOnes", hud, -660, 0, 40, 60);
            gm.targetTensObj = Image("TargetTens", hud, -500, 0, 40, 60);
            gm.targetOnesObj = Image("TargetOnes", hud, -460, 0, 40, 60);
            gm.levelTensObj = Image("LevelTens", hud, 460, 0, 40, 60);
            gm.levelOnesObj = Image("LevelOnes", hud, 500, 0, 40, 60);
            gm.livesOnesObj = Image("LivesOnes", hud, 680, 0, 40, 60);
            var lights = Rect("PercentLights", hud, 0, 0, 600, 40);
            gm.percentLights = new List<Image>();
            for (int i = 0; i < 10; i++) gm.percentLights.Add(Image("Light" + (i + 1), lights, -270 + 60 * i, 0, 40, 40));

            // The debug panel, shown only while MCP.isDebug.
            var debug = Rect("Debug", canvas.transform, -700, -200, 400, 500);
            debug.gameObject.Add<DebugOnly>();
            gm.wallSpeedObj = DebugSlider("WallSpeed", debug, 200, 100, 30, gm, nameof(gm.OnWallSpeedValChanged));
            gm.ballSizeObj = DebugSlider("BallSize", debug, 100, 20, 4, gm, nameof(gm.OnBallSizeValChanged));
            gm.ballSpeedObj = DebugSlider("BallSpeed", debug, 0, 20, 5, gm, nameof(gm.OnBallSpeedValChanged));
            gm.noOfBallsObj = Text("NoOfBalls", debug, "", 0, -80).gameObject;
            Button("FewerBalls", debug, "-", -100, -150, 80, 60, gm, nameof(gm.ChangeNumberOfBalls), -1);
            Button("MoreBalls", debug, "+", 100, -150, 80, 60, gm, nameof(gm.ChangeNumberOfBalls), 1);
            gm.invincibleToggle = Toggle("InvincibleToggle", debug, false, 0, -220);
            On(gm.invincibleToggle.onValueChanged, gm, nameof(gm.ToggleInvincible));
        }

        /// <summary>A solid edge of the pitch: a box collider the size of its rect.</summary>
        static void Boundary(string name, Transform pitch, float x, float y, float w, float h)
        {
            var rt = Rect(name, pitch, x, y, w, h, typeof(BoxCollider2D));
            rt.GetComponent<BoxCollider2D>().size = new Vector2(w, h);
        }

        /// <summary>A debug value: its label text as child 0 and its slider as child 1.</summary>
        static GameObject DebugSlider(string name, Transform parent, float y, float max, float value, Object target, string method)
        {
            var rt = Rect(name, parent, 0, y, 400, 90);
            Text("Label", rt, "", 0, 20);
            var slider = Slider("Slider", rt, 0, 0, -20);
            slider.maxValue = max;
            slider.value = value;
            On(slider.onValueChanged, target, method);
            return rt.gameObject;
        }

        /// <summary>A ball: its collider and Ball on the root, the spinning, animated image as child 0.</summary>
        [Prefab("Games/JezzBall/Ball")]
        public static GameObject Ball()
        {
            var ball = Rect("Ball", null, 0, 0, 20, 20, typeof(CircleCollider2D), typeof(Jezzball.Ball)).gameObject;
            ball.GetComponent<CircleCollider2D>().radius = 12;
            var image = Stretch(Rect("BallImage", ball.transform, 0, 0, 0, 0, typeof(Image), typeof(RotateSpinner), typeof(SpriteAnim)));
            var anim = image.GetComponent<SpriteAnim>();
            anim.autorunAttachedAnim = true;
            anim.defaultSprites = new List<Sprite>();
            for (int i = 0; i < 4; i++) anim.defaultSprites.Add(Resources.Load<Sprite>("Games/Jezzball/Sprites/Ball" + i));
            return ball;
        }

        [Assets]
        public static void Art()
        {
            Engine.RegisterArt(typeof(AudioClip), "Games/Jezzball/Audio/FootballKick1", "Games/Jezzball/Audio/FootballKick2",
                "Games/Jezzball/Audio/FootballKick3", "Games/Jezzball/Audio/FinalWhistle", "Audio/GamesShared/boo",
                "Audio/GamesShared/BaseballAmbience1", "Audio/GamesShared/BaseballPositive0", "Audio/GamesShared/BaseballPositive1",
                "Audio/GamesShared/BaseballPositive2", "Audio/GamesShared/BaseballPositive3", "Audio/GamesShared/Whistle");
        }
    }
}
