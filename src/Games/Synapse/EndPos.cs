using UnityEngine;

namespace Games.Synapse 
{
    /// <summary>
    /// The exit cell. It starts locked, and only a piece crossing it once unlocked stops the piece
    /// and ends the game.
    /// </summary>
    public class EndPos : Cell, ICrossable
    {
        private bool locked = false;

        private controllerScript controller;
        private gridScript grid;

        public void Init(Vector2 position, bool newLocked, gridScript _grid, controllerScript _controller)
        {
            controller = _controller;
            grid = _grid;

            obj = gameObject;
            obj.name = "EndPos";

            Material mat = obj.GetComponent<Renderer>().material;
            Texture2D texture = (Texture2D)Resources.Load("Games/Synapse/011-door_closed");

            mat.SetFloat("_Mode", 2f); //transparent
            // Called after the transparent mode is set so the material change is picked up.
            obj.GetComponent<Renderer>().UpdateGIMaterials();
            mat.mainTexture = texture;

            obj.transform.SetParent(controller.gameMasterParent.transform);
            obj.transform.position = new Vector3(position.x - (grid.width / 2f) + 0.5f, position.y - (grid.height / 2f) + 0.5f + controller.offsetY, 85f);
            obj.isStatic = true;

            this.position = position;

            locked = newLocked;
        }

        public override bool IsCrossable(Vector2 position, Vector2 incomingDir)
        {
            return !locked;
        }

        /// <summary>
        /// Stops movement before EndGame so the piece does not carry on past the exit.
        /// </summary>
        public override void Cross(Vector2 position, Vector2 incomingDir)
        {
            controller.neuronMovement = Vector2.zero;
            controller.EndGame();
        }

        public void Unlock()
        {
            locked = false;

            Texture2D texture = (Texture2D)Resources.Load("Games/Synapse/010-door_open");
            obj.GetComponent<Renderer>().material.mainTexture = texture;
        }
        public override void Destroy()
        {
            UnityEngine.Object.Destroy(obj);
            // Resets the grid's exit marker to (-1,-1), which means no exit is placed.
            grid.endPosition = new Vector2(-1,-1);
        }

    }
}
