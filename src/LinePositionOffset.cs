/*
 * At Start, moves the object to the local position given by the first PositionOffset entry that
 * matches the current build.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class PositionOffset
{
	public		EBuildID		_BuildID;
	public Vector3	        _VectorPos;

    public PositionOffset(EBuildID eBuildID, Vector3 vectorPos)
	{
		_BuildID		= eBuildID;
		_VectorPos 		= vectorPos;
    }
}

public class BuildPositionOffset : MonoBehaviour
{
	public PositionOffset[] m_asMapper;

	void Start()
	{
		for( int i = 0; i < m_asMapper.Length; i++ )
		{
			if ( BuildID.Is( m_asMapper[i]._BuildID ) )
			{
				// RectTransform derives from Transform, so both branches set the same
				// localPosition. The second branch covers objects that are not UI objects.
				if ( this.GetComponent<RectTransform>() != null )
				{
					var rt = this.GetComponent<RectTransform>();
					rt.localPosition = m_asMapper[i]._VectorPos;
				}
				else if ( this.GetComponent<Transform>() != null )
				{
					this.GetComponent<Transform>().localPosition  = m_asMapper[i]._VectorPos;
				}

				// When no entry matches, the position is left unchanged.
				break;
			}
		}
	}

	void OnEnabled()
	{
		Start();
	}
}
