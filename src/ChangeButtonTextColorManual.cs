using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Colours its button's text by whether the button is interactable, each time it is enabled;
/// GameGizmoMenu re-enables it after turning its buttons on.
/// </summary>
public class ChangeButtonTextColorManual : MonoBehaviour
{
	public Color interactableColor = Color.white;
	public Color notInteractableColor = new Color(1f, 1f, 1f, 0.5f);

	void OnEnable()
	{
		GetComponentInChildren<TextMeshProUGUI>().color = GetComponent<Button>().interactable ? interactableColor : notInteractableColor;
	}
}
