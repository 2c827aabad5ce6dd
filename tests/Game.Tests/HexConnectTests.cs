// Robolink (HexConnect) in the shell: solving a level and moving on, the hint toast and the rotation
// direction, pausing; then the rules under them: power spreading, completion, the last level.
using System.Linq;
using HexConnect;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class HexConnectTests : GameTest
    {
        // Level 1: (2, 0) is the one tile off its place, four turns away. Tapping these instead leaves every
        // bulb lit and a tile unlinked.
        static readonly string[] UnlinkedPath = { "1, 1", "2, 0", "2, 0", "2, 0", "2, 0", "1, 1", "1, 2", "1, 1" };
        /// <summary>
        /// Each entry is "x,y,taps": a tile and how many times to turn it.
        /// </summary>
        const string Level90 = "0,0,1 0,1,5 0,3,1 0,4,4 0,5,1 0,6,2 1,0,2 1,1,3 1,2,2 1,3,5 1,4,5 1,5,2 1,6,5 2,1,4 2,3,1 2,4,2 2,5,5 "
            + "3,0,1 3,2,4 3,3,2 3,6,2 4,0,3 4,1,4 4,4,4 4,5,2 4,6,1 5,0,4 5,1,3 5,2,4 5,3,5 5,4,5 5,5,3 6,4,2 6,6,5 7,5,5 7,6,1";

        /// <summary>
        /// The direction is static and outlives a test, so each test starts it counterclockwise.
        /// </summary>
        public HexConnectTests() { GameManager.rotClockwise = false; }

        GameManager Game() => Camera.main.GetComponent<GameManager>();
        string Sprite(string path) => D.Get(path).GetComponent<Image>().sprite.name;
        Color Colour(string tile) => D.Get("HexConnect: " + tile + "/HexImage").GetComponent<Image>().color;
        float Angle(string tile) => D.Get("HexConnect: " + tile).transform.localEulerAngles.z;

        /// <summary>From the hub's second page, Robolink up to its instructions.</summary>
        void OpenRobolink()
        {
            Load("Games_Screen");
            D.Press("RightArrow");
            D.Frames(60);
            D.Press("GameButton~Robolink/PlayButton");
            Assert.True(D.Until(() => Driver.Text("TitleText") == "Robolink"));
            D.Frames(2);
        }

        /// <summary>
        /// Sixteen frames after each tap let the turn finish before the next tap or angle check.
        /// </summary>
        void Tap(string tile, int times = 1)
        {
            for (int i = 0; i < times; i++)
            {
                D.Touch("HexConnect: " + tile);
                D.Frames(16);
            }
        }

        [Fact]
        public void SolvingALevelLightsTheBulbCompletesItAndLoadsTheNext()
        {
            OpenRobolink();
            D.Press("PlayButton");
            Assert.Equal("lightOff", Sprite("HexConnect: 1, 2/Topper/Icon"));
            Tap("2, 0");
            // Each tap turns a tile 60°. (2, 0) starts at 60°, so one tap gives 120° and four give
            // 300°.
            Assert.Equal(120f, Angle("2, 0"));
            Tap("2, 0", 3);
            Assert.Equal("lightOn", Sprite("HexConnect: 1, 2/Topper/Icon"));
            Assert.True(D.Until(() => State() == GameBase.InternalState.GameOver));
            Assert.Equal("Level complete", Driver.Text("ResultText"));
            // The board is cleared once the level is complete.
            Assert.Null(D.Find("HexConnect: 2, 0"));

            D.Press("NextButton");
            Assert.Equal(GameBase.InternalState.Gameplay, State());
            Assert.Equal(1, Game().GetLevelNumber());
            Assert.NotNull(D.Find("HexConnect: 1, 1"));
            NoErrors();
        }

        [Fact]
        public void AllBulbsLitButATileUnlinkedShowsTheHintAndTheOtherDirectionSolvesIt()
        {
            OpenRobolink();
            D.Press("PlayButton");
            foreach (var tile in UnlinkedPath) Tap(tile);
            // With every bulb lit but one tile unlinked, the game shows the hint toast and play
            // goes on.
            Assert.Equal(MCP.Text("games_toast_game05_text01"), Driver.Text("ToastMessage(Clone)/Text"));
            D.Frames(120);
            Assert.Equal(GameBase.InternalState.Gameplay, State());

            D.Press("RotDirButton");
            // The direction button is mirrored to show the reversed rotation.
            Assert.Equal(-1f, D.Get("RotDirButton").transform.localScale.x);
            Tap("1, 2");
            Assert.Equal(120f, Angle("1, 2"));
            Tap("1, 1", 3);
            Assert.True(D.Until(() => State() == GameBase.InternalState.GameOver));
            NoErrors();
        }

        [Fact]
        public void PauseStopsTheTilesUntilResumed()
        {
            OpenRobolink();
            D.Press("PlayButton");
            D.Press("PauseButton");
            Assert.True(D.Get("PauseElements").activeInHierarchy);
            Tap("2, 0");
            // While paused the tap is ignored, and the tile stays at its starting 60°.
            Assert.Equal(60f, Angle("2, 0"));
            D.Press("ResumeButton");
            Assert.False(Game().paused);
            Tap("2, 0");
            Assert.Equal(120f, Angle("2, 0"));

            D.KeyTap(KeyCode.P);
            Assert.True(GameBase.Instance.IsPaused());
            D.KeyTap(KeyCode.P);
            Assert.False(GameBase.Instance.IsPaused());
            NoErrors();
        }

        // ---- the rules the jobs rest on -------------------------------------------------------------------

        [Fact]
        public void PowerSpreadsOnlyAcrossEdgesOpenOnBothSides()
        {
            OpenRobolink();
            D.Press("PlayButton");
            // Powered tiles take this blue; unpowered ones stay white.
            Color blue = new Color(0.4f, 0.70980394f, 0.78431374f);
            // The battery feeds (1, 1) and on to (1, 0); (2, 0) faces none of them, so power stops there.
            Assert.Equal(blue, Colour("0, 1"));
            Assert.Equal(blue, Colour("1, 0"));
            Assert.Equal(Color.white, Colour("2, 0"));
            Assert.Equal(Color.white, Colour("2, 1"));
            // Turning (1, 1) away from the battery cuts everything past it.
            Tap("1, 1");
            Assert.Equal(Color.white, Colour("1, 1"));
            Assert.Equal(Color.white, Colour("1, 0"));
            Assert.Equal(blue, Colour("0, 1"));
            NoErrors();
        }

        [Fact]
        public void AfterTheLastLevelNextGoesToTheMenu()
        {
            OpenRobolink();
            // Marking 89 levels passed unlocks the Level90 button.
            PlayerPrefs.SetInt("hexconnect_levelsPassed0", 89);
            D.Press("LevelSelectButton");
            D.Press("Level90");
            foreach (var t in Level90.Split(' ').Select(s => s.Split(',')))
                Tap(t[0] + ", " + t[1], int.Parse(t[2]));
            Assert.True(D.Until(() => State() == GameBase.InternalState.GameOver));
            Assert.Equal("Level 90", Driver.Text("LevelText"));

            D.Press("NextButton");
            Assert.Equal(GameBase.InternalState.LevelSelect, State());
            // The background is hidden on the way back to level select.
            Assert.False(Game().backgroundObj.activeSelf);
            NoErrors();
        }
    }
}
