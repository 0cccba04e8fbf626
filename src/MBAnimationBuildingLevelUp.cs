/*
 * Runs a building level-up animation on a card info popup. `Begin` attaches this component to the
 * popup's object and starts `Play` as a coroutine on the popup. `Play` clears the level-up tag
 * state and hands the animation over to `MBUtil.PlayBuildingLevelUp` with the experience range. A
 * click while skipping is allowed calls `Stop`, which halts the progress tweens, hides the price
 * panel and redraws the card. Both end paths pass through `OnPlayFinish`, which drops the popup
 * reference and raises `onPlayFinished`, and `WaitForPlay` lets callers yield until then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[RequireComponent(typeof(MBCardInfoPopupAdded))]
public class MBAnimationBuildingLevelUp : MonoBehaviour
{
    #region Delegates.
    /// <summary>
    /// 연출이 종료되었을 때 호출되는 이벤트.
    /// </summary>
    public Action onPlayFinished;
    #endregion

    #region Fields.
    /// <summary>
    /// 연출 중인지 체크하는 변수.
    /// </summary>
    bool isPlay = false;

    /// <summary>
    /// 건물 정보 팝업.
    /// </summary>
    MBCardInfoPopupAdded popup;
    public bool canSkip = true;
    #endregion

    #region Properties.

    /// <summary>
    /// 연출 중인가.
    /// </summary>
    public bool IsPlay { get { return this.isPlay; } }

    /// <summary>
    /// Read through the popup, so it returns null once `OnPlayFinish` has cleared the popup.
    /// </summary>
    MBInfoCard BuildingInfo
    {
        get
        {
            if (this.popup != null)
                return popup.cardInfo;
            return null;
        }
    }

    /// <summary>
    /// The card's UI binder, used by the level-up animation and by `Stop`.
    /// </summary>
    MBUIBinder Binder
    {
        get
        {
            if (this.popup != null && this.popup.m_objCard != null)
                return this.popup.m_objCard.binder;
            return null;
        }
    }

    #endregion

    #region Methods.

    /// <summary>
    /// 현재 Object로 연출 시작하고자 할 때.
    /// </summary>
    static public MBAnimationBuildingLevelUp Begin(MBCardInfoPopupAdded popup, int expFrom, int expTo, bool isSimpleMode = false,float delay = 0.0f)
    {
        if (popup == null)
            return null;

        var ani = popup.gameObject.GetComponent<MBAnimationBuildingLevelUp>();
        if (ani == null)
            ani = popup.gameObject.AddComponent<MBAnimationBuildingLevelUp>();

        // A run already in progress is neither restarted nor given the new range, but the
        // component is still returned.
        if (ani != null && (ani.IsPlay == false))
            popup.StartCoroutine(ani.Play(popup, expFrom, expTo,isSimpleMode,delay));

        return ani;
    }

    void Update()
    {
        if (canSkip == true && isPlay == true && Input.GetMouseButtonDown(0) == true) 
            Stop();
    }

    /// <summary>
    /// Yields once per frame until either end path clears `isPlay`.
    /// </summary>
    public IEnumerator WaitForPlay()
    {
        while (this.isPlay)
            yield return null;
    }
    /// <summary>
    /// 연출 시작.
    /// </summary>
    public IEnumerator Play(MBCardInfoPopupAdded popup, int expFrom, int expTo, bool isSimpleMode = false,float delay = 0.0f)
    {

        this.isPlay = true;
        this.popup = popup;

        popup.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.none);
        popup.SetLevelUpTag(true, true);
        popup.SetActiveBackground(false);


        // The level-up tag flags are cleared on the popup and on the card info before the
        // animation starts.
        popup.enableLevelUpTagEffect = false;
        this.BuildingInfo.isLVUPTag = false;
        this.BuildingInfo.tagEventQueueLevelUp = false;

		if (popup.m_objLvUPTagEffect != null)
			popup.m_objLvUPTagEffect.SetActive(false);
		if (popup.m_objLvUPArrow != null)
			popup.m_objLvUPArrow.SetActive(false);

        // Started on this component, so `Stop`'s `StopAllCoroutines` halts it.
        yield return StartCoroutine(MBUtil.PlayBuildingLevelUp(this.BuildingInfo, this.Binder, expFrom, expTo, 0.6f, null, null, null, false, false, true,isSimpleMode,delay));

        OnPlayFinish();
    }

    /// <summary>
    /// 연출 강제 종료.
    /// </summary>
    public void Stop()
    {
        if (this.isPlay == true)
        {
            base.StopAllCoroutines();
            MBGlobal.Instance().m_MainFrame.EnableTouch(true);

            // Stops both the experience and the building-parts progress tweens wherever they
            // currently are.
            MBUIBinder.SetEnable<MBTweenProgressBar>(this.Binder, (int)MBCardFrame.PARTS.EXP_PROGRESS, false);
            MBUIBinder.SetEnable<MBTweenProgressBar>(this.Binder, (int)MBCardFrame.PARTS.BUILDING_PARTS_PROGRESS, false);

            var go_levelupPrice = this.Binder.transform.Find("InfoFrame_Large_Price");
            var objLevelupPrice = (go_levelupPrice != null) ? go_levelupPrice.gameObject : null;

            if (objLevelupPrice != null)
                objLevelupPrice.SetActive(false);

            // Redraws the card from its current info, so it shows the end state in one step.
            this.popup.m_objCard.SetCard(this.popup.cardInfo, false);

            OnPlayFinish();
        }
    }

    /// <summary>
    /// 연출 종료 처리.
    /// </summary>
    void OnPlayFinish()
    {
        // The popup reference is dropped here, so `BuildingInfo` and `Binder` return null until
        // the next `Play`.
        this.popup = null;
        this.isPlay = false;

        if (this.onPlayFinished != null)
            this.onPlayFinished();
    }
    #endregion
}
