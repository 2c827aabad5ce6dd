// The BrainBlocks scene (Space Blocks), loaded by GameBase beside the shell: the game's camera carrying the
// GameManager, the holder its boards are built under, and the tile and thruster prefabs it clones.
using UnityEngine;
using UnityEngine.StandIn;
using static Player.Kit;

namespace Player.Scenes
{
    public static class BrainBlocksScene
    {
        [Scene("BrainBlocks")]
        public static void Build()
        {
            // GameBase owns the audio listener, so the game's camera has none.
            var cam = MainCamera(size: 3f, position: new Vector3(0.225f, -0.4f, -10), listener: false);
            var gm = cam.gameObject.Add<Games.BrainBlocks.GameManager>();
            gm.gridHolder = Go("GridHolder");
            gm.CubeCorrect = Engine.BuildAsset(() => Tile("CubeCorrect", new Color(1f, 0.85f, 0.2f)));
            gm.CubeIncorrect = Engine.BuildAsset(() => Tile("CubeIncorrect", new Color(0.2f, 0.3f, 0.6f)));
            gm.thrusterPrefab = Engine.BuildAsset(() => Go("Thruster", null, typeof(ParticleSystem), typeof(ParticleSystemRenderer)));
        }

        /// <summary>A tile: a cube whose colour shows on the face turned up when it flips.</summary>
        static GameObject Tile(string name, Color face)
        {
            var tile = GameObject.CreatePrimitive(PrimitiveType.Cube);
            tile.name = name;
            tile.GetComponent<Renderer>().material.color = face;
            return tile;
        }
    }
}
