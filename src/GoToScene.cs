using UnityEngine;
using UnityEngine.SceneManagement;

public class GoToScene : MonoBehaviour
{

    public void GoToSceneButton(string _sceneName)
    {
        SoundManager.Instance.PlaySFX(SoundManager.buttonClick);

        // The scene load runs on this object's coroutine, so it stops if this object is destroyed
        // or disabled first.
        StartCoroutine(SolriVioUtility.LoadMenu(_sceneName));
    }

	public void DisableThisObject()
	{
		gameObject.SetActive(false);
	}

	public void ExitApp()
	{
		Debug.Log("Exitting App");
		// Application.Quit has no effect in the editor.
		Application.Quit();
	}
}
