/*
 * Builds one collection row in a scroll list. For each required landmark it instantiates a card
 * prefab that shows either the user's own card or a placeholder built from the requirement, and it
 * counts the owned ones. When every landmark is owned, the reward area replaces the progress bar
 * and follows UserRewardState; otherwise the bar shows owned/total. RecheckCondition later
 * re-tests the shown cards and saves the resulting reward state, and either click handler requests
 * the reward for GoldLabelIndex.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FMGoldLabelCollectionItem : MonoBehaviour
{
	public UILabel Title;
	public UILabel RewardButtonTitle;
	public UILabel CollectCount;
	public UISprite CardBG;
	public UISprite RewardBG;
	public UISprite RewardEnd;
	public UISprite EndedCover;
	public UISprite Dot;
	public UIProgressBar CollectProg;

	public UIGrid NationCardGrid;
	public UIGrid RewardGrid;

	public UIButton RewardButton;

	public BoxCollider DragCollider;

	public Transform RewardTran;
	public Transform RewardBGTran;

	public List<FMGoldLabelCollectionRewardItem> RewardItemList = new List<FMGoldLabelCollectionRewardItem>();
	
	List<FMResultCardFrame> m_cardList = new List<FMResultCardFrame>();

	/// <summary>
	/// Data-list position this row was last bound to, supplied by the popup's grid callback.
	/// </summary>
	int m_nIndex = 0;
	public int Index
	{
		get { return m_nIndex; }
	}

	GoldLabelCollectionInfo m_collectionInfo = new GoldLabelCollectionInfo();
	public GoldLabelCollectionInfo CollectionInfo
	{
		get { return m_collectionInfo; }
	}
	
	public void InitGoldLabelCollectionItem( int _nInfoIndex, GoldLabelCollectionInfo _stInfo )
	{
		Debug.Log( "Collection idx : " + _stInfo.GoldLabelIndex );
		
		m_nIndex = _nInfoIndex;
		m_collectionInfo = _stInfo;

		Title.text = _stInfo.CollectionTitle;

		// Rows are rebound with new data, so cards from the previous binding are destroyed before
		// new ones are added.
		if( m_cardList.Count > 0 )
		{
			Clear();
		}

		// More than three landmarks switch the background, drag collider and dot divider to the
		// taller layout; the popup uses the same threshold when sizing cells.
		CardBG.height = _stInfo.BuildingDataDic.Count > 3 ? 650 : 370;
		if( _stInfo.BuildingDataDic.Count > 3 )
		{
			DragCollider.center = new Vector3( -25.5f, -325f );
			DragCollider.size = new Vector3( 979f, 652f );
			Dot.width = 558;
			Dot.transform.localPosition = new Vector3( Dot.transform.localPosition.x, -345f );
		}
		else
		{
			DragCollider.center = new Vector3( -25.5f, -185f );
			DragCollider.size = new Vector3( 979f, 372f );
			Dot.width = 280;
			Dot.transform.localPosition = new Vector3( Dot.transform.localPosition.x, -206f );
		}
		
		int _nCardCnt = 0;
		
		string _sPath = string.Format( "{0}Building_Card_01_reward", MBResConst.UI_PREFAB_PATH );
		foreach( var item in _stInfo.BuildingDataDic )
		{
			GameObject _cardObj = MBUtil.LoadPrefabOrigTransform( _sPath, NationCardGrid.gameObject, true );
			_cardObj.GetComponentInChildren<Animator>().enabled = false;
			MBInfoCard _card = new MBInfoCard();

			// Owned landmarks show the user's own card; the others get a card built from the
			// required id, level and grade, priced as colorUse.
			if( item.Value.HasCardDeck )
			{
				_card = MBUserInfo.Instance.GetCardInfoById( item.Value.LandMarkID );
			}
			else
			{
				_card.m_objCard = MBCard.GetCardById( item.Value.LandMarkID );
				_card.m_nId = item.Value.LandMarkID;
				_card.m_nLevel = item.Value.Level;
				_card.grade = item.Value.Grade;
				_card.m_basePrice = _card.GetTotalPrice( (int)item.Value.Grade, item.Value.Level, FM_IMG_TYPE.colorUse );
			}

			_cardObj.GetComponent<FMResultCardFrame>().InitCollectionCard( _card, m_collectionInfo.GoldLabelIndex, item.Value.HasCardDeck );
			m_cardList.Add( _cardObj.GetComponent<FMResultCardFrame>() );

			if( item.Value.HasCardDeck )
			{
				_nCardCnt++;
			}
		}
		NationCardGrid.Reposition();

		// Only a fully owned collection reaches the reward handling: READY shows a disabled
		// button, BEFORE_REWARD an enabled one, and REWARD_COMPLETE hides the button and shows
		// RewardEnd.
		if( _nCardCnt == _stInfo.BuildingDataDic.Count )
		{
			bool _bCheck = _stInfo.UserRewardState == GOLDLABEL_COLLECTION_STATE.READY || _stInfo.UserRewardState == GOLDLABEL_COLLECTION_STATE.BEFORE_REWARD;
			RewardButton.gameObject.SetActive( _bCheck );

			if( RewardButton.gameObject.activeSelf )
			{
				RewardButton.isEnabled = _stInfo.UserRewardState == GOLDLABEL_COLLECTION_STATE.BEFORE_REWARD;
				
				Color32 _rBtnBGColor = RewardButton.isEnabled ? MBUtil.ColorBy256( 106f, 57f, 6f, 255f ) : MBUtil.ColorBy256( 85f, 85f, 85f, 255f );
				MBUtil.SetTextMultiLabel( RewardButtonTitle, RewardButtonTitle.text, Color.white, _rBtnBGColor );
				RewardButtonTitle.effectStyle = RewardButton.isEnabled ? UILabel.Effect.Outline8 : UILabel.Effect.None;
			}
			
			CollectProg.gameObject.SetActive( false );
			RewardEnd.enabled = _stInfo.UserRewardState == GOLDLABEL_COLLECTION_STATE.REWARD_COMPLETE;
		}
		else
		{
			RewardButton.gameObject.SetActive( false );
			RewardEnd.enabled = false;
			CollectProg.gameObject.SetActive( true );

			// An empty BuildingDataDic takes the branch above, so the divisor is never zero; 2
			// owned of 5 gives value 0.4 and text "2/5".
			CollectProg.value = (float)_nCardCnt / (float)_stInfo.BuildingDataDic.Count;
			CollectCount.text = string.Format( "{0}/{1}", _nCardCnt, _stInfo.BuildingDataDic.Count );
		}

		// Reward slots are pooled: all are hidden, then one is shown per RewardDic entry in order,
		// so RewardItemList needs at least as many slots as RewardDic has entries.
		for( int i = 0; i < RewardItemList.Count; i++ )
		{
			RewardItemList[ i ].gameObject.SetActive( false );
		}
		
		_nCardCnt = 0;
		foreach( var item in _stInfo.RewardDic )
		{
			RewardItemList[ _nCardCnt ].gameObject.SetActive( true );
			RewardItemList[ _nCardCnt ].InitReward( item.Key, item.Value );

			_nCardCnt++;
		}
		RewardGrid.Reposition();
		RewardBGTran.localScale = (_stInfo.RewardDic.Count == 1) ? new Vector3( 1f, 1f ) : new Vector3( 1.2f, 1.2f );

		EndedCover.enabled = _stInfo.UserRewardState == GOLDLABEL_COLLECTION_STATE.REWARD_COMPLETE;
	}

	public void RecheckCondition()
	{
		int _nAvailableCnt = 0;
		for( int i = 0; i < m_cardList.Count; i++ )
		{
			// Each card's requirement is looked up by its card id; a card counts only when both
			// its level and its grade reach the required values.
			GoldLabelBuildingData _info = m_collectionInfo.BuildingDataDic[ m_cardList[ i ].m_infoCard.m_nId ];

			if( m_cardList[ i ].m_infoCard.m_nLevel >= _info.Level && m_cardList[ i ].m_infoCard.grade >= _info.Grade )
			{
				_nAvailableCnt++;
			}
		}

		// The button is active only when every landmark is owned and the state was READY or
		// BEFORE_REWARD, so other rows leave their state untouched.
		if( RewardButton.gameObject.activeSelf )
		{
			RewardButton.isEnabled = _nAvailableCnt == m_collectionInfo.BuildingDataDic.Count ? true : false;

			Color32 _rBtnBGColor = RewardButton.isEnabled ? MBUtil.ColorBy256( 106f, 57f, 6f, 255f ) : MBUtil.ColorBy256( 85f, 85f, 85f, 255f );
			MBUtil.SetTextMultiLabel( RewardButtonTitle, RewardButtonTitle.text, Color.white, _rBtnBGColor );
			RewardButtonTitle.effectStyle = RewardButton.isEnabled ? UILabel.Effect.Outline8 : UILabel.Effect.None;

			// The state is set to BEFORE_REWARD when every card meets the requirement, else READY,
			// and saved whenever the button is visible.
			m_collectionInfo.UserRewardState = RewardButton.isEnabled ? GOLDLABEL_COLLECTION_STATE.BEFORE_REWARD : GOLDLABEL_COLLECTION_STATE.READY;
			FMGoldLabelCollectionData.SetGoldLabelCollectionInfo( m_collectionInfo );
		}
	}

    public void OnClickReward()
	{
		StartCoroutine( CoRewardCollection() );
	}

    public void OnClickGoldLabelCollectionRewardConfirm()
    {
		StartCoroutine( CoRewardCollection() );
    }

    /// <summary>
    /// The outer coroutine runs on this row, but the request itself is started on the main frame.
    /// </summary>
    IEnumerator CoRewardCollection()
	{
		yield return MBGlobal.Instance().m_MainFrame.StartCoroutine( MBNetworkHTTP.Instance().RequestGoldLabelCollectionReward( m_collectionInfo.GoldLabelIndex ) );
	}

	void Clear()
	{
		int _nCnt = m_cardList.Count;
		// DestroyImmediate removes the cards now rather than at frame end, so the later
		// NationCardGrid.Reposition in the same call lays out only the new cards.
		while( _nCnt-- > 0 )
		{
			DestroyImmediate( m_cardList[ _nCnt ].gameObject );
		}
		m_cardList.Clear();
	}
}
