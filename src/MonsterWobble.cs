using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Rocks the element back and forth about its Z rotation, starting from its rotation at Start.
/// </summary>
public class MonsterWobble : MonoBehaviour
{
    /// <summary>
    /// Degrees added per frame, so the wobble rate depends on frame rate.
    /// </summary>
    public float rotSpeed = 0.05f;
    public float rotMax = 2;
    float currentRot;
    bool clockwise = true;
    RectTransform rectTransform;
    Vector3 startRot;

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        currentRot = 0f;
        if (rectTransform != null)
        {
            startRot = rectTransform.localEulerAngles;
            // Only UI elements get their pivot moved, so they rock about their centre.
            StartCoroutine(SetPivotToCenter());
        }
        else
        {
            startRot = this.transform.localEulerAngles;
        }
    }

    /// <summary>
    /// Waits 0.1 s so layout has sized the rect first. The position shift keeps the element in
    /// place: a 100 wide rect with pivot x 0 moves 50 right.
    /// </summary>
    private IEnumerator SetPivotToCenter()
    {
        yield return new WaitForSeconds(0.1f);

        float xDiff = (rectTransform.rect.width * (0.5f - rectTransform.pivot.x));
        float yDiff = (rectTransform.rect.height * (0.5f - rectTransform.pivot.y));

        rectTransform.pivot = new Vector2(0.5f, 0.5f);
        Vector3 pos = rectTransform.localPosition;
        pos.x += xDiff;
        pos.y += yDiff;
        rectTransform.localPosition = pos;
    }

    void Update()
    {
        if (clockwise)
        {
            currentRot += rotSpeed;
        }
        else
        {
            currentRot -= rotSpeed;
        }
        // The 0.1 margin lets the angle just exceed rotMax so the direction flips; with rotSpeed
        // above 0.1 the clamp caps each swing at rotMax + 0.1.
        currentRot = Mathf.Clamp(currentRot, -rotMax - 0.1f, rotMax + 0.1f);
        if (Mathf.Abs(currentRot) > rotMax)
        {
            clockwise = !clockwise;
        }
        Vector3 newRot = new Vector3(startRot.x, startRot.y, startRot.z + currentRot);
        if (rectTransform != null)
        {
            rectTransform.localEulerAngles = newRot;
        }
        else
        {
            this.transform.localEulerAngles = newRot;
        }
    }

    public void SetStartClockwise(bool _clockwise)
    {
        clockwise = _clockwise;
    }
}
