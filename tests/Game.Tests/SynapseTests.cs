// Temple of Gems (Games/Synapse) in the GameBase shell: the sphere sent sliding by arrows or a click until it
// is stopped, the deflector that turns it, the teleport that moves it, the key that opens the exit, the level
// completed at the open exit, the next level, pause, the editor placing cells; and the rule that a slide only
// takes a reversal.
using System.Collections.Generic;
using System.IO;
using Games.Synapse;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SynapseTests : GameTest
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this setup runs before each one.
        /// </summary>
        public SynapseTests()
        {
            // The Teleport and RotatingDeflector position lists are static, so they are cleared
            // here. Otherwise they would keep entries from the previous test's board.
            Teleport.positions.Clear();
            RotatingDeflector.positions.Clear();
            // sceneToLoad must be set before GameBase loads, because that is how the shell picks
            // Synapse.
            GameBase.sceneToLoad = "Synapse";
            Load("GameBase", 5);
        }

        static controllerScript Ctl() => Object.FindObjectOfType<controllerScript>();
        static gridScript Grid() => Object.FindObjectOfType<gridScript>();
        /// <summary>
        /// neuronActualPosition is the sphere's live board position and can be fractional
        /// mid-slide, as the teleport test checks. neuronPosition is the cell compared once a level
        /// ends.
        /// </summary>
        static Vector2 At() => Grid().neuronActualPosition;

        /// <summary>Starts a level from the level select, the levels before it passed.</summary>
        void PlayLevel(int n)
        {
            // Marking n − 1 levels passed unlocks level n in the level select.
            PlayerPrefs.SetInt("synapse_levelsPassed0", n - 1);
            D.Press("LevelSelectButton");
            D.Press("Level" + n);
            D.Frames(5);
        }

        /// <summary>Taps an arrow key and waits for the sphere to come to rest.</summary>
        void Send(KeyCode k)
        {
            D.KeyTap(k);
            // This checks that the tap started movement in the same step, so a tap that did not
            // register fails here instead of in the wait below.
            Assert.NotEqual(Vector2.zero, Ctl().neuronMovement);
            Assert.True(D.Until(() => Ctl().neuronMovement == Vector2.zero));
            D.Frames(2);
        }

        [Fact]
        public void ArrowsOrAClickSendTheSphereSlidingUntilItStops()
        {
            D.Press("InstructionCanvas/PlayButton");
            D.Frames(5);
            // Level 1 starts the sphere at the origin. Sliding right stops it at x = 4.
            Assert.Equal(Vector2.zero, At());
            Send(KeyCode.RightArrow);
            Assert.Equal(new Vector2(4, 0), At());

            // A click above the sphere sends it up, until the locked exit at (4, 3) stops it.
            var sphere = D.ScreenPoint(Grid().neuronSphere);
            D.Click(sphere + new Vector2(0, 200));
            // Requiring y > 0 stops the wait from passing on the sphere still at rest before the
            // click takes effect.
            Assert.True(D.Until(() => At().y > 0 && Ctl().neuronMovement == Vector2.zero));
            // The sphere stops at (4, 2), the cell just below the locked exit.
            Assert.Equal(new Vector2(4, 2), At());
            Assert.Equal(GameBase.InternalState.Gameplay, State());
            NoErrors();
        }

        [Fact]
        public void TheKeyOpensTheExitAndReachingItCompletesTheLevel()
        {
            D.Press("InstructionCanvas/PlayButton");
            D.Frames(5);
            // The exit's material is taken once so the same object can be checked before and after
            // the key is collected.
            var exit = Grid().grid[4, 3].GetComponent<Renderer>().material;
            Assert.Equal("011-door_closed", exit.mainTexture.name);

            Send(KeyCode.UpArrow);
            // Sliding up to (0, 3) collects the key: its object is removed, the count drops to
            // zero, and the exit's texture switches to open.
            Assert.Equal(new Vector2(0, 3), At());
            Assert.Null(D.Find("Key"));
            Assert.Equal(0, Key.numberOfKeys);
            Assert.Equal("010-door_open", exit.mainTexture.name);

            D.KeyTap(KeyCode.RightArrow);
            Assert.True(D.Until(() => State() == GameBase.InternalState.GameOver));
            // Entering the open exit at (4, 3) ends the level as completed and raises
            // synapse_levelsPassed0 to 1.
            Assert.Equal(new Vector2(4, 3), Ctl().neuronPosition);
            Assert.Equal("Level complete", Driver.Text("ResultText"));
            Assert.Equal("Level 1", Driver.Text("LevelText"));
            Assert.Equal(1, PlayerPrefs.GetInt("synapse_levelsPassed0"));
            NoErrors();
        }

        [Fact]
        public void ADeflectorTurnsTheSphere()
        {
            PlayLevel(2);
            Assert.NotNull(D.Find("Deflector"));
            D.KeyTap(KeyCode.RightArrow);
            // On level 2 the deflector at x = 3 turns a rightward slide upward, and the sphere
            // ends the level at (3, 4).
            Assert.True(D.Until(() => At().y > 0));
            Assert.Equal(3, At().x);
            Assert.Equal(Vector2.up, Ctl().neuronMovement);
            Assert.True(D.Until(() => State() == GameBase.InternalState.GameOver));
            Assert.Equal(new Vector2(3, 4), Ctl().neuronPosition);
            NoErrors();
        }

        [Fact]
        public void ATeleportMovesTheSphereToItsPair()
        {
            PlayLevel(3);
            D.KeyTap(KeyCode.RightArrow);
            // Right after the teleport the sphere is on row 5, between x = 2 and 2.5, still moving
            // right. It goes on to the exit at (5, 5).
            Assert.True(D.Until(() => At().y > 0));
            Assert.Equal(5, At().y);
            Assert.InRange(At().x, 2, 2.5f);
            Assert.Equal(Vector2.right, Ctl().neuronMovement);
            Assert.True(D.Until(() => State() == GameBase.InternalState.GameOver));
            Assert.Equal(new Vector2(5, 5), Ctl().neuronPosition);
            NoErrors();
        }

        [Fact]
        public void NextLevelLoadsTheFollowingBoardAndAfterTheLastGoesBackToTheMenu()
        {
            PlayLevel(2);
            D.KeyTap(KeyCode.RightArrow);
            Assert.True(D.Until(() => State() == GameBase.InternalState.GameOver));
            D.Press("NextButton");
            Assert.Equal(GameBase.InternalState.Gameplay, State());
            // After level 2, Next reports level number 2, so the number is zero-based (level 3
            // gives 2). The new board is 6 wide, has two teleports and no deflector, and puts the
            // sphere back at the origin.
            Assert.Equal(2, Ctl().GetLevelNumber());
            Assert.Equal(2, Object.FindObjectsOfType<Teleport>().Length);
            Assert.Null(D.Find("Deflector"));
            Assert.Equal(Vector2.zero, At());
            Assert.Equal(6, Grid().width);

            D.KeyTap(KeyCode.RightArrow);
            Assert.True(D.Until(() => State() == GameBase.InternalState.GameOver));
            D.Press("NextButton");
            // Next after the last level returns to Instructions, resets the level number to 0 and
            // leaves no teleports behind.
            Assert.Equal(GameBase.InternalState.Instructions, State());
            Assert.Equal(0, Ctl().GetLevelNumber());
            Assert.Empty(Object.FindObjectsOfType<Teleport>());
            NoErrors();
        }

        [Fact]
        public void PauseStopsTheSlideAndTheInput()
        {
            D.Press("InstructionCanvas/PlayButton");
            D.Frames(5);
            D.KeyTap(KeyCode.RightArrow);
            D.Press("PauseButton");
            Assert.True(D.Get("PauseElements").activeInHierarchy);
            var at = At();
            // While paused, the position holds and a left tap is ignored. The slide keeps its
            // rightward movement and finishes at (4, 0) after Resume.
            D.KeyTap(KeyCode.LeftArrow);
            D.Frames(30);
            Assert.Equal(at, At());
            Assert.Equal(Vector2.right, Ctl().neuronMovement);

            D.Press("ResumeButton");
            Assert.True(D.Until(() => Ctl().neuronMovement == Vector2.zero));
            Assert.Equal(new Vector2(4, 0), At());
            NoErrors();
        }

        [Fact]
        public void ASlidingSphereTakesOnlyAReversal()
        {
            D.Press("InstructionCanvas/PlayButton");
            D.Frames(5);
            D.KeyTap(KeyCode.RightArrow);
            // While the sphere slides right, an up tap is ignored but left, the reversal, is
            // taken, sending it back to the origin.
            D.KeyTap(KeyCode.UpArrow);
            Assert.Equal(Vector2.right, Ctl().neuronMovement);
            D.KeyTap(KeyCode.LeftArrow);
            Assert.Equal(Vector2.left, Ctl().neuronMovement);
            Assert.True(D.Until(() => Ctl().neuronMovement == Vector2.zero));
            Assert.Equal(Vector2.zero, At());
            NoErrors();
        }

        [Fact]
        public void TheEditorPlacesTheSelectedCellOnAnEmptySlotOrInPlaceOfAnother()
        {
            // editor is switched on before Play so the board is built in editor mode.
            Ctl().editor = true;
            D.Press("InstructionCanvas/PlayButton");
            D.Frames(5);
            void Place(controllerScript.CellType type, Vector2 at)
            {
                Ctl().selectedCell = type;
                // The ClickAble whose position matches the target cell is found and clicked on
                // screen.
                D.Click(D.ScreenPoint(System.Array.Find(Object.FindObjectsOfType<ClickAble>(), c => c.position == at).gameObject));
            }
            Place(controllerScript.CellType.Blocker, new Vector2(2, 2));
            Assert.IsType<Blocker>(Grid().getGridCell(new Vector2(2, 2)));
            // Placing a Key on the cell that holds the Blocker replaces it.
            Place(controllerScript.CellType.Key, new Vector2(2, 2));
            Assert.IsType<Key>(Grid().getGridCell(new Vector2(2, 2)));
            Place(controllerScript.CellType.Deflector, new Vector2(3, 1));
            Assert.IsType<Deflector>(Grid().getGridCell(new Vector2(3, 1)));
            NoErrors();
        }

        [Fact]
        public void ASavedLevelListIsTheOneCountedAndPlayed()
        {
            var levels = LitJson.JsonMapper.ToObject<List<gridScript.JSONLevel>>(Resources.Load<TextAsset>("Games/Synapse/levels").text);
            string saved = Path.Combine(Application.persistentDataPath, "Resources/Games/Synapse/levels");
            Directory.CreateDirectory(Path.GetDirectoryName(saved));
            // Only the second shipped level, chosen by GetRange(1, 1), is written to the
            // persistent Resources path before GameBase reloads.
            File.WriteAllText(saved, LitJson.JsonMapper.ToJson(levels.GetRange(1, 1)));
            Load("GameBase", 5);
            // The saved list is the one used: it counts a single level, and its level 1 has the
            // deflector that shipped level 2 has.
            Assert.Equal(1, Ctl().GetNumberOfLevels());
            PlayLevel(1);
            Assert.NotNull(D.Find("Deflector"));
            NoErrors();
        }
    }
}
