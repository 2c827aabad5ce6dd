using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RotateSpinner : MonoBehaviour
{
    public float rotSpeed = 200f;
    private float rotAngle;
    private bool paused;

    // Use this for initialization
    void Start()
    {
        // Starts from the current Z angle so the spinner does not jump on its first frame.
        rotAngle = transform.localEulerAngles.z;

        // Any loaded scene named "Login_Screen" switches the spinner image to dark grey.
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if (SceneManager.GetSceneAt(i).name == "Login_Screen")
            {
                GetComponent<Image>().color = SolriVioUtility.SetColorFromColorType(SolriVioUtility.ColorType.GreyDark, 1f);
            }
        }
    }

    void Update()
    {
        if (!paused)
        {
            rotAngle -= rotSpeed * Time.deltaTime;
            Vector3 rot = transform.localEulerAngles;
            rot.z = rotAngle;
            transform.localEulerAngles = rot;
        }
    }

    public void TogglePause(bool _paused)
    {
        paused = _paused;
    }
}
