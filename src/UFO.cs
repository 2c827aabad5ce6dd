using UnityEngine;

/// <summary>
/// A saucer does nothing until Initialize sets it moving, and it is removed after 20 seconds or
/// when it leaves the view.
/// </summary>
public class UFO : MonoBehaviour
{
    public static int ufoCount = 0;
    private Camera cam;
    public static AudioClip ufoSound;
    private float speed = 0;
    private bool started;
    private Vector3 direction;
    private float deathTimer = 0;
    private bool soundPlayed;
    private PlatformPlanetGameManager manager;
    public bool paused = false;
    private float wobbleSpeed = 1f;

    // Use this for initialization
    void Start()
    {
        deathTimer = 0;

        if (ufoSound == null)
        {
            ufoSound = Resources.Load("Games/PlatformPlanet/Audio/UFO") as AudioClip;
        }

        // ufoCount counts live saucers; it goes up here and down in OnDestroy.
        ufoCount++;
    }

    public void SetManager(PlatformPlanetGameManager m)
    {
        manager = m;
    }

    // Update is called once per frame
    void Update()
    {
        if (!paused)
        {
            // The lifetime counts from Start, including any time before Initialize, but stops
            // while paused.
            deathTimer += Time.deltaTime;
            if (started)
            {
                if (cam != null)
                {
                    transform.LookAt(cam.transform, Vector3.up);
                }

                transform.position += direction * (speed * Time.deltaTime);

                if (deathTimer > 20)
                {
                    manager.DestroyUFO(this);
                }
            }
        }
    }

    public void Initialize(Camera cam, Vector3 startPosition, Vector3 direction, float speed)
    {
        this.cam = cam;
        this.speed = speed;
        this.direction = direction;
        this.transform.position = startPosition;

        Animation anim = gameObject.GetComponent<Animation>();
        wobbleSpeed = Random.Range(0.25f, 1.25f);
        // Each saucer wobbles at its own random rate, which is saved so it can be restored after a
        // pause.
        anim["UFO_Wobble"].speed = wobbleSpeed;

        started = true;
    }

    public void SetPaused(bool paused)
    {
        this.paused = paused;
        gameObject.GetComponent<Animation>()["UFO_Wobble"].speed = paused ? 0 : wobbleSpeed;
    }

    public void OnBecameVisible()
    {
        // Each saucer plays its sound at most once, and never while an earlier saucer's sound is
        // still playing.
        if (!soundPlayed && manager.HasStarted())
        {
            soundPlayed = true;
            if (!SoundManager.Instance.IsSoundPlaying(ufoSound))
            {
                SoundManager.Instance.PlaySFX(ufoSound, 1f, 1f, 0, false, false);
            }
        }
    }

    public void OnBecameInvisible()
    {
        manager.DestroyUFO(this);
    }

    public void OnDestroy()
    {
        ufoCount -= 1;
    }
}
