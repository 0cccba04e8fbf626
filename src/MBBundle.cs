/*
 * Animates the bundle sprites that carry money between player UI slots and a default point
 * (0,700,0), and the counting money label shown beside each player. MBBundle wraps one bundle
 * object with its shadow and drives iTween moves, scales and fades in PayTo, FlyTo and Fall, while
 * InitData resets it for reuse. MBBundleFlowInfo holds the gold and money bundles of one transfer:
 * EndBundleFlow sends every active one to the receiver with staggered delays and returns the total
 * time, and DestroyBundle resets and empties both lists. MBUserBundle is per player:
 * PlayMoneyUpDown starts the label, Update advances it each frame, and StopMoneyUpDown ends it and
 * may report the current action as finished to the game-play manager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MBBundle
{
	
	/// <summary>
	/// Constructors leave this null; only InitData assigns it.
	/// </summary>
	public MBBundleFlowInfo flowInfo;
    public GameObject objBundle;
    public UISprite sprBundle;
    public GameObject objShadow;
    public UITexture sprShadow;
    public GameObject objTail;
    /// <summary>
    /// Copied from the player's chess man in InitData only when a user is given; a NULL user keeps
    /// the previous value.
    /// </summary>
    public MB_CHESSMAN e_order;
    /// <summary>
    /// Per-instance counter that FlyTo increments to rename the bundle, so the first FlyTo on a
    /// bundle names it "tempBundle1", the second "tempBundle2".
    /// </summary>
    int i = 0;

    /// <summary>
    /// Leaves every object reference null, so InitData and GetPosition, which dereference them
    /// unchecked, need the objects assigned first.
    /// </summary>
    public MBBundle()
    {
        objBundle = null;
        objShadow = null;
        flowInfo = null;
    }

    /// <summary>
    /// Sets only the bundle object; objShadow, sprShadow and sprBundle stay null, which InitData
    /// needs to be set.
    /// </summary>
    public MBBundle(GameObject _obj)
    {
        objBundle = _obj;
        flowInfo = null;
    }

    /// <summary>
    /// The shadow is a clone parented under the bundle, so it follows the bundle's transform and
    /// sits 10 units below it.
    /// </summary>
    public MBBundle(GameObject _obj, GameObject _objShadow)
    {
        objBundle = _obj;

        objShadow = GameObject.Instantiate(_objShadow);
        objShadow.transform.parent = objBundle.transform;
        objShadow.transform.localPosition = new Vector3(0f, -10f, 0f);
        objShadow.transform.rotation = Quaternion.Euler(0, 0f, 0f);
        objShadow.transform.localScale = Vector3.one;
        sprShadow = objShadow.GetComponent<UITexture>();
        sprShadow.depth = 0;
        sprShadow.alpha = 0.1f;
        // The alpha is written both to the widget and to the material's "_Alpha" float; InitData
        // repeats the same pair so both agree.
        sprShadow.material.SetFloat("_Alpha", sprShadow.alpha);

		sprBundle = objBundle.GetComponent<UISprite>();


		flowInfo = null;
    }

	/// <summary>
	/// Unlike the two-object constructor, both templates are cloned as siblings under the
	/// template's parent, placed at the player's bundle slot (or (0,700,0) for NULL) at half scale,
	/// and given a tail effect.
	/// </summary>
	public MBBundle(GameObject _objBundle, GameObject _objShadow, MB_CHESSMAN_USERINFO eUser)
	{
		Vector3 vUserPos = new Vector3(0f,700f,0f);
		if(eUser != MB_CHESSMAN_USERINFO.NULL)
		{
			vUserPos = MBChessManManager.Instance().GetUserBundleByUiInfoOrder(eUser).GetUserBundlePos();
		}

		objBundle = GameObject.Instantiate(_objBundle, vUserPos, _objBundle.transform.rotation);
		objBundle.transform.parent = _objBundle.transform.parent;
		// After reparenting, the position is set again as localPosition so vUserPos is read in the
		// parent's space; the Instantiate position only applies until then.
		objBundle.transform.localPosition = vUserPos;
		objBundle.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		
		//y위치변경
		objShadow = GameObject.Instantiate(_objShadow, vUserPos, _objShadow.transform.rotation);
		objShadow.transform.rotation = Quaternion.Euler(0, 0, 0f);
		objShadow.transform.parent = _objShadow.transform.parent;
		objShadow.transform.localPosition = vUserPos;
		objShadow.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		
		sprShadow = objShadow.GetComponent<UITexture>();
		sprShadow.alpha = 0.1f;
		sprShadow.material.SetFloat("_Alpha", sprShadow.alpha);
		
		sprBundle = objBundle.GetComponent<UISprite>();

		objTail = MBUtil.LoadPrefabOrigTransform(string.Format(MBResConst.effects, "dice01" ) + "/dice01_01A", objBundle, true, 2);

		flowInfo = null;
	}

    /// <summary>
    /// Returns a bundle to its resting state for reuse: both objects go to the player's slot or
    /// (0,700,0) at half scale, tweens are stopped, alphas restored, and active state set; with
    /// defaults it also hides them.
    /// </summary>
    public void InitData(MB_CHESSMAN_USERINFO eUser, bool bActive = false, MBBundleFlowInfo _flowInfo = null)
    {
        flowInfo = _flowInfo;

        Vector3 vUserPos = new Vector3(0f, 700f, 0f);
        if (eUser != MB_CHESSMAN_USERINFO.NULL)
        {
            vUserPos = MBChessManManager.Instance().GetUserBundleByUiInfoOrder(eUser).GetUserBundlePos();
        }

        if (eUser != MB_CHESSMAN_USERINFO.NULL)
        {
            MBChessMan chessMan = MBChessManManager.Instance().GetChessManByUserInfoOrder(eUser);
            e_order = chessMan.e_Order;
        }

        objBundle.transform.localPosition = vUserPos;
        objBundle.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        objShadow.transform.localPosition = vUserPos;
        objShadow.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

        // Stopping after placement keeps a still-delayed PayTo or FlyTo tween from moving the
        // reset object later.
        iTween.Stop(objBundle);
        iTween.Stop(objShadow);

        sprShadow.alpha = 0.1f;
        sprShadow.material.SetFloat("_Alpha", sprShadow.alpha);

        sprBundle.alpha = 1f;

        objBundle.SetActive(bActive);
        objShadow.SetActive(bActive);
    }

    /// <summary>
    /// Bundle starts at 0.8 scale and eases to eToPos while growing to 1.4 over fDuring after
    /// fDelay; the shadow follows 10 units lower, except when heading to the bank, where it stays
    /// put and fades to 0.
    /// </summary>
    public void PayTo(Vector3 eToPos, float fDuring, float fDelay = 0f, bool last = false, bool bMoveToBank = false)
    {
        objBundle.transform.localScale = Vector3.one * 0.8f;

        float fScaleSize = 1.4f;

		
        if(objBundle != null)
        {
			iTween.MoveTo(objBundle, iTween.Hash("position", eToPos, "easetype", iTween.EaseType.easeInOutSine, "time", fDuring, "islocal", true, "delay", fDelay));
			iTween.ScaleTo(objBundle, iTween.Hash("scale", new Vector3(fScaleSize, fScaleSize, fScaleSize), "easetype", iTween.EaseType.easeInOutSine, "time", fDuring, "islocal", true, "delay", fDelay));
        }

		
        if (objShadow != null)
        {

			Vector3 vTargePos = new Vector3(eToPos.x, eToPos.y-10, eToPos.z);

            if (bMoveToBank)
            {
                // iTween passes each interpolated value by calling a method named UpdateAlpha on
                // the shadow object's components.
                iTween.ValueTo(objShadow, iTween.Hash("from", sprShadow.alpha, "to", 0, "easetype", iTween.EaseType.linear, "onupdate", "UpdateAlpha", "time", fDuring, "delay", fDelay));
            }
            else
            {
				iTween.MoveTo(objShadow, iTween.Hash("position", vTargePos, "easetype", iTween.EaseType.easeInOutSine, "time", fDuring, "islocal", true, "delay", fDelay));
				iTween.ScaleTo(objShadow, iTween.Hash("scale", new Vector3(fScaleSize, fScaleSize, fScaleSize), "easetype", iTween.EaseType.easeInOutSine, "time", fDuring, "islocal", true, "delay", fDelay));
            }
        }
    }

    /// <summary>
    /// Bundle keeps the target's x and z but travels to the fixed height
    /// MBConst.MONEYBUNDLE_DROPPING_Y, shrinking from 1.4 to 0.8, while the shadow goes to the real
    /// target 10 units lower; Fall can then bring the bundle down onto its shadow.
    /// </summary>
    public void FlyTo(Vector3 eToPos, float fDuring, float fDelay = 0f)
    {
        i++;
        if (objBundle != null)
        {
            objBundle.transform.localScale = Vector3.one*1.4f;
            objBundle.name = "tempBundle"+i;

            Vector3 vFlyPos = new Vector3(eToPos.x, MBConst.MONEYBUNDLE_DROPPING_Y, eToPos.z);

			iTween.MoveTo(objBundle, iTween.Hash("position", vFlyPos, "easetype", iTween.EaseType.easeInOutQuart, "time", fDuring, "islocal", true, "delay", fDelay));
			iTween.ScaleTo(objBundle, iTween.Hash("scale", new Vector3(0.8f, 0.8f, 0.8f), "easetype", iTween.EaseType.easeInOutSine, "time", fDuring, "islocal", true, "delay", fDelay));
        }

        if (objShadow != null)
        {
			Vector3 vTargePos = new Vector3(eToPos.x, eToPos.y-10, eToPos.z);
			iTween.MoveTo(objShadow, iTween.Hash("position", vTargePos, "easetype", iTween.EaseType.easeInOutQuart, "time", fDuring, "islocal", true, "delay", fDelay));
			iTween.ScaleTo(objShadow, iTween.Hash("scale", new Vector3(0.8f, 0.8f, 0.8f), "easetype", iTween.EaseType.easeInOutSine, "time", fDuring, "islocal", true, "delay", fDelay));
        }
    }

    /// <summary>
    /// Drops the bundle to vPos with an accelerating ease while the shadow's alpha rises to 0.3
    /// over the same time.
    /// </summary>
    public void Fall(Vector3 vPos, float fDuring, float fDelay = 0f)
    {
        if (objBundle == null)
            return;

		iTween.MoveTo(objBundle, iTween.Hash("position", vPos, "easetype", iTween.EaseType.easeInQuad, "time", fDuring, "islocal", true, "delay", fDelay));
		iTween.ValueTo(objShadow, iTween.Hash("from", sprShadow.alpha, "to", 0.3f, "easetype", iTween.EaseType.linear, "onupdate", "UpdateAlpha", "time", fDuring, "delay", fDelay));
    }

    public Vector3 GetPosition()
    {
        return objBundle.transform.localPosition;
    }
}

/// <summary>
/// Per-player state: the UserBundle_n object, the busy flag, and the animated money label with its
/// counting values.
/// </summary>
public class MBUserBundle
{
    MB_CHESSMAN_USERINFO m_eUserInfoOrder = MB_CHESSMAN_USERINFO.NULL;
    GameObject m_objUserBundle = null;
	/// <summary>
	/// m_fTotalDelay starts at 0 and nothing in this class raises it, so after SetMoney clears this
	/// flag the next Update sets it back to true.
	/// </summary>
	bool m_bIsComplete = true;
	public bool completed
	{
		get{ return m_bIsComplete;}
		set{ m_bIsComplete = value; }
	}

    float m_fTotalDelay = 0f;
    
    // ======================================
    // money up down
    // ======================================
    double  m_dMoneyUpDownDst;
    /// <summary>
    /// Counting state: Src is the start (0 on each play), Dst the absolute amount, Cur the value
    /// shown, moving from Src toward Dst.
    /// </summary>
    double  m_dMoneyUpDownSrc;
    double  m_dMoneyUpDownCur;
    bool    m_bOnlyUp;
    GameObject  m_objMoneyUpDown;
    GameObject  m_objMoneyUpDownText;

    public bool IsActiveMoneyUpDown() { if (m_objMoneyUpDown == null) { return false; } return m_objMoneyUpDown.activeSelf; }

    /// <summary>
    /// Looks up the child named from the enum's integer value, e.g. value 2 gives "UserBundle_2",
    /// then applies the chess man's total money.
    /// </summary>
    public void InitUserBundle(GameObject objRoot, MB_CHESSMAN_USERINFO eUserInfoOrder)
    {
        if (objRoot == null)
        {
            return;
        }

        m_eUserInfoOrder = eUserInfoOrder;
		m_objUserBundle = objRoot.transform.Find(string.Format("UserBundle_{0}", (int)eUserInfoOrder)).gameObject;
        if (m_objUserBundle != null)
        {
            MBChessMan chessMan = MBChessManManager.Instance().GetChessManByUserInfoOrder(m_eUserInfoOrder);
            SetMoney(chessMan.GetMoneyTotal());
        }
    }

    public GameObject GetObject() { return m_objUserBundle; }

    /// <summary>
    /// Returns on a missing object or negative amount; otherwise, if the previous set had
    /// completed, marks the bundle busy until the next Update.
    /// </summary>
    public void SetMoney(double dMoney)
    {
        if (m_objUserBundle == null || dMoney < 0)
        {
            return;
        }

        int count1 = 0;
        int count2 = 0;
        MBUtil.CalcBundleCount(dMoney, ref count2, ref count1);

        if (m_bIsComplete == false) { return; }
        m_bIsComplete = false;
    }

	Coroutine coAction = null;

	/// <summary>
	/// Stores a delayed coroutine, such as the one EndBundleFlow schedules, so PlayMoneyUpDown can
	/// cancel it through MBGlobal.StopFunc when a new label starts.
	/// </summary>
	public void SetReservedAction(Coroutine action)
	{
		coAction = action;
	}

    /// <summary>
    /// Only x and y scale change; z keeps its value.
    /// </summary>
    private void SetMoneyUpDownText(double dDisplayMoney, float fScale = 1f)
    {
        if (m_objMoneyUpDown != null)
        {
            GameObject label = m_objMoneyUpDownText;
            if (label != null)
            {
                string strMoney = MBUtil.GetMoneyStringTwoLayer(dDisplayMoney, false);
                MBNGUIUtil.SetLabelText(label, strMoney);

                Vector3 vScale = label.transform.localScale;
                vScale.x = fScale;
                vScale.y = fScale;
                label.transform.localScale = vScale;
            }
        }
    }

    public void ImmediatelyStopMoney()
    {
    }

    float   m_fTime;
    public bool bMoneyStop;
    /// <summary>
    /// Each frame advances Cur by (Dst-Src)*deltaTime/MoneyUpDownAniTime, so the count takes about
    /// MoneyUpDownAniTime whatever the amount; with Dst 1000 and a frame ratio of 0.02 it steps 20
    /// per frame.
    /// </summary>
    private void UpdateMoneyUpDown()
    {
        // Equal ends mean nothing to count, which is also the state StopMoneyUpDown leaves.
        if (m_dMoneyUpDownDst == m_dMoneyUpDownSrc)
        {
            return;
        }

        float fScale = 1f;
        if (m_dMoneyUpDownCur != m_dMoneyUpDownDst)
        {
            float fRatio = Time.deltaTime / MBConst.MoneyUpDownAniTime;
            double dChanged = (m_dMoneyUpDownDst - m_dMoneyUpDownSrc) * fRatio;

            // A step of at least 1 keeps small amounts and short frames moving toward the target.
            if (m_dMoneyUpDownDst > m_dMoneyUpDownSrc) { dChanged = Math.Max(1, dChanged); }
            else { dChanged = Math.Min(-1, dChanged); }

            m_dMoneyUpDownCur += dChanged;
            // Overshoot is clamped so the final value shown is exactly Dst.
            if ((dChanged > 0 && m_dMoneyUpDownCur > m_dMoneyUpDownDst) || (dChanged < 0 && m_dMoneyUpDownCur < m_dMoneyUpDownDst))
            {
                m_dMoneyUpDownCur = m_dMoneyUpDownDst;
            }
        }

        // Progress from 0 to 1 from truncated integers sets the label scale; with Cur 500 of Dst
        // 1000 the ratio is 0.5 and the counting-up scale is 0.95.
        float fRatio1 = 1f * (int)(m_dMoneyUpDownCur - m_dMoneyUpDownSrc) / (int)(m_dMoneyUpDownDst - m_dMoneyUpDownSrc);
        if (m_dMoneyUpDownDst > m_dMoneyUpDownSrc) { fScale = 0.9f + (0.1f * fRatio1); }
        else { fScale = 1f - (0.1f * fRatio1); }
        fScale = Math.Min(1f, fScale);
        fScale = Math.Max(0.9f, fScale);
        SetMoneyUpDownText(m_dMoneyUpDownCur, fScale);
        
        // After the count reaches the target, m_fTime accumulates and the label is stopped once it
        // has held for more than 0.56 seconds.
        if (m_dMoneyUpDownCur == m_dMoneyUpDownDst)
        {
            SetMoneyUpDownText(m_dMoneyUpDownCur, fScale);
            m_fTime += Time.deltaTime;

			if(m_fTime > 0.56f)
            {
                StopMoneyUpDown(false);
            }
        }
    }

    bool m_bIsUpDownAni;
    
    public void PlayMoneyUpDown(double dAdd, double dMoney, float _fBundleProcessTime, bool bTotalAsset = false, bool bAction = false, bool bOnlyUp = false)
    {
        if (m_objMoneyUpDown != null)
        {
            // A label still playing is stopped first, so its end sound and action-finish logic run
            // with its own flags before the new amount replaces it.
            StopMoneyUpDown(true);
            if(coAction != null)
			{
				MBGlobal.Instance().StopFunc (coAction);
                coAction = null;
            }
        }

		bActionEnd = bAction;
        m_bOnlyUp = bOnlyUp;

        if (bTotalAsset == false)
        {
            // The sign of dAdd only chooses which label object the manager returns; its text lives
            // at child path "line/TEXT".
            m_objMoneyUpDown = MBGameUserInfoManager.Instance().GetUserMoneyUpDown(m_eUserInfoOrder, dAdd > 0 ? true : false, bTotalAsset);
			m_objMoneyUpDownText = m_objMoneyUpDown.transform.Find ("line/TEXT").gameObject;
        }
        else
        {
            // For total assets no label is used and the method returns before the animation flag
            // is set.
            m_objMoneyUpDown = null;
            m_objMoneyUpDownText = null;
        }

        if (m_objMoneyUpDown == null)
        {
            return;
        }

        m_fTime = 0f;

        m_dMoneyUpDownSrc = 0;
        // The amount is stored as an absolute value, so dAdd of -300 also counts 0 up to 300.
        m_dMoneyUpDownDst = dAdd > 0 ? dAdd : dAdd * (-1);
        m_dMoneyUpDownCur = m_dMoneyUpDownSrc;
        m_objMoneyUpDown.SetActive(true);

        // This flag is what makes Update call UpdateMoneyUpDown.
        m_bIsUpDownAni = true;

    }

	bool bActionEnd = false;

    /// <summary>
    /// Returns unless a label is running; resets the counters and timer but leaves the label object
    /// active.
    /// </summary>
    public void StopMoneyUpDown(bool immediately = false)
    {

        if (m_objMoneyUpDown == null || m_bIsUpDownAni == false)
        {
            return;
        }
        bMoneyStop = true;

        m_bIsUpDownAni = false;
        m_dMoneyUpDownCur = m_dMoneyUpDownSrc;
        m_dMoneyUpDownSrc = 0;
        m_dMoneyUpDownDst = 0;
        m_fTime = 0f;

        if (m_bOnlyUp)
        {
            m_bOnlyUp = false;
        }

        // In the in-game tutorial the end sound plays whether or not this label belongs to an
        // action.
        if (MBTutorialManager.Instance().IsIngameTutorial)
        {
            MBSoundManager.Instance().StopLoop();
            MBSoundManager.Instance().PlayOneShot("money_flow_end");
        }

        // Only a label started with bAction, while an action is current, finishes it; the flag is
        // consumed so this runs once, and during the bond card state it only marks the transfer
        // finished instead of calling ActionFinish.
        if (MBGamePlayManager.Instance().m_CurAction != null && bActionEnd)
        {
			bActionEnd = false;
            MBSoundManager.Instance().StopLoop();
            MBSoundManager.Instance().PlayOneShot("money_flow_end");

            if (MBGamePlayManager.Instance().GetActionState() != MB_ACTION_STATE.INGAMEMSSION)
            {
                if (MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.SHOW_BONDCARD)
                {
                    MBGamePlayManager.Instance().bTransferActionFinished = true;
                }
                else
                {
                    Debug.Log4("### Bundle Action Finished");
                    MBGamePlayManager.Instance().bTransferActionFinished = false;
                    MBGamePlayManager.Instance().ActionFinish();
                }
            }
        }
    }
	float fTime;

    /// <summary>
    /// Needs a call each frame from its owner; counting and the busy flag advance only here.
    /// </summary>
    public void Update()
    {
		fTime += Time.deltaTime;
        if (m_objUserBundle == null)
        {
            return;
        }

        if (m_bIsUpDownAni == true)
        {
            UpdateMoneyUpDown();
        }

        if (m_fTotalDelay > 0)
        {
            m_fTotalDelay -= Time.deltaTime;
        }
        else
        {
            m_bIsComplete = true;
        }
    }

    /// <summary>
    /// Local position of the GoldBundle child with z forced to 0, used as the arrival and start
    /// point for bundles of this player.
    /// </summary>
    public Vector3 GetUserBundlePos()
    {
        Vector3 vPos = m_objUserBundle.transform.Find("GoldBundle").localPosition;
        vPos.z = 0;

        return vPos;
    }

    public bool IsComplete() { return m_bIsComplete; }
	public MB_CHESSMAN_USERINFO GetUIUserInfoOrder() { return m_eUserInfoOrder;}
}

/// <summary>
/// One money transfer: who pays, who receives (NULL means the bank at (0,700,0)), the amount, and
/// the gold and money bundles that show it.
/// </summary>
public class MBBundleFlowInfo
{
    public MB_CHESSMAN_USERINFO eFromUserInfoOrder = MB_CHESSMAN_USERINFO.NULL;
    public List<MB_CHESSMAN_USERINFO> l_eFromUserInfoOrder = new List<MB_CHESSMAN_USERINFO>();
    public MB_CHESSMAN_USERINFO eToUserInfoOrder = MB_CHESSMAN_USERINFO.NULL;
    public double dMoney;
    public BUNDLE_STATE eState;
    
    /// <summary>
    /// Extra delay added per active bundle to stagger their departures.
    /// </summary>
    float fStartDelay = 0.08f;
    
    public List<List<MBBundle>> l_listMoneyBundle = new List<List<MBBundle>>();
    public List<List<MBBundle>> l_listGoldBundle = new List<List<MBBundle>>();

    public List<MBBundle> listMoneyBundle = new List<MBBundle>();
    public List<MBBundle> listGoldBundle = new List<MBBundle>();

    float fRemainTime = 0f;
    public float remainTime {get{return fRemainTime;}}
    
    public MBBundleFlowInfo(double _dMoney)
    {
        dMoney = _dMoney;
	}

    /// <summary>
    /// Sends gold bundles, then money bundles, with growing delays; e.g. three active gold give
    /// 0.08, 0.16, 0.24, scaled to 0.144, then two money bundles leave at 0.224 and 0.304, and it
    /// returns 0.304 + MONEYBUNDLE_SPEED + 0.1.
    /// </summary>
    public float EndBundleFlow()
    {
        eState = BUNDLE_STATE.BUNDLE_STATE_PAY;

        float fDuring = MBConst.MONEYBUNDLE_SPEED;

        Vector3 vUserPos = new Vector3(0f, 700f, 0f);
        bool bMoveToBank = true;
        if (eToUserInfoOrder != MB_CHESSMAN_USERINFO.NULL)
        {
            
            vUserPos = MBChessManManager.Instance().GetUserBundleByUiInfoOrder(eToUserInfoOrder).GetUserBundlePos();
            bMoveToBank = false;
        }

        float fTotalDelay = 0f;

        // Walks backward, so the bundle added last leaves first; inactive bundles add no delay.
        for (int i = listGoldBundle.Count - 1; i >= 0; --i)
        {
            if (listGoldBundle[i].objBundle.activeSelf == false) { continue; }

            fTotalDelay += fStartDelay;
			listGoldBundle[i].PayTo(vUserPos, fDuring, fTotalDelay, i == (listGoldBundle.Count - 1)?true:false, bMoveToBank);
        }

        // Scaling the gold delay by 0.6 lets money bundles start before the last gold ones land.
        fTotalDelay *= 0.6f;

        for (int i = listMoneyBundle.Count - 1; i >= 0; --i)
        {
            if (listMoneyBundle[i].objBundle.activeSelf == false) { continue; }

            fTotalDelay += fStartDelay;
            
			listMoneyBundle[i].PayTo(vUserPos, fDuring, fTotalDelay, i == (listMoneyBundle.Count - 1)?true:false, bMoveToBank);
        }
        
        MBSoundManager.Instance().PlayOneShot("move_money");

        Scene013Game scene = MBGamePlayManager.Instance().m_SceneGame;
        // Hides the money text when the last bundle should have arrived.
        MBGlobal.Instance().DelayFunc(fTotalDelay + fDuring, () =>
        {
            if (scene != null)
                scene.MoneyTextVisible(false);
            else
                MBGamePlayManager.Instance().GetObjCameraGame().gameObject.GetComponent<IngameBoardTest>().MoneyTextVisible(false);		//튜토리얼용
        }
        );

        if (eToUserInfoOrder != MB_CHESSMAN_USERINFO.NULL)
        {
            // A second hide one second later is registered with the receiver's MBUserBundle, so a
            // new PlayMoneyUpDown there can cancel it.
            Coroutine co = MBGlobal.Instance().DelayFunc(fTotalDelay + fDuring + 1, () =>
            {
                if (scene != null)
                    scene.MoneyTextVisible(false);
                else
                    MBGamePlayManager.Instance().GetObjCameraGame().gameObject.GetComponent<IngameBoardTest>().MoneyTextVisible(false);		//튜토리얼용
            }
            );

            MBChessManManager.Instance().GetUserBundleByUiInfoOrder(eToUserInfoOrder).SetReservedAction(co);		
        }

		return fTotalDelay + fDuring + 0.1f;
    }

    /// <summary>
    /// Resets every bundle hidden at (0,700,0) and clears the lists without destroying objects,
    /// then sets state to NONE, zeroes the remaining time and hides the money text at once.
    /// </summary>
    public void DestroyBundle()
    {
        eState = BUNDLE_STATE.BUNDLE_STATE_DELETE;

        for (int i = 0; i < listMoneyBundle.Count; i++)
        {
            listMoneyBundle[i].InitData(MB_CHESSMAN_USERINFO.NULL);
        }
        listMoneyBundle.Clear();
        for (int i = 0; i < listGoldBundle.Count; i++)
        {
            listGoldBundle[i].InitData(MB_CHESSMAN_USERINFO.NULL);
        }
        listGoldBundle.Clear();

        eState = BUNDLE_STATE.NONE;
        fRemainTime = 0f;

        Scene013Game scene = MBGamePlayManager.Instance().m_SceneGame;
        if (scene != null)
            scene.MoneyTextVisible(false);
        else
            MBGamePlayManager.Instance().GetObjCameraGame().gameObject.GetComponent<IngameBoardTest>().MoneyTextVisible(false);		//튜토리얼용
    }
}
