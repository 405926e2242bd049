// Stands in for NGUI 3.x layout (UIScrollView, UIDragScrollView, UIGrid, UICenterOnChild, UITextList): panels move, grids lay out, lists keep lines.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	public Movement movement = Movement.Horizontal;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	UIPanel mPanel;
	bool mStarted;
	Vector3 mStartPos;
	Vector2 mStartClip;

	public UIPanel panel { get { Init(); return mPanel; } }

	void Awake() { Init(); }

	void Init()
	{
		if (mStarted) return;
		mStarted = true;
		mPanel = GetComponent<UIPanel>();
		mStartPos = transform.localPosition;
		mStartClip = mPanel != null ? mPanel.clipOffset : Vector2.zero;
	}

	/// <summary>Back to where the content started (its top or left end).</summary>
	public void ResetPosition()
	{
		Init();
		transform.localPosition = mStartPos;
		if (mPanel != null) mPanel.clipOffset = mStartClip;
		UpdateScrollbars();
	}

	/// <summary>Brings the scroll bars in line with the content.</summary>
	public void UpdatePosition() { UpdateScrollbars(); }

	void UpdateScrollbars()
	{
		Vector3 moved = transform.localPosition - mStartPos;
		if (horizontalScrollBar != null) horizontalScrollBar.value = Progress(-moved.x, true);
		if (verticalScrollBar != null) verticalScrollBar.value = Progress(moved.y, false);
	}

	float Progress(float moved, bool horizontal)
	{
		if (mPanel == null) return 0f;
		float view = horizontal ? mPanel.GetViewSize().x : mPanel.GetViewSize().y;
		return view > 0f ? Mathf.Clamp01(moved / view) : 0f;
	}

	/// <summary>Moves the content by a drag, along the allowed axes; the clip area follows so the panel shows it.</summary>
	public void Drag(Vector2 delta)
	{
		Init();
		if (movement == Movement.Horizontal) delta.y = 0f;
		else if (movement == Movement.Vertical) delta.x = 0f;
		transform.localPosition = transform.localPosition + new Vector3(delta.x, delta.y, 0f);
		if (mPanel != null) mPanel.clipOffset = new Vector2(mPanel.clipOffset.x - delta.x, mPanel.clipOffset.y - delta.y);
		UpdateScrollbars();
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void OnDrag(Vector2 delta)
	{
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (scrollView != null && enabled) scrollView.Drag(delta);
	}
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public bool repositionNow = false;

	void Start() { Reposition(); }

	void Update() { if (repositionNow) { repositionNow = false; Reposition(); } }

	/// <summary>Lays the (active) children out in cells, row by row or column by column.</summary>
	public void Reposition()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			float z = t.localPosition.z;
			t.localPosition = (arrangement == Arrangement.Horizontal)
				? new Vector3(cellWidth * x, cellHeight * -y, z)
				: new Vector3(cellWidth * y, cellHeight * -x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UICenterOnChild : MonoBehaviour
{
	/// <summary>This game's change: whether the list centers itself when it starts.</summary>
	public bool isRecenter = true;
	protected GameObject mCenteredObject;

	void Start() { if (isRecenter) Recenter(); }

	protected UIPanel FindPanel() { return NGUITools.FindInParents<UIPanel>(gameObject); }

	/// <summary>The items: this object's active children, or those of the grid under the panel this sits on.</summary>
	protected List<Transform> Items()
	{
		Transform root = transform;
		if (GetComponent<UIPanel>() != null && root.childCount == 1 && root.GetChild(0).GetComponent<UIGrid>() != null) root = root.GetChild(0);
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < root.childCount; i++)
			if (root.GetChild(i).gameObject.activeSelf) list.Add(root.GetChild(i));
		return list;
	}

	/// <summary>Where a transform sits in the space of root, one of its parents.</summary>
	protected static Vector3 LocalTo(Transform t, Transform root)
	{
		Vector3 p = t.localPosition;
		for (Transform parent = t.parent; parent != null && parent != root; parent = parent.parent)
		{
			Vector3 s = parent.localScale;
			p = new Vector3(p.x * s.x, p.y * s.y, p.z * s.z) + parent.localPosition;
		}
		return p;
	}

	protected static Vector2 ViewCenter(UIPanel panel)
	{
		return new Vector2(panel.clipOffset.x + panel.baseClipRegion.x, panel.clipOffset.y + panel.baseClipRegion.y);
	}

	/// <summary>Moves the panel so the item nearest its center is centered.</summary>
	public virtual void Recenter()
	{
		UIPanel panel = FindPanel();
		if (panel == null) return;
		Vector2 c = ViewCenter(panel);
		Transform best = null;
		float bestDist = float.MaxValue;
		foreach (Transform t in Items())
		{
			Vector3 p = LocalTo(t, panel.transform);
			float d = (p.x - c.x) * (p.x - c.x) + (p.y - c.y) * (p.y - c.y);
			if (d < bestDist) { bestDist = d; best = t; }
		}
		if (best != null) CenterOn(best);
	}

	/// <summary>Moves the panel so the target is in the middle of its view.</summary>
	public virtual void CenterOn(Transform target)
	{
		UIPanel panel = FindPanel();
		if (panel == null || target == null) return;
		Vector3 p = LocalTo(target, panel.transform);
		Vector2 c = ViewCenter(panel);
		Shift(panel, new Vector2(p.x - c.x, p.y - c.y));
		mCenteredObject = target.gameObject;
	}

	/// <summary>Scrolls the panel's content by offset: the panel moves back, its clip area forward.</summary>
	protected static void Shift(UIPanel panel, Vector2 offset)
	{
		UIScrollView sv = panel.GetComponent<UIScrollView>();
		if (sv != null && sv.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
		else if (sv != null && sv.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
		panel.transform.localPosition = panel.transform.localPosition - new Vector3(offset.x, offset.y, 0f);
		panel.clipOffset = new Vector2(panel.clipOffset.x + offset.x, panel.clipOffset.y + offset.y);
	}
}

public class UITextList : MonoBehaviour
{
	/// <summary>How many paragraphs are kept; the oldest go first.</summary>
	public int paragraphHistory = 100;
	public UILabel textLabel;
	protected readonly List<string> mParagraphs = new List<string>();

	/// <summary>Adds a paragraph and shows the kept ones on the label.</summary>
	public void Add(string text)
	{
		mParagraphs.Add(text ?? "");
		while (mParagraphs.Count > Mathf.Max(1, paragraphHistory)) mParagraphs.RemoveAt(0);
		if (textLabel == null) textLabel = GetComponentInChildren<UILabel>();
		if (textLabel != null) textLabel.text = string.Join("\n", mParagraphs.ToArray());
	}
}
