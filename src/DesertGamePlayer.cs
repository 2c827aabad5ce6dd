using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DesertGamePlayer : MonoBehaviour {

    public DesertGame gameManager;
    public Sprite happySprite;
    public Sprite unhappySprite;
    public Sprite scaredSprite;

    public bool dead;

    private Transform face;
    private Vector3 startingPositionForMove = Vector3.zero;
    private Vector3 startingPositionForMove2nd = Vector3.zero;
    private bool moving;

    private bool needToGoUpButNotOver;
    private bool needToGoUpAndOver;
    private bool needToGoDownButNotOver;
    private bool needToGoDownAndOver;

    private bool leftTriggered;
    private bool rightTriggered;

    private float moveTimer;

    private bool allowedToMove = true;
    private Vector3 scaleCheckForMovement = Vector3.zero;

    private Vector3 facePosition;

    private int badCubeCollisionCount;

    private PlayerState state;
    private FaceState faceState;
    private Coroutine scaredFaceChangeCo;

    public enum FaceState {
        Happy = 0, 
        Unhappy = 1, 
        Scared = 2
    }

    public enum PlayerState {
        Alive = 0,
        Dead = 1
    }

    void Start () {
        face = transform.Find("Face");
        facePosition = face.localPosition;
    }

    public void ResetPlayer() {
        dead = false;
        state = PlayerState.Alive;
        scaleCheckForMovement = Vector3.zero;
        leftTriggered = false;
        rightTriggered = false;
        if (scaredFaceChangeCo != null) {
            StopCoroutine(scaredFaceChangeCo);
            scaredFaceChangeCo = null;
        }
        HappyFace();
        moveTimer = 0f;
        moving = false;
        badCubeCollisionCount = 0;
        transform.localEulerAngles = Vector3.zero;
        startingPositionForMove = Vector3.zero;
        startingPositionForMove2nd = Vector3.zero;
        transform.GetComponent<BoxCollider>().enabled = true;
    }

    void Update() {
        Vector3 previousScale = new Vector3(scaleCheckForMovement.x, scaleCheckForMovement.y, scaleCheckForMovement.z);
        scaleCheckForMovement = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
        // Movement is allowed only when the scale matched last frame's on all three axes, so input
        // waits while a scale animation runs. The first frame after ResetPlayer compares against
        // zero and blocks input for that one frame.
        SetAllowedToMove(Mathf.Approximately(scaleCheckForMovement.x, previousScale.x) && Mathf.Approximately(scaleCheckForMovement.y, previousScale.y) && Mathf.Approximately(scaleCheckForMovement.z, previousScale.z));

        // Nothing here runs while paused, including a roll already in progress, so moveTimer and
        // the roll resume where they stopped.
        if (!gameManager.paused == true) {
            if (faceState == FaceState.Scared) {
                // Jitters the face by up to 0.03 units on x and y each frame around the stored
                // rest position, which HappyFace restores.
                face.localPosition = facePosition + new Vector3(Random.Range(0f, 0.03f), Random.Range(0f, 0.03f), 0f);
            }
            if (gameManager.started && allowedToMove) {
                // The editor always takes the desktop path, even when the build target is mobile.
                if (BuildID.IsDesktopBuild() || BuildID.IsUnityEditor()) {
                    DesktopMovementCheck();
                } else if (BuildID.IsMobileBuild() && !BuildID.IsUnityEditor()) {
                    MobileMovementCheck();
                }
            }
            //	Is Moving
            if (leftTriggered || rightTriggered) {
                // Exactly one of the four need flags, or none of them, is set by
                // TypeOfMovementCheck before a roll starts. The branch order decides which
                // animation plays.
                if (needToGoUpButNotOver) {
                    if (moveTimer < gameManager.GetPlayerRotateTime()) {
                        //	Get initial position for move
                        if (!moving) {
                            startingPositionForMove = transform.position;
                            moving = true;
                        }
                        //	Perform spin and movement
                        moveTimer = moveTimer + Time.smoothDeltaTime;
                        // The roll spins to 362 degrees rather than 360, and the end branch snaps
                        // rotation back to identity. The progress fraction is moveTimer divided by
                        // the rotate time and can pass 1 on the last frame, which SmoothStep
                        // clamps.
                        transform.localEulerAngles = new Vector3(Mathf.SmoothStep(0f, 362f, moveTimer * (1f / gameManager.GetPlayerRotateTime())), 0f, 0f);
                        transform.position = new Vector3(startingPositionForMove.x, Mathf.SmoothStep(startingPositionForMove.y, (startingPositionForMove.y + 0.75f), moveTimer * (1f / gameManager.GetPlayerRotateTime())), 2f);
                    } else {
                        //	Reset transform values and set new coords for current position
                        transform.position = new Vector3(startingPositionForMove.x, (startingPositionForMove.y + 0.75f), 2f);
                        // Every finish branch snaps to the exact target and resets all move state
                        // before clearing the triggers. Grid checks use Mathf.Approximately
                        // against multiples of 0.75, so leftover drift would break them.
                        gameManager.debugSystem.SetCurrentPositionText(gameManager.GetCoordIndexX(transform.position.x), gameManager.GetCoordIndexY(transform.position.y));
                        leftTriggered = false;
                        rightTriggered = false;
                        needToGoUpButNotOver = false;
                        moving = false;
                        moveTimer = 0f;
                        transform.rotation = Quaternion.identity;
                    }
                } else if (needToGoUpAndOver) {
                    // This two-part move climbs 0.75 during the first half of the rotate time and
                    // then slides 0.75 sideways during the second half.
                    if (moveTimer < gameManager.GetPlayerRotateTime() * 0.5f) {
                        //	Get initial position for move
                        if (!moving) {
                            startingPositionForMove = transform.position;
                            moving = true;
                        }
                        //	Perform spin and movement
                        moveTimer = moveTimer + Time.smoothDeltaTime;
                        transform.localEulerAngles = new Vector3(-Mathf.SmoothStep(0f, 362f, moveTimer * (1f / (gameManager.GetPlayerRotateTime() * 0.5f))), 0f, 0f);
                        transform.position = new Vector3(startingPositionForMove.x, Mathf.SmoothStep(startingPositionForMove.y, (startingPositionForMove.y + 0.75f), moveTimer * (1f / (gameManager.GetPlayerRotateTime() * 0.5f))), 2f);
                    } else if (moveTimer < gameManager.GetPlayerRotateTime() && moveTimer > gameManager.GetPlayerRotateTime() * 0.5f) {
                        // Vector3.zero marks the second half as not yet begun. It must be reset to
                        // zero when the move finishes, or the next two-part move reuses a stale
                        // start point.
                        if (startingPositionForMove2nd == Vector3.zero) {
                            transform.position = new Vector3(startingPositionForMove.x, (startingPositionForMove.y + 0.75f), 2f);
                            gameManager.debugSystem.SetCurrentPositionText(gameManager.GetCoordIndexX(transform.position.x), gameManager.GetCoordIndexY(transform.position.y));
                            transform.rotation = Quaternion.identity;
                            startingPositionForMove2nd = transform.position;
                        }
                        moveTimer = moveTimer + Time.smoothDeltaTime;
                        transform.localEulerAngles = new Vector3(0f, Mathf.SmoothStep(0f, 362f, moveTimer * (1f / gameManager.GetPlayerRotateTime())), 0f);
                        // The sideways half uses progress over the full rotate time, which starts
                        // at about 0.5. SmoothStep(0.5) is the midpoint, so this half covers only
                        // the second half of the horizontal ease.
                        transform.position = new Vector3(Mathf.SmoothStep(startingPositionForMove2nd.x, startingPositionForMove2nd.x + ((leftTriggered == true ? -1 : 1) * 0.75f), moveTimer * (1f / gameManager.GetPlayerRotateTime())), startingPositionForMove2nd.y, 2f);
                    } else {
                        //	Reset transform values and set new coords for current position
                        transform.position = new Vector3(startingPositionForMove2nd.x + ((leftTriggered == true ? -1 : 1) * 0.75f), startingPositionForMove2nd.y, 2f);
                        gameManager.debugSystem.SetCurrentPositionText(gameManager.GetCoordIndexX(transform.position.x), gameManager.GetCoordIndexY(transform.position.y));
                        leftTriggered = false;
                        rightTriggered = false;
                        needToGoUpAndOver = false;
                        moving = false;
                        moveTimer = 0f;
                        transform.rotation = Quaternion.identity;
                        startingPositionForMove2nd = Vector3.zero;
                    }
                } else if (needToGoDownButNotOver) {
                    if (moveTimer < gameManager.GetPlayerRotateTime()) {
                        //	Get initial position for move
                        if (!moving) {
                            startingPositionForMove = transform.position;
                            moving = true;
                        }
                        //	Perform spin and movement
                        moveTimer = moveTimer + Time.smoothDeltaTime;
                        transform.localEulerAngles = new Vector3(-Mathf.SmoothStep(0f, 362f, moveTimer * (1f / gameManager.GetPlayerRotateTime())), 0f, 0f);
                        transform.position = new Vector3(startingPositionForMove.x, Mathf.SmoothStep(startingPositionForMove.y, (startingPositionForMove.y - 0.75f), moveTimer * (1f / gameManager.GetPlayerRotateTime())), 2f);
                    } else {
                        //	Reset transform values and set new coords for current position
                        transform.position = new Vector3(startingPositionForMove.x, (startingPositionForMove.y - 0.75f), 2f);
                        gameManager.debugSystem.SetCurrentPositionText(gameManager.GetCoordIndexX(transform.position.x), gameManager.GetCoordIndexY(transform.position.y));
                        leftTriggered = false;
                        rightTriggered = false;
                        needToGoDownButNotOver = false;
                        moving = false;
                        moveTimer = 0f;
                        transform.rotation = Quaternion.identity;
                    }
                } else if (needToGoDownAndOver) {
                    // This mirrors the climb: the first half slides sideways, then the second half
                    // drops 0.75.
                    if (moveTimer < gameManager.GetPlayerRotateTime() / 2) {
                        //	Get initial position for move
                        if (!moving) {
                            startingPositionForMove = transform.position;
                            moving = true;
                        }
                        //	Perform spin and movement
                        moveTimer = moveTimer + Time.smoothDeltaTime;
                        transform.localEulerAngles = new Vector3(0f, Mathf.SmoothStep(0f, 362f, moveTimer * (1f / (gameManager.GetPlayerRotateTime() * 0.5f))), 0f);
                        transform.position = new Vector3(Mathf.SmoothStep(startingPositionForMove.x, startingPositionForMove.x + ((leftTriggered == true ? -1 : 1) * 0.75f), moveTimer * (1f / (gameManager.GetPlayerRotateTime() * 0.5f))), startingPositionForMove.y, 2f);
                    } else if (moveTimer < gameManager.GetPlayerRotateTime() && moveTimer > gameManager.GetPlayerRotateTime() * 0.5f) {
                        if (startingPositionForMove2nd == Vector3.zero) {
                            transform.position = new Vector3(startingPositionForMove.x + ((leftTriggered == true ? -1 : 1) * 0.75f), startingPositionForMove.y, 2f);
                            gameManager.debugSystem.SetCurrentPositionText(gameManager.GetCoordIndexX(transform.position.x), gameManager.GetCoordIndexY(transform.position.y));
                            transform.rotation = Quaternion.identity;
                            startingPositionForMove2nd = transform.position;
                        }
                        moveTimer = moveTimer + Time.smoothDeltaTime;
                        transform.localEulerAngles = new Vector3(-Mathf.SmoothStep(0f, 362f, moveTimer * (1f / gameManager.GetPlayerRotateTime())), 0f, 0f);
                        // The drop eases from startingPositionForMove.y over half the rotate time.
                        // Progress here is already past 1, so SmoothStep clamps and the piece sits
                        // at the lowered height.
                        transform.position = new Vector3(startingPositionForMove2nd.x, Mathf.SmoothStep(startingPositionForMove.y, (startingPositionForMove.y - 0.75f), moveTimer * (1f / (gameManager.GetPlayerRotateTime() * 0.5f))), 2f);
                    } else {
                        //	Reset transform values and set new coords for current position
                        transform.position = new Vector3(startingPositionForMove2nd.x, (startingPositionForMove2nd.y - 0.75f), 2f);
                        gameManager.debugSystem.SetCurrentPositionText(gameManager.GetCoordIndexX(transform.position.x), gameManager.GetCoordIndexY(transform.position.y));
                        leftTriggered = false;
                        rightTriggered = false;
                        needToGoDownAndOver = false;
                        moving = false;
                        moveTimer = 0f;
                        transform.rotation = Quaternion.identity;
                        startingPositionForMove2nd = Vector3.zero;
                    }
                } else {
                    // With no need flag set, the piece only rolls one cell, 0.75 units, sideways
                    // at the same height.
                    if (moveTimer < gameManager.GetPlayerRotateTime()) {
                        //	Get initial position for move
                        if (!moving) {
                            startingPositionForMove = transform.position;
                            moving = true;
                        }
                        //	Perform spin and movement
                        moveTimer = moveTimer + Time.smoothDeltaTime;
                        transform.localEulerAngles = new Vector3(0f, Mathf.SmoothStep(0f, 362f, moveTimer * (1f / gameManager.GetPlayerRotateTime())), 0f);
                        transform.position = new Vector3(Mathf.SmoothStep(startingPositionForMove.x, startingPositionForMove.x + ((leftTriggered == true ? -1 : 1) * 0.75f), moveTimer * (1f / gameManager.GetPlayerRotateTime())), startingPositionForMove.y, 2f);
                    } else {
                        //	Reset transform values and set new coords for current position
                        transform.position = new Vector3(startingPositionForMove.x + ((leftTriggered == true ? -1 : 1) * 0.75f), startingPositionForMove.y, 2f);
                        gameManager.debugSystem.SetCurrentPositionText(gameManager.GetCoordIndexX(transform.position.x), gameManager.GetCoordIndexY(transform.position.y));
                        leftTriggered = false;
                        rightTriggered = false;
                        moving = false;
                        moveTimer = 0f;
                        transform.rotation = Quaternion.identity;
                    }
                }
            }
        }
    }

    private void DesktopMovementCheck() {
        if (state != PlayerState.Dead) {
            // New input is ignored until the current roll finishes and clears moving.
            if (!moving) {
                // Pressing both opposite keys cancels out. A and the arrow keys are checked
                // separately, so A plus RightArrow triggers both calls in the same frame.
                if ((Input.GetKey(KeyCode.A) && !Input.GetKey(KeyCode.D)) || (Input.GetKey(KeyCode.LeftArrow) && !Input.GetKey(KeyCode.RightArrow))) {
                    // Reversal mode swaps the directions on both desktop and mobile.
                    if (!gameManager.IsInReversalMode()) {
                        MoveLeft();
                    } else {
                        MoveRight();
                    }
                }
                if ((Input.GetKey(KeyCode.D) && !Input.GetKey(KeyCode.A)) || (Input.GetKey(KeyCode.RightArrow) && !Input.GetKey(KeyCode.LeftArrow))) {
                    if (!gameManager.IsInReversalMode()) {
                        MoveRight();
                    } else {
                        MoveLeft();
                    }
                }
            }
        }
    }

    private void MobileMovementCheck() {
        if (state != PlayerState.Dead) {
            if (!moving) {
                if (Input.touchCount > 0) {
                    Vector2 touchPos = Input.touches[0].position;
                    /*	Disable movement if in corners of screen */
                    if ((touchPos.x < 64 && touchPos.y > Screen.height - 64) || (touchPos.x > Screen.width - 64 && touchPos.y > Screen.height - 64)) {
                        return;
                    }
                    // Only the first touch counts. The left half of the viewport means left.
                    if (Camera.main.ScreenToViewportPoint(new Vector3(touchPos.x, touchPos.y, 0f)).x < 0.5) {
                        if (!gameManager.IsInReversalMode()) {
                            MoveLeft();
                        } else {
                            MoveRight();
                        }
                    } else {
                        if (!gameManager.IsInReversalMode()) {
                            MoveRight();
                        } else {
                            MoveLeft();
                        }
                    }
                }
            }
        }
    }

    private void MoveLeft() {
        // Index (0,0) is the bottom-left edge. A move that is refused plays no sound and sets no
        // trigger.
        if(gameManager.GetCoordIndexY(transform.position.y) == 0 && gameManager.GetCoordIndexX(transform.position.x) == 0) {
            return;
        }
        gameManager.PlayMoveSound();
        leftTriggered = true;
        TypeOfMovementCheck(true);
        // Trigger and flags are set before moveTimer is zeroed, so Update starts the chosen roll
        // on the next frame.
        moveTimer = 0f;
    }

    private void MoveRight() {
        // The right edge is index 7 on the bottom row only. Higher rows have no bounds check here.
        if (gameManager.GetCoordIndexY(transform.position.y) == 0 && gameManager.GetCoordIndexX(transform.position.x) == 7) {
            return;
        }
        gameManager.PlayMoveSound();
        rightTriggered = true;
        TypeOfMovementCheck(false);
        moveTimer = 0f;
    }

    /// <summary>
    /// direction is true for left. The checks run in priority order and return at the first match,
    /// so reordering them changes which move wins.
    /// </summary>
    private void TypeOfMovementCheck(bool direction) {
        needToGoUpAndOver = false;
        needToGoUpButNotOver = false;
        needToGoDownAndOver = false;
        needToGoDownButNotOver = false;
        int yIndex = gameManager.GetCoordIndexY(transform.position.y);

        if (yIndex > 0) {
            // The piece drops while moving over when it is on a raised row with empty sides and no
            // cubes diagonally below, or when it is standing on a cube with nothing beside it or
            // diagonally below in the direction of travel.
            if ((NoneToSide(direction) && NoneToSide(!direction) && !OneToSideAndBelow(direction) && !OneToSideAndBelow(!direction)) || 
                (OneBelow() && NoneToSide(direction) && !OneToSideAndBelow(direction))) {
                needToGoDownAndOver = true;
                return;
            }
        }
        if (yIndex > 0) {
            // A cube behind, none ahead and none below means the piece sinks in place.
            if (OneToSide(!direction) && !OneToSide(direction) && !OneBelow()) {
                needToGoDownButNotOver = true;
                return;
            }
        }
        if (yIndex == 0) {
            // When the next cell and the cell above it are both filled, the piece only climbs in
            // place and does not move sideways.
            if (OneToSideAndOneAbove(direction)) {
                needToGoUpButNotOver = true;
                return;
            }
        }

        if (yIndex > 0) {
            if (OneToSideAndOneAbove(direction)) {
                needToGoUpButNotOver = true;
                return;
            }
        }

        // A single cube ahead with open space above means the piece climbs onto it.
        if ((yIndex == 0 && OneToSide(direction) && !OneToSideAndOneAbove(direction)) || (yIndex > 0 && OneToSide(direction) && !OneToSideAndOneAbove(direction)) || (yIndex > 0 && OneToSide(direction) && OneToSide(!direction))) {
            needToGoUpAndOver = true;
            return;
        }
        if (yIndex == 0) {
            if (NoneToSide(direction)) {
                needToGoUpAndOver = false;
                needToGoUpButNotOver = false;
                needToGoDownAndOver = false;
                needToGoDownButNotOver = false;
                return;
            }
        }
    }

    /// <summary>
    /// Cube lookups match on approximate x and y at 0.75-unit spacing, and each call scans every
    /// in-play cube.
    /// </summary>
    private bool NoneToSide(bool left) {
        bool nothing = true;

        foreach (Transform cube in gameManager.GetInPlayStageCubes()) {
            if (Mathf.Approximately(cube.position.x, transform.position.x + (left ? -1 : 1) * 0.75f) && Mathf.Approximately(cube.position.y, transform.position.y)) {
                nothing = false;
                break;
            }
        }

        return nothing;
    }

    private bool OneToSide(bool left) {
        bool cubePresent = false;

        foreach (Transform cube in gameManager.GetInPlayStageCubes()) {
            if (Mathf.Approximately(cube.position.x, transform.position.x + (left ? -1 : 1) * 0.75f) && Mathf.Approximately(cube.position.y, transform.position.y)) {
                cubePresent = true;
                break;
            }
        }

        return cubePresent;
    }

    private bool OneBelow() {
        bool cubePresent = false;

        foreach (Transform cube in gameManager.GetInPlayStageCubes()) {
            if (Mathf.Approximately(cube.position.x, transform.position.x) && Mathf.Approximately(cube.position.y, transform.position.y - 0.75f)) {
                cubePresent = true;
                break;
            }
        }

        return cubePresent;
    }

    /// <summary>
    /// The result is true only when both the side cell and the cell above it hold cubes. The loop
    /// does not stop early because it needs both matches.
    /// </summary>
    private bool OneToSideAndOneAbove(bool left) {
        bool initialCondition = false;
        bool satisfiedCondition = false;

        foreach (Transform cube in gameManager.GetInPlayStageCubes()) {
            if (Mathf.Approximately(cube.position.x, transform.position.x + (left ? -1 : 1) * 0.75f)) {
                if (Mathf.Approximately(cube.position.y, transform.position.y + 0.75f)) {
                    satisfiedCondition = true;
                } else if (Mathf.Approximately(cube.position.y, transform.position.y)) {
                    initialCondition = true;
                }
            }
        }

        return initialCondition && satisfiedCondition;
    }

    private bool OneToSideAndBelow(bool left) {
        bool satisfied = false;

        foreach (Transform cube in gameManager.GetInPlayStageCubes()) {
            if (Mathf.Approximately(cube.position.x, transform.position.x + (left ? -1 : 1) * 0.75f) && Mathf.Approximately(cube.position.y, transform.position.y - 0.75f)) {
                satisfied = true;
            }
        }

        return satisfied;
    }

    void OnCollisionEnter(Collision collision) {
    }

    void OnTriggerEnter(Collider collision) {
        if (collision.transform.name.Contains("BadCube")) {
            badCubeCollisionCount = badCubeCollisionCount + 1;
        }

        // Skipped while a stage is being removed, so one touch cannot queue a second new stage.
        if (collision.transform.name.Contains("NextStageCube") && !gameManager.stageSystem.IsRemovingStage()) {
            Debug.Log("COMPLETED STAGE");
            gameManager.PlayPlayerSuccessSound();
            gameManager.stageSystem.NewStage();
        }



        if (collision.transform.name.Contains("Pickup")) {
            gameManager.AddScoreIncrementProcess(1);
            Transform drops = Instantiate(Resources.Load<Transform>("Games/DesertRush/Prefabs/WaterDrops"));
            drops.name = "WaterDrops";
            drops.position = collision.transform.position;
            gameManager.AddParticleEffect(drops);
            IEnumerator co = RemovePickupOnCollision(collision.transform);
            StartCoroutine(co);
            // The coroutine is also handed to the stage system, presumably so it can be stopped if
            // the stage is cleared.
            gameManager.stageSystem.AddToRemovePickupCollisionProcesses(co);
            gameManager.PlayPickupCollectSound();
        }

        if (collision.transform.name.Contains("WallSoundTriggerCube")) {
            if (!gameManager.HasPlayedWallPassSound()) {
                gameManager.PlayWallPassSound();
                gameManager.SetHasPlayedWallPassSound(true);
                ScaredFace();
            }
        }
        // The check is for exactly 1, so death fires once, on the first hazard contact. The
        // collider is then disabled to stop further triggers.
        if (badCubeCollisionCount == 1) {
            gameManager.DeathTriggered();
            transform.GetComponent<BoxCollider>().enabled = false;
        }
    }

    public void BreakUp() {
        for (int pI = 0; pI < 5; pI++) {
            Transform drops = Instantiate(Resources.Load<Transform>("Games/DesertRush/Prefabs/GreenCubes"));
            drops.name = "GreenCubes";
            drops.position = transform.position;
            gameManager.AddParticleEffect(drops);
        }
    }

    private IEnumerator RemovePickupOnCollision(Transform pickupToBeReset) {
        // The collider is disabled first so the pickup cannot score twice while it animates.
        pickupToBeReset.GetComponent<BoxCollider>().enabled = false;
        if (!pickupToBeReset.gameObject.activeInHierarchy || gameManager.gameRestarting) {
            yield break;
        }
        System.Action callback = delegate { 
            gameManager.ResetPickup(pickupToBeReset);
        };
        // The pickup swells by 0.2 on x and z, then shrinks to zero over 2 seconds, and the
        // callback resets it.
        IEnumerator co = gameManager.stageSystem.AnimateDesertStageObjectTwoStage(pickupToBeReset, pickupToBeReset.localScale, new Vector3(pickupToBeReset.localScale.x + 0.2f, pickupToBeReset.localScale.y, pickupToBeReset.localScale.z + 0.2f), Vector3.zero, 2f, callback);
        StartCoroutine(co);
        gameManager.stageSystem.AddToAnimateDesertStageProcesses(co);
    }

    public bool IsDead() {
        return dead;
    }

    public void SetDeath(bool death) {
        dead = death;
    }

    public bool IsAllowedToMove() {
        return allowedToMove;
    }

    public void SetAllowedToMove(bool allowed) {
        allowedToMove = allowed;
    }

    public void DeathTriggeredState() {
        state = PlayerState.Dead;
        UnhappyFace();
    }

    public Transform GetFace() {
        return face;
    }

    public FaceState GetFaceState() {
        return faceState;
    }

    public void SetFaceState(FaceState value) {
        faceState = value;
    }

    /*	Face States */
    public void HappyFace() {
        face.localPosition = facePosition;
        if (scaredFaceChangeCo != null) {
            StopCoroutine(scaredFaceChangeCo);
            scaredFaceChangeCo = null;
        }
        face.GetComponent<SpriteRenderer>().sprite = happySprite;
        faceState = FaceState.Happy;
    }

    public void UnhappyFace() {
        if (scaredFaceChangeCo != null) {
            StopCoroutine(scaredFaceChangeCo);
            scaredFaceChangeCo = null;
        }
        face.GetComponent<SpriteRenderer>().sprite = unhappySprite;
        faceState = FaceState.Unhappy;
    }

    public void ScaredFace() {
        if (scaredFaceChangeCo != null) {
            StopCoroutine(scaredFaceChangeCo);
            scaredFaceChangeCo = null;
        }
        face.GetComponent<SpriteRenderer>().sprite = scaredSprite;
        faceState = FaceState.Scared;
        scaredFaceChangeCo = StartCoroutine(ScaredTransitionBack(2f));
    }

    IEnumerator ScaredTransitionBack(float wait) {
        var isNear = false;
        var timer = 0.0F;
        // The timer only advances when the game is not paused, and death stops the loop without
        // restoring the happy face.
        while (!isNear) {
            if (dead) {
                break;
            } 
            if (!gameManager.paused) {
                timer += Time.smoothDeltaTime;
            }
            isNear = timer > wait;
            yield return null;
        }
        if (!dead) {
            HappyFace();
        }
        // The handle is cleared so the next face change does not stop a coroutine that has already
        // finished.
        scaredFaceChangeCo = null;
    }
}
