/*
 * Drives the end-of-game result popup for the local player. StartInit reads the local chessman's
 * end data, shows the panel for the player's rank, fills the gold, experience, tax, reward-counter
 * and event labels, and starts the count-ups, the CheckPop coroutine and the result music. Update
 * advances the base and bonus count-ups each frame. Once a reward click has been accepted, Update
 * waits for the reward-card flag before calling StartReward. bResultTouchPossible gates that
 * click; CheckPop sets it when there is no level-up, otherwise OnclckedOk sets it, since
 * OnclckedOk is handed to the level-up popup. OpenEffect, OpenRewardPopup, CheckAssetVersion and
 * GoRewardScene then lead into the pack-opening popup or out of the game scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MBResultPopup : MonoBehaviour {
    
   
    /// <summary>
    /// Seconds that StartBonusGoldAction and StartBonusExpAction wait before their bonus count-up
    /// begins.
    /// </summary>
    float m_fStartActionDelay = 0.2f;
    /// <summary>
    /// Set by StartInit when the level looked up from the earned experience is above the current
    /// level; CheckPop reads it after the user-info request returns.
    /// </summary>
    bool isLevelupPop = false;
    /// <summary>
    /// Seconds Update keeps waiting for the reward-card flag after an accepted click before it
    /// gives up and changes to the main menu scene.
    /// </summary>
    float fDataResponTime = 15f;
    
    UILabel  m_lbGoldValue;
    UILabel  m_lbGoldBonusPercent;
    /// <summary>
    /// Base gold from the end data; the bonus count-up adds its progress on top of this value.
    /// </summary>
    int m_nGold;
    int m_nBonusGold;
    /// <summary>
    /// True while UpdateBonusGoldAction is counting up; set inside the delayed callback of
    /// StartBonusGoldAction and cleared once the full bonus is reached.
    /// </summary>
    bool m_bBonusGoldAction = false;
    float m_fBonusGoldActionTime;
    /// <summary>
    /// Float accumulator for the gold count-up, so per-frame increments smaller than one are kept
    /// instead of being truncated away each frame.
    /// </summary>
    float m_fAddGold;
    
    Animator m_aniGold;
    ParticleSystem m_psGoldUpParticle;
    
    UILabel  m_lbExpValue;
    UILabel  m_lbExpBonusPercent;
    /// <summary>
    /// Base experience, the starting point for the experience bonus count-up.
    /// </summary>
    int m_nExp;
    int m_nBonusExp;
    bool m_bBonusExpAction = false;
    float m_fBonusExpActionTime;
    /// <summary>
    /// Float accumulator for the experience count-up, used the same way as m_fAddGold.
    /// </summary>
    float m_fAddExp;
    
    Animator m_aniExp;
    ParticleSystem m_psExpUpParticle;
    public MBOpenPackPopup m_openPackPopup;
    
    // 효과
    public GameObject m_objConEffectImg;
    public GameObject m_objConEffectText;
    public GameObject m_objConEvent;
    public UILabel m_labelConEvent;

    public GameObject m_objExpEffectImg;
    public GameObject m_objExpEffectText;
    public GameObject m_objExpEvent;
    public UILabel m_labelExpEvent;

    public GameObject m_objVIPGoldEvent;
    public GameObject m_objVIPBDPackEvent;

    public GameObject m_goExpValue;
    public GameObject m_goMaxExp;
    /// <summary>
    /// Copies of the effect images' activeSelf taken by CheckPop just before the level-up popup
    /// hides them; OnclckedOk restores them from these.
    /// </summary>
    bool m_bExpEffect;
    bool m_bConEffect;
    
    MBChessMan localChessman;
    UILabel RewardCardCountLabel;
    
    /// <summary>
    /// Seconds elapsed in the base-value count-up; Update advances it while bNormalAniStart is set,
    /// until it passes fNormalAniEndTime.
    /// </summary>
    float fNormalTime;
    bool bNormalAniStart = false;
    /// <summary>
    /// Length of the base count-up; StartInit also uses it as the delay before the reward counter
    /// label drops by one.
    /// </summary>
    const float fNormalAniEndTime = 0.6f;
    
    /// <summary>
    /// Set by the first accepted OnClickedReward; Update then starts waiting for the reward-card
    /// flag.
    /// </summary>
    bool m_bClickReward = false;
    /// <summary>
    /// Makes the waiting branch in Update act once: it is set when StartReward runs, when the wait
    /// times out, or straight away in the tutorial.
    /// </summary>
    bool m_bStartReward = false;
    // Use this for initialization
    void Start () {
        m_bWebNetwork = false;
    }
    
    /// <summary>
    /// Gate for OnClickedReward; StartInit clears it, and CheckPop (no level-up) or OnclckedOk
    /// (after the level-up popup) sets it.
    /// </summary>
    bool bResultTouchPossible;
    GameObject m_objOptionKeyEvent;
    Popup_UserLevelUp levelupPop;
    bool m_bWebNetwork;
    
    // 월드컵 이벤트
    GameObject m_objWorldCupEvent;
    UILabel m_labelWorldCupText;

    /// <summary>
    /// True when the server reports no rewards left (nRewardRemain == 0). It zeroes the shown
    /// values, swaps the box for MaxBox and routes through CheckAssetVersion. StartInit only
    /// assigns it outside the tutorial.
    /// </summary>
    bool bNoReward = false;


    public GameObject m_objTutorialBalloon;
    public UILabel m_labelTutoText;

    /// <summary>
    /// Percent shown on the gold bonus badge; StartBonusGoldAction only plays the gold dice effect
    /// when it is above zero.
    /// </summary>
    int nBonusGoldPercent;
    int nBonusExpPercent;
    
    /// <summary>
    /// iTween onupdate callback from StartInit, given the interpolated count between nRewardRemain
    /// and nRewardRemain - 1. The count is divided by nRewardTotal to get the slider fill. For
    /// example, remain 3 and total 10 move the slider from 0.3 to 0.2.
    /// </summary>
    public void UpdateSlider(float fAlpha)
    {
        var chessmanResultExp = localChessman.resultExpData;

        Transform gaugeTransform = gameObject.transform.Find("Root/TitleBg_1/gauge");

        if (gaugeTransform != null)
        {
            UISlider uiSlider = gaugeTransform.GetComponent<UISlider>();
            uiSlider.value = fAlpha / chessmanResultExp.nRewardTotal;
        }
    }

    /// <summary>
    /// Sets up the whole popup from the local chessman's end data. It must run before Update can do
    /// anything, because localChessman stays null until then and Update checks for that. It clears
    /// the click flags so a reused popup starts from a fresh state.
    /// </summary>
    public void StartInit()
    {
        m_bClickReward = false;
        m_bStartReward = false;
        bResultTouchPossible = false;
        // Takes every buff type listed as in-game out of the general buff list, so buffs that only
        // lasted for this game are dropped now that it has ended.
        for(int i =0; i < MBUserInfo.Instance.m_BuffList_INGAME.Count; i++)
        {
            int nBuffType = MBUserInfo.Instance.m_BuffList_INGAME[i];
            if (MBUserInfo.Instance.m_BuffList.Contains(nBuffType))
                MBUserInfo.Instance.m_BuffList.Remove(nBuffType);
        }

        MBGamePlayManager.Instance().m_SceneGame.m_chat.gameObject.SetActive(false);
        
        MBPopupManager.Instance().AllRemoveGamePopupUI();
        
        // Every value shown below comes from this chessman. GetEndData holds the earned gold and
        // experience, bonuses, tax and event multipliers, and resultExpData holds the reward
        // counter.
        localChessman = MBChessManManager.Instance().GetChessManByOrder(MBChessManManager.Instance().e_LocalUserOrder);
        SMBChessManEndData chessmanData = localChessman.GetEndData();
        // The VIP flag is only refreshed from the end data while the VIP feature is open;
        // otherwise the previous IsVIP value is left as it was.
        if (MBGlobal.Instance().IsOpenVIP)
        {
            MBGlobal.Instance().IsVIP = (chessmanData.isVIP == 1);
            Debug.Log(string.Format("### VIP: {0}, GoldMtp: {1}, VIP BD: {2}", chessmanData.isVIP, chessmanData.dVIPGoldMtp, chessmanData.nVIPBDPack));
        }
        
        GameObject go = gameObject;
        
        var chessmanResultExp = localChessman.resultExpData;

        // Transform.Find returns null for a missing path, so reading .gameObject or GetComponent
        // on it throws. The unguarded paths in this method must exist in the popup hierarchy.
        m_objWorldCupEvent = go.transform.Find("Root/Event_1").gameObject;
        m_labelWorldCupText = go.transform.Find("Root/Event_1/Bg/Text").GetComponent<UILabel>();

        if (m_objOptionKeyEvent == null)
        {
            Transform t = go.transform.Find("Root/OptionKeyEvent");
            if(t != null)
            {
                m_objOptionKeyEvent = t.gameObject;
            }
        }


        // GetMyRank is zero-based, so adding one gives 1 to 4, matching Result_1 to Result_4. All
        // four are hidden first and then only the matching one is shown.
        int nRank = (int)localChessman.GetMyRank() + 1;
        m_objTutorialBalloon.SetActive(false);
        GameObject goResult_1 = go.transform.Find("Root/Result_1").gameObject;
        goResult_1.SetActive(false);
        GameObject goResult_2 = go.transform.Find("Root/Result_2").gameObject;
        goResult_2.SetActive(false);
        
        GameObject goResult_3 = go.transform.Find("Root/Result_3").gameObject;
        goResult_3.SetActive(false);

        GameObject goResult_4 = go.transform.Find("Root/Result_4").gameObject;
        goResult_4.SetActive(false);
        
        string Result_Name = "Root/Result_";
        Result_Name += nRank;
        
        go.transform.Find(Result_Name).gameObject.SetActive(true);
        
        string strAniName = string.Format("Root/Result_{0}", nRank);
        string strBgName = string.Format("Root/Result_{0}/Bg_Item/TitleBg", nRank);
        GameObject objBgTitle = go.transform.Find(strBgName).gameObject;
        // The rank title background is visible only during the in-game tutorial.
        if (MBTutorialManager.Instance().IsIngameTutorial == false)
            objBgTitle.SetActive(false);
        else
            objBgTitle.SetActive(true);

        // First place plays its own clip and every other rank shares Result_2_ani; OnAniEventClick
        // later switches first place to its idle clip.
        Animator resultAni = go.transform.Find(strAniName).GetComponent<Animator>();
        if (resultAni != null)
        {
            // 게임결과 아이콘 에니메이션 시작
            if (nRank == 1)
                resultAni.Play("Result_1_ani");
            else
                resultAni.Play("Result_2_ani");
        }
        
        UILabel Result_GoldValue = go.transform.Find("Root/UserInfoGold/UserGoldText").GetComponent<UILabel>();
        UILabel Result_TaxValue = go.transform.Find("Root/UserInfoGold/Tax").GetComponent<UILabel>();
        
        // Only positive totals get a "+" in front; zero and negative totals are shown without a
        // prefix.
        string strSign = string.Empty;
        if (localChessman.GetMoneyTotal() > 0)
            strSign = "+";
        
        // In a friend match both gold panels are hidden and then one is re-shown: UserInfoGold_1
        // for a private room, UserInfoGold otherwise. Outside friend matches the panels keep their
        // prefab state and the labels found above are used.
        if (MBGamePlayManager.Instance().IsFriendMatch == true)
        {
            GameObject goUserInfoGold = go.transform.Find("Root/UserInfoGold").gameObject;
            GameObject goUserInfoGold_1 = go.transform.Find("Root/UserInfoGold_1").gameObject;
            
            if (goUserInfoGold != null)
                goUserInfoGold.SetActive(false);
            if (goUserInfoGold_1 != null)
                goUserInfoGold_1.SetActive(false);
            
            if (MBGamePlayManager.Instance().m_bPrivateRoom == true)
            {
                // 개인방일때 수수료에 캐쉬 지급
                Result_GoldValue = go.transform.Find("Root/UserInfoGold_1/UserGoldText").GetComponent<UILabel>();
                Result_TaxValue = go.transform.Find("Root/UserInfoGold_1/Tax").GetComponent<UILabel>();
                
                if (goUserInfoGold_1 != null)
                    goUserInfoGold_1.SetActive(true);
            }
            else
            {
                Result_GoldValue = go.transform.Find("Root/UserInfoGold/UserGoldText").GetComponent<UILabel>();
                Result_TaxValue = go.transform.Find("Root/UserInfoGold/Tax").GetComponent<UILabel>();

                if (goUserInfoGold != null)
                    goUserInfoGold.SetActive(true);
            }
        }
        
        // 나레이션 꺼짐에 따라 title Obj 꺼짐(영역 늘려줌)
        if (MBTutorialManager.Instance().IsIngameTutorial == false)
        {
            // Outside the tutorial the title area shows the reward counter, the gauge, the
            // max-reward marker and the character-exp panel.
            GameObject objTitleBg = go.transform.Find("Root/TitleBg_1").gameObject;
            if (objTitleBg != null)
            {
                objTitleBg.SetActive(true);

                Transform titleTransform = objTitleBg.transform.Find("Reward");
                if (titleTransform != null && chessmanResultExp != null)
                {
                    UILabel UILabelGauge = titleTransform.GetComponent<UILabel>();

                    // The label first shows the remaining and total counts, then after
                    // fNormalAniEndTime shows remaining minus one, clamped at zero. For example,
                    // remain 3 and total 10 are shown with 3, then with 2.
                    var tempText = MBText.ingame_result_popup_count;
                    UILabelGauge.text = string.Format(tempText, chessmanResultExp.nRewardRemain, chessmanResultExp.nRewardTotal);

                    var temp = chessmanResultExp.nRewardRemain - 1 < 0 ? 0 : chessmanResultExp.nRewardRemain - 1;

                    MBGlobal.Instance().DelayFunc(fNormalAniEndTime, () =>
                    {
                        UILabelGauge.text =
                            string.Format(tempText, temp,
                                chessmanResultExp.nRewardTotal);

                    });
                }

                // The gauge starts at remain/total and, after 0.3 s, is tweened down to one fewer
                // over 0.3 s through UpdateSlider. The float cast keeps 3/10 from becoming integer
                // zero.
                if (chessmanResultExp != null && chessmanResultExp.nRewardRemain > 0)
                {
                    Transform gaugeTransform = objTitleBg.transform.Find("gauge");

                    if (gaugeTransform != null)
                    {
                        UISlider uiSlider = gaugeTransform.GetComponent<UISlider>();
                        uiSlider.value = chessmanResultExp.nRewardRemain / (float)chessmanResultExp.nRewardTotal;
                    }

                    var n = Mathf.Max(chessmanResultExp.nRewardRemain - 1, 0);

                    iTween.ValueTo(gameObject,
                        iTween.Hash("from", (float) chessmanResultExp.nRewardRemain,
                            "to", (float) n
                            , "easetype", iTween.EaseType.linear,
                            "onupdate", "UpdateSlider"
                            , "delay", 0.3f
                            , "time", 0.3f));
                }
                else
                {
                    // With nothing remaining the gauge is only set once to remain/total, so it is
                    // not tweened.
                    Transform gaugeTransform = objTitleBg.transform.Find("gauge");

                    if (gaugeTransform != null)
                    {
                        UISlider uiSlider = gaugeTransform.GetComponent<UISlider>();
                        uiSlider.value = chessmanResultExp.nRewardRemain / (float) chessmanResultExp.nRewardTotal;
                    }
                }
            }

            GameObject objMax = go.transform.Find("Root/reward_max").gameObject;
            if (objMax != null)
            {
                // This is the only place bNoReward is decided; the box, labels, count-ups and the
                // exit path in OpenRewardPopup all branch on it.
                if (chessmanResultExp != null && chessmanResultExp.nRewardRemain == 0)
                {
                    bNoReward = true;
                    objMax.SetActive(true);
                }
                else
                {
                    bNoReward = false;
                    objMax.SetActive(false);
                }
            }

            GameObject goFriend = go.transform.Find("Root/Icon_friends").gameObject;
            if (goFriend != null)
            {
                // The character panel appears only when the character gained experience and
                // rewards are still available, and it shows the character thumbnail and the gained
                // amount.
                if (chessmanResultExp != null && (chessmanResultExp.nCharacterAddExp > 0) && (bNoReward == false))
                {
                    var chr = goFriend.transform.Find("Character");
                    if (chr != null)
                    {
                        UISprite Label = chr.GetComponent<UISprite>();
                        Label.spriteName = localChessman.CharacterData.m_strThumbFile;
                    }
                    
                    var ta = goFriend.transform.Find("Label");
                    if (ta != null)
                    {
                        UILabel Label = ta.GetComponent<UILabel>();
                        Label.text = string.Format(MBText.ingame_result_popup_character_exp, chessmanResultExp.nCharacterAddExp);
                    }
                    goFriend.SetActive(true);
                }
                else
                {
                    goFriend.SetActive(false);
                }
            }
        }
        else
        {
            // In the tutorial the whole title area is hidden, so no counter or gauge is shown.
            GameObject objTitleBg = go.transform.Find("Root/TitleBg_1").gameObject;
            if (objTitleBg != null)
                objTitleBg.SetActive(false);
        }
        
        // In the tutorial the shown and stored money stays zero regardless of the game's total.
        double dMoney = 0;
        
        if (MBTutorialManager.Instance().IsIngameTutorial == false)
        {
            dMoney = localChessman.GetMoneyTotal();
        }
        
        Result_GoldValue.text = strSign + MBUtil.GetMoneyStringTwoLayer(dMoney, false);
        
        // Stores the shown result on the user info, zero during the tutorial.
        MBUserInfo.Instance.dGameReault_Money = dMoney;
        
        // Held money plus safe money. If adding this game's result passes the in-game maximum, the
        // tax label shows the max message instead of a tax figure.
        double dMaxMoney = MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money;
        
        if ((dMaxMoney + dMoney) > MBDesignData.m_ingameGetMoneyMax)
        {
            Result_TaxValue.text = MBText.popup_result_max;
        }
        else
            if (dMoney > 0)
        {
            // fTax is basicTax minus saleTax/100 plus 4.9/100. For example, basicTax 5 and saleTax
            // 100 give 5 - 1 + 0.049 = 4.049, which "##0.#" shows as "4".
            float fTax = chessmanData.basicTax / 1.0f - chessmanData.saleTax / 100.0f;
            fTax = fTax + 4.9f / 100.0f;

            // Works out to saleTax / 100, because the 0.049 added to fTax is added back. For
            // example, saleTax 100 gives fBasic 1, shown as "1".
            float fBasic = chessmanData.basicTax / 1.0f - fTax + 4.9f / 100.0f;

            // A non-positive tax leaves the label empty.
            if (fTax <= 0)
            {
                Result_TaxValue.text = string.Empty;
            }
            else
            {
                // With a sale both values are shown; without one only fTax is shown.
                if (chessmanData.saleTax > 0)
                {
                    Result_TaxValue.text = string.Format(MBText.popup_result_tax_sale, fTax.ToString("##0.#"),
                        fBasic.ToString("##0.#"));
                }
                else
                    Result_TaxValue.text = string.Format(MBText.popup_result_tax, fTax.ToString("##0.#"));
            }
        }
        else
        {
            Result_TaxValue.text = string.Empty;
        }

        // The tutorial always clears the tax label, overriding any branch above.
        if (MBTutorialManager.Instance().IsIngameTutorial)
        {
            Result_TaxValue.text = string.Empty;
        }
        
        // The buy-in flag is reset each time and only set when a win moves the player from below
        // the standard buy-in amount to above it. For example, threshold 1000, held 800 and won
        // 300 give 1100, which sets the flag; held 1200 does not, as it was already above.
        MBUserInfo.Instance.m_bWaitRoomBuyIn = false; // 플래그 초기화
        if (dMaxMoney < MBDesignData.m_dStandardBuyInMoney && dMoney > 0)
        {
            if (dMaxMoney + dMoney > MBDesignData.m_dStandardBuyInMoney)
            {
                MBUserInfo.Instance.m_bWaitRoomBuyIn = true; // 대기방 바이인 팝업 
            }
        }
        
        // The label starts at the base gold; the base and bonus count-ups then rewrite it.
        m_lbGoldValue  = go.transform.Find("Root/Con/ConValue").GetComponent<UILabel>();
        m_lbGoldValue.text = chessmanData.nEarnWinGold.ToString();
        m_nGold = chessmanData.nEarnWinGold;
        m_nBonusGold = chessmanData.nBonusEarnWinGold;
        m_lbGoldBonusPercent = go.transform.Find("Root/Con/ConBonus/Bonus_img/ConBonus_Value").GetComponent<UILabel>();
        
        // The badge percent is chosen in order: the dice-skill percent if set, then a VIP-derived
        // percent, then the bonus as a share of the base.
        if (chessmanData.byDiceSkillGoldPerVal > 0)
        {
            nBonusGoldPercent = chessmanData.byDiceSkillGoldPerVal;
            m_lbGoldBonusPercent.text = string.Format("{0}%", nBonusGoldPercent);
        }
        else if (MBGlobal.Instance().IsOpenVIP && MBGlobal.Instance().IsVIP && chessmanData.dVIPGoldMtp > 1 && chessmanData.goldEvent <= 1)
        {
            // The VIP gold multiplier is divided out of base plus bonus, and the percent is what
            // remains above the base. For example, base 100, bonus 200 and multiplier 1.5 give 300
            // / 1.5 = 200, a VIP bonus of 100 and so 100%.
            int nEarnTot = m_nBonusGold + m_nGold;
            int nEarn = Convert.ToInt32(nEarnTot / chessmanData.dVIPGoldMtp);
            int nVIPBonus = nEarn - m_nGold;
            if (nVIPBonus > 0 && m_nGold > 0)
            {
                nBonusGoldPercent = nVIPBonus * 100 / m_nGold;
            }
            else
            {
                nBonusGoldPercent = 0;
            }

            m_lbGoldBonusPercent.text = string.Format("{0}%", nBonusGoldPercent);
        }
        else
        {
            // Integer division truncates. For example, base 300 and bonus 50 give 5000 / 300 =
            // 16%. A zero base gives 0% rather than dividing by zero.
            if (m_nBonusGold > 0 && m_nGold > 0)
            {
                nBonusGoldPercent = m_nBonusGold * 100 / m_nGold;
            }
            else
            {
                nBonusGoldPercent = 0;
            }
            m_lbGoldBonusPercent.text = string.Format("{0}%", nBonusGoldPercent);
        }

        // The gold bonus count-up lasts 1.5 s, and the dice effect shows 30% into it, 0.45 s after
        // the count-up starts.
        m_fBonusGoldActionTime = 1.5f;
        m_aniGold = go.transform.Find("Root/Con").GetComponent<Animator>();
        m_psGoldUpParticle = go.transform.Find("Root/Con/ConDiceEffect/particle_twinkle").GetComponent<ParticleSystem>();
        
        m_lbExpValue  = go.transform.Find("Root/Exp/ExpValue").GetComponent<UILabel>();
        m_lbExpValue.text = chessmanData.nEarnEXP.ToString();
        m_nExp = chessmanData.nEarnEXP;
        m_nBonusExp = chessmanData.nBonusEarnEXP;
        m_lbExpBonusPercent = go.transform.Find("Root/Exp/ExpBonus/Bonus_img/ExpBonus_Value").GetComponent<UILabel>();

        // Experience uses the same order as gold except that there is no VIP branch.
        if (chessmanData.byDiceSkillExpPerVal > 0)
        {
            nBonusExpPercent = chessmanData.byDiceSkillExpPerVal;
            m_lbExpBonusPercent.text = string.Format("{0}%", nBonusExpPercent);
        }
        else
        {
            if (m_nBonusExp > 0 && m_nExp > 0)
            {
                nBonusExpPercent = m_nBonusExp * 100 / m_nExp;
            }
            else
            {
                nBonusExpPercent = 0;
            }
            
            m_lbExpBonusPercent.text = string.Format("{0}%", nBonusExpPercent);
        }
        

        m_fBonusExpActionTime = 1.5f;
        m_aniExp      = go.transform.Find("Root/Exp").GetComponent<Animator>();
        m_psExpUpParticle = go.transform.Find("Root/Exp/ExpDiceEffect/particle_twinkle").GetComponent<ParticleSystem>();
        
        // These icons belong to the animated box. When no reward is left they are swapped for the
        // MaxBox icons and the box itself is hidden.
        UISprite uiSpriteIcon_1 = go.transform.Find("Root/Box/Icon_1").GetComponent<UISprite>();
        UISprite uiSpriteIcon_2 = go.transform.Find("Root/Box/Icon_1/Icon_2").GetComponent<UISprite>();
        Animator aniBox = go.transform.Find("Root/Box").GetComponent<Animator>();
        
        if (bNoReward == true)
        {
            aniBox.gameObject.SetActive(false);
            
            GameObject goMaxBox = go.transform.Find("Root/MaxBox").gameObject;
            if (goMaxBox != null)
                goMaxBox.SetActive(true);
            
            uiSpriteIcon_1 = go.transform.Find("Root/MaxBox/Icon_1").GetComponent<UISprite>();
            uiSpriteIcon_2 = go.transform.Find("Root/MaxBox/Icon_2").GetComponent<UISprite>();
            
            // The icon choice is: an open VIP BD pack gives gold, card type 1 gives silver, and
            // anything else gives gold. The animated branch below plays the matching box clip as
            // well.
            if (MBGlobal.Instance().IsOpenVIP && chessmanData.nVIPBDPack == 1)
            {
                uiSpriteIcon_1.spriteName = "img_gift_gold_1";
                uiSpriteIcon_2.spriteName = "img_gift_gold_2";
            }
            else if (chessmanData.cardType == 1)
            {
                uiSpriteIcon_1.spriteName = "img_gift_silver_1";
                uiSpriteIcon_2.spriteName = "img_gift_silver_2";
            }
            else
            {
                uiSpriteIcon_1.spriteName = "img_gift_gold_1";
                uiSpriteIcon_2.spriteName = "img_gift_gold_2";
            }
        }
        else
        {
            aniBox.gameObject.SetActive(true);
            aniBox.enabled = true;
            
            if (MBGlobal.Instance().IsOpenVIP && chessmanData.nVIPBDPack == 1)
            {
                aniBox.Play("Result_box_gold_1_ani");
                uiSpriteIcon_1.spriteName = "img_gift_gold_1";
                uiSpriteIcon_2.spriteName = "img_gift_gold_2";
            }
            else if (chessmanData.cardType == 1)
            {
                aniBox.Play("Result_box_silver_1_ani");
                uiSpriteIcon_1.spriteName = "img_gift_silver_1";
                uiSpriteIcon_2.spriteName = "img_gift_silver_2";
            }
            else
            {
                aniBox.Play("Result_box_gold_1_ani");
                uiSpriteIcon_1.spriteName = "img_gift_gold_1";
                uiSpriteIcon_2.spriteName = "img_gift_gold_2";
            }
        }
        
        // The footer shows the full-rewards message when none are left, the next-reward message
        // outside the tutorial, and the tutorial text otherwise.
        UILabel labelNextReward = go.transform.Find("Root/Label").GetComponent<UILabel>();
        if (bNoReward == true)
        {
            labelNextReward.text = string.Format(MBText.ingame_result_popup_count_max_next, chessmanResultExp.nRewardTotal);
        }
        else if (MBTutorialManager.Instance().IsIngameTutorial == false)
        {
            labelNextReward.text = string.Format(MBText.ingame_result_popup_next, chessmanResultExp.nRewardTotal);
        }
        else
        {
            labelNextReward.text = MBText.result_popup_undertext;
        }
        
        // The level table is looked up with the experience earned in this game. A level above the
        // player's current level marks a level-up, which CheckPop acts on after it refreshes user
        // info.
        int currentLvNo = MBUserInfo.Instance.nLevel.Val;
        MBFriendInfo.MBUserLevInfo beforeLvTable = MBUserInfo.Instance.GetLvInfo(chessmanData.nEarnEXP);
        
        Debug.LogRed(string.Format("### LevelUp LevelData, EarnExp:{0} => Lv:{1}, CurrentLv:{2}", chessmanData.nEarnEXP, beforeLvTable.m_lv, currentLvNo));
        
        if (currentLvNo < beforeLvTable.m_lv)
        {
            isLevelupPop = true;
        }
        StartCoroutine(CheckPop());
        
        // Closes the emoticon UI and moves the game into its result action state before the music
        // switches.
        MBGamePlayManager.Instance().m_SceneGame.OnClickEmoCloseBtn();
        MBGamePlayManager.Instance().m_SceneGame.EmoticonBalloon = false;
        MBGamePlayManager.Instance().SetActionState(MB_ACTION_STATE.RESULT);
        
        MBSoundManager.Instance().StopBGM();
        // A positive total plays the win track; zero or a loss plays the lose track.
        if (localChessman.GetMoneyTotal() > 0)
            MBSoundManager.Instance().PlayOneShot("BGM_result_win", 1.0f);
        else
            MBSoundManager.Instance().PlayOneShot("BGM_result_lose", 1.0f);
        
        // The gold count-up always starts; the experience count-up starts only below the max
        // level, where instead the experience animator and effects are switched off and the max
        // marker replaces the value.
        StartBonusGoldAction();
        
        bool isMax = MBUserInfo.Instance.nLevel.Val >= MBMainFrame.s_nUserMaxLevel;

        if (null != m_goMaxExp)
        {
            m_goMaxExp.SetActive(isMax);
        }
        
        if (null != m_goExpValue)
        {
            m_goExpValue.SetActive(!isMax);
        }
        
        if (isMax)
        {
            m_aniExp.enabled = false;
            
            m_objExpEffectImg.SetActive(false);
            m_objExpEffectText.SetActive(false);
        }
        else
        {
            StartBonusExpAction();
        }
        
        // Lets Update run the 0.6 s base count-up for both labels.
        bNormalAniStart = true;

        if(m_bWebNetwork == false)
        {   
            m_bWebNetwork = true;
        }
        
        // 티커는 인게임 종료시점에서 활성화
        MBMissionTickerManager.Instance.isTickerInGameEndOn = false;

        if (m_objVIPBDPackEvent != null)
        {
            // The VIP BD pack marker shows only while VIP is open and the end data flags the pack.
            m_objVIPBDPackEvent.SetActive(MBGlobal.Instance().IsOpenVIP && chessmanData.nVIPBDPack == 1);
        }

        // Passes the end-data multipliers so the event badges match the bonus percentages worked
        // out above.
        SetEvent(chessmanData.expEvent, chessmanData.goldEvent, chessmanData.dVIPGoldMtp);

        // The world-cup event keeps its x and z; only its y is replaced by gap further down.
        Vector3 tPos_WorldCupEvent = Vector3.zero;
        if (m_objWorldCupEvent != null)
        {
            tPos_WorldCupEvent = m_objWorldCupEvent.transform.localPosition;
        }

        // 월드컵 이벤트 표기
        float gap = -243;
        // gap keeps its initial value unless the option-key icon is actually shown, in which case
        // it becomes 122 and the world-cup event is placed at that y instead.
        if (m_objOptionKeyEvent != null)
        {
            string strEventURL = "http://";
            // The event kind is picked in order: competition, then speed, then the default
            // gameplay icon.
            eKaKaoEventType event_kind = eKaKaoEventType.gamePlay_Event_Icon;
            if (MBGlobal.Instance().IsCompetition == true)
            {
                event_kind = eKaKaoEventType.gameplay_event_icon_competition;
            }
            else
            {
                event_kind = (MBGlobal.Instance().IsSpeed == true) ? eKaKaoEventType.gamePlay_Event_Icon_speed : eKaKaoEventType.gamePlay_Event_Icon;
            }
            m_objOptionKeyEvent.SetActive(false);
            // 카카오 이벤트 
            if (MBUtil.IsKaKaoEventTimeForEvent(event_kind))
            {
                KakaoOptionParam optionParam = MBUtil.GetKakaoParamsForEvent(event_kind);
                if (optionParam != null)
                {
                    // The channel enum value plus 100, as a string, is the key into both keyUrl
                    // and mapData; both must hold it before anything is read.
                    int nPlatform = (int)MBGamePlayManager.Instance().m_eTypeChannel;
                    nPlatform += 100;
                    bool bDataSuccess = false;
                    // 이미지 없으면 Go
                    if (optionParam.keyUrl.ContainsKey("" + nPlatform + "") == true && optionParam.mapData.ContainsKey("" + nPlatform + "") == true)
                    {
                        // mapData holds comma-separated mode numbers; Convert.ToInt32 throws on
                        // any entry that is not an integer. Team couple matches need 4, other team
                        // games 3, two-player games 1 and everything else 2.
                        string gameMode = optionParam.mapData["" + nPlatform + ""];
                        string[] arrayMode = gameMode.Split(',');
                        List<int> list_gameMode = new List<int>();
                        for (int i = 0; i < arrayMode.Length; i++)
                        {
                            list_gameMode.Add(Convert.ToInt32(arrayMode[i]));
                        }
                        if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
                        {
                            if (MBGamePlayManager.Instance().IsCouple == true)
                            {
                                bDataSuccess = list_gameMode.Contains(4);                                
                            }
                            else
                            {
                                bDataSuccess = list_gameMode.Contains(3);                                
                            }
                            
                            
                        }
                        else if (MBGamePlayManager.Instance().m_nNetworkPlayerNumber == 2)
                        {
                            bDataSuccess = list_gameMode.Contains(1);
                        }
                        else
                        {
                            bDataSuccess = list_gameMode.Contains(2);
                        }
                        
                        // 특정 시기에 모드에 접속 하였을 때 
                        if (bDataSuccess == true)
                        {
                            UITexture texIcon = m_objOptionKeyEvent.GetComponent<UITexture>();

                            strEventURL = optionParam.keyUrl["" + nPlatform + ""];
                            
                            // The icon is only shown, and its download started on the main frame,
                            // when the configured URL differs from the value strEventURL was
                            // initialised with.
                            if (strEventURL != "http://")
                            {
                                gap = 122;
                                MBGlobal.Instance().m_MainFrame.StartCoroutine(MBUtil.co_ImageDownLoad(texIcon, strEventURL));
                                m_objOptionKeyEvent.SetActive(true);
                            }
                            else
                            {
                                Debug.Log1("Url Null");
                            }
                        }
                    }
                }
            }
        }

        // The world-cup panel shows only when event balls were collected, at the y chosen above;
        // otherwise it is hidden.
        if (localChessman.EventBallCnt > 0)
        {
            if (m_objWorldCupEvent != null)
            {
                m_objWorldCupEvent.gameObject.SetActive(true);
                m_objWorldCupEvent.transform.localPosition = new Vector3(tPos_WorldCupEvent.x, gap, tPos_WorldCupEvent.z);
            }
            if (m_labelWorldCupText != null)
            {
                m_labelWorldCupText.text = string.Format("{0}개 획득", localChessman.EventBallCnt);
            }
        }
        else
        {
            if (m_objWorldCupEvent != null)
            {
                m_objWorldCupEvent.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows "x{n}" badges for gold and experience multipliers above 1. For example, goldEvent 2
    /// shows "x2" and hides the VIP gold marker. With no gold event the VIP marker follows
    /// vipGoldMtp &gt; 1 for VIP users and is left untouched otherwise. The experience badge is
    /// always hidden at max level.
    /// </summary>
    void SetEvent(int expEvent, int goldEvent, double vipGoldMtp = 1d)
    {
        m_objConEvent.SetActive(goldEvent > 1);
        if (goldEvent > 1)
        {
            m_labelConEvent.text = string.Format("x{0}", goldEvent);
            if (m_objVIPGoldEvent != null)
            {
                m_objVIPGoldEvent.SetActive(false);
            }
        }
        else if (MBGlobal.Instance().IsOpenVIP && MBGlobal.Instance().IsVIP && m_objVIPGoldEvent != null)
        {
            m_objVIPGoldEvent.SetActive(vipGoldMtp > 1);
        }
        
        var isMax = MBUserInfo.Instance.nLevel.Val >= MBMainFrame.s_nUserMaxLevel;
        if (isMax)
        {
            m_objExpEvent.SetActive(false);
        }
        else
        {
            m_objExpEvent.SetActive(expEvent > 1);
            if (expEvent > 1)
            {
                m_labelExpEvent.text = string.Format("x{0}", expEvent);
            }
        }
    }

    /// <summary>
    /// Callback given to the level-up popup: it allows the reward click and restores the effect
    /// images that CheckPop hid.
    /// </summary>
    public void OnclckedOk()
    {
        bResultTouchPossible = true;
        m_objExpEffectImg.SetActive(m_bExpEffect);
        m_objConEffectImg.SetActive(m_bConEffect);
    }

    //번들 에셋 강제 업데이트
    void CheckAssetVersion()
    {
        // Asks the server for the app version. A different bundle version shows a popup whose
        // button restarts the game; a matching one continues into GoRewardScene. If the response
        // is not a success the callback does nothing further.
        var response = new MBNetworkHTTP.VersionResponse();
        response.onDone = result =>
        {
            if (response.isSuccess())
            {
                if (Scene002Title.m_nAssetBundleVersion != response.m_nAssetBundleVersion)
                {
                    var popup = MBUIStateManager.Instance.PushPopupBasic1Btn(MBText.http_http_error_title,
                        MBText.popup_bundleasset_update_text, "확인", 2, 34);
                    popup.m_onBtn0 = () => { MBUtil.RestartGame(); };
                }
                else
                {
                    GoRewardScene();
                }
            }
        };
        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncAppVersionCheck(response));
    }

    /// <summary>
    /// The user-info request is awaited first, so the level-up branch runs only after fresh user
    /// data has arrived. Without a level-up, touch is enabled straight away; with one, it waits for
    /// the popup's OnclckedOk.
    /// </summary>
    IEnumerator CheckPop()
    {
        yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncUserInfo());

        if (isLevelupPop)
        {
            // 레벨 업!!
            yield return new WaitForSeconds(1f);

            MBSoundManager.Instance().PlayOneVoice("nar_level_up");

            // The effect images are hidden under the level-up popup, and their current visibility
            // is saved so OnclckedOk can restore it.
            m_bExpEffect = m_objExpEffectImg.activeSelf;
            m_bConEffect = m_objConEffectImg.activeSelf;

            m_objExpEffectImg.SetActive(false);
            m_objConEffectImg.SetActive(false);
            levelupPop = MBUIStateManager.Instance.PushPopupUserLevelUp(true, OnclckedOk);

            if (MBUserInfo.Instance.nLevel.Val == 10)
            {
                //백만배 시작 - 10레벨 업!
                SingularSDK.Event("Level", "NUMBER" , "10");
            }

            bool bEnableReviewPopup = true;
            if (bEnableReviewPopup)
            {
                // The review prompt is keyed per UID in PlayerPrefs and marked 1 once shown, so
                // each account sees it at most once on this device.
                string reviewKey = string.Format("ReviewPopup_{0}", MBUserInfo.Instance.strUID != null ? MBUserInfo.Instance.strUID : string.Empty);
                int popupExecCheck = PlayerPrefs.GetInt(reviewKey, 0);
                if (popupExecCheck == 0)
                {
                    var reviewOption = MBUtil.GetKakaoParamsForReview(eKaKaoEventType.review_link);
                    // The prompt also needs active review settings and a level inside the
                    // inclusive nLvMin to nLvMax range.
                    if (reviewOption != null && reviewOption.bActive &&
                        MBUserInfo.Instance.nLevel.Val >= reviewOption.nLvMin &&
                        MBUserInfo.Instance.nLevel.Val <= reviewOption.nLvMax)
                    {
                        MBUIStateManager.Instance.PushReview(string.Empty, reviewOption.desc,
                            null, null,
                            () => { Application.OpenURL(reviewOption.url); },
                            () => { });
                        PlayerPrefs.SetInt(reviewKey, 1);
                    }
                }
            }
        }
        else
        {
            bResultTouchPossible = true;
        }

        // For connected social accounts outside the tutorial, during the limited event the
        // emoticon reward status is read from PlayerPrefs (-1 if absent). The server is asked
        // again only when the status is 0 or -1.
        if (Kakao3.IS_SNS_CONNECT &&
            !string.IsNullOrEmpty(MBUserInfo.Instance.KakaoPlayerID) &&
            !MBTutorialManager.Instance().IsIngameTutorial &&
            MBUtil.IsKaKaoEventTime(eKaKaoEventType.open_Limited2)
            )
        {
            MBUserInfo.Instance.emoticon_reward_status =
                    PlayerPrefs.GetInt(MBUtil.GetLocalKey(MBUserInfo.Instance.strUID, FMPopupEvent2.EventKeyV4), -1);
            if (MBUserInfo.Instance.emoticon_reward_status == 0 ||
                MBUserInfo.Instance.emoticon_reward_status == -1)
            {
                yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance()
                        .RequestFuncKaKaoEmotion_V3(MBUserInfo.Instance.KakaoPlayerID));
            }
        }
    }
    
    /// <summary>
    /// Counts the gold label linearly from 0 to nEarnWinGold over fNormalAniEndTime. For example,
    /// 600 gold at 0.3 s shows 300, and at 0.6 s or later the full 600.
    /// </summary>
    void UpdateNormalCon(SMBChessManEndData chessmanData)
    {
        int nGold = 0;
        if (fNormalTime < fNormalAniEndTime)
        {
            nGold = (int)(chessmanData.nEarnWinGold * fNormalTime / fNormalAniEndTime);
           
        }
        else
        {
            nGold = chessmanData.nEarnWinGold;

        }
        m_lbGoldValue.text = nGold.ToString();
        // The tutorial and the no-reward case always show 0, overriding the count.
        if ((MBTutorialManager.Instance().IsIngameTutorial) || (bNoReward == true))
        {
            m_lbGoldValue.text = "0";
        }
    }
    
    /// <summary>
    /// Same linear count-up as UpdateNormalCon, for the experience label.
    /// </summary>
    void UpdateNormalExp(SMBChessManEndData chessmanData)
    {
        int nExp = 0;
        if (fNormalTime < fNormalAniEndTime)
        {
            nExp = (int)(chessmanData.nEarnEXP * fNormalTime / fNormalAniEndTime);
        }
        else
        {
            nExp = chessmanData.nEarnEXP;
        }

        m_lbExpValue.text = nExp.ToString();
        if ((MBTutorialManager.Instance().IsIngameTutorial) || (bNoReward == true))
        {
            m_lbExpValue.text = "0";
        }
    }

    bool bGameEnd;
    /// <summary>
    /// Runs the bonus count-ups before the base count-up, so in a frame where both run, the base
    /// count-up's write is the one left on the label.
    /// </summary>
    void Update()
    {
        UpdateBonusGoldAction();
        UpdateBonusExpAction();
        
        if (bNormalAniStart == true && localChessman != null)
        {
            if (fNormalTime <= fNormalAniEndTime)
            {
                var chessmanData = localChessman.GetEndData();

                fNormalTime = fNormalTime + Time.deltaTime;
                
                UpdateNormalCon(chessmanData);
                UpdateNormalExp(chessmanData);
            }
            else
            {
                bNormalAniStart = false;
            }
        }
        
        // After an accepted reward click the method waits for the reward-card flag. In the
        // tutorial it marks the start and returns, because OnClickedReward already played the box
        // animation.
        if (m_bClickReward == true)
        {
            if (m_bStartReward == false)
            {
                if (MBTutorialManager.Instance().IsIngameTutorial)
                {
                    m_bStartReward = true;
                    return;
                }

                if (MBGamePlayManager.Instance().bRewardCardReceive == true)
                {
                    m_bStartReward = true;
                    StartReward();
                }
                else
                {
                    // fDeltaTime grows only while waiting. Once it passes fDataResponTime (15 s)
                    // the popup stops waiting and changes to the main menu.
                    fDeltaTime = fDeltaTime + Time.deltaTime;
                    if (fDeltaTime > fDataResponTime)
                    {
                        m_bStartReward = true;
                        MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);
                    }
                }
            }
        }
    }

    float fDeltaTime;
    public void UpdateAlpha(float fAlpha)
    {
        return; 
    }
    
    /// <summary>
    /// Plays the sound and a 0.2 s tween that calls UpdateAlpha, then 0.21 s later, just after the
    /// tween ends, continues through OpenRewardPopup.
    /// </summary>
    public void OpenEffect()
    {
        MBSoundManager.Instance().PlayOneShot("result_05");
        iTween.ValueTo(gameObject, iTween.Hash("from", (float)0,
                "to", (float)1
                , "easetype", iTween.EaseType.linear, "onupdate", "UpdateAlpha"
                , "time", 0.2f));
        MBGlobal.Instance().DelayFunc(0.21f, () =>
        {
            OpenRewardPopup();
        });
        MBSoundManager.Instance().StopBGM();
    }

    /// <summary>
    /// Index 0 runs OpenEffect at most once, guarded by bGameEnd. Index 1 switches the first-place
    /// panel to its idle clip; other ranks are ignored.
    /// </summary>
    public void OnAniEventClick(int nIdx)
    {
        if (nIdx == 0)
        {
            if (bGameEnd == true)
                return;
            
            bGameEnd = true;
            
            OpenEffect();
            
        }
        else if (nIdx == 1)
        {
            int nRank = (int)localChessman.GetMyRank() + 1;
            if (nRank == 1)
            {
                GameObject go = gameObject;
                Animator resultAni = go.transform.Find("Root/Result_1").GetComponent<Animator>();
                resultAni.Play("Result_1_idle_ani");
            }
        }
    }

    /// <summary>
    /// Called by Update once the reward-card flag is set, outside the tutorial. It hides the
    /// loading icon, clears tickers and hides the top menu. It then goes straight to
    /// OpenRewardPopup when no reward is left, and otherwise plays the box-opening clip.
    /// </summary>
    public void StartReward()
    {
        if (MBTutorialManager.Instance().IsIngameTutorial == false)
        {
            if (MBGamePlayManager.Instance().bRewardCardReceive == true)
            {
                MBGlobal.Instance().m_MainFrame.ShowMainLoadingIcon(false);

                GameObject go = gameObject;
                MBMissionTickerManager.Instance.RemoveAll();
                MBTopInfomation.Instance.m_isOpenPackBuildingPopup = true;
                MBTopInfomation.Instance.TopMenuControl(false, false);
                MBGlobal.Instance().m_MainFrame.ShowMainLoadingIcon(false);

                if (bNoReward == true)
                {
                    OpenRewardPopup();
                }
                else
                {
                    Animator aniBox = go.transform.Find("Root/Box").GetComponent<Animator>();
                    aniBox.Play("Result_box_2_ani");
                }
            }
        }
    }

    /// <summary>
    /// Ignored until touch is allowed, and only the first accepted click counts. Outside the
    /// tutorial it just shows the loading icon and leaves Update to wait for the reward data. In
    /// the tutorial it opens the box immediately.
    /// </summary>
    public void OnClickedReward()
    {
        if (bResultTouchPossible == false)
            return;

        if(m_bClickReward == true)
            return;

        m_bClickReward = true;

        if (MBTutorialManager.Instance().IsIngameTutorial == false)
        {
            MBGlobal.Instance().m_MainFrame.ShowMainLoadingIcon(true);
        }
        else
        {
            GameObject go = gameObject;
            Animator aniBox = go.transform.Find("Root/Box").GetComponent<Animator>();
            aniBox.Play("Result_box_2_ani");
            
            MBMissionTickerManager.Instance.RemoveAll();
            MBTopInfomation.Instance.m_isOpenPackBuildingPopup = true;
            MBTopInfomation.Instance.TopMenuControl(false, false);
            
        }
    }

    public void GoRewardScene()
    {
        // Any open level-up popup is told to close before leaving the result.
        if (levelupPop != null)
        {
            levelupPop.CloseStart();
        }

        // With rewards left outside competitions the pack-opening popup takes over and the game
        // scene is only tidied. Every other case tidies the scene the same way and then also
        // leaves it.
        if (bNoReward == false && MBGlobal.Instance().IsCompetition == false)
        {
            m_openPackPopup.gameObject.SetActive(true);
            m_openPackPopup.InGameResultStart();

            MBGamePlayManager.CheckOut();

            // Scene tidy-up happens only while the game scene is still current. It disables the
            // back button, moves the top-right menu, hides the boards, user-info objects and
            // emoticons, and re-enables the in-game-end ticker after 2 s.
            if (MBSceneManager.Instance() != null && MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._013_GAME)
            {
                if (MBTopInfomation.Instance != null && MBTopInfomation.Instance.IsBackButtonEnable() == true)
                {
                    MBTopInfomation.Instance.SetBackButton(false);
                    MBTopInfomation.Instance.m_right.transform.localPosition = new Vector3(1045, 0, 0);
                }

                if (null != MBUtil.GetScene013Game().m_objBoard4)
                    MBUtil.GetScene013Game().m_objBoard4.SetActive(false);
                if (null != MBUtil.GetScene013Game().m_objBoardOver)
                    MBUtil.GetScene013Game().m_objBoardOver.SetActive(false);

                foreach (GameObject go in MBGameUserInfoManager.Instance().GetUserInfoListObj())
                    go.SetActive(false);

                MBUtil.GetScene013Game().DestroyObjEmoticon(-1);

                MBGlobal.Instance().DelayFunc(2.0f, () =>
                {
                    MBMissionTickerManager.Instance.isTickerInGameEndOn = true;
                });
            }
        }
        else
        {
            MBGamePlayManager.CheckOut();

            if (MBSceneManager.Instance() != null && MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._013_GAME)
            {
                if (MBTopInfomation.Instance != null && MBTopInfomation.Instance.IsBackButtonEnable() == true)
                {
                    MBTopInfomation.Instance.SetBackButton(false);
                    MBTopInfomation.Instance.m_right.transform.localPosition = new Vector3(1045, 0, 0);
                }

                if (null != MBUtil.GetScene013Game().m_objBoard4)
                    MBUtil.GetScene013Game().m_objBoard4.SetActive(false);
                if (null != MBUtil.GetScene013Game().m_objBoardOver)
                    MBUtil.GetScene013Game().m_objBoardOver.SetActive(false);

                foreach (GameObject go in MBGameUserInfoManager.Instance().GetUserInfoListObj())
                    go.SetActive(false);

                MBUtil.GetScene013Game().DestroyObjEmoticon(-1);

                MBGlobal.Instance().DelayFunc(2.0f, () =>
                {
                    MBMissionTickerManager.Instance.isTickerInGameEndOn = true;
                });
            }

            // The room-server-closed state comes from the event configuration, unless
            // RoomSerVersion is at least 190125, in which case the game manager's flag is used
            // instead.
            bool bRoomServerClose = MBUtil.IsKaKaoCloseServer(eKaKaoEventType.server_change_info);
            if (MBUtil.RoomSerVersion >= 190125)
            {
                bRoomServerClose = MBGamePlayManager.Instance().m_bRoomServerClose;
            }

            if (MBGlobal.Instance().IsCompetition == false)
            {
                // A room ban or a closed room server leads to the main menu through a confirm
                // popup when the newer flag reported the closure, and otherwise straight to the
                // wait room's channel view. Without either, ExitGameScene handles the exit.
                if (MBGamePlayManager.Instance().m_bRoomBan == true || bRoomServerClose == true)
                {
                    if (MBUtil.RoomSerVersion >= 190125 && bRoomServerClose == true)
                    {
                        var popup = MBUIStateManager.Instance.PushPopupBasic1Btn(MBText.http_http_error_title,
                            MBText.popup_roomserver_change_text, "확인", 2, 34);
                        popup.m_onBtn0 = () =>
                        {
                            MBGamePlayManager.Instance().GetObjCameraGame().EnabledCameraWithOutUICamera(false);
                            MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE);
                            MBSceneManager.Instance().m_eSceneMoveResultToOther = MB_SCENE.NULL;
                            MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);
                        };
                    }
                    else
                    {
                        MBGamePlayManager.Instance().GetObjCameraGame().EnabledCameraWithOutUICamera(false);
                        MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE);
                        MBSceneManager.Instance().m_eSceneMoveResultToOther = MB_SCENE.NULL;
                        Scene012WaitRoom.OpenState = WAIT_ROOM_MODE.eChannel;
                        MBSceneManager.Instance().ChangeScene(MB_SCENE._012_WAIT_ROOM);
                    }
                }
                else
                {
                    MBGamePlayManager.ExitGameScene();
                }
            }
            else
            {
                // Competition games drop the TCP connection, restore the back button and go to the
                // competition scene.
                MBNetworkTcpManager.Instance().Init();
                MBNetworkTcpManager.Instance().Disconnect();
                
                MBGlobal.Instance().m_MainFrame.SetBackTouch(false);
                MBTopInfomation.Instance.SetBackButton(true);
                MBSceneManager.Instance().ChangeScene(MB_SCENE._030_COMPETITION);
            }


            if (MBTopInfomation.Instance != null)
            {
                var _m_topMenuType = MBTopInfomation.eType.kDefault;

                // One second later the top menu returns to its default type and the pack-building
                // flag set in StartReward is cleared.
                MBGlobal.Instance().DelayFunc(1.0f, () =>
                {
                    MBTopInfomation.Instance.SetType(_m_topMenuType, false);
                    MBTopInfomation.Instance.m_isOpenPackBuildingPopup = false;
                });
            }
            
            MBMissionTickerManager.Instance.RemoveAll_InGameEnd();
        }
    }
    
    /// <summary>
    /// With no reward left the bundle version is checked first, and CheckAssetVersion continues to
    /// GoRewardScene only if it matches; otherwise the popup goes directly to GoRewardScene.
    /// </summary>
    public void OpenRewardPopup()
    {
        if (bNoReward == true)
        {
            CheckAssetVersion();
        }
        else
        {
            GoRewardScene();
        }
    }
    
    /// <summary>
    /// Disables the gold animator and hides its effects. When rewards remain and there is bonus
    /// gold, it starts the count-up after m_fStartActionDelay and then shows the dice effect 30%
    /// into it if the badge percent is positive. With no reward left it just shows 0.
    /// </summary>
    void StartBonusGoldAction()
    {
        m_aniGold.enabled = false;
        
        m_objConEffectImg.SetActive(false);
        m_objConEffectText.SetActive(false);
        
        if (bNoReward == false)
        {
            if (m_nBonusGold > 0)
            {
                MBGlobal.Instance().DelayFunc(m_fStartActionDelay, () =>
                {
                    m_bBonusGoldAction = true;
                    m_fAddGold= 0;
                    
                    m_psGoldUpParticle.Play();
                    
                    if (nBonusGoldPercent > 0)
                    {
                        MBGlobal.Instance().DelayFunc(m_fBonusGoldActionTime * 0.3f, () =>
                        {
                            m_objConEffectImg.SetActive(true);
                            m_objConEffectText.SetActive(true);
                            
                            m_aniGold.enabled = true;
                            m_aniGold.Play("Dice_Effect_ani1");
                        });
                    }
                });
            }
        }
        else
        {
            m_lbGoldValue.text = "0";
        }
    }
    /// <summary>
    /// Adds m_nBonusGold * deltaTime / 1.5 each frame. For example, 300 bonus gold adds 200 per
    /// second, reaching 300 after about 1.5 s. It then clamps to the full bonus, ends the effect
    /// and stops the particles.
    /// </summary>
    void UpdateBonusGoldAction()
    {
        if (m_bBonusGoldAction == false)
            return;
        
        float deltaTime = Time.deltaTime;
        m_fAddGold += m_nBonusGold * deltaTime / m_fBonusGoldActionTime;
        int nBonus = (int)m_fAddGold;
        if (nBonus >= m_nBonusGold)
        {
            nBonus = m_nBonusGold;
            m_bBonusGoldAction = false;
            
            m_aniGold.Play("Dice_Effect_ani2");
            m_psGoldUpParticle.Stop();
        }
        
        int nGold = m_nGold + nBonus;

        m_lbGoldValue.text = nGold.ToString();
    }
    /// <summary>
    /// Same sequence as StartBonusGoldAction for experience, except that the dice effect does not
    /// depend on the bonus percent.
    /// </summary>
    void StartBonusExpAction()
    {
        m_aniExp.enabled = false;
        
        m_objExpEffectImg.SetActive(false);
        m_objExpEffectText.SetActive(false);
        
        if (bNoReward == false)
        {
            if (m_nBonusExp > 0)
            {
                MBGlobal.Instance().DelayFunc(m_fStartActionDelay, () =>
                {
                    m_bBonusExpAction = true;
                    m_fAddExp = 0;
                    
                    MBGlobal.Instance().DelayFunc(m_fBonusExpActionTime * 0.3f, () =>
                    {
                        m_objExpEffectImg.SetActive(true);
                        m_objExpEffectText.SetActive(true);
                        
                        m_aniExp.enabled = true;
                        m_aniExp.Play("Dice_Effect_ani1_1");
                    });
                });
            }
        }
        else
        {
            m_lbExpValue.text = "0";
        }
    }
    /// <summary>
    /// Same accumulation as UpdateBonusGoldAction, for experience: m_nBonusExp spread over 1.5 s,
    /// then clamped and the effect ended.
    /// </summary>
    void UpdateBonusExpAction()
    {
        if (m_bBonusExpAction == false)
            return;
        
        float deltaTime = Time.deltaTime;
        m_fAddExp += m_nBonusExp * deltaTime / m_fBonusExpActionTime;
        int nBonus = (int)m_fAddExp;
        if (nBonus >= m_nBonusExp)
        {
            nBonus = m_nBonusExp;
            m_bBonusExpAction = false;
            
            m_aniExp.Play("Dice_Effect_ani2_1");
            m_psExpUpParticle.Stop();
        }
        
        int nExp = m_nExp + nBonus;
        m_lbExpValue.text = nExp.ToString();
    }
    
    /// <summary>
    /// Skipped in the tutorial and for accounts without a social connection. The server ranking is
    /// used unless this is a private friend room, where nothing is compared. It looks for the first
    /// other friend with a higher stored score that this game's total beats.
    /// </summary>
    private void _CheckRankAndOpenRankingUpPopup()
    {
        if (MBTutorialManager.Instance().IsIngameTutorial == true)
        {
            return;
        }
        if (Kakao3.IS_SNS_CONNECT == false)
        {
            return;
        }

        bool bRankingUp = false;


        MBFriendInfo myrank = new MBFriendInfo();
        MBFriendInfo nextrank = new MBFriendInfo();

        double dMoney = localChessman.GetMoneyTotal();

        bool bUsingServerRank = false;
        if (MBGamePlayManager.Instance().IsFriendMatch == false)//친구 대전이 아니라면
        {
            //이제 게임서버에 있는 서버 랭킹과 비교 합니다.
            bUsingServerRank = true;
        }
        else
        {
            if (MBGamePlayManager.Instance().m_bPrivateRoom == true)
            {
                bUsingServerRank = false;
            }
            else
            {
                bUsingServerRank = true;
            }
        }

        if (bUsingServerRank)
        {
            //bUsingServerRank 가 true입니다. 게임서버에 기록된 랭킹을 쓰겠다.
            foreach (var friendInfo in LeaderBoardForKakao.FriendRanksGameServerBuffer)
            {
                // Finds the local player's own entry by UID; if none is found, myrank stays a new
                // MBFriendInfo.
                if (localChessman.str_uid.Equals(friendInfo.strUID))
                {
                    myrank = friendInfo;
                    break;
                }
            }

            foreach (var friendInfo in LeaderBoardForKakao.FriendRanksGameServerBuffer)
            {
                if (localChessman.str_uid.Equals(friendInfo.strUID))
                {
                    continue;
                }

                // The first friend in buffer order who is above the stored score and below this
                // game's total is the one chosen. If that friend can't be resolved, doesn't allow
                // messages or has ranking 0, the method returns with no popup.
                if (friendInfo.dScore > myrank.dScore)//상대 점수가 내 점수보다 높은가?
                {
                    if (dMoney > friendInfo.dScore)//상대 점수가 내 점수보다 높은가? Yes -> 이번 게임 점수가 상대 점수보다 높으나?
                    {
                        nextrank = friendInfo;
                        //나보다 하나 높은 상대의 랭킹이 나의 이번 게임 점수와 비교했을때 nextrank 입니다.
                        MBFriendInfo nextFriendInfo = LeaderBoardForKakao.GetKakaoFriend(nextrank);
                        if (nextFriendInfo != null && nextrank.socialInfo.isAllowedMessage && nextrank.nFriendRanking != 0)
                        {
                            bRankingUp = true;
                            break;
                        }
                        else
                        {
                            return;
                        }
                    }
                }
            }
        }
        
        if (bRankingUp)
        {
            // 순서상 canvas 하위에 위치해야 한다.
            Popup_RankingUp rankingUp = MBUIStateManager.Instance.PushPopupRankingUp();
            if (null != rankingUp)
            {
                // The popup is reparented next to this result popup at unit scale and given panel
                // depth 3000. The local player takes over the passed friend's ranking and the
                // friend moves one place down; for example, ranking 3 becomes 3 for the player and
                // 4 for the friend.
                rankingUp.transform.parent = gameObject.transform.parent;
                rankingUp.transform.localScale = Vector3.one;
                rankingUp.UpdatePanelDepth(3000);
                
                myrank.dScore = dMoney;
                myrank.nFriendRanking = nextrank.nFriendRanking;
                nextrank.nFriendRanking = nextrank.nFriendRanking + 1;
                rankingUp.SetData(myrank, nextrank);
            }
        }
    }
    
    /// <summary>
    /// Comparison for sorting friends by score, highest first; it returns 0 when either side is
    /// null.
    /// </summary>
    int SortByFriendRanking(MBFriendInfo obj_1, MBFriendInfo obj_2)
    {
        if (obj_1 == null || obj_2 == null)
        {
            return 0;
        }
        if (obj_1 == null)
        {
            return -1;
        }
        else if (obj_2 == null)
        {
            return 1;
        }
        else
        {
            // The arguments are compared in reverse to get descending order. For example, scores
            // 10 and 20 make this return 1, so the 20 sorts first.
            return obj_2.dScore.CompareTo(obj_1.dScore);
        }
    }
}
