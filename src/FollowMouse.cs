using UnityEngine;

public class FollowMouse : MonoBehaviour
{
    public Vector3 offset;
    public Canvas parentCanvas;

    // Update is called once per frame
    void Update()
    {
        var pos = Input.mousePosition;

        // The offset x and y are fractions of the canvas pixel size; z is a distance in front of
        // the camera, moved out by 90 more.
        pos += new Vector3(parentCanvas.pixelRect.width * offset.x, parentCanvas.pixelRect.height * offset.y, offset.z + 90);

        // Needs a camera tagged MainCamera, or Camera.main is null.
        transform.position = Camera.main.ScreenToWorldPoint(pos);
    }
}
