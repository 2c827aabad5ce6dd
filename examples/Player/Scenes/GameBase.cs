// The GameBase scene: the shell every game runs in. It holds the GameBase object with its five canvases, the
// pause elements, the level select and highscore rows, the in-game menu (GameGizmoMenu), the event system and
// the audio listener. GameBase loads the game's own scene (GameBase.sceneToLoad) additively beside it, so a
// game's scene builds only that game's objects.
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Player.Kit;

namespace Player.Scenes
{
    public static class GameBaseScene
    {
        [Scene("GameBase")]
        public static void Build()
        {
            var root = Go("GameBase");
            var gb = root.Add<global::GameBase>();
            EventSystem(root.transform);
            Go("AudioListener", root.transform, typeof(AudioListener));
            gb.unlitTransparentShader = Shader.Find("Unlit/Transparent");
            gb.customUnlitColoredAlphaShader = Shader.Find("Custom/UnlitColoredAlpha");

            var ins = Canvas("InstructionCanvas", root.transform, RenderMode.ScreenSpaceOverlay, 10);
            gb.instructionCanvas = ins;
            gb.titleText = Tmp("TitleText", ins.transform, "", 0, 400, 1200, 100);
            gb.instructionText = Tmp("InstructionText", ins.transform, "", 0, 100, 1200, 400);
            Button("PlayButton", ins.transform, "Play", 0, -250, 300, 80, gb, nameof(gb.OnPlayButtonPress));
            Button("LevelSelectButton", ins.transform, "Levels", -350, -250, 300, 80, gb, nameof(gb.OnLevelSelectButtonPress));
            Button("HighscoresButton", ins.transform, "Highscores", 350, -250, 300, 80, gb, nameof(gb.OnHighscoresButtonPress));
            // The button has no label of its own. Its text is the BackText on the Icon child, and
            // the click goes to a Back component on the button itself.
            var back = Button("BackButton", ins.transform, null, -880, 480, 120, 80);
            On(back.onClick, back.gameObject.Add<Back>(), nameof(Back.BackButton));
            Tmp("BackText", Image("Icon", back.transform, 0, 0, 80, 80).transform, "Back");

            var sel = Canvas("LevelSelectCanvas", root.transform, RenderMode.ScreenSpaceOverlay, 10);
            gb.levelSelectCanvas = sel;
            gb.difficultyButtonsParent = Rect("Difficulties", sel.transform, 0, 350, 1200, 80);
            gb.levelButtonsParent = Rect("Levels", sel.transform, 0, 0, 1200, 500);
            // The prefab is built as an asset, and GetComponent takes the Button on its root.
            gb.difficultyButtonPrefab = Engine.BuildAsset(() => Button("DifficultyButton", null, "", 0, 0, 240, 70).gameObject).GetComponent<Button>();
            gb.levelButtonPrefab = Engine.BuildAsset(() => Button("LevelButton", null, "", 0, 0, 100, 100).gameObject).GetComponent<Button>();
            Button("BackButton", sel.transform, "Back", -880, 480, 160, 80, gb, nameof(gb.GoToInstructions));

            var play = Canvas("GameplayCanvas", root.transform, RenderMode.ScreenSpaceOverlay, 10);
            gb.gameplayCanvas = play;
            gb.timerText = Tmp("TimerText", play.transform, "", 0, 500, 200, 60);
            gb.pauseButton = Button("PauseButton", play.transform, "II", 880, 480, 80, 80, gb, nameof(gb.OnPauseButtonPress));
            var pause = Panel("PauseElements", play.transform);
            gb.pauseElements = pause.gameObject;
            Tmp("PausedText", pause, "Paused", 0, 150);
            Button("ResumeButton", pause, "Resume", 0, 0, 300, 80, gb, nameof(gb.OnResumeButtonPress));
            Button("QuitButton", pause, "Quit", 0, -120, 300, 80, gb, nameof(gb.OnQuitButtonPress));

            var over = Canvas("GameOverCanvas", root.transform, RenderMode.ScreenSpaceOverlay, 10);
            gb.gameOverCanvas = over;
            gb.resultText = Tmp("ResultText", over.transform, "", 0, 350, 800, 100);
            gb.levelText = Tmp("LevelText", over.transform, "", 0, 230);
            gb.scoreText = Tmp("ScoreText", over.transform, "", 0, 150);
            gb.nextButton = Button("NextButton", over.transform, "Next", 0, 0, 300, 80, gb, nameof(gb.OnNextButtonPress));
            Button("RestartButton", over.transform, "Restart", 0, -100, 300, 80, gb, nameof(gb.OnRestartButtonPress));
            Button("MenuButton", over.transform, "Menu", 0, -200, 300, 80, gb, nameof(gb.OnMenuButtonPress));
            Button("HighscoresButton", over.transform, "Highscores", 0, -300, 300, 80, gb, nameof(gb.OnHighscoresButtonPress));
            Button("QuitButton", over.transform, "Quit", 0, -400, 300, 80, gb, nameof(gb.OnQuitButtonPress));

            // Sort order 20 draws this canvas above the other four, which use 10, so it covers the
            // game over canvas when opened from there.
            var high = Canvas("HighscoreCanvas", root.transform, RenderMode.ScreenSpaceOverlay, 20);
            gb.highscoreCanvas = high;
            Image("Background", high.transform, 0, 0, 1200, 1000);
            Tmp("Title", high.transform, "Highscores", 0, 420);
            // There are five rows at y = 300 - i*90: 300, 210, 120, 30 and -60. With a row height
            // of 80 that leaves 10-unit gaps, and LevelsPassedText at -200 sits clear below the
            // last row.
            gb.highScoreSlots = new HighScoreSlot[5];
            for (int i = 0; i < gb.highScoreSlots.Length; i++)
            {
                var row = Rect("Row" + (i + 1), high.transform, 0, 300 - i * 90, 900, 80);
                Tmp("Rank", row, "", -350, 0, 150);
                Tmp("Score", row, "", 0, 0, 250);
                Tmp("Player", row, "", 300, 0, 300);
                gb.highScoreSlots[i] = row.gameObject.Add<HighScoreSlot>();
            }
            gb.levelsPassedText = Tmp("LevelsPassedText", high.transform, "", 0, -200, 600);
            Button("CloseButton", high.transform, "Close", 0, -400, 300, 80, gb, nameof(gb.OnCloseHighscoresButtonPress));

            // All five canvases are built inactive, so none shows until one is switched on.
            foreach (var c in new[] { ins, sel, play, over, high }) c.SetActive(false);
            // The pause elements live inside GameplayCanvas. They are hidden on their own so that
            // they stay hidden when that canvas is switched on.
            pause.gameObject.SetActive(false);

            // The in-game menu, over every state: a hamburger button and the menu that scales in and out.
            var menuCanvas = Canvas("MenuCanvas", root.transform, RenderMode.ScreenSpaceOverlay, 30);
            // This full-screen blocker is created before the menu, so as an earlier sibling it
            // draws under the menu and above everything else. A click outside the menu reaches it
            // and toggles the menu. It starts inactive.
            var blocker = Button("ClickBlocker", menuCanvas.transform, null, 0, 0, 1920, 1080);
            var menu = Rect("GameGizmoMenu", menuCanvas.transform, -700, 200, 400, 600).gameObject;
            var gizmo = menu.Add<GameGizmoMenu>();
            gizmo.clickBlocker = blocker.transform;
            On(blocker.onClick, gizmo, nameof(GameGizmoMenu.ToggleSideGizmo));
            blocker.gameObject.SetActive(false);
            // Created after the blocker, so this button draws above it and stays clickable while
            // the blocker is up.
            Button("MenuButton", menuCanvas.transform, "=", -880, 380, 80, 80, gizmo, nameof(GameGizmoMenu.ToggleSideGizmo));
            MenuButton("SettingsButton", menu.transform, "Settings", 200, gizmo, nameof(GameGizmoMenu.OnSettingsButtonPress));
            MenuButton("SupportButton", menu.transform, "Support", 100, gizmo, nameof(GameGizmoMenu.OnSupportButtonPress));
            MenuButton("SupportLinkButton", menu.transform, "Contact us", 0, gizmo, nameof(GameGizmoMenu.OpenSupportLink));
            MenuButton("LogoutButton", menu.transform, "Log out", -100, gizmo, nameof(GameGizmoMenu.OnLogoutButtonPress));
            // The menu buttons sit at y 200, 100, 0 and -100 inside the 600-tall menu, and the
            // version text at -250 is below them.
            gizmo.versionTextObj = Tmp("VersionText", menu.transform, "", 0, -250);
        }

        /// <summary>
        /// Every menu row is a 300x80 button centred at x 0 that also carries
        /// ChangeButtonTextColorManual.
        /// </summary>
        static void MenuButton(string name, Transform parent, string label, float y, Object target, string method)
            => Button(name, parent, label, 0, y, 300, 80, target, method).gameObject.Add<ChangeButtonTextColorManual>();
    }
}
