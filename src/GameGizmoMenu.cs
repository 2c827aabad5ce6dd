using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Side menu that scales in and out from zero. Its buttons are interactable only while it is fully
/// shown, and clickBlocker is active from the start of appearing until the end of disappearing.
/// </summary>
public class GameGizmoMenu : MonoBehaviour
{
	public Transform clickBlocker;
	public TextMeshProUGUI versionTextObj;

	public static Action inGamePauseAction;

	GameObject settingsScreenPrefab;

	void Start()
	{
		settingsScreenPrefab = (GameObject)Resources.LoadAsync("Prefabs/SettingsCanvas").asset;

		versionTextObj.text = "v1.40.003";
		// Starts hidden at zero scale; ToggleSideGizmo relies on the scale being exactly 0 or 1 to
		// decide direction.
		transform.localScale = Vector3.zero;

		Button[] buttons = GetComponentsInChildren<Button>();
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].interactable = false;
		}
	}

	void Update()
	{

	}

	public void ToggleSideGizmo()
	{
		// Exact float compares mean a toggle during an animation, with scale between 0 and 1, is
		// ignored.
		if (transform.localScale.x == 0)
		{
			if (disappearCo != null)
			{
				StopCoroutine(disappearCo);
				disappearCo = null;
			}

			appearCo = StartCoroutine(MenuAppear());
		}
		else if (transform.localScale.x == 1)
		{
			if (appearCo != null)
			{
				StopCoroutine(appearCo);
				appearCo = null;
			}

			disappearCo = StartCoroutine(MenuDisappear());
		}
	}

	Coroutine appearCo;
	IEnumerator MenuAppear()
	{
		SoundManager.Instance.PlaySFX(SoundManager.buttonClick);

		clickBlocker.gameObject.SetActive(true);

		// Pauses a running game only if it is in Gameplay with no pause UI shown and a handler is
		// registered, so the pause never fires twice.
		if (GameBase.Instance != null && GameBase.Instance.GetCurrentState() == GameBase.InternalState.Gameplay && !GameBase.Instance.pauseElements.activeInHierarchy && inGamePauseAction != null)
		{
			inGamePauseAction();
		}

		yield return StartCoroutine(AnimateHelper.SmoothStepGameObjectScale(gameObject, 0, 1, 3f));

		Button[] buttons = GetComponentsInChildren<Button>();
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].interactable = true;

			ChangeButtonTextColorManual colChange = buttons[i].GetComponent<ChangeButtonTextColorManual>();
			if (colChange != null)
			{
				// Disabling then re-enabling re-runs the component's OnDisable/OnEnable so its
				// colour matches the now interactable button.
				colChange.enabled = false;
				colChange.enabled = true;
			}
		}

		// Overshoot to 1.1 and back after the buttons are enabled; the final scale returns to 1 so
		// the next toggle closes the menu.
		yield return StartCoroutine(AnimateHelper.SmoothStepGameObjectScale(gameObject, 1, 1.1f, 5f));
		yield return StartCoroutine(AnimateHelper.SmoothStepGameObjectScale(gameObject, 1.1f, 1, 5f));
	}

	Coroutine disappearCo;
	IEnumerator MenuDisappear()
	{
		SoundManager.Instance.PlaySFX(SoundManager.buttonClick);

		Button[] buttons = GetComponentsInChildren<Button>();
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].interactable = false;
		}

		yield return StartCoroutine(AnimateHelper.SmoothStepGameObjectScale(gameObject, 1, 0, 3f));

		// The blocker is cleared only after the shrink finishes, so nothing beneath the menu can
		// be clicked mid-animation.
		clickBlocker.gameObject.SetActive(false);
	}

	public void OnSettingsButtonPress()
	{
		SoundManager.Instance.PlaySFX(SoundManager.buttonClick);
		ToggleSideGizmo();
		Instantiate(settingsScreenPrefab);
	}

	public void OnSupportButtonPress()
	{
		SoundManager.Instance.PlaySFX(SoundManager.buttonClick);
		ToggleSideGizmo();
		SceneManager.LoadSceneAsync(SupportPopup.supportPopupScene, LoadSceneMode.Additive);
	}

	public void OpenSupportLink()
	{
		SoundManager.Instance.PlaySFX(SoundManager.buttonClick);
		Application.OpenURL(MCP.GetAppLinkByID("supportLink" + SolriVioUtility.GetAppTypeLinkPostfix()));
	}

	public void OnLogoutButtonPress()
	{
		SoundManager.Instance.PlaySFX(SoundManager.buttonClick);
		ToggleSideGizmo();

		//Open "Are you sure?" popup
		GameObject logoutPopupPrefab = Resources.Load<GameObject>("Prefabs/GUI Elements/LogoutPopup");
		RectTransform logoutPopup = Instantiate(logoutPopupPrefab).GetComponent<RectTransform>();
		logoutPopup.localScale = new Vector3(1, 1, 1);
		// Offsets of zero stretch the popup to fill its parent's anchors.
		logoutPopup.localPosition = new Vector3(-1, -1, -1);
		logoutPopup.localRotation = Quaternion.identity;
		logoutPopup.offsetMin = new Vector2(0, 0);
		logoutPopup.offsetMax = new Vector2(0, 0);
	}
}
