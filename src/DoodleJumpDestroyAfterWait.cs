using UnityEngine;

/// <summary>
/// Removes its object after waitTime seconds of unpaused play and tells the game first.
/// </summary>
public class DoodleJumpDestroyAfterWait : MonoBehaviour
{
    float waitTimer;
    public float waitTime = 1.0f;
    DoodleJumpGame gameManager;

    // Start is called before the first frame update
    void Start()
    {
        // Without a game on the main camera, the timer never runs and the object is never removed.
        gameManager = Camera.main.GetComponent<DoodleJumpGame>();
        waitTimer = waitTime;
    }

    // Update is called once per frame
    void Update()
    {
        if(gameManager && !gameManager.paused)
        {
            if (waitTimer > 0)
            {
                // Counts down only while unpaused. A waitTime of zero or less removes the object
                // on the first unpaused frame.
                waitTimer -= Time.smoothDeltaTime;
            }
            else
            {
                gameManager.RemoveParticleEffect(transform);
                Destroy(gameObject);
            }
        }
    }
}
