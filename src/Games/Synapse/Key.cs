using UnityEngine;

namespace Games.Synapse
{
    /// <summary>
    /// A collectible cell; the static counters are shared by every key, so they span all grids and
    /// levels until reset elsewhere.
    /// </summary>
    public class Key : Cell, ICrossable, IPickable
    {
        private controllerScript controller;
        private gridScript grid;
        public static int numberOfKeys = 0;
        public static int numberOfKeysCollected = 0;
        private bool hasMyKeyBeenRemoved=false;

        public void Init(Vector2 position, gridScript _grid, controllerScript _controller)
        {
            this.controller = _controller;
            this.grid = _grid;
            numberOfKeys++;

            obj = gameObject;
            obj.name = "Key";

            Material mat = obj.GetComponent<Renderer>().material;

            Texture2D diffuseMap = (Texture2D)Resources.Load("Games/Synapse/009-gem_collectable");
            mat.mainTexture = diffuseMap;
            mat.SetFloat("_Mode", 2);
            obj.GetComponent<Renderer>().UpdateGIMaterials();

            obj.transform.SetParent(controller.gameMasterParent.transform);
            obj.transform.position = new Vector3(position.x - grid.width/2f + 0.5f, position.y - grid.height/2f + 0.5f + controller.offsetY, 85);

            this.position = position;

        }

        public override void PickUp(Vector2 position, Vector2 incomingDir)
        {
            numberOfKeys--;
            hasMyKeyBeenRemoved = true;

            Destroy(obj);

            // Runs only once the last live key is picked; keys removed through Destroy also lower
            // the count but never trigger this.
            if (numberOfKeys == 0) controller.CollectedAllKeys();

            grid.grid[(int)position.x, (int)position.y] = null;


            // Post-increment passes the count before this pickup, so the first key plays with 0.
            controller.PlaySoundPickup(numberOfKeysCollected++);
        }


        public override void Destroy()
        {
            Destroy(obj);
            // The flag keeps a key that was already picked up from being counted down a second
            // time.
            if(!hasMyKeyBeenRemoved) numberOfKeys--;
        }

    }



}
