using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// App-wide helpers: the build's fonts and colours, menu loading with its screen history, the app
/// type and its link postfix, and weighted random picks.
/// </summary>
public class SolriVioUtility
{
    public enum AppType { ZING_WOMEN, ZING_MEN, ZING_ADULT, ZING_SPORT, ZING_YOUTH, ZING_JUNIOR }

    /// <summary>
    /// One entry per palette colour below.
    /// </summary>
    public enum ColorType { Primary, SecondaryDark, GreyDark, Extra }

    public static bool isInit = false;

    /// <summary>
    /// The screens left by LoadMenu, most recent last; Back pops from the end.
    /// </summary>
    public static List<string> lastMenuScreen = new List<string>();

    public static Font defaultFont;
    public static TMP_FontAsset defaultFontTMP;

    public static Color color_primary = ConvertColor(0, 153, 204);
    public static Color color_secondaryDark = ConvertColor(204, 85, 0);
    public static Color color_greyDark = ConvertColor(77, 77, 77);
    public static Color color_extra = ConvertColor(122, 184, 0);

    /// <summary>
    /// Loads the build's fonts, then marks the utility as set up.
    /// </summary>
    public static IEnumerator Init()
    {
        ResourceRequest font = Resources.LoadAsync<Font>("Fonts/DefaultFont");
        yield return font;
        defaultFont = font.asset as Font;

        ResourceRequest fontTMP = Resources.LoadAsync<TMP_FontAsset>("Fonts/DefaultFont SDF");
        yield return fontTMP;
        defaultFontTMP = fontTMP.asset as TMP_FontAsset;

        isInit = true;
    }

    /// <summary>
    /// Sets the build up again for the product the user signed in to (Login clears isInit first).
    /// </summary>
    public static IEnumerator RejigForSKU()
    {
        yield return Init();
    }

    public static IEnumerator LoadSceneTransitionManager()
    {
        SceneTransitionManager.GetInstance();
        yield break;
    }

    /// <summary>
    /// Records the current screen for Back, then loads the scene through the SceneTransitionManager,
    /// whose own coroutine carries on once the caller's scene is gone. The flags are not read.
    /// </summary>
    public static IEnumerator LoadMenu(string _sceneName, bool _flag1 = false, bool _flag2 = false, bool _flag3 = false, bool _flag4 = false, string _extra = "")
    {
        lastMenuScreen.Add(SceneManager.GetActiveScene().name);

        SceneTransitionManager manager = SceneTransitionManager.GetInstance();
        yield return manager.StartCoroutine(manager.TransitionToScene(_sceneName));
    }

    public static void DeclareGlobalCoroutineFinished(string _id)
    {
        CoroutineManager.GetInstance().DeclareGlobalCoroutineFinished(_id);
    }

    /// <summary>
    /// True while a game runs inside the GameBase shell rather than on its own.
    /// </summary>
    public static bool IsSceneTransitionManagerAndGameBaseActive()
    {
        return SceneTransitionManager.GetInstance() != null && GameBase.Instance != null;
    }

    /// <summary>
    /// App types are numbered from "1" (ZING_WOMEN); anything else is outside the enum.
    /// </summary>
    public static AppType GetAppType(string _appType)
    {
        int number;
        int.TryParse(_appType, out number);
        return (AppType)(number - 1);
    }

    /// <summary>
    /// The app type's number, which ends the IDs of per-app links ("supportLink1").
    /// </summary>
    public static string GetAppTypeLinkPostfix()
    {
        return ((int)GetAppType(MCP.appType) + 1).ToString();
    }

    /// <summary>
    /// Index into the per-build arrays that components hold, 0 for the first app type.
    /// </summary>
    public static int GetBuildIndex()
    {
        return (int)GetAppType(MCP.appTypeVanity);
    }

    public static Color SetColorFromColorType(ColorType _type, float _alpha = 1f)
    {
        Color color;
        switch (_type)
        {
            case ColorType.SecondaryDark:
                color = color_secondaryDark;
                break;
            case ColorType.GreyDark:
                color = color_greyDark;
                break;
            case ColorType.Extra:
                color = color_extra;
                break;
            default:
                color = color_primary;
                break;
        }
        color.a = _alpha;
        return color;
    }

    public static Color ConvertColor(int r, int g, int b)
    {
        return new Color(r / 255f, g / 255f, b / 255f, 1f);
    }

    /// <summary>
    /// Picks one item with a chance in proportion to its weight; the weights need not add up to
    /// 100, and an item of weight 0 is never picked.
    /// </summary>
    public static T ObjectRandomChance<T>(T[] _items, float[] _weights)
    {
        float total = 0f;
        for (int i = 0; i < _items.Length; i++)
        {
            total += _weights[i];
        }

        float roll = Random.Range(0f, total);
        int picked = 0;
        float upTo = 0f;
        for (int i = 0; i < _items.Length; i++)
        {
            if (_weights[i] <= 0f)
            {
                continue;
            }
            picked = i;
            upTo += _weights[i];
            if (roll < upTo)
            {
                break;
            }
        }
        return _items[picked];
    }

    public static bool SimpleRandomChance(float _percent)
    {
        return Random.Range(0f, 100f) < _percent;
    }

    /// <summary>
    /// A click or the start of a touch on this frame.
    /// </summary>
    public static bool GetGameClick()
    {
        if (Input.GetMouseButtonDown(0))
        {
            return true;
        }
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (Input.GetTouch(i).phase == TouchPhase.Began)
            {
                return true;
            }
        }
        return false;
    }

    public static string GetLocalizationFilePath()
    {
        return "Text/Localisation_en";
    }

    /// <summary>
    /// The English ordinal suffix: 1st, 2nd, 3rd, 4th, 11th, 12th, 13th, 21st.
    /// </summary>
    public static string GetOrdinal(int _number)
    {
        int lastTwo = Mathf.Abs(_number) % 100;
        if (lastTwo >= 11 && lastTwo <= 13)
        {
            return "th";
        }
        switch (lastTwo % 10)
        {
            case 1:
                return "st";
            case 2:
                return "nd";
            case 3:
                return "rd";
            default:
                return "th";
        }
    }

    /// <summary>
    /// Every build of this app collects badges.
    /// </summary>
    public static bool ShouldHaveRewardsFunctionality()
    {
        return true;
    }
}
