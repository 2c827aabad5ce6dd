namespace Games.BlockPairs
{
	/// <summary>
	/// States for BlockPairs, with the same values as the Brain Blocks enum.
	/// </summary>
	public enum GS { Menu = 0, GamePlay = 1, Pause = 2 }
}
