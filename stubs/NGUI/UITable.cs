// Stand-in for NGUI: lays its (active) children out in a table, each cell as big as its widgets, sorted by name when asked; written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public delegate void OnReposition();

	public enum Direction { Down, Up }

	public enum Sorting { None, Alphabetic }

	/// <summary>Cells a row; 0 for one column.</summary>
	public int columns = 0;
	public Direction direction = Direction.Down;
	public Sorting sorting = Sorting.None;
	public bool hideInactive = true;
	public Vector2 padding = Vector2.zero;
	public OnReposition onReposition;

	void Start()
	{
		Reposition();
	}

	List<Transform> GetChildList()
	{
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		if (sorting == Sorting.Alphabetic) list.Sort(UIGrid.SortByName);
		return list;
	}

	/// <summary>
	/// Measures each child's widgets; a column is as wide as its widest cell and a row as tall as its tallest;
	/// rows go down (or up) from the origin, the cells' top left corners at the grid points.
	/// </summary>
	public void Reposition()
	{
		List<Transform> children = GetChildList();
		int cols = columns > 0 ? columns : 1;
		int rows = (children.Count + cols - 1) / cols;
		Bounds[] bounds = new Bounds[children.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[Mathf.Max(1, rows)];
		for (int i = 0; i < children.Count; ++i)
		{
			bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(children[i], !hideInactive);
			int c = i % cols, r = i / cols;
			colWidth[c] = Mathf.Max(colWidth[c], bounds[i].size.x);
			rowHeight[r] = Mathf.Max(rowHeight[r], bounds[i].size.y);
		}

		float y = 0f;
		for (int r = 0; r < rows; ++r)
		{
			float x = 0f;
			for (int c = 0; c < cols; ++c)
			{
				int i = r * cols + c;
				if (i >= children.Count) break;
				Transform t = children[i];
				Bounds b = bounds[i];
				float top = (direction == Direction.Down) ? -y : y + rowHeight[r];
				t.localPosition = new Vector3(x - b.min.x, top - b.max.y, t.localPosition.z);
				x += colWidth[c] + padding.x * 2f;
			}
			y += rowHeight[r] + padding.y * 2f;
		}
		if (onReposition != null) onReposition();
	}
}
