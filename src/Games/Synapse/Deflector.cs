using UnityEngine;

namespace Games.Synapse 
{
    /// <summary>
    /// A fixed diagonal deflector: a moving piece entering from one of its two open sides is turned
    /// 90 degrees out through the other open side; from the two closed sides it cannot be entered.
    /// </summary>
    public class Deflector : Cell, ICrossable
    {
        /// <summary>
        /// The numeric values matter: Rotate steps through them modulo 4, and
        /// RotatingDeflector.facingDirection is cast to and from this enum when levels are loaded
        /// and saved.
        /// </summary>
        public enum facingDirection { ne = 0, se = 1, sw = 2, nw = 3 };
        public facingDirection direction = facingDirection.ne;

        private controllerScript controller;
        private gridScript grid;

        public void Init(Vector2 position, facingDirection newDirection, gridScript _grid, controllerScript _controller)
        {
            controller = _controller;
            grid = _grid;
            direction = newDirection;

            obj = gameObject;
            obj.name = "Deflector";
            obj.transform.SetParent(controller.gameMasterParent.transform);
            // Converts a grid cell to world space so the board is centred on the origin, e.g. x 0
            // on a width of 10 gives -4.5; z 85 keeps it in front of the background tiles at 86.
            obj.transform.position = new Vector3(position.x - (grid.width / 2f) + 0.5f, position.y - (grid.height / 2f) + 0.5f + controller.offsetY, 85f);
            obj.isStatic = true;

            Texture2D texture = (Texture2D)Resources.Load("Games/Synapse/012-pipe");
            obj.GetComponent<Renderer>().material.mainTexture = texture;
            obj.GetComponent<Renderer>().material.SetFloat("_Mode", 2f); //transparent

            UpdateModel();

            // Set after UpdateModel, so nothing called during Init may rely on position.
            this.position = position;
        }

        public override bool IsCrossable(Vector2 position, Vector2 incomingDir)
        {
            // incomingDir is the piece's direction of travel, so moving up means entering through
            // the south side; ne and nw have a closed south side and block it.
            if (incomingDir == Vector2.up)
            {
                if (direction == facingDirection.ne || direction == facingDirection.nw)
                    return false;
            }
            if (incomingDir == -Vector2.up)
            {
                if (direction == facingDirection.se || direction == facingDirection.sw)
                    return false;
            }

            if (incomingDir == Vector2.right)
            {
                if (direction == facingDirection.ne || direction == facingDirection.se)
                    return false;
            }
            if (incomingDir == -Vector2.right)
            {
                if (direction == facingDirection.nw || direction == facingDirection.sw)
                    return false;
            }

            return true;
        }

        public override void Cross(Vector2 position, Vector2 incomingDir)
        {
            // Only reached when IsCrossable was true, so a blocked entry never gets here; an
            // unmatched direction would leave the zero vector and stop the piece.
            Vector2 exitDirection = new Vector2();
            switch (direction)
            {
                // ne is open to north and east: a piece moving down leaves to the right, a piece
                // moving left leaves upward.
                case facingDirection.ne:
                    if (incomingDir == -Vector2.up)
                        exitDirection = Vector2.right;
                    else
                        exitDirection = Vector2.up;
                    break;
                case facingDirection.nw:
                    if (incomingDir == -Vector2.up)
                        exitDirection = -Vector2.right;
                    else
                        exitDirection = Vector2.up;
                    break;
                case facingDirection.se:
                    if (incomingDir == Vector2.up)
                        exitDirection = Vector2.right;
                    else
                        exitDirection = -Vector2.up;
                    break;
                case facingDirection.sw:
                    if (incomingDir == Vector2.up)
                        exitDirection = -Vector2.right;
                    else
                        exitDirection = -Vector2.up;
                    break;
            }

            // Sets the piece's new travel direction on the controller instead of moving it
            // directly.
            controller.neuronMovement = exitDirection;
            controller.PlaySoundSwish();
        }
        public override void Destroy()
        {
            UnityEngine.Object.Destroy(obj);
        }

        public void Rotate()
        {
            // Cycles ne, se, sw, nw and back to ne, e.g. nw (3) + 1 = 4 % 4 = 0.
            direction = (facingDirection)(((int)direction + 1) % 4);
            UpdateModel();
        }

        /// <summary>
        /// True when either exit side of the current facing leads off the board or into a neighbour
        /// that refuses entry from this side, so a piece sent through could not continue.
        /// </summary>
        public bool NeedToSkip()
        {
            bool needSkip = false;
            if (direction == facingDirection.ne)
            {
                // Only the upper bounds are checked here and only the lower bounds in the se and
                // sw cases, matching the one edge each exit can cross.
                if ((position + Vector2.up).y >= grid.height)
                {
                    needSkip = true;
                }
                else if (grid.getGridCell(position + Vector2.up) != null)
                {
                    if (!grid.getGridCell(position + Vector2.up).IsCrossable(position + Vector2.up, Vector2.up))
                        needSkip = true;
                }


                if ((position + Vector2.right).x >= grid.width)
                {
                    needSkip = true;
                }
                else if (grid.getGridCell(position + Vector2.right) != null)
                {
                    if (!grid.getGridCell(position + Vector2.right).IsCrossable(position + Vector2.right, Vector2.right))
                        needSkip = true;
                }

            }
            else if (direction == facingDirection.se)
            {
                if ((position - Vector2.up).y < 0)
                {
                    needSkip = true;
                }
                else if (grid.getGridCell(position - Vector2.up) != null)
                {
                    if (!grid.getGridCell(position - Vector2.up).IsCrossable(position - Vector2.up, -Vector2.up))
                        needSkip = true;
                }


                if ((position + Vector2.right).x >= grid.width)
                {
                    needSkip = true;
                }
                else if (grid.getGridCell(position + Vector2.right) != null)
                {
                    if (!grid.getGridCell(position + Vector2.right).IsCrossable(position + Vector2.right, Vector2.right))
                        needSkip = true;
                }

            }
            else if (direction == facingDirection.nw)
            {
                if ((position + Vector2.up).y >= grid.height)
                {
                    needSkip = true;
                }
                else if (grid.getGridCell(position + Vector2.up) != null)
                {
                    if (!grid.getGridCell(position + Vector2.up).IsCrossable(position + Vector2.up, Vector2.up))
                        needSkip = true;
                }


                if ((position - Vector2.right).x < 0)
                {
                    needSkip = true;
                }
                else if (grid.getGridCell(position - Vector2.right) != null)
                {
                    if (!grid.getGridCell(position - Vector2.right).IsCrossable(position - Vector2.right, -Vector2.right))
                        needSkip = true;
                }

            }
            else if (direction == facingDirection.sw)
            {
                if ((position - Vector2.up).y < 0)
                {
                    needSkip = true;
                }
                else if (grid.getGridCell(position - Vector2.up) != null)
                {
                    if (!grid.getGridCell(position - Vector2.up).IsCrossable(position - Vector2.up, -Vector2.up))
                        needSkip = true;
                }


                if ((position - Vector2.right).x < 0)
                {
                    needSkip = true;
                }
                else if (grid.getGridCell(position - Vector2.right) != null)
                {
                    if (!grid.getGridCell(position - Vector2.right).IsCrossable(position - Vector2.right, -Vector2.right))
                        needSkip = true;
                }

            }
            return needSkip;
        }

        private void UpdateModel()
        {
            // Orientation is a z rotation of one texture: se is 0 degrees and each clockwise step
            // in the enum subtracts 90, wrapping 0 to 270 for sw.
            switch(direction)
            {
                case facingDirection.sw:
                    obj.transform.localEulerAngles = new Vector3(0, 0, 270f);
                    break;
                case facingDirection.nw:
                    obj.transform.localEulerAngles = new Vector3(0, 0, 180f);
                    break;
                case facingDirection.se:
                    obj.transform.localEulerAngles = new Vector3(0, 0, 0f);
                    break;
                case facingDirection.ne:
                    obj.transform.localEulerAngles = new Vector3(0, 0, 90f);
                    break;
            }
        }
    }
}
