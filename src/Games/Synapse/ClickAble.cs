/*
 * Turns mouse input on one grid slot into level edits: a left click places, cycles or replaces the
 * Cell type selected in the camera's controllerScript, and holding the right button clears the
 * slot. Each branch writes into the shared gridScript.grid array at this slot's position,
 * destroying any earlier Cell first so the slot holds one object, then initialises the new
 * component with the grid and controller. Start caches both references before any click is
 * handled. The deflector, teleport, start and end branches finish by calling controller.GridCheck.
 */
using UnityEngine;
namespace Games.Synapse
{
    public class ClickAble : MonoBehaviour
    {
        /// <summary>
        /// Grid coordinates of this slot; each component is cast to int to index grid.grid, so both
        /// must lie within the array bounds.
        /// </summary>
        public Vector2 position;
        public controllerScript.CellType type;

        controllerScript controller;
        gridScript grid;

        /// <summary>
        /// Both lookups run once, from the main camera and from the scene object named "Plane", and
        /// the cached references serve every later click.
        /// </summary>
        private void Start()
        {
            controller = Camera.main.GetComponent<controllerScript>();
            grid = GameObject.Find("Plane").GetComponent<gridScript>();
        }

        private void OnMouseDown()
        {
            // Edits happen only while the left button is held; the switch reads the current
            // selection from the camera's controller on each click.
            if (Input.GetMouseButton(0))
            {
                switch (Camera.main.GetComponent<controllerScript>().selectedCell)
                {
                    // An Empty selection leaves the slot untouched.
                    case controllerScript.CellType.Empty:
                        break;

                    case controllerScript.CellType.Blocker:
                        // Removes whatever the slot holds and adds the new component to a fresh quad,
                        // so only one Cell stays per slot.
                        if (grid.grid[(int)position.x, (int)position.y] != null)
                        {
                            grid.grid[(int)position.x, (int)position.y].GetComponent<Cell>().Destroy();
                        }
                        // Each new Cell lives on a fresh copy of controller.quad, which replaces
                        // the old array entry before Init receives the slot position.
                        grid.grid[(int)position.x, (int)position.y] = Instantiate(controller.quad);
                        grid.grid[(int)position.x, (int)position.y].gameObject.AddComponent<Blocker>().Init(position, grid, controller);
                        break;

                    // Same replace-then-init pattern as Blocker, with a Key component.
                    case controllerScript.CellType.Key:
                        if (grid.grid[(int)position.x, (int)position.y] != null)
                        {
                            grid.grid[(int)position.x, (int)position.y].GetComponent<Cell>().Destroy();
                        }
                        grid.grid[(int)position.x, (int)position.y] = Instantiate(controller.quad);
                        grid.grid[(int)position.x, (int)position.y].gameObject.AddComponent<Key>().Init(position, grid, controller);
                        break;

                    case controllerScript.CellType.Deflector:
                        //deflector needs to be shown in all possible rotations
                        if (grid.getGridCell(position) is Deflector)
                        {
                            Deflector defl = (Deflector)grid.grid[(int)position.x, (int)position.y].GetComponent<Cell>();
                            defl.Rotate();
                        }
                        else
                        {
                            if (grid.grid[(int)position.x, (int)position.y] != null)
                            {
                                grid.grid[(int)position.x, (int)position.y].GetComponent<Cell>().Destroy();
                            }
                            grid.grid[(int)position.x, (int)position.y] = Instantiate(controller.quad);
                            grid.grid[(int)position.x, (int)position.y].gameObject.AddComponent<Deflector>().Init(position, Deflector.facingDirection.ne, grid, controller);
                        }
                        controller.GridCheck();
                        break;

                    case controllerScript.CellType.RotatingDeflector:
                        // rDefl is set in both branches so the Shift handling below works on an
                        // existing or a newly placed deflector.
                        RotatingDeflector rDefl = null;
                        if (grid.getGridCell(position) is RotatingDeflector)
                        {
                            rDefl = grid.grid[(int)position.x, (int)position.y].GetComponent<RotatingDeflector>();
                            rDefl.Rotate();
                        }
                        else
                        {
                            if (grid.grid[(int)position.x, (int)position.y] != null)
                            {
                                grid.grid[(int)position.x, (int)position.y].GetComponent<Cell>().Destroy();
                            }
                            grid.grid[(int)position.x, (int)position.y] = Instantiate(controller.quad);
                            grid.grid[(int)position.x, (int)position.y].gameObject.AddComponent<RotatingDeflector>().Init(position, RotatingDeflector.facingDirection.ne, RotatingDeflector.rotatingDirection.clockwise, grid, controller);
                            rDefl = grid.grid[(int)position.x, (int)position.y].GetComponent<RotatingDeflector>();
                        }

                        // With Left Shift held, the spin direction toggles because (int)rotation +
                        // 1 modulo 2 maps 0 to 1 and 1 to 0, and Rotate runs again, so an existing
                        // deflector rotates twice on a shift-click and a new one once.
                        if (Input.GetKey(KeyCode.LeftShift))
                        {
                            rDefl.rotation = (RotatingDeflector.rotatingDirection)(((int)rDefl.rotation + 1) % 2);
                            rDefl.Rotate();
                        }
                        controller.GridCheck();
                        break;

                    case controllerScript.CellType.Teleport:
                        // Clicking an existing Teleport cycles its colour through four values: the
                        // int value plus 1 modulo 4, so 3 wraps to 0.
                        if (grid.getGridCell(position) is Teleport)
                        {
                            Teleport temp = (Teleport)grid.grid[(int)position.x, (int)position.y].GetComponent<Cell>();
                            temp.ChangeColor((Teleport.Colour)((int)(temp.colour + 1) % 4));
                        }
                        else
                        {
                            if (grid.grid[(int)position.x, (int)position.y] != null)
                            {
                                grid.grid[(int)position.x, (int)position.y].GetComponent<Cell>().Destroy();
                            }
                            grid.grid[(int)position.x, (int)position.y] = Instantiate(controller.quad);
                            // A new Teleport gets this slot as both position arguments and starts
                            // green.
                            grid.grid[(int)position.x, (int)position.y].gameObject.AddComponent<Teleport>().Init(position, position, Teleport.Colour.green, grid, controller);
                        }
                        controller.GridCheck();
                        break;

                    case controllerScript.CellType.StartPos:
                        // The earlier start cell is destroyed and its slot nulled only when
                        // startPosition differs from both (0,0) and (-1,-1); if that slot is this
                        // one, the null check below then finds nothing left to destroy.
                        if (grid.startPosition != new Vector2(0, 0) &&
                            grid.startPosition != new Vector2(-1, -1))
                        {
                            Vector2 tempStart = grid.startPosition;
                            grid.grid[(int)tempStart.x, (int)tempStart.y].GetComponent<Cell>().Destroy();
                            grid.grid[(int)tempStart.x, (int)tempStart.y] = null;
                        }

                        if (grid.grid[(int)position.x, (int)position.y] != null)
                        {
                            grid.grid[(int)position.x, (int)position.y].GetComponent<Cell>().Destroy();
                        }
                        grid.grid[(int)position.x, (int)position.y] = Instantiate(controller.quad);
                        grid.grid[(int)position.x, (int)position.y].gameObject.AddComponent<StartPos>().Init(position, grid, controller);

                        // Recording the position here is what lets the next StartPos placement
                        // find and remove this cell.
                        grid.startPosition = position;

                        controller.GridCheck();
                        break;

                    case controllerScript.CellType.EndPos:
                        // Mirrors the start branch: the recorded end cell is cleared under the
                        // same two coordinate checks, then a new EndPos is built here with true
                        // and stored as endPosition.
                        if (grid.endPosition != new Vector2(0, 0) &&
                        grid.endPosition != new Vector2(-1, -1))
                        {
                            Vector2 tempEnd = grid.endPosition;
                            grid.grid[(int)tempEnd.x, (int)tempEnd.y].GetComponent<Cell>().Destroy();
                            grid.grid[(int)tempEnd.x, (int)tempEnd.y] = null;
                        }

                        if (grid.grid[(int)position.x, (int)position.y] != null)
                        {
                            grid.grid[(int)position.x, (int)position.y].GetComponent<Cell>().Destroy();
                        }
                        grid.grid[(int)position.x, (int)position.y] = Instantiate(controller.quad);
                        grid.grid[(int)position.x, (int)position.y].gameObject.AddComponent<EndPos>().Init(position, true, grid, controller);

                        grid.endPosition = position;
                        controller.GridCheck();
                        break;
                }
            }
        }

        /// <summary>
        /// Unity calls this every frame the pointer is over the slot, so dragging with the right
        /// button held clears each slot crossed; GridCheck runs only when a Cell was actually
        /// removed.
        /// </summary>
        private void OnMouseOver()
        {
            if (Input.GetMouseButton(1))
            {
                if (grid.grid[(int)position.x, (int)position.y] != null)
                {
                    grid.grid[(int)position.x, (int)position.y].GetComponent<Cell>().Destroy();
                    grid.grid[(int)position.x, (int)position.y] = null;
                    controller.GridCheck();
                }
            }
        }
    }
}
