/*
 * Shows one line's nation toggles at the top of the landmark collection popup, styles the selected
 * toggle's label, and forwards nation clicks to the popup's nation list so it scrolls to that
 * nation. InitLineSet fills names and visibility from a group's nation list and records the
 * visible toggles in m_showTogList. OnClickNation later uses that list to tell whether the clicked
 * toggle is the last one shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class FMLandMarkCollectionLineSetItem : MonoBehaviour
{
    public UILabel LineTitle;
    public List<UILabel> NationTogTitleList = new List<UILabel>();
    public List<UIToggle> NationToggleList = new List<UIToggle>();
    public UIGrid NationGrid;

    private List<UIToggle> m_showTogList = new List<UIToggle>();
    private int m_nHeight;

    public int ObjHeight { get { return m_nHeight; } }

    public void InitLineSet(MB_NATION_GROUP _eLineIndex, List<MB_NATION> _nationList)
    {
        this.LineTitle.text = string.Format(MBText.landmark_line, (int)_eLineIndex);

        // Relies on NationTogTitleList having at least as many labels as NationToggleList; nations
        // beyond the toggle count get no label.
        for (int i = 0; i < _nationList.Count; i++)
        {
            if (i < this.NationToggleList.Count)
            {
                NationTogTitleList[i].text = MBCard.GetNationNameByCode(_nationList[i]);
            }
        }
        // Cleared before refilling so that a line with fewer nations does not leave the previous
        // line's toggles counted as visible.
        this.m_showTogList.Clear();
        for (int i = 0; i < this.NationToggleList.Count; i++)
        {
            this.NationToggleList[i].gameObject.SetActive(i < _nationList.Count);
            if (i < _nationList.Count)
            {
                this.m_showTogList.Add(this.NationToggleList[i]);
            }

            // The first toggle is always selected on init and given the selected label colours
            // directly.
            if (i == 0)
            {
                this.NationToggleList[i].value = true;
                MBUtil.SetTextMultiLabel(this.NationTogTitleList[i], this.NationTogTitleList[i].text, new Color32(255, 255, 255, 255), new Color32(32, 81, 132, 255));
            }
            else if (i > 0)
            {
                this.NationToggleList[i].value = false;
            }
        }
        this.NationGrid.Reposition();
    }

    public void OnClickNation(int _nButtonIndex)
    {
        var popup = MBUIStateManager.Instance.GetLoadedPopup(MBResConst.UI_POPUP_PATH + "Popup_building_collection_190318") as FMLandMarkCollectionPopup;
        // Passes whether the click is on the last visible toggle, plus NationSelect's summed row
        // counts for the nations before it, which SelectNation turns into a scroll target.
        popup.NationList.SelectNation(m_showTogList.Count - 1 == _nButtonIndex, popup.NationSelect.GetMultiply(_nButtonIndex), popup.NationSelect.GetMultiplyOffset(_nButtonIndex));

    }
    public void OnValueChange(bool _bValue, int _nButtonIndex)
    {
        this.NationTogTitleList[_nButtonIndex].effectStyle = _bValue ? UILabel.Effect.Outline8 : UILabel.Effect.None;
        if (_bValue)
        {
            MBUtil.SetTextMultiLabel(this.NationTogTitleList[_nButtonIndex], this.NationTogTitleList[_nButtonIndex].text, new Color32(255, 255, 255, 255), new Color32(32, 81, 132, 255));
        }
        else
        {
            MBUtil.SetTextMultiLabel(this.NationTogTitleList[_nButtonIndex], this.NationTogTitleList[_nButtonIndex].text, MBUtil.ColorBy256(34, 34, 34, 255), new Color32(0, 0, 0, 0));
        }
    }
}
