using UnityEngine;

/// <summary>
/// Moves a UI cloud sideways each frame and wraps it to the opposite edge once it passes ±700 local
/// units.
/// </summary>
public class ScrollCloud : MonoBehaviour
{
    public float speed;

    RectTransform rectTransform;
    const float farLeft = -700f;
    const float farRight = 700f;

    // Start is called before the first frame update
    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 currentPosition = rectTransform.localPosition;
        // Speed is added per frame rather than scaled by time, so drift speed depends on frame
        // rate.
        currentPosition.x += speed;

        if (currentPosition.x > farRight)
        {
            // Re-entering a step inside the edge keeps a cloud from flipping back and forth across
            // the boundary.
            currentPosition.x = farLeft + speed;
        }

        if (currentPosition.x < farLeft)
        {
            currentPosition.x = farRight + speed;
        }

        rectTransform.localPosition = currentPosition;
    }
}
