using UnityEngine;

/// <summary>
/// Removes its object through the game manager after waitTime seconds of unpaused play, pausing and
/// resuming any particle system with the game.
/// </summary>
public class DesertGameDestroyAfterWait : MonoBehaviour
{
    public float waitTime = 1f;

    private float waitTimer;
    private DesertGame gameManager;
    private ParticleSystem particleSystem;

    void Start()
    {
        this.gameManager = Camera.main.GetComponent<DesertGame>();
        if (this.GetComponent<ParticleSystem>() != null)
        {
            this.particleSystem = this.GetComponent<ParticleSystem>();
        }
        this.waitTimer = this.waitTime; 
    }

    void Update()
    {
        if (!this.gameManager.paused)
        {
            if (this.particleSystem != null && this.particleSystem.isPaused)
            {
                this.particleSystem.Play();
            }

            if (this.waitTimer > 0f)
            {
                // The timer only counts down while unpaused, so paused time does not count toward
                // waitTime.
                this.waitTimer -= Time.smoothDeltaTime;
            }
            else if (this.transform != null && this.transform.gameObject.activeInHierarchy)
            {
                // Calls removal every frame after expiry while still active; RemoveParticleEffect
                // is expected to deactivate or destroy it.
                this.gameManager.RemoveParticleEffect(this.transform);
            }
        }
        else if (this.particleSystem != null && !this.particleSystem.isPaused)
        {
            this.particleSystem.Pause();
        }
    }
}
