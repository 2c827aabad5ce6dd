/// <summary>
/// Build ID. If you need an enum to be defined at runtime, consider Tag instead (<see cref="Tag"/>)
/// </summary>
public class BuildID
{
    /// <summary>
    /// Maps the app type to a build ID; unknown types give ERROR_NOT_SET, and MEN and ADULT share
    /// BUSINESS.
    /// </summary>
    public static EBuildID Get()
    {
    switch (SolriVioUtility.GetAppType(MCP.appTypeVanity))
    {
        case SolriVioUtility.AppType.ZING_WOMEN:
            return EBuildID.ZP3050W;
        case SolriVioUtility.AppType.ZING_MEN:
        case SolriVioUtility.AppType.ZING_ADULT:
            return EBuildID.BUSINESS;
        case SolriVioUtility.AppType.ZING_SPORT:
            return EBuildID.SPORT;
        case SolriVioUtility.AppType.ZING_YOUTH:
            return EBuildID.ZP30Y;
        case SolriVioUtility.AppType.ZING_JUNIOR:
            return EBuildID.ZP30J;
        default:
            return EBuildID.ERROR_NOT_SET;
    }
    }

    public static bool Is(EBuildID eTestValue)
    {
        return Get() == eTestValue;
    }

    /// <summary>
    /// With the checks below as written, this is always false.
    /// </summary>
    public static bool IsMobileBuild()
    {
        return IsIOSBuild() || IsAndroidBuild();
    }

    public static bool IsIOSBuild()
    {
        return false;
    }

    public static bool IsAndroidBuild()
    {
        return false;
    }

    /// <summary>
    /// True as written, since IsMacOSBuild always returns true.
    /// </summary>
    public static bool IsDesktopBuild()
    {
        return IsWindowsBuild() || IsMacOSBuild() || IsLinuxBuild();
    }

    public static bool IsWindowsBuild()
    {
        return false;
    }

    public static bool IsMacOSBuild()
    {
        return true;
    }

    public static bool IsLinuxBuild()
    {
        return false;
    }

    /// <summary>
    /// Always false as written, since every editor check returns false.
    /// </summary>
    public static bool IsUnityEditor()
    {
        return IsUnityEditorWindows() || IsUnityEditorMacOS() || IsUnityEditorLinux();
    }

    public static bool IsUnityEditorWindows()
    {
        return false;
    }

    public static bool IsUnityEditorMacOS()
    {

        return false;
    }

    public static bool IsUnityEditorLinux()
    {
        return false;
    }

    public static bool IsAmazonBuild()
    {
        return false;
    }

    /// <summary>
    /// Desktop checks come first, so a build reporting both desktop and mobile is named by the
    /// desktop one.
    /// </summary>
    public static string GetDevicePlatformString()
    {
        string result = "Unknown";

        if (IsWindowsBuild())
        {
            result = "Windows";
        }
        else if (IsMacOSBuild())
        {
            result = "MacOS";
        }
        else if (IsLinuxBuild())
        {
            result = "Linux";
        }
        else if (IsAndroidBuild())
        {
            result = "Android";
        }
        else if (IsIOSBuild())
        {
            result = "iOS";
        }

        return result;
    }

}
