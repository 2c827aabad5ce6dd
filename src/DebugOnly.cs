using UnityEngine;

/// <summary>
/// Hides the object it is attached to unless MCP.isDebug is set.
/// </summary>
public class DebugOnly : MonoBehaviour
{
    void Start()
    {
        GameObject go = this.gameObject;
        if (go != null)
        {
            if (!MCP.isDebug)
            {
                // The check runs only once, in Start, so changing MCP.isDebug later has no effect.
                go.SetActive(false);
            }
        }
    }
}
