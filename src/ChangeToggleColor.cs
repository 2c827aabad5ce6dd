using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One per-build entry of palette colour types and alphas for each toggle state, editable in the
/// Inspector.
/// </summary>
[System.Serializable]
public class ToggleColorTypeMapper
{
    public EBuildID _BuildID;
    public SolriVioUtility.ColorType _NormalColorType;
    public SolriVioUtility.ColorType _HighlightedColorType;
    public SolriVioUtility.ColorType _SelectedColorType;
    public SolriVioUtility.ColorType _DisabledColorType;
    public float _normalAlpha = 1;
    public float _highlightedAlpha = 1;
    public float _selectedAlpha = 1;
    public float _disabledAlpha = 1;

    public ToggleColorTypeMapper(EBuildID eBuildID, SolriVioUtility.ColorType cNormalColorType, SolriVioUtility.ColorType cHighlightedColorType, SolriVioUtility.ColorType cSelectedColorType, SolriVioUtility.ColorType cDisabledColorType, float fNormalAlpha, float fHighlightedAlpha, float fSelectedAlpha, float fDisabledAlpha)
    {
        this._BuildID = eBuildID;
        this._NormalColorType = cNormalColorType;
        this._HighlightedColorType = cHighlightedColorType;
        this._SelectedColorType = cSelectedColorType;
        this._DisabledColorType = cDisabledColorType;
        this._normalAlpha = fNormalAlpha;
        this._highlightedAlpha = fHighlightedAlpha;
        this._selectedAlpha = fSelectedAlpha;
        this._disabledAlpha = fDisabledAlpha;
    }
}


/// <summary>
/// Applies the first mapper entry whose build ID matches the running build to the toggle's colour
/// block.
/// </summary>
public class ChangeToggleColor : MonoBehaviour
{
    public Toggle m_ToggleToSwap = null;
    public ToggleColorTypeMapper[] m_asMapper;


	// Use this for initialization
	void Start ()
    {
        if (null == m_ToggleToSwap)
        {
            m_ToggleToSwap = this.GetComponent<Toggle>();
        }

        // If nothing matches, or the array is empty, the toggle keeps its existing colours.
        for (int i = 0; i < m_asMapper.Length; i++)
        {
            if (BuildID.Is(m_asMapper[i]._BuildID))
            {
                if (m_ToggleToSwap != null)
                {
                    float fNormalAlpha = m_asMapper[i]._normalAlpha;
                    float fHighlightedAlpha = m_asMapper[i]._highlightedAlpha;
                    float fSelectedAlpha = m_asMapper[i]._selectedAlpha;
                    float fDisabledAlpha = m_asMapper[i]._disabledAlpha;

                    // The alpha is set after the palette lookup, so each state's own alpha field
                    // sets its final transparency.
                    Color normalColorToSet = SolriVioUtility.SetColorFromColorType(m_asMapper[i]._NormalColorType);
                    normalColorToSet.a = fNormalAlpha;
                    Color highlightedColorToSet = SolriVioUtility.SetColorFromColorType(m_asMapper[i]._HighlightedColorType);
                    highlightedColorToSet.a = fHighlightedAlpha;
                    Color selectedColorToSet = SolriVioUtility.SetColorFromColorType(m_asMapper[i]._SelectedColorType);
                    selectedColorToSet.a = fSelectedAlpha;
                    Color disabledColorToSet = SolriVioUtility.SetColorFromColorType(m_asMapper[i]._DisabledColorType);
                    disabledColorToSet.a = fDisabledAlpha;

                    // A fresh ColorBlock starts with every field at its default, so the multiplier
                    // and fade time are set explicitly here. The selected colour is assigned
                    // from the mapper too.
                    ColorBlock colors = new ColorBlock();
                    colors.colorMultiplier = 1f;
                    colors.fadeDuration = 0.1f;
                    colors.normalColor = normalColorToSet;
                    colors.highlightedColor = highlightedColorToSet;
                    // The mapper's "selected" colour is used as the pressed colour.
                    colors.pressedColor = selectedColorToSet;
                    colors.selectedColor = selectedColorToSet;
                    colors.disabledColor = disabledColorToSet;

                    m_ToggleToSwap.colors = colors;
                }
                // Only the first matching entry is used; later duplicates for the same build are
                // ignored.
                break;
            }
        }
    }

    void OnEnabled()
    {
        Start();
    }
}
