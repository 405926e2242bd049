/*
 * Shows the user's collected cards in an unlocked grid, each slot with the card item's icon and
 * name and the owned count, and forwards select, deselect and drag events on valid slots to its
 * delegates. Reset rebuilds the grid and mInventoryItem together from NetDataManager's card list,
 * so a slot index maps straight to an Item. OnClick copies the base page number into curPage after
 * base handling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HallowItemInventory : BaseInventory
{
    [Serializable]
    public delegate void delegateOnDragItem(GameObject gameObject, Vector2 delta);

    [Serializable]
    public delegate void delegateOnSelectItem(GameObject gameObject, bool state);

    public delegateOnDragItem onDragItem;
    public delegateOnSelectItem onSelectedItem;
    private List<Item> mInventoryItem = new List<Item>();
    private List<string> mSortTexts = new List<string>(new string[]{BiLocalization.Get(100343)});
    /// <summary>
    /// Mirrors the base mCurPage and is refreshed after each click so outside code can read the
    /// current page.
    /// </summary>
    public int curPage = 1;
    protected override void Init()
    {
        this.mLock = false;
        base.Init();
    }

    public override void Reset()
    {
        // Without the item table nothing is rebuilt and base.Reset is skipped.
        if (null == NetDataManager.Instance.item)
        {
            return;
        }

        base.Reset();

        this.mInventoryItem.Clear();
        for (int i = 0; i < NetDataManager.Instance.moncardGetUserList.Count; i++)
        {

            BaseInventory.InventoryItem item = new BaseInventory.InventoryItem();
            // Precondition: every card code must be a key of itemlist, since this lookup is not
            // guarded.
            Item tmpItem = gamemanager.Instance.itemlist[NetDataManager.Instance.moncardGetUserList[i].CardCode];
            item.index = i;
            item.textureName = tmpItem.iconfilename;
            item.itemName = tmpItem.name;
            // The level label is reused to show how many of this card the user owns.
            item.itemLevel = NetDataManager.Instance.moncardGetUserList[i].CardCount.ToString();
            item.equip = string.Empty;
            item.backGround = string.Empty;
            AddItem(this.mSortTexts[0], item);
            // Added in the same order as item.index, so the bounds checks in the select, deselect
            // and drag overrides line up with slot indexes.
            this.mInventoryItem.Add(tmpItem);
        }
        Make(this.mSortTexts[0]);
    }

    protected override int SelectedItem(GameObject inventorySlot)
    {
        int result = base.SelectedItem(inventorySlot);
        if (result >= 0 && result < this.mInventoryItem.Count)
        {
            if (null != onSelectedItem)
            {
                // true marks a selection; SelectCancleItem reports the same slot with false.
                onSelectedItem(inventorySlot, true);
            }
        }
        return result;
    }
    protected override int SelectCancleItem(GameObject inventorySlot)
    {
        int result = base.SelectCancleItem(inventorySlot);
        if (result >= 0 && result < this.mInventoryItem.Count)
        {
            if (null != onSelectedItem)
            {
                onSelectedItem(inventorySlot, false);
            }
        }
        return result;
    }
    public override void OnClick(GameObject go)
    {
        base.OnClick(go);
        curPage = mCurPage;
    }

    protected override int DragItem(GameObject inventorySlot, Vector2 delta)
    {
        int result = base.DragItem(inventorySlot, delta);
        if (result >= 0 && result < this.mInventoryItem.Count)
        {
            if (null != onDragItem)
            {
                // Drag deltas are forwarded only for slots whose index falls inside the card list.
                onDragItem(inventorySlot, delta);
            }
        }
        return result;
    }
}
