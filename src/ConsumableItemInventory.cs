/*
 * Builds a consumable-item view from NetDataManager's items. It reads only the group under key 3,
 * looks each item up in gamemanager's item table, sorts the items into buckets by type, and merges
 * the buckets into one list in pot, evo, gem, tok, etc order. Each merged entry becomes a display
 * item under the single sort key, and Make draws the first page. Selecting a slot maps the display
 * item's index back into the merged list and reports the network item through onSelectedItem.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConsumableItemInventory : BaseInventory
{
	/// <summary>
	/// Merged list in display order; a display item's index points back into it.
	/// </summary>
	private List<Net.InventoryItem> mInventoryItem = new List<Net.InventoryItem>();
	private List<Net.InventoryItem> mGemInventoryItem = new List<Net.InventoryItem>();
	private List<Net.InventoryItem> mEvoInventoryItem = new List<Net.InventoryItem>();
	private List<Net.InventoryItem> mEtcInventoryItem = new List<Net.InventoryItem>();
	private List<Net.InventoryItem> mPotInventoryItem = new List<Net.InventoryItem>();
	private List<Net.InventoryItem> mTokInventoryItem = new List<Net.InventoryItem>();

	/// <summary>
	/// The single sort key, the same localized label InitSortUI gives its first entry, so the
	/// drop-down shows just that one entry.
	/// </summary>
	private List<string> mSortTexts = new List<string>{ BiLocalization.Get(100343)
	};
	public delegate void delegateOnSelectItem(Net.InventoryItem item);
	public delegateOnSelectItem onSelectedItem;

	protected override void Init()
	{	
		// Set before base.Init; with mLock false, UpdateLockUI returns at once, so this view never
		// toggles the lock overlay.
		mLock = false;
		base.Init ();
	}
	public override void Reset()
	{
		// Without item data the call returns early and the previous contents stay drawn.
		if(NetDataManager.Instance.item==null)
			return;
		base.Reset();
		mGemInventoryItem.Clear();
		mEvoInventoryItem.Clear();
		mEtcInventoryItem.Clear();
		mPotInventoryItem.Clear();
		mTokInventoryItem.Clear();
		// Only the group under key 3 is read; codes missing from gamemanager's item table are
		// dropped.
		foreach(var itemlist in NetDataManager.Instance.item)
		{
			if(itemlist.Key!=3) continue;
			for(int i = 0 ; i < itemlist.Value.items.Count ; i++ )
			{
				Item item=null;
				gamemanager.Instance.itemlist.TryGetValue(itemlist.Value.items[i].code, out item);
				if(item!=null)
				{
					switch(item.type)
					{
					case Item.ItemType.Gem:
						mGemInventoryItem.Add(itemlist.Value.items[i]);
						break;
					case Item.ItemType.Evo:
						mEvoInventoryItem.Add(itemlist.Value.items[i]);
						break;
					case Item.ItemType.Etc:
						mEtcInventoryItem.Add(itemlist.Value.items[i]);
						break;
					case Item.ItemType.Pot:
						mPotInventoryItem.Add(itemlist.Value.items[i]);
						break;
					case Item.ItemType.Tok:
						mTokInventoryItem.Add(itemlist.Value.items[i]);
						break;
					// Types without their own bucket go to the etc list.
					default:
						mEtcInventoryItem.Add(itemlist.Value.items[i]);
						break;
					}
				}
			}
		}
		// Buckets are joined pot, evo, gem, tok, then etc. This is the order the slots show, since
		// every item keeps sortIndex 0 and SortItem then orders by index.
		mInventoryItem.Clear();
		for(int i=0;i<mPotInventoryItem.Count;i++)
		{
			mInventoryItem.Add(mPotInventoryItem[i]);
		}
		for(int i=0;i<mEvoInventoryItem.Count;i++)
		{
			mInventoryItem.Add(mEvoInventoryItem[i]);
		}
		for(int i=0;i<mGemInventoryItem.Count;i++)
		{
			mInventoryItem.Add(mGemInventoryItem[i]);
		}
		for(int i=0;i<mTokInventoryItem.Count;i++)
		{
			mInventoryItem.Add(mTokInventoryItem[i]);
		}
		for(int i=0;i<mEtcInventoryItem.Count;i++)
		{
			mInventoryItem.Add(mEtcInventoryItem[i]);
		}
		
		for (int i = 0 ; i < mInventoryItem.Count ; i ++)
		{
			InventoryItem item = new InventoryItem();
			if(gamemanager.Instance.itemlist.ContainsKey(mInventoryItem[i].code)==false) continue;
			Item realItem = gamemanager.Instance.itemlist[mInventoryItem[i].code];
			// Setting index to i ties each display item to its position in mInventoryItem, which
			// SelectedItem relies on.
			item.index = i;
			item.textureName = realItem.iconfilename;
			item.itemName = realItem.name;
			// The level label shows the stack count, e.g. "x12".
			item.itemLevel = "x"+mInventoryItem[i].Count;
			item.equip = string.Empty;
			item.backGround = string.Empty;
			AddItem(mSortTexts[0], item);
		}
		
		Make (mSortTexts[0]);
	}
	/// <summary>
	/// Maps the slot's index back to its network item and passes it to onSelectedItem when a
	/// handler is set; -1 and out-of-range indices are ignored.
	/// </summary>
	protected override int SelectedItem(GameObject inventorySlot)
	{
		int index = base.SelectedItem(inventorySlot);

		if (index >= 0 && index < mInventoryItem.Count)
		{
			if (onSelectedItem != null)
				onSelectedItem(mInventoryItem[index]);
		}

		return index;
	}
	public override void OnClick(GameObject go)
	{
		base.OnClick(go);
	}
}
