// Stand-in for the EZ GUI widget kit: the scroll list and its item containers. The list holds its items
// in order, parents them under itself, and reports clicks and selection.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollList : ControlBase
{
	public enum DIRECTION
	{
		TtoB_LtoR,
		BtoT_RtoL
	}

	public DIRECTION direction;
	public float itemSpacing;

	protected List<IUIListObject> items = new List<IUIListObject>();
	protected IUIListObject selectedItem;
	protected IUIObject lastClickedControl;
	private float scrollPos;

	public int Count { get { return items.Count; } }

	public IUIListObject SelectedItem { get { return selectedItem; } }

	public IUIObject LastClickedControl { get { return lastClickedControl; } }

	public float ScrollPosition
	{
		get { return scrollPos; }
		set { scrollPos = Mathf.Clamp01(value); }
	}

	public IUIListObject GetItem(int index)
	{
		if (index < 0 || index >= items.Count)
			return null;
		return items[index];
	}

	public void AddItem(GameObject itemGO)
	{
		IUIListObject item = itemGO.GetComponent<UIListItemContainer>();
		if (item == null)
		{
			Debug.LogError("GameObject \"" + itemGO.name + "\" has no list item.");
			return;
		}
		AddItem(item);
	}

	public void AddItem(IUIListObject item)
	{
		InsertItem(item, items.Count);
	}

	public void InsertItem(IUIListObject item, int position)
	{
		item.transform.parent = transform;
		item.SetList(this);
		items.Insert(Mathf.Clamp(position, 0, items.Count), item);
		PositionItems();
	}

	public void RemoveItem(int index, bool destroy)
	{
		if (index < 0 || index >= items.Count)
			return;
		IUIListObject item = items[index];
		items.RemoveAt(index);
		if (item == selectedItem)
			selectedItem = null;
		if (destroy)
			Object.Destroy(item.gameObject);
		else
			item.gameObject.SetActive(false);
		PositionItems();
	}

	public void ClearList(bool destroy)
	{
		foreach (IUIListObject item in items)
		{
			if (item == null || item.gameObject == null)
				continue;
			if (destroy)
				Object.Destroy(item.gameObject);
			else
				item.gameObject.SetActive(false);
		}
		items.Clear();
		selectedItem = null;
		lastClickedControl = null;
		scrollPos = 0f;
	}

	public void ScrollListTo(float pos)
	{
		ScrollPosition = pos;
	}

	/// <summary>
	/// The scrollTime argument is ignored here and the position jumps at once, unlike EZ GUI, which
	/// scrolls over that many seconds; an index of 2 in a list of 5 gives 2 / 4 = 0.5.
	/// </summary>
	public void ScrollToItem(int index, float scrollTime)
	{
		if (items.Count > 1)
			ScrollPosition = (float)index / (items.Count - 1);
		else
			ScrollPosition = 0f;
	}

	public void ScrollToItem(IUIListObject item, float scrollTime)
	{
		ScrollToItem(items.IndexOf(item), scrollTime);
	}

	// Lays the items out in order along the list's direction, itemSpacing apart, and numbers them.
	public void PositionItems()
	{
		float step = direction == DIRECTION.TtoB_LtoR ? -itemSpacing : itemSpacing;
		for (int i = 0; i < items.Count; i++)
		{
			items[i].Index = i;
			items[i].transform.localPosition = new Vector3(0f, i * step, 0f);
		}
	}

	// Each frame: items destroyed elsewhere leave the list, and the rest close up.
	public void LateUpdate()
	{
		if (items.RemoveAll(item => item == null || item.gameObject == null) > 0)
			PositionItems();
	}

	public void RepositionItems()
	{
		items.RemoveAll(item => item == null || item.gameObject == null);
		PositionItems();
	}

	public void DidSelect(IUIListObject item)
	{
		if (selectedItem != null)
			selectedItem.selected = false;
		selectedItem = item;
		item.selected = true;
		DidClick(item);
	}

	public void DidClick(IUIObject item)
	{
		lastClickedControl = item;
		FireValueChanged();
		InvokeMethod();
	}

	protected override void OnTapped()
	{
	}
}

public class UIListItemContainer : ControlBase, IUIListObject
{
	protected int index;
	private bool m_selected;
	private UIScrollList list;

	public int Index
	{
		get { return index; }
		set { index = value; }
	}

	public bool selected
	{
		get { return m_selected; }
		set { m_selected = value; }
	}

	public void SetList(UIScrollList c)
	{
		list = c;
	}

	public UIScrollList GetScrollList()
	{
		return list;
	}

	// The item's contents changed size: its list lays the items out again.
	public void ScanChildren()
	{
		if (list != null)
			list.PositionItems();
	}

	protected override void OnTapped()
	{
	}
}
