/*
 * At Start, finds a legacy Text and a TextMeshProUGUI on its object and picks the first
 * FontTypeMapper whose build id BuildID.Is accepts. It applies that entry's font, style and
 * optional size to each text component that is present. The legacy Text takes the Font field and
 * the TMP text takes the FontAsset field, so one entry can serve both kinds. When a component
 * exists but the entry lacks the matching font, nothing is applied to it and an error is logged
 * with the object's full hierarchy path.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[System.Serializable]
public class FontTypeMapper
{
    public EBuildID _BuildID;
    public Font _Font;
    public TMP_FontAsset _FontAsset;
    public FontStyles _FontStyle;
    /// <summary>
    /// The size is applied only when this is true, so an entry with it left false keeps each
    /// component's current size whatever _FontSize holds.
    /// </summary>
    public bool changeFontSize = false;
    public int _FontSize;

    /// <summary>
    /// changeFontSize is not set here and keeps its default of false.
    /// </summary>
    public FontTypeMapper(EBuildID eBuildID, Font font, TMP_FontAsset fontAsset, float fAlpha, FontStyles fontStyle, int fontSize)
    {
        _BuildID = eBuildID;
        _Font = font;
        _FontAsset = fontAsset;
        _FontStyle = fontStyle;
        _FontSize = fontSize;
    }
}

public class BuildFontSwapper : MonoBehaviour
{
    public Text m_TextToSwap;
    public TextMeshProUGUI m_TextMeshProToSwap;

    public FontTypeMapper[] m_asMapper;

    void Start()
    {
        if (m_TextToSwap == null)
        {
            m_TextToSwap = this.GetComponent<Text>();
        }

        if (m_TextMeshProToSwap == null)
        {
            m_TextMeshProToSwap = this.GetComponent<TextMeshProUGUI>();
        }

        for (int i = 0; i < m_asMapper.Length; i++)
        {
            if (BuildID.Is(m_asMapper[i]._BuildID))
            {

                if (m_TextToSwap != null)
                {
                    if (m_asMapper[i]._Font != null)
                    {       
                        Font font = m_asMapper[i]._Font;
                        FontStyles style = m_asMapper[i]._FontStyle;
                        int fontSize = m_asMapper[i]._FontSize;

                        m_TextToSwap.font = font;

                        // Only the exact values Bold, Italic or Normal are mapped to the legacy
                        // FontStyle. A combined value such as Bold|Italic, or any other flag,
                        // leaves the Text's current style unchanged.
                        switch (style)
                        {
                            case FontStyles.Bold:
{
                                m_TextToSwap.fontStyle = FontStyle.Bold;
                            }
                                break;
                            case FontStyles.Italic:
{
                                m_TextToSwap.fontStyle = FontStyle.Italic;
                            }
                                break;
                            case FontStyles.Normal:
{
                                m_TextToSwap.fontStyle = FontStyle.Normal;
                            }
                                break;
                        };

                        if (m_asMapper[i].changeFontSize == true)
                        {
                            m_TextToSwap.fontSize = fontSize;
                        }
                    }
                    else{
                        // Builds a path such as "Canvas-Panel-Label" by putting each parent's name
                        // in front, until the root is reached.
                        string hierarchyTextToSwap = transform.name;
                        Transform tempTransform = transform;
                        bool found = false;
                        while(found == false){
                            if(tempTransform.parent != null){
                                hierarchyTextToSwap = tempTransform.parent.name + "-" + hierarchyTextToSwap;
                                tempTransform = tempTransform.parent;
                            }else{
                                found = true;
                            }
                        }
                        Debug.LogError("BuildFontSwapper: The font is not set - OBJECT: " + hierarchyTextToSwap);
                    }
                }

                if (m_TextMeshProToSwap != null)
                {
                    if (m_asMapper[i]._FontAsset != null)
                    {
                        TMP_FontAsset font = m_asMapper[i]._FontAsset;
                        FontStyles style = m_asMapper[i]._FontStyle;
                        int fontSize = m_asMapper[i]._FontSize;

                        m_TextMeshProToSwap.font = font;
                        // TMP takes the FontStyles value directly, so combined flags are kept
                        // here.
                        m_TextMeshProToSwap.fontStyle = style;

                        if (m_asMapper[i].changeFontSize == true)
                        {
                            m_TextMeshProToSwap.fontSize = fontSize;
                        }
                    }
                    else{
                        string hierarchyTextToSwap = transform.name;
                        Transform tempTransform = transform;
                        bool found = false;
                        while(found == false){
                            if(tempTransform.parent != null){
                                hierarchyTextToSwap = tempTransform.parent.name + "-" + hierarchyTextToSwap;
                                tempTransform = tempTransform.parent;
                            }else{
                                found = true;
                            }
                        }
                        Debug.LogError("BuildFontSwapper: The font asset is not set - OBJECT: " + hierarchyTextToSwap);
                    }
                }
                // Stops after the first matching entry, whether or not any component was changed.
                break;
            }
        }
    }

    void OnEnabled()
    {
        Start();
    }
}
