/*
 * Drives one card's on-screen frame in an NGUI-based Unity UI. Given an MBInfoCard, SetCard loads
 * the art, name, level, price and tags, then paints the grade-dependent frame through
 * SetFrameImage, the experience gauge through SetExpBar and the gray look through SetGrayScale, in
 * that order. Grade colours and sprite names come from a CardColor component on the same object,
 * cached by Init during Awake. The exp gauge has three states (max, full, in progress), and each
 * state also sets m_bUpdateAble, which the exp-gain animation reads. DoExpProgressBarAction starts
 * coroutines that share m_bExpProgressBarActionStop: the value coroutine steps the gauge and
 * raises the flag when it finishes, which ends the looping animation coroutine, and
 * StopExpAddAnimation cuts all of them short.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class MBCardFrame2 : MonoBehaviour
{
    /// <summary>
    /// Shared stop flag for the exp-gain coroutines, and true means idle. DoExpProgressBarAction
    /// clears it, co_DoExpProgressBarValue sets it when the gauge reaches its end value, and
    /// StopExpAddAnimation sets it to end the animation loop.
    /// </summary>
    public bool m_bExpProgressBarActionStop = true;

    /// <summary>
    /// Write-only setter that is silently ignored when no shine effect renderer is assigned, so
    /// callers need not check for one.
    /// </summary>
    public int ShineEffOrder {
        set {
            if (m_iconShineEff == null)
                return;

            m_iconShineEff.sortingOrder = value;
        }
    }

    /// <summary>
    /// Write-only switch for the Animator cached in Init. It requires that Animator to exist,
    /// because m_animator is not null-checked here.
    /// </summary>
    public bool CardAnimator {
        set {
            m_animator.enabled = value;
        }
    }

    public UIPanel RootPanel {
        get { return m_rootPanel; }
    }

    public bool IsBuff {
        get { return m_isBuff; }
    }

    /// <summary>
    /// Runs Init when Unity wakes the component. SetCard runs it again if m_root is still null at
    /// that point.
    /// </summary>
    void Awake()
    {
        Init();
    }

    /// <summary>
    /// Caches sibling components and starts the optional parts hidden or stopped: the buff marker,
    /// the multiplier tag, the arrow animation and the frame's own Animator. m_rootPanel falls back
    /// to the UIPanel on m_root, and m_expAddAnim falls back to the Animator on the gauge root, but
    /// only when they are not already assigned. The frame-painting methods rely on m_cardColor
    /// being filled here.
    /// </summary>
    protected virtual void Init()
    {
        m_isBuff = false;
        if (m_lbEmptySlot != null)
            m_lbEmptySlot.text = MBText.landmark_deck_text4;

        if (m_rootPanel == null)
            m_rootPanel = m_root.GetComponent<UIPanel>();

        if(m_expAddAnim == null && m_expGaugeRoot != null)
            m_expAddAnim = m_expGaugeRoot.GetComponent<Animator>();
        
        // The frame Animator stays disabled until co_DoExpProgressBarAnim enables it to play the
        // grade animation.
        m_animator = gameObject.GetComponent<Animator>();
        if (m_animator != null) m_animator.enabled = false;

        if (m_animArrowIcon != null) m_animArrowIcon.Stop();

        if (m_objBuff != null)
            m_objBuff.gameObject.SetActive(false);

        if (m_objMultyTag != null)
            m_objMultyTag.SetActive(false);

        m_cardColor = gameObject.GetComponent<CardColor>();
        m_clickSound = gameObject.GetComponent<UIPlaySound>();
    }

    /// <summary>
    /// Applies a sorting order and a start-size range to the first ParticleSystem found under the
    /// green gauge. For example, (5, 0.5, 1) draws the particles at order 5, each between 0.5 and 1
    /// in size. This requires m_progressGreenExp to be assigned.
    /// </summary>
    public void SetGreenGaugeParticle(int order, float min, float max)
    {
        ParticleSystem particle = m_progressGreenExp.GetComponentInChildren<ParticleSystem>();
        if (particle != null)
        {
            particle.GetComponent<Renderer>().sortingOrder = order;

            // ParticleSystem.main is a module handle, so assigning startSize through this local
            // still changes the live particle system.
            var main = particle.main;
            main.startSize = new ParticleSystem.MinMaxCurve(min, max);
        }
    }

    /// <summary>
    /// Scales only m_root, so the component's own transform, and the collider on it, keep their
    /// size.
    /// </summary>
    public void SetScale(float scale)
    {
        m_root.transform.localScale = new Vector3(scale, scale, scale);
    }

    /// <summary>
    /// Plays the level-up sound after 0.3 s and instantiates the level-up effect prefab as a child
    /// of this card. Each UIPanel inside the effect is shifted by addDepth and given sortOrder, so
    /// an effect panel authored at depth 3 ends at depth 23 when addDepth is 20. The instance is
    /// returned, and nothing here destroys it.
    /// </summary>
    public UnityEngine.GameObject LevelUpEffect(int addDepth = 0, int sortOrder = 0)
    {
        MBSoundManager.Instance().PlayOneShotDelay("landmark_levelup", 0.3f);
        UnityEngine.GameObject resEffect = MBUtil.LoadPrefabInitTransform(MBResConst.UI_COMMON_PATH + "LVUPComplete", gameObject);
        UIPanel[] panelList;
        panelList = resEffect.GetComponentsInChildren<UIPanel>();
        for (int i = 0; i < panelList.Length; ++i)
        {
            panelList[i].depth += addDepth;
            panelList[i].sortingOrder = sortOrder;
        }

        return resEffect;
    }

    /// <summary>
    /// Works the same as LevelUpEffect, with the same sound clip, but loads the grade-up prefab
    /// instead.
    /// </summary>
    public UnityEngine.GameObject GradeUpEffect(int addDepth = 0, int sortOrder = 0)
    {
        MBSoundManager.Instance().PlayOneShotDelay("landmark_levelup", 0.3f);
        UnityEngine.GameObject resEffect = MBUtil.LoadPrefabInitTransform(MBResConst.UI_COMMON_PATH + "GDUPComplete", gameObject);
        UIPanel[] panelList;
        panelList = resEffect.GetComponentsInChildren<UIPanel>();
        for (int i = 0; i < panelList.Length; ++i)
        {
            panelList[i].depth += addDepth;
            panelList[i].sortingOrder = sortOrder;
        }

        return resEffect;        
    }

    /// <summary>
    /// Paints the frame for a bare grade plus an image type. The printed grade is one-based: grade
    /// value 0 shows "1" and value 5 shows "6". When imgType is colorNotUse, the numeric grade and
    /// medal are hidden and the special badge shows a grade string instead. That string is taken
    /// from m_infoCard, not from the grade argument, so m_infoCard must already be set.
    /// </summary>
    public void SetFrameImageNew(MB_CARD_GRADE grade, FM_IMG_TYPE imgType)
    {
        m_sprFrame.spriteName = m_cardColor.GetMainFrameNameByGrade(grade);

        Color patternColor = (Color)m_cardColor.GetPattenColor(grade);
        m_sprFramePatten.color = patternColor;

        Color32 cornerColor = m_cardColor.GetFrameCornerColorByGrade(grade);
        // Exactly four corner sprites are expected, matching the length-4 array declared below.
        for (int i = 0; i < 4; ++i)
        {
            m_sprFrameCorner[i].color = cornerColor;
        }

        Color32 priceBGColor = m_cardColor.GetPriceBGColorByGrade(grade);
        if (m_priceBG != null)
            m_priceBG.color = priceBGColor;

        m_sprGrade.spriteName = m_cardColor.GetMedalNameByGrade(grade);

        int printGrade = (int)grade + 1;
        m_lbGrade.text = printGrade.ToString();
        m_lbShadowGrade.text = printGrade.ToString();
        
        Color gradeEffectColor = (Color)m_cardColor.GetGradeShadowColorByGrade(grade);
        m_lbGrade.effectColor = gradeEffectColor;
        m_lbShadowGrade.effectColor = gradeEffectColor;

        // Decorations switch on by threshold: any grade at or above LV_3 gets the first light, and
        // any grade at or above LV_6 also gets the second light and the extra pattern. This relies
        // on the enum values increasing with grade.
        if (m_sprLight01 != null)
            m_sprLight01.gameObject.SetActive((int)grade >= (int)MB_CARD_GRADE.LV_3);

        if (m_sprLight02 != null)
            m_sprLight02.gameObject.SetActive((int)grade >= (int)MB_CARD_GRADE.LV_6);

        if (m_sprPatternLv6 != null)
            m_sprPatternLv6.gameObject.SetActive((int)grade >= (int)MB_CARD_GRADE.LV_6);

        // A NULL grade clears the level text. Any other grade leaves m_lbLevel untouched.
        if (grade == MB_CARD_GRADE.NULL && m_lbLevel!=null)
        {
            m_lbLevel.text = string.Empty;
        }

        if(imgType == FM_IMG_TYPE.colorNotUse)
        {
            m_objSpecialMark.SetActive(true);
            m_objSpecialMark_off.SetActive(false);

            m_lbGrade.enabled = false;
            m_lbShadowGrade.enabled = false;
            m_sprGrade.enabled = false;

            m_objGradeSpecial.SetActive(true); 
            MB_CARD_GRADE gradeLabel = m_infoCard.grade;

            m_labelGradeSpecial.enabled = true;
            MBUtil.SetTextMultiLabel(m_labelGradeSpecial, MBUtilBuilding.GradeToString(gradeLabel));
            m_imgSpecialMarkCircle.color = MBUtil.GetGradeSpecialCircleColor(gradeLabel);
        }        
        else
        {
            if (m_objSpecialMark != null)
                m_objSpecialMark.SetActive(false);
            if (m_objSpecialMark_off != null)
                m_objSpecialMark_off.SetActive(false);

            if (m_objGradeSpecial != null)
                m_objGradeSpecial.SetActive(false);

            m_labelGradeSpecial.enabled = false;
        }
    }

    /// <summary>
    /// Grade-only version of SetFrameImageNew without the special-badge handling. The grade text is
    /// the one-based number, not MBUtilBuilding.GradeToString.
    /// </summary>
    public void SetFrameImage(MB_CARD_GRADE grade)
    {
        m_sprFrame.spriteName = m_cardColor.GetMainFrameNameByGrade(grade);

        Color patternColor = (Color)m_cardColor.GetPattenColor(grade);
        m_sprFramePatten.color = patternColor;

        Color32 cornerColor = m_cardColor.GetFrameCornerColorByGrade(grade);
        for (int i = 0; i < 4; ++i)
        {
            m_sprFrameCorner[i].color = cornerColor;
        }

        Color32 priceBGColor = m_cardColor.GetPriceBGColorByGrade(grade);
        if (m_priceBG != null)
            m_priceBG.color = priceBGColor;

        m_sprGrade.spriteName = m_cardColor.GetMedalNameByGrade(grade);

        int printGrade = (int)grade + 1;
        m_lbGrade.text = printGrade.ToString();
        m_lbShadowGrade.text = printGrade.ToString();
        
        Color gradeEffectColor = (Color)m_cardColor.GetGradeShadowColorByGrade(grade);
        m_lbGrade.effectColor = gradeEffectColor;
        m_lbShadowGrade.effectColor = gradeEffectColor;


        if (m_sprLight01 != null)
            m_sprLight01.gameObject.SetActive((int)grade >= (int)MB_CARD_GRADE.LV_3);

        if (m_sprLight02 != null)
            m_sprLight02.gameObject.SetActive((int)grade >= (int)MB_CARD_GRADE.LV_6);

        if ( m_sprPatternLv6 != null)
            m_sprPatternLv6.gameObject.SetActive((int)grade >= (int)MB_CARD_GRADE.LV_6);

        if (grade == MB_CARD_GRADE.NULL && m_lbLevel!=null)
        {
            m_lbLevel.text = string.Empty;
        }
    }

    /// <summary>
    /// Card-based version used by SetCard. When startGrade is true it uses the card template's
    /// starting grade instead of the instance's current grade. The grade labels use
    /// MBUtilBuilding.GradeToString rather than the numeric +1 form. CardColor is fetched lazily
    /// here in case this runs before Awake.
    /// </summary>
    public void SetFrameImage(MBInfoCard cardInfo, bool startGrade = false)
    {
        if(m_cardColor == null)
            m_cardColor = gameObject.GetComponent<CardColor>();

        MB_CARD_GRADE grade;
        grade = startGrade ? cardInfo.GetCard().m_eStartGrade : cardInfo.grade;

        m_sprFrame.spriteName = m_cardColor.GetMainFrameNameByGrade(grade);

        Color patternColor = (Color)m_cardColor.GetPattenColor(grade);
        m_sprFramePatten.color = patternColor;

        Color32 cornerColor = m_cardColor.GetFrameCornerColorByGrade(grade);
        for (int i = 0; i < 4; ++i)
        {
            m_sprFrameCorner[i].color = cornerColor;
        }

        Color32 priceBGColor = m_cardColor.GetPriceBGColorByGrade(grade);
        if (m_priceBG != null)
            m_priceBG.color = priceBGColor;

        m_sprGrade.spriteName = m_cardColor.GetMedalNameByGrade(grade);

        m_lbGrade.text = MBUtilBuilding.GradeToString(grade);
        m_lbShadowGrade.text = MBUtilBuilding.GradeToString(grade);
        
        Color gradeEffectColor = (Color)m_cardColor.GetGradeShadowColorByGrade(grade);
        m_lbGrade.effectColor = gradeEffectColor;
        m_lbShadowGrade.effectColor = gradeEffectColor;


        if (m_sprLight01 != null)
            m_sprLight01.gameObject.SetActive((int)grade >= (int)MB_CARD_GRADE.LV_3);

        if (m_sprLight02 != null)
            m_sprLight02.gameObject.SetActive((int)grade >= (int)MB_CARD_GRADE.LV_6);

        if (m_sprPatternLv6 != null)
            m_sprPatternLv6.gameObject.SetActive((int)grade >= (int)MB_CARD_GRADE.LV_6);

        if (grade == MB_CARD_GRADE.NULL && m_lbLevel!=null)
        {
            m_lbLevel.text = string.Empty;
        }
    }

    /// <summary>
    /// Does nothing when the label is unassigned. A negative idxNum hides the label; otherwise it
    /// shows the slot text followed by a one-based number, so idxNum 0 reads as slot 1.
    /// </summary>
    public void SetSlotIdx(int idxNum)
    {
        if (m_idxLabel == null)
        {
            return;
        }

        if (idxNum < 0)
        {
            m_idxLabel.enabled = false;
            return;
        }

        m_idxLabel.enabled = true;
        m_idxLabel.text = string.Format("{0}{1}", MBText.landmark_deck_text2, idxNum + 1);
    }

    /// <summary>
    /// Rewrites only the price label, using the card's base price; nothing else on the frame
    /// changes.
    /// </summary>
    public void SetRouletteCardSet(MBInfoCard infoCard)
    {
        m_lbPrice.text = MBUtil.GetMoneyStringTwoLayer(infoCard.m_basePrice, false);
    }
    /// <summary>
    /// SetExpBar sets this when the gauge is full or at or past its target. co_DoExpProgressBarAnim
    /// reads it each cycle to decide whether to replay the arrow and gauge animations, and
    /// StopExpAddAnimation clears it.
    /// </summary>
    protected bool m_bUpdateAble;
    protected UISprite m_sprName;
    protected UISprite m_sprSkill;
    protected UISprite m_sprSkillBg;
    protected UISprite m_sprLight01;
    protected UISprite m_sprLight02;
    protected UISprite m_sprPatternLv6;
    protected UISprite m_sprInGameBuilding;
    /// <summary>
    /// Animator on the frame object itself. It is disabled in Init and enabled only while the
    /// exp-gain animation runs.
    /// </summary>
    protected Animator m_animator;
    private UIPanel m_rootPanel;

    /// <summary>
    /// Animator for the gauge effect, taken from m_expGaugeRoot in Init when it is not already
    /// assigned.
    /// </summary>
    protected Animator m_expAddAnim;

    private string m_strUpdateFuncName;
    
    private bool m_isBuff;
    private BoxCollider m_collider;
    private UIButton m_button;
    private UIDragScrollView m_dragScroll;
    private UIPlaySound m_clickSound;

    private Color m_colProgress;
    /// <summary>
    /// Source of every grade colour and sprite name, and it must sit on the same GameObject for the
    /// frame-painting methods to work.
    /// </summary>
    private CardColor m_cardColor;

    /// <summary>
    /// Kept in a field so the button closure registered in SetClick reads the latest action at
    /// click time.
    /// </summary>
    private Action<GameObject> m_click;
    
    /// <summary>
    /// Holds the last value passed to SetGrayScale. Both SetMultyTag overloads read it to choose
    /// the outline colours.
    /// </summary>
    private bool m_isGrayScale;
    public bool isGrayScale { get { return m_isGrayScale; } }

    /// <summary>
    /// The card currently shown, which is null after SetCard(null). Most methods dereference it
    /// without checks, so call SetCard with a real card first.
    /// </summary>
    public MBInfoCard m_infoCard;
    public UILabel m_lbLevel;
    public UILabel m_lbName;
    public UILabel m_lbPrice;
    
    public UILabel m_lbGrade;
    public UILabel m_lbShadowGrade;
    public UILabel m_none;
    
    public UILabel m_lbGauge;
    public UILabel m_lbGreenGauge;
    public UILabel m_lbRedGauge;

    public UILabel m_lbMultyTagText;
    public UILabel m_lbMultyTagX;

    public UILabel m_lbCardMixTotalAdd;

    public UILabel m_lbEmptySlot;

    public UILabel m_labelGradeSpecial;
    public UILabel m_labelGradeSpecial_off;

    /// <summary>
    /// SetCard stores this in m_type, and nothing in this class branches on it.
    /// </summary>
    public enum eFrameType
    {
        Normal,
        Small,
    }

    public UILabel m_idxLabel;
    public eFrameType m_type;

    public UILabel UsedDesc;
    public UILabel UseState;

    /// <summary>
    /// Four corner sprites, indexed 0 to 3 by every colouring loop.
    /// </summary>
    public UISprite[] m_sprFrameCorner = new UISprite[4];
    public UISprite m_sprFrame;
    public UISprite m_sprFramePatten;
    public UISprite m_sprNation;
    public UISprite m_priceBG;
    public UISprite m_sprGrade;
    public UISprite m_sprBorder;
    public UISprite m_sprFlagBG;

    public UISprite m_imgSpecialMarkCircle;

    public UITexture m_texBuilding;
    public UISlider m_progressExp;
    public UISlider m_progressGreenExp;

    public GameObject m_objNew;
    public GameObject m_objExpBg;
    public GameObject m_objCardGlow;
    public GameObject m_objExpRed;
    public GameObject m_objCardBack;
    public GameObject m_objBuff;
    public GameObject m_objMultyTag;
    public GameObject m_goUse;
    public GameObject m_objSpecialMark;
    public GameObject m_objSpecialMark_off;
    public GameObject m_objMixDeactiveCard;

    public GameObject m_objGradeSpecial;
    public GameObject m_objGradeSpecial_off;

    public GameObject CollectionUseObj;
    public MeshRenderer m_iconShineEff;

    public Animation m_animArrowIcon;
    public Transform m_root;
    public Transform m_expGaugeRoot;

    /// <summary>
    /// Toggles only the buff marker. Unlike Set100Buff, it does not change m_isBuff or the user's
    /// buff list.
    /// </summary>
    public void SetCardBuff(bool bVisible)
    {
        if (m_objBuff != null)
            m_objBuff.SetActive(bVisible);
    }

    /// <summary>
    /// The card back and the exp gauge are mutually exclusive here: showing the back hides the
    /// gauge, and hiding it shows the gauge.
    /// </summary>
    protected void SetCardBack(bool enable)
    {
        if (m_objCardBack != null)
            m_objCardBack.SetActive(enable);

        if (m_expGaugeRoot != null)
            m_expGaugeRoot.gameObject.SetActive(!enable);
    }

    /// <summary>
    /// Stores the action and registers a closure on this object's UIButton. When clicked, the
    /// closure runs the action and then enables the click sound, but only if an action is set at
    /// that moment.
    /// </summary>
    public void SetClick(Action<GameObject> clickAction)
    {
        m_click = clickAction;
        UIButton btnComp = gameObject.GetComponent<UIButton>();

        MBNGUIUtil.SetButtonCallback(btnComp, () => {
            if (m_click != null)
            {
                m_click(gameObject);
                AddClickSound();
            }
        });
    }

    /// <summary>
    /// Main entry point that renders infoCard onto the frame. A null card hides m_root, shows the
    /// card back and returns. Otherwise the order matters: text and art come first, then
    /// SetFrameImage, Set100Buff and SetExpBar, and SetGrayScale comes last because it overrides
    /// the frame colours when bGrayScale is true. bGrayScale forces startGrade on, so grayed cards
    /// show their starting grade.
    /// </summary>
    public virtual void SetCard(MBInfoCard infoCard, int depth=20, bool showExp = false, eFrameType type=eFrameType.Normal, bool bGrayScale=false, int channelMultyple=1, bool startGrade=false, float unfoldCardDelay=0f, bool bMix = false)
    {
        // An unset m_root means Init has not filled anything yet, for example when this is called
        // before Awake, so set-up runs now.
        if (m_root == null)
        {
            Init();
        }

        m_infoCard = infoCard;

        if (bGrayScale)
            startGrade = true;

        if (m_infoCard == null)
        {
            SetCardBack(true);
            m_root.gameObject.SetActive(false);
            return;
        }

        if (m_rootPanel != null)
            m_rootPanel.depth = depth;

        transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0f, 0.0f));

        m_type = type;
        // A card counts as buffed when the user's buff list contains its id, or when it carries
        // the server new tag and is not grayed.
        m_isBuff = MBUserInfo.Instance.CheckBuffList(m_infoCard.m_nId) || (m_infoCard.isNewTagForServer && bGrayScale == false);

        m_root.gameObject.SetActive(true);

        SetCardBack(false);

        // The art variant index follows the chess piece currently in play. With no current piece
        // it stays 0.
        int numImage = 0;
        MBChessMan chessMan = MBGamePlayManager.Instance().GetCurrentChessMan();
        if (chessMan != null)
        {
            numImage = MBUtil.GetBuildingImageNumFromChessman(MBChessManManager.Instance().GetChessManByOrder(chessMan.e_Order));
        }

        //건물
        if (m_infoCard.GetCard().GetCardType() == (int)CardType.BUILDING)
        {
            // Building cards load from the building sprite path. Other cards use the player path
            // formatted with numImage.
            MBUtil.LoadCardImgTextureBundleOrPath(m_texBuilding, m_infoCard.GetCard().GetCardImgType(numImage), MBResConst.sprites_building);
        }
        else
        {
            MBUtil.LoadCardImgTextureBundleOrPath(m_texBuilding, m_infoCard.GetCard().GetCardImgType(numImage), string.Format(MBResConst.sprites_player, numImage));
        }

        if (m_sprNation != null && m_sprNation.mainTexture != null)
            m_sprNation.spriteName = m_infoCard.GetCard().m_objNation.GetSpriteName();

        m_lbName.text = m_infoCard.GetCard().StrName;
        // Grayed cards draw the name at alpha 80 of 255 instead of 180.
        m_lbName.color = bGrayScale ? new Color32(0, 0, 0, 80) : new Color32(0, 0, 0, 180);

        // Runs only when both special-mark objects are assigned. For colorNotUse cards, the
        // numeric grade and medal are hidden and a grade string appears in either the normal or
        // the grayed badge. For other cards, the numeric grade comes back and every special part
        // is hidden, which resets a frame that previously showed a special card.
        if (m_objSpecialMark != null && m_objSpecialMark_off !=null && m_infoCard.GetCard() != null)
        {
            if (m_infoCard.GetCard().m_imgType == FM_IMG_TYPE.colorNotUse)
            {
                m_objSpecialMark.SetActive(!bGrayScale);
                m_objSpecialMark_off.SetActive(bGrayScale);

                m_lbGrade.enabled = false;
                m_lbShadowGrade.enabled = false;
                m_sprGrade.enabled = false;

                if (bGrayScale == false)
                {
                    if(m_objGradeSpecial != null)
                        m_objGradeSpecial.SetActive(true);

                    MB_CARD_GRADE gradeLabel = startGrade ? m_infoCard.GetCard().m_eStartGrade : m_infoCard.grade;
                    
                    m_labelGradeSpecial.enabled = true;
                    MBUtil.SetTextMultiLabel(m_labelGradeSpecial, MBUtilBuilding.GradeToString(gradeLabel));
                    m_imgSpecialMarkCircle.color = MBUtil.GetGradeSpecialCircleColor(gradeLabel);
                }
                else
                {
                    MB_CARD_GRADE gradeLabel = startGrade ? m_infoCard.GetCard().m_eStartGrade : m_infoCard.grade;

                    m_objGradeSpecial_off.SetActive(true);

                    m_labelGradeSpecial_off.enabled = true;
                    MBUtil.SetTextMultiLabel(m_labelGradeSpecial_off, MBUtilBuilding.GradeToString(gradeLabel));
                }
            }
            else
            {
                m_lbGrade.enabled = true;
                m_lbShadowGrade.enabled = true;
                m_sprGrade.enabled = true;

                m_objGradeSpecial.SetActive(false);
                m_labelGradeSpecial.enabled = false;

                m_objSpecialMark.SetActive(false);
                m_objSpecialMark_off.SetActive(false);

                m_objGradeSpecial_off.SetActive(false);
                m_labelGradeSpecial_off.enabled = false;
            }
        }

        if (m_lbLevel != null)
        {
            // The level is stored zero-based, so m_nLevel 0 displays "LV.1".
            m_lbLevel.text = string.Format("LV.{0}", m_infoCard.m_nLevel + 1);
        }

        if (m_lbPrice != null)
        {
            m_lbPrice.text = MBUtil.GetMoneyStringTwoLayer(infoCard.m_basePrice, false);
        }

        if (m_objNew != null)
        {
            m_objNew.SetActive(m_infoCard.isNewTag);
        }
        
        SetFrameImage(m_infoCard, startGrade);

        // When m_isBuff came from the new-tag rule, Set100Buff also adds the card's id to the
        // user's buff list.
        Set100Buff(m_isBuff);
        SetExpBar(m_infoCard.m_nExp);

        
        // SetCardBack(false) just deactivated m_objCardBack, so activeSelf is false here and
        // showExp alone decides whether the gauge shows.
        if (m_expGaugeRoot != null && m_objCardBack != null)
            m_expGaugeRoot.gameObject.SetActive(showExp || m_objCardBack.activeSelf);

        if (m_idxLabel != null)
            m_idxLabel.enabled = false;

        SetGrayScale(bGrayScale, startGrade);
        
        // Grayed cards keep the gauge area visible but hide every bar and show m_none instead,
        // which overrides what SetExpBar just chose.
        if (bGrayScale)
        {
            if(m_expGaugeRoot != null)
                m_expGaugeRoot.gameObject.SetActive(true);

            if(m_progressExp != null)
                m_progressExp.gameObject.SetActive(false);

            if (m_progressGreenExp != null)
                m_progressGreenExp.gameObject.SetActive(false);

            if(m_objExpRed != null)
                m_objExpRed.SetActive(false);

            if(m_none != null)
                m_none.enabled = true;
        }

        // After SetCard the new marker is always hidden, whatever isNewTag set above.
        SetNewTag(false);
        
        // The mix-deactivated overlay shows only when bMix is true.
        if (m_objMixDeactiveCard != null)
        {
            m_objMixDeactiveCard.SetActive(false);
            if(bMix)
                m_objMixDeactiveCard.SetActive(true);
        }
    }

    /// <summary>
    /// Enables or disables the collider, button and drag-scroll together, fetching each one lazily;
    /// all three must exist on the object. A size whose x is 0, including the default, leaves the
    /// collider size unchanged, while (200, 280, 1) resizes it.
    /// </summary>
    public void SetButtonAndDrag(bool active, Vector3 boxColliderSize = default(Vector3))
    {
        if (m_collider == null)
            m_collider = gameObject.GetComponent<BoxCollider>();


        if (m_button == null)
            m_button = gameObject.GetComponent<UIButton>();

        if (m_dragScroll == null)
            m_dragScroll = gameObject.GetComponent<UIDragScrollView>();


        m_collider.enabled = active;
        if (boxColliderSize.x != 0)
            m_collider.size = boxColliderSize;

        m_button.enabled = active;
        m_dragScroll.enabled = active;
    }

    /// <summary>
    /// Renders another player's card: it runs SetCard without the gray or start-grade options, then
    /// hides the new marker and takes the buff state from the card's own isBuffTag.
    /// </summary>
    public virtual void SetCardOtherPlayer(MBInfoCard infoCard, int depth = 20, bool showExp = false, eFrameType type = eFrameType.Normal)
    {
        SetCard(infoCard, depth, showExp, type);
        if (infoCard == null)
            return;

        if (m_objNew != null)            m_objNew.SetActive(false);
        Set100Buff(infoCard.isBuffTag);
    }

    //건물 100% 버프 여부
    public void Set100Buff(bool onoff)
    {
        // Records the flag and toggles the marker. Turning it on also adds the card id to
        // MBUserInfo's buff list if it is absent, so later SetCard calls see it as buffed. Turning
        // it off never removes the id. m_infoCard must be set.
        m_isBuff = onoff;
        if (m_objBuff != null)
            m_objBuff.SetActive(onoff);

        //없으면 추가해 줌
        if (onoff && !MBUserInfo.Instance.CheckBuffList(m_infoCard.m_nId))
        {
            MBUserInfo.Instance.m_BuffList.Add(m_infoCard.m_nId);
        }
    }

    /// <summary>
    /// Overrides the price label with any amount, using the same formatting as the base price.
    /// </summary>
    public void SetPrice(double price)
    {
        if (m_lbPrice != null)
        {
            m_lbPrice.text = MBUtil.GetMoneyStringTwoLayer(price, false);
       }
    }

    /// <summary>
    /// Clears the flag on the card data itself, not only the marker, so anything else reading
    /// isNewTag sees it as false.
    /// </summary>
    public void RemoveNewTag()
    {
        if (m_infoCard == null)
            return;

        m_infoCard.isNewTag = false;
        if (m_objNew != null)
        {
            m_objNew.SetActive(false);
        }
    }

    void SetNewTag(bool isVisible)
    {
        if (m_objNew != null)
            m_objNew.SetActive(isVisible);
    }

    /// <summary>
    /// Hides the level label, and nothing in this class enables it again.
    /// </summary>
    public void RemoveLevel()
    {
        m_lbLevel.enabled = false;
    }

    /// <summary>
    /// Counts below 2 always hide the tag, even when bVisible is true, so nMulty 1 never shows.
    /// Outline colours depend on whether the gameplay scene is current and on the last gray state.
    /// Unlike the one-argument overload, the colours are set even when m_objMultyTag is unassigned,
    /// so both labels must be assigned.
    /// </summary>
    public void SetMultyTag(int nMulty, bool bVisible)
    {
        if (m_objMultyTag != null)
        {
            m_objMultyTag.SetActive(bVisible);
            m_lbMultyTagText.text = nMulty.ToString();

            if (nMulty < 2)
            {
                m_objMultyTag.SetActive(false);
            }
        }

        // The gameplay scene and other scenes use different normal outline colours, while a grayed
        // card gets the same colour in both.
        if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._013_GAME)
        {
            m_lbMultyTagText.effectColor = m_isGrayScale ? new Color32(151, 161, 166, 255)
                :new Color32(38, 21, 0, 255);
            m_lbMultyTagX.effectColor = m_isGrayScale ? new Color32(151, 161, 166, 255)
                : new Color32(38, 21, 0, 255);
        }
        else
        {
            m_lbMultyTagText.effectColor = m_isGrayScale ? new Color32(151, 161, 166, 255)
                 : new Color32(34, 81, 132, 255);
            m_lbMultyTagX.effectColor = m_isGrayScale ? new Color32(151, 161, 166, 255)
                 : new Color32(34, 81, 132, 255);
        }
    }

    /// <summary>
    /// Always shows the tag, with no minimum count, and sets colours only when the tag object
    /// exists.
    /// </summary>
    public void SetMultyTag(int nMulty)
    {
        if (m_objMultyTag != null)
        {
            m_objMultyTag.SetActive(true);
            m_lbMultyTagText.text = nMulty.ToString();
            
            if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._013_GAME)
            {
                m_lbMultyTagText.effectColor = m_isGrayScale ? new Color32(151, 161, 166, 255)
                    :new Color32(38, 21, 0, 255);
                m_lbMultyTagX.effectColor = m_isGrayScale ? new Color32(151, 161, 166, 255)
                    : new Color32(38, 21, 0, 255);
            }
            else
            {
                m_lbMultyTagText.effectColor = m_isGrayScale ? new Color32(151, 161, 166, 255)
                     : new Color32(34, 81, 132, 255);
                m_lbMultyTagX.effectColor = m_isGrayScale ? new Color32(151, 161, 166, 255)
                     : new Color32(34, 81, 132, 255);
            }
        }
    }

    /// <summary>
    /// Fills all three gauge labels and both sliders from a total exp value. nowExp and nextExp are
    /// measured from the start of the current level. Three cases follow: max level at max grade
    /// shows the red MAX bar; a total at or past the max-level threshold shows a full green bar;
    /// otherwise the bar shows nowExp against nextExp and turns green once the target is reached.
    /// Each case also sets m_bUpdateAble.
    /// </summary>
    public void SetExpBar(float totalExp)
    {
        float nowExp = totalExp - m_infoCard.GetExpCurentLv();
        float nextExp = m_infoCard.GetExpToNextLv() - m_infoCard.GetExpCurentLv();

        float value = 0;
        string gauge = string.Empty;

        float expDivide = 1;

        // If the current level gives no positive span, the target becomes the next grade's first
        // exp entry. For example, if the current-level and next-level values are both 500, nextExp
        // is 0 and becomes that entry minus 500.
        if (nextExp <= 0)
        {
            int grade = ((int)m_infoCard.grade + 1);

            MBDataExp data = MBCard.GetExpData(m_infoCard.GetCard().m_nExpType, (MB_CARD_GRADE)grade);

            nextExp = (float)data.GetExp(0) - m_infoCard.GetExpCurentLv();
        }

        MBDataExp dataMax = m_infoCard.GetCard().GetExpMaxData();
        // Exp threshold for the card's maximum level, read at index m_nLvMax - 1 of the max exp
        // table.
        int LvMaxExp = dataMax.m_listExp[m_infoCard.GetCard().m_nLvMax - 1];

        //02. 만렙여부 체크
        if (m_infoCard.IsLevelMax() && m_infoCard.GetCard().m_eMaxGrade == m_infoCard.grade)
        {
            m_progressExp.gameObject.SetActive(false);
            m_progressGreenExp.gameObject.SetActive(false);
            m_objExpRed.SetActive(true);
            value = 1;
            gauge = "MAX";
            m_bUpdateAble = false;
        }
        else if (LvMaxExp <= totalExp)
        {
            // A total at or past the max-level threshold, but short of max grade, shows a full
            // green bar with centred FULL text and allows the replay animations.
            m_progressExp.gameObject.SetActive(false);
            m_progressGreenExp.gameObject.SetActive(true);
            m_objExpRed.SetActive(false);

            if (m_animArrowIcon != null)
            {
                m_animArrowIcon.enabled = true;
                m_animArrowIcon.Play();
            }

            value = 1;
            gauge = "FULL";

            m_lbGreenGauge.pivot = UIWidget.Pivot.Center;
            m_lbGreenGauge.transform.localPosition = Vector3.zero;

            m_bUpdateAble = true;
        }
        else
        {
            // The ratio is clamped to 0..1. With nowExp 150 and nextExp 100 the bar is full but
            // the label still reads "150/100", and a nowExp of -20 shows an empty bar. The label
            // numbers are truncated to int.
            float currentExp = nowExp / expDivide;
            float maxNextgradeExp = nextExp / expDivide;
            value = Mathf.Max(0.0f, Mathf.Min(1.0f, currentExp / maxNextgradeExp));

            // Reaching the target switches to the green bar with left-aligned text and the arrow
            // animation; below it, the normal bar shows.
            if (nowExp >= nextExp)
            {
                m_progressExp.gameObject.SetActive(false);
                m_progressGreenExp.gameObject.SetActive(true);
                m_objExpRed.SetActive(false);

                if (m_animArrowIcon != null)
                {
                    m_animArrowIcon.enabled = true;
                    m_animArrowIcon.Play();
                }

                m_lbGreenGauge.pivot = UIWidget.Pivot.Left;
            }
            else
            {
                m_progressExp.gameObject.SetActive(true);
                m_progressGreenExp.gameObject.SetActive(false);
                m_objExpRed.SetActive(false);
            }
            
            gauge = string.Format("{0}/{1}", (int)currentExp, (int)maxNextgradeExp);
            // m_bUpdateAble is true exactly when the bar has reached its target.
            m_bUpdateAble = currentExp >= maxNextgradeExp;
        }

        m_lbGauge.text = gauge;
        m_lbGreenGauge.text = gauge;
        m_lbRedGauge.text = gauge;

        // Both sliders get the same value, and only the active one is visible.
        m_progressExp.value = value;
        m_progressGreenExp.value = value;

        // Hidden whenever a gauge is computed. SetCard turns it back on for grayed cards after
        // this call.
        if (m_none != null)
            m_none.enabled = false;
    }

    /// <summary>
    /// Shows or hides the whole gauge area.
    /// </summary>
    public virtual void ActiveProgress(bool active, bool animation = false)
    {
        if (m_expGaugeRoot != null)
            m_expGaugeRoot.gameObject.SetActive(active);
    }

    /// <summary>
    /// Stores the colour and the name, and tints the normal progress bar with the colour.
    /// </summary>
    void PlayProgressBarBlank(Color defaultColor, string UpdateFunc)
    {
        m_colProgress = defaultColor;
        m_strUpdateFuncName = UpdateFunc;

        if (m_progressExp != null)
        {
            MBWidgetUtil.SetColor(m_progressExp.gameObject, defaultColor);
        }
    }

    /// <summary>
    /// Re-renders the card through SetCard with defaults for the remaining options, then forces the
    /// buff on, which also records the id in the user's buff list.
    /// </summary>
    public virtual void UpdateInfoByUpgrade(MBInfoCard infoCard, int depth = 20, bool showExp = false, eFrameType type = eFrameType.Normal)
    {
        Debug.LogError("set Card");

        SetCard(infoCard, depth, showExp);

        Debug.LogError("set UpdateInfoByUpgrade");
        
        Set100Buff(true);
    }
    
    /// <summary>
    /// Same sequence as UpdateInfoByUpgrade, differing only in the log text.
    /// </summary>
    public virtual void UpdateInfoByLevelUp(MBInfoCard infoCard, int depth=20, bool showExp=false, eFrameType type=eFrameType.Normal)
    {
        Debug.LogError("set Card");

        SetCard(infoCard, depth, showExp);

        Debug.LogError("set UpdateInfoByLevelUp");

        Set100Buff(true);
    }

    /// <summary>
    /// The new marker wins over the use marker: when bNew is true, the use marker is hidden
    /// regardless of bUse.
    /// </summary>
    public void SetNewAndUseTag(bool bNew, bool bUse = false)
    {
        SetNewTag(bNew);

        if (bNew)
        {
            SetUseTag(false);
        }
        else
        {
            SetUseTag(bUse);
        }
    }

    void SetUseTag(bool bActive)
    {
        if (null != m_goUse)
            m_goUse.SetActive(bActive);
    }

	/// <summary>
	/// Ends the exp-gain sequence early. It stops every coroutine on this component, hides the "+N"
	/// label, rewinds and disables the frame Animator, stops the arrow, clears both flags, resets
	/// the gauge background scale and hides the glow. m_animator must exist.
	/// </summary>
	public void StopExpAddAnimation()
	{
        StopAllCoroutines();

        if (m_lbCardMixTotalAdd != null)
            m_lbCardMixTotalAdd.enabled = false;

        m_animator.enabled = false;
        m_animator.playbackTime = 0f;

        if (null != m_animArrowIcon)
            m_animArrowIcon.Stop();

        m_bUpdateAble = false;
        m_bExpProgressBarActionStop = true;

        if (m_objExpBg != null)
            m_objExpBg.transform.localScale = Vector3.one;

        if (m_objCardGlow != null)
            m_objCardGlow.SetActive(false);


        // Turning the object off and on makes Unity run OnDisable and OnEnable on each of its
        // components, so they restart from the state left after the interrupted animation.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Applies the gray look or removes it; with bGray false it repaints the grade colours from
    /// CardColor, so it also acts as an undo. The grade is chosen the same way as in SetFrameImage.
    /// Graying also turns the buff off through Set100Buff(false), and un-graying does not turn it
    /// back on.
    /// </summary>
    public void SetGrayScale(bool bGray, bool startGrade = false)
    {
        MB_CARD_GRADE grade;
        grade = startGrade ? m_infoCard.GetCard().m_eStartGrade : m_infoCard.grade;

        m_isGrayScale = bGray;

        // 알파 수치 수정.
        m_sprNation.GrayScale(bGray);
        m_sprNation.alpha = bGray ? 0.27f : 1f;
        m_sprFlagBG.enabled = bGray ? false : true;

        // The gray material is created only when the texture has no material yet, and it is kept
        // for later calls.
        if (null == m_texBuilding.material)
        {
            Shader shader = Shader.Find("Unlit/Transparent Colored (Gray)");
            if (null != shader)
                m_texBuilding.material = new Material(shader);
        }
        float amount = bGray ? 1f : 0f;
        m_texBuilding.material.SetFloat("_EffectAmount", amount);
        m_texBuilding.alpha = bGray ? 0.27f : 1f;
        m_sprBorder.alpha = bGray ? 0.7f : 1f;

        // Grayed cards use fixed sprite names and colours that do not depend on grade.
        m_sprFrame.spriteName = bGray ? "card_frame_7" : m_cardColor.GetMainFrameNameByGrade(grade);
        m_sprFramePatten.color = bGray ? Color.white : (Color)m_cardColor.GetPattenColor(grade);
        m_sprFramePatten.alpha = bGray ? 0f : 0.1f;

        if (m_priceBG != null)
            m_priceBG.color = bGray ? MBUtil.ColorBy256(184, 195, 200, 255) : (Color)m_cardColor.GetPriceBGColorByGrade(grade);

        m_sprGrade.spriteName = bGray ? "card_grade_7" : m_cardColor.GetMedalNameByGrade(grade);

        for (int i = 0; i < 4; ++i)
        {
            m_sprFrameCorner[i].color = bGray ? MBUtil.ColorBy256(215, 225, 230, 255) : (Color)m_cardColor.GetFrameCornerColorByGrade(grade);
        }

        // When grayed, the grade label is dimmed with its outline removed, and the shadow label is
        // hidden entirely.
        m_lbGrade.alpha = bGray ? 0.5f : 1f;
        
        m_lbGrade.effectStyle = bGray ? UILabel.Effect.None : UILabel.Effect.Outline;
        m_lbShadowGrade.enabled = bGray ? false : true;

        if (m_lbLevel != null)
        {
            m_lbLevel.alpha = bGray ? 0.6f : 1f;
        }

        if (m_lbLevel != null)
            m_lbLevel.effectStyle = bGray ? UILabel.Effect.None : UILabel.Effect.Outline;

        if(m_lbPrice != null)
        {
            m_lbPrice.color = bGray ? MBUtil.ColorBy256(195, 205, 210, 255) : Color.white;
        }

        if (bGray)
            Set100Buff(false);
    }

    /// <summary>
    /// Enables the UIPlaySound cached in Init; nothing in this class disables it.
    /// </summary>
    public void AddClickSound()
    {
        m_clickSound.enabled = true;
    }

    /// <summary>
    /// Animates the gauge from startExp to endExp and does nothing unless startExp is below endExp.
    /// It reads the "ExpGauge_ani" clip length from the gauge Animator, or uses 0 when no Animator
    /// or clip is found. It then starts three coroutines: the "+N" label, the looping animations,
    /// and the value stepping that ends the sequence.
    /// </summary>
    public void DoExpProgressBarAction(float startExp, float endExp)
    {
        if(startExp >= endExp)
        {
            return;
        }
        
        m_bExpProgressBarActionStop = false;

        float animTime = 0f;
        if (m_expAddAnim != null)
        {
            // The gauge Animator stays off until co_DoExpProgressBarAnim turns it on in a cycle
            // where m_bUpdateAble is true.
            m_expAddAnim.enabled = false;
            foreach (var clip in m_expAddAnim.runtimeAnimatorController.animationClips)
            {
                if (clip.name.CompareTo("ExpGauge_ani") == 0)
                {
                    animTime = clip.length;
                    break;
                }
            }
        }

        // The added amount is truncated for the label, so 12.7 shows "+12".
        StartCoroutine(co_CardMixTotalAddExpAction((int)(endExp - startExp)));
        StartCoroutine(co_DoExpProgressBarAnim(animTime));
        StartCoroutine(co_DoExpProgressBarValue(startExp, endExp, animTime));
    }

    /// <summary>
    /// Does nothing when the label is missing or the total is zero or less. Otherwise it writes
    /// "+N" and keeps the label hidden for one frame before showing it.
    /// </summary>
    IEnumerator co_CardMixTotalAddExpAction(int TotalAddExp)
    {
        if (m_lbCardMixTotalAdd == null)
            yield break;

        if (m_lbCardMixTotalAdd && TotalAddExp > 0)
        {
            m_lbCardMixTotalAdd.text = "+" + TotalAddExp.ToString();

            m_lbCardMixTotalAdd.enabled = false;
            yield return new WaitForEndOfFrame(); // 룰렛 올라간 다음에 표시하기 위해
            m_lbCardMixTotalAdd.enabled = true;
        }
    }

    /// <summary>
    /// Plays the grade animation on the frame. Then, while the stop flag is false, it waits
    /// animTime seconds between cycles, replays the arrow if it is idle and restarts the gauge clip
    /// from its start when m_bUpdateAble is true. With animTime 0 the yield still waits at least
    /// one frame, so the loop checks once per frame.
    /// </summary>
    IEnumerator co_DoExpProgressBarAnim(float animTime)
    {
        m_animator.enabled = true;
        m_animator.Play("Building_Grade_ani");

        while (!m_bExpProgressBarActionStop)
        {
            if (m_bUpdateAble && m_animArrowIcon != null && !m_animArrowIcon.isPlaying)
            {
                m_animArrowIcon.Play();
            }
            
            if (m_bUpdateAble && m_expAddAnim != null)
            {
                m_expAddAnim.enabled = true;
                m_expAddAnim.Play("ExpGauge_ani", 0, 0f);
            }
            

            yield return new WaitForSeconds(animTime);
        }
    }

    /// <summary>
    /// Moves the gauge at a constant rate and calls SetExpBar every frame. The total time is
    /// min(10, endExp - startExp) clip lengths: adding 40 exp with a 0.5 s clip takes 10 × 0.5 = 5
    /// s, or 8 exp per second, while adding 4 exp takes 4 × 0.5 = 2 s.
    /// </summary>
    IEnumerator co_DoExpProgressBarValue(float startExp, float endExp, float animTime)
    {
        float fAnimMaxCount = 10f;
        float fTotalAddExp = endExp - startExp;
        if (fTotalAddExp < fAnimMaxCount)
            fAnimMaxCount = fTotalAddExp;

        float fAnimCount = fAnimMaxCount;
        float fTotalTime = fAnimCount * animTime;
        float currentExp = startExp;
        float gapExp = 0f;
        while (currentExp < endExp)
        {
            gapExp = fTotalAddExp * Time.deltaTime / fTotalTime;

            currentExp += gapExp;

            // Overshoot is clamped so the final frame shows endExp exactly. The flag set here ends
            // co_DoExpProgressBarAnim at its next check.
            if (currentExp > endExp)
            {
                currentExp = endExp;
                m_bExpProgressBarActionStop = true;
            }


            SetExpBar(currentExp);
            yield return null;
        }
    }
}
