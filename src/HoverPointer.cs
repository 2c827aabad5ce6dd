using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Add SolriVio cursors to each UI element.
/// </summary>
public class HoverPointer : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private Texture2D buttonTex;
    private Texture2D inputTex;

    // Use this for initialization
    void Start ()
    {
        // Cursor changes run only on desktop builds and in the editor, since mobile has no mouse
        // pointer.
        if (BuildID.IsDesktopBuild() || BuildID.IsUnityEditor())
        {
            buttonTex = (Texture2D)Resources.LoadAsync("Cursor/zingcursor_hand").asset;
            inputTex = (Texture2D)Resources.LoadAsync("Cursor/zingcursor_input").asset;

            // Resets to the system cursor in case another element left a custom one set.
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }
	}

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (BuildID.IsDesktopBuild() || BuildID.IsUnityEditor())
        {
            if (eventData != null)
            {
                // Hotspot offset in pixels from the texture's top-left corner.
                Vector2 CursorOffset = new Vector2(8, 0);
                // These checks are not exclusive; if several controls are on one object, the last
                // matching check sets the cursor, so the input cursor wins over the hand.
                if (this.GetComponent<Button>() != null && this.GetComponent<Button>().interactable)
                {
                    Cursor.SetCursor(buttonTex, CursorOffset, CursorMode.Auto);
                }
                if (this.GetComponent<Toggle>() != null && this.GetComponent<Toggle>().interactable)
                {
                    Cursor.SetCursor(buttonTex, CursorOffset, CursorMode.Auto);
                }

                if (this.GetComponent<Slider>() != null && this.GetComponent<Slider>().interactable)
                {
                    Cursor.SetCursor(buttonTex, CursorOffset, CursorMode.Auto);
                }

                // A ScrollRect has no interactable flag, so it always gets the hand cursor.
                if (this.GetComponent<ScrollRect>() != null)
                {
                    Cursor.SetCursor(buttonTex, CursorOffset, CursorMode.Auto);
                }

                if (this.GetComponent<InputField>() != null && this.GetComponent<InputField>().interactable)
                {
                    Cursor.SetCursor(inputTex, CursorOffset, CursorMode.Auto);
                }
                if (this.GetComponent<TMPro.TMP_InputField>() != null && this.GetComponent<TMPro.TMP_InputField>().interactable)
                {
                    Cursor.SetCursor(inputTex, CursorOffset, CursorMode.Auto);
                }

                // Enables a child BobUIElement only while the pointer is over this object; exit
                // disables it again.
                if (this.GetComponentInChildren<BobUIElement>() != null)
                {
                    this.GetComponentInChildren<BobUIElement>().enabled = true;
                }
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (BuildID.IsDesktopBuild() || BuildID.IsUnityEditor())
        {
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);

            if (this.GetComponentInChildren<BobUIElement>() != null)
            {
                this.GetComponentInChildren<BobUIElement>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Restores the default cursor so it does not remain stuck when the element vanishes under the
    /// pointer without an exit event.
    /// </summary>
    private void OnDestroy()
    {
        if (BuildID.IsDesktopBuild() || BuildID.IsUnityEditor())
        {
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }
    }

    private void OnDisable()
    {
        if (BuildID.IsDesktopBuild() || BuildID.IsUnityEditor())
        {
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }
    }
}
