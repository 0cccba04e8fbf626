/*
 * Animates a character card moving from an earlier data snapshot to a new one. It first shows the
 * earlier stats with the new main info, swaps in the new 3D card and level, and fills the
 * experience bar one level at a time with a level-up effect at each crossing. It then applies the
 * before/after stat comparison and raises `onFinished`. Callers start `Play` as a coroutine, and
 * the component needs a `CharecterCardInfo` on the same object, found in `Awake`. A click while
 * skipping is allowed calls `Stop`, which cancels the coroutines and applies the end display
 * directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class MBAniCharacterLevelUp : MonoBehaviour
{
    #region Delegates.

    /// <summary>
    /// 연출이 종료되었을 때 호출되는 이벤트.
    /// </summary>
    public Action onFinished;
    #endregion

    #region Fields.
    /// <summary>
    /// Cached in `Awake`; when it is missing, `Play` does nothing.
    /// </summary>
    CharecterCardInfo characterCardInfo;
    /// <summary>
    /// Both snapshots are kept so `Stop` can draw the end state; `Stop` sets them back to null.
    /// </summary>
    MBInfoCharacterData infoCharacterData;
    MBInfoCharacterData infoCharacterDataBefore;

    /// <summary>
    /// 연출 중인지 체크하는 변수.
    /// </summary>
    bool isPlay = false;

    /// <summary>
    /// When true, a left mouse click during playback skips to the end through `Stop`.
    /// </summary>
    public bool canSkip = true;
    #endregion

    #region Properties.

    /// <summary>
    /// 연출 중인가.
    /// </summary>
    public bool IsPlay { get { return this.isPlay; } }
    #endregion

    #region Methods.
    private void Awake()
    {
        this.characterCardInfo = GetComponent<CharecterCardInfo>();
    }

    void Update()
    {
        if (canSkip == true && this.isPlay == true && Input.GetMouseButtonDown(0) == true)
            Stop();
    }
    /// <summary>
    /// 연출 시작.
    /// </summary>
    public IEnumerator Play(MBInfoCharacterData infoCharacterData, MBInfoCharacterData infoCharacterDataBefore, float delay = 0.0f)
    {
        // Ends without raising `onFinished`, and `isPlay` stays false.
        if (this.characterCardInfo == null)
            yield break;

        this.isPlay = true;

        this.infoCharacterData = infoCharacterData;
        this.infoCharacterDataBefore = infoCharacterDataBefore;
        // The earlier stats are drawn with the new main info and text, so only the bar, level and
        // stats change visibly later.
        this.characterCardInfo.ApplyStatusV2(infoCharacterDataBefore, MB_CHARACTER_STAT.NULL);
        this.characterCardInfo.ApplyMainInfoData(infoCharacterData);
        this.characterCardInfo.SetInfoText(infoCharacterData);
        yield return new WaitForSeconds(delay);

        // 레벨업 카드 변경.
        if (this.characterCardInfo != null)
        {
            // Replaces the card's 3D model with the one for the new data.
            this.characterCardInfo.m_CardFrame.SetCardCharacter3D(infoCharacterData);

            if (this.characterCardInfo.m_CardFrame.obj_bdCardFrame != null)
            {
                // The camera is searched under the card frame's child named "3D".
                Transform camera3dObj = this.characterCardInfo.m_CardFrame.obj_bdCardFrame.transform.Find("3D");

                if (camera3dObj != null)
                {
                    Camera cam = camera3dObj.GetComponentInChildren<Camera>();
                    if (cam != null)
                    {
                        // A higher depth makes this camera render after cameras with lower depth.
                        cam.depth = 30.1f;
                    }
                }
                // Sends the new level to the card's 3D component when it has one.
                if (this.characterCardInfo.m_CardFrame && this.characterCardInfo.m_CardFrame.obj_bdCardFrame && this.characterCardInfo.m_CardFrame.obj_bdCardFrame.GetComponent<MBCharacterCard3D>())
                {
                    this.characterCardInfo.m_CardFrame.obj_bdCardFrame.GetComponent<MBCharacterCard3D>().ChangeLv(infoCharacterData.m_nLevel);
                }
            }
        }
        // 경험치를 조금씩 증가 시키면서 연출한다.
        yield return StartCoroutine(PlayLevelUp(infoCharacterDataBefore.m_nExp, infoCharacterData.m_nExp));
        // 스탯 변경.
        yield return StartCoroutine(PlayStats());

        // Reached only when nothing was skipped, since `Stop` cancels this coroutine.
        this.isPlay = false;

        if (this.onFinished != null)
            this.onFinished();
    }

    /// <summary>
    /// 연출 강제 종료.
    /// </summary>
    public void Stop()
    {
        if (this.isPlay == true)
        {
            StopAllCoroutines();

            // 애니메이션이 재생되고 있는 놈들을 모두 꺼 버린다.
            var progress = this.characterCardInfo.m_ExpProgressBar != null ? this.characterCardInfo.m_ExpProgressBar.GetComponent<MBTweenProgressBar>() : null;
            // Disabling the tween freezes the progress bar where it was when the skip happened.
            if (progress != null)
                progress.enabled = false;

            // Repeats `Play`'s setup steps and then the stat comparison that `PlayStats` would
            // have applied.
            this.characterCardInfo.ApplyStatusV2(infoCharacterDataBefore, MB_CHARACTER_STAT.NULL);
            this.characterCardInfo.ApplyMainInfoData(infoCharacterData);
            this.characterCardInfo.SetInfoText(infoCharacterData);
            this.characterCardInfo.ApplyStatus(infoCharacterDataBefore, infoCharacterData,true);

            this.isPlay = false;

            if (this.onFinished != null)
                this.onFinished();
        }
        // Runs even when nothing is playing, so touch is always re-enabled and the snapshots
        // always cleared.
        MBGlobal.Instance().m_MainFrame.EnableTouch(true);
        this.infoCharacterData = null;
        this.infoCharacterDataBefore = null;
    }

    /// <summary>
    /// 레벨업 연출.
    /// </summary>
    IEnumerator PlayLevelUp(int expFrom, int expTo)
    {
        // Needs the new snapshot for its level table, and `Stop` may already have cleared it.
        if (this.infoCharacterData == null)
            yield break;

        MBTweenSlider tweenSliderExp = null;
        // The slider tween is used when both exist; the progress bar is animated only when there
        // is no slider tween.
        if (this.characterCardInfo.m_ExpSlider != null)
            tweenSliderExp = this.characterCardInfo.m_ExpSlider.GetComponent<MBTweenSlider>();

        MBTweenProgressBar tweenProgressExp = null;
        if (this.characterCardInfo.m_ExpProgressBar != null)
            tweenProgressExp = this.characterCardInfo.m_ExpProgressBar.GetComponent<MBTweenProgressBar>();

        // Both levels come from the new data's level table, so the whole range is measured on the
        // same curve.
        var levelFrom = this.infoCharacterData.GetCharacterData().GetLVData().GetLevel(expFrom);
        var levelTo = this.infoCharacterData.GetCharacterData().GetLVData().GetLevel(expTo);
        var levelCurrent = levelFrom;

        this.characterCardInfo.SetLevel(levelCurrent);

        // Each pass fills one level's bar. Levels below the target go from the current fill to
        // full, and the target level goes from start to end fill. For example, with 100 experience
        // per level, going from 150 to 320 fills 0.5→1, then 0→1, then 0→0.2. Only the first pass
        // keeps its start offset, because expFrom is moved to the start of each following level.
        while (levelCurrent <= levelTo)
        {
            // Experience is made relative to the start of the current level, and `expCurrentMax`
            // is that level's span.
            var expCurrentFrom = expFrom - this.infoCharacterData.GetCharacterData().GetLVData().GetExp(levelCurrent);
            var expCurrentTo = expTo - this.infoCharacterData.GetCharacterData().GetLVData().GetExp(levelCurrent);
            var expCurrentMax = this.infoCharacterData.GetCharacterData().GetLVData().GetExpToNext(levelCurrent);

            var sliderFrom = 0.0f;
            var sliderTo = 1.0f;
            // 현재 레벨이 타겟 레벨에 도달했다면.
            if (levelCurrent == levelTo)
            {
                sliderFrom = ((float)expCurrentFrom / (float)expCurrentMax);
                sliderTo = ((float)expCurrentTo / (float)expCurrentMax);
            }
            // 현재 레벨이 타겟 레벨에 도달 하기 전이라면.
            else if (levelCurrent < levelTo)
            {
                sliderFrom = ((float)expCurrentFrom / (float)expCurrentMax);
                sliderTo = 1.0f;
            }

            // Slider로 연출.
            if (tweenSliderExp != null)
            {
                #region slider.                
                // Value and factor are reset so every pass animates from `sliderFrom` to
                // `sliderTo`.
                tweenSliderExp.from = sliderFrom;
                tweenSliderExp.to = sliderTo;
                tweenSliderExp.value = 0.0f;
                tweenSliderExp.tweenFactor = 0.0f;

                if (!tweenSliderExp.enabled)
                    tweenSliderExp.enabled = true;

                var playTweenSliderExp = true;
                var onFinishedTweenSliderExp = new EventDelegate.Callback(() => { playTweenSliderExp = false; });
                // `EventDelegate.Set` replaces earlier handlers, so only this pass's flag gets
                // cleared when the tween finishes.
                EventDelegate.Set(tweenSliderExp.onFinished, onFinishedTweenSliderExp);

                tweenSliderExp.PlayForward();

                // Waits frame by frame until the finish handler clears the flag.
                while (playTweenSliderExp)
                    yield return null;

                #endregion
            }
            // Progress로 연출.
            else if (tweenProgressExp != null)
            {
                #region Progress.
                tweenProgressExp.from = sliderFrom;
                tweenProgressExp.to = sliderTo;
                tweenProgressExp.value = 0.0f;
                tweenProgressExp.tweenFactor = 0.0f;

                if (!tweenProgressExp.enabled)
                    tweenProgressExp.enabled = true;

                var playtweenProgressExp = true;
                var onFinishedtweenProgressExp = new EventDelegate.Callback(() => { playtweenProgressExp = false; });
                EventDelegate.Set(tweenProgressExp.onFinished, onFinishedtweenProgressExp);

                tweenProgressExp.PlayForward();

                while (playtweenProgressExp)
                {
                    // The text follows the bar each frame: a value of 0.5 with a span of 200 shows
                    // 100 of 200.
                    this.characterCardInfo.UpdateExpText((int)(tweenProgressExp.value * expCurrentMax), expCurrentMax);
                    yield return null;
                }

                // One last update after the tween ends, so the text shows the end value.
                this.characterCardInfo.UpdateExpText((int)(tweenProgressExp.value * expCurrentMax), expCurrentMax);

                #endregion
            }

            // 현재가 타겟 레벨이 아니라면.
            if (levelCurrent < levelTo)
            {
                // 레벨업 되었을 때.
                // 1. 레벨 숫자 표시.
                this.characterCardInfo.SetLevel(levelCurrent + 1);
                expFrom = this.infoCharacterData.GetCharacterData().GetLVData().GetExp(levelCurrent + 1);

                // 2. 레벨 업 연출 표시.
                yield return StartCoroutine(PlayLevelUpEffect(this.characterCardInfo.m_CardFrame.transform));
            }

            // Advancing past `levelTo` ends the loop after the target level's pass.
            levelCurrent++;
        }

    }

    /// <summary>
    /// 스탯 연출.
    /// </summary>
    IEnumerator PlayStats(float delay = 0.0f)
    {
        yield return new WaitForSeconds(delay);

        if (this.characterCardInfo != null)
        {
            // Compares the earlier and new snapshots on the card.
            this.characterCardInfo.ApplyStatus(infoCharacterDataBefore, this.infoCharacterData, true);
        }
    }
    /// <summary>
    /// 레벨업 연출.
    /// </summary>
    IEnumerator PlayLevelUpEffect(Transform parent, float delay = 0.0f)
    {
        // With no parent there is no sound, no effect and no wait.
        if (parent == null)
            yield break;

        yield return new WaitForSeconds(delay);

        MBSoundManager.Instance().PlayOneShot("levelup_card", 1f);
        string prefabName = MBResConst.UI_COMMON_PATH + "LVUPComplete_Character";
        var objEffect = MBUtil.LoadPrefabInitTransform(prefabName, parent.gameObject);
        // The effect and all its children are put on layer 29.
        MBUtil.SetLayerIncludeChild(objEffect, 29);
        // Holds each level-up crossing for 0.8 s before the next level fills.
        yield return new WaitForSeconds(0.8f);
    }
    #endregion
}
