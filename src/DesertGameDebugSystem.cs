using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Debug panel that edits live DesertGame tuning values; each Change method parses its field and on
/// any parse failure logs and falls back to the matching Reset.
/// </summary>
public class DesertGameDebugSystem : MonoBehaviour
{
    public DesertGame gameManager;
    public Transform debugButton;
    public Transform debugPanel;
    public TMP_InputField playerRotateTimeField;
    public TMP_InputField startWallSpeedField;
    public TMP_InputField maxWallSpeedField;
    public TMP_InputField pointsField;
    public TMP_InputField minStepsFromHoleField;
    public TMP_InputField maxStepsFromHoleField;
    public TMP_Dropdown forceStageDropdown;
    public TextMeshProUGUI reversalForceToggleText;
    public TextMeshProUGUI moverDesertToggleText;
    public Transform stageDisplay;
    public Transform prevForceStageButton;
    public Transform nextForceStageButton;
    public TextMeshProUGUI currentStageText;
    public TextMeshProUGUI currentPositionText;

    private float backupPlayerRotateTime;
    private float backupStartWallSpeed;
    private float backupMaxWallSpeed;
    private int backupMaxStepsFromHole;
    private int backupMinStepsFromHole;

    /// <summary>
    /// Backups are captured once here, so every Reset restores the values the game had at startup,
    /// not the last valid edit.
    /// </summary>
    private void Start()
    {
        this.backupPlayerRotateTime = this.gameManager.GetPlayerRotateTime();
        this.backupStartWallSpeed = this.gameManager.GetStartWallSpeed();
        this.backupMaxWallSpeed = this.gameManager.GetMaxWallSpeed();
        this.backupMinStepsFromHole = this.gameManager.GetMinStepsAwayFromHole();
        this.backupMaxStepsFromHole = this.gameManager.GetMaxStepsAwayFromHole();

        this.playerRotateTimeField.text = this.backupPlayerRotateTime.ToString();
        this.startWallSpeedField.text = this.backupStartWallSpeed.ToString();
        this.maxWallSpeedField.text = this.backupMaxWallSpeed.ToString();
        this.pointsField.text = this.gameManager.GetPoints().ToString();
        this.minStepsFromHoleField.text = this.backupMinStepsFromHole.ToString();
        this.maxStepsFromHoleField.text = this.backupMaxStepsFromHole.ToString();

        // Option 0 is assumed to be "None"; Update and ResetForceStageSelection treat index 0 as
        // the unforced state.
        List<string> options = DesertGameStages.GetOptionsForAllStages();
        this.forceStageDropdown.AddOptions(options);
        this.forceStageDropdown.value = 0;
    }

    void Update()
    {
        // Debug widgets show only while a run is active, the player is alive and MCP.isDebug is
        // set.
        if (this.gameManager.started)
        {
            this.debugButton.gameObject.SetActive(!this.gameManager.player.dead && MCP.isDebug);
            this.currentStageText.gameObject.SetActive(!this.gameManager.player.dead && MCP.isDebug);
            this.currentPositionText.gameObject.SetActive(!this.gameManager.player.dead && MCP.isDebug);
        }
        else
        {
            this.debugButton.gameObject.SetActive(false);
            this.currentStageText.gameObject.SetActive(false);
            this.currentPositionText.gameObject.SetActive(false);
        }

        // Hides the arrow that would step past either end of the dropdown, so value-- and value++
        // stay in range.
        if (this.forceStageDropdown.value == 0)
        {
            this.prevForceStageButton.gameObject.SetActive(false);
            this.nextForceStageButton.gameObject.SetActive(true);
        }
        else if (this.forceStageDropdown.value == (this.forceStageDropdown.options.Count - 1))
        {
            this.prevForceStageButton.gameObject.SetActive(true);
            this.nextForceStageButton.gameObject.SetActive(false);
        }
        else
        {
            this.prevForceStageButton.gameObject.SetActive(true);
            this.nextForceStageButton.gameObject.SetActive(true);
        }
    }

    public void ToggleDebug()
    {
        // Toggles the panel and the game pause together, so the panel being open and the game
        // being paused stay in step.
        this.debugPanel.gameObject.SetActive(!this.debugPanel.gameObject.activeInHierarchy);
        this.pointsField.text = this.gameManager.GetPoints().ToString();
        this.gameManager.TogglePauseDebug();
    }

    public void SetCurrentStageText(int stageCollectionID, int stageIndex)
    {
        // Text is only written while visible; stageIndex is shown one-based, e.g. index 0 prints
        // "Stage 1".
        if (this.currentStageText.gameObject.activeInHierarchy)
        {
            this.currentStageText.text = $"Current Stage: \nWidth {stageCollectionID}, Stage {(stageIndex + 1)}";
        }
    }

    public void SetCurrentPositionText(int coordX, int corrdY)
    {
        if (this.currentPositionText.gameObject.activeInHierarchy)
        {
            this.currentPositionText.text = $"Player Pos: ({coordX.ToString()},{corrdY.ToString()})";
        }
    }

    public void ChangePlayerRotateTime()
    {
        try
        {
            this.gameManager.SetPlayerRotateTime(float.Parse(this.playerRotateTimeField.text));
        }
        catch (System.Exception e)
        {
            MCP.Log("ChangePlayerRotateTime: " + e.Message + ", STACK TRACE: " + e.StackTrace, 1);
            this.ResetPlayerRotateTime();
        }
    }

    public void ResetPlayerRotateTime()
    {
        this.playerRotateTimeField.text = this.backupPlayerRotateTime.ToString();
        this.gameManager.SetPlayerRotateTime(this.backupPlayerRotateTime);
    }

    public void ChangeStartWallSpeed()
    {
        try
        {
            this.gameManager.SetStartWallSpeed(float.Parse(this.startWallSpeedField.text));
        }
        catch (System.Exception e)
        {
            MCP.Log("ChangeStartWallSpeed: " + e.Message + ", STACK TRACE: " + e.StackTrace, 1);
            this.ResetStartWallSpeed();
        }
    }

    public void ResetStartWallSpeed()
    {
        this.startWallSpeedField.text = this.backupStartWallSpeed.ToString();
        this.gameManager.SetStartWallSpeed(this.backupStartWallSpeed);
    }

    public void ChangeMaxWallSpeed()
    {
        try
        {
            this.gameManager.SetMaxWallSpeed(float.Parse(this.maxWallSpeedField.text));
        }
        catch (System.Exception e)
        {
            MCP.Log("ChangeMaxWallSpeed: " + e.Message + ", STACK TRACE: " + e.StackTrace, 1);
            this.ResetMaxWallSpeed();
        }
    }

    public void ResetMaxWallSpeed()
    {
        this.maxWallSpeedField.text = this.backupMaxWallSpeed.ToString();
        this.gameManager.SetMaxWallSpeed(this.backupMaxWallSpeed);
    }

    public void ChangePoints()
    {
        try
        {
            // Scores below 1 are raised to 1, so 0 or -5 both become 1; ResetPoints also uses 1
            // rather than a backup.
            int pointsValue = int.Parse(this.pointsField.text);
            if (pointsValue < 1) pointsValue = 1;
            this.gameManager.SetScoreFromDebug(pointsValue);
        }
        catch (System.Exception e)
        {
            MCP.Log("ChangePoints: " + e.Message + ", STACK TRACE: " + e.StackTrace, 1);
            this.ResetPoints();
        }
    }

    public void ResetPoints()
    {
        this.gameManager.SetScoreFromDebug(1);
        this.pointsField.text = this.gameManager.GetPoints().ToString();
    }

    public void ChangeMinStepsFromHole()
    {
        try
        {
            int minStepsFromHoleValue = int.Parse(this.minStepsFromHoleField.text);
            // Zero or negative means a reset to the startup value, not a clamp like ChangePoints
            // uses.
            if (minStepsFromHoleValue <= 0) this.ResetMinStepsFromHole();
            else
                this.gameManager.SetMinStepsAwayFromHole(int.Parse(this.minStepsFromHoleField.text));
        }
        catch (System.Exception e)
        {
            MCP.Log("ChangeMinStepsFromHole: " + e.Message + ", STACK TRACE: " + e.StackTrace, 1);
            this.ResetMinStepsFromHole();
        }
    }

    public void ResetMinStepsFromHole()
    {
        this.gameManager.SetMinStepsAwayFromHole(this.backupMinStepsFromHole);
        this.minStepsFromHoleField.text = this.gameManager.GetMinStepsAwayFromHole().ToString();
    }

    public void ChangeMaxStepsFromHole()
    {
        try
        {
            int maxStepsFromHoleValue = int.Parse(this.maxStepsFromHoleField.text);
            if (maxStepsFromHoleValue <= 0) this.ResetMaxStepsFromHole();
            else
                this.gameManager.SetMaxStepsAwayFromHole(int.Parse(this.maxStepsFromHoleField.text));
        }
        catch (System.Exception e)
        {
            MCP.Log("ChangeMaxStepsFromHole: " + e.Message + ", STACK TRACE: " + e.StackTrace, 1);
            this.ResetMaxStepsFromHole();
        }
    }

    public void ResetMaxStepsFromHole()
    {
        this.gameManager.SetMaxStepsAwayFromHole(this.backupMaxStepsFromHole);
        this.maxStepsFromHoleField.text = this.gameManager.GetMaxStepsAwayFromHole().ToString();
    }

    public void ChangeForceStageSelection()
    {
        // Parses the caption text rather than the index, so option labels must keep the "N Wide |
        // M" shape, with M one-based.
        string selectedOption = this.forceStageDropdown.captionText.text;

        Transform debugBlockDisplay = this.stageDisplay.Find("BlockDisplay");

        // Clears the previous layout before either branch, so choosing "None" leaves the display
        // empty.
        for (int c = 0; c < debugBlockDisplay.childCount; c++)
        {
            Destroy(debugBlockDisplay.GetChild(c).gameObject);
        }

        if (selectedOption == "None")
        {
            this.gameManager.SetForceStageCollectionID(-1);
            this.gameManager.SetForcedStageIndex(-1);
        }
        else
        {
            // Example: "4 Wide | 3" becomes "4Wide|3", giving collection ID 4 and stage index 2.
            string clearedSpace = selectedOption.Replace(" ", "");
            string[] selectedOptions = clearedSpace.Split('|');
            this.gameManager.SetForceStageCollectionID(int.Parse(selectedOptions[0].Replace("Wide", "")));
            this.gameManager.SetForcedStageIndex(int.Parse(selectedOptions[1]) - 1);

            string stageModel = DesertGameStages.GetStagesCollection(this.gameManager.GetForceStageCollectionID())[this.gameManager.GetForcedStageIndex()];

            // Draws a fixed 8 by 4 grid; j is the x coordinate 0..7 and i the y coordinate 0..3.
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    Transform debugBlockGO = Instantiate(Resources.Load<Transform>($"Games/DesertRush/Prefabs/DebugBlock"), debugBlockDisplay);
                    debugBlockGO.name = $"DebugBlock({j.ToString()},{i.ToString()})";
                    debugBlockGO.Find("CoordText").GetComponent<TextMeshProUGUI>().text = $"({j.ToString()},{i.ToString()})";

                    // Plain substring test on "x,y"; a cell is marked red when that text appears
                    // anywhere in the stage string.
                    if (stageModel.Contains(j.ToString() + "," + i.ToString()))
                        debugBlockGO.GetComponent<Image>().color = Color.red;
                    else
                        debugBlockGO.GetComponent<Image>().color = Color.black;
                }
            }
        }
    }

    public void PreviousOptionForForceStageDropdown()
    {
        // Changing value by script raises the dropdown's change event as well, which may call
        // ChangeForceStageSelection a second time.
        this.forceStageDropdown.value--;
        this.ChangeForceStageSelection();
    }

    public void NextOptionForForceStageDropdown()
    {
        this.forceStageDropdown.value++;
        this.ChangeForceStageSelection();
    }

    /// <summary>
    /// Does not clear the block display; only the forced IDs and dropdown are reset.
    /// </summary>
    public void ResetForceStageSelection()
    {
        this.forceStageDropdown.value = 0;
        this.gameManager.SetForceStageCollectionID(-1);
        this.gameManager.SetForcedStageIndex(-1);
    }

    public void ToggleReversalModeForce()
    {
        this.gameManager.SetReversalModeForced(!this.gameManager.IsReversalModeForced());
        // Lets the stage system react right after the flag flips, before the label is updated.
        this.gameManager.stageSystem.ReversalDebugCheck();

        // The label names the action the next press will take, so it reads OFF while forcing is
        // on.
        if (this.gameManager.IsReversalModeForced())
        {
            this.reversalForceToggleText.text = "REVERSAL FORCE OFF";
        }
        else
        {
            this.reversalForceToggleText.text = "REVERSAL FORCE ON";
        }
    }

    public void ResetForceReversalMode()
    {
        this.gameManager.SetReversalModeForced(false);
        this.reversalForceToggleText.text = "REVERSAL FORCE ON";
    }

    public void ToggleShouldMoveDesert()
    {
        this.gameManager.SetMoveDesert(!this.gameManager.ShouldMoveDesert());

        // Same convention as the reversal label: it shows the next action, not the current state.
        if (this.gameManager.ShouldMoveDesert())
        {
            this.moverDesertToggleText.text = "MOVE DESERT OFF";
        }
        else
        {
            this.moverDesertToggleText.text = "MOVE DESERT ON";
        }
    }

    public void ResetShouldMoveDesert()
    {
        this.gameManager.SetMoveDesert(false);
        this.moverDesertToggleText.text = "MOVE DESERT ON";
    }

    /// <summary>
    /// Order matters only in that each Reset writes both the field text and the game value
    /// independently.
    /// </summary>
    public void ResetAll()
    {
        this.ResetPlayerRotateTime();
        this.ResetStartWallSpeed();
        this.ResetMaxWallSpeed();
        this.ResetPoints();
        this.ResetForceStageSelection();
        this.ResetForceReversalMode();
        this.ResetShouldMoveDesert();
        this.ResetMinStepsFromHole();
        this.ResetMaxStepsFromHole();
    }
}
