using System.Collections.Generic;
using UnityEngine;

namespace Games.Synapse
{
    /// <summary>
    /// Teleports keep the signal's direction and move it to the paired target cell.
    /// </summary>
    public class Teleport : Cell, ICrossable
    {
        private ParticleSystem particle;
        private controllerScript controller;
        private gridScript grid;
        public Vector2 target;
        public Colour colour;
        public enum Colour:int
        {
            green = 0, magenta = 1, orange = 2, purple = 3
        }

        /// <summary>
        /// Shared list of all teleport positions; kept in step by Init and Destroy.
        /// </summary>
        public static List<Vector2> positions = new List<Vector2>();

        public void Init(Vector2 position, Vector2 newTarget, Colour colour, gridScript _grid, controllerScript _controller)
        {
            this.controller = _controller;
            this.grid = _grid;

            obj = gameObject;
            obj.name = "Teleport";

           
            Texture2D diffuseMap = (Texture2D)Resources.Load("Games/Synapse/013-teleport_whitescale");
            // A fresh material with the coloured-alpha shader is assigned before its mode and
            // texture are set, so the tint from ChangeColor applies to this copy.
            obj.GetComponent<Renderer>().material = new Material(GameBase.Instance.customUnlitColoredAlphaShader);
            Material material = obj.GetComponent<Renderer>().material;
            material.SetFloat("_Mode", 2);
            obj.GetComponent<Renderer>().UpdateGIMaterials();

            material.mainTexture = diffuseMap;

            obj.transform.SetParent(controller.gameMasterParent.transform);
            obj.transform.position = new Vector3(position.x - grid.width / 2f + 0.5f, position.y - grid.height / 2f + 0.5f + controller.offsetY, 85);
            obj.isStatic = true;

            // ChangeColor reads particle, so the particle must be created before it is called.
            particle = Instantiate(controller.teleportParticle);
            particle.transform.SetParent(controller.gameMasterParent.transform);
            particle.transform.position = new Vector3(position.x - grid.width / 2f + 0.5f, position.y - grid.height / 2f + 0.5f + controller.offsetY, 85);

            ChangeColor(colour);

            this.position = position;
            target = newTarget;
            positions.Add(position); 
        }

        public override void Cross(Vector2 position, Vector2 incomingDir)
        {
            grid.SetNeutronPosition(target);
            // The direction is kept unchanged, so the signal leaves the target cell moving the
            // same way it entered.
            controller.neuronMovement = incomingDir;
            controller.neuronPosition = target;
            controller.PlaySoundTeleport();
            particle.Play();

            // The target cell plays its effect too when it is itself a teleport, so both ends
            // flash.
            if (grid.getGridCell(target) is Teleport) (grid.getGridCell(target) as Teleport).PlayParticle();
        }

        public override void Destroy()
        {
            Destroy(obj);
            positions.Remove(position);
        }

        public void ChangeColor(Colour newColour)
        {
            colour = newColour;

            // MainModule is a struct, but setting startColor on it still writes through to the
            // particle system.
            ParticleSystem.MainModule ps = particle.main;
            
            switch (colour)
            {
                case Colour.green:
                    obj.GetComponent<MeshRenderer>().material.color = new Color(0.43f, 0.84f, 0f);
                    ps.startColor = new Color(0.43f, 0.84f, 0f);
                    break;
                case Colour.magenta:
                    obj.GetComponent<MeshRenderer>().material.color = new Color(0.95f, 0f, 0.39f);
                    ps.startColor = new Color(0.95f, 0f, 0.39f);
                    break;
                case Colour.orange:
                    obj.GetComponent<MeshRenderer>().material.color = new Color(1f, 0.48f, 0.09f);
                    ps.startColor = new Color(1f, 0.48f, 0.09f);
                    break;
                case Colour.purple:
                    obj.GetComponent<MeshRenderer>().material.color = new Color(0.77f, 0.09f, 0.87f);
                    ps.startColor = new Color(0.77f, 0.09f, 0.87f);
                    break;
            }

        }

        public void PlayParticle()
        {
            particle.Play();
        }
    }


}
