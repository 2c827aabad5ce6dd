using UnityEngine;

public class ResetPositionAfterLeavingScreen : MonoBehaviour {

    public bool ignoreLeft;
    public bool ignoreRight;
    public bool ignoreTop;
    public bool ignoreBottom;

    public Vector3 resetPos;

	// Use this for initialization
	void Start () {
        // A resetPos of exactly zero is taken as unset, so a real reset to the origin cannot be
        // configured.
        if(resetPos == Vector3.zero)
        {
            resetPos = transform.localPosition;
        }
    }
	
	// Update is called once per frame
	void Update () {
        var ViewPoint = Camera.main.WorldToViewportPoint(transform.position);
        // The 0.05 margin means the object must be fully clear of the viewport edge before it is
        // moved back.
        if(ViewPoint.x < -0.05f && !ignoreLeft || ViewPoint.x > 1.05f && !ignoreRight || ViewPoint.y < -0.05f && !ignoreBottom || ViewPoint.y > 1.05f && !ignoreTop)
        {
            transform.localPosition = resetPos;
        }
	}
}
