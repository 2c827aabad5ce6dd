using UnityEngine;

namespace Games.Synapse
{
	/// <summary>
	/// Something that takes damage at a point, given the direction of the hit.
	/// </summary>
	public interface IDamageable
	{
		void Damage(Vector2 position, Vector2 incomingDir, int damage);
	}
}
