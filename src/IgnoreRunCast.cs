using UnityEngine;

/// <summary>
/// Empty component; its presence on an object is its only effect in the code shown.
/// </summary>
public class IgnoreRunCast : MonoBehaviour
{
    
}
