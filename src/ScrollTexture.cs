using UnityEngine;

/**
    Scroll machine texture on results screen
**/

public class ScrollTexture : MonoBehaviour {

    //Scroll texture properties
    //-pos where it should wrap
    public float posToWrap = -3000f;
	//-scroll speed
	public float speed = 1f;
    //-scroll direction
    public Vector3 scrollDir;

    /// <summary>
    /// The images are expected to form a single line in scrolling order, with the last array entry
    /// at the far end.
    /// </summary>
    public RectTransform[] imagesToScroll;
    int currentEndIndex;
    /// <summary>
    /// A negative offset, when subtracted, leaves an 8-unit gap after the current end image.
    /// </summary>
    const float wrapOffset = -8f;

    /// <summary>
    /// Static, so it pauses every ScrollTexture at once.
    /// </summary>
    public static bool pauseScrolling = false;

	// Use this for initialization
	void Start () 
    {
        // The image that is wrapped gets placed after the one at this index, and the index then
        // moves on cyclically.
        currentEndIndex = imagesToScroll.Length - 1;
        // Clamping each axis to -1..1 keeps speed as the upper limit on per-axis motion.
        scrollDir.x = Mathf.Clamp(scrollDir.x, -1f, 1f);
        scrollDir.y = Mathf.Clamp(scrollDir.y, -1f, 1f);
       
	}
	
    // Update is called once per frame.
    void Update () 
    {
        if (pauseScrolling)
        { 
            return; 
        }

        for (int i = 0; i < imagesToScroll.Length; i++)
        {
            Vector3 pos = imagesToScroll[i].localPosition;
            pos += scrollDir * speed * Time.deltaTime;

            //If the image has gone off the edge, wrap to the other side.
            if (pos.x < posToWrap || pos.y < posToWrap)
            {
                //set position to right off the end of the previous image
                if (scrollDir.x > 0f)
                {
                    // Both x branches give the same result; the wrap target does not depend on the
                    // sign.
                    pos.x = imagesToScroll[currentEndIndex].localPosition.x + imagesToScroll[currentEndIndex].rect.x + (imagesToScroll[currentEndIndex].rect.width * 0.5f) - wrapOffset;
                    pos.x += imagesToScroll[i].rect.width;
                }
                else if (scrollDir.x < 0f)
                {
                    pos.x = imagesToScroll[currentEndIndex].localPosition.x + imagesToScroll[currentEndIndex].rect.x + (imagesToScroll[currentEndIndex].rect.width * 0.5f) - wrapOffset;
                    pos.x += imagesToScroll[i].rect.width;
                }

                if(scrollDir.y > 0f)
                {
                    pos.y = imagesToScroll[currentEndIndex].localPosition.y + imagesToScroll[currentEndIndex].rect.y + (imagesToScroll[currentEndIndex].rect.height * 0.5f) - wrapOffset;
                    pos.y += imagesToScroll[i].rect.height;
                }
                else if (scrollDir.y < 0f)
                {
                    pos.y = imagesToScroll[currentEndIndex].localPosition.y + imagesToScroll[currentEndIndex].rect.y + (imagesToScroll[currentEndIndex].rect.height * 0.5f) - wrapOffset;
                    pos.y += imagesToScroll[i].rect.height;
                }

                //move by speed so that the motion is consistent.
                pos += scrollDir * speed * Time.deltaTime;

                //We want to append the next channel to be wrapped to the end of the line we are wrapping, so save its index.
                currentEndIndex++;
                // Wraps the end index back round, for example from 3 to 0 with four images.
                if(currentEndIndex >= imagesToScroll.Length)
                {
                    currentEndIndex -= imagesToScroll.Length;
                }           
            }
            imagesToScroll[i].localPosition = pos;
        }        
	}
}
