using UnityEngine;
using UnityEngine.UI;

public class FadeOut : MonoBehaviour
{
    private enum State
    {
        Delay,
        Fading,
        Idle
    }

    public float startAfterSeconds;
    public float fadeDuration;

    private float delayTimer = 0.0f;
    private float fadeTimer = 0.0f;

    private Image image;
    private State state = State.Delay;

    private void Fade(float _percent)
    {
        // Clamped because the last fade frame can run past the duration.
        _percent = Mathf.Clamp01(_percent);
        Color color = image.color;
        color.a = 1.0f - _percent;
        image.color = color;
    }

    public void Reset()
    {
        image = gameObject.GetComponent<Image>();
        state = State.Delay;
        delayTimer = 0.0f;
        fadeTimer = 0.0f;
        Color color = image.color;
        color.a = 1.0f;
        image.color = color;
    }

    private void OnEnable()
    {
        Reset();
    }

    void Update()
    {
        switch (state)
        {
            case State.Delay:
                {
                    delayTimer += Time.deltaTime;
                    if (delayTimer > startAfterSeconds)
                    {
                        state = State.Fading;
                    }
                    break;
                }
            case State.Fading:
                {
                    fadeTimer += Time.deltaTime;
                    if (fadeDuration > 0.0f)
                    {
                        // A zero duration skips the division and goes straight to idle, leaving
                        // alpha unchanged at full.
                        Fade(fadeTimer / fadeDuration);
                    }
                    if (fadeTimer > fadeDuration)
                    {
                        state = State.Idle;
                    }
                    break;
                }
            case State.Idle:
                {
                    delayTimer = 0.0f;
                    fadeTimer = 0.0f;
                    // Deactivating ends updates; OnEnable calls Reset, so re-enabling replays the
                    // delay and fade.
                    gameObject.SetActive(false);
                    break;
                }
        }
    }
}
