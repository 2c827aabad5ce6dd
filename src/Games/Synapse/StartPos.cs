using UnityEngine;

namespace Games.Synapse
{
    public class StartPos : Cell, ICrossable
    {
        private controllerScript controller;
        private gridScript grid;

        public void Init(Vector2 position, gridScript _grid, controllerScript _controller)
        {
            this.controller = _controller;
            this.grid = _grid;

            // The marker object is only built in the editor, so obj stays null in play and Destroy
            // has to check it.
            if (controller.editor) //don't show in release
            {
                obj = gameObject;
                obj.name = "StartPos";

                Material m = obj.GetComponent<Renderer>().material;
                m.mainTextureScale = new Vector2(0.25f, 0.25f);
                m.mainTextureOffset = new Vector2(0.75f, 0.50f);

                obj.transform.SetParent(controller.gameMasterParent.transform);
                obj.transform.position = new Vector3(position.x - grid.width / 2f + 0.5f, position.y - grid.height / 2f + 0.5f + controller.offsetY, 85);

                obj.isStatic = true;
            }
            

            this.position = position;
        }


        public override void Destroy()
        {
            if(obj != null)
                Destroy(obj);

            // (-1, -1) lies outside the grid and marks that no start position is set.
            grid.startPosition = new Vector2(-1f, -1f);
        }


    }
}
