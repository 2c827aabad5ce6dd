using UnityEngine;

public class MoveObject : MonoBehaviour
{
	public bool onlyMoveWhenOnscreen = false;
	public float speed;
	public Vector3 moveDir = Vector3.zero;

	/// <summary>
	/// Moves by speed per physics step, scaled by timeScale so it stops when the game is paused.
	/// </summary>
	private void FixedUpdate()
	{
		if (onlyMoveWhenOnscreen)
		{
			Vector3 screenPos = Camera.main.WorldToViewportPoint(transform.position);
			// Viewport space with a 10% margin, so objects just past the screen edge still move.
			if (screenPos.x < -0.1f || screenPos.x > 1.1f || screenPos.y < -0.1f || screenPos.y > 1.1f)
			{
				return;
			}
		}
		var pos = transform.localPosition;
		if (moveDir.x != 0f)
		{
			pos.x += moveDir.x * speed * Time.timeScale;
		}
		if (moveDir.y != 0f)
		{
			pos.y += moveDir.y * speed * Time.timeScale;
		}
		if (moveDir.z != 0f)
		{
			pos.z += moveDir.z * speed * Time.timeScale;
		}
		transform.localPosition = pos;
	}
}
