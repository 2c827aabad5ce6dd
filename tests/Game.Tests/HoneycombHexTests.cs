// HoneycombHex, run in the GameBase shell: drawing chains, switching, rising lines, the top ending the game,
// smart bombs with rocks and dark runes, pause and the debug level editor; then the rules under them.
using System;
using System.IO;
using System.Linq;
using Games.HoneycombHex;
using Player;
using UnityEngine;
using Xunit;
using static Games.HoneycombHex.HoneycombHexGameManager;

namespace Game.Tests
{
    public class HoneycombHexTests : GameTest
    {
        HoneycombHexGameManager gm;

        /// <summary>Starts the game in the shell (with the shipped levels, or these edits of them) and waits for a still board.</summary>
        void Play(Func<string, string> editLevels = null)
        {
            // The edited text goes into DataDir in place of the shipped resource. If a Replace
            // finds no match, the level runs unchanged with no error.
            if (editLevels != null)
                File.WriteAllText(Path.Combine(DataDir, "CrystalCrushLevels.txt"), editLevels(Resources.Load<TextAsset>("CrystalCrushLevels").text));
            GameBase.sceneToLoad = "HoneycombHex";
            Load("GameBase", 5);
            D.Press("PlayButton");
            gm = Camera.main.GetComponent<HoneycombHexGameManager>();
            Settle();
        }

        /// <summary>
        /// The board counts as still only when the game is ready, every crystal has snapped and no
        /// line is rising. The wait is capped at 1200 frames.
        /// </summary>
        void Settle() => Assert.True(D.Until(() => gm.gameReady && gm.allSnapped && !gm.lineGenerationInProgress, 1200));

        /// <summary>
        /// Columns are 7.5 apart and each y step is half a row (2.5√3). So (15, 2·2.5√3) is cell
        /// (2, 2).
        /// </summary>
        static Vector2Int Cell(Crystal c) => new Vector2Int(Mathf.RoundToInt(c.transform.position.x / 7.5f), Mathf.RoundToInt(c.transform.position.y / (2.5f * Mathf.Sqrt(3))));

        static bool Adjacent(Crystal a, Crystal b)
        {
            var d = Cell(a) - Cell(b);
            // In these coordinates a hex has six neighbours: (0, ±2) and (±1, ±1).
            return (d.x == 0 && Math.Abs(d.y) == 2) || (Math.Abs(d.x) == 1 && Math.Abs(d.y) == 1);
        }

        Crystal[] Plain() => gm.activeCrystals.Where(c => !c.destroyed && c.rockLevel == 0).ToArray();

        /// <summary>Three touching rock-free crystals of one colour, in drawing order.</summary>
        Crystal[] ChainOfThree()
        {
            var all = Plain();
            // Adjacency already keeps a from b and b from c. The a != c check stops the chain from
            // doubling back.
            return (from a in all from b in all from c in all
                    where a != c && a.color == b.color && b.color == c.color && Adjacent(a, b) && Adjacent(b, c)
                    select new[] { a, b, c }).First();
        }

        void Drag(params GameObject[] path) => D.Drag(path.Select(g => D.ScreenPoint(g)).ToList());

        void Buy(int slot) => D.Press("Slot" + slot + "/PlusButton");

        GameObject Bomb(int slot) => gm.inventory[slot].items.Last().gameObject;

        void ClickGui(float x, float y) => D.Click(new Vector2(x, Screen.height - y));

        // ---- jobs --------------------------------------------------------------------------------------------

        [Fact]
        public void DrawingThroughThreeCrystalsOfOneColourCrushesThemAndScores()
        {
            Play();
            var chain = ChainOfThree();
            Drag(chain.Select(c => c.gameObject).ToArray());
            Assert.All(chain, c => Assert.True(c.destroyed));
            // Three crystals score 50.
            Assert.Equal("50", Driver.Text("WorldCanvas/CurrentScore"));
            Assert.True(D.Until(() => gm.GetScore() >= 50 && Driver.Text("WorldCanvas/TotalScore") == gm.GetScore().ToString(), 900));
            NoErrors();
        }

        [Fact]
        public void TappingTwoNeighboursOfDifferentColoursSwapsThem()
        {
            Play();
            var all = Plain();
            var pair = (from a in all from b in all where Adjacent(a, b) && a.color != b.color select new[] { a, b }).First();
            Vector2Int cellA = Cell(pair[0]), cellB = Cell(pair[1]);
            D.Click(D.ScreenPoint(pair[0].gameObject));
            D.Click(D.ScreenPoint(pair[1].gameObject));
            D.Frames(30);
            Assert.Equal(cellB, Cell(pair[0]));
            Assert.Equal(cellA, Cell(pair[1]));
            NoErrors();
        }

        [Fact]
        public void ANewLineRisesFromTheBottom()
        {
            Play(levels => levels.Replace("\"generatePeriod\":12.0", "\"generatePeriod\":3.0"));
            int before = gm.activeCrystals.Count;
            var bottom = gm.activeCrystals.First(c => Cell(c) == new Vector2Int(0, 0));
            // A new line adds 11 crystals and pushes each column up one row, from y 0 to y 2.
            Assert.True(D.Until(() => gm.activeCrystals.Count == before + 11 && !gm.lineGenerationInProgress, 600));
            Assert.Equal(new Vector2Int(0, 2), Cell(bottom));
            Assert.Equal(new Vector2Int(0, 0), Cell(gm.activeCrystals.Last(c => Cell(c).x == 0)));
            NoErrors();
        }

        [Fact]
        public void ACrystalReachingTheTopEndsTheGameWithTheFinalScore()
        {
            // Ten starting lines and a 5-second period bring the board to the top quickly.
            Play(levels => levels.Replace("\"numberOfLinesInitially\":4", "\"numberOfLinesInitially\":10").Replace("\"generatePeriod\":12.0", "\"generatePeriod\":5.0"));
            Drag(ChainOfThree().Select(c => c.gameObject).ToArray());
            Assert.True(D.Until(() => gm.gameOver, 900));
            string final = "Final score: " + gm.GetScore();
            Assert.NotEqual("Final score: 0", final);
            Assert.Equal(final, Driver.Text("GameOverScoreText"));
            Assert.True(D.Until(() => State() == GameBase.InternalState.GameOver, 200));
            Assert.Equal("Score: " + gm.GetScore(), Driver.Text("GameOverCanvas/ScoreText"));
            NoErrors();
        }

        [Fact]
        public void ABoughtDynamiteDraggedOntoTheBoardCrushesTheCrystalsAroundIt()
        {
            Play();
            Buy(0);
            Assert.Equal("1", Driver.Text("Slot0/NumberOfItemsText"));
            // The target has no rock beside it, because a blast only lowers a rock's level and
            // would leave that crystal standing.
            var target = Plain().First(t => !gm.activeCrystals.Any(c => c.rockLevel > 0 && Adjacent(c, t)));
            var around = gm.activeCrystals.Where(c => c == target || Adjacent(c, target)).ToList();
            Drag(Bomb(0), target.gameObject);
            Assert.All(around, c => Assert.True(c.destroyed));
            Assert.Equal("0", Driver.Text("Slot0/NumberOfItemsText"));
            NoErrors();
        }

        [Fact]
        public void PausingStopsTheBoardAndResumingStartsItAgain()
        {
            Play();
            D.Press("PauseButton");
            Assert.Equal("Paused", Driver.Text("PausedText"));
            float time = Time.time;
            D.Frames(60);
            // Time.time stands still while paused.
            Assert.Equal(time, Time.time);
            Assert.True(gm.gamePaused);
            D.Press("ResumeButton");
            Assert.Null(Driver.Text("PausedText"));
            D.Frames(60);
            Assert.True(Time.time > time);
            Assert.False(gm.gamePaused);
            NoErrors();
        }

        [Fact]
        public void TheDebugLevelEditorSavesALevelAndLoadsItBack()
        {
            MCP.isDebug = true;
            Play();
            // IMGUI counts y from the top, and ClickGui flips it. These points depend on the
            // editor's layout.
            ClickGui(50, 276);      // Enter Editor
            ClickGui(225, 117);     // initial lines slider: 2 lines
            ClickGui(150, 161);     // Save as new level (#2)
            var saved = LitJson.JsonMapper.ToObject<Level[]>(File.ReadAllText(Path.Combine(DataDir, "CrystalCrushLevels.txt")));
            // The saved file now holds the two shipped levels and the new one, with 2 lines.
            Assert.Equal(new[] { 4, 3, 2 }, saved.Select(l => l.numberOfLinesInitially));
            ClickGui(30, 337);      // load level 0
            Assert.Equal(4, gm.numberOfLinesInitially);
            ClickGui(90, 337);      // load level 2
            ClickGui(50, 20);       // Exit Editor starts the game with it
            Settle();
            // Two lines of 11 give 22 crystals.
            Assert.Equal(22, gm.activeCrystals.Count);
            NoErrors();
        }

        // ---- rules -------------------------------------------------------------------------------------------

        [Fact]
        public void TwoCrystalsOfOneColourAreNotCrushed()
        {
            Play();
            var chain = ChainOfThree();
            Drag(chain[0].gameObject, chain[1].gameObject);
            Assert.False(chain[0].destroyed || chain[1].destroyed);
            Assert.Null(Driver.Text("WorldCanvas/CurrentScore"));
            D.Frames(200);
            Assert.Equal(0, gm.GetScore());
            NoErrors();
        }

        [Fact]
        public void ATapOnACrystalOffItsSlotSettlesEveryCrystalIntoItsSlot()
        {
            Play();
            Assert.True(D.Until(() => gm.activeCrystals.All(x => x.GetComponent<Rigidbody2D>().IsSleeping()), 300));
            // Crystals are frozen first so physics cannot move the one pushed aside. The unsnapped
            // count is raised to match the cleared flag.
            gm.FreezeCrystals(true);
            var c = gm.activeCrystals.First(x => Cell(x) == new Vector2Int(2, 2));
            c.transform.position += new Vector3(0.5f, 0.2f);
            c.snapped = false;
            gm.numberOfUnsnapped++;
            D.Frames(70);
            D.Click(D.ScreenPoint(c.gameObject));
            // The slot for cell (2, 2) is at (15, 2·2.5√3).
            Assert.True((new Vector3(15, 2 * 2.5f * Mathf.Sqrt(3)) - c.transform.position).magnitude < 1e-3f);
            Assert.Equal(0, gm.numberOfUnsnapped);
        }

        [Fact]
        public void TheColourBombCrushesEveryPlainCrystalOfTheTargetsColour()
        {
            Play();
            Buy(1);
            var target = Plain().First(c => Cell(c) == new Vector2Int(4, 4));
            var same = Plain().Where(c => c.color == target.color).ToList();
            var others = Plain().Where(c => c.color != target.color).ToList();
            Drag(Bomb(1), target.gameObject);
            Assert.All(same, c => Assert.True(c.destroyed));
            Assert.All(others, c => Assert.False(c.destroyed));
            NoErrors();
        }

        [Fact]
        public void TheColourPickerRepaintsTheTargetsColourInThePickedOne()
        {
            Play();
            Buy(3);
            var picker = Bomb(3).GetComponent<SmartBombColourPicker>();
            var target = Plain().First(c => c.color != picker.pickedColor);
            var same = Plain().Where(c => c.color == target.color).ToList();
            Drag(picker.gameObject, target.gameObject);
            Assert.All(same, c => Assert.Equal(picker.pickedColor, c.color));
            NoErrors();
        }

        [Fact]
        public void FreezeAndSlowMotionLastTheirTimeWithATimer()
        {
            Play();
            Buy(4);
            D.Click(D.ScreenPoint(Bomb(4)));
            Assert.True(gm.freezeON);
            Assert.Contains(gm.timers, t => t.type == Timer.Type.Freeze);
            Buy(2);
            D.Click(D.ScreenPoint(Bomb(2)));
            Assert.Equal(gm.slowMotionTimeScale, Time.timeScale);
            // Both effects end on their own timers. After that the scale is back to 1 and no timer
            // is left.
            Assert.True(D.Until(() => !gm.freezeON && Time.timeScale == 1 && gm.timers.Count == 0, 1500));
            NoErrors();
        }

        [Fact]
        public void ARockLosesALevelPerBlastAndItsDarkRuneFiresWhenTheRockIsGone()
        {
            Play();
            // This needs a level that starts with at least one rune crystal.
            var rune = gm.activeCrystals.First(c => c.type != Crystal.Type.normal);
            var kind = rune.type == Crystal.Type.darkMono ? Timer.Type.Mono : Timer.Type.RockOn;
            var camera = Camera.main.transform.position;
            for (int i = 0; i < 4 && rune.type != Crystal.Type.normal; i++)
            {
                int level = rune.rockLevel;
                // Waits until a dynamite is in the slot or the buy button can be pressed again.
                Assert.True(D.Until(() => gm.inventory[0].items.Count > 0 || gm.inventory[0].GetComponentInChildren<UnityEngine.UI.Button>().interactable, 600));
                if (gm.inventory[0].items.Count == 0) Buy(0);
                Drag(Bomb(0), rune.gameObject);
                Assert.False(rune.destroyed);
                Assert.True(rune.rockLevel < level || rune.type == Crystal.Type.normal);
                Settle();
                Assert.True(D.Until(() => Camera.main.transform.position == camera, 120)); // the blast's shake is over
            }
            Assert.Equal(Crystal.Type.normal, rune.type);
            // Once the rock is gone, the sprite is the one for its remaining rock level.
            Assert.Same(gm.rockSprites[rune.rockLevel], rune.spriteRenderer.sprite);
            Assert.Contains(gm.timers, t => t.type == kind);
            NoErrors();
        }

        [Fact]
        public void ASlotTakesBombsOnlyWhileUnlockedAndBelowItsMaximum()
        {
            Play();
            var slot = gm.inventory[(int)SmartBombType.Dynamite];
            // One more than the maximum is added; the extra bomb is turned away.
            for (int i = 0; i < slot.maxItems + 1; i++) gm.AddNewSmartBombToSlot(SmartBombType.Dynamite);
            Assert.Equal(slot.maxItems, slot.items.Count);
            Assert.False(slot.Available());
            slot.items.RemoveAt(0);
            Assert.True(slot.Available());
            slot.unlocked = false;
            Assert.False(slot.Available());
        }
    }
}
