/*
 * Shows a popup with a channel title and a horizontally scrolling grid of building cards for one
 * channel level. Awake finds the labels, panels, scroll view and grid under "UIRoot" and makes one
 * hidden card the grid's only model, and Start then hooks UpdateScrollElement as the grid's
 * per-element callback. SetData or SetInfoWndMode fills the labels and calls RefreshGrid, which
 * stores buildingList; UpdateScrollElement later reads that list by index. While the popup is
 * enabled, the top info camera depth is raised to 9, and OnClickOK closes the popup and runs the
 * stored callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class Popup_ChannelChange : MBPopupLayer
{
    /// <summary>
    /// Applied to x and y both when the model card is created and on every element update, so
    /// reused cards keep the same size.
    /// </summary>
    float GRID_CARD_SCALE = 0.37f;

    public static string StateName = MBResConst.UI_POPUP_PATH + "Popup_ChannelChangeUp";
    public static string StateName_01 = MBResConst.UI_POPUP_PATH + "Popup_ChannelChangeDown";
    
    UILabel m_labelChannelName;
    UILabel m_labelChannelNameBg;
    
    UIPanel m_rootPanel;
    UIPanel m_scrollViewPanel;

    MBGridOptimized m_grid;

    List<int> buildingList;
    
    System.Action m_callback;

    float m_topMenuCameraDepth;

    UIScrollView m_scrollView;

    void Awake()
    {
        var uiRootTran = transform.Find("UIRoot");

        m_rootPanel = uiRootTran.GetComponent<UIPanel>();

        m_labelChannelName = uiRootTran.Find("Edit_1").GetComponent<UILabel>();
        // The nested label gets the same text as Edit_1 in both SetData and SetInfoWndMode, so the
        // two always show one string.
        m_labelChannelNameBg = uiRootTran.Find("Edit_1/Edit_1_1").GetComponent<UILabel>();

        var tranScrollView = uiRootTran.Find("ScrollView");
        if(tranScrollView != null)
        {
            m_scrollViewPanel = tranScrollView.GetComponent<UIPanel>();
            m_scrollView = tranScrollView.GetComponent<UIScrollView>();
        }

        var tranGrid = uiRootTran.Find("ScrollView/Grid");
        if (tranGrid != null)
        {
            m_grid = tranGrid.GetComponent<MBGridOptimized>();
        }

        if (m_grid != null)
        {
            // The loaded card is hidden and becomes the single model. Clearing the list first
            // replaces any models that were set in the prefab.
            var newCard = MBUtil.LoadCardPrefab<MBCardFrame2>(uiRootTran.gameObject);
            newCard.transform.localScale = new Vector3(GRID_CARD_SCALE,
                                                        GRID_CARD_SCALE, 
                                                        1.0f);
            newCard.gameObject.SetActive(false);
            m_grid.m_objModels.Clear();
            m_grid.m_objModels.Add(newCard);
        }
    }

    protected override void  Start()
    {
        if (m_grid != null)
        {
            // Without this hook, grid elements never receive card data.
            m_grid.OnElementUpdate = UpdateScrollElement;
        }

        base.Start();
    }

    void OnEnable()
    {
        // The previous depth is saved so OnDisable can put it back; this relies on every OnEnable
        // being paired with an OnDisable.
        m_topMenuCameraDepth = MBTopInfomation.Instance.CameraDepth;
        MBTopInfomation.Instance.CameraDepth = 9.0f;
    }
    void OnDisable()
    {
        MBTopInfomation.Instance.CameraDepth = m_topMenuCameraDepth;
    }

    public void SetData(int oldChannel, System.Action callback = null)
    {
        m_callback = callback;

        int oldChannelLevel = oldChannel;
        // m_bGradeUp picks the up or the down title format, and the channel name is inserted into
        // it.
        bool bGradeUp = MBGamePlayManager.Instance().m_bGradeUp;

        string strFormat = string.Format(bGradeUp ? MBText.make_room_channel_open_up_title : 
                                                     MBText.make_room_channel_open_down_title,
                                                     MBUtil.GetChannelName(oldChannelLevel));

        m_labelChannelName.text = strFormat;
        m_labelChannelNameBg.text = strFormat;

        // The depths rise from 531 to 533, so the scroll view panel draws above the root panel,
        // which draws above this popup's own panel.
        gameObject.GetComponent<UIPanel>().depth = 531;
        m_rootPanel.depth = 532;
        if (m_scrollViewPanel != null)
        {
            m_scrollViewPanel.depth = 533;
        }

        RefreshGrid(oldChannelLevel);
    }

    /// <summary>
    /// Shows only the bare channel name. Panel depths and the stored callback are left as they are.
    /// </summary>
    public void SetInfoWndMode(int channelLevel)
    {
        string strChannelName = MBUtil.GetChannelName(channelLevel);

        m_labelChannelName.text = strChannelName;
        m_labelChannelNameBg.text = strChannelName;

        RefreshGrid(channelLevel);
    }

    public void OnClickOK()
    {
        CloseStart();

        // The callback is optional and runs after the close has started.
        if(m_callback != null)
        {
            m_callback();
        }
    }

    void RefreshGrid(int channelLevel)
    {
        if(m_grid == null)
        {
            return;
        }

        // The replaced list is also what UpdateScrollElement indexes into.
        buildingList = MBDesignData.GetRoomBuildingList(channelLevel);

        m_grid.gameObject.SetActive(true);

        // Existing elements are reused through SetObject and missing indices are inserted.
        // Elements past the list count are left in place, and UpdateScrollElement returns early
        // for them.
        for (int i = 0; i < buildingList.Count; i++)
        {
            if (i < m_grid.Elements.Count)
            {
                m_grid.SetObject(i, 0, -1);
            }
            else
            {
                m_grid.InsertObject(i);
            }
        }
        m_grid.resetPosAll();

        if (null != m_scrollView)
        {
            UIPanel thisPanel = m_scrollView.GetComponent<UIPanel>();
            if ( null != thisPanel ) 
            {
                // Scrolling is turned off when all cells fit. For example, with width 800 and cell
                // size 200, 4 elements give 800 >= 800 and scrolling is off, while 5 elements turn
                // it on.
                if ( thisPanel.width >= m_grid.m_fCellSize * m_grid.Elements.Count ) 
                {
                    m_scrollView.enabled = false;
                }
                else 
                {
                    m_scrollView.enabled = true;
                }
            }
        }
    }

    void UpdateScrollElement(int index, int type, GameObject obj)
    {
        if (obj == null) return;

        if (buildingList == null || buildingList.Count <= index) return;

        MBCardFrame2 card = obj.GetComponent<MBCardFrame2>();
        
        int nCardId = buildingList[index];
        MBInfoCard InfoCard = new MBInfoCard(nCardId);
        // The card is built from the building id at this index.
        card.SetCard(InfoCard, 200);
        card.transform.localScale = new Vector3(GRID_CARD_SCALE,
                                                GRID_CARD_SCALE,
                                                1.0f);

        // The price comes from the card's start grade plus one.
        card.SetPrice(InfoCard.GetPriceEmptyCard((int)InfoCard.GetCard().m_eStartGrade + 1));
        card.Set100Buff(false);
        // Turning the object off and on makes Unity run the enable handlers of its components
        // again, so they pick up the new card data.
        obj.SetActive(false);
        obj.SetActive(true);
    }

    double GetDefaultPrice(int id)
    {
        for (int i = 0; i < MBCard.s_listCard.Count; i++)
        {
            if (id == MBCard.s_listCard[i].m_nId)
            {
                return MBCard.s_listCard[i].m_dDefaultPrice;
            }
        }

        return 0;
    }
}
