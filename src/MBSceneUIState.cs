/*
 * Scene-level UI state that, on a scene change, reverse-plays the tween on each listed disappear
 * object and tells an attached MBUIStateEffectAppear to close. It returns the longest tween
 * duration so the caller knows how long the exit takes. The back key pops the scene through
 * MBSceneManager.
 */
using UnityEngine;
using System.Collections.Generic;
/// ---------------------------------------------
///
/// Panel을 가지는 UI 씬 또는 팝업 모두가 상속받아야 되는 기본 클래스
///
/// ---------------------------------------------
public class MBSceneUIState : MBUIState
{
	[HideInInspector]
	public MB_SCENE m_eScene;

	[Header("[MBSceneUIState]")]
	public UnityEngine.Camera[] m_cameras;

	public List<MBUIDisappear> m_listDisappearObj;
	public UIPanel m_touchBlock;

	bool m_bFindCamera = true;

	void OnDrawGizmos()
	{
		// OnDrawGizmos runs in the editor; the flag limits the child-camera scan to once per
		// instance, so later edits to m_cameras are kept.
		if (m_bFindCamera == true)
		{
			m_cameras = GetComponentsInChildren<UnityEngine.Camera>();
			m_bFindCamera = false;
		}
	}

	

	// Back 버튼 touch or Android back key 처리
	public override void OnClickedBackKey()
	{
		MBSceneManager.Instance().PopScene();
	}

	public virtual bool CanFinishScene()
	{
		return true;
	}

	public virtual float ChangeSceneUiState(MB_SCENE curScene, MB_SCENE nextScene, MB_SCENE_CHANGE_TYPE eType)
	{
		float durationTime = 0;

		foreach (MBUIDisappear obj in m_listDisappearObj)
		{
			if (obj == null)
			{
				continue;
			}

			UITweener tween = obj.GetComponent<UITweener>();
			if (tween != null)
			{
				tween.PlayReverse();
				// Keeps the longest duration: tweens of 0.3 and 0.5 give 0.5, and with no tweens
				// the result stays 0.
				durationTime = Mathf.Max(tween.duration, durationTime);
			}
		}

		if (GetComponent<MBUIStateEffectAppear>() != null)
		{
			GetComponent<MBUIStateEffectAppear>().CloseUIState();
		}

		return durationTime;
	}
}
