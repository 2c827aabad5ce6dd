// Tropical Crush in the shell: drawing a loop through the path nodes by dragging over them, a right loop
// completing the level and a wrong one showing the toast, Space clearing the path, the next level and the menu
// after the last, pausing. Level 1 (3x2) wants tile (1,0) in and tiles (0,0), (2,0), (1,1) out.
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TropicalCrushTests : GameTest
    {
        static readonly (int, int)[] Level1Loop = { (1, 0), (2, 0), (2, 1), (1, 1) };

        public TropicalCrushTests()
        {
            InsAndOutsGameManager.paused = InsAndOutsGameManager.levelComplete = InsAndOutsGameManager.mouseDown = false;
        }

        static InsAndOutsGrid Grid() => Object.FindObjectOfType<InsAndOutsGrid>();
        static string[] Nodes((int, int)[] nodes) => nodes.Select(n => "Path " + n.Item1 + "," + n.Item2).ToArray();
        string Piece(int x, int y) => D.Get("Path " + x + "," + y).GetComponent<MeshRenderer>().sharedMaterial.name;

        void StartInShell()
        {
            GameBase.sceneToLoad = "InsAndOuts";
            Load("GameBase", 5);
            D.Press("InstructionCanvas/PlayButton");
            WaitForLevel("Level 1");
        }

        /// <summary>Waits until the board has spun in and takes input.</summary>
        void WaitForLevel(string name) => Assert.True(D.Until(() => Grid() != null && Grid().GetName() == name && Grid().readyForInput));

        /// <summary>Drags from the first node through the others and back onto the first.</summary>
        void DrawLoop(params (int, int)[] nodes) => D.Drag(Nodes(nodes.Concat(nodes.Take(1)).ToArray()));

        bool LevelCompleteShows() => D.Until(() => D.Get("GameBase/GameOverCanvas").activeInHierarchy, 300)
            && Driver.Text("ResultText") == "Level complete";

        [Fact]
        public void ALoopWithTheInTileInsideCompletesTheLevel()
        {
            StartInShell();
            DrawLoop(Level1Loop);
            Assert.True(LevelCompleteShows());
            Assert.Equal("Level 1", Driver.Text("LevelText"));
            NoErrors();
        }

        [Fact]
        public void AWrongLoopShowsTheToastAndClearsThePath()
        {
            StartInShell();
            DrawLoop((0, 0), (1, 0), (1, 1), (0, 1));
            Assert.Equal("Some fruit is on the wrong side of the loop!", Driver.Text("ToastMessage(Clone)/Text"));
            Assert.Empty(Grid().path);
            Assert.Equal("InsAndOuts_Empty", Piece(0, 0));
            Assert.False(LevelCompleteShows());
            NoErrors();
        }

        [Fact]
        public void SpaceClearsThePath()
        {
            StartInShell();
            D.Drag(Nodes(new[] { (1, 0), (2, 0), (2, 1) }));
            Assert.Equal(3, Grid().path.Count);
            D.KeyTap(KeyCode.Space);
            Assert.Empty(Grid().path);
            Assert.Equal("InsAndOuts_Empty", Piece(2, 1));
            NoErrors();
        }

        [Fact]
        public void NextAfterTheLastLevelGoesToTheMenuWherePlayStartsTheFirstAndOtherwisePlaysTheFollowingLevel()
        {
            PlayerPrefs.SetInt("tropicalcrush_levelsPassed0", 5);
            GameBase.sceneToLoad = "InsAndOuts";
            Load("GameBase", 5);
            D.Press("InstructionCanvas/LevelSelectButton");
            D.Press("LevelSelectCanvas/Levels/Level6");
            WaitForLevel("Level 6");
            DrawLoop((2, 2), (3, 2), (3, 1), (4, 1), (4, 2), (5, 2), (5, 3), (4, 3), (4, 4), (3, 4), (3, 3), (2, 3));
            Assert.True(LevelCompleteShows());
            D.Press("GameOverCanvas/NextButton");
            Assert.True(D.Get("GameBase/InstructionCanvas").activeInHierarchy);

            D.Press("InstructionCanvas/PlayButton");
            WaitForLevel("Level 1");
            DrawLoop(Level1Loop);
            Assert.True(LevelCompleteShows());
            D.Press("GameOverCanvas/NextButton");
            WaitForLevel("Level 2");
            Assert.True(D.Get("GameBase/GameplayCanvas").activeInHierarchy);
            NoErrors();
        }

        [Fact]
        public void PauseStopsDrawingUntilResumed()
        {
            StartInShell();
            D.KeyTap(KeyCode.P);
            Assert.True(D.Get("PauseElements").activeInHierarchy);
            DrawLoop(Level1Loop);
            Assert.Empty(Grid().path);

            D.Press("PauseElements/ResumeButton");
            Assert.False(D.Get("PauseElements").activeInHierarchy);
            DrawLoop(Level1Loop);
            Assert.True(LevelCompleteShows());
            NoErrors();
        }

        // ---- the rules the jobs rest on -------------------------------------------------------------------

        [Fact]
        public void StepsBackRemoveTheHeadAndOnlyANodeBesideTheHeadClosesTheLoop()
        {
            StartInShell();
            // An open zigzag whose end lies two nodes from its start: going back onto the start is no loop.
            DrawLoop((0, 2), (0, 1), (1, 1), (1, 0), (2, 0), (2, 1));
            Assert.Equal(6, Grid().path.Count);
            Assert.False(LevelCompleteShows());

            D.Drag(Nodes(new[] { (2, 1), (2, 0) }));
            Assert.Equal(5, Grid().path.Count);
            Assert.Equal("InsAndOuts_Empty", Piece(2, 1));
            Assert.Equal("InsAndOuts_Left", Piece(2, 0));
            NoErrors();
        }
    }
}
