/*
 * On mobile builds, disables the legacy UI Outline component on this object at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurnOffOutline : MonoBehaviour
{
	void Start()
	{
		if (BuildID.IsMobileBuild())
		{
			GetComponent<Outline>().enabled = false;
		}
	}
}
