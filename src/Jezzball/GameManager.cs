using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jezzball 
{
	// Class: GameManager
	// This class is the main instance that handles rendering, updating and managment of all game content.
	public class GameManager : MonoBehaviour, IGame 
	{
		public TextAsset		levelFile;
		public Canvas			localCanvas;					// The main GUI canvas to render to.
		private Canvas			gameBaseGameplayCanvas;			// The canvas from the gamebase that we need to disable whilst we are paused
		public WallController	wallController;					// The controller isntance that handles the player block setup.
		public GameObject 		livesObj;						// The GUI object that displays the player lives (sprites).
		public GameObject 		wallSpeedObj;					// The GUI object that displays the wall speed (debug only).
		public GameObject 		ballSizeObj;					// The GUI object that displays the ball size (debug only).
		public GameObject 		ballSpeedObj;					// The GUI object that displays the ball speed (debug only).
		public GameObject 		noOfBallsObj;					// The GUI object that displays the number of balls (debug only).
		public GameObject 		ballParent;						// The ball parenting object that all new balls are parented to.
		private GameObject 		ballPrefab;						// The ball prefab instance that's used for instantiating new balls wwith.
		public List<GameObject> balls;							// The container of active balls (only for destorying).
		public List<Image>		percentLights;					// The container of the progression bar lights.
		public Image			targetTensObj;					// The GUI object that handles the tens sprite for the row (goalposts or lives).
		public Image			targetOnesObj;					// the GUI object that handles the ones sprite for the row (goalposts or lives).
		public Image			percentTensObj;					// The GUI object that handles the tens sprite for the percent.
		public Image			percentOnesObj;					// The GUI object that handles the ones sprite for the percent.
		public Image 			areaClearedTensObj;				// DEPRECIATED - The GUI object that handles the tens sprite for the area cleared.
		public Image			areaClearedOnesObj;				// DEPRECIATED - The GUI object that handles the ones sprite for the area cleared.
		public Image 			levelTensObj;					// The GUI object that handles the tens sprite for the level.
		public Image			levelOnesObj;					// The GUI object that handles the ones sprite for the level.
		public Image			livesOnesObj;					// The GUI object that handles the ones sprite for the number of lives.
		public Toggle 			invincibleToggle;				// The toggle to switch invincibility on and off (debug only).
		public GameObject   	fullPitchObj;				    // The gameobject that displays the full linework for the pitch
		public Image			pitchLinesImage;				// The image that draws the pitch lines
		public Color			ingamePitchLinesCol;			// The colour to change the linework to when in game
		public Color			endgamePitchLinesCol;			// The colour to change the linework to when the game ends


		[HideInInspector]										
		public bool 			debugIsInvincible;				// Boolean - Debug only: while set, RemoveLife takes no lives. 
		public List<Sprite> 	numberSprites;					// List of sprites used for numbering

		public bool				paused;							// Boolean -  Is the game currently paused?
		public bool				started;						// Boolean - Has the game started yet?

		private const int		maxBallsPerRow		= 6;		// Const Int - Maximum number of balls displayed per row.
		private const int		maxRows				= 5;		// Const Int - The maximum number of rows of balls.
		private const int		maxLives			= 3;		// Const Int - The maximum number of lives.
		private float			winPercent			= 70.0f;	// Float - The percentage which the player needs to reach to end the level.
		private int 			currentLevel		= 1;		// Int - The current level.
		private int				noOfBalls 			= 1;		// Int - The current number of active balls.
		private int				currentLives		= 3;		// Int - The number of courretly available lives.

		private AudioClip		booSound;
        private AudioClip[] cheerSounds;
		private AudioClip		whistleShortSound;
		private AudioClip		ambience;
        private AudioClip[] ballBounceSound;
		private AudioClip		finalWhistleSound;
		
        private float ballBounceSoundTimer;

		// region: Built-in Methods

		// Method: Start
		// Sets up
		private void Start()
		{
            // Clips are loaded only when the array is empty, so any clips already assigned are
            // kept.
            if (ballBounceSound == null)
            {
                ballBounceSound = new AudioClip[3];
                ballBounceSound[0] = Resources.Load("Games/Jezzball/Audio/FootballKick1") as AudioClip;
                ballBounceSound[1] = Resources.Load("Games/Jezzball/Audio/FootballKick2") as AudioClip;
                ballBounceSound[2] = Resources.Load("Games/Jezzball/Audio/FootballKick3") as AudioClip;
            }

			booSound = Resources.Load("Audio/GamesShared/boo") as AudioClip;
			ambience = Resources.Load("Audio/GamesShared/BaseballAmbience1") as AudioClip;

            if (cheerSounds == null)
            {
                cheerSounds = new AudioClip[4];
                cheerSounds[0] = Resources.Load("Audio/GamesShared/BaseballPositive0") as AudioClip;
                cheerSounds[1] = Resources.Load("Audio/GamesShared/BaseballPositive1") as AudioClip;
                cheerSounds[2] = Resources.Load("Audio/GamesShared/BaseballPositive2") as AudioClip;
                cheerSounds[3] = Resources.Load("Audio/GamesShared/BaseballPositive3") as AudioClip;
            }
			whistleShortSound = Resources.Load("Audio/GamesShared/Whistle") as AudioClip;

			finalWhistleSound = Resources.Load("Games/Jezzball/Audio/FinalWhistle") as AudioClip;


			// The list is created only if it is null, so balls already in it are not lost.
			if( balls == null)
			{
				balls = new List<GameObject>();
			}
			ballPrefab = (GameObject)Resources.LoadAsync("Games/JezzBall/Ball").asset;
			localCanvas.renderMode = RenderMode.ScreenSpaceCamera;
			wallController.manager = this;

			if (GameBase.Instance != null)
			{
				StartCoroutine (SetupBase ());
			}
            // These run straight away, but SetupBase waits for GameBase.Init before calling
            // ChangeLevel, so the level values overwrite the slider values.
            OnBallSizeValChanged();
            OnBallSpeedValChanged();
            OnWallSpeedValChanged();
		}

		IEnumerator SetupBase()
		{		
			// Level data and the pause callback are applied only after GameBase has finished its
			// own set-up.
			yield return StartCoroutine(GameBase.Instance.Init(this));

			ChangeDifficulty(0);
			ChangeLevel(0);

			GameBase.Instance.SetGameBaseInGamePauseAction(TogglePause);
			gameBaseGameplayCanvas = GameBase.Instance.gameplayCanvas.GetComponent<Canvas>();
			gameBaseGameplayCanvas.renderMode = RenderMode.ScreenSpaceCamera;
		}

		/// <summary>
		/// RemoveLife: does nothing while invincible. Lives are clamped at zero and the game-over
		/// sequence starts, but the boo still plays on every call.
		/// </summary>
		public void RemoveLife(int _value)
		{
            if (debugIsInvincible)
            {
                return;
            }

            // Remove a life from the total and if we have no more lives left caculcate if it's a new high score and return to the main menu.
            currentLives -= _value;
			if(currentLives <= 0)
			{
				currentLives = 0;

                StartCoroutine(GameOverAnim());                
            }

            PlayBooSound();
        }

		/// <summary>
		/// Pauses on focus loss only outside the editor, during gameplay, when the game is not
		/// already paused and the pause button can be used.
		/// </summary>
		private void OnApplicationFocus(bool focus)
		{
			if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive ()) {
				if (focus == false && paused == false) {
					if (Application.isEditor == false) {
						if (GameBase.Instance.GetCurrentState () == GameBase.InternalState.Gameplay) {
							if( GameBase.Instance.IsPauseButtonInteractable()) {
								TogglePause ();
							}
						}
					}
				}
			} 
		}

		// Method: Update
		// This is called every fram
		private void Update()
		{
			// The pause button stays disabled until a round has started, and is enabled on every
			// frame after that.
			if (!started && SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive ()) 
			{
				if (GameBase.GetCurrentInstance () != null) {
					GameBase.Instance.SetPauseButtonInteractable (false);
				}
			}
			else if( GameBase.GetCurrentInstance() != null )
			{
				GameBase.Instance.SetPauseButtonInteractable(true);
			}

			// Update the GUI
			UpdateGUI ();

            // Update our ball sound timer
            ballBounceSoundTimer += Time.deltaTime;

            // Input debug
            if (Input.GetKeyDown (KeyCode.P) || Input.GetKeyDown (KeyCode.Escape)) {
				if (started) {
					
					if( SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive () )
					{
						if (GameBase.Instance.IsPauseButtonInteractable ()) {
							TogglePause ();
                            
						}
					}else{
						TogglePause ();
                        
					}
				}
			}

			// Wider than about 16:9, the scaler matches height (1). Otherwise it matches width
			// (0).
			if( Camera.main.aspect > 1.77f )
			{
				localCanvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 1.0f;
			}
			else
			{
				localCanvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 0.0f;
			}
		}

		// Method: TogglePause
		// Instance Methods: Pauses and unpauses the game
		private void TogglePause()
		{
			// Paused uses ScreenSpaceCamera and playing uses ScreenSpaceOverlay, for both this
			// canvas and the GameBase canvas.
			paused = !paused;

			SoundManager.Instance.PauseSound (ambience, paused);

			if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive ()) {
				// Passes itself as the callback, so unpausing from the GameBase menu comes back
				// through this method.
				GameBase.Instance.ToggleGamePause( paused, TogglePause );
			}

			if (paused == true) {
				localCanvas.renderMode = RenderMode.ScreenSpaceCamera;
				gameBaseGameplayCanvas.renderMode = RenderMode.ScreenSpaceCamera;
			} else {
				localCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
				gameBaseGameplayCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
			}

			// Each ball's first child must carry a RotateSpinner.
			for (int i = 0; i < balls.Count; ++i) {
				balls[i].transform.GetChild(0).GetComponent<RotateSpinner>().TogglePause(paused);
			}
		}

		// Method: UpdateGUI
		// Instance Method: Allows the debug GUI text fields to update correctly (this is due to efficiency).
		private void UpdateGUI()
		{       
            // numberSprites is indexed by one digit, so it needs entries 0 to 9 and every value
            // used here must stay within 0 to 9.
            livesOnesObj.sprite = numberSprites[currentLives];

			// Update the target percentage
			int target = (int)(winPercent/10);
			// Example: winPercent 52.5 gives tens 5 and ones 2; the fraction is dropped.
			int ones = (int)(winPercent%10);
			targetTensObj.sprite = numberSprites[target];
			targetOnesObj.sprite = numberSprites[ones];

			// The level is shown 1-based: currentLevel 9 is shown as "10".
			int currentTens = (currentLevel + 1) / 10;
			int currentOnes = (currentLevel + 1) % 10;
			levelTensObj.sprite = numberSprites[currentTens];
			levelOnesObj.sprite = numberSprites[currentOnes];

			UpdateDebugGUI();
		}

		// Method: UpdateDebugGUI
		// Updates the debug GUI text fields.
		private void UpdateDebugGUI()
		{
			wallSpeedObj.transform.GetChild(0).GetComponent<Text>().text = "WALL SPEED: " + Wall.speed.ToString("f2");
			ballSizeObj.transform.GetChild(0).GetComponent<Text>().text = "BALL SIZE: " + Ball.size.ToString("f2");
			ballSpeedObj.transform.GetChild(0).GetComponent<Text>().text = "BALL SPEED: " + Ball.speed.ToString("f2");
			noOfBallsObj.GetComponent<Text>().text = "BALLS: " + noOfBalls.ToString();
		}

		// Method: UpdatePercent
		// Instance Method: Updates percentage value.
		public void UpdatePercent( float percent )
		{
			// Example: 45.6 gives tens 4 and ones 5. Anything above 99 is shown as 99 so the tens
			// index stays a single digit.
			int fracVal = (int)(percent%10);
			int tensVal = (int)(percent/10);

			// If the value is a hundered, just display 99
			if( percent > 99 )
			{
				percentOnesObj.sprite = numberSprites[9];
				percentTensObj.sprite = numberSprites[9];        
			}
			else
			{
				percentOnesObj.sprite = numberSprites[fracVal];
				percentTensObj.sprite = numberSprites[tensVal];  				
			}

			UpdatePercentLights( percent );
			

			// Check to see if the new percentage has hit the target percentage if it has then notify the win function.
			if (percent > winPercent) 
			{
				StartCoroutine(LevelCompleteAnim());
			    
			}
		}

		// Method: UpdatePercentLights
		// Updates the progress bar base on the target percentage.
		private void UpdatePercentLights(float _percent)
		{
			// Example: 10 lights, target 70, percent 35 gives 0.5, so 5 lights are lit. At or
			// above the target, all of them are lit.
			float percentage = _percent / winPercent;
			int maxOn = (int)((float)percentLights.Count * percentage);

			for( int i = 0; i < percentLights.Count; ++i)
			{
				if( i < maxOn)
				{
					// Lit colour is orange (255,152,0); unlit is translucent white.
					percentLights[i].color = new Color( 1.0f, 152.0f / 255.0f, 0.0f, 1.0f );
					
				}
				else
				{
					percentLights[i].color = new Color( 1.0f, 1.0f, 1.0f, 0.75f );
					
				}
			}
		}

		// Method: ChangeDifficulty
		// This method will set the level data to the correct levels for the difficulty selected.
		public void ChangeDifficulty(int _value)
		{

		}

		// Method: ApplyLevelData
		// Instance Method: Sets the max lives, number of balls and target percentage amount based upon the currentLevel.
		private void ApplyLevelData()
		{
            // Level 0 has 1 ball at speed 50, level 1 has 1 ball at 100, level 2 has 2 balls at
            // 50. The ball count rises every two levels.
            noOfBalls = (currentLevel / 2) + 1;
            Ball.speed = ((currentLevel % 2 == 0) ? 50.0f : 100.0f);


            Ball.size = 20.0f;

            // The target drops by 0.75 per level and is truncated: level 40 gives 70 - 30 = 40,
            // level 80 gives 10.
            winPercent = 70 - (int)(currentLevel * 0.75f);
            Wall.speed = 300.0f;

        }

		// Method: ChangeLevel
		public void ChangeLevel(int _value)
		{
			currentLevel = _value;
			ApplyLevelData();
		}

		// Method: CleanUp
		// This method facilitates the destorying of the walls/blocks and balls.
		public void CleanUp()
		{
			// The pitch overlay that ShowFullPitch turns on is hidden again before the next round.
			fullPitchObj.SetActive( false );

			wallController.CleanUp();
			CleanUpBalls();
		}

		private void CleanUpBalls()
		{
			// Iterate through all balls and destroy the lot, then clear the container.
			for (int i = 0; i < balls.Count; ++i) {
				Destroy (balls [i]);
			}
			balls.Clear ();
		}

		// Method: GetDifficulty
		// This method returns whether the difficulty for the level is either easy, medium or hard.
		public int GetDifficulty ()
		{
			return -1;
		}

		public List<string> GetDifficultyLabels ()
		{
			var __toReturn = new List<string> ();
			__toReturn.Add ( "LEVELS" );
			return __toReturn;
		}

		// Method: GetGameDatabase
		// A method that returns the game database to be used when saving out levels passed and scores.
		public string GetGameDatabase ()
		{
			// This database key is used for saving progress and scores.
			return "spikeball";
		}

		// Method: GetGameInstruction
		// A method that returns the game text.
		public string GetGameInstruction() 
		{
			return MCP.Text("games_title_game11_bodytext01");
		}

		// Method: GetGameTitle
		// Method that returns the game title.
		public string GetGameTitle ()
		{
			return MCP.Text("games_title_game11_maintitle01");
		}

		// Method: GetLevelNumber
		// This method returns the current level number.
		public int GetLevelNumber ()
		{
			return currentLevel;
		}

		// Method: GetNumberOfLevels
		// Returns the number of levels as an int.
		public int GetNumberOfLevels ()
		{
            // Levels run 0 to 80 inclusive, because NextLevel wraps only once currentLevel goes
            // past this value.
            return 80;
		}

		public int GetNumberOfLevels (int _difficulty)
		{
			return GetNumberOfLevels ();
		}

		// Method: GetScore
		// This method returns the current score.
		public int GetScore ()
		{
			return 0;
		}

		// Method: GoToMenu
		// This method displays the current menu
		public void GoToMenu ()
		{
			localCanvas.renderMode = RenderMode.ScreenSpaceCamera;
			gameBaseGameplayCanvas.renderMode = RenderMode.ScreenSpaceCamera;
            // Check to see if we have debug flag on and if we have go straight back to the level select.
            if (GameBase.Instance.debug == true)
            {
                GameBase.Instance.debug = false;
                GameBase.Instance.GoToLevelSelect();
            }
            else
            {
                GameBase.Instance.GoToInstructions();
            }
            // CleanUp runs after the state change, so walls and balls are removed whichever screen
            // is shown.
            CleanUp ();
		}

		private void ShowFullPitch()
		{
			fullPitchObj.SetActive( true );

			// Turn items on
			for( int i = 0; i < wallController.footballerObjs.Count; ++i )
			{
				wallController.footballerObjs[i].SetActive(true);
			}

			// Turn colours off
			for( int i = 0; i < wallController.coverObjects.Count; ++i )
			{
				wallController.coverObjects[i].gameObject.SetActive(false);
			}

			// Balls have already been destroyed by LevelCompleteAnim before this runs, so this
			// loop normally finds none.
			for( int i = 0; i < balls.Count; ++i)
			{
				balls[i].SetActive(false);
			}

            pitchLinesImage.color = endgamePitchLinesCol;

        }

        /// <summary>
        /// Sets started to false first, so PlayerInput stops making walls before the balls are
        /// removed.
        /// </summary>
        IEnumerator GameOverAnim()
        {
            started = false;
            CleanUpBalls ();

            localCanvas.renderMode = RenderMode.ScreenSpaceCamera;
            gameBaseGameplayCanvas.renderMode = RenderMode.ScreenSpaceCamera;

            yield return new WaitForSeconds(0.5f);

            GameOver();
        }

        // Method: GameOver
        // This is called if the player reaches zero lives and must display the new high score for the level and return to the main menu.
        public void GameOver()
        {
			// The balls were destroyed in GameOverAnim, so this loop normally finds an empty list.
			for (int i = 0; i < balls.Count; ++i) {
				balls [i].transform.Find ("BallImage").GetComponent<RotateSpinner>().TogglePause (true);
                balls[i].transform.Find("BallImage").GetComponent<SpriteAnim>().paused = true;
            }

			// levelFailed must be set before the state changes, so GameBase shows the failed
			// result.
			GameBase.Instance.levelFailed = true;
            if (GameBase.Instance.debug)
            {
                GoToMenu();
            }
            else
            {
                GameBase.Instance.ChangeState(GameBase.InternalState.GameOver);
            }

			SoundManager.Instance.PauseSound (ambience, true);
			SoundManager.Instance.FadeOutMusic (1.5f, false);
        }

        /// <summary>
        /// Shows the full pitch, waits 0.25 s, plays the whistle, then waits 2 s before reporting
        /// the result.
        /// </summary>
        IEnumerator LevelCompleteAnim()
        {
			started = false;
			CleanUpBalls();

			localCanvas.renderMode = RenderMode.ScreenSpaceCamera;
			gameBaseGameplayCanvas.renderMode = RenderMode.ScreenSpaceCamera;

			ShowFullPitch();
            yield return new WaitForSeconds(0.25f);

            PlayFinalWhistleSound();

            yield return new WaitForSeconds(2.0f);

            LevelComplete();
        }

        // Method: LevelComplete
        // This is called if the player manages to reach the target area size on the last level.
        public void LevelComplete()
        {
			for (int i = 0; i < balls.Count; ++i) {
				balls [i].transform.Find ("BallImage").GetComponent<RotateSpinner>().TogglePause (true);
                balls[i].transform.Find("BallImage").GetComponent<SpriteAnim>().paused = true;
            }

			GameBase.Instance.levelFailed = false;

			if (GameBase.Instance.debug) {
				GoToMenu ();
			} else {
				GameBase.Instance.ChangeState (GameBase.InternalState.GameOver);
			}
        }

		// Method: NextLevel
		// increase the level and start the game from the beginning .
		public void NextLevel()
		{
			// Going past the last level resets currentLevel to 0 and returns to the menu instead
			// of starting a round.
			currentLevel += 1;

			if (currentLevel > GetNumberOfLevels ()) {
				currentLevel = 0;
				GoToMenu ();
				return;
			}

			ChangeLevel (currentLevel);

			StartGame ();
		}

		// Method: Restart
		// Instance Method: Sets up the level again with the current settings.
		public void Restart()
		{
			StartGame();
		}

		// Method: CreateBalls
		// Instance Method: Creates all of the balls avaialble for a given level.
		private void CreateBalls()
		{
			// The distances between the balls
			const float XSPACING = 100;
			const float YSPACING = -50;

			// Example: 1 ball gives currentY = 100 - 50*5*0.5 = -25 and currentX = -200 +
			// 100*5*0.5 = 50. The grid holds 6 balls per row and rows step 50 units down.
			float currentY = XSPACING + YSPACING * (maxRows - (noOfBalls / maxBallsPerRow)) * 0.5f;
			float currentX = -200;

			// Rows with fewer than 6 balls are centred horizontally.
			if (noOfBalls < maxBallsPerRow) 
			{
				currentX += XSPACING * (maxBallsPerRow - noOfBalls) * 0.5f;
			}

			// Loop though how many balls we need and create there gameobject wrappers.
			for (int i = 0; i < noOfBalls; ++i) {
				float x = currentX + XSPACING * (i % maxBallsPerRow);
				float y = currentY + YSPACING * (i / maxBallsPerRow);

				GameObject ball = Instantiate (ballPrefab, ballParent.transform);
				ball.GetComponent<RectTransform> ().localPosition = new Vector3 (x, y, 0.0f);
				ball.GetComponent<Ball> ().manager = this;

				balls.Add (ball);
			}
		}

		// Method: StartGame
		// Sets up the game with its default values and strats relavent levels.
		public void StartGame()
		{
			// Ambience is unpaused first, then started only if it is not already playing, so it
			// never runs twice.
			SoundManager.Instance.PauseSound (ambience, false);
			if( SoundManager.Instance.IsSoundPlaying( ambience) == false)
			{
				SoundManager.Instance.PlaySFX (ambience, 1.0f, 1.0f, 0.0f, false, true);

			}
			SoundManager.Instance.CrossFadeMusic ("NimbusLoop", 1.0f, 1.0f, false);

			// Clean up all the remaining blocks and balls and render a new game object.
			CleanUp ();

			if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive ()) {
				GameBase.Instance.levelFailed = false;
			}

			CreateBalls ();
			localCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
			gameBaseGameplayCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
			GameBase.Instance.ChangeState( GameBase.InternalState.Gameplay);
			GameBase.Instance.StartTimer (false, 0.0f);
			// Lives are reset here on every start, including restarts.
			currentLives = maxLives;
			// Resets the percent digits and lights to zero for the new round.
			UpdatePercent (0.0f);
            pitchLinesImage.color = ingamePitchLinesCol;

			if (paused) {
				TogglePause ();
			}

			// Set last, so input and the pause button become active only once set-up is complete.
			started = true;
		}

		IEnumerator BooCoroutine()
		{
            SoundManager.Instance.PlaySFX(whistleShortSound, 1.0f, 1.0f, 0.0f, false, false);
            // The boo follows the whistle after 0.25 s, with a small random pitch change.
            yield return new WaitForSeconds(0.25f);
			SoundManager.Instance.PlaySFX( booSound, 1.0f, Random.Range(0.95f, 1.05f), 0.0f, false, false);
        }

		// Method: PlayBooSound
		// Plays the whistle followed by the crowd booing.
		public void PlayBooSound()
		{
            StartCoroutine(BooCoroutine());
        }

		public void PlayFinalWhistleSound()
		{
			SoundManager.Instance.PlaySFX( finalWhistleSound, 0.5f, 1.0f, 0.0f, false, false );
		}

        private void PlayCheerComponent(int level, float volume = 1.0f, float pitch = 1.0f, float pan = 0.0f)
        {
            // A clip is not started again while it is still playing, so cheers do not stack on
            // themselves.
            if (SoundManager.Instance.IsSoundPlaying(cheerSounds[level]) == false)
            {
                SoundManager.Instance.PlaySFX(cheerSounds[level], volume, pitch, 0.0f, false, false);
            }
        }

        public void PlayCheerSound(float percent)
        {
            // The cheer level is the percent as a share of the target, scaled to 0..7; reaching the target gives level 7
            int soundOffset = (int)((percent / winPercent)*7.0f);
            soundOffset = Mathf.Clamp(soundOffset, 0, 7);
            
            // Add some randomness to the pitch of the sound         
            float pitch = Random.Range(0.9f, 1.1f);
            float pitch2 = Random.Range(0.9f, 1.1f);
            // This will only play one sound effect,
            // pan = 0.0f is center, pan = -1.0f is left speaker, pan = 1.0f is right speaker
            switch (soundOffset)
            {
                case 0:
                       
                PlayCheerComponent(0, 0.85f, pitch);
                
                break;

                case 1:
                   
                PlayCheerComponent(0, 1.0f, (0.94f * pitch), 0.25f);
                PlayCheerComponent(1, 1.0f, (1.04f * pitch2), 0.75f);

                break;

                case 2:
                   
                PlayCheerComponent(1, 0.85f, pitch);
                PlayCheerComponent(2, 0.85f, pitch2);

                break;

                case 3:
                   
                PlayCheerComponent(0, 1.000f, (0.94f * pitch), 0.25f);
                PlayCheerComponent(3, 1.000f, (1.04f * pitch2), 0.75f);

                break;

                case 4:
                   
                PlayCheerComponent(1, 1.0f, pitch);
                PlayCheerComponent(3, 1.0f, pitch2);

                break;

                case 5:
                   
                PlayCheerComponent(0, 1.000f, (0.94f * pitch), 0.25f);
                PlayCheerComponent(1, 1.000f, (0.94f * pitch), 0.25f);
                PlayCheerComponent(2, 1.000f, (1.04f * pitch2), 0.75f);

                break;

                case 6:
                   
                PlayCheerComponent(2, 0.85f, pitch);
                PlayCheerComponent(3, 0.85f, pitch2);

                break;

                case 7:
                   
                PlayCheerComponent(0, 1.000f, (0.94f * pitch), 0.25f);
                PlayCheerComponent(1, 1.000f, (1.04f * pitch2), 0.75f);
                PlayCheerComponent(2, 1.000f, 1.0f);
                PlayCheerComponent(3, 1.000f, 1.0f);

                break;
            }
        }

        public void PlayBallBounceSound()
        {     
           // Bounce sounds are limited to one every 0.25 s, however many balls collide.
           if (ballBounceSoundTimer > 0.25f)
           {
                SoundManager.Instance.PlaySFX(ballBounceSound[Random.Range(0, ballBounceSound.Length)], Random.Range(0.4f, 0.6f), Random.Range(0.975f, 1.0125f), 0.0f, false, false);
                ballBounceSoundTimer = 0.0f;
           }
        }


        // Method: ChangeNumberOfBalls
        // Instance Method: Increase/Decreases the number of balls
        public void ChangeNumberOfBalls( int _value )
		{
			// Kept between 1 and 30; 30 fills the 5 rows of 6 that CreateBalls lays out.
			noOfBalls = Mathf.Clamp( noOfBalls + _value, 1, 30);
		}

		// Method: OnWallSpeedValChanged
		// Called when the slider is modified.
		public void OnWallSpeedValChanged()
		{
			float maxSpeed = 10.0f;
			// Child 1 of the debug object must hold a Slider; its value is scaled by 10. Child 0
			// holds the label text.
			Wall.speed = wallSpeedObj.transform.GetChild( 1 ).GetComponent<Slider>().value * maxSpeed;
		}

		// Method: OnBallSizeValChanged
		// Called when the slider is modified
		public void OnBallSizeValChanged()
		{
            float maxSize = 5.0f;
            Ball.size = ballSizeObj.transform.GetChild( 1 ).GetComponent<Slider>().value * maxSize;
		}

		// Method: OnBallSpeedValChanged
		// Called when the slider is modified.
		public void OnBallSpeedValChanged()
		{
			float maxSpeed = 10.0f;
			Ball.speed = ballSpeedObj.transform.GetChild( 1 ).GetComponent<Slider>().value * maxSpeed;
		}

		// Method: ToggleInvincible
		// Called when the invincible toggle is toggled.
		public void ToggleInvincible()
		{
			debugIsInvincible = invincibleToggle.isOn;
		}

		// endregion: Intance Methods
	}

}
