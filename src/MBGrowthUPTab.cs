/*
 * Drives the growth-up panel. UpdateInfo previews a main card's level and gauge before and after
 * feeding the selected sub cards, and StartExpAni plays an experience gain as a coroutine. The
 * animation walks a float experience value from start to end. Each frame it recomputes level and
 * in-level progress through the card's experience table, updates the before-gauge and the card
 * frame, and fires callbacks on each level change and at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class MBGrowthUPTab : MonoBehaviour
{
    public UILabel textSubNumber;
    public UILabel textMaxLv;
    public UILabel textUpBeforeLv;
    public UISlider gaugeBefore;
    public UILabel textBeforeGuage;
    public UILabel textAfterLv;
    public UISlider guageAfter;
    public UILabel textAfterGage;
    public MBCardFrame cardFrame;
    public float m_fExpUpSpeed = 1.5f;

    public void StartExpAni(MBInfoCard srcInfo, int expFrom, int expTo, System.Action onLvup = null, System.Action onEnd = null) {
        StartCoroutine(ExpAni(srcInfo, expFrom, expTo, onLvup, onEnd));
    }
    /// <summary>
    /// Waits one frame, then loops until the value reaches expTo; if expFrom exceeds expTo the loop
    /// is skipped and onEnd runs right after that frame.
    /// </summary>
    IEnumerator ExpAni(MBInfoCard srcInfo, int expFrom, int expTo, System.Action onLvup, System.Action onEnd = null) {
        int lvFrom = srcInfo.GetCard().GetExpData().GetLevel(expFrom);

        yield return null;

        float curExp = expFrom;
        int exLv = lvFrom;

        while (curExp <= expTo) {
            int curLv = srcInfo.GetCard().GetExpData().GetLevel((int)curExp);
            // Progress inside the current level is the experience above the level's start, divided
            // by the amount needed for the next level; it becomes 0 when no more is needed.
            float displayExp = (curExp - (float)srcInfo.GetCard().GetExpData().GetExp(curLv));
            int displayExpMax = srcInfo.GetCard().GetExpData().GetExpToNext(curLv);
            
            if (displayExpMax > 0)
                gaugeBefore.value = displayExp / (float)displayExpMax;
            else
                gaugeBefore.value = 0.0f;

            textBeforeGuage.text = ((int)(gaugeBefore.value * 100f)).ToString() + "%";

            // Each step is delta time × (level size + extra) × m_fExpUpSpeed, so a level of size 4
            // or more takes about 1/m_fExpUpSpeed seconds (0.67 s at 1.5). The extra, 1 − size/4
            // floored at 0, keeps tiny levels moving; e.g. size 0 still advances at 1 × speed per
            // second.
            float lowLVAcc = 1f - displayExpMax * 0.25f;
            if(lowLVAcc < 0) {
                lowLVAcc = 0;
            }
            // exLv starts at the starting level, so onLvup fires once per level crossed and not on
            // the first frame; labels show the zero-based level plus one.
            if(exLv != curLv) {
                exLv = curLv;
                textUpBeforeLv.text =  "LV." + (curLv + 1).ToString();
                if(onLvup != null) {
                    onLvup();
                }
            }

            // The clamp below lands the last step exactly on expTo, so the loop draws the final
            // state once more before this break.
            if(curExp >= expTo) {
                break;
            }
            curExp += Time.deltaTime * (displayExpMax + lowLVAcc) * m_fExpUpSpeed;

            if(curExp > expTo) {
                curExp = expTo;
            }
            // Copies this frame's progress and level onto the card frame's binder, child 10 for
            // the bar and child 4 for the level text.
            if(cardFrame != null && cardFrame.obj_bdCardFrame != null) {
                var binder = cardFrame.obj_bdCardFrame.GetComponent<MBUIBinder>();
                binder.GetUI<MBProgressBar>(10).value = displayExpMax > 0 ? displayExp / (float)displayExpMax : 0.0f;
                binder.GetUI<UILabel>(4).text = (curLv + 1).ToString();
            }
            
            yield return null;
        }
        if(onEnd != null) {
            onEnd();
        }
    }

    public void UpdateInfo(MBInfoCard mainCard, List<MBInfoCard> subCards)
    {
        // The counter shows sub cards out of 6; with no main card, all labels and gauges are
        // cleared.
        textSubNumber.text = subCards.Count.ToString() + "/" + 6.ToString();

        if (mainCard == null)
        {
            textMaxLv.text = null;
            textBeforeGuage.text = "0%";
            textUpBeforeLv.text = null;
            gaugeBefore.value = 0.0f;

            textAfterGage.text = "0%";
            textAfterLv.text = null;
            guageAfter.value = 0.0f;
        }
        else
        {
            MBInfoCard info = mainCard;
            float expToNextLv = info.GetExpToNextLv();
            float expCurrent = info.m_nExp - info.GetExpCurentLv();
            float gauge = 0.0f;

            // A level with no experience to next shows a full gauge; otherwise the ratio is
            // clamped to 0–1, e.g. 30 of 120 gives 0.25 and '25%'.
            if (expToNextLv == 0.0f)
                gauge = 1.0f;
            else
                gauge = Mathf.Max(0.0f, Mathf.Min(1.0f, expCurrent / expToNextLv));

            textMaxLv.text = info.GetCard().m_nLvMax.ToString();
            textBeforeGuage.text = ((int)(gauge * 100.0f)).ToString() + "%";
            textUpBeforeLv.text = "LV." + (info.m_nLevel + 1).ToString();
            gaugeBefore.value = gauge;

            if (subCards.Count > 0)
            {
                // After-values add the experience the sub cards grant and look the level up again,
                // so one feed can jump several levels; with no sub cards, the after side copies
                // the before side.
                int nExpAfter = info.m_nExp + info.GetGrowthUPExp(subCards);
                int nLevelAfter = info.GetCard().GetExpData().GetLevel(nExpAfter);

                expToNextLv = info.GetCard().GetExpData().GetExpToNext(nLevelAfter);
                expCurrent = nExpAfter - info.GetCard().GetExpData().GetExp(nLevelAfter);

                if (expToNextLv == 0.0f)
                    gauge = 1.0f;
                else
                    gauge = Mathf.Max(0.0f, Mathf.Min(1.0f, expCurrent / expToNextLv));

                textAfterGage.text = ((int)(gauge * 100.0f)).ToString() + "%";
                textAfterLv.text = "LV." + (nLevelAfter + 1).ToString();
                guageAfter.value = gauge;
            }
            else
            {
                textAfterGage.text = ((int)(gauge * 100.0f)).ToString() + "%";
                textAfterLv.text = "LV." + (info.m_nLevel + 1).ToString();
                guageAfter.value = gauge;
            }
        }
    }
}
