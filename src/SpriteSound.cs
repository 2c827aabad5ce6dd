using UnityEngine;

/// <summary>
/// Plays a sound while its object is near the screen horizontally, panning with viewport x and
/// fading in the margin of width distance outside the edges.
/// </summary>
public class SpriteSound : MonoBehaviour
{
    public float distance = 0.1f;
    public AudioClip sound;
    public bool looping;
    public float pitchMin = 1f;
    public float pitchMax = 1f;
    public float volume = 1f;
    public bool paused;
    /// <summary>
    /// -1 means no sound source is held; set from PlaySFX and read by Stop.
    /// </summary>
    private int source = -1;

    private bool activated = false;

    // Update is called once per frame
    void Update()
    {
        bool isPlaying = SoundManager.Instance.IsSoundPlaying(sound);

        if (paused)
        {
            if (isPlaying) { SoundManager.Instance.PauseSound(sound, true); }
            return;
        }

        // Viewport x runs 0 at the left screen edge to 1 at the right.
        Vector3 pos = Camera.main.WorldToViewportPoint(transform.position);

        // Triggers once the object is within distance past the right edge, e.g. x below 1.1 with
        // distance 0.1.
        if (pos.x < 1 + distance && pos.x >= 0 && !activated)
        {
            activated = true;
            if (sound != null && source == -1)
            {
                source = SoundManager.Instance.PlaySFX(sound, volume, Random.Range(pitchMin, pitchMax), 0f, false, looping);
            }
        }
        if (activated)
        {
            if (pos.x < -distance)
            {
                activated = false;
                Stop();
            }

            if (isPlaying)
            {
                // Maps viewport x 0..1 to pan -1..1, e.g. x 0.75 gives pan 0.5.
                float pan = Mathf.Clamp(pos.x, 0f, 1f);
                pan = -1 + pan * 2;
                SoundManager.Instance.SetSFxSourcePan(source, pan);
            }
        }

        if (isPlaying && looping && activated && source >= 0)
        {
            float multiplier = 1;
            // Fades linearly over the margin: with distance 0.1, x 1.05 gives 0.5 volume and x
            // -0.05 gives 0.5 too.
            if (pos.x > 1) { multiplier = 1 - (pos.x - 1)/distance; }
            else if (pos.x < 0) { multiplier = 1 - (-pos.x)/distance; }
            SoundManager.Instance.SetSFXSourceVolume(source, volume * multiplier);
        }
    }

    private void OnDestroy()
    {
        Stop();
    }

    private void OnDisable()
    {
        Stop();
    }

    /// <summary>
    /// Stopping also deactivates this object, which triggers OnDisable and returns it for reuse by
    /// the pool.
    /// </summary>
    void Stop()
    {
        if (source >= 0)
        {
            if (SoundManager.Instance != null) { SoundManager.Instance.StopSFXSource(source); }
            source = -1;
            activated = false;
            if (gameObject != null) { gameObject.SetActive(false); }
        }
    }
}
