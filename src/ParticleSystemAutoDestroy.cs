using UnityEngine;

public class ParticleSystemAutoDestroy : MonoBehaviour 
{
	private ParticleSystem ps;

	public void Start() 
	{
		ps = GetComponent<ParticleSystem>();
	}

	public void Update()
	{
		// Without a ParticleSystem on this object nothing is ever destroyed.
		if (ps != null && !ps.IsAlive())
		{
			Destroy(gameObject);
		}
	}
}
