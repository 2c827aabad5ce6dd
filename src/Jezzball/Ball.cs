using System.Collections.Generic;
using UnityEngine;

namespace Jezzball
{
    /// <summary>
    /// A ball that bounces by raycasting from its corners each physics step. It breaks walls that
    /// are still growing and keeps its rect and collider matched to the shared size.
    /// </summary>
    public class Ball : MonoBehaviour
    {
        /// <summary>
        /// Both values are static, so changing speed or size changes every ball at once.
        /// </summary>
        public static float speed = 1.0f;
        public static float size = 35.0f; //how big is the ball

        public GameManager manager;

        public Vector3 absDir;
        public Vector3 currentDir;
        public List<GameObject> debugImages;

        private RectTransform rectTransform;

        private float physCheckInterval = 0.1f;
        private float physCheckTimer;

        // Use this for initialization
        void Start()
        {
            rectTransform = GetComponent<RectTransform>();
            CreateStartDirection();
            if (manager == null)
            {
                manager = Camera.main.gameObject.GetComponent<GameManager>();
            }

            float rotSpeed = Random.Range(50f, 100f);
            if (Random.Range(0, 2) != 0)
            {
                rotSpeed = -rotSpeed;
            }

            transform.GetChild(0).GetComponent<RotateSpinner>().rotSpeed = rotSpeed;
        }

        void CreateStartDirection()
        {
            //Initial random rotation
            int deg = Random.Range(0, 360);
            // Sin and Cos take radians, so the whole number from 0 to 359 is used as radians. The
            // direction is still a unit vector.
            float x = Mathf.Sin(deg);
            float y = Mathf.Cos(deg);

            currentDir = new Vector3(x, y, 0.0f);
            // The absolute values are kept so that every bounce only flips a sign and the speed
            // never changes.
            absDir = new Vector3(Mathf.Abs(currentDir.x), Mathf.Abs(currentDir.y), 0.0f);
        }

        void UpdatePosition()
        {
            transform.localPosition = transform.localPosition + (currentDir * speed * Time.deltaTime);
        }

        void SwapVert(float otherYPos)
        {
            // The ball is sent away from the other collider's centre, and a ball already moving
            // away is left alone, so two rays hitting the same collider do not cancel each other.
            if (rectTransform.position.y > otherYPos)
            {
                //Not going up yet
                if (currentDir.y <= 0.0f)
                {
                    currentDir.y = absDir.y;
                }
            }
            else
            {
                //Not going down yet
                if (currentDir.y >= 0.0f)
                {
                    currentDir.y = -absDir.y;
                }
            }
        }

        void SwapHori(float otherXPos)
        {
            if (rectTransform.position.x > otherXPos)
            {
                //Not going right yet
                if (currentDir.x <= 0.0f)
                {
                    currentDir.x = absDir.x;
                }
            }
            else
            {
                //Not going left yet
                if (currentDir.x >= 0.0f)
                {
                    currentDir.x = -absDir.x;
                }
            }
        }

        void CheckCol(RaycastHit2D hit, bool horizontal, int debug = 0)
        {
            if (hit.collider != null)
            {
                if (hit.collider.name.Contains("Ball"))
                {
                    manager.PlayBallBounceSound();
                }

                if (horizontal)
                {
                    SwapHori(hit.collider.transform.position.x);
                }
                else
                {
                    SwapVert(hit.collider.transform.position.y);
                }

                //Remove if box
                Wall wall = hit.collider.GetComponent<Wall>();
                // Only a wall still being built is destroyed. A finished wall just reflects the
                // ball.
                if (wall != null && !wall.animComplete)
                {
                    Destroy(wall.gameObject);
                }
            }
        }

        // Update
        void FixedUpdate()
        {
            if (manager != null)
            {
                if (manager.started && !manager.paused)
                {
                    UpdatePosition();

                    //Increment interval timer
                    physCheckTimer += Time.deltaTime;
                    // The timer resets every 0.1 s but nothing reads it.
                    if (physCheckTimer > physCheckInterval)
                    {
                        physCheckTimer = 0.0f;
                    }

                    Vector2 pos = new Vector2(transform.position.x, transform.position.y);
                    // Each ray reaches only as far as one step of travel, so the ball reacts only
                    // to things it would reach this step.
                    float speedAdjust = speed * Time.deltaTime;
                    // The half size is 45% of the rect plus 2 units, converted to world units.
                    // Width uses the canvas x scale for both axes.
                    float myHalfWidth = (rectTransform.rect.width * 0.45f + 2.0f) * manager.localCanvas.transform.localScale.x;
                    float myHalfHeight = (rectTransform.rect.height * 0.45f + 2.0f) * manager.localCanvas.transform.localScale.x;

                    float yPosUp = pos.y + myHalfHeight;
                    float yPosDown = pos.y - myHalfHeight;
                    float xPosLeft = pos.x - myHalfWidth;
                    float xPosRight = pos.x + myHalfWidth;

                    RaycastHit2D hitUpLeft = Physics2D.Raycast(new Vector2(xPosLeft, yPosUp), Vector2.up, speedAdjust);
                    RaycastHit2D hitUpRight = Physics2D.Raycast(new Vector2(xPosRight, yPosUp), Vector2.up, speedAdjust);
                    RaycastHit2D hitDownLeft = Physics2D.Raycast(new Vector2(xPosLeft, yPosDown), Vector2.down, speedAdjust);
                    RaycastHit2D hitDownRight = Physics2D.Raycast(new Vector2(xPosRight, yPosDown), Vector2.down, speedAdjust);
                    RaycastHit2D hitLeftUp = Physics2D.Raycast(new Vector2(xPosLeft, yPosUp), Vector2.left, speedAdjust);
                    RaycastHit2D hitLeftDown = Physics2D.Raycast(new Vector2(xPosLeft, yPosDown), Vector2.left, speedAdjust);
                    RaycastHit2D hitRightUp = Physics2D.Raycast(new Vector2(xPosRight, yPosUp), Vector2.right, speedAdjust);
                    RaycastHit2D hitRightDown = Physics2D.Raycast(new Vector2(xPosRight, yPosDown), Vector2.right, speedAdjust);

                    CheckCol(hitUpLeft, false, 1);
                    CheckCol(hitUpRight, false, 1);
                    CheckCol(hitDownLeft, false, 2);
                    CheckCol(hitDownRight, false, 2);
                    CheckCol(hitLeftUp, true, 3);
                    CheckCol(hitLeftDown, true, 3);
                    CheckCol(hitRightUp, true, 4);
                    CheckCol(hitRightDown, true, 4);
                }

                // Resizing here lets a change to the static size reach every ball. The collider
                // radius stays 2 units larger than half the size, so 35 gives 19.5.
                if (rectTransform.sizeDelta.x != size)
                {
                    rectTransform.sizeDelta = new Vector2(size, size);
                    int border = 2;
                    GetComponent<CircleCollider2D>().radius = (size * 0.5f) + border;
                }
            }
        }
    }
}
