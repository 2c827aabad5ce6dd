using UnityEngine;

public class DoodleJumpPlatformMover : MonoBehaviour
{

    private DoodleJumpGame gameManager;
    private int direction; // negative = left, positive = right

    public void Setup(DoodleJumpGame game)
    {
        direction = 1;
        // Random.Range with ints excludes the upper bound, so this is a 50/50 choice of starting
        // direction.
        if (Random.Range(0, 2) == 1)
            direction = direction * -1;
        this.gameManager = game;
    }

    void Update()
    {
        if (gameManager != null && !gameManager.paused)
        {
            // Turns 10 units inside each edge; for a 400-wide area, that is at x > 190 or x <
            // -190. The direction check stops it flipping back every frame while it is past the
            // edge.
            if ((transform.localPosition.x > gameManager.GetPlayAreaRect().width / 2 - 10 && direction == 1) ||
               (transform.localPosition.x < -gameManager.GetPlayAreaRect().width / 2 + 10 && direction == -1))
            {
                direction *= -1;
            }

            if (direction > 0)
            {
                transform.localPosition = new Vector3(transform.localPosition.x + Time.smoothDeltaTime * 2 * gameManager.GetPlatformMovingMultiplier(), transform.localPosition.y, transform.localPosition.z);
            }
            else
            {
                transform.localPosition = new Vector3(transform.localPosition.x - Time.smoothDeltaTime * 2 * gameManager.GetPlatformMovingMultiplier(), transform.localPosition.y, transform.localPosition.z);
            }

        }
    }

}
