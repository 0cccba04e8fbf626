/*
 * Pairs an integer list index with a GameObject, defaulting to zero and null.
 */
using UnityEngine;

public class CListViewItem
{
    public int m_Index = 0;
    public GameObject m_GameObject = null;
}
