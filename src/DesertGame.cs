using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;

/// <summary>
/// Runs the session, owns the object pools and score, and adapts to whether a host game base is
/// active.
/// </summary>
public class DesertGame : MonoBehaviour, IGame 
{
	public Camera gameCamera;
	public Transform gameOverPanel;
	public Transform pausePanel;
	public Transform lanesParent;
	public Transform desertObjectsParent;
	public Transform cubePoolTrans;
	public Transform pickupPoolTrans;
	public Transform desertFloor;
	public Transform background;
	public Transform nextStageCube;
	public Transform wallSoundTriggerCube;
	public TextMeshProUGUI scoreNumber;
	public Transform levelCubePrefab;
	public Transform badCubePrefab;
	public Transform pickupPrefab;
	public DesertGamePlayer player;
	public DesertGameStageSystem stageSystem;
	public DesertGameDebugSystem debugSystem;
	public AudioClip[] moveSounds;
	public AudioClip pickupCollectSound;
	public AudioClip playerSuccessSound;
	public AudioClip playerFailureSound;
	public AudioClip wallPassSound;

	private List<Transform> stageCubePool;
	private List<Transform> badCubePool;
	private List<Transform> pickupPool;
	private List<Transform> particleEffects;
	private List<Transform> aliveStageCubes;
	private List<Transform> aliveBadCubes;
	private List<Transform> alivePickups;

	public const float PICKUP_ROTATE_SPEED = 60f;
	public const float BILLBOARD_MOVE_SPEED = 2.5f;
	public const int REVERSE_STAGES_WAIT = 5;

	/// <summary>
	/// Hole rotation time in seconds, 0.225 by default.
	/// </summary>
	private float playerRotateTime = 225f / 1000f; //the time takes for player holes to rotate

	//For debug purposes
	private int forceStageCollectionID = -1;
	private bool forceRandom = false;
	private bool moveDesert = false;
	public bool paused = false;
	public bool started = false;
	private bool forceReversalMode = false;
	public bool gameRestarting = false;
	//Stage collection identifier
	private int stageCollectionID = 2;

	private float startWallSpeed = 3.5f;
	private float maxWallSpeed = 4.25f;
	private float wallSpeed;

	private int forcedStageIndex = -1;

	private int forceRandomWidth = 3;
	private int minStepsAwayFromHole = 3;
	private int maxStepsAwayFromHole = 11;
    private bool reversalMode = false;
    private int randomNumberOfReverseInRow = 0;
	private bool playedWallPassSound = false;

	private int currentScore = 1;
    private bool incrementingScore = false;
    private List<ScoreIncrement> scoreIncrements;

    private int numberOfStageCubesUsed = 0;
    private int numberOfBadCubesUsed = 0;
    private int numberOfPickupsUsed = 0;

    public class ScoreIncrement
    {
        public int type;
        public ScoreIncrement(int _type)
        {
            this.type = _type;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        //set the pools
        stageCubePool = new List<Transform>();
        //add stage cubes
        for (int i = 0; i < 50; i++)
        {
            // Pooled objects wait inactive, off-screen and at zero scale, so GetStageCubeFromPool
            // can treat any inactive one as free.
            Transform clone = Instantiate(levelCubePrefab);
            clone.SetParent(cubePoolTrans);
            clone.name = "StageCube-Unused";
            clone.localPosition = new Vector3(1000f, 0f, 0f);
            clone.localScale = new Vector3(0f, 0f, 0f);
            clone.gameObject.SetActive(false);
            stageCubePool.Add(clone);
        }
        badCubePool = new List<Transform>();
        //add bad cubes
        for (int i = 0; i < 50; i++)
        {
            Transform clone = Instantiate(badCubePrefab);
            clone.SetParent(cubePoolTrans);
            clone.name = "BadCube-Unused";
            clone.localPosition = new Vector3(1000f, 0f, 0f);
            clone.localScale = new Vector3(0f, 0f, 0f);
            clone.gameObject.SetActive(false);
            badCubePool.Add(clone);
        }
        pickupPool = new List<Transform>();
        //add pickups
        for (int i = 0; i < 5; i++)
        {
            Transform clone = Instantiate(pickupPrefab);
            clone.SetParent(pickupPoolTrans);
            clone.name = "Pickup-Unused";
            clone.localPosition = new Vector3(1000f, 0f, 0f);
            clone.localScale = new Vector3(0f, 0f, 0f);
            clone.gameObject.SetActive(false);
            pickupPool.Add(clone);
        }

        aliveStageCubes = new List<Transform>();
        aliveBadCubes = new List<Transform>();
        alivePickups = new List<Transform>();
        particleEffects = new List<Transform>();

        scoreIncrements = new List<ScoreIncrement>();

        // With a host game base the base owns the audio listener and starts the session later
        // through StartGame; standalone, the session starts at once.
        if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
        {
            StartCoroutine(SetupBase());
            Camera.main.GetComponent<AudioListener>().enabled = false;
        }
        else
        {
            Camera.main.GetComponent<AudioListener>().enabled = true;
            StartDesertRushGameSession();
        }

        scoreNumber.text = "1";
        scoreNumber.outlineColor = Color.black;
        scoreNumber.outlineWidth = 0.0f;
        scoreNumber.gameObject.SetActive(false);
        // Toggling the object off and on forces the text to redraw with the new outline settings;
        // the same pair appears after every outline change.
        scoreNumber.gameObject.SetActive(true);

		wallSpeed = startWallSpeed;
    }

	private System.Collections.IEnumerator SetupBase()
	{
		yield return (StartCoroutine(GameBase.Instance.Init(this)));
        GameBase.Instance.SetGameBaseInGamePauseAction(TogglePause);
    }

    private void StartDesertRushGameSession()
    {
		SoundManager.Instance.CrossFadeMusic("TrancerLoop", BILLBOARD_MOVE_SPEED, 1f);
		scoreNumber.gameObject.SetActive(true);
		started = true;
		gameRestarting = false;
		ChangeRandomReverseInRow();
		stageSystem.GenerateDesertRushStage();
    }

    // Update is called once per frame
    void Update()
    {
		//changing aspect ratio
		if (gameCamera.aspect < 1.51f)
		{
			// Narrower screens pull the camera back so all lanes stay in view.
			gameCamera.transform.position = new Vector3(gameCamera.transform.position.x, gameCamera.transform.position.y, -4.8f);
		}
		else
		{
			gameCamera.transform.position = new Vector3(gameCamera.transform.position.x, gameCamera.transform.position.y, -3.85f);
		}

		//pausing
		if (!started && SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
		{
			if (GameBase.GetCurrentInstance() != null)
			{
				GameBase.Instance.SetPauseButtonInteractable(false);
			}
		}
		else if (started && SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
		{
			if (GameBase.GetCurrentInstance() != null)
			{
				GameBase.Instance.SetPauseButtonInteractable(true);
			}
		}
        if (started)
        {
			if ((Input.GetKeyDown(KeyCode.P)) || (Input.GetKeyDown(KeyCode.Escape)))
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
        else
        {
            scoreNumber.gameObject.SetActive(false);
        }

		//Game logic
		if ((!paused) && (started))
		{
			//Set wall speed
			wallSpeed = startWallSpeed + ((maxWallSpeed - startWallSpeed) / 150f) * GetPoints();
			// Speed rises linearly with score and is capped, e.g. with 3.5 and 4.25 it grows by
			// 0.005 per point and reaches the maximum at 151 points.
			if (wallSpeed > maxWallSpeed)
			{
				wallSpeed = maxWallSpeed;
			}
            //handling score processes
            if ((!incrementingScore) && (scoreIncrements.Count > 0))
            {
                // Only one queued increment animates at a time; each one adds exactly one point
                // when its animation reaches its midpoint.
                StartCoroutine(ChangeScore(GetPoints() + 1, scoreIncrements[0].type, true, 2f));
            }
			//Move Desert
			if (moveDesert)
			{
				// The floor slides toward the camera and snaps back to zero after 2.22 units, so
				// its texture must repeat over that distance for the loop to look seamless.
				if (desertFloor.position.z < -2.22f)
				{
					desertFloor.position = new Vector3(desertFloor.position.x, desertFloor.position.y, 0f);
				}
				else
				{
					desertFloor.position = new Vector3(desertFloor.position.x, desertFloor.position.y, desertFloor.position.z - Time.smoothDeltaTime * wallSpeed);
				}
			}
		}
    }

	private void OnDestroy()
	{
		
	}

	private void OnApplicationFocus(bool focus)
	{
		// Losing focus pauses only during host gameplay with pause allowed, and never in the
		// editor.
		if ((SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive()) && (!focus) && (!paused) && (!Application.isEditor) && (GameBase.Instance.GetCurrentState() == GameBase.InternalState.Gameplay) && (GameBase.Instance.IsPauseButtonInteractable()))
		{
			TogglePause();
		}
	}

	//Score system
	public void AddScoreIncrementProcess(int type)
	{
        scoreIncrements.Add(new ScoreIncrement(type));
	}

    /// <summary>
    /// Fades the outline in, swaps the number at full width, then fades it out; speed 2 makes each
    /// half take about half a second. Pausing ends a loop early, but the final width and score are
    /// still set.
    /// </summary>
    private IEnumerator ChangeScore(int scoreTo, int type, bool animate = true, float speed = 1f)
    {
        incrementingScore = true;

        //reset
        scoreNumber.outlineColor = Color.black;
        scoreNumber.outlineWidth = 0f;
        scoreNumber.gameObject.SetActive(false);
        scoreNumber.gameObject.SetActive(true);

        if (animate)
        {
            float timer = 0f;
            // False at the start because the outline was just reset to zero.
            bool isInPosition = Mathf.Abs(0.7f - scoreNumber.outlineWidth) < 0.05f;

            while ((!isInPosition) && (!paused))
            {
                timer += Time.smoothDeltaTime * speed;
                scoreNumber.outlineColor = (type == 1) ? new Color(98f / 255f, 175f / 255f, 205f / 255f) : Color.black;
                scoreNumber.outlineWidth = Mathf.SmoothStep(0f, 0.7f, timer);
                scoreNumber.gameObject.SetActive(false);
                scoreNumber.gameObject.SetActive(true);
                isInPosition = (timer > 1f);
                yield return null;
            }

            scoreNumber.outlineWidth = 0.7f;
            this.currentScore = scoreTo;
            scoreNumber.text = currentScore.ToString();

            timer = 0f;
            isInPosition = Mathf.Abs(0.0f - scoreNumber.outlineWidth) < 0.05f;

			while ((!isInPosition) && (!paused))
			{
				timer += Time.smoothDeltaTime * speed;
				scoreNumber.outlineColor = (type == 1) ? new Color(98f / 255f, 175f / 255f, 205f / 255f) : Color.black;
				scoreNumber.outlineWidth = Mathf.SmoothStep(0.7f, 0.0f, timer);
				scoreNumber.gameObject.SetActive(false);
				scoreNumber.gameObject.SetActive(true);
				isInPosition = (timer > 1f);
				yield return null;
			}

            scoreNumber.outlineWidth = 0.0f;
        }
        else
        {
            scoreNumber.text = scoreTo.ToString();
        }

        // The head entry is removed only after the animation, so Update cannot start a second
        // coroutine for it.
        if (scoreIncrements.Count > 0)
        {
            scoreIncrements.RemoveAt(0);
        }

        incrementingScore = false;
    }

    //Restart system
    public void DeathTriggered()
	{
		Debug.Log("DEAD");
		player.dead = true;
        scoreNumber.gameObject.SetActive(false);
		// The final score is written before the panel is shown in DeathEnd.
		gameOverPanel.Find("GameOverPanel").Find("Score").GetComponent<TextMeshProUGUI>().text = "SCORE: " + GetPoints().ToString();
		stageSystem.NoReversalSignNeeded();
		player.SetDeath(true);
		player.DeathTriggeredState();
		started = false;
		SoundManager.Instance.FadeOutMusic(1.5f);
		DeathEnd();
	}

	private void DeathEnd()
	{
		player.BreakUp();
		PlayPlayerFailureSound();
		stageSystem.RemovePlayer(2f);
		stageSystem.RemoveBadCubes();
		if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
		{
			GameBase.Instance.ChangeState(GameBase.InternalState.GameOver);
		}
		else
		{
			gameOverPanel.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// With resetAndQuit the pools and score are cleared but no new session starts, which GoToMenu
	/// and CleanUp rely on.
	/// </summary>
	public void GameReset(bool resetAndQuit = false)
	{
		SoundManager.Instance.PlaySFX(SoundManager.buttonClick);
		player.ResetPlayer();
		stageSystem.ResetStageSystem();
		ResetAllStageCubes();
		ResetAllBadCubes();
		RemoveParticleEffects();
		ResetAllPickups();
		// These lists are already emptied by the resets above; clearing them also drops entries
		// that were no longer active.
		aliveStageCubes.Clear();
		aliveBadCubes.Clear();
		alivePickups.Clear();
		nextStageCube.position = new Vector3(1000f, 0f, 0f);
		wallSoundTriggerCube.position = new Vector3(1000f, 0f, 0f);
        scoreIncrements.Clear();
		currentScore = 1;
		gameOverPanel.gameObject.SetActive(false);
		scoreNumber.text = "1";
		scoreNumber.outlineColor = Color.black;
		scoreNumber.outlineWidth = 0.0f;
		scoreNumber.gameObject.SetActive(false);
		scoreNumber.gameObject.SetActive(true);
		incrementingScore = false;
        reversalMode = false;
        forceReversalMode = false;
		playedWallPassSound = false;
		if (!resetAndQuit)
		{
			// Unpausing first keeps the pause panel and host state consistent with the new
			// session.
			if (paused)
			{
				TogglePause();
			}
			StartDesertRushGameSession();
		}
	}

	public void TogglePause()
	{
		SoundManager.Instance.PlaySFX(SoundManager.buttonClick);
		paused = !paused;
		if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
		{
			// The host receives TogglePause as its resume callback.
			GameBase.Instance.ToggleGamePause(paused, TogglePause);
		}
		else
		{
			pausePanel.gameObject.SetActive(paused);
		}
	}

	/// <summary>
	/// Flips only the flag and leaves the pause panel and host untouched.
	/// </summary>
	public void TogglePauseDebug()
	{
		SoundManager.Instance.PlaySFX(SoundManager.buttonClick);
		paused = !paused;
	}

	//Object pool system
	public Transform GetStageCubeFromPool()
	{
		Transform aimedObject = null;
		foreach (Transform cube in stageCubePool)
		{
			if (!cube.gameObject.activeInHierarchy)
			{
				aimedObject = cube;
				break;
			}
		}
		if (aimedObject != null)
		{
            numberOfStageCubesUsed++;
			aliveStageCubes.Add(aimedObject);
		}
		return aimedObject;
	}

	public void ResetStageCube(Transform stageCubeToBeReset)
	{
		// Looks up the pool parent by the scene name "CubePool" instead of using cubePoolTrans.
		stageCubeToBeReset.SetParent(GameObject.Find("CubePool").transform);
		stageCubeToBeReset.position = new Vector3(1000f, 0f, 0f);
		stageCubeToBeReset.localScale = Vector3.zero;
        stageCubeToBeReset.name = "StageCube-Unused";
        stageCubeToBeReset.gameObject.SetActive(false);
		// Remove does nothing if the cube was not listed, so resetting a cube twice is harmless.
		aliveStageCubes.Remove(stageCubeToBeReset);
	}

	public void ResetAllStageCubes()
	{
		foreach (Transform cube in stageCubePool)
		{
			if (cube.gameObject.activeInHierarchy)
			{
				ResetStageCube(cube);
			}
		}
		numberOfStageCubesUsed = 0;
	}

    public Transform GetBadCubeFromPool()
    {
        Transform aimedObject = null;
        foreach (Transform cube in badCubePool)
        {
            if (!cube.gameObject.activeInHierarchy)
            {
                aimedObject = cube;
                break;
            }
        }
        if (aimedObject != null)
        {
            numberOfBadCubesUsed++;
            aliveBadCubes.Add(aimedObject);
        }
        return aimedObject;
    }

    public void ResetBadCube(Transform badCubeToReset)
    {
        badCubeToReset.SetParent(GameObject.Find("CubePool").transform);
        badCubeToReset.position = new Vector3(1000f, 0f, 0f);
        badCubeToReset.localScale = Vector3.zero;
        badCubeToReset.name = "BadCube-Unused";
        badCubeToReset.gameObject.SetActive(false);
        aliveBadCubes.Remove(badCubeToReset);
    }

    public void ResetAllBadCubes()
    {
        foreach (Transform cube in badCubePool)
        {
            if (cube.gameObject.activeInHierarchy)
            {
                ResetBadCube(cube);
            }
        }
        numberOfBadCubesUsed = 0;
    }

    public Transform GetPickupFromPool()
    {
        Transform aimedObject = null;
        foreach (Transform pickup in pickupPool)
        {
            if (!pickup.gameObject.activeInHierarchy)
            {
                // The pickup is reset before reuse so its collider is enabled again and its
                // rotation restored.
                ResetPickup(pickup);
                aimedObject = pickup;
                break;
            }
        }
        if (aimedObject != null)
        {
            numberOfPickupsUsed++;
            alivePickups.Add(aimedObject);
        }
        return aimedObject;
    }

    public void ResetPickup(Transform pickupToBeReset)
    {
        // Looks up the pool parent by the scene name "PickupPool".
        pickupToBeReset.SetParent(GameObject.Find("PickupPool").transform);
        pickupToBeReset.position = new Vector3(1000f, 0f, 0f);
		pickupToBeReset.localEulerAngles = new Vector3(-90f, 0f, 0f);
        pickupToBeReset.localScale = Vector3.zero;
        pickupToBeReset.name = "Pickup-Unused";
        pickupToBeReset.GetComponent<BoxCollider>().enabled = true;
        pickupToBeReset.gameObject.SetActive(false);
        alivePickups.Remove(pickupToBeReset);
    }

    public void ResetAllPickups()
    {
        foreach (Transform pickup in pickupPool)
        {
            if (pickup.gameObject.activeInHierarchy)
            {
                ResetPickup(pickup);
            }
        }
        numberOfPickupsUsed = 0;
    }

    //Particle effects
    public void AddParticleEffect(Transform particleEffect)
	{
		// Effects are tracked so a reset can destroy any still alive.
		particleEffects.Add(particleEffect);
	}

	public void RemoveParticleEffect(Transform particleEffect)
	{
		DestroyParticleEffect(particleEffect);
		particleEffects.Remove(particleEffect);
	}

	public void DestroyParticleEffect(Transform particleEffect)
	{
		Destroy(particleEffect.gameObject);
	}

	public void RemoveParticleEffects()
	{
		// Destroy takes effect at the end of the frame, so iterating the list while destroying is
		// fine; the list is cleared afterwards.
		foreach (Transform particleEffect in particleEffects)
		{
			DestroyParticleEffect(particleEffect);
		}
		particleEffects.Clear();
	}

	//Audio
	public void PlayMoveSound()
	{
		if (moveSounds.Length > 0)
		{
			// Random volume and pitch vary repeated moves; the pitch lands between 1.125 and
			// 1.225.
			SoundManager.Instance.PlaySFX(moveSounds[UnityEngine.Random.Range(0, moveSounds.Length)], UnityEngine.Random.Range(0.45f, 0.65f), (UnityEngine.Random.Range(0.95f, 1.05f) + 0.175f), 0f, false, false);
		}
	}

	public void PlayPickupCollectSound()
	{
		if (pickupCollectSound)
		{
			SoundManager.Instance.PlaySFX(pickupCollectSound);
		}
	}

	public void PlayPlayerSuccessSound()
	{
		if (playerSuccessSound)
		{
			SoundManager.Instance.PlaySFX(playerSuccessSound, 0.5f, 1.096f);
		}
	}

	public void PlayPlayerFailureSound()
	{
		if (playerFailureSound)
		{
			SoundManager.Instance.PlaySFX(playerFailureSound);
		}
	}

	public void PlayWallPassSound()
	{
		if (wallPassSound)
		{
			SoundManager.Instance.PlaySFX(wallPassSound);
		}
	}

	//Getters and Setters
	public List<Transform> GetInPlayStageCubes()
	{
		// Returns the live list itself, so callers see and affect later changes.
		return aliveStageCubes;
	}

	public List<Transform> GetInPlayBadCubes()
	{
		return aliveBadCubes;
	}

	public List<Transform> GetInPlayPickups()
	{
		return alivePickups;
	}

	public void MakeGameNotVisible()
	{
		player.gameObject.SetActive(false);
		background.gameObject.SetActive(false);
		lanesParent.gameObject.SetActive(false);
		desertFloor.gameObject.SetActive(false);
		desertObjectsParent.gameObject.SetActive(false);
		cubePoolTrans.gameObject.SetActive(false);
		pickupPoolTrans.gameObject.SetActive(false);
	}

	/// <summary>
	/// Maps a lane x position to index 0..7 where x = 2.625 - (7 - i) * 0.75, e.g. -2.625 gives 0
	/// and 2.625 gives 7. A position matching no lane returns 7.
	/// </summary>
	public int GetCoordIndexX(float x)
	{
		int indexToBeReturned = 7;
		for (int checkingX = 7; checkingX >= 0; checkingX--)
		{
			float calculatedNumber = (2.625f - (-(checkingX - 7) * 0.75f));
			if (Mathf.Approximately(calculatedNumber, x))
			{
				indexToBeReturned = checkingX;
				break;
			}
		}
		return indexToBeReturned;
	}

	public int GetCoordIndexY(float y)
	{
		// Truncates toward zero, e.g. 1.4 gives 1.
		return (int)(y / 0.75f);
	}

	public bool HasPlayedWallPassSound()
	{
		return playedWallPassSound;
	}

	public void SetHasPlayedWallPassSound(bool value)
	{
		playedWallPassSound = value;
	}

    public float GetPlayerRotateTime()
    {
        return playerRotateTime;
    }

    public bool IsInReversalMode()
    {
        return this.reversalMode;
    }

    public void SetReversalMode(bool value)
    {
        this.reversalMode = value;
    }

    public void SetPlayerRotateTime(float value)
	{
		playerRotateTime = value;
	}

	/// <summary>
	/// IDs above 6 are clamped to 6; values below are returned unchanged, so the default -1 is
	/// preserved.
	/// </summary>
	public int GetForceStageCollectionID()
	{
        if (forceStageCollectionID > 6)
        {
            return 6;
        }
        return forceStageCollectionID;
    }

	public void SetForceStageCollectionID(int value)
	{
		forceStageCollectionID = (value > 6) ? 6 : value;
	}

	public int GetStageCollectionID()
	{
        if (stageCollectionID > 6)
        {
            return 6;
        }
        return stageCollectionID;
    }

	public void SetStageCollectionID(int value)
	{
		stageCollectionID = (value > 6) ? 6 : value;
	}

	public float GetStartWallSpeed()
	{
		return startWallSpeed;
	}

	public void SetStartWallSpeed(float value)
	{
		startWallSpeed = value;
	}

	public float GetMaxWallSpeed()
	{
		return maxWallSpeed;
	}

	public void SetMaxWallSpeed(float value)
	{
		maxWallSpeed = value;
	}

	public float GetWallSpeed()
	{
		return wallSpeed;
	}

	/// <summary>
	/// Clamps only the upper bound against the forced collection's length; -1 is passed through.
	/// </summary>
	public int GetForcedStageIndex()
	{
        if (forcedStageIndex > (DesertGameStages.GetStagesCollection(forceStageCollectionID).Length - 1))
        {
            return (DesertGameStages.GetStagesCollection(forceStageCollectionID).Length - 1);
        }
		return forcedStageIndex;
	}

	public void SetForcedStageIndex(int value)
	{
		forcedStageIndex = value;
	}

	public bool IsForceRandom()
	{
		return forceRandom;
	}

	public void SetForceRandom(bool value)
	{
		forceRandom = value;
	}

	public int GetForcedRandomWidth()
	{
		return forceRandomWidth;
	}

	public void SetForcedRandomWidth(int value)
	{
		forceRandomWidth = value;
	}

	public void SetScoreFromDebug(int value)
	{
		currentScore = value;
		scoreNumber.text = GetPoints().ToString();
	}

	public bool ShouldMoveDesert()
	{
		return moveDesert;
	}

	public void SetMoveDesert(bool value)
	{
		moveDesert = value;
	}

    public bool IsReversalModeForced()
    {
        return this.forceReversalMode;
    }

    public void SetReversalModeForced(bool value)
    {
        this.forceReversalMode = value;
    }

    public int GetMinStepsAwayFromHole()
    {
        return this.minStepsAwayFromHole;
    }

    public void SetMinStepsAwayFromHole(int value)
    {
        this.minStepsAwayFromHole = value;
    }

    public int GetMaxStepsAwayFromHole()
    {
        return this.maxStepsAwayFromHole;
    }

    public void SetMaxStepsAwayFromHole(int value)
    {
        this.maxStepsAwayFromHole = value;
    }

    public int GetRandomReverseInRow()
    {
        return this.randomNumberOfReverseInRow;
    }

    public void ChangeRandomReverseInRow()
    {
        int lastNumber = this.randomNumberOfReverseInRow;
        bool correct = false;
        while (!correct)
		{
			// Picks 2, 3 or 4, always different from the previous value, so the loop always ends.
			int newNumber = UnityEngine.Random.Range(2, 5);
			if (newNumber != lastNumber)
			{
				this.randomNumberOfReverseInRow = newNumber;
				correct = true;
			}
		}
    }

    //Exclusive generic features
    public int GetPoints()
    {
        return currentScore;
    }

    public void ChangeDifficulty(int difficulty) { }
    public void ChangeLevel(int level) { }

    public void GoToMenu()
    {
		if (started)
		{
			GameReset(true);
		}
        started = false;
		GameBase.Instance.GoToInstructions();
    }
    
    public void StartGame()
    {
        //start private session
        if (!player.IsDead())
        {
            GameBase.Instance.ChangeState(GameBase.InternalState.Gameplay);
            if (paused)
            {
                GameReset();
            }
            else
            {
                StartDesertRushGameSession();
            }
        }
        else
        {
            GameBase.Instance.ChangeState(GameBase.InternalState.Gameplay);
            GameReset();
        }
    }

    public void LevelComplete() { }
    public void NextLevel() { }

    public string GetGameTitle()
    {
        return MCP.Text("games_title_game10_maintitle01");
    }

    public string GetGameDatabase()
    {
        return "desertrush";
    }

    public string GetGameInstruction()
    {
        return MCP.Text("games_title_game10_bodytext01");
    }

    public int GetDifficulty()
    {
        return 0;
    }

    public List<string> GetDifficultyLabels()
    {
        List<string> difficultyLabels = new List<string>();
        return difficultyLabels;
    }

    public int GetLevelNumber()
    {
        return 1;
    }

    public int GetNumberOfLevels()
    {
        return 1;
    }

    public int GetNumberOfLevels(int difficulty)
    {
        return GetNumberOfLevels();
    }

    public void Restart()
    {
        gameRestarting = true;
        GameReset();
    }

    public int GetScore()
    {
        return GetPoints();
    }

    public void CleanUp()
    {
        if (started)
        {
            GameReset(true);
        }
        started = false;
        MakeGameNotVisible();
    }
}
