using UnityEngine;

namespace Games.Synapse 
{
    /// <summary>
    /// Turns a click or tap into one of four arrow presses by comparing it with the piece's screen
    /// position; on desktop and in the editor the arrow keys work as well.
    /// </summary>
    public class inputScript : MonoBehaviour
    {

        private controllerScript controller;
        void Start()
        {
            controller = Camera.main.GetComponent<controllerScript>();
        }

        void Update()
        {
            // Input is ignored until the game is set up and running, and while either pause flag
            // is set.
            if (!controller.gameInitialized || !controller.started || controller.paused || controller.gamePaused)
            {
                return;
            }

            if (BuildID.IsMobileBuild() && !BuildID.IsUnityEditor())
            {
                if (Input.touches.Length > 0 && Input.touches[0].phase == TouchPhase.Began)
                {
                    Vector2 touchPos = Input.touches[0].position;
                    // Touches within 64 pixels of any screen edge are ignored, leaving room for
                    // on-screen controls.
                    if (touchPos.x < 64f || touchPos.x > Screen.width - 64f || touchPos.y < 64f  || touchPos.y > Screen.height - 64f)
                    {
                        return;
                    }
                    Vector2 neuronPos = controller.GetNeuronPosition();
                    Vector2 difVector = touchPos - neuronPos;
                    // The larger axis of the offset decides the direction, e.g. an offset of (30,
                    // -10) sends right; an exact diagonal or a tap on the piece sends nothing.
                    if (difVector.x > 0 && Mathf.Abs(difVector.x) > Mathf.Abs(difVector.y))
                    {
                        controller.ArrowPressed(KeyCode.RightArrow);
                    }
                    else if (difVector.x < 0 && Mathf.Abs(difVector.x) > Mathf.Abs(difVector.y))
                    {
                        controller.ArrowPressed(KeyCode.LeftArrow);
                    }
                    else if (difVector.y > 0 && Mathf.Abs(difVector.y) > Mathf.Abs(difVector.x))
                    {
                        controller.ArrowPressed(KeyCode.UpArrow);
                    }
                    else if (difVector.y < 0 && Mathf.Abs(difVector.y) > Mathf.Abs(difVector.x))
                    {
                        controller.ArrowPressed(KeyCode.DownArrow);
                    }
                }
            }
            else
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                    if (mousePos.x < 64f || mousePos.x > Screen.width - 64f || mousePos.y < 64f  || mousePos.y > Screen.height - 64f)
                    {
                        return;
                    }
                    Vector2 neuronPos = controller.GetNeuronPosition();
                    Vector2 difVector = mousePos - neuronPos;
                    if (difVector.x > 0 && Mathf.Abs(difVector.x) > Mathf.Abs(difVector.y))
                    {
                        controller.ArrowPressed(KeyCode.RightArrow);
                    }
                    else if (difVector.x < 0 && Mathf.Abs(difVector.x) > Mathf.Abs(difVector.y))
                    {
                        controller.ArrowPressed(KeyCode.LeftArrow);
                    }
                    else if (difVector.y > 0 && Mathf.Abs(difVector.y) > Mathf.Abs(difVector.x))
                    {
                        controller.ArrowPressed(KeyCode.UpArrow);
                    }
                    else if (difVector.y < 0 && Mathf.Abs(difVector.y) > Mathf.Abs(difVector.x))
                    {
                        controller.ArrowPressed(KeyCode.DownArrow);
                    }
                }
            }

                // Keyboard arrows are read alongside the pointer, so a key and a click in one
                // frame both call ArrowPressed.
                if(BuildID.IsDesktopBuild() || BuildID.IsUnityEditor())
                {
                if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    controller.ArrowPressed(KeyCode.UpArrow);
                }
                if (Input.GetKeyDown(KeyCode.DownArrow))
                {
                    controller.ArrowPressed(KeyCode.DownArrow);
                }
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    controller.ArrowPressed(KeyCode.LeftArrow);
                }
                if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    controller.ArrowPressed(KeyCode.RightArrow);
                }
                }

        }
    }
}
