using UnityEngine;
using TMPro;

/// <summary>
/// Holds the title, dropdown and input field of a goal entry so other code can read and set them.
/// </summary>
public class GoalPanel : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TMP_Dropdown dropdown;
    public TMP_InputField inputField;

    // Use this for initialization
    private void Start()
    {
       
    }
}
