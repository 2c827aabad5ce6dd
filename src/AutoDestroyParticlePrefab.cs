using UnityEngine;

public class AutoDestroyParticlePrefab : MonoBehaviour 
{
	public ParticleSystem posX;
	public ParticleSystem negX;
	public ParticleSystem posZ;
	public ParticleSystem negZ;

	bool posXDead;
	bool negXDead;
	bool posZDead;
	bool negZDead;

	/// <summary>
	/// Each flag latches once its system is no longer alive. An unassigned system never sets its
	/// flag, so the object is only destroyed when all four are assigned.
	/// </summary>
	void Update() 
	{
		if (posXDead == false && posX != null)
		{
			if (posX.IsAlive() == false)
			{
				posXDead = true;
			}
		}

		if (negXDead == false && negX != null)
		{
			if (negX.IsAlive() == false)
			{
				negXDead = true;
			}
		}

		if (posZDead == false && posZ != null)
		{
			if (posZ.IsAlive() == false)
			{
				posZDead = true;
			}
		}

		if (negZDead == false && negZ != null)
		{
			if (negZ.IsAlive() == false)
			{
				negZDead = true;
			}
		}

		// If all particles are dead, we destroy the object
		if(posXDead == true && negXDead == true && posZDead == true && negZDead == true)
		{
			Destroy(this.gameObject);
		}
	}
}
