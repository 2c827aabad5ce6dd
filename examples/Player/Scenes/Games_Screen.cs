// The Games_Screen scene: the games hub (GamesScreen) with its page arrows, pips and four game buttons, the
// app-info panel and the hamburger menu (SideGizmo); and the logout popup prefab the menus open.
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Player.Kit;

namespace Player.Scenes
{
    public static class Games_Screen
    {
        [Scene("Games_Screen")]
        public static void Build()
        {
            MainCamera();
            EventSystem();
            var canvas = Canvas("Canvas");
            canvas.Add<Animator>();

            var hub = canvas.Add<GamesScreen>();
            hub.localCanvas = canvas;
            hub.gameDisplay = Panel("GameDisplay", canvas.transform).gameObject;
            hub.gamesButtonsParent = Rect("GameButtons", hub.gameDisplay.transform, 0, 40, 1600, 500);
            hub.pipsParent = Rect("Pips", hub.gameDisplay.transform, 0, -300, 400, 40);
            hub.leftButton = Button("LeftArrow", hub.gameDisplay.transform, "<", -880, 40, 80, 120, hub, nameof(GamesScreen.DecrementPage)).transform;
            hub.rightButton = Button("RightArrow", hub.gameDisplay.transform, ">", 880, 40, 80, 120, hub, nameof(GamesScreen.IncrementPage)).transform;
            hub.pipColours = new[] { Color.white, Color.grey };
            hub.pipPrefab = Engine.BuildAsset(() => Button("Pip", null, null, 0, 0, 30, 30).gameObject).transform;
            hub.gameButtonPrefab = Engine.BuildAsset(GameButton).transform;

            // The same method is bound twice. This "i" button passes true, and the panel's Close
            // button passes false.
            Button("AppInfoButton", canvas.transform, "i", 900, -480, 60, 60, hub, nameof(GamesScreen.ToggleAppInfoPanel), true);
            var info = Panel("AppInfoPanel", canvas.transform);
            hub.debugAppInfoPanel = info.gameObject;
            hub.debugTextFileObj = Tmp("TextFile", info, "", 0, 100, 900);
            Button("EULAButton", info, "EULA", 0, 0, 200, 60, hub, nameof(GamesScreen.OpenEULA));
            Button("CloseButton", info, "Close", 0, -100, 200, 60, hub, nameof(GamesScreen.ToggleAppInfoPanel), false);
            // The panel is built hidden.
            info.gameObject.SetActive(false);

            // At x -1160 with a width of 400, the gizmo spans -1360 to -960. On a 1920-wide canvas
            // that starts it just past the left edge.
            var gizmo = Rect("SideGizmo", canvas.transform, -1160, 0, 400, 1080).gameObject;
            var side = gizmo.Add<SideGizmo>();
            side.localCanvas = canvas;
            side.versionTextObj = Tmp("VersionText", gizmo.transform, "", 0, -480);
            // The menu button is parented to the canvas, not the gizmo, so it stays put while the
            // gizmo moves.
            Button("MenuButton", canvas.transform, "=", -900, 480, 80, 80, side, nameof(SideGizmo.MoveSideGizmo));
            GizmoButton("SoundButton", gizmo.transform, "Settings", 300, side, nameof(SideGizmo.OnSoundButtonPress));
            side.supportButton = GizmoButton("ContactButton", gizmo.transform, "Support", 200, side, nameof(SideGizmo.OnContactButtonPress));
            GizmoButton("LogoutButton", gizmo.transform, "Log out", 100, side, nameof(SideGizmo.OnLogoutButtonPress));
            GizmoButton("ExitButton", gizmo.transform, "Exit", 0, side, nameof(SideGizmo.ExitApp));
        }

        static Button GizmoButton(string name, Transform parent, string label, float y, Object target, string method)
        {
            var b = Button(name, parent, label, 0, y, 300, 80, target, method);
            // The trigger name equals the name given to the gizmo object.
            b.gameObject.Add<ButtonHighlightCheck>().eventTriggerName = "SideGizmo";
            return b;
        }

        /// <summary>A game's tile: its icon (a button), its name, a play button and the rank label (child 3).</summary>
        static GameObject GameButton()
        {
            var root = Rect("GameButton", null, 0, 0, 360, 460);
            Button("Icon", root, null, 0, 60, 320, 320);
            Tmp("GameNameText", root, "", 0, -140, 320, 50);
            Button("PlayButton", root, "Play", 0, -200, 200, 50);
            // This label is created fourth, which makes it child 3 after Icon, GameNameText and
            // PlayButton. Adding a child above this line changes its index.
            Tmp("Rank", root, "", 0, 200, 320, 40).gameObject.SetActive(false);
            return root.gameObject;
        }

        /// <summary>The "are you sure?" popup of the log out buttons: yes goes to the login screen, no closes it.</summary>
        [Prefab("Prefabs/GUI Elements/LogoutPopup")]
        static GameObject LogoutPopup()
        {
            // Sort order 50 draws the popup above the GameBase menu canvas at 30 and the highscore
            // canvas at 20.
            var root = Canvas("LogoutPopup", null, RenderMode.ScreenSpaceOverlay, 50);
            var go = root.Add<GoToScene>();
            Image("Background", root.transform, 0, 0, 700, 400);
            Tmp("Text", root.transform, "Are you sure you want to log out?", 0, 80, 600);
            // The scene name reaches GoToSceneButton as the bound argument.
            Button("YesButton", root.transform, "Yes", -150, -100, 200, 60, go, nameof(GoToScene.GoToSceneButton), "Login_Screen");
            Button("NoButton", root.transform, "No", 150, -100, 200, 60, go, nameof(GoToScene.DisableThisObject));
            return root;
        }
    }
}
