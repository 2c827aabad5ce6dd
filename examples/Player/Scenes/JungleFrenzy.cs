// The JungleFrenzy scene (Jungle Frenzy), loaded by GameBase beside the shell: the camera carrying GenerateLevel
// and ObjectPool, the game canvas with the scrolling level, the tiger and the HUD, the GameManager, and the
// prefabs the pool, the level and the signpost load from Games/JungleFrenzy/Prefabs. The game works in canvas
// units (the canvas is the screen, 1920x1080), so the camera shows the screen's pixels and the tiger's body
// falls at ten times Physics2D.gravity, in pixels.
using System.Collections.Generic;
using JungleFrenzy;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Player.Kit;

namespace Player.Scenes
{
    public static class JungleFrenzyScene
    {
        const string Prefabs = "Games/JungleFrenzy/Prefabs/";
        const string Art = "Games/JungleFrenzy/Sprites/";

        [Scene("JungleFrenzy")]
        public static void Build()
        {
            // GameBase owns the audio listener, so the game's camera has none. It looks at the screen's pixels.
            var cam = MainCamera(size: 540, position: new Vector3(960, 540, -10), listener: false);
            // Orthographic size 540 is half of 1080 and the camera sits at (960, 540). So one
            // world unit is one screen pixel, and the screen's lower-left corner is at the origin.
            var genLevel = cam.gameObject.Add<GenerateLevel>();
            var pool = cam.gameObject.Add<ObjectPool>();

            var canvas = Canvas("GameCanvas");
            var scaler = canvas.GetComponent<CanvasScaler>();
            // Scaling to a 1920x1080 reference keeps canvas units fixed at any screen size, so the
            // level's positions need no rescaling.
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(1920, 1080);

            var background = Rect("Background", canvas.transform, 0, 0, 1920, 1080).gameObject;
            var scroll = background.Add<ScrollTexture>();
            scroll.scrollDir = new Vector3(-1, 0, 0);
            scroll.speed = 60f;
            // A picture wraps once it reaches -1920, a full width left of centre. The second copy
            // starts about one width to the right, so the two take turns covering the screen.
            scroll.posToWrap = -1920f;
            scroll.imagesToScroll = new[] { Image("Jungle1", background.transform, 0, 0, 1920, 1080).rectTransform, Image("Jungle2", background.transform, 1928, 0, 1920, 1080).rectTransform };
            var startBackground = Image("StartBackground", canvas.transform, 0, 0, 1920, 1080).gameObject;

            // The scrolling level: the four pool parents share one frame, the ground line 400 below the centre.
            var elements = Rect("GameElements", canvas.transform, 0, 0, 1920, 1080);
            // These rects have zero size and only provide a frame. Every piece placed under them
            // is measured from the ground line at y -400.
            var ground = Rect("Ground", elements, 0, -400, 0, 0);
            var platforms = Rect("Platforms", elements, 0, -400, 0, 0);
            var collectables = Rect("Collectables", elements, 0, -400, 0, 0);
            var obstacles = Rect("Obstacles", elements, 0, -400, 0, 0);

            // The tiger: a narrow body inside its picture (the run check casts from just ahead of the body), and
            // a ground check at its feet as child 0.
            var player = Image("Player", canvas.transform, 250, -125, 120, 100).gameObject;
            // The collider is only 24x90, inside a 120x100 picture, so touching the picture's
            // empty edges costs nothing.
            player.Add<BoxCollider2D>().size = new Vector2(24, 90);
            var body = player.Add<Rigidbody2D>();
            // Gravity acts at ten times Physics2D.gravity, in canvas units. Raising this shortens
            // jumps.
            body.gravityScale = 10f;
            // Without this, landing on an edge would tip the tiger over.
            body.freezeRotation = true;
            player.Add<SpriteAnim>();
            // The ground check sits at y -45, the bottom of the 90-tall body, and matches its
            // 24-unit width. It must stay the first child created under the player, since it is
            // read as child 0.
            var feet = Rect("GroundCheck", player.transform, 0, -45, 24, 6).gameObject.Add<BoxCollider2D>();
            feet.size = new Vector2(24, 6);
            feet.isTrigger = true;
            var controller = player.Add<PlayerController>();
            // The highlight is parented to the canvas rather than the player, which also keeps the
            // ground check as the player's only child.
            controller.doubleJumpHighlightObj = Image("DoubleJumpHighlight", canvas.transform, 0, 0, 60, 20).gameObject;
            controller.deadSprite = Resources.Load<Sprite>("Games/JungleFrenzy/TigerSprites/TigerDead");

            var hud = Rect("HUD", canvas.transform, 0, 0, 1920, 1080);
            var scoreIcon = Image("ScoreIcon", hud, -860, 460, 80, 80);
            var hudCoin = scoreIcon.gameObject.Add<SpriteAnim>();
            // This loads HudCoin01 to HudCoin04.
            hudCoin.defaultSprites = Frames("HudCoin", 4);
            hudCoin.autorunAttachedAnim = true;
            var scoreText = Tmp("ScoreText", hud, "0", -660, 460, 300, 80);
            var lives = new List<Image>();
            // The three lives are placed at x 560, 660 and 760.
            for (int i = 0; i < 3; i++) lives.Add(Image("Life" + (i + 1), hud, 560 + i * 100, 460, 80, 80));
            var countdown = Tmp("CountdownText", hud, "", 0, 100, 400, 200);
            countdown.gameObject.SetActive(false);
            var gameOverPanel = Image("GameOverPanel", hud, 0, 0, 800, 600).gameObject;
            gameOverPanel.SetActive(false);
            // The distance and speed readouts the manager writes in debug mode, hidden otherwise.
            Tmp("DistText", hud, "", -660, 380, 300, 60).gameObject.Add<DebugOnly>();
            Tmp("SpeedText", hud, "", -660, 320, 300, 60).gameObject.Add<DebugOnly>();
            var caveman = Image("Caveman", hud, -700, -100, 200, 200).gameObject.Add<SpriteAnim>();
            // The caveman is built still and stays still until its animation is unpaused.
            caveman.paused = true;

            var gm = Go("GameManager").Add<JungleFrenzy.GameManager>();
            gm.localCanvas = canvas;
            gm.cavemanAnim = caveman;
            gm.playerObj = player;
            gm.backgroundObjs = new List<GameObject> { background };
            gm.livesImages = lives;
            gm.scoreText = scoreText;
            gm.gameOverPanel = gameOverPanel;
            gm.countdownText = countdown;
            gm.countdownOutlineColour = Color.black;
            gm.scoreIcon = scoreIcon.rectTransform;
            gm.lifeSprite = Resources.Load<Sprite>(Art + "Life");
            gm.lifeFadedSprite = Resources.Load<Sprite>(Art + "LifeFaded");
            // This link is only set once the manager exists.
            controller.manager = gm;

            pool.groundParent = ground;
            pool.platformParent = platforms;
            pool.collectableParent = collectables;
            pool.obstacleParent = obstacles;

            genLevel.gameElementParent = elements;
            genLevel.groundParentObj = ground.gameObject;
            genLevel.platformParentObj = platforms.gameObject;
            genLevel.startBackgroundParentObj = startBackground;
            genLevel.playerObj = player;
            genLevel.hudCoinSpriteAnim = hudCoin;
            genLevel.platformSegmentPrefabs = new List<TextAsset>
            {
                Resources.Load<TextAsset>("Games/JungleFrenzy/Segments/Segment01"),
                Resources.Load<TextAsset>("Games/JungleFrenzy/Segments/Segment02"),
            };
            // The list starts empty here.
            genLevel.collectableObjects = new List<GameObject>();
            genLevel.underwaterFrames = Frames("Underwater", 6);
            genLevel.chestFrames = Frames("Chest", 4);
        }

        /// <summary>
        /// Names are 1-based with two digits, so ("Chest", 4) gives Chest01 to Chest04. A missing
        /// file makes Resources.Load return null, and that null goes into the list.
        /// </summary>
        static List<Sprite> Frames(string name, int count)
        {
            var l = new List<Sprite>();
            for (int i = 1; i <= count; i++) l.Add(Resources.Load<Sprite>(Art + name + i.ToString("d2")));
            return l;
        }

        [Assets]
        public static void RegisterArt()
        {
            var frames = new List<string>();
            // "d4" pads the numbers to four digits, giving TigerJump0001 to TigerJump0010. With
            // the landing and run frames that makes 33 paths in all.
            for (int i = 1; i <= 10; i++) frames.Add("Games/JungleFrenzy/TigerSprites/Jump/TigerJump" + i.ToString("d4"));
            for (int i = 1; i <= 10; i++) frames.Add("Games/JungleFrenzy/TigerSprites/Land/TigerLanding" + i.ToString("d4"));
            for (int i = 1; i <= 13; i++) frames.Add("Games/JungleFrenzy/TigerSprites/Run/TigerRun" + i.ToString("d4"));
            Engine.RegisterArt(typeof(Texture2D), frames.ToArray());
            Engine.RegisterArt(typeof(AudioClip), "Audio/GamesShared/Jump1", "Audio/GamesShared/Galloping", "Audio/GamesShared/Landing",
                "Audio/GamesShared/Pickup1", "Audio/GamesShared/GenericGameOver", "Games/JungleFrenzy/Audio/TigerGrowl",
                "Games/JungleFrenzy/Audio/DistanceMarker", "Games/JungleFrenzy/Audio/Caveman", "Audio/Music/SwayThisWayIntro",
                "Audio/Music/SwayThisWayLoop");
        }

        // ---- the pool's prefabs -------------------------------------------------------------------------

        /// <summary>A UI piece of the course: a rect with its picture and, when it is solid or can be touched, a box.</summary>
        static GameObject Piece(string name, float w, float h, bool box = true, bool trigger = false)
        {
            var go = Image(name, null, 0, 0, w, h);
            go.sprite = Resources.Load<Sprite>(Art + name);
            if (box)
            {
                var col = go.gameObject.Add<BoxCollider2D>();
                col.size = new Vector2(w, h);
                col.isTrigger = trigger;
            }
            return go.gameObject;
        }

        /// <summary>
        /// Each ground tile is 200x100 and each platform part is 100x30. A segment's layout has to
        /// step by these sizes.
        /// </summary>
        [Prefab(Prefabs + "GroundPrefabs/GroundLeftGrass")] static GameObject GroundLeftGrass() => Piece("GroundLeftGrass", 200, 100);
        [Prefab(Prefabs + "GroundPrefabs/GroundCenterGrass")] static GameObject GroundCenterGrass() => Piece("GroundCenterGrass", 200, 100);
        [Prefab(Prefabs + "GroundPrefabs/GroundRightGrass")] static GameObject GroundRightGrass() => Piece("GroundRightGrass", 200, 100);
        [Prefab(Prefabs + "GroundPrefabs/UnderGroundLeftGrass")] static GameObject UnderGroundLeftGrass() => Piece("UnderGroundLeftGrass", 200, 100);
        [Prefab(Prefabs + "GroundPrefabs/UnderGroundCenterGrass")] static GameObject UnderGroundCenterGrass() => Piece("UnderGroundCenterGrass", 200, 100);
        [Prefab(Prefabs + "GroundPrefabs/UnderGroundRightGrass")] static GameObject UnderGroundRightGrass() => Piece("UnderGroundRightGrass", 200, 100);
        [Prefab(Prefabs + "GroundPrefabs/GroundLeftWater")] static GameObject GroundLeftWater() => Piece("GroundLeftWater", 200, 100);
        [Prefab(Prefabs + "GroundPrefabs/GroundCenterWater")] static GameObject GroundCenterWater() => Piece("GroundCenterWater", 200, 100);
        [Prefab(Prefabs + "GroundPrefabs/GroundRightWater")] static GameObject GroundRightWater() => Piece("GroundRightWater", 200, 100);
        [Prefab(Prefabs + "GroundPrefabs/UnderGroundLeftWater")] static GameObject UnderGroundLeftWater() => Piece("UnderGroundLeftWater", 200, 100);
        [Prefab(Prefabs + "GroundPrefabs/UnderGroundCenterWater")] static GameObject UnderGroundCenterWater() => Piece("UnderGroundCenterWater", 200, 100);
        [Prefab(Prefabs + "GroundPrefabs/UnderGroundRightWater")] static GameObject UnderGroundRightWater() => Piece("UnderGroundRightWater", 200, 100);

        [Prefab(Prefabs + "PlatformL")] static GameObject PlatformL() => Piece("PlatformL", 100, 30);
        [Prefab(Prefabs + "PlatformMid")] static GameObject PlatformMid() => Piece("PlatformMid", 100, 30);
        [Prefab(Prefabs + "PlatformR")] static GameObject PlatformR() => Piece("PlatformR", 100, 30);

        [Prefab(Prefabs + "WaterfallSound")]
        static GameObject WaterfallSound()
        {
            // This piece has no box, so it is only a sound source and never touches the tiger.
            var go = Piece("WaterfallSound", 100, 100, false);
            var sound = go.Add<SpriteSound>();
            sound.sound = Resources.Load<AudioClip>("Games/JungleFrenzy/Audio/Waterfall");
            sound.looping = true;
            return go;
        }

        /// <summary>A coin or gem: it turns, wobbles, is passed through and is not in the run check's way.</summary>
        static GameObject Coin(string name, int pickupType, int value, float size)
        {
            // The coin is a trigger, so the tiger runs through it. It needs six frames: name01 to
            // name06.
            var go = Piece(name, size, size, true, true);
            var c = go.Add<Collectable>();
            c.pickupType = pickupType;
            c.value = value;
            var anim = go.Add<SpriteAnim>();
            anim.defaultSprites = Frames(name, 6);
            anim.autorunAttachedAnim = true;
            go.Add<MonsterWobble>();
            go.Add<IgnoreRunCast>();
            return go;
        }

        /// <summary>
        /// The diamond is pickup type 1, worth 10, at size 50. The star is type 2, worth 50, at
        /// size 60.
        /// </summary>
        [Prefab(Prefabs + "TurningCoinDiamond")] static GameObject TurningCoinDiamond() => Coin("TurningCoinDiamond", 1, 10, 50);
        [Prefab(Prefabs + "TurningCoinStar")] static GameObject TurningCoinStar() => Coin("TurningCoinStar", 2, 50, 60);

        /// <summary>A hazard: touching it costs a life; flying ones bob.</summary>
        static GameObject Hazard(string name, float w, float h, float bob = 0)
        {
            var go = Piece(name, w, h, true, true);
            go.Add<IgnoreRunCast>();
            // Bobbing is only added for a positive amplitude, so Fire, FlyTrap, FloorSpikes and
            // Boulder stay still.
            if (bob > 0) { var b = go.Add<BobUIElement>(); b.amplitudeY = bob; }
            return go;
        }

        [Prefab(Prefabs + "Wasp")] static GameObject Wasp() => Hazard("Wasp", 50, 50, 30);
        [Prefab(Prefabs + "Bees")]
        static GameObject Bees()
        {
            var go = Hazard("Bees", 80, 60, 30);
            var sound = go.Add<SpriteSound>();
            sound.sound = Resources.Load<AudioClip>("Games/JungleFrenzy/Audio/Bees");
            sound.looping = true;
            return go;
        }
        [Prefab(Prefabs + "Bird")] static GameObject Bird() => Hazard("Bird", 80, 60, 30);
        [Prefab(Prefabs + "Snake")] static GameObject Snake() => Hazard("Snake", 100, 40, 10);
        [Prefab(Prefabs + "Fire")] static GameObject Fire() => Hazard("Fire", 60, 80);
        [Prefab(Prefabs + "FlyTrap")] static GameObject FlyTrap() => Hazard("FlyTrap", 60, 100);
        [Prefab(Prefabs + "FloorSpikes")] static GameObject FloorSpikes() => Hazard("FloorSpikes", 80, 40);

        [Prefab(Prefabs + "Boulder")]
        static GameObject Boulder()
        {
            var go = Hazard("Boulder", 100, 100);
            // The spin is on a child, so the box on the root never turns with the picture.
            Image("BoulderSpin", go.transform, 0, 0, 100, 100).gameObject.Add<RotateSpinner>();
            Go("Dust", go.transform, typeof(ParticleSystem));
            return go;
        }

        /// <summary>The distance sign: post, board, the distance text, the highlight (moved under the level), the
        /// sparkle and the chest that opens when the tiger passes.</summary>
        [Prefab(Prefabs + "Signpost")]
        static GameObject Signpost()
        {
            // The root has no box. In creation order its children are Post, Board, DistanceText,
            // Highlight, Sparkle and Chest.
            var sign = Piece("Signpost", 100, 150, false);
            Image("Post", sign.transform, 0, -25, 20, 100);
            Image("Board", sign.transform, 0, 40, 140, 60);
            Tmp("DistanceText", sign.transform, "", 0, 40, 140, 60);
            Image("Highlight", sign.transform, 0, -10, 200, 200);
            Go("Sparkle", sign.transform, typeof(ParticleSystem));
            var chest = Image("Chest", sign.transform, 100, -50, 60, 50);
            chest.gameObject.Add<SpriteAnim>();
            return sign;
        }
    }
}
