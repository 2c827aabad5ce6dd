using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClickObject : MonoBehaviour
{

    public bool destroyAfterPulse = true;
    public float clickTimer;
    public float clickInterval = 1f;
    public Vector3 startScale = new Vector3( 0.1f, 0.1f,0.1f);
    public Vector3 endScale = new Vector3(1f,1f,1f);
    private Vector3 currentScale = new Vector3(0.1f, 0.1f, 0.1f);

    private Image image;
    private bool pulseResetting;

    void OnDisable()
    {
        // Deactivation stops the reset coroutine, so allow it to start again when re-enabled.
        pulseResetting = false;
    }

    // Use this for initialization
    void Start()
    {
        // A zero interval would divide by zero in the scale lerp, so it falls back to 1 second.
        if(clickInterval == 0f)
        {
            clickInterval = 1f;
        }
        image = GetComponent<Image>();
    }


    /// <summary>
    /// Hides and zeroes the scale during the wait; the timer is reset only after it.
    /// </summary>
    IEnumerator ResetPulse(float waitTime = 0.25f)
    {
        pulseResetting = true;
        image.enabled = false;
        this.transform.localScale = Vector2.zero;
        yield return new WaitForSeconds(waitTime);
        clickTimer = 0f;
        image.enabled = true;
        pulseResetting = false;
    }
    void Update()
    {
        clickTimer += Time.deltaTime;
        // Update keeps running during the reset wait, so only one reset coroutine is started until
        // clickTimer is cleared.
        if(clickTimer > clickInterval)
        {
            if(destroyAfterPulse==true)
            {
                Destroy(this.gameObject);
            }
            else if(!pulseResetting)
            {
                StartCoroutine(ResetPulse());
            }
        }
        else
        {
            // Ranges from 0 to 1 over the interval, growing the scale from startScale to endScale.
            float percent = clickTimer / clickInterval;

            currentScale = Vector3.Lerp(startScale, endScale, percent);
            transform.localScale = currentScale;
        }
    }
   
}
