using UnityEngine;

using UnityEngine.EventSystems;

namespace Games.MindStream
{
	/// <summary>
	/// Kinds of board positions in MindStream.
	/// </summary>
	[System.Serializable]
	public enum PositionType
	{
		Blank = 0,
		ColorSource = 1,
		ColorFill = 2
	};

	/// <summary>
	/// Shapes a position can have; None is 0, so a default value means no shape.
	/// </summary>
	public enum PositionShape
	{
		None = 0,
		Circle = 1,
		Hexagon = 2,
		Pentagon = 3,
		Square = 4,
		Star = 5
	};

	/// <summary>
	/// Colors for positions; None and Undefined are kept apart from the real colors.
	/// </summary>
	[System.Serializable]
	public enum PositionColor
	{
		None = 0,
		Undefined = 1,
		Blue = 2,
		Green = 3,
		Red = 4,
		Yellow = 5,
		Magenta = 6,
		Gray = 7,
		Black = 8,
		Cyan = 9,
		Purple = 10,
		Orange = 11,
		Brown = 12,
		White = 13,
	};

	/// <summary>
	/// The number values are not in order: UNDEFINED sits between the two real directions.
	/// </summary>
	public enum Direction
	{
		LEFT_RIGHT = 0,
		UNDEFINED = 1,
		TOP_BOTTOM = 2,
		
	}

	/// <summary>
	/// LEVEL_BAD is 0, so a default value reads as a bad level.
	/// </summary>
	public enum LevelStatus
	{
		LEVEL_BAD = 0,
		LEVEL_GOOD,
		LEVEL_AVERAGE,
		LEVEL_UNDEFINED
	}
}
