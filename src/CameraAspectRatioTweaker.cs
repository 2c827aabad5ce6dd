using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class CameraAspectRatioTweaker : MonoBehaviour
{
    public List<CanvasScaler> canvasScalarsToTweak;
    private Camera cameraToTweak;
    public bool blackBoxCameraRequired = true;
    public float matchWidthAndHeightToUseForExtraWide = 0.5f;

    void Start()
    {
        cameraToTweak = this.GetComponent<Camera>();
        DoTweak();
        
        //Just in editor, to make testing easier.
        if (Application.isEditor)
        {
            // The editor window can be resized, so the tweak is repeated every 0.25s there.
            StartCoroutine(ContinuouslyTweak());
        }  
    }

    IEnumerator ContinuouslyTweak()
    {
        while(true)
        {
            DoTweak();
            yield return new WaitForSeconds(0.25f);    
        }
       
    }

    public void OnDestroy()
    {
        if (Application.isEditor)
        {
            // A new enumerator is passed here, not the running one, and the coroutine stops anyway
            // when the object is destroyed.
            StopCoroutine(ContinuouslyTweak());
        }
    }

    void DoTweak()
    {
        

        if(cameraToTweak != null)
        {
            // Width and height are ordered by size, so portrait and landscape are handled alike.
            float desiredAspectRatio =  16f / 9f;  //Our app is designed to be 1920 x 1080;
            float biggerSize = Mathf.Max(Screen.width, Screen.height);
            float smallerSize = Mathf.Min(Screen.width, Screen.height);

            //This aspect is normally > 1f;
            float currentAspectRatio = biggerSize / smallerSize;

            // The ratio of current to 16:9; on a 2.2 screen it is about 1.24, which goes to the
            // width branch.
            float newHeight = currentAspectRatio / desiredAspectRatio;
            if (currentAspectRatio > desiredAspectRatio)
            {
                // Only values of 1 or more reach this branch, so the height branch is not taken
                // here.
                if(newHeight < 1.0f)
                {
                    //Tweak height
                    Rect r = cameraToTweak.rect;
                    r.width = 1f;
                    r.height = newHeight;
                    r.x = 0f;
                    r.y = (1f - newHeight) / (2f);
                    cameraToTweak.rect = r;
                }
                else
                {
                    
                    //Tweak width
                    float newWidth = 1f / newHeight;
                    Rect r = cameraToTweak.rect;
                    r.width = newWidth;
                    r.height = 1f;
                    r.x = (1f - newWidth) / (2f);
                    r.y = 0f;
                    cameraToTweak.rect = r;
                }

                // The black box camera is made only once and found by name, so renaming it would
                // create duplicates.
                if (blackBoxCameraRequired && GameObject.Find("BlackBoxCamera") == null)
                {
                    Transform cam = Instantiate(Resources.Load<Transform>("Prefabs/BlackBoxCamera"));
                    cam.name = "BlackBoxCamera";
                }

                foreach (CanvasScaler cs in canvasScalarsToTweak)
                {
                    if (cs != null)
                    {
                        cs.matchWidthOrHeight = matchWidthAndHeightToUseForExtraWide;
                    }
                }
            }
            else
            {
                // At 16:9 or narrower the camera fills the screen and any black box camera is
                // removed.
                cameraToTweak.rect = new Rect(0f, 0f, 1f, 1f);

                foreach (CanvasScaler cs in canvasScalarsToTweak)
                {
                    if (cs != null)
                    {
                        // Only reachable when the current ratio is at most 16:9 (about 1.78), so
                        // this threshold never holds here.
                        if(currentAspectRatio > 1.95f)
                        {
                            cs.matchWidthOrHeight = matchWidthAndHeightToUseForExtraWide; //Let's set it to 50% for things beyond the 2.0 aspect ratio.
                        }
                        else
                        {
                            // Zero matches width only, so on narrower screens layout scales by
                            // width.
                            cs.matchWidthOrHeight = 0f;
                        }
                    }
                }
 
                if(GameObject.Find("BlackBoxCamera") != null)
                {
                    Destroy(GameObject.Find("BlackBoxCamera"));
                }

            }
        }
       
    }
}
