using System.Collections.Generic;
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
                List<int> indicesToRemove = new List<int>();
                foreach (CanvasScaler cs in carc.canvasScalarsToTweak)
                {
                    if(cs == null)
                    {
                        // IndexOf(null) gives the first null, so several nulls all record the same
                        // index.
                        indicesToRemove.Add(carc.canvasScalarsToTweak.IndexOf(cs));
                    }
                }

                foreach(int i in indicesToRemove)
                {
                    // Index 0 is skipped, so a null in the first slot stays; DoTweak skips nulls
                    // anyway.
                    if (i > 0 && i < carc.canvasScalarsToTweak.Count)
                    {
                        carc.canvasScalarsToTweak.RemoveAt(i);
                    }
                }

                if (this.GetComponent<CanvasScaler>() != null && carc.canvasScalarsToTweak.Contains(this.GetComponent<CanvasScaler>()) == false)
                {
                    carc.canvasScalarsToTweak.Add(this.GetComponent<CanvasScaler>());
                }
            }
        }
    }
}
