/*
 * Moves a bullet along its set direction while the game is not paused. Once the bullet is more
 * than 1000 units from the player, it hands its transform back to the manager. Until Setup
 * supplies the game, the bullet does not move.
 */
using UnityEngine;

public class DoodleJumpBullet : MonoBehaviour
{
    DoodleJumpGame gameManager;
    public Vector2 bulletDirection;

    public void Setup(Vector2 direction, DoodleJumpGame game)
    {
        bulletDirection = direction;
        gameManager = game;
    }

    // Update is called once per frame
    void Update()
    {
        if (gameManager != null)
        {
            if (!gameManager.paused)
            {
                // The speed is 1000 units per second multiplied by the direction's length. A
                // direction of (0,1) moves the bullet 1000 units per second upward.
                transform.localPosition = new Vector3(transform.localPosition.x + (Time.smoothDeltaTime * 1000.0f * bulletDirection.x), transform.localPosition.y + (Time.smoothDeltaTime * 1000.0f * bulletDirection.y), transform.localPosition.z);

                if (Vector3.Distance(gameManager.player.transform.localPosition, transform.localPosition) > 1000.0f)
                {
                    // The bullet is passed to ResetBullet rather than destroyed here.
                    gameManager.ResetBullet(transform);
                }
            }
        }
    }
}
