/*
 * Coroutines that ease a UI object's local position, its local scale or its Image colour from a
 * start value to a target value. Each one adds Time.smoothDeltaTime times speed to a timer every
 * frame and feeds that timer to Mathf.SmoothStep between the given start and target. It yields
 * once per frame until the timer passes 1, so the ease takes about 1/speed seconds. It then writes
 * the exact target value, so the end state has no leftover gap. Callers must run them with
 * StartCoroutine, and each one skips the loop when the object is already within a small tolerance
 * of the target.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class AnimateHelper
{

	/// <summary>
	/// Throws on the first step if the object has no RectTransform. The ease starts from moveFrom,
	/// not from the current position, so the object snaps near moveFrom on the first frame.
	/// </summary>
	public static IEnumerator SmoothStepGameObjectPosition(GameObject objToMove, Vector3 moveFrom, Vector3 moveTo, float speed = 1.0f)
	{
		bool isInPosition = false;
		float timer = 0;

		if (objToMove.GetComponent<RectTransform>() == null)
		{
			throw new System.ArgumentException("<color=red>GameObject must have a RectTransform Component</color>");
		}
		else
		{
			RectTransform rtrans = objToMove.GetComponent<RectTransform>();
			var startPos = moveFrom;
			// Only x and y are compared, within 0.1 units. During the loop z keeps its current
			// value, but the final assignment sets z to moveTo.z.
			isInPosition = Mathf.Abs(rtrans.localPosition.x - moveTo.x) < 0.1f && Mathf.Abs(rtrans.localPosition.y - moveTo.y) < 0.1f;

			while (!isInPosition && objToMove != null)
			{
				// With speed 2 at 60 fps the timer grows by about 0.033 per frame, so the move
				// takes about 30 frames, or half a second. SmoothStep clamps any timer above 1 to
				// the target.
				timer += Time.smoothDeltaTime * speed;
				rtrans.localPosition = new Vector3(Mathf.SmoothStep(startPos.x, moveTo.x, timer), Mathf.SmoothStep(startPos.y, moveTo.y, timer), rtrans.localPosition.z);

				isInPosition = timer > 1.0f;
				yield return null;
			}

			rtrans.localPosition = moveTo;

		}
	}

	/// <summary>
	/// One float drives both axes. onlyAnimateX wins when both flags are set, and every write
	/// forces z to 1. The skip check compares both x and y with moveTo within 0.05, even when only
	/// one axis is animated.
	/// </summary>
	public static IEnumerator SmoothStepGameObjectScale(GameObject objectToScale, float moveFrom, float moveTo, float speed = 1.0f, bool onlyAnimateX = false, bool onlyAnimateY = false)
	{
		float timer = 0;

		var start = moveFrom;
		var isNear = Mathf.Abs(objectToScale.transform.localScale.x - moveTo) < 0.05f && Mathf.Abs(objectToScale.transform.localScale.y - moveTo) < 0.05f;

		while (!isNear && objectToScale != null)
		{
			timer += Time.smoothDeltaTime * speed;

			if (onlyAnimateX)
			{
				if (objectToScale != null)
				{
					objectToScale.transform.localScale = new Vector3(Mathf.SmoothStep(start, moveTo, timer), objectToScale.transform.localScale.y, 1.0f);
				}
			}
			else if (onlyAnimateY)
			{
				if (objectToScale != null)
				{
					objectToScale.transform.localScale = new Vector3(objectToScale.transform.localScale.x, Mathf.SmoothStep(start, moveTo, timer), 1.0f);
				}
			}
			else
			{
				if (objectToScale != null)
				{
					objectToScale.transform.localScale = new Vector3(Mathf.SmoothStep(start, moveTo, timer), Mathf.SmoothStep(start, moveTo, timer), 1.0f);
				}
			}

			isNear = timer > 1.0f;
			yield return null;
		}
		if (onlyAnimateX)
		{
			if (objectToScale != null)
			{
				objectToScale.transform.localScale = new Vector3(moveTo, objectToScale.transform.localScale.y, 1.0f);
			}
		}
		else if (onlyAnimateY)
		{
			if (objectToScale != null)
			{
				objectToScale.transform.localScale = new Vector3(objectToScale.transform.localScale.x, moveTo, 1.0f);
			}
		}
		else
		{
			if (objectToScale != null)
			{
				objectToScale.transform.localScale = new Vector3(moveTo, moveTo, 1.0f);
			}
		}
	}


	/// <summary>
	/// Requires a RectTransform and fetches the Image through GetComponent on every access. All
	/// four channels, including alpha, are eased together.
	/// </summary>
	public static IEnumerator SmoothStepImageColour(GameObject objToMove, Color colourFrom, Color colourTo, float speed = 1.0f)
	{
		bool isInPosition = false;
		float timer = 0;

		if (objToMove.GetComponent<RectTransform>() == null)
		{
			throw new System.ArgumentException("<color=red>GameObject must have a RectTransform Component</color>");
		}
		else
		{
			RectTransform rtrans = objToMove.GetComponent<RectTransform>();
			var startColour = colourFrom;
			// The loop is skipped only when every one of r, g, b and a is within 0.1 of colourTo.
			isInPosition = Mathf.Abs(rtrans.GetComponent<Image>().color.r - colourTo.r) < 0.1f && Mathf.Abs(rtrans.GetComponent<Image>().color.g - colourTo.g) < 0.1f &&
						   Mathf.Abs(rtrans.GetComponent<Image>().color.b - colourTo.b) < 0.1f && Mathf.Abs(rtrans.GetComponent<Image>().color.a - colourTo.a) < 0.1f;

			while (!isInPosition && objToMove != null)
			{
				timer += Time.smoothDeltaTime * speed;
				rtrans.GetComponent<Image>().color = new Color(Mathf.SmoothStep(startColour.r, colourTo.r, timer), Mathf.SmoothStep(startColour.g, colourTo.g, timer),
																Mathf.SmoothStep(startColour.b, colourTo.b, timer), Mathf.SmoothStep(startColour.a, colourTo.a, timer));

				isInPosition = timer > 1.0f;
				yield return null;
			}

			rtrans.GetComponent<Image>().color = colourTo;

		}
	}
}
