// The HexConnect scene (Robolink), loaded by GameBase beside the shell: the game's camera carrying the
// GameManager and GenerateLevel, the game's canvas (background, robot, rotation-direction button, the parent
// the tiles are built under) and the hex tile prefab. The camera sees one world unit as one pixel around the
// origin and the canvas lies there, so the tiles sit where GenerateLevel places them and a click on a tile
// reaches its collider (OnMouseDown), as in a camera-space canvas.
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Player.Kit;

namespace Player.Scenes
{
    public static class HexConnectScene
    {
        const float TileWidth = 133f, TileHeight = 116f;

        static readonly string[] Directions =
        {
            "None", "SingleCL", "SingleFL", "SingleS", "SingleFR", "SingleCR",
            "DoubleCL_FL", "DoubleCL_S", "DoubleCL_FR", "DoubleCL_CR", "DoubleFL_S", "DoubleFL_FR", "DoubleFL_CR", "DoubleS_FR", "DoubleS_CR", "DoubleFR_CR",
            "TripleCL_FL_S", "TripleCL_FL_FR", "TripleCL_FL_CR", "TripleCL_S_FR", "TripleCL_S_CR", "TripleCL_FR_CR", "TripleFL_S_FR", "TripleFL_S_CR", "TripleFL_FR_CR", "TripleS_FR_CR",
            "QuadCL_FL_S_FR", "QuadCL_FL_S_CR", "QuadCL_S_FR_CR", "QuadFL_S_FR_CR", "Full"
        };

        [Assets]
        static void Art()
        {
            foreach (var d in Directions) Engine.RegisterArt(typeof(Texture2D), "Games/HexConnect/HexagonDirections/Hex" + d);
            Engine.RegisterArt(typeof(Texture2D), "Games/HexConnect/TopperBackgroundPowered", "Games/HexConnect/TopperBackgroundUnpowered",
                "Games/HexConnect/battery", "Games/HexConnect/lightOff", "Games/HexConnect/lightOn");
            Engine.RegisterArt(typeof(AudioClip), "Games/HexConnect/RobotSound", "Audio/GamesShared/ElectricZap", "Audio/GamesShared/UITick",
                "Audio/GamesShared/StoneDragLoop", "Audio/GamesShared/Clink0", "Audio/GamesShared/Clink1", "Audio/GamesShared/Clink2");
        }

        [Scene("HexConnect")]
        public static void Build()
        {
            // GameBase owns the audio listener, so the game's camera has none.
            var cam = MainCamera(size: Screen.height / 2f, listener: false);

            var canvas = Canvas("HexCanvas", null, RenderMode.WorldSpace);
            canvas.GetComponent<Canvas>().worldCamera = cam;
            var scaler = canvas.GetComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(1920, 1080);
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);

            var gm = cam.gameObject.Add<HexConnect.GameManager>();
            var gen = cam.gameObject.Add<HexConnect.GenerateLevel>();
            gm.localCanvas = gen.localCanvas = canvas;
            gm.backgroundObj = Image("Background", canvas.transform, 0, 0, 1920, 1080).gameObject;
            gm.robotObj = Image("Robot", canvas.transform, -700, -250, 300, 300);
            gm.sadRobot = Blank("RobotSad");
            gm.happyRobot = Blank("RobotHappy");
            gm.happyRobotLightOff = Blank("RobotHappyLightOff");
            gm.robotEndAnimSprites = new[] { Blank("RobotEnd0"), Blank("RobotEnd1"), Blank("RobotEnd2") };
            gm.toggleRotDirButton = (RectTransform)Button("RotDirButton", canvas.transform, "Turn", 750, -400, 160, 100, gm, nameof(gm.ToggleRotDir)).transform;
            gen.hexParent = Rect("HexParent", canvas.transform, 0, 0, 0, 0).gameObject;
            gen.hexPrefab = Engine.BuildAsset(Tile);
        }

        /// <summary>The tile: its hexagon image, the topper (battery or bulb background) with its icon, a
        /// hexagonal collider for clicks, ProcessHex and RotateHex.</summary>
        static GameObject Tile()
        {
            var tile = Rect("Hex", null, 0, 0, TileWidth, TileHeight, typeof(PolygonCollider2D), typeof(ProcessHex), typeof(RotateHex)).gameObject;
            float w = TileWidth / 2, h = TileHeight / 2;
            tile.GetComponent<PolygonCollider2D>().points = new[]
            {
                new Vector2(-w, 0), new Vector2(-w / 2, -h), new Vector2(w / 2, -h), new Vector2(w, 0), new Vector2(w / 2, h), new Vector2(-w / 2, h)
            };
            Image("HexImage", tile.transform, 0, 0, TileWidth, TileHeight);
            var topper = Image("Topper", tile.transform, 0, 0, 80, 80);
            Image("Icon", topper.transform, 0, 0, 60, 60);
            return tile;
        }

        static Sprite Blank(string name) => Sprite.Create(new Texture2D(64, 64) { name = name }, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
    }
}
