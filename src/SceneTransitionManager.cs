using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs the menu scene loads on an object that survives them, tells the scene's
/// ISceneTransitionTrigger scripts before it leaves and after it enters, and reports the scene
/// being loaded and how far the load has got.
/// </summary>
public class SceneTransitionManager : MonoBehaviour
{
    private static SceneTransitionManager instance;

    private string currentSceneText = string.Empty;
    private AsyncOperation currentLoad;

    /// <summary>
    /// Created on first use and kept across scene loads.
    /// </summary>
    public static SceneTransitionManager GetInstance()
    {
        if (instance == null)
        {
            instance = new GameObject("SceneTransitionManager").AddComponent<SceneTransitionManager>();
            DontDestroyOnLoad(instance.gameObject);
        }
        return instance;
    }

    /// <summary>
    /// The name of the scene being loaded, empty when no load runs.
    /// </summary>
    public string GetCurrentSceneText()
    {
        return currentSceneText;
    }

    public string GetCurrentLoadingPercentage()
    {
        return Mathf.RoundToInt((currentLoad != null ? currentLoad.progress : 0f) * 100f) + "%";
    }

    public IEnumerator TransitionToScene(string _sceneName)
    {
        currentSceneText = _sceneName;

        foreach (ISceneTransitionTrigger trigger in FindTriggers())
        {
            trigger.DoBeforeEnterSceneTransition();
        }

        currentLoad = SceneManager.LoadSceneAsync(_sceneName);
        while (currentLoad != null && !currentLoad.isDone)
        {
            yield return null;
        }

        if (currentLoad != null)
        {
            foreach (ISceneTransitionTrigger trigger in FindTriggers())
            {
                trigger.DoAfterEnterSceneTransition();
            }
        }

        currentSceneText = string.Empty;
        currentLoad = null;
    }

    private static List<ISceneTransitionTrigger> FindTriggers()
    {
        List<ISceneTransitionTrigger> triggers = new List<ISceneTransitionTrigger>();
        foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>())
        {
            if (behaviour is ISceneTransitionTrigger)
            {
                triggers.Add((ISceneTransitionTrigger)behaviour);
            }
        }
        return triggers;
    }
}
