using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shared part of the partner lists (PartnerInventory, OneDayQuestPartnerInventory): one slot
/// per Net.PartnerInfo with its icon, "AbilityLV. name", "+LV" / "+Max" and grade frame, like
/// DungeonPartnerInventory draws it. Slot indices point into the snapshot mInventoryItem.
/// </summary>
public abstract class PartnerListInventory : BaseInventory
{
	protected List<Net.PartnerInfo> mInventoryItem = new List<Net.PartnerInfo>();
	protected List<string> mSortTexts = new List<string>(new string[] { BiLocalization.Get(100343) });

	protected override void Init()
	{
		this.mLock = true;
		if (NetDataManager.Instance.userData != null)
			this.mItemMaxCount = NetDataManager.Instance.userData.MaxPartner;
		this.mExtendType = 2;
		base.Init();
	}

	/// <summary>The partners to list, in the order they are read.</summary>
	protected abstract IEnumerable<Net.PartnerInfo> SourcePartners();

	/// <summary>Whether a listed partner is shown as in use (equipped).</summary>
	protected virtual bool IsInUse(Net.PartnerInfo partnerInfo)
	{
		return partnerInfo.EQPosition != 0;
	}

	public override void Reset()
	{
		base.Reset();
		this.mDefaultIconName = "Partner_Bulkan";
		this.mInventoryItem.Clear();
		IEnumerable<Net.PartnerInfo> source = SourcePartners();
		if (source != null)
		{
			foreach (Net.PartnerInfo partnerInfo in source)
			{
				if (partnerInfo != null && DataLoader.m_PetDataList.GetData(partnerInfo.Code) != null)
					this.mInventoryItem.Add(partnerInfo);
			}
		}

		for (int i = 1; i < this.mSortTexts.Count; i++)
			AddItem(this.mSortTexts[i], null);

		for (int i = 0; i < this.mInventoryItem.Count; i++)
		{
			AddItem(this.mSortTexts[0], MakeSlot(i, this.mInventoryItem[i]));
		}
		Make(this.mSortTexts[0]);
	}

	protected virtual BaseInventory.InventoryItem MakeSlot(int index, Net.PartnerInfo partnerInfo)
	{
		PetData petData = DataLoader.m_PetDataList.GetData(partnerInfo.Code);
		BaseInventory.InventoryItem item = new BaseInventory.InventoryItem();
		item.index = index;
		item.textureName = petData.iconFileName;
		item.itemName = partnerInfo.AbilityLV + ". " + BiSingleton<UIMgr>.Instance.PartnerName(petData.Name);
		item.itemLevel = LevelText(petData, partnerInfo.LV);
		item.equip = string.Empty;
		// Higher grades first; in-use partners before the rest of their grade.
		item.sortIndex = petData.Grade * 100;
		if (IsInUse(partnerInfo))
		{
			item.equip = BiLocalization.Get(100708);
			item.equipColor = Color.green;
			item.sortIndex += 50;
		}
		// Full HP: the bar is hidden for a list that tracks none.
		item.curHp = 1;
		item.maxHp = 0;
		item.backGround = gamemanager.Instance.GetSpriteNameByGrade(petData.Grade);
		return item;
	}

	/// <summary>"+LV" below the table's max level, "+Max" at it, "+MaxN" past it; nothing at 0.</summary>
	public static string LevelText(PetData petData, int lv)
	{
		if (lv == 0)
			return string.Empty;
		if (petData.maxLevel > lv)
			return "+" + lv;
		if (petData.maxLevel == lv)
			return "+Max";
		return "+Max" + (lv - petData.maxLevel);
	}

	/// <summary>
	/// The partners in the order the slots show them (sorted), for screens that pick by position.
	/// </summary>
	public List<Net.PartnerInfo> CurrentPartnerList()
	{
		List<Net.PartnerInfo> result = new List<Net.PartnerInfo>();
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

	/// <summary>The partner in the slot, or null for an empty slot.</summary>
	protected Net.PartnerInfo SlotPartner(int index)
	{
		if (index >= 0 && index < this.mInventoryItem.Count)
			return this.mInventoryItem[index];
		return null;
	}
}
