// The Synapse scene (Temple of Gems), loaded by GameBase beside the shell: the orthographic main camera carrying
// the controller, the parent the board is built under, the "Plane" with gridScript and the levels file, the
// panel behind the board, the input reader, and the touch collider that follows the sphere (tagged Player).
// Also the quad and teleport particle prefabs the board is built from, and the board's art and sounds.
using UnityEngine;
using UnityEngine.StandIn;
using static Player.Kit;

namespace Player.Scenes
{
    public static class SynapseScene
    {
        [Assets]
        static void Art()
        {
            foreach (var t in new[] { "005-board-square", "006-tile", "007-block", "008-player_mask", "009-gem_collectable",
                "010-door_open", "011-door_closed", "012-pipe", "013-teleport_whitescale" })
                Engine.RegisterArt(typeof(Texture2D), "Games/Synapse/" + t);
            Engine.RegisterArt(typeof(AudioClip), "Games/Synapse/Audio/EthnicTrail1", "Games/Synapse/Audio/CollectedAllKeys",
                "Games/Synapse/Slingshot", "Audio/GamesShared/Thud1", "Audio/GamesShared/StoneDrag1", "Audio/GamesShared/teleport_mono");
        }

        [Scene("Synapse")]
        public static void Build()
        {
            // The Plane comes first, so that its levels are counted before the controller hands the game to GameBase.
            var plane = GameObject.CreatePrimitive(PrimitiveType.Plane);
            plane.name = "Plane";
            plane.transform.rotation = Quaternion.Euler(-90, 0, 0);
            var grid = plane.Add<Games.Synapse.gridScript>();
            grid.levelsFile = Resources.Load<TextAsset>("Games/Synapse/levels");
            var canvas = Canvas("BoardCanvas", null, RenderMode.ScreenSpaceOverlay, -10);
            grid.backgroundPanel = Image("BackgroundPanel", canvas.transform, 0, 0, 420, 420).gameObject;

            // GameBase owns the audio listener, so the game's camera has none. It stands at z -10, so the editor's
            // click overlays at z -2 lie between it and the board.
            var cam = MainCamera(listener: false);
            var ctl = cam.gameObject.Add<Games.Synapse.controllerScript>();
            ctl.gameMasterParent = Go("GameMaster");
            ctl.speed = 8f;
            ctl.fastRotateSpeed = 360f;
            ctl.slowRotateSpeed = 30f;
            ctl.quad = Engine.BuildAsset(() => GameObject.CreatePrimitive(PrimitiveType.Quad));
            ctl.teleportParticle = Engine.BuildAsset(() => Go("TeleportParticle", null, typeof(ParticleSystem), typeof(ParticleSystemRenderer)))
                .GetComponent<ParticleSystem>();
            var main = ctl.teleportParticle.main;
            main.loop = false;
            main.playOnAwake = false;

            Go("Input").Add<Games.Synapse.inputScript>();
            var touch = GameObject.CreatePrimitive(PrimitiveType.Quad);
            touch.name = "SphereTouch";
            touch.tag = "Player";
            touch.GetComponent<Renderer>().enabled = false;
        }
    }
}
