/*
 * At Start, sets the outline colour and width of a TextMeshProUGUI from the first OutlineMapper
 * entry that matches the current build. The colour type is resolved at full alpha and then the
 * entry's own alpha replaces it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[System.Serializable]
public class OutlineMapper
{
	public		EBuildID		_BuildID;
	public		SolriVioUtility.ColorType _ColorType;

	/// <summary>
	/// TMP outline width runs from 0 to 1, so the default of 0 shows no outline.
	/// </summary>
	public float _outlineThickness = 0.0f;

	public		float		_alpha = 1.0f;

    public OutlineMapper(EBuildID eBuildID, SolriVioUtility.ColorType cColorType, float fAlpha, float outlineThickness)
	{
		_BuildID		= eBuildID;
		_ColorType		= cColorType;
		_alpha = fAlpha;
		_outlineThickness = outlineThickness;
    }
}

public class BuildOutlineSwapper : MonoBehaviour
{
	public TextMeshProUGUI m_TextToSwap;
	public OutlineMapper[] m_asMapper;

	void Start()
	{
        if ( null == m_TextToSwap ) 
		{
			m_TextToSwap 		= this.GetComponent<TextMeshProUGUI>();
		}

		for( int i = 0; i < m_asMapper.Length; i++ )
		{
			if ( BuildID.Is( m_asMapper[i]._BuildID ) )
			{
				if ( m_TextToSwap != null )
				{
					float alpha = m_asMapper[i]._alpha;

					Color newcolor = SolriVioUtility.SetColorFromColorType(m_asMapper[i]._ColorType, 1.0f);
					newcolor.a = alpha;

					float thickness = m_asMapper[i]._outlineThickness;

					m_TextToSwap.outlineColor = newcolor;
					m_TextToSwap.outlineWidth = thickness;
				}
				// Stops at the first match even when no text component was found.
				break;
			}
		}
	}

	void OnEnabled()
	{
		Start();
	}
}
