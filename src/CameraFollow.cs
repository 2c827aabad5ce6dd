using UnityEngine;

public class CameraFollow : MonoBehaviour
{
	public float smoothSpeed = 10f;

	private PlatformPlanetGameManager manager;
	private Camera cam;

	public Vector3 offset;

	void Start ()
	{
		manager = GetComponent<PlatformPlanetGameManager>();
		cam = GetComponent<Camera>();
	}
	
	void LateUpdate()
	{
		Vector3 desiredPosition = manager.GetNextTargetPosition() + offset;
		// A frame-rate-scaled lerp factor; at 10 and 60 fps the camera moves about 17% of the gap
		// each frame. It can overshoot if the factor goes above 1.
		Vector3 smoothedPosition = Vector3.Lerp(transform.position, desiredPosition, smoothSpeed * Time.deltaTime);
		transform.position = smoothedPosition;
		// The field of view eases at half the position rate.
		float smoothedFOV = Mathf.Lerp(cam.fieldOfView, manager.GetTargetFOV(), smoothSpeed * 0.5f * Time.deltaTime);
		cam.fieldOfView = smoothedFOV;
	}

	public void SetOffset(Vector3 offset)
    {
		this.offset = offset;
    }
}
