using System;
using UnityEngine;
using UnityEngine.UI;

public class BackgroundAnimator : MonoBehaviour
{
    private float direction = 1;
    private float duration = 5f;
    private Image background;
    private RectTransform rectTransform;
    private Vector3 initialScale;
    private Vector3 startScale;
    private Vector3 targetScale;
    public float minDuration = 10;
    public float maxDuration = 15;
    public float minScale = 0.05f;
    public float maxScale = 0.1125f;
    private float timer;

    // Start is called before the first frame update
    void Start()
    {
        timer = 0f;

        background = GetComponent<Image>();

        if (background)
        {
            rectTransform = background.GetComponent<RectTransform>();
            initialScale = rectTransform.localScale;
        }

        // Starting at 0 means the first call flips to 1, so the background zooms in first and then
        // alternates with returning to the initial scale.
        direction = 0;
        SetNewZoomTarget();
    }

    private void SetNewZoomTarget()
    {
        direction = 1f - direction;
        timer = Time.time;
        duration = UnityEngine.Random.Range(minDuration, maxDuration);

        // When direction is 0 the target is the initial scale; when it is 1 the target is the
        // initial scale plus 0.05 to 0.1125.
        float scaleMag = direction * UnityEngine.Random.Range(minScale, maxScale);
        // Starting from the current scale avoids a jump when a new target is picked.
        startScale = rectTransform.localScale;
        targetScale = new Vector3(initialScale.x + scaleMag, initialScale.y + scaleMag, initialScale.z + scaleMag);
    }

    // Update is called once per frame
    void Update()
    {
        float progress = (Time.time - timer) / duration;

        Vector3 newScale = Vector3.Lerp(startScale, targetScale, Mathf.SmoothStep(0, 1, progress));
        rectTransform.localScale = newScale;

        // SmoothStep clamps progress above 1, so the final frame sits at the target scale before
        // the next leg begins.
        if (progress > 1f)
        {
            SetNewZoomTarget();
        }
    }
}
