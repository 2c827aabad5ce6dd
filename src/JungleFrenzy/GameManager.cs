using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace JungleFrenzy
{
    public class GameManager : MonoBehaviour, IGame
    {
        // Values
        public int lives = 3;
        public bool musicStarted = false;
        public float startInterval = 3.0f;
        [System.NonSerialized]
        public float distToVanityMultiplier = 4;
        [System.NonSerialized]
        public int maxLives = 3;

        //Public Objects
        public GameObject localCanvas = null;
        public SpriteAnim cavemanAnim = null;

        //Singleton
        public static GameManager Instance;

        //References
        public GameObject playerObj = null;
        public GameObject gameElementParent = null;
        public List<GameObject> backgroundObjs;
        public TextMeshProUGUI livesText = null;
        public List<Image> livesImages = null;
        public TextMeshProUGUI scoreText = null;
        public GameObject gameOverPanel = null;
        public TextMeshProUGUI countdownText = null;
        public Color countdownOutlineColour;
        public RectTransform scoreIcon = null;

        //Variables
        private int smallPickUps;
        private int largePickUps;
        public int pickupScore;
        public int pickupScoreVanity;
        public int currentSeason;
        public Sprite lifeSprite;
        public Sprite lifeFadedSprite;
        public bool paused = false;
        public bool started = false;
        public float startTimer = 0;
        public float seasonTimer = 0;

        //Constants
        private const float seasonInterval = 10.0f;

        //Sounds
        private AudioClip musicIntro;
        private AudioClip cavemanSound;
        private AudioClip reachedDistanceSound;

        //Objectives
        public struct Objective
        {
            public bool complete;
            public int value;
            public System.Action<int> checkCompleteFunc;
        }

        List<Objective> objectives;

        private void SetObjectives(int numberOfObjectives)
        {
            //Clear last level's objectives
            if (objectives == null)
            {
                objectives = new List<Objective>();
            }
            else
            {
                objectives.Clear();
            }

            for(int i = 0; i < numberOfObjectives; i++)
            {
                Objective objectiveToAdd;
                objectiveToAdd.complete = false;
                // Targets are spaced 500 vanity units apart: objective 0 needs 500, objective 1
                // needs 1000, objective 2 needs 1500.
                objectiveToAdd.value = (i+1) * 500;
                objectiveToAdd.checkCompleteFunc = ReachedDistance;

                objectives.Add(objectiveToAdd);
            }
        }

        GenerateLevel genLevel;


        // Use this for initialization
        void Start()
        {
            // The singleton is only set in Start, so other scripts that read Instance before this
            // point find null.
            Instance = this;

            //Set camera manager
            genLevel = Camera.main.GetComponent<GenerateLevel>();
            genLevel.manager = this;

            SoundManager.Instance.CueMusicTrack("SwayThisWayLoop");
            StartCoroutine(SetupBase());
                     
            reachedDistanceSound = Resources.Load("Games/JungleFrenzy/Audio/DistanceMarker") as AudioClip;

            musicIntro = Resources.Load("Audio/Music/SwayThisWayIntro") as AudioClip;
            cavemanSound = Resources.Load("Games/JungleFrenzy/Audio/Caveman") as AudioClip;

        }

        System.Collections.IEnumerator SetupBase()
        {
            // Waits for the shared game base to finish setting up before the pause action is
            // registered, because that registration calls into the game base.
            yield return StartCoroutine(GameBase.Instance.Init(this));

            ChangeDifficulty(0);
            ChangeLevel(0);

            for (int i = 0; i < backgroundObjs.Count; i++)
            {
                backgroundObjs[i].SetActive(false);
            }

            GameBase.Instance.SetGameBaseInGamePauseAction(TogglePause);
        }

        /// <summary>
        /// Type 1 counts as a small fruit and type 2 as a large fruit; any other type adds score
        /// without touching either counter. The real score rises at once and the displayed score
        /// rises after _delay seconds.
        /// </summary>
        public void AddScore(int _pickupType, int _pickupValue, float _delay = 0.4f)
        {
            int scoreToAdd = _pickupValue;
            switch (_pickupType)
            {
                case (1):
                    smallPickUps += 1;
                    break;
                case (2):
                    largePickUps += 1;
                    break;
                default:
                    break;
            }

            pickupScore += scoreToAdd;
            StartCoroutine(AddScoreVanity(scoreToAdd, _delay));
        }

        /// <summary>
        /// Adds the same amount to the vanity score after the delay. A run restarted inside the
        /// delay still receives the pending amount, because StartGame zeroes the score before this
        /// coroutine finishes.
        /// </summary>
        System.Collections.IEnumerator AddScoreVanity(int scoreToAdd, float _delay = 0.4f)
        {
            yield return new WaitForSeconds(_delay);
            pickupScoreVanity += scoreToAdd;
        }

        public void AddLives(int livesToAdd = 1)
        {
            lives += livesToAdd;

            if (lives > maxLives)
            {
                lives = maxLives;
            }
        }

        void SetGameOverPanelText()
        {
            // The game over panel is read by child index, so reordering its children in the
            // hierarchy would write these values into the wrong labels.
            gameOverPanel.transform.GetChild(5).GetComponent<TextMeshProUGUI>().text = ((int)DistToVanity(genLevel.distanceTravelled)).ToString(); //This is distance
            gameOverPanel.transform.GetChild(8).GetComponent<TextMeshProUGUI>().text = smallPickUps.ToString(); //This is small fruit
            gameOverPanel.transform.GetChild(11).GetComponent<TextMeshProUGUI>().text = largePickUps.ToString(); //This is big fruit
            gameOverPanel.transform.GetChild(13).GetComponent<TextMeshProUGUI>().text = GetScore().ToString(); //Level score        
        }

        public IEnumerator GameOver()
        {
            // Stops scrolling and clears started at once, so input and the season timer halt
            // during the one-second wait before the results state.
            ScrollTexture.pauseScrolling = true;
            started = false;
            yield return new WaitForSeconds(1.0f);
            SoundManager.Instance.StopAllSFX();
            gameOverPanel.SetActive(false);
            LevelComplete();
        }

        void PauseParticleEngines(bool pause)
        {
            ParticleSystem[] particleSystems = (ParticleSystem[])FindObjectsOfType(typeof(ParticleSystem));
            foreach (ParticleSystem particles in particleSystems)
            {
                if (pause)
                {
                    particles.Pause();
                }
                else
                {
                    particles.Play();
                }
            }
        }

        public void TogglePause()
        {
            SoundManager.Instance.PlaySFX(SoundManager.buttonClick, 1.0f, 1.0f);
            paused = !paused;
            PauseParticleEngines(paused);

            if (paused)
            {
                SoundManager.Instance.FadeOutMusic(1.0f);
            }
            else
            {
                SoundManager.Instance.FadeInMusic(1.0f);
            }

            // The shared pause overlay is only told about the change when the scene transition
            // manager and game base are both active.
            if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
            {
                GameBase.Instance.ToggleGamePause(paused, TogglePause);
            }

            //Toggle everything you need to here
            genLevel.ToggleObstacleMovement(!paused);
            genLevel.ToggleCollectableAnims(!paused);
            genLevel.ToggleWaterAnim(!paused);
            genLevel.TogglePlayerVisualMovement(!paused);
            genLevel.ToggleSignParticleMovement(!paused);

            playerObj.GetComponent<PlayerController>().ToggleAudio(paused);

            ToggleBackgroundAnim(!paused);

        }

        public void ToggleBackgroundAnim(bool _enabled)
        {
            for(int i = 0; i < backgroundObjs.Count; i++)
            {
                ScrollTexture scrollTexture = backgroundObjs[i].GetComponent<ScrollTexture>();
                if(scrollTexture != null)
                {
                    scrollTexture.enabled = _enabled;
                }                
            }
        }

        public void ChangeDifficulty(int _value)
        {
            //Do nothing
        }

        public void ChangeLevel(int _value)
        {
            //Do nothing
        }

        public void GoToMenu()
        {
            ScrollTexture.pauseScrolling = false;
            DestroyAllGameObjects();            

            for (int i = 0; i < backgroundObjs.Count; i++)
            {
                backgroundObjs[i].SetActive(false);
            }

            if (GameBase.Instance.debug)
            {
                GameBase.Instance.debug = false;
                GameBase.Instance.GoToLevelSelect();
            }
            else
            {
                GameBase.Instance.GoToInstructions();
            }
            started = false;
        }

        public void StartGame()
        {
            // While paused, toggling pause resumes everything, including the music fade-in and
            // particles. Otherwise the same movers are switched on directly. Either way they run
            // before the countdown starts; StartGameAfterTime holds the player and scrolling back
            // until "GO!".
            if (paused)
                TogglePause();
            else
            {
                genLevel.ToggleObstacleMovement(true);
                genLevel.ToggleCollectableAnims(true);
                genLevel.ToggleWaterAnim(true);
                genLevel.TogglePlayerVisualMovement(true);
                genLevel.ToggleSignParticleMovement(true);

                playerObj.GetComponent<PlayerController>().ToggleAudio(true);

                ToggleBackgroundAnim(true);
            }

            countdownText.gameObject.SetActive(true);


            pickupScore = 0;
            pickupScoreVanity = 0;
            smallPickUps = 0;
            largePickUps = 0;
            lives = maxLives;

            for (int i = 0; i < backgroundObjs.Count; i++)
            {
                backgroundObjs[i].SetActive(true);
            }

            // Clears the previous run's objects before the start screen is built, so nothing from
            // the old run is left in the lists. This also hides the player, which is shown again a
            // few lines below.
            DestroyAllGameObjects();

            //Make sure the playground is back at correct position
            //Restore all states
            genLevel.gameElementParent.GetComponent<RectTransform>().localPosition = Vector3.zero;
            genLevel.CreateStartScreen();

            // The player goes back to its fixed start spot at x 0, y -120 inside the level parent,
            // which has just been reset to the origin.
            playerObj.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, -120.0f, 0.0f);
            playerObj.SetActive(true);
            playerObj.GetComponent<PlayerController>().Reset();

            ScrollTexture.pauseScrolling = false;

            GameBase.Instance.ChangeState(GameBase.InternalState.Gameplay);
            GameBase.Instance.StartTimer(false);

            StartCoroutine(StartGameAfterTime());
        }

        IEnumerator StartGameAfterTime()
        {
            //Turn background track down
            SoundManager.Instance.FadeOutMusic(1.5f);

            //Play the intro
            if (SoundManager.Instance.GetMusicEnabled())
            {
                SoundManager.Instance.PlaySFX(musicIntro, SoundManager.Instance.GetMusicVolume());
            }

            // Holds the player and scrolling still and marks the run as not started for the whole
            // countdown. Update reads the started flag to keep the pause button unusable during
            // this time.
            PlayerController.isInit = false;
            ScrollTexture.pauseScrolling = true;
            started = false;
            countdownText.outlineColor = countdownOutlineColour;
            countdownText.outlineWidth = 0.2f;
            // Turning the text off and on again makes the new outline settings show before the
            // countdown starts.
            countdownText.gameObject.SetActive(false);

            countdownText.gameObject.SetActive(true);
            countdownText.fontSize = 90;

            // The countdown runs for 3 seconds in total: 1.0 s on "3", then 0.75 s and 0.25 s on
            // "2" with the caveman sound between them, then 1.0 s on "1".
            countdownText.text = "3";
            yield return new WaitForSeconds(1.0f);
         
            countdownText.text = "2";
            yield return new WaitForSeconds(0.75f);

            SoundManager.Instance.PlaySFX(cavemanSound, 0.5f, 0.85f, 0.25f);
            cavemanAnim.paused = false;

            yield return new WaitForSeconds(0.25f);

            countdownText.text = "1";
            yield return new WaitForSeconds(1.0f);

            countdownText.fontSize = 80;
            countdownText.text = "GO!";
            PlayerController.isInit = true;
            ScrollTexture.pauseScrolling = false;

            started = true;

            // Waits until the intro music has finished before crossfading into the loop, so the
            // loop does not cut into the intro. "GO!" stays on screen until then.
            while (SoundManager.Instance.IsSoundPlaying(musicIntro))
            {
                yield return null;
            }

            //Restore and play music
            SoundManager.Instance.CrossFadeMusic("SwayThisWayLoop");
            cavemanAnim.paused = true; 
            countdownText.gameObject.SetActive(false);            
        }

        void DestroyAllGameObjects()
        {
            PlayerController.isInit = false;
            playerObj.SetActive(false);
            // Walks each list backwards so RemoveAt does not shift entries that have not been
            // visited yet. Null entries are dropped without being touched, and every list ends up
            // empty.
            for (int i = genLevel.groundObjects.Count - 1; i >= 0; i--)
            {
                if (genLevel.groundObjects[i] == null)
                {
                    genLevel.groundObjects.RemoveAt(i);
                }
                else
                {
                    genLevel.groundObjects[i].SetActive(false);
                    genLevel.groundObjects.RemoveAt(i);
                }
            }
            for (int i = genLevel.platformObjects.Count - 1; i >= 0; i--)
            {
                if (genLevel.platformObjects[i] == null)
                {
                    genLevel.platformObjects.RemoveAt(i);
                }
                else
                {
                    genLevel.platformObjects[i].SetActive(false);
                    genLevel.platformObjects.RemoveAt(i);
                }
            }
            for (int i = genLevel.obstacleObjects.Count - 1; i >= 0; i--)
            {
                if (genLevel.obstacleObjects[i] == null)
                {
                    genLevel.obstacleObjects.RemoveAt(i);
                }
                else
                {
                    genLevel.obstacleObjects[i].SetActive(false);
                    genLevel.obstacleObjects.RemoveAt(i);
                }
            }
            for (int i = genLevel.collectableObjects.Count - 1; i >= 0; i--)
            {
                if (genLevel.collectableObjects[i] == null)
                {
                    genLevel.collectableObjects.RemoveAt(i);
                }
                else
                {
                    genLevel.collectableObjects[i].SetActive(false);
                    genLevel.collectableObjects.RemoveAt(i);
                }
            }
        }

        public void LevelComplete()
        {
            GameBase.Instance.ChangeState(GameBase.InternalState.GameOver);
            SoundManager.Instance.FadeOutMusic(1.5f, true);

            genLevel.ToggleObstacleMovement(false);
            genLevel.ToggleCollectableAnims(false);
            genLevel.ToggleWaterAnim(false);
            genLevel.TogglePlayerVisualMovement(false);
            genLevel.ToggleSignParticleMovement(false);

            playerObj.GetComponent<PlayerController>().ToggleAudio(false);

            ToggleBackgroundAnim(false);
        }

        public void NextLevel()
        {
            //Do nothing
        }

        #region Interface Implementation

        public string GetGameTitle()
        {
            return MCP.Text("games_title_game08_maintitle01");
        }

        public string GetGameDatabase()
        {
            return "junglefrenzy";
        }

        public string GetGameInstruction()
        {
            return MCP.Text("games_title_game08_bodytext01");
        }

        public int GetDifficulty()
        {
            return -1;
        }

        public List<string> GetDifficultyLabels()
        {
            return new List<string>();
        }

        public int GetLevelNumber()
        {
            return 1;
        }

        public int GetNumberOfLevels()
        {
            return 1;
        }

        public int GetNumberOfLevels(int _difficulty)
        {
            return 1;
        }

        #endregion

        public void Restart()
        {
            StartGame();
        }

        // Update is called once per frame
        void Update()
        {            
            // The pause button can only be pressed after the countdown reaches "GO!", and only
            // while the shared scene setup is present.
            if(!started && SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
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

            if(started)
            {
                // Keyboard pause follows the same rule as the on-screen button when the shared
                // setup is active, so P or Escape cannot pause while that button is disabled.
                if (Input.GetKeyDown(KeyCode.P) || Input.GetKeyDown(KeyCode.Escape))
                {
                    if(SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
                    {
                        if(GameBase.Instance.IsPauseButtonInteractable())
                        {
                            TogglePause();
                        }
                    }
                    else
                    {
                        TogglePause();
                    }                    
                }

                seasonTimer += Time.deltaTime;
            }

            if(MCP.isDebug)
                UpdateDebugGUI();

            UpdateGUI();

            //Handle Canvas Scaler for aspect ratio
            if (Camera.main.aspect > 1.77f)
            {
                localCanvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 1.0f;
            }
            else
            {
                localCanvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 0.0f;
            }
        }

        IEnumerator FadeImageAlpha(bool _fadeIn, Image _image, float _fadeTime)
        {
            float fadeTimer = 0.0f;
            float fadeInterval = _fadeTime;
            // Once the timer passes the fade time, t can go above 1 on the last frame. The final
            // assignment after the loop sets the alpha to exactly 0 or 1.
            while (fadeTimer < fadeInterval)
            {
                fadeTimer += Time.deltaTime;
                float t = fadeTimer / fadeInterval;
                //Reverse if fadeOut
                if (!_fadeIn)
                {
                    t = 1 - t;
                }
                _image.color = new Color(1, 1, 1, t);
                yield return null;
            }

            if (_fadeIn)
                _image.color = new Color(1, 1, 1, 1.0f);
            else
                _image.color = new Color(1, 1, 1, 0.0f);
        }

        void UpdateLivesGUI()
        {
            // Also stops at three slots, so raising maxLives above the number of life images
            // cannot index past the list.
            for (int i = 0; i < maxLives; i++)
            {
                if (i >= 3)
                    break;

                if (i < lives)
                {
                    livesImages[i].sprite = lifeSprite;
                }
                else
                {
                    livesImages[i].sprite = lifeFadedSprite;
                }
            }
        }

        void UpdateScoreGUI()
        {
            // Shows the delayed vanity score, not pickupScore, so the figure on screen catches up
            // a moment after each pickup.
            int score = pickupScoreVanity;
            string format = "";
            // Shortens the score to three or four leading digits plus a suffix, dividing by 1000
            // while the value is 10000 or more: 9999 stays "9999", 12345 becomes "12 K", 12345678
            // becomes "12 M". A fifth division keeps " T", so values beyond that range still show
            // " T".
            for (; score >= 10000; score /= 1000)
            {
                switch (format)
                {
                    case "":
                        format = " K";
                        break;
                    case " K":
                        format = " M";
                        break;
                    case " M":
                        format = " B";
                        break;
                    case " B":
                        format = " T";
                        break;
                    default:
                        break;
                }

            }
            scoreText.text = score.ToString() + format;
        }

        void UpdateGUI()
        {
            UpdateLivesGUI();
            UpdateScoreGUI();
        }

        private void OnApplicationFocus(bool focus)
        {
            if(SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
            {
                // Pauses automatically when the app loses focus during play. This is skipped in
                // the editor and when the game is already paused, so it never unpauses by toggling
                // twice.
                if (!focus && !paused && !Application.isEditor && GameBase.Instance.GetCurrentState() == GameBase.InternalState.Gameplay)
                {
                    if(GameBase.Instance.IsPauseButtonInteractable())
                    {
                        TogglePause();
                    }                    
                }
            }   
        }

        /// <summary>
        /// Turns raw travel distance into the displayed distance. With the multiplier of 4, a
        /// distance of 2500 becomes 2500 / 100 * 4 = 100.
        /// </summary>
        public float DistToVanity(float dist)
        {
            return dist / 100f * distToVanityMultiplier;
        }

        public void UpdateDebugGUI()
        {
            int distVan = (int)DistToVanity(genLevel.distanceTravelled);
            GameObject.Find("DistText").GetComponent<TextMeshProUGUI>().text = "Dist: " + distVan.ToString();
            GameObject.Find("SpeedText").GetComponent<TextMeshProUGUI>().text = "Speed: " + genLevel.moveSpeed.ToString("f2");        
        }

        #region Objectives

        private void ReachedDistance(int objIndex)
        {
            // Rejects any index past the end of the list. A negative index is not caught here and
            // would throw from the list indexer.
            if (objectives == null || objIndex > objectives.Count-1)
            {
                Debug.LogError("Invalid objective called");
                return;
            }

            if (objectives[objIndex].complete == false)
            {
                // The objective only completes once the scaled distance is strictly greater than
                // its target, so landing exactly on 500 does not count.
                if (DistToVanity(genLevel.distanceTravelled) > objectives[objIndex].value)
                {
                    // Objective is a struct, so the list returns a copy; the copy must be written
                    // back or the completed flag would be lost.
                    Objective temp = objectives[objIndex];
                    temp.complete = true;
                    objectives[objIndex] = temp;
                    Debug.LogWarning("Completed Distance Objective");
                }
            }
        }

        public void PlayDistanceReachedSound()
        {
            SoundManager.Instance.PlaySFX(reachedDistanceSound);
        }

        #endregion

        public int GetScore()
        {
            return pickupScore;
        }

        /// <summary>
        /// Resets the static flags, which would otherwise carry over into the next scene, because
        /// statics outlive this object.
        /// </summary>
        void OnDestroy()
        {
            started = false;
            PlayerController.isInit = false;
            ScrollTexture.pauseScrolling = false;
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.ResetSFX();
            }
        }

        public void CleanUp()
        {
            //Do nothing
        }       
    }
}
