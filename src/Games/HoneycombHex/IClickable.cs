namespace Games.HoneycombHex
{
	/// <summary>
	/// Something that reacts to a click in HoneycombHex.
	/// </summary>
	public interface IClickable
	{
		void ClickAction();
	}
}
