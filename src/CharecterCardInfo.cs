/*
 * Drives a character card panel: experience bars, level label, 3D card level, stat description
 * text, and the name, nation, grade and passage labels. ApplyMainInfoData sets the bars and level
 * at once from a character's stored experience, and can preview added experience on the expect
 * bars. StartExpAni hides the expect bars and starts the ExpAni coroutine, which walks experience
 * upward frame by frame and updates the same bars, label and card level as levels are crossed.
 * SetInfoText and ApplyStatus fill the text parts independently. Awake runs before ApplyStatus,
 * because it captures the passage label's original text as the format template.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CharecterCardInfo : MonoBehaviour
{
    //멤버 변수 
    public float m_fExpUpSpeed = 1.5f;          //경험치 차는 속도

    //경험치바 작업 
    public UILabel              m_Exp;
    public UISlider             m_ExpSlider;
    public UISlider             m_ExpExpectSlider;
    public MBProgressBar        m_ExpProgressBar;
    public MBProgressBar        m_ExpExpectProgressBar;
    public UILabel              m_labelLevelInfo;

    public List<MBDiceStatusBar> m_StatSlider = new List<MBDiceStatusBar>();

    public MBCharacterCard3D    m_EquippedCard = null;
    public MBCardFrame          m_CardFrame;
    public GameObject           m_Effect = null;

    public UILabel              m_infoText = null;
    public UILabel              m_infoTextLarge = null;
    public UIScrollView         m_infoScroll = null;
    public UIScrollView         m_infoScrollLarge = null;

    public GameObject           objDescriptionRoot;
    public GameObject           objLargeDescriptionRoot;
    public GameObject           m_objRootLevelUpEffect;
    public GameObject           m_objLevelMax;

    public GameObject           objMapPlayer2;
    public GameObject           objMapPlayer3;
    public GameObject           objMapPlayer4;
    public UIGrid               gridMapPlayer;

    public GameObject           objEquipButton;

    public UISprite             m_sprNation;
    public UILabel              m_lbName;
    public UILabel              m_lbPassage;
    /// <summary>
    /// Format template copied from m_lbPassage in Awake; ApplyStatus fills {0} with the nation name
    /// and {1} with the passage stat, so the label can be reformatted any number of times.
    /// </summary>
    string passageLabel;

    public UILabel              m_lbGrade;
    public UISprite             m_sprGrade;

    const int GAUGE_MAX = 50;

    //멤버 함수 
    void Awake()
    {
        if (m_lbPassage != null)
            passageLabel = m_lbPassage.text;
    }

    /// <summary>
    /// Hides the expected-gain bars so only the animated bars show, then runs ExpAni. onLvup
    /// receives each newly reached level, and onEnd fires after expTo has been displayed. Each call
    /// starts its own coroutine.
    /// </summary>
    public void StartExpAni(MBInfoCharacterData srcInfoChar, int expFrom, int expTo, System.Action<int> onLvup = null, System.Action onEnd = null)
    {
        if (m_ExpExpectSlider != null)
            m_ExpExpectSlider.gameObject.SetActive(false);

        if(m_ExpExpectProgressBar != null)
            m_ExpExpectProgressBar.gameObject.SetActive(false);

        StartCoroutine(ExpAni(srcInfoChar, expFrom, expTo, onLvup, onEnd));
    }

    IEnumerator ExpAni(MBInfoCharacterData srcInfoChar, int expFrom, int expTo, System.Action<int> onLvup, System.Action onEnd = null)
    {
        // lvFrom seeds exLv so that onLvup fires only when the animation moves into a different
        // level, not for the starting level.
        int lvFrom = srcInfoChar.GetCharacterData().GetLVData().GetLevel(expFrom);

		yield return null;

        float curExp = expFrom;

        int exLv = lvFrom;

        // If expFrom is above expTo the loop never runs and only onEnd fires. The break near the
        // end of each pass makes sure the frame with curExp equal to expTo is drawn before
        // leaving.
        while (curExp <= expTo)
        {

            int curLv = srcInfoChar.GetCharacterData().GetLVData().GetLevel((int)curExp);

            // Subtracting GetExp(curLv) gives progress inside the current level, and displayExpMax
            // is that level's span, so the bar restarts from zero after each level-up.
            float displayExp = curExp - srcInfoChar.GetCharacterData().GetLVData().GetExp(curLv);
            int displayExpMax = srcInfoChar.GetCharacterData().GetLVData().GetExpToNext(curLv);

            // Adds a small floor to the fill rate for levels with tiny spans: displayExpMax 2
            // gives 1 - 0.5 = 0.5, so the rate is (2 + 0.5) * 1.5 = 3.75 exp per second; from
            // displayExpMax 4 upward it clamps to 0.
            float lowLVAcc = 1.0f - (displayExpMax * 0.25f);
            if (lowLVAcc < 0.0f)
                lowLVAcc = 0.0f;

            if (m_Exp != null)
            {
                UpdateExpText((int)displayExp, displayExpMax);
            }

            // A zero span shows a full bar instead of dividing by zero.
            if (displayExpMax > 0)
            {
                if (m_ExpSlider != null)
                    m_ExpSlider.value = (displayExp) / (displayExpMax);

                if (m_ExpProgressBar != null)
                    m_ExpProgressBar.value = (displayExp) / (displayExpMax);
            }
            else
            {
                if (m_ExpSlider != null)
                    m_ExpSlider.value = 1.0f;

                if (m_ExpProgressBar != null)
                    m_ExpProgressBar.value = 1.0f;
            }

            // If several levels are crossed in one frame, this runs once and onLvup receives only
            // the latest level.
            if (exLv != curLv)
            {
                exLv = curLv;

                if (m_CardFrame && m_CardFrame.obj_bdCardFrame && m_CardFrame.obj_bdCardFrame.GetComponent<MBCharacterCard3D>())
                {
                    m_CardFrame.obj_bdCardFrame.GetComponent<MBCharacterCard3D>().ChangeLv(curLv);
                }

                //현재 LV 표시
                if (m_labelLevelInfo != null)
                {
                    if(srcInfoChar != null)
                        m_labelLevelInfo.text = String.Format(MBText.character_level_info_before, (curLv + 1), srcInfoChar.GetCharacterData().m_nMaxLV.ToString());
                    else
                        m_labelLevelInfo.text = string.Empty;
                }

                if (onLvup != null)
                {
                    onLvup(curLv);
                }

            }

            // Checked after drawing so the final value is shown; placed before the updates, the
            // loop would end without displaying expTo.
            if (curExp >= expTo)
                break;

            // The rate scales with the level span, so each level fills in about the same time:
            // span 100 gives lowLVAcc 0 and 100 * 1.5 = 150 exp per second, about 0.67 s per
            // level.
            curExp += Time.deltaTime * (displayExpMax + lowLVAcc) * m_fExpUpSpeed;

            // Clamping makes the last pass land exactly on expTo so that the break above triggers.
            if (curExp > expTo)
                curExp = expTo;

            yield return null;
        }

        if (onEnd != null)
            onEnd();
    }

    /// <summary>
    /// Sets the panel immediately, without animation. An iExpectAddExp above zero previews the
    /// coming gain on the expect bars; zero or less hides them. Nothing happens when m_CardFrame is
    /// missing. A null character clears the level label and hides every bar and the level-max
    /// marker.
    /// </summary>
    public void ApplyMainInfoData(MBInfoCharacterData srcInfoChar, int iExpectAddExp = 0)
    {
        if (m_CardFrame == null)
        {
            return;
        }

        // Called before the null check, so a null character is also passed on to the card frame.
        m_CardFrame.SetCardCharacter3D(srcInfoChar);

        if(srcInfoChar != null)
        {
            if (m_CardFrame.obj_bdCardFrame != null && m_CardFrame.obj_bdCardFrame.GetComponent<MBCharacterCard3D>())
            {
                m_CardFrame.obj_bdCardFrame.GetComponent<MBCharacterCard3D>().ChangeLv(srcInfoChar.m_nLevel);
            }

            if (m_objLevelMax != null)
            {
                m_objLevelMax.SetActive(srcInfoChar.IsLevelMax);
            }
        }


        if (m_labelLevelInfo != null)
        {
            if (srcInfoChar != null)
                m_labelLevelInfo.text = String.Format(MBText.character_level_info_before, srcInfoChar.m_nLevel + 1, srcInfoChar.GetCharacterData().m_nMaxLV.ToString());
            else
                m_labelLevelInfo.text = string.Empty;
        }

        if (srcInfoChar == null)
        {
            if (m_ExpSlider)
                m_ExpSlider.gameObject.SetActive(false);

            if(m_ExpProgressBar)
                m_ExpProgressBar.gameObject.SetActive(false);

            if (m_ExpExpectSlider)
                m_ExpExpectSlider.gameObject.SetActive(false);

            if (m_ExpExpectProgressBar)
                m_ExpExpectProgressBar.gameObject.SetActive(false);

            if (m_objLevelMax)
            {
                m_objLevelMax.gameObject.SetActive(false);
            }

            return;
        }

        if (m_ExpSlider)
            m_ExpSlider.gameObject.SetActive(true);

        if (m_ExpProgressBar)
            m_ExpProgressBar.gameObject.SetActive(true);

        if (m_ExpExpectSlider)
            m_ExpExpectSlider.gameObject.SetActive(true);

        if (m_ExpExpectProgressBar)
            m_ExpExpectProgressBar.gameObject.SetActive(true);

        int expmax = srcInfoChar.GetExpToNextLv();
        // Progress inside the current level: m_nExp 250 with the level starting at 200 gives 50.
        int curExp = srcInfoChar.m_nExp - srcInfoChar.GetExpCurentLv();


        if (m_Exp != null )
        {
            UpdateExpText(curExp, expmax);
            // The experience text is hidden at maximum level, while the bars stay visible.
            m_Exp.gameObject.SetActive(srcInfoChar.IsLevelMax == false);
        }

        if (expmax > 0)
        {
            if (m_ExpSlider != null)
                m_ExpSlider.value = (float)(curExp) / (float)(expmax);

            if (m_ExpProgressBar != null)
                m_ExpProgressBar.value = (float)(curExp) / (float)(expmax);
        }
        else
        {
            if (m_ExpSlider != null)
                m_ExpSlider.value = 1.0f;

            if (m_ExpProgressBar != null)
                m_ExpProgressBar.value = 1.0f;
        }

        if (m_ExpExpectSlider != null)
        {
            // The preview fraction is capped at 1, so a gain past the next level fills the bar
            // without overflowing: level start 200, m_nExp 250, gain 80, span 100 gives (330 -
            // 200) / 100 = 1.3, shown as 1.
            if (iExpectAddExp > 0)
            {
                int nextExp = (srcInfoChar.m_nExp + iExpectAddExp) - srcInfoChar.GetExpCurentLv();
                float fPercent = (float)(nextExp) / (float)(expmax);

                if (fPercent > 1.0f)
                    fPercent = 1.0f;

                m_ExpExpectSlider.gameObject.SetActive(true);
                m_ExpExpectSlider.value = fPercent;
            }
            else
            {
                // With no gain to preview, the bar is hidden but still receives the current
                // fraction, matching the main bar.
                m_ExpExpectSlider.gameObject.SetActive(false);
                m_ExpExpectSlider.value = (float)(curExp) / (float)(expmax);
            }
        }

        // Progress-bar counterpart of the slider preview above, using the same calculation.
        if (m_ExpExpectProgressBar != null)
        {
            if (iExpectAddExp > 0)
            {
                int nextExp = (srcInfoChar.m_nExp + iExpectAddExp) - srcInfoChar.GetExpCurentLv();
                float fPercent = (float)(nextExp) / (float)(expmax);

                if (fPercent > 1.0f)
                    fPercent = 1.0f;

                m_ExpExpectProgressBar.gameObject.SetActive(true);
                m_ExpExpectProgressBar.value = fPercent;
            }
            else
            {
                m_ExpExpectProgressBar.gameObject.SetActive(false);
                m_ExpExpectProgressBar.value = (float)(curExp) / (float)(expmax);
            }
        }

        if (m_CardFrame && m_CardFrame.obj_bdCardFrame && m_CardFrame.obj_bdCardFrame.GetComponent<MBCharacterCard3D>())
        {
            m_CardFrame.obj_bdCardFrame.GetComponent<MBCharacterCard3D>().ChangeLv(srcInfoChar.m_nLevel);
        }
    }

    /// <summary>
    /// Needs both m_infoText and m_infoScroll; the large text and scroll view are optional mirrors.
    /// A null character clears the text.
    /// </summary>
    public void SetInfoText(MBInfoCharacterData TargetData)
    {
        if (m_infoText == null || m_infoScroll == null)
            return;

        if(TargetData == null)
        {
            m_infoText.text = string.Empty;

            if (m_infoTextLarge != null)
                m_infoTextLarge.text = string.Empty;

            m_infoScroll.ResetPosition();

            if (m_infoScrollLarge != null)
                m_infoScrollLarge.ResetPosition();

            return;
        }

        string strTemp = string.Empty;

        //스탯 렙업
        for (MB_CHARACTER_STAT i = MB_CHARACTER_STAT.NULL; i < MB_CHARACTER_STAT.MAX; ++i)
        {
            int value = TargetData.GetStat(i);
            if (value > 0)
            {
                strTemp += ((string.Format(MBStatData.GetStatData(i).info, value))) + "\n\n";
            }
        }

        m_infoText.text = strTemp;

        if (m_infoTextLarge != null)
            m_infoTextLarge.text = strTemp;

        // Scroll views are reset after the text changes so they start at the beginning of the new
        // content.
        m_infoScroll.ResetPosition();

        if (m_infoScrollLarge != null)
            m_infoScrollLarge.ResetPosition();

    }

    /// <summary>
    /// Name, nation sprite and grade always come from BaseData. The passage line comes from
    /// TargetData when it is given, otherwise from BaseData. A null BaseData only logs an error and
    /// leaves every label unchanged.
    /// </summary>
    public void ApplyStatus(MBInfoCharacterData BaseData, MBInfoCharacterData TargetData, bool labelAni = true)
    {
        if (BaseData != null)
        {
            if (m_lbName != null)
                m_lbName.text = BaseData.GetCharacterData().m_strName;

            if (m_sprNation != null)
                m_sprNation.spriteName = MBNationData.GetNationSpriteName(BaseData.m_eNation);

            if(m_lbGrade != null)
            {
                m_lbGrade.text = BaseData.GetCharacterData().gradeString;
                // Both the grade text outline color and the background tint are chosen by the
                // character's gradeInt.
                m_lbGrade.effectColor = MBUtil.GetOutGameUIFriendsGradeTextColor(BaseData.GetCharacterData().gradeInt);
            }

            if (m_sprGrade != null)
            {
                m_sprGrade.color = MBUtil.GetOutGameUIFriendsGradeBgColor(BaseData.GetCharacterData().gradeInt);
            }

            int value = 0;

            if (TargetData == null)
            {
                value = BaseData.GetStat(MB_CHARACTER_STAT.INC_NATION_PASSAGE);
                if (m_lbPassage != null)
                    m_lbPassage.text = string.Format(passageLabel, MBNationData.GetNationName(BaseData.m_eNation), value);
            }
            else
            {
                value = TargetData.GetStat(MB_CHARACTER_STAT.INC_NATION_PASSAGE);
                if (m_lbPassage != null)
                    m_lbPassage.text = string.Format(passageLabel, MBNationData.GetNationName(TargetData.m_eNation), value);
            }
        }
        else
        {
            Debug.LogError("### Base Data  = NULL");
        }
    }

    /// <summary>
    /// Shows BaseData's own values, the same as the one-argument overload.
    /// </summary>
    public void ApplyStatusV2(MBInfoCharacterData BaseData, MB_CHARACTER_STAT LastRandomType = MB_CHARACTER_STAT.NULL)
    {
        ApplyStatus(BaseData, null);
    }

    public void ApplyStatus(MBInfoCharacterData BaseData)
    {
        ApplyStatus(BaseData, null);
    }

    /// <summary>
    /// Changes only the 3D card's level; the bars and the level label stay as they are.
    /// </summary>
    public void SetLevel(int level)
    {
        if(m_CardFrame != null && m_CardFrame.obj_bdCardFrame != null)
            if (m_CardFrame.obj_bdCardFrame.GetComponent<MBCharacterCard3D>())
            {
                m_CardFrame.obj_bdCardFrame.GetComponent<MBCharacterCard3D>().ChangeLv(level);
            }
    }

    /// <summary>
    /// ApplyMainInfoData and ExpAni both pass progress within the current level and that level's
    /// span here.
    /// </summary>
    public void UpdateExpText(int value, int max)
    {
        if (m_Exp != null)
            m_Exp.text = MBUtil.GetPerCentByString(value, max);
    }
}
