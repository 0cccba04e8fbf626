/*
 * Shows the golden key card on the board and animates it from the game state timer. A lazily
 * created singleton finds the card object and its Back and Front parts once. SetCardInfo fills the
 * front with the frame and info sprites, colours and text of the gold key held by MBLandManager's
 * gold key chess man. Update then slides the card down, flips it, holds it and hides it. While
 * bUseEffect is set, Update runs UpdateUseEffect instead, which grows the card from the user's
 * skill position, holds it, shrinks it and then finishes the pending game action. m_curGoldKey and
 * f_CardRotation carry state between calls: the first picks the flip sounds and the second lets
 * Update detect the card passing 90 degrees.
 */
using UnityEngine;

public class MBCardGoldkeyUI
{
	/// <summary>
	/// Last Y angle given to SetRotation. Update compares it with the new angle to catch the single
	/// frame where the flip passes 90 degrees.
	/// </summary>
	private	float	f_CardRotation;

	/// <summary>
	/// Reset to 0 when either animation ends. Update reads it to decide whether the card flies off
	/// toward the skill position before hiding.
	/// </summary>
	public	int					m_nGoldKeyIdx;			/// 황금열쇠 인덱스
	public	int					m_nLandIdx;				/// 땅 인덱스
	private GameObject			m_objRoot;				/// 최상위 오브젝트
	private GameObject			m_objFrameRoot;			/// 카드 배경
	private GameObject			m_objInfoRoot;			/// 카드 배경
	private GameObject			m_objFront;				/// 앞면
	private GameObject			m_objBack;				/// 뒷면
	private GameObject			m_objTextTitle;			/// 황금 열쇠 타이틀
	private GameObject			m_objTextInfo;			/// 황금 열쇠 정보
	/// <summary>
	/// Assigned only at the end of SetCardInfo. While it is null, turning the card plays no sound
	/// and no voice.
	/// </summary>
	private MBGoldKey			m_curGoldKey;			/// 현재 황금열쇠

	public MBCardGoldkeyUI()
	{

	}

	static private MBCardGoldkeyUI _instance = null;

	/// <summary>
	/// The first call creates the instance. The constructor is empty, so the scene objects are
	/// looked up later by CheckGoldKeyCardGameObject and not here.
	/// </summary>
	static public MBCardGoldkeyUI Instance ()
	{
		if (_instance == null)
		{
			_instance = new MBCardGoldkeyUI();
		}

		return _instance;
	}

	/// <summary>
	/// Needs obj_ChessmanGoldKey and its obj_GoldKey to be set. It also needs the frame, info and
	/// text objects to have been found already, because this method never calls
	/// CheckGoldKeyCardGameObject itself.
	/// </summary>
	public void SetCardInfo()
	{
		MBChessMan obj_Cm = MBLandManager.Instance().obj_ChessmanGoldKey;
		MBGoldKey obj_Gk = obj_Cm.obj_GoldKey;
		// START cards always take their text from MBText, replacing whatever text the key carried.
		if (obj_Gk.e_Type == MB_GOLDKEY_TYPE.START)
			obj_Gk.str_CardText = MBText.ingame_challenge_start;
		
		// Does nothing until the card root exists.
		Enable(true);

        // Enables the sprite of each Frame child whose name equals m_strImgFrameName and disables
        // every other one. For example, a frame name of "good" leaves only the child named "good"
        // visible.
        int nChildCount = m_objFrameRoot.transform.childCount;
        for (int i = 0; i < nChildCount; i++)
        {
            GameObject child = m_objFrameRoot.transform.GetChild(i).gameObject;
            if (string.Compare(obj_Gk.m_strImgFrameName, child.name) == 0)
            {
                child.GetComponent<UISprite>().enabled = true;
            }
            else
            {
                child.GetComponent<UISprite>().enabled = false;
            }
        }

        // Uses the same name match for the Info children, based on m_strImgInfoName.
        nChildCount = m_objInfoRoot.transform.childCount;
        for (int k = 0; k < nChildCount; k++)
        {
            GameObject Child = m_objInfoRoot.transform.GetChild(k).gameObject;
            if (string.Compare(obj_Gk.m_strImgInfoName, Child.name) == 0)
            {
                if (MBGlobal.Instance().IsCompetition)
                {                    /// 경쟁전 이라면.
                    // In competition mode these four sprites get a "_cpoint" suffix, so
                    // "info_pay_tax" becomes "info_pay_tax_cpoint". The new name stays on the
                    // object, so later calls no longer match this list and the suffix is added
                    // only once.
                    if (Child.GetComponent<UISprite>().spriteName == "info_bankrupt" ||
                        Child.GetComponent<UISprite>().spriteName == "info_maintenance_pay" ||
                        Child.GetComponent<UISprite>().spriteName == "info_pay_tax" ||
                        Child.GetComponent<UISprite>().spriteName == "info_olympic")
                    {
                        Child.GetComponent<UISprite>().spriteName = string.Format("{0}_cpoint", Child.GetComponent<UISprite>().spriteName);
                    }
                }

                Child.GetComponent<UISprite>().enabled = true;
            }
            else
            {
                Child.GetComponent<UISprite>().enabled = false;
            }
        }

        /// 이벤트에 따른 타이틀 및 정보 색상 구별.
        if (obj_Gk.m_strImgFrameName == "good")
        {
            // Each channel is a hex byte divided by 255 to give Unity's 0 to 1 range. Frame names
            // other than "good" and "bad" keep whatever label colours were set before.
            m_objTextTitle.GetComponent<UILabel>().color = new Color(0x75 / 255.0f, 0x1E / 255.0f, 0x0E / 255.0f);
            m_objTextInfo.GetComponent<UILabel>().color = new Color(0x67 / 255.0f, 0x39 / 255.0f, 0x0C / 255.0f);
        }
        else if (obj_Gk.m_strImgFrameName == "bad")
        {
            m_objTextTitle.GetComponent<UILabel>().color = new Color(0x23 / 255.0f, 0x61 / 255.0f, 0x70 / 255.0f);
            m_objTextInfo.GetComponent<UILabel>().color = new Color(0x35 / 255.0f, 0x4D / 255.0f, 0x35 / 255.0f);
        }

        m_objTextTitle.SetActive(true);
        m_objTextInfo.SetActive(true);

		// 타이틀은 항상 동일
		MBNGUIUtil.SetLabelText(m_objTextTitle, obj_Gk.str_Name);

        // Builds the info text by type. A type not listed here leaves the info label holding the
        // previous card's text.
        switch (obj_Gk.e_Type)
        {
			case MB_GOLDKEY_TYPE.MOVE_TO:
				// The {0} placeholder receives the name of the land whose ID is the first entry of
				// l_Value.
				MBNGUIUtil.SetLabelText(m_objTextInfo, string.Format(obj_Gk.str_CardText, MBLandManager.Instance().GetLandDataByID(obj_Gk.l_Value[0]).str_Name));
				break;
                
			case MB_GOLDKEY_TYPE.MOVE:
			case MB_GOLDKEY_TYPE.MOVE_FESTIVAL:
			case MB_GOLDKEY_TYPE.BUILDING_PLUS:
			case MB_GOLDKEY_TYPE.PRISON_EXIT:
			case MB_GOLDKEY_TYPE.EXCHANGE:
			case MB_GOLDKEY_TYPE.LAND_OPEN:
			case MB_GOLDKEY_TYPE.USE_MONEY3:
			case MB_GOLDKEY_TYPE.MOVE_OLYMPIC:
			case MB_GOLDKEY_TYPE.MOVE_PRISON:
			case MB_GOLDKEY_TYPE.MOVE_TRAVEL:
			case MB_GOLDKEY_TYPE.BEST_BUILDING:	
			case MB_GOLDKEY_TYPE.THROW_BUILDING:
			case MB_GOLDKEY_TYPE.HELP_USER:
			case MB_GOLDKEY_TYPE.KINGKONG:
			case MB_GOLDKEY_TYPE.DICE_DOUBLE_NEXT_TURN:
			case MB_GOLDKEY_TYPE.DEFENCE_LAND:
			case MB_GOLDKEY_TYPE.PASSAGE_FREE:
			case MB_GOLDKEY_TYPE.INVITE_MYLAND:
			case MB_GOLDKEY_TYPE.FINACE_WARING:
			case MB_GOLDKEY_TYPE.CHARITY:
			case MB_GOLDKEY_TYPE.TRANSFER_FREEPASS:
			case MB_GOLDKEY_TYPE.TRANSFER_OLYMPIC:
			case MB_GOLDKEY_TYPE.POOR_EVALUATION:
			case MB_GOLDKEY_TYPE.START:

				MBNGUIUtil.SetLabelText(m_objTextInfo, obj_Gk.str_CardText);
				break;

			case MB_GOLDKEY_TYPE.OTHERS_LAND_BUY_SALE:
			case MB_GOLDKEY_TYPE.MOVE_NUMBER:
			case MB_GOLDKEY_TYPE.MOST_EXPENSIVE_LAND_SELL_SALE:
			case MB_GOLDKEY_TYPE.FIRST_TAKEMONEY:
				// The first value is shown without its sign, so -3 is displayed as 3.
				MBNGUIUtil.SetLabelText(m_objTextInfo, string.Format(obj_Gk.str_CardText, System.Math.Abs(obj_Gk.l_Value[0])));
				break;

			case MB_GOLDKEY_TYPE.GET_MONEY:
			case MB_GOLDKEY_TYPE.GET_MONEY2:
			case MB_GOLDKEY_TYPE.USE_MONEY:
			case MB_GOLDKEY_TYPE.USE_MONEY2:
				// The amount is formatted by MBUtil.GetMoneyStringTwoLayer before it is placed
				// into {0}.
				MBNGUIUtil.SetLabelText(m_objTextInfo, string.Format(obj_Gk.str_CardText, MBUtil.GetMoneyStringTwoLayer(obj_Gk.l_Value[0])));
				break;
        }


		// Stored so that EnableBefore and EnableInfo can play this key's sounds when the card
		// turns.
		m_curGoldKey = obj_Gk;

		// 1.8 times GOLDKEY_CARD_SHOW is when Update's flip window ends. For example, if
		// GOLDKEY_CARD_SHOW were 1, the sound would play 2.8 seconds after this call.
		MBSoundManager.Instance().PlayOneShotDelay("getout_card", (MBConst.GOLDKEY_CARD_SHOW * 1.8f) + 1.0f);
    }
    
    /// <summary>
    /// Updates the GOLDKEY_INFO popup's "NormalPopup/Edit_2" label, not the card, and does nothing
    /// while that popup is not open.
    /// </summary>
    public void UpdateCardInfoText()
    {
        MBInGamePopupUi ui = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.GOLDKEY_INFO);
        if (ui != null)
        {
            GameObject objText = ui.m_objRoot.transform.Find("NormalPopup/Edit_2").gameObject;

            MBGoldKey obj_GoldKey = MBLandManager.Instance().obj_ChessmanGoldKey.obj_GoldKey;

            switch (obj_GoldKey.e_Type)
            {
                case MB_GOLDKEY_TYPE.EXCHANGE:
                    // EXCHANGE picks its text by the chess man's current gold key step, so the
                    // step must be a valid index into l_strText.
                    byte n_Step = MBLandManager.Instance().obj_ChessmanGoldKey.m_nGoldKeyStep;
                    MBNGUIUtil.SetLabelText(objText, obj_GoldKey.l_strText[n_Step]);
                    break;

                case MB_GOLDKEY_TYPE.LAND_OPEN:
                    MBNGUIUtil.SetLabelText(objText, obj_GoldKey.l_strText[0]);
                    break;

                case MB_GOLDKEY_TYPE.OTHERS_LAND_BUY_SALE:
                    MBNGUIUtil.SetLabelText(objText, string.Format(obj_GoldKey.l_strText[0], System.Math.Abs(obj_GoldKey.l_Value[0])));
                    break;
            }
        }
    }

    /// <summary>
    /// Runs its body only while m_objRoot is null. It fetches "Card_GoldKey", finds Back and Front,
    /// and matches the other children by exact name; any child that is missing leaves its field
    /// null.
    /// </summary>
    public void CheckGoldKeyCardGameObject()
    {
        if (m_objRoot == null)
        {
            m_objRoot = MBUtil.GetGameCardObject("Card_GoldKey");

            m_objBack = m_objRoot.transform.Find("Back").gameObject;
            m_objFront = m_objRoot.transform.Find("Front").gameObject;

            // Front faces the opposite way to Back. When SetRotation turns the whole root by 180
            // degrees, Front comes to face the viewer.
            m_objFront.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);

			for (int i = 0; i < m_objFront.transform.childCount; i++)
			{
				if(m_objFront.transform.GetChild(i).name.Equals("Edit_1"))
					m_objTextTitle = m_objFront.transform.GetChild(i).gameObject;
				else if(m_objFront.transform.GetChild(i).name.Equals("Edit_2"))
					m_objTextInfo = m_objFront.transform.GetChild(i).gameObject;
				else if(m_objFront.transform.GetChild(i).name.Equals("Frame"))
					m_objFrameRoot = m_objFront.transform.GetChild(i).gameObject;
				else if(m_objFront.transform.GetChild(i).name.Equals("Info"))
					m_objInfoRoot = m_objFront.transform.GetChild(i).gameObject;
			}

            // A newly built card starts hidden.
            Enable(false);
        }
    }

    /// <summary>
    /// Calls SetActive only when the state actually changes.
    /// </summary>
    public void Enable(bool blnSrc)
    {
        if (m_objRoot != null)
        {
            if (m_objRoot.activeSelf != blnSrc) m_objRoot.SetActive(blnSrc);
        }
    }

    /// <summary>
    /// Shows or hides the back face. Sounds play only on the change to hidden, so repeated calls in
    /// later frames stay silent.
    /// </summary>
    public void EnableBefore(bool bln_Src)
    {
        CheckGoldKeyCardGameObject();
        if (m_objRoot == null)   return;

        if (m_objBack.activeSelf != bln_Src)
        {
            m_objBack.SetActive(bln_Src);
            
            if (!bln_Src)
            {
                if (m_curGoldKey != null)
                {
                    MBSoundManager.Instance().PlayOneShot("turn_card");

                    PlayGoldKeySound();
                }
            }
        }
    }

    /// <summary>
    /// Picks a sound by the key's n_Id: 0 gets "move_train", the ids in the third branch get
    /// "get_minus", and every other id gets "get_plus". Each sound is delayed by 0.3 seconds.
    /// </summary>
    private void PlayGoldKeySound()
    {
        if(m_curGoldKey == null)
            return;

        if (m_curGoldKey.n_Id == 0) // 이동
        {
            MBSoundManager.Instance().PlayOneShotDelay("move_train", 0.3f);
        }
        else if (m_curGoldKey.n_Id == 2 || m_curGoldKey.n_Id == 3 || m_curGoldKey.n_Id == 4 ||
            m_curGoldKey.n_Id == 9 || m_curGoldKey.n_Id == 11 || m_curGoldKey.n_Id == 12 || m_curGoldKey.n_Id == 13 ||
            m_curGoldKey.n_Id == 17 || m_curGoldKey.n_Id == 19 || m_curGoldKey.n_Id == 20 || m_curGoldKey.n_Id == 21 ||
            m_curGoldKey.n_Id == 22) // 좋은 효과
        {
            MBSoundManager.Instance().PlayOneShotDelay("get_plus", 0.3f);
        }
        else if (m_curGoldKey.n_Id == 10 || m_curGoldKey.n_Id == 14 || m_curGoldKey.n_Id == 15 || m_curGoldKey.n_Id == 16
            || m_curGoldKey.n_Id == 18)
        {
            MBSoundManager.Instance().PlayOneShotDelay("get_minus", 0.3f);
        }
        else
        {
            MBSoundManager.Instance().PlayOneShotDelay("get_plus", 0.3f);
        }
    }

    /// <summary>
    /// Plays the character voice before showing the front, and only when the front changes from
    /// hidden to shown.
    /// </summary>
    public void EnableInfo(bool bln_Src)
    {
        CheckGoldKeyCardGameObject();
        if (m_objRoot == null)   return;

        if (m_objFront != null)
        {
            if (m_objFront.activeSelf != bln_Src)
            {
                if (bln_Src)
                {
                    if (m_curGoldKey != null)
                    {
                        PlayGoldCardVoice(m_curGoldKey.e_Type);
                    }
                }

                m_objFront.SetActive(bln_Src);
            }
        }
    }

    /// <summary>
    /// Changes x and y only and keeps the card's current z.
    /// </summary>
    public void SetPosition(float f_X, float f_Y)
    {
        CheckGoldKeyCardGameObject();
        if (m_objRoot == null)   return;

        Vector3 Pos = m_objRoot.transform.localPosition;
        m_objRoot.transform.localPosition = new Vector3(f_X, f_Y, Pos.z);
    }

    public void SetScale(float f_Scale)
    {
        CheckGoldKeyCardGameObject();
        if (m_objRoot == null)   return;

        m_objRoot.transform.localScale = new Vector3(f_Scale, f_Scale, f_Scale);
    }

    /// <summary>
    /// Y at -180 gives the same facing as 180, so the front stays toward the viewer while
    /// f_Rotation tilts the card about Z. Unlike the other setters, this method does not build the
    /// card and does nothing until it exists.
    /// </summary>
    public void ReturnRotation(float f_Rotation)
    {
        if (m_objRoot == null)   return;

        Quaternion Rot = Quaternion.Euler(0.0f, -180.0f, f_Rotation);
        m_objRoot.transform.localRotation = Rot;
    }

    /// <summary>
    /// Also resets scale to 1. Any SetScale must therefore come after this call within the same
    /// frame, which is the order UpdateUseEffect and Update follow.
    /// </summary>
    public void SetRotation(float f_Rotation)
    {
        CheckGoldKeyCardGameObject();
        if (m_objRoot == null)   return;

        f_CardRotation = f_Rotation;
		Quaternion Rot = Quaternion.Euler(0.0f, f_CardRotation, 0.0f);
		m_objRoot.transform.localRotation = Rot;
		m_objRoot.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    public float GetRotation()
    {
        return f_CardRotation;
    }

    /// <summary>
    /// Reads m_objRoot without a null check, so the card must already have been built.
    /// </summary>
    public Vector3 GetPosition()
    {
        return m_objRoot.transform.localPosition;
    }

    /// 황금열쇠 즉시 사용 이펙트            ----------------------------------
    public bool bUseEffect = false;

    /// <summary>
    /// Runs on f_StateTimer: it grows over 0.1 s, holds at the centre for GOLDKEY_CARD_SHOW plus
    /// 0.8 s, shrinks over 0.1 s, and then finishes.
    /// </summary>
    void UpdateUseEffect()
    {
        const float EFFECT_SHOW_TIME = (0.1f);                                          // 보여짐 시간
        const float EFFECT_HIDE_TIME = (0.1f);                                          // 사라짐 시간
        const float HIDE_DELAY_TIME = (0.8f);                                          // 사라지기 전의 유지 시간

        float f_Timer = MBGamePlayManager.Instance().f_StateTimer;
        MBChessMan chessman = MBLandManager.Instance().obj_ChessmanGoldKey;
        Vector3 scp = chessman.obj_UserInfo.GetSkillPos();
        float f_cardMaxPosX = scp.x, f_cardMaxPosY = scp.y, f_cardMaxRotation = 90.0f;
        // Orders 0 and 3 start tilted -90 degrees, orders 1 and 2 start at +90, and any other
        // order keeps 90.
        switch (chessman.e_UserInfoOrder)
        {
            case MB_CHESSMAN_USERINFO.ORDER_0: f_cardMaxRotation = -90.0f; break;
            case MB_CHESSMAN_USERINFO.ORDER_1: f_cardMaxRotation = 90.0f; break;
            case MB_CHESSMAN_USERINFO.ORDER_2: f_cardMaxRotation = 90.0f; break;
            case MB_CHESSMAN_USERINFO.ORDER_3: f_cardMaxRotation = -90.0f; break;
            default: break;
        }

        // Forced every frame: back hidden, front shown, facing 180. SetRotation's reset of scale
        // is then overridden by the SetScale calls below.
        EnableBefore(false);
        EnableInfo(true);
        SetRotation(180f);

        /// 위치 움직임은 여기서 해준다.
        if (f_Timer <= EFFECT_SHOW_TIME)
        {
            // Moves linearly from the start values to zero. At timer 0.05 with ORDER_0, the tilt
            // is -45, the position is half the skill position and the scale is 0.5.
            float f_Interval = f_cardMaxRotation - (f_Timer / EFFECT_SHOW_TIME) * f_cardMaxRotation;
            float f_CurPosX = f_cardMaxPosX - (f_Timer / EFFECT_SHOW_TIME) * f_cardMaxPosX;
            float f_CurPosY = f_cardMaxPosY - (f_Timer / EFFECT_SHOW_TIME) * f_cardMaxPosY;
            SetPosition(f_CurPosX, f_CurPosY);
            ReturnRotation(f_Interval);
            SetScale(f_Timer / EFFECT_SHOW_TIME);

        }
        else if (f_Timer <= EFFECT_SHOW_TIME + MBConst.GOLDKEY_CARD_SHOW + HIDE_DELAY_TIME)
        {
            SetPosition(0, 0);
            ReturnRotation(0f);
            SetScale(1f);
        }
        else if (f_Timer <= EFFECT_SHOW_TIME + MBConst.GOLDKEY_CARD_SHOW + HIDE_DELAY_TIME + EFFECT_HIDE_TIME)
        {
            // Time spent in the hide window. The scale falls from 1 to 0 and is clamped so it
            // never goes negative.
            float f_Timer2 = f_Timer - (EFFECT_SHOW_TIME + MBConst.GOLDKEY_CARD_SHOW + HIDE_DELAY_TIME);
            float f_Scale = 1 - f_Timer2 / EFFECT_HIDE_TIME;
            if (f_Scale < 0) f_Scale = 0;

            SetScale(f_Scale);
        }

        // A separate check with >=, so the finishing steps run on the first frame at or past the
        // total time, even if the shrink branch also ran at exact equality.
        if (f_Timer >= EFFECT_SHOW_TIME + MBConst.GOLDKEY_CARD_SHOW + HIDE_DELAY_TIME + EFFECT_HIDE_TIME)
        {
            m_nGoldKeyIdx = 0;
            m_nLandIdx = 0;

            bUseEffect = false;
            Enable(false);

            // Finishes the pending action by its type. For the prison exit action, the popup is
            // queued before the action is finished.
            if (MBGamePlayManager.Instance().m_CurAction != null)
            {
                if (MBGamePlayManager.Instance().m_CurAction.e_Type == MB_GAME_ACTION.GOLDKEY_FREE_PASSAGE_SELECT)
                {
                    MBGamePlayManager.Instance().ActionFinish(MB_GAME_ACTION.GOLDKEY_FREE_PASSAGE_SELECT);
                }
                else if (MBGamePlayManager.Instance().m_CurAction.e_Type == MB_GAME_ACTION.PRISON_EXIT_SELECT)
                {
                    /// 무인도 탈출을 팝업으로 띄워준다.
                    MBPopupManager.Instance().AddPopup_Info(MB_POPUP_INFO.PRISON_EXIT_BY_GOLDKEY, 0);

                    MBGamePlayManager.Instance().ActionFinish(MB_GAME_ACTION.PRISON_EXIT_SELECT);
                }
                else if (MBGamePlayManager.Instance().m_CurAction.e_Type == MB_GAME_ACTION.GOLDKEY_DICE_DOUBLE_NEXT_TURN_ACTIVE)
                {
                    // Only non-local users get the dice turn gauge started here, before the state
                    // changes to DOUBLE_DICE and the dice flow begins.
                    if((int)chessman.e_UserType != (int)MB_USER_TYPE.LOCAL)
                        chessman.obj_UserInfo.SetTurnGaugeStart(true, MBConst.DICE_ROLL_SELECT_TIME, FM_GAUGE_TYPE.DICE);

                    MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.DOUBLE_DICE, MB_GAME_ACTION.NONE);
                    MBGamePlayManager.Instance().StartDiceFlow();

                    MBGamePlayManager.Instance().ActionFinish(MB_GAME_ACTION.GOLDKEY_DICE_DOUBLE_NEXT_TURN_ACTIVE);
                }
            }


			// Returns the chess man to READY and lets GoldKeyUse act if the chess man still holds
			// a key. A GOLDKEY game state is then cleared to NULL.
			chessman.ChangeState(MB_CHESSMAN_STATE.READY, MB_GAME_ACTION.NONE);
            if (chessman.obj_GoldKey != null)
            {
                MBGamePlayManager.Instance().GoldKeyUse(chessman, true);
            }

            if (MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.GOLDKEY)
                MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE);
		}
	}

	/// <summary>
	/// The use effect takes precedence over the normal animation. Without a gold key chess man, the
	/// normal animation does nothing.
	/// </summary>
	public void Update()
	{
		MBChessMan obj_ChessMan = MBLandManager.Instance().obj_ChessmanGoldKey;
		if (bUseEffect)
		{
			UpdateUseEffect();
			return;
		}

		if (obj_ChessMan != null)
		{
			// The starting height, 340 units above half the game height.
			float yPosition = MBConst.GAME_HEIGHT * 0.5f + 340f;												// 카드가 숨길 때까지의 Y 위치.
			const float fTurnRate = 0.15f;																	// 180도 돌리는 시간.
			const float CardMoveRate = 1.8f;																// 카드 이동 속도.

			if (MBGamePlayManager.Instance().f_StateTimer <= MBConst.GOLDKEY_CARD_SHOW)							/// 카드 움직이기.
			{
				// pu runs from 1 at GOLDKEY_SHOW_DELAY down to 0 at GOLDKEY_CARD_SHOW, and the
				// fourth power eases the slide. Halfway, pu is 0.5 and the card sits at 0.0625 of
				// yPosition. Before the delay, pu is above 1, so the card sits higher still.
				float maxTimer = MBConst.GOLDKEY_CARD_SHOW - MBConst.GOLDKEY_SHOW_DELAY;
				float curTimer = MBGamePlayManager.Instance().f_StateTimer - MBConst.GOLDKEY_SHOW_DELAY;
				float pu = (maxTimer - curTimer) / maxTimer;				// per unit
				float res_pu = pu * pu * pu * pu;							// ease in
				float total = 1.0f;
				SetPosition(0.0f, yPosition * (res_pu / total));
			}
			else if (MBGamePlayManager.Instance().f_StateTimer <= MBConst.GOLDKEY_CARD_SHOW * CardMoveRate)		/// 회전하기.
			{
				SetPosition(0, 0);
				float f_OldRotation = GetRotation();
				// Reaches 180 degrees after 0.15 times GOLDKEY_CARD_SHOW and is clamped there. For
				// example, with GOLDKEY_CARD_SHOW at 1, timer 1.075 gives 90 degrees, and the card
				// then rests at 180 until timer 1.8.
				float f_Rotation = (180.0f * (MBGamePlayManager.Instance().f_StateTimer -
										MBConst.GOLDKEY_CARD_SHOW)) / (MBConst.GOLDKEY_CARD_SHOW * fTurnRate);
				f_Rotation = Mathf.Min(180.0f, f_Rotation);
				SetRotation(f_Rotation);

				// True on only one frame, so the faces swap once, at the moment the card is
				// edge-on.
				if (f_OldRotation < 90.0f && f_Rotation >= 90.0f)
				{
					EnableBefore(false);
					EnableInfo(true);
				}
			}
			else																								/// [카드 정보창]
			{
				// The card stays shown at 180 degrees for holdTime after the flip window before it
				// starts to hide.
				const float holdTime = 0.8f;															// 잡고 있는 시간.
				EnableBefore(false);
				EnableInfo(true);
				SetRotation(180f);
				if (MBGamePlayManager.Instance().f_StateTimer > MBConst.GOLDKEY_CARD_SHOW * CardMoveRate + holdTime)
				{
					float hideTime = 0.1f;
					float returnRotation = 45.0f;
					// Uses the current turn's chess man for the target, which is a separate lookup
					// from obj_ChessmanGoldKey above.
					MBChessMan chessman = MBGamePlayManager.Instance().GetCurrentChessMan();
					float f_cardMaxPosX = 0f, f_cardMaxPosY = 0f;
					bool canIReturn = false;
					// Only these three indices move the card toward the skill position; all others
					// just shrink where they are.
					switch (m_nGoldKeyIdx)
					{
						case 25:
						case 27:
						case 4:
							{
								Vector3 scp = chessman.obj_UserInfo.GetSkillPos();
								f_cardMaxPosX = scp.x;
								f_cardMaxPosY = scp.y;
								canIReturn = true;
							}
							break;
						default:
							break;
					}

					if (canIReturn)
					{
						float returnTimer = MBGamePlayManager.Instance().f_StateTimer - (MBConst.GOLDKEY_CARD_SHOW * CardMoveRate + holdTime);
						float minus_timer = hideTime;
						// Moves linearly over hideTime, reaching a 45-degree tilt. Position is
						// clamped at the target, so at 0.05 s the card is halfway there with a
						// 22.5-degree tilt.
						float f_Interval = returnTimer / minus_timer * returnRotation;
						float f_CurPosX = returnTimer / minus_timer * f_cardMaxPosX;
						float f_CurPosY = returnTimer / minus_timer * f_cardMaxPosY;
						if(Mathf.Abs(f_CurPosX) > Mathf.Abs(f_cardMaxPosX))
							f_CurPosX = f_cardMaxPosX;
						if (Mathf.Abs(f_CurPosY) > Mathf.Abs(f_cardMaxPosY))
							f_CurPosY = f_cardMaxPosY;
						SetPosition(f_CurPosX, f_CurPosY);
						ReturnRotation(f_Interval);
					}
					// Scale runs from 1 down to 0 across the 0.1 s hideTime.
					SetScale((hideTime - (MBGamePlayManager.Instance().f_StateTimer - (MBConst.GOLDKEY_CARD_SHOW * CardMoveRate + holdTime))) / hideTime);

					// After hideTime, the card is hidden. A running GOLDKEY_START action is
					// finished, and the next network action is popped and initialised if there is
					// one.
					if (MBGamePlayManager.Instance().f_StateTimer > MBConst.GOLDKEY_CARD_SHOW * CardMoveRate + holdTime + hideTime)
					{
						m_nGoldKeyIdx = 0;
						m_nLandIdx = 0;
						Enable(false);

						if (MBGamePlayManager.Instance().m_CurAction != null && MBGamePlayManager.Instance().m_CurAction.e_Type == MB_GAME_ACTION.GOLDKEY_START)
						{
							MBGamePlayManager.Instance().m_CurAction.ActionFinished(MB_GAME_ACTION.GOLDKEY_START, "");
							MBGamePlayManager.Instance().m_CurAction = MBGamePlayManager.Instance().m_ActionListNetwork.PopAction();
							if (MBGamePlayManager.Instance().m_CurAction != null)
							{
								MBGamePlayManager.Instance().m_CurAction.InitActionFinished();
							}
						}
					}
				}
			}
		}

    }

    /// Sound Effect :: GoldKey
    private void PlayGoldCardVoice(MB_GOLDKEY_TYPE eType)
    {
        MBChessMan obj_ChessMan = MBLandManager.Instance().obj_ChessmanGoldKey;

        if (obj_ChessMan == null)
            return;

        switch (eType)
        {
            case MB_GOLDKEY_TYPE.MOVE_TO:
            case MB_GOLDKEY_TYPE.MOVE:
            case MB_GOLDKEY_TYPE.MOVE_FESTIVAL:
            case MB_GOLDKEY_TYPE.BUILDING_PLUS:
            case MB_GOLDKEY_TYPE.PRISON_EXIT:
            case MB_GOLDKEY_TYPE.OTHERS_LAND_BUY_SALE:
            case MB_GOLDKEY_TYPE.GET_MONEY:         
            case MB_GOLDKEY_TYPE.MOVE_OLYMPIC:
            case MB_GOLDKEY_TYPE.MOVE_TRAVEL:
            case MB_GOLDKEY_TYPE.BEST_BUILDING:	
            case MB_GOLDKEY_TYPE.THROW_BUILDING:
            case MB_GOLDKEY_TYPE.DICE_DOUBLE_NEXT_TURN:
            case MB_GOLDKEY_TYPE.DEFENCE_LAND:
            case MB_GOLDKEY_TYPE.PASSAGE_FREE:

                MBSoundManager.Instance().PlayCharacterVoice(obj_ChessMan.CharacterData.m_nId, "goodbuff", 0f);

                break;

            case MB_GOLDKEY_TYPE.EXCHANGE:
            case MB_GOLDKEY_TYPE.HELP_USER:
                break;

            case MB_GOLDKEY_TYPE.MOVE_NUMBER:
            case MB_GOLDKEY_TYPE.MOST_EXPENSIVE_LAND_SELL_SALE:
            case MB_GOLDKEY_TYPE.USE_MONEY:
            case MB_GOLDKEY_TYPE.MOVE_PRISON:
            case MB_GOLDKEY_TYPE.KINGKONG:

                MBSoundManager.Instance().PlayCharacterVoice(obj_ChessMan.CharacterData.m_nId, "badbuff", 0f);

                break;
        }
    }
}
