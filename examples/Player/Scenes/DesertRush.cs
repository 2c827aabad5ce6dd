// The DesertRush scene (Desert Rush), on its own or loaded by GameBase beside the shell: the game's camera
// carrying DesertGame and an audio listener, the lanes, floor, background and billboards, the player cube with
// its face, the cube and pickup pools, the next-stage and wall-sound triggers, the stage and debug systems, and
// the game's canvas (score, the standalone pause and game over panels, the reversal sign and the debug
// widgets); then the prefabs it clones and loads. The cubes run on 3D box triggers: the player carries a
// kinematic Rigidbody, and every collider is a little smaller than a lane so that neighbours never touch.
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Player.Kit;

namespace Player.Scenes
{
    public static class DesertRushScene
    {
        /// <summary>
        /// Cube is the lane pitch. The collider's local size of 0.9 gives a world size of 0.675,
        /// 0.075 less than a lane, so cubes in neighbouring lanes never touch.
        /// </summary>
        const float Cube = 0.75f, ColliderSize = 0.9f;

        [Scene("DesertRush")]
        public static void Build()
        {
            var cam = MainCamera("Main Camera", false, 5f, new Vector3(0, 2.2f, -3.85f));
            cam.transform.localEulerAngles = new Vector3(12f, 0, 0);
            // DesertGame lives on the camera object.
            var game = cam.gameObject.Add<DesertGame>();
            game.gameCamera = cam;

            game.lanesParent = Go("Lanes").transform;
            // Eight lanes 0.75 apart from -2.625 to 2.625, centred on x 0; a width of 0.7 leaves
            // 0.05 between lanes.
            for (int x = 0; x < 8; x++) Block("Lane" + x, game.lanesParent, new Vector3(-2.625f + x * Cube, -0.4f, 2f), new Vector3(0.7f, 0.05f, 30f), false);
            game.desertFloor = Block("DesertFloor", null, new Vector3(0, -0.45f, 0), new Vector3(30f, 0.05f, 60f), false);
            game.background = Block("Background", null, new Vector3(0, 5f, 40f), new Vector3(120f, 40f, 0.1f), false);
            game.desertObjectsParent = Go("DesertObjects").transform;
            foreach (float x in new[] { -3.5f, 3.5f })
            {
                var board = Block("Billboard", game.desertObjectsParent, new Vector3(x, 1.5f, 10f), new Vector3(1.5f, 1f, 0.1f), false);
                board.gameObject.Add<DesertGameBillboard>().gameManager = game;
            }
            game.cubePoolTrans = Go("CubePool").transform;
            game.pickupPoolTrans = Go("PickupPool").transform;
            game.nextStageCube = Trigger("NextStageCube");
            game.wallSoundTriggerCube = Trigger("WallSoundTriggerCube");
            game.levelCubePrefab = Engine.BuildAsset(() => Block("StageCube", null, Vector3.zero, Vector3.one * Cube, false).gameObject).transform;
            // Bad cubes are triggers and carry a mover; stage cubes are solid and static.
            game.badCubePrefab = Engine.BuildAsset(() => Moving(Block("BadCube", null, Vector3.zero, Vector3.one * Cube, true)).gameObject).transform;
            game.pickupPrefab = Engine.BuildAsset(Pickup).transform;

            var player = Block("Player", null, new Vector3(0, 0, 2f), Vector3.one * Cube, false);
            player.GetComponent<BoxCollider>().size = Vector3.one * ColliderSize;
            var body = player.gameObject.Add<Rigidbody>();
            // Trigger messages need a Rigidbody on one side of the contact. Kinematic and without
            // gravity, it reports the player's contacts without moving the cube by physics.
            body.isKinematic = true;
            body.useGravity = false;
            var face = Go("Face", player, typeof(SpriteRenderer));
            // A unit cube's face is at local z -0.5, so -0.51 puts the sprite just in front of the
            // face the camera sees.
            face.transform.localPosition = new Vector3(0, 0, -0.51f);
            game.player = player.gameObject.Add<DesertGamePlayer>();
            game.player.gameManager = game;
            game.player.happySprite = Art<Sprite>("Sprites/FaceHappy");
            game.player.unhappySprite = Art<Sprite>("Sprites/FaceUnhappy");
            game.player.scaredSprite = Art<Sprite>("Sprites/FaceScared");
            face.GetComponent<SpriteRenderer>().sprite = game.player.happySprite;

            game.moveSounds = new[] { Art<AudioClip>("Audio/Move1"), Art<AudioClip>("Audio/Move2"), Art<AudioClip>("Audio/Move3") };
            game.pickupCollectSound = Art<AudioClip>("Audio/PickupCollect");
            game.playerSuccessSound = Art<AudioClip>("Audio/PlayerSuccess");
            game.playerFailureSound = Art<AudioClip>("Audio/PlayerFailure");
            game.wallPassSound = Art<AudioClip>("Audio/WallPass");

            var canvas = Canvas("DesertCanvas", null, RenderMode.ScreenSpaceOverlay, 5).transform;
            game.scoreNumber = Tmp("ScoreNumber", canvas, "1", 0, 420, 300, 120);

            var stages = Go("StageSystem").Add<DesertGameStageSystem>();
            stages.gameManager = game;
            stages.reverseSign = Image("ReverseSign", canvas, 0, 250, 300, 150).transform;
            Tmp("Text", stages.reverseSign, "REVERSED", 0, 0, 300, 150);
            stages.reverseSign.localScale = Vector3.zero;
            // The sign is built hidden, at zero scale and inactive.
            stages.reverseSign.gameObject.SetActive(false);
            game.stageSystem = stages;

            // The standalone panels; under the shell GameBase's pause and game over canvases show instead.
            var pause = Panel("PausePanel", canvas);
            Tmp("PausedText", pause, "PAUSED", 0, 150);
            Button("ResumeButton", pause, "Resume", 0, 0, 300, 80, game, nameof(DesertGame.TogglePause));
            Button("RestartButton", pause, "Restart", 0, -120, 300, 80, game, nameof(DesertGame.Restart));
            pause.gameObject.SetActive(false);
            game.pausePanel = pause;
            var over = Panel("GameOver", canvas);
            var overPanel = Rect("GameOverPanel", over, 0, 0, 800, 600);
            Tmp("Title", overPanel, "GAME OVER", 0, 200);
            Tmp("Score", overPanel, "", 0, 80);
            Button("RestartButton", overPanel, "Restart", 0, -100, 300, 80, game, nameof(DesertGame.Restart));
            over.gameObject.SetActive(false);
            game.gameOverPanel = over;

            game.debugSystem = DebugWidgets(canvas, game);
        }

        /// <summary>The debug system and its widgets, which show only with MCP.isDebug.</summary>
        static DesertGameDebugSystem DebugWidgets(Transform canvas, DesertGame game)
        {
            var dbg = Go("DebugSystem").Add<DesertGameDebugSystem>();
            dbg.gameManager = game;
            dbg.debugButton = Button("DebugButton", canvas, "Debug", 860, -480, 160, 80, dbg, nameof(dbg.ToggleDebug)).transform;
            dbg.currentStageText = Tmp("CurrentStageText", canvas, "", -700, -420, 400, 100);
            dbg.currentPositionText = Tmp("CurrentPositionText", canvas, "", -700, -500, 400, 60);
            var panel = Image("DebugPanel", canvas, 0, 0, 1600, 900).transform;
            dbg.debugPanel = panel;
            // Each field row sits 100 px below the previous one, from y 350 down to -150.
            dbg.playerRotateTimeField = Field(panel, dbg, "PlayerRotateTime", 350, nameof(dbg.ChangePlayerRotateTime), nameof(dbg.ResetPlayerRotateTime));
            dbg.startWallSpeedField = Field(panel, dbg, "StartWallSpeed", 250, nameof(dbg.ChangeStartWallSpeed), nameof(dbg.ResetStartWallSpeed));
            dbg.maxWallSpeedField = Field(panel, dbg, "MaxWallSpeed", 150, nameof(dbg.ChangeMaxWallSpeed), nameof(dbg.ResetMaxWallSpeed));
            dbg.pointsField = Field(panel, dbg, "Points", 50, nameof(dbg.ChangePoints), nameof(dbg.ResetPoints));
            dbg.minStepsFromHoleField = Field(panel, dbg, "MinStepsFromHole", -50, nameof(dbg.ChangeMinStepsFromHole), nameof(dbg.ResetMinStepsFromHole));
            dbg.maxStepsFromHoleField = Field(panel, dbg, "MaxStepsFromHole", -150, nameof(dbg.ChangeMaxStepsFromHole), nameof(dbg.ResetMaxStepsFromHole));

            var dropdown = Rect("ForceStageDropdown", panel, 350, 350, 400, 60, typeof(Image), typeof(TMP_Dropdown)).GetComponent<TMP_Dropdown>();
            // The caption is wired so the chosen option's text shows on the dropdown.
            dropdown.captionText = Tmp("Label", dropdown.transform, "", 0, 0, 400, 60);
            On(dropdown.onValueChanged, dbg, nameof(dbg.ChangeForceStageSelection));
            dbg.forceStageDropdown = dropdown;
            dbg.prevForceStageButton = Button("PrevForceStageButton", panel, "<", 100, 350, 60, 60, dbg, nameof(dbg.PreviousOptionForForceStageDropdown)).transform;
            dbg.nextForceStageButton = Button("NextForceStageButton", panel, ">", 600, 350, 60, 60, dbg, nameof(dbg.NextOptionForForceStageDropdown)).transform;
            Button("ResetForceStageButton", panel, "Reset", 350, 270, 160, 60, dbg, nameof(dbg.ResetForceStageSelection));
            dbg.stageDisplay = Rect("StageDisplay", panel, 350, 50, 480, 240);
            Rect("BlockDisplay", dbg.stageDisplay, 0, 0, 480, 240);
            dbg.reversalForceToggleText = Button("ReversalForceButton", panel, "REVERSAL FORCE ON", 350, -150, 400, 60, dbg, nameof(dbg.ToggleReversalModeForce)).GetComponentInChildren<TextMeshProUGUI>();
            dbg.moverDesertToggleText = Button("MoveDesertButton", panel, "MOVE DESERT ON", 350, -230, 400, 60, dbg, nameof(dbg.ToggleShouldMoveDesert)).GetComponentInChildren<TextMeshProUGUI>();
            Button("ResetAllButton", panel, "Reset all", 0, -350, 300, 60, dbg, nameof(dbg.ResetAll));
            Button("CloseButton", panel, "Close", 400, -350, 300, 60, dbg, nameof(dbg.ToggleDebug));
            // Switched off only after all its widgets are built and referenced.
            panel.gameObject.SetActive(false);
            return dbg;
        }

        static TMP_InputField Field(Transform panel, DesertGameDebugSystem dbg, string name, float y, string change, string reset)
        {
            Tmp(name + "Label", panel, name, -600, y, 300, 60);
            var f = Input(name + "Field", panel, "", -300, y, 250, 60);
            // Wired to onEndEdit, so a value applies when editing ends, not on every keystroke.
            On(f.onEndEdit, dbg, change);
            Button(name + "ResetButton", panel, "Reset", -80, y, 140, 60, dbg, reset);
            return f;
        }

        /// <summary>A box with a box collider a little smaller than a lane, a trigger or not.</summary>
        static Transform Block(string name, Transform parent, Vector3 position, Vector3 scale, bool trigger)
        {
            var go = GameObject.CreatePrimitive(PrimitiveType.Cube);
            go.name = name;
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.position = position;
            go.transform.localScale = scale;
            var box = go.GetComponent<BoxCollider>();
            box.isTrigger = trigger;
            // Only cube-sized blocks get the smaller collider; lanes, floor, background and
            // pickups keep a box that fills their scale.
            if (scale == Vector3.one * Cube) box.size = Vector3.one * ColliderSize;
            return go.transform;
        }

        static Transform Moving(Transform t)
        {
            t.gameObject.Add<DesertGameCubeMover>();
            return t;
        }

        /// <summary>An unseen trigger cube that rides with the wall, parked far off until a stage places it.</summary>
        static Transform Trigger(string name)
        {
            // Parked at x 1000, far from the lanes, so it meets nothing until a stage places it.
            var t = Moving(Block(name, null, new Vector3(1000f, 0, 0), Vector3.one * Cube, true));
            // Only the renderer is turned off; the collider still reports triggers.
            t.GetComponent<MeshRenderer>().enabled = false;
            return t;
        }

        static GameObject Pickup()
        {
            // A flat tile smaller than a lane; it is not cube-sized, so its trigger fills its
            // scale.
            var t = Block("Pickup", null, Vector3.zero, new Vector3(0.65f, 0.05f, 0.65f), true);
            t.gameObject.Add<DesertGamePickupRotater>().rotationVectorScalar = new Vector3(0, 0, 2f);
            return t.gameObject;
        }

        /// <summary>
        /// Every art path is under Games/DesertRush/; Resources.Load returns null for a missing
        /// asset, and it is assigned as is.
        /// </summary>
        static T Art<T>(string path) where T : Object => Resources.Load<T>("Games/DesertRush/" + path);

        /// <summary>The effects the player spawns: a particle system that removes itself after a while.</summary>
        static GameObject Effect(string name)
        {
            var go = Go(name, null, typeof(ParticleSystem));
            // Removes itself 2 seconds after it appears.
            go.Add<DesertGameDestroyAfterWait>().waitTime = 2f;
            return go;
        }

        [Prefab("Games/DesertRush/Prefabs/WaterDrops")]
        static GameObject WaterDrops() => Effect("WaterDrops");

        [Prefab("Games/DesertRush/Prefabs/GreenCubes")]
        static GameObject GreenCubes() => Effect("GreenCubes");

        /// <summary>One cell of the debug panel's stage display.</summary>
        [Prefab("Games/DesertRush/Prefabs/DebugBlock")]
        static GameObject DebugBlock()
        {
            var img = Image("DebugBlock", null, 0, 0, 60, 60);
            Tmp("CoordText", img.transform, "", 0, 0, 60, 60);
            return img.gameObject;
        }
    }
}
