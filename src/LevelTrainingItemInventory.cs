using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// LevelTraining's experience potions: the general items (inventory 3) whose item kind is Pot; the
/// item's attak is the experience one potion gives. A click chooses the potion (_onSelectedItem);
/// UpdateSlot redraws the counts LevelTraining lowers while it spends them.
/// </summary>
public class LevelTrainingItemInventory : BaseInventory
{
	public delegate void onSelectItem(Net.InventoryItem item);

	public onSelectItem _onSelectedItem;

	List<Net.InventoryItem> mInventoryItem = new List<Net.InventoryItem>();
	List<string> mSortTexts = new List<string>(new string[] { BiLocalization.Get(100343) });

	protected override void Init()
	{
		this.mLock = false;
		base.Init();
	}

	public override void Reset()
	{
		this.mInventoryItem.Clear();
		InventoryItemList general;
		if (NetDataManager.Instance.item != null &&
			NetDataManager.Instance.item.TryGetValue((int)E_INVEN_REG_TYPE.General, out general) && general != null)
		{
			for (int i = 0; i < general.items.Count; i++)
			{
				Net.InventoryItem invenItem = general.items[i];
				Item item;
				if (invenItem == null || !gamemanager.Instance.itemlist.TryGetValue(invenItem.code, out item))
					continue;
				if (item.type != Item.ItemType.Pot || invenItem.Count <= 0)
					continue;
				this.mInventoryItem.Add(invenItem);
			}
		}
		UpdateSlot();
	}

	/// <summary>
	/// Redraws the slots from the current counts; a used-up stack shows 0.
	/// </summary>
	public void UpdateSlot()
	{
		base.Reset();
		for (int i = 0; i < this.mInventoryItem.Count; i++)
		{
			Net.InventoryItem invenItem = this.mInventoryItem[i];
			Item item = gamemanager.Instance.itemlist[invenItem.code];
			BaseInventory.InventoryItem slot = new BaseInventory.InventoryItem();
			slot.index = i;
			slot.textureName = item.iconfilename;
			slot.itemName = item.name;
			slot.itemLevel = "x" + invenItem.Count;
			slot.equip = string.Empty;
			slot.sortIndex = (int)item.attak;
			slot.curHp = 1;
			slot.maxHp = 0;
			slot.backGround = gamemanager.Instance.GetSpriteNameByGrade(item.grade);
			AddItem(this.mSortTexts[0], slot);
		}
		Make(this.mSortTexts[0]);
	}

	protected override int SelectedItem(GameObject inventorySlot)
	{
		int result = base.SelectedItem(inventorySlot);
		if (result >= 0 && result < this.mInventoryItem.Count && _onSelectedItem != null)
			_onSelectedItem(this.mInventoryItem[result]);
		return result;
	}
}
