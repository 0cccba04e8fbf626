using UnityEngine;
using System;

/// <summary>
/// 건물 덱 정보 창 카드 리스트
/// </summary>
public class MBUIBuildingInvenListItem : MonoBehaviour
{
	public GameObject m_goEmpty;	//!< 빈슬롯일때 켜지는 오브젝트
	public GameObject m_goUse;	//!< 장착 표시 오브젝트

	private GameObject m_goCard;	//!< 카드 오브젝트
	private MBCardFrame2 m_cardFrame;	//!< 카드 컴포넌트

	public void RemoveListItem()
	{
		// DestroyImmediate removes the object in this frame, so a grid repositioned right after no
		// longer counts it as a child.
		DestroyImmediate( this.gameObject );
	}

	/// <summary>
	/// 리스트 아이템 생성
	/// </summary>
	public void Create( MBInfoCard infoCard, float fScale, bool bEquipCardMark, int nSlotIndex )
	{
		m_goEmpty.SetActive( false );
		m_goCard = MBUtil.LoadCardPrefab<MBCardFrame2>( gameObject, false, 0, 0 );
		m_goCard.transform.localPosition = Vector3.zero;
		if (null == m_goCard)
		{
			Debug.LogError( "MBUIBuildingInvenListItem::Init(), null == m_goCard" );
			return;
		}
		// Z stays 1 so only the on-screen size changes; equipped items use 0.45 and inventory
		// items 0.38.
		m_goCard.transform.localScale = new Vector3( fScale, fScale, 1 );

		m_cardFrame = m_goCard.GetComponent<MBCardFrame2>();
		if (null == m_cardFrame)
		{
			Debug.LogError( "MBUIBuildingInvenListItem::Init(), null == m_cardFrame" );
			return;
		}

		m_cardFrame.SetButtonAndDrag( true );

		// 카드 셋팅
		bool bHave = _isHave( infoCard );
		// The last argument is true when the user does not own the card, so unowned cards are
		// drawn in their not-owned state.
		m_cardFrame.SetCard( infoCard, 0, true, MBCardFrame2.eFrameType.Normal, !bHave );
		m_cardFrame.ShineEffOrder = 4;

		// 기본 셋팅
		m_goUse.SetActive( false );
		// The equipped tag shows only when the caller asks for it and the user actually owns this
		// card.
		m_cardFrame.SetNewAndUseTag( infoCard.isNewTag, bEquipCardMark && bHave );
		m_cardFrame.SetSlotIdx( nSlotIndex );

		// Buff and arrow renderers are hidden because this list shows only the card face, not
		// deck-screen effects.
		m_cardFrame.m_objBuff.GetComponentInChildren<MeshRenderer>().enabled = false;
		m_cardFrame.m_animArrowIcon.GetComponentInChildren<UITexture>().enabled = false;

		// 카드 클릭시 이벤트
		Action<GameObject> action = clickCard =>
			{
				OnClickedCard( clickCard );
			};

		m_cardFrame.SetClick( action );
	}

	/// <summary>
	/// 카드 클릭시
	/// </summary>
	public void OnClickedCard( GameObject go )
	{
		MBSceneUIState _curState = MBSceneManager.Instance().GetCurrentSceneState();
		// Only the card deck scene owns the land tab that handles card clicks; in any other scene
		// the click is ignored.
		if (null != _curState && MB_SCENE._021_CARD_DECK == _curState.m_eScene)
		{
			Scene021CardDeck _curScene021 = _curState as Scene021CardDeck;

			if(null != _curScene021.m_landTab)
			{
				// A second info popup is not opened while one is already showing.
				if(false == _curScene021.m_landTab.isOpenCardInfoPopup())
				{
					_curScene021.m_landTab.OnClickedCard(go);
				}
			}
		}
	}

	/// <summary>
	/// 현재 카드 정보 얻어오기
	/// </summary>
	/// <returns></returns>
	public MBInfoCard GetCardInfo()
	{
		if (null == m_cardFrame)
		{
			Debug.LogError( "MBUIBuildingInvenListItem::GetCardInfo(), null == m_cardFrame" );
			return null;
		}
		return m_cardFrame.m_infoCard;
	}

	/// <summary>
	/// 카드 정보 셋팅하기
	/// </summary>
	public void SetCardInfo( MBInfoCard infoCard )
	{
		if (null == m_cardFrame)
		{
			Debug.LogError( "MBUIBuildingInvenListItem::SetCardInfo(), null == m_cardFrame" );
			return;
		}

		m_cardFrame.SetCard( infoCard, 0, true, MBCardFrame2.eFrameType.Normal, !_isHave( infoCard ) );
		// Here the equipped tag comes from m_deck == 1 on the card, not from the flag given at
		// creation.
		m_cardFrame.SetNewAndUseTag( infoCard.isNewTag, 1 == infoCard.m_deck );
	}

	/// <summary>
	/// 카드 컬렉션에 해당 카드를 가지고 있는지 체크한다.(체크 하는 이유는 코어 카드인 경우 동일 idx 여러장의 카드가 존재하기 때문이다.)
	/// </summary>
	/// <param name="infoCard">체크할 카드 인포</param>
	/// <returns></returns>
	protected bool _isHave( MBInfoCard infoCard )
	{
		if (null == infoCard)
		{
			return false;
		}

		// Matching needs both nationCode and m_nId; the same id in another nation does not count
		// as owned.
		for (int kk = 0; kk < MBUserInfo.Instance.listCard.Count; kk++)
		{
			var info = MBUserInfo.Instance.listCard[kk];
			if (null == info)
				continue;

			if (infoCard.nationCode != info.nationCode)
			{
				continue;
			}

			if (infoCard.m_nId == info.m_nId)
			{
				return true;
			}
		}

		// 찾지 못했다면
		return false;
	}
}
