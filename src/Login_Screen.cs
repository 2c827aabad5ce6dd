using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Login screen. A login runs a chain of server calls: check login, member profile, game EULA
/// state, course info, days on course, notifications, update last login, then the session check.
/// Only after that does Update load the next scene. On desktop builds it also downloads and
/// launches the installer when the app is out of date.
/// </summary>
public class Login_Screen : MonoBehaviour, ISceneTransitionTrigger
{
	public Button loginButton;

	[HideInInspector]
	public string passwordToEdit = string.Empty;

	private string userNameToEdit = string.Empty;

	private string password = string.Empty;

	private bool rememberMe = false;

	private bool storedPassword = false;

	private bool loginClicked = false;

	private bool loginProblem = false;

	private bool enterKeyPressed = false;

	private bool problemPopupEnabled = false;

	private int maxRetryNumber = 5;

	protected Texture2D mouseHandSelect;

	protected Texture2D mouseHandNormal;

	protected int mouseOverCount = 0;

	private bool isLoggingIn = false;

	private bool outOfDate = false;

	private bool levelLoading = false;

	private bool hasFinishedAllCoroutines = false;

	private float usernameIconStartYPos = 0f;

	private float passwordIconStartYPos = 0f;

	private float bounceSpeed = 6f;

	private float maxBounceHeight = 4f;

	public GameObject localCanvas;

	public TMP_InputField usernameInputObj;

	public RectTransform usernameIcon;

	public TMP_InputField passwordInputObj;

	public RectTransform passwordIcon;

	public Toggle rememberMeObj;

	public Toggle showPasswordObj;

	public Button showPasswordButtonObj;

	public GameObject loginProblemPopupObj;

	public GameObject outOfDateProblemPopupObj;

	public GameObject loggingInPopupObj;

	public GameObject incorrectUsernameOrPasswordObj;

	public TextMeshProUGUI versionTextObj;

	public TextMeshProUGUI cortexVersionTextObj;

	private Transform outOfDateBackgroundTrans;

	public GameObject debugButton;

	public GameObject stagingButton;

	public GameObject productionButton;

	public Toggle skipSessionCheckToggle;

	public DisableOnCondition devText;

	public DisableOnCondition stagText;

	public TMP_InputField cortexInputField;

	private bool resetDebugButtonColours = true;

	private float progress = 0f;

	[NonSerialized]
	private WebClient wc = null;

	private bool installerDownloadStarted = false;

	private bool closedAfterSuccessfulDownload = false;

	private float noProgressTimer = 0.0f;

	private string filename = string.Empty;

	private string errorLog = string.Empty;



	public void Start()
	{

        // Common start code.

        // Initialize ZingUp.
        if (!SolriVioUtility.isInit)
        {
            StartCoroutine(SolriVioUtility.Init());
        }

        // Load scene transition manager overlay.
        StartCoroutine(SolriVioUtility.LoadSceneTransitionManager());

		SetupDebugButtons();

		MCP.loginCompleted = false;
		MCP.loginSuccess = false;
		loginProblem = false;
		MCP.userInfo = null;
		outOfDateBackgroundTrans = outOfDateProblemPopupObj.transform.Find("Background");

		mouseHandSelect = (Texture2D)Resources.LoadAsync("Cursor/zingcursor_hand").asset;
		mouseHandNormal = (Texture2D)Resources.LoadAsync("Cursor/zingcursor_arrow").asset;
		
		// Alpha is 0, so the caret in both fields is drawn fully transparent.
		usernameInputObj.caretColor = new Color(0.6f, 0.2784314f, 0.12156863f, 0.0f);
		passwordInputObj.caretColor = new Color(0.6f, 0.2784314f, 0.12156863f, 0.0f);

		// RETRIEVE DATA IF PLAYER CHOOSES TO SAVE PASSWORD
		if(PlayerPrefs.HasKey(MCP.PlayerPrefsManager.GetPlayerPrefsIdentifier(MCP.PlayerPrefsManager.PlayerPrefsIdenifier.REMEMBER_ME)) && PlayerPrefs.GetInt(MCP.PlayerPrefsManager.GetPlayerPrefsIdentifier(MCP.PlayerPrefsManager.PlayerPrefsIdenifier.REMEMBER_ME)) == 1)
		{
			rememberMe = true;

			if(PlayerPrefs.HasKey(MCP.PlayerPrefsManager.GetPlayerPrefsIdentifier(MCP.PlayerPrefsManager.PlayerPrefsIdenifier.USERNAME)))
			{
				userNameToEdit = PlayerPrefs.GetString(MCP.PlayerPrefsManager.GetPlayerPrefsIdentifier(MCP.PlayerPrefsManager.PlayerPrefsIdenifier.USERNAME));
				usernameInputObj.text = userNameToEdit;

				if(PlayerPrefs.HasKey(MCP.PlayerPrefsManager.GetPlayerPrefsIdentifier(MCP.PlayerPrefsManager.PlayerPrefsIdenifier.PASSWORD_HASH)))
				{
					// What is saved is the salted hash, not the typed password, so the field can
					// only show placeholder stars.
					passwordToEdit = PlayerPrefs.GetString(MCP.PlayerPrefsManager.GetPlayerPrefsIdentifier(MCP.PlayerPrefsManager.PlayerPrefsIdenifier.PASSWORD_HASH));
					// If no length was saved, GetInt returns 0 and the field stays empty, which
					// keeps the login button disabled.
					int NumberOfChracters = PlayerPrefs.GetInt(MCP.PlayerPrefsManager.GetPlayerPrefsIdentifier(MCP.PlayerPrefsManager.PlayerPrefsIdenifier.PASSWORD_LENGTH));

					string stars = string.Empty;
					// One star per saved character, e.g. a saved length of 8 gives "********".
					for(int i = 0; i < NumberOfChracters; i++)
					{
						stars += "*";
					}

					passwordInputObj.text = stars;

					storedPassword = true;
					// password keeps the hash, so DoLogin sends it as is instead of hashing it
					// again.
					password = passwordToEdit;
				}
			}
		}

		rememberMeObj.isOn = rememberMe;
		showPasswordObj.isOn = false;

		// Show-password is locked while remembered, because the field holds only stars and
		// revealing it would show no real text.
		showPasswordButtonObj.interactable = !rememberMe;
		loggingInPopupObj.SetActive(true);
		// The spinner stays up until CheckVersion calls back. The retry count starts at 0.
		StartCoroutine(MCP.CheckVersion(new Action(CheckVersionSuccess), new Action<int, Action>(CheckVersionFailed), 0));
		StartCoroutine(StartingServerMessageCheck());
		SetupBuildAndCortexVersionText();
		CheckIfLoginButtonIsActive();
	}

	private IEnumerator StartingServerMessageCheck()
	{
		// Polls once per frame. If no object named "ServerMessage" ever appears, this coroutine
		// never ends.
		while (GameObject.Find("ServerMessage") == null)
		{
			yield return null;
		}
		GameObject.Find("ServerMessage").GetComponent<ServerMessage>().SetServerMessageText();
	}

	private void SetupDebugButtons()
	{
		// Each build button copies the typed cortex version before switching builds. Setting
		// resetDebugButtonColours makes Update recolour the buttons and refill the input on its
		// next frame.
		if(debugButton.GetComponent<Button>() != null)
			debugButton.GetComponent<Button>().onClick.AddListener(() => {
				MCP.debugCortexVersion = cortexInputField.text;
				MCP.SetToAppBuild(MCP.AppBuild.Debug, true);
				devText.Refresh();
				stagText.Refresh();
				SetupBuildAndCortexVersionText();
				cortexVersionTextObj.GetComponent<DisableOnCondition>().Refresh();
				resetDebugButtonColours = true;
			});
		if(stagingButton.GetComponent<Button>() != null)
			stagingButton.GetComponent<Button>().onClick.AddListener(() => {
				MCP.debugCortexVersion = cortexInputField.text;
				MCP.SetToAppBuild(MCP.AppBuild.Staging, true);
				devText.Refresh();
				stagText.Refresh();
				SetupBuildAndCortexVersionText();
				cortexVersionTextObj.GetComponent<DisableOnCondition>().Refresh();
				resetDebugButtonColours = true;
			});
		if(productionButton.GetComponent<Button>() != null)
			productionButton.GetComponent<Button>().onClick.AddListener(() => {
				MCP.debugCortexVersion = cortexInputField.text;
				MCP.SetToAppBuild(MCP.AppBuild.Production, true);
				devText.Refresh();
				stagText.Refresh();
				SetupBuildAndCortexVersionText();
				cortexVersionTextObj.GetComponent<DisableOnCondition>().Refresh();
				resetDebugButtonColours = true;
			});
	}

	private void SetupBuildAndCortexVersionText()
	{
		versionTextObj.text = "v1.40.003";
		cortexVersionTextObj.text = "Cortex Version: " + MCP.debugCortexVersion;
	}

	/// <summary>
	/// A retry from the error popup restarts the count at 0 and shows the spinner again.
	/// </summary>
	private void RetryCheckVersion(Action success)
	{
		loggingInPopupObj.SetActive(true);
		CheckVersionFailed(0, success);
	}

	private void CheckVersionFailed(int _retryNumber, Action success)
	{
		// Once the count passed back exceeds maxRetryNumber (5), automatic retries stop and the
		// user gets an error popup with a manual retry.
		if(_retryNumber > maxRetryNumber)
		{
			loggingInPopupObj.SetActive(false);
			MCP.CreateErrorPopup<Action>(RetryCheckVersion, success, localCanvas);
			return;
		}
		// The same success callback is passed on, so every retry ends at the original handler.
		StartCoroutine(MCP.CheckVersion(success, CheckVersionFailed, _retryNumber));
	}

	private void CheckVersionSuccess()
	{
		loggingInPopupObj.SetActive(false);
        // Both "0" and "2" mark the app out of date. Only "2" swaps in the second body text and
        // shows LeaveButton.
        if (MCP.cortexVersion == "0" || MCP.cortexVersion == "2")
		{
			UnityEngine.Debug.LogWarning("THERE IS A NEW VERSION OF ZING PERFORMANCE AVAILABLE");
			// outOfDate blocks Enter-key login in Update and disables ResetPassword.
			outOfDate = true;
            if (MCP.cortexVersion == "2")
			{
				outOfDateProblemPopupObj.transform.Find("Background").Find("Description").GetComponent<TextMeshProUGUI>().text = MCP.Text("login_popup07_body02");
				outOfDateProblemPopupObj.transform.Find("Background").Find("LeaveButton").gameObject.SetActive(true);
			}
			else 
			{
				outOfDateProblemPopupObj.transform.Find("Background").Find("Description").GetComponent<TextMeshProUGUI>().text = MCP.Text("login_popup07_body");
			}
			outOfDateProblemPopupObj.SetActive(true);
		}
		SetupBuildAndCortexVersionText();
	}

	public void CheckIfLoginButtonIsActive()
	{
		// The stars of a remembered password count as text, so a restored login can be submitted
		// without typing.
		loginButton.interactable = !string.IsNullOrEmpty(usernameInputObj.text) && !string.IsNullOrEmpty(passwordInputObj.text);
	}

	private void GetLoginDetails()
	{
		userNameToEdit = usernameInputObj.text;
		passwordToEdit = passwordInputObj.text;
	}

	public void OnRememberMeClicked()
	{
		SoundManager.Instance.PlaySFX(SoundManager.buttonClick, 1f, 1f, 0f, false, false);
		rememberMeObj.isOn = !rememberMeObj.isOn;

		// Unticking after a password was restored clears the fields and the saved prefs, because
		// the stars cannot be reused as a typed password.
		if(storedPassword && rememberMe)
		{
			ResetRememberMeProcess();
		}
		showPasswordButtonObj.interactable = !rememberMe;
	}

	public void ShowPasswordClicked()
	{
		SoundManager.Instance.PlaySFX(SoundManager.buttonClick, 1f, 1f, 0f, false, false);
		showPasswordObj.isOn = !showPasswordObj.isOn;

		if(showPasswordObj.isOn)
		{
			passwordInputObj.inputType = TMP_InputField.InputType.Standard;
		}
		else
		{
			passwordInputObj.inputType = TMP_InputField.InputType.Password;
		}

		// Switching the object off and on makes the field rebuild with the new input type.
		passwordInputObj.gameObject.SetActive(false);
		passwordInputObj.gameObject.SetActive(true);
	}

	/// <summary>
	/// With useInputFields false the caller has already set userNameToEdit and passwordToEdit;
	/// DebugLogin relies on this.
	/// </summary>
	public void LoginClicked(bool useInputFields = true)
	{
		if(useInputFields)
		{
			GetLoginDetails();
		}

		enterKeyPressed = false;
		loginProblem = false;
		loginClicked = true;
		incorrectUsernameOrPasswordObj.SetActive(false);

		if(rememberMeObj.isOn)
		{
			PlayerPrefs.SetInt(MCP.PlayerPrefsManager.GetPlayerPrefsIdentifier(MCP.PlayerPrefsManager.PlayerPrefsIdenifier.REMEMBER_ME), 1);
			PlayerPrefs.SetString(MCP.PlayerPrefsManager.GetPlayerPrefsIdentifier(MCP.PlayerPrefsManager.PlayerPrefsIdenifier.USERNAME), userNameToEdit);

			// When a password was restored, passwordToEdit already holds the saved hash. Hashing
			// and saving it again would store a hash of a hash.
			if(!storedPassword)
			{
				PlayerPrefs.SetString(MCP.PlayerPrefsManager.GetPlayerPrefsIdentifier(MCP.PlayerPrefsManager.PlayerPrefsIdenifier.PASSWORD_HASH), MCP.Md5Sum(passwordToEdit + MCP.secretKey));
				// Only the length is kept for display, so Start can draw the right number of stars
				// next time.
				PlayerPrefs.SetInt(MCP.PlayerPrefsManager.GetPlayerPrefsIdentifier(MCP.PlayerPrefsManager.PlayerPrefsIdenifier.PASSWORD_LENGTH), passwordToEdit.Length);
			}
		}
		else
		{
			PlayerPrefs.SetInt(MCP.PlayerPrefsManager.GetPlayerPrefsIdentifier(MCP.PlayerPrefsManager.PlayerPrefsIdenifier.REMEMBER_ME), 0);
			PlayerPrefs.SetString(MCP.PlayerPrefsManager.GetPlayerPrefsIdentifier(MCP.PlayerPrefsManager.PlayerPrefsIdenifier.USERNAME), string.Empty);
			PlayerPrefs.SetString(MCP.PlayerPrefsManager.GetPlayerPrefsIdentifier(MCP.PlayerPrefsManager.PlayerPrefsIdenifier.PASSWORD_HASH), string.Empty);
			PlayerPrefs.SetInt(MCP.PlayerPrefsManager.GetPlayerPrefsIdentifier(MCP.PlayerPrefsManager.PlayerPrefsIdenifier.PASSWORD_LENGTH), 0);
		}

		// Save flushes the prefs now, so the choice survives even if the app is closed during
		// login.
		PlayerPrefs.Save();
		
		SoundManager.Instance.PlaySFX(SoundManager.buttonClick, 1f, 1f, 0f, false, false);
		// This stays false until the whole server chain finishes, which stops Update loading a
		// scene early.
		hasFinishedAllCoroutines = false;
		DoLogin(0, LoginSuccess);
	}

	private void DoLogin(int retryNumber, Action success)
	{
		loggingInPopupObj.SetActive(true);
		incorrectUsernameOrPasswordObj.SetActive(false);

		// Clears MCP.userInfo and all login flags before every attempt, including network retries.
		// Both popup buttons are rewired to the same reset.
		ResetLoginProblem();
		SetLoginProblemButtonFunction(ResetLoginProblem);
		SetLoginProblemDismissButtonFunction(ResetLoginProblem);

		isLoggingIn = true;

		// Both branches send Md5Sum(password + secretKey): the restored value was saved by that
		// same formula in LoginClicked.
		if(storedPassword)
		{
			StartCoroutine(MCP.CheckLogin(success, LoginFailed, networkError, userNameToEdit, password, retryNumber));
		}
		else
		{
			StartCoroutine(MCP.CheckLogin(success, LoginFailed, networkError, userNameToEdit, MCP.Md5Sum(passwordToEdit + MCP.secretKey), retryNumber));
		}
	}

	private void RetryGetMemberProfile(Action success)
	{
		loggingInPopupObj.SetActive(true);
		GetMemberProfileFailed(0, success);
	}

	private void GetMemberProfileFailed(int _retryNumber, Action success)
	{
		if(_retryNumber > maxRetryNumber)
		{
			loggingInPopupObj.SetActive(false);
			MCP.CreateErrorPopup<Action>(RetryGetMemberProfile, success, localCanvas);
			return;
		}
		StartCoroutine(MCP.GetMemberProfile(success, GetMemberProfileFailed, _retryNumber));
	}

	private void GetMemberProfileSuccess()
	{
		// Turning the spinner off and on makes its OnDisable and OnEnable run between steps.
		loggingInPopupObj.SetActive(false);
		loggingInPopupObj.SetActive(true);

		StartCoroutine(MCP.GetGameEULAState(GetGameEULAStateSuccess, GetGameEULAStateFailed, 0));
	}

	private void RetryGetDaysOnCourse(Action success)
	{
		loggingInPopupObj.SetActive(true);
		GetDaysOnCourseFailed(0, success);
	}

	private void GetDaysOnCourseFailed(int _retryNumber, Action success)
	{
		if(_retryNumber > maxRetryNumber)
		{
			loggingInPopupObj.SetActive(false);
			MCP.CreateErrorPopup<Action>(RetryGetDaysOnCourse, success, localCanvas);
			return;
		}
		StartCoroutine(MCP.GetDaysOnCourse(success, GetDaysOnCourseFailed, _retryNumber));
	}

	private void GetDaysOnCourseSuccess()
	{
		loggingInPopupObj.SetActive(false);

		if(BuildID.IsMobileBuild())
		{
			// Mobile builds apply a resolution level on every login, 1 when none has been saved.
			int defaultResolutionLevel = 1;
			if(PlayerPrefs.HasKey(MCP.PlayerPrefsManager.GetPlayerPrefsIdentifier(MCP.PlayerPrefsManager.PlayerPrefsIdenifier.RESOLUTION_LEVEL)))
			{
				defaultResolutionLevel = PlayerPrefs.GetInt(MCP.PlayerPrefsManager.GetPlayerPrefsIdentifier(MCP.PlayerPrefsManager.PlayerPrefsIdenifier.RESOLUTION_LEVEL));
			}
						
			MCP.SetResolutionLevel(defaultResolutionLevel, true);
		}

		loggingInPopupObj.SetActive(true);
		StartCoroutine(MCP.GetNotifications(ProcessNotifications, GetNotificationsFailed, 0));
	}

	private void ProcessNotifications()
	{
		loggingInPopupObj.SetActive(false);

		if(MCP.zingNotifications != null)
		{
			foreach(MCP.ZingMessage _currentZingMessage in MCP.zingNotifications)
			{
				// Only type "0" notifications not yet tripped send the log file, and each is
				// marked tripped. These coroutines are not awaited, so UpdateLastLogin starts at
				// once.
				if(_currentZingMessage.type == "0" && _currentZingMessage.hasTripped == "0")
				{
					StartCoroutine(MCP.EmailLogFile());
					StartCoroutine(MCP.MarkNotificationAsTripped(_currentZingMessage.id));
				}
			}
		}
		loggingInPopupObj.SetActive(true);
		StartCoroutine(MCP.UpdateLastLogin(UpdateLastLoginSuccess, UpdateLastLoginFailed, 0));
	}

	private void RetryGetNotifications(Action success)
	{
		loggingInPopupObj.SetActive(true);
		GetNotificationsFailed(0, success);
	}

	private void GetNotificationsFailed(int retryNumber, Action success)
	{
		if(retryNumber > maxRetryNumber)
		{
			loggingInPopupObj.SetActive(false);
			MCP.CreateErrorPopup<Action>(RetryGetNotifications, success, localCanvas);
			return;
		}
		StartCoroutine(MCP.GetNotifications(success, GetNotificationsFailed, retryNumber));
	}

	private void UpdateLastLoginSuccess()
	{
		loggingInPopupObj.SetActive(false);

		// A missing course or duration counts as 0. A non-numeric duration makes int.Parse throw.
		// Example: duration "30" with daysOnCourse 31 means the course has ended.
		int _courseDuration = int.Parse(MCP.userInfo.currentCourseInfo?.duration ?? "0");

		bool _onNormalCourseEnded = ((MCP.userInfo.currentCourseInfo?.GetProductType() == MCP.ProductType.NORMAL) && (MCP.daysOnCourse > _courseDuration)); 
		bool _onThirtyDayExtensionCourseEnded = ((MCP.userInfo.currentCourseInfo?.GetProductType() == MCP.ProductType.THIRTY_DAY_EXTENSION) && (MCP.daysOnCourse > _courseDuration)); 
		bool _ondNinetyDayExtensionCourseEnded = ((MCP.userInfo.currentCourseInfo?.GetProductType() == MCP.ProductType.NINETY_DAY_EXTENSION) && (MCP.daysOnCourse > _courseDuration));

		// A free-insight course counts as ended whenever currentInsightNumberVanity is 0 or more.
		bool _onFreeInsightCourseEnded = (MCP.userInfo.currentCourseInfo?.GetProductType() == MCP.ProductType.FREE_INSIGHT) && (MCP.userInfo.memberProfile.currentInsightNumberVanity >= 0); 
		bool _hasCourseEnded = (_onNormalCourseEnded || _onThirtyDayExtensionCourseEnded || _ondNinetyDayExtensionCourseEnded || _onFreeInsightCourseEnded);

		// With no current course, the nullable maintenance comparison is false, so the session
		// check is skipped. Every route that skips it still sets the finish flags, so
		// BuildSpecific_LoadNextScene picks which popup to show.
		if ((HasFinishedOnboarding()) && (MCP.userInfo.currentCourseInfo?.maintenance == false && !_hasCourseEnded) && MCP.userInfo.hasPaid == "1")
		{
			CheckIfSessionComplete();
		}
		else
		{
			isLoggingIn = false;
			loginClicked = true;
			hasFinishedAllCoroutines = true;
		}
	}

	private void RetryUpdateLastLogin(Action success)
	{
		loggingInPopupObj.SetActive(true);
		UpdateLastLoginFailed(0, success);
	}

	private void UpdateLastLoginFailed(int retryNumber, Action success)
	{
		if(retryNumber > maxRetryNumber)
		{
			loggingInPopupObj.SetActive(false);
			MCP.CreateErrorPopup<Action>(RetryUpdateLastLogin, success, localCanvas);
			return;
		}
		StartCoroutine(MCP.UpdateLastLogin(success, UpdateLastLoginFailed, retryNumber));
	}

	private void CheckIfSessionComplete()
	{
		bool _isCheckSession = true;

		if(MCP.isDebug)
		{
            _isCheckSession = !skipSessionCheckToggle.isOn;
		}

		// Fewer than 2 exercises today fails the login as "noSession". In debug builds the toggle
		// can skip this check.
		if(_isCheckSession && MCP.userInfo.memberProfile.todaysExerciseCount < 2)
		{
			MCP.userInfo.loginSuccess = "noSession";
			MCP.loginSuccess = false;
			LoginFailed();
		}
		
		// The finish flags are set even after a failure. Scene loading is still blocked because
		// LoginFailed set loginProblem and MCP.loginSuccess is false.
		isLoggingIn = false;
		loginClicked = true;
		hasFinishedAllCoroutines = true;
	}

	public void RetryGetCourseInfo(Action success)
	{
		loggingInPopupObj.SetActive(true);
		GetCourseInfoFailed(0, success);
	}

	public void GetCourseInfoFailed(int _retryNumber, Action success)
	{
		if(_retryNumber > maxRetryNumber)
		{
			loggingInPopupObj.SetActive(false);
			MCP.CreateErrorPopup<Action>(RetryGetCourseInfo, success, localCanvas);
			return;
		}
		StartCoroutine(MCP.GetCourseInfo(success, GetCourseInfoFailed, _retryNumber));
	}

	public void GetCourseInfoSuccess()
	{
		loggingInPopupObj.SetActive(false);
		loggingInPopupObj.SetActive(true);
		StartCoroutine(MCP.GetDaysOnCourse(GetDaysOnCourseSuccess, GetDaysOnCourseFailed, 0));		
	}

	public void GoToDownloadsPage()
	{
		Application.OpenURL(MCP.GetAppLinkByID("updateAppURL" + SolriVioUtility.GetAppTypeLinkPostfix()));
		Application.Quit();
	}

	private void LoginFailed()
	{
		loggingInPopupObj.SetActive(false);

		if(MCP.userInfo != null)
		{
			// A "noSession" status opens the problem popup here. Other non-null statuses are left
			// for LoginProblem in Update.
			if(MCP.userInfo.loginSuccess == "noSession")
			{
				loggingInPopupObj.SetActive(false);
				incorrectUsernameOrPasswordObj.SetActive(false);
				loginProblemPopupObj.SetActive(true);
			}
		}
		else
		{
			// A null userInfo means the server returned no account, so the wrong-credentials
			// message is shown instead of the popup.
			loggingInPopupObj.SetActive(false);
			loginProblemPopupObj.SetActive(false);
			incorrectUsernameOrPasswordObj.SetActive(true);
		}

		loginProblem = true;
		isLoggingIn = false;
	}

	private void RetryCheckLogin(Action success)
	{
		loggingInPopupObj.SetActive(true);
		networkError(0, success);
	}

	private void networkError(int _retryNumber, Action success)
	{
		if(_retryNumber > maxRetryNumber)
		{
			loggingInPopupObj.SetActive(false);
			loginProblemPopupObj.SetActive(false);
			MCP.CreateErrorPopup<Action>(RetryCheckLogin, success, localCanvas);
			return;
		}
		// A network error reruns the whole DoLogin with the count passed back, and DoLogin resets
		// the login state first.
		hasFinishedAllCoroutines = false;
		DoLogin(_retryNumber, success);
	}

	/// <summary>
	/// Each success handler starts the next call. Order: member profile, game EULA state, course
	/// info, days on course, notifications, update last login.
	/// </summary>
	private void LoginSuccess()
	{
		loggingInPopupObj.SetActive(false);

		// Load the zing definitions now that we know than we have a successful login.
		StartCoroutine(SolriVioUtility.Init());

		loggingInPopupObj.SetActive(true);
		StartCoroutine(MCP.GetMemberProfile(GetMemberProfileSuccess, GetMemberProfileFailed, 0));
	}

	private void GetGameEULAStateSuccess(string data)
	{

		loggingInPopupObj.SetActive(false);

		// Expects at least two comma-separated flags, e.g. "1,0" gives EULA agreed and disclaimer
		// not agreed. With fewer fields the indexing throws.
		string[] returnData = data.Split(',');

		MCP.userInfo.eulaAgreedGame = (returnData[0] == "1");
		MCP.userInfo.disclaimerAgreedGame = (returnData[1] == "1");

		MCP.userInfo.memberProfile.themeIndex = MCP.appType;
		loggingInPopupObj.SetActive(true);
		StartCoroutine(MCP.GetCourseInfo(GetCourseInfoSuccess, GetCourseInfoFailed, 0));

	}

	private void RetryGetGameEULAState(Action<string> success)
	{
		loggingInPopupObj.SetActive(true);
		GetGameEULAStateFailed(0, success);
	}

	private void GetGameEULAStateFailed(int _retryNumber, Action<string> success)
	{
		if(_retryNumber > maxRetryNumber)
		{
			loggingInPopupObj.SetActive(false);
			MCP.CreateErrorPopup<Action<string>>(RetryGetGameEULAState, success, localCanvas);
			return;
		}
		StartCoroutine(MCP.GetGameEULAState(success, GetGameEULAStateFailed, _retryNumber));
	}

	public void ResetPassword()
	{
		// Ignored while out of date, or before a version check has set cortexVersion.
		if(!outOfDate && MCP.cortexVersion != null)
		{
			SoundManager.Instance.PlaySFX(SoundManager.buttonClick, 1f, 1f, 0f, false, false);
			Application.OpenURL(MCP.GetAppLinkByID("resetPasswordURL" + SolriVioUtility.GetAppTypeLinkPostfix()));
		}
	}

	public void UpdateApp()
	{
		// Desktop builds clear the progress bar, text and buttons and drop any earlier error
		// before a new download.
		if(BuildID.IsDesktopBuild())
		{
			Transform _bg = outOfDateProblemPopupObj.transform.Find("Background");
			progress = 0.0f;
			_bg.Find("Progress").localScale = new Vector3(progress, 1, 1);
			closedAfterSuccessfulDownload = false;
			_bg.Find("ProgressPercentage").GetComponent<TextMeshProUGUI>().text = string.Empty;
			_bg.Find("LeaveButton").gameObject.SetActive(false);
			_bg.Find("NextButton").gameObject.SetActive(false);
			errorLog = string.Empty;
		}

		MCP.Log ("Login_Screen::UpdateApp() called", 1);

		// Tablet
		if(BuildID.IsAndroidBuild() && BuildID.IsUnityEditor())
		{
			if(BuildID.IsAmazonBuild())
				Application.OpenURL(MCP.GetAppLinkByID("updateGamesAppFromEditorTabletAmazonURL" + SolriVioUtility.GetAppTypeLinkPostfix()));
			else
				Application.OpenURL(MCP.GetAppLinkByID("updateGamesAppFromEditorTabletAndroidURL" + SolriVioUtility.GetAppTypeLinkPostfix()));
		}
		else if(BuildID.IsIOSBuild() && BuildID.IsUnityEditor())
		{
			Application.OpenURL(MCP.GetAppLinkByID("updateGamesAppFromEditorTabletIOSURL" + SolriVioUtility.GetAppTypeLinkPostfix()));
		}
		else if(BuildID.IsAndroidBuild() && !BuildID.IsUnityEditor())
		{
			if(BuildID.IsAmazonBuild())
				Application.OpenURL(MCP.GetAppLinkByID("updateGamesAppStoreTabletAmazonURL" + SolriVioUtility.GetAppTypeLinkPostfix()));
			else
				Application.OpenURL(MCP.GetAppLinkByID("updateGamesAppStoreTabletAndroidURL" + SolriVioUtility.GetAppTypeLinkPostfix()));
		}
		else if(BuildID.IsIOSBuild() && !BuildID.IsUnityEditor())
		{
			Application.OpenURL(MCP.GetAppLinkByID("updateGamesAppStoreTabletIOSURL" + SolriVioUtility.GetAppTypeLinkPostfix()));
		}

		// Desktop
		else if(BuildID.IsMacOSBuild())
		{
			MCP.Log ("ATTEMPTING TO DOWNLOAD MAC INSTALLER", 1);
			// "NOT_SET_YET" means there is no installer link. The update page opens instead and
			// the app quits.
			if(MCP.GetAppLinkByID("gamesMacWithZingInstallerLinkURL") != "NOT_SET_YET")
			{
				Uri _uri = new Uri(MCP.GetAppLinkByID("gamesMacWithZingInstallerLinkURL"));

				// The Downloads folder is reached as a sibling of the Desktop folder.
				filename = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/../Downloads/GamesWithZing.dmg";

				MCP.Log ("MAC INSTALLER LOCATION: " + filename, 1);
				// Any earlier installer file is removed, so the download writes a fresh file.
				if(File.Exists(filename))
				{
					File.Delete(filename);
				}

				// The watchdog in Update counts only after the first progress event sets
				// installerDownloadStarted.
				noProgressTimer = 0.0f;
				installerDownloadStarted = false;
				outOfDateBackgroundTrans.Find("CancelButton").GetComponent<Button>().interactable = true;
				wc = new WebClient();
				wc.DownloadFileAsync(_uri, filename);
				wc.DownloadProgressChanged += new DownloadProgressChangedEventHandler(MacInstallerDownloadProgress);
				wc.DownloadFileCompleted += new AsyncCompletedEventHandler(MacInstallerDownloadFinished);
			}
			else
			{
				Application.OpenURL(MCP.GetAppLinkByID("updateGamesAppURL1"));
				Application.Quit();
			}
		}
		else if(BuildID.IsWindowsBuild())
		{
			MCP.Log ("ATTEMPTING TO DOWNLOAD WINDOWS INSTALLER", 1);
			if(MCP.GetAppLinkByID("gamesWithZingInstallerLinkURL") != "NOT_SET_YET")
			{
				Uri _uri = new Uri(MCP.GetAppLinkByID("gamesWithZingInstallerLinkURL"));

				filename = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "/../Downloads/GamesWithZing.exe";

				MCP.Log ("GAMES WINDOWS INSTALLER LOCATION: " + filename, 1);
				if(File.Exists(filename))
				{
					File.Delete(filename);
				}

				noProgressTimer = 0.0f;
				installerDownloadStarted = false;
				outOfDateBackgroundTrans.Find("CancelButton").GetComponent<Button>().interactable = true;
				wc = new WebClient();
				wc.DownloadFileAsync(_uri, filename);
				wc.DownloadProgressChanged += new DownloadProgressChangedEventHandler(WindowsInstallerDownloadProgress);
				wc.DownloadFileCompleted += new AsyncCompletedEventHandler(WindowsInstallerDownloadFinished);
			}
			else
			{
				Application.OpenURL(MCP.GetAppLinkByID("updateGamesAppURL1"));
				Application.Quit();
			}
		}
	}

	public void WindowsInstallerDownloadProgress(object sender, DownloadProgressChangedEventArgs e)
	{
		if(!installerDownloadStarted)
		{
			installerDownloadStarted = true;
		}
		// ProgressPercentage runs from 0 to 100 and is scaled to 0..1, e.g. 45 gives 0.45.
		progress = Mathf.Clamp(Convert.ToSingle(e.ProgressPercentage) / 100, 0f, 1f);
		
		if(BuildID.IsDesktopBuild())
		{
			// Reset the timer
			noProgressTimer = 0.0f;
		}
	}

	public void WindowsInstallerDownloadFinished(object sender, AsyncCompletedEventArgs e)
	{
		if(e.Error == null)
		{
			// The installer is launched only when the last progress event reported 100%. A
			// completion below that launches nothing.
			if(!e.Cancelled && progress >= 1.0f)
			{
				Process _install = new Process();
				_install.StartInfo = new ProcessStartInfo(filename)
				{
					UseShellExecute = false
				};
				_install.Start();

				// This flag tells Update to reset the popup and quit the app.
				if(BuildID.IsWindowsBuild())
					closedAfterSuccessfulDownload = true;
			}
		}
		else
		{
			// Progress 0 sends Update to its error branch, which shows errorLog.
			progress = 0.0f;

			if(BuildID.IsWindowsBuild()) 
				errorLog = e.Error.Message + " " + e.Error.StackTrace;
		}
	}

	public void MacInstallerDownloadProgress(object sender, DownloadProgressChangedEventArgs e)
	{
		if(!installerDownloadStarted)
		{
			installerDownloadStarted = true;
		}
		progress = Mathf.Clamp(Convert.ToSingle(e.ProgressPercentage) / 100, 0f, 1f);
		
		if(BuildID.IsDesktopBuild())
		{
			// Reset the timer
			noProgressTimer = 0.0f;
		}
	}
		
	public void MacInstallerDownloadFinished(object sender, AsyncCompletedEventArgs e)
	{
		if(e.Error == null)
		{
			if(!e.Cancelled && progress >= 1.0f)
			{
				// Detach, attach, copy, detach
				Process _install = new Process ();
				_install.StartInfo.FileName = "/bin/bash";
				// After cd to the home folder, the image path is relative to it. The volume name
				// has its spaces escaped for bash. An earlier mount is detached first so the
				// attach gets a fresh mount.
				_install.StartInfo.Arguments = "-c \"cd ~;" + "hdiutil detach /Volumes/Games\\ withZing\\ Installer;" + "hdiutil attach Downloads/GamesWithZing.dmg;" + "rm -rf /Applications/GamesWithZing.app/Contents;" + "cp -fR /Volumes/Games\\ withZing\\ Installer/GamesWithZing.app /Applications;" + "hdiutil detach /Volumes/Games\\ withZing\\ Installer;\"";
				_install.StartInfo.RedirectStandardError = true;
				_install.StartInfo.RedirectStandardOutput = true;
				_install.StartInfo.CreateNoWindow = true;
				_install.StartInfo.UseShellExecute = false;
				_install.Start();

				// WaitForExit blocks until the copy finishes, so the quit flag is set only after
				// the new app is in place.
				_install.WaitForExit();

				if(BuildID.IsMacOSBuild())
					closedAfterSuccessfulDownload = true;
			}
		}
		else
		{
			progress = 0.0f;

			if(BuildID.IsMacOSBuild()) 
				errorLog = e.Error.Message + " " + e.Error.StackTrace;
		}
	}

    public void Quit()
	{
		MCP.Log("Quitting Zing Performance App", 1);
		Application.Quit();
	}

	public void ResetBounce()
	{
		// Username

		// Reset position because transform.localPosition is the position set in the editor combined with
		// the value we supplied in the generator animation script

		Vector3 _prevPosition = usernameIcon.localPosition;
		_prevPosition.y = usernameIconStartYPos;

		usernameIcon.localPosition = _prevPosition;


		// Password

		// Reset position because transform.localPosition is the position set in the editor combined with
		// the value we supplied in the generator animation script

		_prevPosition = passwordIcon.localPosition;
		_prevPosition.y = passwordIconStartYPos;

		passwordIcon.localPosition = _prevPosition;


		// Line breaks become spaces, e.g. a pasted "name\r\n" becomes "name  ".
		usernameInputObj.text = usernameInputObj.text.Replace('\n', ' ').Replace('\r', ' ');
		passwordInputObj.text = passwordInputObj.text.Replace('\n', ' ').Replace('\r', ' ');
	}

	private void BounceLoginIcons()
	{
		// Username

		Vector3 _posToSet = usernameIcon.localPosition;

		if(usernameInputObj.isFocused)
		{
			// The absolute sine gives a hop from 0 to maxBounceHeight (4). With bounceSpeed 6 each
			// hop takes about 0.52 seconds (pi / 6).
			_posToSet.y = usernameIconStartYPos + Mathf.Abs((maxBounceHeight * Mathf.Sin(Time.time * bounceSpeed)));
		}
		else
		{
			_posToSet.y = usernameIconStartYPos;
		}

		usernameIcon.localPosition = _posToSet;
		

		// Password

		_posToSet = passwordIcon.localPosition;

		if(passwordInputObj.isFocused)
		{
			_posToSet.y = passwordIconStartYPos + Mathf.Abs((maxBounceHeight * Mathf.Sin(Time.time * bounceSpeed)));
		}
		else
		{
			_posToSet.y = passwordIconStartYPos;
		}

		passwordIcon.localPosition = _posToSet;

	}

	void Update()
	{
		BounceLoginIcons();

		// Use the tab key to switch input fields
		if(Input.GetKeyDown(KeyCode.Tab))
		{
			if(usernameInputObj.isFocused)
			{
				// Tab moves focus between the two fields in either direction. With neither focused
				// it does nothing.
				passwordInputObj.ActivateInputField();
			}
			else if(passwordInputObj.GetComponent<TMP_InputField>().isFocused)
			{
				usernameInputObj.ActivateInputField();
			}
		}

		// Reset everything towards the end so that there is no flashing effect
		if(storedPassword)
		{
			// Focusing either field while a password was restored clears the remembered data,
			// because the stars cannot be edited into a real password.
			if(usernameInputObj.isFocused || passwordInputObj.isFocused)
			{
				ResetRememberMeProcess();
			}
		}

		// levelLoading makes this run once. SolriVioUtility.isInit is cleared before the next
		// scene loads.
		if(hasFinishedAllCoroutines && MCP.loginSuccess && loginClicked && !isLoggingIn && !loginProblem && !levelLoading)
		{
			levelLoading = true;
			SolriVioUtility.isInit = false;
			loggingInPopupObj.SetActive(true);
			StartCoroutine(BuildSpecific_LoadNextScene());
		}

		// When passwordToEdit sorts after the stored value or is empty, storedPassword is dropped,
		// so the next login hashes the typed text.
		if(passwordToEdit.CompareTo(password) == 1 || passwordToEdit == string.Empty)
		{
			if(storedPassword)
			{
				storedPassword = false;
			}
		}

		if(Input.inputString.Length > 0)
		{
			// Return arrives as '\r' at the start of inputString. Pressing it also clears
			// loginProblem so a new attempt can start.
			if(Input.inputString[0] == '\r')
			{
				enterKeyPressed = true;
				loginProblem = false;
			}
		}

		// LoginClicked clears enterKeyPressed, so one key press gives one attempt.
		if(enterKeyPressed && !outOfDate && !loginProblem && !isLoggingIn)
		{
			LoginClicked(true);
		}

		// A finished login that did not succeed becomes a problem. LoginProblem then shows the
		// matching message in the same frame.
		if(loginClicked && MCP.loginCompleted && !MCP.loginSuccess)
		{
			loginProblem = true;
		}

		if(MCP.loginSuccess)
		{
			loginProblem = false;
		}

		CheckIfLoginButtonIsActive();
		LoginProblem();


		if(BuildID.IsDesktopBuild())
		{
			if(outOfDateProblemPopupObj.activeInHierarchy)
			{
				if(installerDownloadStarted)
				{
					noProgressTimer += Time.deltaTime;
					// 60 seconds with no progress event cancels the download. The progress
					// handlers reset the timer on every event. This cancel path serves both
					// Windows and Mac.
					if(noProgressTimer > 60.0f)
					{
						// safeguard against lost network connection
						noProgressTimer = 0.0f;
						CancelWindowsDownload(true);
					}
				}

				Transform _bg = outOfDateProblemPopupObj.transform.Find("Background");
				
				if(progress > 0.0f)
				{
					_bg.Find("Progress").localScale = new Vector3(progress, 1, 1);
					_bg.Find("CancelButton").gameObject.SetActive(true);
					_bg.Find("ProgressPercentage").gameObject.SetActive(true);
					
					if(BuildID.IsWindowsBuild())
						_bg.Find("ProgressPercentage").GetComponent<TextMeshProUGUI>().text = MCP.Text("login_windowsinstallerdownload_progress").Replace("@",""+(progress*100).ToString());
					else if(BuildID.IsMacOSBuild())
						_bg.Find("ProgressPercentage").GetComponent<TextMeshProUGUI>().text = MCP.Text("login_macinstallerdownload_progress").Replace("@",""+(progress*100).ToString());
					
					// Safeguard against final install percent interaction
					if(progress >= 0.97f)
					{						
						_bg.Find("CancelButton").gameObject.SetActive(false);
					}
					
					if(closedAfterSuccessfulDownload)
					{
						// this shouldn't be in the middle of the update_frame function
						// but it will work ok
						
						MCP.Log ("STARTING INSTALLER PROCESS", 1);
						
						progress = 0.0f;
						closedAfterSuccessfulDownload = false;
						_bg.Find("Progress").localScale = new Vector3(progress, 1, 1);
						_bg.Find("CancelButton").gameObject.SetActive(false);
						_bg.Find("ProgressPercentage").gameObject.SetActive(false);
						_bg.Find("ProgressPercentage").GetComponent<TextMeshProUGUI>().text = string.Empty;
						
						// Application.Quit does nothing in the editor, so the popup is reset by
						// hand to allow another try.
						if(BuildID.IsUnityEditor())
						{
							outOfDateProblemPopupObj.SetActive(false);
							_bg.Find("NextButton").gameObject.SetActive(true);
							_bg.Find("LeaveButton").gameObject.SetActive(false);
							wc = null;
							installerDownloadStarted = false;
						}

						// quit the game here
						Application.Quit();
					}
				}
				else
				{
					_bg.Find("Progress").localScale = new Vector3(0, 1, 1);						
					_bg.Find("CancelButton").gameObject.SetActive(false);
					// Text containing "CANCELLED" is shown as it is. Anything else is logged raw
					// and replaced by the localized error02 message.
					if(errorLog != string.Empty)
					{
						if(!errorLog.Contains("CANCELLED"))
						{
							MCP.Log ("ERROR CAPTURED DOWNLOADING WINDOWS INSTALLER: " + errorLog, 1);
							if(BuildID.IsWindowsBuild())
								errorLog = MCP.Text("login_windowsinstallerdownload_error02");
							else if(BuildID.IsMacOSBuild())
								errorLog = MCP.Text("login_macinstallerdownload_error02");
						}
						_bg.Find("ProgressPercentage").gameObject.SetActive(true);
						_bg.Find("ProgressPercentage").GetComponent<TextMeshProUGUI>().text = errorLog;
						_bg.Find("NextButton").gameObject.SetActive(true);
						// As in CheckVersionSuccess, only cortexVersion "2" offers LeaveButton.
						if(MCP.cortexVersion == "2")
						{
							_bg.Find("LeaveButton").gameObject.SetActive(true);
						}
						// Clearing errorLog and wc means each failure is shown only once.
						errorLog = string.Empty;
						wc = null;
						installerDownloadStarted = false;
					}
				}
			}
		}

		if(resetDebugButtonColours)
		{
			switch (MCP.GetAppBuild())
			{
				case MCP.AppBuild.Debug:
					debugButton.GetComponent<Image>().color = Color.white;
					stagingButton.GetComponent<Image>().color = Color.red;
					productionButton.GetComponent<Image>().color = Color.red;
					break;
				case MCP.AppBuild.Staging:
					debugButton.GetComponent<Image>().color = Color.red;
					stagingButton.GetComponent<Image>().color = Color.white;
					productionButton.GetComponent<Image>().color = Color.red;
					break;
				case MCP.AppBuild.Production:
					debugButton.GetComponent<Image>().color = Color.red;
					stagingButton.GetComponent<Image>().color = Color.red;
					productionButton.GetComponent<Image>().color = Color.white;
					break;
			}
			cortexInputField.text = MCP.debugCortexVersion;
			resetDebugButtonColours = false;
		}

		// 16:9 is about 1.778, so an exact 16:9 screen is above 1.77 and matches height. Anything
		// narrower matches width.
		if(UnityEngine.Camera.main.aspect > 1.77f)
		{
			localCanvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
		}
		else
		{
			localCanvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
		}
	}

	/// <summary>
	/// Forgets the remembered login: fields, in-memory values and saved prefs. The login button
	/// stays disabled because both fields are now empty.
	/// </summary>
	private void ResetRememberMeProcess()
	{
		passwordInputObj.text = string.Empty;
		usernameInputObj.text = string.Empty;
		password = string.Empty;
		userNameToEdit = string.Empty;
		passwordToEdit = string.Empty;

		PlayerPrefs.SetString(MCP.PlayerPrefsManager.GetPlayerPrefsIdentifier(MCP.PlayerPrefsManager.PlayerPrefsIdenifier.REMEMBER_ME), "0");
		PlayerPrefs.SetString(MCP.PlayerPrefsManager.GetPlayerPrefsIdentifier(MCP.PlayerPrefsManager.PlayerPrefsIdenifier.USERNAME) ,string.Empty);
		PlayerPrefs.SetString(MCP.PlayerPrefsManager.GetPlayerPrefsIdentifier(MCP.PlayerPrefsManager.PlayerPrefsIdenifier.PASSWORD_HASH), string.Empty);
		PlayerPrefs.SetInt(MCP.PlayerPrefsManager.GetPlayerPrefsIdentifier(MCP.PlayerPrefsManager.PlayerPrefsIdenifier.PASSWORD_LENGTH), 0);
		rememberMeObj.isOn = false;
		rememberMe = false;
		storedPassword = false;

		loginButton.interactable = false;
	}

	public void CancelWindowsDownload(bool dropConnectionError)
	{
		if(wc != null)
		{
			outOfDateProblemPopupObj.transform.Find("Background").Find("CancelButton").GetComponent<Button>().interactable = false;
			wc.CancelAsync();
			// The file is deleted 3 seconds after CancelAsync, giving the cancelled transfer time
			// to stop writing.
			StartCoroutine(DeleteAfterCancel(dropConnectionError));
		}
	}

	private IEnumerator DeleteAfterCancel(bool dropConnectionError)
	{
		yield return new WaitForSeconds(3.0f);
		File.Delete(filename);

		if(dropConnectionError)
		{
			MCP.Log ("CANCELLED DOWNLOAD DUE TO DROP IN CONNECTION", 1);
			if(BuildID.IsWindowsBuild())
				errorLog = MCP.Text("login_windowsinstallerdownload_error01");
			else if(BuildID.IsMacOSBuild())
				errorLog = MCP.Text("login_macinstallerdownload_error01");
		}
		else
		{
			MCP.Log ("CANCELLED DOWNLOAD", 1);
			if(BuildID.IsWindowsBuild())
				errorLog = MCP.Text("login_windowsinstallerdownload_cancelled");
			else if(BuildID.IsMacOSBuild())
				errorLog = MCP.Text("login_macinstallerdownload_cancelled");
		}
		// Progress 0 lets Update show the cancel or drop message set above.
		progress = 0.0f;
	}

	/// <summary>
	/// Also restores the popup title and button text that the "noSession" and access-restricted
	/// paths overwrite.
	/// </summary>
	public void ResetLoginProblem()
	{
		enterKeyPressed = false;
		MCP.loginSuccess = false;
		MCP.loginCompleted = false;
		MCP.userInfo = null;
		loginClicked = false;
		loginProblem = false;
		levelLoading = false;
		isLoggingIn = false;
		problemPopupEnabled = false;
		loginProblemPopupObj.SetActive(false);

		loginProblemPopupObj.transform.Find("Background").Find("Title").GetComponent<TextMeshProUGUI>().text = MCP.Text("login_popup01_title");
		loginProblemPopupObj.transform.Find("Background").Find("NextButton").Find("Text").gameObject.GetComponent<TextMeshProUGUI>().text = MCP.Text("login_popup_button01");

		incorrectUsernameOrPasswordObj.SetActive(false);
	}

	public void OpenPortalForPaymentAndReset()
	{
		Application.OpenURL(MCP.GetAppLinkByID("paymentGatewayMainURL" + SolriVioUtility.GetAppTypeLinkPostfix()));
		ResetLoginProblem();
	}

	public void OpenSupportLink()
	{
		SoundManager.Instance.PlaySFX(SoundManager.buttonClick, 1f, 1f, 0f, false, false);
		Application.OpenURL(MCP.GetAppLinkByID("supportLink1"));
	}

	public void GamesAccessRestrictedContactUs()
	{
		Application.OpenURL(MCP.GetAppLinkByID("accessRestrictedSupportLink1"));
		ResetLoginProblem();
	}

	private static void DownloadOtherApp()
	{
		Application.Quit();
	}

	private void SetLoginProblemButtonFunction(Action func)
	{
		if(loginProblemPopupObj != null)
		{
			Button _button = loginProblemPopupObj.transform.Find("Background").Find("NextButton").gameObject.GetComponent<Button>();

			if(_button != null)
			{
				// DoLogin rewires the buttons on every attempt. Removing the old listeners stops
				// handlers stacking, so a click runs only the latest func.
				_button.onClick.RemoveAllListeners();

				_button.onClick.AddListener(() =>
				{
					SoundManager.Instance.PlaySFX(SoundManager.buttonClick, 1f, 1f, 0f, false, false);

					func();
				});
			}
		}
	}

	private void SetLoginProblemDismissButtonFunction(Action func)
	{
		if (loginProblemPopupObj != null)
		{
			Button _button = loginProblemPopupObj.transform.Find("Background").Find("LeaveButton").gameObject.GetComponent<Button>();

			if (_button != null)
			{
				_button.onClick.RemoveAllListeners();

				_button.onClick.AddListener(() =>
				{
					SoundManager.Instance.PlaySFX(SoundManager.buttonClick, 1f, 1f, 0f, false, false);

					func();
				});
			}
		}
	}

	private void LoginProblem()
	{
		if(loginProblem)
		{
			if(MCP.userInfo != null)
			{
				if(!problemPopupEnabled)
				{
					problemPopupEnabled = true;

					// Only "unverified", "disabled" and "noSession" open the popup. Any other
					// status hides the spinner and clears the flags so the user can try again.
					if(MCP.userInfo.loginSuccess.CompareTo("unverified") == 0)
					{
						UnityEngine.Debug.Log("Account is unverified");
						loginProblemPopupObj.transform.Find("Background").Find("Title").gameObject.GetComponent<TextMeshProUGUI>().text = MCP.Text("login_popup01_title");
						loginProblemPopupObj.transform.Find("Background").Find("Description").gameObject.GetComponent<TextMeshProUGUI>().text = MCP.Text("login_popup03_label01");

						loginProblemPopupObj.SetActive(true);
						incorrectUsernameOrPasswordObj.SetActive(false);
						loggingInPopupObj.SetActive(false);
					}
					else if(MCP.userInfo.loginSuccess.CompareTo("disabled") == 0)
					{
						loginProblemPopupObj.transform.Find("Background").Find("Title").gameObject.GetComponent<TextMeshProUGUI>().text = MCP.Text("login_popup01_title");
						loginProblemPopupObj.transform.Find("Background").Find("Description").gameObject.GetComponent<TextMeshProUGUI>().text = MCP.Text("login_popup05_label01");

						loginProblemPopupObj.SetActive(true);
						incorrectUsernameOrPasswordObj.SetActive(false);
						loggingInPopupObj.SetActive(false);
					}
					else if(MCP.userInfo.loginSuccess.CompareTo("noSession") == 0)
					{
						loginProblemPopupObj.transform.Find("Background").Find("Title").gameObject.GetComponent<TextMeshProUGUI>().text = MCP.Text("login_popup10_title");
						loginProblemPopupObj.transform.Find("Background").Find("Description").gameObject.GetComponent<TextMeshProUGUI>().text = MCP.Text("login_popup10_body01");
						loginProblemPopupObj.transform.Find("Background").Find("NextButton").Find("Text").gameObject.GetComponent<TextMeshProUGUI>().text = MCP.Text("login_popup_button01");

						loginProblemPopupObj.SetActive(true);
						incorrectUsernameOrPasswordObj.SetActive(false);
						loggingInPopupObj.SetActive(false);
					}
					else
					{
						loginProblemPopupObj.transform.Find("Background").Find("Description").gameObject.GetComponent<TextMeshProUGUI>().text = MCP.Text(13);
						loggingInPopupObj.SetActive(false);
						problemPopupEnabled = false;
						loginProblem = false;
						loginClicked = false;
						MCP.loginCompleted = false;
					}
				}
			}
			else if(!problemPopupEnabled)
			{
				// problemPopupEnabled makes the wrong-credentials message switch on once per
				// problem, not every frame.
				problemPopupEnabled = true;
				loginProblemPopupObj.SetActive(false);
				incorrectUsernameOrPasswordObj.SetActive(true);
			}
		}
	}

	public void DebugLogin(string _username)
	{
		userNameToEdit = _username;
		passwordToEdit = "password";
		// storedPassword is forced false so the given password is hashed like typed input.
		storedPassword = false;
		LoginClicked(false);
	}

	private void BuildSpecific_LoginOnStart()
	{
	}

	private IEnumerator BuildSpecific_LoadNextScene()
	{
		// Waits for RejigForSKU before choosing a destination. Checks run in order: free insight,
		// onboarding, course ended, game EULA, then the games screen.
		yield return StartCoroutine(SolriVioUtility.RejigForSKU());

		if(MCP.userInfo != null)
		{
			Transform _bg = loginProblemPopupObj.transform.Find("Background");

			// Unlike UpdateLastLoginSuccess, this check also counts MAINTENANCE_FIXED courses, but
			// not free insight.
			int _courseDuration = int.Parse(MCP.userInfo.currentCourseInfo?.duration ?? "0");

			bool  _onNormalCourseEnded = ((MCP.userInfo.currentCourseInfo?.GetProductType() == MCP.ProductType.NORMAL) && (MCP.daysOnCourse > _courseDuration)); 
			bool _onThirtyDayExtensionCourseEnded = ((MCP.userInfo.currentCourseInfo?.GetProductType() == MCP.ProductType.THIRTY_DAY_EXTENSION) && (MCP.daysOnCourse > _courseDuration)); 
			bool _ondNinetyDayExtensionCourseEnded = ((MCP.userInfo.currentCourseInfo?.GetProductType() == MCP.ProductType.NINETY_DAY_EXTENSION) && (MCP.daysOnCourse > _courseDuration));
			bool _ondMaintenanceCourseEnded = ((MCP.userInfo.currentCourseInfo?.GetProductType() == MCP.ProductType.MAINTENANCE_FIXED) && (MCP.daysOnCourse > _courseDuration));
			bool _hasCourseEnded = (_onNormalCourseEnded || _onThirtyDayExtensionCourseEnded || _ondNinetyDayExtensionCourseEnded || _ondMaintenanceCourseEnded);
			// If the next course is on hold, an ended course does not block entry.
			if(MCP.userInfo.nextCourseInfo != null && MCP.userInfo.nextCourseInfo.onHold && _hasCourseEnded)
			{
				_hasCourseEnded = false;
			}

            // Check whether the user is on the Free Insight course
            bool _isFreeInsightUser = false;
            if (MCP.userInfo != null)
            {
                // A user with no current course, hasPaid "0" or a FREE_INSIGHT course is
                // restricted, and this check comes before every other one.
                if ((MCP.userInfo.currentCourseInfo == null) || (MCP.userInfo.hasPaid == "0") || ((MCP.userInfo.currentCourseInfo != null) && (MCP.userInfo.currentCourseInfo.GetProductType() == MCP.ProductType.FREE_INSIGHT)))
                {
                    _isFreeInsightUser = true;
                }
            }

			if(_isFreeInsightUser)
            {
                UnityEngine.Debug.Log("No Current Course OR Has Paid Is Zero OR User is currently on Free Insight");
                loginProblemPopupObj.transform.Find("Background").Find("Title").gameObject.GetComponent<TextMeshProUGUI>().text = MCP.Text("onboarding_dashboard_accessrestricted01_title");
                loginProblemPopupObj.transform.Find("Background").Find("Description").gameObject.GetComponent<TextMeshProUGUI>().text = MCP.Text("onboarding_dashboard_accessrestricted01_body");
                loginProblemPopupObj.transform.Find("Background").Find("NextButton").Find("Text").gameObject.GetComponent<TextMeshProUGUI>().text = MCP.Text("onboarding_dashboard_accessrestricted01_button01");

                loginProblemPopupObj.SetActive (true);
                incorrectUsernameOrPasswordObj.SetActive (false);
                loggingInPopupObj.SetActive (false);

                // The next button now opens the support link and resets the login instead of only
                // resetting.
                SetLoginProblemButtonFunction (GamesAccessRestrictedContactUs);
            }
			else if(!HasFinishedOnboarding())
			{
				if(!MCP.userInfo.eulaAgreed)
				    UnityEngine.Debug.Log("Zing Performance EULA not agreed");
                else if(!MCP.userInfo.disclaimerAgreed)
                    UnityEngine.Debug.Log("Zing Performance Disclaimer not agreed");
                else
                    UnityEngine.Debug.Log("Onboarding not complete");

                _bg.Find("Title").gameObject.GetComponent<TextMeshProUGUI>().text = MCP.Text("login_popup08_title");
				_bg.Find("Description").gameObject.GetComponent<TextMeshProUGUI>().text = MCP.Text("login_popup08_label01");

				loginProblemPopupObj.SetActive(true);
				incorrectUsernameOrPasswordObj.SetActive(false);
				loggingInPopupObj.SetActive(false);
			}
			else if(_hasCourseEnded)
			{
				UnityEngine.Debug.Log("Course over");
				loginProblemPopupObj.transform.Find("Background").Find("Title").gameObject.GetComponent<TextMeshProUGUI>().text = MCP.Text("login_popup09_title");
				loginProblemPopupObj.transform.Find("Background").Find("Description").gameObject.GetComponent<TextMeshProUGUI>().text = MCP.Text("login_popup09_label01");

				loginProblemPopupObj.SetActive(true);
				incorrectUsernameOrPasswordObj.SetActive(false);
				loggingInPopupObj.SetActive(false);
			}
			else if(!MCP.userInfo.eulaAgreedGame || !MCP.userInfo.disclaimerAgreedGame)
			{
				MCP.Log("################# LOADING SCENE:  EULA_Screen #################", 1);
				StartCoroutine(SolriVioUtility.LoadMenu("EULA_Screen"));
			}
			else
			{
				StartCoroutine(SolriVioUtility.LoadMenu("Games_Screen"));
			}
		}
		else
		{
			UnityEngine.Debug.LogError("An error has occured loading next scene");
		}
	}

	private bool HasFinishedOnboarding()
	{
		// Onboarding counts as finished only with both agreements and tutorialStep equal to 0. A
		// non-numeric tutorialStep makes int.Parse throw.
		return (MCP.userInfo.eulaAgreed && MCP.userInfo.disclaimerAgreed && (MCP.userInfo != null && MCP.userInfo.memberProfile != null && int.Parse(MCP.userInfo.memberProfile.tutorialStep) == 0));
	}

    private void OnApplicationQuit()
    {
        if (BuildID.IsDesktopBuild())
        {
            // A running download is cancelled on quit only when progress has moved past 0.
            if (progress > 0.0f)
            {
                if (wc != null)
                {
                    wc.CancelAsync();
                }
            }
        }
    } 

	public void DismissUpdatePopup()
	{
		SoundManager.Instance.PlaySFX(SoundManager.buttonClick, 1f, 1f, 0f, false, false);
		outOfDateProblemPopupObj.SetActive(false);
	}

	public void DoBeforeEnterSceneTransition()	
	{
	}

	public void DoAfterEnterSceneTransition()	
	{
	}

}
