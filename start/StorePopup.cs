// The store's popups. The store (Popup_Shop): the root with MBShopPopup, and what the prefab holds
// besides the fields of its classes: the MBUISelector with one view a MBShopPopup.StorePopupType, in
// the enum's order (gold, gems, character packs, building packs, packages, skill stones, luxury
// building packs), each view with its grid of item cards (MBShopInfomation with its collider, one
// model card for all grids), laid out in the prefab as a fixed number of slots; the views start
// hidden and the selector shows one, and each shows its success popups. The pack, season pass and
// lucky box popups: their class (the code builds their path in place) and the parts of their
// prefab the code indexes. The money shop: the slots of its packs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Start
{
	public static class StorePopup
	{
		const int Slots = 6, BoardSquares = 32, MoneyPacks = 3;

		static readonly Type[] s_views = { typeof(MBUIStoreGold), typeof(MBUIStoreGem), typeof(MBUIStoreCharacter), typeof(MBUIStoreBuilding),
			typeof(MBUIStorePackage), typeof(MBUIStoreStone), typeof(MBUIStoreBuilding) };
		static readonly string[] s_names = { "shop_gold", "shop_gem", "shop_friends", "shop_landmark", "shop_package", "shop_stone", "shop_landmark_new" };

		public static void Register()
		{
			string path = MBShopPopup.StateName;
			UnityHost.RegisterPrefab(path.Substring(path.LastIndexOf('/') + 1), Build);
			// The landmark pack popup's board: one tile a square, where the new buildings stand.
			UnityHost.RegisterPrefab("Popup_OpenPack", go =>
			{
				FMOpenLandMarkPackPopup popup = go.AddComponent<FMOpenLandMarkPackPopup>();
				for (int i = 0; i < BoardSquares; i++)
					popup.NationControl.NationList.Add(popup.NationControl.transform.Find("Nation" + i).gameObject.AddComponent<FMPackNationInfo>());
				RebuyBanners(popup.ShopInfomation);
			});
			// The character pack popup: the two floor sprites the character stands on.
			UnityHost.RegisterPrefab("Popup_OpenPackCharacter3", go =>
			{
				MBOpenPackCharacterPopup popup = go.AddComponent<MBOpenPackCharacterPopup>();
				for (int i = 0; i < popup.m_floor.Length; i++)
					popup.m_floor[i] = go.transform.Find("Floor" + i).gameObject.AddComponent<UISprite>();
				RebuyBanners(popup.shopInfomation);
			});
			// The card a pack (or a result) deals: its four frame corners.
			UnityHost.RegisterPrefab("Building_Card_01_reward", go =>
			{
				FMResultCardFrame frame = go.AddComponent<FMResultCardFrame>();
				for (int i = 0; i < frame.m_sprFrameCorner.Length; i++)
					frame.m_sprFrameCorner[i] = go.transform.Find("Corner" + i).gameObject.AddComponent<UISprite>();
			});
			// The season pass: its score bar's fill, whose width places the tiers, and the thumb; the
			// grade effects (ruby, sapphire, diamond); the slots of a grade's season rewards.
			UnityHost.RegisterPrefab("Popup_SeasonPass2", go =>
			{
				FMSeasonPassPopup popup = go.AddComponent<FMSeasonPassPopup>();
				FMSeasonPassListControl list = popup.ListControl;
				list.ScoreProg.foregroundWidget = list.ScoreProg.transform.Find("Foreground").gameObject.AddComponent<UISprite>();
				list.ScoreProg.thumb = list.ScoreProg.transform.Find("Thumb");
				for (int i = 0; i < 3; i++)
				{
					list.GradeEffList.Add(list.transform.Find("GradeEff" + i).gameObject);
					popup.RewardInfo.RewardList.Add(popup.RewardInfo.transform.Find("Reward" + i).gameObject.AddComponent<FMSeasonPassRewardItem>());
				}
			});
			UnityHost.RegisterPrefab("Popup_SeasonPass_Buy", typeof(FMSeasonPassBuyPopup));
			UnityHost.RegisterPrefab("Popup_SeasonPassGuide", typeof(FMSeasonPassGuidePopup));
			UnityHost.RegisterPrefab("Popup_SeasonGradeUpPassGuide", typeof(FMSeasonGradeUpPassGuidePopup));
			// The pass rewards the player could have: a row of the grid a reward.
			UnityHost.RegisterPrefab("Popup_SeasonPassRewardGuide", go =>
			{
				FMSeasonGradeUpPassGuidePopup guide = go.AddComponent<FMSeasonGradeUpPassGuidePopup>();
				GameObject row = go.transform.Find("PassRewardRow").gameObject;
				row.AddComponent<FMSeasonPassRewardItem>();
				row.SetActive(false);
				guide.PassItemGrid.m_objModels.Add(row);
			});
			UnityHost.RegisterPrefab("Popup_Guide_Season2", typeof(FMSeasonGuidePopup));
			// The money shop: the slots of its packs (the shop's rows in order), a tap on one offering it.
			UnityHost.RegisterPrefab("popup_MoneyShop_190521", go =>
			{
				FMPopupMoneyShop shop = go.AddComponent<FMPopupMoneyShop>();
				for (int i = 0; i < MoneyPacks; i++)
				{
					FMMoneyShopItem item = go.transform.Find("ShopItem" + i).gameObject.AddComponent<FMMoneyShopItem>();
					EventDelegate tap = new EventDelegate(shop, "OnclickedItem");
					tap.parameters[0].obj = item;
					item.gameObject.AddComponent<UIButton>().onClick.Add(tap);
					shop.m_listShopItem.Add(item);
				}
			});
			UnityHost.RegisterPrefab("Popup_Event_07", typeof(FMLuckyBoxEventPopup));
		}

		static void Build(GameObject root)
		{
			// The slots are there before any view wakes, as the prefab's are.
			StoreGridSlots slots = root.AddComponent<StoreGridSlots>();
			slots.m_nSlots = Slots;
			MBUISelector selector = root.AddComponent<MBUISelector>();
			selector.m_listUI = new List<GameObject>();
			GameObject card = root.transform.Find("ShopItem").gameObject;
			card.SetActive(false);
			card.AddComponent<BoxCollider>();
			RebuyBanners(card.AddComponent<MBShopInfomation>());
			for (int i = 0; i < s_views.Length; i++)
			{
				GameObject view = root.transform.Find("UIRoot/Stretch/" + s_names[i]).gameObject;
				view.SetActive(false);
				Scene40xStoreCurrency store = (Scene40xStoreCurrency)view.AddComponent(s_views[i]);
				store.m_shopGrid.m_objModels = new List<GameObject> { card };
				store.m_showSuccess = true;
				slots.m_grids.Add(store.m_shopGrid);
				selector.m_listUI.Add(view);
			}
			root.AddComponent<MBShopPopup>();
		}

		// The rebuy banners hold their labels: a shop card or a pack popup shows or hides a banner
		// through its label's parent.
		static void RebuyBanners(MBShopInfomation info)
		{
			UnityEngine.Object.DestroyImmediate(info.labelRebuyPriceSale.gameObject);
			UnityEngine.Object.DestroyImmediate(info.labelRebuyPriceSale_new.gameObject);
			info.labelRebuyPriceSale = info.transform.Find("RebuyBanner/labelRebuyPriceSale").gameObject.AddComponent<UILabel>();
			info.labelRebuyPriceSale_new = info.transform.Find("RebuyBannerNew/labelRebuyPriceSale_new").gameObject.AddComponent<UILabel>();
		}
	}

	// The cards the prefab lays out in each grid: ShopItem0, ShopItem1, ... from the grid's model.
	public class StoreGridSlots : MonoBehaviour
	{
		public int m_nSlots;
		public List<MBGrid> m_grids = new List<MBGrid>();

		void Awake()
		{
			foreach (MBGrid grid in m_grids)
				for (int i = 0; i < m_nSlots; i++)
					grid.InsertObject(i, 0, false).name = "ShopItem" + i;
		}
	}
}
