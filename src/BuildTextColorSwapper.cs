using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Restyles a text component at startup: colour from the first mapper entry whose build matches,
/// then a fixed font size, then bold if any entry asks for it.
/// </summary>
public class BuildTextColorSwapper : MonoBehaviour
{
    public Text m_TextToSwap;
    public TextMeshProUGUI m_TextMPToSwap;
    public ColorTypeMapper[] m_asMapper;
    public bool m_AutoSizeFont = true;
    public FontSize m_FontSize = FontSize.P1;
    public enum FontSize {H1, H2, P1, P2, DONT_CHANGE};
    private float m_CurrentFontSize;

    void Start()
    {
        // Components are looked up on this object only when neither was assigned, so assigning one
        // keeps the other null.
        if( null == m_TextToSwap && null == m_TextMPToSwap )
        {
            m_TextToSwap = GetComponent< Text >();
            m_TextMPToSwap = GetComponent< TextMeshProUGUI >();
        }

        for( int i = 0; i < m_asMapper.Length; ++i )
        {
            if( BuildID.Is( m_asMapper[ i ]._BuildID ) )
            {
                // Swap set color on Text
                if( m_TextToSwap != null )
                    m_TextToSwap.color = SolriVioUtility.SetColorFromColorType( m_asMapper[ i ]._ColorType );

                // Swap set color on TextMP
                if( m_TextMPToSwap != null )
                    m_TextMPToSwap.color = SolriVioUtility.SetColorFromColorType( m_asMapper[ i ]._ColorType );
                // Only the first matching mapper entry sets the colour; later entries for the same
                // build are ignored.
                break;
            }
        }

        //Swap font size based on current
        if (m_TextMPToSwap != null)
            m_CurrentFontSize = m_TextMPToSwap.fontSize;
        else if (m_TextToSwap != null)
            m_CurrentFontSize = m_TextToSwap.fontSize;

        // With auto sizing on, the size band of the current font replaces the inspector choice,
        // e.g. 13 becomes P1 and is set to 14.
        if (m_AutoSizeFont)
        {
            if (m_CurrentFontSize <= 12.5)
            {
                m_FontSize = FontSize.P2;
            }
            else if (m_CurrentFontSize > 12.5 && m_CurrentFontSize <= 15)
            {
                m_FontSize = FontSize.P1;
            }
            else if (m_CurrentFontSize > 15 && m_CurrentFontSize <= 20)
            {
                m_FontSize = FontSize.H2;
            }
            else if (m_CurrentFontSize > 20)
            {
                m_FontSize = FontSize.H1;
            }
        }

        // Remains -1 only for an enum value the switch does not cover.
        float newFontSize = -1;
        switch (m_FontSize)
        {
            case FontSize.H1:
                newFontSize = 24;
                break;
            case FontSize.H2:
                newFontSize = 16;
                break;
            case FontSize.P1:
                newFontSize = 14;
                break;
            case FontSize.P2:
                newFontSize = 11;
                break;
            case FontSize.DONT_CHANGE:
                newFontSize = m_CurrentFontSize;
                break;
        }

        if (m_TextMPToSwap != null)
        {
            m_TextMPToSwap.fontSize = newFontSize;
        }
        if (m_TextToSwap != null)
        {
            // Legacy Text takes an int size, so the float is truncated.
            m_TextToSwap.fontSize = (int)newFontSize;
        }

        //Swap font style
        for (int i = 0; i < m_asMapper.Length; ++i)
        {
            // Bold is applied if any mapper entry is bold, whatever its build, and only to the
            // TextMeshPro text.
            if (m_asMapper[i].bold)
            {
                if (m_TextMPToSwap != null)
                {
                    m_TextMPToSwap.fontStyle = FontStyles.Bold;
                }
            }
        }
    }

    //Resets the font size when destroyed
    void OnDestroy()
    {
        // Restores the size read in Start, so the swap is undone when this component goes away.
        if (m_TextMPToSwap != null)
        {
            m_TextMPToSwap.fontSize = m_CurrentFontSize;
        }
        if (m_TextToSwap != null)
        {
            m_TextToSwap.fontSize = (int)m_CurrentFontSize;
        }
    }
}
