// Jungle Frenzy (JungleFrenzy) in the GameBase shell, started from the hub: the countdown and the run (scrolling,
// ground, segments, signposts, speed), jumping, pickups, lives and game over, pause; and the rules under them.
using System;
using System.Linq;
using JungleFrenzy;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class JungleFrenzyTests : GameTest
    {
        static JungleFrenzy.GameManager Game => JungleFrenzy.GameManager.Instance;
        static GenerateLevel Level => Camera.main.GetComponent<GenerateLevel>();
        static Transform Tiger => Game.playerObj.transform;
        static Vector2 Velocity => Game.playerObj.GetComponent<Rigidbody2D>().velocity;
        /// <summary>
        /// The level moves by shifting this parent, so a falling x means it is scrolling left.
        /// </summary>
        static float Scroll => Level.gameElementParent.localPosition.x;

        /// <summary>From the hub: the game's play button, the shell's Play, and the countdown to "GO!".</summary>
        void StartRun(bool countdown = false)
        {
            Load("Games_Screen");
            D.Press("GameButton~Jungle Frenzy/PlayButton");
            D.Frames(30);
            D.Press("InstructionCanvas/PlayButton");
            if (countdown)
                foreach (var t in new[] { "3", "2", "1" }) Assert.True(D.Until(() => Driver.Text("CountdownText") == t, 90));
            Assert.True(D.Until(() => Game.started));
            // The text still reads "GO!" once the run has started.
            Assert.Equal("GO!", Game.countdownText.text);
        }

        /// <summary>Plays as a user watching the screen: from the ground, jumps when a danger on the running line
        /// (water, or a hazard when hazards is set) comes near; stops when done.</summary>
        bool Play(Func<bool> done, int maxFrames, bool hazards = true)
        {
            for (int f = 0; f < maxFrames && !done(); f++)
            {
                float x = Tiger.position.x;
                // A danger is an active obstacle with a collider, ahead within 260 units and below
                // head height + 60. With hazards false only water counts, so the player runs into
                // hazards.
                bool danger = Level.obstacleObjects.Any(o => o != null && o.activeInHierarchy && o.GetComponent<Collider2D>() != null
                    && (hazards || o.name.Contains("Water")) && o.transform.position.y < Tiger.position.y + 60
                    && o.transform.position.x > x && o.transform.position.x < x + 260);
                // Jumps only from the ground (no vertical speed); otherwise just one frame passes.
                if (danger && Velocity.y == 0f) D.KeyTap(KeyCode.Space); else D.Frames(1);
            }
            return done();
        }

        [Fact]
        public void CountdownThenTheLevelScrollsFasterWithGroundSegmentsAndASignpostEvery500()
        {
            StartRun(countdown: true);
            float start = Scroll;
            float lastGround = Level.groundObjects.Max(g => g.transform.localPosition.x);
            D.Frames(120);
            // Over 120 frames the level scrolls more than 600 units left.
            Assert.True(Scroll < start - 600);
            Assert.True(Level.groundObjects.Max(g => g.transform.localPosition.x) > lastGround);
            Assert.Contains(Level.platformObjects.Concat(Level.collectableObjects).Concat(Level.obstacleObjects), o => o.activeInHierarchy);

            Assert.True(Play(() => Driver.Text("DistanceText") == "500", 2600));
            int score = Game.pickupScore;
            // Passing the 500 signpost adds at least 500 to the pickup score.
            Assert.True(Play(() => Game.pickupScore >= score + 500, 400));
            // The distance is shown with a thousands separator.
            Assert.True(Play(() => Driver.Text("DistanceText") == "1,000", 2200));
            Assert.True(Level.moveSpeed > Level.minMoveSpeed);
            NoErrors();
        }

        [Fact]
        public void SpaceJumpsAgainInTheAirAndAClickBelowTheTopJumps()
        {
            StartRun();
            D.Frames(10);
            float ground = Tiger.position.y;
            D.KeyTap(KeyCode.Space);
            Assert.True(Velocity.y > 100);
            D.Frames(40);
            // Still in the air and rising slower, so the second Space is a jump in mid-air.
            Assert.True(Tiger.position.y > ground + 40 && Velocity.y < 60);
            D.KeyTap(KeyCode.Space);
            Assert.True(Velocity.y > 100);
            Assert.True(D.Until(() => Velocity.y == 0f, 400));

            // Clicks use screen coordinates from the bottom. y 1060 is in the top band and does
            // not jump; y 400 does.
            D.Click(new Vector2(960, 1060));
            Assert.Equal(0f, Velocity.y);
            D.Click(new Vector2(960, 400));
            Assert.True(Velocity.y > 100);
            NoErrors();
        }

        [Fact]
        public void CoinsAndGemsAddTheirValuesToTheScore()
        {
            StartRun();
            var gains = new System.Collections.Generic.List<int>();
            int last = 0;
            Play(() =>
            {
                if (Game.pickupScore != last) { gains.Add(Game.pickupScore - last); last = Game.pickupScore; }
                return gains.Contains(10) && gains.Contains(50);
            }, 1500);
            Assert.All(gains, g => Assert.Contains(g, new[] { 10, 50 }));
            Assert.True(D.Until(() => Driver.Text("HUD/ScoreText") == last.ToString(), 60));
            NoErrors();
        }

        [Fact]
        public void WaterAndAHazardTakeALifeEachAndFallingOffEndsTheRunWithItsScore()
        {
            StartRun();
            float ground = Tiger.position.y;
            // Doing nothing, the tiger falls into water: one life goes and it ends up below the
            // ground.
            Assert.True(D.Until(() => Game.lives == 2, 900));
            Assert.True(Tiger.position.y < ground - 50);
            D.Frames(1);
            Assert.Equal(Game.lifeFadedSprite, Game.livesImages[2].sprite);

            Assert.True(D.Until(() => State() == GameBase.InternalState.GameOver, 600));
            // The run ends once no lives are left and the tiger has dropped back past -0.55 of the
            // screen width.
            Assert.True(Game.lives <= 0 && Tiger.localPosition.x < Screen.width * -0.55f);
            Assert.Equal(Game.GetScore().ToString(), Driver.Text("GameOverCanvas/ScoreText").Split(' ').Last());

            D.Press("GameOverCanvas/RestartButton");
            Assert.Equal(3, Game.lives);
            // With only water avoided, the next life is lost to floor spikes under the tiger.
            Assert.True(Play(() => Game.lives == 2, 1500, hazards: false));
            Assert.Contains(Level.obstacleObjects, o => o.name.StartsWith("FloorSpikes") && Mathf.Abs(o.transform.position.x - Tiger.position.x) < 60);
            NoErrors();
        }

        [Fact]
        public void FallingBelowTheScreenWhileStillInvincibleEndsTheRun()
        {
            StartRun();
            Assert.True(D.Until(() => Game.lives == 2, 900));
            // Falling below the screen ends the run even while the tiger is still invincible after
            // a hit.
            Tiger.localPosition = new Vector3(Tiger.localPosition.x, -Screen.height - 100, 0);
            Assert.True(D.Until(() => State() == GameBase.InternalState.GameOver, 300));
            NoErrors();
        }

        [Fact]
        public void PauseHoldsTheRunAndResumeGoesOn()
        {
            StartRun();
            D.Frames(30);
            D.Press("GameplayCanvas/PauseButton");
            Assert.True(Game.paused);
            float x = Scroll, y = Tiger.position.y;
            D.Frames(60);
            Assert.Equal(x, Scroll);
            Assert.Equal("Paused", Driver.Text("PausedText"));
            D.Press("ResumeButton");
            D.Frames(10);
            Assert.False(Game.paused);
            Assert.True(Scroll < x);

            D.KeyTap(KeyCode.P);
            Assert.True(Game.paused);
            x = Scroll;
            D.Frames(30);
            Assert.Equal(x, Scroll);
            D.KeyTap(KeyCode.P);
            D.Frames(5);
            Assert.True(Scroll < x);
            NoErrors();
        }

        [Fact]
        public void TheScoreIsShortenedWithKAndM()
        {
            StartRun();
            // Additions pile up: 9999 shows in full; 9999 + 2346 = 12345 shows "12 K"; 12345 +
            // 12333333 = 12345678 shows "12 M".
            foreach (var (add, shown) in new[] { (9999, "9999"), (2346, "12 K"), (12333333, "12 M") })
            {
                Game.AddScore(1, add, 0f);
                Assert.True(D.Until(() => Driver.Text("HUD/ScoreText") == shown, 10), shown);
            }
        }

        [Fact]
        public void ALifePickupGivesBackALifeUpToTheMostAndAddsNoScore()
        {
            StartRun();
            // The D key takes a life here, so a life pickup has one to give back.
            D.KeyTap(KeyCode.D);
            Assert.Equal(2, Game.lives);
            Assert.True(Play(() => Level.collectableObjects.Count >= 6, 900));
            // Every collectable becomes a life pickup (type 3) worth 1.
            foreach (var c in Level.collectableObjects) { c.GetComponent<Collectable>().pickupType = 3; c.GetComponent<Collectable>().value = 1; }
            Assert.True(Play(() => Game.lives == 3, 600));
            Assert.Equal(Game.lifeSprite, Game.livesImages[2].sprite);
            int left = Level.collectableObjects.Count;
            Assert.True(Play(() => Level.collectableObjects.Count < left, 300));
            // At full lives another life pickup is used up but adds nothing: lives stay 3 and the
            // score stays 0.
            Assert.Equal(3, Game.lives);
            Assert.Equal(0, Game.pickupScore);
        }

        [Fact]
        public void APooledHazardPlaysItsSoundAgainWhenItComesBack()
        {
            StartRun();
            var buzz = ObjectPool.Instance.GetGameObjectFromType((int)ObjectTypes.Bees, new Vector3(800, 700, 0));
            var clip = buzz.GetComponent<SpriteSound>().sound;
            Assert.True(D.Until(() => SoundManager.Instance.IsSoundPlaying(clip), 10));
            buzz.transform.localPosition = new Vector3(-2000, 700, 0);
            // Leaving the screen on the left turns the hazard off and stops its sound.
            Assert.True(D.Until(() => !buzz.activeSelf && !SoundManager.Instance.IsSoundPlaying(clip), 10));

            ObjectPool.Instance.GetGameObjectFromType((int)ObjectTypes.Bees, new Vector3(-2000, 700, 0)).SetActive(false);
            // The pool hands back the same object, and its sound plays again.
            Assert.Same(buzz, ObjectPool.Instance.GetGameObjectFromType((int)ObjectTypes.Bees, new Vector3(800, 700, 0)));
            Assert.True(D.Until(() => SoundManager.Instance.IsSoundPlaying(clip), 10));
            NoErrors();
        }
    }
}
