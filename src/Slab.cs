using UnityEngine;

/// <summary>
/// A slab slides back and forth across the top of the one below until Stop is called; it then
/// scores accuracy and trims any overhang.
/// </summary>
public class Slab : MonoBehaviour
{
    private bool movingForward = true;
    private float moveDuration = 1.5f;
    private PlatformPlanetGameManager manager;
    public bool isMoving;
    private Vector3 moveDirection;
    private Vector3 pathStartPos;
    private Vector3 pathEndPos;
    private float moveTimer;
    private Slab slabBelow;
    private static GameObject particlePrefab;
    private Renderer rend;
    public bool paused = false;

    // Use this for initialization
    void Start()
    {
        movingForward = true;

        manager = (PlatformPlanetGameManager)Camera.main.GetComponent(typeof(PlatformPlanetGameManager));

        if (!manager)
        {
            Debug.LogWarning("Game manager NOT FOUND!");
        }

        rend = gameObject.GetComponent<Renderer>();

        if (particlePrefab == null)
        {
            particlePrefab = Resources.Load("Games/PlatformPlanet/Prefabs/AccuracyEdgeParticles") as GameObject;
        }

        moveTimer = 0.0f;
        rend.material = manager.GetMaterialForPiece(manager.PickColorFromGradient());
        UpdateForwardBackwardsUI();
    }

    public void SetBaseSlabReference(Slab below)
    {
        slabBelow = below;
    }

    public void SetMoveDirection(Vector3 targetPos, Vector3 direction)
    {
        moveDirection = direction;
        // The path runs 3 units either side of the target along the move axis, so the midpoint of
        // each sweep is the perfectly aligned spot.
        pathStartPos = targetPos + (moveDirection * -3f);
        pathEndPos = targetPos + (moveDirection * 3f);
        transform.position = pathStartPos;
    }

    public void DoParticles()
    {
        GameObject particles = Instantiate(particlePrefab);
        particles.transform.position = transform.position;
        particles.transform.localScale = transform.localScale;
    }

    public bool Stop()
    {
        isMoving = false;
        bool missed = false;
        bool snapped = false;

        if (slabBelow)
        {
            Vector3 alignedBelowPos = new Vector3(slabBelow.transform.position.x, transform.position.y, slabBelow.transform.position.z);
            Vector3 offset = transform.position - alignedBelowPos;
            // Each axis gives the percentage of this slab's width still covering the one below; an
            // offset of 0.5 on a width of 2 gives 75.
            Vector3 percentageOfScaleVector = new Vector3(
                (1f - Mathf.Abs(offset.x) / transform.localScale.x) * 100f,
                (1f - Mathf.Abs(offset.y) / transform.localScale.y) * 100f,
                (1f - Mathf.Abs(offset.z) / transform.localScale.z) * 100f
            );

            // Direction vectors are axis-imposed: only a 1 or 0 at each index.
            float accuracy = percentageOfScaleVector.x * Mathf.Abs(moveDirection.x)
                              + percentageOfScaleVector.y * Mathf.Abs(moveDirection.y)
                              + percentageOfScaleVector.z * Mathf.Abs(moveDirection.z);

            // An offset wider than the slab makes the percentage negative, so it is clamped before
            // it reaches the manager.
            if (accuracy < 0)
            {
                accuracy = 0;
            }

            snapped = manager.UpdateAccuracy(accuracy);

            // The miss test compares against the slab below, not this one, so a narrowed slab
            // below makes a miss easier.
            if (Mathf.Abs(offset.x) >= slabBelow.transform.localScale.x || Mathf.Abs(offset.z) >= slabBelow.transform.localScale.z)
            {
                missed = true;
                // Adding a Rigidbody hands the missed slab to physics so it falls, with a random
                // tilt about x and z.
                gameObject.AddComponent<Rigidbody>().AddRelativeTorque(new Vector3(Random.Range(0f, 20f), 0f, Random.Range(0f, 20f)));
            }
        }

        if (!missed)
        {
            manager.PlaySlabPlaceSound();

            // When UpdateAccuracy returns true, the slab keeps its full size and nothing breaks
            // off.
            if (manager.piecesBreak && !snapped)
            {
                BreakOffNew();
            }
        }

        return missed;
    }

    private void BreakOffNew()
    {
        if (slabBelow)
        {
            // The y offset is zeroed so the trim only ever happens on the horizontal axes.
            Vector3 offset = transform.position - slabBelow.transform.position;
            offset.y = 0;

            Vector3 belowPos = slabBelow.transform.position;
            Quaternion belowRot = slabBelow.transform.rotation;
            Vector3 origScale = transform.localScale;
            Vector3 origPos = transform.position;

            // Scale of the part of the placed slab that stays on top of the slab below
            Vector3 keptScale = new Vector3(origScale.x - Mathf.Abs(offset.x), origScale.y - Mathf.Abs(offset.y), origScale.z - Mathf.Abs(offset.z));

            // Position of the part of the placed slab that stays on top of the slab below
            Vector3 keptPos = new Vector3(belowPos.x + (Mathf.Abs(moveDirection.x) * (offset.x * 0.5f)), origPos.y, belowPos.z + (Mathf.Abs(moveDirection.z) * (offset.z * 0.5f)));
            transform.localScale = keptScale;
            transform.position = keptPos;

            // Breaking off piece
            Vector3 brokenScale = new Vector3(origScale.x - (Mathf.Abs(moveDirection.x) * keptScale.x), origScale.y - (Mathf.Abs(moveDirection.y) * keptScale.y), origScale.z - (Mathf.Abs(moveDirection.z) * keptScale.z));
            Vector3 brokenPos = keptPos;
            // Both shifts are computed, but the moveDirection mask applies only the one on the
            // move axis; the centres sit half of each width apart, 0.75 + 0.25 = 1.
            float shiftX = (keptScale.x * 0.5f) + (brokenScale.x * 0.5f);
            float shiftZ = (keptScale.z * 0.5f) + (brokenScale.z * 0.5f);

            // Calculate position
            if (offset.x + offset.z < 0f)
            {
                shiftX *= -1f;
                shiftZ *= -1f;
            }

            brokenPos.x += shiftX * Mathf.Abs(moveDirection.x);
            brokenPos.z += shiftZ * Mathf.Abs(moveDirection.z);
            manager.GenerateBrokenPiece(belowRot, brokenPos, brokenScale, rend.material.color);
        }
    }

    public void SetMoveDuration(float duration)
    {
        moveDuration = duration;
    }

    private void UpdateForwardBackwardsUI()
    {
        string directionName = movingForward ? "F " : "B ";
        manager.SetForwardBackwardLabel(directionName + moveDirection.ToString());
    }
    
    // Update is called once per frame
    void Update()
    {
        float fraction = 0f; // for lerp

        if (isMoving && !paused)
        {
            moveTimer += Time.deltaTime;
            // Reaching the duration turns the slab around at the end of its path and restarts the
            // timer, so each sweep lasts exactly moveDuration.
            if (moveTimer >= moveDuration)
            {
                movingForward = !movingForward;
                UpdateForwardBackwardsUI();
                moveTimer = 0;
            }

            fraction = moveTimer / moveDuration;
            if (manager.smoothStepMove)
            {
                fraction = Mathf.SmoothStep(0f, 1.0f, fraction);
            }
            else
            {
                // A curveFactor above 1 makes the slab start slowly and speed up toward the end of
                // each sweep; 1 keeps it linear.
                fraction = Mathf.Pow(fraction, manager.curveFactor);
            }

            Vector3 slabPos = Vector3.zero;

            if (movingForward)
            {
                slabPos = Vector3.Lerp(pathStartPos, pathEndPos, fraction);
            } else {
                slabPos = Vector3.Lerp(pathEndPos, pathStartPos, fraction);
            }

            transform.position = slabPos;
        }
    }
}
