/*
 * Drives the tab bar that switches the land view between all cards and the four nation line
 * groups, or opens the building pack shop. OnEnable, Reset and tab clicks all go through
 * ChangeCardDectType. When the user's card list is empty, it starts a coroutine that fetches the
 * building inventory. It puts the tab highlight back on the previous tab and returns. The
 * coroutine then re-enters with bInvenRequested true and selects the requested tab. Choosing SHOP
 * also puts the highlight back on the previously current tab before the shop opens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MBUIBuildingTab : MonoBehaviour
{
    public enum BUILDINGTAB_TYPE
    {
        NULL = -1,
        ALL_CARD,
        LINE1_CARD,
        LINE2_CARD,
        LINE3_CARD,
        LINE4_CARD,
        SHOP,
        MAX
    };

    #region PUBLIC_MEMBER_VARIABLES

    public MBUiTab m_tabRoot;

    Scene021CardDeck mainScene;

    [HideInInspector]
    public float selectorDuration = 0.2f;

    #endregion PUBLIC_MEMBER_VARIABLES

    #region PROPERTIES

    BUILDINGTAB_TYPE currentTab = BUILDINGTAB_TYPE.NULL;

    #endregion PROPERTIES

    #region UNITY_STANDARD_FUNCTION
    void Awake()
    {
        // mainScene is taken from the same GameObject, and its m_landTab receives every group
        // selection.
        mainScene = GetComponent<Scene021CardDeck>();
    }

    void OnEnable()
    {
        // Marks ALL_CARD selected in the tab bar and then applies it, so each enable starts on the
        // all-card view.
        m_tabRoot.Set((int)BUILDINGTAB_TYPE.ALL_CARD, true);
        ChangeCardDectType(BUILDINGTAB_TYPE.ALL_CARD);
    }

    #endregion UNITY_STANDARD_FUNCTION

    #region PUBLIC_MEMBER_FUNCTIONS

    /// <summary>
    /// 랜드 리셋 - 선택된 탭을 기준으로 리셋.
    /// </summary>
    public void Reset()
    {
        // Reapplies whichever tab the tab bar currently shows, casting its index straight to the
        // enum.
        ChangeCardDectType((BUILDINGTAB_TYPE)m_tabRoot.SelectIndex);
    }


    /// <summary>
    /// Waits for the inventory request, run on the main frame, and then re-applies the type with
    /// bInvenRequested true. An empty list after the fetch is then shown instead of being fetched
    /// again.
    /// </summary>
    IEnumerator OnListCardUpdate(BUILDINGTAB_TYPE type)
    {
        yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuildingInven(null));

        ChangeCardDectType(type, true);
        m_tabRoot.Set((int)type, true);
    }

    public void OnClickedTab(MBUiTab tab)
    {
        ChangeCardDectType((BUILDINGTAB_TYPE)tab.SelectIndex);
    }

    /// <summary>
    /// Switches the land view to the given group, or opens the pack shop. bInvenRequested: the
    /// inventory was just fetched, so an empty card list is not fetched again.
    /// </summary>
    void ChangeCardDectType(BUILDINGTAB_TYPE type, bool bInvenRequested = false)
    {
        switch ( type )
        {
            case BUILDINGTAB_TYPE.SHOP:
                {
                    m_tabRoot.Set((int)currentTab, true);
                }
                break;

            case BUILDINGTAB_TYPE.ALL_CARD:
            case BUILDINGTAB_TYPE.LINE1_CARD:
            case BUILDINGTAB_TYPE.LINE2_CARD:
            case BUILDINGTAB_TYPE.LINE3_CARD:
            case BUILDINGTAB_TYPE.LINE4_CARD:
            {
                    // Empty card list and no fetch yet: start the fetch, restore the highlight and
                    // return without changing currentTab. OnListCardUpdate finishes the switch.
                    if (MBUserInfo.Instance.listCard.Count == 0 && !bInvenRequested)
                    {
                        StartCoroutine(OnListCardUpdate(type));
                        
                        m_tabRoot.Set((int)currentTab, true);
                        return;
                    }
                }
                break;
        }

        // Reached for SHOP, and for a card group whose list is non-empty or was just fetched. NULL
        // and MAX also land here and match no case in either switch.
        currentTab = type;

        switch (type) {
            case BUILDINGTAB_TYPE.SHOP:
                // 건물 팩 상점 부르기
                Scene400Store1.GoBuildingPackShop(true);
                break;
            // Each line tab maps to the matching nation group, and ALL_CARD maps to
            // MB_NATION_GROUP.ALL.
            case BUILDINGTAB_TYPE.LINE1_CARD:                
				mainScene.m_landTab.SelectedTap(MB_NATION_GROUP.FIRST_LINE);
				break;
				
            case BUILDINGTAB_TYPE.LINE2_CARD:
				mainScene.m_landTab.SelectedTap(MB_NATION_GROUP.SECOND_LINE);
				break;
				
            case BUILDINGTAB_TYPE.LINE3_CARD:
				mainScene.m_landTab.SelectedTap(MB_NATION_GROUP.THIRD_LINE);
				break;
				
            case BUILDINGTAB_TYPE.LINE4_CARD:
				mainScene.m_landTab.SelectedTap(MB_NATION_GROUP.FOURTH_LINE);
				break;

            case BUILDINGTAB_TYPE.ALL_CARD:
				mainScene.m_landTab.SelectedTap(MB_NATION_GROUP.ALL);
				break;
        }
    }



    #endregion PUBLIC_MEMBER_FUNCTIONS
}
