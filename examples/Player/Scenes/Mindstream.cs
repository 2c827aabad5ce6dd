// The Mindstream scene (Sheep Trail), loaded by GameBase beside the shell: the game's camera carrying the
// GameManager, its canvas (the toasts' parent, the message line and, in debug builds, the level editor's
// buttons), and the board art that the grid loads without naming a type.
using UnityEngine;
using UnityEngine.StandIn;
using static Player.Kit;

namespace Player.Scenes
{
    public static class MindstreamScene
    {
        [Scene("Mindstream")]
        public static void Build()
        {
            // GameBase owns the audio listener, so the game's camera has none. The board is 6 units
            // square around (0, 0.5).
            var cam = MainCamera(size: 4f, position: new Vector3(0, 0.5f, -10), listener: false);
            var gm = cam.gameObject.Add<Games.MindStream.GameManager>();

            var canvas = Canvas("MindStreamCanvas");
            gm.localCanvas = canvas;
            gm.messageText = Text("Message", canvas.transform, "", 0, -480, 900, 60);

            var editor = Rect("EditorPanel", canvas.transform, 760, 0, 300, 400);
            Button("EditButton", editor, "Edit", 0, 120, 240, 60, gm, "ToggleLevelEditor");
            Button("ClearButton", editor, "Clear", 0, 40, 240, 60, gm, "ClearLevel");
            Button("ExportButton", editor, "Export", 0, -40, 240, 60, gm, "ExportLevel");
            Button("ExportSolutionButton", editor, "Export solution", 0, -120, 240, 60, gm, "ExportSolution");
            gm.editorPanel = editor.gameObject;
        }

        [Assets]
        static void Art()
        {
            Engine.RegisterArt(typeof(Texture2D), "Games/MindStream/Materials/018-straight_line", "Games/MindStream/006-cell");
        }
    }
}
