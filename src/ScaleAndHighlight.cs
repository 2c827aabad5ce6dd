using UnityEngine;
using TMPro;

/// <summary>
/// Pulses the scale, text outline and icon colour with a timer that climbs to 1 and falls back to
/// 0.
/// </summary>
public class ScaleAndHighlight : MonoBehaviour
{

    public GameObject[] objectsToScale;
    public TextMeshProUGUI[] textToScale;
    public GameObject iconToScaleAndHighlight;
    public Color[] highlightColours;
    Color startingIconColour;

    float lerpTime;
    bool timeFlag;
    private int currentBuildIndex;

    void OnEnable()
    {
        // The build index picks the colour from highlightColours, so that array needs an entry for
        // every build index.
        currentBuildIndex = SolriVioUtility.GetBuildIndex();
        lerpTime = 0f;
        timeFlag = false;
        if (iconToScaleAndHighlight != null)
        {
            startingIconColour = iconToScaleAndHighlight.GetComponent<UnityEngine.UI.Image>().color;
        }
    }

    void Update()
    {
        // lerpTime can overshoot past 1 or below 0 by one frame's delta before it turns;
        // Mathf.Lerp clamps, so the visuals stay within range.
        if (lerpTime > 1f)
        {
            timeFlag = true;
        }
        if (lerpTime < 0f)
        {
            timeFlag = false;
        }

        if (!timeFlag)
        {
            lerpTime += Time.deltaTime;
        }
        else
        {
            lerpTime -= Time.deltaTime;
        }

        for (int i = 0; i < objectsToScale.Length; i++)
        {
            // At a lerpTime of 0.5 the scale is 1.075 on every axis.
            objectsToScale[i].transform.localScale = new Vector3(Mathf.Lerp(1f, 1.15f, lerpTime), Mathf.Lerp(1f, 1.15f, lerpTime), Mathf.Lerp(1f, 1.15f, lerpTime));
        }

        foreach (TextMeshProUGUI text in textToScale)
        {
            text.outlineWidth = Mathf.Lerp(0f, 0.75f, lerpTime);
            text.outlineColor = highlightColours[currentBuildIndex];
        }
        if (iconToScaleAndHighlight != null)
        {
            iconToScaleAndHighlight.GetComponent<UnityEngine.UI.Image>().color = Color.Lerp(startingIconColour, highlightColours[currentBuildIndex], lerpTime);
        }
    }

    /// <summary>
    /// Restores the defaults so that an object disabled mid-pulse does not stay enlarged or
    /// outlined.
    /// </summary>
    void OnDisable()
    {
        lerpTime = 0f;
        timeFlag = false;
        for (int i = 0; i < objectsToScale.Length; i++)
        {
            objectsToScale[i].transform.localScale = new Vector3(1f, 1f, 1f);
        }
        foreach (TextMeshProUGUI text in textToScale)
        {
            text.outlineColor = Color.black;
            text.outlineWidth = 0f;
        }
        if (iconToScaleAndHighlight != null)
        {
            iconToScaleAndHighlight.GetComponent<UnityEngine.UI.Image>().color = startingIconColour;
        }
            
    }
}
