// The InsAndOuts scene (Tropical Crush), loaded by GameBase beside the shell: the game's camera carrying the
// InsAndOutsGameManager, the path and background cameras, the sky, the board behind the grid (a click on it
// clears the path), the level complete text, the toast canvas, the level file canvas with LoadSaveLevels
// (the editor's, shut) and the grid prefab with its tile and path node prefabs. Path nodes stand in front of
// the tiles, so a click or drag over a node reaches the node.
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Player.Kit;

namespace Player.Scenes
{
    public static class InsAndOutsScene
    {
        const string Materials = "Games/InsAndOuts/Materials/InsAndOuts_";

        [Assets]
        static void Art()
        {
            foreach (var m in new[] { "BLCorner", "BRCorner", "TLCorner", "TRCorner", "Vertical", "Horizontal", "Top", "Bottom", "Left", "Right", "Empty", "BlockIn", "BlockOut", "BlockEmpty" })
                Engine.RegisterArt(typeof(Material), Materials + m);
            Engine.RegisterArt(typeof(AudioClip), "Games/InsAndOuts/Audio/WavesAmbience", "Games/InsAndOuts/Audio/LineAdd1", "Games/InsAndOuts/Audio/LineAdd2",
                "Games/InsAndOuts/Audio/LineRemove", "Games/InsAndOuts/Audio/CarribeanXyloRiff", "Audio/GamesShared/Lock", "Audio/GamesShared/AppearMan1",
                "Audio/GamesShared/AppearMan2", "Audio/GamesShared/AppearWoman1", "Audio/GamesShared/AppearWoman2", "Audio/GamesShared/Chain");
        }

        [Scene("InsAndOuts")]
        public static void Build()
        {
            // GameBase owns the audio listener, so the game's cameras have none.
            var gm = MainCamera(listener: false).gameObject.Add<InsAndOutsGameManager>();
            gm.pathColor = new Color(1f, 0.85f, 0.3f);

            gm.pathCamera = Go("PathCamera", null, typeof(Camera)).GetComponent<Camera>();
            gm.pathCamera.orthographic = true;
            gm.pathCamera.depth = 1;
            gm.pathCamera.clearFlags = CameraClearFlags.Depth;
            gm.backgroundCamera = Go("BackgroundCamera", null, typeof(Camera)).GetComponent<Camera>();
            gm.backgroundCamera.depth = -1;
            gm.backgroundCamera.transform.position = new Vector3(0, 0, 40);

            gm.skyObject = Go("Sky", null, typeof(MeshFilter), typeof(MeshRenderer));
            gm.skyObject.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture")) { name = "Sky" };
            gm.skyObject.transform.position = new Vector3(0, 0, 60);
            gm.skyObject.transform.localScale = new Vector3(80, 40, 1);

            var board = GameObject.CreatePrimitive(PrimitiveType.Cube);
            board.name = "Board";
            board.transform.position = new Vector3(0, 0, 2);
            board.Add<ClearPathHandler>().manager = gm;
            gm.boardTrans = board.transform;

            gm.levelCompleteUI = Go("LevelCompleteText", null, typeof(MeshRenderer), typeof(TextMesh));
            gm.levelCompleteUI.transform.position = new Vector3(0, 0, -1);
            gm.levelCompleteUI.GetComponent<TextMesh>().text = "";
            gm.levelCompleteUI.SetActive(false);

            var toast = Canvas("ToastCanvas", null, RenderMode.ScreenSpaceOverlay, 40);
            Rect("ToastObject", toast.transform, 0, 0, 1920, 1080);
            gm.toastCanvas = toast;

            gm.levelSaveCanvas = Canvas("LevelSaveCanvas", null, RenderMode.ScreenSpaceOverlay, 35);
            gm.fileManager = LevelFiles(gm.levelSaveCanvas.transform, gm);
            gm.levelSaveCanvas.SetActive(false);

            gm.gridPrefab = Engine.BuildAsset(Grid);
        }

        /// <summary>The editor's level file panel: the list of levels, the name field and its buttons.</summary>
        static LoadSaveLevels LevelFiles(Transform canvas, InsAndOutsGameManager gm)
        {
            var files = canvas.gameObject.Add<LoadSaveLevels>();
            files.manager = gm;
            files.levelsFile = Resources.Load<TextAsset>("Games/InsAndOuts/Levels/InsAndOutsLevels");
            files.levelsScrollContent = Rect("LevelsScrollContent", canvas, -500, 0, 600, 800);
            files.levelLabelPrefab = Engine.BuildAsset(() =>
            {
                var b = Rect("LevelLabel", null, 0, 0, 560, 60, typeof(Image), typeof(Button));
                Text("Text", b, "", 0, 0, 560, 60);
                return b.gameObject;
            });
            files.levelToLoadLabel = Text("LevelToLoadLabel", canvas, "<none>", 300, 300, 400, 60);
            files.loadLevelButton = Button("LoadLevelButton", canvas, "Load", 200, 200, 200, 60, files, nameof(files.LoadSelectedLevel));
            files.deleteLevelButton = Button("DeleteLevelButton", canvas, "Delete", 450, 200, 200, 60, files, nameof(files.DeleteSelectedLevel));
            var name = Rect("CurrentLevelNameInput", canvas, 300, 0, 400, 60, typeof(Image), typeof(InputField));
            var field = name.GetComponent<InputField>();
            field.textComponent = Text("Text", name, "", 0, 0, 400, 60);
            field.placeholder = Text("Placeholder", name, "Level name", 0, 0, 400, 60);
            On(field.onEndEdit, files, nameof(files.OnCurrentLevelNameEdit));
            files.currentLevelNameInput = field;
            files.saveCurrentLevelButton = Button("SaveCurrentLevelButton", canvas, "Save", 300, -100, 200, 60, files, nameof(files.SaveCurrentLevel));
            Button("CloseButton", canvas, "Close", 300, -200, 200, 60, gm, nameof(gm.ToggleFileLoader));
            return files;
        }

        /// <summary>The grid: the holders of its tiles and nodes, the editor's reticle, the tile and node prefabs
        /// and the fruit pictures of in and out tiles (values 1 to 3).</summary>
        static GameObject Grid()
        {
            var grid = Go("Grid");
            var g = grid.Add<InsAndOutsGrid>();
            Go("blocks", grid.transform);
            Go("path", grid.transform);
            var reticle = GameObject.CreatePrimitive(PrimitiveType.Quad);
            reticle.name = "EditorReticle";
            reticle.transform.SetParent(grid.transform, false);
            reticle.SetActive(false);
            g.editorReticle = reticle;
            g.blockPrefab = Engine.BuildAsset(() => Piece("Tile", typeof(InsAndOutsTile), new Vector3(0.95f, 0.95f, 0.1f)));
            g.pathPrefab = Engine.BuildAsset(Node);
            g.inFruitTextures = new Texture[3];
            g.outFruitTextures = new Texture[3];
            for (int i = 0; i < 3; i++)
            {
                g.inFruitTextures[i] = Resources.Load<Texture2D>("Games/InsAndOuts/Fruit/In" + (i + 1));
                g.outFruitTextures[i] = Resources.Load<Texture2D>("Games/InsAndOuts/Fruit/Out" + (i + 1));
            }
            return grid;
        }

        /// <summary>A path node: a small box on a tile corner, with the text it shows in debug runs.</summary>
        static GameObject Node()
        {
            var node = Piece("PathNode", typeof(InsAndOutsPath), new Vector3(0.4f, 0.4f, 0.4f));
            var text = Go("DebugText", node.transform, typeof(MeshRenderer), typeof(TextMesh));
            text.transform.localPosition = new Vector3(0, 0, -0.6f);
            node.GetComponent<InsAndOutsPath>().debugText = text.GetComponent<TextMesh>();
            text.GetComponent<TextMesh>().text = "";
            return node;
        }

        static GameObject Piece(string name, System.Type script, Vector3 scale)
        {
            var go = GameObject.CreatePrimitive(PrimitiveType.Cube);
            go.name = name;
            go.transform.localScale = scale;
            go.AddComponent(script);
            return go;
        }
    }
}
