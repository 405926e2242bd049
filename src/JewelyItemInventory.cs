/*
 * Lists the player's items from the inventory list at key 3 whose Item type matches itemType. When
 * sortGrade is not -1, it also requires the grade to equal sortGrade. Each item is shown with its
 * held count and filed under a sort text picked by its grade. Clicking a slot passes the matching
 * inventory entry to onSelectedItem.
 */
using UnityEngine;
using System.Collections.Generic;
using Net;

public class JewelyItemInventory : BaseInventory
{
    public delegate void delegateOnSelectItem(Net.InventoryItem item);
    public delegateOnSelectItem onSelectedItem;

    List<Net.InventoryItem> mInventoryItem = new List<Net.InventoryItem>();

    List<string> mSortTexts = new List<string>() { BiLocalization.Get(100343),
        BiLocalization.Get(100361), BiLocalization.Get(100362), BiLocalization.Get(100363), BiLocalization.Get(100364),
        BiLocalization.Get(100365), BiLocalization.Get(100366) };

    /// <summary>
    /// Can only be written, through itemType. Set it and sortGrade before Reset for them to take
    /// effect.
    /// </summary>
    private Item.ItemType mItemType = Item.ItemType.Evo;

    public int sortGrade = -1;

    public Item.ItemType itemType
    {
        set { mItemType = value; }
    }

    protected override void Init()
    {
        mLock = false;

        base.Init();
    }

    public override void Reset()
    {
        // Returns before base.Reset, so the previous listing stays when there is no item data.
        if (NetDataManager.Instance.item == null)
            return;

        base.Reset();
        mInventoryItem.Clear();

        foreach (KeyValuePair<int, InventoryItemList> it in NetDataManager.Instance.item)
        {
            if (it.Key != 3)
                continue;

            for (int i = 0; i < it.Value.items.Count; ++i)
            {
                // Items whose code is missing from itemlist are skipped here.
                Item item;
                if (gamemanager.Instance.itemlist.TryGetValue(it.Value.items[i].code, out item) == false)
                    continue;

                if (item == null || item.type != mItemType)
                    continue;

                if (sortGrade != -1 && item.grade != sortGrade)
                    continue;

                mInventoryItem.Add(it.Value.items[i]);
            }
        }

        for (int i = 1; i < mSortTexts.Count; ++i)
        {
            AddItem(mSortTexts[i], null);
        }

        for (int i = 0; i < mInventoryItem.Count; ++i)
        {
            InventoryItem invItem = new InventoryItem();

            if (gamemanager.Instance.itemlist.ContainsKey(mInventoryItem[i].code) == false)
                continue;

            Item item = gamemanager.Instance.itemlist[mInventoryItem[i].code];

            invItem.index = i;
            invItem.textureName = item.iconfilename.ToLower();
            invItem.itemName = item.name;
            // Shows the held count; for example, a stack of 4 reads "x4".
            invItem.itemLevel = "x" + mInventoryItem[i].Count.ToString();
            invItem.equip = string.Empty;
            invItem.backGround = string.Empty;
            
            // Grade 0 is filed under mSortTexts[1] and grade 5 under mSortTexts[6], while index 0
            // is the text passed to Make.
            AddItem(mSortTexts[item.grade + 1], invItem);
        }

        Make(mSortTexts[0]);
    }

    protected override int SelectedItem(GameObject inventorySlot)
    {
        int index = base.SelectedItem(inventorySlot);

        // The index has to fall inside mInventoryItem, which matches display order because every
        // kept entry was added in the same loop order.
        if ((index >= 0) && (index < mInventoryItem.Count) && (onSelectedItem != null))
        {
            onSelectedItem(mInventoryItem[index]);
        }

        return index;
    }

    public override void OnClick(GameObject go)
    {
        base.OnClick(go);
    }
}
