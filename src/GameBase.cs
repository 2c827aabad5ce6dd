using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using TMPro;

/// <summary>
/// The shell of the "GameBase" scene that hosts one IGame: it loads GameBase.sceneToLoad beside
/// itself, and owns the instruction, level select, gameplay, game over and highscore canvases, the
/// pause menu and the level timer.
/// </summary>
public class GameBase : MonoBehaviour
{
	public enum InternalState { Instructions, LevelSelect, Gameplay, GameOver, Highscores }

	/// <summary>
	/// The game scene loaded additively when the shell starts.
	/// </summary>
	public static string sceneToLoad;

	/// <summary>
	/// Null while no shell is running; it is never created on demand.
	/// </summary>
	public static GameBase Instance { get; private set; }

	public GameObject instructionCanvas, levelSelectCanvas, gameplayCanvas, gameOverCanvas, highscoreCanvas;
	public GameObject pauseElements;

	public Shader unlitTransparentShader;
	public Shader customUnlitColoredAlphaShader;

	/// <summary>
	/// Set when a level is picked from level select in a debug build; the game then returns to level
	/// select instead of showing game over, and clears it.
	/// </summary>
	public bool debug;
	public bool levelFailed;
	public int[] levelCount;

	public TextMeshProUGUI titleText, instructionText, timerText;
	public TextMeshProUGUI resultText, scoreText, levelText;
	public Button pauseButton, nextButton;
	public Transform difficultyButtonsParent, levelButtonsParent;
	public Button difficultyButtonPrefab, levelButtonPrefab;
	public HighScoreSlot[] highScoreSlots;
	public TextMeshProUGUI levelsPassedText;

	IGame game;
	InternalState currentState;
	InternalState stateBeforeHighscores;
	int selectedDifficulty;

	Action inGamePauseAction;
	Action resumeAction;
	bool paused;

	float timer;
	bool timerRunning, timerPaused, timerCountsDown;

	public static GameBase GetCurrentInstance()
	{
		return Instance;
	}

	public static void DestroyGameBase()
	{
		if (Instance != null)
		{
			Destroy(Instance.gameObject);
		}
		Instance = null;
	}

	void Awake()
	{
		Instance = this;
	}

	IEnumerator Start()
	{
		yield return SceneManager.LoadSceneAsync(sceneToLoad, LoadSceneMode.Additive);
		// Objects the game makes go to its own scene, and it is the scene the menus go back to.
		SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneToLoad));
	}

	void Update()
	{
		if (timerRunning && !timerPaused)
		{
			timer = timerCountsDown ? Mathf.Max(0f, timer - Time.deltaTime) : timer + Time.deltaTime;
			timerText.text = string.Format("{0:00}:{1:00}", (int)timer / 60, (int)timer % 60);
		}
	}

	/// <summary>
	/// Keeps the game, fills the menu texts, counts the levels of each difficulty (one entry at least,
	/// for games without labels) and shows the instructions.
	/// </summary>
	public IEnumerator Init(IGame _game)
	{
		game = _game;
		titleText.text = game.GetGameTitle();
		instructionText.text = game.GetGameInstruction();

		List<string> labels = game.GetDifficultyLabels();
		levelCount = new int[Mathf.Max(1, labels.Count)];
		for (int i = 0; i < levelCount.Length; i++)
		{
			levelCount[i] = labels.Count > 0 ? game.GetNumberOfLevels(i) : game.GetNumberOfLevels();
		}

		ChangeState(InternalState.Instructions);
		yield break;
	}

	public InternalState GetCurrentState()
	{
		return currentState;
	}

	/// <summary>
	/// Shows the state's canvas. Highscores opens over the canvas already shown, which it hands back
	/// to when closed.
	/// </summary>
	public void ChangeState(InternalState _state)
	{
		if (_state == InternalState.Highscores)
		{
			if (currentState != InternalState.Highscores)
			{
				stateBeforeHighscores = currentState;
			}
			currentState = _state;
			highscoreCanvas.SetActive(true);
			StartCoroutine(FillHighscores());
			return;
		}

		currentState = _state;
		instructionCanvas.SetActive(_state == InternalState.Instructions);
		levelSelectCanvas.SetActive(_state == InternalState.LevelSelect);
		gameplayCanvas.SetActive(_state == InternalState.Gameplay);
		gameOverCanvas.SetActive(_state == InternalState.GameOver);
		highscoreCanvas.SetActive(false);

		if (_state == InternalState.GameOver)
		{
			TogglePauseTimer(true, true);
			ShowGameOver();
		}
	}

	public void GoToInstructions()
	{
		ChangeState(InternalState.Instructions);
	}

	public void GoToLevelSelect()
	{
		ChangeState(InternalState.LevelSelect);

		List<string> labels = game.GetDifficultyLabels();
		foreach (Transform child in difficultyButtonsParent)
		{
			Destroy(child.gameObject);
		}
		for (int i = 0; i < labels.Count; i++)
		{
			int difficulty = i;
			Button button = Instantiate(difficultyButtonPrefab, difficultyButtonsParent);
			button.name = "Difficulty" + i;
			button.GetComponentInChildren<TextMeshProUGUI>().text = labels[i];
			button.onClick.AddListener(() => ShowLevelButtons(difficulty));
		}

		ShowLevelButtons(Mathf.Max(0, game.GetDifficulty()));
	}

	/// <summary>
	/// One button a level of the difficulty; a level opens once the one before it is passed.
	/// </summary>
	void ShowLevelButtons(int _difficulty)
	{
		selectedDifficulty = Mathf.Min(_difficulty, levelCount.Length - 1);
		foreach (Transform child in levelButtonsParent)
		{
			Destroy(child.gameObject);
		}

		int passed = PlayerPrefs.GetInt(LevelsPassedKey(selectedDifficulty), 0);
		for (int i = 0; i < levelCount[selectedDifficulty]; i++)
		{
			int level = i;
			Button button = Instantiate(levelButtonPrefab, levelButtonsParent);
			button.name = "Level" + (i + 1);
			button.GetComponentInChildren<TextMeshProUGUI>().text = (i + 1).ToString();
			button.interactable = MCP.isDebug || i <= passed;
			button.onClick.AddListener(() => PlayLevel(level));
		}
	}

	void PlayLevel(int _level)
	{
		SoundManager.Instance.PlaySFX(SoundManager.buttonClick);
		debug = MCP.isDebug;
		game.ChangeDifficulty(selectedDifficulty);
		game.ChangeLevel(_level);
		game.StartGame();
	}

	public void SetPauseButtonInteractable(bool _interactable)
	{
		pauseButton.interactable = _interactable;
	}

	public bool IsPauseButtonInteractable()
	{
		return pauseButton.interactable;
	}

	/// <summary>
	/// The action the pause button and the in-game menu call: the game's own pause toggle.
	/// </summary>
	public void SetGameBaseInGamePauseAction(Action _action)
	{
		inGamePauseAction = _action;
		GameGizmoMenu.inGamePauseAction = _action;
	}

	/// <summary>
	/// Called by the game when it pauses or resumes. It shows the pause menu, whose resume button
	/// later calls _resume; it never calls _resume itself, or the game would toggle twice.
	/// </summary>
	public void ToggleGamePause(bool _paused, Action _resume)
	{
		paused = _paused;
		resumeAction = _resume;
		pauseElements.SetActive(_paused);
		TogglePauseTimer(_paused, false);
		SoundManager.Instance.PauseMusic(_paused);
	}

	public bool IsPaused()
	{
		return paused;
	}

	public void StartTimer(bool _countDown = false, float _startTime = 0f)
	{
		timerCountsDown = _countDown;
		timer = _startTime;
		timerRunning = true;
		timerPaused = false;
	}

	/// <summary>
	/// Pauses or resumes the clock; a stop keeps it stopped until the next StartTimer.
	/// </summary>
	public void TogglePauseTimer(bool _pause, bool _stop)
	{
		timerPaused = _pause;
		if (_stop)
		{
			timerRunning = false;
		}
	}

	public void ShowToastMessage(string _message, bool _debug, Transform _parent, Vector3 _position, Action _whenFinished = null)
	{
		if (_debug && !MCP.isDebug)
		{
			return;
		}

		GameObject toast = Instantiate(Resources.Load<GameObject>("Prefabs/GUI Elements/ToastMessage"), _parent);
		toast.GetComponent<RectTransform>().localPosition = _position;
		ToastMessage toastMessage = toast.GetComponent<ToastMessage>();
		toastMessage.StartCoroutine(toastMessage.SetMessage(_message));
		toastMessage.SetActionWhenFinished(_whenFinished);
		toastMessage.Appear();
	}

	/// <summary>
	/// Shows the result and saves the levels passed and the best scores under the game's database
	/// name.
	/// </summary>
	void ShowGameOver()
	{
		int score = game.GetScore();
		int level = game.GetLevelNumber();
		string database = game.GetGameDatabase();
		int difficulty = Mathf.Max(0, game.GetDifficulty());

		// A game of one level is an endless run: it ends in a game over, with no level to go on to.
		bool levelled = levelCount[Mathf.Min(difficulty, levelCount.Length - 1)] > 1;
		resultText.text = levelFailed ? "Level failed" : levelled ? "Level complete" : "Game over";
		scoreText.text = score == -1 ? "" : "Score: " + score;
		levelText.text = levelled ? "Level " + (level + 1) : "";
		nextButton.gameObject.SetActive(levelled && !levelFailed);

		if (levelled && !levelFailed && level + 1 > PlayerPrefs.GetInt(LevelsPassedKey(difficulty), 0))
		{
			PlayerPrefs.SetInt(LevelsPassedKey(difficulty), level + 1);
		}

		if (score != -1)
		{
			List<string> scores = LoadScores(database);
			int rank = 0;
			while (rank < scores.Count && int.Parse(scores[rank].Split('\t')[0]) >= score)
			{
				rank++;
			}
			scores.Insert(rank, score + "\t" + (MCP.userInfo != null ? MCP.userInfo.firstName : ""));
			if (scores.Count > highScoreSlots.Length)
			{
				scores.RemoveAt(scores.Count - 1);
			}
			PlayerPrefs.SetString(database + "_scores", string.Join("\n", scores.ToArray()));
		}
		PlayerPrefs.Save();
	}

	string LevelsPassedKey(int _difficulty)
	{
		return game.GetGameDatabase() + "_levelsPassed" + _difficulty;
	}

	static List<string> LoadScores(string _database)
	{
		string saved = PlayerPrefs.GetString(_database + "_scores", "");
		return saved.Length == 0 ? new List<string>() : new List<string>(saved.Split('\n'));
	}

	/// <summary>
	/// Waits a frame so that the rows have found their labels (HighScoreSlot drops earlier calls).
	/// </summary>
	IEnumerator FillHighscores()
	{
		yield return null;

		List<string> scores = LoadScores(game.GetGameDatabase());
		for (int i = 0; i < highScoreSlots.Length; i++)
		{
			string[] entry = i < scores.Count ? scores[i].Split('\t') : new[] { "", "" };
			highScoreSlots[i].SetRankText(i < scores.Count ? (i + 1) + SolriVioUtility.GetOrdinal(i + 1) : "");
			highScoreSlots[i].SetScoreText(entry[0]);
			highScoreSlots[i].SetUsernameText(entry[1]);
		}
		levelsPassedText.text = "Levels passed: " + PlayerPrefs.GetInt(LevelsPassedKey(Mathf.Max(0, game.GetDifficulty())), 0);
	}

	/// <summary>
	/// Clears the result shown by game over before the game restarts.
	/// </summary>
	public void CleanUpGameOver()
	{
		resultText.text = "";
		scoreText.text = "";
		levelText.text = "";
		gameOverCanvas.SetActive(false);
	}

	// Buttons of the shell's canvases *************************************************************

	public void OnPlayButtonPress()
	{
		SoundManager.Instance.PlaySFX(SoundManager.buttonClick);
		game.StartGame();
	}

	public void OnLevelSelectButtonPress()
	{
		SoundManager.Instance.PlaySFX(SoundManager.buttonClick);
		GoToLevelSelect();
	}

	public void OnHighscoresButtonPress()
	{
		SoundManager.Instance.PlaySFX(SoundManager.buttonClick);
		ChangeState(InternalState.Highscores);
	}

	public void OnCloseHighscoresButtonPress()
	{
		SoundManager.Instance.PlaySFX(SoundManager.buttonClick);
		highscoreCanvas.SetActive(false);
		currentState = stateBeforeHighscores;
	}

	public void OnPauseButtonPress()
	{
		if (inGamePauseAction != null)
		{
			inGamePauseAction();
		}
	}

	public void OnResumeButtonPress()
	{
		if (resumeAction != null)
		{
			resumeAction();
		}
	}

	public void OnNextButtonPress()
	{
		SoundManager.Instance.PlaySFX(SoundManager.buttonClick);
		game.NextLevel();
	}

	/// <summary>
	/// Not every game returns to Gameplay in its Restart, so the shell does.
	/// </summary>
	public void OnRestartButtonPress()
	{
		SoundManager.Instance.PlaySFX(SoundManager.buttonClick);
		CleanUpGameOver();
		ChangeState(InternalState.Gameplay);
		game.Restart();
	}

	public void OnMenuButtonPress()
	{
		SoundManager.Instance.PlaySFX(SoundManager.buttonClick);
		game.GoToMenu();
	}

	public void OnQuitButtonPress()
	{
		SoundManager.Instance.PlaySFX(SoundManager.buttonClick);
		game.CleanUp();
		StartCoroutine(SolriVioUtility.LoadMenu("Games_Screen"));
	}
}

/// <summary>
/// The contract GameBase uses to run any mini-game: setting levels and difficulty, moving between
/// states, and text for menus.
/// </summary>
public interface IGame
{
	void CleanUp();

	void ChangeDifficulty(int _value);
	void ChangeLevel(int _value);

	void GoToMenu();
	void StartGame();
	void LevelComplete();
	void NextLevel();

	string GetGameTitle();
	string GetGameDatabase();
	string GetGameInstruction();

	int GetDifficulty();
	List<string> GetDifficultyLabels();

	/// <summary>
	/// A game may return -1 here, as Brain Blocks does.
	/// </summary>
	int GetScore();
	int GetLevelNumber();

	int GetNumberOfLevels();
	int GetNumberOfLevels(int _difficulty);

	void Restart();
}

/// <summary>
/// Hooks that run before and after a scene transition.
/// </summary>
public interface ISceneTransitionTrigger
{
	void DoBeforeEnterSceneTransition();
	void DoAfterEnterSceneTransition();
}
