/*
 * Lists the results of a building arrangement, one grid row for each result, and shows each
 * building's info before and after. The grid's scroll view and panel are cached in Awake.
 * Scrolling is turned off when all rows fit in the panel's view.
 */
using UnityEngine;

public class MBBuildingArrangementResultPopup : MBPopupLayer
{
	public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_BuildingArrangementResult");


	public MBGrid grid;
	
	private UIScrollView scrollView;
	private UIPanel scrollViewPanel;
	
	private void Awake()
	{
		scrollView = grid.ScrollView;
		scrollViewPanel = grid.RootPanel;
	}

	public void UpdateInfo(MBUtilBuilding.ArrangeResult[] results)
	{	
		if(grid == null)
		{
			Debug.LogError("Grid를 찾을 수 없습니다.");
			return;
		}

		if(results == null)
		{
			return;
		}

		// Clearing the grid first stops rows from piling up when UpdateInfo is called again.
		grid.RemoveAll();
		
		for(int i=0; i < results.Length; i++)
		{
            GameObject go = grid.InsertObject(i, 0, true, 0f);
			if (go != null && go.GetComponent<MBBuildingArrangementResultItem>() != null)
            {
                // Rows that have no result item component are left blank.
                go.GetComponent<MBBuildingArrangementResultItem>().UpdateInfo(results[i].buildingInfo, results[i].buildingInfoBefore);
            }
		}

        grid.resetPosAll();
        if (grid.RootPanel != null)
        {
            // If the grid is shorter than the view height, it fits without scrolling, so dragging
            // is disabled.
            if (grid.height < grid.RootPanel.GetViewSize().y)
            {
                if(scrollView != null)
                {
                    scrollView.enabled = false;
                }
            }
            else if(scrollView != null)
            {
                scrollView.enabled = true;
            }
        }
	}
}
