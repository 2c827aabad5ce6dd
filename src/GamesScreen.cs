using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Game selection hub showing NUMBER_OF_GAME_BUTTONS_ON_PAGE games per page. It reuses the same few
/// button objects and rewrites them on each page change.
/// </summary>
public class GamesScreen : MonoBehaviour
{
	/// <summary>
	/// Static so the page survives the scene reload after a game; -1 and 0 both leave the screen on
	/// the first page.
	/// </summary>
	public static int returnPageIndex = -1;

	[Serializable]
	public class AvailableGame
	{
		public Sprite gameIconSprite;
		public string gameNameText;
		public string playGameSceneToLoad;

		public AvailableGame(Sprite _gameIconSprite, string _gameNameText, string _playGameSceneToLoad)
		{
			gameIconSprite = _gameIconSprite;
			gameNameText = _gameNameText;
			playGameSceneToLoad = _playGameSceneToLoad;
		}
	}

	public GameObject localCanvas;
	public GameObject gameDisplay;
	public GameObject debugAppInfoPanel;
	public Transform leftButton;
	public Transform rightButton;
	public Transform pipsParent;
	public Transform gamesButtonsParent;
	public Transform pipPrefab;
	public Transform gameButtonPrefab;
	public TextMeshProUGUI debugTextFileObj;
	public Color[] pipColours;

	List<string> gameNames;
	List<string> rankStrings;
	int currentGameRankIndex;
	const int maxRetryNumber = 5;

	public static Texture2D screenshot;

	List<AvailableGame> availableGames;

	List<Transform> orderedPips;
	List<Transform> orderedGameButtons;
	bool changingPage;
	int pageIndex;

	const int NUMBER_OF_GAME_BUTTONS_ON_PAGE = 4;

	void Start()
	{
		if (GameBase.Instance != null)
		{
			GameBase.DestroyGameBase();
		}

		debugTextFileObj.text = "Text File: " + SolriVioUtility.GetLocalizationFilePath();

		availableGames = new List<AvailableGame>();
		gameNames = new List<string>();
		rankStrings = new List<string>();

		availableGames.Add(new AvailableGame(Resources.Load<Sprite>("Games/Games Home Screen/gamesSelectJungleFrenzy"), MCP.Text("games_title_game08_maintitle01"), "JungleFrenzy"));
		// gameNames must stay in the same order as availableGames, since the two lists are matched
		// by index.
		gameNames.Add("junglefrenzy");

		availableGames.Add(new AvailableGame(Resources.Load<Sprite>("Games/Games Home Screen/gamesSelectSpikeBall"), MCP.Text("games_title_game11_maintitle01"), "Jezzball"));
		gameNames.Add("spikeball");

		availableGames.Add(new AvailableGame(Resources.Load<Sprite>("Games/Games Home Screen/gamesSelectDesertRush"), MCP.Text("games_title_game10_maintitle01"), "DesertRush"));
		gameNames.Add("desertrush");

		availableGames.Add(new AvailableGame(Resources.Load<Sprite>("Games/Games Home Screen/gamesSelectTropicalCrush"), MCP.Text("games_title_game09_maintitle01"), "InsAndOuts"));
		gameNames.Add("tropicalcrush");

		availableGames.Add(new AvailableGame(Resources.Load<Sprite>("Games/Games Home Screen/gamesSelectRobolink"), MCP.Text("games_title_game05_maintitle01"), "HexConnect"));
		gameNames.Add("hexconnect");

		availableGames.Add(new AvailableGame(Resources.Load<Sprite>("Games/Games Home Screen/gamesSelectMountBounce"), MCP.Text("games_title_game06_maintitle01"), "MountBounce"));
		gameNames.Add("mountbounce");

		availableGames.Add(new AvailableGame(Resources.Load<Sprite>("Games/Games Home Screen/gamesSelectPlatformPlanet"), MCP.Text("games_title_game07_maintitle01"), "PlatformPlanet"));
		gameNames.Add("platformplanet");

		availableGames.Add(new AvailableGame(Resources.Load<Sprite>("Games/Games Home Screen/gamesSelectSpaceblocks"), MCP.Text("games_title_game04_maintitle01"), "BrainBlocks"));
		gameNames.Add("brainblocks");

		availableGames.Add(new AvailableGame(Resources.Load<Sprite>("Games/Games Home Screen/gamesSelectOceanRecall"), MCP.Text("games_title_game03_maintitle01"), "BlockPairs"));
		gameNames.Add("blockpairs");

		availableGames.Add(new AvailableGame(Resources.Load<Sprite>("Games/Games Home Screen/gamesSelectSheepTrail"), MCP.Text("games_title_game02_maintitle01"), "Mindstream"));
		gameNames.Add("mindstream");

		availableGames.Add(new AvailableGame(Resources.Load<Sprite>("Games/Games Home Screen/gamesSelectTempleOfGems"), MCP.Text("games_title_game01_maintitle01"), "Synapse"));
		gameNames.Add("synapse");

		orderedPips = new List<Transform>();
		orderedGameButtons = new List<Transform>();

		// One pip per page, rounded up: 11 games at 4 per page gives 3 pips.
		for (int i = 0; i < Mathf.Ceil(availableGames.Count / (float)NUMBER_OF_GAME_BUTTONS_ON_PAGE); i++)
		{
			Transform pip = Instantiate(pipPrefab);
			pip.SetParent(pipsParent);
			pip.localPosition = Vector3.zero;
			pip.localScale = Vector3.one;
			pip.GetComponent<Image>().color = (i == pageIndex ? pipColours[0] : pipColours[1]);

			if (availableGames.Count > NUMBER_OF_GAME_BUTTONS_ON_PAGE)
			{
				int requiredIndexForPageAction = i;
				// Copied into a local so each lambda captures its own page number rather than the
				// shared loop variable.
				pip.GetComponent<Button>().onClick.AddListener(() => ChangeToPage(requiredIndexForPageAction));

				if (i == 0)
				{
					// The current page's pip is not clickable; AnimatePips swaps this on every
					// page change.
					pip.GetComponent<Button>().enabled = false;
				}
			}

			orderedPips.Add(pip);
		}

		// Only the first page's buttons are created here. Later pages reuse these objects, so
		// there are never more than four buttons.
		for (int i = 0; i < NUMBER_OF_GAME_BUTTONS_ON_PAGE; i++)
		{
			int gameIndex = i;

			if (gameIndex <= availableGames.Count - 1)
			{
				Transform gameButton = Instantiate(gameButtonPrefab);
				gameButton.name = "GameButton~" + availableGames[gameIndex].gameNameText;
				gameButton.SetParent(gamesButtonsParent);
				gameButton.localPosition = Vector3.zero;
				gameButton.localScale = Vector3.one;

				Transform iconTr = gameButton.Find("Icon");

				iconTr.GetComponent<Image>().sprite = availableGames[gameIndex].gameIconSprite;

				gameButton.Find("GameNameText").GetComponent<TextMeshProUGUI>().text = availableGames[gameIndex].gameNameText;
				// These listeners are replaced by ChangeGameButton on the first page change.
				gameButton.Find("PlayButton").GetComponent<Button>().onClick.AddListener(() => StartGame(availableGames[gameIndex].playGameSceneToLoad));
				iconTr.GetComponent<Button>().onClick.AddListener(() => StartGame(availableGames[gameIndex].playGameSceneToLoad));

				orderedGameButtons.Add(gameButton);
			}
		}

		if (returnPageIndex > 0)
		{
			// Restores the page left when a game started, without animation or click sound.
			ChangeToPage(returnPageIndex, false);
		}

		currentGameRankIndex = 0;

		if (SolriVioUtility.ShouldHaveRewardsFunctionality())
		{
			StartCoroutine(MCP.UpdateBadgeCollection(null, UpdateBadgeCollectionFailed));
		}
	}

	void RetryUpdateBadgeCollection(Action success)
	{
		UpdateBadgeCollectionFailed(0, success);
	}

	/// <summary>
	/// Called for each failure with the attempt count. Past maxRetryNumber it stops and shows an
	/// error popup, whose retry restarts the count at 0.
	/// </summary>
	void UpdateBadgeCollectionFailed(int _retryNumber, Action success)
	{
		if (_retryNumber > maxRetryNumber)
		{
			MCP.CreateErrorPopup<Action>(RetryUpdateBadgeCollection, success, localCanvas);
			return;
		}

		StartCoroutine(MCP.UpdateBadgeCollection(success, UpdateBadgeCollectionFailed, _retryNumber));
	}

	public void OnEnable()
	{
		Debug.Log("Playing menu music");
		SoundManager.Instance.CrossFadeMusic(MCP.menuMusic, 2.5f);
	}

	IEnumerator LoadMenuAfterScreenshot()
	{
		yield return new WaitForEndOfFrame();

		if (screenshot != null)
		{
			screenshot = null;
		}

		// Runs after WaitForEndOfFrame so ReadPixels captures the fully rendered frame, which is
		// kept in a static for the next scene.
		screenshot = new Texture2D(Screen.width, Screen.height);
		screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		screenshot.Apply();

		StartCoroutine(SolriVioUtility.LoadMenu("GameBase"));

		yield break;
	}

	public void StartGame(string sceneName)
	{
		SoundManager.Instance.PlaySFX(SoundManager.buttonClick);
		GameBase.sceneToLoad = sceneName;
		// Stored before loading so returning to this screen reopens the same page.
		returnPageIndex = pageIndex;
		StartCoroutine(LoadMenuAfterScreenshot());
	}

	public void Update()
	{
		// Arrows are hidden when everything fits on one page, and each arrow is hidden at its end
		// of the page range.
		if (availableGames.Count <= NUMBER_OF_GAME_BUTTONS_ON_PAGE)
		{
			leftButton.gameObject.SetActive(false);
			rightButton.gameObject.SetActive(false);
		}
		else
		{
			leftButton.gameObject.SetActive(true);
			rightButton.gameObject.SetActive(true);

			if (pageIndex == 0)
			{
				leftButton.gameObject.SetActive(false);
				rightButton.gameObject.SetActive(true);
			}
			else if (pageIndex == orderedPips.Count - 1)
			{
				leftButton.gameObject.SetActive(true);
				rightButton.gameObject.SetActive(false);
			}
		}

		// Above roughly 16:9, the canvas matches height; at or below it, it matches width.
		if (Camera.main.aspect > 1.77f)
		{
			localCanvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
		}
		else
		{
			localCanvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
		}
	}

	public void ToggleAppInfoPanel(bool _enable)
	{
		debugAppInfoPanel.SetActive(_enable);
	}

	public void OpenEULA()
	{
		StartCoroutine(SolriVioUtility.LoadMenu("EULA_Screen", false, true));
	}

	public void IncrementPage()
	{
		// No bounds check here; it relies on the arrow at the last page being hidden.
		ChangeToPage(pageIndex + 1);
	}

	public void DecrementPage()
	{
		ChangeToPage(pageIndex - 1);
	}

	public void ChangeToPage(int index, bool animate = true)
	{
		Debug.Log("ChangeToPage: " + index);

		// Requests made during a running transition are dropped rather than queued, as are
		// requests for the current page.
		if (changingPage || pageIndex == index)
		{
			return;
		}

		if (animate)
		{
			SoundManager.Instance.PlaySFX(SoundManager.buttonClick);
		}

		// The previous index is captured before the change so both old and new pips can be
		// restyled.
		int prevIndex = pageIndex;
		pageIndex = index;

		StartCoroutine(AnimateAndChangeGameButtons(animate));
		// The pip animation runs alongside the button transition; changingPage is tied only to the
		// buttons.
		StartCoroutine(AnimatePips(orderedPips[pageIndex], orderedPips[prevIndex], animate));
	}

	IEnumerator AnimatePips(Transform pip1, Transform pip2, bool animate)
	{
		if (animate)
		{
			float delay1 = 3f;
			float delay2 = 4.5f;
			StartCoroutine(AnimateHelper.SmoothStepGameObjectScale(pip1.gameObject, 1, 0, delay1));
			yield return StartCoroutine(AnimateHelper.SmoothStepGameObjectScale(pip2.gameObject, 1, 0, delay2));
		}

		// Colours and clickability are swapped while both pips are scaled down, which hides the
		// change.
		pip1.GetComponent<Image>().color = pipColours[0];
		pip2.GetComponent<Image>().color = pipColours[1];
		pip1.GetComponent<Button>().enabled = false;
		pip2.GetComponent<Button>().enabled = true;

		if (animate)
		{
			float delay3 = 3.5f;
			float delay4 = 5f;

			StartCoroutine(AnimateHelper.SmoothStepGameObjectScale(pip1.gameObject, 0, 1, delay3));
			yield return StartCoroutine(AnimateHelper.SmoothStepGameObjectScale(pip2.gameObject, 0, 1, delay3));
			yield return StartCoroutine(AnimateHelper.SmoothStepGameObjectScale(pip1.gameObject, 1, 1.3f, delay4));
			yield return StartCoroutine(AnimateHelper.SmoothStepGameObjectScale(pip1.gameObject, 1.3f, 1, delay4));
		}
	}

	IEnumerator AnimateAndChangeGameButtons(bool animate = true)
	{
		changingPage = true;

		yield return StartCoroutine(GameButtonsDisappear(animate));

		for (int i = 0; i < orderedGameButtons.Count; i++)
		{
			// Maps a button slot to a game, for example slot 2 on page 2 is game 2 + 2*4 = 10, the
			// last of 11.
			int index = i + pageIndex * NUMBER_OF_GAME_BUTTONS_ON_PAGE;

			if (index < availableGames.Count)
			{
				ChangeGameButton(orderedGameButtons[i], availableGames[index].gameIconSprite, availableGames[index].gameNameText, availableGames[index].playGameSceneToLoad);

				// rankStrings is never filled here, so this runs only if it gets entries; each
				// entry must parse as an int, and child 3 of a button holds the rank label.
				if (MCP.isDebug && rankStrings.Count > index)
				{
					int rank = int.Parse(rankStrings[index]);

					if (rank > 0)
					{
						gamesButtonsParent.GetChild(i).GetChild(3).GetComponent<TextMeshProUGUI>().text = "Ranked " + rank + SolriVioUtility.GetOrdinal(rank);
						gamesButtonsParent.GetChild(i).GetChild(3).gameObject.SetActive(true);
					}
					else
					{
						gamesButtonsParent.GetChild(i).GetChild(3).gameObject.SetActive(false);
					}
				}
			}
		}

		yield return StartCoroutine(GameButtonsAppear(animate));

		changingPage = false;
	}

	IEnumerator GameButtonsDisappear(bool animate)
	{
		for (int i = 0; i < orderedGameButtons.Count; i++)
		{
			// The others start in parallel and only the last is awaited. This relies on all
			// buttons taking the same time.
			if (i == orderedGameButtons.Count - 1)
			{
				yield return StartCoroutine(GameButtonDisappear(orderedGameButtons[i], animate, true));
			}
			else
			{
				StartCoroutine(GameButtonDisappear(orderedGameButtons[i], animate, true));
			}
		}
	}

	IEnumerator GameButtonsAppear(bool animate)
	{
		for (int i = 0; i < orderedGameButtons.Count; i++)
		{
			// Slots beyond the last game stay deactivated on a partial final page.
			if (i + pageIndex * NUMBER_OF_GAME_BUTTONS_ON_PAGE < availableGames.Count)
			{
				// On a partial page the last slot is skipped, so this does not wait and
				// changingPage clears before the visible buttons finish growing.
				if (i == orderedGameButtons.Count - 1)
				{
					yield return StartCoroutine(GameButtonAppear(orderedGameButtons[i], animate, true));
				}
				else
				{
					StartCoroutine(GameButtonAppear(orderedGameButtons[i], animate, true));
				}
			}
		}
	}

	void ChangeGameButton(Transform gameButton, Sprite newSprite, string newGameName, string newSceneToLoad)
	{
		gameButton.name = "GameButton~" + newGameName;

		Transform iconTr = gameButton.Find("Icon");
		Button iconBtn = iconTr.GetComponent<Button>();

		iconTr.GetComponent<Image>().sprite = newSprite;

		// Old listeners are removed first, otherwise one click would start every game shown before
		// in this slot.
		iconBtn.onClick.RemoveAllListeners();
		iconBtn.onClick.AddListener(() => StartGame(newSceneToLoad));

		gameButton.Find("GameNameText").GetComponent<TextMeshProUGUI>().text = newGameName;

		var playBtn = gameButton.Find("PlayButton");
		Button playButton = playBtn.GetComponent<Button>();

		playButton.onClick.RemoveAllListeners();
		playButton.onClick.AddListener(() => StartGame(newSceneToLoad));
	}

	IEnumerator GameButtonAppear(Transform gameButton, bool animate, bool activate = false)
	{
		if (activate)
		{
			gameButton.gameObject.SetActive(true);
		}

		if (animate)
		{
			yield return StartCoroutine(AnimateHelper.SmoothStepGameObjectScale(gameButton.gameObject, 0, 1, 3.5f, true));
		}
		else
		{
			gameButton.transform.localScale = Vector3.one;
		}

		gameButton.Find("Icon").GetComponent<Button>().interactable = true;
		gameButton.Find("PlayButton").GetComponent<Button>().interactable = true;
	}

	IEnumerator GameButtonDisappear(Transform gameButton, bool animate, bool deactivate = false)
	{
		gameButton.name = "GameButtonUnused";

		gameButton.Find("Icon").GetComponent<Button>().interactable = false;
		gameButton.Find("PlayButton").GetComponent<Button>().interactable = false;

		if (animate)
		{
			yield return StartCoroutine(AnimateHelper.SmoothStepGameObjectScale(gameButton.gameObject, 1, 0, 4.5f, true));
		}
		else
		{
			// X of 0 hides the button without animating; GameButtonAppear restores full scale.
			gameButton.transform.localScale = new Vector3(0, 1, 1);
		}

		if (deactivate)
		{
			gameButton.gameObject.SetActive(false);
		}
	}
}
