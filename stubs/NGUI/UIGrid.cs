// Stands in for NGUI's layout containers: UIGrid (places its active children in cells of a fixed
// size, a row or column at a time) and UITable (places them in columns sized by their widgets).
// Both lay out on Start, when repositionNow is set, or on Reposition().
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public delegate void OnReposition();

	public Arrangement arrangement = Arrangement.Horizontal;
	/// <summary>Cells in a row (horizontal) or column (vertical) before the next one starts; 0: no limit.</summary>
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow = false;
	public OnReposition onReposition;

	void Start() { Reposition(); }

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>The active children, in their order under the grid.</summary>
	public List<Transform> GetChildList()
	{
		Transform t = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform c = t.GetChild(i);
			if (c.gameObject.activeSelf) list.Add(c);
		}
		return list;
	}

	/// <summary>Puts each child in its cell: left to right and top to bottom from the grid's origin.</summary>
	public void Reposition()
	{
		repositionNow = false;
		List<Transform> list = GetChildList();
		int x = 0, y = 0;
		for (int i = 0; i < list.Count; ++i)
		{
			Transform t = list[i];
			Vector3 pos = t.localPosition;
			float depth = pos.z;
			pos = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, depth)
				: new Vector3(cellWidth * y, -cellHeight * x, depth);
			t.localPosition = pos;
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
		if (onReposition != null) onReposition();
	}
}

public class UITable : MonoBehaviour
{
	/// <summary>Children in a row before the next row starts; 0: all in one row.</summary>
	public int columns = 0;
	public Vector2 padding = Vector2.zero;
	public bool repositionNow = false;

	void Start() { Reposition(); }

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	// A child's size: that of its widget, or nothing.
	static Vector2 SizeOf(Transform t)
	{
		UIWidget w = NGUITools.GetOwn<UIWidget>(t.gameObject);
		return w != null ? new Vector2(w.width, w.height) : Vector2.zero;
	}

	/// <summary>Rows of children, each column as wide as its widest child and each row as tall as its tallest.</summary>
	public void Reposition()
	{
		repositionNow = false;
		Transform me = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < me.childCount; ++i)
		{
			Transform c = me.GetChild(i);
			if (c.gameObject.activeSelf) list.Add(c);
		}
		int cols = columns > 0 ? columns : Mathf.Max(1, list.Count);
		int rows = (list.Count + cols - 1) / cols;
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[Mathf.Max(1, rows)];
		for (int i = 0; i < list.Count; ++i)
		{
			Vector2 s = SizeOf(list[i]);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], s.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], s.y);
		}
		float y = 0f;
		for (int r = 0; r < rows; ++r)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < list.Count; ++c)
			{
				Transform t = list[r * cols + c];
				Vector2 s = SizeOf(t);
				t.localPosition = new Vector3(x + padding.x + s.x * 0.5f, y - padding.y - s.y * 0.5f, t.localPosition.z);
				x += colWidth[c] + padding.x * 2f;
			}
			y -= rowHeight[r] + padding.y * 2f;
		}
	}
}
