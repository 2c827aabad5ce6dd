namespace Games.BrainBlocks
{
	public class Constants
	{
		//EASY: Just a few tiles
		public const int BRAIN_BLOCKS_DIFFICULTY_EASY = 0;
		//MEDIUM: Increase the grid, makes for more complicated levels
		public const int BRAIN_BLOCKS_DIFFICULTY_MEDIUM = 1;
		//HARD: Start to add in more complex grid design, adds more challenge
		public const int BRAIN_BLOCKS_DIFFICULTY_HARD = 2;

		/// <summary>
		/// Correct blocks get a white shadow when turned face up; every other type gets the dark
		/// one.
		/// </summary>
		public const int BLOCK_TYPE_CORRECT = 0;

		public const int BLOCK_TYPE_INCORRECT = 1;

		//Tiles in level - Increasing the score per tile might create better values at higher levels
		public const int LEVEL_TILE_SCORE = 10;

		//Inside level: one rotation step is therfore worth 3 points
		public const int LEVEL_ROTATION_STEP_MULTIPLIER = 3;

		public const int LEVEL_GRID_SCORE_MULTIPLIER = 1;


		//We can change the different values here:
		public const float DIFFICULTY_EASY_OPEN_TIME = 1.75f;
		public const float DIFFICULTY_MEDIUM_OPEN_TIME = 1.6f;
		public const float DIFFICULTY_HARD_OPEN_TIME = 1.5f;

		public const float GRID_TILE_SIZE = 0.82f;
		public const float GRID_TILE_OFFSET = 0.05f;
		public const float GRID_OFFSET = 1f;
		public const float GRID_BORDER_OFFSET = 0.15f;

		public const int STATUS_WIN = 0;

		public const int STATUS_LOOSE = 1;

		/// <summary>
		/// A value of 180 makes one second of animation equal a half turn.
		/// </summary>
		public const float DEGREE_TO_SECONDS = 180.0f;

		public const float GRID_TOP_BAR_HEIGHT = 0.5f;

	}
}
