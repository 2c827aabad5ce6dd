using UnityEngine;

namespace Games.BlockPairs
{
    public class BlockPairsLevel
    {
        /// <summary>
        /// Grid outline used to lay out blocks.
        /// </summary>
        public enum Shape { normal, z, upArrow, rightArrow, hexagon, rhombus };

        public int width;
        public int height;
        public int blocks_to_guess;
        public int[] rotation_steps;
        public int difficulty;
        public Shape shape;

        /// <summary>
        /// Empty constructor leaves blocks_to_guess and rotation_steps unset for the caller to
        /// fill.
        /// </summary>
        public BlockPairsLevel()
        {

        }

        /// <summary>
        /// Difficulty is one of the BLOCK_PAIRS_DIFFICULTY values in Constants.
        /// </summary>
        public BlockPairsLevel(int width, int height, int difficulty, BlockPairsLevel.Shape shape)
        {
            this.width = width;
            this.height = height;
            this.difficulty = difficulty;
            this.shape = shape;
        }

        public override string ToString()
        {
            return string.Format("[BlockPairsLevel ] "+width+"x"+height);
        }
    }
}
