/*
 * Shows a grid of building cards, with owned buildings as normal cards and unowned ones as blinded
 * copies. Awake builds the two grid templates, type 0 for owned and type 1 for not owned. SetData
 * or SetInfoWndMode then selects a channel, which rebuilds the grid from every building of that
 * channel level down to level 1 and highlights the matching tab. The grid calls
 * UpdateScrollElement to dress each card. Tapping a card opens a building info popup that is
 * created on first use inside this one; while it is visible, CloseStart hides it instead of
 * closing the collection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Popup_BuildingCollection : MBPopupLayer
{
	public static string StateName = MBResConst.UI_POPUP_PATH + "Popup_BuildingCollection";
	private UIPanel m_rootPanel;
	private UIScrollView m_scrollView;
	private MBGridOptimized m_grid;
	private System.Action m_callback;
	private int m_curChannel;
	/// <summary>
	/// Building IDs in grid order; entry i belongs to grid element i and is read by
	/// UpdateScrollElement.
	/// </summary>
	private List<int> m_buildingList = new List<int>();

	/// <summary>
	/// m_channelBT is set in the Inspector. m_radioBT and m_radioBTOFF hold the "on" and "off"
	/// children of the buttons actually used, and both are filled together, once, by the first
	/// RefreshGrid.
	/// </summary>
	public List<GameObject> m_channelBT = new List<GameObject>();
	private List<ChannelInfo> m_channelList = new List<ChannelInfo>();
	private List<GameObject> m_radioBT = new List<GameObject>();
	private List<GameObject> m_radioBTOFF = new List<GameObject>();

	private Dictionary<int, List<GameObject>> m_cardListByChannel = new Dictionary<int, List<GameObject>>();
	/// <summary>
	/// Created on the first card tap and reused afterwards.
	/// </summary>
	private MBUIBuildingInfoPopup m_infoPopup;

	private void Awake()
	{
		Transform t = transform.Find("UIRoot");
		m_rootPanel = t.GetComponent<UIPanel>();
		m_scrollView = t.Find("ScrollView").GetComponent<UIScrollView>();
		m_grid = t.Find("ScrollView/Grid").GetComponent<MBGridOptimized>();

		// 그리드 모델 저장.
		GameObject model = transform.Find("UIRoot/Model").gameObject;

		// 보유 카드 모델
		GameObject getCard = MBUtil.LoadCardPrefab<MBCardFrame2>(model, false, MBUtil.BuildingCategory.Buy_0, MBUtil.BuildingGrade.GRADE_6);
		getCard.name = "getCard";
		getCard.SetActive(false);

		// 블라인드 처리된 미획득 카드 모델
		GameObject noGetCard = GameObject.Instantiate(getCard);
		noGetCard.transform.parent = model.transform;

		Transform blind = model.transform.Find("blind");
		blind.parent = noGetCard.transform;
		blind.localPosition = new Vector3(2000.0f, 0.0f);
		blind.localScale = new Vector3(1.175f, 1.175f, 1.175f);

		noGetCard.transform.localScale = Vector3.one;
		noGetCard.name = "noGetCard";
		noGetCard.SetActive(false);

		// The order of this list defines the type numbers that SetObject and InsertObject use: 0
		// for owned, 1 for not owned.
		m_grid.m_objModels.Clear();
		m_grid.m_objModels.Add(getCard);
		m_grid.m_objModels.Add(noGetCard);
	}

	/// <summary>
	/// Rebuilds the grid for a channel level, then lights the tab whose ChannelInfo ID equals that
	/// level. For example, channel 3 with list IDs {1,2,3} lights index 2. If no ID matches, tab 0
	/// is lit.
	/// </summary>
	private void SetSelectChannel(int channel)
	{
		RefreshGrid(channel);

		int nSelectChannel = 0;

		for (int i = 0; i < m_channelList.Count; i++)
		{
			if (channel == (int)m_channelList[i].ID)
			{
				nSelectChannel = i;
				break;
			}
		}

		for (int i = 0; i < m_radioBT.Count; i++)
		{
			m_radioBT[i].SetActive(i == nSelectChannel);
			m_radioBTOFF[i].SetActive(!(i == nSelectChannel));
		}
	}

	protected override void Start()
	{
		// Connects the grid's per-element refresh to UpdateScrollElement.
		m_grid.OnElementUpdate = UpdateScrollElement;
		base.Start();
	}

	public bool IsOpenInfoPopup()
	{
		return m_infoPopup != null && m_infoPopup.gameObject.activeInHierarchy;
	}

	/// <summary>
	/// While the info popup is visible, a close only hides it; a second close closes the
	/// collection.
	/// </summary>
	public override void CloseStart()
	{
		if (IsOpenInfoPopup())
		{
			m_infoPopup.gameObject.SetActive(false);
		}
		else
		{
			base.CloseStart();
		}
	}

	/// <summary>
	/// The grid shows the player's current OpenChannelLevel; oldChannel is not read. Unless
	/// SetInfoWndMode supplied a channel list first, m_channelList is empty, so no tabs are built
	/// or lit.
	/// </summary>
	public void SetData(int oldChannel, System.Action callback = null)
	{
		m_callback =  callback;
		int nChannel = MBGamePlayManager.Instance().OpenChannelLevel;

		// Depths 531, 532 and 533 stack the outer panel, the root panel and the scroll view in
		// that order.
		gameObject.GetComponent<UIPanel>().depth = 531;
		m_rootPanel.depth = 532;
		m_scrollView.panel.depth = 533;

		SetSelectChannel(nChannel);
	}

	/// <summary>
	/// The list is stored as given. Tabs are built only while m_radioBT is empty, so the list must
	/// arrive before the first RefreshGrid; a list passed later does not rebuild them.
	/// </summary>
	public void SetInfoWndMode(int channelLevel, List<ChannelInfo> channelList)
	{
		m_channelList = channelList;
		m_curChannel = channelLevel;

		SetSelectChannel(channelLevel);
	}

	public void OnClickOK()
	{
		CloseStart();

		if (m_callback != null)
		{
			m_callback.Invoke();
		}
	}

	private void RefreshGrid(int channelLevel)
	{
		// The grid stays hidden while it is rebuilt and is shown again at the end.
		m_grid.gameObject.SetActive(false);

		// Tabs are built on the first call only. All Inspector buttons are hidden first, then one
		// button per channel, up to the number of buttons, is labelled, recorded and shown.
		if (m_radioBT.Count < 1)
		{
			for (int i = 0; i < m_channelBT.Count; ++i)
			{
				m_channelBT[i].SetActive(false);
			}

			for (int i = 0; i < m_channelList.Count; i++)
			{
				if (i >= m_channelBT.Count)
				{
					break;
				}

				m_channelBT[i].transform.Find("off/Label").GetComponent<UILabel>().text = MBUtil.GetChannelName((int)m_channelList[i].ID);
				MBUtil.SetTextMultiLabel(m_channelBT[i].transform.Find("on/Label").gameObject, MBUtil.GetChannelName((int)m_channelList[i].ID));

				m_radioBT.Add(m_channelBT[i].transform.Find("on").gameObject);
				m_radioBTOFF.Add(m_channelBT[i].transform.Find("off").gameObject);

				UIButton button = m_channelBT[i].transform.GetComponent<UIButton>();
				if (null != button)
				{
					button.onClick.Clear();
					// EventDelegate calls OnClickChannel by name, with parameters[0] holding the
					// channel ID. Renaming that method or changing its int parameter breaks this
					// binding.
					EventDelegate ed = new EventDelegate(this, "OnClickChannel");
					EventDelegate.Parameter e = new EventDelegate.Parameter();
					e.value = (int)m_channelList[i].ID;
					ed.parameters[0] = e;
					EventDelegate.Add(button.onClick, ed);
				}

				m_channelBT[i].SetActive(true);
			}
		}


		m_buildingList.Clear();

		// Buildings are gathered from channelLevel down to 1. For level 3 the list holds the
		// level-3 buildings first, then level 2, then level 1.
		for (int i = channelLevel; i > 0; --i)
		{
			m_buildingList.AddRange(MBDesignData.GetRoomBuildingList(i));
		}

		m_grid.RemoveAll();

		// Grid elements that already exist at index i are reassigned and redrawn directly; new
		// ones are inserted past them. The type is 0 when Scene011MakeRoom contains the building
		// and 1 otherwise.
		for (int i = 0; i < m_buildingList.Count; i++)
		{
			// 아이템 갱신이 필요함.
			if (i < m_grid.Elements.Count)
			{
				m_grid.SetObject(i, Scene011MakeRoom.IsContain(m_buildingList[i]) ? 0 : 1);
				UpdateScrollElement(i, Scene011MakeRoom.IsContain(m_buildingList[i]) ? 0 : 1, m_grid.Elements[i].gameObject);
			}
			else
			{
				m_grid.InsertObject(i, Scene011MakeRoom.IsContain(m_buildingList[i]) ? 0 : 1, false);
			}
		}

		m_grid.gameObject.SetActive(true);
		// Element positions and the scroll position are reset after the grid becomes active again.
		m_grid.resetPosAll();
		m_scrollView.ResetPosition();
	}

	/// <summary>
	/// Called by the grid and by RefreshGrid. It ignores a null object and any index beyond
	/// m_buildingList.
	/// </summary>
	private void UpdateScrollElement(int index, int type, GameObject obj)
	{
		if (obj == null)
		{
			return;
		}

		if (null == m_buildingList || m_buildingList.Count <= index)
			return;

		MBCardFrame2 cardFrame = obj.GetComponent<MBCardFrame2>();

		int nIdx = m_buildingList[index];

		MBInfoCard infoCard = new MBInfoCard(nIdx);

		bool bBuildingHave = Scene011MakeRoom.IsContain(m_buildingList[index]);

		cardFrame.SetCard(infoCard, 200, false, MBCardFrame2.eFrameType.Normal, !bBuildingHave, 1, true, 0.0f, false);
		cardFrame.SetButtonAndDrag(true, new Vector3(250, 350));
		// Owned buildings show GetTotalPrice at their start grade. Unowned ones show
		// GetPriceEmptyCard for the start grade plus one.
		double price = bBuildingHave ? infoCard.GetTotalPrice((int)infoCard.GetCard().m_eStartGrade, 0, infoCard.GetCard().m_imgType) : infoCard.GetPriceEmptyCard((int)infoCard.GetCard().m_eStartGrade + 1);
		cardFrame.SetPrice(price);
		cardFrame.SetScale(0.45f);

		cardFrame.Set100Buff(false);
		cardFrame.ActiveProgress(false, false);
		// Turning the object off and on fires the card's OnDisable and OnEnable handlers.
		obj.SetActive(false);
		obj.SetActive(true);

		// The click handler is set again on every refresh, because elements are reused for
		// different buildings.
		Action<GameObject> onClick = (clickCard) => { OnClickedCard(clickCard); };
		cardFrame.SetClick(onClick);
	}

	public void OnClickedCard(GameObject sender)
	{
		// If the scroll view's clip offset is above zero, the scroll position is reset before the
		// info popup opens.
		if (m_scrollView.panel.clipOffset.y > 0.0f)
		{
		    m_scrollView.ResetPosition();
		}

		// On the first tap the info popup is instantiated and every child panel's depth is raised
		// by 200, which puts it above this popup's 531–533 panels. It is placed under the root
		// panel and kept hidden, and its close callback only hides it so it can be reused.
		if (m_infoPopup == null)
		{
			GameObject prefab = MBUtil.LoadPrefabOrigTransform(MBUIBuildingInfoPopup.PathName);
			if (prefab != null)
			{
				UIPanel[] nChildPanel = prefab.GetComponentsInChildren<UIPanel>();
				for (int i = 0; i < nChildPanel.Length; i++)
				{
					nChildPanel[i].depth += 200;
				}

				m_infoPopup = prefab.GetComponent<MBUIBuildingInfoPopup>();
				m_infoPopup.transform.parent = m_rootPanel.transform;
				m_infoPopup.transform.localPosition = Vector3.zero;
				m_infoPopup.transform.Find("Root").localScale = Vector3.one;
				m_infoPopup.gameObject.SetActive(false);
				m_infoPopup.CloseCallback = () => { m_infoPopup.gameObject.SetActive(false); };
			}
		}

		MBCardFrame2 cardFrame = MBUtil.GetComponent<MBCardFrame2>(sender);

		// A card without an info card opens nothing.
		if (cardFrame.m_infoCard == null)
		{
			return;
		}

		if (m_infoPopup != null)
		{
			m_infoPopup.OpenOnChannel(cardFrame);
		}
	}

	/// <summary>
	/// Linear search of MBCard.s_listCard for the card with this ID. Returns its default price, or
	/// 0 when no card matches.
	/// </summary>
	private double GetDefaultPrice(int id)
	{
		for (int i = 0; i < MBCard.s_listCard.Count; ++i)
		{
			if (id == MBCard.s_listCard[i].m_nId)
			{
				return MBCard.s_listCard[i].m_dDefaultPrice;
			}
		}

		return 0;
    }

    /// <summary>
    /// The numbered handlers select channels 1 to 7 directly.
    /// </summary>
    public void OnClickedChannel1()
    {
        SetSelectChannel(1);
    }

    public void OnClickedChannel2()
    {
        SetSelectChannel(2);
    }

    public void OnClickedChannel3()
    {
        SetSelectChannel(3);
    }

    public void OnClickedChannel4()
    {
        SetSelectChannel(4);
    }

    public void OnClickedChannel5()
    {
        SetSelectChannel(5);
    }

    public void OnClickedChannel6()
    {
        SetSelectChannel(6);
    }

    public void OnClickedChannel7()
    {
        SetSelectChannel(7);
    }

    /// <summary>
    /// Target of the EventDelegate bound in RefreshGrid; it receives the channel ID stored as
    /// parameter 0.
    /// </summary>
    void OnClickChannel(int nChannelID)
    {
        SetSelectChannel(nChannelID);
    }
}
