// Ocean Recall (Games/BlockPairs) in the GameBase shell: the pairs turned over, the next level, the bubbles,
// the fish and the pause; then the rules: a match stays open and scores, a mismatch turns back, and a level of
// several boards ends only when every board is cleared.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Games.BlockPairs;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BlockPairsTests : GameTest
    {
        /// <summary>
        /// Reads the private "scores" field by reflection, so renaming that field in GameManager
        /// breaks every score check here.
        /// </summary>
        static int Score() => (int)typeof(GameManager).GetField("scores", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Object.FindObjectOfType<GameManager>());

        /// <summary>The blocks in play, by board.</summary>
        static List<List<GameBlock>> Boards() => Object.FindObjectsOfType<GameBlock>().Where(b => b.gameObject.activeInHierarchy)
            .GroupBy(b => b.myGrid).Select(g => g.ToList()).ToList();

        /// <summary>The blocks of a board two by two, each two of one type.</summary>
        static List<GameBlock[]> Pairs(List<GameBlock> board) => board.GroupBy(b => b.cube_type).Select(g => g.ToArray()).ToList();

        /// <summary>
        /// Clicks the block's screen position, so the tap goes through normal input: a block that
        /// is off screen or covered does not get it.
        /// </summary>
        void Tap(GameBlock b) => D.Click(D.ScreenPoint(b.gameObject));

        void Start(int levelsPassed = 0, string level = null)
        {
            // Levels passed are stored before the load, so the level select unlocks the right
            // levels; Start(1, "Level2") depends on this.
            PlayerPrefs.SetInt("blockpairs_levelsPassed0", levelsPassed);
            GameBase.sceneToLoad = "BlockPairs";
            // The GameBase shell loads the scene named in sceneToLoad, so that name has to be set
            // before this call.
            Load("GameBase", 5);
            // With no level named, Play starts the first level; otherwise the level is picked from
            // the level select.
            if (level == null) D.Press("InstructionCanvas/PlayButton");
            else { D.Press("LevelSelectButton"); D.Press(level); }
            // Gives the boards time to be built before the tests read Boards().
            D.Frames(5);
        }

        void ClearBoard(List<GameBlock> board)
        {
            // Taps both blocks of each pair back to back. This depends on every type appearing
            // exactly twice and on a match staying open.
            foreach (var pair in Pairs(board)) { Tap(pair[0]); Tap(pair[1]); }
        }

        [Fact]
        public void TurningOverEveryPairCompletesTheLevelAndNextOpensTheSecond()
        {
            Start();
            var board = Boards().Single();
            // The first level has twelve blocks, which makes six pairs.
            Assert.Equal(12, board.Count);
            Assert.All(Pairs(board), p => Assert.Equal(2, p.Length));

            ClearBoard(board);
            // A match scores 10, so six pairs make 60; going above 60 needs the time bonus.
            Assert.True(Score() > 60); // six pairs and the time bonus
            Assert.True(D.Until(() => State() == GameBase.InternalState.GameOver));
            Assert.Equal("Level complete", Player.Driver.Text("ResultText"));

            D.Press("GameOverCanvas/NextButton");
            Assert.Equal(GameBase.InternalState.Gameplay, State());
            // Level numbers start at zero, so the second level is 1.
            Assert.Equal(1, Object.FindObjectOfType<GameManager>().GetLevelNumber());
            Assert.Equal(new[] { 6, 6 }, Boards().Select(b => b.Count));
            NoErrors();
        }

        [Fact]
        public void BubblesRiseAndPopTheFishReactAndPauseFreezesPlay()
        {
            Start();
            var bubble = Object.FindObjectOfType<Bubble>();
            float y = bubble.transform.position.y;
            Assert.True(D.Until(() => Camera.main.WorldToViewportPoint(bubble.transform.position).y > 0.05f));
            Assert.True(bubble.transform.position.y > y);
            var before = Object.FindObjectsOfType<Bubble>();
            float size = bubble.transform.localScale.x;
            D.Click(D.ScreenPoint(bubble.gameObject));
            // Unity's == reports a destroyed object as null, so this shows the click popped the
            // bubble.
            Assert.True(bubble == null);
            // Only bubbles that did not exist before the pop count as its pieces.
            var pieces = Object.FindObjectsOfType<Bubble>().Except(before).ToList();
            Assert.InRange(pieces.Count, 2, 3);
            Assert.All(pieces, p => Assert.True(p.transform.localScale.x < size));

            var fish = D.Get("Fish1").GetComponent<YellowFish>();
            var clock = typeof(YellowFish).GetField("actionClock", BindingFlags.NonPublic | BindingFlags.Instance);
            // Lets the fish's clock run past 0.2 first, so a low value afterwards can only come
            // from the touch restarting it.
            D.Frames(60);
            D.Touch("Fish1");
            Assert.True((float)clock.GetValue(fish) < 0.2f);

            D.Press("PauseButton");
            Assert.True(D.Get("PauseElements").activeSelf);
            var piece = pieces[0].transform;
            var at = piece.position;
            var block = Boards()[0][0];
            Tap(block);
            D.Frames(30);
            // While the game is paused, pieces do not move and taps do not flip blocks.
            Assert.Equal(at, piece.position);
            Assert.False(block.flipped);

            D.Press("ResumeButton");
            Tap(block);
            Assert.True(block.flipped);
            Assert.NotEqual(at, piece.position);
            NoErrors();
        }

        [Fact]
        public void AMatchStaysOpenAndScoresAMismatchTurnsBackAndHoldsTheBoardMeanwhile()
        {
            Start();
            var pairs = Pairs(Boards().Single());
            // a, b and c come from three different pairs, so any two of them mismatch.
            GameBlock a = pairs[0][0], b = pairs[1][0], c = pairs[2][0];
            Tap(a);
            Tap(b);
            // A third tap while a mismatched pair is still open is ignored.
            Tap(c);
            Assert.False(c.flipped);
            Assert.True(D.Until(() => !a.flipped && !b.flipped));
            Assert.Equal(0, Score());

            Tap(c);
            Assert.True(c.flipped);
            Tap(pairs[2][1]);
            // Allows time for a turn-back to happen; a matched pair has to stay open through it.
            D.Frames(120);
            Assert.True(c.flipped && c.paired && pairs[2][1].flipped);
            Assert.Equal(10, Score());
            Assert.Equal(GameBase.InternalState.Gameplay, State());
            NoErrors();
        }

        [Fact]
        public void ALevelOfTwoBoardsEndsOnlyWhenBothAreCleared()
        {
            // One level passed unlocks Level2 in the level select.
            Start(1, "Level2");
            var boards = Boards();
            Assert.Equal(2, boards.Count);

            ClearBoard(boards[0]);
            // If the first board alone ended the level, the game would be over by now.
            D.Frames(30);
            Assert.Equal(GameBase.InternalState.Gameplay, State());
            ClearBoard(boards[1]);
            Assert.All(boards[1], b => Assert.True(b.paired));
            Assert.True(D.Until(() => State() == GameBase.InternalState.GameOver));
            Assert.Equal("Level 2", Player.Driver.Text("LevelText"));
            NoErrors();
        }
    }
}
