namespace Games.MindStream
{
	/// <summary>
	/// Adds Complete and LevelEditor after the three shared states.
	/// </summary>
	public enum GS { Menu = 0, GamePlay = 1, Pause = 2, Complete = 3, LevelEditor = 4 }
}
