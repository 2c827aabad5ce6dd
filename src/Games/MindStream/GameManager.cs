using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Games.MindStream
{
	/// <summary>
	/// Drives one Sheep Trail session for GameBase through IGame: builds the grid, loads each level of
	/// the chosen difficulty from its file, and runs pause, completion and, in debug builds, the
	/// level editor.
	/// </summary>
	public class GameManager : MonoBehaviour, IGame
	{
		public GameObject localCanvas;

		public Text messageText;

		public GameObject editorPanel;

		public GS gameState = GS.Menu;

		public bool paused = false;
		public bool started = false;

		/// <summary>
		/// The last rating or editor notice, shown on messageText.
		/// </summary>
		public static string message = "";

		/// <summary>
		/// What the level editor exports, kept on the system clipboard.
		/// </summary>
		public static string ClipBoard
		{
			get { return GUIUtility.systemCopyBuffer; }
			set { GUIUtility.systemCopyBuffer = value; }
		}

		private GameGrid grid;

		private GameObject masterGameParent;

		private int difficulty = 0;

		private int current_level = 0;

		// One list of level strings a difficulty, in the form MSGrid.ImportFromString reads.
		private List<string>[] levels;

		private AudioClip selectLine;
		private AudioClip lineComplete;
		private AudioClip complete;

		private void Start()
		{
			message = "";

			List<string> labels = GetDifficultyLabels();
			levels = new List<string>[labels.Count];
			for (int i = 0; i < labels.Count; i++)
			{
				levels[i] = new List<string>();
				TextAsset file = Resources.Load<TextAsset>("Games/MindStream/Levels/" + labels[i]);
				foreach (string line in file.text.Split('\n'))
				{
					if (line.Trim().Length > 0)
					{
						levels[i].Add(line.Trim());
					}
				}
			}

			selectLine = Resources.Load<AudioClip>("Audio/GamesShared/Clink0");
			lineComplete = Resources.Load<AudioClip>("Audio/GamesShared/Clink1");
			complete = Resources.Load<AudioClip>("Audio/GamesShared/Win1");

			if (editorPanel != null)
			{
				editorPanel.SetActive(MCP.isDebug);
			}

			if (GameBase.Instance != null)
				StartCoroutine(SetupBase());
		}

		private void Update()
		{
			if (!started && SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
			{
				if (GameBase.GetCurrentInstance() != null)
				{
					GameBase.Instance.SetPauseButtonInteractable(false);
				}
			}
			else
			{
				if (GameBase.GetCurrentInstance() != null)
				{
					GameBase.Instance.SetPauseButtonInteractable(true);
				}
			}

			if (Input.GetKeyDown(KeyCode.P) || Input.GetKeyDown(KeyCode.Escape))
			{
				if (started)
				{
					TogglePause();
				}
			}

			if (messageText != null)
			{
				messageText.text = message;
			}
		}

		IEnumerator SetupBase()
		{
			yield return StartCoroutine(GameBase.Instance.Init(this));

			ChangeDifficulty(Constants.MIND_STREAM_DIFFICULTY_5X5);

			GameBase.Instance.SetGameBaseInGamePauseAction(TogglePause);
		}

		/// <summary>
		/// The grid's Awake builds its board under masterGameParent, so that is set before the
		/// component is added.
		/// </summary>
		private void CreateGrid()
		{
			masterGameParent = new GameObject("MindStreamGame");
			GameGrid.masterGameParent = masterGameParent;
			grid = masterGameParent.AddComponent<GameGrid>();
			grid.myGM = this;
		}

		public void LoadLevel(int number)
		{
			current_level = number;
			if (grid == null)
			{
				CreateGrid();
			}

			// Clears the last level's paths and sources before the pool is reused.
			grid.HideAndDisable();

			int size = GridSize(difficulty);
			MSGrid map = new MSGrid(size, size);
			map.ImportFromString(levels[difficulty][current_level]);
			grid.UpdateGrid(map);
		}

		private static int GridSize(int _difficulty)
		{
			switch (_difficulty)
			{
				case Constants.MIND_STREAM_DIFFICULTY_6X6:
					return 6;
				case Constants.MIND_STREAM_DIFFICULTY_7X7:
					return 7;
				case Constants.MIND_STREAM_DIFFICULTY_8X8:
					return 8;
				case Constants.MIND_STREAM_DIFFICULTY_9X9:
					return 9;
				case Constants.MIND_STREAM_DIFFICULTY_12X12:
					return 12;
				default:
					return 5;
			}
		}

		public void ChangeDifficulty(int _value)
		{
			difficulty = _value;
			ChangeLevel(0);
		}

		public void ChangeLevel(int _value)
		{
			current_level = _value;
		}

		public void StartGame()
		{
			if (paused)
				TogglePause();

			message = "";
			gameState = GS.GamePlay;

			GameBase.Instance.ChangeState(GameBase.InternalState.Gameplay);
			GameBase.Instance.StartTimer(false, 0f);

			LoadLevel(current_level);

			started = true;
		}

		public void LevelComplete()
		{
			started = false;
			gameState = GS.Complete;
			GameBase.Instance.TogglePauseTimer(true, true);
			SoundManager.Instance.PlaySFX(complete);

			StartCoroutine(LevelCompleteCo());
		}

		/// <summary>
		/// The finished board and its rating stay in view for a moment before the result.
		/// </summary>
		IEnumerator LevelCompleteCo()
		{
			yield return new WaitForSeconds(1.5f);

			grid.HideAndDisable();

			if (GameBase.Instance.debug)
				GoToMenu();
			else
				GameBase.Instance.ChangeState(GameBase.InternalState.GameOver);
		}

		/// <summary>
		/// Going past the last level moves to the next difficulty at level 0, and going past the
		/// last difficulty returns to the menu.
		/// </summary>
		public void NextLevel()
		{
			started = false;
			current_level++;

			if (current_level >= GetNumberOfLevels(difficulty))
			{
				current_level = 0;
				difficulty++;

				if (difficulty >= levels.Length)
				{
					difficulty = 0;
					GoToMenu();
					return;
				}
			}
			StartGame();
		}

		public void Restart()
		{
			StartGame();
		}

		public void GoToMenu()
		{
			started = false;
			gameState = GS.Menu;

			if (grid != null)
			{
				grid.HideAndDisable();
			}

			if (GameBase.Instance.debug)
			{
				GameBase.Instance.debug = false;
				GameBase.Instance.GoToLevelSelect();
			}
			else
				GameBase.Instance.GoToInstructions();
		}

		public void TogglePause()
		{
			SoundManager.Instance.PlaySFX(SoundManager.buttonClick);

			paused = !paused;

			if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
			{
				GameBase.Instance.ToggleGamePause(paused, TogglePause);
			}

			if (paused)
				Pause();
			else
				Resume();
		}

		public void Pause()
		{
			// Only active play can be paused.
			if (gameState != GS.GamePlay)
				return;

			gameState = GS.Pause;
			grid.Pause();
		}

		public void Resume()
		{
			if (gameState != GS.Pause)
				return;

			gameState = GS.GamePlay;
			grid.Resume();
		}

		#region LEVEL EDITOR
		/// <summary>
		/// In debug builds, switches the board between play and editing: a drag from an empty tile
		/// places a pair, a press on a source or path removes its pair.
		/// </summary>
		public void ToggleLevelEditor()
		{
			if (!MCP.isDebug || grid == null)
				return;

			gameState = (gameState == GS.LevelEditor) ? GS.GamePlay : GS.LevelEditor;
			message = (gameState == GS.LevelEditor) ? "level editor" : "";
		}

		public void ExportLevel()
		{
			if (grid != null)
				grid.ExportToClipboard();
		}

		public void ExportSolution()
		{
			if (grid != null)
				grid.ExportSolutionToClipBoard();
		}

		public void ClearLevel()
		{
			if (grid != null)
				grid.Clear();
		}
		#endregion

		#region SOUNDS
		public void SoundSelectLine()
		{
			SoundManager.Instance.PlaySFX(selectLine);
		}

		public void SoundLineComplete()
		{
			SoundManager.Instance.PlaySFX(lineComplete);
		}
		#endregion

		// Method implementations for the IGame interface *****************************

		public string GetGameTitle()
		{
			return MCP.Text("games_title_game02_maintitle01");
		}

		public string GetGameDatabase()
		{
			return "mindstream";
		}

		public string GetGameInstruction()
		{
			return MCP.Text("games_title_game02_bodytext01");
		}

		public int GetDifficulty()
		{
			return difficulty;
		}

		/// <summary>
		/// One label a grid size, "5x5" to "12x12", which also names the difficulty's level file.
		/// </summary>
		public List<string> GetDifficultyLabels()
		{
			List<string> labels = new List<string>();
			for (int d = Constants.MIND_STREAM_DIFFICULTY_5X5; d <= Constants.MIND_STREAM_DIFFICULTY_12X12; d++)
			{
				labels.Add(GridSize(d) + "x" + GridSize(d));
			}
			return labels;
		}

		public int GetLevelNumber()
		{
			return current_level;
		}

		public int GetNumberOfLevels()
		{
			return levels[difficulty].Count;
		}

		public int GetNumberOfLevels(int _difficulty)
		{
			return levels[_difficulty].Count;
		}

		public int GetScore()
		{
			return -1;
		}

		public void CleanUp()
		{
			if (grid != null)
				grid.Terminate();
		}
	}
}
