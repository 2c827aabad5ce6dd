/*
 * At Start, replaces the RGB of its Image with the literal colour of the first entry that matches
 * the current build, keeping the alpha the Image already has.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public struct ColorMapperRGB {
	public		EBuildID 	_BuildID;
	public		Color 		_Color;
	public ColorMapperRGB (EBuildID eBuildID, Color cColor){
		_BuildID = eBuildID;
		_Color 	 = cColor;
	}
}

public class BuildColorSwapperManual : MonoBehaviour 
{
	public Image m_ImageToSwap;
	public ColorMapperRGB[] m_asMapper;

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
					// The mapper colour's alpha is ignored. For example, an Image with alpha 0.3
					// and a mapper colour of (1,0,0,1) ends up as (1,0,0,0.3).
					Color image_colour = m_ImageToSwap.color;
					float alpha = image_colour.a;

					m_ImageToSwap.color = new Color(m_asMapper[i]._Color.r, m_asMapper[i]._Color.g, m_asMapper[i]._Color.b, alpha);
				}
				break;
			}
		}
	}
}
