// The MountBounce scene (Mount Bounce): the main camera carrying DoodleJumpGame and framing the play area, the
// world-space game canvas the platforms, enemies, bullets, pickups and the player live on, the HUD, pause,
// game-over and debug canvases, the segment system's colour and enemy tables, and the prefabs the game clones.
// Canvas units are the physics units (impulses of 150 and 330, speeds capped at 175 and 425, a bullet range of
// 1000), and gravity is the project default (0, -9.81): the code scales it per body (a falling rocket 12.5, a
// dead enemy 25), and the player's body here carries a scale of 7: a jump clears two platform gaps and,
// holding a key, crosses half the wrapping width.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Player.Kit;

namespace Player.Scenes
{
    public static class MountBounceScene
    {
        const string Art = "Games/MountBounce/Textures & Materials/";
        public const string BirdSheet = Art + "birdSpriteSheet";
        static T Load<T>(string name) where T : Object => Resources.Load<T>(Art + name);
        static AudioClip Clip(string name) => Resources.Load<AudioClip>("Games/MountBounce/Audio/" + name);

        [Assets]
        static void Assets() => Engine.RegisterSpriteSheet(BirdSheet, 8);

        [Scene("MountBounce")]
        public static void Build()
        {
            var cam = MainCamera("Main Camera", true, 360, new Vector3(0, 0, -9.5f));
            var game = cam.gameObject.Add<DoodleJumpGame>();
            game.gameCamera = cam;
            EventSystem().name = "GameEventSystem";

            // The world: 1280 by 720 canvas units, the play area, at the origin.
            var canvas = Canvas("GameCanvas", null, RenderMode.WorldSpace);
            // A world-space canvas uses this camera for its UI events.
            canvas.GetComponent<Canvas>().worldCamera = cam;
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(1280, 720);
            game.gameCanvas = canvas.GetComponent<Canvas>();
            var w = canvas.transform;
            game.background = Picture("Background", w, 0, 0, 1280, 720, "MountainBackground");
            // Each side's centre is at ±670, that is 640 (half the width) plus 30 (half the wall),
            // so the walls sit just outside the play area. At 1440 tall they are twice the view's
            // height.
            game.sides = new[] { Picture("LeftSide", w, -670, 0, 60, 1440, "Side"), Picture("RightSide", w, 670, 0, 60, 1440, "Side") };
            game.playArea = Rect("PlayArea", w, 0, 0, 1280, 720);
            Rect("PlatformPool", w); Rect("BulletPool", w); Rect("EnemyPool", w);
            var starting = new Transform[3];
            // Platforms are placed at x -400, 0 and 400, all at y -320, and are handed to the
            // recycler below.
            for (int i = 0; i < 3; i++) starting[i] = Platform("Starting" + (i + 1) + "Platform", w, -400 + i * 400, -320);
            // The start spot is 40 units above the starting platforms.
            game.startSpotForPlayer = Rect("StartSpot", w, 0, -280, 10, 10);

            var tutorial = Go("TutorialSystem", w).Add<DoodleJumpTutorialSystem>();
            tutorial.gameManager = game;
            tutorial.desktopSigns = new[] { Sign("MoveSign", w, -350, "A / D or the arrows to move"), Sign("ShootSign", w, 350, "SPACE or click to shoot") };
            tutorial.mobileSigns = new[] { Sign("TiltSign", w, -350, "Tilt to move"), Sign("TapSign", w, 350, "Tap to shoot") };
            game.tutorialSystem = tutorial;

            var player = Image("Player", w, 0, -180, 80, 80).gameObject;
            var body = player.Add<Rigidbody2D>();
            body.gravityScale = 7;
            // Freezing rotation stops contacts from tipping the player.
            body.constraints = RigidbodyConstraints2D.FreezeRotation;
            // The box is 60 wide, narrower than the 80-wide image.
            player.Add<BoxCollider2D>().size = new Vector2(60, 80);
            game.player = player.Add<DoodleJumpPlayer>();
            game.player.gameManager = game;
            game.player.sideSpirte = Load<Sprite>("playerSide");
            game.player.forwardSprite = Load<Sprite>("playerForward");
            game.player.inbetweenSprite = Load<Sprite>("playerInbetween");
            game.player.deadSprite = Load<Sprite>("playerDead");

            // Recycles what falls below the view: it trails the camera, its box reaching below the screen's edge.
            var destroyer = Go("PlatformDestroyer", w);
            // The box centre sits at -190 - 300 = -490, so its 200 height spans -590 to -390. That
            // starts 30 units below the canvas's bottom edge at -360. At 4000 wide it also reaches
            // past the side walls.
            destroyer.transform.localPosition = new Vector3(0, -190, 0);
            // A trigger needs a Rigidbody2D to report contacts. Making it kinematic keeps gravity
            // off it, so only code moves it.
            destroyer.Add<Rigidbody2D>().isKinematic = true;
            var reach = destroyer.Add<BoxCollider2D>();
            reach.isTrigger = true; reach.size = new Vector2(4000, 200); reach.offset = new Vector2(0, -300);
            var recycler = destroyer.Add<DoodleJumpPlatformDestroyer>();
            recycler.gameManager = game; recycler.startingPlatforms = starting;
            game.platformDestroyer = destroyer.transform;

            var segments = Go("PlatformSegmentSystem", w).Add<DoodleJumpPlatformSegmentSystem>();
            segments.gameManager = game;
            segments.platformNormal = Load<Sprite>("platformNormal");
            segments.platformBroken = Load<Sprite>("platformBroken");
            segments.platformColours = Colours();
            segments.collisionAndSpriteReferences = EnemyReferences(Go("EnemyReferences", w).transform);
            game.platformSegmentSpawnSystem = segments;

            // Prefabs.
            game.platformPrefab = Engine.BuildAsset(() => Platform("Platform", null, 0, 0).gameObject).transform;
            game.springPrefab = Engine.BuildAsset(() => Solid("Spring", 30, 20, false).gameObject).transform;
            game.rocketPrefab = Engine.BuildAsset(Rocket).transform;
            // Unlike the spring, the shield is a trigger, so it is picked up rather than landed
            // on.
            game.shieldPrefab = Engine.BuildAsset(() => Solid("Shield", 60, 60, true).gameObject).transform;
            game.enemyPrefab = Engine.BuildAsset(Enemy).transform;
            game.bulletPrefab = Engine.BuildAsset(Bullet).transform;
            game.brokenParticlesPrefab = Engine.BuildAsset(Particles).transform;
            // The bird prefab is an image with DoodleJumpBird and no collider.
            game.backgroundBird = Engine.BuildAsset(() => Image("BackgroundBird", null, 0, 0, 60, 40).gameObject.Add<DoodleJumpBird>().gameObject).transform;

            // Sounds; the warning loop plays silently until an enemy comes near.
            game.enemyHitSound = Clip("EnemyHit"); game.enemyDeathSound = Clip("EnemyDeath"); game.explodeSound = Clip("Explode");
            game.shootSound = new[] { Clip("Shoot1"), Clip("Shoot2") };
            game.jumpSound = Clip("Jump"); game.springSound = Clip("Spring"); game.enemyJumpDeathSound = Clip("EnemyJumpDeath");
            game.rocketSound = Clip("Rocket"); game.fallSound = Clip("Fall"); game.shieldSound = Clip("Shield");
            game.brokenPlatformBreakSound = new[] { Clip("Break1"), Clip("Break2") };
            // As a child of the camera, the warning source moves with the view.
            var warning = Go("WarningSource", cam.transform).Add<AudioSource>();
            warning.clip = Clip("Warning"); warning.loop = true; warning.volume = 0; warning.Play();
            game.warningSource = warning;

            // HUD: the score and the arrows over enemies above the view (P or Escape pauses; hosted, the shell's
            // menu and pause buttons take the top corners).
            var hud = Canvas("HUDCanvas");
            game.hudCanvas = hud.GetComponent<Canvas>();
            var score = Rect("ScoreArea", hud.transform, 0, 480, 400, 80);
            game.scoreArea = score;
            game.scoreNumber = Tmp("ScoreNumber", score, "0", 0, 0, 400, 80);
            var arrows = Rect("MonsterArrows", hud.transform, 0, 440, 1280, 60);
            // There are fifteen arrow slots, all hidden at first.
            game.monsterArrows = new Transform[15];
            for (int i = 0; i < game.monsterArrows.Length; i++)
            {
                game.monsterArrows[i] = Image("MonsterArrow" + (i + 1), arrows, 0, 0, 40, 40).transform;
                game.monsterArrows[i].gameObject.SetActive(false);
            }

            var pause = Canvas("PauseCanvas", null, RenderMode.ScreenSpaceOverlay, 5);
            game.pauseCanvas = pause.GetComponent<Canvas>();
            game.pausePanel = Panel("PausePanel", pause.transform);
            Tmp("PausedText", game.pausePanel, "PAUSED", 0, 150);
            // nameof keeps these handlers tied to real methods, so a rename fails to compile
            // instead of leaving a dead button.
            Button("ResumeButton", game.pausePanel, "Resume", 0, 0, 300, 80, game, nameof(DoodleJumpGame.TogglePause));
            Button("RestartButton", game.pausePanel, "Restart", 0, -100, 300, 80, game, nameof(DoodleJumpGame.GameReset), false);
            Button("QuitButton", game.pausePanel, "Quit", 0, -200, 300, 80, game, nameof(DoodleJumpGame.QuitGame));
            game.pausePanel.gameObject.SetActive(false);
            game.gameOverPanel = Panel("GameOver", pause.transform);
            var over = Rect("GameOverPanel", game.gameOverPanel, 0, 0, 800, 600);
            Tmp("Title", over, "GAME OVER", 0, 200);
            Tmp("Score", over, "SCORE: 0", 0, 80, 600);
            Button("RestartButton", over, "Restart", 0, -100, 300, 80, game, nameof(DoodleJumpGame.GameReset), false);
            Button("QuitButton", over, "Quit", 0, -200, 300, 80, game, nameof(DoodleJumpGame.QuitGame));
            game.gameOverPanel.gameObject.SetActive(false);

            game.debugSystem = DebugPanel(game);
        }

        /// <summary>The debug canvas: a button in the top right corner opens the panel of tuning fields and the
        /// add-enemy, add-rocket and add-shield buttons; three texts show the movement values.</summary>
        static DoodleJumpDebug DebugPanel(DoodleJumpGame game)
        {
            var canvas = Canvas("DebugCanvas", null, RenderMode.ScreenSpaceOverlay, 8);
            game.debugCanvas = canvas.GetComponent<Canvas>();
            var d = canvas.Add<DoodleJumpDebug>();
            d.gameManager = game;
            // 928 = 960 - 32 and 508 = 540 - 32: on a 1920 by 1080 layout this puts the 64-pixel
            // button flush with the top right corner.
            d.debugButton = Button("DebugButton", canvas.transform, "D", 928, 508, 64, 64, d, nameof(DoodleJumpDebug.ToggleDebug)).transform;
            d.tiltText = Tmp("TiltText", canvas.transform, "", -700, 400, 400);
            d.velocityText = Tmp("VelocityText", canvas.transform, "", -700, 350, 400);
            d.movementForceAppliedText = Tmp("ForceText", canvas.transform, "", -700, 300, 400);
            var panel = Panel("DebugPanel", canvas.transform);
            d.debugPanel = panel;
            int row = 0;
            TMP_InputField Field(string name)
            {
                // There are eight rows, 80 apart, at y 420, 340, 260, 180, 100, 20, -60 and -140.
                float y = 420 - 80 * row++;
                var f = Input(name + "Field", panel, name, -150, y, 300, 60);
                // The handler names are built from the field name, so "DesktopMovement" calls
                // ChangeDesktopMovement and ResetDesktopMovement on DoodleJumpDebug. Renaming a
                // field here means renaming both methods too, and the compiler will not catch a
                // mismatch.
                On(f.onEndEdit, d, "Change" + name);
                Button(name + "Reset", panel, "Reset", 100, y, 140, 60, d, "Reset" + name);
                return f;
            }
            d.desktopMovementField = Field("DesktopMovement");
            d.mobileMovementField = Field("MobileMovement");
            d.accelerometerDeadzoneField = Field("AccelerometerDeadzone");
            d.pointsOffsetField = Field("PointsOffset");
            d.minNumberOfPlatformsField = Field("MinPlatformsForSegment");
            d.maxNumberOfPlatformsField = Field("MaxPlatformsForSegment");
            d.minNumberOfAdditionalBrokenPlatformsField = Field("MinAdditionalBrokenPlatformsForSegment");
            d.maxNumberOfAdditionalBrokenPlatformsField = Field("MaxAdditionalBrokenPlatformsForSegment");
            Button("SwitchMobileLogicButton", panel, "Switch tilt logic", 500, 420, 300, 60, d, nameof(DoodleJumpDebug.SwitchMobileMovementLogicType));
            Button("ResetMobileLogicButton", panel, "Reset tilt logic", 500, 340, 300, 60, d, nameof(DoodleJumpDebug.ResetMobileMovementLogicType));
            Button("ResetAllButton", panel, "Reset all", 500, 260, 300, 60, d, nameof(DoodleJumpDebug.ResetAll));
            d.enemyDropdown = Rect("EnemyDropdown", panel, 500, 100, 300, 60, typeof(Image), typeof(TMP_Dropdown)).GetComponent<TMP_Dropdown>();
            // The options are listed in the same order as EnemyReferences lists the kinds.
            foreach (var kind in new[] { "Troll", "Spider", "Wolf", "Wasp", "Bird", "Bat" }) d.enemyDropdown.options.Add(new TMP_Dropdown.OptionData(kind));
            Button("AddEnemyButton", panel, "Add enemy", 500, 20, 300, 60, d, nameof(DoodleJumpDebug.AddEnemy));
            Button("AddRocketButton", panel, "Add rocket", 500, -60, 300, 60, d, nameof(DoodleJumpDebug.AddRocket));
            Button("AddShieldButton", panel, "Add shield", 500, -140, 300, 60, d, nameof(DoodleJumpDebug.AddShield));
            Button("CloseButton", panel, "Close", 500, -300, 300, 60, d, nameof(DoodleJumpDebug.ToggleDebug));
            panel.gameObject.SetActive(false);
            return d;
        }

        static Transform Picture(string name, Transform parent, float x, float y, float wd, float h, string material)
        {
            var img = Image(name, parent, x, y, wd, h);
            img.material = Load<Material>(material);
            return img.transform;
        }

        static Transform Sign(string name, Transform parent, float x, string text)
        {
            var sign = Tmp(name, parent, text, x, -100, 400, 80).transform;
            sign.gameObject.SetActive(false);
            return sign;
        }

        /// <summary>A platform: the image (its name says its kind) with the solid box on a child.</summary>
        static Transform Platform(string name, Transform parent, float x, float y)
        {
            var p = Image(name, parent, x, y, 120, 20);
            p.sprite = Load<Sprite>("platformNormal");
            // The solid box lives on a child named Collider and is the same 120 by 20 as the
            // image.
            Go("Collider", p.transform).Add<BoxCollider2D>().size = new Vector2(120, 20);
            return p.transform;
        }

        static Image Solid(string name, float wd, float h, bool trigger)
        {
            var img = Image(name, null, 0, 0, wd, h);
            // The sprite name is the lowercased name, for example "Spring" becomes "spring".
            img.sprite = Load<Sprite>(name.ToLowerInvariant());
            var box = img.gameObject.Add<BoxCollider2D>();
            box.size = new Vector2(wd, h); box.isTrigger = trigger;
            return img;
        }

        static GameObject Rocket()
        {
            var rocket = Solid("Rocket", 40, 80, true).gameObject;
            rocket.Add<Rigidbody2D>().isKinematic = true;
            var flame = Image("Flame", rocket.transform, 0, -50, 30, 30);
            flame.gameObject.Add<DoodleJumpRocketFlame>();
            flame.gameObject.SetActive(false);
            return rocket;
        }

        static GameObject Enemy()
        {
            var enemy = Solid("Enemy", 90, 90, false).gameObject;
            // This shrinks the box from the 90 by 90 that Solid gave it to 70 by 70 inside the
            // image.
            enemy.GetComponent<BoxCollider2D>().size = new Vector2(70, 70);
            enemy.Add<Rigidbody2D>().isKinematic = true;
            enemy.Add<DoodleJumpEnemy>();
            return enemy;
        }

        static GameObject Bullet()
        {
            var bullet = Solid("Bullet", 10, 20, true).gameObject;
            bullet.Add<DoodleJumpBullet>();
            return bullet;
        }

        static GameObject Particles()
        {
            var p = Go("BrokenParticles", null, typeof(RectTransform), typeof(ParticleSystem));
            // The particles are removed after 1 second.
            p.Add<DoodleJumpDestroyAfterWait>().waitTime = 1f;
            return p;
        }

        static List<DoodleJumpColourUnit.PlatformColourData> Colours()
        {
            var l = new List<DoodleJumpColourUnit.PlatformColourData>();
            void C(DoodleJumpPlatformSegmentSystem.PlatformType t, float r, float g, float b) => l.Add(new DoodleJumpColourUnit.PlatformColourData { type = t, colour = new Color(r, g, b, 1) });
            C(DoodleJumpPlatformSegmentSystem.PlatformType.NORMAL, 0.4f, 0.8f, 0.3f);
            C(DoodleJumpPlatformSegmentSystem.PlatformType.MOVING, 0.3f, 0.6f, 1f);
            C(DoodleJumpPlatformSegmentSystem.PlatformType.BROKEN, 0.6f, 0.4f, 0.2f);
            C(DoodleJumpPlatformSegmentSystem.PlatformType.DISAPPEAR, 0.95f, 0.95f, 0.95f);
            C(DoodleJumpPlatformSegmentSystem.PlatformType.DISAPPEAR_BROKEN, 0.85f, 0.85f, 0.7f);
            C(DoodleJumpPlatformSegmentSystem.PlatformType.EXPLODE, 0.3f, 0.3f, 0.3f);
            return l;
        }

        /// <summary>Each enemy kind's look and box: a template whose position is where it sits on its platform
        /// (walkers stand on it, fliers hover above). The templates stay inactive, out of the physics.</summary>
        static List<DoodleJumpEnemy.EnemyCollisionAndSpriteInfo> EnemyReferences(Transform holder)
        {
            // The holder is switched off before any template is added, so their colliders never
            // become active.
            holder.gameObject.SetActive(false);
            var l = new List<DoodleJumpEnemy.EnemyCollisionAndSpriteInfo>();
            foreach (var kind in new[] { DoodleJumpEnemy.EnemyType.TROLL, DoodleJumpEnemy.EnemyType.SPIDER, DoodleJumpEnemy.EnemyType.WOLF,
                                         DoodleJumpEnemy.EnemyType.WASP, DoodleJumpEnemy.EnemyType.BIRD, DoodleJumpEnemy.EnemyType.BAT })
            {
                // This depends on the order of the EnemyType enum: WASP and every kind after it
                // fly. Reordering the enum changes which kinds hover.
                bool flies = kind >= DoodleJumpEnemy.EnemyType.WASP;
                string name = kind.ToString().ToLowerInvariant();
                var t = Rect(name, holder, 0, flies ? 150 : 45, 90, 70, typeof(BoxCollider2D));
                t.GetComponent<BoxCollider2D>().size = new Vector2(70, 60);
                // The sprite names follow the lowercased kind, for example "troll" and
                // "trollDead".
                l.Add(new DoodleJumpEnemy.EnemyCollisionAndSpriteInfo { type = kind, referenceTransform = t, enemySprite = Load<Sprite>(name), enemyDeathSprite = Load<Sprite>(name + "Dead") });
            }
            return l;
        }
    }
}
