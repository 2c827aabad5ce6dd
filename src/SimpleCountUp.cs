using UnityEngine;
using System.Collections;
using TMPro;

/// <summary>
/// Counts a number up from 0 to value over duration, then optionally spins once around Y.
/// </summary>
public class SimpleCountUp : MonoBehaviour
{
    public string symbol;
    float startTime;
    public float duration = 1;
    public float value;
    public bool autoStart;
    TextMeshProUGUI text;
    Transform myTransform;

    public bool spinAtEnd = true;

    public bool animDone = false;
    public bool AnimDone
    {
        get
        {
            return animDone;
        }
    }

    IEnumerator Start()
    {
        GameObject textObj = transform.Find("Text").gameObject;
        text = textObj.GetComponent<TextMeshProUGUI>();
        if (autoStart)
        {
            StartAnimation();
        }

        myTransform = transform;

        yield return null;
    }

    IEnumerator Animate()
    {
        if (text == null)
        {
            // StartAnimation may run before Start has cached the text, so setup runs first here.
            yield return StartCoroutine(Start());
        }
        animDone = false;

        while (true)
        {
            float elapsedPercentage = (Time.time - startTime) / duration;
            if (elapsedPercentage >= 1.0f)
            {
                break;
            }
            // After OverrideText, the count-up stops writing so the custom text stays.
            if (!textOverwritten)
            {
                text.text = (value * elapsedPercentage).ToString("F0") + symbol;
            }
            yield return null;
        }

        if (!textOverwritten)
        {
            text.text = value.ToString("F0") + symbol;
        }

        duration = 0.5f;

        startTime = Time.time;
        if(spinAtEnd) {
            while (true)
            {
                float elapsedPercentage = (Time.time - startTime) / duration;
                if (elapsedPercentage >= 1.0f)
                {
                    break;
                }
                myTransform.rotation = Quaternion.Euler(new Vector3(0, 360 * elapsedPercentage, 0));
                yield return null;
            }
        }
        // The rotation is reset even when spinning is off, so the item always ends facing forward.
        myTransform.rotation = Quaternion.Euler(Vector3.zero);
        animDone = true;
    }

    public void StartAnimation()
    {
        startTime = Time.time;
        StartCoroutine(Animate());
    }

    bool textOverwritten;

    /// <summary>
    /// A font size of -1 means leave the current size.
    /// </summary>
    public void OverrideText(string _text, int _fontSize = -1)
    {
        textOverwritten = true;

        text.text = _text;

        if (_fontSize != -1)
        {
            text.fontSize = _fontSize;
        }
    }
}
