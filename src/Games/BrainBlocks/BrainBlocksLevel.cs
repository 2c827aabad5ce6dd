namespace Games.BrainBlocks
{
	public class BrainBlocksLevel
	{
		public int width;
		public int height;
		public int blocks_to_guess;
		public int[] rotation_steps;
		public int difficulty;

		public BrainBlocksLevel() {
		}

		public BrainBlocksLevel(int width, int height, int blocks_to_guess, int[] rotation_steps, int difficulty) {
			this.width = width;
			this.height = height;
			this.blocks_to_guess = blocks_to_guess;
			this.rotation_steps = rotation_steps;
			this.difficulty = difficulty;
		}

		public override string ToString() {

			// The whole string goes to Format as the format, so braces in it would throw.
			return string.Format("[BrainBlocksLevel ] "+this.width+"x"+this.height+" ?="+this.blocks_to_guess);
		}
	}
}
