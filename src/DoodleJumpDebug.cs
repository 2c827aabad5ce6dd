/*
 * Runs a debug panel for tuning the game live. Start reads the game's movement, dead-zone and
 * platform-count settings as backups and fills the input fields with them. Each Change method
 * parses its field and passes the value to the game. On any exception it logs the error and calls
 * the matching Reset, which rewrites the field and restores the backup in the game. Update shows
 * or hides the debug widgets on every frame, and the Add methods spawn items near the player
 * through the spawn system.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DoodleJumpDebug : MonoBehaviour
{
    public DoodleJumpGame gameManager;

    public Transform debugButton;
    public Transform debugPanel;

    public TMP_InputField desktopMovementField;
    public TMP_InputField mobileMovementField;
    public TMP_InputField accelerometerDeadzoneField;
    public TMP_InputField pointsOffsetField;
    public TMP_InputField minNumberOfPlatformsField;
    public TMP_InputField maxNumberOfPlatformsField;
    public TMP_InputField minNumberOfAdditionalBrokenPlatformsField;
    public TMP_InputField maxNumberOfAdditionalBrokenPlatformsField;
    public TMP_Dropdown enemyDropdown;
  
    public TextMeshProUGUI tiltText;
    public TextMeshProUGUI velocityText;
    public TextMeshProUGUI movementForceAppliedText;

    /// <summary>
    /// These are captured once in Start. Every Reset method returns to the values in effect at that
    /// moment, not to any later ones.
    /// </summary>
    float backupDesktopMovement;
    float backupMobileMovement;
    float backupAccelerometerDeadzone;
    int backupMobileMovementLogic;
    int backupMinNumberOfPlatforms;
    int backupMaxNumberOfPlatforms;
    int backupMinNumberOfAdditionalBrokenPlatforms;
    int backupMaxNumberOfAdditionalBrokenPlatforms;

    // Start is called before the first frame update
    void Start()
    {
        backupDesktopMovement = gameManager.GetSideMovementForceDesktop();
        backupMobileMovement = gameManager.GetSideMovementForceMobile();
        backupAccelerometerDeadzone = gameManager.GetAccelerometerDeadZone();
        backupMobileMovementLogic = gameManager.GetMobileMovementLogicType();
        backupMinNumberOfPlatforms = gameManager.GetMinNumberPlatformsInSegment();
        backupMaxNumberOfPlatforms = gameManager.GetMaxNumberPlatformsInSegment();
        backupMinNumberOfAdditionalBrokenPlatforms = gameManager.GetMinNumberAdditionalBrokenPlatformsInSegment();
        backupMaxNumberOfAdditionalBrokenPlatforms = gameManager.GetMaxNumberAdditionalBrokenPlatformsInSegment();


        desktopMovementField.text = backupDesktopMovement.ToString();
        mobileMovementField.text = backupMobileMovement.ToString();
        accelerometerDeadzoneField.text = backupAccelerometerDeadzone.ToString();
        // This field starts with the current points. ResetPointsOffset later fills it with the
        // score offset instead.
        pointsOffsetField.text = gameManager.GetPoints().ToString();
        minNumberOfPlatformsField.text = backupMinNumberOfPlatforms.ToString();
        maxNumberOfPlatformsField.text = backupMaxNumberOfPlatforms.ToString();
        minNumberOfAdditionalBrokenPlatformsField.text = backupMinNumberOfAdditionalBrokenPlatforms.ToString();
        maxNumberOfAdditionalBrokenPlatformsField.text = backupMaxNumberOfAdditionalBrokenPlatforms.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        // Before the game starts, all debug widgets stay hidden. Once it starts, they show only
        // while MCP.isDebug is set and no death has been triggered. The check repeats every frame,
        // so the widgets hide as soon as death occurs.
        if (gameManager.started)
        {
            debugButton.gameObject.SetActive(!gameManager.GameDeathTriggered() && MCP.isDebug);
            tiltText.gameObject.SetActive(!gameManager.GameDeathTriggered() && MCP.isDebug);
            velocityText.gameObject.SetActive(!gameManager.GameDeathTriggered() && MCP.isDebug);
            movementForceAppliedText.gameObject.SetActive(!gameManager.GameDeathTriggered() && MCP.isDebug);
        }
        else
        {
            debugButton.gameObject.SetActive(false);
            tiltText.gameObject.SetActive(false);
            velocityText.gameObject.SetActive(false);
            movementForceAppliedText.gameObject.SetActive(false);
        }
    }

    public void ToggleDebug()
    {
        // The panel's visibility flips from its current state, and TogglePauseDebug is called on
        // every toggle so the game's debug pause changes along with it.
        debugPanel.gameObject.SetActive(!debugPanel.gameObject.activeInHierarchy);
        gameManager.TogglePauseDebug();
    }

    public void SetTiltText(float tiltValueX)
    {
        // The text is rebuilt only while the label is visible, so hidden readouts keep their old
        // text.
        if(tiltText.gameObject.activeInHierarchy)
        {
            tiltText.text = "A X Tilt: (" + tiltValueX.ToString() + ")";
        }
    }

    public void SetPlayerVelocityText(Vector2 velocity)
    {
        if(velocityText.gameObject.activeInHierarchy)
        {
            velocityText.text = "Player V: " + velocity.ToString();
        }
    }

    public void SetMovementForceAppliedText(Vector2 force)
    {
        if(movementForceAppliedText.gameObject.activeInHierarchy)
        {
            movementForceAppliedText.text = "Force: " + force.ToString();
        }
    }

    public void ChangeDesktopMovement()
    {
        try
        {
            // The parse uses the current culture. Input such as "abc" or an empty field throws,
            // which restores the backup. An exception thrown by the setter also triggers the
            // reset.
            float sideMovement = float.Parse(desktopMovementField.text);
            gameManager.SetSideMovementForceDesktop(sideMovement);
        }
        catch (Exception e)
        {
            MCP.Log("ChangeDesktopMovement: " + e.Message + ", STACK TRACE: " + e.StackTrace);

            ResetDesktopMovement();
        }
    }

    public void ResetDesktopMovement()
    {
        desktopMovementField.text = backupDesktopMovement.ToString();
        gameManager.SetSideMovementForceDesktop(backupDesktopMovement);
    }

    public void ChangeMobileMovement()
    {
        try
        {
            float sideMovement = float.Parse(mobileMovementField.text);
            gameManager.SetSideMovementForceMobile(sideMovement);
        }
        catch (Exception e)
        {
            MCP.Log("ChangeMobileMovement: " + e.Message + ", STACK TRACE: " + e.StackTrace);

            ResetMobileMovement();
        }
    }

    public void ResetMobileMovement()
    {
        mobileMovementField.text = backupMobileMovement.ToString();
        gameManager.SetSideMovementForceMobile(backupMobileMovement);
    }

    public void ChangeAccelerometerDeadzone()
    {
        try
        {
            float deadZone = float.Parse(accelerometerDeadzoneField.text);
            gameManager.SetAccelerometerDeadZone(deadZone);
        }
        catch (Exception e)
        {
            MCP.Log("ChangeAccelerometerDeadzone: " + e.Message + ", STACK TRACE: " + e.StackTrace);

            ResetAccelerometerDeadzone();
        }
    }

    public void ResetAccelerometerDeadzone()
    {
        accelerometerDeadzoneField.text = backupAccelerometerDeadzone.ToString();
        gameManager.SetAccelerometerDeadZone(backupAccelerometerDeadzone);
    }

    public void ChangePointsOffset()
    {
        try
        {
            // The field is parsed as an integer and then stored as a float. "3" becomes 3.0, while
            // "2.5" throws and leads to ResetPointsOffset.
            float pointsOffset = int.Parse(pointsOffsetField.text);
            gameManager.SetScoreOffset(pointsOffset);
        }
        catch (Exception e)
        {
            MCP.Log("ChangePointsOffset: " + e.Message + ", STACK TRACE: " + e.StackTrace);

            ResetPointsOffset();
        }
    }

    public void ResetPointsOffset()
    {
        // This resets the offset to 0 rather than to a backup. UpdateScore then recomputes the
        // score, and the field shows the offset read back from the game.
        gameManager.SetScoreOffset(0);
        gameManager.UpdateScore();
        pointsOffsetField.text = gameManager.GetScoreOffset().ToString();
    }

    public void SwitchMobileMovementLogicType()
    {
        // Only the values 0 and 1 are produced. Any current value other than 0 switches to 0.
        if(gameManager.GetMobileMovementLogicType() == 0)
        {
            gameManager.SetMobileMovementLogicType(1);
        }
        else
        {
            gameManager.SetMobileMovementLogicType(0);
        }
    }

    public void ResetMobileMovementLogicType()
    {
        // This setting has no input field, so only the game's value is restored.
        gameManager.SetMobileMovementLogicType(backupMobileMovementLogic);
    }

    public void ChangeMinPlatformsForSegment()
    {
        try
        {
            // Values are not checked against the max field. For example, "5" is accepted, while
            // "5.0" throws and restores the backup.
            int minPlatforms = int.Parse(minNumberOfPlatformsField.text);
            gameManager.SetMinNumberPlatformsInSegment(minPlatforms);
        }
        catch (Exception e)
        {
            MCP.Log("ChangeMinPlatforms: " + e.Message + ", STACK TRACE: " + e.StackTrace);

            ResetMinPlatformsForSegment();
        }
    }

    public void ResetMinPlatformsForSegment()
    {
        minNumberOfPlatformsField.text = backupMinNumberOfPlatforms.ToString();
        gameManager.SetMinNumberPlatformsInSegment(backupMinNumberOfPlatforms);
    }

    public void ChangeMaxPlatformsForSegment()
    {
        try
        {
            int maxPlatforms = int.Parse(maxNumberOfPlatformsField.text);
            gameManager.SetMaxNumberPlatformsInSegment(maxPlatforms);
        }
        catch (Exception e)
        {
            MCP.Log("ChangeMaxPlatforms: " + e.Message + ", STACK TRACE: " + e.StackTrace);

            ResetMaxPlatformsForSegment();
        }
    }

    public void ResetMaxPlatformsForSegment()
    {
        maxNumberOfPlatformsField.text = backupMaxNumberOfPlatforms.ToString();
        gameManager.SetMaxNumberPlatformsInSegment(backupMaxNumberOfPlatforms);
    }

    public void ChangeMinAdditionalBrokenPlatformsForSegment()
    {
        try
        {
            // The logged label matches the plain min-platform handler, but a failure here resets
            // the broken-platform minimum.
            int minPlatforms = int.Parse(minNumberOfAdditionalBrokenPlatformsField.text);
            gameManager.SetMinNumberAdditionalBrokenPlatformsInSegment(minPlatforms);
        }
        catch (Exception e)
        {
            MCP.Log("ChangeMinPlatforms: " + e.Message + ", STACK TRACE: " + e.StackTrace);

            ResetMinAdditionalBrokenPlatformsForSegment();
        }
    }

    public void ResetMinAdditionalBrokenPlatformsForSegment()
    {
        minNumberOfAdditionalBrokenPlatformsField.text = backupMinNumberOfAdditionalBrokenPlatforms.ToString();
        gameManager.SetMinNumberAdditionalBrokenPlatformsInSegment(backupMinNumberOfAdditionalBrokenPlatforms);
    }

    public void ChangeMaxAdditionalBrokenPlatformsForSegment()
    {
        try
        {
            int maxPlatforms = int.Parse(maxNumberOfAdditionalBrokenPlatformsField.text);
            gameManager.SetMaxNumberAdditionalBrokenPlatformsInSegment(maxPlatforms);
        }
        catch (Exception e)
        {
            MCP.Log("ChangeMaxPlatforms: " + e.Message + ", STACK TRACE: " + e.StackTrace);

            ResetMaxAdditionalBrokenPlatformsForSegment();
        }
    }

    public void ResetMaxAdditionalBrokenPlatformsForSegment()
    {
        maxNumberOfAdditionalBrokenPlatformsField.text = backupMaxNumberOfAdditionalBrokenPlatforms.ToString();
        gameManager.SetMaxNumberAdditionalBrokenPlatformsInSegment(backupMaxNumberOfAdditionalBrokenPlatforms);
    }

    /// <summary>
    /// The spawn methods only pass the request on to the segment spawn system, which chooses the
    /// position near the player.
    /// </summary>
    public void AddRocket()
    {
        gameManager.platformSegmentSpawnSystem.AddRocketNearPlayer();
    }

    public void AddShield()
    {
        gameManager.platformSegmentSpawnSystem.AddShieldNearPlayer();
    }

    public void AddEnemy()
    {
        // BOMB is used when the dropdown index falls outside 0–5. The dropdown's option order must
        // match this mapping; for example, index 3 spawns WASP.
        DoodleJumpEnemy.EnemyType type = DoodleJumpEnemy.EnemyType.BOMB;

        switch(enemyDropdown.value)
        {
            case 0:
                type = DoodleJumpEnemy.EnemyType.TROLL;
                break;
            case 1:
                type = DoodleJumpEnemy.EnemyType.SPIDER;
                break;
            case 2:
                type = DoodleJumpEnemy.EnemyType.WOLF;
                break;
            case 3:
                type = DoodleJumpEnemy.EnemyType.WASP;
                break;
            case 4:
                type = DoodleJumpEnemy.EnemyType.BIRD;
                break;
            case 5:
                type = DoodleJumpEnemy.EnemyType.BAT;
                break;
        }

        gameManager.platformSegmentSpawnSystem.AddEnemyNearPlayer(type);
    }

    public void ResetAll()
    {
        // The two broken-platform settings are not restored here. They keep their values until
        // their own Reset methods are called.
        ResetDesktopMovement();
        ResetMobileMovement();
        ResetAccelerometerDeadzone();
        ResetPointsOffset();
        ResetMobileMovementLogicType();
        ResetMinPlatformsForSegment();
        ResetMaxPlatformsForSegment();
    }
}
