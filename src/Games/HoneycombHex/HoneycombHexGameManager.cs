using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace Games.HoneycombHex
{

	/// <summary>
	/// Besides the IGame queries near the top, the class holds the whole round state in its own
	/// fields and drives Crystal, InventorySlot, Timer and the smart bomb components through their
	/// members, such as Settle, BruteForceSettle, Crush, chainRoots and neighbours.
	/// </summary>
	public class HoneycombHexGameManager : MonoBehaviour, IGame {

		public enum InternalState {menu,game}
		/// <summary>
		/// Update and OnGUI do their work only in the game state. StartGame sets it as its last
		/// step and LevelComplete returns it to menu. As an enum field it starts as menu, its first
		/// value.
		/// </summary>
		InternalState internalState;
		/// <summary>
		/// Index into the levels list. ReadLevel and WriteLevel set it even when the index is past
		/// the end, and Start reads this level before the round begins.
		/// </summary>
		public int currentLevelNumber = 0;

		public void ChangeDifficulty (int _value){}

		/// <summary>
		/// Changes the level.
		/// </summary>
		/// <param name="_value">Value.</param>
		public void ChangeLevel(int _value){
		}

		public void GoToMenu(){

		}

		//PHYSICS ITERATIONS SETTINGS BACKUPS
		int velocityIterations;
		int positionIterations;
		float baumgarteScale;

		//GAMEBASE API CALLS
		
		IEnumerator SetupBase() {
			// The pause action is registered only after GameBase.Init has finished; a pause raised
			// by GameBase then calls Pause, which calls PauseGame(true).
			yield return StartCoroutine(GameBase.Instance.Init(this));
			GameBase.Instance.SetGameBaseInGamePauseAction(Pause);
			ChangeLevel(0);
		}
		
	
		//GAME SPECIFIC VARIABLES
		public float timeOfLastChange = 0f;


		/// <summary>
		/// Step passed to PlayPointsSound; AddScoreOfChain raises it by one each time the points
		/// sound plays, so successive chains climb the chromatic scale.
		/// </summary>
		public int pointAddStep = 0;
		/// <summary>
		/// Game time before which the next queued top crystal may not spawn; Update moves it 0.5 to
		/// 1 second ahead after each spawn.
		/// </summary>
		float generateFromTopDelay = 0;
		/// <summary>
		/// Number of top crystals still queued by GenerateOneFromTheTop(); Update spawns them one
		/// at a time and Reset empties the queue.
		/// </summary>
		int generateFromTopPending = 0;

		//GAME STARTING PROCEDURES
		int indicatorsActiveLastFrame = 0;
		/// <summary>
		/// Begins a round. It must run after Start, which fills the score text fields, the colour
		/// set and the radii used here, and the starting crystals must already be in the scene
		/// tagged Player.
		/// </summary>
		public void StartGame(){

			// calculateFPS is started by name and loops until StopAllCoroutines in CloseGame stops
			// it.
			if (showFPS)
				StartCoroutine("calculateFPS");
			
			// numberOfUnsnapped must start at zero, because SetAllSnapped treats zero as a board
			// at rest and spawns and forced settles move it by one.
			realTotalScore = 0;
			shownTotalScore = 0;
			numberOfUnsnapped = 0;
			numberOfAwaken = 0;
			totalScoreText.enabled = scoreEnabled;
			totalScoreTextShadow.enabled = scoreEnabled;
			

			// The five timer indicators are visible only with automatic bottom-up generation; the
			// indicators array needs at least five entries.
			if (!automaticBottomUpGenerationEnabled){
				for (int i=0; i < 5; i++)
					indicators[i].GetComponent<SpriteRenderer>().enabled = false;
			} else {
				for (int i=0; i < 5; i++)
					indicators[i].GetComponent<SpriteRenderer>().enabled = true;	
			}
				
			// The camera's x moves to one of two fixed values depending on whether the inventory
			// is shown; y and z are kept.
			if (inventoryEnabled)
				Camera.main.transform.position = new Vector3(53, Camera.main.transform.position.y, Camera.main.transform.position.z);
			else
				Camera.main.transform.position = new Vector3(38, Camera.main.transform.position.y, Camera.main.transform.position.z);
			// Puzzle mode cannot be combined with falling crystals, automatic generation or rocks;
			// it is switched off with a printed message instead of stopping the round.
			if (puzzleModeEnabled) {

				if (fallFromTheTopEnabled || automaticBottomUpGenerationEnabled || rocksEnabled) {
					print("Puzzle mode cannot be enabled because at least one of the following is enabled: rocksEnabled, fallFromTheTopEnabled or automaticBottomUpGenerationEnabled");
					puzzleModeEnabled = false;
				}
			}

			// Free crystals already placed in the scene become the starting board; crystals of the
			// other boundary types are left out of activeCrystals.
			GameObject[] objects = GameObject.FindGameObjectsWithTag("Player");
			foreach (GameObject g in objects)
				if (g.GetComponent<Crystal>()!=null && g.GetComponent<Crystal>().boundaryType == Crystal.BoundaryType.free){
					activeCrystals.Add(g.GetComponent<Crystal>());
					g.GetComponent<Crystal>().isPartOfActiveCrystals = true;
				}
				
			// Gives each board crystal a random colour. Kinematic crystals are tinted with the
			// background colour of the Camera on this object, rocks get their level and may get a
			// dark rune, and the rest show their colour.
			foreach(var item in activeCrystals)
			{
				if(item == null || item.destroyed)
					continue;

				// The integer Random.Range excludes its upper bound, so the index runs from 0 to
				// nbOfColours - 1, matching the length of selectedColorOptions.
				item.hexSpriteIndex = UnityEngine.Random.Range(0, nbOfColours);
				item.color = selectedColorOptions[item.hexSpriteIndex];
				// A rock level is drawn for every crystal, kinematic ones included, but it is
				// applied only in the middle branch.
				int r = InitialRockLevelProbability();
				
				if (item.GetComponent<Rigidbody2D>().isKinematic){
					item.gameObject.transform.Find("SpriteChild").GetComponent<SpriteRenderer>().color = GetComponent<Camera>().backgroundColor;
				} else if (r > 0) {
					item.AddRockLevel(r);

					// DarkRuneOccurenceProbability returns 0, 1 or 2, cast to Crystal.Type; it is
					// drawn only for crystals that actually became rocks.
					if (item.rockLevel > 0)
						item.type = (Crystal.Type)DarkRuneOccurenceProbability();					
				} else {
					item.gameObject.transform.Find("SpriteChild").GetComponent<SpriteRenderer>().color = item.color;
				}

			}
			// InitialSettlement polls until the board is snapped and then sets gameReady, which
			// GenerateNewLine uses to decide which crystals ride up with a new row.
			StartCoroutine(InitialSettlement());

			gameBoardContainer.SetActive(true);

			// The generation period restarts from the level value; Update shortens it over time.
			currentGeneratePeriod = generatePeriod;

			gamePaused = false;
			// Invoke uses scaled time, so the initial rows start moving 0.1 s of game time after
			// the round starts.
			Invoke("InitialConfiguration",0.1f);

			// The canvas is hidden but each child is re-enabled, so anything switched off on a
			// previous game over shows again the next time the canvas appears.
			gameOverCanvas.gameObject.SetActive(false);
			for (int i = 0; i < gameOverCanvas.gameObject.transform.childCount; i++)
				gameOverCanvas.gameObject.transform.GetChild(i).gameObject.SetActive(true);
				

			// Every slot is started for every round; saved inventory is loaded afterwards only
			// when the inventory is enabled.
			for (int i = 0; i < inventory.Length; i++)
				inventory[i].Start();
			
			if (inventoryEnabled){
				LoadInventory();
			}

			// Switching to the game state last keeps Update and OnGUI from running their game
			// branch on a half-built board.
			internalState = InternalState.game;
			GameBase.Instance.ChangeState(GameBase.InternalState.Gameplay);
		}

		/// <summary>
		/// Ends the round: in GameBase debug mode it goes to the menu, otherwise it reports
		/// GameOver to GameBase. HideAndDisableAll runs first, so the board is gone before the
		/// state changes.
		/// </summary>
		public void LevelComplete(){

			HideAndDisableAll();
			if (GameBase.Instance.debug){
				GoToMenu();
			} else {
				GameBase.Instance.ChangeState(GameBase.InternalState.GameOver);
			}
			internalState = InternalState.menu;
		}

		public void NextLevel(){
		}


		/*
		 * Get's the game's title to show in title screen
		 */
		public string GetGameTitle(){
			return "!HONEYCOMB HEX";
		}

		public string GetGameDatabase(){
			return "honeycombhex";
		}

		public string GetGameInstruction(){
			return "!HONEYCOMB HEX";
		}

		public int GetDifficulty(){
			return 0;
		}

		/// <summary>
		/// The remaining IGame queries describe one level under a single difficulty label.
		/// </summary>
		public List<string> GetDifficultyLabels(){
			List<string> _labels = new List<string>();
			_labels.Add("Levels");
			return _labels;
		}

		public int GetLevelNumber(){
			return 0;
		}

		public int GetNumberOfLevels(){
			return 1;
		}

		public int GetNumberOfLevels(int _difficulty){
			return 1;
		}

		/// <summary>
		/// Clears the board and restores normal time; a new round still needs StartGame.
		/// </summary>
		public void Restart(){
			HideAndDisableAll();
			Reset();
		}

		/// <summary>
		/// Returns the committed score; points of a combo still in progress are added only when
		/// UpdateScore commits them.
		/// </summary>
		public int GetScore(){
			return realTotalScore;
		}

		public void CleanUp(){

		}
			
		#region Class Variables
		#pragma warning disable 0108


		/// <summary>
		/// Saved in Level as an int, so the enum order must match levels already saved.
		/// </summary>
		public ControlMode controlMode;
			// 0 - drawMode
			// 1 - switchMode
			// 2 - drawAndSwitch

		public bool autoCrush;
		/// <summary>
		/// Chain reactions and auto crush are saved with each level and can be toggled with the
		/// debug keys c and a.
		/// </summary>
		public bool chainReactions = false;
		/// <summary>
		/// When set, the generation clock stops until every crystal has snapped, and each new row
		/// freezes the board through FreezeCrystals while it moves in.
		/// </summary>
		public bool waitToRest;
		/// <summary>
		/// Drives the generation clock and the five indicators in Update; saved per level.
		/// </summary>
		public bool automaticBottomUpGenerationEnabled = false;
		/// <summary>
		/// Lets crystals drop from the top after a crushed chain, through
		/// ActionAfterCrushingSeveralCrystals.
		/// </summary>
		public bool fallFromTheTopEnabled = false;
		public bool inventoryEnabled = false;
		public bool manualBottomUpGenerationEnabled = false;
		public bool rocksEnabled = false;
		public bool scoreEnabled = false;
		/// <summary>
		/// StartGame and the editor switch this off whenever falling crystals, automatic generation
		/// or rocks are on.
		/// </summary>
		public bool puzzleModeEnabled = false;
		/// <summary>
		/// Index 0 enables the mono rune and index 1 the rock-on rune; DarkRuneOccurenceProbability
		/// and the editor each read both entries.
		/// </summary>
		public bool[] darkRunesEnabled;
		public int maxRockLevel;

		public float cSwitchMiniatureFactor = 0.6f;
		public float cDrawMiniatureFactor = 0.8f;


		/// <summary>
		/// Written by calculateFPS and drawn by OnGUI when showFPS is set.
		/// </summary>
		private int framesPerSec = 0;
		public bool showFPS = false;
		/// <summary>
		/// Game time before which another clink is skipped; PlayCrystalClinkSound moves it 0.025 s
		/// ahead.
		/// </summary>
		float clinkTimer = 0;
		/// <summary>
		/// The same kind of throttle for the points sound, with 0.125 s between plays.
		/// </summary>
		private float pointSoundtimer = 0;
		/// <summary>
		/// TryBruteForceSettle does nothing within one second of allSnapped turning false.
		/// </summary>
		float lastTimeAllSnappedChangedToFalse = 0f;

		/// <summary>
		/// Shared by StartCameraShake and CameraShake; a shake started while another runs changes
		/// these values for both loops.
		/// </summary>
		private float cameraShakeDuration=1;
		private float cameraShakeMagnitude=1;

		//Control
		[HideInInspector] public bool allSnapped = false;
		/// <summary>
		/// Count of free crystals still moving. GenerateOneFromTheTop adds one, GameOver and
		/// GenerateNewLine subtract one for each crystal they force snapped, and SetAllSnapped
		/// treats zero as a board at rest.
		/// </summary>
		public int numberOfUnsnapped = 0;
		public int numberOfAwaken = 0;
		/// <summary>
		/// Set once brute-force settling has run after the board came to rest with no rigidbody
		/// awake, so SetAllSnapped does its scene-wide scan once per rest.
		/// </summary>
		[HideInInspector] public bool allSnappedPositions = false;
		/// <summary>
		/// Number of outstanding freeze requests; FreezeCrystals keeps the crystals kinematic while
		/// it is above zero.
		/// </summary>
		[HideInInspector] public int actionsCausingFreeze = 0;

		//Crystals and Rockes generation sets
		public Color[] colorOptions;
		[HideInInspector]
		public int nbOfColours;
		/// <summary>
		/// Subset of colorOptions picked by boolSelectedColours in ReadLevel; nbOfColours is its
		/// length and colour indexes are drawn from it.
		/// </summary>
		[HideInInspector] public Color[] selectedColorOptions;
		
		[HideInInspector] public bool actionCausedByUser = false;

		/// <summary>
		/// Distance from a hexagon's centre to a corner. Start derives shortestHexagonRadius, the
		/// centre-to-edge distance, as longest / 2 * sqrt 3, so 2 gives about 1.732.
		/// </summary>
		public float longestHexagonRadius;
		[HideInInspector]
		public float shortestHexagonRadius;

		/// <summary>
		/// Percent range of a crushed chain's length that drops back in from the top; see
		/// CrystalFallProbability.
		/// </summary>
		public int minCrystalFallProbability;
		public int maxCrystalFallProbability;

		/// <summary>
		/// Percent chances for rock levels 1 to 3, taken as consecutive bands of 1 to 100 by
		/// InitialRockLevelProbability; whatever the three leave of 100 means no rock.
		/// </summary>
		public int initialRockLevel1Probability;
		public int initialRockLevel2Probability;
		public int initialRockLevel3Probability;
		/// <summary>
		/// Percent chance that RockOnRockLevelProbability returns 1.
		/// </summary>
		public int rockOnProbability;

		/// <summary>
		/// Board crystals. Entries can be null or destroyed, so every loop over the list here skips
		/// those.
		/// </summary>
		[HideInInspector] public List<Crystal> activeCrystals;

		//WaitToRest and DrawControl+SwitchControl?
		[HideInInspector]
		public bool lineGenerationInProgress = true;
		[HideInInspector]
		public bool switchControlInProgress = false;
		[HideInInspector]
		public List<Crystal> switchControlFirstSelected;
		[HideInInspector]
		public bool drawControlInProgress = false;
		[HideInInspector]
		public List<Crystal> controlChainSelected;
		
		
		//Accessed prefabs
		public GameObject crystalPrefab;
		public GameObject localScorePrefab;
		public GameObject scoreToBeAddedPrefab;
		public GameObject smartBombPrefab;
		public GameObject icePrefab;
		public GameObject timerPrefab;

		/// <summary>
		/// Active countdown timers, one per Timer.Type, stacked on screen four units apart.
		/// </summary>
		[HideInInspector]
		public List<Timer> timers = new List<Timer>();



		//Inventory
		public GameObject[] indicators;
		public int[] smartBombOccurences; // occurences ordered in the same way as SmartBombType enum values
		public int monoOccurence;
		public int rockOnOccurence;
		/// <summary>
		/// Moved up together with the board while GenerateNewLine pushes a row in.
		/// </summary>
		[HideInInspector] public List<GameObject> invisibleSwappingCrystals = new List<GameObject>();


		#region Sounds
		/// <summary>
		/// Loaded from Resources in Start; Resources.Load followed by as yields null for a missing
		/// clip.
		/// </summary>
		private AudioClip explosion;
		private AudioClip implosion;
		private AudioClip[] clink;
		private AudioClip swap;
		private AudioClip points;
		private AudioClip pointsAdd;
		private AudioClip lineMove;
		private AudioClip lineStop;
		private AudioClip bees;
		private AudioClip fall;
		private AudioClip tick;
		private AudioClip freeze;
		private AudioClip speedDown;
		private AudioClip speedUp;
		private AudioClip link;
		private AudioClip alarm;


		#endregion Sounds
		
		public InventorySlot[] inventory; // inventory slots order in the same way as SmartBombType enum values
		public Sprite boundarySprite;
		public Sprite lockedInventorySlotSprite;

		public List<Sprite> rockSprites;
		public List<Sprite> hexSprites;
		public List<Sprite> smartBombSprites; ///smart bomb sprites ordered in the same way as SmartBombType enum values


		//Smart Bombs		
		public int dynamiteRadius;
		
		/// <summary>
		/// Freeze lasts freezeDuration seconds of game time; slow motion runs at
		/// slowMotionTimeScale, with its length worked out in StartSlowMotion.
		/// </summary>
		public float freezeDuration;
		public float slowMotionDuration;
		public float slowMotionTimeScale;
		/// <summary>
		/// Game times at which Update ends freeze and slow motion; HideAndDisableAll zeroes both.
		/// </summary>
		private float freezeFinishTime;
		private float slowMotionFinishTime;
		[HideInInspector] public float dynamiteUsedTime = 0;
		[HideInInspector] public bool freezeGenerationAfterExplosion = false;
		[HideInInspector] public bool slowMotionON = false;
		[HideInInspector] public bool freezeON = false;
		/// <summary>
		/// Each is set when that bomb is used. Update clears all four whenever freeze is off, so
		/// all four must be used inside one freeze for freezeMultiBombAchFinished to be set.
		/// </summary>
		[HideInInspector] public bool hasColourBombUsed = false;
		[HideInInspector] public bool hasHexPickerUsed = false;
		[HideInInspector] public bool hasBombUsed = false;
		[HideInInspector] public bool hasTimeWarpUsed = false;
		[HideInInspector] public bool freezeMultiBombAchFinished = false;
		/// <summary>
		/// Once freezeUsed reaches three, Update sets freezeUsedThreeTimes.
		/// </summary>
		[HideInInspector] public int freezeUsed = 0;
		[HideInInspector] public bool freezeUsedThreeTimes = false;
		/// <summary>
		/// Order matters: inventory slots, smartBombOccurences and smartBombSprites follow it, and
		/// SmartBombOccurenceProbability returns a value's index plus one.
		/// </summary>
		public enum SmartBombType { Dynamite, ColourBomb, SloMo, ColourPicker, Freeze}
		
		//Automatic bottom-up generation settings
		public float generatePeriod;
		public float generatePeriodDecreasement;
		public float generatePeriodDecreasementPeriod;
		public float minGeneratePeriod;
		/// <summary>
		/// Rows pushed in by InitialConfiguration at the start of a round.
		/// </summary>
		public int numberOfLinesInitially;

		/// <summary>
		/// Working copy of generatePeriod for the current round.
		/// </summary>
		float currentGeneratePeriod;
		/// <summary>
		/// Seconds on the generation clock. It advances only while nothing is waiting and is reset
		/// to zero by GenerateNewLine after each row.
		/// </summary>
		float timeForGeneration = 0f;
		/// <summary>
		/// Next pair of leftTop and rightTop border pieces to move down after a row; it wraps at
		/// leftTop.Length, so rightTop needs at least as many entries.
		/// </summary>
		int currentBorderIndex = 0;
		public GameObject[] leftTop;
		public GameObject[] rightTop;
		/// <summary>
		/// Gravity scale given back to crystals after GenerateNewLine set it to zero for those
		/// riding up with a row.
		/// </summary>
		public float normalGravityScale = 20f;


		//Manually Playing
		[HideInInspector] public bool smartBombDraggingInProgress=false;
		[HideInInspector] public Crystal smartBombDragTarget = null;
		[HideInInspector] public List<Crystal> smartBombSelectedCrystals;

		// Target score settings
		public bool targetScoreEnabled = false;
		public int targetScore = 0;
		/// <summary>
		/// Committed score. shownTotalScore is the displayed number, which only AddToShownScore
		/// raises.
		/// </summary>
		int realTotalScore = 0;
		int shownTotalScore = 0;
		/// <summary>
		/// Points of the chains in the current combo, before the multiplier.
		/// </summary>
		int scoreBaseToMultiply = 0;
		int scoreMultiplier = 1;
		/// <summary>
		/// Chains counted in the current combo; ScoreMultiplier maps it to scoreMultiplier.
		/// </summary>
		int scoreNbOfChains = 0;
		/// <summary>
		/// Time of the first chain of the current combo; SetAllSnapped waits at least 0.2 s after
		/// it.
		/// </summary>
		float scoreTimeOfLastAction = 0;
		/// <summary>
		/// Time the board came to rest with a combo pending; Update commits the combo two seconds
		/// later.
		/// </summary>
		float timeOfLastAllSnapped = 0;
		/// <summary>
		/// Set by SetAllSnapped when a combo is ready to commit, cleared by UpdateScore.
		/// </summary>
		bool scoreToBeUpdated = false;


		//Score prefab, Text and feedback
		private Text totalScoreText;
		private Text totalScoreTextShadow;
		private Text currentScoreText;
		private Text currentMultiplierText;
		[HideInInspector] public int newRocks;


		// --- Rock On and Mono Settings --- //
		public float darkRunePulseDelay;
		/// <summary>
		/// Crystal and time recorded by DrainColors; rockOnSource and rockOnTimeActivated below are
		/// recorded the same way by RockOn.
		/// </summary>
		[HideInInspector] public Crystal monoSource = null;
		[HideInInspector] public float monoTimeActivated = 0f;
		public float monoDuration;
		public float rockOnDuration;
		public Color monoColor;
		public GameObject darkRunePrefab;
		[HideInInspector] public Crystal rockOnSource = null;
		[HideInInspector] public float rockOnTimeActivated = 0f;
		/// <summary>
		/// DarkRuneOccurenceProbability hands out at most one mono and one rock-on rune while these
		/// are set; in the code here only HideAndDisableAll clears them.
		/// </summary>
		[HideInInspector] public bool containsMono = false;
		[HideInInspector] public bool containsRockOn = false;


		//Game Over -  Stats and feedback
		public Image gameOverPanel;
		public Text gameOverText;	
		public Text gameOverScoreText;
		/// <summary>
		/// Set by InitialSettlement once the first board has settled; while it is false
		/// GenerateNewLine moves every non-top crystal that is not falling.
		/// </summary>
		[HideInInspector] public bool gameReady = false;
		/// <summary>
		/// Guards GameOver against a second call and stops top spawns, scoring, slow motion and
		/// freeze changes.
		/// </summary>
		[HideInInspector] public bool gameOver = false;
		/// <summary>
		/// Set while paused and while the board is torn down; the generation clock, score commit
		/// and timer expiry in Update all check it.
		/// </summary>
		[HideInInspector] public bool gamePaused = false;


		public Canvas gameOverCanvas;

		public Canvas worldCanvas;

		/// <summary>
		/// Running total of crystals in scored chains.
		/// </summary>
		int numberOfHexesDestroyed = 0;
		public int numberOfBombsUsed = 0;

		//  --- Collider settings ---  //
		public float cColliderA;
		public float cColliderThreshold;
		/// <summary>
		/// Largest distance from its snap point that a moving crystal may be for
		/// TryBruteForceSettle to go ahead.
		/// </summary>
		public float cSnapTreshold;
		public float cVelocityTreshold;
		public float cMinMagnitude;
		public float cAdjustTreshold;
		public float cGravityMagnitude;

		// --- Touch Swipe Control Mode --- //
		public enum ControlMode { drawMode, switchMode, drawAndSwitch};


		#endregion Class Variables



		#region LevelEditor Variables

		/// <summary>
		/// Switches OnGUI between the Enter Editor button and the editor panel.
		/// </summary>
		bool editorOn = false;
		/// <summary>
		/// One flag per colorOptions entry; ReadLevel turns these into selectedColorOptions.
		/// </summary>
		bool[] boolSelectedColours;
		/// <summary>
		/// Camera background saved on entering the editor and restored on leaving it.
		/// </summary>
		Color bgColor;

		#endregion LevelEditor Variables

		public GameObject gameOverContainer;
		public GameObject gameBoardContainer;

		#region Level and Collider Settings Methods
		/// <summary>
		/// Saves the project's physics solver settings so CloseGame can put them back; a value
		/// already equal to the number it is compared with is not captured.
		/// </summary>
		void Awake () {
			if (Physics2D.velocityIterations != 70){
				velocityIterations = Physics2D.velocityIterations;
			}
			if (Physics2D.positionIterations != 25){
				positionIterations = Physics2D.positionIterations; 
			}
			if (Physics2D.baumgarteScale != 0.8f){
				baumgarteScale = Physics2D.baumgarteScale;
			}
		}

		#endregion Level and Collider Settings Methods

		#region Level Load, Save and Use Methods

		#pragma warning restore 0108




		/// <summary>
		/// Bundled level list, read by ReadLevel when no file exists at pathToLevelsFile.
		/// </summary>
		public TextAsset levelsFile;

		/// <summary>
		/// One saved level. LitJson maps public fields by name, so renaming a field stops it from
		/// reading levels already saved; ReadLevel and WriteLevel copy each field to and from the
		/// manager.
		/// </summary>
		public class Level{

			public bool[] boolSelectedColours;
			public int numberOfLinesInitially;
			public int controlMode;
			public bool targetScoreEnabled;
			public bool autoCrush;
			public bool chainReactions;
			public bool inventoryEnabled;
			public bool rocksEnabled;
			public int initialRockLevel1Probability;
			public int initialRockLevel2Probability;
			public int initialRockLevel3Probability;
			public int[] smartBombOccurences;
			public bool[] darkRunesEnabled;
			public int monoOccurence;
			public int rockOnOccurence;
			public int rockOnProbability;
			
			public bool scoreEnabled;
			public bool fallFromTheTopEnabled;
			public int minCrystalFallProbability;
			public int maxCrystalFallProbability;
			public bool manualBottomUpGenerationEnabled;
			public bool automaticBottomUpGenerationEnabled;
			/// <summary>
			/// Generation periods are stored as double and cast to the float fields in ReadLevel.
			/// </summary>
			public double minGeneratePeriod;
			public double generatePeriod;
			public double generatePeriodDecreasement;
			public double generatePeriodDecreasementPeriod;
			public bool puzzleModeEnabled;
			public bool showFPS;
		}
		
		/// <summary>
		/// Set in Start: a copy in persistent data on devices, a file in the project's Resources
		/// folder in the editor.
		/// </summary>
		private string pathToLevelsFile = string.Empty;

		/// <summary>
		/// Levels as last read or written. WriteLevel re-reads the file before changing it, while
		/// DeleteLevel works on this cached list.
		/// </summary>
		List<Level> levels = new List<Level>();

		/// <summary>
		/// Prepares what StartGame needs: levels file path, audio clips, score texts, radii and the
		/// level settings, then registers with GameBase. The board stays hidden and paused until
		/// StartGame.
		/// </summary>
		public void Start () {

			if (!Application.isEditor) {
				// On a device's first run the bundled levels resource is copied to persistent
				// data, so later runs and the level editor read and write that copy.
				if (!File.Exists(Application.persistentDataPath + "/CrystalCrushLevels.txt")) {

				
					Debug.Log("Found Crystal Crush Levels file!");
					TextAsset TestLevels = (TextAsset)Resources.Load("CrystalCrushLevels");
					File.WriteAllText(Application.persistentDataPath + "/CrystalCrushLevels.txt", TestLevels.text);
				}
				pathToLevelsFile = Application.persistentDataPath + "/CrystalCrushLevels.txt";

			} else {
				// In the editor, levels are saved straight into the project's resource file.
				pathToLevelsFile = Application.dataPath + "/Resources/Games/CrystalCrush/CrystalCrushLevels.txt";
			}


			lineMove = Resources.Load("Audio/GamesShared/StoneDragLoop") as AudioClip;
			lineStop = Resources.Load("Audio/GamesShared/Thud1") as AudioClip;
			explosion = Resources.Load("Audio/GamesShared/Explosion") as AudioClip;
			implosion = Resources.Load("Audio/GamesShared/Implosion") as AudioClip;
			swap = Resources.Load("Audio/GamesShared/Swish1") as AudioClip;
			clink = new AudioClip[3];
			clink[0] = (Resources.Load("Audio/GamesShared/Clink0") as AudioClip);
			clink[1] = (Resources.Load("Audio/GamesShared/Clink1") as AudioClip);
			clink[2] = (Resources.Load("Audio/GamesShared/Clink2") as AudioClip);
			points = Resources.Load("Audio/Ding_C4") as AudioClip;
			pointsAdd = Resources.Load("Audio/GamesShared/Win1") as AudioClip;
			bees = Resources.Load("Audio/GamesShared/Bees") as AudioClip;
			fall = Resources.Load("Audio/GamesShared/Fall") as AudioClip;
			tick = Resources.Load("Audio/GamesShared/ClockTick") as AudioClip;
			freeze = Resources.Load("Audio/GamesShared/Freeze") as AudioClip;
			speedDown = Resources.Load("Audio/GamesShared/SpeedDown") as AudioClip;
			speedUp = Resources.Load("Audio/GamesShared/SpeedUp") as AudioClip;
			link = Resources.Load("Audio/GamesShared/Lock") as AudioClip;
			alarm = Resources.Load("Audio/GamesShared/Alarm") as AudioClip;


			// All colours are selected until ReadLevel narrows the set below.
			selectedColorOptions = colorOptions;
			nbOfColours = selectedColorOptions.Length;

			// Score texts are found by child name on worldCanvas; a missing child makes Find
			// return null and the GetComponent call throw.
			totalScoreText = worldCanvas.transform.Find("TotalScore").GetComponent<Text>();
			totalScoreTextShadow = worldCanvas.transform.Find("TotalScoreShadow").GetComponent<Text>();
			currentScoreText = worldCanvas.transform.Find("CurrentScore").GetComponent<Text>();
			currentMultiplierText = worldCanvas.transform.Find("CurrentMultiplier").GetComponent<Text>();
			totalScoreText.enabled = scoreEnabled;
			totalScoreTextShadow.enabled = scoreEnabled;
			currentScoreText.enabled = false;
			currentMultiplierText.enabled = false;
			// Centre-to-edge distance of the hexagon: a longest radius of 1 gives about 0.866.
			shortestHexagonRadius = longestHexagonRadius/2 * Mathf.Sqrt(3);

			gamePaused = true;
			gameOverContainer.SetActive(false);
			
			gameBoardContainer.SetActive(false);
			
			// The current level is read before SetupBase, so its settings are in place before
			// GameBase starts anything.
			ReadLevel(currentLevelNumber);

			StartCoroutine(SetupBase());

		}

		/// <summary>
		/// Runs every frame. It spawns queued top crystals in any state; in the game state it
		/// commits scores, ends timed effects, runs the generation clock and its indicators,
		/// handles debug keys and refreshes allSnapped.
		/// </summary>
		void Update() {
				
			// Time.time is scaled, so top spawns stop while the game is paused at time scale 0 and
			// spread out during slow motion.
			if (generateFromTopPending > 0 && Time.time > generateFromTopDelay)
			{
				int crystalIndex = UnityEngine.Random.Range(0, nbOfColours);
				GenerateOneFromTheTop(crystalIndex, InitialRockLevelProbability());
				generateFromTopPending--;
				generateFromTopDelay = Time.time + UnityEngine.Random.Range(0.5f, 1);
			}
			

			switch (internalState) {
			
			case InternalState.menu:
				break;
			
			// The combo is committed two seconds after SetAllSnapped found the board at rest,
			// unless the game is paused.
			case InternalState.game:
					// report score
					if (timeOfLastAllSnapped + 2 < Time.time && scoreToBeUpdated && !gamePaused)
						UpdateScore();
					
					// Slow motion ends once its finish time passes, restoring normal time and
					// playing the speed-up sound.
					if (slowMotionON && !gamePaused && Time.time > slowMotionFinishTime) {
						StartSlowMotion(false);
						PlaySlowMoSound(false);
					}
					if (freezeON && !gamePaused && Time.time > freezeFinishTime)
						StartFreezeAction(false);	

					// The bomb-use flags count only inside a freeze; outside one they are cleared
					// every frame.
					if (freezeON) {
						if (hasBombUsed && hasColourBombUsed && hasHexPickerUsed && hasTimeWarpUsed)
							freezeMultiBombAchFinished = true;
					} else {
						hasBombUsed = false;
						hasColourBombUsed = false;
						hasHexPickerUsed = false;
						hasTimeWarpUsed = false;
					}

					if (freezeUsed >= 3)
						freezeUsedThreeTimes = true;		

							
				
					//Indicator colors management
					Color c = Color.white;
					Color d = new Color(0.235f, 0.235f, 0.235f);
					Color blue = new Color(0, 0.7f, 1);
					
					Color indicatorActiveWaitRest = new Color(0.235f, 0.235f, 0.6f);
					Color indicatorActiveWaitRestBlink = Color.red;
					
					Color actualC;
					Color actualD;
					Color nowColor;
					
					// While the board is waiting (waitToRest with moving crystals, just after an
					// explosion, during freeze or pause) the generation clock stops and the
					// indicators turn blue.
					if ((waitToRest && !allSnapped) || freezeGenerationAfterExplosion || freezeON || gamePaused) {
						actualC = blue;
						actualD = indicatorActiveWaitRest;
						nowColor = actualC;
				
					} else {
						// Otherwise the clock advances. The period shrinks on the frame in which
						// Time.time crosses a multiple of generatePeriodDecreasementPeriod: with
						// 10, a frame ending at 20.01 with delta 0.02 gives floor(2.001) * 10 =
						// 20, which lies between 19.99 and 20.01, so it drops once; the next frame
						// no longer qualifies.
						timeForGeneration += Time.deltaTime;
						actualC = c;
						actualD = d;
						nowColor = actualD;
						// Decrease generation period
						if (automaticBottomUpGenerationEnabled && !gameOver && !gamePaused)
							if (Mathf.Floor(Time.time / generatePeriodDecreasementPeriod) * generatePeriodDecreasementPeriod < Time.time &&
								Mathf.Floor(Time.time / generatePeriodDecreasementPeriod) * generatePeriodDecreasementPeriod > Time.time - Time.deltaTime &&
								currentGeneratePeriod > minGeneratePeriod)
								currentGeneratePeriod -= generatePeriodDecreasement;
					}
					
					
					if (automaticBottomUpGenerationEnabled && !gameOver && !gamePaused) {

						// timeForGeneration equals Time.deltaTime only on the first counting frame
						// after it was reset to zero, when all indicators return to the dim
						// colour.
						if (timeForGeneration == Time.deltaTime) {
							indicators[0].GetComponent<SpriteRenderer>().color = actualD;
							indicators[1].GetComponent<SpriteRenderer>().color = actualD;
							indicators[2].GetComponent<SpriteRenderer>().color = actualD;
							indicators[3].GetComponent<SpriteRenderer>().color = actualD;
							indicators[4].GetComponent<SpriteRenderer>().color = actualD;
						}

						// Indicator i lights once the clock passes i sixths of the period; with a
						// 12 s period the marks fall near 2, 4, 6, 8 and 10 s, so at 7 s three are
						// lit.
						int indicatorsActive = 0;
						for (int i = 5; i > 0; i--) {
							float t = currentGeneratePeriod * (0.1666f * i);
							if (timeForGeneration > t) {
								indicatorsActive = i;
								break;
							}
						}

						// A tick plays each time the number of lit indicators changes from the
						// previous frame.
						if (indicatorsActive != indicatorsActiveLastFrame && indicatorsActive > 0) {
							PlayClockTickSound();
						}
							

						indicatorsActiveLastFrame = indicatorsActive;

						for (int i = 0; i < indicatorsActive; i++){
							indicators[i].GetComponent<SpriteRenderer>().color = i <= indicatorsActive ? actualC : actualD;
						}
						
						// In the last 0.4 s the four checks override each other in turn, so all
						// indicators switch between nowColor and actualC every 0.1 s.
						if (timeForGeneration > currentGeneratePeriod - 0.4f)
							for (int i = 0; i < 5; i++){
								indicators[i].GetComponent<SpriteRenderer>().color = nowColor;
							}
						if (timeForGeneration > currentGeneratePeriod - 0.3f)
							for (int i = 0; i < 5; i++){
								indicators[i].GetComponent<SpriteRenderer>().color = actualC;
							}
						if (timeForGeneration > currentGeneratePeriod - 0.2f)
							for (int i = 0; i < 5; i++){
								indicators[i].GetComponent<SpriteRenderer>().color = nowColor;	
							}
						if (timeForGeneration > currentGeneratePeriod - 0.1f)
							for (int i = 0; i < 5; i++){
								indicators[i].GetComponent<SpriteRenderer>().color = actualC;
							}
						// When the period is over the indicators turn red and a row is pushed in
						// unless one is already moving; they stay red until GenerateNewLine resets
						// the clock.
						if (timeForGeneration > currentGeneratePeriod)
						{
							for (int i = 0; i < 5; i++){
								indicators[i].GetComponent<SpriteRenderer>().color = indicatorActiveWaitRestBlink;
							}
							if (!lineGenerationInProgress)
								StartCoroutine(GenerateNewLine(false, 1));
						}
					}
				
					// The q key forces every board crystal to settle; unlike the keys below it
					// works without MCP.isDebug.
					if (Input.GetKeyDown("q")) {

						print("BruteForceSettle applied");
						foreach (Crystal c1 in activeCrystals) {
							if (c1 == null || c1.destroyed)
								continue;

							c1.BruteForceSettle();
						}
					}


					// Debug keys: restart, pause, start, hide, spawn from the top, add bombs and
					// toggle waitToRest, autoCrush and chainReactions.
					if (MCP.isDebug) {
						if (Input.GetKeyDown("m")) {
							Restart();
						}

						if (Input.GetKeyDown("p")) {
							gamePaused = !gamePaused;
							Pause();
						}
						if (Input.GetKeyDown("x")) {
							
							StartGame();
						}
						if (Input.GetKeyDown("z")) {
							HideAndDisableAll();
						}

						if (!gameOver && !gamePaused) {
							if (Input.GetKeyDown("h")) {
								GenerateOneFromTheTop();
							}						

							if (Input.GetKeyDown("r")) {
								AddNewSmartBombToSlot(SmartBombType.Dynamite);
							}

							if (Input.GetKeyDown("t")) {
								AddNewSmartBombToSlot(SmartBombType.SloMo);
							}

							if (Input.GetKeyDown("w")) {
								waitToRest = !waitToRest;
							}

							if (Input.GetKeyDown("a")) {
								autoCrush = !autoCrush;
							}

							if (Input.GetKeyDown("c")) {
								chainReactions = !chainReactions;
							}

						}

					}

					// allSnapped is refreshed at the end of the game branch, so the checks above
					// use the value from the previous frame.
					SetAllSnapped();
					break;		
				}
				
		}






		#endregion Level Load, Save and Use Methods

		#region Basic Game Methods

		public void LoadInventory(){
		}

		/// <summary>
		/// Called by name through Invoke in StartGame.
		/// </summary>
		void InitialConfiguration() {
			StartCoroutine(GenerateNewLine(false, numberOfLinesInitially));
		}

		/// <summary>
		/// fixedDeltaTime is kept at 0.02 times the time scale, as everywhere here that changes the
		/// time scale, so the physics step follows slow motion.
		/// </summary>
		public void Reset() {
			Time.timeScale = 1;
			Time.fixedDeltaTime = 0.02F * Time.timeScale;
			generateFromTopPending = 0;
		}




		#region Level Editor Methods
		/// <summary>
		/// Saves the current settings as level lvlNb: the file is re-read, the entry replaced, or
		/// appended when lvlNb is at or past the end, and the whole list written back. The file
		/// must exist, as StreamReader throws otherwise.
		/// </summary>
		void WriteLevel (int lvlNb) {


			// Arrays such as boolSelectedColours and smartBombOccurences are stored by reference,
			// not copied.
			Level lvl = new Level {

				boolSelectedColours = boolSelectedColours,
				numberOfLinesInitially = numberOfLinesInitially,
				controlMode = (int)controlMode,
				targetScoreEnabled = targetScoreEnabled,
				autoCrush = autoCrush,
				chainReactions = chainReactions,
				inventoryEnabled = inventoryEnabled,
				rocksEnabled = rocksEnabled,
				initialRockLevel1Probability = initialRockLevel1Probability,
				initialRockLevel2Probability = initialRockLevel2Probability,
				initialRockLevel3Probability = initialRockLevel3Probability,
				smartBombOccurences = smartBombOccurences,
				darkRunesEnabled = darkRunesEnabled,
				monoOccurence = monoOccurence,
				rockOnOccurence = rockOnOccurence,
				rockOnProbability = rockOnProbability,
				scoreEnabled = scoreEnabled,
				fallFromTheTopEnabled = fallFromTheTopEnabled,
				minCrystalFallProbability = minCrystalFallProbability,
				maxCrystalFallProbability = maxCrystalFallProbability,
				manualBottomUpGenerationEnabled = manualBottomUpGenerationEnabled,
				automaticBottomUpGenerationEnabled = automaticBottomUpGenerationEnabled,
				minGeneratePeriod = minGeneratePeriod,		
				generatePeriod = generatePeriod,
				generatePeriodDecreasement = generatePeriodDecreasement,
				generatePeriodDecreasementPeriod = generatePeriodDecreasementPeriod,
				puzzleModeEnabled = puzzleModeEnabled,
				showFPS = showFPS
				
			};

			string result = string.Empty;

			StreamReader reader = new StreamReader(pathToLevelsFile);
			result = reader.ReadToEnd();
			reader.Close();

			levels.Clear();
			levels.AddRange(JsonMapper.ToObject<Level[]>(result));

			// Save as new passes levels.Count, so it appends; any larger number also appends
			// rather than leaving gaps.
			if (lvlNb >= levels.Count)
				levels.Add(lvl);
			else
				levels[lvlNb] = lvl;

			result = JsonMapper.ToJson(levels);

			StreamWriter writer = new StreamWriter(pathToLevelsFile);

			writer.WriteLine (result);
			writer.Close();

			// The saved level becomes the current one.
			currentLevelNumber = lvlNb;
		}

		void ReadLevel(int lvlNb) {

			levels.Clear();
			// Levels are read from pathToLevelsFile, where the editor saves them, and from the
			// TextAsset while that file does not exist. If the level number is out of range, the
			// current settings are kept.
			levels.AddRange(JsonMapper.ToObject<Level[]>(File.Exists(pathToLevelsFile) ? File.ReadAllText(pathToLevelsFile) : levelsFile.text));

			if (lvlNb < levels.Count) {
								
				boolSelectedColours = levels[lvlNb].boolSelectedColours;
				numberOfLinesInitially = levels[lvlNb].numberOfLinesInitially;
				controlMode = (ControlMode)levels[lvlNb].controlMode;
				targetScoreEnabled = levels[lvlNb].targetScoreEnabled;
				autoCrush = levels[lvlNb].autoCrush;
				chainReactions = levels[lvlNb].chainReactions;
				inventoryEnabled = levels[lvlNb].inventoryEnabled;
				rocksEnabled = levels[lvlNb].rocksEnabled;
				initialRockLevel1Probability = levels[lvlNb].initialRockLevel1Probability;
				initialRockLevel2Probability = levels[lvlNb].initialRockLevel2Probability;
				initialRockLevel3Probability = levels[lvlNb].initialRockLevel3Probability;
				smartBombOccurences = levels[lvlNb].smartBombOccurences;
				darkRunesEnabled = levels[lvlNb].darkRunesEnabled;
				monoOccurence = levels[lvlNb].monoOccurence;
				rockOnProbability = levels[lvlNb].rockOnProbability;
				rockOnOccurence = levels[lvlNb].rockOnOccurence;
				scoreEnabled = levels[lvlNb].scoreEnabled;
				fallFromTheTopEnabled = levels[lvlNb].fallFromTheTopEnabled;
				minCrystalFallProbability = levels[lvlNb].minCrystalFallProbability;
				maxCrystalFallProbability = levels[lvlNb].maxCrystalFallProbability;
				manualBottomUpGenerationEnabled = levels[lvlNb].manualBottomUpGenerationEnabled;
				automaticBottomUpGenerationEnabled = levels[lvlNb].automaticBottomUpGenerationEnabled;
				minGeneratePeriod = (float)levels[lvlNb].minGeneratePeriod;
				generatePeriod = (float)levels[lvlNb].generatePeriod;
				generatePeriodDecreasement = (float)levels[lvlNb].generatePeriodDecreasement;
				generatePeriodDecreasementPeriod = (float)levels[lvlNb].generatePeriodDecreasementPeriod;
				puzzleModeEnabled = levels[lvlNb].puzzleModeEnabled;
				showFPS = levels[lvlNb].showFPS;

			}
			

			// Counts the selected colours, switching the first on when none is selected so colour
			// draws have a colour to pick. Flags true, false, true give nbOfColours 2 and
			// selectedColorOptions holding colorOptions[0] and colorOptions[2].
			nbOfColours = 0;
			foreach (bool b in boolSelectedColours)
				if (b == true)
					nbOfColours++;

			if (nbOfColours == 0) {
				nbOfColours = 1;
				boolSelectedColours[0] = true;
			}
				
			selectedColorOptions = new Color[nbOfColours];
			
			int aux = 0;
			// boolSelectedColours must not be longer than colorOptions.
			for (int i=0; i<boolSelectedColours.Length; i++)
				if (boolSelectedColours[i] == true)
					selectedColorOptions[aux++] = colorOptions[i];

			// Set even when lvlNb was out of range and no settings changed.
			currentLevelNumber = lvlNb;
				
		}

		/// <summary>
		/// Removes a level from the cached list, writes the list back and loads the level before
		/// it, or the new level 0 when level 0 was removed: deleting level 3 loads level 2.
		/// </summary>
		void DeleteLevel(int lvlNb) {
			
			levels.RemoveAt(lvlNb);

			string result = JsonMapper.ToJson(levels);

			StreamWriter writer = new StreamWriter(pathToLevelsFile);

			writer.WriteLine (result);
			writer.Close(); 

			if (lvlNb > 0)
				ReadLevel(lvlNb - 1);
			else
				ReadLevel(0);			
		}

		#endregion Level Editor Methods

		#region Dummy Pause/Resume/Quit

		/// Pauses the game
		public void Pause(){
			PauseGame(true);
		}

		/// Resumes the game
		public void Resume(){
			PauseGame(false);
		}

		/// Quits the game
		public void Quit(){
		}

		#endregion
		
		public void ShiftContentLeft (){
		}

		public void ShiftContentRight (){
		}

		/// <summary>
		/// Pausing sets time scale 0; resuming restores the slow-motion scale if slow motion is
		/// still on, else normal time. GameBase is told first, with Resume as its callback, and
		/// every inventory slot refreshes its buttons.
		/// </summary>
		public void PauseGame(bool on) {
			GameBase.Instance.ToggleGamePause(on, Resume);
			if (on) {
				gamePaused = true;
				Time.timeScale = 0;
				
				foreach (InventorySlot s in inventory)
					s.UpdateButtonDisability();
			}
			else {
				gamePaused = false;
				if (slowMotionON) {
					Time.timeScale = slowMotionTimeScale;
			        Time.fixedDeltaTime = 0.02F * Time.timeScale;
				} else {
					Time.timeScale = 1;
			        Time.fixedDeltaTime = 0.02F * Time.timeScale;
				}
				
				foreach (InventorySlot s in inventory)
					s.UpdateButtonDisability();
				
			}
		}

		/// <summary>
		/// Tears a round down: resets slots, score, flags and timers, destroys free crystals and
		/// smart bombs, and hides the board and game over containers. Top and wall boundary pieces
		/// stay.
		/// </summary>
		public void HideAndDisableAll() {

			foreach (InventorySlot slot in inventory)
				slot.Reset();

			
			// StartSlowMotion does nothing while gameOver is set, so slowMotionON and freezeON are
			// also cleared directly further down.
			StartSlowMotion(false);

			
			containsMono = false;
			containsRockOn = false;
			
			gamePaused = true;
			scoreMultiplier = 1;
			scoreBaseToMultiply = 0;
			scoreNbOfChains = 0;
			scoreToBeUpdated = false;
			smartBombDragTarget = null;
			// The total text shows shownTotalScore, the displayed count, not realTotalScore.
			totalScoreText.text = shownTotalScore.ToString();
			totalScoreTextShadow.text = shownTotalScore.ToString();
			currentScoreText.enabled = false;
			currentMultiplierText.enabled = false;
			freezeGenerationAfterExplosion = false;

			smartBombDraggingInProgress = false;
			switchControlInProgress = false;
			drawControlInProgress = false;
			lineGenerationInProgress = false;
			dynamiteUsedTime = 0;
			rockOnTimeActivated = 0;
			monoTimeActivated = 0;
			slowMotionFinishTime = 0;
			freezeFinishTime = 0;
			timeOfLastAllSnapped = 0;
			lastTimeAllSnappedChangedToFalse = 0;
			timeOfLastAllSnapped = 0;
			scoreTimeOfLastAction = 0;
			timeForGeneration = 0;
			gameReady = false;
			
			// Only the list is emptied here; the free crystals themselves are found by tag and
			// destroyed below.
			activeCrystals.Clear();
			
			// Destroy takes effect at the end of the frame, while the list is cleared at once.
			foreach (Timer t in timers)
				Destroy(t.gameObject);
			timers.Clear();
			 
			slowMotionON = false;
			freezeON = false;


			freezeON = false;
			slowMotionON = false;

			// Every game over raised the top boundary by four radii: TopBoundary when a crystal
			// reached it, GameOver itself in puzzle mode. This lowers it again.
			if (gameOver)
				GameObject.Find("TopBoundary").transform.localPosition = GameObject.Find("TopBoundary").transform.localPosition - new Vector3(0, shortestHexagonRadius*4);

			gameOver = false;

			// Snapshot of every GameObject, used after the crystal pass to find smart bombs by
			// name, clones included.
			var arr = FindObjectsOfType(typeof(GameObject)) as GameObject[];

			GameObject[] objects = GameObject.FindGameObjectsWithTag("Player");
			
			foreach (GameObject g in objects) {
				Crystal gc = g.GetComponent<Crystal>();
				if (gc != null)
					switch (gc.boundaryType) {
						case Crystal.BoundaryType.free:
							Destroy(g);
							break;
						case Crystal.BoundaryType.top:
							break;
						case Crystal.BoundaryType.wall:
							break;
				}
			}

			foreach (GameObject a in arr)
				if (a.name == "SmartBomb" || a.name == "SmartBomb(Clone)")
					Destroy(a);
			

			gameOverContainer.SetActive(false);
			
			gameBoardContainer.SetActive(false);
	
		}

		void ProcessAchievements(){

		}


		#endregion Basic Game Methods

		/// <summary>
		/// Called from OnDestroy: stops all coroutines, line generation and the FPS loop among
		/// them, restores time scale and the physics settings saved in Awake, and stops the looping
		/// line sound.
		/// </summary>
		public void CloseGame () {
			StopAllCoroutines();
			Time.timeScale = 1F;
			Time.fixedDeltaTime = 0.02F * Time.timeScale;
			Physics2D.velocityIterations = velocityIterations;
			Physics2D.positionIterations = positionIterations; 
			Physics2D.baumgarteScale = baumgarteScale;
			StopLineMoveSoundLooping();
		}


		/// <summary>
		/// Runs once per round, as gameOver blocks a second call. It stops the board with every
		/// crystal settled and kinematic, pauses timers, commits the combo, fills the final score
		/// text and hands over to GameOverBaseAfterTime.
		/// </summary>
		public void GameOver() {
			if (!gameOver) {
				StopLineMoveSoundLooping();
				// Magnitude 0.5 for 3 seconds; the arguments are magnitude, then duration.
				StartCameraShake(0.5f, 3);
				PlayExplosionSound();
				

				gameOver = true;
				foreach (Crystal c in activeCrystals) {
					if (c == null || c.destroyed)
						continue;

					// Each free crystal still moving is counted off numberOfUnsnapped as it is
					// forced snapped, which keeps the counter in step.
					if (!c.snapped && c.boundaryType == Crystal.BoundaryType.free)
						numberOfUnsnapped--;

					c.snapped = true;
					c.Settle();
				}


				// Every Player-tagged object with a Rigidbody2D, boundary pieces included, becomes
				// kinematic.
				GameObject[] objects = GameObject.FindGameObjectsWithTag("Player");
				foreach (GameObject g in objects) {
					if (g.gameObject.GetComponent<Rigidbody2D>() != null) {
						g.gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
					}
				}

				foreach (Timer t in timers)
					t.PauseCountDown(true);

				foreach (InventorySlot s in inventory)
					s.UpdateButtonDisability();

				// The pending combo is committed before the final score text is built.
				UpdateScore();
				StartSlowMotion(false);


				StartCoroutine(GameOverBaseAfterTime());

				realTotalScore += scoreBaseToMultiply * scoreMultiplier;
				if (scoreEnabled){
					gameOverScoreText.text = "Final score: " + realTotalScore.ToString();
				} else {
					gameOverScoreText.text = "";
				}
					
				// GameObject.Find looks TopBoundary up by name, so that object must be active in
				// the scene.
				if (puzzleModeEnabled) {
					GameObject.Find("TopBoundary").transform.localPosition = GameObject.Find("TopBoundary").transform.localPosition + new Vector3(0, shortestHexagonRadius*4);
				}

			}
		}

		IEnumerator GameOverBaseAfterTime() {
			// WaitForSeconds uses scaled time; the round is torn down two game seconds after game
			// over.
			yield return new WaitForSeconds(2f);			
			HideAndDisableAll();
			GameBase.Instance.ChangeState(GameBase.InternalState.GameOver);
		}

		// Check if all conditions are met for Brute-Force settle - applied to all the crystals
		public void TryBruteForceSettle() {
			// Brute-force settling applies only while something is moving, and not within a second
			// of the board leaving rest.
			if (allSnapped || lastTimeAllSnappedChangedToFalse + 1f > Time.time) { // to help with jumping snapping when true to false
				return;
			}

			// All or nothing: if any moving crystal is farther than cSnapTreshold from its nearest
			// snap point, or a row is being pushed in, nothing is settled.
			foreach (Crystal c in activeCrystals) {
				if (c == null || c.destroyed || c.snapped)
					continue;

				// check if each crystal is close to a snap grid position
				float x = Mathf.Round(c.transform.position.x/(longestHexagonRadius/2 * 3));	
				// Columns are 1.5 longest radii apart and odd columns are offset by one edge
				// distance, so rows are even in even columns and odd in odd ones. With longest 2
				// (edge 1.732) and a crystal at (3.1, 1.8): x = round(3.1 / 3) = 1, row =
				// round((1.732 + 1.8) / 3.464) * 2 - 1 = 1, snap point (3, 1.732), about 0.12
				// away.
				Vector2 snapPosition = new Vector2(x, Mathf.Round((x%2*(shortestHexagonRadius) + c.transform.position.y) / (shortestHexagonRadius * 2)) * 2 - x%2);
				if (((Vector3)new Vector2(snapPosition.x * longestHexagonRadius/2 * 3, snapPosition.y * shortestHexagonRadius) - c.transform.position).magnitude > cSnapTreshold
					|| lineGenerationInProgress) return;	
			}

			print("BruteForceSettle applied");

			foreach (Crystal c in activeCrystals) {
				if (c == null || c.destroyed || c.snapped)
					continue;
				
				c.BruteForceSettle();
			}

			// With waitToRest, allSnapped is refreshed at once so the generation clock can resume
			// without waiting for the next Update.
			if (waitToRest)
				SetAllSnapped();
		}

		private void OnDestroy () {
			CloseGame();
		}


		public void StartCameraShake(float magnitude, float duration)
		{
			cameraShakeDuration = duration;
			cameraShakeMagnitude = magnitude;

			StartCoroutine(CameraShake());
		}

		IEnumerator CameraShake () {

			// Offsets the camera randomly around where it stood when the shake began, then puts it
			// back. Time.deltaTime is scaled, so slow motion lengthens the shake and pause halts
			// it.
			float elapsed = 0f;

			Vector3 originalCamPos = Camera.main.transform.position;
			
			while (elapsed < cameraShakeDuration) {
				
				elapsed += Time.deltaTime;          
				
				float percentComplete = elapsed / cameraShakeDuration;         
				// damper stays 1 for the first three quarters and falls to 0 at the end: at 90
				// percent done, 4 * 0.9 - 3 = 0.6, so damper is 0.4.
				float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1f);
				
				float x = UnityEngine.Random.Range(-1f, 1f);
				float y = UnityEngine.Random.Range(-1f, 1f);
				x *= cameraShakeMagnitude * damper;
				y *= cameraShakeMagnitude * damper;
				
				Camera.main.transform.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);
				
				yield return null;
			}
			
			Camera.main.transform.position = originalCamPos;
		}

		/// <summary>
		/// Keeps allSnapped in step with numberOfUnsnapped. On coming to rest it flags a pending
		/// combo for commit and, once every free rigidbody is asleep, brute-force settles the
		/// board.
		/// </summary>
		public void SetAllSnapped () {
			
			if (numberOfUnsnapped == 0) {
				// A combo is flagged once, at least 0.2 s after its first chain; this also lifts
				// the hold on generation that follows an explosion.
				if (scoreBaseToMultiply > 0 && Time.time - 0.2f > scoreTimeOfLastAction && !scoreToBeUpdated) {
					timeOfLastAllSnapped = Time.time;
					scoreToBeUpdated = true;
					freezeGenerationAfterExplosion = false;
				}

				if (!allSnappedPositions) {

					bool thereAreNoAwaken = true;
					// Scans every GameObject in the scene; allSnappedPositions limits this to once
					// per rest.
					GameObject[] arr = (FindObjectsOfType(typeof(GameObject)) as GameObject[]);
					foreach (GameObject g in arr) {
						Crystal c = g.GetComponent<Crystal>();
						if (c != null && c.boundaryType == Crystal.BoundaryType.free && !c.destroyed && g.GetComponent<Rigidbody2D>().IsAwake()) {
							thereAreNoAwaken = false;
							break;
						}
					}

					if (thereAreNoAwaken) {
						foreach (Crystal c in activeCrystals) {
							if (c == null || c.destroyed)
								continue;

							c.BruteForceSettle();	
						}

						allSnappedPositions = true;
					}
				}
				
				allSnapped = true;
			} else
				if (allSnapped) {
				
					// Leaving rest records the time TryBruteForceSettle waits on and lets the next
					// rest settle again.
					lastTimeAllSnappedChangedToFalse = Time.time;
					allSnapped = false;
					allSnappedPositions = false;
				}

		}

		/// <summary>
		/// Scores the chain and, with falling crystals on, outside freeze and when generate is
		/// true, queues part of its length to drop from the top.
		/// </summary>
		public void ActionAfterCrushingSeveralCrystals (List<Crystal> list, bool generate) {
			AddScoreOfChain(list);
			if (fallFromTheTopEnabled & generate && !freezeON)
				for (int i=0; i<CrystalFallProbability(list.Count); i++)
					GenerateOneFromTheTop();
		}


		public void GenerateOneFromTheTop()
		{
			// Only queues the spawn; Update places it later with a random colour and rock level.
			generateFromTopPending++;
		}

		/*
		 * Generates a new crystal from the top into a free position
		 */
		public void GenerateOneFromTheTop(int index, int rockLvl) {
			// A queued spawn is dropped when the round is over or GameBase is not in gameplay;
			// Update still counts it off the queue.
			if (gameOver || GameBase.Instance.GetCurrentState() != GameBase.InternalState.Gameplay)
				return;
			
			// determine starting level
			int startPos = 22;

			// Height of the highest crystal in each of 11 columns, as a row index. Empty columns
			// start at -2 (even) or -1 (odd), below the board; the two edge columns get 100 so
			// they are never chosen.
			int[] topRow = new int[11];
			for (int i=0; i<11; i++)
				topRow[i] = i % 2 == 0 ? -2 : -1;
			topRow[0] = 100;
			topRow[10] = 100;

			foreach (Crystal c in activeCrystals) {
				if (c == null || c.destroyed)
					continue;

				// hexPosition.y - hexPosition.z is the row index: TransformToHexCoord gives (3, 2,
				// -5) for row 7, and 2 + 5 = 7.
				if (Mathf.RoundToInt(c.hexPosition.y) - Mathf.RoundToInt(c.hexPosition.z) > topRow[Mathf.RoundToInt(c.hexPosition.x)])
					topRow[Mathf.RoundToInt(c.hexPosition.x)] = Mathf.RoundToInt(c.hexPosition.y) - Mathf.RoundToInt(c.hexPosition.z);
			}

			// Determine the best horizontal generation position
			int largestFreeIndex = 0;
			// A column more than two rows below both neighbours is treated as filled to one below
			// the lower neighbour, then the lowest column is picked. Ties replace the pick on a
			// coin flip, so with three tied columns the last wins half the time.
			for (int i = 1; i < 10; i++) {
				if (topRow[i-1] > topRow[i] + 2 && topRow[i+1] > topRow[i] + 2)
					topRow[i] = Mathf.Min(topRow[i-1], topRow[i+1]) - 1;
				
				if (topRow[largestFreeIndex] > topRow[i])
					largestFreeIndex = i;
				else if (topRow[largestFreeIndex] == topRow[i] && UnityEngine.Random.Range(0,2) == 1)
					largestFreeIndex = i;
			}


			// Kinematic while it is placed and configured, dynamic once set up.
			GameObject newCrystalObject = Instantiate(crystalPrefab);
			newCrystalObject.GetComponent<Rigidbody2D>().isKinematic = true;
			

			// Drops start at row 22, or two above the chosen column's top when that is already 21
			// or more, then the row is matched to the column's parity: column 3 with top 22 gives
			// 24, raised to 25.
			if (topRow[largestFreeIndex] >= startPos - 1)
				startPos = topRow[largestFreeIndex] + 2;
			if (largestFreeIndex%2 == 0  && startPos%2 == 1)
				startPos = startPos - 1;
			else if (largestFreeIndex%2 == 1 && startPos%2 == 0)
				startPos = startPos + 1;

			Crystal newCrystal = newCrystalObject.GetComponent<Crystal>();
			newCrystal.SetPosition(largestFreeIndex, startPos);
			newCrystal.hexPosition = TransformToHexCoord(new Vector2(largestFreeIndex, startPos));				
			newCrystal.FixCollider();
			newCrystal.isActive = 1;
			newCrystal.color = selectedColorOptions[index];
			newCrystal.timeOfLastRockOn = 0;
			newCrystal.hexSpriteIndex = index;
			newCrystal.AddRockLevel(rockLvl);

			newCrystalObject.transform.Find("SpriteChild").GetComponent<SpriteRenderer>().color = Color.white;
			if (newCrystal.rockLevel > 0) {

				newCrystal.type = (Crystal.Type)DarkRuneOccurenceProbability();
			}
			
			newCrystal.GetComponent<Rigidbody2D>().isKinematic = false;
			newCrystal.isActive = 0;
			newCrystal.fallingDown = true;
			newCrystal.snapped = false;

			// Raised one unit above its grid position before it falls.
			newCrystalObject.transform.localPosition += Vector3.up;

			// Collisions with the object tagged Finish are ignored for the new crystal; that
			// object must exist, or FindGameObjectWithTag returns null and this line throws.
			Physics2D.IgnoreCollision(GameObject.FindGameObjectWithTag("Finish").GetComponent<Collider2D>(), newCrystalObject.GetComponent<Collider2D>());
			// Counted as moving, so the board is not at rest until it lands.
			numberOfUnsnapped++;

			newCrystal.crushingFromBeginning = true;

			activeCrystals.Add(newCrystal);
			newCrystal.isPartOfActiveCrystals = true;

			PlayFallSound();
		}

		#region LevelEditor OnGUI
		Rect EditorRect (ref int currRow, int x, int width, int height, int blockHeight) {
			return EditorRect(ref currRow, 1, x, width, height, blockHeight);
		}

		/// <summary>
		/// Lays editor controls out in columns one screen high. The column is (currRow +
		/// blockHeight) / Screen.height in integer maths; when a block would cross a column bottom,
		/// currRow first jumps to the next column's top. With height 600, currRow 590 and block 22:
		/// 612 / 600 = 1 and 590 - 600 &lt; 0, so currRow becomes 600 and the rect starts at y 0,
		/// 170 pixels further right.
		/// </summary>
		Rect EditorRect (ref int currRow, int startingCol, int x, int width, int height, int blockHeight) {

			if (currRow - Screen.height * ((currRow + blockHeight) / Screen.height) < 0)
				currRow = currRow - (currRow - Screen.height * ((currRow + blockHeight) / Screen.height));

			Rect result = new Rect (startingCol * 180 + 10 + x + 170 * ((currRow + blockHeight) / Screen.height), 
										currRow - Screen.height * ((currRow + blockHeight) / Screen.height),
										width,
										height);

			// currRow advances through the ref parameter, which is why calls that draw nothing are
			// made for hidden options: they keep later controls in place.
			currRow += height;

			return result;
		}

		
		public void OnGUI () {
			// Draws only in the game state with MCP.isDebug: an FPS label and an Enter Editor
			// button, or the full level editor panel.
			switch (internalState) {

			case InternalState.menu:
				break;
			
			case InternalState.game:
				if (MCP.isDebug) {
					int i=0, row=40, rightRow=0;

					int buttonHeight = 22;
					
					if (!editorOn) {
						
						if (showFPS)
							GUI.Label(new Rect(0, 40, 100, 40), framesPerSec.ToString());

						// Entering the editor reloads the current level, darkens the background,
						// tears the round down and rebuilds the colour flags by comparing colours
						// with selectedColorOptions.
						if(GUI.Button(new Rect(0, 256, 100, 40), "Enter Editor")) {			
							
							ReadLevel(currentLevelNumber);
							bgColor = Camera.main.backgroundColor;
							Camera.main.backgroundColor = new Color(0.1f, 0.1f, 0.1f);
							editorOn = true;
							HideAndDisableAll();
							
							boolSelectedColours = new bool[colorOptions.Length];
							for (i=0; i < colorOptions.Length; i++)
								foreach (Color c in selectedColorOptions)
									if (colorOptions[i] == c)
										boolSelectedColours[i] = true;
										
						}						
					} else {

						GUIStyle toggleBoxStyle = new GUIStyle(GUI.skin.toggle);
						GUIStyle textStyle = new GUIStyle(GUI.skin.label);
						textStyle.normal.textColor = new Color(0.55f, 0.55f, 0.55f);

						// Leaving rereads the current level, so unsaved edits are dropped, and
						// starts a new round.
						if (GUI.Button(new Rect(0, 0, 100, 40), "Exit Editor")) {
							Camera.main.backgroundColor = bgColor;
							editorOn = false;
							ReadLevel(currentLevelNumber);
							StartGame();
						}

						row += buttonHeight;

						GUI.Label(EditorRect(ref row, 0, 0, 160, buttonHeight, buttonHeight * 5), "Save level:");				
						if (levels.Count > 0 && GUI.Button(EditorRect(ref row, 0, 5, 155, buttonHeight * 2, buttonHeight*2), "Replace this level (#" + currentLevelNumber.ToString() + ")")) {
							WriteLevel(currentLevelNumber);	
						}	
						row += buttonHeight;
						if (GUI.Button(EditorRect(ref row, 0, 5, 155, buttonHeight, buttonHeight), "Save as new level (#" + levels.Count + ")")) {
							WriteLevel(levels.Count);
						}

						row += buttonHeight;

						if (levels.Count > 0) {
							GUI.Label(EditorRect(ref row, 0, 0, 160, buttonHeight, buttonHeight * 5), "Delete level:");
							if (GUI.Button(EditorRect(ref row, 0, 5, 155, buttonHeight * 2, buttonHeight*2), "Delete level #" + currentLevelNumber.ToString())) {			
								DeleteLevel(currentLevelNumber);
							}
						}
						
						if (levels.Count > 0) {
							row += buttonHeight;
							GUI.Label(EditorRect(ref row, 0, 0, 160, buttonHeight, buttonHeight * 3), "Load level:");
							
							GUIStyle levelStyle = new GUIStyle(GUI.skin.label);
							levelStyle.normal.textColor = Color.red;
						
							GUI.Label(EditorRect(ref row, 0, 5, 155, buttonHeight, buttonHeight), "(all changes will be lost)", levelStyle);	

							// Level buttons run five to a line: each button after the first of a
							// line steps row back so they share it, shifted 30 pixels each, so
							// level 7 sits on the second line at x 65.
							for (i = 0; i < levels.Count; i++) {
								
								if (i % 5 > 0)
									row -= buttonHeight;
								
								if (i == currentLevelNumber) {
									levelStyle = new GUIStyle(GUI.skin.label);
									levelStyle.alignment = TextAnchor.MiddleCenter;
									levelStyle.fontStyle = FontStyle.Bold;
									levelStyle.normal.textColor = Color.red;
									GUI.Label(EditorRect(ref row, 0, 5 + i % 5 * 30, 30, buttonHeight, buttonHeight), i.ToString(), levelStyle);
								} else {
									if (GUI.Button(EditorRect(ref row, 0, 5 + i % 5 * 30, 30, buttonHeight, buttonHeight), i.ToString())) {
										ReadLevel(i);
									}
								}												
							}
						}
						
						GUI.Label(EditorRect(ref rightRow, 0, 160, buttonHeight, buttonHeight * 2), "Colours");

						for (i=0; i < colorOptions.Length; i++) {
							
							toggleBoxStyle = new GUIStyle(GUI.skin.toggle);
							toggleBoxStyle.onNormal.textColor = colorOptions[i];
							toggleBoxStyle.hover.textColor = colorOptions[i];

							if (i % 2 == 1)
								rightRow -= buttonHeight;

							// Colour toggles run two to a line, each labelled with its colour as a
							// hex RGB string.
							boolSelectedColours[i] = GUI.Toggle(EditorRect(ref rightRow, (i % 2)*80, 80, buttonHeight, buttonHeight), 
																boolSelectedColours[i],
																string.Format("#{0}{1}{2}", ((int)(colorOptions[i].r * 255)).ToString("X2"),
																							((int)(colorOptions[i].g * 255)).ToString("X2"),
																							((int)(colorOptions[i].b * 255)).ToString("X2")),
																toggleBoxStyle);
						}

						// The label shows twice the slider value.
						GUI.Label(EditorRect(ref rightRow, 0, 160, buttonHeight, buttonHeight + 15), "Initial number of Rows: " + (numberOfLinesInitially * 2).ToString());
						numberOfLinesInitially = (int)GUI.HorizontalSlider(EditorRect(ref rightRow, 0, 160, 15, 15), numberOfLinesInitially, 0, 10);



						GUI.Label(EditorRect(ref rightRow, 0, 160, buttonHeight, 60 + buttonHeight), "Control Mode:");
						string[] controlModeNames = { ControlMode.drawMode.ToString(), ControlMode.switchMode.ToString(), ControlMode.drawAndSwitch.ToString() };
						controlMode = (ControlMode)GUI.SelectionGrid(EditorRect(ref rightRow, 0, 160, 60, 60), (int)controlMode, controlModeNames, 1);

						GUI.Label(EditorRect(ref rightRow, 0, 160, buttonHeight, buttonHeight * 2), "Gameplay Settings:");
						
						targetScoreEnabled = GUI.Toggle(EditorRect(ref rightRow, 0, 100, buttonHeight, buttonHeight), targetScoreEnabled, (targetScoreEnabled ? "Target Score:" : "Target Score"));
						
						if (targetScoreEnabled) {
							rightRow -= buttonHeight;
							string s = GUI.TextField(EditorRect(ref rightRow, 100, 60, buttonHeight, buttonHeight), targetScore.ToString());
							// Int32.TryParse writes 0 for text that does not parse, so clearing
							// the field sets the target to 0.
							Int32.TryParse(s, out targetScore);
						}

						showFPS = GUI.Toggle(EditorRect(ref rightRow, 0, 160, buttonHeight, buttonHeight), showFPS, "Show FPS");
												
						autoCrush = GUI.Toggle(EditorRect(ref rightRow, 0, 160, buttonHeight, buttonHeight), autoCrush, "Auto Crush");

						chainReactions = GUI.Toggle(EditorRect(ref rightRow, 0, 160, buttonHeight, buttonHeight), chainReactions, "Chain Reactions");

						inventoryEnabled = GUI.Toggle(EditorRect(ref rightRow, 0, 160, buttonHeight, buttonHeight), inventoryEnabled, "Inventory");

						rocksEnabled = GUI.Toggle(EditorRect(ref rightRow, 0, 160, buttonHeight, buttonHeight), rocksEnabled, "Rocks");
						
						
						if (rocksEnabled) {
							GUI.Label(EditorRect(ref rightRow, 10, 150, buttonHeight, buttonHeight * 2), "Rock Lvl Probabilities:", textStyle);

							GUI.Label(EditorRect(ref rightRow, 10, 10, buttonHeight, buttonHeight), "1", textStyle);
							rightRow -= buttonHeight;
							// Percent fields show the value with a trailing %, stripped before
							// parsing. An empty field becomes % so the last-character check has
							// something to read, and then parses to 0; 35% gives 35.
							string e = GUI.TextField(EditorRect(ref rightRow, 20, 40, buttonHeight, buttonHeight), initialRockLevel1Probability.ToString() + "%");
							if (e == "") e = "%";
							Int32.TryParse(e.Substring(0, e.Length - (e[e.Length-1]=='%'?1:0)), out initialRockLevel1Probability);
							
							rightRow -= buttonHeight;
							GUI.Label(EditorRect(ref rightRow, 60, 10, buttonHeight, buttonHeight), "2", textStyle);
							rightRow -= buttonHeight;
							e = GUI.TextField(EditorRect(ref rightRow, 70, 40, buttonHeight, buttonHeight), initialRockLevel2Probability.ToString() + "%");
							if (e == "") e = "%";
							Int32.TryParse(e.Substring(0, e.Length - (e[e.Length-1]=='%'?1:0)), out initialRockLevel2Probability);
							
							rightRow -= buttonHeight;
							GUI.Label(EditorRect(ref rightRow, 110, 10, buttonHeight, buttonHeight), "3", textStyle);
							rightRow -= buttonHeight;
							e = GUI.TextField(EditorRect(ref rightRow, 120, 40, buttonHeight, buttonHeight), initialRockLevel3Probability.ToString() + "%");
							if (e == "") e = "%";
							Int32.TryParse(e.Substring(0, e.Length - (e[e.Length-1]=='%'?1:0)), out initialRockLevel3Probability);

							GUI.Label(EditorRect(ref rightRow, 10, 150, buttonHeight, buttonHeight * 2), "SmartBomb Occurence:", textStyle);

							// Pads smartBombOccurences with zeros up to one entry per
							// SmartBombType, so the loop below can index each value.
							if (smartBombOccurences.Length < Enum.GetValues(typeof (SmartBombType)).Length) {
								List<int> arr = new List<int>();
								arr.AddRange(smartBombOccurences);
								for (i = 0; i < Enum.GetValues(typeof (SmartBombType)).Length - smartBombOccurences.Length; i++)
									arr.Add(0);
								smartBombOccurences = arr.ToArray();								
							}
							i=0;
							foreach (SmartBombType sb in Enum.GetValues(typeof (SmartBombType))) {
								GUI.Label(EditorRect(ref rightRow, 10, 100, buttonHeight, buttonHeight), sb.ToString(), textStyle);
								rightRow -= buttonHeight;
								e = GUI.TextField(EditorRect(ref rightRow, 110, 50, buttonHeight, buttonHeight), smartBombOccurences[i].ToString()+"%");
								if (e == "") e = "%";								
								Int32.TryParse(e.Substring(0, e.Length - (e[e.Length-1]=='%'?1:0)), out smartBombOccurences[i]);
								++i;
							}

							GUI.Label(EditorRect(ref rightRow, 10, 150, buttonHeight, buttonHeight * 2), "Dark Runes:", textStyle);
							// darkRunesEnabled needs at least two entries.
							darkRunesEnabled[0] = GUI.Toggle(EditorRect(ref rightRow, 10, 75, buttonHeight, buttonHeight), darkRunesEnabled[0], "Mono");
							rightRow -= buttonHeight;
							darkRunesEnabled[1] = GUI.Toggle(EditorRect(ref rightRow, 85, 75, buttonHeight, buttonHeight), darkRunesEnabled[1], "RockOn");
							if (darkRunesEnabled[0]) {
								GUI.Label(EditorRect(ref rightRow, 10, 100, buttonHeight, buttonHeight), "Mono Occ.:", textStyle);
								rightRow -= buttonHeight;
								e = GUI.TextField(EditorRect(ref rightRow, 110, 50, buttonHeight, buttonHeight), monoOccurence.ToString()+"%");
								if (e == "") e = "%";								
								Int32.TryParse(e.Substring(0, e.Length - (e[e.Length-1]=='%'?1:0)), out monoOccurence);
							} else
								EditorRect(ref rightRow, 110, 50, buttonHeight, buttonHeight);
							
							
							
							if (darkRunesEnabled[1]) {
								GUI.Label(EditorRect(ref rightRow, 10, 100, buttonHeight, buttonHeight), "RockOn Occ.:", textStyle);							
								rightRow -= buttonHeight;
								e = GUI.TextField(EditorRect(ref rightRow, 110, 50, buttonHeight, buttonHeight), rockOnOccurence.ToString()+"%");
								if (e == "") e = "%";
								Int32.TryParse(e.Substring(0, e.Length - (e[e.Length-1]=='%'?1:0)), out rockOnOccurence);
							
								GUI.Label(EditorRect(ref rightRow, 10, 100, buttonHeight, buttonHeight), "RockOn Probab.:", textStyle);							
								rightRow -= buttonHeight;
								e = GUI.TextField(EditorRect(ref rightRow, 110, 50, buttonHeight, buttonHeight), rockOnProbability.ToString()+"%");
								if (e == "") e = "%";
								Int32.TryParse(e.Substring(0, e.Length - (e[e.Length-1]=='%'?1:0)), out rockOnProbability);
							} else {
								EditorRect(ref rightRow, 110, 50, buttonHeight, buttonHeight);
								EditorRect(ref rightRow, 110, 50, buttonHeight, buttonHeight);
							}

							

						} else {
							// With rocks off, these calls reserve vertical space without drawing
							// anything.
							EditorRect(ref rightRow, 10, 150, buttonHeight, buttonHeight * 2);
							EditorRect(ref rightRow, 120, 40, buttonHeight, buttonHeight);
							EditorRect(ref rightRow, 10, 150, buttonHeight, buttonHeight * 2);
							for (i=0; i < Enum.GetValues(typeof (SmartBombType)).Length; i++)
								EditorRect(ref rightRow, 110, 50, buttonHeight, buttonHeight);

							EditorRect(ref rightRow, 10, 150, buttonHeight, buttonHeight * 2);
							EditorRect(ref rightRow, 85, 75, buttonHeight, buttonHeight);
							EditorRect(ref rightRow, 110, 50, buttonHeight, buttonHeight);
							EditorRect(ref rightRow, 110, 50, buttonHeight, buttonHeight);
							EditorRect(ref rightRow, 110, 50, buttonHeight, buttonHeight);
						}
						
						
						scoreEnabled = GUI.Toggle(EditorRect(ref rightRow, 0, 160, buttonHeight, buttonHeight), scoreEnabled, "Score");


						fallFromTheTopEnabled = GUI.Toggle(EditorRect(ref rightRow, 0, 160, buttonHeight, buttonHeight), fallFromTheTopEnabled, "Falling Crystals");
						if (fallFromTheTopEnabled) {
							GUI.Label(EditorRect(ref rightRow, 10, 150, buttonHeight, buttonHeight * 2), "Crystal Fall Probability:", textStyle);
							GUI.Label(EditorRect(ref rightRow, 10, 30, buttonHeight, buttonHeight), "from", textStyle);
							rightRow -= buttonHeight;
							string e = GUI.TextField(EditorRect(ref rightRow, 40, 45, buttonHeight, buttonHeight), minCrystalFallProbability.ToString()+"%");
							if (e == "") e = "%";
							Int32.TryParse(e.Substring(0, e.Length - (e[e.Length-1]=='%'?1:0)), out minCrystalFallProbability);
							rightRow -= buttonHeight;
							GUI.Label(EditorRect(ref rightRow, 85, 30, buttonHeight, buttonHeight), "to", textStyle);
							rightRow -= buttonHeight;
							e = GUI.TextField(EditorRect(ref rightRow, 115, 45, buttonHeight, buttonHeight), maxCrystalFallProbability.ToString()+"%");
							if (e == "") e = "%";
							Int32.TryParse(e.Substring(0, e.Length - (e[e.Length-1]=='%'?1:0)), out maxCrystalFallProbability);

						} else {
							EditorRect(ref rightRow, 10, 150, buttonHeight, buttonHeight * 2);
							EditorRect(ref rightRow, 40, 45, buttonHeight, buttonHeight);
						}
						
						manualBottomUpGenerationEnabled = GUI.Toggle(EditorRect(ref rightRow, 0, 160, buttonHeight, buttonHeight), manualBottomUpGenerationEnabled, "Man. Bot-Up Generation");

						automaticBottomUpGenerationEnabled = GUI.Toggle(EditorRect(ref rightRow, 0, 160, buttonHeight, buttonHeight), automaticBottomUpGenerationEnabled, "Auto Bot-Up Generation");
						if (automaticBottomUpGenerationEnabled) {

							GUI.Label(EditorRect(ref rightRow, 10, 150, buttonHeight, buttonHeight * 2 + 15), "Bot-Up Genarate Periods:", textStyle);
							GUI.Label(EditorRect(ref rightRow, 10, 150, buttonHeight, buttonHeight + 15), "Min. gen. period: " + minGeneratePeriod.ToString("F2"), textStyle);
							// Slider bounds: minimum 1 to 30 s, initial period from the minimum to
							// 60 s, decrease from 0 to the initial period, decrease interval 1 to
							// 60 s.
							minGeneratePeriod = GUI.HorizontalSlider(EditorRect(ref rightRow, 10, 150, 15, 15), minGeneratePeriod, 1f, 30f);
							
							GUI.Label(EditorRect(ref rightRow, 10, 150, buttonHeight, buttonHeight + 15), "Initial gen. period: " + generatePeriod.ToString("F2"), textStyle);
							generatePeriod = GUI.HorizontalSlider(EditorRect(ref rightRow, 10, 150, 15, 15), generatePeriod, minGeneratePeriod, 60f);
							
							
							GUI.Label(EditorRect(ref rightRow, 10, 150, buttonHeight, buttonHeight + 15), "Decrease: " + generatePeriodDecreasement.ToString("F2"), textStyle);
							generatePeriodDecreasement = GUI.HorizontalSlider(EditorRect(ref rightRow, 10, 150, 15, 15), generatePeriodDecreasement, 0f, generatePeriod);
							
							GUI.Label(EditorRect(ref rightRow, 10, 150, buttonHeight, buttonHeight + 15), "Decrease period: " + generatePeriodDecreasementPeriod.ToString("F2"), textStyle);
							generatePeriodDecreasementPeriod = GUI.HorizontalSlider(EditorRect(ref rightRow, 10, 150, 15, 15), generatePeriodDecreasementPeriod, 1f, 60f);
						} else {
							EditorRect(ref rightRow, 0, 160, buttonHeight, buttonHeight * 2 + 15);
							EditorRect(ref rightRow, 10, 150, buttonHeight, buttonHeight + 15);
							EditorRect(ref rightRow, 10, 150, 15, 15);
							EditorRect(ref rightRow, 10, 150, buttonHeight, buttonHeight + 15);
							EditorRect(ref rightRow, 10, 150, 15, 15);
							EditorRect(ref rightRow, 10, 150, buttonHeight, buttonHeight + 15);
							EditorRect(ref rightRow, 10, 150, 15, 15);
							EditorRect(ref rightRow, 10, 150, buttonHeight, buttonHeight + 15);
							EditorRect(ref rightRow, 10, 150, 15, 15);
						}

						toggleBoxStyle = new GUIStyle(GUI.skin.toggle);

						string puzzleModeLabel;
						if (automaticBottomUpGenerationEnabled || fallFromTheTopEnabled || rocksEnabled) {

							toggleBoxStyle.hover.textColor = Color.red;
							toggleBoxStyle.active.textColor = Color.red;
							puzzleModeLabel = "PuzzleMode (condit.-ed)";

						} else {
							puzzleModeLabel = "PuzzleMode";							
						}
						
						
						// The toggle can show as on only while none of the three conflicting
						// options is on; otherwise it writes false, with a red label on hover.
						puzzleModeEnabled = GUI.Toggle(EditorRect(ref rightRow, 0, 160, buttonHeight, buttonHeight), puzzleModeEnabled && !(automaticBottomUpGenerationEnabled || fallFromTheTopEnabled || rocksEnabled), puzzleModeLabel, toggleBoxStyle);
						
					}
				}
				break;
			}
		}



		#endregion LevelEditor OnGUI

		#region Sound 

		public void PlayAlarmSound() {

			SoundManager.Instance.PlaySFX(alarm, 1, 1, 0, false, false);
		}

		public void PlayPathLinkSound() {

			SoundManager.Instance.PlaySFX(link, 1, 1, 0, false, false);
		}

		/// <summary>
		/// Plays at half pitch during slow motion, as does the clock tick below.
		/// </summary>
		public void PlayFreezeSound() {
			if (!slowMotionON)
				SoundManager.Instance.PlaySFX(freeze, 1, 1, 0, false, false);
			else
				SoundManager.Instance.PlaySFX(freeze, 1, 0.5f, 0, false, false);
		}

		public void PlayClockTickSound() {
			if (!slowMotionON)
				SoundManager.Instance.PlaySFX(tick, 1, 1, 0, false, false);
			else
				SoundManager.Instance.PlaySFX(tick, 1, 0.5f, 0, false, false);
		}

		public void PlayFallSound() {
			SoundManager.Instance.PlaySFX(fall, 1, UnityEngine.Random.Range(0.95f, 1.25f), 0, false, false);
		}
		
		/// <summary>
		/// Explosion pitch runs from 0.95 to 1.15, both halved in slow motion; the bees use the
		/// same range.
		/// </summary>
		public void PlayExplosionSound(bool withbees = false) {
			float min = 0.95f;
			float max = 1.15f;
			if (slowMotionON) {
				min *= 0.5f;
				max *= 0.5f;
			}
			SoundManager.Instance.PlaySFX(explosion, 1, UnityEngine.Random.Range(min, max), 0, false, false);
			if (withbees)
				SoundManager.Instance.PlaySFX(bees, 1, UnityEngine.Random.Range(min, max), 0, false, false);
		}

		public void PlaySlowMoSound(bool down) {
			SoundManager.Instance.PlaySFX(down ? speedDown : speedUp, 1, 1, 0, false, false);
		}

		public void PlayColorBombSound() {
			SoundManager.Instance.PlaySFX(implosion, 1, UnityEngine.Random.Range(0.95f, 1.1f), 0, false, false);
		}

		public void PlayColorPickerSound() {
			SoundManager.Instance.PlaySFX(implosion, 1, UnityEngine.Random.Range(0.95f, 1.1f), 0, false, false);
		}

		public void PlayCrystalClinkSound(int index) {
			// At most one clink per 0.025 s of game time; index picks one of the three clips, 0 to
			// 2.
			if (Time.time > clinkTimer) {
				SoundManager.Instance.PlaySFX(clink[index], 1, UnityEngine.Random.Range(1f, 1.1f), 0, false, false);
				clinkTimer = Time.time + 0.025f;
			}
		}

		public void PlaySwapSound() {
			SoundManager.Instance.PlaySFX(swap, 1, UnityEngine.Random.Range(0.95f, 1.1f), 0, false, false);
		}

		public void PlayPointsSound(int step) {
			// step picks a note on a chromatic scale, rising with pointAddStep.
			SoundManager.Instance.PlaySFXScale(points, step, SoundManager.ScaleMode.Chromatic, 1, 0, false);
		}

		public void PlayLineMoveSound () {
			SoundManager.Instance.PlaySFX(lineMove, 1, 1, 0, false, false);	
		}

		public void StartLineMoveSoundLooped () {
			// Starts the loop only if lineMove is not already playing, so repeated calls do not
			// stack copies.
			if(!SoundManager.Instance.IsSoundPlaying(lineMove))	
				SoundManager.Instance.PlaySFX(lineMove, 1, 1, 0, false, true);	
		}

		public void StopLineMoveSoundLooping () {
			SoundManager.Instance.StopSound(lineMove);
		}

		public void PlayLineStopSound () {
			SoundManager.Instance.PlaySFX(lineStop, 1, 1, 0, false, false);	
		}

		public void PlayPointsAddSound() {
			SoundManager.Instance.PlaySFX(pointsAdd, 1, 1, 0, false, false);
		}

		#endregion Sound

		#region Smart Bombs - Triggers
		private int CrystalFallProbability(int nb) {
			// p is drawn from minCrystalFallProbability + 1 to maxCrystalFallProbability, as the
			// integer Random.Range excludes its upper bound; with 20 and 50 and a chain of 6, 6 *
			// p / 100 rounds to 1, 2 or 3.
			int p = UnityEngine.Random.Range(minCrystalFallProbability, maxCrystalFallProbability) + 1;

			return Mathf.RoundToInt((float)nb * p / 100f);
		}

		public void StartSlowMotion(bool on) {
			if (gameOver) return;
			if (on) {
				slowMotionON = true;
				// The finish time is in game time, which runs at slowMotionTimeScale: duration 4
				// at scale 0.5 ends 2 game seconds, that is 4 real seconds, later.
				slowMotionFinishTime = Time.time + slowMotionDuration * slowMotionTimeScale;
				Time.timeScale = slowMotionTimeScale;
		        Time.fixedDeltaTime = 0.02F * Time.timeScale;
			} else {
				slowMotionON = false;
				Time.timeScale = 1;
		        Time.fixedDeltaTime = 0.02F * Time.timeScale;
	        }
		}

		public void StartFreezeAction(bool on)
		{
			if (gameOver) return;

			// Turning freeze on only sets the flag and finish time; turning it off crushes the
			// chains that formed during the freeze.
			if (on) {
				freezeON = true;
				PlayFreezeSound();
				freezeFinishTime = Time.time + freezeDuration;
			}
			else {
				freezeON = false;

				// A chain is collected from each crystal without rock, each with its own
				// hexPosition as root.
				List<List<Crystal>> lists = new List<List<Crystal>>();

				foreach (Crystal item in activeCrystals)
				{
					if (item == null || item.destroyed)
						continue;
						
					if (item.rockLevel == 0){
						List<Crystal> list = new List<Crystal>();
						list = FindChain(item, item.hexPosition);
						if (list.Count > 0)
							lists.Add(list);
					}
				}	


				float realTime = Time.timeScale;
				Time.timeScale = 0; // temporarily switch this off so the settle on the crystals is performed without the is final-position problem
				
				while (lists.Count > 0) {
					// CrushChain runs with generate false, so these crushes drop nothing from the
					// top; lists whose first crystal is already destroyed are skipped.
					if (!lists[0][0].destroyed)
						CrushChain(lists[0], lists[0][0].hexPosition, false);
					
					lists.RemoveAt(0);
				}

				Time.timeScale = realTime; // switch back the speed so that the game continues to be played
			}
		}

		public void AddTimer(float totalTime, Color color, Sprite sprite, Timer.Type type) {
			// check if it's already running
			Timer timer = timers.Find(x => x.type == type);
			// A running timer of the same type is reused, restyled and restarted instead of adding
			// another.
			if (timer != null) {
				timer.Initialize(color, sprite);
				timer.SetCountDown(totalTime);
				return;
			}

			// create new timer
			timer = (GameObject.Instantiate(timerPrefab)).GetComponent<Timer>();
			timer.Initialize(color, sprite);
			// New timers sit four units below the previous ones: with two running, the new one is
			// at defaultPosition minus (0, 8).
			timer.transform.position = timer.defaultPosition + new Vector3(0, (-4) * timers.Count);
			timer.requiredPosition = timer.transform.position;
			timer.type = type;
			
			timers.Add(timer);
			timer.StartCountdown(totalTime);
		}

		public void RemoveTimer(Timer timer) {
			timers.Remove(timer);
			// The remaining timers close the gap through requiredPosition.
			int i = 0;
			foreach (Timer t in timers)
				t.requiredPosition = t.defaultPosition + new Vector3(0, (-4) * i++);			
		}

		// Manual settings or manual actions
		public void ActionAfterUserInput() {
			// User input commits the pending combo at once and lifts the post-explosion hold on
			// generation.
			UpdateScore();
			freezeGenerationAfterExplosion = false;
		}

		#endregion Control methods

		#region Score Settings and methods



		// Update the score depending on the total number of chains/points achieved in the combo
		public void UpdateScore() {

				// Nothing is committed with score off; with score on but no points pending, only
				// the flag is cleared.
				if (!scoreEnabled)
					return;

				scoreToBeUpdated = false;
				if (scoreBaseToMultiply == 0)
					return;
				
				// Combo total is base times multiplier: chains of 3 and 5 give 50 + 150 = 200, and
				// two chains give x2, so 400 is added.
				realTotalScore += scoreBaseToMultiply * scoreMultiplier;
				
				// The added amount is handed to a ScoreToBeAdded object placed at the total score
				// text.
				GameObject mpointsToBeAdded = Instantiate(scoreToBeAddedPrefab);
				mpointsToBeAdded.transform.SetParent(worldCanvas.transform);

				mpointsToBeAdded.GetComponent<ScoreToBeAdded>().Initialize(totalScoreText.transform.localPosition, 
																						   totalScoreText.rectTransform.rect.height, 
																						   scoreBaseToMultiply * scoreMultiplier, 
																						   0.5f);
				scoreBaseToMultiply = 0;
				scoreMultiplier = 1;
				scoreNbOfChains = 0;
				currentScoreText.enabled = false;
				currentMultiplierText.enabled = false;
		}

		public void AddToShownScore (int score) {
			shownTotalScore += score;
			totalScoreText.text = shownTotalScore.ToString();
			totalScoreTextShadow.text = shownTotalScore.ToString();
		}

		#endregion Score Settings and methods

		#region Inventory Settings and methods

		public SmartBombBase NewSmartBomb(GameObject g, SmartBombType type) {
			// Maps a bomb type to its component on the given object; any other value gets
			// dynamite.
			switch (type) {
				case SmartBombType.Dynamite:
					return g.AddComponent<SmartBombDynamite>();
				case SmartBombType.ColourBomb:
					return g.AddComponent<SmartBombColourBomb>();
				case SmartBombType.SloMo:
					return g.AddComponent<SmartBombSloMo>();
				case SmartBombType.ColourPicker:
					return g.AddComponent<SmartBombColourPicker>();
				case SmartBombType.Freeze:
					return g.AddComponent<SmartBombFreeze>();
				default:
					return g.AddComponent<SmartBombDynamite>();

			}
		}

		// Determines which inventory slot to use for the new smart bomb and creates it
		public void AddNewSmartBombToSlot(SmartBombType type) {
			// (-100, -100, -100) marks the call with no position, so the bomb goes straight into
			// its slot.
			AddNewSmartBombToSlot(type, new Vector3(-100, -100, -100));
		}

        public void AddNewSmartBombToSlot(SmartBombType type, Vector3 position) {

			if (!inventoryEnabled) return;

			// Uses the first unlocked slot of the matching type; a missing, locked or full slot
			// only prints a message.
			InventorySlot s = null;
			foreach (InventorySlot inventorySlot in inventory) {
				if (inventorySlot.type == type && inventorySlot.unlocked) {
					s = inventorySlot;
					break;
				}
			}
			if (s == null) {
				print("inventory slot not defined or locked");
				return;
			} 
			if (!s.Available()) {
				print("inventory slot full");
				return;
			}

            GameObject smartBombPrefabClone = Instantiate(smartBombPrefab);

            SmartBombBase smartBomb = NewSmartBomb(smartBombPrefabClone, type);
            smartBomb.slot = s.number;
            // Bombs stack toward the camera in their slot: z is the slot's z minus 1 minus 0.001
            // per item already in it.
            if (position == new Vector3(-100, -100, -100))
            	smartBomb.transform.position = new Vector3(s.transform.position.x, s.transform.position.y, s.transform.position.z - 1f - 0.001f * s.items.Count);
            else {
            	// A bomb arriving from a board position appears there with its collider off;
            	// PlaceNewBomb slides it into the slot and turns the collider back on.
            	smartBomb.transform.position = new Vector3(position.x, position.y, s.transform.position.z - 1f - 0.001f * s.items.Count);
            	smartBomb.GetComponent<BoxCollider2D>().enabled = false;
            	StartCoroutine(PlaceNewBomb(s, smartBomb));
            }
            s.Add(smartBomb);
		}

		#endregion Inventory Settings and methods

		#region Control Methods

		public void DrainColors(Crystal c) {
			monoSource = c;
			monoTimeActivated = Time.time;
		}

		public void RockOn(Crystal c) {
			rockOnSource = c;
			rockOnTimeActivated = Time.time;
		}

		private int InitialRockLevelProbability() {
			if (!rocksEnabled)
				return 0;

			// p runs from 1 to 100 and the three percentages form consecutive bands: with 10, 5
			// and 2, p 1 to 10 gives level 1, 11 to 15 level 2, 16 to 17 level 3, and anything
			// higher no rock.
			int p = UnityEngine.Random.Range(0, 100) + 1;

			if (p <= initialRockLevel1Probability)
				return 1;
			else if (p <= initialRockLevel1Probability + initialRockLevel2Probability)
				return 2;
			else if (p <= initialRockLevel1Probability + initialRockLevel2Probability + initialRockLevel3Probability)
				return 3;
			
			return 0;
		}

		public int RockOnRockLevelProbability() {
			// p runs from 1 to 100, so rockOnProbability 25 gives 1 for about a quarter of draws.
			int p = UnityEngine.Random.Range(0, 100) + 1;

			return (p <= rockOnProbability ? 1 : 0);
		}

		public int SmartBombOccurenceProbability () {
			// Consecutive bands of smartBombOccurences over 1 to 100 pick a type, returned as its
			// index plus one, 0 meaning none: with 10 and 20 for the first two and zeros after, p
			// 5 returns 1, p 15 returns 2 and p 40 returns 0. The array needs one entry per
			// SmartBombType.
			int p = UnityEngine.Random.Range(0, 100) + 1;

			int last = 0;
			for (int i = 0; i < Enum.GetValues(typeof (SmartBombType)).Length; i++) {
				if (p > last && p < last + smartBombOccurences[i])
					return i + 1;

				last += smartBombOccurences[i];
			}

			
			return 0;
		}

		public int DarkRuneOccurenceProbability () {
			// With mono 5 and rock-on 10: p 3 gives mono (1), p 12 gives rock-on (2), p 50 gives
			// none. Each rune is handed out once until its contains flag is cleared, and a
			// disabled rune gives 0.
			int p = UnityEngine.Random.Range(0, 100) + 1;
			
			if (p <= monoOccurence && !containsMono) {
				if (!darkRunesEnabled[0])
					return 0;
				containsMono = true;
				return 1;
			} else if (p > monoOccurence && p <= rockOnOccurence + monoOccurence && !containsRockOn) {
				if (!darkRunesEnabled[1])
					return 0;
				containsRockOn = true;
				return 2;
			}
			
			return 0;
		}

		public void FreezeCrystals(bool freeze) {
			// Counts nested freeze requests: two requests and one release leave the crystals
			// kinematic, and the second release frees them. Each call applies the current state to
			// every board crystal.
			if (freeze)
				actionsCausingFreeze++;
			else
				actionsCausingFreeze--;
			if (actionsCausingFreeze == 0)
				foreach (Crystal c in activeCrystals) {
					if (c == null || c.destroyed)
						continue;

					c.gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
				}
			else
				foreach (Crystal c in activeCrystals) {
					if (c == null || c.destroyed)
						continue;

					c.gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
				}
		}

		// Finds a chain including this crystal
		public List<Crystal> FindChain (Crystal c, Vector3 root) {
			// Depth-first search from c. Each crystal's chainRoots records the roots it was
			// reached from, so it joins a chain once per root; neighbours join when they share the
			// colour, have no rock and truly touch. c itself is first, even with no matching
			// neighbour.
			List<Crystal> result = new List<Crystal>{c};

			// The root mark stays on the crystal; CrushChain removes it again for chains too short
			// to crush.
			c.chainRoots.Add(root);

			// goes through all 6 neighbours
			foreach (Crystal n in c.neighbours)
				if (n != null && n.color == c.color && n.rockLevel == 0 && AreTheyRealNeighbours(c, n))
					if (n.chainRoots.FindIndex(y => y == root) == -1)
						result.AddRange(FindChain(n, root));
			
			return result;
		}


		// Add score points of a whole chain to base
		public void AddScoreOfChain (List<Crystal> list) {
			// Nothing is scored after game over or with score off.
			if (!scoreEnabled || gameOver) return;

			// A combo already flagged at rest is committed first, so this chain opens a new combo.
			if (scoreToBeUpdated)
				UpdateScore();

			if (Time.time > pointSoundtimer) {
				PlayPointsSound(pointAddStep++);
				pointSoundtimer = Time.time + 0.125f;
			}


			// The chain's points pop up at the average local position of its crystals.
			int pointsChain = PointsForSingleChain(list.Count);
			Vector2 position = new Vector2();
			foreach (Crystal cr in list) {
				position += (Vector2)cr.transform.localPosition;
			}
			position /= list.Count;
			GameObject mpoints = Instantiate(localScorePrefab);
			mpoints.transform.SetParent(worldCanvas.transform);
			mpoints.GetComponent<LocalScore>().Initialize(position, Color.white, pointsChain);

			scoreBaseToMultiply += pointsChain;

			// The first chain of a combo records the start time that SetAllSnapped waits on.
			if (scoreNbOfChains == 0)
				scoreTimeOfLastAction = Time.time;

			// Chains are counted once the combo has points, and the multiplier follows the count.
			if (scoreBaseToMultiply > 0)
				scoreNbOfChains++;
			scoreMultiplier = ScoreMultiplier(scoreNbOfChains);

			numberOfHexesDestroyed += list.Count;
			PrintCurrentScore();
		}

		private void PrintCurrentScore() {
			currentScoreText.text = scoreBaseToMultiply.ToString();
			currentMultiplierText.text = "x" + scoreMultiplier;
			// The multiplier text grows 1.5 pixels taller per step and is more opaque at higher
			// tiers: x2 at 0.25 alpha, x4 at 0.5, x8 at 0.75, x12 opaque and 30 pixels high.
			currentMultiplierText.rectTransform.sizeDelta = new Vector2(
				160, 12 + 1.5f * scoreMultiplier
			);
			currentScoreText.enabled = true;
			if (scoreMultiplier > 1) {
				currentMultiplierText.enabled = true;
				if (scoreMultiplier > 8)
					currentMultiplierText.color = Color.white;
				else if (scoreMultiplier > 4)
					currentMultiplierText.color = new Color(1, 1, 1, .75f);
				else if (scoreMultiplier > 2)
					currentMultiplierText.color = new Color(1, 1, 1, .5f);
				else
					currentMultiplierText.color = new Color(1, 1, 1, .25f);
			}
		}

		public void CrushChain(List<Crystal> cList, Vector3 root, bool generate) { // generate - if it's after explosion then do not generate from the top
			// Three or more crystals are scored and crushed; shorter chains stay in place and only
			// lose this root mark, so a later search from the same root can find them again.
			if (cList.Count > 2) {
				ActionAfterCrushingSeveralCrystals(cList, generate);
				foreach (Crystal c in cList)
					c.Crush();
						
			}
			else {
				foreach (Crystal c in cList)
					  c.chainRoots.Remove(root);
			}
		}

		// Determine score multiplier according to the number of chains in this combo
		private int ScoreMultiplier (int nbOfChains) {

			// Combo multiplier by chain count: one chain x1, two x2, three x4, four x8, five or
			// more x12.
			switch (nbOfChains){
				case 0: case 1: return 1;
				case 2: 	return 2;
				case 3: 	return 4;
				case 4: 	return 8;
				case 5: 	return 12;
				default: 	return 12;
			}
		}

		private int PointsForSingleChain(int length) {
			// Points per chain length: up to 2 nothing, 3 gives 50, rising to 500 at 8 and beyond.
			switch (length) {
				case 0: case 1: case 2: return 0;
				case 3: 	return 50;
				case 4: 	return 100;
				case 5: 	return 150;
				case 6: 	return 250;
				case 7: 	return 400;
				case 8: 	return 500;
				default: 	return 500;
			}
		}

		#endregion Control Methods

		#region Misc Math

		public bool AreTheyRealNeighboursByPosition (Crystal a, Crystal b) {

			// True when the two touch in any of the six directions within 0.3, whatever the
			// neighbour slots hold.
			float threshold = 0.3f;

			return (a.IsTouching(b, 0, threshold) || a.IsTouching(b, 1, threshold) || a.IsTouching(b, 2, threshold) || 
					a.IsTouching(b, 3, threshold) || a.IsTouching(b, 4, threshold) || a.IsTouching(b, 5, threshold));
		}

		public bool AreTheyRealNeighbours (Crystal a, Crystal b) {

			// b must sit in a's neighbour slot k and touch a in direction k; a stale slot or a gap
			// over 0.3 fails.
			float threshold = 0.3f;

			return ((a.neighbours[0] != null && a.neighbours[0] == b && a.IsTouching(b, 0, threshold)) 
					|| (a.neighbours[1] != null && a.neighbours[1] == b && a.IsTouching(b, 1, threshold))
					|| (a.neighbours[2] != null && a.neighbours[2] == b && a.IsTouching(b, 2, threshold))
					|| (a.neighbours[3] != null && a.neighbours[3] == b && a.IsTouching(b, 3, threshold))
					|| (a.neighbours[4] != null && a.neighbours[4] == b && a.IsTouching(b, 4, threshold))
					|| (a.neighbours[5] != null && a.neighbours[5] == b && a.IsTouching(b, 5, threshold)));
		}

		public Vector3 TransformToHexCoord (Vector2 pos) {
			// Maps (column, row) to coordinates (column, (row - column) / 2, the negative of their
			// sum), whose components sum to zero. Column and row share parity on this grid, so the
			// division is exact: (3, 7) becomes (3, 2, -5).
			int z = (int)pos.x;
			int x = ((int)pos.y - (int)pos.x) / 2;
			int y = -(z + x);
			return new Vector3(z, x, y);
		}

		public Vector2 TransformFromHexCoord (Vector3 pos) {
			// Inverse of TransformToHexCoord: (3, 2, -5) gives column 3 and row 3 + 4 = 7.
			int x = (int)pos.x;
			int y = (int)pos.x + 2 * (int)pos.y;
			return new Vector2(x, y);
		}

		public Vector3 TransformToRealPosition (Vector2 unitPosition) {
			// Columns are 1.5 longest radii apart (edge distance times sqrt 3) and rows one edge
			// distance apart: with longest 2, (1, 1) maps to (3, 1.732, 0).
			float sqrt3 = Mathf.Sqrt(3);
			return new Vector3(unitPosition.x * (longestHexagonRadius/2 * sqrt3) * sqrt3, 
							   unitPosition.y * (longestHexagonRadius/2 * sqrt3), 
							   0);
		}

		#endregion Misc Math

		#region Misc Animation

		private IEnumerator PlaceNewBomb (InventorySlot slot, SmartBombBase bomb) {
			// Moves the bomb 500 units per real second, dividing by the time scale so slow motion
			// does not slow it, and clamps the last step so it lands exactly on the slot before
			// its collider is turned back on.
			float speed = 500f;
			Vector3 targetPosition = new Vector3(slot.transform.position.x, slot.transform.position.y, bomb.transform.position.z);
			Vector3 rest = targetPosition - bomb.transform.position;
			while (rest.magnitude > 0) {		
				Vector3 step = speed * Time.deltaTime / Time.timeScale * (targetPosition - bomb.transform.position).normalized;
				if (rest.magnitude > step.magnitude)
					rest = targetPosition - (bomb.transform.position + step);
				else {
					step = rest;
					rest = Vector3.zero;
				}

				bomb.transform.position += step;

				yield return null;
			}	

			bomb.GetComponent<BoxCollider2D>().enabled = true;
		}

		private IEnumerator InitialSettlement () {
			// Gives the first board 0.3 s to fall, then tries a brute-force settle every 0.1 s
			// until everything has snapped; only then is the round ready.
			yield return new WaitForSeconds(0.3f);
			while (!allSnapped) {
				yield return new WaitForSeconds(0.1f);
				TryBruteForceSettle();
			}
			gameReady = true;
		}

		private IEnumerator GenerateNewLine (bool manual, int nbOfLines) {
			// Pushes nbOfLines rows in from below, one after another. Each row is built out of
			// view, the board and the row slide up by one row while paused time is waited out, hex
			// coordinates shift, border pieces are recycled and the new crystals join
			// activeCrystals.
			StartLineMoveSoundLooped();

			// Update starts no other generation while this is set, and TryBruteForceSettle returns
			// early while it is set and any crystal is moving.
			lineGenerationInProgress = true;
			while (nbOfLines-- > 0) {
				float speed = 20f;
				
				// move new line in
				var newCrystals = new List<Crystal>();
				GameObject a;
				// Wall pieces are settled before the row moves in.
				GameObject[] arr1 = GameObject.FindGameObjectsWithTag("Player");
				foreach (GameObject t in arr1) {
					var c = t.GetComponent<Crystal>();
					if (c != null && c.boundaryType == Crystal.BoundaryType.wall) {
						c.Settle();
					}
				}
				
				for (int i = 0; i < 11; i++) {
					a = Instantiate(crystalPrefab);
					a.GetComponent<Rigidbody2D>().isKinematic = true;
					
					// init position out of play area
					Crystal c = a.GetComponent<Crystal>();
					// New crystals start at row -2 in even columns and -1 in odd ones; after the
					// push and the hex shift below they sit at rows 0 and 1.
					c.SetPosition(i, i%2 - 2);
					
					c.hexPosition = TransformToHexCoord(new Vector2(i, i%2 - 2));
					c.FixCollider ();
					c.isActive = 1;
					c.hexSpriteIndex = UnityEngine.Random.Range(0, nbOfColours);
					c.color = selectedColorOptions[a.GetComponent<Crystal>().hexSpriteIndex];
					// Marked snapped so they do not count as moving while they ride in.
					c.snapped = true;
					c.timeOfLastRockOn = 0;
					c.AddRockLevel(InitialRockLevelProbability());
					
					a.gameObject.transform.Find("SpriteChild").GetComponent<SpriteRenderer>().color = Color.white;
					if (c.rockLevel > 0) {				
						c.type = (Crystal.Type)DarkRuneOccurenceProbability();						
					}

					newCrystals.Add(c);
				}

				if (waitToRest)
					FreezeCrystals(true);

				// Total rise is two edge distances, that is two row indexes, at 20 units per game
				// second; the last step is clamped to what is left.
				float rest = shortestHexagonRadius * 2;
				float epsilon = 1f;
				
				while (rest > 0) {

					// The rise waits while the game is paused.
					while (gamePaused)
						yield return null;	
					
					float step = speed * Time.deltaTime;
					if (rest > step)
						rest = rest - step;
					else {
						step = rest;
						rest = 0;
					}

					GameObject[] objects = GameObject.FindGameObjectsWithTag("Player");
					foreach (GameObject g in objects) {
						Crystal gc = g.GetComponent<Crystal>();
						if (gc != null) {
							// A crystal rides up when it is not a top boundary and not falling,
							// and either the board is not ready yet, it is a wall piece, it is
							// active, or it touches its neighbour in direction 0, 1 or 2 within 1
							// unit. Riders lose gravity; the others get normalGravityScale back.
							if (gc.boundaryType != Crystal.BoundaryType.top
								&& !gc.fallingDown
								&& (!gameReady || 
									gc.boundaryType == Crystal.BoundaryType.wall ||
									gc.isActive != 0 ||
									(gc.neighbours[0] != null && gc.IsTouching(gc.neighbours[0], 0, epsilon) || 
									(gc.neighbours[1] != null && gc.IsTouching(gc.neighbours[1], 1, epsilon) ||
									(gc.neighbours[2] != null && gc.IsTouching(gc.neighbours[2], 2, epsilon)))))) {
								if (g.GetComponent<Rigidbody2D>().gravityScale > 0)
									g.GetComponent<Rigidbody2D>().gravityScale = 0;
								g.transform.position += new Vector3(0, step, 0);
							} else {
								if (g.GetComponent<Rigidbody2D>().gravityScale == 0)
									g.GetComponent<Rigidbody2D>().gravityScale = normalGravityScale;
							}
						}
					}
					foreach (GameObject g in invisibleSwappingCrystals)
						g.transform.position += new Vector3(0, step, 0);


					yield return null;
					// At game over the coroutine ends at once with lineGenerationInProgress still
					// set; HideAndDisableAll clears it.
					if (gameOver)
						yield break;
				}
				
				// Once the row is in, gravity returns to every non-top crystal.
				GameObject[] arr = GameObject.FindGameObjectsWithTag("Player");
				foreach (GameObject t in arr) {
					if (t.GetComponent<Crystal>() != null && t.GetComponent<Crystal>().boundaryType != Crystal.BoundaryType.top)
						t.GetComponent<Rigidbody2D>().gravityScale = normalGravityScale;
				}

				// as new line is revealed, all crystals shift down, hexCoord shift up, but realCoord remain
				GameObject[] arr2 = GameObject.FindGameObjectsWithTag("Player");
				foreach (GameObject t in arr2) {
					Crystal c = t.GetComponent<Crystal>();
					if (c != null && c.boundaryType != Crystal.BoundaryType.top) {
						// (0, 1, -1) adds two to the row index, matching the two-row rise, and
						// keeps the components summing to zero.
						c.hexPosition += new Vector3(0,1,-1);
						c.lastHexPosition += new Vector3(0,1,-1);
					}
						
				}
				GameObject[] arr3 = GameObject.FindGameObjectsWithTag("Player");
				foreach (GameObject t in arr3) {
					Crystal c = t.GetComponent<Crystal>();
					if (c != null && c.boundaryType != Crystal.BoundaryType.top)
						c.Settle();
				}

				if (waitToRest)
					FreezeCrystals(false);

				// shift borders
				Crystal c1 = leftTop[currentBorderIndex].GetComponent<Crystal>();
				// The next border pair in the cycle is lowered 14 in hex y and placed at row -3.
				c1.hexPosition.y -= 14;
				c1.SetPosition((int)c1.hexPosition.x, -3);
				
				Crystal c2 = rightTop[currentBorderIndex].GetComponent<Crystal>();
				c2.hexPosition.y -= 14;
				c2.SetPosition((int)c2.hexPosition.x, -3);
				
				currentBorderIndex++;
				if (currentBorderIndex >= leftTop.Length)
					currentBorderIndex -= leftTop.Length;

				// after the new line is generated and has moved in and all the crystals have moved down create it as a new active crystal
				foreach (Crystal c in newCrystals) {
					// The new crystals become dynamic and join the board only now, after the rise.
					c.GetComponent<Rigidbody2D>().isKinematic = false;
					c.isActive = 0;
					c.isPartOfActiveCrystals = true;
				}
				activeCrystals.AddRange(newCrystals);

				// The generation clock restarts only after the row is in.
				timeForGeneration = 0;

				
				// If the crystals are still frozen by another request, each board crystal is
				// forced snapped and counted off numberOfUnsnapped.
				if (waitToRest && actionsCausingFreeze > 0)
					foreach (Crystal c in activeCrystals) {
						if (c == null || c.destroyed)
							continue;

						if (!c.snapped)
							numberOfUnsnapped--;

						c.snapped = true;
						c.Settle();
					}
			}   
			// Cleared only after the last row, so Update can start another generation.
			lineGenerationInProgress = false;
			timeOfLastChange = Time.time;

			StopLineMoveSoundLooping();
			PlayLineStopSound();

		}

		IEnumerator calculateFPS() {
			while (true) {
				// Counts frames over half a real second: 30 frames in 0.5 s gives 60.
				int lastFrameCount = Time.frameCount;
				float lastTime = Time.realtimeSinceStartup;
				
				yield return new WaitForSeconds(0.5f);
				
				float timeSpan = Time.realtimeSinceStartup - lastTime;
				int frameCount = Time.frameCount - lastFrameCount;
				framesPerSec = Mathf.RoundToInt(frameCount / timeSpan);
			}
		}



		#endregion Misc Animation

	}


}
