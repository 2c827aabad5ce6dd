// Platform Planet in the GameBase shell: dropping slabs with a click, the overhang that breaks off, the
// accuracy score, the widening after a streak of accurate drops, a miss ending the game, saucers past a tall
// stack, pause and the dev panel's settings.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Lengths are measured along z. A full slab is 2 wide, so an overhang o leaves 2 - o.
    /// </summary>
    public class PlatformPlanetTests : GameTest
    {
        /// <summary>A point on the scene clear of the shell's buttons (the pause menu's sit in the middle).</summary>
        static readonly Vector2 Spot = new Vector2(1400, 300);

        public PlatformPlanetTests()
        {
            // The slabs keep the edge particles' prefab in a static, which outlives the engine of another test.
            typeof(Slab).GetField("particlePrefab", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // The shell loads the scene named here, so it is set before GameBase is loaded.
            GameBase.sceneToLoad = "PlatformPlanet";
            Load("GameBase", 5);
        }

        static PlatformPlanetGameManager Gm() => UnityEngine.Object.FindObjectOfType<PlatformPlanetGameManager>();
        /// <summary>
        /// Slabs come in hierarchy order, so the last one is moving and the one before it is the
        /// slab it lands on.
        /// </summary>
        static List<Slab> Slabs() => Gm().stackHolder.GetComponentsInChildren<Slab>().ToList();
        static Slab Top() => Slabs().Last();
        static List<Transform> Pieces() => Gm().pieceHolder.Cast<Transform>().ToList();

        void Play() => D.Press("InstructionCanvas/PlayButton");

        static float LastAccuracy()
        {
            // accuracyList is private and read by reflection. Last() throws on an empty list, so
            // this is only called after a drop.
            var list = (List<float>)typeof(PlatformPlanetGameManager).GetField("accuracyList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Gm());
            return list.Last();
        }

        /// <summary>Waits until the moving slab is about to pass `target` off the slab below and clicks, so that it
        /// stops within a frame's travel of it.</summary>
        void DropAt(float target)
        {
            var s = Slabs();
            // Needs the moving slab and one below it, so it is only called after Play.
            Slab slab = s[s.Count - 1], below = s[s.Count - 2];
            // Only one axis moves, so the offset along the path is the sum of the x and z offsets.
            float Offset() { var o = slab.transform.position - below.transform.position; return o.x + o.z; }
            float last = Offset();
            Assert.True(D.Until(() =>
            {
                // ahead is the distance still to go to target, signed by the direction the slab is
                // moving. While the slab stands still Math.Sign gives 0, so the wait goes on.
                float now = Offset(), ahead = (target - now) * Math.Sign(now - last);
                last = now;
                // Clicking 0.04 to 0.1 short of the target puts the stop within a frame's travel
                // of it.
                return ahead >= 0.04f && ahead < 0.1f;
            }));
            D.Click(Spot);
            // The click must stop the slab in the same frame.
            Assert.False(slab.isMoving);
        }

        [Fact]
        public void AClickDropsTheSlabTheOverhangBreaksOffAndTheAccuracyScores()
        {
            Play();
            Assert.Equal(2, Slabs().Count);
            var below = Slabs()[0].transform.position;
            DropAt(0.5f);
            // Accuracy is 100 * (1 - o / 2) for an overhang o. An accuracy of 75 gives o = 0.5.
            float accuracy = LastAccuracy(), o = 2 * (1 - accuracy / 100);
            // Stopping within a frame's travel of 0.5 keeps o between 0.4 and 0.6.
            Assert.InRange(o, 0.4f, 0.6f);
            var kept = Slabs()[1].transform;

            // The kept part is the overlap, from below.z + o - 1 to below.z + 1. For o = 0.5 it is
            // 1.5 wide, centred 0.25 past the slab below.
            Assert.Equal(2 - o, kept.localScale.z, 3);
            Assert.Equal(below.z + o / 2, kept.position.z, 3);
            var piece = Assert.Single(Pieces());
            // The overhang runs from below.z + 1 to below.z + 1 + o. For o = 0.5 it is 0.5 wide,
            // centred 1.25 past the slab below, and falls under physics.
            Assert.Equal(o, piece.localScale.z, 3);
            Assert.Equal(below.z + o / 2 + 1, piece.position.z, 3);
            Assert.NotNull(piece.GetComponent<Rigidbody>());

            // The score adds the accuracy, cut to a whole number.
            Assert.Equal((int)accuracy, Gm().GetScore());
            D.Frames(60);
            Assert.Equal("Score: " + accuracy.ToString("F0"), Driver.Text("ScoreText"));
            Assert.Equal("Accuracy: " + accuracy, Driver.Text("AccuracyText"));
            Assert.Equal("1", Driver.Text("HeightText"));
            Assert.Equal(3, Slabs().Count);
            Assert.True(Top().isMoving);
            // The next slab takes the size of what was kept.
            Assert.Equal(kept.localScale, Top().transform.localScale);
            NoErrors();
        }

        [Fact]
        public void FourAccurateDropsInARowWidenTheSlab()
        {
            Play();
            // This drop leaves an overhang o, so the widening below is measured against 2 - o.
            DropAt(0.5f);
            float o = 2 * (1 - LastAccuracy() / 100);
            // Three drops near 0 stay accurate; they neither widen the slab nor break off a piece.
            for (int i = 0; i < 3; i++)
            {
                DropAt(0);
                Assert.Equal(2 - o, Slabs()[Slabs().Count - 2].transform.localScale.z, 3);
            }
            Assert.Single(Pieces());
            // The fourth accurate drop in a row adds 0.4. For o = 0.5 the slab goes from 1.5 to
            // 1.9, and the next slab takes that width.
            DropAt(0);
            Assert.Equal(2.4f - o, Slabs()[Slabs().Count - 2].transform.localScale.z, 3);
            Assert.Single(Pieces());
            Assert.Equal(2.4f - o, Top().transform.localScale.z, 3);
            NoErrors();
        }

        [Fact]
        public void AMissEndsTheGame()
        {
            Play();
            var slab = Top();
            // A click straight after Play stops the slab far enough off to miss the one below.
            D.Click(Spot);
            Assert.NotNull(slab.GetComponent<Rigidbody>());
            Assert.True(Gm().gameIsOver);
            // A miss adds no slab, and the later click adds none either.
            Assert.Equal(2, Slabs().Count);
            float y = slab.transform.position.y;
            D.Frames(30);
            Assert.True(slab.transform.position.y < y - 0.5f);
            D.Click(Spot);
            Assert.Equal(2, Slabs().Count);

            Assert.True(D.Until(() => State() == GameBase.InternalState.GameOver));
            Assert.Equal("Score: 0", Driver.Text("GameOverCanvas/ScoreText"));
            Assert.True(Gm().startButton.interactable);
            D.Press("RestartButton");
            Assert.Equal(2, Slabs().Count);
            Assert.True(Top().isMoving);
            Assert.Equal(0, Gm().GetScore());
            NoErrors();
        }

        [Fact]
        public void SaucersFlyPastATallStack()
        {
            Play();
            while (Slabs().Count <= 10) DropAt(0);
            D.Frames(2);
            var ufo = Assert.Single(UnityEngine.Object.FindObjectsOfType<UFO>());
            float wobble = ufo.GetComponent<Animation>()["UFO_Wobble"].speed;
            Assert.InRange(wobble, 0.25f, 1.25f);
            var at = ufo.transform.position;
            D.Frames(30);
            Assert.True(Vector3.Distance(at, ufo.transform.position) > 0.5f);
            // 60 * 25 frames is 25 seconds at 60 frames a second. A destroyed object compares
            // equal to null.
            Assert.True(D.Until(() => ufo == null, 60 * 25));
            NoErrors();
        }

        [Fact]
        public void PauseFreezesTheSlabAndThePieces()
        {
            Play();
            DropAt(0.5f);
            D.Press("PauseButton");
            Assert.True(D.Get("PauseElements").activeInHierarchy);
            // While paused the broken piece is kinematic, so it holds still.
            Assert.True(Pieces()[0].GetComponent<Rigidbody>().isKinematic);
            var at = Top().transform.position;
            // A click while paused neither drops nor moves the slab, which stays marked as moving.
            D.Click(Spot);
            D.Frames(20);
            Assert.Equal(at, Top().transform.position);
            Assert.True(Top().isMoving);

            D.Press("ResumeButton");
            Assert.False(D.Get("PauseElements").activeInHierarchy);
            Assert.False(Pieces()[0].GetComponent<Rigidbody>().isKinematic);
            Assert.NotEqual(at, Top().transform.position);
            NoErrors();
        }

        [Fact]
        public void TheDevPanelSetsTheBonusSizeAndStepsAndTheMoveSettings()
        {
            // Debug mode is set before Play, and the options button is expected to open the
            // DevPanel.
            MCP.isDebug = true;
            Play();
            D.Press("OptionsButton");
            Assert.True(D.Get("DevPanel").activeInHierarchy);
            // A click on the scene while the panel is open does not drop the slab.
            D.Click(Spot);
            Assert.True(Top().isMoving);

            D.Slider("BonusSizeSlider", 0.1f);
            // The newline ends the entry. With 2 steps, two accurate drops in a row earn the
            // widening.
            D.Type("AccuracyStepsInput", "2\n");
            D.Slider("MoveCurveSlider", 2);
            Assert.Equal(2, Gm().curveFactor);
            D.Slider("MoveCurveSlider", 1);
            D.Toggle("SmoothStepToggle", true);
            Assert.True(Gm().smoothStepMove);
            // Smooth step movement turns off the curve slider.
            Assert.False(Gm().moveCurveSlider.interactable);
            D.Toggle("SmoothStepToggle", false);
            D.Slider("AccuracyThresholdSlider", 900);
            // The threshold slider's value is divided by 10, so 900 gives 90.
            Assert.Equal(90, Gm().accuracyThreshold);
            D.Press("CloseButton");
            Assert.False(D.Get("DevPanel").activeInHierarchy);

            DropAt(0.5f);
            float o = 2 * (1 - LastAccuracy() / 100);
            // A stop within 0.1 of the centre scores at least 95, above the threshold of 90. The
            // second such drop widens the slab from 2 - o to 2.2 - o.
            DropAt(0);
            DropAt(0);
            Assert.Equal(2.2f - o, Slabs()[Slabs().Count - 2].transform.localScale.z, 3);
            NoErrors();
        }
    }
}
