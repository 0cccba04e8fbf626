using UnityEngine;

public class FMBoardSkill : MonoBehaviour
{
	public UISprite						m_spriteIcon;
	public UILabel						m_labelCnt;


	public void SetIcon( string strImgName, int nRemainTurn )
	{
		m_spriteIcon.spriteName = strImgName;

		if( null != m_labelCnt )
		{
			// 99 marks an unlimited duration, so the counter is hidden. The label is
			// switched back on here for other values.
			if( nRemainTurn == 99 )
			{
				m_labelCnt.gameObject.SetActive( false );
			}
			else
			{
				m_labelCnt.gameObject.SetActive( true );
			}

			m_labelCnt.text = nRemainTurn.ToString();
		}
	}

	public void SetTurn( int nRemainTurn )
	{
		if( null != m_labelCnt )
		{
			if( nRemainTurn == 99 )
			{
				m_labelCnt.gameObject.SetActive( false );
			}

			m_labelCnt.text = nRemainTurn.ToString();
		}
	}
}
