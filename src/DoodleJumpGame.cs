using UnityEngine;
using TMPro;
using System.Collections;
using System.Collections.Generic;

public class DoodleJumpGame : MonoBehaviour, IGame
{
    public const float JUMP_FORCE               = 150;
    public const float SPRING_MULTIPLIER        = 2.2f;
    public const float SCORE_DIVIDER            = 4f;
    public const float STARTING_PLATFORM_MOVING_MULTIPLIER = 50f;
    public const float MAX_PLATFORM_MOVING_MULTIPLIER       = 200;
    public const float ROCKET_FORCE             = 500;
    public const float ROCKET_FINISH_FORCE      = 5000;
    public const float MAX_SPEED_WITH_ROCKET    = 425;
    public const float BULLET_SPEED             = 1000;
    public const float ROCKET_USAGE_TIME        = 7;
    public const float SHIELD_USAGE_TIME        = 10;
    public const float EXPLODE_PLATFORM_DELAY               = 1.25f;
    public const float EXPLODE_PLATFORM_DETONATE_DISTANCE   = 150;
    public const float CLAMPED_TILT_X_VALUE                 = 0.4f;

    [SerializeField] private float sideMovementForceDesktop     = 6;
    [SerializeField] private float sideMovementForceMobile      = 450;
    [SerializeField] private float accelerometerDeadZone        = 0.015f;

    [SerializeField] private int movementMobileLogic            = 1; //jump = 1, tilt = 0
    [SerializeField] private int minNumberPlatformsInSegment    = 8;
    [SerializeField] private int maxNumberPlatformsInSegment    = 10;
    [SerializeField] private int minNumberOfAdditionalBrokenInSegment  = 3;
    [SerializeField] private int maxNumberOfAdditionalBrokenInSegment  = 5;
    [SerializeField] private float platformMovingMultiplier            = STARTING_PLATFORM_MOVING_MULTIPLIER;
    [SerializeField] private float scoreOffset                  = 0;

    private int latestSegmentSpawned;
    private int numberOfPlatformsUsed;
    private int numberOfBulletsUsed;
    private int numberOfEnemiesUsed;

    private int lastBirdHeightScore;
    
    private bool deathTriggered;
    private bool deathWaitTimerTriggered;
    private float playAreaWidth;
    private float playAreaHeight;

    private float highestScoreInPlaySession;

    public bool paused;
    public bool started;

    private float neededWarningMusicVolume;
    private float cachedNeededWarningMusicVolumeForPause;
    public Canvas gameCanvas;
    public Canvas hudCanvas;
    public Canvas pauseCanvas;
    public Canvas debugCanvas;

    public Transform gameOverPanel;
    public Transform pausePanel;
    public Camera   gameCamera;
    public Transform playArea;
    public Transform background;
    public Transform[] sides;
    public Transform mountain;
    public Transform platformDestroyer;
    public Transform scoreArea;

    public Transform startSpotForPlayer;
    public Transform[] monsterArrows;
    public TextMeshProUGUI scoreNumber;

    //Prefabs
    public Transform platformPrefab;
    public Transform bulletPrefab;
    public Transform springPrefab;
    public Transform rocketPrefab;
    public Transform shieldPrefab;
    public Transform enemyPrefab;
    public Transform brokenParticlesPrefab;

    public Transform backgroundBird;

    public DoodleJumpPlayer player;
    public DoodleJumpPlatformSegmentSystem platformSegmentSpawnSystem;
    public DoodleJumpTutorialSystem tutorialSystem;
    public DoodleJumpDebug debugSystem;

    private float deathWaitTimer;

    private List<Transform> platformPool;
    private List<Transform> bulletPool;
    private List<Transform> enemiesPool;
    private List<Transform> particleEffects;
    private List<Transform> birds;

    //audio
    public AudioClip enemyHitSound;
    public AudioClip enemyDeathSound;
    public AudioClip explodeSound;
    public AudioClip[] shootSound;
    public AudioClip jumpSound;
    public AudioClip springSound;
    public AudioClip enemyJumpDeathSound;
    public AudioClip rocketSound;
    public AudioClip[] brokenPlatformBreakSound;
    public AudioClip fallSound;
    public AudioClip shieldSound;
    public AudioSource warningSource;

    private Vector2 rigidbodyVelocityForPause        = Vector3.zero;
    void Start()
    {
        playAreaWidth   = playArea.GetComponent<RectTransform>().rect.width;
        playAreaHeight  = playArea.GetComponent<RectTransform>().rect.height; 

        platformPool = new List<Transform>();
        for (int i = 0; i < 400; i++)
        {
            Transform platform = Instantiate(platformPrefab);
			platform.SetParent(gameCanvas.transform.Find("PlatformPool"));
            platform.SetSiblingIndex(player.transform.GetSiblingIndex() - 1);
			platform.name = "Platform-Unused";
			platform.localPosition = Vector3.zero;
			platform.localScale = Vector3.one;
			platform.gameObject.SetActive(false);
            platformPool.Add(platform);
        }

        bulletPool = new List<Transform>();
        for (int i = 0; i < 15; i++)
        {
            Transform bullet = Instantiate(bulletPrefab);
			bullet.SetParent(gameCanvas.transform.Find("BulletPool"));
			bullet.name = "Bullet-Unused";
			bullet.localPosition = Vector3.zero;
			bullet.localScale = Vector3.one;
			bullet.gameObject.SetActive(false);
            bulletPool.Add(bullet);
        }

        enemiesPool = new List<Transform>();
        for (int i = 0; i < 15; i++)
        {
            Transform enemy = Instantiate(enemyPrefab);
			enemy.SetParent(gameCanvas.transform.Find("EnemyPool"));
			enemy.name = "Enemy-Unused";
			enemy.localPosition = Vector3.zero;
			enemy.localScale = Vector3.one;
			enemy.gameObject.SetActive(false);
            enemiesPool.Add(enemy);
        }

        particleEffects = new List<Transform>();
        birds = new List<Transform>();

        if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
        {
            StartCoroutine(SetupBase());
            GameObject.Find("GameEventSystem").SetActive(false);
        }
        else
        {
            StartMountBounceGameSession();
        }

        //for the background music for the base prefab during pause menu
        Camera.main.GetComponent<AudioListener>().enabled = false;
    }

    private IEnumerator SetupBase()
    {
        yield return StartCoroutine(GameBase.Instance.Init(this));
        GameBase.Instance.SetGameBaseInGamePauseAction(TogglePause);
    }

    private void StartMountBounceGameSession()
    {
        // Music starts here rather than in Start, so a session launched through the shared shell
        // only gets it once the shell calls StartGame.
        SoundManager.Instance.CrossFadeMusic("BlueCreekTrailLoop", 2.5f);

        started = true;
        // Two segments are built up front, for indices 0 and 1, so the screen and the one above it
        // are filled before the player moves. latestSegmentSpawned ends at 2.
        for (int i = 0; i < 2; i++)
        {
            platformSegmentSpawnSystem.SpawnScreenSegment(minNumberPlatformsInSegment, maxNumberPlatformsInSegment, i, GetPlayAreaRect());
            latestSegmentSpawned++;
        }

        if(startSpotForPlayer != null)
        {
            // The player starts 100 units above the start marker, so it drops onto the first
            // platform instead of overlapping it.
            player.transform.localPosition = new Vector3(startSpotForPlayer.transform.localPosition.x, startSpotForPlayer.transform.localPosition.y + 100, startSpotForPlayer.transform.localPosition.z);
        }

        // This clears any FreezePosition left by a pause. Only rotation stays locked.
        player.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;

        //spawn signs
        tutorialSystem.SetupTutorialSigns(true);
    }

    private void Update()
    {
        /*if any of these are true:
            deathTriggered = true (AKA player died)
            started = false 
        */
        if (deathTriggered || !started)
        {
            //if base prefab is active then pause button should not be interactable
            //otherwise it may still be able to be clicked after the player has died
            if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive() && GameBase.GetCurrentInstance() != null)
            {
                GameBase.Instance.SetPauseButtonInteractable(false);
            }
        }
        //if none of the conditions above are true, and base prefab is active then pause button SHOULD be interactable
        else if (started && SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive() && GameBase.GetCurrentInstance() != null)
        {
            GameBase.Instance.SetPauseButtonInteractable(true);
        }

        if (started)
        {
            scoreArea.gameObject.SetActive(!deathTriggered);

            // When hosted by the shell, the keyboard shortcut follows the shell button's
            // interactable state. The key cannot pause in states where the button is disabled.
            if (Input.GetKeyDown(KeyCode.P) || Input.GetKeyDown(KeyCode.Escape))
            {
                if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
                {
                    if(GameBase.Instance.IsPauseButtonInteractable())
                    {
                        TogglePause();
                    }
                }
                else
                {
                    TogglePause();
                }
            }
        }
        else
        {
            scoreArea.gameObject.SetActive(false);
        }
            
        //Basic Updates
        if (!paused && started)
        {
            // The death wait only counts down while not paused, so pausing during the fall delays
            // the game-over screen. Time.smoothDeltaTime evens out frame spikes, so the delay is
            // approximate.
            if (deathWaitTimerTriggered)
            {
                if (deathWaitTimer > 0)
                {
                    deathWaitTimer -= Time.smoothDeltaTime;
                }
                else
                {
                    deathWaitTimerTriggered = false;
                    player.SetDeath(true);
                    if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
                    {
                        GameBase.Instance.ChangeState(GameBase.InternalState.GameOver);
                    }
                    else
                    {
                        gameOverPanel.gameObject.SetActive(true);
                    }
                    RemoveMonsterArrows();
                    // Clearing started stops all of the per-frame gameplay below until a reset or
                    // restart.
                    started = false;
                }
            }
            //UI - score
            UpdateScore();
            //tutorial system updating
            if (!tutorialSystem.IsTutorialOffTriggered() && GetPoints() > 750)
            {
                tutorialSystem.RemoveSigns(true);
            }
            //platform moving
            if (!player.IsDead())
            {
                // Platform speed grows linearly with the score and is capped. For example, 50 +
                // 20000 * 0.0015 = 80. The cap of 200 is reached at 100000 points.
                platformMovingMultiplier = STARTING_PLATFORM_MOVING_MULTIPLIER + (GetPoints() * 0.0015f);
                if (platformMovingMultiplier > MAX_PLATFORM_MOVING_MULTIPLIER)
                {
                    platformMovingMultiplier = MAX_PLATFORM_MOVING_MULTIPLIER;
                }
            }
            //CAMERA MOVEMENT && Z DEPTH (AKA distance) && Background/Sides/etc y offset.
            float cameraDistance = -9.5f;
            if (gameCamera.aspect > 2.2f)
            {
                cameraDistance = -9.5f;
            }
            else if (gameCamera.aspect > 2.16f)
            {
                cameraDistance = -9.5f;
            }
            else if (gameCamera.aspect > 2.11f)
            {
                cameraDistance = -9.5f;
            }
            else if (gameCamera.aspect > 2.07f)
            {
                cameraDistance = -9.5f;
            }
            else if (gameCamera.aspect > 2.05f)
            {
                cameraDistance = -9.5f;
            }
            else if (gameCamera.aspect > 1.99f)
            {
                cameraDistance = -9.5f;
            }
            else if (gameCamera.aspect > 1.89f)
            {
                cameraDistance = -9.5f;
            }
            else if (gameCamera.aspect > 1.77f)
            {
                cameraDistance = -9.5f;
            }
            else if (gameCamera.aspect > 1.69f)
            {
                cameraDistance = -14.41f;
            }
            else if (gameCamera.aspect > 1.59f)
            {
                cameraDistance = -21.03f;
            }
            else if (gameCamera.aspect > 1.49f)
            {
                cameraDistance = -28.4f;
            }
            else if (gameCamera.aspect > 1.33f)
            {
                cameraDistance = -43.3f;
            }
            if (!player.IsDead())
            {
                // The camera follows the player's height but never goes below y 0, so falling
                // under the start does not scroll the view down.
                gameCamera.transform.position = new Vector3(0, Mathf.Clamp(player.transform.position.y, 0, float.MaxValue), cameraDistance);
                background.position = new Vector3(background.position.x, gameCamera.transform.position.y, background.position.z);
                // The background texture scrolls at a quarter of the sides' rate, because it
                // divides by ROCKET_FORCE * 4 and the sides divide by ROCKET_FORCE. This gives a
                // parallax effect. Both offsets are clamped at 0 so they never scroll backwards
                // below the start height.
                background.GetComponent<UnityEngine.UI.Image>().material.SetTextureOffset("_MainTex", new Vector2(0, Mathf.Clamp(player.transform.position.y / (playAreaHeight / 2) * 360, 0, float.MaxValue) / (ROCKET_FORCE * 4)));
                foreach (Transform aSide in sides)
                {
                    // Sides sit 120 below the camera centre.
                    aSide.position = new Vector3(aSide.position.x, gameCamera.transform.position.y - 120, aSide.position.z);
                    aSide.GetComponent<UnityEngine.UI.Image>().material.SetTextureOffset("_MainTex", new Vector2(0, Mathf.Clamp(player.transform.position.y / (playAreaHeight / 2) * 360, 0, float.MaxValue) / ROCKET_FORCE));
                }
                // The destroyer trails 190 below the camera. Anything it reaches is assumed to be
                // off screen.
                platformDestroyer.position = new Vector3(background.position.x, gameCamera.transform.position.y - 190, background.position.z);
            }
            //PLATFORMS
            if (platformPool != null)
            {
                if (platformPool.Count > 0 && (!player.IsDead()))
                {
                    foreach (Transform platform in platformPool)
                    {
                        if (platform.gameObject.activeInHierarchy)
                        {
                            // A platform collides only while the player's bottom is above the
                            // platform's top, so the player jumps up through platforms and lands
                            // on them from above. Width/2 of the sprite rect is used as the
                            // player's half-height here, whereas the enemy check below uses
                            // height/2.
                            if (player.transform.localPosition.y - (player.GetPlayerSpriteRect().width / 2) > platform.transform.localPosition.y + platform.GetComponent<RectTransform>().rect.height / 2)
                            {
                                platform.GetComponentInChildren<BoxCollider2D>().enabled = true;
                            }
                            else
                            {
                                platform.GetComponentInChildren<BoxCollider2D>().enabled = false;
                            }

                            if(platform.Find("Spring") != null)
                            {
                                // Springs need the player 20 units higher than the platform top,
                                // because the spring sits on top of the platform.
                                if (player.transform.localPosition.y - (player.GetPlayerSpriteRect().width / 2) > platform.transform.localPosition.y + platform.GetComponent<RectTransform>().rect.height / 2 + 20)
                                {
                                    platform.Find("Spring").GetComponentInChildren<BoxCollider2D>().enabled = true;
                                }
                                else
                                {
                                    platform.Find("Spring").GetComponentInChildren<BoxCollider2D>().enabled = false;
                                }
                            }

                            if (platform.Find("Rocket") != null)
                            {
                                // Rockets need a 30-unit margin above the platform top.
                                if (player.transform.localPosition.y - (player.GetPlayerSpriteRect().width / 2) > platform.transform.localPosition.y + platform.GetComponent<RectTransform>().rect.height / 2 + 30)
                                {
                                    platform.Find("Rocket").GetComponentInChildren<BoxCollider2D>().enabled = true;
                                }
                                else
                                {
                                    platform.Find("Rocket").GetComponentInChildren<BoxCollider2D>().enabled = false;
                                }
                            }
                        }
                    }
                }
                
            }
            //MONSTERS
            if (enemiesPool != null)
            {
                if (enemiesPool.Count > 0 && (!player.IsDead()))
                {
                    foreach (Transform enemy in enemiesPool)
                    {
                        if (enemy.gameObject.activeInHierarchy && enemy.GetComponent<RectTransform>() != null)
                        {
                            // This compares the player's bottom to the enemy collider's top, using
                            // collider size plus offset rather than the rect. Being above the
                            // enemy means a stomp: collision is on and the enemy applies a jump on
                            // contact.
                            if (player.transform.localPosition.y - (player.GetPlayerSpriteRect().height / 2) > enemy.transform.localPosition.y + (enemy.GetComponent<BoxCollider2D>().size.y / 2 + enemy.GetComponent<BoxCollider2D>().offset.y))
                            {
                                if(enemy.GetComponent<DoodleJumpEnemy>() != null)
								{
									if(enemy.GetComponent<DoodleJumpEnemy>().GetHP() > 0)
									{
										enemy.GetComponent<BoxCollider2D>().enabled = true;
										Physics2D.IgnoreCollision(player.GetComponent<BoxCollider2D>(), enemy.GetComponent<BoxCollider2D>(), false);
										//jump over it and kill it
										enemy.GetComponent<DoodleJumpEnemy>().SetApplyJumpOnCollision(true);
									}
									else
									{
										// A dead enemy keeps its collider off, so a falling body
										// cannot be landed on.
										enemy.GetComponent<BoxCollider2D>().enabled = false;
										Physics2D.IgnoreCollision(player.GetComponent<BoxCollider2D>(), enemy.GetComponent<BoxCollider2D>(), false);
										enemy.GetComponent<DoodleJumpEnemy>().SetApplyJumpOnCollision(false);
									}
								}
								
                            }
                            else
                            {
								if(enemy.GetComponent<DoodleJumpEnemy>() != null)
								{
									if(enemy.GetComponent<DoodleJumpEnemy>().GetHP() > 0)
									{
										enemy.GetComponent<BoxCollider2D>().enabled = true;
									//player gets hit when colliding with monster
										Physics2D.IgnoreCollision(player.GetComponent<BoxCollider2D>(), enemy.GetComponent<BoxCollider2D>(), player.IsShieldApplied());
									}
									else
                                    {
										enemy.GetComponent<BoxCollider2D>().enabled = false;
										Physics2D.IgnoreCollision(player.GetComponent<BoxCollider2D>(), enemy.GetComponent<BoxCollider2D>(), false);
									}
									// Jump-on-collision is only armed while the player is above
									// the enemy, so side or bottom hits never bounce.
									enemy.GetComponent<DoodleJumpEnemy>().SetApplyJumpOnCollision(false);
								}
								
                            }
                        }

                    }
                }

            }
            
            //GENERATE NEW SEGMENT WHEN NEEDED
            if (!deathTriggered && (((player.transform.localPosition.y) + (playAreaHeight / 2)) / playAreaHeight) >= latestSegmentSpawned - 1)
            {
                platformSegmentSpawnSystem.SpawnScreenSegment(minNumberPlatformsInSegment, maxNumberPlatformsInSegment, latestSegmentSpawned, GetPlayAreaRect());
                latestSegmentSpawned++;
                platformSegmentSpawnSystem.SpawnScreenSegment(minNumberPlatformsInSegment, maxNumberPlatformsInSegment, latestSegmentSpawned, GetPlayAreaRect());
                latestSegmentSpawned++;
            }
            
            //BIRDS
            if (!player.IsDead() && !deathTriggered)
            {
                // Birds start above 500 points and then appear about every 750 points.
                // lastBirdHeightScore == 0 lets the first flock appear without waiting.
                if (GetPoints() > 500)
                {
                    if (GetPoints() - lastBirdHeightScore > 750 || lastBirdHeightScore == 0)
                    {
                        lastBirdHeightScore = GetPoints();

                        for (int i = 0; i < Random.Range(2, 5); i++)
                        {
                            Transform bird = Instantiate(backgroundBird);
                            bird.name = "BackgroundBird";
                            bird.SetParent(background.parent);
                            bird.SetSiblingIndex(1);
                            backgroundBird.localScale = Vector3.one;
                            if (SolriVioUtility.SimpleRandomChance(50f))
                            {
                                // Birds start off screen on a random side, at -300..-600 or
                                // 300..600, with the direction flipped to match. Their height is
                                // placed within the newest spawned segment so they appear ahead of
                                // the player.
                                bird.localPosition = new Vector3(Random.Range(-300f, -600f), Random.Range(-100f, 500f) + ((latestSegmentSpawned - 1) * GetPlayAreaRect().height), -1);
                                bird.GetComponent<DoodleJumpBird>().Setup(1, this, background, 30);
                            }
                            else
                            {
                                bird.localPosition = new Vector3(Random.Range(300f, 600f), Random.Range(-100f, 500f) + ((latestSegmentSpawned - 1) * GetPlayAreaRect().height), -1);
                                bird.GetComponent<DoodleJumpBird>().Setup(-1, this, background, 30);
                            }
                            bird.localScale = Vector3.one;
                            AddBird(bird);
                        }
                    }
                }
            }
            
            //CHECK IF THERE IS NO PLATFORM ENOGUH
            if(!player.IsDead() && !deathTriggered && latestSegmentSpawned > 0 && numberOfPlatformsUsed > 0)
            {
                bool aPlatformWithinReach = false;
                foreach (Transform platform in platformPool)
                {
                    if (platform.gameObject.activeInHierarchy)
                    {
                        // This checks for any active platform within
                        // 900 units in any direction, above or below. If none is in reach, the
                        // player cannot recover, so death is triggered after 0.5 seconds.
                        if(Vector3.Distance(platform.localPosition, player.transform.localPosition) < 900)
                        {
                            aPlatformWithinReach = true;
                        }
                    }
                }

                if (!aPlatformWithinReach)
                {
                    DeathTriggered(0.5f);
                    // The player's collider is disabled so nothing can be landed on during the
                    // death fall.
                    player.transform.GetComponent<BoxCollider2D>().enabled = false;
                }
            }

            //MUSIC WARNING when player is close
            if(cachedNeededWarningMusicVolumeForPause != 0.0f && !paused)
            {
                neededWarningMusicVolume = cachedNeededWarningMusicVolumeForPause;
                warningSource.volume = neededWarningMusicVolume;
                cachedNeededWarningMusicVolumeForPause = 0.0f;
            }

            if (warningSource != null && SoundManager.Instance.GetSoundEnabled())
            {
                if (!deathTriggered && latestSegmentSpawned > 0 && numberOfPlatformsUsed > 0)
                {
                    // With no live enemies the distance stays at float.MaxValue, so the target
                    // volume computes to 0.
                    float lowestDistancePlayerToEnemy = float.MaxValue;

                    foreach (Transform enemy in GetAliveEnemies())
                    {
                        if (Vector2.Distance(player.transform.position, enemy.position) < lowestDistancePlayerToEnemy)
                        {
                            lowestDistancePlayerToEnemy = Vector2.Distance(player.transform.position, enemy.position);
                        }
                    }
             
                    // The target volume is sqrt(2500 / d) - 1, clamped to 0..1. It is 0 at d >=
                    // 2500, 0.5 at about 1111, and 1 at 625 or closer.
                    neededWarningMusicVolume = Mathf.Clamp(Mathf.Pow(2500 / lowestDistancePlayerToEnemy, 0.5f) - 1, 0, 1);
                }

                // The volume moves toward the target at 2 units per second instead of jumping. It
                // can overshoot by one step and so jitters slightly around the target.
                if(warningSource.volume < neededWarningMusicVolume)
                {
                    warningSource.volume += Time.smoothDeltaTime * 2;
                }
                else
                {
                    warningSource.volume -= Time.smoothDeltaTime * 2;
                }
                // Playback is capped at 0.5 even when the target is 1.
                warningSource.volume = Mathf.Clamp(warningSource.volume, 0, 0.5f);
            }
            else
            {
                // When sound is disabled the source is forced silent each frame.
                warningSource.volume = 0;
            }

            //UPDATE MONSTER ARROWS
            UpdateMonsterArrows();
        }
    }

    /// <summary>
    /// This shows one arrow per live enemy more than half a play area above the player, with each
    /// arrow's x set to the enemy's x. It assumes there are never more such enemies than entries in
    /// monsterArrows.
    /// </summary>
    public void UpdateMonsterArrows()
    {
        Transform[] enemiesOutOfScreen = GetAliveEnemies(true);

        // Arrows are cleared first, so the early returns below leave none showing.
        RemoveMonsterArrows();

        if(player.dead || deathTriggered)
        {
            return;
        }

        if(enemiesOutOfScreen.Length == 0)
        {
            return;
        }

        for(int i = 0; i < enemiesOutOfScreen.Length; i++)
        {
            monsterArrows[i].localPosition = new Vector3(enemiesOutOfScreen[i].localPosition.x, monsterArrows[i].localPosition.y, monsterArrows[i].localPosition.z);
            monsterArrows[i].gameObject.SetActive(true);
        }
        for (int i = enemiesOutOfScreen.Length; i < monsterArrows.Length; i++)
        {
            monsterArrows[i].gameObject.SetActive(false);
        }
    }

    public void RemoveMonsterArrows()
    {
        foreach(Transform monsterArrow in monsterArrows)
        {
            if (monsterArrow.gameObject.activeInHierarchy)
            {
                monsterArrow.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The background and side materials carry their scroll offset in the material itself. Zeroing
    /// them on destroy lets the next load start unscrolled.
    /// </summary>
    void OnDestroy()
    {
        if (background != null)
        {
            background.GetComponent<UnityEngine.UI.Image>().material.SetTextureOffset("_MainTex", new Vector2(0, 0));
        }
        foreach (Transform aSide in sides)
        {
            if (aSide != null)
            {
                aSide.GetComponent<UnityEngine.UI.Image>().material.SetTextureOffset("_MainTex", new Vector2(0, 0));
            }
        }
    }

    /// <summary>
    /// Losing focus auto-pauses only in a hosted, non-editor build during Gameplay, and only when
    /// the pause button would be usable. This avoids toggling pause in states where a manual pause
    /// is not allowed.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
        {
            if (!focus && !paused)
            {
                if(!Application.isEditor && GameBase.Instance.GetCurrentState() == GameBase.InternalState.Gameplay)
                {
                    if(GameBase.Instance.IsPauseButtonInteractable())
                    {
                        TogglePause();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Score is the highest height reached divided by SCORE_DIVIDER, so y = 3000 gives 750. It
    /// never drops when the player falls. The text is only rewritten when the integer changes. It
    /// is not updated while the score area is hidden, which covers death and before start.
    /// </summary>
    public void UpdateScore()
    {
		if(scoreArea.gameObject.activeInHierarchy)
		{
			float pointsCalculation = Mathf.Clamp(player.transform.localPosition.y / SCORE_DIVIDER, 0, float.MaxValue);
			if (pointsCalculation > highestScoreInPlaySession)
			{
				highestScoreInPlaySession = pointsCalculation;
			}
			// scoreOffset is added only to the displayed number. GetPoints and everything driven
			// by it see the offset, but the game-over text does not.
			if (scoreNumber.text != ((int)(highestScoreInPlaySession + scoreOffset)).ToString())
			{
				scoreNumber.text = ((int)(highestScoreInPlaySession + scoreOffset)).ToString();
			}
        }
    }

    /// <summary>
    /// Order matters here. The flag is set before the player enters its death state, and the
    /// warning is silenced before the timed game-over starts. The Update death wait then finishes
    /// the sequence.
    /// </summary>
    public void DeathTriggered(float deathWait)
    {
        Debug.Log("DEAD");
        deathTriggered = true;
        player.DeathTriggeredState();
        scoreArea.gameObject.SetActive(false);

        tutorialSystem.RemoveSigns(false);
        StopWarningMusic();

        DeathAfterWait(deathWait);
    }

    private void DeathAfterWait(float wait = 0)
    {
        // The game-over score is written now, at trigger time, without scoreOffset. Later frames
        // cannot change it because UpdateScore stops once the score area is hidden.
        gameOverPanel.Find("GameOverPanel").Find("Score").GetComponent<TextMeshProUGUI>().text = "SCORE: " + ((int)highestScoreInPlaySession).ToString();
        deathWaitTimerTriggered = true;
        deathWaitTimer = wait;
    }

    /// <summary>
    /// This returns every pooled object, clears spawned extras, and resets all counters and timers.
    /// With resetAndQuit it stops there; otherwise it unpauses and starts a fresh session.
    /// </summary>
    public void GameReset(bool resetAndQuit = false)
    {
        SoundManager.Instance.PlaySFX(SoundManager.buttonClick, 1.0f, 1.0f);

        latestSegmentSpawned    = 0;
        
        platformMovingMultiplier = STARTING_PLATFORM_MOVING_MULTIPLIER;

        platformSegmentSpawnSystem.ResetPlatformSegmentSystem();
        tutorialSystem.ResetTutorialSystem();
        debugSystem.ResetPointsOffset();
        
        RemoveMonsterArrows();
        foreach (Transform platform in platformPool)
        {
            if (platform.gameObject.activeInHierarchy)
            {
                // Only active items are returned to pools. Inactive ones are already in their
                // reset state.
                ResetPlatform(platform);
            }
        }
        numberOfPlatformsUsed = 0;
        foreach (Transform bullet in bulletPool)
        {
            if (bullet.gameObject.activeInHierarchy)
            {
                ResetBullet(bullet);
            }
        }
        numberOfBulletsUsed = 0;
        foreach (Transform enemy in enemiesPool)
        {
            if (enemy.gameObject.activeInHierarchy)
            {
                ResetEnemy(enemy);
            }
        }
        numberOfEnemiesUsed = 0;
        foreach (Transform particleEffect in particleEffects)
        {
            // Particle effects and birds are instantiated rather than pooled, so they are
            // destroyed and their lists emptied.
            Destroy(particleEffect.gameObject);
        }
        particleEffects.Clear();
        foreach (Transform bird in birds)
        {
            Destroy(bird.gameObject);
        }
        birds.Clear();
        lastBirdHeightScore = 0;

        player.ResetPlayer();
        rigidbodyVelocityForPause        = Vector3.zero;
        highestScoreInPlaySession   = 0;

        gameOverPanel.gameObject.SetActive(false);
        scoreArea.gameObject.SetActive(true);
        scoreNumber.text = "0";

        deathWaitTimer              = 0;
        deathTriggered              = false;
        deathWaitTimerTriggered     = false;
        StopRocketFightSound();
        StopFallSound();
        StopWarningMusic(); 
        neededWarningMusicVolume = 0;
        cachedNeededWarningMusicVolumeForPause = 0;

        if (!resetAndQuit)
        {
            // The session is unpaused before restarting so the rigidbody constraints and particles
            // return to their running state. Because rigidbodyVelocityForPause was zeroed above,
            // the restored velocity is zero.
            if (paused)
            {
                TogglePause();
            }

            StartMountBounceGameSession();
        }
    }

    /// <summary>
    /// When hosted, the shell receives the new state and this method as its callback. Standalone,
    /// the local pause panel is shown instead.
    /// </summary>
    public void TogglePause()
    {
        SoundManager.Instance.PlaySFX(SoundManager.buttonClick, 1.0f, 1.0f);

        paused = !paused;

        if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
        {
            GameBase.Instance.ToggleGamePause(paused, TogglePause);
        }
        else
        {
            pausePanel.gameObject.SetActive(paused);
        }

        if (paused)
        {
            // Velocity is saved before FreezePosition, because freezing zeroes motion. Unpausing
            // writes the saved velocity back so a jump continues where it stopped.
            rigidbodyVelocityForPause = player.GetComponent<Rigidbody2D>().velocity;
            player.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePosition | RigidbodyConstraints2D.FreezeRotation;
            foreach (Transform particleEffect in particleEffects)
            {
                particleEffect.GetComponent<ParticleSystem>().Pause();
            }

            if (player.IsRocketApplied())
            {
                // A rocket flight gets the player's own pause correction, and its looping sound is
                // stopped. It is restarted on resume if the rocket is still applied.
                player.RocketCorrectionForPause();
                StopRocketFightSound();
            }
            // The warning volume is cached because StopWarningMusic zeroes the target. Update
            // restores it after unpausing.
            cachedNeededWarningMusicVolumeForPause = neededWarningMusicVolume;
            StopWarningMusic();
        }
        else
        {
            player.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
            player.GetComponent<Rigidbody2D>().velocity = rigidbodyVelocityForPause;

            foreach (Transform particleEffect in particleEffects)
            {
                particleEffect.GetComponent<ParticleSystem>().Play();
            }

            if (player.IsRocketApplied())
            {
                PlayRocketFlightSound();
            }
        }
    }

    /// <summary>
    /// This only freezes the player and particles. It does not touch the pause UI, the shell, the
    /// saved velocity, or the sounds.
    /// </summary>
    public void TogglePauseDebug()
    {
        SoundManager.Instance.PlaySFX(SoundManager.buttonClick, 1.0f, 1.0f);

        paused = !paused;

        if (paused)
        {
            player.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePosition | RigidbodyConstraints2D.FreezeRotation;
            foreach (Transform particleEffect in particleEffects)
            {
                particleEffect.GetComponent<ParticleSystem>().Pause();
            }
        }
        else
        {
            player.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
            foreach (Transform particleEffect in particleEffects)
            {
                particleEffect.GetComponent<ParticleSystem>().Play();
            }
        }
    }

    public void QuitGame()
    {
        if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
        {
            GoToMenu();
        }
    }

    //////POOLING/////
    public Transform GetPlatformFromPool()
    {
        Transform platform = null;
        foreach (Transform pooTransform in platformPool)
        {
            if (!pooTransform.gameObject.activeInHierarchy)
            {
                platform = pooTransform;
                break;
            }
        }
        if (platform != null)
        {
            numberOfPlatformsUsed += 1;
        }
        return platform;
    }

    /// <summary>
    /// This pool has 15 bullets and returns null when all are active.
    /// </summary>
    public Transform GetBulletFromPool()
    {
        Transform bullet = null;
        foreach (Transform pooTransform in bulletPool)
        {
            if (!pooTransform.gameObject.activeInHierarchy)
            {
                bullet = pooTransform;
                break;
            }
        }
        if (bullet != null)
        {
            numberOfBulletsUsed += 1;
        }
        return bullet;
    }

    /// <summary>
    /// This pool has 15 enemies and returns null when all are active.
    /// </summary>
    public Transform GetEnemyFromPool()
    {
        Transform enemy = null;
        foreach (Transform pooTransform in enemiesPool)
        {
            if (!pooTransform.gameObject.activeInHierarchy)
            {
                enemy = pooTransform;
                break;
            }
        }
        if (enemy != null)
        {
            numberOfEnemiesUsed += 1;
        }
        return enemy;
    }

    ////////////////////

    //RESET
    public void ResetPlatform(Transform platformToBeReset)
    {
        // The type reference is looked up by the platform's current name, so it must be removed
        // before the name is changed below.
        platformSegmentSpawnSystem.RemovePlatformTypeReference(platformToBeReset.name);
        platformToBeReset.gameObject.SetActive(false);
        platformToBeReset.SetParent(gameCanvas.transform.Find("PlatformPool"));
		platformToBeReset.localPosition = Vector3.zero;
		platformToBeReset.name = "Platform-Unused";
        platformToBeReset.GetComponent<UnityEngine.UI.Image>().color = Color.white;

        platformSegmentSpawnSystem.ResetPlatformSprite(platformToBeReset);
        if(platformToBeReset.Find("Spring") != null)
        {
            // Pickups are attached as named children and are destroyed rather than pooled. An
            // enemy child goes back to its own pool instead.
            Destroy(platformToBeReset.Find("Spring").gameObject);
        }
        if (platformToBeReset.Find("Rocket") != null)
        {
            Destroy(platformToBeReset.Find("Rocket").gameObject);
        }
        if (platformToBeReset.Find("Shield") != null)
        {
            Destroy(platformToBeReset.Find("Shield").gameObject);
        }
        if (platformToBeReset.Find("NormalEnemy") != null)
        {
            ResetEnemy(platformToBeReset.Find("NormalEnemy"));
        }
        if(platformToBeReset.GetComponent<DoodleJumpPlatformMover>() != null)
        {
            // Mover and exploder behaviours are added per spawn, so they are removed to return a
            // plain platform.
            Destroy(platformToBeReset.GetComponent<DoodleJumpPlatformMover>());
        }
        if (platformToBeReset.GetComponent<DoodleJumpPlatformExploder>() != null)
        {
            Destroy(platformToBeReset.GetComponent<DoodleJumpPlatformExploder>());
        }
        // The collider is re-enabled, because Update may have left it off when the platform was
        // last seen.
        platformToBeReset.GetComponentInChildren<BoxCollider2D>(true).enabled = true;
	}

    public void ResetBullet(Transform bulletToBeReset)
    {
		bulletToBeReset.gameObject.SetActive(false);
        bulletToBeReset.SetParent(gameCanvas.transform.Find("BulletPool"));
        bulletToBeReset.localPosition = Vector3.zero;
        bulletToBeReset.name = "Bullet-Unused";
    }

    public void ResetEnemy(Transform enemyToBeReset)
	{
        enemyToBeReset.gameObject.SetActive(false);
        enemyToBeReset.SetParent(gameCanvas.transform.Find("EnemyPool"));
        enemyToBeReset.transform.localPosition = Vector3.zero;
        enemyToBeReset.name = "Enemy-Unused";
        enemyToBeReset.GetComponent<DoodleJumpEnemy>().Reset();
    }

    public void AddParticleEffect(Transform particleEffect)
    {
        particleEffects.Add(particleEffect);
    }

    public void RemoveParticleEffect(Transform particleEffect)
    {
        particleEffects.Remove(particleEffect);
    }

    public void AddBird(Transform bird)
    {
        birds.Add(bird);
    }

    public void RemoveBird(Transform bird)
    {
        birds.Remove(bird);
    }

    /////////AUDIO/////////
    /*
     *  enemyHitSound
        enemyDeathSound
        explodeSound
        shootSound   
        jumpSound
        springSound
        enemyJumpDeathSound
        rocketSound
        brokenPlatformBreakSound
        fallSound
        shieldSound
        warningSource
     */
    public void PlayPlayerShootSound()
    {
        // The clip is chosen at random with a small random volume and pitch variation, to avoid
        // identical repeats.
        SoundManager.Instance.PlaySFX(shootSound[Random.Range(0, shootSound.Length)], Random.Range(0.9f, 1.0f), Random.Range(0.95f, 1.05f));
    }

    public void PlayRocketFlightSound()
    {
        // The rocket loop is only started if it is not already playing, so repeated calls during a
        // flight do not stack copies.
        if(!SoundManager.Instance.IsSoundPlaying(rocketSound))
        {
            SoundManager.Instance.PlaySFX(rocketSound, 1.0f, 1.0f, 0, false, true);
        }
    }

    public void PlayPlayerEnemyHitSound()
    {
        SoundManager.Instance.PlaySFX(enemyHitSound);
    }
    
    public void PlayEnemyDeathLaserBlastSound()
    {
        SoundManager.Instance.PlaySFX(enemyDeathSound);
    }

    public void PlayEnemyJumpDeathSound()
    {
        SoundManager.Instance.PlaySFX(enemyJumpDeathSound);
    }

    public void PlayPlatformJumpSound()
    {
        SoundManager.Instance.PlaySFX(jumpSound);
    }

    public void PlaySpringSound()
    {
        SoundManager.Instance.PlaySFX(springSound);
    }

    public void PlayBrokenPlatformSound()
    {
        SoundManager.Instance.PlaySFX(brokenPlatformBreakSound[Random.Range(0, brokenPlatformBreakSound.Length)], 1.0f, Random.Range(0.95f, 1.05f));
    }

    public void PlayPlatformExplodeSound()
    {
        SoundManager.Instance.PlaySFX(explodeSound);
    }

    public void PlayFallSound()
    {
        SoundManager.Instance.PlaySFX(fallSound);
    }

    public void PlayShieldSound()
    {
        SoundManager.Instance.PlaySFX(shieldSound);
    }

    public void StopRocketFightSound()
    {
        if (SoundManager.Instance.IsSoundPlaying(rocketSound))
        {
            SoundManager.Instance.StopSound(rocketSound);
        }
    }

    public void StopFallSound()
    {
        if (SoundManager.Instance.IsSoundPlaying(fallSound))
        {
            SoundManager.Instance.StopSound(fallSound);
        }
    }

    /// <summary>
    /// The target volume is also cleared, not just the current volume. Otherwise the ramp in Update
    /// would bring the sound back.
    /// </summary>
    public void StopWarningMusic()
    {
        neededWarningMusicVolume = 0;
        if (warningSource != null && warningSource.volume > 0)
        {
            warningSource.volume = 0;
        }
    }

    /////////GETTERS/////////

    public Transform GetPlatformNearAbovePlayerWithDistance(DoodleJumpPlatformSegmentSystem.PlatformType[] platformsAvailable, float minDistance)
    {
        Transform closestPlatform = null;
        float distance = float.MaxValue;

        foreach (Transform platform in platformPool)
        {
            if (platform.gameObject.activeInHierarchy && platform.localPosition.y > player.transform.localPosition.y)
            {
                if (platformsAvailable != null)
                {
                    bool isInPlatformsAvailable = false;

                    foreach (DoodleJumpPlatformSegmentSystem.PlatformType platformType in platformsAvailable)
                    {
                        if (platformSegmentSpawnSystem.GetPlatformTypeWithNameReference(platform.name) == platformType)
                        {
                            isInPlatformsAvailable = true;
                        }
                    }

                    if (!isInPlatformsAvailable)
                    {
                        continue;
                    }
                }

                float tempDistance = Vector2.Distance(player.transform.localPosition, platform.localPosition);
                if (tempDistance < distance && tempDistance > minDistance)
                {
                    distance = tempDistance;
                    closestPlatform = platform;
                }
            }
        }

        return closestPlatform;
    }

    public Rect GetPlayAreaRect()
    {
        return new Rect(0, 0, playAreaWidth, playAreaHeight);
    }

    /// <summary>
    /// With heightAFactor, this keeps only live enemies more than half a play-area height above the
    /// player, meaning above the visible screen. Without it, every live enemy is included.
    /// </summary>
    private Transform[] GetAliveEnemies(bool heightAFactor = false)
    {
        List<Transform> enemies = new List<Transform>();

        foreach (Transform enemy in enemiesPool)
        {
            if (enemy.gameObject.activeInHierarchy && enemy.GetComponent<DoodleJumpEnemy>().GetHP() > 0)
            {
                if (heightAFactor && enemy.transform.localPosition.y > player.transform.localPosition.y)
                {
                    if (enemy.transform.localPosition.y - player.transform.localPosition.y > (GetPlayAreaRect().height / 2))
                    {
                        enemies.Add(enemy);
                    }
                }
                else if (!heightAFactor)
                {
                    enemies.Add(enemy);
                }
            }
        }

        return enemies.ToArray();
    }

    public List<Transform> GetUsedPlatforms()
    {
        List<Transform> platforms = new List<Transform>();

        foreach (Transform platform in platformPool)
        {
            if (platform.gameObject.activeInHierarchy)
            {
                platforms.Add(platform);
            }
        }

        return platforms;
    }

    public float GetPlatformMovingMultiplier()
    {
        return platformMovingMultiplier;
    }

    /// <summary>
    /// The points come from parsing the score text, so they include scoreOffset and stay at the
    /// last value shown while the score area is hidden. The text must always hold a plain integer.
    /// </summary>
    public int GetPoints()
    {
        return int.Parse(scoreNumber.text);
    }

    public bool GameDeathTriggered()
    {
        return deathTriggered;
    }

    public float GetSideMovementForceDesktop()
    {
        return sideMovementForceDesktop;
    }

    public void SetSideMovementForceDesktop(float val)
    {
        sideMovementForceDesktop = val;
    }

    public float GetSideMovementForceMobile()
    {
        return sideMovementForceMobile;
    }

    public void SetSideMovementForceMobile(float val)
    {
        sideMovementForceMobile = val;
    }

    public float GetAccelerometerDeadZone()
    {
        return accelerometerDeadZone;
    }

    public void SetAccelerometerDeadZone(float val)
    {
        accelerometerDeadZone = val;
    }

    public float GetScoreOffset()
    {
        return scoreOffset;
    }

    public void SetScoreOffset(float val)
    {
        scoreOffset = val;
    }

    public int GetMobileMovementLogicType()
    {
        return movementMobileLogic;
    }

    public void SetMobileMovementLogicType(int val)
    {
        movementMobileLogic = val;
    }

    public int GetMinNumberPlatformsInSegment()
    {
        return minNumberPlatformsInSegment;
    }

    public void SetMinNumberPlatformsInSegment(int val)
    {
        minNumberPlatformsInSegment = val;
    }

    public int GetMaxNumberPlatformsInSegment()
    {
        return maxNumberPlatformsInSegment;
    }

    public void SetMaxNumberPlatformsInSegment(int val)
    {
        maxNumberPlatformsInSegment = val;
    }

    public int GetMinNumberAdditionalBrokenPlatformsInSegment()
    {
        return minNumberOfAdditionalBrokenInSegment;
    }

    public void SetMinNumberAdditionalBrokenPlatformsInSegment(int val)
    {
        minNumberOfAdditionalBrokenInSegment = val;
    }

    public int GetMaxNumberAdditionalBrokenPlatformsInSegment()
    {
        return maxNumberOfAdditionalBrokenInSegment;
    }

    public void SetMaxNumberAdditionalBrokenPlatformsInSegment(int val)
    {
        maxNumberOfAdditionalBrokenInSegment = val;
    }

    #region Implement IGame Methods
    public void ChangeDifficulty(int difficulty)
    {
    }

    public void ChangeLevel(int level)
    {
    }

    /// <summary>
    /// A running session is reset without restarting before handing control back to the shell's
    /// instructions screen.
    /// </summary>
    public void GoToMenu()
    {
        if (started)
        {
            GameReset(true);
        }
        started = false;
        StopWarningMusic();
        StopRocketFightSound();
        StopFallSound();

        GameBase.Instance.GoToInstructions();
    }

    /// <summary>
    /// A paused, living player means a session is already in progress, so it is reset instead of
    /// spawning a second set of segments on top of it. A dead player always gets a full reset.
    /// </summary>
    public void StartGame()
    {
        if (!player.IsDead())
        {
            GameBase.Instance.ChangeState(GameBase.InternalState.Gameplay);

            if(paused)
            {
                GameReset();
            }
            else
            { 
                StartMountBounceGameSession();
            }
        }
        else
        {
            GameBase.Instance.ChangeState(GameBase.InternalState.Gameplay);
            GameReset();
        }
    }

    public void LevelComplete()
    {
    }

    public void NextLevel()
    {
    }

    public string GetGameTitle()
    {
        return MCP.Text("games_title_game06_maintitle01");
    }

    public string GetGameDatabase()
    {
        return "mountbounce";
    }

    public string GetGameInstruction()
    {
        return MCP.Text("games_title_game06_bodytext01");
    }

    public int GetDifficulty()
    {
        return 0;
    }

    public List<string> GetDifficultyLabels()
    {
        return new List<string>();
    }

    public int GetLevelNumber()
    {
        return 1;
    }

    public int GetNumberOfLevels()
    {
        return 1;
    }

    public int GetNumberOfLevels(int difficulty)
    {
        return GetNumberOfLevels();
    }

    public void Restart()
    {
        GameReset();
    }

    public int GetScore()
    {
        return GetPoints();
    }

    public void CleanUp()
    {
    }

    #endregion
}
