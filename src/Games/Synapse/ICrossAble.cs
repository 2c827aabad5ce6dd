using UnityEngine;

namespace Games.Synapse
{
	/// <summary>
	/// Something a moving object can pass through, given where it hits and the direction it comes
	/// from.
	/// </summary>
	public interface ICrossable
	{
		void Cross(Vector2 position, Vector2 incomingDir);
	}
}
