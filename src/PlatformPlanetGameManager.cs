using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class PlatformPlanetGameManager : MonoBehaviour, IGame
{
    public static class Constants
    {
        public const float SLAB_HEIGHT = 0.2f;
        public const float SLAB_WIDTH = 2f;
        public const float SLAB_DEPTH = 2f;
    }
    
    [Range(0.4f, 4f)] public float curveFactor = 1;
    public bool magneticSnap = true;
    public float accuracyBonusScale = 0.2f;
    private List<float> accuracyList = new List<float>();
    public Vector3 nextTargetPosition = Vector3.zero;
    public int colorSteps = 6;
    public int accuracyBonusSteps = 4;
    [Range(75, 99)]
    public float accuracyThreshold = 95f;
    public Canvas HUDCanvas;

    public bool smoothStepMove;

    private int accuracyCounter;

    private int bonusesAchieved;

    public TextMeshPro uiHeightText;
    public TextMeshProUGUI scoreUIText;
    public Text accuracyText;
    public Text forwardBackwardLabel;
    private GameObject slabPrefab;
    private GameObject ufoPrefab, ufoPrefabAlt;
    private GameObject accuracyMarkerPrefab;
    public Transform stackHolder;
    public Transform pieceHolder;
    public Transform floorTrans;
    public GameObject nextTargetMarker;
    public MeshRenderer planetSurface;
    private bool ufoSoundWasPlaying;
    private float score = 0f;
    private float scoreDisplay = 0f;

    public Camera mainCam;
    public Camera sceneryCam;
    public Camera backgroundCam;

    private float cameraShakeDuration = 2f;

    private float cameraShakeMagnitude = 0.75f;

    private Vector3 sceneryCamStartPosition;
    private Vector3 sceneryCamTargetPosition;
    private bool stackVisible = true;
    private bool piecesVisible = true;
    public bool piecesBreak = true;

    private float cameraTargetFOV = 60f;

    private List<Slab> slabs = new List<Slab>();
    private List<UFO> ufos = new List<UFO>();
    private int colorCounter = 1;
    public Transform ufoStartPos, ufoEndPos;
    private float startMoveDuration = 2f;
    private float moveDuration = 1.5f;
    private float minMoveDuration = 0.5f;
    private float durationChange = 0.0075f;
    private Texture2D perlinSlabTexture;
    private Vector3[] sides;
    private int currentSide;
    public bool gameIsOver;
    public Button startButton;
    private CameraFollow cameraFollow;
    private Color gradientStart;
    private Color gradientEnd;
    public Color[] colours;
    private int colourIndex = 0;

    private AudioClip gameOverSound;
    private AudioClip accuracySound;
    private AudioClip accuracyBonusSound;
    private AudioClip placeSlabSound;
    private float ufoGenerationTimerAccumilator;
    private float ufoGenerationTimer = 0;
    public GameObject devPanel;
    public TMP_InputField minSpeedInput, startSpeedInput, speedDeltaInput, accuracyStepsInput;
    public TMP_InputField colorStepsInput;
    public Slider moveCurveSlider, bonusSizeSlider, accThreshInput;
    public Toggle smoothStepToggle, magneticSnapToggle;
    private bool paused;
    private bool started;

    private IEnumerator SetupBase()
    {
        yield return StartCoroutine(GameBase.Instance.Init(this));
        ChangeDifficulty(0);
        ChangeLevel(0);
        GameBase.Instance.SetGameBaseInGamePauseAction(TogglePause);
        // Each shared canvas is set to a plane distance of 1 so it draws in front of the game
        // scene.
        GameBase.Instance.instructionCanvas.GetComponent<Canvas>().planeDistance = 1f;
        GameBase.Instance.levelSelectCanvas.GetComponent<Canvas>().planeDistance = 1f;
        GameBase.Instance.gameplayCanvas.GetComponent<Canvas>().planeDistance = 1f;
        GameBase.Instance.gameOverCanvas.GetComponent<Canvas>().planeDistance = 1f;
        GameBase.Instance.highscoreCanvas.GetComponent<Canvas>().planeDistance = 1f;
    }
    
    private void Start()
    {
        sceneryCamStartPosition = sceneryCam.transform.position;
        materialCollection = new List<Material>();
        ufoGenerationTimerAccumilator = 0;
        if (perlinSlabTexture == null)
        {
            perlinSlabTexture = GenerateTexture();
        }

        gameOverSound = Resources.Load("Games/PlatformPlanet/Audio/GameOver") as AudioClip;
        accuracySound = Resources.Load("Games/PlatformPlanet/Audio/Accuracy") as AudioClip;
        accuracyBonusSound = Resources.Load("Games/PlatformPlanet/Audio/AccuracyBonus") as AudioClip;
        placeSlabSound = Resources.Load("Audio/GamesShared/Clink2") as AudioClip;
        
        
        
        sides = new Vector3[4];
        sides[0] = new Vector3(1, 0, 0);
        sides[1] = new Vector3(0, 0, -1);
        sides[2] = new Vector3(-1, 0, 0);
        sides[3] = new Vector3(0, 0, 1);
        
        //Resource.Load is garbage for runtime instantiation, but these objects are instantiated in the Start() so, its ok
        slabPrefab = Resources.Load("Games/PlatformPlanet/Prefabs/Slab") as GameObject;
        ufoPrefab = Resources.Load("Games/PlatformPlanet/Prefabs/UFO") as GameObject;
        ufoPrefabAlt = Resources.Load("Games/PlatformPlanet/Prefabs/UFO_Alt") as GameObject;
        accuracyMarkerPrefab = Resources.Load("Games/PlatformPlanet/Prefabs/AccuracyMarker") as GameObject;
        // Starts in the game-over state so Update ignores taps and does not move the camera until
        // BeginBuilding clears the flag.
        gameIsOver = true;
        cameraFollow = mainCam.GetComponent<CameraFollow>();
        if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
        {
            StartCoroutine(SetupBase());
        }
    }

    public void SetForwardBackwardLabel(string label)
    {
        forwardBackwardLabel.text = label;
    }
    
    private List<Material> materialCollection;
    /// <summary>
    /// Materials are cached by exact colour equality so broken pieces of the same colour share one
    /// material. The cache is cleared on returning to the menu and on destroy.
    /// </summary>
    public Material GetMaterialForPiece(Color colour)
    {
        foreach (Material mat in materialCollection)
        {
            if (mat.color == colour)
            {
                return mat;
            }
        }

        Material newMat = new Material(Shader.Find("Legacy Shaders/Diffuse"));
        newMat.color = colour;
        materialCollection.Add(newMat);
        return newMat;
    }
    
    public Color PickColorFromGradient()
    {
        // t runs from 1/colorSteps up to 1. With 6 steps the picks use 1/6 through 6/6. After that
        // the gradient moves on to the next colour in colours, wrapping at the end.
        float t = (float)(colorCounter) / (float)(colorSteps);
        Color c = Color.Lerp(gradientStart, gradientEnd, t);
        colorCounter++;
        if (colorCounter > colorSteps)
        {
            colourIndex++;
            if (colourIndex >= colours.Length)
                colourIndex = 0;
            colorCounter = 1;
            gradientStart = gradientEnd;
            gradientEnd = colours[colourIndex];
        }

        return c;
    }

    public Color PickRandomColor()
    {
        return new Color(Random.Range(0.4f, 0.9f), Random.Range(0.4f, 0.9f), Random.Range(0.4f, 0.9f));
    }

    private float GetAverageAccuracy(List<float> accList)
    {
        float ave = 0;
        foreach (var acc in accuracyList)
        {
            ave += acc;
        }

        ave /= accuracyList.Count;
        return ave;
    }

    public bool UpdateAccuracy(float lastAccuracy)
    {
        bool snapped = false;
        // Accuracy is a percentage compared strictly against the threshold, so with a threshold of
        // 95 a drop of exactly 95 counts as a miss for the streak.
        if (lastAccuracy > accuracyThreshold)
        {
            // Snapping needs a slab underneath, so it only runs once the stack holds at least two
            // slabs.
            if (magneticSnap && slabs.Count >= 2)
            {
                // The snap copies the lower slab's footprint and places the new slab 0.2 above it,
                // one SLAB_HEIGHT, so no overhang is left after a good drop.
                slabs[slabs.Count - 1].transform.localScale = slabs[slabs.Count - 2].transform.localScale;
                slabs[slabs.Count - 1].transform.position =
                    slabs[slabs.Count - 2].transform.position + new Vector3(0, Constants.SLAB_HEIGHT, 0);
                snapped = true;
            }
            accuracyCounter++;
            // A bonus is given after accuracyBonusSteps good drops in a row. Any drop under the
            // threshold resets the streak to zero.
            if (accuracyCounter >= accuracyBonusSteps)
            {
                PlayAccuracyBonusSound();

                StartCameraShake(0.075f, 0.5f);

                accuracyCounter = 0;
                // Takes the slab that was just stopped, which may already be snapped.
                var last = slabs[slabs.Count - 1];
                Vector3 scale = last.transform.localScale;
                // Only the narrower axis grows. With x at 1.2, z at 2 and accuracyBonusScale at
                // 0.2, x becomes 1.6. Each axis is capped at 2, the full SLAB_WIDTH.
                if (scale.x < scale.z)
                {
                    scale.x += (2 * accuracyBonusScale);
                    if (scale.x >= Constants.SLAB_WIDTH)
                    {
                        scale.x = Constants.SLAB_WIDTH;
                    }
                }
                else
                {
                    scale.z += (2 * accuracyBonusScale);
                    if (scale.z >= Constants.SLAB_DEPTH)
                    {
                        scale.z = Constants.SLAB_DEPTH;
                    }
                }

                last.transform.localScale = scale;

                last.DoParticles();
            }
            else
            {
                PlayAccuracySound();
            }

            // A marker appears on every good drop, at the final scale and position of the top
            // slab, after any snap or growth.
            var marker = Instantiate(accuracyMarkerPrefab).GetComponent<AccuracyMarker>();
            if (marker != null)
            {
                marker.Begin(slabs[slabs.Count - 1].transform.localScale, slabs[slabs.Count - 1].transform.position,
                    0.5f);
            }
        }
        else
        {
            accuracyCounter = 0;
        }

        accuracyList.Add(lastAccuracy);
        // The score adds the raw accuracy, so a 97% drop adds 97 points.
        score += lastAccuracy;
        accuracyText.text = "Accuracy: " + GetAverageAccuracy(accuracyList);
        return snapped;
    }

    public Vector3 GetNextTargetPosition()
    {
        return nextTargetPosition;
    }

    public void SetGameOver()
    {
        started = false;
        //Generate end effect of UFOs
        int numUFOs = (int)(slabs.Count * 0.1f);
        for (int i = 0; i < numUFOs; ++i)
        {
            // Invoke looks up the method by its string name, so renaming GenerateUFO quietly stops
            // the game-over saucers.
            Invoke("GenerateUFO", Random.Range(0, 3f));
        }

        PlayGameOverSound();
        
        //Declare game over
        Debug.LogWarning("GAME OVER");
        gameIsOver = true;
        float ave = 0;
        foreach (var acc in accuracyList)
        {
            ave += acc;
        }
        
        startButton.interactable = true;
        // The camera targets the middle slab so the whole tower is framed. The list is never empty
        // here, because game over only comes from stopping an existing slab.
        nextTargetPosition = slabs[slabs.Count / 2].transform.localPosition;

        // The camera pulls back with tower height but never closer than 4. For example, 60 slabs
        // give 6.
        float distance = Mathf.Max((float) (slabs.Count) / 10f, 4);
        cameraFollow.SetOffset(new Vector3(distance, distance, distance));
        StartCoroutine(SetGameOverAfterPan());
    }

    IEnumerator SetGameOverAfterPan()
    {
        // The 2 second wait lets the camera pan out before the game-over screen takes over.
        yield return new WaitForSeconds(2f);
        GameBase.Instance.ChangeState(GameBase.InternalState.GameOver);
        uiHeightText.gameObject.SetActive(false);

    }

    private void GenerateUFO()
    {
        Debug.LogWarning("Generating UFO");
        // The integer Random.Range excludes its upper bound, so the alternate saucer appears in
        // about one spawn out of ten.
        var go = Instantiate(Random.Range(0,10) == 0 ? ufoPrefabAlt : ufoPrefab);
        float scale = Random.Range(1f, 2f);
        go.transform.localScale = new Vector3(scale, scale, scale);
        UFO ufo = go.GetComponent<UFO>();
        // dir is 0 or 1, so either flight direction is equally likely.
        int dir = Random.Range(0, 2);
        Vector3 start = ufoStartPos.position, end = ufoEndPos.position;
        if (dir % 2 == 0)
        {
            start = ufoEndPos.position;
            end = ufoStartPos.position;
        }

        // Saucers fly half a unit below the current target height. Their spawn point is raised 3
        // units above that line.
        start.y = nextTargetMarker.transform.position.y - 0.5f;
        end.y = start.y;
        Vector3 direction = (end - start).normalized;
        ufo.SetManager( this);
        ufos.Add(ufo);
        ufo.Initialize(mainCam, start + new Vector3(0, 3, 0), direction, Random.Range(2f, 4f));
    }

    public void PlaySlabPlaceSound()
    {
        SoundManager.Instance.PlaySFX(placeSlabSound, 1.0f, Random.Range(0.6f, 0.6f),0f);
    }

    public void DestroyUFO(UFO ufo)
    {
        ufos.Remove(ufo);
        Destroy(ufo.gameObject);
    }

    private void Update()
    {
        // The pause button stays disabled until a round has started.
        if (!started && SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
        {
            if (GameBase.GetCurrentInstance() != null)
            {
                GameBase.Instance.SetPauseButtonInteractable(false);
            }
        }else if (GameBase.GetCurrentInstance() != null)
        {
            GameBase.Instance.SetPauseButtonInteractable(true);
        }
        
        //Pause Menu Wrangling (Input)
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


        if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive() && GameBase.Instance != null)
        {
            // The planet surface is hidden while the instructions are shown, including when the
            // highscores state still has the instruction canvas open.
            if (GameBase.Instance.GetCurrentState() == GameBase.InternalState.Instructions ||
                (GameBase.Instance.GetCurrentState() == GameBase.InternalState.Highscores &&
                 GameBase.Instance.instructionCanvas.activeInHierarchy))
            {
                planetSurface.enabled = false;
            }
            else
            {
                planetSurface.enabled = true;
            }
        }
        
        #region Input related ////// FOR DEBUG PURPOSES ONLY, DONT BE SILLY AND LEAVE THESE ON BEFORE RELEASE
        if (Input.GetKeyDown(KeyCode.B))
        {
            BeginBuilding();
        }
        #endregion

        if (!gameIsOver)
        {
            //only lerp to pan up target
            sceneryCam.transform.position = Vector3.Lerp(sceneryCam.transform.position, sceneryCamTargetPosition, Time.deltaTime * 10);
            scoreDisplay = Mathf.Lerp(scoreDisplay, score, Time.deltaTime * 10f);
            scoreUIText.text = "Score: " + scoreDisplay.ToString("F0");
            // This check runs even while paused, but the timer only advances when not paused. The
            // timer starts at 0, so the first saucer appears as soon as the tower passes 10 slabs.
            if (ufoGenerationTimerAccumilator > ufoGenerationTimer && slabs.Count > 10)
            {
                GenerateUFO();
                ufoGenerationTimerAccumilator = 0f;
                ufoGenerationTimer = Random.Range(7.5f, 12.5f);
            }
            if (!paused)
            {
                ufoGenerationTimerAccumilator += Time.deltaTime;
                if (SolriVioUtility.GetGameClick())
                {
                    if (!devPanel.activeInHierarchy)
                    {
                        if (slabs.Count > 0)
                        {
                            // The base slab is not counted in the height shown.
                            uiHeightText.text = (slabs.Count - 1).ToString();
                            // Stop returns true on a miss. Returning here prevents a new slab from
                            // being spawned after game over.
                            if (slabs[slabs.Count - 1].Stop())
                            {
                                SetGameOver();
                                return;
                            }
                        }

                        CreateNewSlab();
                        // The scenery camera rises 0.02 for each slab placed.
                        Vector3 cameraTargetOffsetUp = new Vector3(0, 0.020000001f, 0);
                        sceneryCamTargetPosition = sceneryCam.transform.position + cameraTargetOffsetUp;
                    }
                }
            }
        }
    }

    private void OnApplicationFocus(bool focus)
    {
        // Losing focus pauses the game only during gameplay, only outside the editor, and only
        // when the pause button is usable.
        if(SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive() && 
           !focus && 
           !paused && 
           !Application.isEditor && 
           GameBase.Instance.GetCurrentState() == GameBase.InternalState.Gameplay &&
           GameBase.Instance.IsPauseButtonInteractable())
        {
            TogglePause();
        }
    }

   
    
    
    public void StartCameraShake(float magnitude, float duration)
    {
        cameraShakeDuration = duration;
        cameraShakeMagnitude = magnitude;
        StartCoroutine(CameraShake());
    }

    IEnumerator CameraShake()
    {
        float elapsed = 0.0f;
        // The position is taken when the shake starts and restored when it ends, so the camera
        // returns to where the shake began.
        Vector3 originalCamPos = mainCam.transform.position;
        while (elapsed < cameraShakeDuration)
        {
            elapsed += Time.deltaTime;
            float percentComplete = elapsed / cameraShakeDuration;
            // The damper stays at 1 for the first 75% of the shake and then falls linearly to 0.
            // At 87.5% the offset is halved.
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
            float x = Random.Range(-1f, 1f);
            float y = Random.Range(-1f, 1f);
            x *= cameraShakeMagnitude * damper;
            y *= cameraShakeMagnitude * damper;
            mainCam.transform.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);
            yield return null;
        }
        mainCam.transform.position = originalCamPos;
    }
    

    public Texture2D GenerateTexture(int width = 256, int height = 256, float scale = 20f)
    {
        Texture2D texture = new Texture2D(width, height);

        // For each pixel in the texture...
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                // sample the Perlin noise and apply it to the pixel
                float sample = Mathf.PerlinNoise(x, y);
                Color col = new Color(sample, sample, sample);
                texture.SetPixel(x, y, col);
            }
        }
        texture.Apply();
        return texture;
    }

    public Texture2D GetPerlinSlabTexture()
    {
        if (perlinSlabTexture == null)
        {
            perlinSlabTexture = GenerateTexture();
        }
        return perlinSlabTexture;
    }

    public void BeginBuilding()
    {
        SoundManager.Instance.CrossFadeMusic("OMGCircular", 2.5f,1);
        SoundManager.Instance.SetSFXDelayLevel(0.75f);
        SoundManager.Instance.SetDelayReverbLevel(1);
        gradientStart = colours[0];
        gradientEnd = colours[colourIndex];
        started = true;
        paused = false;
        sceneryCamTargetPosition = sceneryCamStartPosition;
        
        score = scoreDisplay = 0;
        uiHeightText.gameObject.SetActive(true);
        uiHeightText.text = string.Empty;
        accuracyList.Clear();
        moveDuration = startMoveDuration;
        // This stops any running shakes, game-over pans and piece fade-outs from the last round
        // before the stack is rebuilt.
        StopAllCoroutines();
        stackHolder.Rotate(Vector3.zero);
        pieceHolder.Rotate(Vector3.zero);
        accuracyCounter = 0;
        bonusesAchieved = 0;
        accuracyText.text = "Accuracy: 0";
        cameraTargetFOV = 60;
        if (slabs.Count > 0)
        {
            for (int i = 0; i < slabs.Count; ++i)
            {
                Destroy(slabs[i].gameObject);
            }
            slabs.Clear();
        }

        foreach (var ufo in ufos)
        {
            Destroy(ufo.gameObject);
        }
        ufos.Clear();

        //Generate initial base block
        CreateNewSlab();
        slabs[0].isMoving = false;
        slabs[0].transform.position = new Vector3(0, 0.1f, 0);
        
        
        //Destroy leftover pieces
        foreach (Transform piece in pieceHolder)
        {
            Destroy(piece.gameObject);
        }
        nextTargetPosition = new Vector3(0, 0f - (Constants.SLAB_HEIGHT / 2), 0);
        startButton.interactable = gameIsOver = false;
        cameraFollow.SetOffset(new Vector3(5, 1.5f, 5));
        // This second call spawns the first moving slab one step above the base, at y 0.3.
        CreateNewSlab();
        GameBase.Instance.StartTimer(false, 0f);
    }

    public float GetTargetFOV()
    {
        return cameraTargetFOV;
    }

    public void CreateNewSlab()
    {
        // Each new slab is placed one SLAB_HEIGHT (0.2) above the previous one.
        Vector3 targetLocation = new Vector3(0, Constants.SLAB_HEIGHT, 0);
        if (slabs.Count > 0)
        {
            nextTargetPosition = slabs[slabs.Count - 1].transform.position;
        }
        else
        {
            // With an empty stack the target is -0.1, so after the step below the first slab lands
            // at 0.1.
            nextTargetPosition = Vector3.zero;
            nextTargetPosition.y -= 0.1f;
        }


        nextTargetPosition += targetLocation;
        nextTargetMarker.transform.position = nextTargetPosition;
        GameObject go = Instantiate(slabPrefab, nextTargetPosition, Quaternion.identity, stackHolder);
        Slab slab = go.GetComponent<Slab>();
        if (slab != null)
        {
            slab.SetMoveDuration(moveDuration);
            // Slabs slide in along the sides in turn: +x, -z, -x, +z.
            go.GetComponent<Slab>().SetMoveDirection(nextTargetPosition, sides[currentSide]);
            go.GetComponent<Slab>().isMoving = true;
            if (slabs.Count > 0)
            {
                slab.SetBaseSlabReference(slabs[slabs.Count-1]);
                // A new slab copies the trimmed scale of the slab below, so the narrowing carries
                // up the tower.
                go.transform.localScale = slabs[slabs.Count - 1].transform.localScale;
            }
        }
        else
        {
            Debug.LogWarning("slab script not found");
        }
        slabs.Add(slab);
        currentSide++;
        if (currentSide >= sides.Length)
        {
            currentSide = 0;
        }

        // Each slab moves faster than the one before. Starting at 2 and losing 0.0075 per slab,
        // the 0.5 floor is reached after 200 slabs.
        moveDuration -= durationChange;
        if (moveDuration <= 0.5f)
        {
            moveDuration = 0.5f;
        }
    }

    

    public void GenerateBrokenPiece(Quaternion rot, Vector3 position, Vector3 scale, Color color)
    {
        GameObject piece = GameObject.CreatePrimitive(PrimitiveType.Cube);
        Renderer renderer = piece.GetComponent<Renderer>();
        Material mat = GetMaterialForPiece(color);
        piece.AddComponent<Rigidbody>();
        
        renderer.material = mat;
        piece.name = "Piece";
        piece.transform.parent = pieceHolder;
        piece.transform.rotation = rot;
        piece.transform.position = position;
        piece.transform.localScale = scale;
        StartCoroutine(AnimatePiece(piece));
    }

    
    private IEnumerator AnimatePiece(GameObject piece)
    {
        var rend = piece.GetComponent<Renderer>();
        // A piece waits 8 seconds of real time and then another 8 seconds that only count while
        // not paused. It then blinks with intervals that halve each time before it is destroyed.
        yield return new WaitForSeconds(8f);
        float waitToStartTimer = 0f;
        float waitToStartDuration = 8f;
        while (waitToStartTimer < waitToStartDuration)
        {
            if (!paused)
            {
                // smoothDeltaTime is used, so blink timing follows the smoothed frame time rather
                // than the exact time.
                waitToStartTimer += Time.smoothDeltaTime;
            }
            yield return null;
        }

        yield return StartCoroutine(AnimatePieceRendererUtility(rend, false, 1 / 8f));
        yield return StartCoroutine(AnimatePieceRendererUtility(rend, true, 1 / 8f));

        yield return StartCoroutine(AnimatePieceRendererUtility(rend, false, 1 / 16f));
        yield return StartCoroutine(AnimatePieceRendererUtility(rend, true, 1 / 16f));

        yield return StartCoroutine(AnimatePieceRendererUtility(rend, false, 1 / 32f));
        yield return StartCoroutine(AnimatePieceRendererUtility(rend, true, 1 / 32f));
        Destroy(piece);
    }

    IEnumerator AnimatePieceRendererUtility(Renderer rend, bool renderEnabled, float waitNeeded)
    {
        rend.enabled = renderEnabled;
        float waitNeededTimer = 0f;
        while (waitNeededTimer < waitNeeded)
        {
            if (!paused)
            {
                waitNeededTimer += Time.smoothDeltaTime;
            }
            yield return null;
        }
    }
    
    public void ShowHideStack()
    {
        stackVisible = !stackVisible;
        stackHolder.gameObject.SetActive(stackVisible);
    }
    public void ShowHidePieces()
    {
        piecesVisible = !piecesVisible;
        pieceHolder.gameObject.SetActive(piecesVisible);
    }
    public void TogglePiecesFall()
    {
        piecesBreak = !piecesBreak;
    }

    public void PlayGameOverSound()
    {
        if (SoundManager.Instance.IsSoundPlaying(UFO.ufoSound))
        {
            SoundManager.Instance.StopSound(UFO.ufoSound);
        }
        SoundManager.Instance.PlaySFXDuck(gameOverSound, 0.85f);
    }

    public void PlayAccuracySound()
    {
       // The streak count sets the pitch step, so consecutive good drops climb the scale.
        SoundManager.Instance.PlaySFXScale(accuracySound, accuracyCounter,  SoundManager.ScaleMode.Minor,1);
    }

    public void PlayAccuracyBonusSound()
    {
        SoundManager.Instance.PlaySFX(accuracyBonusSound, 1.0f);
        PlayAccuracySound();
        bonusesAchieved++;
    }

    private double GetNoteFrequency(float baseFreq, int st)
    {
        // Each semitone multiplies the frequency by this ratio, so 12 semitones double it. For
        // example, 440 at 12 gives 880.
        return baseFreq * Mathf.Pow(1.0594631f, st);
    }
    
    private double GetNoteRatio(float baseFreq, int semitones)
    {
        return GetNoteFrequency(baseFreq, semitones) / baseFreq;
    }

    public void ChangeDifficulty(int difficulty)
    {
        
    }

    public void ChangeLevel(int level)
    {
        
    }
#region IGame Interface

    public void GoToMenu()
    {
        HUDCanvas.gameObject.SetActive(false);
        started = false;
        for (int i = 0; i < slabs.Count; ++i)
        {
            Destroy(slabs[i].gameObject);
        }
        slabs.Clear();
        materialCollection.Clear();
        if (SoundManager.Instance.IsSoundPlaying(UFO.ufoSound))
            SoundManager.Instance.StopSound(UFO.ufoSound);
        GameBase.Instance.GoToInstructions();
        SoundManager.Instance.SetSFXDelayLevel(0f);
    }

    public void StartGame()
    {
        Debug.LogWarning("Start game");
        HUDCanvas.gameObject.SetActive(true);
        if (paused)
        {
            TogglePause();
        }
        GameBase.Instance.ChangeState(GameBase.InternalState.Gameplay);
        BeginBuilding();
    }

    public void LevelComplete()
    {
        // NOT IMPLEMENTED
    }

    public void NextLevel()
    {
        //NOT IMPLEMENTED
    }

    public string GetGameTitle()
    {
        return MCP.Text("games_title_game07_maintitle01");
    }

    public string GetGameDatabase()
    {
        return "platformplanet";
    }

    public string GetGameInstruction()
    {
        return MCP.Text("games_title_game07_bodytext01");
    }

    public int GetDifficulty()
    {
        return 0;
    }

    public List<string> GetDifficultyLabels()
    {
        //Just returning an empty list for no labels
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

    public int GetNumberOfLevels(int difficulty)
    {
        return GetNumberOfLevels();
    }

    public void Restart()
    {
        Debug.LogWarning("RESTART");
        GameBase.Instance.CleanUpGameOver();
        BeginBuilding();
    }

    public void ShowHideOptions(bool show)
    {
        SoundManager.Instance.PlaySFX(SoundManager.buttonClick, 1);
        devPanel.SetActive(show);
    }
    

    public void SetMinSpeed(string speed)
    {
        float minSpeed = minMoveDuration;
        if (!float.TryParse(minSpeedInput.text, out minSpeed))
        {
            minSpeed = minMoveDuration;
        }

        // Negative values typed into the panel are made positive.
        minSpeed = Mathf.Abs(minSpeed);
        Debug.Log("Min Speed changed: " + minSpeed);
        minMoveDuration = minSpeed;
    }
    public void SetStartSpeed(string speed)
    {
        float startSpeed = 2;
        if (!float.TryParse(startSpeedInput.text, out startSpeed))
        {
            startSpeed = 2;
        }

        startSpeed = Mathf.Abs(startSpeed);
        Debug.Log("Start Speed changed: " + startSpeed);
        startMoveDuration = startSpeed;
    }

    public void SetSpeedDelta(string delta)
    {
        float dur = 0.05f;
        if (!float.TryParse(speedDeltaInput.text, out dur))
        {
            dur = 0.05f;
        }

        dur = Mathf.Abs(dur);
        Debug.Log("Speed Delta Vhanged: " + dur);
        durationChange = dur;
    }

    public void SetMoveCurve(float curve)
    {
        Debug.Log("Move curve changed: " + moveCurveSlider.value);
        curveFactor = moveCurveSlider.value;
    }

    public void SetSmoothstep(bool smoothstep)
    {
        smoothStepMove = smoothStepToggle.isOn;
        moveCurveSlider.interactable = !smoothStepMove;
    }

    public void SetMagneticSnap(bool snap)
    {
        magneticSnap = magneticSnapToggle.isOn;
    }

    public void SetAccuracySteps(int steps)
    {
        int accSteps = 3;
        if (!int.TryParse(accuracyStepsInput.text, out accSteps))
        {
            accSteps = 3;
        }

        accSteps = Mathf.Abs(accSteps);
        Debug.Log("Bonus Steps Changed: " + accSteps);
        accuracyBonusSteps = accSteps;
    }
    public void SetBonusSize(float size)
    {
        Debug.Log("Bonus Size Changed: " + bonusSizeSlider.value);
        accuracyBonusScale = bonusSizeSlider.value;
    }
    public void SetColorSteps(int steps)
    {
        int steppies = 16;
        if(!int.TryParse(colorStepsInput.text, out steppies))
        {
            steppies = 16;
        }
        steppies = Mathf.Abs(steppies);
        Debug.Log("Color steps changed: " + steppies);
        colorSteps = steppies;
    }
    
    

    public void SetAccuracyThreshold(float f)
    {
        // The slider value is divided by ten. For example, 950 gives a threshold of 95.
        float thresh = accThreshInput.value/10f;
        Debug.Log("Accuracy Threshold Changed: " + thresh +"%");
        accuracyThreshold = thresh;
    }

    public bool HasStarted()
    {
        return started;
    }

    public int GetScore()
    {
        return (int)score;
    }

    public void OnDestroy()
    {
        if (SoundManager.Instance != null &&SoundManager.Instance.IsSoundPlaying(UFO.ufoSound))
        {
            SoundManager.Instance.StopSound(UFO.ufoSound);
        }
        materialCollection.Clear();
    }

    public void TogglePause()
    {
        // Pausing freezes saucers, slabs and piece physics together, and resuming releases them
        // together.
        paused = !paused;
        foreach (var ufo in ufos)
        {
            ufo.SetPaused(paused);
        }

        foreach (var slab in slabs)
        {
            slab.paused = paused;
        }

        if (paused)
        {
            if (SoundManager.Instance.IsSoundPlaying(UFO.ufoSound))
            {
                // The flag records whether the saucer sound was playing, so that resuming only
                // restarts a sound that was paused here.
                ufoSoundWasPlaying = true;
                SoundManager.Instance.PauseSound(UFO.ufoSound, true);
            }
        }
        else if(ufoSoundWasPlaying)
        {
            SoundManager.Instance.PauseSound(UFO.ufoSound, false);
        }

        Rigidbody[] rbs = pieceHolder.GetComponentsInChildren<Rigidbody>();
        foreach (var rb in rbs)
        {
            // Kinematic bodies stop falling while paused and continue with physics when unpaused.
            rb.isKinematic = paused;
        }
        
        
        if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
        {
            // TogglePause is passed back to the shared framework so its own resume control can
            // call this method.
            GameBase.Instance.ToggleGamePause(paused, TogglePause);
            
        }
        else
        {
            Debug.LogError("NO PAUSEY!!!!");
        }
    }

    public void CleanUp()
    {
        
    }

#endregion
}
