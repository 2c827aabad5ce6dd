using UnityEngine;

namespace Games.BlockPairs
{
    public class Constants
    {
        public const float GAUGE_HEIGHT = 5f;
        public const float UI_OFFSET = 0.1f;

        /// <summary>
        /// Values 0 to 2 are stored in BlockPairsLevel.difficulty.
        /// </summary>
        public const int BLOCK_PAIRS_DIFFICULTY_EASY = 0;
        public const int BLOCK_PAIRS_DIFFICULTY_MEDIUM = 1;
        public const int BLOCK_PAIRS_DIFFICULTY_HARD = 2;

        public const int LEVEL_TILE_SCORE = 10;
        public const int LEVEL_ROTATION_STEP_MULTIPLIER = 3;
        public const int LEVEL_GRID_SCORE_MULTIPLIER = 1;

        /// <summary>
        /// Open times shrink as difficulty rises, 3.5 to 3 seconds.
        /// </summary>
        public const float DIFFICULTY_EASY_OPEN_TIME = 3.5f;
        public const float DIFFICULTY_MEDIUM_OPEN_TIME = 3.2f;
        public const float DIFFICULTY_HARD_OPEN_TIME = 3f;

        /// <summary>
        /// Tile pitch is size plus offset, 1.2 units per grid cell.
        /// </summary>
        public const float GRID_TILE_SIZE = 1f;
        public const float GRID_TILE_OFFSET = 0.2f;
        public const float GRID_OFFSET = -0.5f;
        public const float GRID_BORDER_OFFSET = 0.6f;

        public const int STATUS_WIN = 0;
        public const int STATUS_LOOSE = 1;

        public const float MIN_BLOCK_MATCH_TIME = 2.6f;
    }
}
