using Games.BrainBlocks;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Games.BlockPairs {
	/// <summary>
	/// Drives one memory-pairs session: builds grids for the current level, times completion for a
	/// bonus, and runs the fish, bubble and sound effects alongside play.
	/// </summary>
	public class GameManager : MonoBehaviour, IGame {
		public GameObject gameMasterParent;
		public GameObject[] staticFish;
		public GameObject bubblePrefab;
		private List<Bubble> bubbles;
		private float bubbleGenerationTimer;
		private float bubbleGenerationClock;

		//Internal Use Only
		private List<BlockPairsLevel> boards;

		//Custom parameters set by BlockPairs to adjust game level
		public GameObject[] Cubes;
		public List<Material> normalImages;//flags&country,animals&bugs,christMas,food,flowers,nature,family,shapes,shoes,sports,vehicles,toys,seasons
        #region state:
        public bool paused;
		public bool started;
		private AudioClip[] rotate;
		private AudioClip underwater;
		private AudioClip success, failure;
		private AudioClip lastRotateSound;
		#endregion
		#region Internal - Adjust
		private ArrayList grids; //ArrayList of GameGrids
		private int difficulty;
		public BlockPairsLevels levels;
		private int grid_completes;
		private int grids_currently;
		private int attempts_now; //How many attempts the user made to complete the current level
		private int current_level;
		public GS gameState;
		private int scores;
		private int min_time; //Minimum amount of time to finish all levels
		private int max_time; //Maximum amount of time to finish all levels
		private List<Material> materials;
		private List<CubeType> cube_types;
		#endregion

		public void Awake() {
			bubbles = new List<Bubble>();
		}

		private void Start() {

			#region State Resets
			ShowEffectSprites(false);

			bubbleGenerationClock = 0f;
			bubbleGenerationTimer = 0f;
			levels = new BlockPairsLevels();
			grids = new ArrayList();
			materials = this.normalImages;
			this.cube_types = new List<CubeType>() {
                CubeType.BADMINTON,
				CubeType.BAT,
				CubeType.BICYCLE,
				CubeType.BOWLINGPIN,
				CubeType.BOXING,
				CubeType.CRICKET,
				CubeType.FOOTBALL,
				CubeType.GOLF,
				CubeType.HELMET,
				CubeType.RUGBY,
				CubeType.RUNNING,
				CubeType.SPORTSHIRT,
				CubeType.STOPWATCH,
				CubeType.TENNIS,
				CubeType.TRAINER,
				CubeType.TROPHY,
				CubeType.EIGHTBALL,
				CubeType.BASKETBALL,

            };

			difficulty = 0;

			name = "CurrentGame";
			rotate = new AudioClip[2];
			rotate[0] = (AudioClip)Resources.LoadAsync("Audio/GamesShared/Creak1").asset;
			rotate[1] = (AudioClip)Resources.LoadAsync("Audio/GamesShared/Creak2").asset;
			success = (AudioClip)Resources.LoadAsync("Audio/GamesShared/Win1").asset;
			failure = (AudioClip)Resources.LoadAsync("Games/Brain-Pairs/RockSplash").asset;
			underwater = (AudioClip)Resources.LoadAsync("Audio/GamesShared/UnderwaterLoop").asset;
			#endregion

			// Setup runs as a coroutine because GameBase.Init must finish before difficulty, level
			// and the pause action are set.
			StartCoroutine(SetupBase());
		}

		private void GenerateBubble() {
			bubbleGenerationClock = 0f;
			bubbleGenerationTimer = UnityEngine.Random.Range(5f, 10f);

			GameObject bubbleGO = Instantiate(bubblePrefab);
			Bubble bubble = bubbleGO.GetComponent<Bubble>();
			bubbles.Add(bubble);

			bubble.SetManager(this);

			// The bubble spawns just below the bottom screen edge at a random x, so it enters from
			// below the visible area.
			float distance = Camera.main.transform.position.z;
			Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector3(UnityEngine.Random.Range(0, Screen.width), -10, distance + 106)); //-10, +106 are fudged numbers to make bubble visible to camera

			float scale = UnityEngine.Random.Range(0.75f, 1.25f);
			bubble.Activate(scale, worldPos, true);
		}

		public void DestroyBubble(Bubble bubble) {
			bubbles.Remove(bubble);
			Destroy(bubble.gameObject);
		}

		private void PopBubble(Bubble bubble) {
			int numBigSplits = UnityEngine.Random.Range(2, 4);
			// For a bubble at scale 1 split into 2, the piece scale is (1 + 1) * 0.75 / 2 = 0.75;
			// with 3 splits it is 0.5.
			float scale = ((bubble.gameObject.transform.localScale.x + bubble.gameObject.transform.localScale.y) * 0.75f) / numBigSplits; //Scale basically is average of new scale with specific random scale applied 150% seems to leave room for them to float up the screen

			Vector3 randombubblepos = Vector3.zero;

			for (int i = 0; i < numBigSplits; i++) {
				randombubblepos = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-0.5f, 0.25f), 0); //X,Y offset for pop; z stays the same
				Vector3 pos = bubble.transform.position + randombubblepos;

				GameObject newbubblego = Instantiate(bubblePrefab);

				// Pieces smaller than 0.5 lose their collider, so they cannot be clicked and split
				// again.
				if (scale < 0.5f) {
					Destroy(newbubblego.GetComponent<MeshCollider>());
				}

				Bubble newBubble = newbubblego.GetComponent<Bubble>();
				newBubble.SetManager(this);
				newBubble.Activate(scale, pos, false);
				bubbles.Add(newBubble);
			}

			DestroyBubble(bubble);
		}

		private void Update() {

			if (spriteEffectsVisible) {
				if (bubbles != null) {
					// PopBubble removes the popped bubble and appends new pieces while this loop
					// runs; the index is not adjusted, so the entry after a popped one is checked
					// on a later frame.
					for (int i = 0; i < bubbles.Count; i++) {
						if (bubbles[i].clicked) {
							PopBubble(bubbles[i]);
						}
					}
				}
			}


			if (!paused && GameBase.Instance != null && GameBase.Instance.GetCurrentState() == GameBase.InternalState.Gameplay) {

				bubbleGenerationClock += Time.deltaTime;
				// Each spawn resets the clock and picks a new 5 to 10 second wait, so bubbles
				// appear at irregular intervals only during gameplay.
				if (bubbleGenerationClock > bubbleGenerationTimer) {
					GenerateBubble();
				}
			}

            // The pause button stays disabled until a level has started, so pausing cannot happen
            // during setup or between levels.
            if (!started && SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive()) {
                if (GameBase.GetCurrentInstance() != null) {
                    GameBase.Instance.SetPauseButtonInteractable(false);
                }
            }
            else if (GameBase.GetCurrentInstance() != null) {
                GameBase.Instance.SetPauseButtonInteractable(true);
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

		private void OnApplicationFocus(bool focus) {
			// Losing focus pauses only in builds outside the editor, and only during active
			// gameplay when pausing is allowed.
			if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive() && !focus && !paused && !Application.isEditor) {
				if(GameBase.Instance.GetCurrentState() == GameBase.InternalState.Gameplay) {
					if(GameBase.Instance.IsPauseButtonInteractable()) {
						TogglePause();
					}
				}
			}
		}

		private IEnumerator SetupBase() {
			yield return StartCoroutine(GameBase.Instance.Init(this));

			ChangeDifficulty(0);
			ChangeLevel(0);

			GameBase.Instance.SetGameBaseInGamePauseAction(TogglePause);
		}

		public void ChangeDifficulty(int _value) {
			difficulty = _value;
			ChangeLevel(0);
		}

		public void ChangeLevel(int _value) {
			current_level = _value;
		}

		//doesn not account for duplicates. returns the first found child with the target specified
		public static GameObject getChildGameObject(GameObject fromGameObject, string withTag) {
			Transform[] ts = fromGameObject.transform.GetComponentsInChildren<Transform>();
			foreach (Transform t in ts) if (t.gameObject.tag == withTag) return t.gameObject;
			return null;
		}

		public void LoadLevel(int number) {
			current_level = number;
			boards = levels.GetLevel(number); //Get current level that we're testing within
			HideAndDisableAll();

			//Ideally when everything is validated, no scripting would be needed and the node.GridContainer list count would already equal the required grid count/size
			UpdateGridCount(boards.Count);
			grids_currently = boards.Count;

			grid_completes = 0;
			BlockPairsLevel tmp = null;
			for (int i = 0; i < grids_currently; i++) {
				GameGrid tmp_grid = grids[i] as GameGrid;
				tmp = boards[i];
				tmp_grid.UpdateGrid(tmp, i, grids_currently);

				//Trying to scale scores to just under max possible score
				min_time = Mathf.FloorToInt(tmp.width * tmp.height * Constants.MIN_BLOCK_MATCH_TIME);
				max_time = min_time * 5;
			}

			Debug.Log("timers min/max :" + min_time + " / " + max_time);
			levels.timer.Reset();
			levels.timer.Start();

			foreach (GameGrid grid in grids) {
				if (grid.gameObject.activeInHierarchy) {
					grid.ResetAllFlipped();
				}
			}
		}

		private void GridFactory() {
			GameObject t = new GameObject {
				name = "gridComponent"
			};
			GameGrid boardc = t.AddComponent<GameGrid>();
			boardc.myGM = this;
			boardc.gridHolder = gameMasterParent; //Pass the MonoBehaviour that can/should run coroutines to build the board in an organized way.

			t.transform.parent = gameMasterParent.transform;
			boardc.setMaterials(materials, cube_types, Cubes[0]);

			grids.Add(boardc);
		}

		private void UpdateGridCount(int needed) {
			if (needed > grids.Count) {
				int howmany = needed - grids.Count;
				for (int i = 0; i < howmany; i++) {
					GridFactory();
				}
			}
		}

		public void HideAndDisableAll() {
			foreach (GameGrid grid in grids) {
				grid.HideAndDisable();
				grid.Terminate();
			}
		}

		string PrettyScores(int scores) {
			string s = scores.ToString();
			// Left-pads to six digits, e.g. 42 becomes "000042"; longer numbers are left
			// unchanged.
			for (int i = 0; i < (6 - s.Length); i++, s = "0" + s) {
			}
			return s;
		}

		public void GoToMenu() {
			SoundManager.Instance.StopSound(underwater);
			started = false;
			HideAndDisableAll();
			ShowEffectSprites(false);

			if (GameBase.Instance.debug) {
				GameBase.Instance.debug = false;
                GameBase.Instance.GoToLevelSelect();   
			}
			else {
				GameBase.Instance.GoToInstructions();
			}
		}

		void ShowEffectSprites(bool show) {
			foreach (GameObject fish in staticFish) {
				fish.GetComponent<YellowFish>().Show(show);
			}
			foreach (Bubble bubble in bubbles) {
				bubble.Show(show);
			}
		}

		void PauseEffectSprites(bool pause) {
			foreach (GameObject fish in staticFish) {
				fish.GetComponent<YellowFish>().Pause(pause);
			}
			foreach (Bubble bubble in bubbles) {
				bubble.Pause(pause);
			}
		}

		private bool spriteEffectsVisible = true;

		public void StartGame() {
			ShowEffectSprites(true);
			PauseEffectSprites(false);

			SoundManager.Instance.CrossFadeMusic("RetreatCircular", 2.5f, 1f, false);
			SoundManager.Instance.PlaySFX(underwater, 0.5f, 1.0f, 0f, true, true);

			// Starting while paused unpauses first, so the timer and grids do not begin frozen.
			if (paused) {
				TogglePause();
			}

			gameState = GS.GamePlay;
			GameBase.Instance.ChangeState(GameBase.InternalState.Gameplay);
			LoadLevel(current_level);
			GameBase.Instance.StartTimer(false, 0f);
			started = true;
		}

		private void StartGame(int difficulty) {
			gameState = GS.GamePlay;
			current_level = 0;
			this.difficulty = difficulty;
			LoadLevel(current_level);
		}
		public void StartGame(int difficulty, int gameLevel) {
			gameState = GS.GamePlay;
			// gameLevel counts from 1 here, while current_level counts from 0.
			current_level = gameLevel - 1;
			this.difficulty = difficulty;
			LoadLevel(current_level);
		}

		public void LevelComplete() {
			ShowEffectSprites(false);
			HideAndDisableAll();

			if (GameBase.Instance.debug) {
				GoToMenu();
				return;
			}

			GameBase.Instance.ChangeState(GameBase.InternalState.GameOver);
		}

		public void TogglePause() {
			SoundManager.Instance.PlaySFX(SoundManager.buttonClick, 1f, 1f, 0f, false, false);
			paused = !paused;
			PauseEffectSprites(paused);

			Debug.LogWarning("Toggling pause for underwater sound: " + paused);
			SoundManager.Instance.PauseSound(underwater, paused);

            if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive()) {
				GameBase.Instance.ToggleGamePause(paused, TogglePause);
            }

			if (paused) {
				Pause();
			}
			else {
				Resume();
			}
		}

		public void NextLevel() {
			started = false;
			current_level++;
			int levelsMaxSize = levels.levels.gridContainers.Count;
			// Running past the last level moves to the next difficulty and back to level 0;
			// passing MAX_DIFF returns to the menu.
			if (current_level >= levelsMaxSize) {
				difficulty++;
				current_level = 0;
				if (difficulty > MAX_DIFF) {
					GoToMenu();
					return;
				}
			}
			StartGame();
		}

		#region - grid callbacks

		public void GridScore(int s) {
			scores += s;
		}

		public void GridComplete(int percentage) {
			grid_completes++;

			string s = LevelHints(percentage);
			Debug.Log(levels.timer.Elapsed.Seconds);

			// The level ends only when every grid shown reports completion; the other grids keep
			// taking clicks until then.
			if (grid_completes == grids_currently) {
				levels.timer.Stop();
				started = false;
				attempts_now++;
				LevelComplete();
			}
		}

		private string LevelHints(float perc) {
			string text = string.Empty;

			// Elapsed.TotalSeconds is the whole elapsed time, minutes included.
			var timer = levels.timer.Elapsed.TotalSeconds;

			Debug.Log(" seconds to complete :" + timer);

			int score_bonnus = min_time * 10;
			// With min 41 and max 205, finishing in 82 s gives ratio 1 - 82/164 = 0.5 and a bonus
			// of floor(410 * 0.5) = 205, rounded down to 200.
			float ratio = 1 - (float)(timer) / (max_time - min_time);
			if (ratio > 1f)
				ratio = 1f;

			if (ratio < 0f)
				ratio = 0f;

			int r_score = Mathf.FloorToInt(score_bonnus * ratio);
			r_score /= 10;
			r_score *= 10;
			scores += r_score;

			return text + "Total :" + perc;
		}

		public void SoundRotate(float pan = 0f) {
			lastRotateSound = rotate[UnityEngine.Random.Range(0, rotate.Length)];
			SoundManager.Instance.PlaySFX(lastRotateSound, UnityEngine.Random.Range(0.5f, 0.75f), UnityEngine.Random.Range(0.75f, 1f), pan * 1.5f, false, false);
		}

		public void StopRotateSound() {
			SoundManager.Instance.StopSound(lastRotateSound);
		}

		public void SoundSuccess(int soundstep) {
			// Success pitch climbs one semitone per step and wraps every 12 steps.
			SoundManager.Instance.PlaySFXScale(success, soundstep % 12, SoundManager.ScaleMode.Chromatic, 1f, 0f, false);
		}

		public void SoundFailure() {
			SoundManager.Instance.PlaySFX(failure, 1f, UnityEngine.Random.Range(0.85f, 1.1f), 0f, false, false);
		}

		#endregion

		#region - Pause/Resume

		public void Resume() {
			// Resume and Pause act only from the matching state, so a repeated call does not
			// restart or stop the timer twice.
			if (gameState != GS.Pause) return;

			levels.timer.Start();

			foreach (GameGrid grid in grids) {
				if (grid.gameObject.activeInHierarchy) {
					grid.Resume();
				}
			}
			gameState = GS.GamePlay;
		}

		public void Pause() {
			if (gameState != GS.GamePlay) return;

			levels.timer.Stop();

			foreach (GameGrid grid in grids) {
				if (grid.gameObject.activeInHierarchy) {
					grid.Pause();
				}
			}

			gameState = GS.Pause;
		}

		#endregion



		public void Restart() {
			StartGame();
		}

		#region - IGame implementation
		public string GetGameTitle() {
			return MCP.Text("games_title_game03_maintitle01");
		}

		public string GetGameDatabase() {
			return "blockpairs";
		}

		public string GetGameInstruction() {
			return MCP.Text("games_title_game03_bodytext01");
		}


		private const int MAX_DIFF = 2;

		public int GetDifficulty() {
			return difficulty;
		}

		public List<string> GetDifficultyLabels() {
			List<string> difficulties = new List<string>();
			difficulties.Add("LEVELS");
			return difficulties;
		}

		public int GetLevelNumber() {
			return current_level;
		}

		public int GetNumberOfLevels() {
			return levels.levels.gridContainers.Count;
		}

		public int GetNumberOfLevels(int _difficulty) {
			return levels.levels.gridContainers.Count;
		}

		public int GetScore() {
			// Returns -1 rather than the accumulated scores.
			return -1;
		}
		#endregion

		public void CleanUp() {
		
		}
	}
}
