using System.Collections.Generic;
using UnityEngine;

namespace Games.Synapse
{
    /// <summary>
    /// A diagonal mirror that turns the signal 90 degrees and can be stepped round a quarter turn
    /// at a time.
    /// </summary>
    public class RotatingDeflector : Cell, ICrossable
    {
        private controllerScript controller;
        private gridScript grid;

        /// <summary>
        /// Each value names the two open sides of the cell; the signal may enter only from the
        /// opposite sides.
        /// </summary>
        public enum facingDirection
        {//lines which imagine split cell into two sections
            ne = 0, //   /  -   se = 1,
            se = 1, //   \  -   ne = 0
            sw = 2, //   /  -   nw = 3
            nw = 3   //   \  -   sw = 2
        }
        public enum rotatingDirection
        {
            clockwise = 0, anticlockwise = 1
        }

        /// <summary>
        /// Shared across all instances; Init adds each position and Destroy removes it, so
        /// duplicates appear if two deflectors share a cell.
        /// </summary>
        public static List<Vector2> positions = new List<Vector2>();

        public facingDirection direction;
        public rotatingDirection rotation;


        public void Init(Vector2 position, facingDirection newDirection, rotatingDirection newRotation, gridScript _grid, controllerScript _controller)
        {
            this.controller = _controller;
            this.grid = _grid;

            direction = newDirection;
            rotation = newRotation;

            obj = gameObject;
            obj.name = "RotatingDeflector";

            obj.transform.SetParent(controller.gameMasterParent.transform);
            obj.transform.position = new Vector3(position.x - grid.width/2f + 0.5f, position.y - grid.height/2f + 0.5f + controller.offsetY, 85);

            obj.isStatic = true;



            Texture2D diffuseMap = (Texture2D)Resources.Load("Games/Synapse/012-pipe");
            obj.GetComponent<Renderer>().material.mainTexture = diffuseMap;
            obj.GetComponent<Renderer>().material.SetFloat("_Mode", 2);
            obj.GetComponent<Renderer>().UpdateGIMaterials();

            UpdateModel();

            this.position = position;
            positions.Add(position);

        }

        /// <summary>
        /// The signal may not enter heading toward a side that is open; ne refuses up and right
        /// movement, for example.
        /// </summary>
        public override bool IsCrossable(Vector2 position, Vector2 incomingDir)
        {
            if (incomingDir == Vector2.up){
                if (direction == facingDirection.ne || direction == facingDirection.nw) return false;
            }
            if (incomingDir == -Vector2.up){
                if (direction == facingDirection.se || direction == facingDirection.sw) return false;
            }
            if (incomingDir == Vector2.right){
                if (direction == facingDirection.ne || direction == facingDirection.se) return false;
            }
            if (incomingDir == -Vector2.right){
                if (direction == facingDirection.nw || direction == facingDirection.sw) return false;
            }

            return true;
        }

        public override void Cross(Vector2 position, Vector2 incomingDir)
        {
            Vector2 newDir = new Vector2();

            // The exit is whichever open side is not facing the incoming direction: ne entered
            // moving down leaves right, otherwise up.
            switch (direction)
            {
                case facingDirection.ne:
                    if(incomingDir == -Vector2.up) newDir = Vector2.right;
                    else newDir = Vector2.up;
                    break;
                case facingDirection.nw:
                    if (incomingDir == -Vector2.up) newDir = -Vector2.right;
                    else newDir = Vector2.up;
                    break;
                case facingDirection.se:
                    if (incomingDir == Vector2.up) newDir = Vector2.right;
                    else newDir = -Vector2.up;
                    break;
                case facingDirection.sw:
                    if (incomingDir == Vector2.up) newDir = -Vector2.right;
                    else newDir = -Vector2.up;
                    break;
            }

            controller.neuronMovement = newDir;
            controller.PlaySoundSwish();
        }

        public void Rotate()
        {
            if (rotation == rotatingDirection.clockwise)
            {
                direction = (facingDirection)(((int)direction + 1) % 4);
            }
            else
            {
                // Adding 3 mod 4 steps back one value without a negative result, e.g. ne (0) goes
                // to nw (3).
                direction = (facingDirection)(((int)direction + 3) % 4);
            }

            UpdateModel();


        }

        /// <summary>
        /// True when either open side faces the grid edge or a neighbour that would refuse the
        /// signal, so a rotation to this facing can be passed over.
        /// </summary>
        public bool NeedToSkip()
        {

            bool needToSkip = false;

            // Without a grid nothing can be checked, so the facing is never skipped.
            if (grid == null) return false;

            //edge cells should be checked for borders
            if (direction == facingDirection.ne)
            {
                if (position.y + 1 >= grid.height) needToSkip = true;
                else if (grid.getGridCell(position + Vector2.up) != null && 
                         !grid.getGridCell(position + Vector2.up).IsCrossable(position + Vector2.up, Vector2.up))
                            needToSkip = true;
                
                if (position.x + 1 >= grid.width) needToSkip = true;
                else if (grid.getGridCell(position + Vector2.right) != null && 
                         !grid.getGridCell(position + Vector2.right).IsCrossable(position + Vector2.right, Vector2.right))
                            needToSkip = true;
            }

            if (direction == facingDirection.se)
            {
                if (position.y - 1 < 0) needToSkip = true;
                else if (grid.getGridCell(position - Vector2.up) != null && 
                        !grid.getGridCell(position - Vector2.up).IsCrossable(position - Vector2.up, -Vector2.up))
                            needToSkip = true;

                if (position.x + 1 >= grid.width) needToSkip = true;
                else if (grid.getGridCell(position + Vector2.right) != null && 
                        !grid.getGridCell(position + Vector2.right).IsCrossable(position + Vector2.right, Vector2.right))
                            needToSkip = true;
            }

            if (direction == facingDirection.nw)
            {
                if (position.y + 1 >= grid.height) needToSkip = true;
                else if (grid.getGridCell(position + Vector2.up) != null && 
                        !grid.getGridCell(position + Vector2.up).IsCrossable(position + Vector2.up, Vector2.up))
                            needToSkip = true;

                if (position.x - 1 < 0) needToSkip = true;
                else if (grid.getGridCell(position - Vector2.right) != null && 
                        !grid.getGridCell(position - Vector2.right).IsCrossable(position - Vector2.right, -Vector2.right))
                            needToSkip = true;
            }

            if (direction == facingDirection.sw)
            {
                if (position.y - 1 < 0) needToSkip = true;
                else if (grid.getGridCell(position - Vector2.up) != null &&
                        !grid.getGridCell(position - Vector2.up).IsCrossable(position - Vector2.up, -Vector2.up))
                            needToSkip = true;

                if (position.x - 1 < 0) needToSkip = true;
                else if (grid.getGridCell(position - Vector2.right) != null && 
                        !grid.getGridCell(position - Vector2.right).IsCrossable(position - Vector2.right, -Vector2.right))
                            needToSkip = true;
            }

            return needToSkip;
        }

        private void UpdateModel()
        {
            // The angles must match the enum's meaning of each facing; se is the texture's
            // unrotated pose.
            switch (this.direction)
            {
                case facingDirection.ne:
                    this.obj.transform.localEulerAngles = new Vector3(0, 0, 90);
                    break;
                case facingDirection.nw:
                    this.obj.transform.localEulerAngles = new Vector3(0, 0, 180);
                    break;
                case facingDirection.se:
                    this.obj.transform.localEulerAngles = new Vector3(0, 0, 0);
                    break;
                case facingDirection.sw:
                    this.obj.transform.localEulerAngles = new Vector3(0, 0, 270);
                    break;
            }
        }

        public override void Destroy()
        {
            Destroy(obj);
            positions.Remove(position);
        }




    }


}
