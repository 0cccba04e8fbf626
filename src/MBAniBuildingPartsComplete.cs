/*
 * Plays a building-parts completion animation: the parts label counts up from `from` to `to`, one
 * effect prefab spawning per step, then a final completion effect, after which the info popup is
 * rebuilt and `onPlayFinished` is raised. A run starts whenever the component is enabled, or
 * through `Begin`, and `Play` cancels any earlier run first. `isPlay` is shared by the coroutine,
 * `Update` and `Stop`. A left click while skipping is allowed lets `Stop` cancel the coroutines
 * and jump straight to the same end state as a normal finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Guarantees the popup component that `Begin` looks up on the same object when it adds this
/// component.
/// </summary>
[RequireComponent(typeof(MBCardInfoPopupAdded))]
public class MBAniBuildingPartsComplete : MonoBehaviour
{
    #region Consts.

    #region Delegates.
    /// <summary>
    /// 연출이 종료되었을 때 호출되는 이벤트.
    /// </summary>
    public Action onPlayFinished;
    #endregion
    #endregion

    #region Fields.
    /// <summary>
    /// 연출 중인지 체크하는 변수.
    /// </summary>
    bool isPlay = false;

    /// <summary>
    /// 조각 갯수 및 모든 조각 완료 시 오브젝트가 묶여 있는 오브젝트.
    /// </summary>
	public GameObject effectRoot = null;
    /// <summary>
    /// Shown while the count runs and hidden again when it completes or is stopped.
    /// </summary>
    public GameObject partsCountRoot = null;

    /// <summary>
    /// 조각 숫자.
    /// </summary>
    public UILabel partsCountText = null;

    /// <summary>
    /// 최대 조각 숫자.
    /// </summary>
    public UILabel partsMaxCountText = null;

    /// <summary>
    /// 건물 정보.
    /// </summary>
    public MBInfoCard buildingInfo = null;

    /// <summary>
    /// 팝업.
    /// </summary>
    public MBCardInfoPopupAdded popupBuildingInfo = null;

    /// <summary>
    /// When true, a left mouse click during playback ends it at once through `Stop`.
    /// </summary>
    public bool canSkip = true;
    #endregion

    #region Properties.

    /// <summary>
    /// 연출 중인가.
    /// </summary>
    public bool IsPlay { get { return this.isPlay; } }
    #endregion

    #region Variables.

    /// <summary>
    /// 숫자 증가 연출 전체 시간.
    /// </summary>
    public float duration = 1.0f;

    /// <summary>
    /// 시작 딜레이.
    /// </summary>
    public float delay = 0.0f;
    /// <summary>
    /// How long each step's number change waits after that step's effect has spawned.
    /// </summary>
    public float delayCountNumber = 0.0f;
    /// <summary>
    /// Wait before the final completion effect spawns.
    /// </summary>
    public float delayEffectFinal = 0.0f;

    /// <summary>
    /// Shown first; the count loop starts at the value after it.
    /// </summary>
    public int from = 0;

    /// <summary>
    /// Also the divisor of the step interval, not the number of steps: duration 1, from 2, to 4
    /// gives 0.25 s per step, two steps, 0.5 s in total.
    /// </summary>
    public int to = 1;

    /// <summary>
    /// Only tweens on the count label whose `tweenGroup` equals this value are replayed on each
    /// number change.
    /// </summary>
    public int group = 0;
    #endregion

    #region Methods.

    /// <summary>
    /// If `Begin` adds this component to an active object, this first run sees no building info and
    /// ends at the null check, and `Begin`'s own `Play` starts the real run.
    /// </summary>
    void OnEnable()
    {
        Play();
    }

    void Update()
    {
        if (canSkip == true && isPlay == true && Input.GetMouseButtonDown(0) == true)
            Stop();
    }
    /// <summary>
    /// 연출 시작.
    /// </summary>
    public void Play()
    {
        // Cancels a previous run, including its pending number coroutines, so two runs never write
        // the label at the same time.
        StopAllCoroutines();
        StartCoroutine(PlayStart());
    }

    /// <summary>
    /// 연출 강제 종료.
    /// </summary>
    public void Stop()
    {
        // Does nothing outside playback, so a late click or a second call raises no second finish
        // event.
        if (this.isPlay == true)
        {
            StopAllCoroutines();

            if (this.partsCountText != null)
            {
                // Every tween on the label is disabled, whatever its group, so a half-played pulse
                // stops where it is.
                var tweens = this.partsCountText.gameObject.GetComponents<UITweener>();
                foreach (var tween in tweens)
                {
                    tween.enabled = false;
                }
            }

            if (this.partsCountRoot != null)
                this.partsCountRoot.SetActive(false);

            // 팝업의 표기 재정리.
            if (this.popupBuildingInfo != null)
            {
                // Same popup rebuild as at the end of `PlayStart`, so a skip leaves the same view
                // as a full run.
                var popup = this.popupBuildingInfo;
                popup.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.none);
                popup.SetNewTag(false);
                popup.StartPopup(buildingInfo);
                popup.SetSkillInfo();
            }
            // Runs after `StartPopup`, which comes after the earlier call that cleared the tag.
            if (this.popupBuildingInfo != null)
                this.popupBuildingInfo.SetNewTag(true);

            MBGlobal.Instance().m_MainFrame.EnableTouch(true);
            this.isPlay = false;

            if (this.onPlayFinished != null)
                this.onPlayFinished();
        }
    }

    /// <summary>
    /// 연출 시작.
    /// </summary>
    public IEnumerator PlayStart()
    {
        // 건물 정보 없으면.
        if (this.buildingInfo == null)
        {
            // With no building info the finish event still fires, but `isPlay` is never set, so
            // `Update` cannot trigger `Stop`.
            if (this.onPlayFinished != null)
                this.onPlayFinished();

            yield break;
        }

        this.isPlay = true;

        // 팝업의 표기 재정리.
        if (this.popupBuildingInfo != null)
        {
            var popup = this.popupBuildingInfo;
            // Resets the popup for this card and hides the skill and description parts during the
            // count; the finish path calls `StartPopup` and `SetSkillInfo` again.
            popup.StartPopup(this.buildingInfo);
            popup.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.none);
            popup.SetNewPartsTag(false);
            popup.SetNewTag(false);

            if (popup.m_textSkill)
                popup.m_textSkill.gameObject.SetActive(false);
            if (popup.m_gridSkill)
                popup.m_gridSkill.gameObject.SetActive(false);
            if (popup.m_objCardSkillSelector)
                popup.m_objCardSkillSelector.SetActive(false);
            if (popup.m_objDescBg != null)
                popup.m_objDescBg.SetActive(false);
        }

		if (this.partsCountRoot != null)
			this.partsCountRoot.SetActive(true);
        // For example, with `from` 3 and `to` 5 the labels start as "3" and "/5".
        if (this.partsCountText != null)
            this.partsCountText.text = this.from.ToString();

        if (this.partsMaxCountText != null)
            this.partsMaxCountText.text = "/" + this.to.ToString();

        // 시작 딜레인 만큼 모두 보일 때까지 delay.
        yield return new WaitForSeconds(this.delay);

        //이펙트로 부터 숫자 증가를 연출한다.
        var time = this.duration / this.to;
        // With `from` 3 and `to` 5 this runs for 4 and 5, spawning two effects.
        for (var i = this.from + 1; i <= this.to; i++)
        {
            MBUtil.LoadPrefabInitTransform(MBResConst.effects_common + "Puzle_CP_1", this.effectRoot, true, false, true, 1);
            // Runs as its own coroutine, so the label can lag by `delayCountNumber` without
            // holding up the next step.
            StartCoroutine(AniPartsNumber(i, this.delayCountNumber));
            yield return new WaitForSeconds(time);
        }

        // Waits for `delayEffectFinal` and the final effect spawn before the popup is rebuilt.
        yield return StartCoroutine(AniPartsComplete(this.delayEffectFinal));

        // 팝업의 표기 재정리.
        if (this.partsCountRoot != null)
            this.partsCountRoot.SetActive(false);
        if (this.popupBuildingInfo != null)
        {
            var popup = this.popupBuildingInfo;
            popup.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.none);
            popup.SetNewTag(false);
            popup.StartPopup(buildingInfo);
            popup.SetSkillInfo();
        }
        if (this.popupBuildingInfo != null)
            this.popupBuildingInfo.SetNewTag(true);

        this.isPlay = false;

        if (this.onPlayFinished != null)
            this.onPlayFinished();
    }

    /// <summary>
    /// 숫자 연출.
    /// </summary>
    IEnumerator AniPartsNumber(int index, float delay)
    {
        yield return new WaitForSeconds(delay);

        if (this.partsCountText != null)
        {
            this.partsCountText.text = index.ToString();

            var tweens = this.partsCountText.gameObject.GetComponents<UITweener>();
            foreach (var tween in tweens)
            {
                if (tween.tweenGroup == this.group)
                {
                    tween.enabled = true;
                    // Resetting the factor makes each number change replay the tween from its
                    // start.
                    tween.tweenFactor = 0.0f;
                    tween.PlayForward();
                    // The handler removes itself and disables the tween, so each step starts it
                    // fresh.
                    tween.SetOnFinished(() =>
                    {
                        tween.onFinished = null;
                        tween.enabled = false;
                    });
                }
            }
        }
    }

    IEnumerator AniPartsComplete(float delay = 0.0f)
    {
        yield return new WaitForSeconds(delay);
        MBUtil.LoadPrefabInitTransform(MBResConst.effects_common + "/Puzle_CP_2", this.effectRoot, true, false, true, 1);
    }

    /// <summary>
    /// 현재 Object로 연출 시작하고자 할 때.
    /// </summary>
    static public MBAniBuildingPartsComplete Begin(GameObject obj, int from, int to, float duration, MBInfoCard buildingInfo)
    {
        // Returns null, and starts nothing, when the object or the building info is missing.
        if (obj == null)
            return null;

        if (buildingInfo == null)
            return null;

        var ani = obj.GetComponent<MBAniBuildingPartsComplete>();
        if (ani == null)
        {
            // Only a newly added component is wired to the popup here; an existing one keeps
            // whatever popup reference it already has.
            ani = obj.AddComponent<MBAniBuildingPartsComplete>();
            ani.popupBuildingInfo = obj.GetComponent<MBCardInfoPopupAdded>();
        }

        if (ani != null)
        {
            ani.buildingInfo = buildingInfo;
            ani.duration = duration;
            ani.from = from;
            ani.to = to;
            // Restarts playback with the values just assigned.
            ani.Play();
        }

        return ani;
    }

    #endregion
}
