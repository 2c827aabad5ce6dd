// Desert Rush in the shell and on its own scene: rolling across the lanes, reaching the hole, pickups, a bad
// cube ending the run, pausing and restarting. The stages are random, so the tests steer by where the hole and
// the pickups lie: pressing toward a cell of the stage's path always leads along the path to it.
using System;
using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DesertRushTests : GameTest
    {
        static DesertGame Game() => Camera.main.GetComponent<DesertGame>();
        static Transform Cube() => Game().player.transform;
        static (int, int) Cell(Transform t) => (Game().GetCoordIndexX(t.position.x), Game().GetCoordIndexY(t.position.y));

        void StartInShell()
        {
            GameBase.sceneToLoad = "DesertRush";
            Load("GameBase", 5);
            D.Press("InstructionCanvas/PlayButton");
        }

        /// <summary>Waits until the stage has grown in and the cube takes keys.</summary>
        void WaitForStage()
        {
            Assert.True(D.Until(() => Cube().localScale == Vector3.one * 0.75f && !Game().stageSystem.IsRemovingStage()));
            D.Frames(2);
        }

        void Roll(KeyCode key)
        {
            D.KeyTap(key);
            D.Frames(13);
        }

        /// <summary>The key that rolls the cube along the stage's path toward a cell of it: within a lane the
        /// cube climbs toward a wall beside it and sinks away from it.</summary>
        static KeyCode Toward((int, int) target, KeyCode left, KeyCode right)
        {
            var at = Cell(Cube());
            bool wallLeft = Game().stageSystem.IsStageBlockAtLocation(at.Item1 - 1, at.Item2);
            return (target.Item1 != at.Item1 ? target.Item1 < at.Item1 : wallLeft == target.Item2 > at.Item2) ? left : right;
        }

        /// <summary>Rolls toward a cell until the cube stands on it; returns the cells it passed.</summary>
        List<(int, int)> WalkTo(Func<(int, int)> target, KeyCode left = KeyCode.A, KeyCode right = KeyCode.D)
        {
            var visited = new List<(int, int)> { Cell(Cube()) };
            for (int i = 0; i < 20 && Cell(Cube()) != target(); i++)
            {
                Roll(Toward(target(), left, right));
                visited.Add(Cell(Cube()));
            }
            Assert.Equal(target(), Cell(Cube()));
            return visited;
        }

        /// <summary>The pickups the cube touched: each turns its collider off, and is put back in the pool later.</summary>
        static int Taken(List<Transform> pickups) => pickups.Count(p => !p.gameObject.activeSelf || !p.GetComponent<BoxCollider>().enabled);

        [Fact]
        public void TheArrowsRollTheCubeOneCellAPress()
        {
            StartInShell();
            WaitForStage();
            var start = Cell(Cube());
            Roll(Toward(Cell(Game().nextStageCube), KeyCode.LeftArrow, KeyCode.RightArrow));
            var now = Cell(Cube());
            Assert.NotEqual(start, now);
            Assert.True(Math.Abs(now.Item1 - start.Item1) <= 1 && Math.Abs(now.Item2 - start.Item2) <= 1);
            NoErrors();
        }

        [Fact]
        public void ReachingTheHoleScoresAPointAndBuildsTheNextStage()
        {
            StartInShell();
            WaitForStage();
            var pickups = Game().GetInPlayPickups().ToList();
            WalkTo(() => Cell(Game().nextStageCube));
            int taken = Taken(pickups);
            Assert.True(D.Until(() => Game().nextStageCube.position.z > 15f));
            Assert.True(D.Until(() => Game().GetPoints() == 2 + taken));
            Assert.False(Game().player.dead);
            Assert.Equal(GameBase.InternalState.Gameplay, State());
            NoErrors();
        }

        [Fact]
        public void APickupAddsAPointWithABlueOutline()
        {
            StartInShell();
            for (int stage = 0; stage < 6; stage++)
            {
                WaitForStage();
                var pickups = Game().GetInPlayPickups().ToList();
                if (pickups.Count > 0)
                {
                    var nearest = Cell(pickups.OrderBy(p => Math.Abs(Cell(p).Item1 - Cell(Cube()).Item1)).First());
                    int points = Game().GetPoints();
                    WalkTo(() => nearest);
                    Assert.InRange(Taken(pickups), 1, pickups.Count);
                    Assert.True(D.Until(() => Game().scoreNumber.outlineColor == new Color(98f / 255f, 175f / 255f, 205f / 255f)));
                    Assert.True(D.Until(() => Game().GetPoints() == points + Taken(pickups)));
                    NoErrors();
                    return;
                }
                WalkTo(() => Cell(Game().nextStageCube));
                Assert.True(D.Until(() => Game().nextStageCube.position.z > 15f));
            }
            Assert.Fail("no stage held a pickup");
        }

        [Fact]
        public void ABadCubeEndsTheRunWithTheScoreOnItsOwnScene()
        {
            Load("DesertRush");
            Assert.True(D.Until(() => Game().player.dead, 600));
            Assert.False(Game().started);
            Assert.True(D.Get("DesertCanvas/GameOver").activeSelf);
            Assert.Equal("SCORE: 1", Driver.Text("GameOver/GameOverPanel/Score"));
            Assert.Equal(5, UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == "GreenCubes"));
            NoErrors();
        }

        [Fact]
        public void PauseStopsTheWallUntilResumed()
        {
            StartInShell();
            WaitForStage();
            D.Press("PauseButton");
            Assert.True(D.Get("PauseElements").activeInHierarchy);
            float z = Game().nextStageCube.position.z;
            D.Frames(30);
            Assert.Equal(z, Game().nextStageCube.position.z);

            D.KeyTap(KeyCode.P);
            Assert.False(Game().paused);
            Assert.False(GameBase.Instance.IsPaused());
            Assert.True(Game().nextStageCube.position.z < z);
            NoErrors();
        }

        [Fact]
        public void RestartAfterTheRunStartsAFreshOne()
        {
            StartInShell();
            Assert.True(D.Until(() => State() == GameBase.InternalState.GameOver, 600));
            Assert.Equal("Score: 1", Driver.Text("ScoreText"));
            D.Press("RestartButton");
            Assert.Equal(GameBase.InternalState.Gameplay, State());
            Assert.True(Game().started);
            Assert.False(Game().player.dead);
            Assert.Equal(1, Game().GetPoints());
            WaitForStage();
            Assert.True(Game().nextStageCube.position.z > 10f);
            NoErrors();
        }

        // ---- the rules the jobs rest on -------------------------------------------------------------------

        [Fact]
        public void BothKeysTogetherCancelOutAndTheLastLaneStopsTheCube()
        {
            StartInShell();
            WaitForStage();
            var start = Cell(Cube());
            Input.SimulateKey(KeyCode.A, true);
            Input.SimulateKey(KeyCode.D, true);
            D.Frames(15);
            Input.SimulateKey(KeyCode.A, false);
            Input.SimulateKey(KeyCode.D, false);
            Assert.Equal(start, Cell(Cube()));

            // Lane 0 is empty in every layout, so the path ends on the ground there.
            WalkTo(() => (0, 0));
            Roll(KeyCode.A);
            Assert.Equal((0, 0), Cell(Cube()));
            Assert.Equal(-2.625f, Cube().position.x, 3);
            NoErrors();
        }
    }
}
