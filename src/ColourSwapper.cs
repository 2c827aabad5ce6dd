/*
 * Serializable records map a build id to a colour type or to a literal colour. At Start,
 * BuildColorSwapper tints its Image using the first ColorTypeMapper entry that matches the current
 * build.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ColorTypeMapper
{
	public		EBuildID		_BuildID;
	public		SolriVioUtility.ColorType _ColorType;
	public bool bold = false;
	public float		_alpha = 1.0f;

    public ColorTypeMapper(EBuildID eBuildID, SolriVioUtility.ColorType cColorType, float fAlpha)
	{
		_BuildID		= eBuildID;
		_ColorType		= cColorType;
		_alpha = fAlpha;
    }
}

/// <summary>
/// Pairs a build id with a literal Color, as opposed to a named colour type.
/// </summary>
[System.Serializable]
public struct ColorTypeMapperRGB {
	public		EBuildID 	_BuildID;
	public		Color 		_Color;
	public ColorTypeMapperRGB (EBuildID eBuildID, Color cColor){
		_BuildID = eBuildID;
		_Color 	 = cColor;
	}
}

public class BuildColorSwapper : MonoBehaviour 
{
	public			Image				m_ImageToSwap;
	public			ColorTypeMapper[] 	m_asMapper;

	void Start()
	{
		if ( null == m_ImageToSwap ) 
		{
			m_ImageToSwap 		= this.GetComponent<Image>();
		}

		for( int i = 0; i < m_asMapper.Length; i++ )
		{
			if ( BuildID.Is( m_asMapper[i]._BuildID ) )
			{
				if ( m_ImageToSwap != null )
				{
					float alpha = m_asMapper[i]._alpha;

					// The colour is resolved at full alpha, and then the entry's _alpha replaces
					// it. For example, _alpha 0.5 always gives a half-transparent tint.
					Color newcolor = SolriVioUtility.SetColorFromColorType(m_asMapper[i]._ColorType, 1.0f);
					newcolor.a = alpha;
					m_ImageToSwap.color = newcolor;
				}
				// The loop stops at the first matching entry even when no Image was found.
				break;
			}
		}
	}

	void OnEnabled()
	{
		Start();
	}
}
