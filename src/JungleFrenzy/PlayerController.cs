using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

namespace JungleFrenzy
{
    /// <summary>
    /// Runner character on a UI canvas. Jumping, double jumping, pickups, obstacle hits, lives and
    /// catching up to the home x position all run from Update, and only while the manager has
    /// started and isInit is set.
    /// </summary>
    public class PlayerController : MonoBehaviour
    {
        [System.NonSerialized]
        public float jumpStrength = 120f; //Jump power

        [System.NonSerialized]
        public float catchUpSpeed = 2.0f; //How fast player catchs up to original ui position

        [System.NonSerialized]
        public float catchUpXPos = 33.0f;

        [System.NonSerialized]
        public float rayDist = 1.0f;

        [System.NonSerialized]
        public int pickupScore = 50;

        public GameManager manager; //game manager script
        public GameObject doubleJumpHighlightObj; //glow for double jump

        public Sprite deadSprite; //sprite used for dying

        /// <summary>
        /// Set when the jump animation ends on its last frame and cleared on the first ground or
        /// platform contact, which also stops the running animation coroutine.
        /// </summary>
        private bool fallingFromJump; //is the player falling in the air (same as is jumping)
        private bool canDoubleJump; //is the player in range of being able to do second jump
        private bool isDying; //is the player in the process of dying
        private bool isInvincible; //has the player just died once, the allow them to not die for a few seconds
        private bool resettingInvincible;
        private bool forceSimOff;

        public bool debugForceInvincible;

        /// <summary>
        /// Static, so it is shared by every instance. It is cleared on game over, and while false
        /// Update skips jumping, collision and catch-up.
        /// </summary>
        public static bool isInit;

        private RectTransform rectTransform; //ui element of the player
        private Canvas gameCanvas;
        private Image image; //player sprite image
        private Collider2D collider2D;
        private Rigidbody2D rigidbody2D;
        private GenerateLevel genLevel;
        private SpriteAnim spriteAnim;

        private List<Sprite> jumpSprites;
        private List<Sprite> landingSprites;
        private List<Sprite> runSprites;

        private Coroutine playAnim;

        //SFX
        private AudioClip jumpSound;
        private AudioClip runningSound;
        private AudioClip landingSound;
        private AudioClip pickupSound;
        private AudioClip damageSound;
        private AudioClip diedSound;

        private float landingSoundInterval = 1.0f;
        private bool isFalling;
        public bool isJumping;
        private float landingSoundTimer;

        
        private void Start()
        {
            jumpSound = Resources.LoadAsync("Audio/GamesShared/Jump1").asset as AudioClip;
            runningSound = Resources.LoadAsync("Audio/GamesShared/Galloping").asset as AudioClip;
            landingSound = Resources.LoadAsync("Audio/GamesShared/Landing").asset as AudioClip;
            pickupSound = Resources.LoadAsync("Audio/GamesShared/Pickup1").asset as AudioClip;
            damageSound = Resources.LoadAsync("Games/JungleFrenzy/Audio/TigerGrowl").asset as AudioClip;
            diedSound = Resources.LoadAsync("Audio/GamesShared/GenericGameOver").asset as AudioClip;

            rectTransform = GetComponent<RectTransform>();
            gameCanvas = transform.parent.GetComponent<Canvas>();
            image = GetComponent<Image>();
            collider2D = GetComponent<Collider2D>();
            rigidbody2D = GetComponent<Rigidbody2D>();
            genLevel = Camera.main.GetComponent<GenerateLevel>();
            spriteAnim = GetComponent<SpriteAnim>();

            jumpSprites = new List<Sprite>();
            landingSprites = new List<Sprite>();
            runSprites = new List<Sprite>();

            for (int i = 0; i < 10; i++)
            {
                // The asset is read straight off a LoadAsync request. The frame is named with a
                // four digit, one based index, so i = 0 loads TigerJump0001.
                Texture2D texture = Resources.LoadAsync("Games/JungleFrenzy/TigerSprites/Jump/" + "TigerJump" + (i+1).ToString("d4")).asset as Texture2D;
                Sprite newSprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                jumpSprites.Add(newSprite);
            }

            for (int i = 0; i < 10; i++)
            {
                Texture2D texture = Resources.LoadAsync("Games/JungleFrenzy/TigerSprites/Land/" + "TigerLanding" + (i + 1).ToString("d4")).asset as Texture2D;
                Sprite newSprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                landingSprites.Add(newSprite);
            }

            for (int i = 0; i < 13; i++)
            {
                Texture2D texture = Resources.LoadAsync("Games/JungleFrenzy/TigerSprites/Run/" + "TigerRun" + (i + 1).ToString("d4")).asset as Texture2D;
                Sprite newSprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                runSprites.Add(newSprite);
            }

            Reset();

            SoundManager.Instance.SetSFXReverbLevel(1.0f);

        }

        public void Reset()
        {
            if (collider2D == null)
            {
                collider2D = GetComponent<Collider2D>();
            }

            if (rigidbody2D == null)
            {
                rigidbody2D = GetComponent<Rigidbody2D>();
            }
            if (rectTransform == null)
            {
                rectTransform = GetComponent<RectTransform>();
            }

            collider2D.enabled = true;
            collider2D.isTrigger = false;

            //Clear out physics stuff
            rigidbody2D.freezeRotation = true;
            isDying = false;
            // Also starts the countdown coroutine again. Each call adds another waiting coroutine,
            // and each one starts its own run animation once the game starts.
            rectTransform.localPosition = new Vector3(250.0f, -125.0f, 0.0f);
            rectTransform.localEulerAngles = Vector3.zero;

            StartCoroutine(StartRunAfterCountdown());
        }

        /// <summary>
        /// Holds the run pose at full alpha and clears invincibility every frame until the manager
        /// reports started, then starts the looping run animation.
        /// </summary>
        IEnumerator StartRunAfterCountdown()
        {
            do
            {
                if (playAnim != null)
                {
                    StopCoroutine(playAnim);
                    spriteAnim.ForceStopCBChildAnim();
                    playAnim = null;
                }

                if (runSprites != null)
                {
                    // Index 2 needs at least three run frames, and Start loads thirteen.
                    image.sprite = runSprites[2];
                    Color newCol = image.color;
                    newCol.a = 1.0f;
                    image.color = newCol;

                    isInvincible = false;
                    resettingInvincible = false;
                }

                yield return null;
            }
            while (!manager.started);
                        
            StartRunSprite();
        }

        void StartRunSprite()
        {
            if (playAnim != null)
            {
                StopCoroutine(playAnim);
                spriteAnim.ForceStopCBChildAnim();
                playAnim = null;
            }

            if (runSprites != null)
            {
                playAnim = StartCoroutine(spriteAnim.PlayAnim(runSprites, 45.0f, true));
            }
        }

        private void SetFallingSprite()
        {
            if (playAnim != null)
            {
                StopCoroutine(playAnim);
                spriteAnim.ForceStopCBChildAnim();
                playAnim = null;
            }

            fallingFromJump = true;
            image.sprite = jumpSprites[jumpSprites.Count - 1];
        }

        private void SetPainSprite()
        {
            int numberToAdd = 15;
            List<Sprite> animFrames = new List<Sprite>();

            for (int i = 0; i < numberToAdd; i++)
            {
                animFrames.Add(deadSprite);
            }
            if (playAnim != null)
            {
                StopCoroutine(playAnim);
                spriteAnim.ForceStopCBChildAnim();
                playAnim = null;
            }
            // Fifteen copies of the same sprite make a hold of fixed length. StartRunSprite runs
            // when it finishes, which returns the player to running.
            playAnim = StartCoroutine(spriteAnim.PlayAnim(animFrames, StartRunSprite, 60.0f, false));
        }

        /// <summary>
        /// Alternates full and half alpha over five equal steps. For 1 second that is 0.2 s per
        /// step, ending on full alpha, and only then is invincibility cleared.
        /// </summary>
        IEnumerator TurnOffInvincible(float _timeToWait)
        {
            resettingInvincible = true;
            int numberOfFlashes = 5;
            float fadeInterval = _timeToWait / numberOfFlashes;
            Color newCol = image.color;

            for (int i = 0; i < numberOfFlashes; i++)
            {
                if (i % 2 == 0)
                {
                    newCol.a = 1.0f;
                }
                else
                {
                    newCol.a = 0.5f;
                }
                image.color = newCol;

                yield return new WaitForSeconds(fadeInterval);
            }

            isInvincible = false;
            resettingInvincible = false;
        }

        /// <summary>
        /// Returns true while the child collider touches any ground or platform piece. The check
        /// has side effects: it ends a jump, clears the double jump and starts the end of
        /// invincibility.
        /// </summary>
        private bool CanJump()
        {

            //Moving jump causes bugs
            if (rigidbody2D.velocity.y > 0.1f)
            {
                return false;
            }
            // The ground check uses the first child's collider, not the main body collider.
            Collider2D _check = transform.GetChild(0).GetComponent<Collider2D>();

            for (int i = 0; i < genLevel.groundObjects.Count; i++)
            {
                Collider2D _col = genLevel.groundObjects[i].GetComponent<Collider2D>();

                if (_col != null)
                {
                    if (_check.IsTouching(_col))
                    {
                        //Can jump after first interval if dead
                        if (isInvincible && !resettingInvincible)
                        {
                            StartCoroutine(TurnOffInvincible(1.0f));
                        }

                        if (fallingFromJump)
                        {
                            fallingFromJump = false;

                            if (playAnim != null)
                            {
                                StopCoroutine(playAnim);
                                spriteAnim.ForceStopCBChildAnim();
                                playAnim = null;
                            }

                            isJumping = false;
                        }

                        canDoubleJump = false;
                        return true;
                    }
                }
            }

            for (int i = 0; i < genLevel.platformObjects.Count; i++)
            {
                Collider2D _col = genLevel.platformObjects[i].GetComponent<Collider2D>();
                
                if (_col != null)
                {
                    if (_check.IsTouching(_col))
                    {
                        if (isInvincible && !resettingInvincible)
                        {
                            StartCoroutine(TurnOffInvincible(1.0f));
                        }

                        if (fallingFromJump)
                        {
                            fallingFromJump = false;

                            if (playAnim != null)
                            {
                                StopCoroutine(playAnim);
                                spriteAnim.ForceStopCBChildAnim();
                                playAnim = null;
                            }

                            isJumping = false;
                            // Only platform landings play the sound here. Ground landings get it
                            // from Update.
                            PlayLandingSound();
                        }

                        canDoubleJump = false;
                        return true;
                    }

                }
            }

            return false;
        }

        private void AddJumpForce()
        {
            //First set y to 0 (so previous falling velocity doesn't interfere with jump)
            Vector2 curVel = rigidbody2D.velocity;
            // Only downward speed is zeroed, so a jump from a fall always gets its full lift,
            // while upward speed is kept and then clamped.
            if (curVel.y < 0.0f)
            {
                curVel.y = 0.0f;
            }
            rigidbody2D.velocity = curVel;

            //Apply first jump force
            rigidbody2D.AddForce(rigidbody2D.mass * Vector2.up * jumpStrength, ForceMode2D.Impulse);

            //Clamp the value so no annoying sudden movement
            float maxUpwardsVel = jumpStrength;
            curVel = rigidbody2D.velocity;
            // A double jump made while rising is capped at jumpStrength, so two impulses never add
            // up to more than one jump's speed.
            if (curVel.y > maxUpwardsVel)
            {
                curVel.y = maxUpwardsVel;
            }
            rigidbody2D.velocity = curVel;
            isFalling = true;
        }

        private bool JumpInput()
        {
            //Don't allow jumping if dying
            if (isDying)
            {
                return false;
            }

            //User pressed the space bar
            if (Input.GetKeyDown(KeyCode.Space))
            {
                return true;
            }

            //User clicked the left mouse button and mouse position in not top 10% of the screen
            if (Input.GetMouseButtonDown(0) && Input.mousePosition.y < Screen.height * 0.9f)
            {
                return true;
            }
            return false;
        }

        IEnumerator EnableDoubleJump(float _time)
        {
            yield return new WaitForSeconds(_time);
            canDoubleJump = true;
        }

        /// <summary>
        /// A trigger collider lets the jump pass up through platforms. It turns solid again once
        /// the body starts falling, so it can land on top.
        /// </summary>
        private void ProcessJumping()
        {
            if (collider2D.isTrigger && rigidbody2D.velocity.y < 0.0f)
            {
                collider2D.isTrigger = false;
            }
            if (CanJump() || canDoubleJump)
            {
                if (JumpInput())
                {
                    isJumping = true;

                    // A ground jump arms the double jump after 0.2 s. Using the double jump spends
                    // it, and CanJump clears it again on landing.
                    if (canDoubleJump)
                    {
                        canDoubleJump = false;
                    }
                    else
                    {
                        StartCoroutine(EnableDoubleJump(0.2f));
                    }

                    SoundManager.Instance.PlaySFX(jumpSound, 1.0f, Random.Range(0.98f, 1.05f), 0.0f, false, false);

                    collider2D.isTrigger = true;

                    if (playAnim != null)
                    {
                        StopCoroutine(playAnim);
                        spriteAnim.ForceStopCBChildAnim();
                        playAnim = null;
                    }
                    playAnim = StartCoroutine(spriteAnim.PlayAnim(jumpSprites, SetFallingSprite, 60.0f, false));

                    AddJumpForce();
                }
            }
        }

        private void ProcessPickup(int _pickupType, int _pickupValue)
        {
            // Type 1 and type 2 add score and play different pickup sounds. Type 3 adds lives. Any
            // other type does nothing.
            switch (_pickupType)
            {
                default:
                    break;
                case 1:
                    GameManager.Instance.AddScore(_pickupType, _pickupValue, 0.4f);
                    SoundManager.Instance.PlaySFX(pickupSound, 0.35f, 1.0f, 0.0f, true, false);
                    break;
                case 2:
                    GameManager.Instance.AddScore(_pickupType, _pickupValue, 0.4f);
                    SoundManager.Instance.PlaySFXReverb(pickupSound, 0.45f, 0.9f, 0.0f, false, false);
                    break;
                case 3:
                    GameManager.Instance.AddLives(_pickupValue);
                    break;
            }
        }

        private void ProcessCollision()
        {
            if (isDying)
            {
                return;
            }
            for (int i = 0; i < genLevel.collectableObjects.Count; i++)
            {
                Collider2D _col = genLevel.collectableObjects[i].GetComponent<Collider2D>();

                if (_col != null)
                {
                    // After RemoveAt the loop index still moves on, so the item that shifts into
                    // slot i is not checked until the next frame.
                    if (rigidbody2D.IsTouching(_col))
                    {
                        Vector3 targetPos = manager.scoreIcon.position;
                        Vector3 targetScale = Vector3.one;
                        switch (genLevel.collectableObjects[i].GetComponent<Collectable>().pickupType)
                        {
                            case 1:
                                targetScale = Vector3.one * 0.6f;
                                break;
                            case 2:
                                targetScale = Vector3.one * 0.55f;
                                break;
                        }

                        // Moving the object first among its siblings draws it behind the player.
                        genLevel.collectableObjects[i].transform.SetAsFirstSibling(); //so coin goes behind tiger

                        Collectable pickup = genLevel.collectableObjects[i].GetComponent<Collectable>();
                        pickup.StopIdleAnim();
                        pickup.StartAnim(targetPos, targetScale, 0.5f);

                        ProcessPickup(pickup.pickupType, pickup.value);
                        genLevel.collectableObjects.RemoveAt(i);
                    }
                }
            }

            for (int i = 0; i < genLevel.obstacleObjects.Count; i++)
            {
                Collider2D _col = genLevel.obstacleObjects[i].GetComponent<Collider2D>();

                if (_col != null)
                {
                    if (rigidbody2D.IsTouching(_col))
                    {
                        // Every obstacle touched this frame starts its own KillPlayer. The lives
                        // can fall by more than one unless invincibility is already set.
                        StartCoroutine(KillPlayer());
                    }
                }
            }

            // Falling off the left edge or below the screen ends the run at once by zeroing lives
            // before the kill.
            if (rectTransform.localPosition.x < Screen.width * -0.55f)
            {
                Debug.LogWarning("KILL LEFT");
                GameManager.Instance.lives = 0;
                StartCoroutine(KillPlayer());
            }

            if (rectTransform.localPosition.y < -Screen.height)
            {
                Debug.LogWarning("KILL BOTTOM");

                GameManager.Instance.lives = 0;
                isInvincible = false;
                StartCoroutine(KillPlayer());
            }
        }

        private void StopAllObstacleMovement()
        {
            for (int i = 0; i < genLevel.obstacleObjects.Count; i++)
            {
                BobUIElement bob = genLevel.obstacleObjects[i].GetComponent<BobUIElement>();

                if (bob != null)
                {
                    bob.enabled = false;
                }

                MoveObject mover = genLevel.obstacleObjects[i].GetComponent<MoveObject>();

                if (mover != null)
                {
                    mover.enabled = false;
                }
            }
        }
        
        /// <summary>
        /// Takes one life. At zero lives it spins the body, waits one second, freezes obstacles and
        /// calls game over. Otherwise it shows half alpha, and the collider comes back after 0.5 s.
        /// </summary>
        IEnumerator KillPlayer()
        {
            if (isInvincible || debugForceInvincible)
            {
                yield break; //Hack for invincibility
            }

            SoundManager.Instance.PlaySFX(damageSound, 1.0f, 1.0f, 0.0f, false, false);

            GameManager.Instance.lives--;

            if (GameManager.Instance.lives <= 0)
            {
                isDying = true;
            }


            SetPainSprite();
            // The hit bounces the player up and arms a double jump after 0.2 s so a recovery is
            // possible.
            AddJumpForce();
            StartCoroutine(EnableDoubleJump(0.2f));
            // The collider stays off during the bounce so the same obstacle is not hit again
            // straight away.
            GetComponent<Collider2D>().enabled = false;

            if (isDying)
            {
                if (playAnim != null)
                {
                    StopCoroutine(playAnim);
                    spriteAnim.ForceStopCBChildAnim();
                    playAnim = null;
                }

                rigidbody2D.freezeRotation = false;
                rigidbody2D.AddTorque(4.0f, ForceMode2D.Impulse);
                SoundManager.Instance.PlaySFX(damageSound, 1.0f, 0.85f, 0.0f, false, false);
                SoundManager.Instance.PlaySFX(diedSound, 1.0f, 1.0f, 0.0f, false, false);
                yield return new WaitForSeconds(1.0f);

                StopAllObstacleMovement();
                isInit = false;
                StartCoroutine(GameManager.Instance.GameOver());
            }
            else
            {
                isInvincible = true;
                Color newCol = image.color;
                newCol.a = 0.5f;
                image.color = newCol;

                yield return new WaitForSeconds(0.5f);
                GetComponent<Collider2D>().enabled = true;
            }
        }

        /// <summary>
        /// Casts right from just ahead of the player to find something blocking it. Anything with
        /// IgnoreRunCast does not block. While dying it always reports clear.
        /// </summary>
        private bool CanRun(Vector2 pos, float xOffset)
        {
            if (isDying)
            {
                return true;
            }

            pos.x += (xOffset + 1.0f);
            RaycastHit2D _hit = Physics2D.Raycast(pos, Vector2.right, rayDist);

            if (_hit.collider != null && _hit.collider.GetComponent<IgnoreRunCast>() == null)
            {
                return false;
            }

            return true;
        }

        private void ProcessCatchUp()
        {
            if (!manager.started)
            {
                return;
            }

            if (rigidbody2D.simulated)
            {

                if (!CanRun(rectTransform.position, rectTransform.rect.width * 0.1f))
                {
                    Vector3 pos = rectTransform.localPosition;
                    // When blocked, the player is pushed left at the level scroll speed, so it is
                    // carried off screen unless it jumps.
                    pos.x -= genLevel.moveSpeed * Time.timeScale;
                    rectTransform.localPosition = pos;
                    return;
                }
            }
            Vector3 curPos = rectTransform.localPosition;
            // The home x is a quarter of the reference width left of the canvas centre. With a
            // 1920 reference that is -480.
            Vector3 targetPos = new Vector3(-gameCanvas.GetComponent<CanvasScaler>().referenceResolution.x/4.0f, curPos.y, curPos.z);

            // The step is the frame time times catchUpSpeed, so the easing follows frame rate
            // rather than closing a fixed distance.
            curPos.x = Mathf.SmoothStep(curPos.x, targetPos.x, Time.deltaTime * catchUpSpeed);
            rectTransform.localPosition = curPos;
        }

        private void ProcessDoubleJumpHighlight()
        {
            Vector3 newPos = GetComponent<RectTransform>().localPosition;
            newPos.y += 32.0f; //magic number alert (offset above player)
            doubleJumpHighlightObj.GetComponent<RectTransform>().localPosition = newPos;

            doubleJumpHighlightObj.SetActive(canDoubleJump);
        }

        private void DrawDebugRay()
        {
            Vector3 tempPos = rectTransform.position;
            tempPos.x += (rectTransform.rect.width * 0.1f + 1.0f);
            Debug.DrawRay(tempPos, Vector3.right * rayDist, Color.red);
        }

        private void PlayLandingSound()
        {
            if (landingSoundTimer > landingSoundInterval)
            {
                SoundManager.Instance.PlaySFX(landingSound, 0.5f, Random.Range(0.94f, 1.04f), 0.0f, false, false);
                landingSoundTimer = 0.0f;
            }
        }
        private void Update()
        {
            if (!manager.started)
            {
                return;
            }

            if (landingSoundTimer <= landingSoundInterval)
            {
                landingSoundTimer += Time.deltaTime;
            }


            // Walking off a ledge without jumping still arms a double jump after 0.01 s.
            if (!isFalling)
            {
                if (rigidbody2D.velocity.y < -0.01f)
                {
                    isFalling = true;
                    SoundManager.Instance.StopSound(runningSound);

                    if (!isJumping)
                    {
                        //Is false off a little ledge
                        StartCoroutine(EnableDoubleJump(0.01f));
                    }
                }
            }
            else
            {
                if (rigidbody2D.velocity.y < -0.1f)
                {
                    isFalling = true;

                    // While falling, any animation is replaced by the last jump frame.
                    if (image.sprite != jumpSprites[jumpSprites.Count - 1])
                    {
                        if (playAnim != null)
                        {
                            StopCoroutine(playAnim);
                            spriteAnim.ForceStopCBChildAnim();
                            playAnim = null;
                        }

                        image.sprite = jumpSprites[jumpSprites.Count - 1];
                    }
                }
                else
                {
                    isFalling = false;
                    if (CanJump())
                    {
                        PlayLandingSound();
                    }

                    // The landing animation plays only when the falling frame is still showing, so
                    // it does not play again every frame while the player stands on the ground.
                    if (image.sprite == jumpSprites[jumpSprites.Count - 1])
                    {
                        if (playAnim != null)
                        {
                            StopCoroutine(playAnim);
                            spriteAnim.ForceStopCBChildAnim();
                            playAnim = null;
                        }

                        playAnim = StartCoroutine(spriteAnim.PlayAnim(landingSprites, StartRunSprite, 60.0f, false));
                    }
                }
            }

            // Pausing turns physics off and returns early, which skips the forceSimOff handling
            // and all gameplay processing.
            if (genLevel.manager.paused)
            {
                if (rigidbody2D.simulated)
                {
                    rigidbody2D.simulated = false;
                }
                return;
            }

            if (forceSimOff)
            {
                if (rigidbody2D.simulated)
                {
                    rigidbody2D.simulated = false;
                }
            }
            else
            {
                if (!rigidbody2D.simulated)
                {
                    rigidbody2D.simulated = true;
                }
            }

            if (isInit)
            {
                ProcessJumping();
                ProcessCollision();
                ProcessCatchUp();
            }

            DebugOptions();

            DrawDebugRay();
        }

        public void ToggleAudio(bool paused)
        {
            SoundManager.Instance.PauseSound(damageSound, paused);
            SoundManager.Instance.PauseSound(jumpSound, paused);
            SoundManager.Instance.PauseSound(landingSound, paused);
            SoundManager.Instance.PauseSound(pickupSound, paused);
        }

        private void DebugOptions()
        {
            if (Input.GetKeyDown(KeyCode.D))
            {
                StartCoroutine(KillPlayer());
            }

            if (Input.GetKeyDown(KeyCode.F))
            {
                // Toggles a flag that keeps physics off until it is toggled again.
                forceSimOff ^= true;
            }
        }
    }
}
