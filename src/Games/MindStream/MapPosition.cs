using UnityEngine;

namespace Games.MindStream
{
	/// <summary>
	/// One cell of an MSGrid: its column and row, what lies on it, and the colour and shape of the
	/// pair it belongs to. Cells are compared by reference.
	/// </summary>
	public class MapPosition
	{
		private int posX;
		private int posY;

		public MapPosition(int x, int y)
		{
			posX = x;
			posY = y;
			SetType(PositionType.Blank, PositionColor.None, PositionShape.None);
		}

		public int PosX
		{
			get { return posX; }
		}

		public int PosY
		{
			get { return posY; }
		}

		public PositionType Type { get; set; }

		public PositionColor Color { get; set; }

		public PositionShape Shape { get; set; }

		public void SetType(PositionType type, PositionColor color, PositionShape shape)
		{
			Type = type;
			Color = color;
			Shape = shape;
		}

		/// <summary>
		/// The symbol MSGrid.ImportFromInternalString reads, "type|colour": "_" blank, "=" fill, "o"
		/// source, and the colour's index in MSGrid.AllColors (0 when it has none).
		/// </summary>
		public string ToExportString()
		{
			string type = (Type == PositionType.Blank) ? "_" : (Type == PositionType.ColorFill) ? "=" : "o";
			return type + "|" + Mathf.Max(0, MSGrid.AllColors().IndexOf(Color));
		}

		public override string ToString()
		{
			return ToExportString();
		}
	}
}
