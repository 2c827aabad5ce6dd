using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DesertGameBillboard : MonoBehaviour
{
	public DesertGame gameManager;
	private bool move;

	// Start is called before the first frame update
	void Start()
	{
		StartCoroutine(Wait());
	}

	// Update is called once per frame
	void Update()
	{
		if ((!gameManager.paused) && (gameManager.started) && (move) && (gameManager.ShouldMoveDesert()))
		{
			if (transform.position.z < (-3.0f))
			{
				// Recycles the billboard far ahead on the same side of the road, with a random
				// distance from the centre and a random mirror flip.
				transform.position = new Vector3(Random.Range(1.75f, 4.5f) * ((transform.position.x > 0f) ? 1 : -1), transform.position.y, 14.7f);
				transform.localScale = new Vector3((Random.Range(0, 2) == 0) ? transform.localScale.x : -transform.localScale.x, transform.localScale.y, transform.localScale.z);
			}
			else
			{
				// Billboards move slower than the walls, giving a parallax effect.
				transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - (Time.smoothDeltaTime * (gameManager.GetWallSpeed() / 1.2f)));
			}
		}
	}

	private System.Collections.IEnumerator Wait()
	{
		// Movement starts a quarter second after Start.
		yield return (new WaitForSeconds(0.25f));
		move = true;
	}
}
