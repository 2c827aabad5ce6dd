using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// A complex bar that allows the periodogram to display performance bars.
/// Waits for the bar to come onto the screen before.
/// Script is attached to the bar itself.
/// </summary>

public class ComplexBar : MonoBehaviour {

    public SolriVioUtility.ColorType[] lowFrontColorType;
    public SolriVioUtility.ColorType[] highFrontColorType;
    public SolriVioUtility.ColorType[] lowMiddleColorType;
    public SolriVioUtility.ColorType[] highMiddleColorType;
    public SolriVioUtility.ColorType[] lowBackColorType;
    public SolriVioUtility.ColorType[] highBackColorType;
    public SolriVioUtility.ColorType[] bgColorType;

    public string symbol;

    public float duration = 1f;

    public float frontValue;
    public float frontMaxvalue = 10f;
    public float middleValue;
    public float middleMaxvalue = 10f;
    public float backValue;
    public float backMaxvalue = 10f;
    public float targetValueLow;
    public float targetValueHigh = 10f;
    public bool autoStart;
    public float startDelay;
    public bool showText = true;
    public bool showAsPercentage;
    public bool showAsDecrement;
    public bool showAsFraction;
    public bool dynamicNumbers;

    public AnimationCurve animationCurve;

    private float startTime;
    private float maxHeight;

    /// <summary>
    /// Used to index every colour type array below, so each array needs an entry for every build
    /// index.
    /// </summary>
    private int currentBuildIndex = SolriVioUtility.GetBuildIndex();

    private bool noInformation;

    private Color lowFrontColor;
    private Color highFrontColor;
    private Color lowMiddleColor;
    private Color highMiddleColor;
    private Color lowBackColor;
    private Color highBackColor;
    private Color bgColor;

    private Image front;
    private Image middle;
    private Image back;
    private Image background;

    private TextMeshProUGUI frontText;
    private TextMeshProUGUI middleText;
    private TextMeshProUGUI backText;

    /// <summary>
    /// Public field backing AnimDone; false while Animate runs and true after its hold period.
    /// </summary>
    public bool animDone;

    public bool AnimDone
    {
        get { return animDone; }
    }

    private Coroutine activeCoroutine;
    private GOMDManager gomdManager;

    void Start () 
    {
        if (autoStart)
        {
            StartAnimation();
        }
    }

    /// <summary>
    /// Throws if there is no child named "Star", because gameObject is read before the null check.
    /// </summary>
    public void AnimateStar()
    {
        Animation starGO = transform.Find("Star").gameObject.GetComponent<Animation>();

        if (starGO != null)
        {
            starGO.Play();
        }
    }

    private void SetUpBar()
    {
        // A new manager on every call, so repeated StartAnimation calls rebuild the child lookup.
        gomdManager = new GOMDManager();

        GameObject backgroundObject = transform.Find("Background").gameObject;
        // The bars grow up to the background's height.
        maxHeight = backgroundObject.GetComponent<RectTransform>().rect.height;

        // These three children must exist; Find returning null throws here.
        gomdManager.AddGameObject(transform.Find("FrontScoreBar").gameObject);
        gomdManager.AddGameObject(transform.Find("MiddleScoreBar").gameObject);
        gomdManager.AddGameObject(transform.Find("BackScoreBar").gameObject);

        // The score texts start unused; the highest value's text is marked in use below.
        gomdManager.AddGameObject(transform.Find("FrontScoreText").gameObject, false);
        gomdManager.AddGameObject(transform.Find("MiddleScoreText").gameObject, false);
        gomdManager.AddGameObject(transform.Find("BackScoreText").gameObject, false);

        if (transform.Find("CalcScoreBar") != null)
        {
            gomdManager.AddGameObject(transform.Find("CalcScoreBar").gameObject);
        }

        var valueAss = new ValueAssignment();
        valueAss.AddValue(frontValue, ValuePosition.Front);
        valueAss.AddValue(middleValue, ValuePosition.Middle);
        valueAss.AddValue(backValue, ValuePosition.Back);

        // Stays -1 when the highest lookup fails, which then hides the star unless targetValueHigh
        // is positive and below -1.
        float barTypeHighest = -1;
        try
        {
            // Only the text of the largest value is marked active; ties go to the earliest added,
            // Front first.
            switch (valueAss.GetHighestValuePosition())
            {
                case ValuePosition.Front:
                    {
                        gomdManager.GetGameObjectMetaDataByName("FrontScoreText").SetActiveStatus(true);

                        barTypeHighest = frontValue;
                        break;
                    }
                case ValuePosition.Middle:
                    {
                        gomdManager.GetGameObjectMetaDataByName("MiddleScoreText").SetActiveStatus(true);

                        barTypeHighest = middleValue;
                        break;
                    }
                case ValuePosition.Back:
                    {
                        gomdManager.GetGameObjectMetaDataByName("BackScoreText").SetActiveStatus(true);

                        barTypeHighest = backValue;
                        break;
                    }
            }
        }
        catch
        {
            // Any failure here suppresses the animation in StartAnimation.
            Debug.LogError("Null values found");
            noInformation = true;
        }

        if(transform.Find("TargetGraphic") != null)
        {
            gomdManager.AddGameObject(transform.Find("TargetGraphic").gameObject);
        }

        if (transform.Find("Star") != null)
        {
            gomdManager.AddGameObject(transform.Find("Star").gameObject);

            // The star is hidden unless the highest value reaches targetValueHigh, and always when
            // that target is zero or less.
            if ((barTypeHighest < targetValueHigh) || (targetValueHigh <= 0))
            {
                gomdManager.GetGameObjectMetaDataByName("Star").SetActiveStatus(false, true);
            }
        }

        background = backgroundObject.GetComponent<Image>();
        front = gomdManager.GetGameObjectByName("FrontScoreBar").GetComponent<Image>();
        middle = gomdManager.GetGameObjectByName("MiddleScoreBar").GetComponent<Image>();
        back = gomdManager.GetGameObjectByName("BackScoreBar").GetComponent<Image>();

        frontText = gomdManager.GetGameObjectByName("FrontScoreText").GetComponent<TextMeshProUGUI>();
        frontText.text = "0";

        middleText = gomdManager.GetGameObjectByName("MiddleScoreText").GetComponent<TextMeshProUGUI>();
        middleText.text = "0";

        backText = gomdManager.GetGameObjectByName("BackScoreText").GetComponent<TextMeshProUGUI>();
        backText.text = "0";

        // Colours are taken per build from the inspector arrays; a short array throws here.
        lowFrontColor = SolriVioUtility.SetColorFromColorType(lowFrontColorType[currentBuildIndex]);
        highFrontColor = SolriVioUtility.SetColorFromColorType(highFrontColorType[currentBuildIndex]);

        lowMiddleColor = SolriVioUtility.SetColorFromColorType(lowMiddleColorType[currentBuildIndex]);
        highMiddleColor = SolriVioUtility.SetColorFromColorType(highMiddleColorType[currentBuildIndex]);

        lowBackColor = SolriVioUtility.SetColorFromColorType(lowBackColorType[currentBuildIndex]);
        highBackColor = SolriVioUtility.SetColorFromColorType(highBackColorType[currentBuildIndex]);

        bgColor = SolriVioUtility.SetColorFromColorType(bgColorType[currentBuildIndex]);

        // The background keeps its build colour at half alpha.
        background.color = new Color(bgColor.r, bgColor.g, bgColor.b, 0.5f);


        // get() targetValue setting
        if (gomdManager.GetGameObjectByName("TargetGraphic") != null)
        {
            // Height is maxHeight times the target fraction of frontMaxvalue, e.g. low 4 of max 10
            // puts it at 0.4 of maxHeight.
            gomdManager.GetGameObjectByName("TargetGraphic").GetComponent<RectTransform>().localPosition = new Vector3(gomdManager.GetGameObjectByName("TargetGraphic").GetComponent<RectTransform>().localPosition.x, (maxHeight * (targetValueLow / frontMaxvalue)), gomdManager.GetGameObjectByName("TargetGraphic").GetComponent<RectTransform>().localPosition.z);
            // The graphic spans the target range, e.g. 4 to 7 of max 10 gives 0.3 of maxHeight.
            gomdManager.GetGameObjectByName("TargetGraphic").GetComponent<RectTransform>().sizeDelta = new Vector2(gomdManager.GetGameObjectByName("TargetGraphic").GetComponent<RectTransform>().sizeDelta.x, maxHeight * ((targetValueHigh - targetValueLow) / frontMaxvalue));
        }

    }

    /// <summary>
    /// Grows the bars over duration after startDelay, snaps them to full, then waits one more
    /// duration before setting animDone.
    /// </summary>
    IEnumerator Animate()
    {
        animDone = false;

        yield return new WaitForSeconds(startDelay);
        // The start is moved forward by the delay so progress begins at 0 after waiting.
        startTime += startDelay;

        while (true)
        {
            float progress = (Time.time - startTime) / duration;

            if (progress >= 1)
            {
                break;
            }

            DynamicSetup(dynamicNumbers, progress);

            DisplayText(progress);

            yield return null;
        }

        // Forces the final frame, since the loop exits before drawing progress 1.
        DisplayText(1);
        DynamicSetup(dynamicNumbers, 1);
        // Resets the clock for the hold period.
        startTime = Time.time;

        while (true)
        {
            float progress = (Time.time - startTime) / duration;

            if (progress >= 1)
            {
                break;
            }
            yield return null;
        }
        animDone = true;
    }

    /// <summary>
    /// With isCalculating set, bars and texts are hidden and no animation runs.
    /// </summary>
    public void StartAnimation(bool isCalculating = false)
    {
        SetUpBar();

        if (!isCalculating)
        {
            if (!noInformation)
            {
                gomdManager.GetGameObjectByName("BackScoreBar").SetActive(true);
                gomdManager.GetGameObjectByName("MiddleScoreBar").SetActive(true);
                gomdManager.GetGameObjectByName("FrontScoreBar").SetActive(true);

                // Applies the active flags chosen in SetUpBar, so only the highest bar's text
                // appears.
                gomdManager.GetGameObjectMetaDataByName("FrontScoreText").ApplyActiveStatus();
                gomdManager.GetGameObjectMetaDataByName("MiddleScoreText").ApplyActiveStatus();
                gomdManager.GetGameObjectMetaDataByName("BackScoreText").ApplyActiveStatus();

                if (gomdManager.GetGameObjectByName("CalcScoreBar") != null)
                {
                    gomdManager.GetGameObjectByName("CalcScoreBar").SetActive(false);
                }

                if (front == null)
                {
                    // Start calls StartAnimation again only when autoStart is set, so this can
                    // recurse.
                    Start();
                }

                startTime = Time.time;
                // Collapses the front bar before the first frame, leaving a 2 unit inset from the
                // bottom.
                front.gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 2, 0);
                // A running animation is stopped first, so restarting never leaves two coroutines
                // moving the same bars.
                if (activeCoroutine != null)
                    StopCoroutine(activeCoroutine);
                // Draws the bars at progress 0 before the first yield so they do not flash at an
                // old size.
                DynamicSetup(dynamicNumbers, 0);
                activeCoroutine = StartCoroutine(Animate());
            }
        }
        else
        {
            gomdManager.GetGameObjectByName("BackScoreBar").SetActive(false);
            gomdManager.GetGameObjectByName("MiddleScoreBar").SetActive(false);
            gomdManager.GetGameObjectByName("FrontScoreBar").SetActive(false);

            gomdManager.GetGameObjectByName("FrontScoreText").SetActive(false);
            gomdManager.GetGameObjectByName("MiddleScoreText").SetActive(false);
            gomdManager.GetGameObjectByName("BackScoreText").SetActive(false);
        }
    }

    /// <summary>
    /// Call to set up the bar with the appropriate settings
    /// </summary>
    /// <param name="isDynamic">True if the bar is doing the dynamic setup</param>
    /// <param name="progress">The progress of the bar</param>
    public void DynamicSetup(bool isDynamic, float progress)
    {
        // The dynamic form also moves each score text to follow its bar.
        if (isDynamic)
        {
            DisplayBar(front, frontText, frontValue, frontMaxvalue, lowFrontColor, highFrontColor, progress);
            DisplayBar(middle, middleText, middleValue, middleMaxvalue, lowMiddleColor, highMiddleColor, progress);
            DisplayBar(back, backText, backValue, backMaxvalue, lowBackColor, highBackColor, progress);
        }
        else
        {
            DisplayBar(front, frontValue, frontMaxvalue, lowFrontColor, highFrontColor, progress);
            DisplayBar(middle, middleValue, middleMaxvalue, lowMiddleColor, highMiddleColor, progress);
            DisplayBar(back, backValue, backMaxvalue, lowBackColor, highBackColor, progress);
        }
    }

    /// <summary>
    /// Displays the bar in text form
    /// </summary>
    /// <param name="progress">The progress of the bar</param>
    private void DisplayText(float progress)
    {
        if (showText)
        {
            if (showAsPercentage)
            {
                // Percent of each max scaled by progress, e.g. 7 of 10 at half progress shows "35"
                // and the symbol.
                frontText.text = ((frontValue / frontMaxvalue) * 100 * (progress)).ToString("F0") + symbol;
                middleText.text = ((middleValue / middleMaxvalue) * 100 * (progress)).ToString("F0") + symbol;
                backText.text = ((backValue / backMaxvalue) * 100 * (progress)).ToString("F0") + symbol;
            }
            else if (showAsDecrement)
            {
                // Counts down from max, e.g. max 10 and value 7 ends at "3".
                frontText.text = (frontMaxvalue - (frontValue * progress)).ToString("F0") + symbol;
                middleText.text = (middleMaxvalue - (middleValue * progress)).ToString("F0") + symbol;
                backText.text = (backMaxvalue - (backValue * progress)).ToString("F0") + symbol;
            }
            else if(showAsFraction)
            {
                // Not rounded, so partial progress can show many decimals.
                frontText.text = (frontValue * (progress)).ToString() + "/" + frontMaxvalue.ToString();
                middleText.text = (middleValue * (progress)).ToString() + "/" + middleMaxvalue.ToString();
                backText.text = (backValue * (progress)).ToString() + "/" + backMaxvalue.ToString();
            }
            else
            {
                frontText.text = ((frontValue) * (progress)).ToString("F0") + symbol;
                middleText.text = ((middleValue) * (progress)).ToString("F0") + symbol;
                backText.text = ((backValue) * (progress)).ToString("F0") + symbol;
            }
        }
    }

    /// <summary>
    /// Displays the bar in visual form
    /// </summary>
    /// <param name="barImageScript">Score bar of the level part</param>
    /// <param name="value">Contains the Value</param>
    /// <param name="maxValue">Max value usually 10</param>
    /// <param name="lowColor">Low colour for the score bar</param>
    /// <param name="highColor">High colour for the score bar</param>
    /// <param name="progress">The progress of the bar</param>
    /// <param name="setTextToColour">To set the text colour if needed</param>
    private void DisplayBar(Image barImageScript, float value, float maxValue, Color lowColor, Color highColor, float progress, bool setTextToColour = false)
    {
        // Add 5% to both values because 5% is always the minimum size
        value += 5;
        // The 5 offset keeps a zero score visible, e.g. value 0 of max 10 fills 5/15 of maxHeight
        // at full progress.
        maxValue += 5;
        barImageScript.gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 2, (maxHeight * (value / maxValue) * progress));

        // The same fill fraction picks the colour between low and high.
        Color barColor = Color.Lerp(lowColor, highColor, (value / maxValue * progress));

        barImageScript.color = barColor;

        if (setTextToColour)
        {
            // Always recolours the front text, whichever bar is drawn.
            frontText.color = barColor;
        }
    }

    /// <summary>
    /// Displays the bar in visual form
    /// </summary>
    /// <param name="barImageScript">Score bar of the level part</param>
    /// <param name="textScript">Holds the text</param>
    /// <param name="value">Contains the Value</param>
    /// <param name="maxValue">Max value usually 10</param>
    /// <param name="lowColor">Low colour for the score bar</param>
    /// <param name="highColor">High colour for the score bar</param>
    /// <param name="progress">The progress of the bar</param>
    /// <param name="setTextToColour">To set the text colour if needed</param>
    private void DisplayBar(Image barImageScript, TextMeshProUGUI textScript, float value, float maxValue, Color lowColor, Color highColor, float progress, bool setTextToColour = false)
    {
        // Add 5% to both values because 5% is always the minimum size
        value += 5;
        maxValue += 5;
        // Same 5 offset as the other overload, e.g. 5 of 10 gives 10/15 of maxHeight at full
        // progress.
        float barHeight = maxHeight * (value / maxValue) * (progress);
        float minHeight = maxHeight * (0.05f);

        barImageScript.gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 2, barHeight);
        // The text box keeps at least 5% of maxHeight so it stays readable on tiny bars.
        textScript.gameObject.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 10.5f, (barHeight < minHeight) ? minHeight : barHeight);

        Color barColor = Color.Lerp(lowColor, highColor, (value / maxValue * progress));

        barImageScript.color = barColor;

        if (setTextToColour)
        {
            frontText.color = barColor;
        }
    }

    /// <summary>
    /// Placeholder for the calculating of the bar (current unused)
    /// </summary>
    private void DisplayCalculating()
    {

    }

    /// <summary>
    /// Set the front score of the bar
    /// </summary>
    /// <param name="frontScoreToAdd">Score to add to front bar</param>
    public void SetFrontScore(float frontScoreToAdd)
    {
        frontValue = frontScoreToAdd;
    }

    /// <summary>
    /// Set the middle score of the bar
    /// </summary>
    /// <param name="middleScoreToAdd">Score to add to middle bar</param>
    public void SetMiddleScore(float middleScoreToAdd)
    {
        middleValue = middleScoreToAdd;
    }

    /// <summary>
    /// Set the back score of the bar
    /// </summary>
    /// <param name="backScoreToAdd">Score to add to back bar</param>
    public void SetBackScore(float backScoreToAdd)
    {
        backValue = backScoreToAdd;
    }

    /// <summary>
    /// Set the front max value
    /// </summary>
    /// <param name="frontMaxScoreToAdd">Front max value</param>
    public void SetFrontMaxScore(float frontMaxScoreToAdd)
    {
        frontMaxvalue = frontMaxScoreToAdd;
    }

    /// <summary>
    /// Set the middle max value
    /// </summary>
    /// <param name="middleMaxScoreToAdd">Middle max value</param>
    public void SetMiddleMaxScore(float middleMaxScoreToAdd)
    {
        middleMaxvalue = middleMaxScoreToAdd;
    }

    /// <summary>
    /// Set the back max value
    /// </summary>
    /// <param name="backMaxScoreToAdd">Back max value</param>
    public void SetBackMaxScore(float backMaxScoreToAdd)
    {
        backMaxvalue = backMaxScoreToAdd;
    }

    /// <summary>
    /// Set the low value for the target line
    /// </summary>
    /// <param name="lowTargetToAdd">Low value for the target line</param>
    public void SetLowTarget(float lowTargetToAdd)
    {
        targetValueLow = lowTargetToAdd;
    }

    /// <summary>
    /// Set the high value for the target line
    /// </summary>
    /// <param name="highTargetToAdd">High value for the target line</param>
    public void SetHighTarget(float highTargetToAdd)
    {
        targetValueHigh = highTargetToAdd;
    }

    /// <summary>
    /// Set the animation start delay
    /// </summary>
    /// <param name="delayToAdd">Delay value</param>
    public void SetDelay(float delayToAdd)
    {
        startDelay = delayToAdd;
    }

    /// <summary>
    /// Parallel lists of values and their bar positions, used to find the largest.
    /// </summary>
    private class ValueAssignment
    {
        private List<float> floatValues = new List<float>();
        private List<ValuePosition> posValues = new List<ValuePosition>();

        public void AddValue(float floatToAdd, ValuePosition posToAdd)
        {
            floatValues.Add(floatToAdd);
            posValues.Add(posToAdd);
        }

        public ValuePosition GetHighestValuePosition()
        {
            int highestPos = -1;
            // Starts below zero, so values of -1 or less are never chosen; if all are, highestPos
            // stays -1 and the index throws.
            float highestVal = -1;

            for (int i = 0; i < floatValues.Count; i++)
            {
                if (floatValues[i] > highestVal)
                {
                    highestVal = floatValues[i];
                    highestPos = i;
                }
            }

            // The exception from that case is caught in SetUpBar.
            return posValues[highestPos];
        }
    }

    public enum ValuePosition
    {
        Front,
        Middle,
        Back,
        Error
    }
}
