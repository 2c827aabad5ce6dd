/*
 * Flips the object's active state based on activeInHierarchy, so an object hidden only by an
 * inactive parent is set active.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleEnabled : MonoBehaviour
{
	public void Toggle()
	{
		gameObject.SetActive(!gameObject.activeInHierarchy);
	}
}
