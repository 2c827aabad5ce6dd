using UnityEngine;
using UnityEngine.UI;

public class MainCameraSetter : MonoBehaviour
{

    /// <summary>
    /// Runs each frame so the canvas follows whichever camera is currently main.
    /// </summary>
    void Update()
    {
        if (Camera.main != null)
        {
            this.GetComponent<Canvas>().worldCamera = Camera.main;
            CameraAspectRatioTweaker carc = Camera.main.GetComponent<CameraAspectRatioTweaker>();
            if (carc!= null)
            {
                //Check to make sure the camera aspect ratio tweak has valid values.
                carc.canvasScalarsToTweak.RemoveAll(cs => cs == null);

                if (this.GetComponent<CanvasScaler>() != null && carc.canvasScalarsToTweak.Contains(this.GetComponent<CanvasScaler>()) == false)
                {
                    carc.canvasScalarsToTweak.Add(this.GetComponent<CanvasScaler>());
                }
            }
        }
    }
}
