// Stand-in for NGUI's layout (UIGrid, UITable, UIPanel, UIRoot, SpringPanel, SpringPosition, UIDragScrollView): grids order and place their children.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// What grids and tables share: they lay out their children at the start and when asked to.
public abstract class UILayout : MonoBehaviour
{
	public bool sorted;
	public bool hideInactive = true;
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public abstract void Reposition();
}

public class UIGrid : UILayout
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	// Places the children cell by cell, sorted by name if asked (keeping their order otherwise).
	public override void Reposition()
	{
		List<Transform> list = Layout.Children(transform, sorted, hideInactive);
		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UITable : UILayout
{
	public int columns;
	public Vector2 padding = Vector2.zero;

	// Rows (or a single column) sized by each child's widget.
	public override void Reposition()
	{
		List<Transform> list = Layout.Children(transform, sorted, hideInactive);
		float x = 0f, y = 0f, rowHeight = 0f;
		int col = 0;
		foreach (Transform t in list)
		{
			UIWidget w = t.GetComponentInChildren<UIWidget>();
			float width = w != null ? w.width : 0f, height = w != null ? w.height : 0f;
			t.localPosition = new Vector3(x + padding.x, -y - padding.y, t.localPosition.z);
			rowHeight = Mathf.Max(rowHeight, height + padding.y * 2f);
			x += width + padding.x * 2f;
			if (columns <= 0 || ++col >= columns)
			{
				x = 0f; col = 0;
				y += rowHeight;
				rowHeight = 0f;
			}
		}
	}
}

static class Layout
{
	public static List<Transform> Children(Transform parent, bool sorted, bool hideInactive)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform t = parent.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		if (sorted)
		{
			list = list.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
			for (int i = 0; i < list.Count; i++) list[i].SetSiblingIndex(i);
		}
		return list;
	}

	public static Vector3 Spring(Vector3 from, Vector3 to, float strength, float delta)
	{
		return Vector3.Lerp(from, to, 1f - Mathf.Exp(-strength * delta));
	}
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public int depth;
	public float width = 1280f;
	public float height = 720f;
}

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	public int manualHeight = 720;

	public int activeHeight { get { return manualHeight; } }

	void OnEnable() { list.Add(this); }

	void OnDisable() { list.Remove(this); }
}

public class SpringPosition : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	void Update()
	{
		Vector3 pos = Layout.Spring(transform.localPosition, target, strength, RealTime.deltaTime);
		if ((pos - target).sqrMagnitude < 0.01f)
		{
			pos = target;
			enabled = false;
		}
		transform.localPosition = pos;
	}
}

// A scroll panel springs to its target the way a moved widget does.
public class SpringPanel : SpringPosition
{
}

public class UIDragScrollView : MonoBehaviour
{
}
