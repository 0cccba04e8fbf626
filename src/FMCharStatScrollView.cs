using UnityEngine;

/// <summary>
/// Stat list of the character info view (prefab CharStat_181231): the status bars sit in CharGrid
/// inside the CharScrollView, scrolled with ScrollBar.
/// </summary>
public class FMCharStatScrollView : MonoBehaviour
{
	public UIScrollView	CharScrollView;
	public UIGrid		CharGrid;
	public UIScrollBar	ScrollBar;
}
