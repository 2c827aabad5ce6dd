using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
namespace HexConnect
{
    /// <summary>
    /// Drives one hex puzzle. The tile grid lives in static fields, so only one instance can be
    /// active at a time.
    /// </summary>
    public class GameManager : MonoBehaviour, IGame
    {
        /// <summary>
        /// Outer list is rows and inner list is columns. A slot is null wherever the level text has
        /// a 0, so every loop must null-check.
        /// </summary>
        public static List<List<GameObject>> levelObjects;

        public static int numberOfMoves = 0;


        /// <summary>
        /// Per-tile state captured before a rotation. It is compared against a fresh capture
        /// afterwards to decide which sounds to play.
        /// </summary>
        [System.Serializable]
        public class HexSnapshot
        {
            public int type;
            public bool powered;
            public Vector2 pos;
        }

        /// <summary>
        /// Filled in the same row-major order as ReadHexSnapshot. Index i in two snapshots only
        /// refers to the same tile if the grid hasn't changed in between.
        /// </summary>
        static List<HexSnapshot> hexSnapshot;

        public GameObject localCanvas;

        public GameObject backgroundObj;
        public RectTransform toggleRotDirButton;

        //Done Screen Assets
        public Image robotObj;
        public Sprite sadRobot;
        public Sprite happyRobot;
        public Sprite happyRobotLightOff;
        public Sprite[] robotEndAnimSprites;

        private List<GameObject> allPoweredObjects;

        public int currentLevel = 0;
        string[] levels;
        bool toastHasBeenShown = false;
        private const int numberOfLevels = 90;
        public GameObject toastMessagePrefab;

        /// <summary>
        /// Static, so the chosen rotation direction is shared by every tile and kept between
        /// levels.
        /// </summary>
        public static bool rotClockwise = false;
        public static Vector2 currentRotating = Vector2.zero;

        public bool paused = false;
        public bool started;
        private AudioClip levelCompleteSound;
        private static AudioClip bulbPoweredSound;
        private static AudioClip tilePoweredSound;

        private void Start()
        {
            levelCompleteSound = Resources.Load("Games/HexConnect/RobotSound") as AudioClip;
            // The clips are static and loaded once per process. Later scene loads reuse them
            // instead of loading them again.
            if (bulbPoweredSound == null)
            {
                bulbPoweredSound = Resources.Load("Audio/GamesShared/ElectricZap") as AudioClip;
            }
            
            if (tilePoweredSound == null)
            {
                tilePoweredSound = Resources.Load("Audio/GamesShared/UITick") as AudioClip;    
            }

            hexSnapshot = new List<HexSnapshot>();
            allPoweredObjects = new List<GameObject>();
            levels = new string[numberOfLevels];

            // Expects files level001 to level090. A missing file makes textAsset null and throws
            // here, which stops the rest of Start.
            for (int i = 0; i < numberOfLevels; i++)
            {
                TextAsset textAsset = Resources.Load<TextAsset>("Games/HexConnect/Levels/level" + (i + 1).ToString("d3"));
                levels[i] = textAsset.text;
            }

            if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
            {
                StartCoroutine(SetupBase());
            }
        }

        /// <summary>
        /// Clears the given list and refills it. Null slots are skipped, so list indices match only
        /// between snapshots of the same grid.
        /// </summary>
        public static void ReadHexSnapshot(ref List<HexSnapshot> list)
        {
            list.Clear();
            for (int i = 0; i < levelObjects.Count; i++)
            {
                for (int k = 0; k < levelObjects[i].Count; k++)
                {
                    if (levelObjects[i][k]!= null)
                    {
                        var hex = levelObjects[i][k].GetComponent<ProcessHex>();
                        HexSnapshot snap = new HexSnapshot ();
                        snap.type = hex.hexType;
                        snap.powered = hex.IsPowered();
                        snap.pos = new Vector2(hex.xPos, hex.yPos);
                        list.Add(snap);
                    }    
                }    
            }
        }

        public static void SetLevelSnapshot()
        {
                ReadHexSnapshot(ref hexSnapshot);
        }

        /// <summary>
        /// Plays a zap for each bulb that has just become powered. Plays a tick only when the tile
        /// currently being rotated becomes powered.
        /// </summary>
        public static void ProcessNewSnapshot()
        {
            List<HexSnapshot> list = new List<HexSnapshot>();
            ReadHexSnapshot(ref list);

            // A size mismatch means the grid was rebuilt since SetLevelSnapshot, so the indices
            // can't be paired. No sound plays.
            if (hexSnapshot.Count != list.Count)
            {
                return;
            }

            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].type == (int)HexType.Light)
                {
                    if (hexSnapshot[i].powered != list[i].powered)
                    {
                        if (list[i].powered)
                        {
                            // If a rotation powers several bulbs at once, only one zap plays
                            // instead of a stack of them.
                            if(!SoundManager.Instance.IsSoundPlaying(bulbPoweredSound))
                            {
                                float pitchShift = Random.Range(1.1f, 1.25f);
                                SoundManager.Instance.PlaySFX(bulbPoweredSound, 1f, pitchShift);
                            }                            
                        }
                    }
                }
                else if (list[i].type > (int)HexType.Light)
                {
                    if (list[i].pos.x == currentRotating.x && list[i].pos.y == currentRotating.y)
                    {
                        if (list[i].powered == true && hexSnapshot[i].powered == false)
                        {
                            float pitchShift = Random.Range(0.98f, 1.025f);
                            SoundManager.Instance.PlaySFX(tilePoweredSound, 1f, pitchShift); //volume, pitch shift
                        }
                    }

                }
            }
        }
        private void Update()
        {
            // While the level is still loading, the pause button stays disabled.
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

            // The keyboard pause works only after InitAfterLevelInit has finished. If a GameBase
            // is present, it also respects whether its pause button is enabled.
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

            // Wider than about 16:9 scales the canvas by height, narrower scales it by width. This
            // runs every frame, so resizing the window is picked up.
            if (Camera.main.aspect > 1.77f)
            {
                localCanvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 1.0f;
            }
            else if (Camera.main.aspect <= 1.77f)
            {
                localCanvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 0.0f;
            }           
        }

        /// <summary>
        /// Pauses automatically when the app loses focus, but only during gameplay, outside the
        /// editor, and if not already paused.
        /// </summary>
        private void OnApplicationFocus(bool focus)
        {
            if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
            {
                if (!focus)
                {
                    if (!paused)
                    {
                        if (!Application.isEditor)
                        {
                            if (GameBase.Instance.GetCurrentState() == GameBase.InternalState.Gameplay)
                            {
                                if (GameBase.Instance.IsPauseButtonInteractable())
                                {
                                    TogglePause();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Waits for GameBase to finish Init before registering the pause action and picking the
        /// first level.
        /// </summary>
        IEnumerator SetupBase()
        {
            yield return StartCoroutine(GameBase.Instance.Init(this));

            GameBase.Instance.SetGameBaseInGamePauseAction(TogglePause);
            ChangeDifficulty(0);
            ChangeLevel(0);

            GameBase.Instance.levelCount[0] = numberOfLevels;
        }

        /// <summary>
        /// Recomputes power after a rotation, then checks the win condition. The level is solved
        /// when every tile is both powered and fully connected.
        /// </summary>
        public void OnRotate()
        {
            bool isDone = true;
            bool isAllPowered = true;
            bool isAllLightsPowered = true;
            bool isAllConnected = true;

            UpdatePowerConnection();

            for (int i = 0; i < levelObjects.Count; i++)
            {
                for (int k = 0; k < levelObjects[i].Count; k++)
                {
                    if (levelObjects[i][k] != null)
                    {
                        ProcessHex ph = levelObjects[i][k].GetComponent<ProcessHex>();
                        if (ph != null)
                        {
                            if (!ph.allConnected)
                            {
                                isAllConnected = false;
                            }

                            if (!ph.IsPowered())
                            {
                                isAllPowered = false;
                                if (ph.hexType == (int)HexType.Light)
                                {
                                    isAllLightsPowered = false;
                                }
                            }
                        }
                    }
                }
            }

            //Checks if 'allconnected' and 'isallpowered' is true, then puzzle is solved.
            isDone = isAllPowered && isAllConnected;

            if (isDone)
            {
                // Stops further clicks as soon as the puzzle is solved, so the finishing animation
                // can't be interrupted.
                RotateHex.blockHexClick = true;
            }

            // Both the win handling and the sad robot are skipped while the level is being built
            // or torn down. GameOver clears levelInit, which makes this happen.
            if (gameObject.GetComponent<GenerateLevel>().levelInit)
            {
                if (isDone)  //Light Bulb success
                {
                    StartCoroutine(FlickerRobotLightOn());
                    if (!LE_HexController.isInEditor)
                    {
                        StartCoroutine(GameOver());
                    }
                }
                else
                {
                    robotObj.sprite = sadRobot;
                    if (!LE_HexController.isInEditor)
                    {
                        // All bulbs are lit but some tile is still unpowered or unconnected. A
                        // hint is shown once per level.
                        if (isAllLightsPowered)
                        {
                            if (!toastHasBeenShown)
                            {
                                toastHasBeenShown = true;
                                 GameBase.Instance.ShowToastMessage(MCP.Text("games_toast_game05_text01"), false, localCanvas.transform, new Vector3(0, 200, 0));
                                Debug.LogWarning("AllLightsPowered");
                            }
                        }
                        else if (isAllPowered)
                        {
                            Debug.LogWarning("AllPowered");
                        }
                    }
                }
            }
        }

        IEnumerator FlickerRobotLightOn()
        {
            for (int i = 0; i < robotEndAnimSprites.Length; i++)
            {
                robotObj.sprite = robotEndAnimSprites[i];
                yield return new WaitForSeconds(0.03f);
            }

            robotObj.sprite = happyRobotLightOff;
            yield return new WaitForSeconds(0.1f);
            robotObj.sprite = happyRobot;
            yield return new WaitForSeconds(0.2f);
            robotObj.sprite = happyRobotLightOff;
            yield return new WaitForSeconds(0.15f);
            robotObj.sprite = happyRobot;
            yield return new WaitForSeconds(0.15f);
            robotObj.sprite = happyRobotLightOff;
            yield return new WaitForSeconds(0.1f);
            robotObj.sprite = happyRobot;
        }

        /// <summary>
        /// Recomputes power from scratch. Every tile is turned off except the sources, and power is
        /// then spread outwards from them.
        /// </summary>
        public void UpdatePowerConnection()
        {
            if (!gameObject.GetComponent<GenerateLevel>().levelInit)
                return;

            List<GameObject> poweredObjs = new List<GameObject>();
            allPoweredObjects.Clear();

            for (int i = 0; i < levelObjects.Count; i++)
            {
                for (int k = 0; k < levelObjects[i].Count; k++)
                {
                    if (levelObjects[i][k] != null)
                    {
                        ProcessHex ph = levelObjects[i][k].GetComponent<ProcessHex>();
                        if (ph != null)
                        {
                            if (ph.powerSource)
                            {
                                poweredObjs.Add(levelObjects[i][k]);
                                ph.ShowPowered(true);
                            }
                            else
                            {
                                ph.ShowPowered(false);
                            }
                        }
                    }
                }
            }

            AddPowerToConnected(poweredObjs);
        }

        /// <summary>
        /// Depth-first flood fill. Tiles already in allPoweredObjects are skipped, which stops the
        /// recursion from cycling around loops.
        /// </summary>
        private void AddPowerToConnected(List<GameObject> poweredObjs)
        {
            for (int i = 0; i < poweredObjs.Count; i++)
            {
                ProcessHex ph = poweredObjs[i].GetComponent<ProcessHex>();

                List<GameObject> newPoweredObjs = new List<GameObject>();

                for (int k = 0; k < ph.outputEdge.Count; k++)
                {
                    GameObject go = ph.ConnectedNeighbor(ph.outputEdge[k]);

                    if (go != null)
                    {
                        if (!allPoweredObjects.Contains(go))
                        {
                            // Gets the edge on the neighbour that faces back across the shared
                            // side. For example, edge 4 + 3 = 7, which wraps to 1.
                            int connectedEdge = ph.outputEdge[k] + 3;
                            if (connectedEdge >= 6)
                            {
                                connectedEdge = connectedEdge - 6;
                            }

                            // Power only passes if the neighbour also has an output on the facing
                            // edge, meaning both sides must be open.
                            if (go.GetComponent<ProcessHex>().HasOutputOnEdge(connectedEdge))
                            {
                                go.GetComponent<ProcessHex>().ShowPowered(true);
                                allPoweredObjects.Add(go);
                                newPoweredObjs.Add(go);
                            }
                        }
                    }
                }

                AddPowerToConnected(newPoweredObjs);
            }
        }

        /// <summary>
        /// Iterates backwards so RemoveAt doesn't shift the items that are still to be visited.
        /// </summary>
        void DestroyAllHexes()
        {
            //Destroy all level objects
                 for (int i = GameManager.levelObjects.Count - 1; i >= 0; i--)
                 {
                     for (int k = GameManager.levelObjects[i].Count -1; k >= 0; k--)
                     {
                         if (GameManager.levelObjects[i][k] != null)
                         {
                             Destroy(GameManager.levelObjects[i][k]);
                             GameManager.levelObjects[i].RemoveAt(k);
                         }
                     }
                     GameManager.levelObjects.RemoveAt(i);
                 }
       }

        public void TogglePause()
        {
            SoundManager.Instance.PlaySFX(SoundManager.buttonClick);
            paused = !paused;
            if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
            {
                GameBase.Instance.ToggleGamePause(paused, TogglePause);
            }
        }

        /// <summary>
        /// Clears started and levelInit first, so any rotations or checks during the delay are
        /// ignored.
        /// </summary>
        public IEnumerator GameOver()
        {

            // Also re-enables nothing: Update disables the pause button once started is false.
            started = false;
            gameObject.GetComponent<GenerateLevel>().levelInit = false;

            yield return new WaitForSeconds(1f);

            if (!SoundManager.Instance.IsSoundPlaying(levelCompleteSound))
            {
                SoundManager.Instance.PlaySFX(levelCompleteSound, 0.6f);
            }

            yield return new WaitForSeconds(0.5f);

            DestroyAllHexes();
            LevelComplete();
        }

        public void ToggleRotDir()
        {
            rotClockwise = !rotClockwise;

            // The button is mirrored horizontally to show the current rotation direction.
            Vector3 scale = new Vector3(rotClockwise ? -1 : 1, 1, 1);
            toggleRotDirButton.localScale = scale;
        }

        public void ChangeDifficulty(int diff)
        {
        }

        public void ChangeLevel(int _value)
        {
            currentLevel = _value;
        }

        public void GoToMenu()
        {
            started = false;
            DestroyAllHexes();
            GameBase.Instance.ChangeState(GameBase.InternalState.LevelSelect);
            backgroundObj.SetActive(false);
        }

        /// <summary>
        /// The level argument is unused. The level loaded is whatever currentLevel holds.
        /// </summary>
        void LoadLevel(int level)
        {
            GetComponent<GenerateLevel>().SetNewLevel(levels[currentLevel]);
        }

        /// <summary>
        /// Resets state for each level so the hint toast and tile clicks work again. Unpauses first
        /// if the game was paused.
        /// </summary>
        public void StartGame()
        {
            SoundManager.Instance.CrossFadeMusic("AbstractusLoop",2.5f);
            
            if (paused)
                TogglePause();

            backgroundObj.SetActive(true);
            robotObj.sprite = sadRobot;
            toastHasBeenShown = false;
            RotateHex.blockHexClick = false;
            GameBase.Instance.ChangeState(GameBase.InternalState.Gameplay);
            LoadLevel(currentLevel);
            GameBase.Instance.StartTimer();

            StartCoroutine(InitAfterLevelInit());
        }

        /// <summary>
        /// Polls until GenerateLevel has built the grid. Only then is power computed and input
        /// enabled.
        /// </summary>
        IEnumerator InitAfterLevelInit()
        {
            while (!GetComponent<GenerateLevel>().levelInit)
            {
                yield return new WaitForSeconds(0.1f);
            }

            UpdatePowerConnection();

            for (int i = 0; i < levelObjects.Count; i++)
            {
                for (int k = 0; k < levelObjects[i].Count; k++)
                {
                    if (levelObjects[i][k] != null)
                    {
                        levelObjects[i][k].GetComponent<ProcessHex>().UpdateAllConnected();
                    }
                }
            }
            started = true;
        }

        public void LevelComplete()
        {
            if (GameBase.Instance.debug)
            {
                GoToMenu();
            }else{
                GameBase.Instance.ChangeState(GameBase.InternalState.GameOver);
            }           
        }

        public void NextLevel()
        {
            started = false;
            currentLevel++;
            // After the last of the 90 levels, returns to the menu instead of loading another.
            if (currentLevel >= numberOfLevels)
            {
                GoToMenu();
            }
            else
            {
                StartGame();
            }
        }

        public string GetGameTitle()
        {
            return MCP.Text("games_title_game05_maintitle01");
        }

        public string GetGameDatabase()
        {
            return "hexconnect";
        }

        public string GetGameInstruction()
        {
            return MCP.Text("games_title_game05_bodytext01");
        }

        public int GetDifficulty()
        {
            return -1;
        }
        public List<string> GetDifficultyLabels()
        {
            List<string> labels = new List<string>();
            labels.Add("LEVELS");
            return labels;
        }

        public int GetLevelNumber()
        {
            return currentLevel;
        }

        public int GetNumberOfLevels()
        {
            return numberOfLevels;
        }

        public int GetNumberOfLevels(int _difficulty)
        {
            return numberOfLevels;
        }

        public void Restart()
        {
            StartGame();
        }

        public int GetScore()
        {
            return -1;
        }
        public void CleanUp() { }
    }
}
