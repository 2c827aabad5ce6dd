namespace Games.HoneycombHex
{
	/// <summary>
	/// Drag gets the Crystal involved; PickUp and Release mark the start and end of a drag.
	/// </summary>
	public interface IDraggable
	{
		void Drag(Crystal c);
		void PickUp();
		void Release();
	}
}
