// Space Blocks (Games/BrainBlocks) in the GameBase shell: the lit tiles, the taps that score and clear the
// board, and a wrong tap that reloads the level.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Games.BrainBlocks;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BrainBlocksTests : GameTest
    {
        /// <summary>
        /// Includes every GameBlock, whether or not it is active.
        /// </summary>
        static List<GameBlock> Tiles() => Object.FindObjectsOfType<GameBlock>().ToList();

        /// <summary>Waits for the board to light its tiles, returns them, and waits until the tiles take taps.</summary>
        internal static List<GameBlock> WatchLitTiles(Driver d)
        {
            Assert.True(d.Until(() => Tiles().Any(t => t.flipped)));
            // Takes a snapshot of the lit set before the tiles turn back over.
            var lit = Tiles().Where(t => t.flipped).ToList();
            // Tiles take taps only after the show ends; a tap before that would be lost.
            Assert.True(d.Until(() => Tiles().All(t => t.can_click)));
            return lit;
        }

        internal static void Tap(Driver d, GameBlock tile) => d.Click(d.ScreenPoint(tile.gameObject));

        static int Score() => (int)typeof(GameManager).GetField("scores", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Object.FindObjectOfType<GameManager>());

        void StartFirstLevel()
        {
            GameBase.sceneToLoad = "BrainBlocks";
            Load("GameBase", 5);
            D.Press("InstructionCanvas/PlayButton");
        }

        [Fact]
        public void LitTilesShowAndTappingEachClearsTheBoard()
        {
            StartFirstLevel();
            var lit = WatchLitTiles(D);
            Assert.Equal(3, lit.Count);
            Assert.All(lit, t => Assert.Equal(Constants.BLOCK_TYPE_CORRECT, t.blockType));

            for (int i = 0; i < lit.Count; i++)
            {
                Tap(D, lit[i]);
                // Each correct tap adds 10: the running total is 10, 20, 30.
                Assert.Equal(10 * (i + 1), Score());
            }
            Assert.True(D.Until(() => State() == GameBase.InternalState.GameOver));
            Assert.Equal("Level complete", Driver.Text("ResultText"));
            NoErrors();
        }

        [Fact]
        public void AWrongTileReloadsTheSameLevel()
        {
            StartFirstLevel();
            var lit = WatchLitTiles(D);
            // Any tile that was not lit is a wrong tap.
            Tap(D, Tiles().First(t => !lit.Contains(t)));
            // A wrong tap makes every tile stop taking taps at once.
            Assert.DoesNotContain(Tiles(), t => t.can_click);
            Assert.True(D.Until(() => !Tiles().Any(t => t.flipped)));

            var again = WatchLitTiles(D);
            // Same positions mean the same level reloaded, not a new pattern. Positions are
            // compared because the tile objects themselves may change.
            Assert.Equal(lit.Select(t => t.transform.localPosition), again.Select(t => t.transform.localPosition));
            Assert.Equal(GameBase.InternalState.Gameplay, State());
            // The level number stays at zero after the reload.
            Assert.Equal(0, Object.FindObjectOfType<GameManager>().GetLevelNumber());
            NoErrors();
        }
    }
}
