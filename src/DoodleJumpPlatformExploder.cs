using UnityEngine;
using UnityEngine.UI;

public class DoodleJumpPlatformExploder : MonoBehaviour
{

    private DoodleJumpGame gameManager;
    public bool exploding;
    private float explodingTimer;
    /// <summary>
    /// States only move forward, so each platform explodes once until something else resets it.
    /// </summary>
    private int state; // 0 = idle, 1 = exploding timer, 2 = exploding animation, 3 = finished

    public void Setup(DoodleJumpGame game)
    {
        this.gameManager = game;
    }

    void Update()
    {
        if (gameManager != null)
        {
            if (state == 0)
            {
                // Distance is measured in local space, so the platform and the player must share
                // the same parent for 150 to mean the same thing.
                if (Vector2.Distance(transform.localPosition, gameManager.player.transform.localPosition) < DoodleJumpGame.EXPLODE_PLATFORM_DETONATE_DISTANCE)
                {
                    state = 1; // explotion timer starting
                    explodingTimer = DoodleJumpGame.EXPLODE_PLATFORM_DELAY;
                }
            }

            if (state == 1 && !gameManager.paused)
            {
                // Paused frames do not count down, so the 1.25 s delay only advances while the
                // game runs.
                explodingTimer -= Time.smoothDeltaTime;
                if (explodingTimer < 0)
                {
                    state = 2; // explosion animation
                    explodingTimer = 1.25f;
                    // Red is set before the particles spawn, so the particles copy red as their
                    // start colour.
                    transform.GetComponent<Image>().color = Color.red;
                }
            }

            if (state == 2 && !gameManager.paused)
            {
                explodingTimer -= Time.smoothDeltaTime; // counting time between the explotion and launching pieces

                if (explodingTimer < 0)
                {
                    state = 3; // effects done

                    //spawn broken particles
                    Transform t = Instantiate(gameManager.brokenParticlesPrefab);
                    t.name = "BrokenParticles:" + transform.name;
                    // Parented alongside the platform so its local position lines up with the
                    // platform.
                    t.SetParent(transform.parent);
                    t.localPosition = transform.localPosition;
                    t.localScale = Vector3.one;
                    var main = t.GetComponent<ParticleSystem>().main;
                    main.startColor = transform.GetComponent<Image>().color;
                    gameManager.AddParticleEffect(t);

                    gameManager.PlayPlatformExplodeSound();

                    //hide broken platform
                    gameManager.ResetPlatform(transform);
                }
            }

        }
    }
}
