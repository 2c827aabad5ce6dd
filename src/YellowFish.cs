/*
 * Animates a fish from a sprite sheet that is loaded once into a static array shared by all fish.
 * Update steps the sprite at the fps rate through the six frames of the current state. It picks a
 * random new state every 3 to 10 seconds or on a click, and while swimming it moves the fish
 * horizontally. Reaching either side of the camera view reverses the swim direction. Pause freezes
 * all of this, while Show only toggles the renderer.
 */
using UnityEngine;


public class YellowFish : MonoBehaviour
{
    public enum ActionState
    {
        idleLeft,
        idleRight,
        swimLeft,
        swimRight,
    }

    public float fps = 6f;
    static Sprite[] sprite;
    float frameTimer = 0;
    public ActionState state = ActionState.idleLeft;
    SpriteRenderer rend;
    /// <summary>
    /// These are indices into the sheet in load order, and each state uses six consecutive frames.
    /// </summary>
    private int[] idleRightFrames = new int[] { 0, 1, 2, 3, 4, 5 };
    private int[] idleLeftFrames = new int[] { 6, 7, 8, 9, 10, 11 };
    private int[] swimRightFrames = new int[] { 12, 13, 14, 15, 16, 17 };
    private int[] swimLeftFrames = new int[] { 18, 19, 20, 21, 22, 23 };
    private float actionTimer = 0;
    private float actionClock = 0;
    private int frameIndex = 0;
    private bool visible = true;
    public float swimSpeed = 1f;

    // Use this for initialization
    void Start()
    {
        if (sprite == null)
        {
            sprite = Resources.LoadAll<Sprite>("Games/Brain-Pairs/Sprites/fish-spritesheet");
        }
        rend = GetComponent<SpriteRenderer>();
    }

    void AdvanceFrame()
    {
        if (rend == null)
            rend = GetComponent<SpriteRenderer>();
        // All four ranges hold six frames, so after a state change the new animation carries on
        // from the same position.
        frameIndex++;
        switch (state)
        {
            case ActionState.idleLeft:
                if (frameIndex >= idleLeftFrames.Length)
                    frameIndex = 0;
                rend.sprite = sprite[idleLeftFrames[frameIndex]];
                break;
            case ActionState.idleRight:
                if (frameIndex >= idleRightFrames.Length)
                    frameIndex = 0;
                rend.sprite = sprite[idleRightFrames[frameIndex]];
                break;
            case ActionState.swimLeft:
                if (frameIndex >= swimLeftFrames.Length)
                    frameIndex = 0;
                rend.sprite = sprite[swimLeftFrames[frameIndex]];
                break;
            case ActionState.swimRight:
                if (frameIndex >= swimRightFrames.Length)
                    frameIndex = 0;
                rend.sprite = sprite[swimRightFrames[frameIndex]];
                break;
        }
    }

    void PickNewAction()
    {

        // The integer Range excludes its maximum, so all four states, idle ones included, are
        // equally likely.
        state = (ActionState)UnityEngine.Random.Range(0, System.Enum.GetNames(typeof(ActionState)).Length);
        actionClock = 0;
        actionTimer = UnityEngine.Random.Range(3f, 10f);
    }

    private bool fishPaused = false;

    void Update()
    {
        if (fishPaused)
        {
            return;
        }
        frameTimer += Time.deltaTime;
        actionClock += Time.deltaTime;
        // actionTimer starts at 0, so the first Update picks an action at once.
        if (actionClock > actionTimer)
        {
            PickNewAction();
        }
        // At 6 fps a frame advances once about 0.167 seconds have built up, and the reset to 0
        // drops any excess.
        if (frameTimer > (1f / fps))
        {
            frameTimer = 0;
            AdvanceFrame();
        }

        Vector3 pos = this.transform.position;
        if (state == ActionState.swimRight)
        {
            pos.x += swimSpeed * Time.deltaTime;
            if (Camera.main.WorldToViewportPoint(pos).x > 1f)
            {
                state = ActionState.swimLeft;
            }
        }
        // Runs after the right-edge check, so a fish flipped to swimLeft this frame also moves
        // back in the same frame. The net x change for that frame is zero.
        if (state == ActionState.swimLeft)
        {
            pos.x -= swimSpeed * Time.deltaTime;
            if (Camera.main.WorldToViewportPoint(pos).x < 0f)
            {
                state = ActionState.swimRight;
            }
        }

        this.transform.position = pos;
    }

    /// <summary>
    /// Rerolls both the state and its duration, which may land on the same state again.
    /// </summary>
    public void OnMouseDown()
    {
        if (!fishPaused)
        {
            PickNewAction();
        }
    }

    public void Pause(bool pause)
    {
        fishPaused = pause;
    }

    public void Show(bool show)
    {
        // Fetched here as well, so Show works even when it is called before Start.
        if (rend == null)
            rend = GetComponent<SpriteRenderer>();
        visible = show;
        rend.enabled = visible;
    }
}
