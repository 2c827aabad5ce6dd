/*
 * Start makes sure the shared lastMenuScreen history list exists and shows the icon at normal
 * scale with its BackText hidden. BackButton then pops the most recent history entry and loads it,
 * and falls back to HomeScreen when there is no usable entry.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public class Back : MonoBehaviour
{
	void Start()
	{
		if (SolriVioUtility.lastMenuScreen == null)
		{
			SolriVioUtility.lastMenuScreen = new List<string>();
		}
		Transform IconTransform = transform.Find("Icon");

		if (IconTransform != null)
		{
			IconTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

			Transform BackTextTransform = IconTransform.Find("BackText");

			if (BackTextTransform != null)
			{
				BackTextTransform.gameObject.SetActive(false);
			}
		}
	}

	public void BackButton()
	{

		SoundManager.Instance.PlaySFX(SoundManager.buttonClick);

		string screenName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

		// These three scenes always go straight to HomeScreen and leave the history untouched.
		if (screenName == "InsightFeedbackReport_Screen" || screenName == "InsightFeedbackReport_ScreenJr" || screenName == "Overview")
		{
			StartCoroutine(SolriVioUtility.LoadMenu("HomeScreen"));
			return;
		}

		// The last entry is the most recent screen. An entry of HomeScreen clears the whole
		// history instead of popping it.
		if (SolriVioUtility.lastMenuScreen.Count > 0) {
			int menuCount = SolriVioUtility.lastMenuScreen.Count - 1;
			string scene = SolriVioUtility.lastMenuScreen[menuCount];
			if (scene !=  "HomeScreen")
			{
				// These game scenes are loaded through the GameBase scene, which receives the real
				// game name in GameBase.sceneToLoad.
				if (scene == "Synapse" || scene == "Mindstream" || scene == "BrainBlocks" || scene == "BlockPairs")
				{
					GameBase.sceneToLoad = scene;
					scene = "GameBase";
				}
				SolriVioUtility.lastMenuScreen.RemoveAt(menuCount);
				StartCoroutine(SolriVioUtility.LoadMenu(scene));
			} 
			else
			{
				SolriVioUtility.lastMenuScreen.Clear();
				StartCoroutine(SolriVioUtility.LoadMenu("HomeScreen"));
			}	
		}
		else
		{
			Debug.Log("Loading main screen as failsafe for back button");
			SolriVioUtility.lastMenuScreen.Clear();
			StartCoroutine(SolriVioUtility.LoadMenu("HomeScreen"));
		}
		
	}
}
