/*
 * Appends a labelled option to a grid, registers it as an enabled tab element and resizes the
 * background to fit the grid.
 */
using System;
using UnityEngine;
public class LangList : MonoBehaviour
{
    public UISprite bgSprite;
    public MBGrid grid;
    public MBUiTab tab;

    public void AddOption(string str)
    {
        // The new element goes at the current end of the grid, so after insertion it sits at index
        // Count - 1, which the tween target below relies on.
        GameObject item = this.grid.InsertObject(this.grid.m_objElements.Count, 0, true, 0f);
        this.grid.resetPosAll();
        item.SetActive(true);
        item.GetComponent<TweenPosition>().to = this.grid.GetPos(this.grid.m_objElements.Count - 1);
        item.GetComponent<MBUIBinder>().GetUI(0).GetComponent<UILabel>().text = str;
        this.tab.m_listElement.Add(item);
        this.tab.m_listElementEnable.Add(true);
        // Run this after insertion so the background height includes the new row.
        this.bgSprite.height = this.grid.height;
    }
}
