using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Fills and drains a radial Image between 15 and 100 percent, pausing at each end, to act as a
/// loading spinner.
/// </summary>
public class FillSpinner : MonoBehaviour
{
    private float fillSpeed = 100f;
    /// <summary>
    /// Starts full and draining, because isFilling is false.
    /// </summary>
    private float currentFill = 100f;
    private float fillMax = 100f;
    private float fillMin = 15f;

    private float changeInterval = 0.5f; // how long to "rest" at max or min
    private bool isFilling = false;

    private bool isChanging = false;
    private float changeTimer = 0f;

    private Image image;

    private void Start()
    {
        image = GetComponent<Image>();
        //if we are on login screen, grey out loading spinner
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            string sceneName = SceneManager.GetSceneAt(i).name;
            if (sceneName == "Login_Screen")
            {
                GetComponent<Image>().color = SolriVioUtility.SetColorFromColorType(SolriVioUtility.ColorType.GreyDark);
            }
        }
    }
    void Update()
    {
        // Rest phase: the fill stays where it is for changeInterval seconds, then the direction
        // flips.
        if (isChanging)
        {

            changeTimer += Time.deltaTime;
            if (changeTimer >= changeInterval)
            {
                isChanging = false;
                changeTimer = 0;
                // currentFill can overshoot the limit by up to one frame's step, for example 100 +
                // 100 * 0.02 = 102, and that value is kept until the next phase.
                isFilling = !isFilling;
            }
        }
        else
        {
            if (isFilling)
            {
                currentFill += fillSpeed * Time.deltaTime;
                if (currentFill >= fillMax)
                {
                    isChanging = true;
                }
            }
            else
            {
                currentFill -= fillSpeed * Time.deltaTime;
                if (currentFill <= fillMin)
                {
                    isChanging = true;
                }
            }
        }

        // Maps the 0..100 scale to Unity's 0..1 fillAmount, for example 15 becomes 0.15.
        image.fillAmount = currentFill / 100;
    }
}
