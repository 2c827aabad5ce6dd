/*
 * Gives a TMP input field a fixed highlighted sprite by replacing its whole SpriteState, leaving
 * every other state sprite unset.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BuildSpriteSwapper_InputManual : MonoBehaviour 
{
	public TMP_InputField			m_FieldToSwap;

    public Sprite m_Sprite;

	void Start()
	{
		if ( null == m_FieldToSwap ) 
		{
			m_FieldToSwap 		= this.GetComponent<TMP_InputField>();
			// The SpriteSwap transition is forced only when the field was looked up on this
			// object, not when it was assigned.
			m_FieldToSwap.transition = Selectable.Transition.SpriteSwap;
		}

        SpriteState ss = new SpriteState();
        ss.highlightedSprite = m_Sprite;
        m_FieldToSwap.spriteState = ss;
	}
}
