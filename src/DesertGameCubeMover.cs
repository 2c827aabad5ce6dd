using UnityEngine;
using TMPro;

public class DesertGameCubeMover : MonoBehaviour
{
	private DesertGame gameManager;

	// Start is called before the first frame update
	void Start()
	{
		// Assumes DesertGame sits on the main camera; otherwise the reference stays null and the
		// cube never moves.
		gameManager = Camera.main.GetComponent<DesertGame>();
	}

	// Update is called once per frame
	void Update()
	{
		// Cubes stop as soon as the player is dead, even before started is cleared.
		if ((gameManager != null) && (gameManager.started) && (!gameManager.paused) && (!gameManager.player.dead))
		{
			transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - (Time.smoothDeltaTime * gameManager.GetWallSpeed()));
		}
	}
}
