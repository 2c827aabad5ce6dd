// The games hub and the GameBase shell: paging through the games, a game's run through every shell state,
// the screen history, the hub and in-game menus; then the shell's own rules, with a bare game in it.
using System;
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
        static GameBase.InternalState State() => GameBase.Instance.GetCurrentState();
        static bool Interactable(Driver d, string path) => d.Get(path).GetComponent<Button>().interactable;

        // ---- the rules the shell rests on, with a bare game -----------------------------------------------

        /// <summary>A game with no labels, a score and a level number set by the test, counting its calls.</summary>
        public class BareGame : MonoBehaviour, IGame
        {
            public int score = -1, level, restarts, pauses;
            public List<string> labels = new List<string>();

            IEnumerator Start()
            {
                yield return StartCoroutine(GameBase.Instance.Init(this));
                GameBase.Instance.SetGameBaseInGamePauseAction(TogglePause);
            }

            public void TogglePause() { pauses++; GameBase.Instance.ToggleGamePause(pauses % 2 == 1, TogglePause); }
            public void StartGame() => GameBase.Instance.ChangeState(GameBase.InternalState.Gameplay);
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
            public int GetNumberOfLevels() => 7;
            public int GetNumberOfLevels(int _difficulty) => 3;
        }

        BareGame StartBareGame()
        {
            Engine.RegisterScene("BareGame", () => new GameObject("BareGame").AddComponent<BareGame>());
            GameBase.sceneToLoad = "BareGame";
            Load("GameBase", 5);
            return UnityEngine.Object.FindObjectOfType<BareGame>();
        }

        void EndLevel(bool failed)
        {
            GameBase.Instance.levelFailed = failed;
            GameBase.Instance.ChangeState(GameBase.InternalState.GameOver);
            D.Frames(2);
        }

        [Fact]
        public void AGameWithoutLabelsGetsOneLevelEntry()
        {
            StartBareGame();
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
            EndLevel(false);
            Assert.Null(Driver.Text("ScoreText"));

            Assert.Equal(3, PlayerPrefs.GetInt("bare_levelsPassed0"));
            D.Press("GameOverCanvas/HighscoresButton");
            D.Frames(2);
            Assert.Equal(new[] { "90", "40" }, new[] { "Row1/Score", "Row2/Score" }.Select(Driver.Text));
            Assert.Equal("1st", Driver.Text("Row1/Rank"));
            Assert.Equal("Levels passed: 3", Driver.Text("LevelsPassedText"));
            D.Press("HighscoreCanvas/CloseButton");
            Assert.Equal(GameBase.InternalState.GameOver, State());
            NoErrors();
        }

        [Fact]
        public void PausingDoesNotResumeButTheResumeButtonDoes()
        {
            var game = StartBareGame();
            D.Press("PlayButton");
            D.Press("PauseButton");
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
            Assert.Equal(GameBase.InternalState.Gameplay, State());
            Assert.False(GameBase.Instance.gameOverCanvas.activeSelf);
            NoErrors();
        }
    }
}
