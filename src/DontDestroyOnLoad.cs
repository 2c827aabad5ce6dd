using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        // Applies only to a root object.
        DontDestroyOnLoad(gameObject);
    }
}
