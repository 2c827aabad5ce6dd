using UnityEngine;

/// <summary>
/// Hides the starting platforms once the score passes 100 and shows them again at or below it;
/// recycles other platforms that touch this trigger.
/// </summary>
public class DoodleJumpPlatformDestroyer : MonoBehaviour
{

    public DoodleJumpGame gameManager;
    public Transform[] startingPlatforms;

    private void Update()
    {
        if (gameManager.started && !gameManager.paused)
        {
            if (gameManager.GetPoints() > 100)
            {
                foreach (Transform t in startingPlatforms)
                    if (t.gameObject.activeInHierarchy)
                        t.gameObject.SetActive(false);
            }
            else
            {
                foreach (Transform t in startingPlatforms)
                    if (!t.gameObject.activeInHierarchy)
                        t.gameObject.SetActive(true);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Transform hit = collision.transform;
        // Goes by the parent's name, so a collider whose parent lacks a name containing "Platform"
        // is ignored, and starting platforms are never recycled here.
        if (hit.parent.name.Contains("Platform"))
            if (!hit.parent.name.Contains("Starting"))
                gameManager.ResetPlatform(hit.parent);
    }

}
