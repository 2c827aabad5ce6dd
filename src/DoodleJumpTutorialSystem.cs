using System.Collections;
using UnityEngine;

/// <summary>
/// Shows whichever sign set suits the device and hides the other, optionally with a pop-in or
/// pop-out scale animation.
/// </summary>
public class DoodleJumpTutorialSystem : MonoBehaviour
{
	public Transform[] desktopSigns;
	public Transform[] mobileSigns;
	public DoodleJumpGame gameManager;
	bool tutorialOffTriggered;

	public void ResetTutorialSystem()
	{
		tutorialOffTriggered = false;
	}

	public void SetupTutorialSigns(bool animate)
	{
		// The editor always gets the desktop signs, so the mobile branch only runs on a real
		// mobile build; any other build changes nothing.
		if (BuildID.IsDesktopBuild() || BuildID.IsUnityEditor())
		{
			ToggleSigns(desktopSigns, true, animate);
			ToggleSigns(mobileSigns, false, animate);
		}
		else if (BuildID.IsMobileBuild() && !BuildID.IsUnityEditor())
		{
			ToggleSigns(desktopSigns, false, animate);
			ToggleSigns(mobileSigns, true, animate);
		}
	}

	public void RemoveSigns(bool animate)
	{
		// Stays set until ResetTutorialSystem is called, so callers can check
		// IsTutorialOffTriggered to avoid removing the signs twice.
		tutorialOffTriggered = true;
		ToggleSigns(desktopSigns, false, animate);
		ToggleSigns(mobileSigns, false, animate);
	}

	private void ToggleSigns(Transform[] signs, bool value, bool animate = false)
	{
		for (int i = 0; i < signs.Length; i++)
		{
			// Set sign scale to zero in preparation of animate
			if (value == true)
			{
				// Animated show starts from zero scale so the pop-in grows from nothing; every
				// other case starts at full scale.
				if (animate == true)
					signs[i].localScale = Vector3.zero;
				else
					signs[i].localScale = Vector3.one;
			}
			else
			{
				// Hiding always starts at full scale, because the hide animation first grows from
				// 1 to 1.15.
				signs[i].localScale = Vector3.one;
			}

			if (animate == true)
				StartCoroutine(AnimateSign(signs[i], value));
			else
				signs[i].gameObject.SetActive(value);
		}
	}

	/// <summary>
	/// Runs the three stages one after another; the object is only deactivated after the shrink to
	/// zero finishes.
	/// </summary>
	IEnumerator AnimateSign(Transform sign, bool on)
	{
		if (on == true)
		{
			sign.gameObject.SetActive(true);
			// 1. Animate to full scale
			yield return StartCoroutine (SmoothStepAnimateScaleWithPause(sign.gameObject, 0.0f, 1f, 2f));
			// 2. Animate quickly to "cute" size
			yield return StartCoroutine (SmoothStepAnimateScaleWithPause(sign.gameObject, 1f, 1.15f, 3f));
			// 3. Animate slowly back to full size
			yield return StartCoroutine (SmoothStepAnimateScaleWithPause(sign.gameObject, 1.15f, 1f, 3f));
		}
		else
		{
			// 1. Animate quickly to "cute" size
			yield return StartCoroutine (SmoothStepAnimateScaleWithPause(sign.gameObject, 1f, 1.15f, 3f));
			// 2. Animate slowly back to full size
			yield return StartCoroutine (SmoothStepAnimateScaleWithPause(sign.gameObject, 1.15f, 1f, 3f));
			// 3. Animate into nothingness
			yield return StartCoroutine (SmoothStepAnimateScaleWithPause(sign.gameObject, 1f, 0.0f, 2f));

			sign.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The speed is the inverse of duration in seconds, for example speed 2 takes about 0.5 s and
	/// speed 3 about 0.33 s. Z scale is always forced to 1.
	/// </summary>
	public IEnumerator SmoothStepAnimateScaleWithPause(GameObject objectToScale, float moveFrom, float moveTo, float speed = 1f, 
		bool onlyAnimateX = false, bool onlyAnimateY = false)
	{
		float timer = 0f; // This float represents the interpolation amount and gets incremented in the function below
		float start = moveFrom; // We want to animate the scale of an object/button from one value to another

		// Since the interpolation between two values usually ease-out, it never really reaches the full amount
		// And the function would endlessly continue, so we should only animate if the two values aren't reaching a certain threshold
		bool isNear = (Mathf.Abs(objectToScale.transform.localScale.x - moveTo) < 0.05f && Mathf.Abs(objectToScale.transform.localScale.y - moveTo) < 0.05f);
		
		// The while loop will animate the buttons until they are near the targetted position/rotation/scale
		while(isNear == false && objectToScale != null)
		{
			// If the player dies the coroutine stops early and the snap below never runs, so the
			// sign can be left part scaled, and when hiding it is never deactivated.
			if(gameManager.player.IsDead() == true)
				yield break;

			// While paused the timer does not advance, but the loop still yields every frame.
			if(gameManager.paused == true)
				{}
			else
			{
				timer += Time.smoothDeltaTime * speed; // Here is the main part of the interpolation, events such as increased speed and null checking
				if (onlyAnimateX == true)
				{
					if(objectToScale != null)
						objectToScale.transform.localScale = new Vector3(Mathf.SmoothStep(start, moveTo, timer), objectToScale.transform.localScale.y, 1f);
				}
				else
                if (onlyAnimateY == true)
				{
					if(objectToScale != null)
						objectToScale.transform.localScale = new Vector3(objectToScale.transform.localScale.x, Mathf.SmoothStep(start, moveTo, timer), 1f);
				}
				else
				{
					if(objectToScale != null)
						objectToScale.transform.localScale = new Vector3(Mathf.SmoothStep(start, moveTo, timer), Mathf.SmoothStep(start, moveTo, timer), 1f);
				}
				
				// The while loop will now end!
				isNear = (timer > 1f);
			}

			yield return null;
		}

		if (onlyAnimateX == true)
		{
			// The targeted scale is then set
			if(objectToScale != null)
				objectToScale.transform.localScale = new Vector3(moveTo, objectToScale.transform.localScale.y, 1f);
		}
		else
        if (onlyAnimateY == true)
		{
			// The targeted scale is then set
			if(objectToScale != null)
				objectToScale.transform.localScale = new Vector3(objectToScale.transform.localScale.x, moveTo, 1f);
		}
		else
		{
			// The targeted scale is then set
			if(objectToScale != null)
				objectToScale.transform.localScale = new Vector3(moveTo, moveTo, 1f);
		}
	}

	public bool IsTutorialOffTriggered()
    {
        return tutorialOffTriggered;
    }
}
