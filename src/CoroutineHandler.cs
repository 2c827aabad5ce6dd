using UnityEngine;
using System.Collections;

public class CoroutineHandler : MonoBehaviour {

	/// <summary>
	/// A host MonoBehaviour for CoroutineManager, because a plain class cannot start coroutines.
	/// </summary>
	public Coroutine StartNewCoroutine(IEnumerator currentCoroutine)
    {
        return StartCoroutine(currentCoroutine);
    }

    /// <summary>
    /// Stopping by IEnumerator only works if the same instance was passed when starting.
    /// </summary>
    public void StopNewCoroutine(IEnumerator currentCoroutine)
    {
        StopCoroutine(currentCoroutine);
    }
}
