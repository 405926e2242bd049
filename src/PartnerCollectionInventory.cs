using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The partner book: every partner of the table with grade mGrade (1 D .. 6 SS), collected ones
/// marked (the slot's collected mark, red equipColor), and a click shows the partner.
/// </summary>
public class PartnerCollectionInventory : BaseInventory
{
	[Serializable]
	public delegate void delegateOnSelectItem(PetData petData);

	public delegateOnSelectItem onSelectedItem;

	/// <summary>The grade listed, one-based like PetData.Grade.</summary>
	public int mGrade = 1;

	List<PetData> mInventoryItem = new List<PetData>();
	List<string> mSortTexts = new List<string>(new string[] { BiLocalization.Get(100343) });

	protected override void Init()
	{
		this.mLock = false;
		base.Init();
	}

	public override void Reset()
	{
		base.Reset();
		this.mDefaultIconName = "Partner_Bulkan";
		this.mInventoryItem.Clear();
		if (DataLoader.m_PetDataList != null)
		{
			foreach (PetData petData in DataLoader.m_PetDataList._DataMap.Values)
			{
				if (petData != null && petData.Grade == mGrade)
					this.mInventoryItem.Add(petData);
			}
		}

		for (int i = 0; i < this.mInventoryItem.Count; i++)
		{
			PetData petData = this.mInventoryItem[i];
			BaseInventory.InventoryItem item = new BaseInventory.InventoryItem();
			item.index = i;
			item.textureName = petData.iconFileName;
			item.itemName = BiSingleton<UIMgr>.Instance.PartnerName(petData.Name);
			item.itemLevel = string.Empty;
			item.equip = string.Empty;
			item.curHp = 1;
			item.maxHp = 0;
			// Table order: earlier codes first.
			item.sortIndex = 0;
			if (BiSingleton<CollectionManager>.Instance.IsCollected(petData.ID))
				item.equipColor = Color.red;
			item.backGround = gamemanager.Instance.GetSpriteNameByGrade(petData.Grade);
			AddItem(this.mSortTexts[0], item);
		}
		Make(this.mSortTexts[0]);
	}

	/// <summary>The listed partners in slot order.</summary>
	public List<PetData> CurrentPartnerList()
	{
		List<PetData> result = new List<PetData>();
		if (this.mCurrentItemList == null)
			return result;
		for (int i = 0; i < this.mCurrentItemList.Count; i++)
		{
			int index = this.mCurrentItemList[i].index;
			if (index >= 0 && index < this.mInventoryItem.Count)
				result.Add(this.mInventoryItem[index]);
		}
		return result;
	}

	protected override int SelectedItem(GameObject inventorySlot)
	{
		int result = base.SelectedItem(inventorySlot);
		if (result >= 0 && result < this.mInventoryItem.Count && onSelectedItem != null)
			onSelectedItem(this.mInventoryItem[result]);
		return result;
	}
}
