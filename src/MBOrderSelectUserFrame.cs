/*
 * Shows one player's name plate during turn-order selection, with the rating point and the
 * landmark use and total counts. Init picks the rank or normal layout from the match type,
 * SetUpFrame fills the plate from a chess man and shows it, and SetUpColorBright scales the
 * plate's colours.
 */
using UnityEngine;

public class MBOrderSelectUserFrame : MonoBehaviour {
	public UISprite nameBg;
	public UILabel nameText;
	public Transform movePath;

	public UILabel m_usem_nLandMarkUseCnt; // 현재 사용량
	public UILabel m_nLandMarkTotalCnt;    // 총량. 

	// Rank 버전
	public GameObject	m_objNormal;
	public GameObject	m_objRank;
	public UILabel		m_labelRatingPoint;

	public MBOrderSelectUserFrame()
	{
	}
	
	public void Init()
	{
		// Both layouts are hidden first, so afterwards only one is active: the rank layout for
		// Rank matches, the normal layout otherwise.
		if(m_objNormal != null)	m_objNormal.SetActive(false);
		if(m_objRank != null)	m_objRank.SetActive(false);
		
		if(FMMatchingInfo.Instance().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank)
		{
			if( m_objRank != null )	m_objRank.SetActive(true);
		}
		else
		{
			if( m_objNormal != null )	m_objNormal.SetActive(true);
		}
	}

	public void SetUpColorBright(float bright)
	{
		// Multiplies the current RGB by bright and sets alpha to 1 through the three-argument
		// Color. Calls compound, so two calls with 0.5 turn white into 0.25 grey.
		nameBg.color = new Color(nameBg.color.r * bright, nameBg.color.g * bright, nameBg.color.b * bright);
		nameText.color = new Color(nameText.color.r * bright, nameText.color.g * bright, nameText.color.b * bright);
		nameText.effectColor = new Color(nameText.effectColor.r * bright, nameText.effectColor.g * bright, nameText.effectColor.b * bright);
	}

	public void SetUpFrame(Color color, string name, MBChessMan curChessman, float alpha = 1f)
	{
		string colName = "";
		
		colName = "img_cha_select_1_";

		if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
		{
			// The sprite name is the prefix plus the team colour name in team play, and otherwise
			// the prefix plus the colour name for the player's user info index.
			colName = string.Format("{0}{1}", colName, MBUtil.GetUserTeamColorName(curChessman.e_Team));
		}
		else
		{
			colName = string.Format("{0}{1}", colName, MBUtil.GetUserColorName(curChessman.nUserInfoIndex));
		}
		
		nameBg.spriteName = colName;

		if( m_labelRatingPoint != null )	m_labelRatingPoint.text = curChessman.m_nRatingPoint.ToString();
		nameText.text = name;
		MBNGUIUtil.SetTextColor(nameText.gameObject, UnityEngine.Color.white);
		MBNGUIUtil.SetOutlineColor(nameText.gameObject, color);


		if( m_usem_nLandMarkUseCnt != null )	m_usem_nLandMarkUseCnt.text = curChessman.m_nLandMarkUseCnt.ToString();
		// The total is written with a leading slash, so a total of 3 shows as "/3" next to the use
		// count.
		if( m_nLandMarkTotalCnt != null )		m_nLandMarkTotalCnt.text = string.Format("/{0}", curChessman.m_nLandMarkTotalCnt.ToString());

		// The frame is shown only after all of its fields are filled.
		gameObject.SetActive(true);
	}
}
