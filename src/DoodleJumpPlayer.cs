using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hero controller driven by Update for input, timers, sprite and wrap, and by FixedUpdate for
/// forces; every frame is skipped while the game manager is paused.
/// </summary>
public class DoodleJumpPlayer : MonoBehaviour
{
    /// <summary>
    /// Starts facing right, which matches the unflipped scale of one that ResetPlayer restores.
    /// </summary>
    PlayerState state = PlayerState.Right;

    public DoodleJumpGame gameManager;

    public Sprite sideSpirte, forwardSprite, inbetweenSprite, deadSprite;

    /// <summary>
    /// Player fully dead
    /// </summary>
    public bool dead;

    /// <summary>
    /// Is rocket applied
    /// </summary>
    public bool rocketApplied;

    /// <summary>
    /// Is shield applied
    /// </summary>
    public bool shieldApplied;

    /// <summary>
    /// Sprite size is read once in Start, so later resizing of the RectTransform is not reflected
    /// in bullet spawn height or the platform contact test.
    /// </summary>
    float playerSpriteWidth, playerSpriteHeight, rocketTimer, shieldTimer;
    /// <summary>
    /// detectTouch holds one shot per touch on mobile until every finger is lifted.
    /// </summary>
    bool detectTouch, rocketTimerTriggered, shieldTimerTriggered;



    Transform rocket, shield;
    Coroutine playerAnimationCo;



    void Start()
    {
        // Cached because the platform test and bullet spawn use half the height every time.
        playerSpriteWidth = GetComponent<RectTransform>().rect.width;
        playerSpriteHeight = GetComponent<RectTransform>().rect.height;
    }

    /// <summary>
    /// Make all things in default state
    /// </summary>
    public void ResetPlayer()
    {
        // Returns every flag, timer, attached pickup and running turn animation to the starting
        // state so a new round begins clean.
        dead = false;
        rocketApplied = false;
        shieldApplied = false;

        // Attached rocket and shield objects are owned by the player once picked up, so they are
        // destroyed here rather than left in the scene.
        if (rocket != null)
            Destroy(rocket.gameObject);
        rocket = null;
        if (shield != null)
            Destroy(shield.gameObject);
        shield = null;

        state = PlayerState.Right;

        transform.localScale = Vector3.one;

        // Stopping the turn coroutine keeps it from overwriting state after the reset.
        if (playerAnimationCo != null)
        {
            StopCoroutine(playerAnimationCo);
            playerAnimationCo = null;
        }

        // The collider may have been disabled by a rocket or an enemy hit and must be back on to
        // land on platforms.
        transform.GetComponent<BoxCollider2D>().enabled = true;
        transform.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);

        rocketTimer = 0;
        shieldTimer = 0;
        rocketTimerTriggered = false;
        shieldTimerTriggered = false;
    }

    
    void Update()
    {
        if (gameManager.paused)
        {
            return;
        }

        if (gameManager.started)
        {
            if (BuildID.IsDesktopBuild() || BuildID.IsUnityEditor())
            {
                DesktopShootCheck();
            }
            else if (BuildID.IsMobileBuild() && !BuildID.IsUnityEditor())
            {
                MobileShootCheck();

                // Releasing all fingers re-arms the next tap shot.
                if (Input.touchCount == 0)
                    detectTouch = false;
            }
        }

        // Rocket timer

        if (rocketTimerTriggered)
        {
            // Time.smoothDeltaTime is used, so the timer runs in smoothed scaled time and stops
            // while the pause check returns early.
            if (rocketTimer > 0)
            {
                // Effect of rocket
                rocketTimer -= Time.smoothDeltaTime;
            }
            else
            {
                // No more flight!
                rocketTimerTriggered = false;
                // When flight ends the rocket is detached: the flame goes out, it gets gravity and
                // spin, and it destroys itself after one second.
                rocket.Find("Flame").gameObject.SetActive(false);
                
                gameManager.StopRocketFightSound();
                
                rocketApplied = false;
                rocket.gameObject.AddComponent<DoodleJumpDestroyAfterWait>().waitTime = 1.0f;
                rocket.GetComponent<Rigidbody2D>().isKinematic = false;
                rocket.GetComponent<Rigidbody2D>().gravityScale = 12.5f;
                rocket.GetComponent<Rigidbody2D>().AddTorque(350, ForceMode2D.Force);
                // Clearing the reference lets a new rocket be picked up, since pickup requires
                // rocket to be null.
                rocket = null;

                // The turn sprite returns to a side pose after flight's forward pose.
                state = PlayerState.Left;

                // The collider was disabled for the flight and is re-enabled so landing works
                // again.
                transform.GetComponent<BoxCollider2D>().enabled = true;
            }
        }


        // Shield timer

        if (shieldTimerTriggered)
        {
            if (shieldTimer > 0)
            {
                // Effect of shield
                shieldTimer -= Time.smoothDeltaTime;
            }
            else
            {
                // No more shield!
                shieldTimerTriggered = false;
                shieldApplied = false;
                // The shield object stays attached while it shrinks; shield stays non-null until
                // the coroutine ends, which blocks a new pickup meanwhile.
                StartCoroutine(ShieldDisappear(2.0f));
            }
        }


        // Clamp speed
        if (transform.GetComponent<Rigidbody2D>().velocity.x > 0)
            transform.GetComponent<Rigidbody2D>().velocity = new Vector2(Mathf.Clamp(transform.GetComponent<Rigidbody2D>().velocity.x, 0, 175f), transform.GetComponent<Rigidbody2D>().velocity.y);
        else
            transform.GetComponent<Rigidbody2D>().velocity = new Vector2(Mathf.Clamp(transform.GetComponent<Rigidbody2D>().velocity.x, -175f, 0), transform.GetComponent<Rigidbody2D>().velocity.y);
        

        
        // Screen wrap: past 645 on either side while still moving outward, the player jumps to the
        // mirrored x. Checking direction stops it from flipping back and forth at the edge.
        if ((transform.localPosition.x > 645 && GetComponent<Rigidbody2D>().velocity.x > 0) || (transform.localPosition.x < -645 && GetComponent<Rigidbody2D>().velocity.x < 0))
        {
            transform.localPosition = new Vector3(-transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
        }


        // The sprite follows state each frame; flipping left versus right is done by localScale in
        // MovePlayerRound, not by a separate sprite.
        switch (state)
        {
            case PlayerState.Left:
            case PlayerState.Right:
                GetComponent<Image>().sprite = sideSpirte;
                break;
            case PlayerState.DuringTurn:
                GetComponent<Image>().sprite = inbetweenSprite;
                break;
            case PlayerState.Forward:
                GetComponent<Image>().sprite = forwardSprite;
                break;
            case PlayerState.Dead:
                GetComponent<Image>().sprite = deadSprite;
                break;
        }



        // Rocket sprite pos translation

        if (rocketApplied && rocket != null)
        {
            // The rocket follows five units below the player and is kept one sibling behind so the
            // player draws over it.
            rocket.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - 5, transform.localPosition.z);
            rocket.SetSiblingIndex(transform.GetSiblingIndex() - 1);

            // Upward speed during flight is capped at 425, so the constant thrust gives a steady
            // climb.
            if (transform.GetComponent<Rigidbody2D>().velocity.y > DoodleJumpGame.MAX_SPEED_WITH_ROCKET)
                transform.GetComponent<Rigidbody2D>().velocity = new Vector2(transform.GetComponent<Rigidbody2D>().velocity.x, DoodleJumpGame.MAX_SPEED_WITH_ROCKET);

            Debug.Log((DoodleJumpGame.ROCKET_USAGE_TIME - rocketTimer) / DoodleJumpGame.ROCKET_USAGE_TIME);
        }



        // Shield sprite pos translation

        if (shield != null)
        {
            // The shield is kept one sibling in front so it draws over the player.
            shield.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - 5, transform.localPosition.z);
            shield.SetSiblingIndex(transform.GetSiblingIndex() + 1);
        }
    }

    
    /// <summary>
    /// Forces are applied here so they match the physics step.
    /// </summary>
    void FixedUpdate()
    {
        if (gameManager.paused)
        {
            return;
        }
        
        if (gameManager.started)
        {
            if (BuildID.IsDesktopBuild() || BuildID.IsUnityEditor())
            {
                DesktopMovementCheck();
            }
            else if (BuildID.IsMobileBuild() && !BuildID.IsUnityEditor())
            {
                MobileMovementCheck();
            }
        }


        // Pull down when the rocket is about to run out
        if (rocketTimerTriggered && rocketTimer < 0.02f)
            transform.GetComponent<Rigidbody2D>().AddForce(Vector2.up * -DoodleJumpGame.ROCKET_FINISH_FORCE, ForceMode2D.Force);

        // Add rocket force if in one
        if (rocketApplied && rocket != null)
            transform.GetComponent<Rigidbody2D>().AddForce(Vector2.up * DoodleJumpGame.ROCKET_FORCE, ForceMode2D.Force);
    }

    void DesktopMovementCheck()
    {
        // Preventing locking accelerometer movement
        if (state == PlayerState.Dead)
            return;
        
        // Stays zero when no key is held; the debug text then shows zero.
        Vector2 movementForce = Vector2.zero;



        // Left / A
        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
        {
            // if side on other side force, sharply brake
            if (transform.GetComponent<Rigidbody2D>().velocity.x > 0)
            {
                // Reversing direction first divides the opposite sideways speed by 1.6, e.g. 100
                // becomes 62.5.
                transform.GetComponent<Rigidbody2D>().velocity = new Vector2(transform.GetComponent<Rigidbody2D>().velocity.x / 1.6f, transform.GetComponent<Rigidbody2D>().velocity.y);
            }

            // The impulse grows with the opposing speed still left: at 62.5 it is multiplied by 1
            // + 0.03 × 62.5 = 2.875.
            movementForce = Vector2.left * gameManager.GetSideMovementForceDesktop() * (transform.GetComponent<Rigidbody2D>().velocity.x > 0 ? 1 + 0.03f * Mathf.Abs(transform.GetComponent<Rigidbody2D>().velocity.x) : 1);
            transform.GetComponent<Rigidbody2D>().AddForce(movementForce, ForceMode2D.Impulse);

            // Flipping player image
            if (state == PlayerState.Right)
            {
                if (playerAnimationCo != null)
                {
                    StopCoroutine(playerAnimationCo);
                    playerAnimationCo = null;
                }

                // Turning starts only from the opposite facing, so holding a key does not restart
                // the animation each step.
                playerAnimationCo = StartCoroutine(MovePlayerRound(state, 0.1f));
            }
        }

        // Right / D
        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
        {
            // if side on other side force, sharply brake
            if (transform.GetComponent<Rigidbody2D>().velocity.x < 0)
            {
                transform.GetComponent<Rigidbody2D>().velocity = new Vector2(transform.GetComponent<Rigidbody2D>().velocity.x / 1.6f, transform.GetComponent<Rigidbody2D>().velocity.y);
            }

            // Same braking rule as the left branch, mirrored.
            movementForce = Vector2.right * gameManager.GetSideMovementForceDesktop() * (transform.GetComponent<Rigidbody2D>().velocity.x < 0 ? 1 + 0.03f * Mathf.Abs(transform.GetComponent<Rigidbody2D>().velocity.x) : 1); // More force if acc changes sign;
            transform.GetComponent<Rigidbody2D>().AddForce(movementForce, ForceMode2D.Impulse);
            if (state == PlayerState.Left)
            {
                if (playerAnimationCo != null)
                {
                    StopCoroutine(playerAnimationCo);
                    playerAnimationCo = null;
                }

                playerAnimationCo = StartCoroutine(MovePlayerRound(state, 0.1f));
            }
        }



        if (MCP.isDebug)
        {
            gameManager.debugSystem.SetPlayerVelocityText(GetComponent<Rigidbody2D>().velocity);
            gameManager.debugSystem.SetMovementForceAppliedText(movementForce);
        }
    }
    void MobileMovementCheck()
    {
        // If device do not support accelerometer, return
        if (!SystemInfo.supportsAccelerometer)
            return;

        // Preventing locking accelerometer movement
        if (state == PlayerState.Dead)
            return;





        // 1. Next gen logic
        if (gameManager.GetMobileMovementLogicType() == 0)
        {
            // Tilt is clamped to ±0.165, so the impulse is at most 0.165 times the mobile side
            // force.
            float tilt = Input.acceleration.x;

            if (tilt > 0.165f) tilt = 0.165f;
            else if (tilt < -0.165f) tilt = -0.165f;

            if (MCP.isDebug)
            {
                gameManager.debugSystem.SetTiltText(tilt);
            }



            Vector2 movementForce = Vector2.zero;



            // Left
            if (tilt < -gameManager.GetAccelerometerDeadZone())
            {
                // if side on other side force, sharply brake
                if (transform.GetComponent<Rigidbody2D>().velocity.x > 0)
                {
                    // Tilt braking is stronger than on desktop: 100 becomes about 36.4.
                    transform.GetComponent<Rigidbody2D>().velocity = new Vector2(transform.GetComponent<Rigidbody2D>().velocity.x / 2.75f, transform.GetComponent<Rigidbody2D>().velocity.y);
                }

                // Impulse scales with tilt and with the opposing speed, e.g. at 36.4 it is
                // multiplied by 1 + 0.06 × 36.4 ≈ 3.18.
                movementForce = Vector2.left * gameManager.GetSideMovementForceMobile() * Mathf.Abs(tilt) * (transform.GetComponent<Rigidbody2D>().velocity.x > 0 ? 1 + 0.06f * Mathf.Abs(transform.GetComponent<Rigidbody2D>().velocity.x) : 1);
                transform.GetComponent<Rigidbody2D>().AddForce(movementForce, ForceMode2D.Impulse);

                // Flipping player image
                if (state == PlayerState.Right)
                {
                    if (playerAnimationCo != null)
                    {
                        StopCoroutine(playerAnimationCo);
                        playerAnimationCo = null;
                    }

                    playerAnimationCo = StartCoroutine(MovePlayerRound(state, 0.1f));
                }
            }
            // Right
            else if (tilt > gameManager.GetAccelerometerDeadZone())
            {
                // if side on other side force, sharply brake
                if (transform.GetComponent<Rigidbody2D>().velocity.x < 0)
                {
                    transform.GetComponent<Rigidbody2D>().velocity = new Vector2(transform.GetComponent<Rigidbody2D>().velocity.x / 2.75f, transform.GetComponent<Rigidbody2D>().velocity.y);
                }

                movementForce = Vector2.right * gameManager.GetSideMovementForceMobile() * Mathf.Abs(tilt) * (transform.GetComponent<Rigidbody2D>().velocity.x < 0 ? 1 + 0.06f * Mathf.Abs(transform.GetComponent<Rigidbody2D>().velocity.x) : 1);
                transform.GetComponent<Rigidbody2D>().AddForce(movementForce, ForceMode2D.Impulse);

                if (state == PlayerState.Left)
                {
                    if (playerAnimationCo != null)
                    {
                        StopCoroutine(playerAnimationCo);
                        playerAnimationCo = null;
                    }

                    playerAnimationCo = StartCoroutine(MovePlayerRound(state, 0.1f));
                }
            }

            if (MCP.isDebug)
            {
                gameManager.debugSystem.SetPlayerVelocityText(GetComponent<Rigidbody2D>().velocity);
                gameManager.debugSystem.SetMovementForceAppliedText(movementForce);
            }
        }
        // 2. Old gen logic
        else if (gameManager.GetMobileMovementLogicType() == 1)
        {
            // This mode sets velocity directly instead of adding force, clamped at ±0.4 tilt;
            // inside the dead zone the last sideways velocity is left as it is.
            float tilt = Input.acceleration.x;
            if (tilt > DoodleJumpGame.CLAMPED_TILT_X_VALUE) tilt = DoodleJumpGame.CLAMPED_TILT_X_VALUE; else if (tilt < -DoodleJumpGame.CLAMPED_TILT_X_VALUE) tilt = -DoodleJumpGame.CLAMPED_TILT_X_VALUE;



            // Debug text
            if (MCP.isDebug)
            {
                gameManager.debugSystem.SetTiltText(tilt);
            }

            // Direct force applied from overall tilt
            if (tilt < -gameManager.GetAccelerometerDeadZone())
            {
                transform.GetComponent<Rigidbody2D>().velocity = new Vector2(tilt * gameManager.GetSideMovementForceMobile(), GetComponent<Rigidbody2D>().velocity.y);

                // Flipping player image
                if (state == PlayerState.Right)
                {
                    if (playerAnimationCo != null)
                    {
                        StopCoroutine(playerAnimationCo);
                        playerAnimationCo = null;
                    }

                    playerAnimationCo = StartCoroutine(MovePlayerRound(state, 0.1f));
                }
            }
            else if (tilt > gameManager.GetAccelerometerDeadZone())
            {
                transform.GetComponent<Rigidbody2D>().velocity = new Vector2(tilt * gameManager.GetSideMovementForceMobile(), GetComponent<Rigidbody2D>().velocity.y);

                if (state == PlayerState.Left)
                {
                    if (playerAnimationCo != null)
                    {
                        StopCoroutine(playerAnimationCo);
                        playerAnimationCo = null;
                    }

                    playerAnimationCo = StartCoroutine(MovePlayerRound(state, 0.1f));
                }
            }

            if (MCP.isDebug)
            {
                gameManager.debugSystem.SetPlayerVelocityText(GetComponent<Rigidbody2D>().velocity);
            }
        }
    }

    /// <summary>
    /// Applies rounds of sprite, flipping in left or right direction based on <paramref name="previousTurnState"/>
    /// </summary>
    /// <param name="previousTurnState"></param>
    IEnumerator MovePlayerRound(PlayerState previousTurnState, float wait)
    {
        // Three steps of `wait` each: in-between, forward, then mirror the scale and show
        // in-between again before the side pose. With 0.1 the turn takes 0.3 s.
        state = PlayerState.DuringTurn;
        yield return new WaitForSeconds(wait);

        state = PlayerState.Forward;
        yield return new WaitForSeconds(wait);

        // Scale x of -1 means facing left; a previous left state turns back to one.
        transform.localScale = new Vector3(previousTurnState == PlayerState.Left ? 1 : -1, 1, 1);

        state = PlayerState.DuringTurn;
        yield return new WaitForSeconds(wait);

        // The final state is the opposite of the one the turn started from.
        if (previousTurnState == PlayerState.Right)
            state = PlayerState.Left;
        else
            state = PlayerState.Right;
    }



    /// <summary>
    /// A click or tap within 64 pixels of the top-left or top-right corner is treated as a button
    /// press and does not shoot.
    /// </summary>
    void DesktopShootCheck()
    {
        // Is shoot pressed?
        bool isShooting = false;

        // If touch input, check if u pressed icons instead of shooting
        if (Input.GetMouseButtonDown(0))
        {
            // if a finger is down, check if its touch on
            Vector2 touchPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            // Inside pause
            if (touchPos.x < 64 && touchPos.y > Screen.height - 64)
            {
                isShooting = false;
            }
            else if (touchPos.x > Screen.width - 64 && touchPos.y > Screen.height - 64)
            {
                isShooting = false;
            }
            else
            {
                isShooting = true;
            }
        }


        // Space
        if (Input.GetKeyDown(KeyCode.Space) || isShooting)
        {
            // No shots while dead or in rocket flight.
            if (!dead && !rocketApplied)
                ShootBulletInDirection(Vector2.up);
        }
    }
    void MobileShootCheck()
    {
        // Is shoot pressed?
        bool isShooting = false;

        // if a finger is down, check if its touch on
        if (Input.touchCount > 0)
        {
            // Only the first touch is checked for position.
            Vector2 touchPos = Input.touches[0].position;

            // Inside pause
            if (touchPos.x < 64 && touchPos.y > Screen.height - 64)
            {
                isShooting = false;
            }
            else if (touchPos.x > Screen.width - 64 && touchPos.y > Screen.height - 64)
            {
                isShooting = false;
            }
            else
            {
                isShooting = true;
            }
        }


        // Space
        if (isShooting && !dead && !rocketApplied && !detectTouch)
        {
            detectTouch = true;
            ShootBulletInDirection(Vector2.up);
        }
    }

    /// <summary>
    /// Shoots bullet in <paramref name="direction"/> vector
    /// </summary>
    /// <param name="direction"></param>
    void ShootBulletInDirection(Vector2 direction)
    {
        Debug.LogWarning("Shoot bullet called");

        // If pool still exist
        Transform spawnedBullet = gameManager.GetBulletFromPool();
        // A null from the pool means no bullet is free; the shot is dropped.
        if (spawnedBullet != null)
        {
            // Play shoot sound!
            gameManager.PlayPlayerShootSound();

            // Initial setup
            spawnedBullet.SetParent(transform.parent);
            // The bullet starts at the top edge of the player sprite, in the player's parent
            // space.
            spawnedBullet.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + playerSpriteHeight / 2, 0);
            spawnedBullet.localScale = Vector3.one;
            spawnedBullet.name = "Bullet";

            // Setup bullet
            spawnedBullet.GetComponent<DoodleJumpBullet>().Setup(direction, gameManager);

            // Use it
            spawnedBullet.gameObject.SetActive(true);
        }
        else
        {
            Debug.LogError("CAN'T SELECT BULLET FROM POOL");
        }
    }

    void RocketUsageTrigger(float duration)
    {
        gameManager.PlayRocketFlightSound();

        // Flame and sound begin with the timer; Update turns them off when it runs out.
        rocket.Find("Flame").gameObject.SetActive(true);
        rocketTimerTriggered = true;
        rocketTimer = duration;
    }
    void ShieldUsageTrigger(float duration)
    {
        gameManager.PlayShieldSound();
        
        shieldTimerTriggered = true;
        shieldTimer = duration;
    }

    /// <summary>
    /// Lets the game manager move the rocket back under the player while Update is halted by pause.
    /// </summary>
    public void RocketCorrectionForPause()
    {
        if (rocketApplied && rocket != null)
        {
            rocket.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - 5, transform.localPosition.z);
        }
    }



    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Enemy check

        if (collision.transform.name.Contains("Enemy"))
        {
            // Contacts with enemies are ignored during flight or after death.
            if (!dead && !rocketApplied)
            {
                // If not null component
                if (collision.transform.GetComponent<DoodleJumpEnemy>() != null)
                {
                    // If enemy still alive
                    if (collision.transform.GetComponent<DoodleJumpEnemy>().GetHP() > 0) // Not game over
                    {
                        // If enemy could be killed via jump
                        if (collision.transform.GetComponent<DoodleJumpEnemy>().ShouldApplyJumpOnCollision())
                        {
                            // Enemy dead!

                            transform.GetComponent<Rigidbody2D>().AddForce(Vector2.up * DoodleJumpGame.JUMP_FORCE, ForceMode2D.Impulse);

                            gameManager.PlayEnemyJumpDeathSound();

                            collision.transform.GetComponent<DoodleJumpEnemy>().DieTrigger(true);
                        }
                        else  // Deal damage
                        {
                            // Disabling the collider lets the player fall through everything after
                            // the hit.
                            gameManager.DeathTriggered(1.0f);
                            transform.GetComponent<BoxCollider2D>().enabled = false;

                            gameManager.PlayPlayerEnemyHitSound();
                        }
                    }
                }
            }
        }

        // Platform check

        // cache
        Transform collidedPlatform = collision.transform;

        // if pos of player y + sprite height / 2 > pos of platform y && jumping is stopped or negative
        // if lower than platform => can jump
        if (transform.position.y + playerSpriteHeight / 2 > collision.contacts[0].point.y && transform.GetComponent<Rigidbody2D>().velocity.y <= 0 && !dead && !rocketApplied)
        {
            // Bounce on spring
            if (collidedPlatform.name == "Spring")
            {
                // A spring gives 2.2 times the normal 150 impulse, i.e. 330.
                transform.GetComponent<Rigidbody2D>().AddForce(Vector2.up * DoodleJumpGame.JUMP_FORCE * DoodleJumpGame.SPRING_MULTIPLIER, ForceMode2D.Impulse);
                gameManager.PlaySpringSound();
            }
            // Normal platform, just jumping
            else if (collidedPlatform.parent.name.Contains("Platform") && !collidedPlatform.parent.name.Contains("Broken") && !collidedPlatform.parent.name.Contains("Disappear"))
            {
                transform.GetComponent<Rigidbody2D>().AddForce(Vector2.up * DoodleJumpGame.JUMP_FORCE, ForceMode2D.Impulse);
                gameManager.PlayPlatformJumpSound();
            }
            // if broken
            else if (collidedPlatform.parent.name.Contains("Broken") && !collidedPlatform.parent.name.Contains("Disappear"))
            {
                // Create broken effect
                Transform brokenParticles = Instantiate(gameManager.brokenParticlesPrefab);
                // The particle name uses the player's name, not the platform's.
                brokenParticles.name = "BrokenParticles:" + transform.name;
                brokenParticles.SetParent(transform.parent);
                brokenParticles.localPosition = collidedPlatform.parent.localPosition;
                brokenParticles.localScale = Vector3.one;
                ParticleSystem.MainModule settings = brokenParticles.GetComponent<ParticleSystem>().main;
                settings.startColor = GetComponent<Image>().color;
                // The second assignment wins, so particles take the platform's colour.
                settings.startColor = collidedPlatform.parent.GetComponent<Image>().color;
                gameManager.AddParticleEffect(brokenParticles);



                // False next platform
                gameManager.ResetPlatform(collidedPlatform.parent);

                // Play broken sound
                gameManager.PlayBrokenPlatformSound();

                // Play jump sound
                gameManager.PlayPlatformJumpSound();
            }
            // if disappear
            else if (collidedPlatform.parent.name.Contains("Disappear"))
            {
                // Create disappear effect
                Transform disappearParticles = Instantiate(gameManager.brokenParticlesPrefab);
                disappearParticles.name = "BrokenParticles:" + transform.name;
                disappearParticles.SetParent(transform.parent);
                disappearParticles.localPosition = collidedPlatform.parent.localPosition;
                disappearParticles.localScale = Vector3.one;
                ParticleSystem.MainModule settings = disappearParticles.GetComponent<ParticleSystem>().main;
                settings.startColor = GetComponent<Image>().color;
                settings.startColor = collidedPlatform.parent.GetComponent<Image>().color;
                gameManager.AddParticleEffect(disappearParticles);



                // Jumping normal
                transform.GetComponent<Rigidbody2D>().AddForce(Vector2.up * DoodleJumpGame.JUMP_FORCE, ForceMode2D.Impulse);



                // Disable next platform
                gameManager.ResetPlatform(collidedPlatform.parent);

                // Play broken sound
                gameManager.PlayBrokenPlatformSound();

                // Play jump sound
                gameManager.PlayPlatformJumpSound();
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Rocket pickup

        if (!rocketApplied && rocket == null)
        {
            if (collision.transform.name == "Rocket")
            {
                if (playerAnimationCo != null)
                    StopCoroutine(playerAnimationCo);
                playerAnimationCo = null;

                // Flight shows the forward pose; the stopped turn coroutine would otherwise change
                // it.
                state = PlayerState.Forward;

                // The rocket is applied!
                rocketApplied = true;
                rocket = collision.transform;

                rocket.SetParent(transform.parent);
                rocket.GetComponent<BoxCollider2D>().enabled = false; // Could not be hit while in flight
                // Both colliders are off during flight, so no platform or enemy contacts happen
                // until the timer ends.
                transform.GetComponent<BoxCollider2D>().enabled = false;
                rocket.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 10, transform.localPosition.z);
                rocket.SetSiblingIndex(transform.GetSiblingIndex() - 1); // Behind player to show flame properly
                RocketUsageTrigger(DoodleJumpGame.ROCKET_USAGE_TIME); // 7 seconds
            }
        }


        // Shield pickup

        if (!shieldApplied && shield == null)
        {
            if (collision.transform.name == "Shield")
            {
                shieldApplied = true;
                shield = collision.transform;

                shield.SetParent(transform.parent);
                shield.GetComponent<BoxCollider2D>().enabled = false;
                shield.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 10, transform.localPosition.z);
                shield.localScale = new Vector3(2, 2, 1);
                shield.SetSiblingIndex(transform.GetSiblingIndex() + 1); // In front of player
                ShieldUsageTrigger(DoodleJumpGame.SHIELD_USAGE_TIME); // 10 seconds
            }
        }
    }

    public bool IsDead()
    {
        return dead;
    }
    public void SetDeath(bool death)
    {
        dead = death;
    }

    /// <summary>
    /// Death without apply death trigger in gameManager class
    /// </summary>
    public void DeathTriggeredState()
    {
        // Stops the turn animation so it cannot overwrite the dead sprite.
        state = PlayerState.Dead;

        if (playerAnimationCo != null)
        {
            StopCoroutine(playerAnimationCo);
            playerAnimationCo = null;
        }

        // Death should apply!
        gameManager.PlayFallSound();
    }

    /// <summary>
    /// Disappearing of shield
    /// </summary>
    /// <param name="speed">Shield scale speed for scaling us disappear speed</param>
    IEnumerator ShieldDisappear(float speed = 1)
    {
        // Shrinks the shield by `speed` scale units per second; from the pickup scale of 2 at
        // speed 2 this takes about one second.
        bool isNear = Mathf.Approximately(shield.localScale.x, 0) && Mathf.Approximately(shield.localScale.y, 0);
        // Pausing ends the loop early and the shield is destroyed at once.
        while (!isNear && !gameManager.paused)
        {
            shield.localScale = new Vector3(shield.localScale.x - Time.smoothDeltaTime * speed,
                                            shield.localScale.y - Time.smoothDeltaTime * speed,
                                            shield.localScale.z);

            isNear = shield.localScale.x <= 0 && shield.localScale.y <= 0;

            yield return null;
        }
        Destroy(shield.gameObject);
        shield = null;
        if (state == PlayerState.Left || state == PlayerState.Right)
            state = transform.localScale.x < 0 ? PlayerState.Left : PlayerState.Right;
    }

    public bool IsRocketApplied()
    {
        return rocketApplied;
    }
    public bool IsShieldApplied()
    {
        return shieldApplied;
    }

    /// <summary>
    /// Assumes the 7 second flight set at pickup: 0 at start, 1 when empty; a different duration
    /// would skew it.
    /// </summary>
    public float GetRocketTimerProgressValue()
    {
        return (DoodleJumpGame.ROCKET_USAGE_TIME - rocketTimer) / DoodleJumpGame.ROCKET_USAGE_TIME;
    }

    public Rect GetPlayerSpriteRect()
    {
        return new Rect(0, 0, playerSpriteWidth, playerSpriteHeight);
    }

    public enum PlayerState
    {
        Left,
        Right,
        DuringTurn,
        Forward,
        Dead
    }
}
