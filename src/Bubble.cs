/*
 * Drives one rising bubble. Activate places it, sizes it and unpauses it. Each Update then drifts
 * it sideways, lifts it and squashes its scale with a sine wave. Once it passes the top of the
 * main camera view, it is handed to the manager if one is set, or else destroyed. Clicking sets
 * clicked and plays a sound, and the clips live in a static array that every bubble shares.
 */
using UnityEngine;


public class Bubble : MonoBehaviour
{
    /// <summary>
    /// Static, so the four clips are loaded once, by the first Awake that finds the array null.
    /// </summary>
    static AudioClip[] bubbleSounds;
	private float moveSpeed = 1.5f;
    private Vector3 viewportPoint;
    private float yScaleFactor = 0.125f;
    private Vector3 startSize;
    private float direction = 0.1f;
    private float directionTimer;
    private float directionClock;
    private float scaleTimer;
    private bool paused = true;
	public bool clicked = false;
	public Games.BlockPairs.GameManager manager;
    bool started = false;
    MeshRenderer rend;

    void Awake()
    {
        manager = null;
        if (bubbleSounds == null)
        {
            bubbleSounds = new AudioClip[4];
            for (int i = 0; i < 4; ++i)
            {
                bubbleSounds[i] = Resources.Load("Audio/GamesShared/Bubble" + (i + 1)) as AudioClip;
            }
        }
        rend = GetComponent<MeshRenderer>();
    }

	public void SetManager(Games.BlockPairs.GameManager m) { manager = m; }

    public void Activate(float size, Vector3 position, bool sound = true)
    {
        viewportPoint = Camera.main.WorldToViewportPoint(position);
        startSize = new Vector3(size, size, size);
        transform.localScale = startSize;
        // Rise speed scales with size: a bubble of size 2 climbs 3 world units per second.
        moveSpeed = size * 1.5f;
        transform.position = position;
        direction = UnityEngine.Random.Range(-0.25f, 0.25f);
        started = true;
        paused = false;
        if (sound)
        {
            PlayBubbleSound();
        }
        // A random start phase keeps bubbles activated in the same frame from pulsing in step.
        scaleTimer = UnityEngine.Random.Range(0f, Time.time);
    }

    public void Show(bool show)
    {
        rend.enabled = show;
    }

	public void Pause(bool pause)
	{
		paused = pause;
	}

	void Update()
    {
        if (!started || paused)
        {
            return;
        }

        directionClock += Time.deltaTime;
        scaleTimer += Time.deltaTime;
        // directionTimer starts at 0, so the first running Update picks a timer of 2 to 4 seconds
        // and a new sideways drift.
        if (directionClock > directionTimer)
        {
            directionClock = 0;
            directionTimer = UnityEngine.Random.Range(2f, 4f);
            direction = UnityEngine.Random.Range(-0.25f, 0.25f);
        }

		Vector3 position = new Vector3(transform.position.x + direction * Time.deltaTime, transform.position.y + moveSpeed * Time.deltaTime, transform.position.z);

		viewportPoint = Camera.main.WorldToViewportPoint(position);

		// A viewport y above 1 means the new position is past the top edge of the main camera
		// view.
		if (viewportPoint.y > 1f)
		{
			Kill();
		}

		transform.position = position;
        // The absolute sine stays in 0..1, so the size shrinks by at most yScaleFactor: with size
        // 1 it swings between 0.875 and 1, applied to both x and y.
        float newYscale = startSize.y - Mathf.Abs(Mathf.Sin(scaleTimer) * yScaleFactor);
        var newScale = new Vector3(newYscale, newYscale, startSize.z);
        transform.localScale = newScale;
    }

	private void Kill()
	{
		if (manager != null)
			manager.DestroyBubble(this);
		else
			Destroy(gameObject);
	}

    public void PlayBubbleSound()
    {
        if (bubbleSounds == null)
        {
            Debug.LogWarning("bubblesounds are null");
        }
        // The last argument maps viewport x from 0..1 onto -1..1, so a bubble at x 0.75 passes
        // 0.5.
        SoundManager.Instance.PlaySFX(bubbleSounds[UnityEngine.Random.Range(0, bubbleSounds.Length)], 1f, UnityEngine.Random.Range(0.25f, 0.5f), -1f + (viewportPoint.x * 2f));
    }
	public void OnBecameVisible()
	{
	}

    public void OnMouseDown()
    {
		Debug.Log("Clicked Bubble");
        clicked = true;
        PlayBubbleSound();
    }
}
