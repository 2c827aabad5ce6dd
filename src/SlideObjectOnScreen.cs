using UnityEngine;

public class SlideObjectOnScreen : MonoBehaviour {

    public enum Direction { Top, Bottom, Right, Left }

    public Direction direction = Direction.Bottom;
    public float lerpInterval = 0.5f;
    private float lerpTimer;

    private RectTransform rectTransform;
    private Vector3 startPos;
    private Vector3 endPos;
    private bool hasFinished;

    /// <summary>
    /// The offset uses Screen.height on both axes; twice the height puts the start point beyond any
    /// edge.
    /// </summary>
    Vector3 GetStartPositionOffset()
    {
        Vector3 result = Vector3.zero;
        switch (direction)
        {
            case Direction.Top:
                result.y += Screen.height * 2f;
                break;
            case Direction.Bottom:
                result.y -= Screen.height * 2f;
                break;
            case Direction.Right:
                result.x += Screen.height * 2f;
                break;
            case Direction.Left:
                result.x -= Screen.height * 2f;
                break;
        }
        return result;
    }

    // Use this for initialization
    void Start () {
        rectTransform = GetComponent<RectTransform>();
    }

    void OnEnable()
    {
        hasFinished = false;

        if(rectTransform == null)
        {
            rectTransform = GetComponent<RectTransform>();
        }
        // The position found on enable is taken as the resting place, so the object has to be at
        // rest when it is enabled.
        endPos = rectTransform.localPosition;
        startPos = endPos + GetStartPositionOffset();
        rectTransform.localPosition = startPos;
        lerpTimer = 0f;
    }

    void OnDisable()
    {
        hasFinished = false;
        // Puts the object back at rest so that the next OnEnable reads the right end position.
        rectTransform.localPosition = endPos;
        lerpTimer = 0f;
    }
	
	// Update is called once per frame
	void Update () {
	    if(lerpTimer < lerpInterval)
        {
            lerpTimer += Time.deltaTime;
            // Snapping to endPos on the last frame removes any overshoot left by the timer.
            if(lerpTimer >= lerpInterval)
            {
                rectTransform.localPosition = endPos;
                hasFinished = true;
            }
            else
            {
                float ratio = lerpTimer / lerpInterval;
                Vector3 newPos = Vector3.Lerp(startPos, endPos, Mathf.SmoothStep(0f, 1f, ratio));
                rectTransform.localPosition = newPos;
                hasFinished = false;
            }
        }
	}

    public void SkipToEnd()
    {
        // Setting the timer to the interval stops Update from moving the object any further.
        lerpTimer = lerpInterval;
        rectTransform.localPosition = endPos;
        hasFinished = true;
    }

    public bool GetIsFinished()
    {
        return hasFinished;
    }
}
