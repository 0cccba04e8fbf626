/*
 * Shows the level-up popup for the player's current level, with reward icons for this level and,
 * when a next level exists, for the next one. Awake caches labels, panels, two icon templates and
 * two group containers by hierarchy path. SetData then reads the level from the user info, clones
 * a template once per reward entry into the matching group, and lays the clones out from per-count
 * offset and scale tables. OK and back both close the popup and then invoke the callback stored by
 * SetData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Popup_UserLevelUp : MBPopupLayer
{
	/// <summary>
	/// Concatenates the popup resource path with the prefab name.
	/// </summary>
	public static string StateName = string.Format("{0}{1}",MBResConst.UI_POPUP_PATH, "Popup_Levelup_new");

	/// <summary>
	/// Wraps one cloned reward template; the clone must have children named "icon" and "count", or
	/// GetComponent is called on a null Transform and throws.
	/// </summary>
	private class RewardIcon
	{
		public UISprite m_iconSprite;
		public UILabel m_countLabel;
		public GameObject m_body;

		public RewardIcon(GameObject go)
		{
			m_body = go;
			m_iconSprite = go.transform.Find("icon").GetComponent<UISprite>();
			m_countLabel = go.transform.Find("count").GetComponent<UILabel>();
		}
	}

	private UILabel m_labelLevel;
	private UILabel m_labelLevelBg;

	private UILabel m_labelConBonus;
	private UILabel m_labelNotify;
	private UILabel m_labelNextLevel;

	private UIPanel gamePanel;
	private UIPanel rootPanel;

	private Action m_callback;
	private GameObject m_reward;
	private GameObject m_nextReward;
	private GameObject m_rewardGroup;
	private GameObject m_nextRewardGroup;

	public int[] rewardPos = new int[] { 0, 250, 215, 180, 170 };
	private int[] nextRewardPos = new int[] { 0, 140, 145, 150, 150 };

	/// <summary>
	/// Both scale arrays are indexed by reward count minus one, so they cover one to five rewards;
	/// three rewards scale the current group to 0.9 and the next group to 0.95.
	/// </summary>
	public float[] m_rewardScale = new float[] { 1f, 1f, 0.9f, 0.75f, 0.6f };
	public float[] m_nextRewardScale = new float[] { 1f, 1f, 0.95f, 0.85f, 0.8f };

	/// <summary>
	/// Every path here must match the prefab hierarchy, since a missing node leaves Find returning
	/// null and the lookup throws.
	/// </summary>
	private void Awake()
	{
		Transform root = transform.Find("UIRoot");
		gamePanel = gameObject.GetComponent<UIPanel>();
		rootPanel = root.GetComponent<UIPanel>();

		m_labelConBonus = root.Find("Edit_1").GetComponent<UILabel>();
		m_labelNotify = root.Find("Stretch/shop_building/pop_box1/Edit_4").GetComponent<UILabel>();
		m_labelNextLevel = root.Find("Stretch/shop_building/pop_box2/Edit_5").GetComponent<UILabel>();
		m_labelLevel = root.Find("Stretch/shop_building/pop/Edit_8").GetComponent<UILabel>();
		m_labelLevelBg = root.Find("Stretch/shop_building/pop/Edit_8/Edit_9").GetComponent<UILabel>();

		m_reward = root.Find("Model/reward").gameObject;
		m_nextReward = root.Find("Model/nextReward").gameObject;
		m_rewardGroup = root.Find("rewardGroup").gameObject;
		m_nextRewardGroup = root.Find("nextRewardGroup").gameObject;
	}

	protected override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Maps a shop item type to the number in an "icon_reward_NN" sprite name; any type not listed
	/// falls back to 1, the same sprite as DIAMOND.
	/// </summary>
	public int GetGiftIndexToImageIndex(int index)
	{
		MB_SHOP_TYPE_ITEM gift = (MB_SHOP_TYPE_ITEM)index;
		switch (gift)
		{
			case MB_SHOP_TYPE_ITEM.DIAMOND:
				return 1;
			case MB_SHOP_TYPE_ITEM.GOLD:
				return 2;
			case MB_SHOP_TYPE_ITEM.ENERGY:
				return 3;
			case MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK:
				return 5;
			case MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_PREMIUM:
				return 4;
			case MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK:
				return 7;
			case MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_PREMIUM:
				return 6;
			default:
				return 1;
		}
	}

	/// <summary>
	/// Energy always reads "MAX" whatever the count; every other type shows "X" and the count, so a
	/// count of 3 gives "X3".
	/// </summary>
	public string GetGiftIndexToCountStr(int index, int count)
	{
		MB_SHOP_TYPE_ITEM gift = (MB_SHOP_TYPE_ITEM)index;
		if (gift == MB_SHOP_TYPE_ITEM.ENERGY)
		{
			return "MAX";
		}

		return string.Format("X{0}", count);
	}

	/// <summary>
	/// Must run after Awake, which fills the cached references. If the level table has no row for
	/// the current level, only the callback and panel depths are set and every label keeps its
	/// prefab text.
	/// </summary>
	public void SetData(Action callback = null, int uiRootSorting = 0)
	{
		m_callback = callback;

		if (gamePanel != null)
		{
			// 랭킹팝업이랑 겹침
			gamePanel.depth = 541;
			gamePanel.sortingOrder = 2;
		}
		if (rootPanel != null)
		{
			rootPanel.GetComponent<UIPanel>().depth = 1200;
			rootPanel.GetComponent<UIPanel>().sortingOrder = 2;
		}

		int i = MBUserInfo.Instance.nLevel.Val;

		bool bMaxLevel = false;

		if (i >= MBConst.USER_MAX_LEVEL)
			bMaxLevel = true;
		else
			bMaxLevel = false;

		if (MBUserLevelData.dicUserLevelData.ContainsKey(i))
		{
			UserLevelData ulData = MBUserLevelData.dicUserLevelData[i];

			int nChildIdx = 0;

			// X offsets keyed by reward count and centred on 0. A count above five has no key and
			// indexing throws; a count of zero skips the loop entirely.
			Dictionary<int, float[]> xTbl = new Dictionary<int, float[]>();
			xTbl.Add(1, new float[] { 0 });
			xTbl.Add(2, new float[] { -105, 105 });
			xTbl.Add(3, new float[] { -198, 0, 198 });
			xTbl.Add(4, new float[] { -288, -96, 96, 288 });
			xTbl.Add(5, new float[] { -384, -192, 0, 192, 384 });

			int nC = ulData.rewardDic.Count;
			// Clamped so that zero rewards use the first scale instead of index -1.
			int iScale = nC - 1;
			if (iScale < 0)
			{
				iScale = 0;
			}

			m_rewardGroup.transform.localScale = Vector3.one * m_rewardScale[iScale];

			m_rewardGroup.transform.localPosition = new Vector3(0f, 137f);

			foreach (KeyValuePair<int, int> kv in ulData.rewardDic)
			{
				RewardIcon rewardIcon = new RewardIcon(GameObject.Instantiate(m_reward));
				rewardIcon.m_body.name = string.Format("{0}_{1}", m_reward.name, nChildIdx);
				rewardIcon.m_body.transform.parent = m_rewardGroup.transform;
				rewardIcon.m_body.transform.localScale = Vector3.one;
				rewardIcon.m_iconSprite.spriteName = string.Format("icon_reward_{0:00}", GetGiftIndexToImageIndex(kv.Key));
				rewardIcon.m_countLabel.text = GetGiftIndexToCountStr(kv.Key, kv.Value);

				// Icons take offsets in dictionary enumeration order; with three rewards the first
				// sits at -198, the second at 0 and the third at 198.
				rewardIcon.m_body.transform.localPosition = new Vector3(xTbl[nC][nChildIdx], 0f);

				nChildIdx++;
			}

			m_labelNotify.text = MBText.popup_levelup_gifttext;

			// Max-level text is shown only at the level cap or when no next level exists;
			// otherwise the next-level branch runs.
			bMaxLevel = i >= MBConst.USER_MAX_LEVEL;

			if (bMaxLevel || !MBUserLevelData.dicUserLevelData.ContainsKey(i + 1))
			{
				m_labelNextLevel.text = MBText.popup_levelup_maxlevel_text;
			}
			else
			{
				UserLevelData ulNextData = MBUserLevelData.dicUserLevelData[i + 1];

				// The bonus line compares the bg values of this level and the next, so it is only
				// rewritten when a next-level row exists.
				m_labelConBonus.text = string.Format("콘 보너스 {0}%→{1}% 증가!!", ulData.bg, ulNextData.bg);

				m_labelNextLevel.text = string.Format(MBText.popup_levelup_nextlevel_text, i + 1);

				nChildIdx = 0;

				xTbl.Clear();
				xTbl.Add(1, new float[] { 0 });
				xTbl.Add(2, new float[] { -65, 65 });
				xTbl.Add(3, new float[] { -125, 0, 125 });
				xTbl.Add(4, new float[] { -195, -65, 65, 195 });
				xTbl.Add(5, new float[] { -240, -120, 0, 120, 240 });

				// The next-level group uses the narrower offset table above and its own scale
				// array, with the count taken from the next level's rewards.
				nC = ulNextData.rewardDic.Count;
				iScale = nC - 1;
				if (iScale < 0)
				{
					iScale = 0;
				}

				m_nextRewardGroup.transform.localScale = Vector3.one * m_nextRewardScale[iScale];

				m_nextRewardGroup.transform.localPosition = new Vector3(0f, -81f, 0f);

				foreach (KeyValuePair<int, int> kv in ulNextData.rewardDic)
				{
					RewardIcon rewardIcon = new RewardIcon(GameObject.Instantiate(m_nextReward));
					rewardIcon.m_body.name = string.Format("{0}_{1}", m_reward.name, nChildIdx);
					rewardIcon.m_body.transform.parent = m_nextRewardGroup.transform;
					rewardIcon.m_body.transform.localScale = Vector3.one;
					rewardIcon.m_iconSprite.spriteName = string.Format("icon_reward_{0:00}", GetGiftIndexToImageIndex(kv.Key));
					rewardIcon.m_countLabel.text = GetGiftIndexToCountStr(kv.Key, kv.Value);

					rewardIcon.m_body.transform.localPosition = new Vector3(xTbl[nC][nChildIdx], 0f);

					nChildIdx++;
				}
			}

			// The same level number goes to the label and its child label.
			m_labelLevel.text = i.ToString();
			m_labelLevelBg.text = i.ToString();
		}


	}

	/// <summary>
	/// CloseStart is started before the callback runs, and the back key follows the same order.
	/// </summary>
	public void OnClickOK()
	{
		CloseStart();
		if (m_callback != null)
		{
			m_callback();
		}
	}

	public override void OnClickedBackKey()
	{
		CloseStart();
		if (m_callback != null)
		{
			m_callback();
		}
	}
}
