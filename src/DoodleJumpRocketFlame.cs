using UnityEngine;

public class DoodleJumpRocketFlame : MonoBehaviour
{
    float timer;
    DoodleJumpGame gameManager;

    void Start()
    {
        gameManager = Camera.main.GetComponent<DoodleJumpGame>();
    }

    /// <summary>
    /// Flickers the rocket flame by picking a new height every 0.2 s.
    /// </summary>
    void Update()
    {
        if (gameManager != null && !gameManager.paused)
        {
            timer += Time.smoothDeltaTime;

            if (timer > 0.2f && transform != null)
            {
                timer = 0;
                // Past 85% of the flight the flame is shorter, showing that fuel is running out.
                transform.localScale = new Vector3(1, gameManager.player.GetRocketTimerProgressValue() > 0.85f ? Random.Range(0.7f, 0.85f) : Random.Range(0.85f, 1.2f), 1);
            }
        }
    }
}
