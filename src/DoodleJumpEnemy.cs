using UnityEngine;
using UnityEngine.UI;

public class DoodleJumpEnemy : MonoBehaviour
{
    public enum EnemyType
    {
        NOTHING = 0,
        BOMB = 1,
        TROLL = 2,
        SPIDER = 3,
        WOLF = 4,
        WASP = 5,
        BIRD = 6,
        BAT = 7
    }

    public enum EnemyMovementType
    {
        STATIC = 0,
        MOVING_SIDE_TO_SIDE = 1,
        MOVING_IN_A_CIRCLE = 2
    }

    [System.Serializable]
    public class EnemyCollisionAndSpriteInfo
    {
        public EnemyType type;
        public Transform referenceTransform;
        public Sprite enemySprite;
        public Sprite enemyDeathSprite;

        private Vector3 placementPositionInfo;

        /// <summary>
        /// Gets the placement transform information based on the DoodleJumpSetupGame script
        /// </summary>
        /// <returns></returns>
        public Vector3 GetPlacementPositionInfo()
        {
            return placementPositionInfo;
        }

        /// <summary>
        /// Sets the placement transform information based on the DoodleJumpSetupGame script
        /// </summary>
        /// <param name="info"></param>
        public void SetPlacementPositionInfo(Vector3 info) {
            placementPositionInfo = info;
        }
    }

    public EnemyType enemyType;
    public EnemyMovementType enemyMovementType;

    // Enemy values for movement and RIP state
    private bool applyJumpOnCollision;
    private bool triggeredDeath;
    private DoodleJumpGame gameManager;
    private int HP;
    private int direction;
    private float angleForCircle;
    private float dieTimer;
    private Vector3 startPositionForCircle;
    private Sprite enemyDeathSprite;
    private Transform platformReferenceForSiblingIndex;

    /// <summary>
    /// Assigns the reference values for an enemy and checks certain values to see what type of enemy this is.
    /// The enemyInfo object value was used instead of adding a Canvas to each prefab holding info for the enemy like the way I personally would do it.
    /// This meant far less work in setting everything up for the game. Reduces the need to change sprite while in prefab mode.
    /// </summary>
    /// <param name="game"></param>
    /// <param name="hitPoints"></param>
    /// <param name="enemyInfo"></param>
    /// <param name="platformReference"></param>
    public void Setup(DoodleJumpGame game, int hitPoints, EnemyCollisionAndSpriteInfo enemyInfo, Transform platformReference)
    {
        gameManager = game;
        HP = hitPoints;

        if (enemyInfo != null) {
            enemyType = enemyInfo.type;
            // Setup needs enemyInfo.referenceTransform to carry both a RectTransform and a
            // BoxCollider2D; the collider is copied from it as well.
            GetComponent<RectTransform>().sizeDelta = enemyInfo.referenceTransform.GetComponent<RectTransform>().sizeDelta;

            Vector3 offsets = enemyInfo.GetPlacementPositionInfo();
            transform.localPosition = new Vector3(transform.localPosition.x + offsets.x, transform.localPosition.y + offsets.y, transform.localPosition.z);

            GetComponent<BoxCollider2D>().size = enemyInfo.referenceTransform.GetComponent<BoxCollider2D>().size;
            GetComponent<BoxCollider2D>().offset = enemyInfo.referenceTransform.GetComponent<BoxCollider2D>().offset;
            GetComponent<Image>().sprite = enemyInfo.enemySprite;
            enemyDeathSprite = enemyInfo.enemyDeathSprite;

            platformReferenceForSiblingIndex = platformReference;
        }

        //Enemy Choice Movement Type Start - adding movement in the circle, or moving side to side adds more depth to a game that sometimes can be considered boring making it more interesting and is more intellectually desirable (I know applying pscyobabble words sounds cool right?).
        if (enemyType == EnemyType.BOMB || enemyType == EnemyType.TROLL || enemyType == EnemyType.SPIDER || enemyType == EnemyType.WOLF) {
            enemyMovementType = EnemyMovementType.STATIC;
        }

        if (enemyType == EnemyType.WASP || enemyType == EnemyType.BIRD || enemyType == EnemyType.BAT) {
            // Only wasp, bird and bat move: Random.Range(0, 4) with int bounds returns 0 to 3, so
            // one in four of them circles and the rest go side to side. Any other type keeps
            // whatever movement type it already had.
            enemyMovementType = Random.Range(0, 4) == 0 ? EnemyMovementType.MOVING_IN_A_CIRCLE : EnemyMovementType.MOVING_SIDE_TO_SIDE;
        }
        //Enemy Choice Movement Type Finish
     
        direction = 1;

        if (Random.Range(0, 2) == 1) {
            direction *= -1;
        }

        // The starting angle is used as radians by Mathf.Sin and Mathf.Cos, so a whole number from
        // 0 to 359 already spreads enemies around the circle.
        angleForCircle = Random.Range(0, 360);
        // Captured after the template offsets have moved the enemy, so the circle is centred on
        // the final placed position.
        startPositionForCircle = transform.localPosition;
    }

    /// <summary>
    /// Resets an enemy to default values
    /// </summary>
    public void Reset()
    {
        // HP of 0 stops all movement in Update until Setup gives the enemy new hit points.
        HP = 0;
        direction = 0;
        startPositionForCircle = Vector3.zero;
        angleForCircle = 0f;
        dieTimer = 0f;
        applyJumpOnCollision = false;
        triggeredDeath = false;
        enemyMovementType = EnemyMovementType.STATIC;
        // Undoes DieTrigger: the body goes back to kinematic and the collider is turned on again,
        // so a recycled enemy neither falls nor ignores bullets.
        transform.GetComponent<Rigidbody2D>().isKinematic = true;
        transform.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        transform.GetComponent<Rigidbody2D>().angularVelocity = 0f;
        transform.GetComponent<Rigidbody2D>().gravityScale = 1f;
        transform.localRotation = Quaternion.identity;
        transform.GetComponent<BoxCollider2D>().enabled = true;

    }

    private void Update()
    {
        // Ensures the game manager is not null and checks if the game is paused
        if (gameManager != null && !gameManager.paused)
        {
            if (HP > 0)
            {
                // Enemy sibling index checker for the platform. Idea was to always have enemies on top of a platform for better visual appeal
                if (platformReferenceForSiblingIndex != null) {
                    transform.SetSiblingIndex(platformReferenceForSiblingIndex.GetSiblingIndex() + 1);
                }

                // Switch statement to check enemy movement types
                switch (enemyMovementType)
                {
                    case EnemyMovementType.STATIC:
                    default:
                        break;
                    case EnemyMovementType.MOVING_SIDE_TO_SIDE:
                        // If the enemy goes past the canvas for the game then switch it in positive or negative value to go back. It's basically a boundary checker.
                        if ((transform.localPosition.x > gameManager.GetPlayAreaRect().width / 2f - 10f && direction == 1 || transform.localPosition.x < -gameManager.GetPlayAreaRect().width / 2f + 10f && direction == -1))
                        {
                            direction *= -1;
                        }

                        if (direction > 0)
                        {
                            // Makes the enemy move slightly up and down in a wave pattern for interesting visual enemy moving animation
                            transform.localPosition = new Vector3(transform.localPosition.x + Time.smoothDeltaTime * 150f, transform.localPosition.y + 0.6f * Mathf.Sin(3f * Time.time), transform.localPosition.z);

                            // Enemies are flipped because of them being mirrored in the way they are drawn.
                            transform.localScale = new Vector3(-1f, 1f, 1f);
                        }
                        else
                        {
                            // Makes the enemy move slightly up and down in a wave pattern for interesting visual enemy moving animation
                            transform.localPosition = new Vector3(transform.localPosition.x - Time.smoothDeltaTime * 150f, transform.localPosition.y + 0.6f * Mathf.Sin(3f * Time.time), transform.localPosition.z);
                            transform.localScale = Vector3.one;
                        }

                        break;
                    case EnemyMovementType.MOVING_IN_A_CIRCLE:
                        // Circling enemies are drawn just below the player, which overrides the
                        // platform ordering set above.
                        transform.SetSiblingIndex(gameManager.player.transform.GetSiblingIndex() - 1);
                        // Angle grows by one radian per second, so a full turn takes about 6.3
                        // seconds on a radius of 125 units.
                        angleForCircle += Time.deltaTime;

                        Vector2 walkVector2 = new Vector2(Mathf.Sin(angleForCircle), Mathf.Cos(angleForCircle)) * 125f;

                        transform.localPosition = new Vector3(startPositionForCircle.x + walkVector2.x, startPositionForCircle.y + walkVector2.y, startPositionForCircle.z);
                        break;

                }
            }

            // An enemy more than 500 units below the player is recycled whether it is alive or
            // dying.
            if (gameManager.player.transform.localPosition.y - transform.localPosition.y > 500f && gameManager.player.transform.localPosition.y > transform.localPosition.y)
            {
                gameManager.ResetEnemy(transform);
            }

            // This runs even when HP is 0, so a dying enemy keeps counting down while its movement
            // is skipped.
            if (triggeredDeath)
            {
                // A pause stops the countdown, because this whole block runs only while the game
                // is unpaused.
                if (dieTimer > 0f) {
                    dieTimer -= Time.smoothDeltaTime;
                    return;
                }

                triggeredDeath = false;
                gameManager.ResetEnemy(transform);

            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Bullets are recognised only by the object name "Bullet"; a renamed or suffixed bullet
        // will pass through.
        if (collision.transform.name == "Bullet")
        {
            gameManager.ResetBullet(collision.transform);
            Hit();
        }
    }

    /// <summary>
    /// Decrements an enemy HP value and checks if it equals 0. If so it will run the "DieTrigger" function.
    /// </summary>
    public void Hit()
    {
        HP--;

        // The check uses equality, so a hit on an enemy whose HP is already 0 or below only plays
        // the hit sound again and cannot trigger a second death.
        if (HP == 0)
        {
            gameManager.PlayEnemyDeathLaserBlastSound();
            DieTrigger(false);
            return;
        }

        gameManager.PlayPlayerEnemyHitSound();
    }

    /// <summary>
    /// Applies the enemy death sprite and the way they drop from the game
    /// </summary>
    /// <param name="fromJump"></param>
    public void DieTrigger(bool fromJump)
    {
        // HP is forced to 0 so Update stops moving the enemy, even when death comes from a jump
        // rather than from bullets.
        HP = 0;
        GetComponent<Image>().sprite = enemyDeathSprite;
        // The collider is switched off first so the falling body cannot be hit again or touch the
        // player.
        transform.GetComponent<BoxCollider2D>().enabled = false;
        transform.GetComponent<Rigidbody2D>().isKinematic = false;
        // A strong gravity scale and a spin torque make it drop away quickly while rotating; Reset
        // puts gravity back to 1.
        transform.GetComponent<Rigidbody2D>().gravityScale = 25f;
        transform.GetComponent<Rigidbody2D>().AddTorque(350f, ForceMode2D.Force);

        // After 2 seconds the enemy is reset
        triggeredDeath = true;
        // This gives two seconds of falling before Update hands the enemy back through ResetEnemy.
        dieTimer = 2f;
    }

    /// <summary>
    /// Method for returning the current amount of HP for an enemy
    /// </summary>
    /// <returns></returns>
    public int GetHP() {
        return HP;
    }

    /// <summary>
    /// Method to check if the player should be checked for an enemy bump (which equals them dying or not) - probably not the best name
    /// </summary>
    /// <returns></returns>
    public bool ShouldApplyJumpOnCollision()
    {
        return applyJumpOnCollision;
    }

    /// <summary>
    /// Setter for the applyJumpOnCollision variable
    /// </summary>
    /// <param name="value"></param>
    public void SetApplyJumpOnCollision(bool value) {
        applyJumpOnCollision = value;
    }
}
