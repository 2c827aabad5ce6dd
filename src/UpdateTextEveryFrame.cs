using UnityEngine;
using TMPro;

public class UpdateTextEveryFrame : MonoBehaviour
{
    private TextMeshProUGUI text;

    /// <summary>
    /// Looked up once; without a TextMeshProUGUI, Update does nothing.
    /// </summary>
    void Start()
	{
        text= GetComponent<TextMeshProUGUI>();
	}

    void Update()
	{
        if(text != null)
		{
            text.text = text.text; // Needed to Refresh mask when needed
        }
	}
}
