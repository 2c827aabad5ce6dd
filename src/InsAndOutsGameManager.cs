using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class InsAndOutsGameManager : MonoBehaviour, IGame
{
    public GameObject gridPrefab;

    private GameObject grid;
    private InsAndOutsGrid gridScript;
    private Camera cam;
    public static bool mouseDown;
    public static bool levelComplete;
    private IAOGridInfo[] gridInfo;
    public Color pathColor;

    public GameObject levelCompleteUI;

    public GameObject levelSaveCanvas;
    public static bool paused;
    public static bool editorMode;

    public LoadSaveLevels fileManager;

    public GameObject skyObject;
    private Material skyMaterial;

    public GameObject toastCanvas;

    private int currentLevel;

    public Camera backgroundCamera;
    public Camera pathCamera;

    public Transform boardTrans;
    public bool started;

    private AudioClip wavesAmbience;

    public void OnDestroy()
    {
        // Sound manager may already be gone during scene teardown.
        if (SoundManager.Instance != null)
            SoundManager.Instance.StopSound(wavesAmbience);
    }

    public void TriggerToast(string message, bool debug, Action whenFinished = null)
    {
        if (GameBase.Instance != null)
        {
            // Narrower screens (below about 3:2) get a larger toast.
            if(cam.aspect < 1.51f)
            {
                toastCanvas.transform.Find("ToastObject").transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
            }
            else
            {
                toastCanvas.transform.Find("ToastObject").transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
            }
            GameBase.Instance.ShowToastMessage(message, debug, toastCanvas.transform.Find("ToastObject").transform, new Vector3(.5f, .9f, 0f), whenFinished);
        }
    }

    void Start()
    {
        currentLevel = 0;

        skyMaterial = skyObject.GetComponent<Renderer>().material;

        wavesAmbience = Resources.Load("Games/InsAndOuts/Audio/WavesAmbience") as AudioClip;

        // Each row is width, height, board position and board scale for one preset grid size.
        gridInfo = new IAOGridInfo[10];

        gridInfo[0] = new IAOGridInfo(3, 2, new Vector3(1f, .5f, 2f), new Vector3(6.25f, 4.5f, 1f));
        gridInfo[1] = new IAOGridInfo(4, 3, new Vector3(1.5f, 1f, 2f), new Vector3(7f, 6f, 1f));
        gridInfo[2] = new IAOGridInfo(5, 4, new Vector3(2, 1.5f, 2f), new Vector3(8f, 7f, 1f));

        gridInfo[3] = new IAOGridInfo(6, 4, new Vector3(2.5f, 1.5f, 2f), new Vector3(9.25f, 7.25f, 1f));
        gridInfo[4] = new IAOGridInfo(7, 5, new Vector3(3f, 2f, 2f), new Vector3(10.5f, 8.25f, 1f));
        gridInfo[5] = new IAOGridInfo(8, 6, new Vector3(3.5f, 2.5f, 2f), new Vector3(11.5f, 9.5f, 1f));

        gridInfo[6] = new IAOGridInfo(9, 6, new Vector3(4f, 2.5f, 2f), new Vector3(13.25f, 10f, 1f));
        gridInfo[7] = new IAOGridInfo(12, 8, new Vector3(5.5f, 3.5f, 2f), new Vector3(16.5f, 12.25f, 1f));
        gridInfo[8] = new IAOGridInfo(13, 9, new Vector3(6f, 4f, 2f), new Vector3(18f, 14f, 1f));

        gridInfo[9] = new IAOGridInfo(14, 10, new Vector3(6.5f, 4.5f, 2f), new Vector3(18.5f, 14.5f, 1f));
        
        grid = null;
        cam = GetComponent<Camera>();

        InsAndOutsPath.SetPathColor(pathColor);

        //allow path to work at the start
        InsAndOutsPath.SetPathColor(pathColor);

        if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive()) {
            StartCoroutine(SetupBase());
        }
    }

    public void LoadLevel(int level)
    {
        Debug.LogWarning("Loading level " + level);
        if (fileManager != null)
        {
            // Does nothing when there is no file manager or the level number has no data.
            InsAndOutsLevel il = fileManager.GetLevelNumber(level);
            if (il != null)
                LoadLevel(il);
        }
    }

    public void SetComplete(string text)
    {
        levelCompleteUI.GetComponent<TextMesh>().text = text;
        levelCompleteUI.SetActive(true);
    }

    public void ToggleFileLoader()
    {
        // The file loader doubles as a pause: while it is open, gameplay input is blocked.
        if (levelSaveCanvas.activeInHierarchy)
        {
            levelSaveCanvas.SetActive(false);
            paused = false;
        }
        else
        {
            levelSaveCanvas.SetActive(true);
            paused = true;
        }
    }

    public void ClearPath()
    {
        if (grid == null) return;
        InsAndOutsGrid script = grid.GetComponent<InsAndOutsGrid>();
        if (script != null) script.ClearPath();
    }

    void Update()
    {
        // The shell's pause button stays disabled until a level has started, and is re-enabled
        // every frame afterwards.
        if (!started && SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive()) {
            if (GameBase.GetCurrentInstance() != null) {
                GameBase.Instance.SetPauseButtonInteractable(false);
            }
        } else if (GameBase.GetCurrentInstance() != null) {
            GameBase.Instance.SetPauseButtonInteractable(true);
        }

        // P toggles pause at any time, Escape only once started; under the shell the toggle is
        // ignored while its pause button is disabled.
        if (Input.GetKeyDown(KeyCode.P) || (Input.GetKeyDown(KeyCode.Escape) && started)) {
            if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive()) {
                if (GameBase.Instance.IsPauseButtonInteractable())
                    TogglePause();
            } else {
                TogglePause();
            }
        }

        if (skyMaterial != null)
        {
            // Scrolls the sky texture slowly sideways at a rate set by frame time, not frame
            // count.
            Vector2 o = skyMaterial.GetTextureOffset("_MainTex") + new Vector2(Time.deltaTime * .004f, 0f);
            skyMaterial.SetTextureOffset("_MainTex", o);
        }

        if (BuildID.IsUnityEditor()) {
            if (Input.GetKeyDown(KeyCode.F10) && MCP.isDebug) {
                ToggleFileLoader();
            }
            if (Input.GetKeyDown(KeyCode.F11))
            {
                editorMode = !editorMode;
                if (gridScript)
                {
                    // Editor mode makes blocks clickable and paths not, and the reverse when
                    // leaving it.
                    gridScript.EnableBlockColliders(editorMode);
                    gridScript.EnablePathColliders(!editorMode);
                }
                if (!editorMode && gridScript)
                    gridScript.TurnOffEditorReticle();
            }
        } //end debug only block

        if (!paused)
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                ClearPath();
            }

            if (Input.GetMouseButtonDown(0))
            {
                mouseDown = true;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                mouseDown = false;
            }

            // Digit keys 0-9 each map to the gridInfo row of the same index, so the table must
            // keep exactly ten entries for every key to build a grid; an extra row would need a
            // key string that GetKeyDown cannot match.
            for (int key = 0; key < gridInfo.Length; key++)
            {
                if (Input.GetKeyDown(key.ToString()))
                {
                    int width = gridInfo[key].width;
                    int height = gridInfo[key].height;

                    if (grid != null)
                    {
                        Destroy(grid);
                        gridScript = null;
                    }

                    levelCompleteUI.SetActive(false);

                    grid = Instantiate(gridPrefab);
                    gridScript = grid.GetComponent<InsAndOutsGrid>();
                    
                    Debug.LogWarning("Initializing a random " + width + "x" + height + " grid");
                    gridScript.Initialize(width, height, this);
                    // Camera backs off along -Z by 1.5 per row and the orthographic half-height is
                    // height*0.55, leaving 10% margin; for a 4x3 grid that is z offset -4.5 and
                    // size 1.65. The path camera copies both so its overlay lines up.
                    cam.transform.position = gridScript.GetBounds().center + new Vector3(0, 0, -(height * 1.5f));
                    pathCamera.transform.position = cam.transform.position;
                    cam.orthographicSize = height * .5f * 1.1f;
                    pathCamera.orthographicSize = cam.orthographicSize;

                    // Scatters width*3 random statuses of -1, 0 or 1 (Range's upper bound is
                    // exclusive); cells can be hit more than once, so the later call wins and
                    // fewer than width*3 cells may change.
                    for (int n = 0; n < width * 3; n++)
                    {
                        gridScript.SetBlockTargetStatus(UnityEngine.Random.Range(0, width), UnityEngine.Random.Range(0, height), -1 + UnityEngine.Random.Range(0, 3));
                    }

                    if (boardTrans)
                    {
                        boardTrans.position = GetBoardPositionForGridSize(width, height);
                        boardTrans.localScale = GetBoardScaleForGridSize(width, height);
                    }
                }
            }
        }

        //background is set to fill lengthwise
        if (cam.aspect > 2.2f)
        {
            backgroundCamera.fieldOfView = 50;
        }
        else if (cam.aspect > 2.16f)
        {
            backgroundCamera.fieldOfView = 51;
        }
        else if (cam.aspect > 2.11f)
        {
            backgroundCamera.fieldOfView = 51;
        }
        else if (cam.aspect > 2.07f)
        {
            backgroundCamera.fieldOfView = 51;
        }
        else if (cam.aspect > 2.05f)
        {
            backgroundCamera.fieldOfView = 51;
        }
        else if (cam.aspect > 1.99f)
        {
            backgroundCamera.fieldOfView = 53;
        }
        else if (cam.aspect > 1.89f)
        {
            backgroundCamera.fieldOfView = 57;
        }
        else if (cam.aspect > 1.77f)
        {
            backgroundCamera.fieldOfView = 60;
        }
        else if (cam.aspect > 1.69f)
        {
            backgroundCamera.fieldOfView = 62;
        }
        else if (cam.aspect > 1.59f)
        {
            backgroundCamera.fieldOfView = 66;
        }
        else if (cam.aspect > 1.49f)
        {
            backgroundCamera.fieldOfView = 69;
        }
        else if (cam.aspect > 1.33f)
        {
            backgroundCamera.fieldOfView = 75;
        }
    }

    /// <summary>
    /// Board placement is looked up by exact width and height; any size not in gridInfo falls back
    /// to Vector3.one.
    /// </summary>
    public Vector3 GetBoardPositionForGridSize(int w, int h)
    {
        Vector3 retVal = Vector3.one;
        for (int i = 0; i < gridInfo.Length; i++)
        {
            if (gridInfo[i].width == w && gridInfo[i].height == h)
                return gridInfo[i].boardPosition;
        }
        return retVal;
    }

    /// <summary>
    /// Same exact-size lookup as the position; unmatched sizes get unit scale.
    /// </summary>
    public Vector3 GetBoardScaleForGridSize(int w, int h)
    {
        Vector3 retVal = Vector3.one;
        for (int i = 0; i < gridInfo.Length; i++)
        {
            if (gridInfo[i].width == w && gridInfo[i].height == h)
                return gridInfo[i].boardScale;
        }
        return retVal;
    }

    public InsAndOutsLevel GetCurrentLevelData()
    {
        InsAndOutsLevel level = null;
        if (gridScript != null)
        {
            level = new InsAndOutsLevel();
            level.name = gridScript.GetName();
            level.width = gridScript.Width;
            level.height = gridScript.Height;
            level.grid = gridScript.GetGridData();
            level.minPath = gridScript.GetMinPathCount();
            level.minBlocks = gridScript.GetMinBlockCount();
            level.theme = gridScript.GetThemeIndex();
        }
        return level;
    }

    public void LoadLevel(InsAndOutsLevel level)
    {
        if (level != null)
        {
            // The old grid is destroyed at end of frame, so it can coexist for one frame with the
            // new one.
            if (grid)
            {
                Destroy(grid);
                gridScript = null;
            }

            grid = Instantiate(gridPrefab);
            gridScript = grid.GetComponent<InsAndOutsGrid>();
            // Name is set before and after Initialize, so it holds even if Initialize resets it.
            gridScript.SetName(level.name);
            Debug.LogWarning("Initializing grid " + level.name + " from level file");
            gridScript.Initialize(level.width, level.height, this);
            gridScript.SetName(level.name);
            gridScript.SetTheme(level.theme);
            grid.name = level.name;
            cam.transform.position = gridScript.GetBounds().center + new Vector3(0, 0, -(level.height * 1.5f));
            pathCamera.transform.position = cam.transform.position;
            cam.orthographicSize = level.height * .5f * 1.1f;
            pathCamera.orthographicSize = cam.orthographicSize;
            // Level data is row-major: index i maps to x = i % width, y = i / width; e.g. width 5,
            // i = 12 gives (2, 2). The array length must not exceed width*height.
            for (int i = 0; i < level.grid.Length; i++)
            {
                int x = i % level.width;
                int y = i / level.width;
                gridScript.SetBlockTargetStatus(x, y, level.grid[i]);
            }

            if (boardTrans)
            {
                boardTrans.position = GetBoardPositionForGridSize(level.width, level.height);
                boardTrans.localScale = GetBoardScaleForGridSize(level.width, level.height);
            }

            // Spins the new board in from a 90-degree Y rotation to flat over one second.
            gridScript.StartAnimation(new Vector3(0, 90f, 0f), Vector3.zero, 1f);

            // Clearing the static flags here keeps a press or completion from the previous grid
            // out of the new one.
            levelComplete = false;
            mouseDown = false;
        }
        // Set even when level is null, so the game counts as started and Escape can pause although
        // no grid was built.
        started = true;
    }

    public string GetCurrentGridName()
    {
        // Returns the text "null" rather than a null reference when no grid exists.
        string retVal = "null";
        if (gridScript != null)
        {
            retVal = gridScript.GetName();
        }
        return retVal;
    }

    void TogglePause()
    {
        paused = !paused;

        if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive()) {
            // The callback is this same method, so the shell can resume by flipping paused back;
            // the shell must not call it while handling this call or the state would toggle twice.
            GameBase.Instance.ToggleGamePause(paused, new System.Action(TogglePause));
        }

        SoundManager.Instance.PauseSound(wavesAmbience, paused);

    }

    IEnumerator SetupBase()
    {
        // Shell setup must finish before the pause action and canvas distances are applied.
        yield return StartCoroutine(GameBase.Instance.Init(this));
        ChangeDifficulty(0);

        GameBase.Instance.SetGameBaseInGamePauseAction(new System.Action(TogglePause));

        // Puts shell canvases at distance 1 from the camera, in front of the board.
        GameBase.Instance.instructionCanvas.GetComponent<Canvas>().planeDistance = 1;
        GameBase.Instance.levelSelectCanvas.GetComponent<Canvas>().planeDistance = 1;
        GameBase.Instance.gameplayCanvas.GetComponent<Canvas>().planeDistance = 1;
        GameBase.Instance.gameOverCanvas.GetComponent<Canvas>().planeDistance = 1;
        GameBase.Instance.highscoreCanvas.GetComponent<Canvas>().planeDistance = 1;
    }

    public void CleanUp()
    {

    }

    public void ChangeDifficulty(int difficulty)
    {

    }

    public void ChangeLevel(int level)
    {
        Debug.LogWarning("ChangeLevel: " + level);
        currentLevel = level;
    }

    public void GoToMenu()
    {
        started = false;

        // In debug builds the menu goes straight to level select instead of the instructions.
        if (GameBase.Instance.debug) {
            GameBase.Instance.GoToLevelSelect();
        } else {
            GameBase.Instance.GoToInstructions();
        }
    }

    public void StartGame()
    {
        GameBase.Instance.ChangeState(GameBase.InternalState.Gameplay);
        Debug.LogWarning("Tropical Crush StartGame()");

        SoundManager.Instance.CrossFadeMusic("SteelDrumLullabyLoop", 2.5f, 1f, false);

        // Always resumes from a paused state before gameplay starts so the ambience and shell
        // pause overlay match paused = false.
        if (paused)
            TogglePause();

        // Ambience starts only if it is not already playing, so next-level and restart calls do
        // not stack loops.
        if (!SoundManager.Instance.IsSoundPlaying(wavesAmbience))
            SoundManager.Instance.PlaySFX(wavesAmbience, 0.25f, 1f, 0f, true, true);

        LoadLevel(currentLevel);
    }

    public void StartLevelTimer()
    {
        GameBase.Instance.StartTimer(false, 0f);
    }

    public void StopLevelTimer()
    {
        GameBase.Instance.TogglePauseTimer(true, true);
    }

    public void LevelComplete()
    {
        // Debug builds skip the game-over screen and return to the menu.
        if (GameBase.Instance.debug) {
            GoToMenu();
        } else {
            GameBase.Instance.ChangeState(GameBase.InternalState.GameOver);
        }
    }

    public void NextLevel()
    {
        Debug.LogWarning("TC Next Level");
        started = false;
        currentLevel++;
        // currentLevel starts at 0, so reaching the count means the last level was played; with 3
        // levels, the one after level index 2 returns to the menu, where Play starts level index 0.
        if (currentLevel >= GetNumberOfLevels())
        {
            currentLevel = 0;
            GoToMenu();
        }
        else
            StartGame();
    }

    public string GetGameTitle() {
        return MCP.Text("games_title_game09_maintitle01");
    }

    public string GetGameDatabase() {
        return "tropicalcrush";
    }

    public string GetGameInstruction() {
        return MCP.Text("games_title_game09_bodytext01");
    }

    public int GetDifficulty() {
        return 0;
    }

    public List<string> GetDifficultyLabels() {
        var retVal = new List<string>();
        retVal.Add("LEVELS");
        return retVal;
    }

    public int GetScore() {
        return 0;
    }

    public int GetLevelNumber()
    {
        return currentLevel;
    }

    public int GetNumberOfLevels()
    {
        if (fileManager)
            return fileManager.GetNumberOfLevels();
        // With no file manager one level is assumed.
        return 1;
    }

    public int GetNumberOfLevels(int _difficulty) {
        return GetNumberOfLevels();
    }

    public void Restart()
    {
        LoadLevel(currentLevel);
    }

    private class IAOGridInfo
    {
        public int width;
        public int height;
        public Vector3 boardPosition;
        public Vector3 boardScale;
        public IAOGridInfo(int w, int h, Vector3 boardpos, Vector3 boardscale)
        {
            this.width = w;
            this.height = h;
            this.boardPosition = boardpos;
            this.boardScale = boardscale;
        }
    }

}
