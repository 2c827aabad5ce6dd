using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace Games.BrainBlocks
{
	/// <summary>
	/// Drives one Brain Blocks session for GameBase through IGame: loads boards per level, tracks
	/// grid completions and failures, scores solved levels and runs the blast-off effect.
	/// </summary>
	public class GameManager : MonoBehaviour, IGame
	{
		Camera cam = null;

		public GameObject gridHolder;

		ArrayList grids;
		BrainBlockLevels levels;



		List<BrainBlocksLevel> boards;

		public GameObject CubeCorrect, CubeIncorrect;

		public GameObject thrusterPrefab;
		private List<GameObject> thrusterInstances;
		private List<ParticleSystemRenderer> thrusterRenderers;

		public bool paused = false;
		public bool started = false;

		AudioClip[] positive;
		AudioClip negative ;

		AudioClip rotateBoard;
		AudioClip rotateBoardFinished;

		AudioClip blastOff;
		AudioClip complete;

		//Matched solution
		AudioClip hideSolution;
		AudioClip showSolution;

		public int difficulty = 0;

		private const int MAX_DIFF = 2;

		private int grid_completes = 0,
		grids_currently;

		int attempts_now = 0;



		public int lost_in_row = 0;


		private int current_level = 0;

		public GS gameState = GS.Menu;

		int scores = 0;
		int level_score = 0;

		// this is a score multiplier variable. We will be generating that based off the next conditions
		// 3 points for each rotation in the level
		int level_multiplier = 0;

		// Generic bonus points (on level by level scale) depending on the grid size
		int bonus_from_size = 0;

		int lastCorrectSound = 0;

		private void Start()
		{
			levels = new BrainBlockLevels();

			grids = new ArrayList();

			difficulty = 0;

			gameObject.name = "CurrentGame";

			cam = gameObject.GetComponent<Camera>();
			int total = 6;
			positive = new AudioClip[total];
			for (int i = 0; i < total; i++)
			{
				positive[i] = Resources.LoadAsync("Games/Brain-Blocks/Correct" + (i + 1)).asset as AudioClip;
			}

			negative = Resources.LoadAsync("Games/Brain-Blocks/Incorrect").asset as AudioClip;
			rotateBoard = Resources.LoadAsync("Audio/GamesShared/WheelSpin").asset as AudioClip;
			rotateBoardFinished = Resources.LoadAsync("Audio/GamesShared/ClockTick").asset as AudioClip;
			blastOff = Resources.LoadAsync("Games/Brain-Blocks/BlastOff").asset as AudioClip;
			complete = Resources.LoadAsync("Games/Brain-Blocks/SynthAnnounce").asset as AudioClip;
			hideSolution = Resources.LoadAsync("Games/Brain-Blocks/HideSolution").asset as AudioClip;
			showSolution = Resources.LoadAsync("Games/Brain-Blocks/ShowSolution").asset as AudioClip;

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
					if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
					{
						if (GameBase.Instance.IsPauseButtonInteractable())
						{
							TogglePause();
						}
					}
					else
					{
						TogglePause();
					}
				}
			}
		}

		void OnApplicationFocus(bool focus)
		{
			if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
			{
				if (!focus && !paused && !Application.isEditor)
				{
					if (GameBase.Instance.GetCurrentState() == GameBase.InternalState.Gameplay && GameBase.Instance.IsPauseButtonInteractable())
					{
						TogglePause();
					}
				}
			}
		}

		IEnumerator SetupBase()
		{
			{
				yield return StartCoroutine(GameBase.Instance.Init(this));

				ChangeDifficulty(0);
				ChangeLevel(0);

				GameBase.Instance.SetGameBaseInGamePauseAction(TogglePause);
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

		public void LoadLevel(int number, bool initialLoad = true)
		{
			current_level = number;
			Debug.Log("Getting level " + number + " from difficulty list " + difficulty);
			// Throws if number is outside the gridContainers list; NextLevel wraps the index at
			// that count before calling back here.
			boards = levels.GetLevels(number);
			// Old grids are torn down before new ones are built, so no coroutine or grid from the
			// previous level can report into the new counts.
			HideAndDisableAll();
			UpdateGridCount(boards.Count);


			// A level is only complete when grid_completes reaches this count, so it must be reset
			// together with grid_completes.
			grids_currently = boards.Count;
			grid_completes = 0;
			level_multiplier = 0;
			level_score = 0;

			BrainBlocksLevel thisBoard = null;
			Debug.LogWarning("Grids currently :" + grids_currently);

			for (int i = 0; i < grids_currently; i++)
			{
				GameGrid thisGrid = (GameGrid)grids[i];
				thisBoard = boards [i];

				thisGrid.UpdateGrid(thisBoard, CubeCorrect, CubeIncorrect, i, grids_currently,initialLoad);

				//Add a score multiplier for each rotation -array count
				level_multiplier++;
			}

			// check and issue bonus for rotation
			if (thisBoard != null && thisBoard.rotation_steps != null && thisBoard.rotation_steps.Length > 0) {
				for (int i = 0; i < thisBoard.rotation_steps.Length; ++i) {
					level_multiplier+=Constants.LEVEL_ROTATION_STEP_MULTIPLIER;
				}
			}

			//bonus for size - 10% of the area
			float size = thisBoard.width * thisBoard.height;
			// Ten percent of the area, rounded up: a 5x5 board gives ceil(2.5) = 3, and a 4x4
			// board gives ceil(1.6) = 2.
			bonus_from_size = (int)Mathf.Ceil(size / 10.0f);

			Debug.Log("bonus from size :" + bonus_from_size);
			Debug.Log("total multiplier :" + level_multiplier);
		}

		/// <summary>
		/// Sizes not listed in the tables, and board counts other than 1 or 2, keep the default
		/// scale of 4.
		/// </summary>
		private void SetOrthographicCameraSize(int boards, int size)
		{
			//Squares added
			float scale = 4;

			//	1 grids
			if (boards == 1)
			{
				switch (size)
				{
				case 2: scale = 2.0f; break;
				case 3: scale = 2.0f; break;
				case 4: scale = 2.2f; break;
				case 5: scale = 2.75f; break;
				case 6: scale = 3.0f; break;
				case 7: scale = 3.75f; break; //squares size

				}
			}

			//	2 grids
			if (boards == 2)
			{
				switch (size)
				{
				case 2: scale = 2.0f; break;
				case 3: scale = 2.5f; break;
				case 4: scale = 3.0f; break;
				case 5: scale = 3.75f; break;
				case 6: scale = 4.0f; break;
				case 7: scale = 4.0f; break; //squares size

				}
			}

			if (cam)
			{
				cam.transform.position = new Vector3(0.225f, -0.4f, -10);
				cam.orthographicSize = scale;
			}
		}


		void GridFactory()
		{
			GameObject gridHolder = new GameObject();
			gridHolder.name = "gridHolder";
			gridHolder.transform.SetParent(this.gridHolder.transform);

			GameObject gridObj = new GameObject();
			gridObj.name = "gridComponent";

			GameGrid g = gridObj.AddComponent<GameGrid>();
			g.id = grids.Count;
			g.myGM = this;

			g.gridHolder = gridHolder;

			gridObj.transform.parent = gridHolder.transform;
			grids.Add(g);
		}



		/// <summary>
		/// Thrusters and grid holders are destroyed before new grids are made, so index i in grids
		/// always matches boards[i] in LoadLevel.
		/// </summary>
		void UpdateGridCount(int needed)
		{
			if(thrusterInstances != null)
			{
				foreach(GameObject go in thrusterInstances)
				{
					Destroy(go);
				}

				thrusterInstances.Clear();
			}

			if(thrusterRenderers != null)
			{
				thrusterRenderers.Clear();
			}

			for(int i = 0; i < grids.Count; ++i)
			{
				Destroy((grids[i] as GameGrid).gridHolder.gameObject);
			}
				
			grids.Clear();

			for (int i = 0; i < needed; i++)
			{
				GridFactory();
			}
		}

		void PrintLevel(ArrayList level)
		{
			foreach (BrainBlocksLevel b in level)
				Debug.Log(b);
		}


		public void HideAndDisableAll()
		{
			// This stops every coroutine on the manager, including NextLevelCo and the completion
			// animation, not only the grid ones.
			StopAllCoroutines();
			foreach (GameGrid grid in grids)
			{
				grid.HideAndDisable();
				grid.Terminate();
			}
		}



		string PrettyScores(int scores)
		{
			string s = scores.ToString();
			// Left-pads with zeros to six digits, so 42 becomes "000042"; longer numbers are
			// returned as they are.
			for (int i = 0; i < (6 - s.Length); s = "0" + s, i++) { }
			return s;
		}

		public void GoToMenu()
		{
			Debug.LogWarning("Going to menu");
			started = false;

			HideAndDisableAll();
			if (GameBase.Instance.debug)
			{
				GameBase.Instance.debug = false;
				GameBase.Instance.GoToLevelSelect();
			}
			else
				GameBase.Instance.GoToInstructions();
		}

		public void StartGame()
		{
			SoundManager.Instance.ResetSFX();
			SoundManager.Instance.SetDelayReverbLevel(0.5f);
			SoundManager.Instance.SetSFXDelayLevel(0.125f);
			SoundManager.Instance.SetSFXReverbLevel(0.25f);

			if(thrusterInstances != null)
			{
				foreach(GameObject go in thrusterInstances)
				{
					Destroy(go);
				}

				thrusterInstances.Clear();
			}

			if(thrusterRenderers != null)
			{
				thrusterRenderers.Clear();
			}

			//Music
			SoundManager.Instance.CrossFadeMusic("SpaceChatterCircular", 2.5f, 0.94f);

			if (paused)
				TogglePause();

			gameState = GS.GamePlay;

			GameBase.Instance.ChangeState(GameBase.InternalState.Gameplay);

			LoadLevel(current_level);

			started = true;
		}

		/// <summary>
		/// Starts the game from level 1 with the given difficulty.
		/// </summary>
		/// <param name="difficulty">Difficulty.</param>
		void StartGame(int difficulty)
		{
			gameState = GS.GamePlay;

			current_level = 1;
			this.difficulty = difficulty;

			Debug.Log("Starting game with level " + current_level + "");

			LoadLevel(current_level);
		}

		/// <summary>
		/// Starts the game with the given difficulty and level.
		/// </summary>
		/// <param name="difficulty">Difficulty.</param>
		/// <param name="gameLevel">Game level.</param>
		public void StartGame(int difficulty, int gameLevel)
		{
			Debug.Log("Staring game with difficulty " + difficulty + " and level " + gameLevel);
			gameState = GS.GamePlay;

			current_level = gameLevel;
			this.difficulty = difficulty;

			LoadLevel(current_level);
		}

		public void LevelComplete()
		{
			HideAndDisableAll();
			if (GameBase.Instance.debug)
				GoToMenu();
			else
				GameBase.Instance.ChangeState (GameBase.InternalState.GameOver);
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

		/// <summary>
		/// Going past the last level moves to the next difficulty at level 0, and going past
		/// MAX_DIFF returns to the menu instead of starting.
		/// </summary>
		public void NextLevel()
		{
			this.started = false;
			this.current_level++;

			// Every difficulty uses the same level list, so the level count does not depend on
			// difficulty.
			int max_levels = levels.levels.gridContainers.Count;

			if (current_level >= max_levels)
			{
				this.difficulty++;
				this.current_level = 0;

				if (this.difficulty > MAX_DIFF)
				{
					GoToMenu();
						return;
				}
			}
			StartGame();
		}

		public void OnDestroy()
		{
			if (SoundManager.Instance != null)
			{
				SoundManager.Instance.TurnOffEffects();
			}
		}

		#region COMPLETE
		float gridCompleteAnimDuration = 3.5f;
		float gridCompleteAnimTimer;

		IEnumerator GridCompleteAnimation()
		{
			SoundManager.Instance.PlaySFX(complete, 0.5f);
			yield return new WaitForSeconds(0.5f);
			SoundManager.Instance.PlaySFX(blastOff);

			GameBase.Instance.TogglePauseTimer(true, true);

			// The lists are created lazily here, so other methods must check them for null before
			// use.
			if(thrusterInstances == null)
			{
				thrusterInstances = new List<GameObject>();
			}

			if(thrusterRenderers == null)
			{
				thrusterRenderers = new List<ParticleSystemRenderer>();
			}

			thrusterInstances.Clear();
			thrusterRenderers.Clear();

			for(int i = 0; i < grids.Count; ++i)
			{
				GameGrid gg = grids[i] as GameGrid;

				GameObject go = Instantiate<GameObject>(thrusterPrefab);

				Vector3 pos = gg.gridHolder.transform.position;
				// The thruster sits one unit further along z than its grid.
				pos.z += 1; // Make thruster render on top of everything

				// Find returns null when no child named "Quad" exists, and reading .gameObject on
				// that throws before the null check below.
				GameObject cube = gg.gridHolder.transform.Find("Quad").gameObject;

				// Position thruster under a cube, not the grid
				if (cube != null)
				{
					Vector3 extents = cube.transform.localScale;

					// This moves the thruster down by 40% of the quad height, which is half the
					// height scaled by 0.8.
					pos.y -= extents.y * 0.5f * 0.8f;
				}

				go.transform.position = pos;
				thrusterInstances.Add(go);

				thrusterRenderers.Add(go.GetComponent<ParticleSystemRenderer>());
			}

			// The loop runs until the animation time passes 1 or no thruster is visible any more;
			// while paused it keeps waiting without moving anything.
			while(true)
			{
				yield return new WaitForSeconds(0.01f);

				if(!paused)
				{
					// Time.time keeps running while paused, so after a long pause t may already be
					// past 1 and the animation ends at once.
					float t = (Time.time - gridCompleteAnimTimer) / gridCompleteAnimDuration;
					float smoothStepAnimT = Mathf.SmoothStep(0.0f, 1.0f, t);
					bool allThrustersNotVisible = true;
					for(int i = 0; i < grids.Count; ++i)
					{
						GameGrid gg = grids[i] as GameGrid;

						// Move grid up
						float amount = 0.125f * smoothStepAnimT;
						// Speed rises with the smoothstep curve: 0 at the start, up to 6 units per
						// second at the end.
						Vector3 offset = Vector3.up * (Time.deltaTime * (6.0f * smoothStepAnimT));
						gg.gridHolder.transform.position += offset;

						thrusterInstances[i].transform.position += offset;

						// Shake camera 
						Camera.main.transform.position = cameraPositionCache + new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0);

						if(thrusterRenderers[i].isVisible)
						{
							allThrustersNotVisible = false;
						}
					}

					if(t > 1.0f || allThrustersNotVisible == true)
					{
						break;
					}
				}
			}

			Camera.main.transform.position = cameraPositionCache;

			foreach(GameObject go in thrusterInstances)
			{
				Destroy(go);
			}

			thrusterInstances.Clear();
			thrusterRenderers.Clear();
		}

		Vector3 cameraPositionCache = Vector3.zero;
		public IEnumerator GridComplete()
		{
			Debug.LogWarning("grid complete");
			float t = 0.5f;



			//Short wait
			yield return new WaitForSeconds(t);

			GameBase.Instance.TogglePauseTimer(true, true);

			grid_completes++;


			// Only the last grid to finish triggers the animation and scoring; the earlier ones
			// just add to the count.
			if (grid_completes == grids_currently)
			{
				started = false;

				gridCompleteAnimTimer = Time.time;
				// The position is cached before the shake starts so it can be restored once the
				// animation ends.
				cameraPositionCache = Camera.main.transform.position;
				yield return StartCoroutine(GridCompleteAnimation());

				attempts_now++;

				foreach (GameGrid grid in grids)
				{
					if (grid.gameObject.activeInHierarchy)
					{
						grid.DisableGrid();
						grid.HideAndDisable();
					}
				}



				// For example, a level_score of 30, a multiplier of 5 and a size bonus of 3 give
				// 30 * 5 + 3 = 153 points.
				int total = level_score * level_multiplier + bonus_from_size;
				scores += total;

				// This uses integer division: with a multiplier of 5 and a bonus of 3, 100 / 8 =
				// 12, so two losses in a row give 76. A total of zero there would throw.
				float perfect = 100 -
				                (lost_in_row * (100 /
				                (level_multiplier + bonus_from_size)));

				lost_in_row = 0;

				Debug.Log("Completed level using " + attempts_now + " moves");

				LevelComplete();
			}
		}


		#endregion

		#region GAME FAIL
		public void GridFail()
		{
			Debug.LogWarning("Level Failed");
			foreach (GameGrid grid in grids)
			{
				if (grid.gameObject.activeInHierarchy)
				{
					grid.DisableGridAndShowAllCorrect();
				}
			}

			// This is reset only when a level is completed, so it counts the failures since the
			// last win.
			lost_in_row++;


			StartNextLevel();
		}
		#endregion

		#region LEVEL STARTUP

		IEnumerator PreLevelStartCoroutine()
		{
			yield return null;
		}

		IEnumerator PostLevelCompleteCoroutine()
		{
			yield return null;
		}

		public void StartNextLevel()
		{
			Debug.LogWarning("Starting Next Level");
			StartCoroutine(NextLevelCo());
		}

		/// <summary>
		/// Before each step it waits while paused, so the reveal, the flip-back and the reload
		/// never move on during a pause.
		/// </summary>
		public IEnumerator NextLevelCo()
		{
			while (gameState == GS.Pause)
			{
				yield return new WaitForSeconds(0.25f);
			}
			yield return new WaitForSeconds(1.5f);

			while (gameState == GS.Pause)
			{
				yield return new WaitForSeconds(0.25f);
			}
			foreach (GameGrid grid in grids)
			{
				if (grid.gameObject.activeInHierarchy)
					grid.FlipBackAllFlipped();
			}

			yield return new WaitForSeconds(1f);

			while (gameState == GS.Pause)
			{
				yield return new WaitForSeconds(0.25f);
			}

			// The failed level is reloaded at the same index with initialLoad false.
			LoadLevel(current_level,false);
		}

		#endregion

		public void AddScore()
		{
			scores = scores + Constants.LEVEL_TILE_SCORE;
			level_score += Constants.LEVEL_TILE_SCORE;
		}

		#region SOUNDS
		public void StartRotateBoardSound()
		{
			if (!SoundManager.Instance.IsSoundPlaying(rotateBoard))
			{
				SoundManager.Instance.PlaySFXReverb(rotateBoard, 1, 1, 0, false, true);
			}
		}

		public void StopRotateBoardSound()
		{
			if (SoundManager.Instance.IsSoundPlaying(rotateBoard))
			{
				SoundManager.Instance.StopSound(rotateBoard);
				SoundManager.Instance.PlaySFXReverb(rotateBoardFinished, 1, 0.75f);
			}
		}

		public void SoundSuccess(int scalestep)
		{
			int rindex = 0;
			// Rerolls until the index differs from the last one, so the same clip never plays
			// twice in a row. This needs at least two clips, or the loop never ends.
			while (rindex == lastCorrectSound)
			{
				rindex = Random.Range(0, positive.Length);
			}

			SoundManager.Instance.PlaySFXDelay(positive[rindex], 1, Random.Range(0.92f, 1.1f));
			lastCorrectSound = rindex;
		}

		public void SoundRotate()
		{

		}

		public void SoundNegative()
		{
			SoundManager.Instance.PlaySFX(negative);
		}

		public void SoundHideSolution()
		{
			SoundManager.Instance.PlaySFXReverb(hideSolution, 0.55f, Random.Range(0.85f, 0.95f));
		}

		public void SoundShowSolution()
		{
			SoundManager.Instance.PlaySFXReverb(showSolution, 0.75f, 1.04f);
		}

		#endregion

		public void Resume()
		{
			// Only a paused game resumes, so calling this twice has no extra effect.
			if (gameState != GS.Pause)
				return;

			gameState = GS.GamePlay;

			foreach (GameGrid grid in grids)
				if (grid.gameObject.activeInHierarchy)
					grid.Resume();

			if(thrusterRenderers != null && thrusterRenderers.Count > 0)
			{
				foreach(ParticleSystemRenderer psr in thrusterRenderers)
				{
					psr.GetComponent<ParticleSystem>().Play();
				}
			}

			//Resume sounds
			SoundManager.Instance.PauseSound(blastOff, false);
		}

		public void Pause()
		{
			// Only active gameplay can be paused; from the menu this call does nothing.
			if (gameState != GS.GamePlay)
				return;

			gameState = GS.Pause;

			foreach (GameGrid grid in grids)
				if (grid.gameObject.activeInHierarchy)
					grid.Pause();

			if(thrusterRenderers != null && thrusterRenderers.Count > 0)
			{
				foreach(ParticleSystemRenderer psr in thrusterRenderers)
				{
					psr.GetComponent<ParticleSystem>().Pause();
				}
			}

			//Pause sounds
			SoundManager.Instance.PauseSound(blastOff, true);
			StopRotateBoardSound();
		}

		public void Restart()
		{
            StartGame();
        }

		// Method implementations for the IGame interface *****************************

		public string GetGameTitle()
		{
			return MCP.Text ("games_title_game04_maintitle01");
		}

		public string GetGameDatabase()
		{
			return "brainblocks";
		}

		public string GetGameInstruction()
		{
			return MCP.Text ("games_title_game04_bodytext01");
		}

		public int GetDifficulty()
		{
			return difficulty;
		}

		public List<string> GetDifficultyLabels()
		{
			List<string> labels = new List<string>();
			labels.Add("LEVELS");

			return labels;
		}

		public int GetLevelNumber()
		{
			return current_level;
		}

		public int GetNumberOfLevels()
		{
			return levels.levels.gridContainers.Count;
		}

		public int GetNumberOfLevels(int _difficulty)
		{
			return levels.levels.gridContainers.Count;
		}

		public int GetScore()
		{
			return -1;
		}

		public void CleanUp()
		{

		}
	}
}
