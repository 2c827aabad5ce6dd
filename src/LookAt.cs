using UnityEngine;

public class LookAt : MonoBehaviour
{
    public Transform go;

    // Update is called once per frame
    void Update()
    {
        // Throws every frame if go is unassigned.
        this.transform.LookAt(go.position);
    }
}
