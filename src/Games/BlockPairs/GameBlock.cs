using UnityEngine;

namespace Games.BlockPairs
{
    public class GameBlock : MonoBehaviour
    {
        private bool isRotating;
        private int rotationType;

        private const int ROTATE_FORWARD = 1;
        private const int ROTATE_BACKWARD = 2;

        private const int SPEED_FORWARD = 548;
        private const int SPEED_BACK = 548;

        public CubeType cube_type;

        public int blockType;

        public GameGrid myGrid;

        public bool flipped;

        public bool can_click;

        public bool paired;

        public int grid_x;
        public int grid_y;

        public GameObject shadow;

        public int clicks;

        public void ResetShadow()
        {
            if (shadow)
            {
                var new_pos = this.transform.position;
                shadow.transform.position = new Vector3(new_pos.x, new_pos.y - 0.05f, 0f);
                shadow.GetComponent<Renderer>().material.color = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1);

                if (myGrid)
                {
                    shadow.transform.parent = myGrid.transform;
                }

                shadow.gameObject.SetActive(true);
            }
        }

        void WhiteShadow()
        {
            if (shadow)
            {
                var new_pos = this.transform.position;
                shadow.transform.position = new Vector3(new_pos.x, new_pos.y - 0.05f, -0.1f);
                shadow.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.4f);

                if (myGrid)
                {
                    shadow.transform.parent = myGrid.transform;
                }

                shadow.gameObject.SetActive(true);
            }
        }

        public override string ToString()
        {
            return string.Format("[GameBlock] "+cube_type.ToString());
        }

        // Update is called once per frame
        void Update()
        {
            // Rotation freezes while either the game or the grid is paused, resuming from the same
            // angle.
            if (!isRotating ||myGrid.myGM.paused || myGrid.paused)
                return;

            switch (rotationType)
            {
                case ROTATE_FORWARD:
                    transform.Rotate(Vector3.up, SPEED_FORWARD * Time.deltaTime);
                    // localRotation is a quaternion; y reaches 1 at 180 degrees about the up axis,
                    // so 0.99 means nearly face up, then the angle is snapped exactly.
                    if (transform.localRotation.y >= 0.99)
                    {
                        isRotating = false;
                        transform.localEulerAngles = new Vector3(0, 180, 0);
                        WhiteShadow();
                    }
                    break;
                case ROTATE_BACKWARD:
                    transform.Rotate(Vector3.up, SPEED_BACK * Time.deltaTime);
                    // Forward speed carries the turn past 360 degrees; y turns negative just after
                    // the turn completes, then the angle snaps to zero.
                    if (transform.localRotation.y < 0)
                    {
                        isRotating = false;
                        transform.localEulerAngles = new Vector3(0, 0, 0);
                        ResetShadow();
                    }
                    break;
            }

        }

        void OnMouseDown()
        {
            // Paused grids ignore clicks before any other state is read.
            if (myGrid.paused)
            {
                return;
            }

            if (!can_click || paired || myGrid.paused || myGrid.myGM.paused
                || !myGrid.myGM.started)
            {
                return;
            }

            if (!isRotating)
            {
                isRotating = true;
                // Direction toggles from the last rotation, so a face-up block turns back and a
                // face-down one turns over.
                if (rotationType == ROTATE_FORWARD)
                    rotationType = ROTATE_BACKWARD;
                else
                    rotationType = ROTATE_FORWARD;

                // The pair check starts before flipped is set, so the grid sees this block as not
                // yet flipped.
                myGrid.StartPairCheck(this);
                flipped = true;
                can_click = false;
            }

            // Counts every accepted click, including ones during a rotation.
            clicks++;
        }

        public void Flip()
        {
            if (shadow)
            {

                // Shadow is hidden while turning and reshown by WhiteShadow or ResetShadow when
                // the turn ends.
                shadow.gameObject.SetActive(false);
            }
            isRotating = true;
            rotationType = ROTATE_FORWARD;
            flipped = true;
        }

        public void FlipBack()
        {
            if (shadow)
            {
    
                shadow.gameObject.SetActive(false);
            }

            isRotating = true;
            rotationType = ROTATE_BACKWARD;
            flipped = false;
        }

        public void Reset()
        {
            // Zero is neither direction, so the next click rotates forward.
            rotationType = 0;
            isRotating = false;
            flipped = false;
            transform.localEulerAngles = Vector3.zero;
            // Depth 0.05 keeps the block a thin tile.
            transform.localScale = new Vector3(1, 1, 0.05f);
            if (shadow)
            {
                shadow.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Hides the shadow with the block, since a shadow parented to the grid does not follow the
        /// block.
        /// </summary>
        public void SetActive(bool b)
        {
            this.gameObject.SetActive(b);
            if (shadow != null)
            {
                shadow.gameObject.SetActive(b);
            }
        }


    }
}
