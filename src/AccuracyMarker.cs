using UnityEngine;

public class AccuracyMarker : MonoBehaviour
{
	float duration;
	float timer;
	public bool started;
	float progress;
	Vector3 startScale;
	Vector3 targetScale;
	private float scaleFactor = 2.0f;

	Renderer rend;
	Material mat;

	public void Start()
	{
		rend = GetComponent<Renderer>();
		if (rend)
		{
			mat = rend.material;
		}
	}

	private void Update()
	{
		if (started == true)
		{
			// Progress goes from 0 to 1 over the duration in seconds. Alpha falls to 0 at the same
			// rate.
			progress = (Time.time - (timer)) / duration;

			if (mat)
			{
				Color newColor = mat.color;
				newColor.a = 1f - progress;
				mat.color = newColor;
			}
			Vector3 newScale = Vector3.Lerp(startScale, targetScale, Mathf.SmoothStep(0f, 1f, progress));
			transform.localScale = newScale;
			if (progress > 1)
			{
				// Destroyed one frame after progress passes 1. A zero duration gives an infinite
				// progress and destroys it on the first frame.
				Destroy(gameObject);
			}
		}
	}

	public void Begin(Vector3 blockScale, Vector3 blockPos, float duration = 1f)
	{
		float epsilon = 0.01f;
		Vector3 surfacePos = blockPos;
		// This assumes the block is 0.1 tall. The epsilon lifts the marker just above the surface,
		// which avoids z-fighting.
		surfacePos.y -= 0.1f; // Move down by half of the block's height (0.1)
		surfacePos.y += epsilon;
		transform.position = surfacePos;
		startScale = new Vector3(blockScale.x, epsilon, blockScale.z); // x and z from blockScale, y is fixed at 0.01
		// This doubles only x and z, for example a block of 1×1 grows to 2×2.
		targetScale = startScale * scaleFactor;
		targetScale.y = epsilon; // Keep the y scale constant
		transform.localScale = startScale;
		timer = Time.time;
		this.duration = duration;
		started = true;
	}
}
