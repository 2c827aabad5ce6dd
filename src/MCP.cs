using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// The app's shared state and services: the signed-in user, the localised texts and app links,
/// the log, the saved settings' names, screen settings, and the account server of each build.
/// </summary>
public static class MCP
{
    public enum AppBuild { Debug, Staging, Production }

    public enum ProductType { NORMAL, THIRTY_DAY_EXTENSION, NINETY_DAY_EXTENSION, FREE_INSIGHT, MAINTENANCE_FIXED }

    public class ZingMessage
    {
        public string id;
        public string type;
        public string hasTripped;
    }

    public class MemberProfile
    {
        public string tutorialStep;
        public int todaysExerciseCount;
        public int currentInsightNumberVanity;
        public string themeIndex;
    }

    public class CourseInfo
    {
        public string duration;
        public bool maintenance;
        public bool onHold;
        /// <summary>
        /// The number of the course's ProductType, as next_product_guid is ("4" is maintenance).
        /// </summary>
        public string product_guid;

        public ProductType GetProductType()
        {
            int number;
            int.TryParse(product_guid, out number);
            return (ProductType)number;
        }
    }

    public class UserInfo
    {
        public string guid;
        public string firstName;
        /// <summary>
        /// The account's sign-in state from the server: "unverified", "disabled", or "noSession"
        /// when today's session check fails.
        /// </summary>
        public string loginSuccess;
        public string hasPaid;
        public bool isMentor;
        public bool eulaAgreed;
        public bool disclaimerAgreed;
        public bool eulaAgreedGame;
        public bool disclaimerAgreedGame;
        public string next_product_guid;
        public MemberProfile memberProfile;
        public CourseInfo currentCourseInfo;
        public CourseInfo nextCourseInfo;
    }

    public static class PlayerPrefsManager
    {
        public enum PlayerPrefsIdenifier { REMEMBER_ME, USERNAME, PASSWORD_HASH, PASSWORD_LENGTH, RESOLUTION_LEVEL, DESKTOP_WINDOW_SIZE, SOUND_ENABLED, MUSIC_ENABLED, SOUND_VOLUME, MUSIC_VOLUME }

        public static string GetPlayerPrefsIdentifier(PlayerPrefsIdenifier _id)
        {
            return _id.ToString();
        }
    }

    /// <summary>
    /// A debug build shows the debug overlay, level select and server switch; set by APP_DEBUG=1.
    /// </summary>
    public static bool isDebug = Environment.GetEnvironmentVariable("APP_DEBUG") == "1";

    public static string appType = "1";
    public static string appTypeVanity = "1";

    /// <summary>
    /// Digits only: the password hash and the encryption key are made from it, and a game reads it
    /// as a number.
    /// </summary>
    public static string secretKey = "58203917";
    public static string salt = "c0re-s4lt-2f9d";

    private static AppBuild appBuild = AppBuild.Production;
    public static string siteURL = GetBuildSiteURL(AppBuild.Production);

    public static string menuMusic = "MenuLoop";

    public static UserInfo userInfo;
    public static List<ZingMessage> zingNotifications;
    public static int daysOnCourse;
    public static int commitmentDone;
    public static string cortexVersion;
    public static string debugCortexVersion = "1.40.003";
    public static bool loginSuccess;
    public static bool loginCompleted;

    private static Dictionary<string, string> texts;
    private static Dictionary<string, string> appLinks;

    private const string AppLinksPath = "Text/AppLinks";
    private const string NotSetLink = "NOT_SET_YET";

    /// <summary>
    /// The localised text of a key, or the key itself when the file has no such key.
    /// </summary>
    public static string Text(string _key)
    {
        if (texts == null)
        {
            texts = ReadKeyValueFile(SolriVioUtility.GetLocalizationFilePath());
        }
        string text;
        if (_key != null && texts.TryGetValue(_key, out text))
        {
            return text;
        }
        return _key;
    }

    public static string Text(int _id)
    {
        return Text(_id.ToString());
    }

    /// <summary>
    /// The address of a link, or NOT_SET_YET for a link with no address.
    /// </summary>
    public static string GetAppLinkByID(string _id)
    {
        if (appLinks == null)
        {
            appLinks = ReadKeyValueFile(AppLinksPath);
        }
        string link;
        if (_id != null && appLinks.TryGetValue(_id, out link) && link.Length > 0)
        {
            return link;
        }
        return NotSetLink;
    }

    /// <summary>
    /// Lines of "key=text"; "#" starts a comment line and "\n" in a text is a line break.
    /// </summary>
    private static Dictionary<string, string> ReadKeyValueFile(string _path)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        TextAsset file = Resources.Load<TextAsset>(_path);
        if (file == null)
        {
            Debug.LogWarning("MCP: no file at Resources/" + _path);
            return values;
        }
        foreach (string rawLine in file.text.Split('\n'))
        {
            string line = rawLine.TrimEnd('\r');
            int split = line.IndexOf('=');
            if (line.StartsWith("#") || split <= 0)
            {
                continue;
            }
            values[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim().Replace("\\n", "\n");
        }
        return values;
    }

    private static string LogFilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "app_log.txt"); }
    }

    /// <summary>
    /// Writes a line to the console and to the app's log file.
    /// </summary>
    public static void Log(string _message, int _level = 0)
    {
        string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + _level + "] " + _message;
        Debug.Log(line);
        try
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.AppendAllText(LogFilePath, line + Environment.NewLine);
        }
        catch (IOException e)
        {
            Debug.LogWarning("MCP: could not write the log file: " + e.Message);
        }
    }

    public static string Md5Sum(string _text)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(_text));
            StringBuilder hex = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
            {
                hex.Append(b.ToString("x2"));
            }
            return hex.ToString();
        }
    }

    /// <summary>
    /// Puts an error popup on the canvas; its Retry button removes it and calls _retry(_arg).
    /// </summary>
    public static void CreateErrorPopup<T>(Action<T> _retry, T _arg, GameObject _canvas)
    {
        GameObject popup = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/GUI Elements/ErrorPopup"), _canvas.transform, false);
        popup.name = "ErrorPopup";
        popup.transform.Find("Background/RetryButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            UnityEngine.Object.Destroy(popup);
            _retry(_arg);
        });
    }

    /// <summary>
    /// Level 0 is the best quality; each level above it is one quality step lower. The level is
    /// saved as RESOLUTION_LEVEL. _applyExpensiveChanges is passed on to QualitySettings.
    /// </summary>
    public static void SetResolutionLevel(int _level, bool _applyExpensiveChanges)
    {
        int quality = Mathf.Clamp(QualitySettings.names.Length - 1 - _level, 0, QualitySettings.names.Length - 1);
        QualitySettings.SetQualityLevel(quality, _applyExpensiveChanges);
        PlayerPrefs.SetInt(PlayerPrefsManager.GetPlayerPrefsIdentifier(PlayerPrefsManager.PlayerPrefsIdenifier.RESOLUTION_LEVEL), _level);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Fullscreen at the largest resolution, or a window of 5/6, 2/3 or 1/2 of it; the choice is
    /// saved as DESKTOP_WINDOW_SIZE.
    /// </summary>
    public static void ChangeDesktopWindow(Settings_Screen.ToggleState _size)
    {
        float[] scales = { 1f, 5f / 6f, 2f / 3f, 0.5f };
        Resolution[] resolutions = Screen.resolutions;
        Resolution largest = resolutions[resolutions.Length - 1];
        float scale = scales[(int)_size];
        Screen.SetResolution(Mathf.RoundToInt(largest.width * scale), Mathf.RoundToInt(largest.height * scale),
            _size == Settings_Screen.ToggleState.FULLSCREEN ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);
        PlayerPrefs.SetInt(PlayerPrefsManager.GetPlayerPrefsIdentifier(PlayerPrefsManager.PlayerPrefsIdenifier.DESKTOP_WINDOW_SIZE), (int)_size);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Points siteURL at the build's account server; _log writes the switch to the log.
    /// </summary>
    public static void SetToAppBuild(AppBuild _build, bool _log)
    {
        appBuild = _build;
        siteURL = GetBuildSiteURL(_build);
        if (_log)
        {
            Log("App build set to " + _build + ": " + siteURL);
        }
    }

    public static AppBuild GetAppBuild()
    {
        return appBuild;
    }

    /// <summary>
    /// Each build's server address is a setting: ACCOUNT_SERVER_URL for Production, and
    /// ACCOUNT_SERVER_URL_STAGING and ACCOUNT_SERVER_URL_DEBUG, which fall back to it. Unset, it is
    /// the account server on this machine, http://127.0.0.1:8085/.
    /// </summary>
    private static string GetBuildSiteURL(AppBuild _build)
    {
        string url = null;
        if (_build == AppBuild.Debug)
        {
            url = Environment.GetEnvironmentVariable("ACCOUNT_SERVER_URL_DEBUG");
        }
        else if (_build == AppBuild.Staging)
        {
            url = Environment.GetEnvironmentVariable("ACCOUNT_SERVER_URL_STAGING");
        }
        if (string.IsNullOrEmpty(url))
        {
            url = Environment.GetEnvironmentVariable("ACCOUNT_SERVER_URL");
        }
        if (string.IsNullOrEmpty(url))
        {
            url = "http://127.0.0.1:8085/";
        }
        return url.EndsWith("/") ? url : url + "/";
    }

    // The network calls. Each is a coroutine that posts a form to its own path under siteURL (the
    // account server; the signed-in user's guid goes with every call) and fills MCP's fields from
    // the JSON answer. On a network failure each calls _failed(_retry + 1, _success): the callers count
    // the retries and show the error popup past their limit.

    public static IEnumerator CheckVersion(Action _success, Action<int, Action> _failed, int _retry)
    {
        return Post("check_version", data =>
        {
            cortexVersion = (string)data["cortexVersion"];
            _success();
        }, () => _failed(_retry + 1, _success), "version", debugCortexVersion);
    }

    /// <summary>
    /// Bad credentials leave userInfo null; an unverified or disabled account gets a userInfo whose
    /// loginSuccess says so. Either way _failed() is called.
    /// </summary>
    public static IEnumerator CheckLogin(Action _success, Action _failed, Action<int, Action> _networkError, string _user, string _pwHash, int _retry)
    {
        return Post("login", data =>
        {
            loginCompleted = true;
            string state = (string)data["loginSuccess"];
            if (state == "false")
            {
                userInfo = null;
                _failed();
                return;
            }
            userInfo = new UserInfo
            {
                loginSuccess = state,
                guid = (string)data["guid"],
                firstName = (string)data["firstName"],
                hasPaid = (string)data["hasPaid"],
                isMentor = (bool)data["isMentor"],
                eulaAgreed = (bool)data["eulaAgreed"],
                disclaimerAgreed = (bool)data["disclaimerAgreed"],
                next_product_guid = (string)data["next_product_guid"],
            };
            loginSuccess = state == "true";
            if (loginSuccess)
            {
                _success();
            }
            else
            {
                _failed();
            }
        }, () => _networkError(_retry + 1, _success), "username", _user, "password", _pwHash);
    }

    public static IEnumerator GetMemberProfile(Action _success, Action<int, Action> _failed, int _retry)
    {
        return Post("member_profile", data =>
        {
            userInfo.memberProfile = new MemberProfile
            {
                tutorialStep = (string)data["tutorialStep"],
                todaysExerciseCount = (int)data["todaysExerciseCount"],
                currentInsightNumberVanity = (int)data["currentInsightNumberVanity"],
            };
            _success();
        }, () => _failed(_retry + 1, _success));
    }

    /// <summary>
    /// Answers "eula,disclaimer", each "1" when the games' agreement was accepted, else "0".
    /// </summary>
    public static IEnumerator GetGameEULAState(Action<string> _success, Action<int, Action<string>> _failed, int _retry)
    {
        return Post("game_eula_state", data => _success((string)data["state"]), () => _failed(_retry + 1, _success));
    }

    public static IEnumerator GetCourseInfo(Action _success, Action<int, Action> _failed, int _retry)
    {
        return Post("course_info", data =>
        {
            userInfo.currentCourseInfo = ToCourseInfo(data["currentCourse"]);
            userInfo.nextCourseInfo = ToCourseInfo(data["nextCourse"]);
            _success();
        }, () => _failed(_retry + 1, _success));
    }

    public static IEnumerator GetDaysOnCourse(Action _success, Action<int, Action> _failed, int _retry)
    {
        return Post("days_on_course", data =>
        {
            daysOnCourse = (int)data["daysOnCourse"];
            _success();
        }, () => _failed(_retry + 1, _success));
    }

    public static IEnumerator GetNotifications(Action _success, Action<int, Action> _failed, int _retry)
    {
        return Post("notifications", data =>
        {
            zingNotifications = new List<ZingMessage>();
            foreach (JsonData message in data["notifications"])
            {
                zingNotifications.Add(new ZingMessage { id = (string)message["id"], type = (string)message["type"], hasTripped = (string)message["hasTripped"] });
            }
            _success();
        }, () => _failed(_retry + 1, _success));
    }

    public static IEnumerator MarkNotificationAsTripped(string _id)
    {
        return Post("mark_notification", null, null, "id", _id);
    }

    /// <summary>
    /// Sends the app's log file to the account server.
    /// </summary>
    public static IEnumerator EmailLogFile()
    {
        string log = File.Exists(LogFilePath) ? File.ReadAllText(LogFilePath) : "";
        return Post("email_log", null, null, "log", log);
    }

    public static IEnumerator UpdateLastLogin(Action _success, Action<int, Action> _failed, int _retry)
    {
        return Post("update_last_login", data => _success(), () => _failed(_retry + 1, _success));
    }

    /// <summary>
    /// Answers the server's message to all users; "" when there is none.
    /// </summary>
    public static IEnumerator GetServerMessage(Action<string> _success, Action<int, Action<string>> _failed, int _retry)
    {
        return Post("server_message", data => _success((string)data["message"]), () => _failed(_retry + 1, _success));
    }

    public static IEnumerator EULAagreed(Action _success, Action<int, Action> _failed, int _retry = 0)
    {
        return Post("eula_agreed", data =>
        {
            userInfo.eulaAgreedGame = true;
            _success();
        }, () => _failed(_retry + 1, _success));
    }

    public static IEnumerator DisclaimerAgreed(Action _success, Action<int, Action> _failed, int _retry = 0)
    {
        return Post("disclaimer_agreed", data =>
        {
            userInfo.disclaimerAgreedGame = true;
            _success();
        }, () => _failed(_retry + 1, _success));
    }

    /// <summary>
    /// Fetches the user's badge collection; _success may be null.
    /// </summary>
    public static IEnumerator UpdateBadgeCollection(Action _success, Action<int, Action> _failed, int _retry = 0)
    {
        return Post("badges", data =>
        {
            if (_success != null)
            {
                _success();
            }
        }, () => _failed(_retry + 1, _success));
    }

    private static CourseInfo ToCourseInfo(JsonData _course)
    {
        if (_course == null)
        {
            return null;
        }
        return new CourseInfo
        {
            product_guid = (string)_course["product_guid"],
            duration = (string)_course["duration"],
            maintenance = (bool)_course["maintenance"],
            onHold = (bool)_course["onHold"],
        };
    }

    private static IEnumerator Post(string _call, Action<JsonData> _answered, Action _failed, params string[] _fields)
    {
        WWWForm form = new WWWForm();
        if (userInfo != null && userInfo.guid != null)
        {
            form.AddField("guid", userInfo.guid);
        }
        for (int i = 0; i + 1 < _fields.Length; i += 2)
        {
            form.AddField(_fields[i], _fields[i + 1] ?? "");
        }

        string answer;
        using (UnityWebRequest www = UnityWebRequest.Post(siteURL + _call, form))
        {
            yield return www.SendWebRequest();
            if (www.result != UnityWebRequest.Result.Success)
            {
                Log(_call + " failed: " + www.error, 1);
                if (_failed != null)
                {
                    _failed();
                }
                yield break;
            }
            answer = www.downloadHandler.text;
        }
        if (_answered != null)
        {
            _answered(JsonMapper.ToObject(answer));
        }
    }
}
