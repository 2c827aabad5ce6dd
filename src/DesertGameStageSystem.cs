using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DesertGameStageSystem : MonoBehaviour
{
    public DesertGame gameManager;
    public Transform reverseSign;

    int previousStageIndex = -1;
    int previousReverseStage = -1;
    int previousReverseStageChecked = 0;
    int reverseCounter = -1;
    private bool removingStage = false;

    string currentStage = "";

    List<LevelCubeCoord> coords = new List<LevelCubeCoord>();

    List<IEnumerator> stageGenerationAndRemovalProcesses = new List<IEnumerator>();
    List<IEnumerator> animateDesertStageObjectProcesses = new List<IEnumerator>();
    List<IEnumerator> removePickupOnCollisionProcesses = new List<IEnumerator>();

    int numberOfStagesGenerated = 0;

    public void ResetStageSystem()
    {
        removingStage = false;

        // Stop and forget every tracked coroutine so a restart leaves no animations or callbacks
        // running from the old run.
        for (var i = removePickupOnCollisionProcesses.Count - 1; i > -1; i--)
        {
            StopCoroutine(removePickupOnCollisionProcesses[i]);
        }
        removePickupOnCollisionProcesses.Clear();

        for (var i = animateDesertStageObjectProcesses.Count - 1; i > -1; i--)
        {
            StopCoroutine(animateDesertStageObjectProcesses[i]);
        }
        animateDesertStageObjectProcesses.Clear();

        for (var i = stageGenerationAndRemovalProcesses.Count - 1; i > -1; i--)
        {
            StopCoroutine(stageGenerationAndRemovalProcesses[i]);
        }
        stageGenerationAndRemovalProcesses.Clear();

        // Go back to the lowest difficulty collection, which matches the under-20-points tier in
        // Update.
        gameManager.SetStageCollectionID(2);

        previousStageIndex = -1;
        numberOfStagesGenerated = 0;
        previousReverseStage = -1;
        previousReverseStageChecked = 0;
        reverseCounter = -1;

        currentStage = "";
        coords.Clear();
    }

    private void Update()
    {
        if (gameManager.paused || !gameManager.started)
            return;

        if (Input.GetKeyDown(KeyCode.L) && MCP.isDebug)
        {
            LogLevel();
        }

        // A debug-forced collection overrides the score tiers every frame.
        if (gameManager.GetForceStageCollectionID() > 0 && MCP.isDebug)
        {
            gameManager.SetStageCollectionID(gameManager.GetForceStageCollectionID());
            return;
        }

        // Difficulty tiers from points: under 20 uses collection 2, 20 to 49 uses 4, 50 and over
        // uses 6. Each branch writes only when the ID differs, and returns so only one change
        // happens per frame.
        if (gameManager.GetPoints() >= 20 && gameManager.GetPoints() < 50 && gameManager.GetStageCollectionID() != 4)
        {
            gameManager.SetStageCollectionID(4);
            return;
        }
        
        if (gameManager.GetPoints() >= 50 && gameManager.GetStageCollectionID() != 6)
        {
            gameManager.SetStageCollectionID(6);
            return;
        }

        if (gameManager.GetPoints() < 20 && gameManager.GetStageCollectionID() != 2)
        {
            gameManager.SetStageCollectionID(2);
        }
    }

    void ReverseLogicProcess()
    {
        if(gameManager.GetPoints() > 40 || gameManager.IsReversalModeForced())
        {
            if (!gameManager.IsInReversalMode())
            {
                // A new reversal may start only when none has happened yet, or after a gap of more
                // than GetRandomReverseInRow stages (plus REVERSE_STAGES_WAIT unless reversal is forced) since the
                // last one.
                if (previousReverseStage == -1 || ((numberOfStagesGenerated - previousReverseStage) > (gameManager.IsReversalModeForced() ? gameManager.GetRandomReverseInRow() : gameManager.GetRandomReverseInRow() + DesertGame.REVERSE_STAGES_WAIT)))
                {
                    // Unless forced, there is a 50% chance per stage once the points are over 40.
                    if (SolriVioUtility.SimpleRandomChance(50f) || gameManager.IsReversalModeForced())
                    {
                        // Roll at most once per generated stage, so repeat calls for the same
                        // stage count do nothing.
                        if (previousReverseStageChecked != numberOfStagesGenerated)
                        {
                            gameManager.SetReversalMode(true);

                            // reverseCounter counts down one per new stage in
                            // RemoveCubesAndGenerateStage, and reversal ends when it reaches 0.
                            // While it is -1, no reversal is running.
                            reverseCounter = gameManager.IsReversalModeForced() ? 1 : gameManager.GetRandomReverseInRow();

                            if (!reverseSign.gameObject.activeInHierarchy)
                            {
                                reverseSign.gameObject.SetActive(true);
                                StartCoroutine(ReversalAlert(2f));
                            }

                            previousReverseStage = numberOfStagesGenerated;
                            previousReverseStageChecked = numberOfStagesGenerated;
                            return;
                        }
                    }

                    // A failed roll still marks this stage as checked, so the next chance comes
                    // with the next generated stage.
                    previousReverseStageChecked = numberOfStagesGenerated;
                }
            }
        }        
    }

    IEnumerator ReversalAlert(float speed = 1f)
    {
        var timer = 0f;
        // Skip the grow animation when the sign is already within 0.05 of full scale on every
        // axis.
        var isNear = Mathf.Abs(reverseSign.localScale.x - 1f) < 0.05f && Mathf.Abs(reverseSign.localScale.y - 1f) < 0.05f && Mathf.Abs(reverseSign.localScale.z - 1f) < 0.05f;

        while (!isNear)
        {
            if (!gameManager.paused)
            {
                timer += (Time.smoothDeltaTime * speed);

                reverseSign.transform.localScale = new Vector3(Mathf.SmoothStep(0f, 1f, timer), Mathf.SmoothStep(0f, 1f, timer), Mathf.SmoothStep(0f, 1f, timer));
            }

            isNear = timer > 1f;

            yield return null;
        }

        reverseSign.transform.localScale = new Vector3(1f, 1f, 1f);

        // Hold for 5 seconds of unpaused time at the given speed (2.5 s at speed 2) before the
        // coroutine ends.
        var timer2 = 0f;
        var isNear2 = false;

        while (!isNear2)
        {
            if (!gameManager.paused)
            {
                timer2 += (Time.smoothDeltaTime * speed);
            }

            isNear2 = timer2 > 5f;

            yield return null;
        }
    }

    IEnumerator ReversalAlertRemove(float speed = 1f)
    {
        var timer = 0f;
        var isNear = Mathf.Abs(reverseSign.localScale.x - 0f) < 0.05f && Mathf.Abs(reverseSign.localScale.y - 0f) < 0.05f && Mathf.Abs(reverseSign.localScale.z - 0f) < 0.05f;

        while (!isNear)
        {
            if (!gameManager.paused)
            {
                timer += (Time.smoothDeltaTime * speed);

                reverseSign.transform.localScale = new Vector3(Mathf.SmoothStep(1f, 0f, timer), Mathf.SmoothStep(1f, 0f, timer), Mathf.SmoothStep(1f, 0f, timer));
            }

            isNear = timer > 1f;

            yield return null;
        }

        reverseSign.transform.localScale = new Vector3(0f, 0f, 0f);
        reverseSign.gameObject.SetActive(false);
    }

    public void NoReversalSignNeeded()
    {
        reverseCounter = -1;

        StartCoroutine(ReversalAlertRemove(2f));
    }

    public void ReversalDebugCheck()
    {
        if(reverseCounter > 1)
        {
            reverseCounter = 1;
        }
    }

    public void NewStage()
    {
        RemoveCubesAndGenerateStage();
        
        gameManager.AddScoreIncrementProcess(0);
    }

    public void GenerateDesertRushStage()
    {
        var g = System.Guid.NewGuid();

        gameManager.ResetAllStageCubes();
        gameManager.ResetAllBadCubes();
        gameManager.ResetAllPickups();

        var forcedStageIndex = gameManager.GetForcedStageIndex();

        var stageCollectionIndex = gameManager.GetForceStageCollectionID() != -1 ? gameManager.GetForceStageCollectionID() : gameManager.GetStageCollectionID();
        var stageIndexToShow = 0;

        if (gameManager.IsForceRandom())
        {
            var stage = "";

            var startX = 0;
            var endX = 0;

            var forceRandomWidth = gameManager.GetForcedRandomWidth();

            // Forced width picks the column range [startX, endX). For example, width 3 gives
            // columns 3 to 5. Any other value leaves both at 0, so no columns are used and the
            // stage string stays empty.
            switch (forceRandomWidth)
            {
                case 1:
                {
                    startX = 3;
                    endX = 4;

                    break;
                }
                case 2:
                {
                    startX = 3;
                    endX = 5;

                    break;
                }
                case 3:
                {
                    startX = 3;
                    endX = 6;

                    break;
                }
                case 4:
                {
                    startX = 2;
                    endX = 6;

                    break;
                }
                case 5:
                {
                    startX = 1;
                    endX = 6;

                    break;
                }
            }

            for (int x = startX; x < endX; x++)
            {
                for (int y = 0; y < 4; y++)
                {
                    // Each cell in rows 0 to 3 gets a block with a 50% chance, written as "x,y"
                    // pairs joined by '|', which is the format ParseAndCreateDesertRushStage
                    // reads.
                    if (UnityEngine.Random.Range(0, 2) == 0)
                    {
                        if (string.IsNullOrEmpty(stage))
                        {
                            stage += x.ToString() + "," + y.ToString();
                        }
                        else
                        {
                            stage += ("|" + x.ToString() + "," + y.ToString());
                        }
                    }
                }
            }

            ParseAndCreateDesertRushStage(stage);
        }
        else
        {
            var nextStage = false;

            // The first stage and forced stages skip the repeat check. Otherwise re-roll until the
            // index differs from the last one, which never ends if the collection has only one
            // stage.
            if (previousStageIndex == -1 || forcedStageIndex != -1)
                nextStage = true;

            var randomStageIndex = UnityEngine.Random.Range(0, DesertGameStages.GetStagesCollection(stageCollectionIndex).Length);

            while (!nextStage)
            {
                randomStageIndex = UnityEngine.Random.Range(0, DesertGameStages.GetStagesCollection(stageCollectionIndex).Length);

                if (randomStageIndex != previousStageIndex)
                {
                    nextStage = true;
                }
            }

            previousStageIndex = randomStageIndex;

            // A forced index replaces the random pick for the stage shown, but previousStageIndex
            // still records the random one.
            stageIndexToShow = forcedStageIndex != -1 ? forcedStageIndex : randomStageIndex;

            ParseAndCreateDesertRushStage(DesertGameStages.GetStagesCollection(stageCollectionIndex)[stageIndexToShow]);
        }


        // Fill every cell of the 8x5 grid that has no stage cube with a bad cube at z 20. x maps
        // to -2.625 + 0.75x, so x 0 is at -2.625 and x 7 is at 2.625. y maps to 0.75y.
        for (var x = 0; x < 8; x++)
        {
            for (var y = 0; y < 5; y++)
            {
                if (!IsStageBlockAtLocation(x, y))
                {
                    var badCubeToPop = gameManager.GetBadCubeFromPool();

                    // The name is set before the null check, so an empty pool throws here before
                    // the error log is reached.
                    badCubeToPop.name = "BadCube~(" + x.ToString() + "," + y.ToString() + ")~" + System.Guid.NewGuid().ToString();

                    if (badCubeToPop != null)
                    {
                        var gx = -2.625f + (x * 0.75f);
                        var gy = 0.75f * y;

                        badCubeToPop.position = new Vector3(gx, gy, 20f);

                        badCubeToPop.gameObject.SetActive(true);
                    }
                    else
                    {
                        Debug.LogError("CAN'T SELECT MAGMA CUBE FROM POOL");
                    }
                }
            }
        }


        var possibleHoles = PathThatPlayerCanTake(currentStage);
        var holePosition = Vector3.zero;

        if (possibleHoles.Count > 0)
        {
            var textHole = "MAGMA CUBE REMOVAL POSSIBLES [" + g.ToString() + "]:";

            foreach (var possibleHole in possibleHoles)
            {
                textHole += possibleHole.position.ToString();
            }

            Debug.Log(textHole);

            // One path cell becomes the exit hole. Its bad cube is returned, and the next-stage
            // trigger sits 0.75 behind it while the wall-sound trigger sits 1.125 in front.
            var chosenHoleIndex = UnityEngine.Random.Range(0, possibleHoles.Count);

            holePosition = possibleHoles[chosenHoleIndex].position;

            gameManager.ResetBadCube(possibleHoles[chosenHoleIndex]);

            gameManager.nextStageCube.position = new Vector3(holePosition.x, holePosition.y, holePosition.z + 0.75f);
            gameManager.wallSoundTriggerCube.position = new Vector3(holePosition.x, holePosition.y, holePosition.z - 1.125f);
            gameManager.SetHasPlayedWallPassSound(false);

            // Remove the used cell so the player and pickups cannot land on the hole.
            possibleHoles.RemoveAt(possibleHoles.IndexOf(possibleHoles[chosenHoleIndex]));
        }

        var newPlayerPosition = Vector3.zero;

        if (possibleHoles.Count > 0)
        {
            var newPositionPossibleFound = false;
            var triedPositions = new HashSet<int>();

            // Keep re-rolling until some remaining path cell is between the min and max step
            // distance from the hole. If no cell qualifies, a random remaining cell is used.
            while (!newPositionPossibleFound && triedPositions.Count < possibleHoles.Count)
            {
                var potentialNewPosition = Random.Range(0, possibleHoles.Count);
                triedPositions.Add(potentialNewPosition);

                var spacesAway = NumberOfMovesAwayOnPath(holePosition, possibleHoles[potentialNewPosition].position);

                if (spacesAway >= gameManager.GetMinStepsAwayFromHole() && spacesAway <= gameManager.GetMaxStepsAwayFromHole())
                {
                    newPositionPossibleFound = true;

                    Debug.Log("SPACES AWAY FROM HOLE: " + spacesAway.ToString());

                    var textHole = "PLAYER LOCATIONS [" + g.ToString() + "]:";

                    foreach (var pl in possibleHoles)
                    {
                        textHole += pl.position.ToString();
                    }

                    Debug.Log(textHole);

                    newPlayerPosition = possibleHoles[potentialNewPosition].position;

                    possibleHoles.RemoveAt(possibleHoles.IndexOf(possibleHoles[potentialNewPosition]));
                }
            }

            if (!newPositionPossibleFound)
            {
                var fallbackPosition = Random.Range(0, possibleHoles.Count);
                newPlayerPosition = possibleHoles[fallbackPosition].position;
                possibleHoles.RemoveAt(fallbackPosition);
            }
        }

        // If the path is empty, the player goes to x 0, y 0. Only x and y change, and z is kept.
        gameManager.player.transform.position = new Vector3(newPlayerPosition.x, newPlayerPosition.y, gameManager.player.transform.position.z);
        gameManager.debugSystem.SetCurrentPositionText(gameManager.GetCoordIndexX(gameManager.player.transform.position.x), gameManager.GetCoordIndexY(gameManager.player.transform.position.y));

        // Pickup count is 0, 1 or 2, weighted 30/60/10.
        var numberOfpickups = SolriVioUtility.ObjectRandomChance<int>(new int[] { 0, 1, 2 }, new float[] { 30f, 60f, 10f });

        for (var p = 0; p < numberOfpickups; p++)
        {
            // Each pickup takes a distinct remaining path cell. There is no check that any cells
            // are left, so too few cells makes the index invalid.
            int pickupIndex = Random.Range(0, possibleHoles.Count);

            var possiblePickupTransform = possibleHoles[pickupIndex];

            var pickupToPop = gameManager.GetPickupFromPool();

            pickupToPop.name = "Pickup~(" + gameManager.GetCoordIndexX(possiblePickupTransform.position.x).ToString() + "," + gameManager.GetCoordIndexY(possiblePickupTransform.position.y).ToString() + ")~" + System.Guid.NewGuid().ToString();

            if (pickupToPop != null)
            {
                pickupToPop.position = new Vector3(possiblePickupTransform.position.x, possiblePickupTransform.position.y, 2f);
                pickupToPop.gameObject.SetActive(true);
            }
            else
            {
                Debug.LogError("CAN'T SELECT PICKUP FROM POOL");
            }

            possibleHoles.RemoveAt(possibleHoles.IndexOf(possibleHoles[pickupIndex]));
        }

        // Counted after placement, so the ReverseLogicProcess call after this generation compares
        // against the new count.
        numberOfStagesGenerated++;

        if(MCP.isDebug)
            gameManager.debugSystem.SetCurrentStageText(stageCollectionIndex, stageIndexToShow);

        CubesAppear();
    }

    void ParseAndCreateDesertRushStage(string desertRushStage)
    {
        // A 50% chance mirrors the pattern horizontally (x becomes 7 - x) unless a stage index is
        // forced. For example, x 2 becomes 5.
        var inverted = UnityEngine.Random.Range(0, 2);

        // A single pair with no '|' is handled on its own. An empty string reaches int.Parse and
        // throws.
        if (!desertRushStage.Contains("|"))
        {
            var pair = desertRushStage.Split(',');

            var coord = new LevelCubeCoord(inverted == 0 && gameManager.GetForcedStageIndex() == -1 ? 7 - int.Parse(pair[0]) : int.Parse(pair[0]), int.Parse(pair[1]));

            // coords only grows here and is cleared only in ResetStageSystem.
            coords.Add(coord);

            var stageCubeToPop = gameManager.GetStageCubeFromPool();

            if (stageCubeToPop != null)
            {
                stageCubeToPop.name = "StageCube~(" + coord.cx.ToString() + "," + coord.cy.ToString() + ")~" + System.Guid.NewGuid().ToString();

                var gx = -2.625f + (coord.cx * 0.75f);
                var gy = 0.75f * coord.cy;

                stageCubeToPop.position = new Vector3(gx, gy, 2f);
                stageCubeToPop.gameObject.SetActive(true);
            }
            else
            {
                Debug.LogError("CAN'T SELECT STAGE CUBE FROM POOL");
            }
        }
        else
        {
            var stages = desertRushStage.Split('|');

            foreach (var cube in stages)
            {
                var pair = cube.Split(',');

                var coord = new LevelCubeCoord(inverted == 0 && gameManager.GetForcedStageIndex() == -1 ? 7 - int.Parse(pair[0]) : int.Parse(pair[0]), int.Parse(pair[1]));

                coords.Add(coord);

                var stageCubeToPop = gameManager.GetStageCubeFromPool();

                if (stageCubeToPop != null)
                {
                    stageCubeToPop.name = "StageCube~(" + coord.cx.ToString() + "," + coord.cy.ToString() + ")~" + System.Guid.NewGuid().ToString();

                    var gx = -2.625f + (coord.cx * 0.75f);
                    var gy = 0.75f * coord.cy;

                    stageCubeToPop.position = new Vector3(gx, gy, 2f);
                    stageCubeToPop.gameObject.SetActive(true);
                }
                else
                {
                    Debug.LogError("CAN'T SELECT STAGE CUBE FROM POOL");
                }
            }
        }

        // Keep the unmirrored string. It is used only for logging the path.
        currentStage = desertRushStage;
    }

    void LogLevel()
    {
        var count = 0;
        var inPlayString = "";

        foreach (var cube in gameManager.GetInPlayStageCubes())
        {
            if (count == 0)
            {
                inPlayString += gameManager.GetCoordIndexX(cube.position.x).ToString() + "," + gameManager.GetCoordIndexY(cube.position.y).ToString();
            }
            else
            {
                inPlayString += ("|" + gameManager.GetCoordIndexX(cube.position.x).ToString() + "," + gameManager.GetCoordIndexY(cube.position.y).ToString());
            }
            
            count++;
        }

        Debug.Log("LEVEL: " + inPlayString);
    }

    public void RemoveCubesAndGenerateStage()
    {
        // removingStage stays true until the last bad cube's animation finishes and the callback
        // clears it.
        removingStage = true;

        var inPlayStageCubes = gameManager.GetInPlayStageCubes();
        
        //REMOVE STAGE CUBES

        for (int b = 0; b < gameManager.GetInPlayStageCubes().Count; b++)
        {
            IEnumerator desertStageProcess = AnimateDesertStageObject(inPlayStageCubes[b], inPlayStageCubes[b].localScale, Vector3.zero);
            StartCoroutine(desertStageProcess);
            AddToAnimateDesertStageProcesses(desertStageProcess);
        }

        //REMOVE PLAYER

        IEnumerator playerDesertStageProcess = AnimateDesertStageObject(gameManager.player.transform, gameManager.player.transform.localScale, Vector3.zero);
        StartCoroutine(playerDesertStageProcess);
        AddToAnimateDesertStageProcesses(playerDesertStageProcess);

        //REMOVE PICKUPS

        var cachedPickups = gameManager.GetInPlayPickups();

        for (int p = 0; p < cachedPickups.Count; p++)
        {
            IEnumerator desertStageProcess = AnimateDesertStageObject(cachedPickups[p], cachedPickups[p].localScale, Vector3.zero);
            StartCoroutine(desertStageProcess);
            AddToAnimateDesertStageProcesses(desertStageProcess);
        }

        //REMOVE BAD CUBES

        var cachedBadCubes = gameManager.GetInPlayBadCubes();

        for (int b = 0; b < cachedBadCubes.Count; b++)
        {
            // The last bad cube's animation carries the callback that clears the pools, builds the
            // next stage, and advances the reversal state. If there are no bad cubes, nothing is
            // regenerated and removingStage stays true.
            if (b == gameManager.GetInPlayBadCubes().Count - 1)
            {
                IEnumerator lastDesertStageProcess = AnimateDesertStageObject(cachedBadCubes[b], cachedBadCubes[b].localScale, Vector3.zero, 1f, () =>
                {
                    gameManager.ResetAllStageCubes();
                    gameManager.ResetAllBadCubes();
                    gameManager.ResetAllPickups();

                    // A dead player gets no new stage, but the reversal countdown below still
                    // runs.
                    if (!gameManager.player.dead)
                        GenerateDesertRushStage();

                    // Forced reversal never counts down, so it stays on.
                    if (reverseCounter > 0 && !gameManager.IsReversalModeForced())
                        reverseCounter--;

                    if (reverseCounter == 0 && gameManager.IsInReversalMode())
                    {
                        gameManager.SetReversalMode(false);
                        gameManager.ChangeRandomReverseInRow();
                        NoReversalSignNeeded();
                    }

                    // Only try a new reversal when none is pending or running.
                    if (reverseCounter == -1)
                        ReverseLogicProcess();

                    removingStage = false;
                });
                StartCoroutine(lastDesertStageProcess);
                AddToAnimateDesertStageProcesses(lastDesertStageProcess);
            }
            else
            {
                IEnumerator desertStageProcess = AnimateDesertStageObject(cachedBadCubes[b], cachedBadCubes[b].localScale, Vector3.zero);
                StartCoroutine(desertStageProcess);
                AddToAnimateDesertStageProcesses(desertStageProcess);
            }
        }
    }

    public void RemoveBadCubes()
    {
        var cachedBadCubes = gameManager.GetInPlayBadCubes();

        for (int b = 0; b < cachedBadCubes.Count; b++)
        {
            if (b == gameManager.GetInPlayBadCubes().Count - 1)
            {
                StartCoroutine(AnimateDesertStageObject(cachedBadCubes[b], cachedBadCubes[b].localScale, Vector3.zero, 1f, () =>
                {
                    gameManager.ResetAllBadCubes();
                }));
            }
            else
            {
                StartCoroutine(AnimateDesertStageObject(cachedBadCubes[b], cachedBadCubes[b].localScale, Vector3.zero));
            }
        }
    }

    public void RemovePlayer(float speed = 1f)
    {
        StartCoroutine(AnimateDesertStageObject(gameManager.player.transform, gameManager.player.transform.localScale, Vector3.zero, speed));
    }

    void CubesAppear()
    {
        // The player starts at zero scale so it grows in with the cubes.
        gameManager.player.transform.localScale = Vector3.zero;

        var inPlayStageCubes = gameManager.GetInPlayStageCubes();

        for (int b = 0; b < inPlayStageCubes.Count; b++)
        {
            IEnumerator desertStageProcess = AnimateDesertStageObject(inPlayStageCubes[b], inPlayStageCubes[b].localScale, new Vector3(0.75f, 0.75f, 0.75f));
            StartCoroutine(desertStageProcess);
            AddToAnimateDesertStageProcesses(desertStageProcess);
        }

        IEnumerator playerDesertStageProcess = AnimateDesertStageObject(gameManager.player.transform, gameManager.player.transform.localScale, new Vector3(0.75f, 0.75f, 0.75f));
        StartCoroutine(playerDesertStageProcess);
        AddToAnimateDesertStageProcesses(playerDesertStageProcess);

        var cachedPickups = gameManager.GetInPlayPickups();

        for (int p = 0; p < cachedPickups.Count; p++)
        {
            // Pickups grow to a flat 0.65 x 0.05 x 0.65 shape, not a cube.
            IEnumerator desertStageProcess = AnimateDesertStageObject(cachedPickups[p], cachedPickups[p].localScale, new Vector3(0.65f, 0.05f, 0.65f));
            StartCoroutine(desertStageProcess);
            AddToAnimateDesertStageProcesses(desertStageProcess);
        }

        var cachedCubes = gameManager.GetInPlayBadCubes();

        for (int b = 0; b < cachedCubes.Count; b++)
        {
            IEnumerator desertStageProcess = AnimateDesertStageObject(cachedCubes[b], cachedCubes[b].localScale, new Vector3(0.75f, 0.75f, 0.75f));
            StartCoroutine(desertStageProcess);
            AddToAnimateDesertStageProcesses(desertStageProcess);
        }
    }

    public IEnumerator AnimateDesertStageObject(Transform desertObject, Vector3 moveFrom, Vector3 moveTo, float speed = 1f, System.Action afterAnimation = null)
    {
        var abort = false;

        var timer = 0f;
        var startScale = moveFrom;
        // Skip the animation when the object already sits within 0.05 of the target on every axis.
        // The callback still runs in that case.
        var isNear = Mathf.Abs(desertObject.localScale.x - moveTo.x) < 0.05f && Mathf.Abs(desertObject.localScale.y - moveTo.y) < 0.05f && Mathf.Abs(desertObject.localScale.z - moveTo.z) < 0.05f;

        while (!isNear && desertObject != null)
        {
            if (!gameManager.paused)
            {
                timer += (Time.smoothDeltaTime * speed);

                if(desertObject != null)
                    desertObject.transform.localScale = new Vector3(Mathf.SmoothStep(startScale.x, moveTo.x, timer), Mathf.SmoothStep(startScale.y, moveTo.y, timer), Mathf.SmoothStep(startScale.z, moveTo.z, timer));
            }

            // An object that goes inactive, or a restart, ends the animation at zero scale without
            // running the callback.
            if (!desertObject.gameObject.activeInHierarchy || gameManager.gameRestarting)
            {
                abort = true;
                Debug.Log("ABORTING DESERT STAGE OBJECT ANIMATION DECISION - " + desertObject.name+ " - RESTARTING OR INACTIVE");
                // Pushing the timer past 1 ends the loop on this frame.
                timer = 2f;
            }

            isNear = timer > 1f;
            yield return null;
        }

        if (abort)
        {
            Debug.Log("ABORTING DESERT STAGE OBJECT ANIMATION - " + desertObject.name + " - RESTARTING OR INACTIVE");
            desertObject.transform.localScale = Vector3.zero;
            yield break;
        }

        // Snap to the exact target, since SmoothStep stops at whatever the last frame's timer
        // gave.
        if (desertObject != null && desertObject.gameObject.activeInHierarchy)
        {
            desertObject.transform.localScale = moveTo;
        }

        afterAnimation?.Invoke();
    }

    /// <summary>
    /// Same as AnimateDesertStageObject, but with a second tween from moveTo to moveTo2. An abort
    /// in either phase skips the callback.
    /// </summary>
    public IEnumerator AnimateDesertStageObjectTwoStage(Transform desertObject, Vector3 moveFrom, Vector3 moveTo, Vector3 moveTo2, float speed = 1f, System.Action afterAnimation = null)
    {
        bool abort = false;

        var timer = 0f;
        var startScale = moveFrom;
        var isNear = Mathf.Abs(desertObject.localScale.x - moveTo.x) < 0.05f && Mathf.Abs(desertObject.localScale.y - moveTo.y) < 0.05f && Mathf.Abs(desertObject.localScale.z - moveTo.z) < 0.05f;

        while (!isNear && desertObject != null)
        {
            if (!gameManager.paused)
            {
                timer += (Time.smoothDeltaTime * speed);

                if (desertObject != null)
                    desertObject.transform.localScale = new Vector3(Mathf.SmoothStep(startScale.x, moveTo.x, timer), Mathf.SmoothStep(startScale.y, moveTo.y, timer), Mathf.SmoothStep(startScale.z, moveTo.z, timer));
            }

            if (!desertObject.gameObject.activeInHierarchy || gameManager.gameRestarting)
            {
                abort = true;
                Debug.Log("ABORTING DESERT STAGE OBJECT ANIMATION 2 STAGE 1 DECISION - " + desertObject.name + " - RESTARTING OR INACTIVE");
                timer = 2f;
            }

            isNear = timer > 1f;
            yield return null;
        }

        if (abort)
        {
            Debug.Log("ABORTING DESERT STAGE OBJECT ANIMATION 2 STAGE 1 - " + desertObject.name + " - RESTARTING OR INACTIVE");
            desertObject.transform.localScale = Vector3.zero;
            yield break;
        }

        if (desertObject != null && desertObject.gameObject.activeInHierarchy)
        {
            desertObject.transform.localScale = moveTo;
        }

        abort = false;

        timer = 0f;
        startScale = moveTo;
        isNear = Mathf.Abs(desertObject.localScale.x - moveTo2.x) < 0.05f && Mathf.Abs(desertObject.localScale.y - moveTo2.y) < 0.05f && Mathf.Abs(desertObject.localScale.z - moveTo2.z) < 0.05f;

        while (!isNear && desertObject != null)
        {
            if (!gameManager.paused)
            {
                timer += (Time.smoothDeltaTime * speed);
                
                if (desertObject != null)
                    desertObject.transform.localScale = new Vector3(Mathf.SmoothStep(startScale.x, moveTo2.x, timer), Mathf.SmoothStep(startScale.y, moveTo2.y, timer), Mathf.SmoothStep(startScale.z, moveTo2.z, timer));
            }

            if (!desertObject.gameObject.activeInHierarchy || gameManager.gameRestarting)
            {
                abort = true;
                Debug.Log("ABORTING DESERT STAGE OBJECT ANIMATION 2 STAGE 2 DECISION - " + desertObject.name + " - RESTARTING OR INACTIVE");
                timer = 2f;
            }

            isNear = timer > 1f;
            yield return null;
        }

        if (abort)
        {
            Debug.Log("ABORTING DESERT STAGE OBJECT ANIMATION 2 STAGE 2 - " + desertObject.name + " - RESTARTING OR INACTIVE");
            desertObject.transform.localScale = Vector3.zero;
            yield break;
        }

        if (desertObject != null && desertObject.gameObject.activeInHierarchy)
        {
            desertObject.transform.localScale = moveTo2;
        }

        afterAnimation?.Invoke();
    }

    public void AddToAnimateDesertStageProcesses(IEnumerator process)
    {
        animateDesertStageObjectProcesses.Add(process);
    }

    public void AddToStageGenerationAndRemovalProcesses(IEnumerator process)
    {
        stageGenerationAndRemovalProcesses.Add(process);
    }

    public void AddToRemovePickupCollisionProcesses(IEnumerator process)
    {
        removePickupOnCollisionProcesses.Add(process);
    }

    bool ShouldPlaceBadCube(int x, int y)
    {
        var place = true;

        foreach (var coord in coords)
        {
            if (coord.cx == x && coord.cy == y)
            {
                place = false;
                break;
            }
        }

        return place;
    }

    public bool IsStageBlockAtLocation(int x, int y)
    {
        return GetStageBlockAtLocation(x, y) != null;
    }

    public bool IsBadBlockAtLocation(int x, int y)
    {
        return GetBadBlockAtLocation(x, y) != null;
    }

    /// <summary>
    /// Grid match goes through GetCoordIndexX/Y on world position, so cubes must sit on the 0.75
    /// grid set at placement.
    /// </summary>
    public Transform GetStageBlockAtLocation(int x, int y)
    {
        Transform block = null;

        foreach (var stageBlock in gameManager.GetInPlayStageCubes())
        {
            if (gameManager.GetCoordIndexX(stageBlock.position.x) == x && gameManager.GetCoordIndexY(stageBlock.position.y) == y)
            {
                block = stageBlock;
                break;
            }
        }
        
        return block;
    }

    public Transform GetBadBlockAtLocation(int x, int y)
    {
        Transform block = null;

        foreach (var stageBlock in gameManager.GetInPlayBadCubes())
        {
            if (gameManager.GetCoordIndexX(stageBlock.position.x) == x && gameManager.GetCoordIndexY(stageBlock.position.y) == y)
            {
                block = stageBlock;
                break;
            }
        }

        return block;
    }

    public bool LaneEmpty(int x)
    {
        bool empty = true;

        for (int i = 0; i < 5; i++)
        {
            if (IsStageBlockAtLocation(x, i))
            {
                empty = false;
                break;
            }
        }

        return empty;
    }

    /// <summary>
    /// True if any stage cube is above row y in lane x. Row 4 is the top, so it always gives false
    /// there.
    /// </summary>
    public bool AnyAbove(int x, int y)
    {
        bool any = false;

        if (y != 4)
        {
            for (int i = y + 1; i < 5; i++)
            {
                if (IsStageBlockAtLocation(x, i))
                {
                    any = true;
                    break;
                }
            }
        }

        return any;
    }

    /// <summary>
    /// True if any cell below row y in lane x has no stage cube. Row 0 gives false.
    /// </summary>
    public bool AnyHoleBelow(int x, int y)
    {
        bool any = false;

        if (y == 0)
        {
            any = false;
        }
        else
        {
            for (int i = y - 1; i >= 0; i--)
            {
                if (IsStageBlockAtLocation(x, i) == false)
                {
                    any = true;
                    break;
                }
            }
        }

        return any;
    }

    /// <summary>
    /// Returns -1 when the lane has no stage cubes.
    /// </summary>
    public int HighestCubeInLane(int x)
    {
        int highest = -1;

        for (int i = 0; i < 5; i++)
        {
            if (IsStageBlockAtLocation(x, i))
            {
                highest = i;
            }
        }

        return highest;
    }

    List<Transform> PathThatPlayerCanTake(string currentStage)
    {
        List<Transform> transformStops = new List<Transform>();

        Debug.Log("PATH FOR CURRENT LEVEL: " + currentStage);

        var startHighestCubeInLane = HighestCubeInLane(0);
        var highestCubeInLane7 = HighestCubeInLane(7);

        int x = 7;
        int y = highestCubeInLane7 == -1 ? 0 : highestCubeInLane7 + 1;

        string coordText = "PATH: ";

        coordText += "(" + x.ToString() + ", " + y.ToString() + ")";

        transformStops.Add(GetBadBlockAtLocation(x, y));

        int steps = 0;

        // Walk from the right lane (x 7) one cell above its highest stage cube, toward the cell
        // above lane 0's highest cube (or row 0 if that lane is empty). Each stop is looked up
        // among bad cubes, so the list holds the wall cubes the player would pass in front of.
        while ((x != 0 || y != (startHighestCubeInLane == -1 ? 0 : startHighestCubeInLane + 1)))
        {
            // The walk gives up after 21 steps or once x or y goes negative, so a shape the rules
            // cannot cross still ends with a partial path instead of looping forever.
            if (steps > 20 || x < 0 || y < 0)
                break;

            // Step rules in priority order: climb onto a block to the left when the cell above it
            // is free; rise in place when the left column is two high; drop down-left off a ledge;
            // drop straight down beside a wall on the right; otherwise move left.
            // NumberOfMovesAwayOnPath repeats these rules and must stay in step with them.
            if (IsStageBlockAtLocation(x - 1, y) && !IsStageBlockAtLocation(x - 1, y + 1))
            {
                x -= 1;
                y += 1;
            }
            else if(IsStageBlockAtLocation(x - 1, y) && IsStageBlockAtLocation(x - 1, y + 1))
            {
                y += 1;
            }
            else if (IsStageBlockAtLocation(x, y - 1) && !IsStageBlockAtLocation(x - 1, y - 1) && !IsStageBlockAtLocation(x - 1, y) && y > 0)
            {
                x -= 1;
                y -= 1;
            }
            else if (IsStageBlockAtLocation(x + 1, y) && !IsStageBlockAtLocation(x, y - 1) && y > 0)
            {
                y -= 1;
            }
            else
            {
                x -= 1;
            }

            // A stop with no bad cube at that cell adds null to the list, and the hole and player
            // placement below use the entries without a null check.
            transformStops.Add(GetBadBlockAtLocation(x, y));

            coordText += "(" + x.ToString() + ", " + y.ToString() + ")";
            steps++;
        }

        Debug.Log(coordText);

        return transformStops;
    }
    

    int NumberOfMovesAwayOnPath(Vector3 holePosition, Vector3 newPlayerPosition)
    {
        var holeX = gameManager.GetCoordIndexX(holePosition.x);
        var holeY = gameManager.GetCoordIndexY(holePosition.y);
        var playerX = gameManager.GetCoordIndexX(newPlayerPosition.x);
        var playerY = gameManager.GetCoordIndexY(newPlayerPosition.y);

        var mX = 0;
        var mY = 0;
        var eX = 0;
        var eY = 0;

        // Order the two points so the walk starts from the one further right (or, in the same
        // lane, from the lower one) and moves left with the same rules as PathThatPlayerCanTake.
        if(holeX > playerX)
        {
            mX = holeX;
            mY = holeY;
            eX = playerX;
            eY = playerY;
        }
        else if (holeX < playerX)
        {
            mX = playerX;
            mY = playerY;
            eX = holeX;
            eY = holeY;
        }
        else if (holeX == playerX)
        {
            if (holeY > playerY)
            {
                mX = playerX;
                mY = playerY;
                eX = holeX;
                eY = holeY;
            }
            else if (holeY < playerY)
            {
                mX = holeX;
                mY = holeY;
                eX = playerX;
                eY = playerY;
            }            
        }

        int total = 0;

        // If the walk never lands exactly on the end cell, it stops after 21 steps, so distances
        // are capped at about 21.
        while ((mX != eX || mY != eY))
        {
            if (total > 20 || mX < 0 || mY < 0)
                break;

            if (IsStageBlockAtLocation(mX - 1, mY) && !IsStageBlockAtLocation(mX - 1, mY + 1))
            {
                mX -= 1;
                mY += 1;
            }
            else if (IsStageBlockAtLocation(mX - 1, mY) && IsStageBlockAtLocation(mX - 1, mY + 1))
            {
                mY += 1;
            }
            else if (IsStageBlockAtLocation(mX, mY - 1) && !IsStageBlockAtLocation(mX - 1, mY - 1) && !IsStageBlockAtLocation(mX - 1, mY) && mY > 0)
            {
                mX -= 1;
                mY -= 1;
            }
            else if (IsStageBlockAtLocation(mX + 1, mY) && !IsStageBlockAtLocation(mX, mY - 1) && mY > 0)
            {
                mY -= 1;
            }
            else
            {
                mX -= 1;
            }
            
            total++;
        }

        return total;
    }

    public bool IsRemovingStage()
    {
        return removingStage;
    }

    public class LevelCubeCoord
    {
        public int cx;
        public int cy;

        public LevelCubeCoord(int cubeX, int cubeY)
        {
            cx = cubeX;
            cy = cubeY;
        }
    }
}
