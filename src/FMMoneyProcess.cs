/*
 * Animates money moving between chessman seats, a None slot and a center pile, and counts the
 * amounts up on labels. Start maps five serialized slots to FM_MoneyPos keys. PayMoney,
 * PayMoneyMulty and PayMoneyMultyFromBank each reset the visuals, fire tier triggers from
 * GetMoneyToAniType and queue MoneyAniData count-ups. After fAniTotalTime they hide the sets and
 * report the action to MBGamePlayManager. InitSceneMoney sets fAniTotalTime through
 * SceneMoneyDelay, so it must run before that hide delay is scheduled; Update then drives the
 * label count-ups and the scene money text each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class FMMoneyProcess : MonoBehaviour {

	public class ChessmanMoney {
		public MBChessMan chessman;
		public double dPayMoney;
		public FM_MoneyPos moneyPos;
	}

	/// <summary>
	/// One label count-up: MoneyUpdate adds frame time to fTime and, once fTime passes fStartTime,
	/// writes dCurrentMoney scaled by the elapsed fraction until the ramp ends.
	/// </summary>
	public class MoneyAniData {
		public float fTime;
		public UILabel labelMoney;

		/// <summary>
		/// Delay before counting starts; every caller here leaves it at 0, so counting begins on
		/// the first frame.
		/// </summary>
		public float fStartTime;

		public double dMoneyEnd;
		/// <summary>
		/// Amount the label counts up to, not a running value; MoneyUpdate multiplies it by elapsed
		/// time over the ramp length.
		/// </summary>
		public double dCurrentMoney;

		/// <summary>
		/// Set false when the count-up reaches its end; EndCheckList then removes the entry.
		/// </summary>
		public bool bAni;
	}

	[Header("Money Ani")]
	public double m_dFromMoney;
	public double m_dToMoney;
	
	public double m_dFromResultMoney;
	public double m_dToResultMoney;

	public double m_dFromCurrent;
	public double m_dToCurrent;

	public double m_dAddMoney;
	public FM_MoneyPos m_eFromPos;
	public FM_MoneyPos m_eToPos;


	public List<Animator> m_objMoneyAlllist = new List<Animator>();
	public List<Animator> m_objMoneyUp = new List<Animator>();
	public List<Animator> m_objMoneyDown = new List<Animator>();
	public List<UILabel> m_objMoneyUpText = new List<UILabel>();
	public List<UILabel> m_objMoneyDownText = new List<UILabel>();
	public List<GameObject> m_objMoneyBundleUp = new List<GameObject>();
	public List<GameObject> m_objMoneyBundleDown = new List<GameObject>();

	/// <summary>
	/// Length of one transfer in seconds. It starts at 2.85 and is overwritten by SceneMoneyDelay
	/// on each InitSceneMoney. The hide callbacks read it as is, MoneyUpdate reads it minus 0.8 and
	/// SceneMoneyUpdate minus 0.1.
	/// </summary>
	float fAniTotalTime = 2.85f;
	/// <summary>
	/// Delay before SkipMoneyBundle hides the seat's up set and plays the gold and cash effects.
	/// </summary>
	float fGoalSceneAni = 1.2f;
	/// <summary>
	/// Timer and flag for the center scene money text; InitSceneMoney resets them and
	/// SceneMoneyUpdate advances and clears them.
	/// </summary>
	float fSceneAniTime;
	bool bSceneMoneyAni;

	/// <summary>
	/// Pending label count-ups; this list is created in Start, so IsAni reports false until then.
	/// </summary>
	List<MoneyAniData> m_listMoneyData;

	/// <summary>
	/// Keyed by seat position. None has up and down animators but no text or bundle entries, so
	/// indexing the text or bundle maps with None throws KeyNotFoundException.
	/// </summary>
	public Dictionary<FM_MoneyPos,Animator> m_dicMoneyUp;
	public Dictionary<FM_MoneyPos,Animator> m_dicMoneyDown;
	public Dictionary<FM_MoneyPos,UILabel> m_dicMoneyUpText;
	public Dictionary<FM_MoneyPos,UILabel> m_dicMoneyDownText;

	public Dictionary<FM_MoneyPos,GameObject> m_dicMoneyUpBundle;
	public Dictionary<FM_MoneyPos,GameObject> m_dicMoneyDownBundle;

	/// <summary>
	/// Transfer shape PayMoneyMulty picks to decide how the summed amount is split per recipient.
	/// </summary>
	FM_MultyMoneyProcess m_multyType;
	
	// Use this for initialization
	void Start () {
        //대회 일 때. CPoint 스프라이트명 교체
        if (MBGlobal.Instance().IsCompetition)
        {
            //중앙 머니
            for (int i = 0; i < m_objMoneyAlllist.Count; i++)
            {
                // In competition mode every child sprite name has its "_money_" part replaced by
                // "_cpoint_", first on each center set, before any set is shown.
                UISprite[] sprList = m_objMoneyAlllist[i].transform.GetComponentsInChildren<UISprite>();


                for (int j = 0; j < sprList.Length; j++)
                {
                    sprList[j].spriteName = sprList[j].spriteName.Replace("_money_", "_cpoint_");
                }
            }
        }
        
        //대회일 때, CPoint 스프라이트명 교체
        if (MBGlobal.Instance().IsCompetition)
        {
            //중앙 머니
            UISprite[] sprUpList = m_objMoneyUp[0].transform.GetComponentsInChildren<UISprite>();

            //up_money 스프라이트 CPoint 변경
            for (int i = 0; i < sprUpList.Length; i++)
            {
                // Only slot 0 of the up and down lists, the None slot, is renamed here; the seat
                // slots keep their sprite names.
                sprUpList[i].spriteName = sprUpList[i].spriteName.Replace("_money_", "_cpoint_");
            }

            //down_money 스프라이트 CPoint 변경
            UISprite[] sprDownList = m_objMoneyDown[0].transform.GetComponentsInChildren<UISprite>();

            for (int i = 0; i < sprDownList.Length; i++)
            {
                sprDownList[i].spriteName = sprDownList[i].spriteName.Replace("_money_", "_cpoint_");
            }
        }


		// The Pay methods index these maps, so they must not run before Start has built them.
		m_dicMoneyUp = new Dictionary<FM_MoneyPos, Animator> ();
		m_dicMoneyDown = new Dictionary<FM_MoneyPos, Animator> ();
		m_dicMoneyUpText = new Dictionary<FM_MoneyPos, UILabel> ();
		m_dicMoneyDownText = new Dictionary<FM_MoneyPos, UILabel> ();
		m_dicMoneyUpBundle = new Dictionary<FM_MoneyPos, GameObject> ();
		m_dicMoneyDownBundle = new Dictionary<FM_MoneyPos, GameObject> ();

		m_listMoneyData = new List<MoneyAniData>();

		// Center sets start hidden with their animators disabled; each transfer re-enables only
		// one of them.
		for(int i=0;i<m_objMoneyAlllist.Count;i++)
		{
			m_objMoneyAlllist[i].enabled = false;
			m_objMoneyAlllist[i].gameObject.SetActive(false);
		}

		// Slot i of each serialized list maps to a fixed position: 0 None, 1 LeftUp, 2 LeftDown, 3
		// RightUp, 4 RightDown. The up and down lists need at least five entries, and the text and
		// bundle lists need five with index 0 left unread.
		for(int i=0;i<5;i++)
		{
			switch(i)
			{
			case 0:	
				// None gets only animators; index 0 of the text and bundle lists is never
				// registered.
				m_dicMoneyUp.Add(FM_MoneyPos.None,m_objMoneyUp[i]);
				m_dicMoneyDown.Add(FM_MoneyPos.None,m_objMoneyDown[i]);
				break;
			case 1:
				m_dicMoneyUp.Add(FM_MoneyPos.LeftUp,m_objMoneyUp[i]);
				m_dicMoneyDown.Add(FM_MoneyPos.LeftUp,m_objMoneyDown[i]);
				m_dicMoneyUpText.Add(FM_MoneyPos.LeftUp,m_objMoneyUpText[i]);
				m_dicMoneyDownText.Add(FM_MoneyPos.LeftUp,m_objMoneyDownText[i]);
				m_dicMoneyUpBundle.Add(FM_MoneyPos.LeftUp,m_objMoneyBundleUp[i]);
				m_dicMoneyDownBundle.Add(FM_MoneyPos.LeftUp,m_objMoneyBundleDown[i]);
				break;
			case 2:
				m_dicMoneyUp.Add(FM_MoneyPos.LeftDown,m_objMoneyUp[i]);
				m_dicMoneyDown.Add(FM_MoneyPos.LeftDown,m_objMoneyDown[i]);
				m_dicMoneyUpText.Add(FM_MoneyPos.LeftDown,m_objMoneyUpText[i]);
				m_dicMoneyDownText.Add(FM_MoneyPos.LeftDown,m_objMoneyDownText[i]);
				m_dicMoneyUpBundle.Add(FM_MoneyPos.LeftDown,m_objMoneyBundleUp[i]);
				m_dicMoneyDownBundle.Add(FM_MoneyPos.LeftDown,m_objMoneyBundleDown[i]);
				break;
			case 3:
				m_dicMoneyUp.Add(FM_MoneyPos.RightUp,m_objMoneyUp[i]);
				m_dicMoneyDown.Add(FM_MoneyPos.RightUp,m_objMoneyDown[i]);
				m_dicMoneyUpText.Add(FM_MoneyPos.RightUp,m_objMoneyUpText[i]);
				m_dicMoneyDownText.Add(FM_MoneyPos.RightUp,m_objMoneyDownText[i]);
				m_dicMoneyUpBundle.Add(FM_MoneyPos.RightUp,m_objMoneyBundleUp[i]);
				m_dicMoneyDownBundle.Add(FM_MoneyPos.RightUp,m_objMoneyBundleDown[i]);
				break;
			case 4:
				m_dicMoneyUp.Add(FM_MoneyPos.RightDown,m_objMoneyUp[i]);
				m_dicMoneyDown.Add(FM_MoneyPos.RightDown,m_objMoneyDown[i]);
				m_dicMoneyUpText.Add(FM_MoneyPos.RightDown,m_objMoneyUpText[i]);
				m_dicMoneyDownText.Add(FM_MoneyPos.RightDown,m_objMoneyDownText[i]);
				m_dicMoneyUpBundle.Add(FM_MoneyPos.RightDown,m_objMoneyBundleUp[i]);
				m_dicMoneyDownBundle.Add(FM_MoneyPos.RightDown,m_objMoneyBundleDown[i]);
				break;
			}
		}

		// All seat sets and bundles start hidden; the transfer methods turn on only the ones they
		// use.
		foreach(var iter in m_dicMoneyUp)
		{
			m_dicMoneyUp[iter.Key].gameObject.SetActive(false);
		}
		foreach(var iter in m_dicMoneyDown)
		{
			m_dicMoneyDown[iter.Key].gameObject.SetActive(false);
		}

		foreach(var iter in m_dicMoneyUpBundle)
		{
			m_dicMoneyUpBundle[iter.Key].gameObject.SetActive(false);
		}
		foreach(var iter in m_dicMoneyDownBundle)
		{
			m_dicMoneyDownBundle[iter.Key].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the payer's own up set counting from 0 to dMoney and credits dMoney to both the
	/// chessman's total and cash at once. After fGoalSceneAni it hides the set and plays the seat's
	/// gold and cash effects. The payer's position must not be None, because the up text map has no
	/// None key.
	/// </summary>
	public void SkipMoneyBundle(MB_CHESSMAN eFrom, double dMoney)
	{
        foreach (var iter in m_dicMoneyUpBundle)
        {
            m_dicMoneyUpBundle[iter.Key].gameObject.SetActive(false);
        }
        for (int i = 0; i < m_objMoneyAlllist.Count; i++)
        {
            m_objMoneyAlllist[i].enabled = false;
            m_objMoneyAlllist[i].gameObject.SetActive(false);
        }

		FM_MoneyPos m_eFromMoneyPos = MBChessManManager.Instance().GetChessManByOrder(eFrom).obj_UserInfo.m_eMoneyPos;

        m_dicMoneyUp[m_eFromMoneyPos].gameObject.SetActive(true);

		m_dAddMoney = dMoney;


        MBChessMan curChessman = MBChessManManager.Instance().GetChessManByOrder(eFrom);

		MoneyAniData eAniData = new MoneyAniData();
		eAniData.fTime = 0.0f;
        m_dicMoneyUpText[m_eFromMoneyPos].text = "0";
		eAniData.labelMoney = m_dicMoneyUpText[m_eFromMoneyPos];
		eAniData.dCurrentMoney = m_dAddMoney;
		eAniData.bAni = true;
		// The entry is appended without clearing earlier ones, and fAniTotalTime is not reset
		// here, so the ramp uses whatever length the last InitSceneMoney left (2.85 s if none
		// ran).
		m_listMoneyData.Add(eAniData);

		// Money is credited immediately and the delayed callback only plays effects; for example,
		// total 100, cash 40 and dMoney 10 become 110 and 50.
		curChessman.SetMoneyData(dMoney + curChessman.GetMoneyTotal(), dMoney + curChessman.GetMoneyCash());


		// 베팅칩이 올라가다 두개로 분리되고 배팅머니 & 터진 돈이 별도로 이동 하는 이펙트
		MBGlobal.Instance().DelayFunc(fGoalSceneAni,()=>
			{	

                m_dicMoneyUp[m_eFromMoneyPos].gameObject.SetActive(false);
				//현재 칩맨 
				curChessman.obj_UserInfo.SetGoldEffect(dMoney);

				curChessman.CashMoneyAni(true, true);

			});
	}

	/// <summary>
	/// Picks the center effect delay and the transfer length from the amount's tier and passes the
	/// delay to the game scene. Example: 30,000,000 is tier "2", so the delay is 1.5 s and
	/// fAniTotalTime becomes 2.3 s.
	/// </summary>
	public void SceneMoneyDelay(double dMoney)
	{
		string aniType = GetMoneyToAniType(dMoney);

		float fDelay = 0.0f;
		
		switch(aniType)
		{
		case "1":
			fDelay = 1.1f;
        	fAniTotalTime = 2.0f;
			break;
		case "2":
			fDelay = 1.5f;
			fAniTotalTime = 2.3f;
			break;
		case "3":
		case "4":
			fDelay = 2.0f;
			fAniTotalTime = 2.8f;
			break;
		// Not reached, because GetMoneyToAniType returns only "1" to "4"; this branch would pass a
		// 0 delay and keep the previous fAniTotalTime.
		default:
			break;
		}

		MBGamePlayManager.Instance().m_SceneGame.SetMoneyEffectDelay (fDelay);
	}

	/// <summary>
	/// Restarts the scene text timer and sets fAniTotalTime; callers run it before scheduling their
	/// hide callback so that callback uses the new length.
	/// </summary>
	public void InitSceneMoney(double dMoney)
	{
		fSceneAniTime = 0.0f;
		bSceneMoneyAni = true;

		SceneMoneyDelay(dMoney);
	}

	/// <summary>
	/// Maps an amount to an animator trigger name. Amounts up to 9,990,000 map to "1", up to
	/// 49,990,000 to "2", up to 499,990,000 to "3", and anything larger to "4". Zero and negative
	/// amounts fall into "1".
	/// </summary>
	public string GetMoneyToAniType(double dMoney)
	{
		string aniType = string.Empty;
		if(dMoney <= 9990000.0)
		{
			aniType = "1";
		}
		else if(dMoney <= 49990000.0)
		{
			aniType = "2";
		}
		else if(dMoney <= 499990000.0)
		{
			aniType = "3";
		}
		else if(dMoney <= 999990000.0)
		{
			aniType = "4";
		}
		else if(dMoney <= 4999900000.0)
		{
			aniType = "4";
		}
		else if(dMoney <= 99999900000.0)
		{
			aniType = "4";
		}
		else
		{
			aniType = "4";
		}

		return aniType;
	}

	/// <summary>
	/// Turns the tier into an index into m_objMoneyAlllist, from "1" to 0 through "4" to 3, so that
	/// list needs at least four entries.
	/// </summary>
	public int GetCenterMoneyArr(double dMoney)
	{
		int nResult = 0;
		string aniType = GetMoneyToAniType(dMoney);

		switch(aniType)
		{
		case "1":
			nResult = 0;
			break;
		case "2":
			nResult = 1;
			break;
		case "3":
			nResult = 2;
			break;
		case "4":
			nResult = 3;
			break;
		default:
			nResult = 3;
			break;
		}

		return nResult;
	}

	/// <summary>
	/// Pays several chessmen from the None slot. The None down set plays the tier of dTotalMoney,
	/// while each recipient's up set and label use its own eToMoney[i], so eToMoney must be at
	/// least as long as eToArr and in the same order. No balance changes here, and passing isFinish
	/// as false skips the end-of-action report.
	/// </summary>
	public void PayMoneyMultyFromBank(List<MB_CHESSMAN> eToArr, double dTotalMoney, List<double> eToMoney, bool isFinish = true)
	{

        foreach (var iter in m_dicMoneyUp)
        {
            m_dicMoneyUp[iter.Key].gameObject.SetActive(false);
        }
        foreach (var iter in m_dicMoneyDown)
        {
            m_dicMoneyDown[iter.Key].gameObject.SetActive(false);
        }

        // Bundles are shown for every seat, while the up and down sets are turned on only where
        // money moves.
        foreach (var iter in m_dicMoneyUpBundle)
        {
            m_dicMoneyUpBundle[iter.Key].gameObject.SetActive(true);
        }
        foreach (var iter in m_dicMoneyDownBundle)
        {
            m_dicMoneyDownBundle[iter.Key].gameObject.SetActive(true);
        }

        for(int i = 0; i < m_objMoneyAlllist.Count;i++ )
		{
            m_objMoneyAlllist[i].enabled = false;
            m_objMoneyAlllist[i].gameObject.SetActive(false);
		}

        m_multyType = FM_MultyMoneyProcess.OneToAll;

		// Leftover count-ups from a previous transfer are dropped so this one's labels start
		// clean.
		if(m_listMoneyData.Count > 0)
		{
			m_listMoneyData.Clear();
		}

		List<FM_MoneyPos> eFromPoslist = new List<FM_MoneyPos>();
		List<FM_MoneyPos> eToPoslist = new List<FM_MoneyPos>();

        //뱅크에서 출발하고 칩맨은 뭐든 각각 받는다.
		FM_MoneyPos ePos = FM_MoneyPos.None;

		eFromPoslist.Add(ePos);

        //출발지 머니셋 활성화
		m_dicMoneyDown[ePos].gameObject.SetActive(true);
        //떨어지는 머니셋 타입에 맞게 트리거
        m_dicMoneyDown[ePos].SetTrigger (GetMoneyToAniType(dTotalMoney));

        //총돈에 대한 값. 총 돈에 맞게 중앙에서 비쥬얼라이징
        m_dAddMoney = dTotalMoney;

		// This runs before the hide callback is scheduled, so fAniTotalTime already matches the
		// tier of dTotalMoney when that callback is set up.
		InitSceneMoney (m_dAddMoney);

		for(int i =0;i<eToArr.Count;i++)
		{
			MBChessMan tempChess = MBChessManManager.Instance().GetChessManByOrder(eToArr[i]);
			FM_MoneyPos field = tempChess.obj_UserInfo.m_eMoneyPos;

			eToPoslist.Add(field);

            //TO 머니 텍스트 0으로 설정
			m_dicMoneyUpText[field].text = "0";

            //TO 머니셋 활성화
			m_dicMoneyUp[field].gameObject.SetActive(true);

			double dMoney = 0.0f;

			dMoney = eToMoney[i];

            //받는 금액에 맞게 TO 머니셋 트리거
			m_dicMoneyUp[field].SetTrigger(GetMoneyToAniType(dMoney));


			// Each recipient gets its own entry; the None side has no label, so it gets no entry.
			MoneyAniData eAniData = new MoneyAniData();
			eAniData.fTime = 0.0f;
            //시작 딜레이 없음
			eAniData.fStartTime = 0.0f;
			eAniData.labelMoney = m_dicMoneyUpText[field];
			eAniData.dCurrentMoney = dMoney;
            //bAni는 트루가 기본
			eAniData.bAni = true;
			m_listMoneyData.Add (eAniData);
		}

		// The move sound is delayed to play 0.8 s after the drop sound.
		MBSoundManager.Instance().PlayOneEffect("money_down");
		MBGlobal.Instance().DelayFunc(0.8f, () =>
			{
				MBSoundManager.Instance().PlayOneEffect("money_move");
			});

		//중간 돈셋은 딜레이 없이 바로 출현
		int nCenterIdx = GetCenterMoneyArr(m_dAddMoney);

		// The center set is chosen by the total, not by any one recipient's share.
		m_objMoneyAlllist[nCenterIdx].enabled = true;
		m_objMoneyAlllist[nCenterIdx].gameObject.SetActive(true);

		// The callback captures the local position lists and the center index, so it hides exactly
		// the sets this call turned on.
		MBGlobal.Instance().DelayFunc (fAniTotalTime, ()=>
			{
                //출발 테이블 머니 끄기
				for(int i=0;i<eFromPoslist.Count;i++)
				{
					m_dicMoneyDown[eFromPoslist[i]].gameObject.SetActive(false);
				}

                //도착 테이블 머니 끄기
				for(int i=0;i<eToPoslist.Count;i++)
				{
					m_dicMoneyUp[eToPoslist[i]].gameObject.SetActive(false);
				}

                //중간 머니 끄기
				m_objMoneyAlllist[nCenterIdx].enabled = false;
				m_objMoneyAlllist[nCenterIdx].gameObject.SetActive(false);
				
				//100M 이상의 돈을 송금할 경우 돈송금 후 은행 업적 팝업을 띄우기 위해 액션을 억제한다.
				if(isFinish && MBGamePlayManager.Instance().GetActionState() != MB_ACTION_STATE.INGAMEMSSION)
				{
					// In the SHOW_BONDCARD state only bTransferActionFinished is set to true.
					// Otherwise the flag is cleared and ActionFinish(NONE) is called right away.
					if (MBGamePlayManager.Instance ().e_GameState == MB_GAME_STATE.SHOW_BONDCARD) {
						MBGamePlayManager.Instance ().bTransferActionFinished = true;
					} else {
						MBGamePlayManager.Instance ().bTransferActionFinished = false;
						MBGamePlayManager.Instance ().ActionFinish (MB_GAME_ACTION.NONE);
					}
			}

			});
	}
	//------------------------------------------------
	// 한명 Lose -> 2명
	// 2명   Lose -> 1명
	// n명   Lose -> 1명  from 은행
	public void PayMoneyMulty(List<MB_CHESSMAN> eFromArr, List<MB_CHESSMAN> eToArr, double dTotalMoney)
	{
		// Moves money from one or more chessmen to one or more others through the center pile. The
		// payers' shares are summed into dFromTotalMoney, which sets m_dAddMoney, the scene timing
		// and the center set, and is then split among recipients by m_multyType. Apart from
		// zeroing a used MissionMoney, no balances change.
		Debug.Log ("### PayMoneyMulty");
		//칩맨들에서 날라가는 돈
		//from
		foreach(var iter in m_dicMoneyUp)
		{
			m_dicMoneyUp[iter.Key].gameObject.SetActive(false);
		}
		foreach(var iter in m_dicMoneyDown)
		{
			m_dicMoneyDown[iter.Key].gameObject.SetActive(false);
		}

		foreach(var iter in m_dicMoneyUpBundle)
		{
			m_dicMoneyUpBundle[iter.Key].gameObject.SetActive(true);
		}
		foreach(var iter in m_dicMoneyDownBundle)
		{
			m_dicMoneyDownBundle[iter.Key].gameObject.SetActive(true);
		}


		for(int i = 0;i < m_objMoneyAlllist.Count;i++ )
		{
			m_objMoneyAlllist[i].enabled = false;
			m_objMoneyAlllist[i].gameObject.SetActive(false);
		}



		// Two or more on both sides gives AllToAll, and two or more payers gives AllToOne.
		// Anything else, including one-to-one, is OneToAll.
		if(eFromArr.Count > 1 && eToArr.Count > 1)
		{
			m_multyType = FM_MultyMoneyProcess.AllToAll;
		}
		else if(eFromArr.Count > 1)
		{
			m_multyType = FM_MultyMoneyProcess.AllToOne;
		}
		else
		{
			m_multyType = FM_MultyMoneyProcess.OneToAll;
		}

		if(m_listMoneyData.Count > 0)
		{
			m_listMoneyData.Clear();
		}

		List<FM_MoneyPos> eFromPoslist = new List<FM_MoneyPos>();
		List<FM_MoneyPos> eToPoslist = new List<FM_MoneyPos>();
		
		double dFromTotalMoney = 0.0f;
		//from
		for(int i = 0;i < eFromArr.Count; i++)
		{
			MBChessMan tempChess = MBChessManManager.Instance().GetChessManByOrder(eFromArr[i]);
			FM_MoneyPos field = tempChess.obj_UserInfo.m_eMoneyPos;

			eFromPoslist.Add(field);

			m_dicMoneyDown[field].gameObject.SetActive(true);

			double dMoney = 0.0f;

			// Each payer gives the smaller of its cash and dTotalMoney. When dTotalMoney is 0 and
			// the payer has MissionMoney, that amount is paid instead. Example: dTotalMoney
			// 10,000,000 with payers holding 4,000,000 and 20,000,000 sums to 14,000,000.
			if(tempChess.GetMoneyCash() < dTotalMoney)
			{
				dMoney = tempChess.GetMoneyCash();
				dFromTotalMoney += tempChess.GetMoneyCash();
			}
			else if(tempChess.MissionMoney > 0 && dTotalMoney == 0)
			{
				dMoney = tempChess.MissionMoney;
				dFromTotalMoney += tempChess.MissionMoney;
				// MissionMoney is reset at once, so a later call pays it only if it has been set
				// again.
				tempChess.MissionMoney = 0;
			}
			else
			{
				dMoney = dTotalMoney;
				dFromTotalMoney+= dTotalMoney;
			}

			// Each payer's down set plays the tier of its own share, not of the total.
			string aniType = GetMoneyToAniType(dMoney);
			m_dicMoneyDown[field].SetTrigger(aniType);

			MoneyAniData eAniData = new MoneyAniData();
			eAniData.fTime = 0.0f;
			eAniData.fStartTime = 0.0f;
			m_dicMoneyDownText[field].text = "0";
			eAniData.labelMoney = m_dicMoneyDownText[field];
			eAniData.dCurrentMoney = dMoney;
			eAniData.bAni = true;
			m_listMoneyData.Add (eAniData);
		}

		// The scene text and center set show the sum actually taken, which is less than payers
		// times dTotalMoney when a payer lacks the cash.
		m_dAddMoney = dFromTotalMoney;

		//초기 - 이펙트 요청
		InitSceneMoney (m_dAddMoney);

		for(int i = 0;i < eToArr.Count; i++)
		{
			MBChessMan tempChess = MBChessManManager.Instance().GetChessManByOrder(eToArr[i]);
			FM_MoneyPos field = tempChess.obj_UserInfo.m_eMoneyPos;

			eToPoslist.Add(field);

			m_dicMoneyUpText[field].text = "0";

			m_dicMoneyUp[field].gameObject.SetActive(true);

			double dMoney = 0.0f;

			// AllToAll and OneToAll split equally, so 14,000,000 over two recipients counts each
			// label to 7,000,000. AllToOne has at most one recipient, who gets the whole sum. An
			// empty eToArr skips this loop, so no division by zero happens.
			switch(m_multyType)
			{
			case FM_MultyMoneyProcess.AllToAll:
				dMoney = dFromTotalMoney / eToArr.Count;
				break;
			case FM_MultyMoneyProcess.AllToOne:
				dMoney = dFromTotalMoney;
				break;
			case FM_MultyMoneyProcess.OneToAll:
				dMoney = dFromTotalMoney / eToArr.Count;
				break;
			}

			string aniType = GetMoneyToAniType(dMoney);
			m_dicMoneyUp[field].SetTrigger(aniType);

			MoneyAniData eAniData = new MoneyAniData();
			eAniData.fTime = 0.0f;
			eAniData.fStartTime = 0.0f;
			eAniData.labelMoney = m_dicMoneyUpText[field];
			eAniData.dCurrentMoney = dMoney;
			eAniData.bAni = true;
			m_listMoneyData.Add (eAniData);
		}

		MBSoundManager.Instance().PlayOneEffect("money_down");
		MBGlobal.Instance().DelayFunc(0.8f, () =>
			{
				MBSoundManager.Instance().PlayOneEffect("money_move");
			});

		//중간 돈셋은 딜레이 없이 바로 출현
		int nCenterIdx = GetCenterMoneyArr(m_dAddMoney);

		m_objMoneyAlllist[nCenterIdx].enabled = true;
		m_objMoneyAlllist[nCenterIdx].gameObject.SetActive(true);

		// Same cleanup as the bank version, except the finish is always reported because this
		// method has no isFinish switch.
		MBGlobal.Instance().DelayFunc (fAniTotalTime, ()=>
			{
				for(int i=0;i<eFromPoslist.Count;i++)
				{
					m_dicMoneyDown[eFromPoslist[i]].gameObject.SetActive(false);
				}

				for(int i=0;i<eToPoslist.Count;i++)
				{
					m_dicMoneyUp[eToPoslist[i]].gameObject.SetActive(false);
				}

				m_objMoneyAlllist[nCenterIdx].enabled = false;
				m_objMoneyAlllist[nCenterIdx].gameObject.SetActive(false);

				if(MBGamePlayManager.Instance().GetActionState() != MB_ACTION_STATE.INGAMEMSSION)
				{
					if (MBGamePlayManager.Instance ().e_GameState == MB_GAME_STATE.SHOW_BONDCARD) {
						MBGamePlayManager.Instance ().bTransferActionFinished = true;
					} else {
						MBGamePlayManager.Instance ().bTransferActionFinished = false;
						MBGamePlayManager.Instance ().ActionFinish (MB_GAME_ACTION.NONE);
					}
		}
					
			});
	}

	public void PayMoney(MB_CHESSMAN eFrom, MB_CHESSMAN eTo, double dMoney)
	{
		// Single transfer. MB_CHESSMAN.NULL on either side maps to FM_MoneyPos.None, the slot
		// PayMoneyMultyFromBank starts from. The down and up sets both play the tier of dMoney.
		Debug.Log ("### PayMoney");
		string aniType = GetMoneyToAniType(dMoney);

		if(m_listMoneyData.Count > 0)
		{
			m_listMoneyData.Clear();
		}

		m_dAddMoney = dMoney;

		// Called before the hide callback is scheduled with fAniTotalTime, so that callback uses
		// the length for this amount.
		InitSceneMoney (m_dAddMoney);

		foreach(var iter in m_dicMoneyUp)
		{
			m_dicMoneyUp[iter.Key].gameObject.SetActive(false);
		}
		foreach(var iter in m_dicMoneyDown)
		{
			m_dicMoneyDown[iter.Key].gameObject.SetActive(false);
		}

		foreach(var iter in m_dicMoneyUpBundle)
		{
			m_dicMoneyUpBundle[iter.Key].gameObject.SetActive(true);
		}
		foreach(var iter in m_dicMoneyDownBundle)
		{
			m_dicMoneyDownBundle[iter.Key].gameObject.SetActive(true);
		}

		for(int i = 0; i < m_objMoneyAlllist.Count; i++)
		{
			m_objMoneyAlllist[i].enabled = false;
			m_objMoneyAlllist[i].gameObject.SetActive(false);
		}

		if(eFrom != MB_CHESSMAN.NULL)
		{
			m_eFromPos = MBChessManManager.Instance().GetChessManByOrder(eFrom).obj_UserInfo.m_eMoneyPos;
			
			m_dicMoneyDown[m_eFromPos].gameObject.SetActive(true);
			m_dicMoneyDown[m_eFromPos].SetTrigger (aniType);
		}
		else
		{
			m_eFromPos = FM_MoneyPos.None;

			m_dicMoneyDown[m_eFromPos].gameObject.SetActive(true);
			m_dicMoneyDown[m_eFromPos].SetTrigger (aniType);
		}

		if(eTo != MB_CHESSMAN.NULL)
		{
			m_eToPos = MBChessManManager.Instance().GetChessManByOrder(eTo).obj_UserInfo.m_eMoneyPos;
			
			m_dicMoneyUp[m_eToPos].gameObject.SetActive(true);
			m_dicMoneyUp[m_eToPos].SetTrigger (aniType);
		}
		else
		{
			m_eToPos = FM_MoneyPos.None;
			
			m_dicMoneyUp[m_eToPos].gameObject.SetActive(true);
			m_dicMoneyUp[m_eToPos].SetTrigger (aniType);
		}
	
		int nCenterIdx = GetCenterMoneyArr(m_dAddMoney);

		m_objMoneyAlllist[nCenterIdx].enabled = true;
		m_objMoneyAlllist[nCenterIdx].gameObject.SetActive(true);

		// None has no text label, so count-up entries are added only for real seats; a transfer
		// from None to a seat counts only the recipient's label.
		if(m_eFromPos != FM_MoneyPos.None)
		{
			MoneyAniData eAniData = new MoneyAniData();
			eAniData.fTime = 0.0f;
			eAniData.fStartTime = 0.0f;
			m_dicMoneyDownText[m_eFromPos].text = "0";
			eAniData.labelMoney = m_dicMoneyDownText[m_eFromPos];
			eAniData.dCurrentMoney = m_dAddMoney;
			eAniData.bAni = true;
			m_listMoneyData.Add (eAniData);
		}

		if(m_eToPos != FM_MoneyPos.None)
		{
			m_dicMoneyUpText[m_eToPos].text = "0";

			MoneyAniData eAniData = new MoneyAniData();
			eAniData.fTime = 0.0f;
			eAniData.fStartTime = 0.0f;
			eAniData.labelMoney = m_dicMoneyUpText[m_eToPos];
			eAniData.dCurrentMoney = m_dAddMoney;
			eAniData.bAni = true;
			m_listMoneyData.Add (eAniData);
		}

		MBSoundManager.Instance().PlayOneEffect("money_down", false, null, 2.0f);
		MBGlobal.Instance().DelayFunc(0.8f, () =>
			{
				MBSoundManager.Instance().PlayOneEffect("money_move", false, null, 2.0f);
			});


		// This callback reads m_eFromPos and m_eToPos when it fires, not when it is scheduled.
		MBGlobal.Instance().DelayFunc (fAniTotalTime, ()=>
			{
				m_dicMoneyDown[m_eFromPos].gameObject.SetActive(false);
				m_dicMoneyUp[m_eToPos].gameObject.SetActive(false);
				m_objMoneyAlllist[nCenterIdx].enabled = false;
				m_objMoneyAlllist[nCenterIdx].gameObject.SetActive(false);

				if(MBGamePlayManager.Instance().GetActionState() != MB_ACTION_STATE.INGAMEMSSION)
				{
					if (MBGamePlayManager.Instance ().e_GameState == MB_GAME_STATE.SHOW_BONDCARD) {
						MBGamePlayManager.Instance ().bTransferActionFinished = true;
					} else {
						MBGamePlayManager.Instance ().bTransferActionFinished = false;
						MBGamePlayManager.Instance ().ActionFinish (MB_GAME_ACTION.NONE);
					}
				}
			});
	}

	/// <summary>
	/// Reports whether any count-up entries remain, and reports false before Start creates the
	/// list.
	/// </summary>
	public bool IsAni()
	{
		bool bResult = false;
		if(m_listMoneyData != null
		   && m_listMoneyData.Count > 0)
		{
			bResult = true;
		}

		return bResult;
	}

	//체크 리스트 -> 애니 끝난 정보 삭제
	public void EndCheckList()
	{
		// Walks backwards so that RemoveAt does not shift entries that have not been checked yet.
		for(int i = m_listMoneyData.Count - 1;i>=0;i--)
		{
			if(!m_listMoneyData[i].bAni)
			{
				m_listMoneyData.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Each frame keeps the scene money text visible, showing m_dAddMoney, and hides it 0.1 s
	/// before fAniTotalTime; with 2.8 s that happens at 2.7 s.
	/// </summary>
	public void SceneMoneyUpdate()
	{
		fSceneAniTime += Time.deltaTime;

		MBGamePlayManager.Instance().m_SceneGame.SetMoneyTextVisible (true);
		MBGamePlayManager.Instance().m_SceneGame.SetMoneyTextNew (m_dAddMoney);

		if (fSceneAniTime >= fAniTotalTime - 0.1f) 
		{
			bSceneMoneyAni = false;
			MBGamePlayManager.Instance().m_SceneGame.SetMoneyTextVisible (false);
		}


	}

	public void MoneyUpdate()
	{
		for(int i = 0; i < m_listMoneyData.Count; i++)
		{
			m_listMoneyData[i].fTime += Time.deltaTime;

			float fStartTime = m_listMoneyData[i].fStartTime;
			float fCurrentTime = m_listMoneyData[i].fTime;

			if(fCurrentTime > fStartTime)
			{
				// The count-up lasts fAniTotalTime minus 0.8 s. Example: with 2.3 s the ramp lasts
				// 1.5 s, so at 0.75 s a 7,000,000 entry shows 3,500,000.
				float fTotalTime = fAniTotalTime - 0.8f;

				double dCurrentGold = m_listMoneyData[i].dCurrentMoney * (fCurrentTime / fTotalTime);

				//현재 시간이 전체 시간 보다 지나면
				if(fCurrentTime >= fTotalTime)
				{
					// The last frame writes the exact amount, since the scaled value can pass it
					// by up to one frame's worth.
					dCurrentGold = m_listMoneyData[i].dCurrentMoney;
					m_listMoneyData[i].bAni = false;
				}

				SetGoldUpDownAni(m_listMoneyData[i].labelMoney, dCurrentGold);

				// Finished entries are removed inside this loop, so the list can shrink while it
				// is being walked.
				EndCheckList();
			}
		}
	}

	public void SetGoldUpDownAni(UILabel label, double dMoney)
	{	
		// Formatting comes from MBUtil.GetMoneyStringTwoLayer; this method only writes the result
		// to the label.
		string sMoney = MBUtil.GetMoneyStringTwoLayer(dMoney);
		
		label.text = sMoney;
	}


	// Update is called once per frame
	void Update () {
		// The two animations run independently each frame: label count-ups while entries remain,
		// and the scene text while bSceneMoneyAni is set.
		if(IsAni())
		{
			MoneyUpdate();
		}

		if (bSceneMoneyAni == true) 
		{
			SceneMoneyUpdate ();
		}
	}
}
