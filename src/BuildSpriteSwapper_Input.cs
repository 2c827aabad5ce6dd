/*
 * Sets the highlighted sprite of a TMP input field from the first mapper entry whose build id
 * BuildID.Is accepts, and ignores any later entries.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BuildSpriteSwapper_Input : MonoBehaviour 
{
	public TMP_InputField			m_FieldToSwap;
	public SpriteMapper[] 		m_asMapper;

	void Start()
	{
		if ( null == m_FieldToSwap ) 
		{
			m_FieldToSwap 		= this.GetComponent<TMP_InputField>();
			m_FieldToSwap.transition = Selectable.Transition.SpriteSwap;
		}

		for( int i = 0; i < m_asMapper.Length; i++ )
		{
			if ( BuildID.Is( m_asMapper[i]._BuildID ) )
			{
				// A fresh SpriteState leaves the pressed, selected and disabled sprites unset,
				// replacing any that were there before.
				SpriteState ss = new SpriteState();
				ss.highlightedSprite = m_asMapper[i]._Sprite;
				m_FieldToSwap.spriteState = ss;
				break;
			}
		}
	}
}
