using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HexConnect;

public class RotateHex : MonoBehaviour {

    /// <summary>
    /// Init sets this through SnapRotation. Rotate lerps from currentRot, so a value that is out of
    /// step with the transform makes the tile jump.
    /// </summary>
    public float currentRot = 0;        // set at intit, otherwise snap issues
    bool isRotating = false;
    float currentTimer = 0f;

    RectTransform rectTransform;

    private const float rotTime = 0.15f;
    /// <summary>
    /// ProcessHex divides the starting angle by this, so it has to stay equal to one hex edge step.
    /// </summary>
    public const float rotAngle = 60f;

    /// <summary>
    /// The clips are static and loaded once, then shared by every tile.
    /// </summary>
    static AudioClip rotate = null;        // Sounds
    static AudioClip[] clink = null;

    int lastClinkPlayed = 0;

    private GameManager gameManager;
    public static bool blockHexClick = false;

    void Start() {
        gameManager = Camera.main.GetComponent<GameManager>();
        rectTransform = GetComponent<RectTransform>();

        if (rotate == null) {
            rotate = Resources.Load("Audio/GamesShared/StoneDragLoop") as AudioClip;
        }
        if (clink == null) {
            clink = new AudioClip[3];
            for (int i = 0; i < 3; i++) {
                clink[i] = Resources.Load("Audio/GamesShared/Clink" + i.ToString("D0")) as AudioClip;
            }
        }
    }

    void PlayClinkSound() {
        int index = 0;
        // Clip 0 is never drawn, and the clip just played is not repeated; with lastClinkPlayed
        // starting at 0, the loop always runs at least once.
        while (index == lastClinkPlayed) {
            index = UnityEngine.Random.Range(1, clink.Length);
        }
        SoundManager.Instance.PlaySFX(clink[index], 1f, UnityEngine.Random.Range(0.975f, 1.0125f));
        lastClinkPlayed = index;
    }

    /// <summary>
    /// moves rotation to be the respective multiple of rotAngle
    /// </summary>
    /// <param name="rotation"></param>
    public void SnapRotation(float rotation) {
        if (rectTransform == null) {
            rectTransform = GetComponent<RectTransform>();
        }
        Vector3 tempRot = rectTransform.localEulerAngles;
        tempRot.z = rotation;
        rectTransform.localEulerAngles = tempRot;
        currentRot = rotation;
    }

    IEnumerator Rotate(int dir = 1) {
        // The snapshot is taken even when the click is blocked and the coroutine leaves at once.
        GameManager.SetLevelSnapshot();

        if (blockHexClick) {
            yield break;
        }

        // shrink while turning
        isRotating = true;
        // The edges change when the turn starts, not after the animation, so connection state is
        // already final while the tile is still spinning.
        GetComponent<ProcessHex>().OnRotate(dir);
        GameManager.numberOfMoves++;
        // scale down
        Vector3 startScale = this.transform.localScale;
        Vector3 endScale = this.transform.localScale * 0.75f;

        float scaleTimer = 0f;
        float scaleInterval = 0.05f;

        while (scaleTimer < scaleInterval && !gameManager.paused) {
            scaleTimer += Time.deltaTime;
            float percent2 = scaleTimer / scaleInterval;
            transform.localScale = Vector3.Lerp(startScale, endScale, percent2);
            yield return null;
        }
        // When the game is paused the scale-up stops early, but the timer is set to the full
        // interval so the scale-down still runs for the full time.
        scaleTimer = scaleInterval;

        // rotate
        float percent = 0f;
        currentTimer = 0f;

        float startRot = currentRot;
        float endRot = startRot + rotAngle;
        if (dir != 1) {
            endRot = startRot - rotAngle;
        }

        SoundManager.Instance.PlaySFX(rotate, 0.75f, 0.75f);
        // percent can pass 1 on the last frame; the angle is set exactly to currentRot after the
        // loop.
        while (percent < 1f) {
            currentTimer += Time.deltaTime;
            percent = currentTimer / rotTime;
            Vector3 rot = rectTransform.localEulerAngles;
            rot.z = Mathf.Lerp(startRot, endRot, percent);
            rectTransform.localEulerAngles = rot;
            yield return null;
        }
        currentRot = endRot;
        // Only one wrap is needed, because a single step moves the angle by just 60°.
        if (currentRot > 360f) {            // keep value < 360°
            currentRot -= 360f;
        }
        if (currentRot < 0f) {                  // make value not negative
            currentRot += 360f;
        }

        rectTransform.localEulerAngles = new Vector3(rectTransform.localEulerAngles.x, rectTransform.localEulerAngles.y, currentRot);

        // scale back up
        while (scaleTimer > 0f) {
            scaleTimer -= Time.deltaTime;
            float percent2 = scaleTimer / scaleInterval;
            transform.localScale = Vector3.Lerp(startScale, endScale, percent2);
            yield return null;
        }
        SoundManager.Instance.StopSound(rotate);
        PlayClinkSound();   

        // The GameManager is told only after the animation ends, so isRotating stays true until
        // then and blocks a second click.
        Camera.main.GetComponent<GameManager>().OnRotate();
        isRotating = false;


        GameManager.ProcessNewSnapshot();
    }

    void OnMouseDown() {
        if (!isRotating && gameManager.started && !gameManager.paused) {
            ProcessHex processHex = this.gameObject.GetComponent<ProcessHex>();
            if (processHex) {
                GameManager.currentRotating = new Vector2(processHex.xPos, processHex.yPos);
            }
            // rotClockwise sends -1, which lowers the Euler z (clockwise on screen), while the
            // edges are turned with dir -1.
            if (GameManager.rotClockwise) {
                StartCoroutine(Rotate(-1));
            }
            else {
                StartCoroutine(Rotate());
            }
        }
    }
}
