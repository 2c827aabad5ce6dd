using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ToastMessage : MonoBehaviour
{
    public enum ToastMessageState
    {
        /// <summary>
        /// Stays here until Appear is called, so a toast can be sized before it is shown.
        /// </summary>
        Waiting,//State before we are ready to appear
        Appearing,//Animation anim needed
        Holding,//We are holding at max size/bubble
        Dissapearing,//We are making the game object go away
        Idle,//We are just waiting to be destroyed
    };

    private float width = 128;

    private float height = 32;

    private float progress;

    private Image background;
    private TextMeshProUGUI tmpText;

    private RectTransform rectTransform;

    private float fadeOutTime = 1f;

    private float holdTime = 5f;

    private float stateTimer = 1;

    private float stateDuration = 1;

    private Animation anim;

    private Action actionWhenFinished;

    private ToastMessageState state; 
    // Use this for initialization
    void Awake()
    {
        state = ToastMessageState.Waiting;
        background = gameObject.GetComponentInChildren<Image>();
        tmpText = gameObject.GetComponentInChildren<TextMeshProUGUI>();
        rectTransform = gameObject.GetComponent<RectTransform>();
        anim = gameObject.GetComponent<Animation>();
    }

    // Update is called once per frame
    void Update()
    {
        // Elapsed fraction of the current state, reset by each change of stateTimer and
        // stateDuration.
        progress = (Time.time - stateTimer) / stateDuration;
        switch (state)
        {
            case ToastMessageState.Appearing:
                // Holding starts only when the Animation component finishes, so a missing or
                // non-playing clip skips straight to hold.
                if (!anim.isPlaying)
                {
                    state = ToastMessageState.Holding;
                    stateTimer = Time.time;
                    stateDuration = holdTime;
                }
                break;
            case ToastMessageState.Holding:
                if (progress > 1f)
                {
                    state = ToastMessageState.Dissapearing;
                    stateTimer = Time.time;
                    stateDuration = fadeOutTime;
                }
                break;
            case ToastMessageState.Dissapearing:
                // Fades from alpha 1 down to 0; progress above 1 gives negative alpha for one
                // frame before Idle.
                background.color = new Color(background.color.r, background.color.g, background.color.b, 1f - progress);
                tmpText.color = new Color(tmpText.color.r, tmpText.color.g, tmpText.color.b, 1f - progress);
                if (progress > 1f)
                {
                    state = ToastMessageState.Idle;
                    if (actionWhenFinished != null)
                    {
                        actionWhenFinished();
                    }
                }
                break;
            case ToastMessageState.Idle:
                // Destroyed on the frame after actionWhenFinished runs.
                Destroy(gameObject);
                break;
            case ToastMessageState.Waiting:
                break;
        }
    }

    /// <summary>
    /// Waits until Awake has found the text component, then sizes the toast to its text.
    /// </summary>
    public IEnumerator SetMessage(string message, string uniID = "")
    {
        while (tmpText == null)
        {
            yield return new WaitForSeconds(0.1f);
        }

        tmpText.SetText(message);
        tmpText.ForceMeshUpdate();
        width = tmpText.renderedWidth;
        height = tmpText.renderedHeight;
        if (width > Screen.width * 0.8f)
        {
            // Text wider than 80% of the screen wraps at 66% width; height grows by whole screen
            // widths plus one: 1.5 screens wide gives double height.
            int size = (int)(width / Screen.width) + 1;
            tmpText.enableWordWrapping = true;
            width = (Screen.width * 0.66f);
            height *= (size);
        }
        // Padding: a quarter extra width and twice the text height.
        rectTransform.sizeDelta = new Vector2(width * 1.25f, height *2f);
        tmpText.ForceMeshUpdate();

        // Signals the waiting caller through uniID once sizing is done.
        SolriVioUtility.DeclareGlobalCoroutineFinished(uniID);
    }

    public void SetTimings(float hold, float fadeout)
    {
        holdTime = hold;
        fadeOutTime = fadeout;
    }

    public void SetActionWhenFinished(Action action)
    {
        actionWhenFinished = action;
    }

    public void Appear()
    {
        Debug.LogWarning("Toastmessage Appear()");
        state = ToastMessageState.Appearing;
        anim.Play();
        SoundManager.Instance.PlaySFX(SoundManager.pop, 1, 1, 0.0f, false, false);
    }
}
