using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

public class DebugInfoOverlay : MonoBehaviour
{
	public bool autoStartDebugOverlay = false;
	public TextMeshProUGUI logoutText;
	public TextMeshProUGUI sceneLoadingTextObj;
	public TextMeshProUGUI testTitleTextObj;
	public TextMeshProUGUI networkDataInfo;
	public TextMeshProUGUI runningCoroutineInfo;
	public ScrollRect networkScrollRectGameObject;
	public ScrollRect coroutineScrollRectGameObject;

	/// <summary>
	/// Setup variables to ignore showing the Scene Loading text, the Test Title text, and the Network Text respectfully.
	/// </summary>
	public bool showSceneLoadingText = true;
	public bool showTestTitleText = true;
	public bool showNetworkText = true;
	public bool showCoroutineText = true;

	private static string testTitle = "";

	void Start ()
	{
		if (autoStartDebugOverlay)
		{
			StartDebugOverlay();
		}
	}

	/// <summary>
	/// Starts the debug overlay object.
	/// </summary>
	public void StartDebugOverlay()
	{
		// Outside debug builds the placeholder title is swapped for the stored title and the
		// overlay is hidden, but init still completes below.
		if (!MCP.isDebug)
		{
			if (testTitleTextObj.text == "###TestTitleInfo###")
				testTitleTextObj.text = testTitle;
			
			gameObject.SetActive(false);
		}
		else if (GameObject.Find("DebugCanvas") != null && GameObject.Find("DebugCanvas") != this.gameObject)
		{
			Destroy(this.gameObject);
		}

		if (allActiveCoroutines == null)
		{
			allActiveCoroutines = new List<string>();
		}
		hasInit = true;
	}

	void Update ()
	{
		// Make sure the init has occurred (Flag is set in StartDebugOverlay)
		if (!hasInit)
		{
			return;
		}

		if (!MCP.isDebug)
		{
			// If we aren't a debug build, deactivate the children objects
			for (int i = 0; i < transform.childCount; i++)
			{
				transform.GetChild(i).gameObject.SetActive(false);
			}
			return;
		}

		// Make sure the debug canvases are on
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(true);
		}

		// Non-empty scene text marks a scene load in progress.
		if (!string.IsNullOrEmpty(SceneTransitionManager.GetInstance().GetCurrentSceneText()))
		{
			if (!sceneLoadingTextObj.gameObject.activeSelf)
				sceneLoadingTextObj.gameObject.SetActive(showSceneLoadingText);
					
			sceneLoadingTextObj.text = "Loading Scene: " + SceneTransitionManager.GetInstance().GetCurrentSceneText() + " " + SceneTransitionManager.GetInstance().GetCurrentLoadingPercentage();

			// Clear all of our previously seen network data if we're loading a scene. We don't need to know we made calls to other scenes when tracing down errors in the current scene. It can just muck up the network data in the next scene.
			networkDataEntries?.Clear();
			networkDataInfo.text = string.Empty;
		}
		else
		{
			// timer is static and reset to 5 by AddNetworkText, so the network panel stays up for
			// 5 seconds after the latest entry.
			if (timer > 0)
			{
				timer -=Time.deltaTime;
				networkDataInfo.text = GetNetworkTextUsingEntries();
				networkDataInfo.gameObject.SetActive(showNetworkText); // Active after the first successful popup so we don't prevent interaction w/ other UI elements on the screen
				if (networkScrollRectGameObject != null)
				{
					networkScrollRectGameObject.gameObject.SetActive(showNetworkText); // Active after the first successful popup so we don't prevent interaction w/ other UI elements on the screen
				}
			}
			else
			{
				networkDataInfo.gameObject.SetActive(false); // Disable after 5 seconds have passed.
				if (networkScrollRectGameObject != null)
				{
					networkScrollRectGameObject.gameObject.SetActive(false);
				}
			}

			// Rebuilt every frame from the pushed list, one coroutine per line.
			if (allActiveCoroutines != null && showCoroutineText)
			{
				runningCoroutineInfo.text = string.Empty;

				foreach (string coroutine in allActiveCoroutines)
				{
					runningCoroutineInfo.text += coroutine + "\n";
				}
			}
			else
			{
				runningCoroutineInfo.text = string.Empty;
				runningCoroutineInfo.gameObject.SetActive(false);
			}

			// Disable our loading text if it's still active
			if (sceneLoadingTextObj.gameObject.activeSelf)
				sceneLoadingTextObj.gameObject.SetActive(false);

			sceneLoadingTextObj.text = string.Empty;
		}

		testTitleTextObj.text = testTitle;
		testTitleTextObj.gameObject.SetActive(showTestTitleText);

		// Make sure our network scroll rect doesn't float, stay up top so our info buttons are clickable!
		if (networkScrollRectGameObject != null)
		{
			networkScrollRectGameObject.verticalNormalizedPosition = 0f;
		}

		// Make sure our coroutine scroll rect doesn't float, stay up top so our info buttons are clickable!
		if (coroutineScrollRectGameObject != null)
		{
			coroutineScrollRectGameObject.verticalNormalizedPosition = 0f;
		}
	}

	public static void SetTestTitleText(string _testTitle)
	{
		testTitle = _testTitle;
	}

	public static void AddNetworkText(string networkText)
	{
		if (networkDataEntries == null)
		{
			networkDataEntries = new List<string>();
		}
        // Keeps at most 25 entries: adding the 26th drops the oldest first.
        if (networkDataEntries.Count == 25)
        {
            networkDataEntries.RemoveAt(0);
        }
		networkDataEntries.Add(networkText);
		timer = 5; // Set to 5 when we change the text so our UI will show the new string when called.
	}

	private static string GetNetworkTextUsingEntries()
	{
		string networkData = "";

		foreach (string entry in networkDataEntries)
		{
			networkData += entry + "\n";
		}

		return networkData;
	}

	/// <summary>
	/// These fields are static, so every overlay shares one log, one timer and one coroutine list,
	/// and they outlive scene loads.
	/// </summary>
	private static List<string> networkDataEntries;
	private static float timer = 0f;
	private static List<string> allActiveCoroutines;
    
    public static void PushCoroutineInfoArray(List<string> _activeCoroutineInfoArray)
	{
		// Stores the caller's list itself, so later changes to it show in the overlay without
		// another push.
		allActiveCoroutines = _activeCoroutineInfoArray;
	}

	/// <summary>
	/// Stays false until StartDebugOverlay runs, from Start when autoStartDebugOverlay is set or
	/// from another caller.
	/// </summary>
	private bool hasInit;
}
