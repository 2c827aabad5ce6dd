/*
 * Pairs a build id with a sprite. BuildSpriteSwapper sets its Image's sprite from the first entry
 * that matches the current build, at Start and whenever Reset is called.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public struct SpriteMapper {
	public		EBuildID 	_BuildID;
	public		Sprite 		_Sprite;
	public SpriteMapper (EBuildID eBuildID, Sprite cSprite){
		_BuildID = eBuildID;
		_Sprite 	 = cSprite;
	}
}

public class BuildSpriteSwapper : MonoBehaviour 
{
	public Image				m_ImageToSwap;
	public SpriteMapper[] 		m_asMapper;

	void Start()
	{
		if ( null == m_ImageToSwap ) 
		{
			// An Image must be present once an entry matches, because the sprite is assigned
			// without a null check.
			m_ImageToSwap 		= this.GetComponent<Image>();
		}

		for( int i = 0; i < m_asMapper.Length; i++ )
		{
			if ( BuildID.Is( m_asMapper[i]._BuildID ) )
			{
				m_ImageToSwap.sprite = m_asMapper[i]._Sprite;
				break;
			}
		}
	}

	/// <summary>
	/// Runs the same lookup again, so a later change to the mapper array or the Image takes effect.
	/// </summary>
	public void	Reset()
	{
		Start();
	}
}
