using UnityEngine;
using TMPro;

/// <summary>
/// Fills one high-score row through the child labels named "Score", "Player" and the optional
/// "Rank".
/// </summary>
public class HighScoreSlot : MonoBehaviour
{
    private TextMeshProUGUI scoreLabel;
    private TextMeshProUGUI usernameLabel;
    private TextMeshProUGUI rankLabel;

    private void Start()
    {
        scoreLabel = transform.Find("Score").GetComponent<TextMeshProUGUI>();
        usernameLabel = transform.Find("Player").GetComponent<TextMeshProUGUI>();
        // Rank is optional, so rows without a "Rank" child still work; the setters ignore a
        // missing label.
        Transform rankTransform = transform.Find("Rank");
        if (rankTransform)
        {
            rankLabel = rankTransform.GetComponent<TextMeshProUGUI>();
        }
    }

    /// <summary>
    /// Calls made before Start has found the labels are dropped silently.
    /// </summary>
    public void SetScoreText(string score)
    {
        if (scoreLabel != null) {
            scoreLabel.text = score;
        }
    }

    public void SetUsernameText(string username)
    {
        if (usernameLabel != null) {
            usernameLabel.text = username;
        }
    }

    public void SetRankText(string rank)
    {
        if (rankLabel != null) {
            rankLabel.text = rank;
        }
    }
}
