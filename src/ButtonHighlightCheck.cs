using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Check to see if the event that is boinged to practice button is highlighted.
/// </summary>
public class ButtonHighlightCheck : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

    /// <summary>
    /// Highlight state of the button
    /// </summary>
    private bool isHighlighted;

    /// <summary>
    /// The event trigger attached to the button
    /// </summary>
    public string eventTriggerName;

    /// <summary>
    /// For mouse and touch events. Checks to see if button is highlighted
    /// </summary>
    /// <param name="eventData">Event data for later use</param>
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Set by pointer enter and cleared by exit; nothing else resets it.
        isHighlighted = true;
    }

    /// <summary>
    /// For mouse anf touch events. Checks if button is no longer highlighted
    /// </summary>
    /// <param name="eventData">Event data for later use</param>
    public void OnPointerExit(PointerEventData eventData)
    {
        isHighlighted = false;
    }

    /// <summary>
    /// Polled by other code instead of raising an event.
    /// </summary>
    public bool GetHighlightState()
    {
        return isHighlighted;
    }

    /// <summary>
    /// Returns the inspector name so the caller can tell which button it is polling.
    /// </summary>
    public string GetEventName()
    {
        return eventTriggerName;
    }
}
