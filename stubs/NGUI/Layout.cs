// Stand-in for the NGUI UI toolkit: layout and scrolling (UIGrid, UITable, UIWrapContent, UIScrollView,
// UIDragScrollView, UIDraggableCamera, UIDragCamera, UIStretch). Layouts place the children's transforms;
// scrolling moves transforms and clip offsets. No input device drives a drag here: a drag arrives as the
// "OnDrag" message or through the called methods.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Places its children in cells of cellWidth × cellHeight, row by row, maxPerLine to a row (0: one row).</summary>
public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine;
	public bool hideInactive = true;
	public bool repositionNow;

	bool mStarted;

	void LateUpdate()
	{
		if (!mStarted || repositionNow)
		{
			mStarted = true;
			repositionNow = false;
			Reposition();
		}
	}

	List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf)
				list.Add(t);
		}
		return list;
	}

	/// <summary>The index-th laid-out child, or null.</summary>
	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index >= 0 && index < list.Count ? list[index] : null;
	}

	/// <summary>Takes the child out of the grid at once (it no longer counts in a layout).</summary>
	public bool RemoveChild(Transform t)
	{
		if (t == null || t.parent != transform)
			return false;
		t.parent = null;
		return true;
	}

	public void Reposition()
	{
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; i++)
		{
			int x = maxPerLine > 0 ? i % maxPerLine : i;
			int y = maxPerLine > 0 ? i / maxPerLine : 0;
			Transform t = list[i];
			t.localPosition = new Vector3(x * cellWidth, -y * cellHeight, t.localPosition.z);
		}
	}
}

/// <summary>
/// Places its children by the size of their widgets: left to right, columns to a row (0: one row), each column
/// as wide and each row as tall as its largest child. The order is the children's, or the sorting's.
/// </summary>
public class UITable : MonoBehaviour
{
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public int columns;
	public Sorting sorting = Sorting.None;
	public bool hideInactive = true;
	public Vector2 padding = Vector2.zero;
	public bool repositionNow;

	bool mStarted;

	// Subclasses keep their own Start/Update, so the first layout and repositionNow are handled here.
	void LateUpdate()
	{
		if (!mStarted || repositionNow)
		{
			mStarted = true;
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>The children that take part in the layout, in layout order.</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf)
				list.Add(t);
		}
		if (sorting != Sorting.None)
			Sort(list);
		return list;
	}

	protected virtual void Sort(List<Transform> list)
	{
		switch (sorting)
		{
			case Sorting.Alphabetic:
				list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
				break;
			case Sorting.Horizontal:
				list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
				break;
			case Sorting.Vertical:
				list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
				break;
		}
	}

	public void Reposition()
	{
		List<Transform> list = GetChildList();
		int cols = columns > 0 ? columns : Mathf.Max(1, list.Count);
		int rows = (list.Count + cols - 1) / cols;
		Bounds[] bounds = new Bounds[list.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];
		for (int i = 0; i < list.Count; i++)
		{
			bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(list[i]);
			Vector3 size = bounds[i].size;
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], size.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], size.y);
		}
		float y = 0f;
		for (int r = 0; r < rows; r++)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < list.Count; c++)
			{
				int i = r * cols + c;
				Transform t = list[i];
				Vector3 pos = t.localPosition;
				pos.x = x + padding.x - bounds[i].min.x;
				pos.y = -(y + padding.y) - bounds[i].max.y;
				t.localPosition = pos;
				x += colWidth[c] + padding.x * 2f;
			}
			y += rowHeight[r] + padding.y * 2f;
		}
	}
}

/// <summary>
/// Reuses a few rows for a long list: the children stand itemSize apart downwards, child i showing row -i
/// (rows count down from 0). Rows within minIndex..maxIndex (any row when both are equal) are shown and handed to
/// onInitializeItem; the others are hidden.
/// </summary>
public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public int minIndex;
	public int maxIndex;
	public OnInitializeItem onInitializeItem;

	void Start()
	{
		ResetChildPositions();
	}

	List<Transform> Children()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
			list.Add(transform.GetChild(i));
		return list;
	}

	public void SortAlphabetically()
	{
		List<Transform> list = Children();
		list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		Place(list);
	}

	public void ResetChildPositions()
	{
		Place(Children());
	}

	void Place(List<Transform> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			Transform t = list[i];
			t.localPosition = new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(t, i);
		}
	}

	void UpdateItem(Transform item, int index)
	{
		int realIndex = Mathf.RoundToInt(item.localPosition.y / itemSize);
		bool inRange = minIndex == maxIndex || (realIndex >= minIndex && realIndex <= maxIndex);
		item.gameObject.SetActive(inRange);
		if (inRange && onInitializeItem != null)
			onInitializeItem(item.gameObject, index, realIndex);
	}
}

/// <summary>
/// Scrolls its content (the children) inside the clipped area of the panel on the same object: moving the
/// content by d moves the transform by d and the panel's clipOffset by -d.
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public bool restrictWithinPanel = true;
	public Vector3 currentMomentum = Vector3.zero;

	UIPanel mPanel;
	Vector3 mStartPosition;
	Vector2 mStartOffset;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
				mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	void Awake()
	{
		mStartPosition = transform.localPosition;
		if (panel != null)
			mStartOffset = panel.clipOffset;
	}

	/// <summary>Stops the movement that is still going on.</summary>
	public void DisableSpring()
	{
		currentMomentum = Vector3.zero;
	}

	/// <summary>Puts the content back where it started.</summary>
	public void ResetPosition()
	{
		currentMomentum = Vector3.zero;
		transform.localPosition = mStartPosition;
		if (panel != null)
			panel.clipOffset = mStartOffset;
	}

	internal void MoveRelative(Vector3 delta)
	{
		transform.localPosition += delta;
		if (panel != null)
			panel.clipOffset -= new Vector2(delta.x, delta.y);
	}

	/// <summary>Moves the content so that it covers the clipped area (or starts at its top-left when smaller).</summary>
	public bool RestrictWithinBounds(bool instant)
	{
		UIPanel p = panel;
		if (p == null)
			return false;
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform);
		if (b.size == Vector3.zero)
			return false;
		Vector2 viewMin = p.clipOffset - new Vector2(p.width, p.height) * 0.5f;
		Vector2 viewMax = p.clipOffset + new Vector2(p.width, p.height) * 0.5f;
		float dx = Constrain(b.min.x, b.max.x, viewMin.x, viewMax.x, true);
		float dy = Constrain(b.min.y, b.max.y, viewMin.y, viewMax.y, false);
		if (dx == 0f && dy == 0f)
			return false;
		// The view moves against the transform, so the content moves by (dx, dy) relative to it.
		MoveRelative(new Vector3(dx, dy, 0f));
		return true;
	}

	// The shift of [min, max] that makes it cover [viewMin, viewMax], or start at its min (max) end when shorter.
	static float Constrain(float min, float max, float viewMin, float viewMax, bool alignMin)
	{
		if (max - min <= viewMax - viewMin)
			return alignMin ? viewMin - min : viewMax - max;
		if (min > viewMin)
			return viewMin - min;
		if (max < viewMax)
			return viewMax - max;
		return 0f;
	}

	internal void Drag(Vector2 delta)
	{
		MoveRelative(new Vector3(delta.x, delta.y, 0f));
		if (restrictWithinPanel)
			RestrictWithinBounds(true);
	}
}

/// <summary>Passes the drags on its object to the scroll view.</summary>
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void OnDrag(Vector2 delta)
	{
		if (scrollView != null && enabled)
			scrollView.Drag(delta);
	}
}

/// <summary>
/// A camera that is dragged over a list: a drag moves it against the finger, scaled per axis by scale (0 locks an
/// axis), and keeps its centre within the widgets of rootForBounds.
/// </summary>
public class UIDraggableCamera : MonoBehaviour
{
	public Transform rootForBounds;
	public Vector2 scale = Vector2.one;
	public bool smoothDragStart = true;
	public Vector2 currentMomentum = Vector2.zero;

	public void Drag(Vector2 delta)
	{
		Vector3 pos = transform.localPosition;
		pos.x -= delta.x * scale.x;
		pos.y -= delta.y * scale.y;
		transform.localPosition = pos;
		ConstrainToBounds();
	}

	/// <summary>Moves along the unlocked axes by delta (as a wheel turn does).</summary>
	public void Scroll(float delta)
	{
		currentMomentum = Vector2.zero;
		Drag(new Vector2(delta, delta));
	}

	void ConstrainToBounds()
	{
		if (rootForBounds == null || transform.parent == null)
			return;
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform.parent, rootForBounds);
		if (b.size == Vector3.zero)
			return;
		Vector3 pos = transform.localPosition;
		if (scale.x != 0f)
			pos.x = Mathf.Clamp(pos.x, b.min.x, b.max.x);
		if (scale.y != 0f)
			pos.y = Mathf.Clamp(pos.y, b.min.y, b.max.y);
		transform.localPosition = pos;
	}
}

/// <summary>Passes the drags on its object to a draggable camera.</summary>
public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;

	void OnDrag(Vector2 delta)
	{
		if (draggableCamera != null && enabled)
			draggableCamera.Drag(delta);
	}
}

/// <summary>Would stretch its widget over the UI camera's view; nothing is drawn, so it only keeps the camera.</summary>
public class UIStretch : MonoBehaviour
{
	public Camera uiCamera;
}
