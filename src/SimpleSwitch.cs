using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SimpleSwitch : MonoBehaviour
{
    public Transform toggleSwitch;
    /// <summary>
    /// Both arrays need at least two entries.
    /// </summary>
    public Color[] switchBackgroundColours; //off is element 0, on is element 1
    public Color[] switchColours; //off is element 0, on is element 1

    private bool isOn;
    public bool IsOn()
    {
        return isOn;
    }

    private bool movingSwitch;

    private Action onToggleAction;

    private float onX = float.NaN;
    
    /// <summary>
    /// Sets colours without animating. The pip is placed at the on position, where it stands at the
    /// first call; the off branch puts it 26 left of there, however often it is called.
    /// </summary>
    public void SetSwitch(bool isOnValue)
    {
        isOn = isOnValue;
        if (float.IsNaN(onX)) onX = toggleSwitch.localPosition.x;
        toggleSwitch.localPosition = new Vector3(isOn ? onX : onX-26f, toggleSwitch.localPosition.y, toggleSwitch.localPosition.z);
        if (isOn)
        {
            toggleSwitch.GetComponent<Image>().color = switchColours[1];
            transform.GetComponent<Image>().color = switchBackgroundColours[1];
        }
        else
        {
            toggleSwitch.GetComponent<Image>().color = switchColours[0];
            transform.GetComponent<Image>().color = switchBackgroundColours[0];
        }
    }

    /// <summary>
    /// Taps during the animation are ignored. isOn flips and the callback runs before the pip
    /// moves, so the callback sees the new state.
    /// </summary>
    public void ToggleSwitch()
    {
        if (!movingSwitch)
        {
            isOn = !isOn;
            if (onToggleAction != null)
            {
                onToggleAction();
            }

            // Colours change only after the pip finishes its 26 unit move.
            StartCoroutine(MovePip());
        }
    }

    IEnumerator MovePip()
    {
        movingSwitch = true;
        if (isOn)
        {
            yield return StartCoroutine(AnimateHelper.SmoothStepGameObjectPosition(toggleSwitch.gameObject,
                toggleSwitch.gameObject.transform.localPosition,
                new Vector3(toggleSwitch.localPosition.x + 26f, toggleSwitch.localPosition.y, toggleSwitch.localPosition.z), 4f));
            toggleSwitch.GetComponent<Image>().color = switchColours[1];
            transform.GetComponent<Image>().color = switchBackgroundColours[1];
        }
        else
        {
            yield return StartCoroutine(AnimateHelper.SmoothStepGameObjectPosition(toggleSwitch.gameObject,
                toggleSwitch.gameObject.transform.localPosition,
                new Vector3(toggleSwitch.localPosition.x - 26f, toggleSwitch.localPosition.y, toggleSwitch.localPosition.z), 4f));
            toggleSwitch.GetComponent<Image>().color = switchColours[0];
            transform.GetComponent<Image>().color = switchBackgroundColours[0];
        }

        movingSwitch = false;
    }

    public void SetOnToggleAction(Action onToggle)
    {
        onToggleAction = onToggle;
    }
}
