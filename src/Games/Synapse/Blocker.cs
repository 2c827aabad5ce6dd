using UnityEngine;
namespace Games.Synapse
{
    /// <summary>
    /// A grid cell that nothing can pass through. It is drawn as a fixed block texture.
    /// </summary>
    public class Blocker : Cell
    {
        controllerScript controller;
        gridScript grid;

        public void Init(Vector2 position, gridScript _grid, controllerScript _controller)
        {
            controller = _controller;
            grid = _grid;

            obj = gameObject;
            obj.name = "Blocker";

            Material mat = obj.GetComponent<Renderer>().material;
            Texture2D tex = (Texture2D)Resources.Load("Games/Synapse/007-block");

            // Render mode is set to 2 before the texture is applied. Renderer GI is refreshed
            // after the mode change.
            mat.SetFloat("_Mode", 2f);
            obj.GetComponent<Renderer>().UpdateGIMaterials();
            mat.mainTexture = tex;
            obj.transform.SetParent(controller.gameMasterParent.transform);
            // Converts grid coordinates to world space, centred on the grid, at cell centres. Z is
            // fixed at 85.
            obj.transform.position = new Vector3(position.x - grid.width / 2f + 0.5f, position.y - grid.height / 2f + 0.5f + controller.offsetY, 85);

            obj.isStatic = true;

            this.position = position;
        }

        public override bool IsCrossable(Vector2 position, Vector2 incomingDir)
        {
            return false;
        }

        public override void Destroy()
        {
            Destroy(obj);
        }
    }
}
