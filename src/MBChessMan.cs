/*
 * Drives one player's piece on the board. It holds that player's money, dice, sale selection and
 * skill state, moves the piece land by land, raises the pass and arrival events, and runs the
 * piece's balloons, arrows, shadow, effects and portrait camera. Init must run before play,
 * because it creates the sell lists, zeroes the dice and builds the gold-key skill table that
 * PurposeLand, GetArrowPos and ComebackCamera read with the indexer. A move starts in
 * MoveToLandByNumber, which enters the MOVE state; LateUpdate then calls NewUpdateMove each frame,
 * which advances n_LandId one land per hop, calls LandEventPass on forward hops and calls
 * LandEventArrival once the count reaches zero. Money changes go through SetMoneyData followed by
 * CashMoneyAni, and UpdateUserMoney moves the shown figures toward the stored ones, while much of
 * the timing is chained through MBGlobal.DelayFunc callbacks and tween callbacks that name methods
 * of this class as strings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A MonoBehaviour on the piece's own GameObject. Awake takes the Animator from that object, and
/// SetAniState, SetPlayAnimation and ChangeState use it without a null guard, so the object needs
/// one.
/// </summary>
public class MBChessMan: MonoBehaviour
{
	/// <summary>
	/// Per-player card data grouped by nation slot. Because this is a struct held in the
	/// m_popupData field, its methods must be called on that field directly; calling them on a copy
	/// leaves the field unchanged. Start replaces the field with a default value whose array and
	/// dictionary are null until InitNation runs.
	/// </summary>
	public struct UserPopuprInfoData
	{
		public int[] nNationIdArr;
		public Dictionary<int, List<UserCardInfoData>> dicUserNationData;

		/// <summary>
		/// Creates an id array of nNationCnt zeros and one empty card list per slot, keyed 0 to
		/// nNationCnt-1, so 3 gives keys 0, 1 and 2. Calling it again discards every card added
		/// before.
		/// </summary>
		public void InitNation(int nNationCnt)
		{
			nNationIdArr = new int[nNationCnt];
			dicUserNationData = new Dictionary<int, List<UserCardInfoData>>();

			for(int i=0; i<nNationCnt; i++)
			{
				dicUserNationData.Add(i, new List<UserCardInfoData>());
			}
		}
		/// <summary>
		/// Appends a card to slot _nIdx. The slot must already exist from InitNation, otherwise the
		/// dictionary indexer throws; a repeated id is kept as a separate entry.
		/// </summary>
		public void AddNationData(int _nIdx, int _nId, int _nGrade, int _Lv, double _dPrice)
		{
			UserCardInfoData _card;
			
			_card = new UserCardInfoData();
			_card.nId = _nId;
			_card.nGrade = _nGrade;
			_card.nLv = _Lv;
			_card.dPrice = _dPrice;
			
			dicUserNationData[_nIdx].Add(_card);
		}
		/// <summary>
		/// Stores the caller's array reference in place of the one from InitNation; its length need
		/// not match the number of card slots.
		/// </summary>
		public void SetNationArr(int[] _nNationIdArr)
		{
			nNationIdArr = _nNationIdArr;
		}
	}

	public enum RandomFreePassState
	{
		NoHave = 0,
		Possible,
		OverMoney
	}
	
	public enum GoldKeyFreePassState
	{
		NoHave = 0,
		Possible
	}

	public struct UserCardInfoData
	{
		public int nId;
		public int nGrade;
		public int nLv;
		public double dPrice;
	}

	public class ComResultData
	{
		public int nRank;				/** 라운드에서 차지하는 순위 */
		public int nWinPoint;			/** 마지막 게임시 점수 */
		public int nAddWinPoint;		/** 라운드 시작 승점 + winPoint. 최종승점 */
		public int nAddExp;				/** 경험치 */
		public int nBonusExp;			/** 보너스 경험치 */
		public int nAddTrophy;			/** 트로피증감 */
		public int nBonusTrophy; 		/** 보너스 트로피 */
		public eGAME_RESULT_TYPE eResultType;
	}

	public GoldKeyFreePassState eGoldKeyFreePassState = GoldKeyFreePassState.NoHave;
	public RandomFreePassState eRandomFreePassState = RandomFreePassState.NoHave;

	public ComResultData m_comResultData = null;

	/// <summary>
	/// Builds a new ComResultData on every call instead of updating the old one, so a reference
	/// taken earlier from GetComResultData keeps the earlier values. The field stays null until the
	/// first call.
	/// </summary>
	public void SetComResultData (int _nRank, int _nWinPoint, int _nAddWinPoint, int _nAddExp, int _nBonusExp, int _nAddTrophy, int _nBonusTrophy
		                                 , eGAME_RESULT_TYPE _eResultType)
	{
		m_comResultData = new ComResultData();
		m_comResultData.nRank = _nRank;
		m_comResultData.nWinPoint = _nWinPoint;
		m_comResultData.nAddWinPoint = _nAddWinPoint;
		m_comResultData.nAddExp = _nAddExp;
		m_comResultData.nBonusExp = _nBonusExp;
		m_comResultData.nAddTrophy = _nAddTrophy;
		m_comResultData.nBonusTrophy = _nBonusTrophy;
		m_comResultData.eResultType = _eResultType;
	}
	public ComResultData GetComResultData ()
	{
		return m_comResultData;
	}

	double resultMoney = 0;

	public void SetResultMoney(double _resultMoney)
	{
		resultMoney = _resultMoney;
	}
	public double GetResultMoney()
	{
		return resultMoney;
	}

	private int m_nFreePassCnt = 0;
	private int m_nBallCnt = 0;
	public int FreePassRemainCnt
	{
		set{m_nFreePassCnt = value;}
		get{return m_nFreePassCnt;}
	}
	
	public int EventBallCnt
	{
		set{m_nBallCnt = value;}
		get{return m_nBallCnt;}
	}
	


	public UserPopuprInfoData m_popupData;

	/// <summary>
	/// Reward counters and a character experience gain, all zero after construction; SetData
	/// overwrites all three together.
	/// </summary>
	public class ResultExp
	{
		public int nRewardRemain;
		public int nRewardTotal;
		public int nCharacterAddExp;

		public ResultExp ()
		{
			nRewardRemain = 0;
			nRewardTotal = 0;
			nCharacterAddExp = 0;
		}

		public void SetData(int _nRewardRemain, int _nRewardTotal, int _nCharacterAddExp)
		{
			nRewardRemain = _nRewardRemain;
			nRewardTotal = _nRewardTotal;
			nCharacterAddExp = _nCharacterAddExp;
		}
	}
	
	/// <summary>
	/// Piece state that LateUpdate reads to decide whether to move, and that many animation and
	/// effect checks read. Init, ChangeState and SetAppearance are the methods that write it.
	/// </summary>
	private MB_CHESSMAN_STATE e_State; public MB_CHESSMAN_STATE e_ChessManState { get { return e_State; } }

	[HideInInspector]
	public int n_LandId;

	public int m_nClickLandId;
	[UnityEngine.HideInInspector]
	public int n_ClickLandId
	{
		set { m_nClickLandId = value; }
		get { return m_nClickLandId; }
	}

	[HideInInspector]
	public int n_LandMoveRemainNum;
	[HideInInspector]
	public GameObject obj_Shadow;

	[HideInInspector]
	private MB_USER_TYPE m_eUserType; public MB_USER_TYPE e_UserType	{get{return m_eUserType;}}
	
	[HideInInspector]
	public string str_Name;

	private bool m_bRunSpeedUp;
	public bool IsRunSpeedUp
	{
		set{m_bRunSpeedUp = value;}
		get{return m_bRunSpeedUp;}
	}

	[HideInInspector]
	public bool bAddFriending;

	/// <summary>
	/// Both balloons are created in Start from the same prefab and are null before it runs, so
	/// RentCostPopup and RestartGameDestroyObj must not be called earlier.
	/// </summary>
	private MoneyBalloon m_moneyBalloon; public MoneyBalloon MoneyBalloon { get { return m_moneyBalloon; } }
	private MoneyBalloon m_salaryBalloon; public MoneyBalloon SalaryBalloon { get { return m_salaryBalloon; } }

	/// <summary>
	/// Screen slot of this player's info panel, computed by InitUserInfoUI. GetUIDirection, the
	/// dice and the user bundle lookups are keyed by it.
	/// </summary>
	private MB_CHESSMAN_USERINFO m_eUserInfoOrder; public MB_CHESSMAN_USERINFO e_UserInfoOrder { get { return m_eUserInfoOrder; } }
	private int m_nUserInfoIndex; public int nUserInfoIndex { get { return m_nUserInfoIndex; } set { m_nUserInfoIndex = value; } }
	public MB_CHESSMAN e_Order {get { return m_eOrder; } set { m_eOrder = value; }}

	public MB_TEAM e_Team { get { return m_eTeam; } }
	
	[HideInInspector]
	public MBGoldKey obj_GoldKey;

	[HideInInspector]
	public MBGameUserInfo obj_UserInfo;
	
	[HideInInspector]
	public int m_nMoveCount;

	/// <summary>
	/// Bankrupt sets this only inside its delayed callback, so IsBankrupt still reports false
	/// during that delay; Init clears it.
	/// </summary>
	bool m_blnBankrupt;

	[HideInInspector]
	public string m_strFriendNickName;

	[HideInInspector]
	public string m_strUserPicURL;

	[HideInInspector]
	public int m_nUserLv;

	[HideInInspector]
	public double m_dWeekBestRevenue;
	[HideInInspector]
	public double m_dBestRevenue;

	[HideInInspector]
	public int m_nWin;
	[HideInInspector]
	public int m_nLose;

	[HideInInspector]
	public int m_nLandMarkAverage;
	[HideInInspector]
	public int m_nLandMarkTotalCnt;
	[HideInInspector]
	public int m_nLandMarkUseCnt;

	[HideInInspector]
	public double dTotalSumPriceBdDeck;

	private int m_nCompetitionWinPoint;
	public int CompetitionWinpoint
	{
		get { return m_nCompetitionWinPoint; }
		set { m_nCompetitionWinPoint = value; }
	}

	private int m_nComMatchWinPoint; 
	public int ComMatchWinPoint
	{
		get {return m_nComMatchWinPoint;}
		set { m_nComMatchWinPoint = value;}
	}

	private int m_nComMatchDefeatPoint;
	public int ComMatchDefeatPoint
	{
		get {return m_nComMatchDefeatPoint;}
		set { m_nComMatchDefeatPoint = value;}
	}

	[HideInInspector]
	public string m_strFriendURL;
	/// <summary>
	/// SetGoldKey resets this step and m_nTempGoldKeyValue to zero each time a new key is copied
	/// in.
	/// </summary>
	[HideInInspector]
	public byte m_nGoldKeyStep;
	[HideInInspector]
	public int m_nTempGoldKeyValue;
	[HideInInspector]
	public double m_dBonusSalary;
	public double m_dOtherSalay;

	[HideInInspector]
	public string str_uid;

	[HideInInspector]
	public int nWaitPos;

	[HideInInspector]
	public bool isAi;

	// 각 유저의 클라이언트만 생성
	[HideInInspector]
	public Camera m_camSelfCamera;

	/// <summary>
	/// Set together with m_nUserSkillType by SetSkillSalaryBonusReserve; m_nUserSkillType starts at
	/// -1 until a skill type is reserved.
	/// </summary>
	[HideInInspector]
	public bool m_bSkillSalaryBonusReserve;

	[HideInInspector]
	public int m_nUserSkillType = -1;

	public int m_nGoldKeyClickId;
	public int m_nGoldKeyClickId2;
	public int m_nNation;
	public bool bGoldKeyPossible;
	public double m_totalBDSum;
	public int m_nWinPoint;
	public MBInfoCard m_bestCardInfo;
	public bool bFreePassTransfer;
	public bool bDoubleDiceNum;

	[HideInInspector]
	public double m_dLandPrice;
	[HideInInspector]
	public double m_dLandSalePrice;
	[HideInInspector]
	public int m_buyLandDiscountRate;
	[HideInInspector]
	public bool bPrisonSKill;

	public byte m_byLandRemain;

	public GameObject m_objBalloon;

	[HideInInspector]
	public MB_ROOM_UER_TYPE e_RoomUserType;
	[HideInInspector]
	public int n_RoomUserId;
	[HideInInspector]
	public MBUserData m_objUserData;

	/// <summary>
	/// Set by SetAniState so that the next UpdateAniState call skips its progress check, giving the
	/// newly triggered clip one frame before its normalized time is read.
	/// </summary>
	private bool m_bChangeAniState;

	public bool bBankruptSkill;
	/// <summary>
	/// Rent shown by RentCostPopup. CompletePopup reads it to compute the discounted figure, and
	/// DestoryObj resets it to zero after the popup closes.
	/// </summary>
	public double m_dCurrentRentCost;

	//=========================== Function ===========================//

	
	public int nCmptWinCount;
	public int nCmptDefeatCount;
	public int nCmptWinPoint;
	public int nCmptHighWinPoint;
	public int nCmptWinStreak;

	public void SetSkillSalaryBonusReserve(int nUserSkillType)
	{
		m_bSkillSalaryBonusReserve = true;
		m_nUserSkillType = nUserSkillType;
	}

	public bool IsFirstPlay { get { return m_bFirstPlay; } }
	private bool m_bFirstPlay;
	public void SetFirstPlay(bool bPlay)
	{
		m_bFirstPlay = bPlay;
	}

	public List<int>  m_listAllyNation;

	public int m_nRatingPoint;

	public bool IsBankrupt
	{
		get
		{
			return m_blnBankrupt;
		}
	}

	bool m_bBright;
	public bool Bright
	{
		set { m_bBright = value; }

		get { return m_bBright; }
	}

	public ResultExp resultExpData;

	/// <summary>
	/// Null-guarded wrapper around the Animator's enabled flag: it reads false and ignores writes
	/// while Awake has found no Animator.
	/// </summary>
	public bool EnabledAnimator
	{
		get 
		{ 
			if(null == m_AnimChessMan)
				return false;
			
			return m_AnimChessMan.enabled; 
		}

		set 
		{ 
			if(null == m_AnimChessMan)
				return;
			
			m_AnimChessMan.enabled = value; 
		}
	}

	private bool m_bHavePrisonExitKey = false;
	public int m_nKindTicket;

	private double m_PrisonExitPrice = 0;

	/// <summary>
	/// Rebuilds the table with all five gold-key skills switched off. Later code reads entries with
	/// the indexer, for example DOUBLEDICE in PurposeLand, so a key left out here would throw, and
	/// the table is null until Init calls this.
	/// </summary>
	private void InitGoldKeySkill()
	{
		m_dIcGoldKeySkill = new Dictionary<MB_SKILL_GOLDKEY, bool>();
			
		m_dIcGoldKeySkill.Add(MB_SKILL_GOLDKEY.DOUBLEDICE, false);
		m_dIcGoldKeySkill.Add(MB_SKILL_GOLDKEY.INVINCIBILITY, false);
		m_dIcGoldKeySkill.Add(MB_SKILL_GOLDKEY.TRANSFERFREE, false);
		m_dIcGoldKeySkill.Add(MB_SKILL_GOLDKEY.PRISONEXIT, false);
		m_dIcGoldKeySkill.Add(MB_SKILL_GOLDKEY.REALDOUBLEDICE, false);
	}
	
	public int m_nMaxLeve = 1;
	public int CharMaxLevel
	{
		get{return m_nMaxLeve;}
		set{m_nMaxLeve = value;}
	}

	public int m_nLeve = 1;
	public int CharLevel
	{
		get{return m_nLeve;}
		set{m_nLeve = value;}
	}

	public int m_nGrade = 1;
	public int CharGrade
	{
		get{return m_nGrade;}
		set{m_nGrade = value;}
	}

	/// <summary>
	/// The stored cash and total-asset figures. Init, SetMoneyData and SetBankrupt write them, and
	/// the shortfall and sell-list calculations compare the cash against the debt.
	/// </summary>
	private double m_dMoneyCash;
	private double m_dTotalCash;
	
	private bool m_bMissionRun;
	public bool IsMissionRun
	{
		set{m_bMissionRun = value;}
		get{return m_bMissionRun;}
	}

	private double m_missionMoney;
	public double MissionMoney
	{
		set{m_missionMoney = value;}
		get{return m_missionMoney;}
	}

	/// <summary>
	/// Counter animation for the cash figure: m_dMoneyCashDisplay is what the panel shows,
	/// m_dMoneyCashDisplayAmount the signed distance still to cover, and UpdateUserInfoUIMoney
	/// steps from m_dPreCashMoney by that amount while the flag is on. The three total fields below
	/// do the same for m_dTotalCash.
	/// </summary>
	private bool bln_CashMoneyAni;
	private double m_dMoneyCashDisplay;
	private double m_dMoneyCashDisplayAmount;

	private bool bln_TotalMoneyAni;
	private double m_dMoneyAllDisplay;
	private double m_dMoneyAllDisplayAmount;

	/// <summary>
	/// n_LandMoveTotalNum keeps the signed step count of the current move, and NewUpdateMove uses
	/// its sign to decide whether LandEventPass runs. m_fMoveSleepSec is the length of one hop,
	/// f_MoveSleepRemainSec the time left in it, and m_fStaySleepSec the remaining time at which a
	/// hop counts as finished.
	/// </summary>
	private int n_LandMoveTotalNum;
	private float m_fMoveSleepSec;
	private float m_fStaySleepSec;
	private float f_MoveSleepRemainSec;

	private List<MBLand> l_LandSell;

	private int n_TravelLandId;
	
	/// <summary>
	/// Captured in Start. v_OrgScale is the base scale, 260 on each axis, that every scale
	/// animation is measured against; v_OrgPosition is the world position restored by
	/// SetUpFirstTurnState; the shadow values are the rest pose the hop code returns the shadow to.
	/// </summary>
	Vector3 v_OrgPosition;
	Vector3 v_OrgScale;
	Vector3 v_OrgShadowPos;
	Vector3 v_OrgShadowScale;
	
	/// <summary>
	/// Last dice pair stored by SetDiceNumber. InitDice sets both to 0, so IsDouble reports false
	/// until a roll is stored.
	/// </summary>
	private int m_nDice1;
	private int m_nDice2;
	/// <summary>
	/// Amount this player owes and the order it is owed to, set through SetMoneyToDeprived. The
	/// shortfall and sell-list methods compare cash against this amount.
	/// </summary>
	private double m_dMoneyToDeprived;
	private bool m_bLoanAvailable;

	private MB_CHESSMAN e_RankResult;
	public void SetMyRank(MB_CHESSMAN rank) { e_RankResult = rank; }
	public MB_CHESSMAN GetMyRank () { return e_RankResult; }

	private MB_CHESSMAN m_eMoneyDeprivedTarget;
	private MB_CHESSMAN m_eOrder; 
	private MB_TEAM m_eTeam;

	private bool m_bPriceRiseEffectShow;
	/// <summary>
	/// Animator speed saved by SetPlayAnimation when it pauses; a value of 0 means there is nothing
	/// to restore.
	/// </summary>
	private float m_fStopSpeed;

	private Animator m_AnimChessMan;
	private AnimatorStateInfo m_curAnimStateInfo;

	private MBLand m_ArrivalLand;

	private bool m_bAutoPlay; public bool IsAutoPlay { get { return m_bAutoPlay; } }
	public MB_CHESSMAN_ANI_STATE m_emAniState;

	public MBUserBundle GetUserBundle(){return m_UserBundle;}
	private MBUserBundle m_UserBundle = new MBUserBundle();

	public MBDice m_dice;
	public MBDiceData diceData;

	/// <summary>
	/// Pausing saves the Animator speed and then sets it to 0. Resuming restores the saved speed
	/// only when it is nonzero, so resuming without an earlier pause leaves the speed as it is.
	/// </summary>
	public void SetPlayAnimation(bool bPlay)
	{
		if(bPlay)
		{
			if(0 != m_fStopSpeed) m_AnimChessMan.speed = m_fStopSpeed;
		}
		else
		{
			m_fStopSpeed = m_AnimChessMan.speed;
			m_AnimChessMan.speed = 0;
		}
	}

	/// <summary>
	/// Stores the auto-play flag and, when an info panel is attached, refreshes its AI indicator.
	/// </summary>
	public void SetAutoPlay(bool bAuto)
	{
		Debug.LogWarning ("-------------- AutoPlay !!! : " + bAuto + " :: " + str_Name +  " :: " + name);

		m_bAutoPlay = bAuto;

		if(null != obj_UserInfo)
			obj_UserInfo.UpdateAIState ();
	}

	/// <summary>
	/// The two character effects are destroyed along with the piece, because until AddParent runs
	/// they are not its children and would otherwise stay behind.
	/// </summary>
	private void OnDestroy()
	{
		if(m_objEffect1 != null)
		{
			GameObject.DestroyImmediate(m_objEffect1);
		}
		if(m_objEffect2 != null)
		{
			GameObject.DestroyImmediate(m_objEffect2);
		}
	}


	private GameObject m_objChessManArrow;
	private GameObject m_objRankArrow;
	private GameObject m_objRankBg;
	private GameObject m_objRankColor;
	private int m_orgArrowDepth;
	private GameObject m_objTurnArrow;
	private UISprite m_sprTurnArrow;
	private GameObject m_objEffect1,m_objEffect2;
	public GameObject m_objOrderColorMark;
	
	private readonly float MOVE_TIME_0 = 0.07f; //주사위 1 ~ 6 까지 이동할때
	private readonly float MOVE_TIME_1 = 0.05f; //주사위 7 ~ 12 까지 이동할때
	private readonly float MOVE_TIME_2 = 0.035f; //주사위 13 ~ 18 까지 이동할때
	private readonly float MOVE_TIME_3 = 0.018f; //주사위 19 이상 이동할때
	
	/// <summary>
	/// Numerator of the animator speed that SetMoveSpeedRate sets. With the default 0.1 and a 0.1 s
	/// hop the run clip plays at speed 1; with a 0.03 s hop it plays at about 3.33.
	/// </summary>
	public float MOVE_ANI_TIME = 0.1f;
	
	private bool m_bJumpAniDelay;
	public bool bJumpAniDelay
	{
		get { return m_bJumpAniDelay; }
		set { m_bJumpAniDelay = value; }
	}

	private SMBChessManEndData m_sEndData = new SMBChessManEndData();
	/// <summary>
	/// Action type that started the current move. ChangeState records it, and NewUpdateMove hands
	/// it to LandEventArrival, which passes it on to ActionFinished.
	/// </summary>
	private MB_GAME_ACTION m_eStartType = MB_GAME_ACTION.NONE;

	[HideInInspector]
	public List<int> m_listPossibleIdx = new List<int>();
	/// <summary>
	/// Lands whose sale-price panel LoadSellPanel created, walked by RemoveSellPanel to destroy
	/// those panels. l_LandSell is instead the set of lands currently chosen for sale, and
	/// GetTotalSellPrice sums that set.
	/// </summary>
	public List<MBLand> l_sellLand = new List<MBLand>();

	public float CHESSMAN_MOVE_SPEED = 0.1f;
	public float CHESSMAN_ANI_MOVE_SPEED   = 0.15f;

	private string m_strJumpAniName = MBCharAniConst.RUN01;
	private MBCharacterData m_CharacterData = new MBCharacterData();
	public MBCharacterData CharacterData { get { return m_CharacterData; } }

	/// <summary>
	/// Length of the travel hop. ChangeState sets it to 0.8 before a flight starts, and the hop and
	/// shrink tweens add 0.05 s to it.
	/// </summary>
	private float m_fTravelMoveTime = 0.7f;
	private Vector3 m_vTravelStartShadowLocalPos = Vector3.zero;

	private Vector3 m_vCamMovePos = Vector3.zero;

	/// <summary>
	/// Copies every argument into m_sEndData and forces bEndDataLine and bEndDataCarnival to false;
	/// the VIP fields keep whatever SetVIPData last wrote.
	/// </summary>
	public void SetEndData(int nEarnEXP, int nEarnPoint, int nEarnWinGold, int nBonusEarnEXP, int nBonusEarnPoint, int nBonusEarnWinGold, byte nBonusDiamond,
	                       bool bEndDataBankrupt, bool bEndDataMVP, byte byDiceSkillGoldPerVal, byte byDiceSkillExpPerVal, bool bEndDataCombo, byte byEndDataWinstreak,
	                       int lastScore, byte diceWinPointSkill, byte goldEvent, byte expEvent, byte cardType, byte cardCnt, byte basicTax, int saleTax)
	{
		m_sEndData.nEarnEXP = nEarnEXP;
		m_sEndData.nEarnPoint = nEarnPoint;
		m_sEndData.nEarnWinGold = nEarnWinGold;
		m_sEndData.nBonusEarnEXP = nBonusEarnEXP;
		m_sEndData.nBonusEarnPoint = nBonusEarnPoint;
		m_sEndData.nBonusEarnWinGold = nBonusEarnWinGold;
		m_sEndData.nBonusDiamond = nBonusDiamond;
		m_sEndData.bEndDataBankrupt = bEndDataBankrupt;
		m_sEndData.bEndDataMVP = bEndDataMVP;
		m_sEndData.bEndDataLine = false;
		m_sEndData.bEndDataCarnival = false;
		m_sEndData.byDiceSkillGoldPerVal = byDiceSkillGoldPerVal;
		m_sEndData.byDiceSkillExpPerVal = byDiceSkillExpPerVal;
		m_sEndData.bEndDataCombo = bEndDataCombo;
		m_sEndData.byEndDataWinstreak = byEndDataWinstreak;
		m_sEndData.lastScore = lastScore;
		m_sEndData.diceWinPointSkill = diceWinPointSkill;
		m_sEndData.goldEvent = goldEvent;
		m_sEndData.expEvent = expEvent;
		m_sEndData.cardType = cardType;
		m_sEndData.cardCnt = cardCnt;
		m_sEndData.basicTax = basicTax;
		m_sEndData.saleTax = saleTax;
	}

	public void SetVIPData(int nVIP, double dVIPGoldMtp, int nVIPBDPack)
	{
		m_sEndData.isVIP = nVIP;
		m_sEndData.dVIPGoldMtp = dVIPGoldMtp;
		m_sEndData.nVIPBDPack = nVIPBDPack;
	}

	public void SetUserType(MB_USER_TYPE eUserType)
	{
		m_eUserType = eUserType;
	}

	/// <summary>
	/// Fills the MBCharacterData instance owned by this piece through CopyData instead of storing
	/// the charData reference.
	/// </summary>
	public void SetCharacterData(MBCharacterData charData)
	{
		m_CharacterData.CopyData(charData);
	}

	public void SetTeam(MB_TEAM eTeam)
	{
		m_eTeam = eTeam;
	}

	public void SetChessManOrder(MB_CHESSMAN eOrder)
	{
		m_eOrder = eOrder;
	}

	/// <summary>
	/// Multiplier on how fast hop time runs out and on animator speed. 1 is normal, and
	/// ShowStartEffect drops it to 0.01 while the piece passes the start land.
	/// </summary>
	private float m_fMoveSpeedRate = 1.0f;

	public List<MBLand> GetSellLandList(){return l_LandSell;}

	/// <summary>
	/// Marks a land for sale at a price the caller supplies: bank lands are ignored, the price is
	/// stored on the land, the land joins l_LandSell (tinted for the local player), a price panel
	/// is added and the id is recorded. The land must exist, because the lookup result is
	/// dereferenced at once.
	/// </summary>
	public void AddSellLand(int nLandIdx, double sellPrice)
	{
		MBLand land = MBLandManager.Instance ().GetLandById (nLandIdx);
		
		if( MB_LAND_EVENT_TYPE.BANK == land.e_LandEventType )
			return;

		land.SetSellPrice(sellPrice);

		AddSellLand(land);
		LoadSellPanel(land);
		m_listPossibleIdx.Add (nLandIdx);
	}

	/// <summary>
	/// Only the local player sees the selection: the tile, building and name are recoloured with
	/// the order colour and the land is flagged red. There is no duplicate check, so adding the
	/// same land twice counts its price twice in GetTotalSellPrice; LandSellList checks membership
	/// before calling this.
	/// </summary>
	public void AddSellLand(MBLand obj_Land)
	{
		if(MB_USER_TYPE.LOCAL == e_UserType)
		{
			obj_Land.CheckRedEnable(true,true);
			Color c_Src = MBColor.ChessManLand(e_Order);
            Color c_Src2 = MBColor.ChessMan(e_Order);
            MBWidgetUtil.SetColor(obj_Land.obj_TileCurrent, c_Src);
			obj_Land.ChangeBuildingColor(c_Src2);
            obj_Land.UINameColor(MBColor.LandName(obj_Land, !obj_Land.bln_OpenLanded));
		}
		l_LandSell.Add(obj_Land);
	}

	/// <summary>
	/// Sum of the current sale prices of the lands in l_LandSell; an empty selection gives 0.
	/// </summary>
	public double GetTotalSellPrice()
	{
		double dTotalSellValue = 0;
		foreach (MBLand obj in l_LandSell)
		{
			dTotalSellValue += obj.GetSellPrice();
		}
		return dTotalSellValue;
	}

	public void BalloonDisApear()
	{
		if (m_objBalloon != null)
		{
			m_objBalloon.transform.GetComponent<MbDefaultBalloon>().BalloonDisApear();
		}
	}

	/// <summary>
	/// Destroys any previous balloon and loads a new one under the chess-man overlay, so at most
	/// one exists per piece. The text is picked by type, with the dice text as fallback. The
	/// balloon takes the piece's x and y but keeps the prefab's z, and starts at scale zero before
	/// BallonStart plays its pop-in.
	/// </summary>
	public void BalloonApear(MB_BALLON_TYPE e_type = MB_BALLON_TYPE.DICE)
	{
		if (m_objBalloon != null)
		{
			MBUtil.DestroyObject(m_objBalloon);
		}

		m_objBalloon = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "DefaultBalloon", MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver, true, 1);

		GameObject objBalloonText = m_objBalloon.transform.GetComponent<MbDefaultBalloon>().m_objBalloonText;
		string strText = string.Empty;

		switch (e_type)
		{
		case MB_BALLON_TYPE.NATIONSKILL_V2:
			strText = MBText.ingame_speed_popup_other_user;
			break;
		case MB_BALLON_TYPE.DICE:
			strText = MBText.dice_selecting;
			break;
		case MB_BALLON_TYPE.TRAVEL:
			strText = MBText.popup_TravelSelecting;
			break;
		case MB_BALLON_TYPE.SPEED:
			strText = MBText.ingame_speed_popup_other_user;
			break;
		case MB_BALLON_TYPE.SPMISSION:
			strText = MBText.ingame_speed_popup_other_user;
			break;
		case MB_BALLON_TYPE.NATIONSKILL:
			strText = MBText.ingame_speed_popup_other_user;
			break;
		case MB_BALLON_TYPE.MAKEBUILDING:
			strText = MBText.popup_StartEventSelecting;
			break;
		default:
			strText = MBText.dice_selecting;
			break;
		}

		objBalloonText.GetComponent<UILabel>().text = strText;

		Vector3 vPos = gameObject.transform.localPosition;
		m_objBalloon.transform.localPosition = new Vector3(vPos.x, vPos.y, m_objBalloon.transform.localPosition.z);
		m_objBalloon.transform.localScale = Vector3.zero;
		m_objBalloon.transform.GetComponent<MbDefaultBalloon>().BallonStart();
	}

	/// <summary>
	/// Switches the piece's animation state and fires the matching Animator trigger, speed, sound
	/// and effect. Once BAD_BANKRUPT is set every later call returns at once, and a request equal
	/// to the current state does nothing. PROVOKE is stored as NULL, so the same-state check never
	/// blocks a second provoke.
	/// </summary>
	public void SetAniState(MB_CHESSMAN_ANI_STATE emAniState, bool effect = true, bool sound = true)
	{
		if (m_emAniState == MB_CHESSMAN_ANI_STATE.BAD_BANKRUPT)
			return;

		if (emAniState == m_emAniState)
			return;

		m_AnimChessMan.StopPlayback();

		if (emAniState != MB_CHESSMAN_ANI_STATE.PROVOKE)
		{
			m_emAniState = emAniState;
		}
		else
		{
			m_emAniState = MB_CHESSMAN_ANI_STATE.NULL;
		}

		switch (emAniState)
		{
		case MB_CHESSMAN_ANI_STATE.GAMESTART:
			// Drops the piece from above over 0.3 s, from higher up for later orders, and rebinds
			// the Animator before the start trigger. The start voice is skipped while the piece is
			// in the TRAVEL state.
			MoveToGameStartInGame(0.3f, (int)m_eOrder);
			m_AnimChessMan.Rebind();
			m_AnimChessMan.SetTrigger(MBCharAniConst.START01);
			m_AnimChessMan.speed = 1;
			if (sound && e_State != MB_CHESSMAN_STATE.TRAVEL)
			{
				MBSoundManager.Instance().CheckCharacterVoice(m_CharacterData.m_nId, "gamestart", 0);
			}
			break;
		case MB_CHESSMAN_ANI_STATE.TRAVEL:
			if (sound)
			{
				MBSoundManager.Instance().PlayOneShot("move_jump");
			}
			m_AnimChessMan.SetTrigger(m_strJumpAniName);
			m_AnimChessMan.speed = 0.5f;
			break;
		case MB_CHESSMAN_ANI_STATE.JUMP:
			if (sound)
			{
				// A gold key of type MOVE_NUMBER makes the hop use the jump sound instead of the
				// footstep sound.
				if (obj_GoldKey != null && obj_GoldKey.e_Type == MB_GOLDKEY_TYPE.MOVE_NUMBER)
				{
					MBSoundManager.Instance().PlayOneShot("move_jump");
				}
				else
				{
					MBSoundManager.Instance().PlayOneShot("move_character");
				}
			}
			SetNameVisible(false);
			// Resetting the trigger first keeps one left over from an earlier hop from queuing a
			// second run.
			m_AnimChessMan.ResetTrigger(MBCharAniConst.RUN01);
			m_AnimChessMan.SetTrigger(MBCharAniConst.RUN01);
			break;
		case MB_CHESSMAN_ANI_STATE.JUMP_FINISH:
			// The run-end trigger fires only while layer 0 is still in the Run01 state.
			if (m_AnimChessMan.GetCurrentAnimatorStateInfo(0).IsName("Run01"))
			{
				m_AnimChessMan.SetTrigger(MBCharAniConst.RUNEND);
			}
			SetNameVisible(true);
			break;
		case MB_CHESSMAN_ANI_STATE.BAD:
		case MB_CHESSMAN_ANI_STATE.BAD_BANKRUPT:
		case MB_CHESSMAN_ANI_STATE.BAD_LOOP:
			m_AnimChessMan.SetTrigger(MBCharAniConst.FAIL01);
			m_AnimChessMan.speed = 1;
			break;
		case MB_CHESSMAN_ANI_STATE.COLLAPSE:
			m_AnimChessMan.SetTrigger(MBCharAniConst.FAIL02);
			m_AnimChessMan.speed = 1;
			break;
		case MB_CHESSMAN_ANI_STATE.GOOD:
		case MB_CHESSMAN_ANI_STATE.GOOD_LOOP:
			m_AnimChessMan.SetTrigger(MBCharAniConst.SUCCESS01);
			m_AnimChessMan.speed = 1;
			break;
		case MB_CHESSMAN_ANI_STATE.PROVOKE:
			m_AnimChessMan.SetTrigger(MBCharAniConst.SUCCESS02);
			m_AnimChessMan.speed = 1;
			if (sound)
			{
				MBSoundManager.Instance().CheckCharacterVoice(m_CharacterData.m_nId, "provoke", 0);
			}
			break;
		}

		if (effect)
		{
			switch (emAniState)
			{
			case MB_CHESSMAN_ANI_STATE.JUMP:
				if (e_State != MB_CHESSMAN_STATE.TRAVEL)
				{
					dustEffect();
				}
				break;
			}
		}

		// For the one-shot states, the state layer 0 is in at this moment is restarted at
		// normalized time 0 with a zero-length cross-fade.
		m_curAnimStateInfo = m_AnimChessMan.GetCurrentAnimatorStateInfo(0);
		if (m_emAniState == MB_CHESSMAN_ANI_STATE.JUMP_FINISH ||
		    m_emAniState == MB_CHESSMAN_ANI_STATE.BAD_LOOP ||
		    m_emAniState == MB_CHESSMAN_ANI_STATE.BAD_BANKRUPT ||
		    m_emAniState == MB_CHESSMAN_ANI_STATE.BAD ||
		    m_emAniState == MB_CHESSMAN_ANI_STATE.GOOD ||
		    m_emAniState == MB_CHESSMAN_ANI_STATE.GOOD_LOOP ||
		    m_emAniState == MB_CHESSMAN_ANI_STATE.PROVOKE ||
		    m_emAniState == MB_CHESSMAN_ANI_STATE.COLLAPSE)
		{
			m_AnimChessMan.CrossFade(m_curAnimStateInfo.nameHash, 0, -1, 0);
			m_AnimChessMan.Play(m_curAnimStateInfo.nameHash, -1, 0);
		}

		m_bChangeAniState = true;

		// Only the local player's changes made with sound on are reported through SetMyAniState;
		// the reactions LandEventArrival sets for a player go to other players through
		// SetOtherAniState.
		if (sound && MB_USER_TYPE.LOCAL == e_UserType)
		{
			MBChessManManager.Instance().SetMyAniState(emAniState);
		}
	}

	/// <summary>
	/// Clears the stored state without firing any trigger, which also lifts the BAD_BANKRUPT lock
	/// checked at the top of SetAniState.
	/// </summary>
	public void ResetAniState()
	{
		m_emAniState = MB_CHESSMAN_ANI_STATE.NULL;
		if (m_AnimChessMan != null)
		{
			m_AnimChessMan.SetBool("menu", false);
		}
	}

	/// <summary>
	/// Skipped on the two lowest Android performance levels and in the TRAVEL and SHOP states.
	/// </summary>
	public void AddStartEffect()
	{
		if (MBGlobal.Instance().m_MainFrame != null)
		{
			if (MBGlobal.Instance().m_MainFrame.m_androidPerformanceLevel == AND_PERFORMANCE_LEVEL.VERY_LOW ||
			    MBGlobal.Instance().m_MainFrame.m_androidPerformanceLevel == AND_PERFORMANCE_LEVEL.LOW)
			{
				return;
			}
		}

		if (e_State == MB_CHESSMAN_STATE.TRAVEL || e_State == MB_CHESSMAN_STATE.SHOP)
			return;

		MBUtil.LoadPrefabInitTransform(MBResConst.effects_common + "/cha_start", gameObject);
	}

	/// <summary>
	/// Ends one-shot reactions. For the listed states it waits until the fractional part of
	/// normalizedTime reaches 0.25 (1.3 gives 0.3, which ends the state), then returns to NULL, or
	/// hides the piece for BAD_BANKRUPT. BAD_LOOP and GOOD_LOOP are not listed and keep playing.
	/// </summary>
	private void UpdateAniState()
	{
		if (m_bChangeAniState)
		{
			m_bChangeAniState = false;
			return;
		}

		switch (m_emAniState)
		{
		case MB_CHESSMAN_ANI_STATE.GAMESTART:
		case MB_CHESSMAN_ANI_STATE.JUMP_FINISH:
		case MB_CHESSMAN_ANI_STATE.BAD:
		case MB_CHESSMAN_ANI_STATE.BAD_BANKRUPT:
		case MB_CHESSMAN_ANI_STATE.GOOD:
		case MB_CHESSMAN_ANI_STATE.COLLAPSE:
			m_curAnimStateInfo = m_AnimChessMan.GetCurrentAnimatorStateInfo(0);
			if (m_curAnimStateInfo.normalizedTime % 1 >= 0.25f)
			{
				if (m_emAniState == MB_CHESSMAN_ANI_STATE.BAD_BANKRUPT)
				{
					Debug.LogWarning("------+++++++++++++++------+++++++++++++++------+++++++++++++++ Enable FALSe ------+++++++++++++++------+++++++++++++++------+++++++++++++++");
					Enable(false);
				}
				else
				{
					SetAniState(MB_CHESSMAN_ANI_STATE.NULL);
				}
			}
			break;
		}
	}

	/// <summary>
	/// Rent skill values: a nonzero [0] marks an active skill, [2] is applied as a percentage
	/// discount in CompletePopup and shown by RentCostPopup, and DestoryObj zeroes all three.
	/// </summary>
	public int[] m_nSkillIndexArr = new int[3];

	public int m_takeOverDiscountRate = 0;
	public int m_IncreaseRateOfToll = 0;

	/// <summary>
	/// Three-value groups that SkillUpPopup passes to SetUserSkillBalloonText; types 1 and 2 zero
	/// their group after showing it. In ChangeState a value above zero in m_nTravelArr[2] skips the
	/// travel fee.
	/// </summary>
	public int[] m_nPassMineArr = new int[3];
	public int[] m_nLandMarkArr = new int[3];
	public int[] m_nBuyArr = new int[3];
	public int[] m_nTravelArr = new int[3];

	public class CharacterSkillAction
	{
		public int m_nSkillExp;
		public GAME_SKILL_USER m_eCharSkill = GAME_SKILL_USER.USER_SKILL_NULL; 
	}

	/// <summary>
	/// Queued character skill reactions. SkillUpPopup type 3 plays the building-up entries and
	/// empties the list.
	/// </summary>
	public List<CharacterSkillAction> m_listCharSkillAction = new List<CharacterSkillAction>();
	private double m_dOtherLandTransferMoney;
	private double m_dOtherLandTransferSaleMoney;
	private double m_dPassageSaleMoney;
	private double m_dPassageMoney;

	public void SetOtherLandTransferMoney(double dMoney)
	{
		m_dOtherLandTransferMoney = dMoney;
	}

	public void SetOtherLandTransSaleMoney(double dMoney)
	{
		m_dOtherLandTransferSaleMoney = dMoney;
	}

	public double dOtherLandTransferMoney
	{
		get
		{
			return m_dOtherLandTransferMoney;
		}
	}

	public double dOtherLandTransferSaleMoney
	{
		get
		{
			return m_dOtherLandTransferSaleMoney;
		}
	}

	public double PassMoney
	{
		get
		{
			return m_dPassageMoney;
		}

		set
		{
			m_dPassageMoney = value;
		}
	}

	public double PassSaleMoney
	{
		get
		{
			return m_dPassageSaleMoney;
		}
		
		set
		{
			m_dPassageSaleMoney = value;
		}
	}

	/// <summary>
	/// Caches the Animator from this GameObject; this runs before Start and before any SetAniState
	/// call.
	/// </summary>
	void Awake()
	{
		m_AnimChessMan = GetComponent<Animator>();
	}

	/// <summary>
	/// Builds the scene-dependent visuals: shadow, base scale, and the money and salary balloons.
	/// It ends by disabling the GameObject, so the piece stays hidden until StartChessman or
	/// another Enable(true).
	/// </summary>
	void Start()
	{
		if(resultExpData != null)
		{
			resultExpData = new ResultExp();
		}

		m_popupData = new UserPopuprInfoData();

		// The rest position and scale are recorded only when the shadow is loaded here; a shadow
		// assigned beforehand leaves them at zero.
		if (obj_Shadow == null)
		{
			string strPath = MBResConst.BUNDLE_PREFAB_PATH + "chessman_shadow";
			obj_Shadow = MBUtil.LoadPrefabInitTransform(strPath, gameObject, 2);
			if (obj_Shadow != null)
			{
                obj_Shadow.transform.localScale = new Vector3(1, 0.5f, 1) * 1;
                obj_Shadow.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
			}
			v_OrgShadowPos = obj_Shadow.transform.localPosition;
			v_OrgShadowScale = obj_Shadow.transform.localScale;
			Debug.Log5(string.Format("Scale: {0}, {1}, {2}", v_OrgShadowScale.x, v_OrgShadowScale.y, v_OrgShadowScale.z));
		}
		// Forces the shadow to half opacity; NewUpdateMove applies the same alpha again every
		// frame.
		Color c = MBWidgetUtil.GetColor(obj_Shadow);
		MBWidgetUtil.SetColor(obj_Shadow, new Color(c.r, c.g, c.b, 0.5f));

		// Base scale is 260. With MBUtil.AddNewFucntion on, the piece starts at 0.87 of it, i.e.
		// 226.2, the same factor the scale animations return to.
		v_OrgScale = Vector3.one * 260;
		transform.localScale = ((MBUtil.AddNewFucntion)?0.87f:1) * v_OrgScale;
		v_OrgPosition = transform.position;
		GameObject objPopup;

		objPopup = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Popup_Balloon",
		                                          MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver, true, 1);
		if (objPopup != null)
		{
			objPopup.name = "BalloonPopup";			
			m_moneyBalloon = objPopup.GetComponent<MoneyBalloon>();
		}

		objPopup = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Popup_Balloon",
		                                          MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver, true, 1);
		
		if (objPopup != null)
		{
			objPopup.name = "SalaryBalloon";			
			m_salaryBalloon = objPopup.GetComponent<MoneyBalloon>();
			m_salaryBalloon.transform.localPosition = new Vector3(0, -350, 1 );
		}
		Enable(false);
	}

	/// <summary>
	/// Toggles the piece and both character effects together, so the effects follow the piece's
	/// visibility even before AddParent has moved them under it.
	/// </summary>
	public void Enable(bool bln_Src)
	{
		gameObject.SetActive(bln_Src);
		if(m_objEffect1 != null)
		{
			m_objEffect1.SetActive(bln_Src);
		}
		if(m_objEffect2 != null)
		{
			m_objEffect2.SetActive(bln_Src);
		}
	}

	// Use this for initialization
	public void Init(int nIndex)
	{
		// Resets per-game state for seat nIndex. It must run before play because it creates the
		// sell lists, zeroes the dice and builds the gold-key skill table. Name, uid and gold key
		// are cleared, and the prison counter and travel target are set to -1.
		m_nUserInfoIndex = nIndex;
		e_State = MB_CHESSMAN_STATE.READY;
		
		m_dMoneyCash = 0;
		m_dTotalCash = 0;
		// The shown cash starts 1000 below PRICE_GAME_INIT_CASH instead of at the zeroed stored
		// value. The next SetMoneyData copies the stored values into the display fields before
		// writing new ones.
		m_dMoneyCashDisplay = MBConst.PRICE_GAME_INIT_CASH - 1000;
		m_dMoneyAllDisplay = m_dMoneyCashDisplay;
		m_dMoneyCashDisplayAmount = 0;
		m_dMoneyAllDisplayAmount = 0;

		n_LandId = 0;
		n_LandMoveRemainNum = 0;
		m_fMoveSleepSec = 0.0f;
		f_MoveSleepRemainSec = 0.0f;
		m_fStaySleepSec = 0.0f;
		str_Name = null;
		SetPrisonDiceNum(-1);
		SetTravelLandId(-1);

		obj_GoldKey = null;

		e_RankResult = MB_CHESSMAN.NULL;
		
		m_blnBankrupt = false;
		SetMoneyToDeprived(MB_CHESSMAN.NULL, 0);

		str_uid = null;
		isAi = false;

		// Placeholder user data is created only when none was assigned; its name is null because
		// str_Name was just cleared.
		if(m_objUserData == null)
		{
			m_objUserData = new MBUserData();
			m_objUserData.m_strName = this.str_Name;
			m_objUserData.m_nCash = 20;
			m_objUserData.m_nGold = 3000;
		}

		if(l_LandSell == null)	
		{
			l_LandSell = new List<MBLand>();
		}
		l_LandSell.Clear();

		if(l_sellLand == null)	
		{
			l_sellLand = new List<MBLand>();
		}
		l_sellLand.Clear();


		InitLandSellList();

		InitDice();
		
		InitGoldKeySkill();
	}

	/// <summary>
	/// Returns the piece to the world position captured in Start and hides it.
	/// </summary>
	public void SetUpFirstTurnState()
	{
		transform.position = v_OrgPosition;
		gameObject.SetActive (false);
	}

    /// <summary>
    /// Assigns NGUI depths down the hierarchy. The root widget gets n_SrcDepth; a child at index w
    /// gets n_SrcDepth + w + 1 and recurses from there, while any child carrying a UILabel gets
    /// CHESSMANOVER_DEPTH_LABEL instead. For example, root 10 with children [sprite, label, sprite]
    /// gives 11, the label depth, and 13. A null object is ignored.
    /// </summary>
    public static void SetDepthIncludeChild(GameObject obj_Src, int n_SrcDepth)
    {
		if (obj_Src == null)
			return;
        UIWidget widget;

        widget = obj_Src.GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.depth = n_SrcDepth;
        }
        for (int w = 0; w < obj_Src.transform.childCount; w++)
        {
            UILabel label = obj_Src.transform.GetChild(w).GetComponent<UILabel>();
            if (label != null)
            {
                SetDepthIncludeChild(obj_Src.transform.GetChild(w).gameObject, MBConst.CHESSMANOVER_DEPTH_LABEL);
            }
            else
            {
                SetDepthIncludeChild(obj_Src.transform.GetChild(w).gameObject, n_SrcDepth + w + 1);
            }
        }
    }

    /// <summary>
    /// Hides the two balloons and the info panel's game objects; nothing is destroyed here. Start
    /// must have created the balloons.
    /// </summary>
    public void RestartGameDestroyObj()
    {
        if (m_moneyBalloon.gameObject != null)
            m_moneyBalloon.gameObject.SetActive(false);
        if (m_salaryBalloon.gameObject != null)
            m_salaryBalloon.gameObject.SetActive(false);
        if (null != obj_UserInfo)
            obj_UserInfo.RestartGameHideObj();
    }


    /// <summary>
    /// Item icon kept 220 units above the piece. SetLandItemIcon creates it lazily, NewUpdateMove
    /// moves it with each hop, and SetTurnArrowVisible hides it while the turn arrow shows.
    /// </summary>
    private GameObject m_objLandItemIcon;
	
	public void SetLandSKillIconPos(Vector3 vPos)
	{
		if(m_objLandItemIcon != null)
		{
			m_objLandItemIcon.transform.localPosition = new Vector3(vPos.x, vPos.y + 220, vPos.z);
		}		
	}
	// 땅 아이콘 위치 설정
	public void SetLandItemIcon(int itemId, int _nRemainTurn, bool bSkipTurn)
	{
		// Reuses one icon object. The sprite is named icon_ followed by itemId, and the label
		// shows _nRemainTurn when it is positive. The label is hidden at zero or below, or when
		// bSkipTurn is set, and a later call does not show a hidden label again.
		string strPath = MBResConst.IN_GAME_PREFAB_PATH + "landItemIcon";

		if (m_objLandItemIcon == null)	
		{
			m_objLandItemIcon = MBUtil.LoadPrefabOrigTransform(strPath, MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver, true, 1);
		}
		
		if (m_objLandItemIcon != null)
		{
			Transform trIcon = m_objLandItemIcon.transform.Find ("icon");
			if (trIcon != null)
			{
				UISprite spriteIcon = trIcon.GetComponent<UISprite>();
				spriteIcon.spriteName = string.Format ("icon_{0}", itemId);
			}

			Transform trText = m_objLandItemIcon.transform.Find ("text");
			if (trText != null)
			{
				UILabel labelText = trText.GetComponent<UILabel>();
				if(labelText != null)
				{
					if(_nRemainTurn > 0)
					{
						labelText.text = _nRemainTurn.ToString();
					}
					else
					{
						labelText.gameObject.SetActive(false);
					}
					if(bSkipTurn)
					{
						labelText.gameObject.SetActive(false);
					}
				}
			}

			SetLandSKillIconPos(transform.localPosition);
		}
	}

	/// <summary>
	/// Destroys the icon but keeps the field. After the deferred destroy completes, Unity's null
	/// comparison reports the field as null, so the next SetLandItemIcon loads a fresh icon.
	/// </summary>
	public void DestoryLandItemIcon()
	{
		if(m_objLandItemIcon != null)
		{
			GameObject.Destroy(m_objLandItemIcon);
		}
	}


	/// <summary>
	/// The sprite colour name comes from the team in TEAM play and from the seat index otherwise.
	/// The arrow object is created once and must contain an arrow_turn child, and it starts fully
	/// transparent.
	/// </summary>
	public void LoadTurnArrow()
	{
        string strPath = MBResConst.IN_GAME_PREFAB_PATH + "arrow_turn_arrow";
		string spriteName = string.Empty;
		
		if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
		{
			spriteName = string.Format ("arrow_{0}_new3", MBUtil.GetUserTeamColorName(m_eTeam));
		}
		else
		{
			spriteName = string.Format ("arrow_{0}_new3", MBUtil.GetUserColorName (nUserInfoIndex));
		}
		
		if (m_objTurnArrow == null)
		{
            m_objTurnArrow = MBUtil.LoadPrefabOrigTransform(strPath, MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver, true, 1);
		}
		
		m_sprTurnArrow = m_objTurnArrow.transform.Find ("arrow_turn").GetComponent<UISprite>();
		
		m_sprTurnArrow.spriteName = spriteName;
		SetTurnArrowVisible(false);
		SetNameVisible (true);
	}

	/// <summary>
	/// Same sprite choice as LoadTurnArrow, with _fever appended when bFever is set; does nothing
	/// before LoadTurnArrow has run.
	/// </summary>
	public void FeverSetting(bool bFever)
	{
		if (null != m_sprTurnArrow)
		{
			string spriteName = string.Empty;
			
			if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
			{
				spriteName = string.Format ("arrow_{0}_new3", MBUtil.GetUserTeamColorName(m_eTeam));
			}
			else
			{
				spriteName = string.Format ("arrow_{0}_new3", MBUtil.GetUserColorName (nUserInfoIndex));
			}
			
			if(bFever)
			{
				spriteName = string.Format("{0}_fever", spriteName);
			}

			m_sprTurnArrow.spriteName = spriteName;
		}
	}
	
	/// <summary>
	/// The name mark stays hidden for a bankrupt player whatever _visible is.
	/// </summary>
	public void SetNameVisible (bool _visible)
	{
		if( null != m_objOrderColorMark )
		{
			m_objOrderColorMark.SetActive(_visible && !IsBankrupt);
		}
	}

	/// <summary>
	/// Shows or hides the arrow through alpha, not activation, and shows the land item icon exactly
	/// when the arrow is hidden. In speed mode the fever sprite is reset first.
	/// </summary>
	public void SetTurnArrowVisible(bool _visible)
	{
		if (null  != m_objTurnArrow)
		{
			if(MBGlobal.Instance().IsSpeed)
			{
				FeverSetting(false);
			}
			
			if(_visible)
			{
				MBWidgetUtil.SetAlpha (m_sprTurnArrow.gameObject, 1.0f);
			}
			else
			{
				MBWidgetUtil.SetAlpha (m_sprTurnArrow.gameObject, 0.0f);
			}
			SetLandItemIconVisible(!_visible);
		}
	}

	/// <summary>
	/// Starts the grow animation unless one is already running; while bScaleUp is set, Update calls
	/// UpdateCharaterScaleUp to drive the piece's own scale.
	/// </summary>
	public void SetScaleAtStart()
	{
		if(!bScaleUp)
		{
			SetCaracterScale(true);
		}
	}

	/// <summary>
	/// Loads the coloured rank arrow (team colour or seat colour) and keeps it inactive. It records
	/// the rank colour widget's original depth before SetDepthIncludeChild renumbers everything
	/// from _nDepth, and SetRankArrowDepth offsets from that recorded depth. The prefab's first
	/// child must have Edit_3 and BackBg children.
	/// </summary>
	public void LoadArrowObject(int _nDepth=0)
	{
		string strPath = MBResConst.IN_GAME_PREFAB_PATH + "arrow_";
		if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
		{
			strPath += MBUtil.GetUserTeamColorName(m_eTeam);
		}
		else
		{
			strPath += MBUtil.GetUserColorName (nUserInfoIndex);
		}
		strPath += "_rank";
		
		m_objChessManArrow = MBUtil.LoadPrefabOrigTransform(strPath, MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver, true, 1);
		
		m_objChessManArrow.SetActive(false);

		if( MBTutorialManager.Instance().IsIngameTutorial )
		{
			m_objChessManArrow.SetActive(false);
		}

		{
			m_objRankArrow = m_objChessManArrow.transform.GetChild(0).Find ("Edit_3").gameObject;
			m_objRankBg = m_objChessManArrow.transform.GetChild(0).Find ("BackBg").gameObject;
			m_objRankColor = m_objChessManArrow.transform.GetChild(0).gameObject;
			
			m_objRankBg.SetActive(false);
			
			m_orgArrowDepth = MBWidgetUtil.GetDepth(m_objRankColor);
			SetDepthIncludeChild(m_objChessManArrow, _nDepth);
		}
	}
	
	/// <summary>
	/// While the piece is inactive the rank arrow and its background are hidden; otherwise the turn
	/// arrow is placed 200 units above the piece's current local position.
	/// </summary>
	public void SetArrowPos(Vector3 vPos)
	{		
		if (!this.gameObject.activeSelf)
		{
			if(null != m_objChessManArrow)
				m_objChessManArrow.SetActive(false);
			if(null != m_objRankBg)
				m_objRankBg.SetActive(false);
			return;
		}
		
		SetPosTurnArrow();
	}
	
	/// <summary>
	/// When highlighted the three widgets sit 50 to 52 above the recorded depth. Otherwise they
	/// drop by 10 per rank: recorded depth 20 and rank 2 give colour 0, arrow 1 and background 2,
	/// so arrows with a larger rank number draw beneath.
	/// </summary>
	public void SetRankArrowDepth(bool bOn, int rank = 0)
	{
		if (null != m_objRankBg)
		{
            MBWidgetUtil.SetDepth(m_objRankBg, bOn ? m_orgArrowDepth + 52 : m_orgArrowDepth + 2 - rank * 10);
		}
		if (null != m_objRankArrow)
		{
            MBWidgetUtil.SetDepth(m_objRankArrow, bOn ? m_orgArrowDepth + 51 : m_orgArrowDepth + 1 - rank * 10);
		}			
		if (null != m_objRankColor)
		{
            MBWidgetUtil.SetDepth(m_objRankColor, bOn ? m_orgArrowDepth + 50 : m_orgArrowDepth + 0 - rank * 10);
		}
	}
	
	public void SetRank(int n_Src)
	{
		if (null != m_objRankArrow)
		{
			MBNGUIUtil.SetLabelText(m_objRankArrow, n_Src.ToString()+"등");
		}
	}

	public void SetPosTurnArrow()
	{
		if (null != m_objTurnArrow)
		{
            m_objTurnArrow.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 200, 0);
		}
	}

	public void ShowChessmanArrow(bool bShow)
	{
		if(null != m_objChessManArrow)
		{
			m_objChessManArrow.SetActive(false);
			m_objChessManArrow.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y+200, 0);
		}
	}
	
	public bool IsShowChessmanArrow()
	{
		if(null != m_objChessManArrow)
		{
			return m_objChessManArrow.activeSelf;
		}
		return false;
	}
	
	/// <summary>
	/// bOn grows the rank arrow to 1.2, sets its position tween to run from y 20 to 45 over 0.4 s,
	/// and sets bScaleUp so Update grows the piece from 0.87 to full base. Otherwise the piece and
	/// arrow shrink over 0.3 s to 0.87, or to 0.8 on an edge land other than land 0, with a 0 to 15
	/// tween over 1 s. LoadArrowObject must have run first.
	/// </summary>
	public void SetCaracterScale(bool bOn)
	{
		if(bOn)
		{
			bScaleUp = true;
			fTime = 0;

			iTween.ScaleTo(m_objChessManArrow, iTween.Hash("scale", Vector3.one*1.2f, "easetype", iTween.EaseType.linear, "time", 0.3f, "islocal", true));

			if (null != m_objRankBg)
			{
				m_objRankBg.SetActive(false);
			}

			m_objChessManArrow.transform.GetChild(0).GetComponent<TweenPosition>().from = new Vector3(0,20,0);
			m_objChessManArrow.transform.GetChild(0).GetComponent<TweenPosition>().to = new Vector3(0,45,0);
			m_objChessManArrow.transform.GetChild(0).GetComponent<TweenPosition>().duration = 0.4f;
		}
		else
		{
			float fScale = 0.87f;
			if (MBLandManager.Instance().IsEdgeLand(GetCurrentLand().n_Id) && GetCurrentLand().n_Id != 0)
			{
				fScale = 0.8f;
			}

			iTween.ScaleTo(gameObject, iTween.Hash("scale", v_OrgScale*fScale, "easetype", iTween.EaseType.linear, "time", 0.3f, "islocal", true));
			iTween.ScaleTo(m_objChessManArrow, iTween.Hash("scale", Vector3.one*fScale, "easetype", iTween.EaseType.linear, "time", 0.3f, "islocal", true));
			if (null != m_objRankBg)
			{
				m_objRankBg.SetActive(true);
			}	
			m_objChessManArrow.transform.GetChild(0).GetComponent<TweenPosition>().from = new Vector3(0,0,0);
			m_objChessManArrow.transform.GetChild(0).GetComponent<TweenPosition>().to = new Vector3(0,15,0);
			m_objChessManArrow.transform.GetChild(0).GetComponent<TweenPosition>().duration = 1f;
		}
		SetRankArrowDepth(bOn, (int)GetMyRank());
	}
	
	/// <summary>
	/// A bankrupt player's panel is forced off whatever bOn is; otherwise the panel is off when bOn
	/// is false.
	/// </summary>
	public void SetChessManTrunOn(bool bOn)
	{
		if (IsBankrupt)
		{
			obj_UserInfo.SetUserInfoOff(true);
			return;
		}
		
		if (null != obj_UserInfo)
		{
			obj_UserInfo.SetUserInfoOff(!bOn);
		}
	}
	
	/// <summary>
	/// Loads the thrown-dice object once. The local player uses the equipped dice and others the
	/// dice looked up by nDiceIndex; if the animation prefab for byLevel fails to load, a default
	/// dice animation is used. Later calls do nothing while m_dice exists, even with other
	/// arguments.
	/// </summary>
	public void LoadDice(int nDiceIndex, byte byLevel)
	{
        if (m_dice == null)
        {
            MBUserInfo userInfo = MBUserInfo.Instance;
            if (MB_USER_TYPE.LOCAL == e_UserType)
            {
                diceData = userInfo.usingDice.GetDiceData();
            }
            else
            {
                diceData = MBDiceData.GetDiceById_Exception(nDiceIndex);
            }

            if (null != diceData)
            {
                GameObject objDice = MBUtil.LoadPrefabOrigTransform(diceData.GetAniThrowStr(byLevel), MBGamePlayManager.Instance().m_SceneGame.m_objGame3D, true, 2);

                if (null == objDice)
                {
                    objDice = MBUtil.LoadPrefabOrigTransform(MBResConst.dice_throw + "/dice_ani_01_1", MBGamePlayManager.Instance().m_SceneGame.m_objGame3D, true, 2);
                }

                if (null != objDice)
                {
                    m_dice = objDice.GetComponent<MBDice>();
                }

                if (null != m_dice)
                {
                    m_dice.SetChessManInfoOrder(e_UserInfoOrder);
                    m_dice.SetDiceLevel(byLevel);
                    m_dice.SetDiceID(nDiceIndex);
                    m_dice.HideDice();
                }
            }
        }
	}
	
	public MBDice Get3DDice()
	{
		return m_dice;
	}

	/// <summary>
	/// Zeroes the cash and runs only the cash counter, which stops any running total animation, so
	/// the panel counts down to 0.
	/// </summary>
	public void SetBankrupt()
	{
		m_dMoneyCash = 0;
		m_dMoneyCashDisplayAmount = 0;
		CashMoneyAni(true, false);
		SetNameVisible(false);
	}
	
	public void SetMoneyToDeprived(MB_CHESSMAN eTarget, double d_SrcMoney)
	{
		m_eMoneyDeprivedTarget = eTarget;
		m_dMoneyToDeprived = d_SrcMoney;
	}
	
	public double GetMoneyToDeprived()
	{
		return m_dMoneyToDeprived;
	}

	public MB_CHESSMAN GetMoneyToDeprivedTarget()
	{
		return m_eMoneyDeprivedTarget;
	}
	
	public bool IsCashMoneyAni()
	{
		return bln_CashMoneyAni;
	}
	
	/// <summary>
	/// Stores the new cash and total, after first copying the old stored values into the display
	/// fields so that the next CashMoneyAni counts from the previous value. The panel changes only
	/// once CashMoneyAni is called after this.
	/// </summary>
	public void SetMoneyData(double dTotal, double dCash)
	{
		m_dMoneyCashDisplay = m_dMoneyCash;
		m_dMoneyAllDisplay = m_dTotalCash;
		
		m_dTotalCash = dTotal;
		m_dMoneyCash = dCash;
	}

	private float fCashMoneyTime;
	private double m_dPreCashMoney;
	
	private float fAllMoneyTime;
	private double m_dPreAllMoney;
	
	/// <summary>
	/// Starts the cash counter (and the total counter when _totlaAni is set) from the current
	/// display value. The signed amount is cash minus display, so display 1000 and cash 400 give
	/// -600. Passing false stops the cash animation where it is.
	/// </summary>
	public void CashMoneyAni(bool bln_AniEnable = true, bool _totlaAni = true)
	{
		if (bln_AniEnable)
		{
			TotalMoneyAni(_totlaAni);
			fCashMoneyTime = 0;
			m_dMoneyCashDisplayAmount = 0;
			m_dPreCashMoney = m_dMoneyCashDisplay;
			if (m_dMoneyCashDisplay > m_dMoneyCash)
			{
				m_dMoneyCashDisplayAmount = ((m_dMoneyCashDisplay - m_dMoneyCash) * -1);
			}
			else
			{
				m_dMoneyCashDisplayAmount = m_dMoneyCash - m_dMoneyCashDisplay;
			}
		}
		
		bln_CashMoneyAni = bln_AniEnable;
	}

	/// <summary>
	/// Same as CashMoneyAni for the total figure; passing false stops it without touching the
	/// amounts.
	/// </summary>
	public void TotalMoneyAni(bool bln_AniEnable = true)
	{
		if (bln_AniEnable)
		{
			fAllMoneyTime = 0;
			m_dMoneyAllDisplayAmount = 0;
			m_dPreAllMoney = m_dMoneyAllDisplay;
			if (m_dMoneyAllDisplay > m_dTotalCash)
			{
				m_dMoneyAllDisplayAmount = ((m_dMoneyAllDisplay - m_dTotalCash) * -1);
			}
			else
			{
				m_dMoneyAllDisplayAmount = m_dTotalCash - m_dMoneyAllDisplay;
			}
		}
		
		bln_TotalMoneyAni = bln_AniEnable;
	}

	
	public bool IsTotalMoneyAni()
	{
		return bln_TotalMoneyAni;
	}
	
	public void SetDiceNumber(int nSrcDice1, int nSrcDice2)
	{
		m_nDice1 = nSrcDice1;
		m_nDice2 = nSrcDice2;
	}
	
	/// <summary>
	/// A double needs two positive, equal dice, so the zeros from InitDice never count: 3 and 3 is
	/// true, 0 and 0 is false.
	/// </summary>
	public bool IsDouble()
	{
		if (m_nDice1 > 0 && m_nDice2 > 0)
		{
			if (m_nDice1 == m_nDice2)
			{
				return true;
			}
		}
		return false;
	}
	
	public void InitDice()
	{
		m_nDice1 = 0;
		m_nDice2 = 0;
	}
	
	/// <summary>
	/// null clears the key. Otherwise the data is copied into an object owned here (reused if one
	/// exists), marked with this order as owner, and both gold-key counters restart at 0.
	/// </summary>
	public void SetGoldKey(MBGoldKey srcGoldKey)
	{
		if (srcGoldKey == null)
		{
			obj_GoldKey = null;
			return;
		}
		
		if (obj_GoldKey == null)
		{
			obj_GoldKey = new MBGoldKey();
		}
		
		obj_GoldKey.CopyData(srcGoldKey);
		obj_GoldKey.e_Owner = e_Order;
		
		m_nGoldKeyStep = 0;
		m_nTempGoldKeyValue = 0;
	}
	
	/// <summary>
	/// Returns -1 for panel slots ORDER_0 and ORDER_2 and 1 for the other slots.
	/// </summary>
	public float GetUIDirection()
	{
		float f_Src = 1.0f;
		if (e_UserInfoOrder == MB_CHESSMAN_USERINFO.ORDER_0 ||
		    e_UserInfoOrder == MB_CHESSMAN_USERINFO.ORDER_2)
		{
			f_Src = -1.0f;
		}
		return f_Src;
	}

	/// <summary>
	/// Debt not covered by cash plus the selected lands, floored at 0: owing 500 with 200 cash and
	/// 250 selected gives 50.
	/// </summary>
	public double GetLackMoneyAfterCurrentLandSell()
	{
		double dTotalSellValue = GetTotalSellPrice();
		double dLackMoney = GetMoneyToDeprived() - m_dMoneyCash - dTotalSellValue;
		dLackMoney = (dLackMoney < 0) ? 0 : dLackMoney;
		return dLackMoney;
	}
	
	/// <summary>
	/// Debt not covered by cash alone, floored at 0: owing 500 with 200 cash gives 300, and with
	/// 600 cash gives 0.
	/// </summary>
	public double GetLackMoney()
	{
		double dLackMoney = (GetMoneyToDeprived()) - m_dMoneyCash;
		dLackMoney = (dLackMoney < 0) ? 0 : dLackMoney;
		return dLackMoney;
	}
	
	private double m_nLoanGameMoney;
	private double m_nLoanUserDataGold;
	
	public void SetLoanGameMoney(double money)
	{
		m_nLoanGameMoney = money;
	}
	
	public void SetLoanUserDataGold(double money)
	{
		m_nLoanUserDataGold = money;
	}
	
	public double GetLoanGameMoney()
	{
		return m_nLoanGameMoney;
	}
	
	public double GetLoanUserDataGold()
	{
		return m_nLoanUserDataGold;
	}
	
	/// <summary>
	/// Gold-key skill flags keyed by skill, built by InitGoldKeySkill. PurposeLand, GetArrowPos,
	/// ComebackCamera and StartDiceFlow read DOUBLEDICE from it.
	/// </summary>
	public System.Collections.Generic.Dictionary<MB_SKILL_GOLDKEY, bool> m_dIcGoldKeySkill;
	
	public void SetLoanAvailable(bool bLoan)
	{
		m_bLoanAvailable = bLoan;
	}
	
	public bool IsLoanAvailable()
	{
		return m_bLoanAvailable;
	}
	
	/// <summary>
	/// For the local player, adds a price label named sellObj at a fixed local offset under the
	/// land's board overlay, so that RemoveSellPanel can find it by that name. The land is recorded
	/// in l_sellLand for every player.
	/// </summary>
	public void LoadSellPanel(MBLand land)
	{
		if (MB_USER_TYPE.LOCAL == e_UserType)
		{
			
			string strPath = MBResConst.IN_GAME_PREFAB_PATH + "land_price";
			float posZ = MBLandManager.Instance().GetLandPosZ(land.n_Id);
			
			posZ = -8000;
			GameObject objParen = land.ObjBoardOver;
			
			GameObject objShow = MBUtil.LoadBuildingSkillObject(strPath
			                                                    , objParen
			                                                    , posZ, Vector3.one);
			double price = land.GetSellPrice();
			
			UILabel priceLabel = objShow.transform.GetChild(0).GetComponent<UILabel>();
			//=========================== Set Text ===========================//
			priceLabel.text = MBUtil.GetMoneyStringTwoLayer(price, false);
			
			//=========================== Set Position ===========================//
			objShow.transform.localPosition = new Vector3(-7, 72, -8050);
			
			objShow.name = "sellObj";
		}
		this.l_sellLand.Add(land);
	}
	
	/// <summary>
	/// For the local player, destroys the sellObj panel on each recorded land; the record list is
	/// emptied for every player.
	/// </summary>
	public void RemoveSellPanel()
	{
		if (MB_USER_TYPE.LOCAL == e_UserType)
		{
			
			for (int i = 0; i < l_sellLand.Count; i++)
			{
				MBUtil.DestroyObject(l_sellLand[i].ObjBoardOver.transform.Find("sellObj").gameObject);
			}
		}
		l_sellLand.Clear();
	}
	
	/// <summary>
	/// Empties the selection through RemoveLandSellList, so each land also gets its owner colours,
	/// red flag and position restored instead of only being dropped from the list.
	/// </summary>
	public void InitLandSellList()
	{
		while (l_LandSell.Count > 0)
		{
			RemoveLandSellList(l_LandSell[0]);
		}
		l_LandSell.Clear();
	}
	
	/// <summary>
	/// Toggles a land in the sale selection. It returns true when the land was added, and false
	/// when it was removed or when the land belongs to another order.
	/// </summary>
	public bool LandSellList(MBLand obj_Land)
	{
		if (e_Order != obj_Land.e_Owner)
		{
			return false;
		}
		bool bExist = false;
		for (int i = 0; i < l_LandSell.Count; i++)
		{
			if (l_LandSell[i] == obj_Land)
			{
				bExist = true;
				break;
			}
		}
		
		bool blnResult = false;
		if (bExist)
		{
			RemoveLandSellList(obj_Land);
			blnResult = false;
		}
		else
		{
			AddSellLand(obj_Land);
			blnResult = true;
		}
		return blnResult;
	}
	
	/// <summary>
	/// Restores the owner's tile and building colours at full alpha, the land name colour, the red
	/// flag and the land's original position, then drops the land from the selection.
	/// </summary>
	public void RemoveLandSellList(MBLand obj_Land)
	{
		if (null == obj_Land)
		{
			return;
		}
		
		for (int i = 0; i < l_LandSell.Count; i++)
		{
			if (l_LandSell[i] == obj_Land)
			{
				Color c_Src = MBColor.ChessManLand(e_Order);
                Color c_Src2 = MBColor.ChessMan(e_Order);
                obj_Land.ChangeLandTileColor(new Color(c_Src.r, c_Src.g, c_Src.b, 1f));
                obj_Land.ChangeBuildingColor(new Color(c_Src2.r, c_Src2.g, c_Src2.b, 1f));
                obj_Land.UINameColor(MBColor.LandName(obj_Land, !obj_Land.bln_OpenLanded));
                obj_Land.CheckRedEnable(false,true);
				obj_Land.transform.localPosition = obj_Land.v_OrgPos;
				l_LandSell.Remove(obj_Land);
			}
		}
	}



	public void SetTravelLandId(int n_SrcLandId)
	{
		n_TravelLandId = n_SrcLandId;
	}
	
	public int GetTravelLandId()
	{
		return n_TravelLandId;
	}

	private int n_PrisonDiceNum = -1;
	public void SetPrisonDiceNum(int n_Src)
	{
		n_PrisonDiceNum = n_Src;
	}
	
	public int GetPrisonDiceNum()
	{
		return n_PrisonDiceNum;
	}
	
	public MBLand GetArrivalLand()
	{
		return m_ArrivalLand;
	}
	
	/// <summary>
	/// Counts forward steps from one land id to another and stores the target as the arrival land.
	/// Equal ids mean a full lap and return the land count without setting the arrival land. A null
	/// lookup advances the id without counting and wraps it to 0 once it reaches 32; with lands 0
	/// to 31 and none at 32, going from 30 to 2 passes 31, the empty 32, 0 and 1 and returns 4.
	/// </summary>
	public int GetLandMoveNumberFromTo(int n_SrcFrom, int n_SrcTo)
	{
		MBLand obj_Src;
		int n_Current = n_SrcFrom;
		int n_Num = 0;
		if (n_SrcFrom == n_SrcTo)
		{
			return MBLandManager.Instance().l_Land.Count;
		}
		
		while (true)
		{
			obj_Src = MBLandManager.Instance().GetLandById(n_Current);
			if (obj_Src == null)
			{
				n_Current ++;
				if (n_Current >= 32)
				{
					n_Current = 0;
				}
				continue;
			}
			if (obj_Src.n_Id != n_SrcTo)
			{
				n_Current++;
				n_Num++;
			}
			else
			{
				break;
			}
		}
		
		m_ArrivalLand = MBLandManager.Instance().GetLandById(n_SrcTo);
		return n_Num;
	}
	
	// 역방향
	public int GetLandMoveNumberFromToReverse(int n_SrcFrom, int n_SrcTo)
	{
		// Mirror of GetLandMoveNumberFromTo that walks downward and returns a negative count, for
		// example -3 for three steps back; a negative count given to MoveToLandByNumber makes
		// NewUpdateMove step with GetPrevLandId. A null lookup moves one id lower, and at 0 or
		// below the walk restarts from 32.
		MBLand obj_Src;
		int n_Current = n_SrcFrom;
		int n_Num = 0;
		if (n_SrcFrom == n_SrcTo)
		{
			return MBLandManager.Instance().l_Land.Count;
		}
		
		while (true)
		{
			obj_Src = MBLandManager.Instance().GetLandById(n_Current);
			if (obj_Src == null)
			{
				n_Current--;
				if (n_Current <= 0)
				{
					n_Current = 32;
				}
				continue;
			}
			if (obj_Src.n_Id != n_SrcTo)
			{
				n_Current--;
				n_Num--;
			}
			else
			{
				break;
			}
		}
		
		m_ArrivalLand = MBLandManager.Instance().GetLandById(n_SrcTo);
		return n_Num;
	}
	
	public MBLand GetCurrentLand()
	{
		return MBLandManager.Instance().GetLandById(n_LandId);
	}

	/// <summary>
	/// Only types 2 and 3 fire an idle trigger; any other value does nothing.
	/// </summary>
	public void SetIdleAnimaiton( int _idleType = 2)	
	{
		if(_idleType == 2)
		{
			m_AnimChessMan.SetTrigger(MBCharAniConst.IDLE02);
		}
		else if(_idleType == 3)
		{
			m_AnimChessMan.SetTrigger(MBCharAniConst.IDLE03);
		}
	}
	// 지나가며 처리되는 일들
	private void LandEventPass()
	{
		// Runs after each forward hop for the land just entered. On the start land it pays the
		// salary: when steps remain, the pending last-hop arc is dropped, ShowStartEffect slows
		// the move and the salary popup is queued; the money counter and sound play in either
		// case. A positive bonus salary also lights the start effect, which Invoke hides again
		// after 1.3 s by method name. Any other land restores the normal move speed.
		MBLand curLand = GetCurrentLand();


		if(curLand == null)
		{
			return;
		}
		if (curLand.obj_LandData.e_Type == MB_LAND_TYPE.START)
		{
			// 무조건 출퇴근 시간 처리를 해줍니다
			if (n_LandMoveRemainNum != 0)
			{
				bLastAni = false;	// disable laster ani.

                ShowStartEffect(false, false, m_eStartType);
				MBPopupManager.Instance().AddPopup_Salary(this);
			}
			CashMoneyAni(true);
			MBSoundManager.Instance().PlayOneShot("get_salary");
			if( 0 < m_dBonusSalary )
			{
				MBGamePlayManager.Instance().m_SceneGame.SetStartEffect(true);
			}

			Invoke("HideStartEffect", 1.3f);
		}
		else
		{
			SetMoveSpeedRate(1.0f);
		}
	}

    /// <summary>
    /// Highlights land 0 and dims the rest. When the piece is only passing (neither arriving nor
    /// travelling) it plays a narration and cuts the speed rate to 0.01, so a 0.1 s hop would take
    /// 10 s. A callback 0.8 s later restores the board and rate 1, and on arrival also ends the
    /// action with startType. In the in-game tutorial the bonus salary is forced to a fixed amount.
    /// </summary>
    public void ShowStartEffect(bool bStartArrival, bool bTravel = false, MB_GAME_ACTION startType = MB_GAME_ACTION.NONE)
    {
        MBLandManager.Instance().ClearBrightLand();

        if (e_State == MB_CHESSMAN_STATE.TRAVEL)
        {
            MBGamePlayManager.Instance().m_nbTravel = true;
        }

        MBLandManager.Instance().AddBirghtLand(0);
        MBLandManager.Instance().ChangeLandColorExceptBirghtLand(false);

        if( MBTutorialManager.Instance().IsIngameTutorial )
        {
            m_dBonusSalary = 850000;
        }

        if (!bStartArrival && !bTravel)
        {
            if (MBGlobal.Instance().IsCompetition)
            {
                MBSoundManager.Instance().PlayOneVoice("nar_startpos_pass1");
            }
            else
            {
                MBSoundManager.Instance().PlayOneVoice("nar_startpos_pass");
            }
            SetMoveSpeedRate(0.01f);
        }

        // A last-hop arc that is already running is restarted as a 1.1 s arc at animator speed
        // 0.2.
        if (fLastTime > 0)  // clear last ani.
        {
            fLastTime = 0;
            fLastDurationTime = 1.1f;
            m_fMoveSleepSec = fLastDurationTime;
            m_AnimChessMan.speed = 0.2f;
            bLastAni = true;
        }
        MBGlobal.Instance().DelayFunc(0.8f, () =>
        {
            MBLandManager.Instance().ChangeBlockToNormal();
            SetMoveSpeedRate(1);
            if (bStartArrival)
            {
                MBGamePlayManager.Instance().SetActionState(MB_ACTION_STATE.NULL);
                MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.MOVE_FINISHED, MB_GAME_ACTION.NONE);
				MBGamePlayManager.Instance().m_CurAction.ActionFinished(startType);
            }
        });
    }

	void HideStartEffect()
	{
		MBGamePlayManager.Instance().m_SceneGame.SetStartEffect(false);
	}
	
	public void DisappearDice()
	{
		if (m_dice != null && m_dice.gameObject.activeInHierarchy)
		{
			MBGlobal.Instance().m_MainFrame.StartCoroutine(m_dice.Disappear());
		}
	}
	
	/// <summary>
	/// True when the land is a festival land or CheckCombo reports 2 or 3; LandEventArrival then
	/// skips the plain land narrations.
	/// </summary>
	private bool IsMultyValueCheck(MBChessMan curChessman, MBLand curLand)
	{
		bool bMulti = false;
		
		bool bCombo2 = false;
		bool bCombo3 = false;
		bool bFestival = false;
		
		MB_CHESSMAN eOrder = curChessman.e_Order;
		int nLandId = curLand.n_Id;
		
		int nComboCheckResult = MBLandManager.Instance().CheckCombo(curChessman, curLand);
		
		bCombo2 = (2 == nComboCheckResult);
		bCombo3 = (3 == nComboCheckResult);
		
		if (curLand.e_LandEventType == MB_LAND_EVENT_TYPE.FESTIVAL)
		{
			bFestival = true;
		}
		
		if (!bFestival && !bCombo2 && !bCombo3)
		{
			bMulti = false;
		}
		else
		{
			bMulti = true;
		}
		
		return bMulti;
	}
	
	/// <summary>
	/// Handles stopping on the current land. It collects a super key lying there, registers the
	/// piece on the land, returns to READY, and clears the prison counter, wanted marker and gold
	/// key, then reacts by land type. Unless the game is in PRICE_RISE_EFFECT or the land is the
	/// start land, the block at the end then reports MOVE_FINISHED or finishes a travel-select
	/// action. It does not do so when an own-land effect or the team tutorial will finish later, or
	/// when a mission run is in progress.
	/// </summary>
	public void LandEventArrival(MB_GAME_ACTION startType=MB_GAME_ACTION.NONE)
	{
		MBLand curLand = GetCurrentLand();
		if(curLand == null)
		{
			return;
		}

		MBGamePlayManager.Instance().obj_GameDiceButton.ShowLandMoveCount(false);
		MBLandManager.Instance().SetMissionKeyUpAndDown(n_LandId, false);

		if(MBGamePlayManager.Instance().m_superkeyStructArr != null)
		{
			// Only the last matching key index is kept. That entry's land is set to 0 at once and
			// its object is destroyed 0.21 s later, just after the 0.2 s rise.
			int nDeleteIdx = -1;
			for(int i=0; i<MBGamePlayManager.Instance().m_superkeyStructArr.Length; i++)
			{
				if(MBGamePlayManager.Instance().m_superkeyStructArr[i].GetLandNum() == n_LandId)
				{
					GameObject _object = MBGamePlayManager.Instance().m_superkeyStructArr[i].GetGameObject();
					if(_object != null)
					{
						MBSoundManager.Instance().PlayVoiceCommon("get_goldkey");
						MBSoundManager.Instance().PlayOneShot("magickey_up");
                        MBSoundManager.Instance().PlayOneShotDelay("magickey_down", 0.8f);

						Vector3 vpos = _object.transform.localPosition;
						iTween.MoveTo(_object, iTween.Hash("position", new Vector3(vpos.x, vpos.y+300, vpos.z), "time", 0.2f, "islocal", true));

						nDeleteIdx = i;
					}
				}
			}

			if(nDeleteIdx != -1)
			{
				MBGamePlayManager.Instance().m_superkeyStructArr[nDeleteIdx].SetLandNum(0);
				MBGlobal.Instance().DelayFunc(0.21f, () => {
					MBGamePlayManager.Instance().m_superkeyStructArr[nDeleteIdx].DestoryObj();
				});
			}
		}

		curLand.AddOnChessMan(m_eOrder);	// 현재 지역에 나를 등록
		ChangeState(MB_CHESSMAN_STATE.READY);
		SetPrisonDiceNum(-1);
		
		
		MBGamePlayManager.Instance().obj_Dice.PlayDiceUIAni(false);				// 남은 주사위 횟수를 보인다.
		
		GetCurrentLand().AttemptLandPosState(MB_LAND_POS_STATE.GO_DOWN_N_UP);
		
		MBGamePlayManager.Instance().EnableLandDest(false);						// 지명수배 해제
		
		// 매직키 해제
		obj_GoldKey = null;

		// bShowAnim and bTuto mark branches that finish the move later on their own, so the shared
		// finishing block below must not finish it as well.
		bool bShowAnim = false;
		bool bTuto = false;
		
		switch (curLand.obj_LandData.e_Type)
		{
		case MB_LAND_TYPE.CHANCE:	// 찬스 카드를 획득합니다.
			SetAniState(MB_CHESSMAN_ANI_STATE.GOOD);
			break;
		case MB_LAND_TYPE.START:	// 시작 지점입니다.
			//======== 튜토리얼 ========//
			if( null != MBGamePlayManager.Instance().m_objTutorialManager && 
				MBGamePlayManager.Instance().m_objTutorialManager.CheckEventTutorial(EVENT_TUTORIAL_TYPE.START) &&
				e_Order == MBChessManManager.Instance().e_LocalUserOrder )
			{
				MBGamePlayManager.Instance().m_objTutorialManager.ShowEventTutorialText(EVENT_TUTORIAL_TYPE.START, () => {
					MBPopupManager.Instance().AddPopup_Salary(this);
					SetAniState(MB_CHESSMAN_ANI_STATE.GOOD);
					ShowStartEffect(true, false, startType);
				},true);
			}
			else
			{
				//======== 튜토리얼 ========//
				MBPopupManager.Instance().AddPopup_Salary(this);
				SetAniState(MB_CHESSMAN_ANI_STATE.GOOD);
				ShowStartEffect(true ,false, startType);
			}

			if (false == MBGamePlayManager.Instance().IsStartPosSound)
			{
				MBSoundManager.Instance().PlayOneVoice("nar_startpos_build");
			}
			MBGamePlayManager.Instance().IsStartPosSound = false;
			break;
		case MB_LAND_TYPE.PRISON:	//무인도
			MBSoundManager.Instance().PlayOneVoice("nar_prison");
			// The prison counter starts at PRISON_STAY_NUM_MAX and the board's prison count goes
			// up by one.
			SetPrisonDiceNum(MBConst.PRISON_STAY_NUM_MAX);
			if (MB_USER_TYPE.LOCAL == e_UserType)
			{
				MBPopupManager.Instance().AddPopup_Info(MB_POPUP_INFO.PRISON_INFO, 0);
			}

			MBLandManager.Instance().SetPrisonCnt((byte)(MBLandManager.Instance().PrisonCnt + 1));

			SetAniState(MB_CHESSMAN_ANI_STATE.BAD);
			MBChessManManager.Instance().SetOtherAniState(e_Order, MB_CHESSMAN_ANI_STATE.BAD);
			MBSoundManager.Instance().CheckCharacterVoice(CharacterData.m_nId, "badbuff", 0);
			break;
		case MB_LAND_TYPE.OLYMPIC:	//올림픽

			//======== 튜토리얼 ========//
			if( null != MBGamePlayManager.Instance().m_objTutorialManager &&
				MBGamePlayManager.Instance().m_objTutorialManager.CheckEventTutorial(EVENT_TUTORIAL_TYPE.PRICERISE)&&
				e_Order == MBChessManManager.Instance().e_LocalUserOrder)
			{
				MBGamePlayManager.Instance().m_objTutorialManager.ShowEventTutorialText(EVENT_TUTORIAL_TYPE.PRICERISE, () => {
					bool bHaveMyLand = false;
					for( int n=0; n<MBLandManager.Instance().GetLandList().Count; ++n )
					{
						MBLand myLand = MBLandManager.Instance().GetLandList()[n];
						if( myLand.e_Owner == e_Order )
							bHaveMyLand = true;
					}
					
					if( true == bHaveMyLand )
					{
						if( true == MBGamePlayManager.Instance().IsMissionCon)
						{
							MB_CHESSMAN conMissionOrder = MBGamePlayManager.Instance().ConMissionOrder;
							if (conMissionOrder == m_eOrder)
							{
								SetAniState(MB_CHESSMAN_ANI_STATE.GOOD);
								MBChessManManager.Instance().SetOtherAniState(e_Order, MB_CHESSMAN_ANI_STATE.GOOD);
							}
							else
							{
								SetAniState(MB_CHESSMAN_ANI_STATE.BAD);
								MBChessManManager.Instance().SetOtherAniState(e_Order, MB_CHESSMAN_ANI_STATE.BAD);
							}
						}
						else
						{
							bool bOlympicPossible =  MBGamePlayManager.Instance().IsPossibleOlympic (e_Order);
							
							if( 0 < MBGlobal.Instance().MaxMultyOlympic && false == bOlympicPossible )
							{
								SetAniState(MB_CHESSMAN_ANI_STATE.BAD);
								MBChessManManager.Instance().SetOtherAniState(e_Order, MB_CHESSMAN_ANI_STATE.BAD);
							}
							else
							{
								SetAniState(MB_CHESSMAN_ANI_STATE.GOOD);
								MBChessManManager.Instance().SetOtherAniState(e_Order, MB_CHESSMAN_ANI_STATE.GOOD);
							}
						}
					}
					MBSoundManager.Instance().CheckCharacterVoice(CharacterData.m_nId, "goodbuff", 0);
					
					MBGamePlayManager.Instance().ChangeGameState (MB_GAME_STATE.MOVE_FINISHED, MB_GAME_ACTION.NONE);
					
					MBGamePlayManager.Instance().m_CurAction.ActionFinished(startType);
				},true);
				// The tutorial path returns here, skipping the landing bounce and the finishing
				// block; its callback finishes the move instead.
				return;
			}
			//======== 튜토리얼 ========//

			bool bExistMyLand = false;
			// A reaction is set only when this order owns at least one land. During a mission it
			// is GOOD when the mission owner is on the same team or there is none; otherwise it is
			// BAD when MaxMultyOlympic is positive and IsPossibleOlympic denies it. The voice
			// plays in every case.
			for( int i=0; i<MBLandManager.Instance().GetLandList().Count; ++i )
			{
				MBLand iterLand = MBLandManager.Instance().GetLandList()[i];
				if( iterLand.e_Owner == e_Order )
					bExistMyLand = true;
			}
			
			if( true == bExistMyLand )
			{
				if( true == MBGamePlayManager.Instance().IsMissionCon)
				{
					MB_CHESSMAN missionOrder = MBGamePlayManager.Instance().ConMissionOrder;

					if (MBUtil.IsSameTeam(missionOrder, m_eOrder) || missionOrder == MB_CHESSMAN.NULL)
					{
						SetAniState(MB_CHESSMAN_ANI_STATE.GOOD);
						MBChessManManager.Instance().SetOtherAniState(e_Order, MB_CHESSMAN_ANI_STATE.GOOD);
					}
					else
					{
						SetAniState(MB_CHESSMAN_ANI_STATE.BAD);
						MBChessManManager.Instance().SetOtherAniState(e_Order, MB_CHESSMAN_ANI_STATE.BAD);
					}
				}
				else
				{
					bool bPossible = MBGamePlayManager.Instance().IsPossibleOlympic (e_Order);
					
					if( 0 < MBGlobal.Instance().MaxMultyOlympic && false == bPossible )
					{
						SetAniState(MB_CHESSMAN_ANI_STATE.BAD);
						MBChessManManager.Instance().SetOtherAniState(e_Order, MB_CHESSMAN_ANI_STATE.BAD);
					}
					else
					{
						SetAniState(MB_CHESSMAN_ANI_STATE.GOOD);
						MBChessManManager.Instance().SetOtherAniState(e_Order, MB_CHESSMAN_ANI_STATE.GOOD);
					}
				}
			}
			MBSoundManager.Instance().CheckCharacterVoice(CharacterData.m_nId, "goodbuff", 0);

            // The land is pushed down by CONLAND_JUMP_HEIGHT and tweened back after 0.1 s, and
            // each piece standing on it gets the same bounce through ConCharacterMoveDownUp.
            GameObject olimpicObj = curLand.gameObject;
            
           
            Vector3 oriPos = olimpicObj.transform.localPosition;

            olimpicObj.transform.localPosition = new Vector3(olimpicObj.transform.localPosition.x, olimpicObj.transform.localPosition.y - MBConst.CONLAND_JUMP_HEIGHT, olimpicObj.transform.localPosition.z);
            iTween.MoveTo(olimpicObj, iTween.Hash("y", oriPos.y, "islocal", true, "delay",0.1f, "time", MBConst.CONLAND_JUMP_ANITIME, "easytype", iTween.EaseType.linear)); 

            List<MB_CHESSMAN> landOnChessman = curLand.GetListOnChessman();

            for (int i = 0; i < MBChessManManager.Instance().GetChessManList().Count; ++i)
            {
                MBChessMan currChessman = MBChessManManager.Instance().GetChessManList()[i];
                
                for (int j=0;j < landOnChessman.Count; j++)
                {
                    if (currChessman.e_Order == landOnChessman[j])
                    {
                        currChessman.ConCharacterMoveDownUp(currChessman);
                    }
                }
            }

			break;
		case MB_LAND_TYPE.TRAVEL:
			// The travel info popup is shown only to the local player, and not while
			// IsFirstAirPlan is set.
			if (MB_USER_TYPE.LOCAL == e_UserType && false == MBGamePlayManager.Instance().IsFirstAirPlan)
			{
				MBPopupManager.Instance().AddPopup_Info(MB_POPUP_INFO.TRAVEL_INFO, 0);
			}
			SetAniState(MB_CHESSMAN_ANI_STATE.PROVOKE);
			MBChessManManager.Instance().SetOtherAniState(e_Order, MB_CHESSMAN_ANI_STATE.PROVOKE);
			MBSoundManager.Instance().CheckCharacterVoice(CharacterData.m_nId, "goodbuff", 0);
			MBSoundManager.Instance().PlayOneVoice("nar_tour");
			break;
		case MB_LAND_TYPE.NORMAL:
			{
				// Chooses the narration: gold-key land; own non-bank land (own-land effect and
				// GOOD reaction, unless a mission is playing); unowned plain land; or land of
				// another team. The last two stay silent when IsMultyValueCheck is true.
				bool bMulti = IsMultyValueCheck(this, curLand);
				if (curLand.e_LandEventType == MB_LAND_EVENT_TYPE.GOLDKEY)
				{
					MBSoundManager.Instance().PlayOneVoice("nar_goldkey");
				}
				else if (curLand.e_Owner == e_Order && curLand.e_LandEventType != MB_LAND_EVENT_TYPE.BANK)
				{
					// 내땅에 도착함
					if(false == MBGamePlayManager.Instance().IsMissionPlaying)
					{
						MBSoundManager.Instance().CheckCharacterVoice(CharacterData.m_nId, "reachmine", 0);
						bShowAnim = true;
						MBGamePlayManager.Instance().m_SceneGame.PlayMultyEffect(5, 0, curLand, startType, false);
						MBGamePlayManager.Instance().GetCurrentChessMan().SetAniState(MB_CHESSMAN_ANI_STATE.GOOD);
					}
				}
				else if (curLand.e_Owner == MB_CHESSMAN.NULL && curLand.e_LandEventType == MB_LAND_EVENT_TYPE.NULL &&
				         curLand.e_LandEventType != MB_LAND_EVENT_TYPE.BANK)
				{
					// 주인 없는 땅
					if (!bMulti)
						MBSoundManager.Instance().PlayOneVoice("nar_land");
				}
				else if (!MBUtil.IsSameTeam(curLand.e_Owner, e_Order) && curLand.e_Owner != MB_CHESSMAN.NULL &&
				         curLand.e_LandEventType != MB_LAND_EVENT_TYPE.BANK)
				{
					// 남의 땅
					if (!bMulti)
					{
						if (MBChessManManager.Instance().GetLocalUser().e_Order == e_Order)
						{
							MBSoundManager.Instance().PlayOneVoice("nar_my_other_land");
						}
						else
						{
							if (curLand.e_Owner == MBChessManManager.Instance().GetLocalUser().e_Order)
							{
								MBSoundManager.Instance().PlayOneVoice("nar_my_other_land");
							}
							else
							{
								MBSoundManager.Instance().PlayOneVoice("nar_my_other_land");
							}
						}
					}
				}
			}

			// In TEAM play, when a player outside the local player's team lands on land owned by
			// another team, a tutorial balloon is shown the first time. The completion flag from
			// MBUserInfo decides whether it shows, and both that flag and the saved preference are
			// then marked done.
			if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM &&
			    curLand.e_Owner != MB_CHESSMAN.NULL &&
			    !MBUtil.IsSameTeam(MBChessManManager.Instance().GetLocalUser().e_Order, e_Order) &&
			    !MBUtil.IsSameTeam(curLand.e_Owner, e_Order))
			{
				int bDone = UnityEngine.PlayerPrefs.GetInt(MBUtil.GetTutorialKey(MBUserInfo.Instance.strUID, FM_EVENT_TUTORIAL.TeamOther), 0);
				bDone = MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.TeamOther) ? 1 : 0;
				if (MBConst.EVENT_TUTORIAL_ENABLE && bDone == 0)
				{		
					bTuto = true;
					MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.TeamOther, -1);
					UnityEngine.PlayerPrefs.SetInt(MBUtil.GetTutorialKey(MBUserInfo.Instance.strUID, FM_EVENT_TUTORIAL.TeamOther), 1);
					
					curLand.ShowTutorialBalloon(true, FM_EVENT_TUTORIAL.TeamOther);
					
					// After the tutorial wait plus 2 s, the move is finished only if the land's
					// EventTutoStart is still set and an action exists; the balloon is hidden in
					// either case.
					MBGlobal.Instance().DelayFunc (MBConst.EVENT_TUTORIAL_WAIT_TIME + 2, () => {
						if(curLand.EventTutoStart && MBGamePlayManager.Instance().m_CurAction != null)
						{
							if (MBGamePlayManager.Instance().m_CurAction.e_Type == MB_GAME_ACTION.TRAVEL_SELECT_RESULT)
							{
								MBGamePlayManager.Instance().m_CurAction.ActionFinished(startType);
							}
							else
							{
								MBGamePlayManager.Instance().ChangeGameState (MB_GAME_STATE.MOVE_FINISHED, MB_GAME_ACTION.NONE);
							}
						}
						curLand.ShowTutorialBalloon(false, FM_EVENT_TUTORIAL.Max);
					});
				}
			}
			break;
		default:
			break;
		}
		
		if (curLand.e_LandEventType == MB_LAND_EVENT_TYPE.GOLDKEY)
		{
			GameObject objEff = MBUtil.LoadPrefabOrigTransform (MBResConst.IN_GAME_PREFAB_PATH+"Fx-Gold_Card01",
			                                                     curLand.transform.Find ("Tile").gameObject);
			
			for (int i=0; i<objEff.transform.childCount; ++i)
			{
				Transform trEff = objEff.transform.GetChild(i);
				trEff.gameObject.SetActive(false);
			}
			
			if(objEff != null)
			{
				if(curLand.emLandLine == MB_LAND_LINE.LINE_1 || curLand.emLandLine == MB_LAND_LINE.LINE_3)
				{
					objEff.transform.Find("Shine1").gameObject.SetActive(true);
				}
			}
			
		}
		if (MBGamePlayManager.Instance().e_GameState != MB_GAME_STATE.PRICE_RISE_EFFECT &&
		    curLand.obj_LandData.e_Type != MB_LAND_TYPE.START)
		{
			// 튜토리얼이 아닐때 
			if (false ==MBTutorialManager.Instance().IsIngameTutorial)
			{
				if (!bShowAnim && !bTuto)
				{
					if (MBGamePlayManager.Instance().m_CurAction != null && MBGamePlayManager.Instance().m_CurAction.e_Type == MB_GAME_ACTION.TRAVEL_SELECT_RESULT)
					{
						MBGamePlayManager.Instance().m_CurAction.ActionFinished(startType);
						MBGamePlayManager.Instance().ChangeGameState (MB_GAME_STATE.MOVE_FINISHED, MB_GAME_ACTION.NONE);
					}
					else if (IsMissionRun)
					{
						IsMissionRun = false;
					}
					else
					{
						MBGamePlayManager.Instance().ChangeGameState (MB_GAME_STATE.MOVE_FINISHED, MB_GAME_ACTION.NONE);
					}
				}
			}
			else
			{
				MBGamePlayManager.Instance().ChangeGameState (MB_GAME_STATE.MOVE_FINISHED, MB_GAME_ACTION.NONE);
				//========== 튜토리얼 ==========//
				MBGamePlayManager.Instance().UpdateTutorialAction();
				//========== 튜토리얼 ==========//
			}
		}
		// The bonus salary counts for this arrival only and is cleared here.
		m_dBonusSalary = 0;
	}

	/// <summary>
	/// Places the piece on nID without animation: it registers the piece there, returns to READY,
	/// hides the dice, bounces the land and reports MOVE_FINISHED at once. The previous land's
	/// occupant list is not touched here, and m_dice must be loaded.
	/// </summary>
	public void SetDirectLand(int nID)
	{
		n_LandId = nID;

		MBLand curLand = GetCurrentLand();

		if(curLand == null)
		{
			return;
		}

		curLand.AddOnChessMan(m_eOrder);	// 현재 지역에 나를 등록
		ChangeState(MB_CHESSMAN_STATE.READY);
		
		
		MBGamePlayManager.Instance().obj_Dice.PlayDiceUIAni(false);				// 남은 주사위 횟수를 보인다.
		m_dice.HideDice();
		
		curLand.AttemptLandPosState(MB_LAND_POS_STATE.GO_DOWN_N_UP);
		
		MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.MOVE_FINISHED, MB_GAME_ACTION.NONE);
		
		MBGamePlayManager.Instance().EnableLandDest(false);						// 지명수배 해제
		
		// 매직키 해제
		obj_GoldKey = null;
	}

	/// <summary>
	/// Ticket kind 1 also updates the info panel's prison exit reservation; other kinds only store
	/// the flag and kind.
	/// </summary>
	public void SetHavePrisonExitKey(bool bHave, int kindTicket)
	{
		m_bHavePrisonExitKey = bHave;
		m_nKindTicket = kindTicket;
		
		if (m_nKindTicket == 1) {
			obj_UserInfo.SetPrisonExitReserve (bHave, 101, false);
		}
	}

	
	public bool IsHavePrisonExitKey()
	{
		return m_bHavePrisonExitKey;
	}

	
	public void SetPrisonExitPrice(double price)
	{
		m_PrisonExitPrice = price;
	}
	
	
	public double GetPrisonExitPrice()
	{
		return m_PrisonExitPrice;
	}

	public double GetMoneyCash()
	{
		return m_dMoneyCash;
	}
	
	public double GetMoneyTotal()
	{
		return m_dTotalCash;
	}

	/// <summary>
	/// Trims the current selection toward a smaller set that still covers the debt. Each pass drops
	/// the latest-added land whose removal keeps cash plus remaining sale value at or above the
	/// debt, and the loop stops when none qualifies. Owing 500 with 100 cash and selection 200,
	/// 300, 150 (total 650): 150 goes (600 ≥ 500), then neither 300 (300) nor 200 (400) can go,
	/// leaving 200 and 300.
	/// </summary>
	public void MakeSellLandCheckList()
	{
		MBLandManager obj_Manager = MBLandManager.Instance();
		
		List<MBLand> l_Land = obj_Manager.GetChessManLandList(e_Order);
		
		l_Land.Sort((MBLand obj_1, MBLand obj_2) => {
			return obj_1.GetSellPrice().CompareTo(obj_2.GetSellPrice());
		});
		
		int i;
		double totalSellValue = 0;
		while (l_LandSell.Count > 0)
		{
			bool bRedo = false;
			
			// 판매가 총합을 구한다.
			totalSellValue = 0;
			for (i = 0; i < l_LandSell.Count; i++)
			{
				totalSellValue += l_LandSell[i].GetSellPrice();
			}
			
			// 가능한 큰 금액부터 판매 후보에 넣기 시작합니다.
			// 판매후 총 합이 구매가 보다 작아지는지 체크합니다.
			for (i = l_LandSell.Count - 1; i >= 0; i--)
			{
				if (totalSellValue + m_dMoneyCash - l_LandSell[i].GetSellPrice() >= GetMoneyToDeprived())
				{
					LandSellList(l_LandSell[i]);
					bRedo = true;
					break;
				}
			}
			
			
			// 방금 전 루프에서 하나도 빼지 못했습니다.(더이상 알려주지 않아도 됩니다.)
			if (!bRedo)
			{
				break;
			}
		}
		
		l_Land.Clear();
		l_Land = null;
	}
	
	/// <summary>
	/// Rebuilds the selection around obj_Land, which stays in it throughout. It adds the owner's
	/// other lands in rising sale price until cash plus selection covers the debt, then trims as
	/// MakeSellLandCheckList does but never drops obj_Land. Owing 1000 with 100 cash, forced 300
	/// and others 100, 200, 500: all three are added (1100 + 100 ≥ 1000), then 200 is dropped (1000
	/// ≥ 1000), and 100 and 500 stay.
	/// </summary>
	public void MakeSellLandCheckListMustHave(MBLand obj_Land)
	{
		MBLandManager obj_Manager = MBLandManager.Instance();
		
		List<MBLand> l_Land = obj_Manager.GetChessManLandList(e_Order);
		
		l_Land.Sort((MBLand obj_1, MBLand obj_2) => {
			return obj_1.GetSellPrice().CompareTo(obj_2.GetSellPrice());
		});
		
		int i;
		double totalSellValue = 0;
		double totalSellValue2 = 0;
		
		InitLandSellList();
		
		AddSellLand(obj_Land);
		
		totalSellValue = obj_Land.GetSellPrice();
		for (i = 0; i < l_Land.Count; i++)
		{
			if (obj_Land.n_Id != l_Land[i].n_Id)
			{
				totalSellValue += l_Land[i].GetSellPrice();
				AddSellLand(l_Land[i]);
				if (totalSellValue + m_dMoneyCash >= GetMoneyToDeprived())
				{
					break;
				}
			}
		}
		
		while (l_LandSell.Count > 0)
		{
			bool bRedo = false;
			
			totalSellValue2 = 0;
			for (i = 0; i < l_LandSell.Count; i++)
			{
				totalSellValue2 += l_LandSell[i].GetSellPrice();
			}
			
			for (i = l_LandSell.Count - 1; i >= 0; i--)
			{
				if ((obj_Land.n_Id != l_LandSell[i].n_Id) &&
				    (totalSellValue2 + m_dMoneyCash - l_LandSell[i].GetSellPrice() >= GetMoneyToDeprived()))
				{
					LandSellList(l_LandSell[i]);
					bRedo = true;
					break;
				}
			}
			
			
			if (!bRedo)
			{
				break;
			}
		}
		
		l_Land.Clear();
		l_Land = null;
	}
	
	
	private Vector3 vOriFlyPos = Vector3.zero;
	private Quaternion vOriFlyRotation;

	/// <summary>
	/// Applies the side effects of entering a state, then records startType and the new state at
	/// the end, so inside the switch e_State still holds the previous state; READY plays
	/// JUMP_FINISH only when coming from MOVE. GOLDKEY runs READY's effects through a nested call
	/// and is then overwritten with GOLDKEY. Animator speed is reset to 1 first.
	/// </summary>
	public void ChangeState(MB_CHESSMAN_STATE e_srcState, MB_GAME_ACTION startType = MB_GAME_ACTION.NONE)
	{
		m_AnimChessMan.speed = 1;

		// Only for the local player, and only when the game state's ordinal is above 8, do MOVE
		// and TRAVEL load the idle parts object.
		if ((int)MBGamePlayManager.Instance().e_GameState > 8 && e_Order == MBChessManManager.Instance().e_LocalUserOrder)
		{
			if (e_srcState == MB_CHESSMAN_STATE.MOVE || e_srcState == MB_CHESSMAN_STATE.TRAVEL)
			{
				MBGamePlayManager.Instance().LoadPartsIdleObject();
			}
		}

		switch (e_srcState)
		{
		case MB_CHESSMAN_STATE.READY:
			if (e_State == MB_CHESSMAN_STATE.MOVE)
			{
				SetAniState(MB_CHESSMAN_ANI_STATE.JUMP_FINISH);
			}
			break;
		case MB_CHESSMAN_STATE.MOVE:
			MBGamePlayManager.Instance().GetObjCameraGame().CancelCamera();
			SetAniState(MB_CHESSMAN_ANI_STATE.JUMP);
			break;
		case MB_CHESSMAN_STATE.GOLDKEY:
			ChangeState(MB_CHESSMAN_STATE.READY);
			break;
		case MB_CHESSMAN_STATE.TRAVEL:
			{
				// The TRAVEL animation starts 0.2 s from now in every case. The flight runs only
				// from a TRAVEL land, and n_LandId switches to the travel target at once. With
				// fDelay 0.2, the hop starts at 0.2 s and the shrink at 0.7 s, PlaneFlyStart runs
				// at 0.4 s, the arrow, name and balloon animation at 0.45 s and the sound at 0.75
				// s, while the fee and the camera reset both come at 2 s.
				MBGlobal.Instance().DelayFunc(0.2f, () => {
					SetAniState(MB_CHESSMAN_ANI_STATE.TRAVEL);
				});
				iTween.Stop(gameObject);

				MBLand currentLand = GetCurrentLand();
				if (currentLand.obj_LandData != null && currentLand.obj_LandData.e_Type == MB_LAND_TYPE.TRAVEL)
				{
					m_fTravelMoveTime = 0.8f;
					float fDelay = 0.2f;
					SetFlyOriPos();
					n_LandId = GetTravelLandId();

					MBLand destLand = MBLandManager.Instance().GetLandById(n_LandId);
					Vector3 vCheckPos;
					if (MBLandManager.Instance().IsEdgeLand(n_LandId))
					{
						vCheckPos = MBUtil.GetEdgeLandPos(destLand);
					}
					else if (destLand != null)
					{
						// A non-edge land marks a point 21 units below the land's original
						// position.
						vCheckPos = new Vector3(destLand.v_OrgPos.x, destLand.v_OrgPos.y - 21, destLand.v_OrgPos.z);
					}
					else
					{
						vCheckPos = Vector3.zero;
					}
					MBGamePlayManager.Instance().SetCheckBlue(vCheckPos);

					Vector3 lastPos = transform.localPosition;

					// The fee runs only when m_nTravelArr[2] is 0 or less. It takes m_dTravelPrice
					// from cash, and from the total outside competition mode, through
					// FMMoneyFlow.SetMoney. In competition mission 123 with an owned airport no
					// balloon is shown and no money moves.
					if (m_nTravelArr[2] <= 0)
					{
						MBGlobal.Instance().DelayFunc(2, () => {
							bool bFree = false;
							if (currentLand.AirPortOrder == MB_CHESSMAN.NULL)
							{
								this.MoneyBalloon.BalloonPopup(MBText.ingame_popup_travel_title, MBPopupManager.Instance().m_dTravelPrice, lastPos, MB_MINIBALLOONTYPE.TAXADD, this);
							}
							else if (MBGlobal.Instance().IsCompetition)
							{
								if (MBGamePlayManager.Instance().m_competitionMissionClass.m_nMissionId != 123)
								{
									this.MoneyBalloon.BalloonPopup(MBText.ingame_popup_travel_title, MBPopupManager.Instance().m_dTravelPrice, lastPos, MB_MINIBALLOONTYPE.TAXADD, this);
								}
								else
								{
									bFree = true;
								}
							}
							else
							{
								this.MoneyBalloon.BalloonPopup(MBText.ingame_popup_travel_title, MBPopupManager.Instance().m_dTravelPrice, lastPos, MB_MINIBALLOONTYPE.TAXADD, this);
							}

							double dPay = MBPopupManager.Instance().m_dTravelPrice * -1;
							if (currentLand.AirPortOrder == e_Order && MBGlobal.Instance().IsCompetition &&
							    null != MBGamePlayManager.Instance().m_competitionMissionClass &&
							    MBGamePlayManager.Instance().m_competitionMissionClass.m_nMissionId == 123)
							{
								dPay = 0;
								bFree = true;
							}

							double dCash = GetMoneyCash();
							double dNewCash = dCash + dPay;
							double dTotal = GetMoneyTotal();
							double dNewTotal = dTotal + dPay;
							if (MBGlobal.Instance().IsCompetition)
							{
								dNewTotal = dTotal;
							}

							if (!bFree)
							{
								FMMoneyFlow.Instance().SetMoney(e_Order, dNewCash, dNewTotal, false);
							}
						});
					}

					MBGamePlayManager.Instance().GetObjCameraGame().AirBalloonZoomIn(0.4f, 180, 0, 0);
					MBGlobal.Instance().DelayFunc(1.8f + fDelay, () => {
						MBGamePlayManager.Instance().GetObjCameraGame().ResetCompulsionCamera(1.8f);
					});
					MBGlobal.Instance().DelayFunc(0.55f + fDelay, () => {
						MBSoundManager.Instance().PlayOneShot("globaltour");
					});
					MBGlobal.Instance().DelayFunc(0.25f + fDelay, () => {
						SetTurnArrowVisible(false);
						SetNameVisible(false);

						MBLand travelLand = MBLandManager.Instance().GetLandById(n_TravelLandId);
						int nAniIdx = 0;
						// Edge lands pick balloon animation 1 to 4 by land type (0 for any other
						// type); other lands use their line's ordinal.
						if (MBLandManager.Instance().IsEdgeLand(travelLand.n_Id))
						{
							switch (travelLand.obj_LandData.e_Type)
							{
							case MB_LAND_TYPE.START:
								nAniIdx = 1;
								break;
							case MB_LAND_TYPE.PRISON:
								nAniIdx = 2;
								break;
							case MB_LAND_TYPE.OLYMPIC:
								nAniIdx = 3;
								break;
							case MB_LAND_TYPE.TRAVEL:
								nAniIdx = 4;
								break;
							}
						}
						else
						{
							nAniIdx = (int)travelLand.emLandLine;
						}

						string strAniName = string.Format("EventLand_travel_start_{0}", nAniIdx);
						MBLandManager.Instance().m_aniAirBalloon.Play(strAniName);
					});
					MBGlobal.Instance().DelayFunc(0.2f + fDelay, () => {
						PlaneFlyStart();
					});
					MBGlobal.Instance().DelayFunc(0.2f, () => {
						bJumpAniDelay = false;
						// The value tween calls UpdateJump by name with 0 to 1 over 0.85 s, eased
						// out cubically. IsLockVisibleIcon then keeps the land item icon hidden
						// until it is cleared.
						iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1f, "easetype", iTween.EaseType.easeOutCubic, "onupdate", "UpdateJump", "time", m_fTravelMoveTime + 0.05f));
						iTween.ScaleTo(gameObject, iTween.Hash("scale", transform.localScale * 0.1f, "time", m_fTravelMoveTime + 0.05f, "delay", 0.5f));
						SetLandItemIconVisible(false);
						IsLockVisibleIcon = true;
					});
				}
			}
			break;
		}

		m_eStartType = startType;
		e_State = e_srcState;
	}

	bool m_bLockVisibleIcon;
	public bool IsLockVisibleIcon
	{
		set{m_bLockVisibleIcon = value;}
		get{return m_bLockVisibleIcon;}
	}

	
	/// <summary>
	/// Ignored while IsLockVisibleIcon is set.
	/// </summary>
	public void SetLandItemIconVisible(bool bVisble, bool bForce = false)
	{
		if (m_objLandItemIcon != null && !IsLockVisibleIcon)
		{
			m_objLandItemIcon.SetActive (bVisble);
		}			
		
	}
	
	public void SetFlyOriPos()
	{
		vOriFlyPos = this.transform.localPosition;
		vOriFlyRotation = this.transform.localRotation;
	}
	
	/// <summary>
	/// Switches the game to PLAY_TRAVEL and turns on emoticon balloons; 0.5 s later it stops the
	/// piece's tweens and hides it.
	/// </summary>
	private void PlaneFlyStart()
	{
		MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.PLAY_TRAVEL, MB_GAME_ACTION.NONE);
		MBUtil.GetScene013Game().EmoticonBalloon = true;
		
		MBGlobal.Instance().DelayFunc (0.5f, () => {
			iTween.Stop(gameObject);
			Enable (false);
		});
	}
	
	/// <summary>
	/// fMaxYPos is the height of the last-hop arc. fLastTime and fLastDurationTime time that arc
	/// while bLastAni is set, and fAddYpos holds its current height.
	/// </summary>
	float fMaxTime = 0.3f;
	float fScaleGoalTime = 1f;
	float fGoalScaleRate = 0.2f;
	float fLastDurationTime = 0.4f;
	float fMaxYPos = 100;

	bool bScaleUp;
	float fTime;
	bool m_bAniPlaying;
	float fAddYpos;
	bool bLastAni;
	float fLastTime;

	/// <summary>
	/// Travel hop driven by the value tween. fTime from 0 to 1 slides the piece linearly from the
	/// saved flight position toward x 720, y 0, and adds a triangular lift that peaks at 100 at
	/// fTime 0.5; 0.25 gives a quarter of the slide plus 50 up. The rotation components are scaled
	/// by fTime as well. SetFlyOriPos must have run first.
	/// </summary>
	public void UpdateJump(float fTime)
	{
		float fAllOffsetX = (720) - vOriFlyPos.x;
		float fAllOffsetY = (0) - vOriFlyPos.y;
		
		float fAllRotateX = (0) - vOriFlyRotation.x;
		float fAllRotateY = (0) - vOriFlyRotation.y;
		float fAllRotateZ = (0) - vOriFlyRotation.z;
		
		float fRate = fTime / 1f;
		
		float fOffsetLerpX = fRate * fAllOffsetX;
		float fOffsetLerpY = fRate * fAllOffsetY;
		
		float fRotateLerpX = fRate * fAllRotateX;
		float fRotateLerpY = fRate * fAllRotateY;
		float fRotateLerpZ = fRate * fAllRotateZ;
		
		fRotateLerpX = fRate * vOriFlyRotation.x;
		fRotateLerpY = fRate * (vOriFlyRotation.y - 180);
		fRotateLerpZ = fRate * vOriFlyRotation.z;
		
		fMaxYPos = 100;

		float fCurJumpYPos;
		float fAmpJumpYPos = fMaxYPos;
		
		if (fTime < 0.5f)
		{
			fCurJumpYPos = fTime/0.5f * fAmpJumpYPos;
		}
		else
		{
			fTime -= 0.5f;
			fCurJumpYPos = fAmpJumpYPos - fTime/0.5f * fAmpJumpYPos;
		}
		
		transform.localPosition = new Vector3(vOriFlyPos.x + fOffsetLerpX,vOriFlyPos.y+ fOffsetLerpY + fCurJumpYPos, vOriFlyPos.z);
		
		SetChessmanRotation(new Vector3(vOriFlyRotation.x + fRotateLerpX, vOriFlyRotation.y + fRotateLerpY, vOriFlyRotation.z + fRotateLerpZ));
		
	}
	
	/// <summary>
	/// Land the current dice total leads to, with the total doubled while the DOUBLEDICE gold-key
	/// skill is on, so 4 + 3 becomes 14 steps.
	/// </summary>
	public MBLand PurposeLand()
	{
		int nTotalDiceValue = MBGamePlayManager.Instance().GetDiceTotal();
		if(true == m_dIcGoldKeySkill[MB_SKILL_GOLDKEY.DOUBLEDICE])
		{
			nTotalDiceValue *= 2;
		}
		MBLand curLand = GetCurrentLand().GetLandFromHere(nTotalDiceValue);
		
		return curLand;
	}
	
	/// <summary>
	/// An edge land gives its edge position. Any other land has its board overlay reparented under
	/// the blue check marker, and the fixed local offset (0, -21, 0) is returned. A null land gives
	/// the zero vector.
	/// </summary>
	public Vector3 GetArrowPos(MBLand curLand)
	{
		Vector3 vArrowPos = Vector3.zero;

		if (null == curLand)
		{
			return vArrowPos;
		}

		if( MBLandManager.Instance().IsEdgeLand(curLand.n_Id))
		{
			vArrowPos = MBUtil.GetEdgeLandPos(curLand);
		}
		else
		{
			MBUtil.ChangeParent(curLand.ObjBoardOver, MBGamePlayManager.Instance().m_SceneGame.m_objCheckBlue);
			vArrowPos = new Vector3(0.0f, -21.0f, 0.0f);
		}
		return vArrowPos;
	}

	/// <summary>
	/// Applies the rule of the overload above to the land reached by the dice total, doubled while
	/// DOUBLEDICE is on.
	/// </summary>
	public Vector3 GetArrowPos()
	{
		Vector3 vArrowPos;
		
		int nTotalDiceValue = MBGamePlayManager.Instance().GetDiceTotal();
		if(true == m_dIcGoldKeySkill[MB_SKILL_GOLDKEY.DOUBLEDICE])
		{
			nTotalDiceValue *= 2;
		}
		MBLand curLand = GetCurrentLand().GetLandFromHere(nTotalDiceValue);
		
		if( MBLandManager.Instance().IsEdgeLand(curLand.n_Id))
		{
			vArrowPos = MBUtil.GetEdgeLandPos(curLand);
		}
		else
		{
			MBUtil.ChangeParent(curLand.ObjBoardOver, MBGamePlayManager.Instance().m_SceneGame.m_objCheckBlue);
			vArrowPos = new Vector3(0.0f, -21.0f, 0.0f);
		}
		
		return vArrowPos;
	}

	/// <summary>
	/// Starts a move of n_srcMoveLandNum lands, forward when positive and backward when negative.
	/// The piece leaves its current land first. The hop length becomes 0.03 s with run speed-up or
	/// in competition, CHESSMAN_MOVE_SPEED when the global move speed is 0, and the global value
	/// otherwise. On the player's own turn outside missions, and in the tutorial only for ORDER_0,
	/// the camera moves and zooms for 0.08 s and MOVE begins 0.09 s later; otherwise MOVE begins at
	/// once.
	/// </summary>
	public void MoveToLandByNumber(int n_srcMoveLandNum, MB_GAME_ACTION startType=MB_GAME_ACTION.NONE)
	{
		GetCurrentLand().RemoveOnChessMan(m_eOrder);
		float fLandMoveTime = MOVE_TIME_1;
		
		n_LandMoveTotalNum = n_srcMoveLandNum;
		
		if (System.Math.Abs(n_LandMoveTotalNum) <= 6)
		{
			fLandMoveTime = MOVE_TIME_0;
		}
		else if (System.Math.Abs(n_LandMoveTotalNum) <= 12)
		{
			fLandMoveTime = MOVE_TIME_1;
		}
		else if (System.Math.Abs(n_LandMoveTotalNum) <= 18)
		{
			fLandMoveTime = MOVE_TIME_2;
		}   
		else
		{
			fLandMoveTime = MOVE_TIME_3;
		}
		fLandMoveTime = MOVE_TIME_3;
		
		fLandMoveTime = fLandMoveTime * 1.5f * 1.7f;            
		fLandMoveTime = CHESSMAN_MOVE_SPEED;
		n_LandMoveRemainNum = n_srcMoveLandNum;

		if(m_bRunSpeedUp || MBGlobal.Instance().IsCompetition)
		{
			f_MoveSleepRemainSec = m_fMoveSleepSec = 0.03f;
		}
		else if(MBGlobal.Instance().fCharMoveSpeed == 0.0f)
		{
			f_MoveSleepRemainSec = m_fMoveSleepSec = CHESSMAN_MOVE_SPEED;
		}
		else
		{
			f_MoveSleepRemainSec = m_fMoveSleepSec = MBGlobal.Instance().fCharMoveSpeed;
		}

		m_fStaySleepSec = 0f;
		m_fMoveSpeedRate = 1f;
		
		
		if( MBTutorialManager.Instance().IsIngameTutorial )
		{
			if( MBGamePlayManager.Instance().GetCurrentChessMan().e_Order == MB_CHESSMAN.ORDER_0)
			{
				Vector3 vTargetPos = new Vector3(transform.localPosition.x, transform.localPosition.y, 0.0f);
				MBGamePlayManager.Instance().GetObjCameraGame().BeginCameraMove(0.08f, vTargetPos);
				MBGamePlayManager.Instance().GetObjCameraGame().BeginCameraZoomIn(0.08f);
				MBGlobal.Instance().DelayFunc(0.08f + 0.01f, ()=>{
					ChangeState(MB_CHESSMAN_STATE.MOVE, startType);
				});
			}
			else
			{
				ChangeState(MB_CHESSMAN_STATE.MOVE, startType);
			}
		}
		else
		{
			if( true == MBGamePlayManager.Instance().IsMyTurn() && false == IsMissionRun )
			{
				float fCameraMovingTime = 0.08f;
				float fDelayTime = fCameraMovingTime + 0.01f;

				Vector3 vTargetPos = new Vector3(transform.localPosition.x, transform.localPosition.y, 0.0f);
				MBGamePlayManager.Instance().GetObjCameraGame().BeginCameraMove(fCameraMovingTime, vTargetPos); 
				MBGamePlayManager.Instance().GetObjCameraGame().BeginCameraZoomIn(fCameraMovingTime);

				MBGlobal.Instance().DelayFunc(fDelayTime, ()=>{
					ChangeState(MB_CHESSMAN_STATE.MOVE, startType);
				});
			}
			else
			{
				ChangeState(MB_CHESSMAN_STATE.MOVE, startType);
			}
		}
	}
	
	IEnumerator Delay(float f_Sec)
	{
		yield return new WaitForSeconds(f_Sec);
	}
	
	/// <summary>
	/// True when any queued skill action is a my-building or ally-building up.
	/// </summary>
	public bool IsCharSkillAction_My_Ally_BuildingUp()
	{
		if (null == m_listCharSkillAction || 0 >= m_listCharSkillAction.Count)
			return false;
		
		for(int i=0; i<m_listCharSkillAction.Count; ++i)
		{
			if (GAME_SKILL_USER.USER_SKILL_MYBUILDING_UP == m_listCharSkillAction[i].m_eCharSkill ||
			    GAME_SKILL_USER.USER_SKILL_ALLYBUILDING_UP == m_listCharSkillAction[i].m_eCharSkill)
				return true;
		}
		return false;
	}
	
	public void InitCharSkillAction()
	{
		if (null != m_listCharSkillAction)
			m_listCharSkillAction.Clear();
	}
	
	public void AddCharSkillAction(GAME_SKILL_USER eSkill, int nExp)
	{
		if (null != m_listCharSkillAction)
		{
			CharacterSkillAction data = new CharacterSkillAction();
			data.m_eCharSkill = eSkill;
			data.m_nSkillExp = nExp;
			
			m_listCharSkillAction.Add(data);
		}
	}
	
	/// <summary>
	/// Replaces the whole queue with this one action.
	/// </summary>
	public void AddCharSkillAction_OnlyOne(GAME_SKILL_USER eSkill, int nExp)
	{
		if (null != m_listCharSkillAction)
		{
			m_listCharSkillAction.Clear();

			CharacterSkillAction data = new CharacterSkillAction();
			data.m_eCharSkill = eSkill;
			data.m_nSkillExp = nExp;
			
			m_listCharSkillAction.Add(data);
		}
	}
	
	/// <summary>
	/// Shows a skill balloon on the current turn player's info panel, which need not be this
	/// piece's. Type 0 uses the rent skill group, 1 the pass group, and 2 the landmark group (only
	/// when its first value is positive). Type 3 plays the queued building-up skills on the scene
	/// and clears the queue. Types 1 and 2 zero their group after use.
	/// </summary>
	public void SkillUpPopup(int nType = 0, MBChessMan curChessman = null)
	{
		if (0 == nType)
		{
			MBGamePlayManager.Instance().GetCurrentChessMan().obj_UserInfo.SetUserSkillBalloonText(m_nSkillIndexArr[0],
			                                                                                       m_nSkillIndexArr[1],
			                                                                                       true,
			                                                                                       m_nSkillIndexArr[2],
			                                                                                       false, curChessman);
		}
		else if (1 == nType)
		{
			MBGamePlayManager.Instance().GetCurrentChessMan().obj_UserInfo.SetUserSkillBalloonText(m_nPassMineArr[0],
			                                                                                       m_nPassMineArr[1],
			                                                                                       true,
			                                                                                       m_nPassMineArr[2], false, null);
			m_nPassMineArr[0] = 0;
			m_nPassMineArr[1] = 0;
			m_nPassMineArr[2] = 0;
		}
		else if (2 == nType)
		{
			if (0 < m_nLandMarkArr[0])
			{
				MBGamePlayManager.Instance().GetCurrentChessMan().obj_UserInfo.SetUserSkillBalloonText(m_nLandMarkArr[0],
				                                                                                       m_nLandMarkArr[1],
				                                                                                       false,
				                                                                                       m_nLandMarkArr[2],
				                                                                                       false, curChessman);
			}
			m_nLandMarkArr[0] = 0;
			m_nLandMarkArr[1] = 0;
			m_nLandMarkArr[2] = 0;
		}
		else if (3 == nType)
		{
			if (null != MBGamePlayManager.Instance().m_SceneGame)
			{
				if (null != m_listCharSkillAction)
				{
					Debug.Log ("### m_listCharSkillAction: " + m_listCharSkillAction.Count.ToString());
					for (int i = 0; i < m_listCharSkillAction.Count; ++i)
					{
						
						switch(m_listCharSkillAction[i].m_eCharSkill)
						{
                        case GAME_SKILL_USER.USER_SKILL_MYBUILDING_UP:
                            
                            Debug.Log ("### PlayCharSkill");
                            MBGamePlayManager.Instance().m_SceneGame.PlayCharSkill(this, FMSKillBalloonManager.BalloonSkillType.MyBuildingUp, m_listCharSkillAction[i].m_nSkillExp);
							break;
                        case GAME_SKILL_USER.USER_SKILL_ALLYBUILDING_UP:
                            Debug.Log ("### PlayCharSkill");
                            MBGamePlayManager.Instance().m_SceneGame.PlayCharSkill(this, FMSKillBalloonManager.BalloonSkillType.AllyBuildingUp, m_listCharSkillAction[i].m_nSkillExp);
                            break;
						}
					}
				}
				InitCharSkillAction();
			}
		}
	}
	// 잔액 변화 팝업
	public void CompletePopup(GameObject popupObj, MB_MINIBALLOONTYPE eType)
	{
		// Closes a balloon popup. With an active rent skill and type TRANSFER, TAKEOVER or
		// OUTPRISON, a scrolling price first counts from the full rent to the discounted one
		// (10000 at 20 percent gives 8000), then the popup slides 150 down and shrinks. Otherwise
		// the slide starts at once, or after 1 s for TAKEOVER. The slide's completion calls
		// DestoryObj by name with the popup.
		if(popupObj == null)
		{
			return;
		}
		
		GameObject popupTextObj = popupObj.transform.Find("Edit_1").gameObject;
		if (0 != m_nSkillIndexArr[0])
		{
			if (MB_MINIBALLOONTYPE.TRANSFER == eType
			    || MB_MINIBALLOONTYPE.TAKEOVER == eType
			    || MB_MINIBALLOONTYPE.OUTPRISON == eType)
			{
				double dMoneySrc = m_dCurrentRentCost;
				double dMoneyDest = dMoneySrc - (m_dCurrentRentCost * 0.01 * m_nSkillIndexArr[2]);
				
				Vector3 vPos = new Vector3(popupObj.transform.localPosition.x, popupObj.transform.localPosition.y-10.0f, popupObj.transform.localPosition.z);
				
				GameObject m_objScrollViewPrice = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Rent_Price",
				                                                                 MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver);
				m_objScrollViewPrice.name = "scrollView";
				m_objScrollViewPrice.transform.localPosition = vPos;
				m_objScrollViewPrice.SetActive(true);
				
				popupTextObj.SetActive(false);
                base.StartCoroutine(MBUtil.StartBalloonRentPrice(popupTextObj.GetComponent<UILabel>(), m_objScrollViewPrice.transform.gameObject, dMoneySrc, dMoneyDest, fScrollSpeed, fScaleDelay, fScaleTime, lastDelayTime, () =>
				                                                                    {
                    popupTextObj.SetActive(true);
                    MBUtil.DestroyObject(m_objScrollViewPrice);
                    vPos = new Vector3(popupObj.transform.localPosition.x, popupObj.transform.localPosition.y - 150, 1);


                    iTween.MoveTo(popupObj, iTween.Hash("position", vPos, "islocal", true, "oncompletetarget", gameObject, "oncomplete", "DestoryObj", "oncompleteparams", popupObj, "easetype", iTween.EaseType.linear, "time", rentPopupUpSpeed));
                    iTween.ScaleTo(popupObj, iTween.Hash("easetype", iTween.EaseType.linear, "scale", Vector3.zero, "time", rentPopupUpSpeed));

                    if (m_objRentUserSkill != null)
                    {
                        iTween.ScaleTo(m_objRentUserSkill, iTween.Hash("scale", Vector3.zero, "easetype", iTween.EaseType.linear, "time", rentPopupUpSpeed));
                        iTween.MoveTo(m_objRentUserSkill, iTween.Hash("position", vPos, "islocal", true, "easetype", iTween.EaseType.linear, "time", rentPopupUpSpeed));
                    }
                }));
				return;
			}
			
		}
		
		float fDelayTime = (MB_MINIBALLOONTYPE.TAKEOVER == eType) ? 1f : 0f;
		MBGlobal.Instance().DelayFunc(fDelayTime, () => { 
			Vector3 vPos = new Vector3(popupObj.transform.localPosition.x, popupObj.transform.localPosition.y - 150, 1);
			
			iTween.MoveTo(popupObj, iTween.Hash("position", vPos, "islocal", true, "oncompletetarget", gameObject, "oncomplete", "DestoryObj", "oncompleteparams", popupObj, "easetype", iTween.EaseType.linear, "time", rentPopupUpSpeed));
			iTween.ScaleTo(popupObj, iTween.Hash("easetype", iTween.EaseType.linear, "scale", Vector3.zero, "time", rentPopupUpSpeed));
		});
		
	}

	public float rentPopupUpSpeed = 0.1f;
	public float rentPopupViewTime = 1.0f;
	public float fScrollSpeed = 0.35f;
	public float fScaleTime = 0.2f;
	public float lastDelayTime = 1f;

	public float fSkillUpTime = 0.3f;
	public int rentPopupDepth = 1000;
	private MB_CHESSMAN_CAM camType = MB_CHESSMAN_CAM.NULL;

	/// <summary>
	/// Stores the rent for CompletePopup and shows it in the money balloon at the piece's position;
	/// an active rent skill adds its percentage text.
	/// </summary>
	public void RentCostPopup(double dLandRentCost, MBChessMan curChessman = null)
	{		
		m_dCurrentRentCost = dLandRentCost;
		m_moneyBalloon.BalloonPopup(MBText.popup_land_info_text_2, dLandRentCost, transform.localPosition, MB_MINIBALLOONTYPE.TRANSFER, this);
		if(m_nSkillIndexArr[0] != 0)
		{
			m_moneyBalloon.SetUserSkillBalloonText(m_nSkillIndexArr[2], false, 0);			
		}
	}
	public void OffCostPopup()
	{
		if(null != m_moneyBalloon)
			m_moneyBalloon.DestoryObj();
	}
	/// <summary>
	/// Called by name from the tween completion in CompletePopup, so renaming it breaks that
	/// callback. Destroys the popup and the skill popup, then clears the rent skill values and
	/// stored rent for the next payment.
	/// </summary>
	public void DestoryObj(GameObject rentCostPopupObj)
	{
		MBUtil.DestroyObject(rentCostPopupObj);
		if (m_objRentUserSkill != null)
		{
			MBUtil.DestroyObject(m_objRentUserSkill);
			m_objRentUserSkill = null;
		}
		m_nSkillIndexArr[0] = 0;
		m_nSkillIndexArr[1] = 0;
		m_nSkillIndexArr[2] = 0;
		m_dCurrentRentCost = 0;
	}
	public GameObject m_objRentUserSkill;
	
	public float fScaleDelay;

	/// <summary>
	/// Count of BalloonPopup calls whose popup has not yet reached CompletePopup; it spaces queued
	/// popups apart.
	/// </summary>
	private int balloonPopupRefCnt = 0;
    // 태그 팝업
	public void BalloonPopup(string title, string text, Vector3 position, MB_MINIBALLOONTYPE eType, double _dMoney = 0)
	{
		// With k popups pending the popup waits k times (up time + view time + 1.5 s), 2.6 s each
		// with the defaults, so a third call while two are pending shows after 5.2 s; the first
		// waits 0.01 s. It rises 190 units, capped at POPUP_MAXHEIGHT - 80, and scales to 0.85.
		// After up time plus view time (1.1 s) it frees its slot and goes to CompletePopup.
		float fTime = ((0 < balloonPopupRefCnt) ? (rentPopupUpSpeed + rentPopupViewTime + 1.5f) * balloonPopupRefCnt : (0.01f));


		balloonPopupRefCnt++;
		MBGlobal.Instance().DelayFunc(fTime, () => { 

			int OringinDepth = rentPopupDepth;


			GameObject prefabObj = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Popup_Salary 4", MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver, true, 1);
			
			prefabObj.name = "BalloonPopup";
			UISprite backWhite = prefabObj.transform.Find("Pop_Bg_2").GetComponent<UISprite>();
			
			UILabel backWhiteTextTitle = prefabObj.transform.Find("Edit_2").GetComponent<UILabel>();
			UILabel backWhiteTextText = prefabObj.transform.Find("Edit_3").GetComponent<UILabel>();
			
			UISprite iconSingle = prefabObj.transform.Find("icon_single_skill").GetComponent<UISprite>();
			UISprite iconDouble = prefabObj.transform.Find("icon_double_skill_1").GetComponent<UISprite>();		
			iconSingle.gameObject.SetActive(false);
			iconDouble.gameObject.SetActive(false);
			backWhiteTextText.gameObject.SetActive(false);
			
			backWhiteTextTitle.effectStyle = UILabel.Effect.Outline;
	
			UILabel backBlueTextTitle = prefabObj.transform.Find("Edit_1").GetComponent<UILabel>();
	
			switch (eType)
			{
			case MB_MINIBALLOONTYPE.TRANSFER:
				backWhite.spriteName = "balloon_R";
				backWhiteTextTitle.effectColor = new Color(133.0f/255.0f, 38.0f/255.0f, 0/255.0f, 1);
				
				backBlueTextTitle.effectStyle = UILabel.Effect.None;
				break;
				
			case MB_MINIBALLOONTYPE.CASH:
				backWhite.spriteName = "balloon_R";
				backWhiteTextTitle.effectColor = new Color(133.0f/255.0f, 38.0f/255.0f, 0/255.0f, 1);

				backBlueTextTitle.effectStyle = UILabel.Effect.None;
				break;

			// Salary popups add the bank bonus line only when the bonus is positive and the bank
			// belongs to this player, or to this player's team in TEAM play. The bonus is stored
			// on MBPopupManager in either case.
			case MB_MINIBALLOONTYPE.SALALY:
				backWhite.spriteName = "balloon_B";
				backWhiteTextTitle.effectColor = new Color(26/255.0f, 144/255.0f, 184/255.0f, 1);
				
				backBlueTextTitle.effectStyle = UILabel.Effect.Outline;
				backBlueTextTitle.effectColor = new Color(0/255.0f, 137.0f/255.0f, 208/255.0f, 1);
				
				// check bank
				MBLand curLandBank = MBLandManager.Instance().GetBank();
				
				MBPopupManager.Instance().m_dSalaryBonus = MBUtil.GetbankPriceMoney();
				
				if (0 < MBPopupManager.Instance().m_dSalaryBonus)
				{
					bool amDumer = false;
					if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
					{
						if(MBUtil.IsSameTeam(e_Order, curLandBank.e_Owner))
						{
							amDumer = true;
						}
					}
					else
					{
						if (e_Order == curLandBank.e_Owner)
						{
							amDumer = true;
						}
					}
					
					if (amDumer)
					{
						string strBankText = MBText.bank_bonus_text;
						MBPopupManager.Instance().m_dSalaryBonus = MBUtil.GetbankPriceMoney();
						
						backWhiteTextText.text = strBankText + MBUtil.GetMoneyStringTwoLayer(MBPopupManager.Instance().m_dSalaryBonus, false);
						
						backWhiteTextText.gameObject.SetActive(true);
					}
				}
				break;
			case MB_MINIBALLOONTYPE.SLOTCASH:
				backWhite.spriteName = "balloon_B";
				backWhiteTextTitle.effectColor = new Color(26/255.0f, 144/255.0f, 184/255.0f, 1);
				
				backBlueTextTitle.effectStyle = UILabel.Effect.Outline;
				backBlueTextTitle.effectColor = new Color(0/255.0f, 137.0f/255.0f, 208/255.0f, 1);
				break;

			case MB_MINIBALLOONTYPE.REFUNDTAX:
				backWhite.spriteName = "balloon_B";
				backWhiteTextTitle.effectColor = new Color(26/255.0f, 144/255.0f, 184/255.0f, 1);
				
				backBlueTextTitle.effectStyle = UILabel.Effect.Outline;
				backBlueTextTitle.effectColor = new Color(0/255.0f, 137.0f/255.0f, 208/255.0f, 1);
				break;

			case MB_MINIBALLOONTYPE.TAXADD: 
				backWhite.spriteName = "balloon_R";
				backWhiteTextTitle.effectColor = new Color(133.0f/255.0f, 38.0f/255.0f, 0/255.0f, 1);
				
				backBlueTextTitle.effectStyle = UILabel.Effect.None;
				break;
				
			case MB_MINIBALLOONTYPE.DOUBLE:
				backWhite.spriteName = "balloon_B";
				backWhiteTextTitle.effectColor = new Color(26/255.0f, 144/255.0f, 184/255.0f, 1);
				
				backBlueTextTitle.effectStyle = UILabel.Effect.None;
				break;
				
			case MB_MINIBALLOONTYPE.TAKEOVER:
			case MB_MINIBALLOONTYPE.OUTPRISON:

				backWhite.spriteName = "balloon_R";
				backWhiteTextTitle.effectColor = new Color(133.0f/255.0f, 38.0f/255.0f, 0/255.0f, 1);
				
				backBlueTextTitle.effectStyle = UILabel.Effect.None;
				break;
			default :
				break;
			}
			
			Vector3 vPos = position;
			prefabObj.transform.localPosition = new Vector3(vPos.x, vPos.y, 1);
			
			backWhiteTextTitle.text = title;
			backBlueTextTitle.text = text;
			
			// Backgrounds and labels get consecutive depths from rentPopupDepth so the labels draw
			// above the backgrounds.
			MBWidgetUtil.SetDepth(prefabObj.transform.Find("Pop_Bg_1").gameObject, OringinDepth);
			MBWidgetUtil.SetDepth(prefabObj.transform.Find("Pop_Bg_2").gameObject, OringinDepth+1);
			MBWidgetUtil.SetDepth(prefabObj.transform.Find("Pop_Bg_3").gameObject, OringinDepth+2);
			MBWidgetUtil.SetDepth(prefabObj.transform.Find("Edit_1").gameObject, OringinDepth+3);
			MBWidgetUtil.SetDepth(prefabObj.transform.Find("Edit_2").gameObject, OringinDepth+4);
			
			vPos = new Vector3(prefabObj.transform.localPosition.x, prefabObj.transform.localPosition.y + 190, prefabObj.transform.localPosition.z);
			prefabObj.transform.localScale = Vector3.zero;
			
			vPos = new Vector3(vPos.x, Mathf.Min(vPos.y, MBConst.POPUP_MAXHEIGHT - 80), vPos.z);
			iTween.MoveTo(prefabObj, iTween.Hash("position", vPos, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "time", rentPopupUpSpeed));
			iTween.ScaleTo(prefabObj, iTween.Hash("scale", new Vector3(0.85f, 0.85f, 0.85f), "time", rentPopupUpSpeed, "islocal", true));
			
			MBGlobal.Instance().DelayFunc((rentPopupUpSpeed + rentPopupViewTime), () => { 
				balloonPopupRefCnt--;
				CompletePopup(prefabObj, eType);
			});
		});
	}


	/// <summary>
	/// Plays the up/down effect on this player's bundle and adds _dMoney to both stored figures at
	/// once; cash 1000 with _dMoney -300 stores 700. After 1.7 s it stops the effect, shows the
	/// gold effect and starts both counters.
	/// </summary>
	public void MoneyUpDownAni(double _dMoney, bool bOnlyUp)
	{
		double curMoney = 0;
		double totalMoney = _dMoney;
		curMoney = GetMoneyCash();
		
		MBChessManManager.Instance().GetUserBundleByUiInfoOrder(e_UserInfoOrder).PlayMoneyUpDown(totalMoney, curMoney, 0.0f, false, false, bOnlyUp);
		
		SetMoneyData(_dMoney + GetMoneyTotal() , _dMoney + GetMoneyCash());
		
		MBGlobal.Instance().DelayFunc(1.7f, () => { 
			MBChessManManager.Instance().GetUserBundleByUiInfoOrder(e_UserInfoOrder).StopMoneyUpDown(false);
			obj_UserInfo.SetGoldEffect(_dMoney);
			CashMoneyAni(true);
		});
	}

	/// <summary>
	/// Returns true without paying, after setting bTransferActionFinished, when the target order is
	/// outside 0 to 3, the price is 0, or no piece has that order. Otherwise it hands the payment
	/// to the money process and returns false.
	/// </summary>
	public bool PayPassageMoneyTo(MB_CHESSMAN e_To, double d_Price, bool blnDirect=false)
	{
		if((int)e_To <= -1 || (int)e_To >= 4 ||
		   d_Price == 0)
		{
			MBGamePlayManager.Instance().bTransferActionFinished = true;
			return true;
		}
		
		MBChessMan obj_Owner = MBChessManManager.Instance().GetChessManByOrder(e_To);
		if (obj_Owner == null)
		{
			MBGamePlayManager.Instance().bTransferActionFinished = true;
			return true;
		}
		
		MBGamePlayManager.Instance().m_SceneGame.m_objMoneyProcess.PayMoney(e_Order, e_To, d_Price);
		return false;
	}
	
	void ShowCharacter(bool blnSrc)
	{
		for (int i = 0; i < gameObject.transform.childCount; i++)
		{
			gameObject.transform.GetChild(i).gameObject.SetActive(blnSrc);
		}
	}
	
	/// <summary>
	/// Counts players not yet bankrupt, this one included because its flag is only set in the
	/// delayed callback; two or fewer left, such as three players with one already out, ends the
	/// game. After 1 s (0.3 s in the tutorial) it zeroes cash and sets the flag. Meanwhile it sells
	/// every land this order owns, leaves the current land and plays BAD_BANKRUPT, which locks
	/// further animation changes.
	/// </summary>
	public void Bankrupt(double dBankruptMoney)
	{
		int i;
		int nWinCharacterCount = 0;
		for (i = 0; i < MBGamePlayManager.Instance().n_ChessManNumber; i++)
		{
			MBChessMan obj_ChessMan = MBChessManManager.Instance().GetChessManByOrder((MB_CHESSMAN)i);
			if (obj_ChessMan != null)
			{
				if (!obj_ChessMan.m_blnBankrupt)
				{
					nWinCharacterCount++;
				}
			}
		}
		
		if (nWinCharacterCount <= 2)
		{
			MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.FINISH, MB_GAME_ACTION.NONE);
		}
		
		float t = 1.0f; if(MBTutorialManager.Instance().IsIngameTutorial) t = 0.3f;
		MBGlobal.Instance().DelayFunc(t, () => {
			
			SetBankrupt();

			m_blnBankrupt = true;
			SetNameVisible(false);
		});
		
		if (e_Order == MBChessManManager.Instance().GetLocalUser().e_Order)
		{
			if( MBTutorialManager.Instance().IsIngameTutorial ) 
			{
				return;
			}

			// The action log carries the channel and the play type, or COUPLE in couple modes.
			LogDataForKakao data = new LogDataForKakao();
			data.label = MBGamePlayManager.Instance().m_eTypeChannel.ToString();

			if(MBGamePlayManager.Instance().IsCouple || MBGamePlayManager.Instance().IsClinetCouple)
			{
				data.valueStr = "COUPLE";
			}
			else
			{
				data.valueStr = MBGamePlayManager.Instance().ePlayType.ToString();
			}
			LogForKakao.SendActionLog(LogForKakao.eActionLog.round_bankrupt, data);

			MBGlobal.Instance().DelayFunc(t, ()=>{ 
				
				MBSoundManager.Instance().PlayOneVoice("nar_bankrupt", true, this, 0.7f);

				MBUtil.GetScene013Game().SetUpMyBankrupt();
			});
		}
		
		for (i = 0; i < MBLandManager.Instance().l_Land.Count; i++)
		{
			MBLand curLand = MBLandManager.Instance().l_Land[i];
			
			if (curLand == null)
			{
				continue;
			}
			if (curLand.e_Owner == e_Order)
			{
				curLand.SellLand(false, false, false);
			}
		}
		
		GetCurrentLand().RemoveOnChessMan(m_eOrder);
		
		// Outside the practice tutorial and first play, the local player gets an exit button. In
		// TEAM play it asks for confirmation through ExitGameBtn; otherwise it sends the exit
		// request directly.
		if (MB_USER_TYPE.LOCAL == e_UserType &&
		    !MBTutorialManager.Instance().IsPraticeTutorial &&
		    !MBChessManManager.Instance().GetLocalUser().IsFirstPlay)
		{
			MBGamePlayManager.Instance().m_SceneGame.SetExitBtn(true);
			MBGamePlayManager.Instance().m_SceneGame.HideAutoOffButton(true);

			if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
			{
				MBNGUIUtil.SetButtonCallback(MBGamePlayManager.Instance().m_SceneGame.m_buttonExit, ExitGameBtn);
			}
			else
			{
				MBNGUIUtil.SetButtonCallback(MBGamePlayManager.Instance().m_SceneGame.m_buttonExit, () => {
					MBNetworkTCP.SendBankruptGameExit();
				});
			}

		}
		SetNameVisible(false);
		SetAniState(MB_CHESSMAN_ANI_STATE.BAD_BANKRUPT);
		MBSoundManager.Instance().CheckCharacterVoice(CharacterData.m_nId, "bankrupt", 0);


	}
	MBBasicBtn2Popup m_popExitRecheck;
	/// <summary>
	/// Closes any open confirmation before pushing a new one, so only one is shown; confirming
	/// sends the bankrupt exit request.
	/// </summary>
	public void ExitGameBtn()
	{
		if(null != m_popExitRecheck)
		{
			m_popExitRecheck.CloseStart();
		}
		m_popExitRecheck = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(string.Empty, MBText.button_Bankrupt_text, true, false);
		m_popExitRecheck.m_onBtn0 = () => {
			MBNetworkTCP.SendBankruptGameExit();
			
		};
	}
	public bool IsExitRecheckPopup()
	{
		if(null == m_popExitRecheck)
			return false;

		if(m_popExitRecheck.gameObject.activeInHierarchy == true)
			return true;

		return false;
	}
	
	public void TransferLand(MBLand obj_Land)
	{
		TransferLandByDelay(obj_Land);
	}
	
	/// <summary>
	/// Payment reads the land's current owner and transfer price, so it must come before
	/// ChangeOwner makes this order the owner. The name timer is then set just below
	/// LAND_NAME_ANI_TIME and the game moves to TRANSFERING.
	/// </summary>
	private void TransferLandByDelay(MBLand obj_Land)
	{
		if (obj_Land != null)
		{
			MBLand obj_Temp = obj_Land;
			PayPassageMoneyTo(obj_Temp.e_Owner, obj_Temp.GetLandTransferPrice());
			obj_Temp.ChangeOwner(e_Order, false, false);
			obj_Temp.f_objNameTimer = MBConst.LAND_NAME_ANI_TIME - 0.00001f;
			MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.TRANSFERING, MB_GAME_ACTION.NONE);
		}
	}
	
	/// <summary>
	/// Skipped on the two lowest Android performance levels.
	/// </summary>
	public void dustEffect()
	{
		if (MBGlobal.Instance().m_MainFrame != null)
		{
			if (MBGlobal.Instance().m_MainFrame.m_androidPerformanceLevel == AND_PERFORMANCE_LEVEL.VERY_LOW ||
			    MBGlobal.Instance().m_MainFrame.m_androidPerformanceLevel == AND_PERFORMANCE_LEVEL.LOW)
			{
				return;
			}
		}

        MBUtil.LoadResourcesTargetPosition (MBResConst.effects_common + "/cha_jump", gameObject, 2);
	}
	
	/// <summary>
	/// Sets the piece's facing by animation state. While hopping it takes the land's direction, the
	/// travel direction during TRAVEL, and is left as is while bJumpAniDelay is set. Reactions,
	/// NULL and GAMESTART use a fixed (-17, 0, 0), and other states keep their rotation. The shadow
	/// keeps world identity rotation, with its angles negated when a negative x scale mirrors the
	/// piece.
	/// </summary>
	void UpdateRotation()
	{
		MBLand curLand = GetCurrentLand();
		
		if(curLand == null)
		{
			return;
		}
		
		switch(m_emAniState)
		{
		case MB_CHESSMAN_ANI_STATE.JUMP:
		case MB_CHESSMAN_ANI_STATE.JUMP_FINISH:
			if (e_State == MB_CHESSMAN_STATE.TRAVEL)
			{
				if(m_bJumpAniDelay)
				{
					return;
				}
				SetChessmanRotation(curLand.GetTravelChessManDirection());
			}
			else
			{
				SetChessmanRotation(curLand.GetChessManDirection());
			}
			break;
		case MB_CHESSMAN_ANI_STATE.BAD:
		case MB_CHESSMAN_ANI_STATE.BAD_BANKRUPT:
		case MB_CHESSMAN_ANI_STATE.GOOD:
		case MB_CHESSMAN_ANI_STATE.PROVOKE:
		case MB_CHESSMAN_ANI_STATE.COLLAPSE:
			SetChessmanRotation(new Vector3(-17, 0, 0));
			break;
		case MB_CHESSMAN_ANI_STATE.NULL:
		case MB_CHESSMAN_ANI_STATE.GAMESTART:
			SetChessmanRotation(new Vector3(-17, 0, 0));
			break;
		}
		
		obj_Shadow.transform.rotation = Quaternion.identity;
		
		if(transform.localScale.x < 0)
		{
			obj_Shadow.transform.localEulerAngles *= -1;
		}
	}
	
	/// <summary>
	/// Grows the piece linearly from 0.87 to 1 of base over fMaxTime; with base 260 and fMaxTime
	/// 0.3, 0.15 s gives 243.1. At the end it snaps to base and clears bScaleUp.
	/// </summary>
	private void UpdateCharaterScaleUp()
	{
		fTime += Time.deltaTime;
		float temp = v_OrgScale.x*0.87f;
		float changeVal = v_OrgScale.x*0.13f;

		if (fTime < fMaxTime) 
		{
            temp = v_OrgScale.x*0.87f;
			temp += changeVal * (fTime / fMaxTime);
			gameObject.transform.localScale = new Vector3(temp, temp, temp);
		}
		else
		{
			bScaleUp = false;
			fTime = 0;
			gameObject.transform.localScale = v_OrgScale;
		}
	}
	
	public void SetChessmanRotation(Vector3 Euler)
	{
		transform.localRotation = Quaternion.Euler(Euler);
	}
	
	public void SetChessmanRotation(Quaternion rotate)
	{
		transform.localRotation = rotate;
	}
	
	/// <summary>
	/// Acts on the given piece, not this one: drops it by CONLAND_JUMP_HEIGHT and tweens it back up
	/// after 0.1 s.
	/// </summary>
	public void ConCharacterMoveDownUp(MBChessMan _chessman)
	{
		Vector3 oringnPos = _chessman.transform.localPosition;
		
		_chessman.transform.localPosition = new Vector3(_chessman.transform.localPosition.x, _chessman.transform.localPosition.y - MBConst.CONLAND_JUMP_HEIGHT, _chessman.transform.localPosition.z);
		iTween.MoveTo(_chessman.gameObject, iTween.Hash("y", oringnPos.y, "delay", 0.1f, "islocal", true, "time", MBConst.CONLAND_JUMP_ANITIME, "easytype", iTween.EaseType.linear));
	}
	
	/// <summary>
	/// Drops the piece from GAMESTART_JUMP_HEIGHT above its position back to it over time seconds
	/// with its TweenPosition; without that component the piece stays raised.
	/// </summary>
	public void MoveToGameStart(float time = 1f)
	{
		Vector3 oringnPos = transform.localPosition;
		transform.localPosition = new Vector3(oringnPos.x, oringnPos.y + MBConst.GAMESTART_JUMP_HEIGHT, oringnPos.z);
		TweenPosition tempTweenPos = GetComponent<TweenPosition>();
		if(tempTweenPos != null)
		{
			tempTweenPos.to = oringnPos;
			tempTweenPos.from = new Vector3(oringnPos.x, oringnPos.y + MBConst.GAMESTART_JUMP_HEIGHT, oringnPos.z);
			
			tempTweenPos.duration = time;
            tempTweenPos.enabled = true;
			tempTweenPos.ResetToBeginning();
			tempTweenPos.PlayForward();
		}
	}
	/// <summary>
	/// As MoveToGameStart but from GAMESTART_JUMP_HEIGHT_INGAME plus 100 per order, so order 2
	/// starts 200 units higher than order 0 and falls farther in the same time.
	/// </summary>
	public void MoveToGameStartInGame(float time, int order)
	{
		Vector3 oringnPos = transform.localPosition;
		transform.localPosition = new Vector3(oringnPos.x, oringnPos.y + MBConst.GAMESTART_JUMP_HEIGHT_INGAME + (order*100), oringnPos.z);
		TweenPosition tempTweenPos = GetComponent<TweenPosition>();
		if(tempTweenPos != null)
		{
			tempTweenPos.to = oringnPos;
			tempTweenPos.from = new Vector3(oringnPos.x, oringnPos.y + MBConst.GAMESTART_JUMP_HEIGHT_INGAME + (order*100), oringnPos.z);
			

			tempTweenPos.duration = time;
 			tempTweenPos.enabled = true;
			tempTweenPos.ResetToBeginning();
			tempTweenPos.PlayForward();
		}
	}
	
	public void TweenCompleteGameStart(object param)
	{
		
	}

	bool bScaleAniPlay = false;
	bool bScaleAniUp = false;
	float fScaleUpdateTime = 0.0f;
	float fSmallScale = 0.0f;
	/// <summary>
	/// Starts UpdateScale. A rate of exactly 1 grows from the current scale back to 0.87 of base;
	/// any other rate shrinks from base toward base times that rate, so 0.8 ends at 208 with base
	/// 260.
	/// </summary>
	public void PlayScaleAni(float fScaleRate, float fGoalTime)
	{
		if(fScaleRate == 1f)
		{
			bScaleAniUp = true;
			fSmallScale = gameObject.transform.localScale.x;
		}
		else
		{
			bScaleAniUp = false;
		}
			
		fScaleGoalTime = fGoalTime;
		fGoalScaleRate = 1.0f-fScaleRate;
		
		bScaleAniPlay = true;
	}
	
	/// <summary>
	/// Interpolates linearly over fScaleGoalTime and snaps to the final value when the time runs
	/// out. The shrink is measured from full base, not from the current scale.
	/// </summary>
	public void UpdateScale()
	{
		fScaleUpdateTime += Time.deltaTime;
		
		float temp = 0;
		
		if (fScaleUpdateTime < fScaleGoalTime) 
		{
			if(!bScaleAniUp)
			{
				temp = v_OrgScale.x - (v_OrgScale.x * fGoalScaleRate * (fScaleUpdateTime / fScaleGoalTime));
			}
			else
			{
				temp = fSmallScale + ((v_OrgScale.x*0.87f - fSmallScale) * (fScaleUpdateTime / fScaleGoalTime));
			}
			gameObject.transform.localScale = new Vector3(temp, temp, temp);
		}
		else
		{
			bScaleAniPlay = false;
			fScaleUpdateTime = 0;

			float temp2 = 0;
			if(!bScaleAniUp)
			{
				temp2 = v_OrgScale.x * (1.0f - fGoalScaleRate);
			}
			else
			{
				temp2 = v_OrgScale.x * 0.87f;
			}
			gameObject.transform.localScale = Vector3.one * temp2;
		}
	}
	
	/// <summary>
	/// Skipped entirely while a restarted game waits in RECONNECT_READY. Otherwise each frame runs
	/// the scale animations, facing, animation-state ending and arrow placement, and pins the
	/// character effects and name mark to the piece. In the tutorial a name mark at the world
	/// origin is moved to y 2000.
	/// </summary>
	void Update()
	{
		if(MBGlobal.Instance().ReGameStart && MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.RECONNECT_READY)
		{
			return;
		}
		if(bScaleAniPlay)
		{
			UpdateScale();
		}
		UpdateRotation();
		
		UpdateAniState();
		
		if(bScaleUp)
		{
			UpdateCharaterScaleUp();
		}
		SetArrowPos(gameObject.transform.localPosition);

		
		if (m_objEffect1 != null)
		{
			m_objEffect1.transform.position = transform.position;	
		}
		if (m_objEffect2 != null)
		{
			m_objEffect2.transform.position = transform.position;	
		}
		
		if (m_objOrderColorMark != null)
		{
			m_objOrderColorMark.transform.position = transform.position;	
			if (MBTutorialManager.Instance().IsIngameTutorial && Vector3.zero == m_objOrderColorMark.transform.position)
			{
				m_objOrderColorMark.transform.position = new Vector3(0, 2000, 0);
			}
		}
    }

    public SMBChessManEndData GetEndData()
    {
        return m_sEndData;
    }
    
    /// <summary>
    /// Movement runs here, after Update and the Animator, and only in the MOVE state; NewUpdateMove
    /// leaves MOVE through LandEventArrival, which changes to READY.
    /// </summary>
    void LateUpdate()
    {
		switch(e_State)
		{
			case MB_CHESSMAN_STATE.READY :
			break;
			case MB_CHESSMAN_STATE.MOVE :
			UpdateMove();
			break;
		}
    }

	public float GetPosY()
	{
		return 0;
	}

	/// <summary>
	/// Acts only while the piece is hidden: shows it, registers it on its current land and plays
	/// the GAMESTART drop.
	/// </summary>
	public void StartChessman()
	{
		if (!gameObject.activeSelf)
		{
			Enable(true);
			GetCurrentLand().AddOnChessMan(e_Order);
			SetAniState(MB_CHESSMAN_ANI_STATE.GAMESTART);
		}
	}

	/// <summary>
	/// Shows and registers the piece as StartChessman does, but disables its position tween and
	/// calls SetChessManActive with false instead of playing the drop.
	/// </summary>
	public void StartChessmanOnStartTile()
	{
		if (!gameObject.activeSelf)
		{
			Enable(true);
			GetCurrentLand().AddOnChessMan(e_Order);
			TweenPosition tweenPos = transform.GetComponent<TweenPosition>();
			tweenPos.enabled = false;
			MBChessManManager.Instance().SetChessManActive(this, false);
		}
	}

	public void UpdatePos()
	{
		GetCurrentLand().UpdateStartCharacterPos();
	}

	/// <summary>
	/// Creates the name mark beside the piece. The label colour comes from the team in TEAM play
	/// and from wait positions 0 to 5 otherwise, and stays white for any other value. Names longer
	/// than 6 characters are cut to 6 followed by two dots.
	/// </summary>
	public void LoadColorMark(MBChessManRoomInfo info)
	{
		MB_TEAM eTeam = info.e_TeamType;
		int nWaitPosition = info.byWaitPosition;
		string strUserName = info.str_UserName;

		m_objOrderColorMark = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Turn_lank", transform.parent.gameObject, true, 1);

		Color nameColor = Color.white;
		if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
		{
			switch (eTeam)
			{
			case MB_TEAM.TEAM_A_1:
				nameColor = MBUtil.ColorBy256(255, 137, 137, 255);
				break;
			case MB_TEAM.TEAM_A_2:
				nameColor = MBUtil.ColorBy256(255, 144, 229, 255);
				break;
			case MB_TEAM.TEAM_B_1:
				nameColor = MBUtil.ColorBy256(154, 196, 255, 255);
				break;
			case MB_TEAM.TEAM_B_2:
				nameColor = MBUtil.ColorBy256(114, 249, 255, 255);
				break;
			}
		}
		else
		{
			switch (nWaitPosition)
			{
			case 0:
				nameColor = MBUtil.ColorBy256(255, 137, 137, 255);
				break;
			case 1:
				nameColor = MBUtil.ColorBy256(154, 196, 255, 255);
				break;
			case 2:
				nameColor = MBUtil.ColorBy256(255, 233, 84, 255);
				break;
			case 3:
				nameColor = MBUtil.ColorBy256(255, 137, 137, 255);
				break;
			case 4:
				nameColor = MBUtil.ColorBy256(114, 249, 255, 255);
				break;
			case 5:
				nameColor = MBUtil.ColorBy256(255, 144, 229, 255);
				break;
			}
		}

		if (m_objOrderColorMark != null)
		{
			UILabel nameLabel = m_objOrderColorMark.transform.Find("Turn_name/Label").GetComponent<UILabel>();
			nameLabel.color = nameColor;

			string strName = string.Empty;
			if (strUserName.Length > 6)
			{
				strName = string.Format("{0}..", strUserName.Substring(0, 6));
			}
			else
			{
				strName = strUserName;
			}
			nameLabel.text = strName;

			FMChessManIDMark idMark = m_objOrderColorMark.GetComponent<FMChessManIDMark>();
			if (idMark != null)
			{
				idMark.SetPosition(CharacterData.m_strModel, 1);
			}
		}
	}

	/// <summary>
	/// Only characters of grade 4 or above get effects, and none on the two lowest Android
	/// performance levels; old effects are destroyed first. In game both effects are created beside
	/// the piece and moved under it one frame later by AddParent, which runs on the main frame.
	/// Outside the game only the upper effect is created, under parent at pos2 and scale2.
	/// </summary>
	public void LoadChessmanEffect(bool bIngame, GameObject parent, Vector3 pos, Vector3 scale, Vector3 pos2, Vector3 scale2)
	{
		if (MBGlobal.Instance().m_MainFrame != null)
		{
			if (MBGlobal.Instance().m_MainFrame.m_androidPerformanceLevel == AND_PERFORMANCE_LEVEL.VERY_LOW ||
			    MBGlobal.Instance().m_MainFrame.m_androidPerformanceLevel == AND_PERFORMANCE_LEVEL.LOW)
			{
				return;
			}
		}

		if ((int)m_CharacterData.m_eGrade >= 4)
		{
			if (m_objEffect1 != null)
			{
				DestroyObject(m_objEffect1);
			}
			if (m_objEffect2 != null)
			{
				DestroyObject(m_objEffect2);
			}

			if (bIngame)
			{
				m_objEffect1 = MBUtil.LoadPrefabOrigTransform(MBResConst.CHARACTER_EFFECT_PATH + "cha_06_eff_ingame_down", gameObject.transform.parent.gameObject, true, 1);
				m_objEffect2 = MBUtil.LoadPrefabOrigTransform(MBResConst.CHARACTER_EFFECT_PATH + "cha_06_eff_ingame_up", gameObject.transform.parent.gameObject, true, 1);

				m_objEffect1.transform.localScale = Vector3.one * 120;
				m_objEffect1.transform.localRotation = Quaternion.Euler(0, 0, 0);
				m_objEffect2.transform.localScale = Vector3.one * 0.3f;
				m_objEffect2.transform.localRotation = Quaternion.Euler(0, 0, 0);

				Transform trIdle = m_objEffect1.transform.Find("idle");
				if (trIdle != null)
				{
					trIdle.localPosition = new Vector3(0, -0.09f, -0.253f);
				}

				for (int i = 0; i < m_objEffect2.transform.childCount; i++)
				{
					Transform trChild = m_objEffect2.transform.GetChild(i);
					trChild.transform.localPosition = pos2;
					trChild.transform.localScale = scale2;
				}

				MBGlobal.Instance().m_MainFrame.StartCoroutine(AddParent());
			}
			else
			{
				m_objEffect2 = MBUtil.LoadPrefabOrigTransform(MBResConst.CHARACTER_EFFECT_PATH + "cha_06_eff_main_up", parent, true, 1);
				m_objEffect2.transform.localPosition = pos2;
				m_objEffect2.transform.localScale = scale2;
			}
		}
	}

	public void SetEffect2Layer(int _nLayer)
	{
		MBUtil.SetLayerIncludeChild(m_objEffect2, _nLayer);
	}

	/// <summary>
	/// Waits one frame, then parents whichever effects still exist under the piece, so they follow
	/// it and are hidden with it.
	/// </summary>
	IEnumerator AddParent()
	{
		yield return null;

		if (m_objEffect1 != null)
		{
			m_objEffect1.transform.parent = gameObject.transform;
		}
		if (m_objEffect2 != null)
		{
			m_objEffect2.transform.parent = gameObject.transform;
		}
	}

	public void TutoComBackCamera()
	{
		StartChessman();
	}

	/// <summary>
	/// Shows the piece, then begins the dice phase. Below the room server version threshold this
	/// goes through StartDiceFlow, after 0.5 s if the comeback camera started and at once
	/// otherwise. Otherwise it starts the dice gauge for non-local players without DOUBLEDICE and
	/// schedules the AI delay, without changing the game state.
	/// </summary>
	public void ComebackCamera()
	{
		StartChessman();

		float fDelay = 0;
		if (MBGamePlayManager.Instance().SetCombackCamera(1.6f))
		{
			fDelay = 0.5f;
		}

		if (MBUtil.RoomSerVersion < 190125)
		{
			MBGlobal.Instance().DelayFunc(fDelay, () => {
				StartDiceFlow();
			});
		}
		else
		{
			if (MB_USER_TYPE.LOCAL != e_UserType && !m_dIcGoldKeySkill[MB_SKILL_GOLDKEY.DOUBLEDICE])
			{
				obj_UserInfo.SetTurnGaugeStart(true, MBConst.DICE_ROLL_SELECT_TIME, FM_GAUGE_TYPE.DICE);
			}

			if (MBGamePlayManager.Instance().m_CurAction != null)
			{
				MBGamePlayManager.Instance().SetAiDelayTimeAction(this, MBGamePlayManager.Instance().m_CurAction.e_Type, MBGamePlayManager.FM_AiDelayType.Default);
			}
		}
	}

	/// <summary>
	/// Non-local players without DOUBLEDICE get the dice selection gauge. On the player's own turn
	/// the game enters DICE_START, and the AI delay is scheduled for the current action.
	/// </summary>
	private void StartDiceFlow()
	{
		if (MB_USER_TYPE.LOCAL != e_UserType && !m_dIcGoldKeySkill[MB_SKILL_GOLDKEY.DOUBLEDICE])
		{
			obj_UserInfo.SetTurnGaugeStart(true, MBConst.DICE_ROLL_SELECT_TIME, FM_GAUGE_TYPE.DICE);
		}

		if (MBGamePlayManager.Instance().IsMyTurn())
		{
			MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.DICE_START, MB_GAME_ACTION.NONE);
		}

		if (MBGamePlayManager.Instance().m_CurAction != null)
		{
			MBGamePlayManager.Instance().SetAiDelayTimeAction(this, MBGamePlayManager.Instance().m_CurAction.e_Type, MBGamePlayManager.FM_AiDelayType.Default);
		}
	}

	/// <summary>
	/// Shop display: drops the piece in, fires the start trigger and sets SHOP, which makes
	/// AddStartEffect do nothing.
	/// </summary>
	public void SetAppearance()
	{
		MoveToGameStart(0.3f);
		m_AnimChessMan.speed = 1;
		m_AnimChessMan.SetTrigger(MBCharAniConst.START01);
		e_State = MB_CHESSMAN_STATE.SHOP;
	}

	/// <summary>
	/// Scales both hop time and animator speed: speed = MOVE_ANI_TIME / hop length × rate, so 0.1 /
	/// 0.1 × 0.01 = 0.01 while passing start. Setting the current rate again does nothing.
	/// </summary>
	private void SetMoveSpeedRate(float fValue)
	{
		if (m_fMoveSpeedRate == fValue)
			return;

		m_fMoveSpeedRate = fValue;
		m_AnimChessMan.speed = MOVE_ANI_TIME / m_fMoveSleepSec * m_fMoveSpeedRate;
	}

	/// <summary>
	/// One frame of a hop from the current land toward the next, or the previous when the remaining
	/// count is negative. The position follows the fraction of hop time used (a 0.1 s hop with 0.04
	/// s left is at 0.6) plus the last-hop arc height. When the hop time runs out the piece
	/// advances one land and the count moves one toward zero; forward moves then call
	/// LandEventPass.
	/// </summary>
	void NewUpdateMove()
	{
		// Second stage of arrival: the frame after RUNEND was fired, the arrival runs here. With
		// m_bAniPlaying false nothing happens, so LandEventArrival is not repeated.
		if (n_LandMoveRemainNum == 0)
		{
			if(false == m_bAniPlaying)
				return;

			m_bAniPlaying = false;
			LandEventArrival(m_eStartType);
			
			return;
		}
		
		int nNextLandId;
		if (n_LandMoveRemainNum > 0)
		{
			nNextLandId = MBLandManager.Instance().GetNextLandId(n_LandId);
		}
		else
		{
			nNextLandId = MBLandManager.Instance().GetPrevLandId(n_LandId);
		}
		
		f_MoveSleepRemainSec -= Time.deltaTime * m_fMoveSpeedRate; // deltatime : 프레임간의 시간
		
		Vector3 vOriPos = GetCurrentLand().v_OrigAssignPos;
		Vector3 vDestPos = MBLandManager.Instance().GetLandById(nNextLandId).v_OrigAssignPos;
		
		float fOrgZ = MBLandManager.Instance().GetLandPosZ(GetCurrentLand().n_Id);
		float fDestZ = MBLandManager.Instance().GetLandPosZ(MBLandManager.Instance().GetLandById(nNextLandId).n_Id);
		
		float temp = f_MoveSleepRemainSec < 0 ? 0 : f_MoveSleepRemainSec;
		float fRatio = (m_fMoveSleepSec - temp) / m_fMoveSleepSec;
		
		// Last-hop arc: with x the elapsed fraction, t runs from 1 down to 0 and the height is
		// sin(πt) × fMaxYPos. That gives 0 at x 0, about 92 at x 0.25, 100 at x 0.5 and 0 at x 1.
		if(bLastAni)
		{
			fLastTime += Time.deltaTime;
			
			if(fLastTime >= fLastDurationTime)
			{
				fLastTime = fLastDurationTime;
				bLastAni = false;
				fLastTime = 0;
			}

			float x = fLastTime / fLastDurationTime;
			float x2 = (2 * x) - 1;
			
			float t = 0;
			if (x < 0.5f) {
				t = 0.5f * ((x2 * x2) + 1);
			} else {
				t = -0.5f * ((x2 * x2) - 1);
			}

			fAddYpos = Mathf.Sin(Mathf.PI * t) * fMaxYPos;
		}

		// z is offset by POS_GAP_Z_CHARACTER × (3 - order), so order 0 is shifted three gaps and
		// order 3 none, keeping pieces that share a land layered by order.
		transform.localPosition = new Vector3(vOriPos.x + ((vDestPos.x - vOriPos.x) * fRatio),
		                                      vOriPos.y + ((vDestPos.y - vOriPos.y) * fRatio) + fAddYpos,
		                                      fOrgZ + ((fDestZ - fOrgZ) * fRatio) - MBConst.POS_GAP_Z_CHARACTER*(3-(int)e_Order));

		
		if(m_objLandItemIcon != null)
		{
			Vector3 tempLandItemIconPos = m_objLandItemIcon.transform.localPosition;
			m_objLandItemIcon.transform.localPosition = new Vector3(vOriPos.x + ((vDestPos.x - vOriPos.x) * fRatio),
			                                                        vOriPos.y + ((vDestPos.y - vOriPos.y) * fRatio) + fAddYpos + 200,
			                                                        fOrgZ + ((fDestZ - fOrgZ) * fRatio) - MBConst.POS_GAP_Z_CHARACTER*(3-(int)e_Order));
		}
		
		// Crossing checks: on the frame the remaining time falls below 80 percent, the land being
		// left is raised; on the frame it falls below zero, the land being entered is lowered.
		// Each check fires once per hop.
		if (f_MoveSleepRemainSec < (m_fMoveSleepSec * 0.8f) && f_MoveSleepRemainSec + Time.deltaTime >= (m_fMoveSleepSec * 0.8f))
		{
			MBLand curLand = GetCurrentLand();
			if (null != curLand)
				curLand.AttemptLandPosState(MB_LAND_POS_STATE.GO_UP);
		}
		
		if (f_MoveSleepRemainSec < 0 && f_MoveSleepRemainSec + Time.deltaTime >= 0)
		{
			MBLand newLand = MBLandManager.Instance().GetLandById(nNextLandId);
			if (null != newLand)
				newLand.AttemptLandPosState(MB_LAND_POS_STATE.GO_DOWN);
		}
        
        // On the last hop the landing animation starts on the first frame past the end, and the
        // land change waits for the next frame, because this branch and the advance below exclude
        // each other.
        if (f_MoveSleepRemainSec < 0 && m_emAniState != MB_CHESSMAN_ANI_STATE.JUMP_FINISH && n_LandMoveRemainNum == 1)
		{
			SetAniState(MB_CHESSMAN_ANI_STATE.JUMP_FINISH);
		}
		else if (f_MoveSleepRemainSec <= m_fStaySleepSec)
		{
			// When the hop that leaves two to go ends, the last hop is switched to a 0.4 s arc at
			// animator speed 0.2 with the stop sound; every other hop plays a step sound.
			if (n_LandMoveRemainNum == 2)
			{
				fLastDurationTime = 0.4f;
				m_fMoveSleepSec = fLastDurationTime;
				m_AnimChessMan.speed = 0.2f;
				fLastTime = 0.01f;
				bLastAni = true;
				MBSoundManager.Instance().PlayOneShot("chessman_stop");
			}
			else
			{
				MBSoundManager.Instance().PlayOneShot("chessman_step");
			}
			
			// The timer is refilled with m_fMoveSleepSec, which may just have been raised to 0.4
			// for the last hop.
			f_MoveSleepRemainSec = m_fMoveSleepSec;
			if (n_LandMoveRemainNum > 0)
			{
				n_LandId = MBLandManager.Instance().GetNextLandId(n_LandId);
			}
			else
			{
				n_LandId = MBLandManager.Instance().GetPrevLandId(n_LandId);
			}
			
			// 이 텀이 넘어갔을때, 나머지를 다시 돌려준다.
			if (n_LandMoveRemainNum > 0)
			{
				n_LandMoveRemainNum--;
			}
			else if (n_LandMoveRemainNum < 0)
			{
				n_LandMoveRemainNum++;
			}
			
			MBLand curLand = GetCurrentLand();
			fOrgZ = MBLandManager.Instance().GetLandPosZ(curLand.n_Id);
			
			obj_Shadow.transform.localPosition = v_OrgShadowPos;
			
			if (n_LandMoveTotalNum > 0)
			{
				LandEventPass();
			}
		}
		
		// The shadow shrinks and drops with the arc height in base-scale units. A height of 100
		// with base 260 gives 0.385, so the shadow is scaled by 1 - 0.77 = 0.23 and lowered by
		// 0.385.
		Color col = MBWidgetUtil.GetColor(obj_Shadow);
		Vector3 cs = new Vector3(1.0f / v_OrgScale.x, 1.0f / v_OrgScale.y, 1.0f);
		float addScale = fAddYpos *cs.y;
        float fShadowOffset = 2f;
        obj_Shadow.transform.localScale = new Vector3(v_OrgShadowScale.x * (1.0f - addScale * fShadowOffset), v_OrgShadowScale.y * (1.0f - addScale * fShadowOffset), 1);
        obj_Shadow.transform.localPosition = new Vector3(v_OrgShadowPos.x, v_OrgShadowPos.y-addScale, v_OrgShadowPos.z);
        MBWidgetUtil.SetColor(obj_Shadow, new Color(col.r, col.g, col.b, 0.5f));
        
        // Once no steps remain: if the run clip is still playing, RUNEND is fired and the arrival
        // waits one frame (see the top of this method); otherwise the arrival runs now.
        if (n_LandMoveRemainNum == 0)
        {
			if(m_AnimChessMan.GetCurrentAnimatorStateInfo (0).IsName("Run01"))
			{
				m_bAniPlaying = true;
				m_AnimChessMan.SetTrigger(MBCharAniConst.RUNEND);
			}
			else
			{
				m_bAniPlaying = false;
            	LandEventArrival(m_eStartType);
			}
        }
        else if (MBGamePlayManager.Instance().IsMyTurn())
        {
        	// On the player's own turn the camera follows the piece, clamped by
        	// GetCameraPositionBound. In the tutorial this happens only while ORDER_0 is the
        	// current piece, and otherwise only outside a mission run.
        	if( MBTutorialManager.Instance().IsIngameTutorial )
        	{
        		if( MBGamePlayManager.Instance().GetCurrentChessMan().e_Order == MB_CHESSMAN.ORDER_0)
        		{
        			m_vCamMovePos = new Vector3(transform.localPosition.x,transform.localPosition.y, 0.0f);
        			Vector3 amendVector = MBGamePlayManager.Instance().GetObjCameraGame().GetCameraPositionBound(m_vCamMovePos);
        			MBGamePlayManager.Instance().GetObjCameraGame().UpdateCameraMovePos(amendVector); 
        		}
        	}
        	else if( false == IsMissionRun )
        	{
        		m_vCamMovePos = new Vector3(transform.localPosition.x,transform.localPosition.y, 0.0f);
        		Vector3 amendVector = MBGamePlayManager.Instance().GetObjCameraGame().GetCameraPositionBound(m_vCamMovePos);
        		MBGamePlayManager.Instance().GetObjCameraGame().UpdateCameraMovePos(amendVector); 
        	}
        }
    }
	
	/// <summary>
	/// z for the piece on its land: POS_GAP_Z_CHARACTER × (3 - order) off the land's z, or 5 gaps
	/// on the player's own turn, more than any other order's 3 or fewer. The prison land uses a
	/// fixed base of -2800 and 0.7 gaps, so order 1 off-turn gives -2800 minus 1.4 gaps.
	/// </summary>
	public void UpdateChessManDepth()
	{
		MBLand currentLand = GetCurrentLand();
		
		float posZ = MBLandManager.Instance().GetLandPosZ(currentLand.n_Id);
		
		if (currentLand.obj_LandData.e_Type == MB_LAND_TYPE.PRISON)
		{
			posZ = -2800;
			if (MBGamePlayManager.Instance().IsMyTurn())
			{
				posZ -= MBConst.POS_GAP_Z_CHARACTER * 0.7f * 5;
			}
			else
			{
				posZ -= MBConst.POS_GAP_Z_CHARACTER * 0.7f * (3 - (int)e_Order);
			}
		}
		else
		{
			if (MBGamePlayManager.Instance().IsMyTurn())
			{
				posZ -= MBConst.POS_GAP_Z_CHARACTER * 5;
			}
			else
			{
				posZ -= MBConst.POS_GAP_Z_CHARACTER * (3 - (int)e_Order);
			}
		}

		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, posZ);
	}

	/// <summary>
	/// Keeps the non-highlighted lands dimmed during a price-rise effect, then runs one frame of
	/// NewUpdateMove.
	/// </summary>
	void UpdateMove()
	{
		if (m_bPriceRiseEffectShow)
		{
			MBLandManager.Instance().ChangeLandColorExceptBirghtLand(false);
		}

		NewUpdateMove();
		return;
    }
	
	/// <summary>
	/// Scale for the piece's current z. With z strictly between the land z minimum and maximum, the
	/// piece shrinks by up to 4 percent from the minimum to land 8's z, and by up to 12 percent
	/// from land 8's z to the maximum; outside that range the base scale is used. With min -1000,
	/// land 8 at 0 and max 1000, z -500 gives 0.98 and z 500 gives 0.94.
	/// </summary>
	public Vector3 GetOriScale()
	{
		float posZmax = MBLandManager.Instance().GetLandPosZMax();
		float posZmin = MBLandManager.Instance().GetLandPosZMin();
		float temp8 = MBLandManager.Instance().GetLandPosZ(8);
		
		float fOffset = 1.0f;
		
		if(transform.localPosition.z > posZmin && transform.localPosition.z < posZmax)
		{
			if(transform.localPosition.z < temp8)
			{
				fOffset = 1-((posZmin - (transform.localPosition.z))/(posZmin-temp8)) *0.04f;
			}
			else
			{
				fOffset = 1-((temp8 - transform.localPosition.z)/(temp8-posZmax)) *0.12f;
			}
		}
		
		Vector3 tempVec = v_OrgScale * fOffset;
		
		return tempVec;
	}
	
	/// <summary>
	/// Applies the same z-based factor as GetOriScale directly to the piece's scale.
	/// </summary>
	public void ApplyScale(bool bRevese)
	{
		float posZmax = MBLandManager.Instance().GetLandPosZMax();
		float posZmin = MBLandManager.Instance().GetLandPosZMin();
		float temp8 = MBLandManager.Instance().GetLandPosZ(8);
				
		float fOffset = 1.0f;
		
		if(transform.localPosition.z > posZmin && transform.localPosition.z < posZmax)
		{
			if(transform.localPosition.z < temp8)
			{
				fOffset = 1-((posZmin - (transform.localPosition.z))/(posZmin-temp8)) *0.04f;
			}
			else
			{
				fOffset = 1-((temp8 - transform.localPosition.z)/(temp8-posZmax)) *0.12f;
			}
		}
		
		transform.localScale = v_OrgScale * fOffset;
    }

	public MB_GOLDKEY_TYPE GetCurrentGoldKeyType()
	{
		if(null == obj_GoldKey)
		{
			return MB_GOLDKEY_TYPE.NULL;
		}
		return obj_GoldKey.e_Type;
	}
	
	/// <summary>
	/// Chooses the info-panel slot: the local player is slot 1, and the others get slots 0, 2 and 3
	/// from fixed tables keyed by their order and the local order. With four players and local
	/// ORDER_0, ORDER_1 goes to 3, ORDER_2 to 0 and ORDER_3 to 2; with two players the other player
	/// takes slot 0.
	/// </summary>
	public void InitUserInfoUI()
	{
		int nVal = 0;
		
		if (e_Order == MBChessManManager.Instance().e_LocalUserOrder)
		{
			nVal = 1;
		}
		else
		{
			int nTemp = 0;
			if (e_Order < MBChessManManager.Instance().e_LocalUserOrder)
			{
				nTemp = (int)e_Order;
			}
			else
			{
				nTemp = ((int)e_Order) - 1;
			}
			switch(MBGamePlayManager.Instance().n_ChessManNumber)
			{
                case 2:
				// 남은 1인
				if (nTemp == 0)
				{
					nVal = 0;
				}
				else if (nTemp == 1)
				{
					nVal = 2;
				}
				else if (nTemp == 2)
				{
					nVal = 3;
				}
				else
				{
					nVal = 3;
				}
				break;
                case 3:
				// 남은 2인
				if (e_Order == MB_CHESSMAN.ORDER_0)
				{
					switch(MBChessManManager.Instance().e_LocalUserOrder)
					{
					case MB_CHESSMAN.ORDER_1: 
						nVal = 2; 
						break;
					case MB_CHESSMAN.ORDER_2: 
						nVal = 0; 
						break;
					default:
						nVal = 0;
						break;
					}
				}
				else if (e_Order == MB_CHESSMAN.ORDER_1)
				{
					switch(MBChessManManager.Instance().e_LocalUserOrder)
					{
					case MB_CHESSMAN.ORDER_0: 
						nVal = 0; 
						break;
					case MB_CHESSMAN.ORDER_2: 
						nVal = 2; 
						break;
					default:
						nVal = 0;
						break;
					}
				}
				else if (e_Order == MB_CHESSMAN.ORDER_2)
				{
					switch(MBChessManManager.Instance().e_LocalUserOrder)
					{
					case MB_CHESSMAN.ORDER_0: 
						nVal = 2; 
						break;
					case MB_CHESSMAN.ORDER_1: 
						nVal = 0; 
						break;
					default:
						nVal = 2;
						break;
					}
				}
				else if (nTemp == 0)
				{
					nVal = 0;
				}
				else if (nTemp == 1)
				{
					nVal = 2;
				}
				else if (nTemp == 2)
				{
					nVal = 3;
				}
				else
				{
					nVal = 3;
				}
				break;
                case 4:
				// 남은 3인
				if (e_Order == MB_CHESSMAN.ORDER_0)
				{
					switch(MBChessManManager.Instance().e_LocalUserOrder)
					{
					case MB_CHESSMAN.ORDER_1: 
						nVal = 2; 
						break;
					case MB_CHESSMAN.ORDER_2: 
						nVal = 0; 
						break;
					case MB_CHESSMAN.ORDER_3: 
						nVal = 3; 
						break;
					default:
						nVal = 0;
						break;
					}
				}
				else if (e_Order == MB_CHESSMAN.ORDER_1)
				{
					switch(MBChessManManager.Instance().e_LocalUserOrder)
					{
					case MB_CHESSMAN.ORDER_0: 
						nVal = 3; 
						break;
					case MB_CHESSMAN.ORDER_2: 
						nVal = 2; 
						break;
					case MB_CHESSMAN.ORDER_3: 
						nVal = 0; 
						break;
					default:
						nVal = 3;
						break;
					}
				}
				else if (e_Order == MB_CHESSMAN.ORDER_2)
				{
					switch(MBChessManManager.Instance().e_LocalUserOrder)
					{
					case MB_CHESSMAN.ORDER_0: 
						nVal = 0; 
						break;
					case MB_CHESSMAN.ORDER_1: 
						nVal = 3; 
						break;
					case MB_CHESSMAN.ORDER_3: 
						nVal = 2; 
						break;
					default:
						nVal = 0;
						break;
					}
				}
				else if (e_Order == MB_CHESSMAN.ORDER_3)
				{
					switch(MBChessManManager.Instance().e_LocalUserOrder)
					{
					case MB_CHESSMAN.ORDER_0: 
						nVal = 2; 
						break;
					case MB_CHESSMAN.ORDER_1: 
						nVal = 0; 
						break;
					case MB_CHESSMAN.ORDER_2: 
						nVal = 3; 
						break;
					default:
						nVal = 2;
						break;
					}
				}
				else if (nTemp == 0)
				{
					nVal = 0;
				}
				else if (nTemp == 1)
				{
					nVal = 2;
				}
				else if (nTemp == 2)
				{
					nVal = 3;
				}
				else
				{
					nVal = 3;
				}
				break;
			default :
				if (nTemp == 0)
				{
					nVal = 0;
				}
				else if (nTemp == 1)
				{
					nVal = 2;
				}
				else if (nTemp == 2)
				{
					nVal = 3;
				}
				else
				{
					nVal = 3;
				}
				break;
			}
		}
		m_eUserInfoOrder = (MB_CHESSMAN_USERINFO)nVal;
	}
	
	/// <summary>
	/// Per-frame money display step: advances the cash and total counters, then updates the user
	/// bundle.
	/// </summary>
	public void UpdateUserMoney()
	{
		UpdateUserInfoUIMoney();
		UpdateUserInfoUIAllMoney();

		m_UserBundle.Update();
	}
	
	/// <summary>
	/// Moves the shown cash linearly from m_dPreCashMoney by the signed amount over
	/// MONEY_DISPLAY_ANI_TIME (from 1000 by -600, halfway shows 700), then lands exactly on the
	/// stored cash. Outside competition it feeds the possessed-money field, and in competition the
	/// total field.
	/// </summary>
	private void UpdateUserInfoUIMoney()
	{
		if (IsCashMoneyAni())
		{
			if(m_dMoneyCashDisplay == m_dMoneyCash)
			{
				CashMoneyAni(false);
				fCashMoneyTime = 0;
				m_dMoneyCashDisplayAmount = 0;
				if(false == MBGlobal.Instance().IsCompetition)
				{
					obj_UserInfo.SetMoneyPossess(m_dMoneyCashDisplay);
				}
				else
				{
					obj_UserInfo.SetMoneyTotal(m_dMoneyCashDisplay);
				}

			}
			else
			{
				fCashMoneyTime += Time.deltaTime;
				if (fCashMoneyTime < MBConst.MONEY_DISPLAY_ANI_TIME)
				{
					m_dMoneyCashDisplay = m_dPreCashMoney + (m_dMoneyCashDisplayAmount * (fCashMoneyTime / MBConst.MONEY_DISPLAY_ANI_TIME));
				}
				else
				{
					m_dMoneyCashDisplay = m_dMoneyCash;
					CashMoneyAni(false);
					fCashMoneyTime = 0;
					m_dMoneyCashDisplayAmount = 0;
				}
				
				if(false == MBGlobal.Instance().IsCompetition)
				{
					obj_UserInfo.SetMoneyPossess(m_dMoneyCashDisplay);
				}
				else
				{
					obj_UserInfo.SetMoneyTotal(m_dMoneyCashDisplay);
				}
			}
		}
	}
	
	/// <summary>
	/// Same for the total, with the two fields swapped in competition. When the total counter
	/// finishes, every player's rank label is refreshed as rank + 1, except in the in-game
	/// tutorial.
	/// </summary>
	private void UpdateUserInfoUIAllMoney()
	{
		if (IsTotalMoneyAni())
		{
			if(m_dMoneyAllDisplay == m_dTotalCash)
			{
				TotalMoneyAni(false);
				fAllMoneyTime = 0;
				m_dMoneyAllDisplayAmount = 0;
				
				for (int i = 0; i < MBGamePlayManager.Instance().n_ChessManNumber; i++)
				{
					MBChessMan checkChessman = MBChessManManager.Instance().GetChessManByOrder((MB_CHESSMAN)i);
					if (checkChessman != null)
					{
						if (!MBTutorialManager.Instance().IsIngameTutorial)
						{
							checkChessman.obj_UserInfo.SetRank((int)checkChessman.GetMyRank() + 1);
							checkChessman.SetRank((int)checkChessman.GetMyRank() + 1);
						}
					}
				}
				
				if(MBGlobal.Instance().IsCompetition)
				{
					obj_UserInfo.SetMoneyPossess(m_dMoneyAllDisplay);
				}
				else
				{
					obj_UserInfo.SetMoneyTotal(m_dMoneyAllDisplay);
				}

			}
			else
			{
				fAllMoneyTime += Time.deltaTime;
				if (fAllMoneyTime < MBConst.MONEY_DISPLAY_ANI_TIME)
				{
					m_dMoneyAllDisplay = m_dPreAllMoney + (m_dMoneyAllDisplayAmount * (fAllMoneyTime / MBConst.MONEY_DISPLAY_ANI_TIME));
				}
				else
				{
					m_dMoneyAllDisplay = m_dTotalCash;
					TotalMoneyAni(false);
					fAllMoneyTime = 0;
					m_dMoneyAllDisplayAmount = 0;
					
					for (int i = 0; i < MBGamePlayManager.Instance().n_ChessManNumber; i++)
					{
						MBChessMan checkChessman = MBChessManManager.Instance().GetChessManByOrder((MB_CHESSMAN)i);
						if (checkChessman != null)
						{
							if (!MBTutorialManager.Instance().IsIngameTutorial)
							{
								checkChessman.obj_UserInfo.SetRank((int)checkChessman.GetMyRank() + 1);
								checkChessman.SetRank((int)checkChessman.GetMyRank() + 1);
							}
						}
					}
				}
				
				if(MBGlobal.Instance().IsCompetition)
				{
					obj_UserInfo.SetMoneyPossess(m_dMoneyAllDisplay);
				}
				else
				{
					obj_UserInfo.SetMoneyTotal(m_dMoneyAllDisplay);
				}
			}
		}
	}
	
	/// <summary>
	/// Flies the piece up to y 1200. After the jump time it registers the piece with the target
	/// land, leaves the old land, sets n_LandId and READY, and drops the piece from 1200 above its
	/// slot. The start trigger fires 0.4 s before landing, and the turn arrow returns after another
	/// jump time.
	/// </summary>
	public void PlayChessManFlyToLandv2(MBLand moveLand, float AniTime = 1f)
	{
		iTween.MoveTo(gameObject, iTween.Hash("y", 1200, "islocal", true, "time", MBConst.CHESSMAN_JUMP_ANI_TIME, "easytype", iTween.EaseType.easeInExpo));

		MBGlobal.Instance().DelayFunc(MBConst.CHESSMAN_JUMP_ANI_TIME, () => 
		{ 


			moveLand.SpeedAddChessman(this);
			
			Vector3 movePos =  moveLand.GetUpdateCharacterPos(this);
			
			transform.localPosition = new Vector3(movePos.x, movePos.y + 1200, movePos.z);
			
			iTween.MoveTo(gameObject, iTween.Hash("position", movePos, "time", MBConst.CHESSMAN_JUMP_ANI_TIME,
            "islocal", true, "easytype", iTween.EaseType.easeOutCubic));
			
			MBGlobal.Instance().DelayFunc(MBConst.CHESSMAN_JUMP_ANI_TIME - 0.4f, () => 
			{ 
				transform.GetComponent<Animator>().SetTrigger(MBCharAniConst.START01);
			});
			
			
			GetCurrentLand().RemoveOnChessMan(m_eOrder);
			n_LandId = moveLand.n_Id;
			SetPrisonDiceNum(-1);
			
			MBGlobal.Instance().DelayFunc(MBConst.CHESSMAN_JUMP_ANI_TIME, () => 
				{ 
					SetTurnArrowVisible(true);
				});
			
			ChangeState(MB_CHESSMAN_STATE.READY);

		});
	}

	
	/// <summary>
	/// Hides the piece and leaves its land. After the jump time it reappears on the target land
	/// with the start trigger, and the turn arrow returns after another jump time.
	/// </summary>
	public void PlayChessManFlyToLand(MBLand moveLand, float AniTime = 1f)
	{
		Enable(false);
		GetCurrentLand().RemoveOnChessMan(m_eOrder);
		
		MBGlobal.Instance().DelayFunc(MBConst.CHESSMAN_JUMP_ANI_TIME, () => 
			{ 
				Enable(true);
				moveLand.AddOnChessMan(e_Order);
				
				transform.GetComponent<Animator>().SetTrigger(MBCharAniConst.START01);
				
				n_LandId = moveLand.n_Id;
				SetPrisonDiceNum(-1);
				
				MBGlobal.Instance().DelayFunc(MBConst.CHESSMAN_JUMP_ANI_TIME, () => 
					{ 
						SetTurnArrowVisible(true);
					});
				
				ChangeState(MB_CHESSMAN_STATE.READY);

			});
	}
	
	
	
	
	/// <summary>
	/// Leaves the current land, sets n_LandId at once and tweens to the target land in 0.5 s. On
	/// completion the tween calls LandEventArrival by name, which registers the piece on the new
	/// land.
	/// </summary>
	public void MagetLandMove(int nLandId)
	{
		GetCurrentLand().RemoveOnChessMan(m_eOrder);
		
		n_LandId = nLandId;
		MBLand curLand =  MBLandManager.Instance().GetLandById(nLandId);
		
		float posZ = MBLandManager.Instance().GetLandPosZ(nLandId);
		
		Vector3 pos = curLand.transform.localPosition;
		pos.z = posZ;
		
		iTween.Stop (gameObject);
		iTween.MoveTo(gameObject, iTween.Hash("position", pos, "easetype", iTween.EaseType.easeInQuint, "time", 0.5f
	                               ,"islocal", true, "oncomplete", "LandEventArrival"));
	}

	/// <summary>
	/// Creates the portrait camera once under a SelfCam holder child, disabled until
	/// SetUpSelfCamera runs. The piece moves to layer 27, the layer the order-select camera modes
	/// render.
	/// </summary>
	public void CreateSelfCamera()
	{
		if (null == m_camSelfCamera)
		{
			GameObject objParent = new GameObject("SelfCam");
			objParent.transform.parent = transform;
			
			GameObject objSelfCamera = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "SelfCamera", objParent, true, 2);
			MBUtil.InitParentDependencyGameObject(gameObject, ref objParent);
			MBUtil.InitGameObject(ref objSelfCamera);
			m_camSelfCamera = objSelfCamera.GetComponent<Camera>();
			m_camSelfCamera.enabled = false;
			
			gameObject.layer = 27;
		}
	}
	
	/// <summary>
	/// Disables the camera, releases its render texture and destroys the SelfCam holder. The piece
	/// returns to 0.87 of base scale when the character has a positive scale factor.
	/// </summary>
	public void RemoveSelfCamera()
	{
		if (null != m_camSelfCamera)
		{
			m_camSelfCamera.enabled = false;
			
			if (null != m_camSelfCamera.targetTexture)
			{
				m_camSelfCamera.targetTexture.Release();
				m_camSelfCamera.targetTexture = null;
			}
			
			MBUtil.DestroyObject(m_camSelfCamera.transform.parent.gameObject);
		}
		
		if(null != m_CharacterData &&  m_CharacterData.m_fCharScale > 0) 
		{ 
			transform.localScale = (v_OrgScale * 0.87f);
		}
	}
	
	/// <summary>
	/// Lowers the camera by 0.05 for the four listed models (compared in lower case) and for
	/// character type 5; returns 0 for everything else.
	/// </summary>
	private float GetYFromModel()
	{
		string strModel = CharacterData.m_strModel.ToLower();
		
		if (0 == strModel.CompareTo("m09") || 0 == strModel.CompareTo("m16") ||
		    0 == strModel.CompareTo("m31") || 0 == strModel.CompareTo("m46"))
		{	
			return -0.05f;
		}
		
		if (5 == CharacterData.m_nType)
		{
			return -0.05f;
		}
		
		return 0;
	}
	
	/// <summary>
	/// Sets up the portrait camera for one screen placement: orthographic, depth-only clearing, a
	/// short clip range, and a fixed offset per mode. In game it renders layer 19; the order-select
	/// modes render layer 27 into a viewport rect. fBottom is 0.39 minus half the camera gap (gap
	/// 0.1 gives 0.34); below aspect 0.5625 with a nonzero gap the height stays 0.39 and the rect
	/// shifts sideways instead. CreateSelfCamera must have run first.
	/// </summary>
	public void SetUpSelfCamera(MB_CHESSMAN_CAM type)
	{
		float fY = GetYFromModel();

		if(null != m_CharacterData &&  m_CharacterData.m_fCharScale > 0) 
		{ 
			transform.localScale = (v_OrgScale * 0.87f * m_CharacterData.m_fCharScale );
		}
		m_camSelfCamera.enabled = true;
		m_camSelfCamera.clearFlags = CameraClearFlags.Depth;
		m_camSelfCamera.backgroundColor = new Color32(0,0,0,0);
		m_camSelfCamera.orthographic = true;
		m_camSelfCamera.nearClipPlane = -0.1f;
		m_camSelfCamera.farClipPlane = 0.6f;
		camType = type;
		
		float fBottom = 0.39f - MBCameraScale.Gap/2.0f;
		float fGap = MBCameraScale.Gap;
		float fGap2 = 0.0f;
		if(MBCameraScale.AspectRatio < 0.5625f && Mathf.Abs(MBCameraScale.Gap) > 0.001f)
		{
			fBottom = 0.39f;
			fGap = 0.0f;
			fGap2 = 1.0f / 2.0f * MBCameraScale.Gap;
		}

		Debug.Log(string.Format("##### AR : {0}",MBCameraScale.Gap));

		switch (camType)
		{
		case MB_CHESSMAN_CAM.INGAME_MY_CAM:
			
			m_camSelfCamera.orthographicSize = 0.3f;
			
			m_camSelfCamera.depth = 5;
			m_camSelfCamera.cullingMask = 0;
			m_camSelfCamera.cullingMask |= 1 << 19;
			
			m_camSelfCamera.transform.parent.localPosition = new Vector3(-0.15f, 0.2f, 0.3f);
			m_camSelfCamera.transform.localPosition = new Vector3(0, (50 + fY), 0);
			m_camSelfCamera.transform.localEulerAngles = new Vector3(0, 150, 0);
			break;
		case MB_CHESSMAN_CAM.ORDERSELECT_LEFT_T:
		case MB_CHESSMAN_CAM.ORDERSELECT_LEFT_BT:
			
			m_camSelfCamera.orthographicSize = 0.15f;
			m_camSelfCamera.depth = 5;
			m_camSelfCamera.cullingMask = 0;
			m_camSelfCamera.cullingMask |= 1 << 27;
			m_camSelfCamera.transform.parent.localPosition = new Vector3(-0.15f, 0.43f, -0.35f);
			m_camSelfCamera.transform.localPosition = new Vector3(0, fY, 0);
			m_camSelfCamera.transform.localEulerAngles = new Vector3(0, 25,0);

			if(type == MB_CHESSMAN_CAM.ORDERSELECT_LEFT_T)
			{
				if(false == MBGlobal.Instance().IsCompetition)
				{
					m_camSelfCamera.rect = new Rect(-0 - fGap2, 0.57f - fGap/10f, 0.46f, fBottom);
				}
				else
				{
					m_camSelfCamera.rect = new Rect(-0.12f - fGap2, 0.38f - fGap/10f, 0.46f, fBottom);
				}
			}
			else
			{
				m_camSelfCamera.rect = new Rect(-0 - fGap2, 0.14f + fGap/2f, 0.46f, fBottom);
			}
			break;
		case MB_CHESSMAN_CAM.ORDERSELECT_RIGHT_T:
		case MB_CHESSMAN_CAM.ORDERSELECT_RIGHT_BT:
			
			m_camSelfCamera.orthographicSize = 0.15f;
			m_camSelfCamera.depth = 5;
			m_camSelfCamera.cullingMask = 0;
			m_camSelfCamera.cullingMask |= 1 << 27;
			m_camSelfCamera.transform.parent.localPosition = new Vector3(0.3f, 0.45f, -0.6f);
			m_camSelfCamera.transform.localPosition = new Vector3(0, fY, 0);
			m_camSelfCamera.transform.localEulerAngles = new Vector3(0, -25, 0);
			
			if(type == MB_CHESSMAN_CAM.ORDERSELECT_RIGHT_T)
			{
				m_camSelfCamera.rect = new Rect(0.55f + fGap2, 0.57f - fGap/10f, 0.46f, fBottom);
			}
			else
			{
				if(false == MBGlobal.Instance().IsCompetition)
				{
					m_camSelfCamera.rect = new Rect(0.55f + fGap2, 0.14f + fGap/2f, 0.46f, fBottom);
				}
				else
				{
					m_camSelfCamera.rect = new Rect(0.69f + fGap2, 0.38f + fGap/2f, 0.46f, fBottom);
				}
			}
			break;
		case MB_CHESSMAN_CAM.ORDERSELECT_LEFT:
		case MB_CHESSMAN_CAM.ORDERSELECT_RIGHT:
			if(MBCameraScale.AspectRatio < 0.5625f && Mathf.Abs(MBCameraScale.Gap) > 0.001f)
			{
				fBottom = 0.39f;
				fGap = 0.0f;
				fGap2 = 1.0f * MBCameraScale.Gap;
			}

			m_camSelfCamera.orthographicSize = 0.15f;
			m_camSelfCamera.depth = 5;
			m_camSelfCamera.cullingMask = 0;
			m_camSelfCamera.cullingMask |= 1 << 27;
			
			if(type == MB_CHESSMAN_CAM.ORDERSELECT_LEFT)
			{
				m_camSelfCamera.transform.parent.localPosition = new Vector3(0, 0, 0);
				m_camSelfCamera.transform.parent.localEulerAngles = new Vector3(0, 20, 0);
				m_camSelfCamera.transform.localPosition = new Vector3(0, 0.5f+fY, -0.7f);
				m_camSelfCamera.transform.localEulerAngles = new Vector3(0, 0, 0);

				m_camSelfCamera.rect = new Rect(-0.15f - fGap2, 0.39f, 0.5f, 0.4f);
			}
			else
			{
				m_camSelfCamera.transform.parent.localPosition = new Vector3(0, 0, 0);
				m_camSelfCamera.transform.parent.localEulerAngles = new Vector3(0, -20, 0);
				m_camSelfCamera.transform.localPosition = new Vector3(0, 0.5f+fY, -0.7f);
				m_camSelfCamera.transform.localEulerAngles = new Vector3(0, 0, 0);

				m_camSelfCamera.rect = new Rect(0.65f + fGap2, 0.39f, 0.5f, 0.4f);
			}
			
			break;
		}
	}
}
