// Sheep Trail (MindStream) in the GameBase shell: a level played by dragging over the tiles, level select,
// next level, pause and resume, the debug level editor; then the rules under them: joining a pair, a
// crossing path wiping the other, completion with and without blanks, and the grid's import and export.
using System.Collections.Generic;
using System.Linq;
using Games.MindStream;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MindStreamTests : GameTest
    {
        /// <summary>Plays the first 5x5 level from the instructions, or the given level from level select.</summary>
        GameManager Play(int difficulty = -1, int level = 1)
        {
            // Set before the shell loads, and the shell then loads the named game.
            GameBase.sceneToLoad = "Mindstream";
            Load("GameBase", 5);
            if (difficulty < 0)
            {
                D.Press("PlayButton");
            }
            else
            {
                D.Press("LevelSelectButton");
                // Difficulty 5 gives the 12x12 board and difficulty 2 the 7x7 one, as the tests
                // below show.
                D.Press("Difficulty" + difficulty);
                D.Press("Level" + level);
            }
            return Object.FindObjectOfType<GameManager>();
        }

        /// <summary>
        /// Only active blocks count, and First throws if no active block sits at (x, y).
        /// </summary>
        static GameBlock Block(int x, int y)
            => Object.FindObjectsOfType<GameBlock>().First(b => b.gameObject.activeInHierarchy && b.grid_x == x && b.grid_y == y);

        /// <summary>
        /// Matches by substring, so "_path" counts the paths of every colour.
        /// </summary>
        static int Count(string name) => Object.FindObjectsOfType<GameObject>().Count(g => g.name.Contains(name));

        /// <summary>Presses the first cell, drags tile by tile through the corners given, releases on the last.</summary>
        void Walk(params int[] xy)
        {
            // Each step moves one tile on both axes by sign, so consecutive corners should share a
            // row or column. For example, (0,0,4,0) gives five points. Four numbers naming the
            // same tile twice press and release on it, which is a tap.
            var points = new List<Vector2> { D.ScreenPoint(Block(xy[0], xy[1]).gameObject) };
            for (int i = 2; i < xy.Length; i += 2)
            {
                int x = xy[i - 2], y = xy[i - 1];
                while (x != xy[i] || y != xy[i + 1])
                {
                    x += System.Math.Sign(xy[i] - x);
                    y += System.Math.Sign(xy[i + 1] - y);
                    points.Add(D.ScreenPoint(Block(x, y).gameObject));
                }
            }
            D.Drag(points);
        }

        /// <summary>The first 5x5 level, "0,0;4,0 0,1;4,1 0,2;4,2 0,3;4,4", but its last pair.</summary>
        void JoinFirstThreeRows()
        {
            Walk(0, 0, 4, 0);
            Walk(0, 1, 4, 1);
            Walk(0, 2, 4, 2);
        }

        [Fact]
        public void JoiningEveryPairWithNoBlankCompletesTheLevelWithItsRating()
        {
            Play();
            JoinFirstThreeRows();
            // Snakes through rows 3 and 4 and covers the last 10 cells, so all 25 are filled and
            // the rating is 100%.
            Walk(0, 3, 0, 4, 1, 4, 1, 3, 2, 3, 2, 4, 3, 4, 3, 3, 4, 3, 4, 4);
            Assert.Equal("Win total percetage 100% PERFECT", Player.Driver.Text("MindStreamCanvas/Message"));
            Assert.True(D.Until(() => State() == GameBase.InternalState.GameOver, 200));
            Assert.Equal("Level complete", Player.Driver.Text("ResultText"));
            NoErrors();
        }

        [Fact]
        public void LevelSelectLoadsTheBoardOfTheChosenSize()
        {
            Play(5, 1);
            Assert.Equal(GameBase.InternalState.Gameplay, State());
            // A 12x12 board has 144 tiles, and 22 sources make 11 pairs.
            Assert.Equal(144, Object.FindObjectsOfType<GameBlock>().Count(b => b.gameObject.activeInHierarchy));
            Assert.Equal(22, Count("Source"));
            NoErrors();
        }

        [Fact]
        public void NextLevelLoadsTheFollowingLevel()
        {
            var gm = Play();
            JoinFirstThreeRows();
            Walk(0, 3, 0, 4, 1, 4, 1, 3, 2, 3, 2, 4, 3, 4, 3, 3, 4, 3, 4, 4);
            D.Until(() => State() == GameBase.InternalState.GameOver, 200);
            D.Press("NextButton");
            // The second level, "0,0;0,2 1,2;3,0 4,0;4,4 3,4;3,1", on a cleared board.
            Assert.Equal(1, gm.GetLevelNumber());
            Assert.Equal(GameBase.InternalState.Gameplay, State());
            // (3,1) is a source only in the second level and (0,1) only in the first, so these
            // checks tell the two boards apart.
            Assert.True(Block(3, 1).IsColorSource());
            Assert.False(Block(0, 1).IsColorSource());
            Assert.Equal(0, Count("_path") + Count("_fill_at"));
            NoErrors();
        }

        [Fact]
        public void PauseIgnoresPressesUntilResumed()
        {
            Play();
            D.Press("PauseButton");
            Walk(0, 0, 4, 0);
            Assert.Equal(0, Count("Blue_Square_path"));
            D.Press("ResumeButton");
            Walk(0, 0, 4, 0);
            Assert.Equal(1, Count("Blue_Square_path"));
            NoErrors();
        }

        [Fact]
        public void TheLevelEditorPlacesRemovesAndExportsPairs()
        {
            MCP.isDebug = true;
            // Emptied first so the check sees only this export.
            GameManager.ClipBoard = "";
            Play();
            D.Press("EditButton");
            D.Press("ClearButton");
            Walk(0, 0, 2, 0);
            Walk(0, 2, 0, 4);
            // Tapping an end of the pair placed just above removes that pair, so only the first
            // pair is exported.
            Walk(0, 2, 0, 2);
            D.Press("ExportButton");
            Assert.Equal("0,0;2,0", GameManager.ClipBoard);
            Assert.Equal("copied to clipboard", Player.Driver.Text("MindStreamCanvas/Message"));
            Assert.Equal(GameBase.InternalState.Gameplay, State());
            NoErrors();
        }

        // ---- the rules the jobs rest on ----------------------------------------------------------------

        [Fact]
        public void AJoinedPairFillsTheCellsUnderItsPath()
        {
            Play();
            Walk(0, 0, 4, 0);
            for (int x = 0; x < 5; x++)
            {
                var fill = GameObject.Find("Blue_complete_fill_at" + x + "_0").transform.position;
                var tile = Block(x, 0).transform.position;
                Assert.Equal(new Vector2(tile.x, tile.y), new Vector2(fill.x, fill.y));
            }
            Assert.False(Block(0, 0).colorSource.GetComponent<MonsterWobble>().enabled);
            NoErrors();
        }

        [Fact]
        public void PressingAnotherPairsPathWhileDrawingWipesBothAndLowersTheRating()
        {
            Play();
            Walk(0, 0, 4, 0);
            // Green stops short of its end at (4,1), so it is still being drawn when (2,0) on the
            // blue path is pressed.
            Walk(0, 1, 2, 1);
            Walk(2, 0, 2, 0);
            Assert.Equal(0, Count("Blue_Square_path") + Count("Green_Circle_path") + Count("_fill_at"));
            JoinFirstThreeRows();
            // Rejoining every pair fills all 25 cells. With 1 cell counted as failed the rating is
            // 24 of 25, which is 96%.
            Walk(0, 3, 0, 4, 1, 4, 1, 3, 2, 3, 2, 4, 3, 4, 3, 3, 4, 3, 4, 4);
            // The crossed pair's 3 filled cells count as failed, halved to 1 of 25.
            Assert.Equal("Win total percetage 96% GOOD", GameManager.message);
            NoErrors();
        }

        [Fact]
        public void JoiningEveryPairWithBlanksLeftShowsTheToastOnce()
        {
            Play();
            JoinFirstThreeRows();
            // Joins the last pair the short way and leaves (0,4) to (3,4) blank. After the tap,
            // the same path joins every pair again with the same blanks, and that must not add a
            // second toast.
            Walk(0, 3, 4, 3, 4, 4);
            Walk(2, 3, 2, 3);
            Walk(0, 3, 4, 3, 4, 4);
            Assert.Single(Object.FindObjectsOfType<ToastMessage>());
            Assert.Equal(MCP.Text("games_toast_game02_test01"), Player.Driver.Text("ToastMessage(Clone)/Text"));
            D.Frames(120);
            // Cells are still blank, so the level stays in play.
            Assert.Equal(GameBase.InternalState.Gameplay, State());
            NoErrors();
        }

        [Fact]
        public void AnUnjoinedPairDoesNotPassForAJoinedPairOfItsColour()
        {
            // The first 7x7 level filled with its blue square pair at (5,5) and (6,1) left apart: the blue
            // star path runs beside both.
            Play(2, 1);
            Walk(1, 3, 4, 3, 4, 5);
            Walk(6, 5, 6, 6, 3, 6, 3, 4, 2, 4, 2, 6, 0, 6, 0, 5, 1, 5, 1, 4, 0, 4, 0, 1);
            Walk(0, 0, 6, 0);
            Walk(5, 1, 1, 1, 1, 2);
            Walk(2, 2, 6, 2, 6, 4, 5, 4, 5, 3);
            D.Frames(120);
            Assert.Equal(GameBase.InternalState.Gameplay, State());
            // An empty message means no win was declared.
            Assert.Equal("", GameManager.message);
            NoErrors();
        }

        [Fact]
        public void EveryLevelSurvivesAnExportAndImport()
        {
            var sizes = new Dictionary<string, int> { { "5x5", 5 }, { "6x6", 6 }, { "7x7", 7 }, { "8x8", 8 }, { "9x9", 9 }, { "12x12", 12 } };
            foreach (var size in sizes)
            {
                // Empty lines are skipped, and trimming also drops any trailing "\r".
                foreach (var line in Resources.Load<TextAsset>("Games/MindStream/Levels/" + size.Key).text.Split('\n').Where(l => l.Trim().Length > 0))
                {
                    var grid = new MSGrid(size.Value, size.Value);
                    grid.ImportFromString(line.Trim());
                    var copy = new MSGrid(size.Value, size.Value);
                    copy.ImportFromString(grid.Export(size.Value - 1));
                    // The grids are compared through the server export, so both must hold the same
                    // pairs after the round trip.
                    Assert.Equal(grid.ExportForServer(), copy.ExportForServer());
                }
            }
        }
    }
}
