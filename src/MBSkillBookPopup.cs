/*
 * Fills a popup grid with building skills. Start looks up skill data for each configured skill
 * type and keeps only the lookups that return data, then UpdateInfo rebuilds the grid with one row
 * per kept entry. Each row shows an icon, a name and info text. Row i always shows
 * skillDataList[i].
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class MBSkillBookPopup : MBPopupLayer
{
	public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_skill_tuto");
	public MBGrid skillGrid;

	public GAME_SKILL_BUILDING_CARD[] skillTypeList;


	// Protected, Private Methods
	protected override void Start()
	{
		base.Start();

		for (int i = 0; i < skillTypeList.Length; i++)
		{
			// Types with no data are skipped, so row i need not match skillTypeList[i].
			MBSkillData data = MBSkillData.GetBuildingSkillByID((int)skillTypeList[i]);
			if (data != null)
			{
				skillDataList.Add(data);
			}
		}

		UpdateInfo();
	}


	private List<MBSkillData> skillDataList = new List<MBSkillData>();


	private void UpdateInfo()
	{
		if (null == skillGrid)
			return;

		// Clearing first stops repeated calls from stacking duplicate rows.
		skillGrid.RemoveAll();

		for (int i = 0; i < skillDataList.Count; ++i)
		{
			int nIndex = i;
			// Clamps the model index to the last grid model once i passes the number of grid models.
			if (nIndex >= skillGrid.m_objModels.Count)
				nIndex = skillGrid.m_objModels.Count - 1;

			GameObject obj = skillGrid.InsertObject(i, nIndex, true, 0f);
			UpdateInfo(i, obj);
		}

		skillGrid.resetPosAll();
	}

	private void UpdateInfo(int index, GameObject obj)
	{
		if (index < 0)
			return;
		if (index >= skillGrid.Elements.Count)
			return;
		if (null == obj)
			return;

		MBSkillData data = skillDataList[index];
		if (null == data)
			return;

		MBUIBinder binder = obj.GetComponent<MBUIBinder>();
		if (null == binder)
			return;

		// Binder slot 0 is the icon, and slots 1 and 2 are the name and info labels.
		UISprite img = binder.GetUI<UISprite>(0);
		img.spriteName = data.strImg;

		MBNGUIUtil.SetLabelText(binder.GetUI(1), data.strName);
		MBNGUIUtil.SetLabelText(binder.GetUI(2), data.strInfo);
	}
}
