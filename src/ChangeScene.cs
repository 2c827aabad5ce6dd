using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// No members, so it does nothing yet.
/// </summary>
public class ChangeScene
{
	
}
