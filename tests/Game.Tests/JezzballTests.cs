// SpikeBall (Jezzball) in the GameBase shell: walls built by swipes, closed areas covered, levels completed and
// lost, pause, and the debug panel; then the rules under them: covering and percent, the broken wall, the target.
using System.Linq;
using Jezzball;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class JezzballTests : GameTest
    {
        static Ball[] Balls() => Object.FindObjectsOfType<Ball>();
        static Wall[] Walls() => Object.FindObjectsOfType<Wall>();
        static GameManager Manager() => Object.FindObjectOfType<GameManager>();

        /// <summary>The number two digit images show (their sprites are named after the digits).</summary>
        int Digits(string tens, string ones) => int.Parse(D.Get(tens).GetComponent<Image>().sprite.name + D.Get(ones).GetComponent<Image>().sprite.name);
        int Percent() => Digits("PercentTens", "PercentOnes");
        int Lives() => int.Parse(D.Get("LivesOnes").GetComponent<Image>().sprite.name);

        void StartFirstLevel()
        {
            GameBase.sceneToLoad = "Jezzball";
            Load("GameBase", 5);
            D.Press("InstructionCanvas/PlayButton");
        }

        /// <summary>Swipes from a screen point: along x builds a horizontal pair, along y a vertical one.</summary>
        void Swipe(Vector2 from, bool vertical) => D.Drag(new[] { from, from + (vertical ? new Vector2(0, 60) : new Vector2(60, 0)) }.ToList());

        /// <summary>How far from a ball's centre a ray starts clear of its own collider.</summary>
        static float Reach(Ball ball) => ball.GetComponent<CircleCollider2D>().radius + 1;

        void WaitForWalls() => Assert.True(D.Until(() => Walls().All(w => w.animComplete), 600));

        /// <summary>Walls the ball off from the larger part behind it, on an axis it will not come back along while
        /// the walls grow, until the level is over.</summary>
        void CloseInTheBall()
        {
            for (int n = 0; n < 30 && Manager().started; n++)
            {
                WaitForWalls();
                var ball = Balls()[0];
                Vector2 p = ball.transform.position;
                float r = Reach(ball);
                Vector2 pick = Vector2.zero;
                float best = 60;
                for (int i = 0; i < 2; i++)
                {
                    var ahead = new Vector2(i == 0 ? Mathf.Sign(ball.currentDir.x) : 0, i == 1 ? Mathf.Sign(ball.currentDir.y) : 0);
                    float behind = Physics2D.Raycast(p - ahead * r, -ahead).distance;
                    float back = 2 * Physics2D.Raycast(p + ahead * r, ahead).distance / (Mathf.Abs(ball.currentDir[i]) * Ball.speed);
                    if (behind > best && back > 3) { best = behind; pick = ahead; }
                }
                if (pick == Vector2.zero) { D.Frames(15); continue; }
                Swipe(p - pick * 40, pick.x != 0);
            }
            Assert.True(D.Until(() => State() == GameBase.InternalState.GameOver));
        }

        /// <summary>Starts a pair across the ball's way, ahead of it and to the side it moves away from, so that one
        /// growing wall crosses its path, and waits until a wall breaks.</summary>
        void WallInFrontOfTheBall()
        {
            int walls = Walls().Length;
            for (int n = 0; n < 30; n++, D.Frames(10))
            {
                var ball = Balls()[0];
                Vector2 p = ball.transform.position, v = ball.currentDir;
                var ahead = Mathf.Abs(v.x) > Mathf.Abs(v.y) ? new Vector2(Mathf.Sign(v.x), 0) : new Vector2(0, Mathf.Sign(v.y));
                var side = ahead.x != 0 ? new Vector2(0, Mathf.Sign(v.y)) : new Vector2(Mathf.Sign(v.x), 0);
                if (Physics2D.Raycast(p + ahead * Reach(ball), ahead).distance < 100) continue;
                Swipe(p + ahead * (Reach(ball) + 35) - side * 60, ahead.x != 0);
                Assert.True(D.Until(() => Walls().Length < walls + 2, 300));
                D.Frames(2);
                return;
            }
            Assert.Fail("the ball never ran free");
        }

        [Fact]
        public void WallsCloseInTheBallAndPastTheTargetTheNextLevelsComeWithMoreBalls()
        {
            StartFirstLevel();
            Assert.Equal(GameBase.InternalState.Gameplay, State());
            Assert.Single(Balls());
            Vector3 start = Balls()[0].transform.position;
            D.Frames(30);
            Assert.NotEqual(start, Balls()[0].transform.position);
            Assert.Equal(70, Digits("TargetTens", "TargetOnes"));

            CloseInTheBall();
            Assert.True(Percent() >= 70);
            Assert.False(GameBase.Instance.levelFailed);
            Assert.Equal("Level complete", Driver.Text("ResultText"));
            D.Press("NextButton");
            Assert.Equal(2, Digits("LevelTens", "LevelOnes"));
            Assert.Single(Balls());
            CloseInTheBall();
            D.Press("NextButton");
            Assert.Equal(3, Digits("LevelTens", "LevelOnes"));
            Assert.Equal(2, Balls().Length);
            Assert.Equal(0, Percent());
            NoErrors();
        }

        [Fact]
        public void ABallBreakingAGrowingWallCostsALifeAndNoLivesEndTheGame()
        {
            StartFirstLevel();
            Assert.Equal(3, Lives());
            WallInFrontOfTheBall();
            Assert.Equal(2, Lives());
            WaitForWalls();
            WallInFrontOfTheBall();
            WaitForWalls();
            WallInFrontOfTheBall();
            Assert.True(D.Until(() => State() == GameBase.InternalState.GameOver));
            Assert.Equal(0, Lives());
            Assert.True(GameBase.Instance.levelFailed);
            Assert.Equal("Level failed", Driver.Text("ResultText"));
            NoErrors();
        }

        [Fact]
        public void PauseStopsBallsAndWallsAndResumeGoesOn()
        {
            StartFirstLevel();
            Assert.False(D.Get("Debug").activeInHierarchy);
            Swipe(new Vector2(300, 500), true);
            D.Press("PauseButton");
            Assert.True(D.Get("PauseElements").activeInHierarchy);
            Vector3 ball = Balls()[0].transform.position;
            float wall = ((RectTransform)Walls()[0].transform).sizeDelta.y;
            D.Frames(60);
            Assert.Equal(ball, Balls()[0].transform.position);
            Assert.Equal(wall, ((RectTransform)Walls()[0].transform).sizeDelta.y);

            D.Press("ResumeButton");
            Assert.False(D.Get("PauseElements").activeInHierarchy);
            D.Frames(10);
            Assert.NotEqual(ball, Balls()[0].transform.position);
            Assert.NotEqual(wall, ((RectTransform)Walls()[0].transform).sizeDelta.y);
            NoErrors();
        }

        [Fact]
        public void WhileDebugTheSlidersSetSpeedsAndSizeAndInvincibleKeepsTheLives()
        {
            MCP.isDebug = true;
            StartFirstLevel();
            D.Slider("WallSpeed/Slider", 50);
            Assert.Equal(500f, Wall.speed);
            Assert.Equal("WALL SPEED: 500.00", Driver.Text("WallSpeed/Label"));
            D.Slider("BallSize/Slider", 8);
            Assert.Equal(40f, ((RectTransform)Balls()[0].transform).sizeDelta.x);
            D.Slider("BallSpeed/Slider", 0);
            Vector3 ball = Balls()[0].transform.position;
            D.Frames(10);
            Assert.Equal(ball, Balls()[0].transform.position);
            D.Press("MoreBalls");
            Assert.Equal("BALLS: 2", Driver.Text("NoOfBalls"));

            D.Slider("BallSpeed/Slider", 5);
            D.Toggle("InvincibleToggle", true);
            WallInFrontOfTheBall();
            Assert.Equal(3, Lives());
            NoErrors();
        }

        [Fact]
        public void OnlyClosedAreasWithoutABallAreCoveredAndTheyCountTowardsThePercent()
        {
            StartFirstLevel();
            // The ball starts mid-pitch; pairs at either side close off the two outer strips, in cells of 20 units
            // on the 1600 by 800 pitch: 17 and 12 columns covered, and the two wall columns.
            Swipe(new Vector2(500, 300), true);
            Swipe(new Vector2(1500, 300), true);
            WaitForWalls();
            D.Frames(2);
            var covers = D.Get("Covers").transform.Cast<RectTransform>().OrderBy(c => c.position.x).ToArray();
            Assert.Equal(new[] { 340f, 240f }, covers.Select(c => c.sizeDelta.x));
            Assert.Equal(38, Percent());

            // A start in a covered part builds nothing.
            Swipe(new Vector2(300, 300), false);
            Assert.Equal(4, Walls().Length);
            NoErrors();
        }

        [Fact]
        public void OnlyAGrowingWallBreaksAndOnlyPastTheTargetTheLevelCompletes()
        {
            StartFirstLevel();
            Swipe(new Vector2(300, 500), true);
            WaitForWalls();
            // The finished walls stand when a ball meets them.
            var ball = Balls()[0];
            ball.transform.position = new Vector3(350, 500, 0);
            ball.currentDir = new Vector3(-1, 0, 0);
            D.Frames(60);
            Assert.Equal(2, Walls().Length);
            Assert.Equal(3, Lives());

            Manager().UpdatePercent(70);
            D.Frames(200);
            Assert.Equal(GameBase.InternalState.Gameplay, State());
            Manager().UpdatePercent(71);
            Assert.True(D.Until(() => State() == GameBase.InternalState.GameOver));
            Assert.False(GameBase.Instance.levelFailed);
            NoErrors();
        }
    }
}
