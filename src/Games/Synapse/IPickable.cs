using UnityEngine;

namespace Games.Synapse
{
	/// <summary>
	/// Something that can be picked up at a point, given the direction of approach.
	/// </summary>
	public interface IPickable
	{
		void PickUp(Vector2 position, Vector2 incomingDir);
	}
}
