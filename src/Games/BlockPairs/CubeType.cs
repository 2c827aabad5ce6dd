namespace Games.BlockPairs
{
	/// <summary>
	/// Names of the cube types used in BlockPairs.
	/// </summary>
	public enum CubeType {
		EIGHTBALL,
		BADMINTON,
		BASKETBALL,
		BAT,
		BICYCLE,
		BOWLINGPIN,
		BOXING,
		CRICKET,
		FOOTBALL,
		GOLF,
		HELMET,
		RUGBY,
		RUNNING,
		SPORTSHIRT,
		STOPWATCH,
		TENNIS,
		TRAINER,
		TROPHY
	}
}
