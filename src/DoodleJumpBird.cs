/*
 * Moves a UI bird sideways at a fixed speed while the game is running and not paused, mirrors it
 * to face its direction of travel, and cycles its sprite frames at a steady rate. The spawner
 * calls Setup first to give the bird its game, direction and speed. Start loads the sprite sheet
 * once, and all birds share it. Each frame the bird checks its height against the player's and
 * removes itself once it is far below.
 */
using UnityEngine;
using UnityEngine.UI;

public class DoodleJumpBird : MonoBehaviour
{
    int fps = 24;

    /// <summary>
    /// Static, so the first bird's Start loads the sheet and every later bird reuses the same
    /// array.
    /// </summary>
    private static Sprite[] birdSpriteSheet;

    DoodleJumpGame gameManager;
    float frameTimer;

    float speed;
    int frameCount;
    /// <summary>
    /// A value of 1 moves the bird right. A value of -1 moves it left and mirrors it. Any other
    /// value leaves it in place, but it still animates.
    /// </summary>
    int birdDirection;
    public void Setup(int direction, DoodleJumpGame game, Transform backgroundTransform, float setSpeed)
    {
        gameManager = game;
        birdDirection = direction;
        speed = setSpeed;
    }

    // Start is called before the first frame update
    void Start()
    {
        if(birdSpriteSheet == null)
        {
            birdSpriteSheet = Resources.LoadAll<Sprite>("Games/MountBounce/Textures & Materials/birdSpriteSheet");
        }

        // This fallback runs only when Setup supplied no game and the scene-transition check
        // returns false. It then takes the game component from the main camera.
        if (gameManager == null && !SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
        {
            gameManager = Camera.main.GetComponent<DoodleJumpGame>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(gameManager != null)
        {
            if (!gameManager.paused && gameManager.started)
            {
                if (birdDirection == 1)
                {
                    transform.localPosition = new Vector3(transform.localPosition.x + (Time.smoothDeltaTime * speed), transform.localPosition.y, transform.localPosition.z);
                    transform.localScale = Vector3.one;
                }
                else if (birdDirection == -1)
                {
                    transform.localPosition = new Vector3(transform.localPosition.x - (Time.smoothDeltaTime * speed), transform.localPosition.y, transform.localPosition.z);
                    transform.localScale = new Vector3(-1, 1, 1);
                }

                frameTimer += Time.deltaTime;
                // At 24 fps the threshold is 1/24, about 0.0417 s. The timer is set back to zero
                // rather than reduced, so time left over in the frame is dropped.
                if (frameTimer > 1.0f / fps)
                {
                    frameTimer = 0.0f;
                    AdvanceFrame();
                }

                //going off screen and the player is some distance away from the bird
                if (transform.position.y < gameManager.player.transform.position.y && gameManager.player.transform.position.y - transform.position.y > 600.0f)
                {
                    gameManager.RemoveBird(transform);
                    Destroy(gameObject);
                }
            }
        }
    }

    void AdvanceFrame()
    {
        if(birdSpriteSheet != null)
        {
            // The index wraps to 0 after the last sprite. frameCount starts at 0, so with 8
            // sprites the first advance shows frame 1, then 2 through 7, then 0.
            if (frameCount == birdSpriteSheet.Length - 1)
            {
                frameCount = 0;
            }
            else
            {
                frameCount++;
            }

            // This needs an Image component on the same object, and it looks the component up on
            // every frame advance.
            GetComponent<Image>().sprite = birdSpriteSheet[frameCount];
        }
    }
}
