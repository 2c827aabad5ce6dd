// The games hub and the GameBase shell: paging through the games, a game's run through every shell state,
// the screen history, the hub and in-game menus; then the shell's own rules, with a bare game in it.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ShellTests : GameTest
    {
        /// <summary>The hub asks the account server for the user's badges: a server of its own, and the sample
        /// user logged in as the login leaves it.</summary>
        public ShellTests()
        {
            StartAccountServer();
            MCP.userInfo = new MCP.UserInfo { guid = "1001", firstName = "Sam", memberProfile = new MCP.MemberProfile() };
        }

        static bool Interactable(Driver d, string path) => d.Get(path).GetComponent<Button>().interactable;

        /// <summary>The names on the game buttons shown, in order.</summary>
        static string[] ShownGames(Driver d) => d.Get("GameButtons").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf)
            .Select(t => t.Find("GameNameText").GetComponent<TMPro.TextMeshProUGUI>().text).ToArray();

        /// <summary>From the hub's second page, Space Blocks through its play button, up to its instructions.</summary>
        void OpenSpaceBlocks()
        {
            D.Press("RightArrow");
            // Sixty frames let the page change finish before the button is pressed.
            D.Frames(60);
            D.Press("GameButton~Space Blocks/PlayButton");
            Assert.True(D.Until(() => Driver.Text("TitleText") == "Space Blocks"));
            D.Frames(2);
        }

        /// <summary>Taps the tiles the board lights, and waits for game over.</summary>
        void ClearBoard()
        {
            // Tapping every lit tile passes the level.
            foreach (var tile in BrainBlocksTests.WatchLitTiles(D)) BrainBlocksTests.Tap(D, tile);
            Assert.True(D.Until(() => State() == GameBase.InternalState.GameOver));
        }

        [Fact]
        public void HubPagesElevenGamesFourAtATimeAndReopensThePageAfterAGame()
        {
            Load("Games_Screen");
            D.Frames(30);
            // Eleven games at four to a page make three pages: 4, 4 and 3.
            Assert.Equal(new[] { "Jungle Frenzy", "SpikeBall", "Desert Rush", "Tropical Crush" }, ShownGames(D));
            Assert.Null(D.Find("ErrorPopup"));
            Assert.Equal(3, D.Get("Pips").transform.childCount);
            // The first page has no left arrow and the last has no right one.
            Assert.False(D.Get("LeftArrow").activeSelf);

            // Pip #3 jumps straight to the last page.
            D.Press("Pips/Pip(Clone)#3");
            D.Frames(60);
            Assert.Equal(new[] { "Ocean Recall", "Sheep Trail", "Temple of Gems" }, ShownGames(D));
            Assert.False(D.Get("RightArrow").activeSelf);
            D.Press("LeftArrow");
            D.Frames(60);
            Assert.Equal(new[] { "Robolink", "Mount Bounce", "Platform Planet", "Space Blocks" }, ShownGames(D));

            // The icon opens the game just as its play button does.
            D.Press("GameButton~Space Blocks/Icon");
            Assert.True(D.Until(() => SceneManager.GetSceneByName("BrainBlocks").isLoaded));
            Assert.Equal("Space Blocks", Driver.Text("TitleText"));
            D.Press("InstructionCanvas/BackButton");
            Assert.True(D.Until(() => SceneManager.GetActiveScene().name == "Games_Screen"));
            D.Frames(2);
            // Back from the game returns the hub to the page it was left on.
            Assert.Equal(new[] { "Robolink", "Mount Bounce", "Platform Planet", "Space Blocks" }, ShownGames(D));
            // Unity's == is true for a destroyed instance, which Assert.Null would not accept.
            Assert.True(GameBase.Instance == null);
            NoErrors();
        }

        [Fact]
        public void SpaceBlocksRunsThroughEveryStateOfTheShell()
        {
            Load("Games_Screen");
            OpenSpaceBlocks();
            D.Press("LevelSelectButton");
            // With no level passed, only level 1 is open.
            Assert.True(Interactable(D, "Level1"));
            Assert.False(Interactable(D, "Level2"));
            D.Press("Level1");
            Assert.Equal(GameBase.InternalState.Gameplay, State());

            D.Press("PauseButton");
            Assert.True(D.Get("PauseElements").activeInHierarchy);
            D.Press("ResumeButton");
            Assert.False(GameBase.Instance.IsPaused());
            ClearBoard();
            Assert.Equal("Level complete", Driver.Text("ResultText"));
            Assert.Equal("Level 1", Driver.Text("LevelText"));
            // Levels passed are stored under the game database, "brainblocks", not under the
            // title.
            Assert.Equal(1, PlayerPrefs.GetInt("brainblocks_levelsPassed0"));
            D.Press("GameOverCanvas/HighscoresButton");
            D.Frames(2);
            Assert.Equal("Levels passed: 1", Driver.Text("LevelsPassedText"));
            D.Press("HighscoreCanvas/CloseButton");

            D.Press("NextButton");
            ClearBoard();
            Assert.Equal("Level 2", Driver.Text("LevelText"));
            // Restart replays level 2, so passing it again leaves the count at 2.
            D.Press("RestartButton");
            Assert.Equal(GameBase.InternalState.Gameplay, State());
            ClearBoard();
            Assert.Equal("Level 2", Driver.Text("LevelText"));
            Assert.Equal(2, PlayerPrefs.GetInt("brainblocks_levelsPassed0"));
            D.Press("GameOverCanvas/MenuButton");
            // The game-over menu button returns to the instructions, not to the hub.
            Assert.Equal(GameBase.InternalState.Instructions, State());

            D.Press("PlayButton");
            D.Press("PauseButton");
            D.Press("PauseElements/QuitButton");
            Assert.True(D.Until(() => SceneManager.GetActiveScene().name == "Games_Screen"));
            D.Frames(2);
            Assert.Contains("Space Blocks", ShownGames(D));
            NoErrors();
        }

        [Fact]
        public void BackAndSceneButtonsFollowTheScreenHistory()
        {
            Load("Games_Screen");
            OpenSpaceBlocks();
            // Opening a game pushes the hub onto the screen history.
            Assert.Equal(new[] { "Games_Screen" }, SolriVioUtility.lastMenuScreen);
            D.Press("InstructionCanvas/BackButton");
            Assert.True(D.Until(() => SceneManager.GetActiveScene().name == "Games_Screen"));
            // Going back pops it off again.
            Assert.DoesNotContain("Games_Screen", SolriVioUtility.lastMenuScreen);

            D.Press("Canvas/MenuButton");
            D.Press("SideGizmo/LogoutButton");
            // No only closes the popup and leaves the user on the hub.
            D.Press("LogoutPopup(Clone)/NoButton");
            Assert.False(D.Get("LogoutPopup(Clone)").activeSelf);
            D.Press("Canvas/MenuButton");
            D.Press("SideGizmo/LogoutButton");
            D.Press("LogoutPopup(Clone)/YesButton");
            Assert.True(D.Until(() => SceneManager.GetActiveScene().name == "Login_Screen"));
            // Logging out pushes the hub onto the history before the login screen opens.
            Assert.Equal("Games_Screen", SolriVioUtility.lastMenuScreen.Last());
        }

        [Fact]
        public void HubAndInGameMenusOpenSettingsSupportLogoutAndPauseThePlay()
        {
            Load("Games_Screen");
            D.Press("Canvas/MenuButton");
            Assert.True(D.Get("SideGizmo").GetComponent<SideGizmo>().GetGizmoState());
            D.Press("SoundButton");
            Assert.NotNull(D.Find("SettingsCanvas(Clone)"));
            D.Press("Canvas/MenuButton");
            D.Press("ContactButton");
            D.Frames(2);
            Assert.True(SceneManager.GetSceneByName(SupportPopup.supportPopupScene).isLoaded);
            D.Press("SupportPopup/CloseButton");
            D.Press("Canvas/MenuButton");
            D.Press("SideGizmo/LogoutButton");
            Assert.Equal("Are you sure you want to log out?", Driver.Text("LogoutPopup(Clone)/Text"));

            OpenSpaceBlocks();
            D.Press("PlayButton");
            // Lets the board finish showing its lit tiles before the menu is opened.
            BrainBlocksTests.WatchLitTiles(D);
            // The in-game menu button pauses the play and shows the pause elements, as the pause
            // button does.
            D.Press("MenuCanvas/MenuButton");
            Assert.True(GameBase.Instance.IsPaused());
            Assert.True(D.Get("PauseElements").activeInHierarchy);
            D.Frames(60);
            D.Press("SupportLinkButton");
            // The support link is the app link for "supportLink" with the app type's postfix.
            Assert.Equal(MCP.GetAppLinkByID("supportLink" + SolriVioUtility.GetAppTypeLinkPostfix()), Application.OpenedUrls.Last());
            D.Press("GameGizmoMenu/SettingsButton");
            Assert.NotNull(D.Find("SettingsCanvas(Clone)"));
            NoErrors();
        }

        // ---- the rules the shell rests on, with a bare game -----------------------------------------------

        /// <summary>A game with no labels, a score and a level number set by the test, counting its calls.</summary>
        public class BareGame : MonoBehaviour, IGame
        {
            /// <summary>
            /// A score of -1 means no score: the game-over screen shows none and keeps no best
            /// score for it. levels is what GetNumberOfLevels() reports.
            /// </summary>
            public int score = -1, level, restarts, pauses, levels = 7;
            public List<string> labels = new List<string>();

            IEnumerator Start()
            {
                // Init must finish before the pause action is registered.
                yield return StartCoroutine(GameBase.Instance.Init(this));
                GameBase.Instance.SetGameBaseInGamePauseAction(TogglePause);
            }

            /// <summary>
            /// Odd calls pause and even calls resume. The game hands itself back as the callback so
            /// the shell can toggle again.
            /// </summary>
            public void TogglePause() { pauses++; GameBase.Instance.ToggleGamePause(pauses % 2 == 1, TogglePause); }
            public void StartGame() => GameBase.Instance.ChangeState(GameBase.InternalState.Gameplay);
            /// <summary>
            /// Restart only counts; returning to gameplay is left to the shell.
            /// </summary>
            public void Restart() => restarts++;
            public void CleanUp() { }
            public void ChangeDifficulty(int _value) { }
            public void ChangeLevel(int _value) => level = _value;
            public void GoToMenu() => GameBase.Instance.GoToInstructions();
            public void LevelComplete() { }
            public void NextLevel() { }
            public string GetGameTitle() => "Bare";
            public string GetGameDatabase() => "bare";
            public string GetGameInstruction() => "Nothing to do.";
            public int GetDifficulty() => -1;
            public List<string> GetDifficultyLabels() => labels;
            public int GetScore() => score;
            public int GetLevelNumber() => level;
            public int GetNumberOfLevels() => levels;
            /// <summary>
            /// With no difficulty labels the shell uses GetNumberOfLevels() (7), not this
            /// per-difficulty count (3).
            /// </summary>
            public int GetNumberOfLevels(int _difficulty) => 3;
        }

        BareGame StartBareGame(int levels = 7)
        {
            // GameBase loads the scene named in sceneToLoad, registered here to build a bare game
            // with the given level count.
            Engine.RegisterScene("BareGame", () => new GameObject("BareGame").AddComponent<BareGame>().levels = levels);
            GameBase.sceneToLoad = "BareGame";
            Load("GameBase", 5);
            return UnityEngine.Object.FindObjectOfType<BareGame>();
        }

        void EndLevel(bool failed)
        {
            // levelFailed is set before the state change that builds the game-over screen. Two
            // frames let the screen show.
            GameBase.Instance.levelFailed = failed;
            GameBase.Instance.ChangeState(GameBase.InternalState.GameOver);
            D.Frames(2);
        }

        [Fact]
        public void AGameWithoutLabelsGetsOneLevelEntry()
        {
            StartBareGame();
            // One entry, the 7 from GetNumberOfLevels(), not 3 per difficulty.
            Assert.Equal(new[] { 7 }, GameBase.Instance.levelCount);
            Assert.Equal(GameBase.InternalState.Instructions, State());
            Assert.Equal("Bare", Driver.Text("TitleText"));
            NoErrors();
        }

        [Fact]
        public void GameOverSavesLevelsPassedAndBestScoresUnderTheGameDatabase()
        {
            var game = StartBareGame();
            D.Press("PlayButton");
            game.score = 40; game.level = 2;
            EndLevel(false);
            Assert.Equal("Score: 40", Driver.Text("ScoreText"));
            game.score = 90; game.level = 4;
            EndLevel(true);
            Assert.Equal("Level failed", Driver.Text("ResultText"));
            game.score = -1; game.level = 0;
            // A score of -1 shows no score text and adds no best score.
            EndLevel(false);
            Assert.Null(Driver.Text("ScoreText"));

            // Levels passed is the highest passed level number plus one, so passing level 2 gives
            // 3. The failed level 4 is not counted, and passing level 0 later does not lower the
            // count.
            Assert.Equal(3, PlayerPrefs.GetInt("bare_levelsPassed0"));
            D.Press("GameOverCanvas/HighscoresButton");
            D.Frames(2);
            // Best scores go highest first and include the failed level's 90.
            Assert.Equal(new[] { "90", "40" }, new[] { "Row1/Score", "Row2/Score" }.Select(Driver.Text));
            Assert.Equal("1st", Driver.Text("Row1/Rank"));
            Assert.Equal("Levels passed: 3", Driver.Text("LevelsPassedText"));
            D.Press("HighscoreCanvas/CloseButton");
            Assert.Equal(GameBase.InternalState.GameOver, State());
            NoErrors();
        }

        [Fact]
        public void AGameOfOneLevelEndsInAGameOverWithNoLevelToGoOnTo()
        {
            var game = StartBareGame(1);
            D.Press("PlayButton");
            game.score = 10;
            EndLevel(false);
            // With one level the result reads Game over, and neither a level number nor a next
            // level is shown.
            Assert.Equal("Game over", Driver.Text("ResultText"));
            Assert.Null(Driver.Text("LevelText"));
            Assert.False(D.Get("GameOverCanvas/NextButton").activeSelf);
            D.Press("GameOverCanvas/HighscoresButton");
            D.Frames(2);
            // Passing the only level does not count as a level passed.
            Assert.Equal("Levels passed: 0", Driver.Text("LevelsPassedText"));
            NoErrors();
        }

        [Fact]
        public void PausingDoesNotResumeButTheResumeButtonDoes()
        {
            var game = StartBareGame();
            D.Press("PlayButton");
            D.Press("PauseButton");
            // Each press calls the game's TogglePause once: the first pauses and the second
            // resumes.
            Assert.Equal(1, game.pauses);
            Assert.True(GameBase.Instance.IsPaused());
            Assert.True(D.Get("PauseElements").activeInHierarchy);

            D.Press("ResumeButton");
            Assert.Equal(2, game.pauses);
            Assert.False(GameBase.Instance.IsPaused());
            Assert.False(D.Get("PauseElements").activeInHierarchy);
            NoErrors();
        }

        [Fact]
        public void RestartReturnsToGameplayEvenWhenTheGameDoesNot()
        {
            var game = StartBareGame();
            D.Press("PlayButton");
            EndLevel(false);
            D.Press("RestartButton");
            Assert.Equal(1, game.restarts);
            // The shell hides the game-over screen and goes to gameplay, though the game's Restart
            // changes no state.
            Assert.Equal(GameBase.InternalState.Gameplay, State());
            Assert.False(GameBase.Instance.gameOverCanvas.activeSelf);
            NoErrors();
        }
    }
}
