// The HoneycombHex scene, loaded by GameBase beside the shell (no menu lists it): the camera carrying the
// HoneycombHexGameManager, the world canvas with the score texts, the board container with the line indicators,
// the two walls of wall crystals (leftTop and rightTop, top first), the fixed floor crystals under the first
// line, the TopBoundary (tagged "Finish") that ends the game and the AlertBoundary trigger under it, the five
// inventory slots (ordered as SmartBombType) and the prefabs the manager clones. The board works in world
// units: hexagons of longest radius 5, columns 0 to 10 from x = 0 to 75, row r at y = r * 4.33.
using System.Collections.Generic;
using Games.HoneycombHex;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Player.Kit;

namespace Player.Scenes
{
    public static class HoneycombHexScene
    {
        const float R = 5f;
        static readonly float S = R / 2 * Mathf.Sqrt(3);
        static readonly Color Background = new Color(0.12f, 0.1f, 0.08f);

        [Scene("HoneycombHex")]
        public static void Build()
        {
            // GameBase owns the audio listener, so the game's camera has none.
            var camera = MainCamera(size: 58, position: new Vector3(38, 45, -10), listener: false);
            camera.backgroundColor = Background;
            var gm = camera.gameObject.Add<HoneycombHexGameManager>();
            gm.activeCrystals = new List<Crystal>();
            gm.switchControlFirstSelected = new List<Crystal>();
            gm.controlChainSelected = new List<Crystal>();
            gm.smartBombSelectedCrystals = new List<Crystal>();
            gm.levelsFile = Resources.Load<TextAsset>("CrystalCrushLevels");

            gm.longestHexagonRadius = R;
            gm.cColliderA = R;
            gm.cColliderThreshold = 1f;
            gm.cSnapTreshold = 1f;
            gm.cVelocityTreshold = 9f;
            gm.cMinMagnitude = 10f;
            gm.cAdjustTreshold = 0.5f;
            gm.cGravityMagnitude = 9.81f;
            gm.normalGravityScale = 20f;
            gm.maxRockLevel = 3;
            gm.dynamiteRadius = 1;
            gm.freezeDuration = 8f;
            gm.slowMotionDuration = 8f;
            gm.slowMotionTimeScale = 0.5f;
            gm.monoDuration = 8f;
            gm.rockOnDuration = 8f;
            gm.darkRunePulseDelay = 0.05f;
            gm.monoColor = new Color(0.5f, 0.5f, 0.5f);

            gm.colorOptions = new[] { new Color(1f, 0.8f, 0f), new Color(0.2f, 0.6f, 1f), new Color(0.9f, 0.2f, 0.3f), new Color(0.3f, 0.8f, 0.3f), new Color(0.7f, 0.3f, 0.9f), new Color(1f, 0.5f, 0.1f) };
            gm.hexSprites = Sprites("Hex", 6);
            gm.rockSprites = Sprites("Rock", 4);
            gm.smartBombSprites = new List<Sprite>();
            foreach (var name in new[] { "Dynamite", "ColourBomb", "SloMo", "ColourPicker", "Freeze", "Shield" })
                gm.smartBombSprites.Add(Resources.Load<Sprite>("Games/HoneycombHex/SmartBombs/" + name));
            gm.boundarySprite = Resources.Load<Sprite>("Games/HoneycombHex/Boundary");
            gm.lockedInventorySlotSprite = Resources.Load<Sprite>("Games/HoneycombHex/LockedSlot");

            gm.crystalPrefab = Engine.BuildAsset(() => NewCrystal("Crystal", Crystal.BoundaryType.free, false));
            gm.localScorePrefab = Engine.BuildAsset(() => Text("LocalScore", null, "", 0, 0, 20, 6).gameObject.Add<LocalScore>().gameObject);
            gm.scoreToBeAddedPrefab = Engine.BuildAsset(() => Text("ScoreToBeAdded", null, "", 0, 0, 20, 6).gameObject.Add<ScoreToBeAdded>().gameObject);
            gm.smartBombPrefab = Engine.BuildAsset(SmartBombPrefab);
            gm.icePrefab = Engine.BuildAsset(() => SpriteObject("Ice", null, "Games/HoneycombHex/Ice"));
            gm.timerPrefab = Engine.BuildAsset(TimerPrefab);
            gm.darkRunePrefab = Engine.BuildAsset(() => SpriteObject("DarkRune", null, "Games/HoneycombHex/DarkRune").Add<DarkRune>().gameObject);

            // The score texts, in board units on a world-space canvas.
            var world = Canvas("WorldCanvas", null, RenderMode.WorldSpace);
            gm.worldCanvas = world.GetComponent<Canvas>();
            Text("TotalScoreShadow", world.transform, "0", 38.3f, 108.7f, 30, 8);
            Text("TotalScore", world.transform, "0", 38, 109, 30, 8);
            Text("CurrentScore", world.transform, "", 20, 109, 20, 6);
            Text("CurrentMultiplier", world.transform, "", 56, 109, 20, 6);
            gm.gameOverScoreText = Text("GameOverScoreText", world.transform, "", 38, 60, 60, 10);

            var gameOver = Canvas("HexGameOverCanvas", null, RenderMode.WorldSpace);
            gm.gameOverCanvas = gameOver.GetComponent<Canvas>();
            gm.gameOverContainer = Rect("GameOverContainer", gameOver.transform, 38, 45, 80, 60).gameObject;

            // The board's backdrop and the five indicators that light up before a new line rises.
            var board = Go("GameBoard");
            gm.gameBoardContainer = board;
            SpriteObject("BoardBackground", board.transform, "Games/HoneycombHex/Board").transform.position = new Vector3(37.5f, 40, 1);
            gm.indicators = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                gm.indicators[i] = SpriteObject("Indicator" + i, board.transform, "Games/HoneycombHex/Indicator");
                gm.indicators[i].transform.position = new Vector3(-16, -8 + 6 * i, 0);
            }

            // Walls: columns -1 and 11, odd rows -3 to 23, topmost first; each new line moves the top one to the bottom.
            gm.leftTop = new GameObject[14];
            gm.rightTop = new GameObject[14];
            for (int i = 0; i < 14; i++)
            {
                gm.leftTop[i] = Place(NewCrystal("LeftWall" + i, Crystal.BoundaryType.wall, true), -1, 23 - 2 * i);
                gm.rightTop[i] = Place(NewCrystal("RightWall" + i, Crystal.BoundaryType.wall, true), 11, 23 - 2 * i);
            }
            // The floor: fixed crystals under the first line (rows -2 and -1); new lines rise through them.
            for (int x = 0; x <= 10; x++)
                Place(NewCrystal("Floor" + x, Crystal.BoundaryType.top, true), x, x % 2 - 2);

            // A grounded crystal touching the TopBoundary (from row 20 up) ends the game; falling crystals pass
            // through it (they ignore the "Finish" collider) until they are below row 19. Both boundaries lie
            // behind the crystals, so a touch there reaches the crystal.
            var top = Go("TopBoundary");
            top.tag = "Finish";
            top.transform.position = new Vector3(37.5f, 20.5f * S + 15, 1);
            top.Add<BoxCollider2D>().size = new Vector2(79, 30);
            top.Add<TopBoundary>();
            var alert = Go("AlertBoundary");
            alert.transform.position = new Vector3(37.5f, 17.5f * S, 1);
            var alertCollider = alert.Add<BoxCollider2D>();
            alertCollider.size = new Vector2(75, 3 * S);
            alertCollider.isTrigger = true;
            alert.Add<AlertBoundary>();

            // The inventory, right of the board: one slot a SmartBombType, in the enum's order.
            var inventory = Canvas("Inventory", null, RenderMode.WorldSpace);
            var types = new[] { HoneycombHexGameManager.SmartBombType.Dynamite, HoneycombHexGameManager.SmartBombType.ColourBomb, HoneycombHexGameManager.SmartBombType.SloMo, HoneycombHexGameManager.SmartBombType.ColourPicker, HoneycombHexGameManager.SmartBombType.Freeze };
            gm.inventory = new InventorySlot[types.Length];
            for (int i = 0; i < types.Length; i++)
            {
                var slot = Rect("Slot" + i, inventory.transform, 0, 0, 10, 10).gameObject;
                slot.transform.position = new Vector3(100, 90 - 18 * i, 0);
                slot.Add<SpriteRenderer>();
                Text("NumberOfItemsText", slot.transform, "0", -8, 3, 6, 4);
                Text("PriceText", slot.transform, "", -8, -3, 6, 4);
                Rect("ShaderQuad", slot.transform, 0, 0, 10, 0, typeof(RawImage));
                var plus = Button("PlusButton", slot.transform, null, 8, 0, 4, 4);
                var s = slot.Add<InventorySlot>();
                s.type = types[i];
                s.number = i;
                s.unlocked = true;
                s.maxItems = 3;
                s.price = 0;
                s.disableDuration = 3f;
                s.items = new List<SmartBombBase>();
                On(plus.onClick, s, nameof(InventorySlot.Buy));
                gm.inventory[i] = s;
            }
        }

        /// <summary>A hex crystal: tagged Player, a body that does not turn, a hexagon collider and the sprite child.</summary>
        static GameObject NewCrystal(string name, int boundaryType, bool kinematic)
        {
            var go = Go(name);
            go.tag = "Player";
            var body = go.Add<Rigidbody2D>();
            body.gravityScale = 20f;
            body.freezeRotation = true;
            body.isKinematic = kinematic;
            var points = new Vector2[6];
            for (int i = 0; i < 6; i++)
                points[i] = new Vector2(R * Mathf.Cos((60 - 60 * i) * Mathf.Deg2Rad), R * Mathf.Sin((60 - 60 * i) * Mathf.Deg2Rad));
            go.Add<PolygonCollider2D>().points = points;
            SpriteObject("SpriteChild", go.transform, "Games/HoneycombHex/Hex0");
            var c = go.Add<Crystal>();
            c.boundaryType = boundaryType;
            c.chainRoots = new List<Vector3>();
            return go;
        }

        static GameObject Place(GameObject crystal, int column, int row)
        {
            crystal.transform.position = new Vector3(column * R * 1.5f, row * S, 0);
            return crystal;
        }

        static GameObject SpriteObject(string name, Transform parent, string sprite)
        {
            var go = Go(name, parent);
            go.Add<SpriteRenderer>().sprite = Resources.Load<Sprite>(sprite);
            return go;
        }

        static GameObject SmartBombPrefab()
        {
            var go = SpriteObject("SmartBomb", null, "Games/HoneycombHex/SmartBombs/Dynamite");
            go.Add<BoxCollider2D>().size = new Vector2(8, 8);
            return go;
        }

        static GameObject TimerPrefab()
        {
            var go = SpriteObject("Timer", null, "Games/HoneycombHex/TimerBack");
            foreach (var part in new[] { "Icon", "LeftEnd", "Middle", "RightEnd" }) SpriteObject(part, go.transform, "Games/HoneycombHex/Timer" + part);
            var t = go.Add<Games.HoneycombHex.Timer>();
            t.defaultPosition = new Vector3(-45, 95, 0);
            t.timerIconDistance = 3f;
            t.timerLength = 12f;
            return go;
        }

        static List<Sprite> Sprites(string name, int count)
        {
            var l = new List<Sprite>();
            for (int i = 0; i < count; i++) l.Add(Resources.Load<Sprite>("Games/HoneycombHex/" + name + i));
            return l;
        }

        [Assets]
        public static void RegisterArt()
        {
            Engine.RegisterArt(typeof(AudioClip), "Audio/GamesShared/StoneDragLoop", "Audio/GamesShared/Thud1", "Audio/GamesShared/Explosion",
                "Audio/GamesShared/Implosion", "Audio/GamesShared/Swish1", "Audio/GamesShared/Clink0", "Audio/GamesShared/Clink1",
                "Audio/GamesShared/Clink2", "Audio/Ding_C4", "Audio/GamesShared/Win1", "Audio/GamesShared/Bees", "Audio/GamesShared/Fall",
                "Audio/GamesShared/ClockTick", "Audio/GamesShared/Freeze", "Audio/GamesShared/SpeedDown", "Audio/GamesShared/SpeedUp",
                "Audio/GamesShared/Lock", "Audio/GamesShared/Alarm");
        }
    }
}
