/*
 * Hosts the scrollable list of gold-label collections and the two tutorials shown over it.
 * InitGoldLabelCollection binds every GoldLabelCollectionInfo to a grid element and fills rows
 * through OnElementDetailUpdate. It then starts the collection tutorial or, once that is done, the
 * reward tutorial if a reward can be claimed. Each balloon's completion callback advances
 * m_nTutorialIdx, and the final step destroys the balloon and saves completion. Rows are found by
 * GoldLabelIndex for refresh and recheck.
 */
using UnityEngine;

public class FMGoldLabelCollectionPopup : MBPopupLayer
{
	[Header( "Popup_GoldLabelCollection" )]
	public MBGridOptimized CollectionGrid;
	public UIScrollView CollectionScrolView;

	/// <summary>
	/// When set, closing this popup closes that popup instead (see CloseStart).
	/// </summary>
	MBUIBuildingInfoPopup m_landmarkInfoPopup = null;
	public MBUIBuildingInfoPopup LandmarkInfoPopup
	{
		set { m_landmarkInfoPopup = value; }
	}

	[Header( "Tutorial" )]
	private int m_nTutorialIdx = 0;

	private GameObject m_objTutorial;
	private FMTutorialGuide m_tutoguide;

	/// <summary>
	/// Reward background of the first grid row, captured by IsRewardReceive and used as the balloon
	/// parent, so IsRewardReceive must run before a step parents to it.
	/// </summary>
	private GameObject m_objRewardBg;

	public void NextTutorial()
	{
		m_nTutorialIdx++;
		SetTutorial();
	}

	public void RewardNextTutorial()
	{
		m_nTutorialIdx++;
		SetRewardTutorial();
	}

	void SetRewardTutorial()
	{
		string _sBalloon = "Tutorial_balloon";
		
		// The balloon prefab is loaded once on layer 10 and reused by each step until the final
		// step destroys it.
		if( m_objTutorial == null )
		{
			m_objTutorial = MBUtil.LoadPrefabOrigTransform( MBResConst.UI_COMMON_PATH + _sBalloon, base.gameObject, true );
			MBUtil.SetLayerIncludeChild( m_objTutorial, 10 );
			
			if( m_objTutorial != null )
			{
				m_tutoguide = m_objTutorial.GetComponent<FMTutorialGuide>();
			}
		}

		Vector3 _rBalloonPos = new Vector3( 100f, 100f, 100f );
		Vector3 _rTutoArrowPos = new Vector3( 100f, 100f, 100f );
		
		// Dismissing a balloon calls this, which advances to the next step, so the steps run as a
		// chain.
		void onCompleteBalloon()
		{
			this.RewardNextTutorial();
		}

		switch( m_nTutorialIdx )
		{
			case 1:
			{
				_rBalloonPos = new Vector3( 190f, -375f, 0f );
				m_tutoguide.ChangeParent( FMTutorialGuide.FM_Event_BallonType.RightUp, m_objRewardBg, true );
				m_tutoguide.SetBalloon( FMTutorialGuide.FM_Event_BallonType.RightUp, _rBalloonPos, false, _rTutoArrowPos, MBText.event_goldlabel_step2_end, onCompleteBalloon );
				m_tutoguide.SetBg(true);
				break;
			}

			// Saves the reward tutorial as complete and sets the state to Max, which ends the back
			// key's exit prompt.
			case 2:
			{
				if (m_objTutorial != null)
				{
					Destroy(m_objTutorial);
				}

				MBUserInfo.Instance.SaveStepTutorial( FM_TUTORIAL_DESCRIPTION.LandMarkCollectionReward, -1 );

				MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.Max;
				break;
			}
		}
	}

	void SetTutorial()
	{
		string _sBalloon = "Tutorial_balloon";
		
		if( m_objTutorial == null )
		{
			m_objTutorial = MBUtil.LoadPrefabOrigTransform( MBResConst.UI_COMMON_PATH + _sBalloon, base.gameObject, true );
			MBUtil.SetLayerIncludeChild( m_objTutorial, 10 );
			
			if( m_objTutorial != null )
			{
				m_tutoguide = m_objTutorial.GetComponent<FMTutorialGuide>();
			}
		}

		Vector3 _rBalloonPos = new Vector3( 100f, 100f, 100f );
		Vector3 _rTutoArrowPos = new Vector3( 100f, 100f, 100f );
		
		void onCompleteBalloon()
		{
			this.NextTutorial();
		}

		// With a claimable reward, the collection tutorial runs three steps and its last step also
		// saves the reward tutorial; without one it runs two steps and leaves the reward tutorial
		// for a later opening.
		if( IsRewardReceive() )
		{
			switch( m_nTutorialIdx )
			{
				case 1:
				{
					_rBalloonPos = new Vector3( 190f, -307f, 0f );
					m_tutoguide.ChangeParent( FMTutorialGuide.FM_Event_BallonType.RightUp, m_objRewardBg, true );
					m_tutoguide.SetBalloon( FMTutorialGuide.FM_Event_BallonType.RightUp, _rBalloonPos, false, _rTutoArrowPos, MBText.event_goldlabel_step1_tch, onCompleteBalloon );
					m_tutoguide.SetBg(true);
					break;
				}
	
				case 2:
				{
					_rBalloonPos = new Vector3( 190f, -375f, 0f );
					m_tutoguide.ChangeParent( FMTutorialGuide.FM_Event_BallonType.RightUp, m_objRewardBg, true );
					m_tutoguide.SetBalloon( FMTutorialGuide.FM_Event_BallonType.RightUp, _rBalloonPos, false, _rTutoArrowPos, MBText.event_goldlabel_step2_end, onCompleteBalloon );
					break;
				}
	
				case 3:
				{
					if (m_objTutorial != null)
					{
						Destroy(m_objTutorial);
					}

					MBUserInfo.Instance.SaveStepTutorial( FM_TUTORIAL_DESCRIPTION.LandMarkCollection, -1 );

					MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.Max;
					MBUserInfo.Instance.SaveStepTutorial( FM_TUTORIAL_DESCRIPTION.LandMarkCollectionReward, -1 );
					break;
				}
			}
		}
		else
		{
			switch( m_nTutorialIdx )
			{
				case 1:
				{
					_rBalloonPos = new Vector3( 190f, -307f, 0f );
					m_tutoguide.ChangeParent( FMTutorialGuide.FM_Event_BallonType.RightUp, m_objRewardBg, true );
					m_tutoguide.SetBalloon( FMTutorialGuide.FM_Event_BallonType.RightUp, _rBalloonPos, false, _rTutoArrowPos, MBText.event_goldlabel_step1_tch, onCompleteBalloon );
					m_tutoguide.SetBg(true);
					break;
				}

				case 2:
				{
					if (m_objTutorial != null)
					{
						Destroy(m_objTutorial);
					}

					MBUserInfo.Instance.SaveStepTutorial( FM_TUTORIAL_DESCRIPTION.LandMarkCollection, -1 );

					MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.Max;
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Whenever this popup is disabled, the main menu drops its screenshot and re-enables the
	/// lobby.
	/// </summary>
	void OnDisable()
	{
		Scene010MainMenu _scene = MBUtil.GetScene010MainMenu();
		if( null != _scene )
		{
			_scene.DestroyScreenShot();
			_scene.EnableLobby();
		}
	}
	
	/// <summary>
	/// Returns true at the first bound row whose reward button is active in the hierarchy and has
	/// its component enabled; as a side effect, row 0 supplies m_objRewardBg.
	/// </summary>
	bool IsRewardReceive()
	{
		bool _bCheck = false;
		for( int i = 0; i < CollectionGrid.Elements.Count; i++ )
		{
			if( CollectionGrid.Elements[ i ].gameObject != null )
			{
				FMGoldLabelCollectionItem _item = CollectionGrid.Elements[ i ].gameObject.GetComponent<FMGoldLabelCollectionItem>();
				if( i == 0 && _item != null )
				{
					m_objRewardBg = _item.RewardBG.gameObject;
				}

				if ( _item != null && _item.RewardButton.gameObject.activeInHierarchy && _item.RewardButton.enabled )
				{
					_bCheck = true;
					break;
				}
			}
		}
		
		return _bCheck;
	}

	public void InitGoldLabelCollection()
	{
		CollectionGrid.OnElementDetailUpdate = OnElementDetailUpdate;
		
		// Existing elements are rebound with SetObject; missing ones are inserted with size 330
		// for rows of more than three landmarks and 50 otherwise, matching the row's taller
		// layout.
		for( int i = 0; i < FMGoldLabelCollectionData.GoldLabelColllectionInfoList.Count; i++ )
		{
			GoldLabelCollectionInfo _info = FMGoldLabelCollectionData.GoldLabelColllectionInfoList[ i ];
			if( i < CollectionGrid.Elements.Count )
			{
				CollectionGrid.SetObject( i, 0, i, 0f );
			}
			else
			{
				CollectionGrid.InsertObject( i, 0, i, false, (_info.BuildingDataDic.Count > 3) ? 330 : 50 );
			}
		}
		CollectionGrid.resetPosAll();
		CollectionScrolView.ResetPosition();

		// The tutorial starts after a 0.1 s delay, after the rows above are bound, since
		// IsRewardReceive reads their buttons.
		if( MBUserInfo.Instance.IsTutorialComplete( FM_TUTORIAL_DESCRIPTION.LandMarkCollection ) == false )
		{
			MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.LandMarkCollection;
			MBGlobal.Instance().DelayFunc( 0.1f, delegate(){
				m_nTutorialIdx = 0;
				NextTutorial();
			} );
		}
		else if( !MBUserInfo.Instance.IsTutorialComplete( FM_TUTORIAL_DESCRIPTION.LandMarkCollectionReward ) )
		{
			MBGlobal.Instance().DelayFunc( 0.1f, delegate() {
				if( IsRewardReceive() )
				{
					MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.LandMarkCollectionReward;
					m_nTutorialIdx = 0;
					RewardNextTutorial();
				}
			} );
		}
	}
	
	/// <summary>
	/// Unlike InitGoldLabelCollection, this reapplies cell sizes to existing elements and keeps the
	/// current scroll position.
	/// </summary>
	public void RefreshScrollView()
	{
		for( int i = 0; i < FMGoldLabelCollectionData.GoldLabelColllectionInfoList.Count; i++ )
		{
			GoldLabelCollectionInfo _info = FMGoldLabelCollectionData.GoldLabelColllectionInfoList[ i ];
			if( i < CollectionGrid.Elements.Count )
			{
				CollectionGrid.SetObject( i, 0, i, 0f );
				CollectionGrid.ApplyCellSize( i, 0, i, ((_info.BuildingDataDic.Count > 3) ? 330 : 50) );
			}
			else
			{
				CollectionGrid.InsertObject( i, 0, i, false, (_info.BuildingDataDic.Count > 3) ? 330 : 50 );
			}
		}
		CollectionGrid.resetPosAll();
		CollectionGrid.RefreshScrollElement();
	}
	
	public void RefreshCollectionItem( int _nCollectionIndex, GoldLabelCollectionInfo _stInfo )
	{
		// Only rows currently bound in the grid are searched; if none has the index, nothing
		// happens.
		for( int i = 0; i < CollectionGrid.Elements.Count; i++ )
		{
			if( CollectionGrid.Elements[ i ].gameObject != null )
			{
				FMGoldLabelCollectionItem _item = CollectionGrid.Elements[ i ].gameObject.GetComponent<FMGoldLabelCollectionItem>();
				if( _item.CollectionInfo.GoldLabelIndex == _nCollectionIndex )
				{
					_item.InitGoldLabelCollectionItem( _item.Index, _stInfo );
					break;
				}
			}
		}
	}
	
	public void RecheckCondition( int _nCollectionIndex )
	{
		for( int i = 0; i < CollectionGrid.Elements.Count; i++ )
		{
			if( CollectionGrid.Elements[ i ].gameObject != null )
			{
				FMGoldLabelCollectionItem _item = CollectionGrid.Elements[ i ].gameObject.GetComponent<FMGoldLabelCollectionItem>();
				if( _item.CollectionInfo.GoldLabelIndex == _nCollectionIndex )
				{
					_item.RecheckCondition();
					break;
				}
			}
		}
	}

    public override void CloseStart()
    {
		// A landmark info popup that was set is closed first, and this popup stays open.
		if( m_landmarkInfoPopup != null )
		{		
			m_landmarkInfoPopup.OnClickX();
			return;		
		}

		base.CloseStart();
    }

	public override void OnClickedBackKey()
	{
		Debug.Log1( "MBUserInfo.Instance.CurrentTutoState : " + MBUserInfo.Instance.CurrentTutoState );
		// During either tutorial, the back key asks whether to quit the application; the prompt
		// gets depth 5000 and sorting order 12 so it draws above the popup.
		if( MBUserInfo.Instance.CurrentTutoState == FM_TUTORIAL_DESCRIPTION.LandMarkCollection ||
			MBUserInfo.Instance.CurrentTutoState == FM_TUTORIAL_DESCRIPTION.LandMarkCollectionReward )
		{
			MBBasicBtn2Popup _popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo( MBText.popup_Exit_Title, MBText.popup_Exit );
			_popup.transform.GetComponent<UIPanel>().depth = 5000;
			_popup.transform.GetComponent<UIPanel>().sortingOrder = 12;
			_popup.m_onBtn0 = ()=>
			{
				Application.Quit();
			};
		}
		else
		{
			CloseStart();
		}
	}

	// === 그리드 Update 처리 ===
	void OnElementDetailUpdate( int _nIndex, int _nType, GameObject _obj, int _nObjIndex )
	{
		// _nIndex is the data index into GoldLabelColllectionInfoList, the same index passed to
		// SetObject and InsertObject.
		_obj.GetComponent<FMGoldLabelCollectionItem>().InitGoldLabelCollectionItem( _nIndex, FMGoldLabelCollectionData.GoldLabelColllectionInfoList[ _nIndex ] );
	}
}
