using UnityEngine;

public class DesertGamePickupRotater : MonoBehaviour
{
    DesertGame gameManager;
    public Vector3 rotationVectorScalar;

    // Start is called before the first frame update
    void Start()
    {
        this.gameManager = Camera.main.GetComponent<DesertGame>();
    }

    // Update is called once per frame
    void Update()
    { 
        if(this.gameManager != null && this.gameManager.started && !this.gameManager.paused && !this.gameManager.player.dead)
        {
            // Scaling by 60 makes rotationVectorScalar degrees per frame at 60 fps, e.g. y = 2
            // gives 120 degrees per second.
            this.transform.Rotate(Time.smoothDeltaTime * 60f * this.rotationVectorScalar.x, Time.smoothDeltaTime * 60f * this.rotationVectorScalar.y, Time.smoothDeltaTime * 60f * this.rotationVectorScalar.z);
        }
    }
}
