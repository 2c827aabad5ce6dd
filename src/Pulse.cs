using UnityEngine;

/// <summary>
/// Scales this object back and forth between minScale and maxScale, taking pulseInterval seconds
/// for each half of the cycle.
/// </summary>
public class Pulse : MonoBehaviour {

    public enum ScaleType { Lerp, SmoothStep}

    public ScaleType scaleType;

    public float maxScale = 1f;
    public float minScale = 0.5f;
    public float pulseInterval = 1f;

    private bool growing;
    private float pulseTimer;

    private RectTransform rectTransform;

    void Start()
    {
        growing = false;
        pulseTimer = 0f;
        rectTransform = GetComponent<RectTransform>();
    }

    public void Init(float _maxScale, float _minScale, float _pulseInterval, ScaleType _scaleType)
    {
        maxScale = _maxScale;
        minScale = _minScale;
        pulseInterval = _pulseInterval;
        scaleType = _scaleType;
    }

    void Update()
    {
        pulseTimer += Time.deltaTime;

        if (pulseTimer > pulseInterval)
        {
            // Flipping direction and zeroing the timer together keeps ratio in 0..1, so the scale
            // never jumps past either bound.
            growing = !growing;
            pulseTimer = 0f;
        }

        // A pulseInterval of zero divides by zero here and gives an unusable scale.
        float ratio = pulseTimer / pulseInterval;
        float scale = 0f;

        if (growing)
        {
            switch (scaleType)
            {
                case ScaleType.Lerp:

                    scale = Mathf.Lerp(minScale, maxScale, ratio);
                    break;

                // SmoothStep currently interpolates the same way as Lerp.
                case ScaleType.SmoothStep:

                    scale = Mathf.Lerp(minScale, maxScale, ratio);
                    break;
            }

        }
        else
        {
            switch (scaleType)
            {
                case ScaleType.Lerp:

                    scale = Mathf.Lerp(maxScale, minScale, ratio);
                    break;

                case ScaleType.SmoothStep:

                    scale = Mathf.Lerp(maxScale, minScale, ratio);
                    break;
            }

        }

        // Falls back to the plain transform so that this also works on objects that are not UI.
        if (rectTransform != null)
            rectTransform.localScale = Vector3.one * scale;
        else
            transform.localScale = Vector3.one * scale;
    }
}
