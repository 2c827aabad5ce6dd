using UnityEngine;

/// <summary>
/// Holds no behaviour.
/// </summary>
public class TouchScript : MonoBehaviour {
}
