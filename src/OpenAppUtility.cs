using UnityEngine;

public class OpenAppUtility : MonoBehaviour
{

	/// <summary>
	/// Desktop opens the update link; iOS and other platforms do nothing.
	/// </summary>
	public static void OpenZPTabletApp()
	{
		if(BuildID.IsDesktopBuild())
		{
			//Double check for updates
			Application.OpenURL(MCP.GetAppLinkByID("updateAppURL" + SolriVioUtility.GetAppTypeLinkPostfix()));
		}
		else if(!BuildID.IsIOSBuild() && BuildID.IsAndroidBuild())
		{
			//Build is android, possibly running in the unity editor.
			if (BuildID.IsUnityEditor())
			{
				// In the editor there is no device to launch on, so the store link for the target
				// is opened.
				if (!BuildID.IsAmazonBuild())
				{
					Application.OpenURL(MCP.GetAppLinkByID("updateAppFromEditorTabletAndroidURL" + SolriVioUtility.GetAppTypeLinkPostfix()));
				}
				else
				{
					Application.OpenURL(MCP.GetAppLinkByID("updateAppFromEditorTabletAmazonURL" + SolriVioUtility.GetAppTypeLinkPostfix()));
				}
			}
			else
			{
				//Check for the installed version of the app and open that if found.

				OpenAppAndroid("com.melrazo.zptablet");
			}
		}
	}

	public static void OpenGamesApp()
	{
		if (BuildID.IsDesktopBuild())
		{
			//Double check for updates
			Application.OpenURL(MCP.GetAppLinkByID("updateGamesAppURL" + SolriVioUtility.GetAppTypeLinkPostfix()));
		}
		else if (!BuildID.IsIOSBuild() && BuildID.IsAndroidBuild())
		{
			//Build is android, possibly running in the unity editor.
			if (BuildID.IsUnityEditor())
			{
				if (!BuildID.IsAmazonBuild())
				{
					Application.OpenURL(MCP.GetAppLinkByID("updateGamesAppFromEditorTabletAndroidURL" + SolriVioUtility.GetAppTypeLinkPostfix()));
				}
				else
				{
					Application.OpenURL(MCP.GetAppLinkByID("updateGamesAppFromEditorTabletAmazonURL" + SolriVioUtility.GetAppTypeLinkPostfix()));
				}
			}
			else
			{
				//Check for the installed version of the app and open that if found.

				OpenAppAndroid("com.melrazo.zpgames");
			}
		}
	}

	/// <summary>
	/// The pure-Java getLaunchIntentForPackage returns null rather than throwing for a missing
	/// package, so that case reaches startActivity with null.
	/// </summary>
	public static void OpenAppAndroid(string bundleID)
	{
        bool noExist = false;
		AndroidJavaClass unityplayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject linkActivity = unityplayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject packageManager = linkActivity.Call<AndroidJavaObject>("getPackageManager");
		AndroidJavaObject appInstentent = null;
		try
		{
			appInstentent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
		}
		catch (AndroidJavaException e)
		{
			noExist = true;
			MCP.Log("FAILED OpenAppAndroid - " + bundleID + e.Message + " " + e.StackTrace);
		}

		if(noExist)
		{
			// Unknown bundle IDs fall through without a store link.
			switch (bundleID)
			{
				case "com.melrazo.zptablet":
				{
					if (BuildID.IsAmazonBuild())
					{
						Application.OpenURL(MCP.GetAppLinkByID("updateAppStoreTabletAmazonURL" + SolriVioUtility.GetAppTypeLinkPostfix()));
					}
					else
					{
						Application.OpenURL(MCP.GetAppLinkByID("updateAppStoreTabletAndroidURL" + SolriVioUtility.GetAppTypeLinkPostfix()));
					}
					break;
				}
				case "com.melrazo.zpgames":
				{
					if (BuildID.IsAmazonBuild())
					{
						Application.OpenURL(MCP.GetAppLinkByID("updateGamesAppStoreTabletAmazonURL" + SolriVioUtility.GetAppTypeLinkPostfix()));
					}
					else
					{
						Application.OpenURL(MCP.GetAppLinkByID("updateGamesAppStoreTabletAndroidURL" + SolriVioUtility.GetAppTypeLinkPostfix()));
					}
					break;
				}
			}
		}
		else
		{
			try
			{
				// A failure to launch falls back to the same store links as a missing app.
				linkActivity.Call("startActivity", appInstentent);
			}
			catch
			{
				switch (bundleID)
				{
					case "com.melrazo.zptablet":
					{
						if (BuildID.IsAmazonBuild())
						{
							Application.OpenURL(MCP.GetAppLinkByID("updateAppStoreTabletAmazonURL" + SolriVioUtility.GetAppTypeLinkPostfix()));
						}
						else
						{
							Application.OpenURL(MCP.GetAppLinkByID("updateAppStoreTabletAndroidURL" + SolriVioUtility.GetAppTypeLinkPostfix()));
						}
						break;
					}
					case "com.melrazo.zpgames":
					{
						if (BuildID.IsAmazonBuild())
						{
							Application.OpenURL(MCP.GetAppLinkByID("updateGamesAppStoreTabletAmazonURL" + SolriVioUtility.GetAppTypeLinkPostfix()));
						}
						else
						{
							Application.OpenURL(MCP.GetAppLinkByID("updateGamesAppStoreTabletAndroidURL" + SolriVioUtility.GetAppTypeLinkPostfix()));
						}
						break;
					}
				}
			}
		}

		//Clean-up
		unityplayer.Dispose();
		// JNI references are released by hand rather than waiting for the finaliser.
		linkActivity.Dispose();
		packageManager.Dispose();
		if (appInstentent != null)
		{
			appInstentent.Dispose();
		}
	}
}
