using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Moves a mask across the images for pulseTime, hides it for waitBetweenPulseTime, and repeats.
/// </summary>
public class SlideMask : MonoBehaviour {

    public GameObject maskObject;
    public float pulseTime = 1f;
    public float waitBeforePulseTime = 1f;
    public float waitBetweenPulseTime = 1f;
    float currentTimer;
    bool showPulse = true;
    float currentInterval = 1f;

    Vector3 startPos;
    Vector3 endPos;

    public List<GameObject> childImageObjects;
    private List<Vector3> imageStartPos;

    // Use this for initialization
    void Start () 
    {
        imageStartPos = new List<Vector3>();
        // These fixed ±770 positions set how far the mask travels, whatever the screen size.
        startPos = new Vector3(-770f, 0f, 0f);
        endPos = new Vector3(770f, 0f, 0f);
        currentTimer = 0f;
        currentInterval = pulseTime;

        for(int i = 0; i < childImageObjects.Count; i++)
        {
            // Recorded at start; the slide loop does not read them.
            imageStartPos.Add(childImageObjects[i].GetComponent<RectTransform>().localPosition);
        }
    }
    	
    // Update is called once per frame
    void Update () 
    {
        // A waitBetweenPulseTime of -1 means the pulse plays only once, after which this component
        // turns itself off.
        if(!showPulse && waitBetweenPulseTime == -1f)
        {
            maskObject.SetActive(false);
            this.enabled = false;
            return;
        }
        currentTimer += Time.deltaTime;

        // waitBeforePulseTime is subtracted on every cycle, so it delays each pulse and each wait,
        // not only the first one.
        float ratio = (currentTimer - waitBeforePulseTime) / currentInterval;

        if(showPulse)
        {
            //Slide the mask object between the start and end pos
            Vector3 newMaskPos = Vector3.Lerp(startPos, endPos, ratio);
            maskObject.GetComponent<RectTransform>().localPosition = newMaskPos;

            //move the images in the opposite direction to the mask so that we get the middle of the image and not the edges showing through.
            for (int i = 0; i < childImageObjects.Count; i++)
            {
                // Moving the images against the mask keeps them still on screen while the mask
                // slides across.
                childImageObjects[i].GetComponent<RectTransform>().localPosition = -newMaskPos;
            }
        }
        
        //swap eval
        if(ratio >= 1f)
        {
            // Resetting the timer starts ratio from a negative value again, so each phase begins
            // with the delay.
            showPulse = !showPulse;
            currentTimer = 0f;
            maskObject.SetActive(showPulse);
            ///if we are showing the pulse, use the normal time
            if(showPulse)
            {
                currentInterval = pulseTime;
            }
            //if we are not showing the pulse, use the wait time.
            else
            {
                 currentInterval = waitBetweenPulseTime;
            }
        }
    }
}
