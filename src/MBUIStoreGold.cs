/*
 * Gold store page. Awake points the shared store base at the gold list and titles, and Start
 * indexes and fills each cell and sizes the grid. A successful purchase plays a sound and
 * refreshes the wait room's item button when that scene is current.
 */
using UnityEngine;

public class MBUIStoreGold : Scene40xStoreCurrency
{
	private void Awake()
	{
		_ItemList = MBGlobal.Instance().mListShopGold;
		strTitleFormat = MBText.shop_TitleGold;
		strTitleFormat_premium = MBText.shop_TitleGold;
		strBonusFormat = MBText.shop_Bonus;
		shopPos = Scene40xStoreCurrency.FM_ShopPosType.Con;
	}

	protected override void Start()
	{
		base.Start();
		for (int i = 0; i < _ItemList.Count && i < m_shopGrid.Elements.Count; i++)
		{
			MBShopInfomation component = m_shopGrid.Elements[i].gameObject.GetComponent<MBShopInfomation>();
			component.index = i;
			component.UpdateShopInfo();
		}
		// 350 units per item, the same spacing as the gem page.
		m_shopGrid.width = _ItemList.Count * 350;
	}

	protected override void OnBuySuccessed(MBShopItem item)
	{
		base.OnBuySuccessed(item);
		MBSoundManager.Instance().PlayOneShot("buy_item", 1f);
		if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._012_WAIT_ROOM)
		{
			Scene012WaitRoom scene012WaitRoom = MBUtil.GetScene012WaitRoom();
			scene012WaitRoom.UpdateRoomItemButton();
		}
	}
}
