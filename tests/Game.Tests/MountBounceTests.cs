// Mount Bounce (the DoodleJump scripts): the jobs played from the keys, the mouse and the debug panel, then the
// rules they rest on (platform and spring bounces, breaking platforms, stomp against side hit).
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Kind = DoodleJumpPlatformSegmentSystem.PlatformType;

namespace Game.Tests
{
    public class MountBounceTests : GameTest
    {
        DoodleJumpGame game;
        /// <summary>
        /// Unity's == treats a destroyed component as null, so a game destroyed by a scene load is
        /// looked up again.
        /// </summary>
        DoodleJumpGame Game => game != null ? game : game = Camera.main?.GetComponent<DoodleJumpGame>();
        Transform Hero => Game.player.transform;
        Rigidbody2D Body => Game.player.GetComponent<Rigidbody2D>();

        void Play(bool debug = false)
        {
            MCP.isDebug = debug;
            // Seeding before the load repeats the same platform layout on every run.
            UnityEngine.Random.InitState(7);
            Load("MountBounce");
        }

        /// <summary>Seconds until the player comes down to height y (NaN if its jump never gets there).</summary>
        float Down(float y)
        {
            // Takes the later root of y0 + vy*t - g*t*t/2 = y. With vy = 0, g = 100 and 50 to
            // fall, sqrt(2*100*50) = 100, so the result is 1 s. A height above the top of the jump
            // makes the root negative, and Sqrt returns NaN.
            float g = 9.81f * Body.gravityScale, vy = Body.velocity.y;
            return (vy + Mathf.Sqrt(vy * vy + 2 * g * (Hero.localPosition.y - y))) / g;
        }

        /// <summary>A move of dx to the right, made the short way round the wrapping edges.</summary>
        static float Wrap(float dx) => Math.Abs(dx) > 645 ? -Math.Sign(dx) * (1290 - Math.Abs(dx)) : dx;

        /// <summary>
        /// The width wraps at 1290. A dx of 1000 becomes -290, going left across the edge, and any
        /// dx within 645 is kept as it is.
        /// </summary>
        float Dx(float x) => Wrap(x - Hero.localPosition.x);

        /// <summary>Whether the player, at full sideways speed, can be over the platform while still 100 above it
        /// (50 above the height it lands at, in time to take what stands on it).</summary>
        bool Reachable(Transform p) => p.gameObject.activeInHierarchy && Math.Abs(Dx(p.localPosition.x)) < 175 * Down(p.localPosition.y + 100) + 40;

        /// <summary>Plays as a user would: at each bounce picks, of the whole platforms it can still land on, the
        /// highest (or the best by rank), holds A or D toward it and the other key to brake, until done.</summary>
        bool Steer(Func<bool> done, int maxFrames, Func<Transform, float> rank = null)
        {
            Transform target = null;
            float lastVy = 0;
            // Stops when done, when the player dies, or after maxFrames, whichever comes first.
            for (int i = 0; i < maxFrames && !done() && !Game.GameDeathTriggered(); i++)
            {
                float vy = Body.velocity.y, vx = Body.velocity.x;
                // Picks a new target when there is none, when the target has gone, when the jump
                // can no longer come down to 50 above it (NaN), or when a new bounce starts, that
                // is, when vertical speed rises above 100 from zero or below.
                if (target == null || !target.gameObject.activeInHierarchy || float.IsNaN(Down(target.localPosition.y + 50)) || (vy > 100 && lastVy <= 0))
                    target = Game.GetUsedPlatforms().Where(t => !t.name.Contains("Broken") && Reachable(t)).OrderByDescending(rank ?? (t => t.localPosition.y)).FirstOrDefault();
                lastVy = vy;
                float dx = target != null ? Dx(target.localPosition.x) : 0;
                // Farther than 15 from the target, the key toward it is held. Within 15, the key
                // against any sideways speed over 20 is held to brake. With no target dx is 0, so
                // it only brakes.
                Input.SimulateKey(KeyCode.D, Math.Abs(dx) > 15 ? dx > 0 : vx < -20);
                Input.SimulateKey(KeyCode.A, Math.Abs(dx) > 15 ? dx < 0 : vx > 20);
                D.Frames(1);
            }
            // Both keys are released so that no later step starts with one held down.
            Input.SimulateKey(KeyCode.D, false);
            Input.SimulateKey(KeyCode.A, false);
            D.Frames(1);
            return done();
        }

        /// <summary>An active object on the game canvas by its name, before any "~" or ":" suffix.</summary>
        Transform Live(string name) => Game.gameCanvas.transform.Cast<Transform>().FirstOrDefault(t => t.name.Split('~', ':')[0] == name && t.gameObject.activeInHierarchy);

        Transform Holding(string pickup) => Game.GetUsedPlatforms().FirstOrDefault(p => p.Find(pickup) != null);

        // ---- jobs ----------------------------------------------------------------------------------

        [Fact]
        public void Play_MovesWrapsBouncesAndScoresWithHeight()
        {
            Play();
            Assert.True(D.Until(() => Body.velocity.y > 100, 300), "the first landing bounces");
            Assert.True(Steer(() => Game.GetPoints() > 150, 6000), "climbing raises the score");
            Assert.Equal(Game.GetPoints().ToString(), Player.Driver.Text("ScoreArea/ScoreNumber"));
            Assert.True(Game.GetPlatformMovingMultiplier() > DoodleJumpGame.STARTING_PLATFORM_MOVING_MULTIPLIER, "platforms speed up with the points");
            D.KeyDown(KeyCode.RightArrow);
            Assert.True(D.Until(() => Hero.localPosition.x < -600, 600), "the right arrow moves right and wraps to the left edge");
            // Without debug mode the debug button is absent.
            Assert.Null(Player.Driver.Text("DebugButton/Text"));
            NoErrors();
        }

        [Fact]
        public void Shoot_ClickAndSpaceFireAndABulletDropsTheEnemy()
        {
            Play(debug: true);
            D.Click(new Vector2(960, 400));
            Assert.NotNull(Live("Bullet"));
            D.Press("DebugButton");
            // Entry 0 adds a troll, and entry 5 in the debug test adds a bat, as the asserts show.
            D.Select("EnemyDropdown", 0);
            D.Press("AddEnemyButton");
            D.Press("DebugPanel/CloseButton");
            var enemy = Live("NormalEnemy").GetComponent<DoodleJumpEnemy>();
            Assert.Equal(DoodleJumpEnemy.EnemyType.TROLL, enemy.enemyType);
            var at = enemy.transform.localPosition;
            // Fires every tenth frame while within 30 of the enemy's x, and is done once the
            // enemy's HP is 0.
            Func<bool> hit = () => { Input.SimulateKey(KeyCode.Space, Math.Abs(Dx(at.x)) < 30 && Time.frameCount % 10 == 0); return enemy.GetHP() == 0; };
            // More than 500 below the enemy it climbs by height. Nearer, it prefers the platform
            // closest to the enemy's x, measured across the wrap.
            Func<Transform, float> under = t => at.y - Hero.localPosition.y > 500 ? t.localPosition.y : -Math.Abs(Wrap(t.localPosition.x - at.x));
            Assert.True(Steer(hit, 9000, under), "climbing under it, a bullet hits it");
            D.Frames(60);
            Assert.True(enemy.transform.localPosition.y < at.y - 50, "the dead enemy falls");
            NoErrors();
        }

        [Fact]
        public void Pickups_ShieldAndRocketAreTakenAndTheRocketFlies()
        {
            Play(debug: true);
            var shield = Add("AddShieldButton", "Shield");
            // A rank of 1e6 puts the pickup's platform above any real height.
            Assert.True(Steer(() => Game.player.IsShieldApplied(), 9000, t => t == shield ? 1e6f : t.localPosition.y), "the shield is picked up");
            Assert.Equal(new Vector3(2, 2, 1), Game.gameCanvas.transform.Find("Shield").localScale);
            var rocket = Add("AddRocketButton", "Rocket");
            Assert.True(Steer(() => Game.player.IsRocketApplied(), 9000, t => t == rocket ? 1e6f : t.localPosition.y), "the rocket is picked up");
            // Allows 120 frames to reach an upward speed of 424.
            Assert.True(D.Until(() => Body.velocity.y >= 424, 120), "it lifts at full speed");
            Assert.True(Game.gameCanvas.transform.Find("Rocket/Flame").gameObject.activeSelf);
            Assert.True(D.Until(() => !Game.player.IsRocketApplied(), 500), "the flight ends after 7 s");
            Assert.True(Game.player.GetComponent<BoxCollider2D>().enabled);
            NoErrors();
        }

        /// <summary>Presses a debug panel button and returns the platform that now holds the pickup.</summary>
        Transform Add(string button, string pickup)
        {
            D.Press("DebugButton");
            D.Press(button);
            D.Press("DebugPanel/CloseButton");
            return Holding(pickup);
        }

        [Fact]
        public void Fall_BelowEveryPlatformShowsTheScore()
        {
            Play();
            Steer(() => Game.GetPoints() > 40, 6000);
            // Holding A alone carries the player off the platforms until it falls. A stays down
            // until KeyUp.
            D.KeyDown(KeyCode.A);
            Assert.True(D.Until(() => Game.gameOverPanel.gameObject.activeInHierarchy, 20000));
            Assert.Equal("SCORE: " + Game.GetPoints(), Player.Driver.Text("GameOverPanel/Score"));
            Assert.True(Game.GetPoints() > 40);
            NoErrors();
        }

        [Fact]
        public void Pause_FreezesResumesAndRestarts()
        {
            Play();
            D.Frames(60);
            // P and Escape both open the pause panel.
            D.KeyTap(KeyCode.P);
            var at = Hero.localPosition;
            D.Frames(30);
            Assert.Equal(at, Hero.localPosition);
            Assert.Equal("PAUSED", Player.Driver.Text("PausePanel/PausedText"));
            D.Press("ResumeButton");
            D.Frames(10);
            Assert.NotEqual(at, Hero.localPosition);
            Steer(() => Game.GetPoints() > 30, 6000);
            D.KeyTap(KeyCode.Escape);
            D.Press("PausePanel/RestartButton");
            Assert.False(Game.paused);
            Assert.Null(Player.Driver.Text("PausePanel/PausedText"));
            Assert.Equal("0", Player.Driver.Text("ScoreArea/ScoreNumber"));
            // Restart unpauses the game, resets the score to 0 and puts the player back at the
            // bottom.
            Assert.True(Hero.localPosition.y < -100, "the player starts again at the bottom");
            NoErrors();
        }

        [Fact]
        public void Debug_PanelAddsTheChosenEnemyARocketAndAShield()
        {
            Play(debug: true);
            D.Press("DebugButton");
            Assert.True(Game.paused);
            D.Select("EnemyDropdown", 5);
            D.Press("AddEnemyButton");
            D.Press("AddRocketButton");
            D.Press("AddShieldButton");
            D.Press("DebugPanel/CloseButton");
            Assert.False(Game.paused);
            Assert.Equal(DoodleJumpEnemy.EnemyType.BAT, Live("MovingEnemy").GetComponent<DoodleJumpEnemy>().enemyType);
            Assert.NotNull(Holding("Rocket"));
            Assert.NotNull(Holding("Shield"));
            NoErrors();
        }

        [Fact]
        public void Hosted_PlaysPausesAndFallsToTheShellsGameOver()
        {
            UnityEngine.Random.InitState(7);
            Load("Games_Screen");
            // Moves the game list to Mount Bounce before its play button is pressed.
            D.Press("RightArrow");
            D.Frames(60);
            D.Press("GameButton~Mount Bounce/PlayButton");
            Assert.True(D.Until(() => Player.Driver.Text("TitleText") == "Mount Bounce"));
            Assert.False(D.Get("GameEventSystem").activeSelf);
            D.Press("InstructionCanvas/PlayButton");
            Assert.True(Steer(() => Game.GetPoints() > 40, 6000), "climbing scores");
            D.Press("GameplayCanvas/PauseButton");
            var at = Hero.localPosition;
            D.Frames(30);
            Assert.Equal(at, Hero.localPosition);
            D.Press("PauseElements/ResumeButton");
            Assert.False(Game.paused);
            D.KeyDown(KeyCode.A);
            Assert.True(D.Until(() => State() == GameBase.InternalState.GameOver, 20000));
            // The shell writes "Score: " where the standalone panel writes "SCORE: ".
            Assert.Equal("Score: " + Game.GetPoints(), Player.Driver.Text("GameOverCanvas/ScoreText"));
            // A has been held since the fall. Releasing it keeps the restarted game from starting
            // with the key down.
            D.KeyUp(KeyCode.A);
            D.Press("GameOverCanvas/RestartButton");
            Assert.Equal(GameBase.InternalState.Gameplay, State());
            Assert.True(Game.started && !Game.player.dead);
            Assert.Equal("0", Player.Driver.Text("ScoreArea/ScoreNumber"));
            NoErrors();
        }

        // ---- rules ---------------------------------------------------------------------------------

        /// <summary>A platform of the kind, laid by the segment system just under the falling player.</summary>
        Transform Under(Kind kind, float x = 0, float below = 60, DoodleJumpEnemy.EnemyType enemy = DoodleJumpEnemy.EnemyType.NOTHING)
        {
            // Takes a pooled platform and places it below the player, so the player's fall meets
            // it next.
            var p = Game.GetPlatformFromPool();
            Game.platformSegmentSpawnSystem.SetUpPlatform(p, kind, new Vector3(x, Hero.localPosition.y - below, 0), 0, enemy);
            return p;
        }

        [Theory]
        [InlineData(Kind.NORMAL, 150, true)]
        [InlineData(Kind.NORMAL_WITH_SPRING, 330, true)]
        [InlineData(Kind.BROKEN, 0, false)]
        [InlineData(Kind.DISAPPEAR, 150, false)]
        public void Landing_BouncesBySpringBreaksOrDisappears(Kind kind, float bounce, bool stays)
        {
            Play();
            var platform = Under(kind);
            var spring = platform.Find("Spring");
            // Shifts the platform by the spring's offset so that the spring, not the platform's
            // centre, sits at x 0.
            if (spring != null) platform.localPosition -= new Vector3(spring.localPosition.x, 0, 0);
            // The platform vanishing or the player moving up both mean the landing has happened.
            Assert.True(D.Until(() => !platform.gameObject.activeSelf || Body.velocity.y > 0, 120));
            D.Frames(1);
            // Expected upward speeds are 150 for normal and disappearing platforms, 330 with a
            // spring and 0 for a broken one, with 10 of slack below.
            Assert.InRange(Body.velocity.y, bounce - 10, bounce);
            Assert.Equal(stays, platform.gameObject.activeSelf);
            // Broken particles appear exactly when the platform is gone.
            Assert.Equal(!stays, Live("BrokenParticles") != null);
            NoErrors();
        }

        [Fact]
        public void Enemy_StompedFromAboveDiesAndBounces()
        {
            Play();
            // The wolf stands on a platform 150 below, so the player falls onto it from above.
            Under(Kind.NORMAL_WITH_STATIC_ENEMY, 0, 150, DoodleJumpEnemy.EnemyType.WOLF);
            var wolf = Live("NormalEnemy").GetComponent<DoodleJumpEnemy>();
            Assert.True(D.Until(() => wolf.GetHP() == 0, 120));
            Assert.True(Body.velocity.y > 100);
            Assert.False(Game.GameDeathTriggered());
            NoErrors();
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Enemy_TouchedFromTheSideKillsUnlessShielded(bool shielded)
        {
            Play();
            Game.player.shieldApplied = shielded;
            // The wolf at x 120, 45 below, is met from the side while D is held.
            Under(Kind.NORMAL_WITH_STATIC_ENEMY, 120, 45, DoodleJumpEnemy.EnemyType.WOLF);
            D.KeyDown(KeyCode.D);
            Assert.Equal(!shielded, D.Until(Game.GameDeathTriggered, 120));
            // A side touch never lowers the enemy's HP, shielded or not.
            Assert.True(Live("NormalEnemy").GetComponent<DoodleJumpEnemy>().GetHP() > 0);
            NoErrors();
        }
    }
}
