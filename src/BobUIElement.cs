using UnityEngine;

public class BobUIElement : MonoBehaviour
{  
    public float amplitudeY;
    public float amplitudeX;
    public float speed = 1f;
    private float index = 0f;
    private float omegaX = 5f;
    private float omegaY = 5f;
    private float startY = 0f;
    private float startX = 0f;

    void Awake()
    {
        startY = this.transform.localPosition.y;
        startX = this.transform.localPosition.x;
    }

    void FixedUpdate()
    {
        index += Time.deltaTime * speed;

        Vector3 currentPosition = transform.localPosition;
        if (amplitudeX != 0)
        {
            // Abs folds the cosine so the element only moves to one side of its start, bouncing
            // rather than swinging through it.
            currentPosition.x = startX + Mathf.Abs(amplitudeX * Mathf.Cos(omegaX * index));
        }

        if (amplitudeY != 0)
        {
            currentPosition.y = startY + Mathf.Abs(amplitudeY * Mathf.Sin(omegaY * index));
        }

        transform.localPosition = currentPosition;
    }

    /// <summary>
    /// Call this after moving the element yourself, otherwise bobbing pulls it back to the position
    /// it had at Awake.
    /// </summary>
    public void StartSet()
    {
        startY = this.transform.localPosition.y;
        startX = this.transform.localPosition.x;
    }
}
