/*
 * Shows a general's bag as pages of 15 cells and handles dragging items between bag cells and
 * equipment slots. Init sorts the item list by slot, builds one nav button per page and draws page
 * 1. Nav2Page rebuilds the cells of a page from bagList. OnDragDrop moves item buttons between
 * cells through MoveItem, which also rewrites each item's slot; it keeps bagList in step and
 * reports changes through panelCtrl or equipCtrl. While an item is being dragged, focusItem is
 * set, and page, tidy and item presses are ignored.
 */
using System.Collections.Generic;
using System;

using SelveLix.Data;
using UnityEngine;

public class BagContCtrl : MonoBehaviour
{
    /// <summary>
    /// Slots are numbered from 1 across all pages, so page p holds slots (p-1)*15+1 to p*15.
    /// </summary>
    private const int PAGE_SIZE = 15;

    public GameObject bagNavPrefab;

    public GameObject bagItemPrefab;

    public Transform cells;

    public UIButton tidyBtn;

    public UIScrollList navScroll;

    public SpriteText remainCash;

    public SpriteText remainGold;

    public EquipmentAttrConCtrl attrCtrl;

    public GeneralEquipmentContCtrl equipCtrl;

    public GeneralEquipmentPanelCtrl panelCtrl;

    public AudioSource audioSource;

    private CityManager cityManager;

    /// <summary>
    /// Items currently in the bag: a drop onto equipment removes the item, and an item taken off is
    /// added back.
    /// </summary>
    public List<BagItem> bagList;

    /// <summary>
    /// The item being dragged, or null. It is set when a drag begins and cleared on drop or cancel.
    /// </summary>
    private BagItem focusItem;

    private int pageNo = 1;

    void Start()
    {

        tidyBtn.SetValueChangedDelegate(OnPressTidy);

        cityManager = FindObjectOfType(typeof(CityManager)) as CityManager;

        UserManager.Instance.AddCityResourceChangedEvent(OnCityResourceChanged);
    }

    public void Init(List<BagItem> list)
    {
        bagList = list;

        // Sorting puts the highest slot last, and GetPages relies on that.
        bagList.Sort(SortBySlot);

        // 翻页按键
        navScroll.ClearList(true);
        int pageSum = GetPages();
        for (int i = 1; i <= pageSum; i++)
        {
            GameObject navItem = CreateBagNav(i);
            navScroll.AddItem(navItem);
        }

        pageNo = 1;

        Nav2Page(pageNo);

        // Refreshes the gold and cash labels from the current resource data without waiting for a
        // change event.
        OnCityResourceChanged(this, new ChangeUIEventArgs(UserManager.Instance.CityResourceData));

        tidyBtn.controlIsEnabled = bagList.Count > 0;

        // If the item shown in the attribute view is still in the new list, it is shown again with
        // the fresh data.
        foreach (BagItem bag in bagList)
        {
            if (attrCtrl.item != null && attrCtrl.item.id == bag.id)
            {
                attrCtrl.Init(bag);
            }
        }
    }

    private void Nav2Page(int pageNo)
    {
        //find selected page nav.
        for (int i = 0; i < navScroll.Count; i++)
        {
            UIButton stateBtn = navScroll.GetItem(i).transform.FindChild("state icon").GetComponent<UIButton>();
            // Every nav button is reset, and then only the one at index pageNo - 1 is made active.
            stateBtn.SetControlState(UIButton.CONTROL_STATE.NORMAL);

            if (i == pageNo - 1)
            {
                stateBtn.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
            }
        }

        foreach (Transform child in cells)
        {
            // Each cell is passed to Util.Clear before the page is refilled.
            Util.Clear(child, true);
        }

        // For page 2, start is 16, so cells bagcell_1 to bagcell_15 get Data 16 to 30. The cells
        // must be named bagcell_1 through bagcell_15.
        int start = (pageNo - 1) * PAGE_SIZE + 1;
        for (int i = 0; i < PAGE_SIZE; i++)
        {
            Transform cell = cells.FindChild("bagcell_" + (i + 1));

            UIButton cellBtn = cell.GetComponent<UIButton>();
            // A cell's Data is its global slot number, and MoveItem copies it into any item
            // dropped there.
            cellBtn.Data = start + i;

            BagItem item = GetItemBySlot(start + i);
            if (item != null)
            {
                GameObject obj = CreateBagItem(item);
                // The name must contain bagitem, because drop handling recognises targets by name.
                obj.name = "bagitem-" + item.id;

                obj.transform.AsChild(cell);
            }
        }
    }

    public bool Draging
    {
        get
        {
            return focusItem != null;
        }
    }

    private void OnDragDrop(EZDragDropParams parms)
    {
        // Drags do nothing unless the general now shown is in the normal state.
        if (panelCtrl.curGen.AttData.State != (int)GeneralAttributes.ST.NORMAL)
        {
            return;
        }
        BagItem currItem = (BagItem)((IEZDragDrop)parms.dragObj).Data;
        // While one item is focused, events from any other dragged item are ignored.
        if (focusItem != null && focusItem.id != currItem.id)
        {
            return;
        }

        if (parms.evt == EZDragDropEvent.DRAG_BEGIN)
        {
            // The item is selected before focusItem is set, because OnPressBagItem returns early
            // once a drag is in progress.
            OnPressBagItem(parms.dragObj);
            focusItem = (BagItem)((IEZDragDrop)parms.dragObj).Data;

            // Locks dragging on every other bag item; SetDragState skips the focused one.
            SetDragState(false);
        }

        if (parms.evt == EZDragDropEvent.DROP)
        {
            // Dragging is unlocked and focus cleared before any check, so every early return below
            // still leaves dragging enabled.
            SetDragState(true);
            focusItem = null;

            Transform target = ((IEZDragDrop)parms.dragObj).DropTarget.transform;

            // Drops on anything other than bag or equip cells, items, or the auto-equip target are
            // ignored; dragging has already been unlocked above.
            if (target.name.IndexOf("bagcell") == -1 && target.name.IndexOf("equipcell") == -1
                && target.name.IndexOf("bagitem") == -1 && target.name.IndexOf("equipitem") == -1
                && target.name.IndexOf("autoequip") == -1)
            {
                return;
            }

            SoundManager.Instance.PlayEquipItem(audioSource);

            UIButton dragBtn = parms.dragObj as UIButton;

            if (target.name.IndexOf("bagitem") != -1)
            {
                // Swapping applies only to items dragged out of a bag cell.
                if (dragBtn.transform.parent.name.IndexOf("bagcell") == -1)
                {
                    return;
                }
                //swap
                UIButton destItem = ((IEZDragDrop)parms.dragObj).DropTarget.GetComponent<UIButton>(); ;
                UIButton destSlot = destItem.transform.parent.GetComponent<UIButton>();
                UIButton currSlot = dragBtn.transform.parent.GetComponent<UIButton>();

                // Each button moves into the other's cell and takes that cell's slot number. Both
                // items' new slots are then sent together.
                MoveItem(currSlot, destItem);
                MoveItem(destSlot, dragBtn);

                panelCtrl.SendUpdateBagItemSlot((BagItem)destItem.Data, (BagItem)dragBtn.Data);

                ((IEZDragDrop)parms.dragObj).DropHandled = true;
            }

            if (target.name.IndexOf("bagcell") != -1)
            {
                if (target.childCount > 0)
                {
                    return;
                }
                SoundManager.Instance.PlayEquipItem(audioSource);
                UIButton destSlot = ((IEZDragDrop)parms.dragObj).DropTarget.GetComponent<UIButton>(); ;
                // An item coming from an equipment cell is taken off: it rejoins bagList, gets the
                // bag name back, and equipCtrl is told it was removed.
                if (dragBtn.transform.parent.name.IndexOf("equipcell") != -1)   //take off
                {
                    MoveItem(destSlot, dragBtn);
                    bagList.Add((BagItem)dragBtn.Data);
                    dragBtn.transform.name = "bagitem";
                    equipCtrl.DropEquipment((BagItem)dragBtn.Data);
                }
                else
                {
                    MoveItem(destSlot, dragBtn);
                    panelCtrl.SendUpdateBagItemSlot((BagItem)dragBtn.Data);
                }

                ((IEZDragDrop)parms.dragObj).DropHandled = true;
            }

            if (target.name.IndexOf("autoequip") != -1 || target.name.IndexOf("equipcell") != -1 || target.name.IndexOf("equipitem") != -1)
            {
                // Equipping needs an item from a bag cell whose required level does not exceed the
                // general's level. With a requirement of 20, a level 19 general cannot equip it.
                if (dragBtn.transform.parent.name.IndexOf("bagcell") == -1)
                {
                    return;
                }
                var item = (BagItem)dragBtn.Data;
                if (item.requiredLevel > equipCtrl.curGen.AttData.Level)
                {
                    return;
                }

                foreach (Transform slotTrans in equipCtrl.equipSlots)
                {
                    // The part of the slot name after the first underscore is read as the
                    // inventory type, for example 3 for a name of the form prefix_3.
                    int inventoryType = Convert.ToInt32(slotTrans.name.Split('_')[1]);
                    if (inventoryType == item.inventoryType)
                    {
                        // An empty matching slot simply receives the item, and the item leaves
                        // bagList.
                        if (slotTrans.childCount == 0)
                        {
                            UIButton slot = slotTrans.GetComponent<UIButton>();
                            MoveItem(slot, dragBtn);
                            bagList.Remove((BagItem)dragBtn.Data);
                            dragBtn.transform.name = "equipitem";
                            equipCtrl.PutEquipment((BagItem)dragBtn.Data);
                            SoundManager.Instance.PlayEquipItem(audioSource);
                        }
                        else
                        {
                            UIButton currEquipItem = slotTrans.GetChild(0).GetComponent<UIButton>();
                            UIButton equipSlot = currEquipItem.transform.parent.GetComponent<UIButton>();
                            // The bag cell is read before any move, because moving dragBtn changes
                            // its parent.
                            UIButton bagItemSlot = dragBtn.transform.parent.GetComponent<UIButton>();

                            // The worn item goes to the dragged item's bag cell and rejoins
                            // bagList, then the dragged item takes the equipment slot. The names
                            // are swapped so later drops classify both buttons correctly.
                            MoveItem(bagItemSlot, currEquipItem);
                            bagList.Add((BagItem)currEquipItem.Data);

                            MoveItem(equipSlot, dragBtn);
                            bagList.Remove((BagItem)dragBtn.Data);


                            dragBtn.transform.name = "equipitem";
                            currEquipItem.transform.name = "bagitem";
                            equipCtrl.PutEquipment((BagItem)dragBtn.Data);
                            SoundManager.Instance.PlayEquipItem(audioSource);
                        }
                        ((IEZDragDrop)parms.dragObj).DropHandled = true;
                        break;
                    }
                }
            }
        }

        // A cancelled drag unlocks dragging and clears focus; a drop has done so as it began.
        if (parms.evt == EZDragDropEvent.DRAG_CANCEL)
        {
            SetDragState(true);
            focusItem = null;
        }
    }

    private void SetDragState(bool state)
    {
        // Acts on every BagItemCtrl in the scene, not only those on this page.
        BagItemCtrl[] items = FindObjectsOfType(typeof(BagItemCtrl)) as BagItemCtrl[];
        foreach (BagItemCtrl item in items)
        {// to avoid error when forcing draging,set picked item state keep original.
            if (focusItem != null && focusItem.id == item.item.id)
            {
                continue;
            }
            item.GetComponent<UIButton>().isDraggable = state;
        }
    }

    private void MoveItem(UIButton destSlot, UIButton dragBtn)
    {
        var currItem = (BagItem)dragBtn.Data;
        // The destination's Data must be an int. The item's slot becomes that value, and its
        // button is reparented under the destination.
        currItem.slot = (int)destSlot.Data;

        dragBtn.transform.AsChild(destSlot.transform);
    }

    private void OnPressBagNav(IUIObject obj)
    {
        if (Draging)
        {
            return;
        }

        // Nav buttons carry their page number as Data, which CreateBagNav sets.
        pageNo = (int)((IEZDragDrop)obj).Data;

        Nav2Page(pageNo);
    }

    public void OnPressBagItem(IUIObject obj)
    {
        if (Draging)
        {
            return;
        }

        SoundManager.Instance.PlayEquipmentClick(audioSource);
        BagItem item = null;

        // A null press clears the selection: no background stays highlighted, and the attribute
        // view gets null.
        if (obj != null)
        {
            item = ((IEZDragDrop)obj).Data as BagItem;
        }

        BagItemCtrl[] items = FindObjectsOfType(typeof(BagItemCtrl)) as BagItemCtrl[];
        foreach (BagItemCtrl itemCtrl in items)
        {
            // Only the item whose id matches keeps its highlight.
            itemCtrl.background.renderer.enabled = item != null && item.id == itemCtrl.item.id;
        }

        attrCtrl.Init(item);
    }

    private void OnPressTidy(IUIObject obj)
    {
        if (Draging)
        {
            return;
        }
        panelCtrl.SendTidyBag();
    }

    public void OnSell(long id, int amout)
    {
        BagItem item = GetItemById(id);
        if (item != null)
        {
            // If the sold id is not in bagList, nothing is removed, but the page is still redrawn
            // and the message is still shown.
            bagList.Remove(item);

            OnPressBagItem(null);
        }

        // Moves back to the last page if the current page is now beyond it.
        pageNo = Mathf.Min(pageNo, GetPages());
        Nav2Page(pageNo);

        // The localized text is a format string whose first placeholder receives the sold amount.
        string msg = string.Format(I18NManager.Instance.GetProp("equip.sell.ok"), amout);
        TipBoxCtrl.Instance.Show(msg);
    }

    // ============ data change ============ 
    private void OnCityResourceChanged(object sender, ChangeUIEventArgs args)
    {
        var data = args.Data as CityResourceData;
        remainGold.Text = Convert.ToString(data.GoldAmount);
        remainCash.Text = Convert.ToString(data.Cash);
    }

    // ============ private ============ 
    private GameObject CreateBagNav(int i)
    {
        GameObject obj = Instantiate(bagNavPrefab) as GameObject;
        UIButton stateBtn = obj.transform.GetChild(0).GetComponent<UIButton>();
        stateBtn.Data = i;
        stateBtn.spriteText.Text = Convert.ToString(i);
        stateBtn.SetValueChangedDelegate(OnPressBagNav);

        return obj;
    }

    public GameObject CreateBagItem(BagItem item)
    {
        GameObject obj = Instantiate(bagItemPrefab) as GameObject;
        UIButton btn = obj.GetComponent<UIButton>();
        btn.Data = item;
        btn.SetValueChangedDelegate(OnPressBagItem);
        btn.SetDragDropDelegate(OnDragDrop);

        BagItemCtrl bagItemCtrl = obj.GetComponent<BagItemCtrl>();
        bagItemCtrl.Init(item);

        // An item already shown in the attribute view is highlighted again when its page is
        // redrawn.
        if (attrCtrl.item != null && attrCtrl.item.id == item.id)
        {
            bagItemCtrl.background.renderer.enabled = true;
        }

        return obj;
    }

    private BagItem GetItemBySlot(int slot)
    {
        // Linear scan: the first item with that slot wins, and an empty slot yields null.
        foreach (var item in bagList)
        {
            if (item.slot == slot)
            {
                return item;
            }
        }
        return null;
    }

    private BagItem GetItemById(long id)
    {
        foreach (var item in bagList)
        {
            if (item.id == id)
            {
                return item;
            }
        }
        return null;
    }

    private int SortBySlot(BagItem item1, BagItem item2)
    {
        return item1.slot - item2.slot;
    }

    private int GetPages()
    {
        // The page count comes from the last item's slot and is never fewer than 2. Slot 31 gives
        // ceil(31/15) = 3, and an empty bag gives 2.
        int pageSum = 1;

        if (bagList.Count > 0)
        {
            BagItem item = bagList[bagList.Count - 1];
            pageSum = Mathf.CeilToInt(item.slot / (float)PAGE_SIZE);
        }
        pageSum = Mathf.Max(2, pageSum);
        return pageSum;
    }
}
