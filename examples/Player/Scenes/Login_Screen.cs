// The Login_Screen scene: the login form, its popups, the debug server switch and the server message banner.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player.Scenes
{
    public static class LoginScreenScene
    {
        [Scene("Login_Screen")]
        static void Build()
        {
            Kit.MainCamera();
            Kit.EventSystem();
            var canvas = Kit.Canvas("Canvas");
            var c = canvas.transform;
            var login = Kit.Go("Login_Screen").Add<Login_Screen>();
            login.localCanvas = canvas;

            Kit.Tmp("Title", c, "Log in", 0, 380, 600, 80);
            login.usernameInputObj = Kit.Input("UsernameInput", c, "Username", 0, 200);
            login.usernameIcon = Kit.Image("UsernameIcon", c, -260, 200, 60, 60).rectTransform;
            login.passwordInputObj = Kit.Input("PasswordInput", c, "Password", 0, 100);
            // Masks the typed characters.
            login.passwordInputObj.inputType = TMP_InputField.InputType.Password;
            login.passwordIcon = Kit.Image("PasswordIcon", c, -260, 100, 60, 60).rectTransform;

            // Both tick boxes only show their state: the buttons over them call the script, which flips them.
            var remember = Kit.Button("RememberMeButton", c, "Remember me", -120, 20, 220, 60, login, "OnRememberMeClicked");
            login.rememberMeObj = Kit.Toggle("RememberMe", remember.transform, false, -140, 0);
            login.rememberMeObj.interactable = false;
            login.showPasswordButtonObj = Kit.Button("ShowPasswordButton", c, "Show password", 140, 20, 220, 60, login, "ShowPasswordClicked");
            login.showPasswordObj = Kit.Toggle("ShowPassword", login.showPasswordButtonObj.transform, false, -140, 0);
            login.showPasswordObj.interactable = false;

            login.loginButton = Kit.Button("LoginButton", c, "Log in", 0, -80, 240, 70, login, "LoginClicked", true);
            Kit.Button("ForgotPasswordButton", c, "Forgot your password?", -160, -180, 300, 50, login, "ResetPassword");
            Kit.Button("SupportButton", c, "Support", 160, -180, 300, 50, login, "OpenSupportLink");
            login.incorrectUsernameOrPasswordObj = Kit.Tmp("IncorrectLogin", c, "Incorrect username or password", 0, 280, 600, 50).gameObject;
            // The error line starts hidden.
            login.incorrectUsernameOrPasswordObj.SetActive(false);

            login.versionTextObj = Kit.Tmp("VersionText", c, "", -800, -500, 300, 40);
            login.cortexVersionTextObj = Kit.Tmp("CortexVersionText", c, "", -800, -460, 300, 40);
            // This uses the same setup as the debug panel, so the Cortex version shows only in
            // debug.
            OnlyWhen(login.cortexVersionTextObj.gameObject, false, DisableOnCondition.Condition.NonDebug);

            // The debug server switch, shown only while MCP.isDebug.
            var debug = Kit.Rect("DebugPanel", c, 700, -300, 400, 400);
            OnlyWhen(debug.gameObject, false, DisableOnCondition.Condition.NonDebug);
            login.debugButton = Kit.Button("DebugButton", debug, "Debug", 0, 150, 200, 50).gameObject;
            login.stagingButton = Kit.Button("StagingButton", debug, "Staging", 0, 90, 200, 50).gameObject;
            login.productionButton = Kit.Button("ProductionButton", debug, "Production", 0, 30, 200, 50).gameObject;
            login.cortexInputField = Kit.Input("CortexInput", debug, "Cortex version", 0, -30, 300, 50);
            login.skipSessionCheckToggle = Kit.Toggle("SkipSessionCheck", debug, false, 0, -90);
            // Unlike the panel, these pass reverse = true, which flips the test, so each label
            // appears only while its own server condition holds.
            login.devText = OnlyWhen(Kit.Tmp("DevText", debug, "DEV SERVER", 0, -140, 300, 40).gameObject, true, DisableOnCondition.Condition.Dev);
            login.stagText = OnlyWhen(Kit.Tmp("StagText", debug, "STAGING SERVER", 0, -180, 300, 40).gameObject, true, DisableOnCondition.Condition.Staging);

            login.loggingInPopupObj = Kit.Panel("LoggingInPopup", c).gameObject;
            Kit.Tmp("Text", login.loggingInPopupObj.transform, "Logging in...");
            login.loggingInPopupObj.SetActive(false);

            var problem = Popup("LoginProblemPopup", c);
            Kit.Button("NextButton", problem, "OK", -150, -150, 240, 60);
            Kit.Button("LeaveButton", problem, "Close", 150, -150, 240, 60);
            // Popup returns the Background, so the popup panel that is switched on and off is its
            // parent.
            login.loginProblemPopupObj = problem.parent.gameObject;

            var update = Popup("OutOfDatePopup", c);
            // Popup names this child "Title"; renaming it there makes Find return null and this
            // line throw.
            update.Find("Title").GetComponent<TextMeshProUGUI>().text = "Update";
            Kit.Button("NextButton", update, "Update", -200, -150, 200, 60, login, "UpdateApp");
            Kit.Button("LeaveButton", update, "Later", 0, -150, 200, 60, login, "DismissUpdatePopup").gameObject.SetActive(false);
            Kit.Button("QuitButton", update, "Quit", 200, -150, 200, 60, login, "Quit");
            Kit.Button("SupportButton", update, "Support", 0, -230, 200, 50, login, "OpenSupportLink");
            // Cancel takes the same spot as Later (0, -150) and both start hidden.
            Kit.Button("CancelButton", update, "Cancel", 0, -150, 200, 60, login, "CancelWindowsDownload", false).gameObject.SetActive(false);
            var progress = Kit.Image("Progress", update, 0, -60, 600, 20);
            // An x scale of 0 makes the progress bar start empty.
            progress.transform.localScale = new Vector3(0, 1, 1);
            Kit.Tmp("ProgressPercentage", update, "", 0, -100, 600, 40).gameObject.SetActive(false);
            login.outOfDateProblemPopupObj = update.parent.gameObject;

            // The banner that Login_Screen finds by name once it exists.
            var banner = Kit.Canvas("ServerMessage", null, RenderMode.ScreenSpaceOverlay, 10);
            // The canvas keeps the name "ServerMessage" because Login_Screen looks it up by that
            // name.
            banner.Add<ServerMessage>();
            var panel = Kit.Rect("ServerMessagePanel", banner.transform, 0, 500, 1920, 80, typeof(Image));
            Kit.Tmp("Server Message", panel, "", 0, 0, 1800, 70);
            // The banner starts hidden.
            panel.gameObject.SetActive(false);
        }

        /// <summary>A popup that covers the screen, off at first, with a Background holding a Title and a Description.</summary>
        static Transform Popup(string name, Transform parent)
        {
            var popup = Kit.Panel(name, parent);
            var bg = Kit.Rect("Background", popup, 0, 0, 900, 600, typeof(Image));
            Kit.Tmp("Title", bg, "", 0, 220, 800, 70);
            Kit.Tmp("Description", bg, "", 0, 60, 800, 200);
            popup.gameObject.SetActive(false);
            // Callers add their buttons to the Background and reach the popup itself through
            // parent.
            return bg;
        }

        /// <summary>
        /// Gives go a DisableOnCondition with this one condition. It returns the component so a
        /// field can hold it.
        /// </summary>
        static DisableOnCondition OnlyWhen(GameObject go, bool reverse, DisableOnCondition.Condition condition)
        {
            var d = go.Add<DisableOnCondition>();
            d.condition = new[] { condition };
            d.reverseCondition = reverse;
            return d;
        }
    }
}
