using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Colours a legacy Text and/or a TextMeshProUGUI on this object from the brand palette once at
/// start; either component may be absent.
/// </summary>
public class ChangeTextColor : MonoBehaviour
{
    public float alpha = 1;
    private Text text;
    private TextMeshProUGUI textTMP;

    public SolriVioUtility.ColorType colorType;

    private Color color;


    // Use this for initialization
    void Start()
    {
        text = GetComponent<Text>();
        textTMP = GetComponent<TextMeshProUGUI>();
        color = SolriVioUtility.SetColorFromColorType(colorType, alpha);

        if (text != null)
        {
            text.color = color;
        }
        if (textTMP != null)
        {
            textTMP.color = color;
        }
    }
}
