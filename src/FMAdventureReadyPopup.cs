/*
 * Sets up the adventure preparation popup from an AdventureInfo and hands it to the equip and
 * character sub-controls, with the start button disabled at first. While the Adventure2 tutorial
 * is not complete, a balloon guide steps through indices 1 to 5, and each balloon's close action
 * calls NextTutorial again. The last step destroys the balloon and records the tutorial as done.
 * Starting sends the adventure index and EquipControl's start character index to the server,
 * unless the adventure is no longer listed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class FMAdventureReadyPopup : MBPopupLayer
{
	[Header("AdventureReadyPopup")]
	public UILabel AdventureTitle;

	public UILabel StartBtnTitle;
	public UIButton StartButton;

	public FMAdventureReadyEquipControl EquipControl;
	public FMAdventureReadyCharControl CharControl;

	/// <summary>
	/// Starts as an empty AdventureInfo so Info and OnClickStart have an object before
	/// InitAdventureReady swaps in the caller's instance.
	/// </summary>
	private AdventureInfo m_adventureInfo = new AdventureInfo();
	public AdventureInfo Info { get { return m_adventureInfo; } }

	[Header("Tutorial")]
	private int m_nTutorialIdx = 0;
	private GameObject m_objTutorial = null;
	private FMTutorialGuide m_tutoguide = null;

	/// <summary>
	/// Called once from InitAdventureReady and then from each balloon's close action, so every
	/// dismissal advances exactly one step.
	/// </summary>
	public void NextTutorial()
	{
		m_nTutorialIdx++;
		SetTutorial();
	}

	private void SetTutorial()
	{
		string prefab = "Tutorial_balloon";

		// The balloon prefab is loaded once and reused by every later step. m_tutoguide is
		// assigned only when the load returns an object.
		if (m_objTutorial == null)
		{
			m_objTutorial = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH + prefab, this.gameObject);
			MBUtil.SetLayerIncludeChild(m_objTutorial, (int)MB_LAYERS.UI_MOST_FRONT_CAMERA);
			if (m_objTutorial != null)
			{
				m_tutoguide = m_objTutorial.GetComponent<FMTutorialGuide>();
			}
		}

		Vector3 offset = new Vector3( 100f, 100f, 100f );
		// TailOffset keeps 100 on each axis for every balloon; only offset is replaced per step.
		Vector3 TailOffset = new Vector3( 100f, 100f, 100f );

		Action closeAction = () => { NextTutorial(); };

		List<UnityEngine.GameObject> MaskingObject = new List<UnityEngine.GameObject>();

		switch( m_nTutorialIdx )
		{
			case 1:
				offset = new Vector3( 00f, -55f, 00f );
				m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.RightDown, offset, false, TailOffset, MBText.event_travel_step3_tch, closeAction, true);
				// Only step 1 turns on the guide background and sets its depth; later steps leave
				// these as set here.
				m_tutoguide.SetBg(true);
				m_tutoguide.SetBackgroundDepth((int)MB_DEPTH_SYSTEM.SYSTEM_10 );
					
				break;

			case 2:
				offset = new Vector3(     0f, -55f, 00f );
				m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.RightDown, offset, false, TailOffset, MBText.event_travel_step4_tch, closeAction, true);
				break;
				
			case 3:
				offset = new Vector3(   135f, 104f, 00f );
				m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.RightDown, offset, false, TailOffset, MBText.event_travel_step5_tch, closeAction, true);
				break;
				
			case 4:
				offset = new Vector3(   235f, 104f, 00f );
				m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.Right, offset, false, TailOffset, MBText.event_travel_step6_tch, closeAction, true);
				break;

			case 5:
				if (m_objTutorial != null)
				{
					Destroy( m_objTutorial );
				}

				// Saving with -1 and moving the state to Max ends the tutorial, so
				// OnClickedBackKey falls back to the plain close path.
				MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.Adventure2, -1);
				MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.Max;
				break;
		}
	}

	public void InitAdventureReady(AdventureInfo _stInfo)
	{
		m_adventureInfo = _stInfo;

		AdventureTitle.text = _stInfo.Title;
		SetStartButtonState(false);

		EquipControl.InitReadyEquip(_stInfo);
		CharControl.InitCharacter(_stInfo.BonusInfoRecommendList);

		// The state is set before the first step because OnClickedBackKey checks for Adventure2 to
		// show the quit prompt instead of closing.
		if( false == MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.Adventure2) )
		{
			MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.Adventure2;
			NextTutorial();
		}
	}
	
	public void SetStartButtonState(bool _bEnable)
	{
		StartButton.isEnabled = _bEnable;
		// Enabled gives a blue background (34, 81, 132) and disabled a grey one (85, 85, 85); the
		// label keeps its text and white colour.
		Color32 bgColor = _bEnable ? new Color32(34, 81, 132, 255) : new Color32(85, 85, 85, 255);
		MBUtil.SetTextMultiLabel(StartBtnTitle, StartBtnTitle.text, Color.white, bgColor);
	}

	// 버튼 이벤트
	public void OnClickStart()
	{
		if (m_adventureInfo.IsListExposed() == false)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.adventure_timeout_00, true);
		}
		else
		{
			StartCoroutine(CoAdventureStart());
		}
	}

	public override void OnClickedBackKey()
	{
		if (MBUserInfo.Instance.CurrentTutoState == FM_TUTORIAL_DESCRIPTION.Adventure2)
		{
			// During the tutorial, back offers to quit the application. The prompt is placed at
			// the Event depth with sorting order 12.
			MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.popup_Exit_Title, MBText.popup_Exit);
		
			popup.transform.GetComponent<UIPanel>().depth = (int)MB_DEPTH_POPSCENE.Event;
			popup.transform.GetComponent<UIPanel>().sortingOrder = 12;

			popup.m_onBtn0 = () => { Application.Quit(); };
		}
		else
		{
			OnClickClose();
		}
	}

	public void OnClickClose()
	{
		CloseStart();
	}

	private IEnumerator CoAdventureStart()
	{
		// The request runs on the main frame's coroutine host rather than on this popup, so it is
		// not tied to this popup's lifetime.
		yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestAdventureSet(m_adventureInfo.AdventureIdx, EquipControl.GetStartCharIndex(), null));

		yield break;
	}
}
