// Login_Screen and EULA_Screen against the account server stand-in, started in-process on a free port.
using System;
using System.IO;
using LitJson;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own account server and
    /// accounts file, and edits never carry over between tests.
    /// </summary>
    public class LoginTests : GameTest
    {
        const string Sample = "sample@example.com";
        readonly string accounts;

        public LoginTests()
        {
            accounts = StartAccountServer();
        }

        /// <summary>
        /// Reads the file again on every call, so checks after a login see what the server wrote
        /// rather than an earlier copy.
        /// </summary>
        JsonData Db() => JsonMapper.ToObject(File.ReadAllText(accounts));
        JsonData Account() => Db()["accounts"][0];
        /// <summary>
        /// Rewrites the whole file. Tests call this before Load because the screen reads the server
        /// state as it loads.
        /// </summary>
        void Edit(Action<JsonData> change)
        {
            var db = Db();
            change(db);
            File.WriteAllText(accounts, db.ToJson());
        }

        void LogIn(string user, string password = "password")
        {
            D.Type("UsernameInput", user);
            D.Type("PasswordInput", password);
            D.Press("LoginButton");
            // Leaves 30 frames for the server to answer before the caller checks the screen.
            D.Frames(30);
        }

        [Fact]
        public void SampleAccountLogsInAndEndsAtAccessRestricted()
        {
            Load("Login_Screen");
            LogIn(Sample);
            Assert.True(Shown("LoginProblemPopup"));
            Assert.Equal(MCP.Text("onboarding_dashboard_accessrestricted01_title"), Driver.Text("LoginProblemPopup/Background/Title"));
            Assert.False(Shown("LoggingInPopup"));
            var a = Account();
            Assert.NotEqual("", (string)a["lastLogin"]);
            // The server stores this flag as the string "1", not as a number or a bool.
            Assert.Equal("1", (string)a["notifications"][0]["hasTripped"]);
            Assert.Equal(1, MCP.daysOnCourse);

            D.Press("LoginProblemPopup/Background/NextButton");
            Assert.Contains(MCP.GetAppLinkByID("accessRestrictedSupportLink1"), Application.OpenedUrls);
            NoErrors();
        }

        [Fact]
        public void FailedLoginsShowTheirMessages()
        {
            Load("Login_Screen");
            // The login button starts disabled while both fields are empty.
            Assert.False(D.Get("LoginButton").GetComponent<UnityEngine.UI.Button>().interactable);

            LogIn(Sample, "wrong");
            Assert.True(Shown("IncorrectLogin"));
            // A failed login must leave no user info behind.
            Assert.Null(MCP.userInfo);

            LogIn("unverified@example.com");
            Assert.Equal(MCP.Text("login_popup03_label01"), Driver.Text("LoginProblemPopup/Background/Description"));

            // Closing the popup first makes the next description read come from the new attempt's
            // popup.
            D.Press("LoginProblemPopup/Background/LeaveButton");
            LogIn("disabled@example.com");
            Assert.Equal(MCP.Text("login_popup05_label01"), Driver.Text("LoginProblemPopup/Background/Description"));
            NoErrors();
        }

        [Fact]
        public void RememberMeRefillsTheFieldsAndShowPasswordAndTabWork()
        {
            Load("Login_Screen");
            D.Press("ShowPasswordButton");
            Assert.Equal(TMPro.TMP_InputField.InputType.Standard, D.Get("PasswordInput").GetComponent<TMPro.TMP_InputField>().inputType);
            D.Type("UsernameInput", Sample);
            D.KeyTap(KeyCode.Tab);
            Assert.True(D.Get("PasswordInput").GetComponent<TMPro.TMP_InputField>().isFocused);
            D.Type("PasswordInput", "password");
            D.Press("RememberMeButton");
            D.Press("LoginButton");
            D.Frames(30);

            Load("Login_Screen");
            Assert.Equal(Sample, D.Get("UsernameInput").GetComponent<TMPro.TMP_InputField>().text);
            // A remembered password comes back masked as eight asterisks, and pressing login with
            // it still logs in.
            Assert.Equal("********", D.Get("PasswordInput").GetComponent<TMPro.TMP_InputField>().text);
            D.Press("LoginButton");
            D.Frames(30);
            Assert.Equal(MCP.Text("onboarding_dashboard_accessrestricted01_title"), Driver.Text("LoginProblemPopup/Background/Title"));
            NoErrors();
        }

        [Fact]
        public void OutOfDateVersionShowsTheUpdatePopup()
        {
            // A latest version of 99.0 is above the running build, so the check made on load shows
            // the update popup.
            Edit(db => db["latestVersion"] = "99.0");
            Load("Login_Screen");
            Assert.True(Shown("OutOfDatePopup"));
            Assert.True(Shown("OutOfDatePopup/Background/LeaveButton"));
            D.Press("OutOfDatePopup/Background/SupportButton");
            D.Press("OutOfDatePopup/Background/NextButton");
            // The links are checked in press order: support first, then the update link.
            Assert.Equal(new[] { MCP.GetAppLinkByID("supportLink1"), MCP.GetAppLinkByID("updateGamesAppURL1") }, Application.OpenedUrls);
            Assert.True(Application.QuitRequested);
            NoErrors();
        }

        [Fact]
        public void PaidAccountAcceptsEulaAndDisclaimerThenGoesToGames()
        {
            // Only a paid account gets past the access restricted popup to the EULA. In the last
            // test a null course sends a paid account back to that popup.
            Server.Store.SetPaid(Sample);
            Load("Login_Screen");
            LogIn(Sample);
            D.Frames(30);
            Assert.Equal("EULA_Screen", SceneManager.GetActiveScene().name);
            D.Frames(10);
            Assert.False(D.Get("EulaPage/ContinueButton").GetComponent<UnityEngine.UI.Button>().interactable);
            D.Toggle("EulaPage/AgreeToggle", true);
            D.Press("EulaPage/ContinueButton");
            D.Frames(150);
            D.Toggle("DisclaimerPage/AgreeToggle", true);
            D.Press("DisclaimerPage/ContinueButton");
            D.Frames(60);
            Assert.Equal("Games_Screen", SceneManager.GetActiveScene().name);
            Assert.True((bool)Account()["gameEulaAgreed"]);
            Assert.True((bool)Account()["gameDisclaimerAgreed"]);
        }

        [Fact]
        public void ServerMessageBannerShowsAndHides()
        {
            Edit(db => db["serverMessage"] = "Maintenance tonight");
            Load("Login_Screen");
            Assert.Equal("Maintenance tonight", Driver.Text("ServerMessagePanel/Server Message"));

            Edit(db => db["serverMessage"] = "");
            Load("Login_Screen");
            Assert.False(Shown("ServerMessagePanel"));
            NoErrors();
        }

        [Fact]
        public void LinksAndDebugServerSwitch()
        {
            // Debug mode is set before Load because the server switch buttons are pressed below.
            MCP.isDebug = true;
            Load("Login_Screen");
            D.Press("ForgotPasswordButton");
            D.Press("SupportButton");
            Assert.Equal(new[] { MCP.GetAppLinkByID("resetPasswordURL1"), MCP.GetAppLinkByID("supportLink1") }, Application.OpenedUrls);

            D.Press("StagingButton");
            Assert.Equal(MCP.AppBuild.Staging, MCP.GetAppBuild());
            // The chosen server's button turns white and the other one red.
            Assert.Equal(Color.white, D.Get("StagingButton").GetComponent<UnityEngine.UI.Image>().color);
            Assert.Equal(Color.red, D.Get("ProductionButton").GetComponent<UnityEngine.UI.Image>().color);
            NoErrors();
        }

        [Fact]
        public void RetriesPastFiveShowTheErrorPopup()
        {
            // With the server stopped every version check fails: one try plus five retries makes 6
            // requests before the error popup. The log is cleared so only this load's requests are
            // counted.
            Server.Stop();
            UnityEngine.StandIn.NetLog.Clear();
            Load("Login_Screen", 30);
            Assert.True(Shown("Canvas/ErrorPopup"));
            Assert.Equal(6, UnityEngine.StandIn.NetLog.Requests.FindAll(r => r.Url.EndsWith("check_version")).Count);
            NoErrors();
        }

        [Fact]
        public void AccountWithNoCourseGetsAccessRestricted()
        {
            Server.Store.SetPaid(Sample);
            Edit(db => db["accounts"][0]["course"] = null);
            Load("Login_Screen");
            LogIn(Sample);
            Assert.Equal(MCP.Text("onboarding_dashboard_accessrestricted01_title"), Driver.Text("LoginProblemPopup/Background/Title"));
            NoErrors();
        }
    }
}
