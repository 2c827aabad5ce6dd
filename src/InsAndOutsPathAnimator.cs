using UnityEngine;

/// <summary>
/// Eases the scale back and forth between the initial scale and a random slightly larger scale,
/// each swing lasting a random 10 to 15 seconds.
/// </summary>
public class InsAndOutsPathAnimator : MonoBehaviour
{
	public float minDuration = 10f, maxDuration = 15f;
	public float minScale = 0.05f, maxScale = 0.1125f;
	private Vector3 initialScale, startScale, targetScale;
	private float timer, duration = 5f, direction = 1f;
    
	void Start()
    {
		timer = 0f;
		initialScale = transform.localScale;
		// Set to 0 so that the first SetNewZoomTarget flips it to 1 and zooms outward first.
		direction = 0;
		SetNewZoomTarget();
	}
    private void SetNewZoomTarget()
    {
		// Alternates between 1 (grow to initial + random offset) and 0 (return to the initial
		// scale).
		direction = 1 - direction;
		timer = Time.time;
		duration = UnityEngine.Random.Range(minDuration, maxDuration);
		float scale = direction * UnityEngine.Random.Range(minScale, maxScale);
		startScale = transform.localScale;

		targetScale = new Vector3(initialScale.x+scale,initialScale.y+scale,initialScale.z+scale);
    }
	private void Update()
	{
		float t = (Time.time - timer) / duration;
		Vector3 result = Vector3.Lerp(startScale,targetScale, Mathf.SmoothStep(0f, 1f, t));
		transform.localScale = result;
		if(t > 1)
        {
			SetNewZoomTarget();
        }
	}
}
