using UnityEngine;

namespace Games.MindStream
{
    public class Constants
    {
        #region GAME_OPTIONS
        public const int MIND_STREAM_DIFFICULTY_5X5 = 0;
        public const int MIND_STREAM_DIFFICULTY_6X6 = 1;
        public const int MIND_STREAM_DIFFICULTY_7X7 = 2;
        public const int MIND_STREAM_DIFFICULTY_8X8 = 3;
        public const int MIND_STREAM_DIFFICULTY_9X9 = 4;
        public const int MIND_STREAM_DIFFICULTY_12X12 = 5;
        #endregion

        #region GRID_BLOCK_TYPES
        public const int BLOCK_TYPE_CORRECT = 0;
        public const int BLOCK_TYPE_INCORRECT = 1;
        #endregion

        #region LEVEL_SCORES
        public const int LEVEL_TILE_SCORE = 10;
        public const int LEVEL_ROTATION_STEP_MULTIPLIER = 3;
        public const int LEVEL_GRID_SCORE_MULTIPLIER = 1;
        #endregion

        #region DIFFICULTY_TIME
        public const float DIFFICULTY_EASY_OPEN_TIME = 3.5f;
        public const float DIFFICULTY_MEDIUM_OPEN_TIME = 3.2f;
        public const float DIFFICULTY_HARD_OPEN_TIME = 3.0f;
        #endregion

        #region GRID_TILE
        public const float GRID_TILE_SIZE = 0.8f;
        public const float GRID_TILE_OFFSET = 0f;
        #endregion

        #region GRID_BACKGROUND
        public const float GRID_BACKGROUND_OFFSETS = 0.18f;
        #endregion

        #region GRID_OFFSET
        public const int GRID_OFFSET = 2;
        #endregion

        #region OFFSET_CONSTS
        public const float OFFSET_Y = 0.5f;
        #endregion

        #region LEVEL_STATUS
        public const int STATUS_WIN = 0;
        public const int STATUS_LOOSE = 1;
        #endregion

        public const float DEGREE_TO_SECONDS = 180.0f;

        /* Constants methods */

        public static float GetTileSizeByWidth(float meters, int tiles)
        {
            // With 4 metres, 5 tiles and zero spacing: (4 - 0.36) / 5 = 0.728 per tile.
            return (meters - 0.36f - ((tiles - 1) * GRID_TILE_OFFSET)) / tiles;
        }
    }
}
