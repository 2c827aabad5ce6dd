namespace Games.BrainBlocks
{
	/// <summary>
	/// States for Brain Blocks. The pause coroutines check for Pause, and Pause and Resume only
	/// switch between GamePlay and Pause.
	/// </summary>
	public enum GS {Menu = 0, GamePlay =1, Pause=2}
}
