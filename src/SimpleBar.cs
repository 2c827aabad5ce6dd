using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Vertical bar that grows from the bottom toward value/maxvalue over duration, fading from the low
/// to the high color.
/// </summary>
public class SimpleBar : MonoBehaviour
{
    public SolriVioUtility.ColorType[] lowColorType;
    public SolriVioUtility.ColorType[] highColorType;
    public SolriVioUtility.ColorType[] bgColorType;

    /// <summary>
    /// Each color array is indexed by this build index, so each array needs an entry for every
    /// build index.
    /// </summary>
    int currentBuildIndex = SolriVioUtility.GetBuildIndex();
    public string symbol;
    float startTime;
    public float duration = 1;
    public float value;
    public float maxvalue = 10;
    float maxHeight;

    Color lowColor;
    Color highColor;
    Color bgColor;
    public bool autoStart;
    public bool showAsPercentage;
    public bool showAsDecrement;
    public bool showAsFraction;
    public bool showText = true;
    TextMeshProUGUI text;
    Image foreground;
    Image background;

    public bool animDone = false;
    public bool AnimDone
    {
        get
        {
            return animDone;
        }
    }

    // Use this for initialization
    void Start()
    {
        if(autoStart) {
            StartAnimation();
        }
    }

    Coroutine activeCoroutine;

    void SetUpBar() {
        GameObject backgroundObj = transform.Find("Background").gameObject;
        GameObject foregroundObj = transform.Find("Foreground").gameObject;
        GameObject textObj = transform.Find("Text").gameObject;

        background = backgroundObj.GetComponent<Image>();
        foreground = foregroundObj.GetComponent<Image>();
        text = textObj.GetComponent<TextMeshProUGUI>();
        // The bar grows up to the background's height.
        maxHeight = backgroundObj.GetComponent<RectTransform>().rect.height;

        // Set up the initial bar colors
        lowColor = SolriVioUtility.SetColorFromColorType(lowColorType[currentBuildIndex], 1);
        highColor = SolriVioUtility.SetColorFromColorType(highColorType[currentBuildIndex], 1);
        bgColor = SolriVioUtility.SetColorFromColorType(bgColorType[currentBuildIndex], 1);

        // Only show the background if it'll have a point.
        if (value > 0)
        {
            background.color = new Color(bgColor.r, bgColor.g, bgColor.b, bgColor.a);
        }
        text.color = lowColor;
        foreground.color = lowColor;
    }

    IEnumerator Animate()
    {
        animDone = false;
    
        while (true)
        {
            // With duration 1, 0.4 seconds in gives 0.4, so a value of 5 of 10 shows half the full
            // height times 0.4.
            float elapsedPercentage = (Time.time - startTime) / duration;
            if (elapsedPercentage >= 1.0f)
            {
                break;
            }
            foreground.gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge (RectTransform.Edge.Bottom, 2, (maxHeight * ((value / (maxvalue)))) * elapsedPercentage);
            
            // maxvalue 0 is replaced by 1 here only; the height and percentage lines still divide
            // by it.
            Color barColor = Color.Lerp(lowColor, highColor, (value / (maxvalue == 0 ? 1 : maxvalue)) * elapsedPercentage);
            text.color = barColor;
            foreground.color = barColor;
            // Lets only show text if we are showing it
            if (showText)
            {

                // Lets check to see if we are show this as a percentage
                if (showAsPercentage)
                {
                    text.text = ((value / (maxvalue)) * 100 * elapsedPercentage).ToString("F0") + symbol;
                }
                else if (showAsDecrement)
                {
                    // Counts down from maxvalue: value 3 of 10 ends at 7.
                    text.text = ((maxvalue) - (value * elapsedPercentage)).ToString("F0") + symbol;
                }
                else if (showAsFraction)
                {
                    text.text = value.ToString() + "/" + maxvalue.ToString();
                }
                else
                {
                    text.text = (value * elapsedPercentage).ToString("F0") + symbol;
                }

            }
            yield return null;
            
            
                  
        }
        if(showText) {
            // Lets check to see if we are show this as a percentage
            if (showAsPercentage)
            {
                text.text = ((value / (maxvalue)) * 100).ToString("F0") + symbol;
            }
            else if (showAsDecrement)
            {
                text.text = ((maxvalue) - (value)).ToString("F0") + symbol;
            }
            else if (showAsFraction)
            {
                text.text = value.ToString() + "/" + maxvalue.ToString();
            }
            else
            {
                text.text = value.ToString("F0") + symbol;
            }
        }
        
        // A half-second hold follows before animDone is set. duration stays at 0.5 for any later
        // runs.
        duration = 0.5f;
        startTime = Time.time;
        while (true)
        {
            float elapsedPercentage = (Time.time - startTime) / duration;
            if (elapsedPercentage >= 1.0f)
            {
                break;
            }
            yield return null;
        }
        animDone = true;
    }

    public void StartAnimation()
    {
        SetUpBar();
        if (foreground == null)
        {
            Start();
        }
        startTime = Time.time;
        foreground.gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0, 0);
        // Restarting stops the running animation so two coroutines never drive the same bar.
        if (activeCoroutine != null)
        {
            StopCoroutine(activeCoroutine);
        }
        activeCoroutine = StartCoroutine (Animate());
    }
}
