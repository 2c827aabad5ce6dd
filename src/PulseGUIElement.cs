using UnityEngine;

public class PulseGUIElement : MonoBehaviour {

    public float scaleFactor = 2f;
    public float scaleSpeed = 60f;

    public Vector3 startScale = Vector3.one;
    float scalex = 1f;
    float scaley = 1f;

    RectTransform rectTransform;
    float angle;
    /// <summary>
    /// Reset in OnEnable, so every enable restarts the pulse from its peak.
    /// </summary>
    float startTime;

    void Awake()
    {
        rectTransform = gameObject.GetComponent<RectTransform>();
        // Only startScale.x is used, and Z is forced to 1. With x 1 and scaleFactor 2 the scale
        // swings between 1 and 3.
        startScale = rectTransform.localScale;
        angle = 0f;
    }

	void Update () {
        //rotate this in a circle depending on elapsed time
		angle = ((Time.time - startTime)*scaleSpeed)%360;

        //cos the angle
        scalex = scaley = startScale.x + Mathf.Abs(Mathf.Cos(angle*Mathf.Deg2Rad)*scaleFactor);
        //apply the scaleFactor to it to increase rate of change and add to normal scale
	    rectTransform.localScale = new Vector3(scalex,scaley,1);
	}

    public void OnEnable()
    {
        rectTransform.localScale = startScale;
        startTime = Time.time;
    }

    public void OnDisable()
    {
        rectTransform.localScale = startScale;
    }
}
