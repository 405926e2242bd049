using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's partners, the partner twin of ItemInventory: the registration types added with
/// AddItemType choose which are listed (Equip the partners placed in a slot, which the game keeps in
/// NetDataManager.myTotalPartner; Inven the others, in NetDataManager.PartnerData), and a click
/// reports the partner.
/// </summary>
public class PartnerInventory : PartnerListInventory
{
	[Serializable]
	public delegate void delegateOnSelectItem(Net.PartnerInfo partnerinfo);

	public delegateOnSelectItem onSelectedItem;

	/// <summary>Evolution list: partners in a slot are listed after the others.</summary>
	public bool bEvolutions;

	protected List<E_INVEN_REG_TYPE> mItemType = new List<E_INVEN_REG_TYPE>();

	public void AddItemType(E_INVEN_REG_TYPE itemType)
	{
		if (!mItemType.Contains(itemType))
			mItemType.Add(itemType);
	}

	public void setLock(bool bol)
	{
		this.NoneLock = bol;
	}

	/// <summary>
	/// With no type added, every partner of PartnerData is listed.
	/// </summary>
	protected override IEnumerable<Net.PartnerInfo> SourcePartners()
	{
		Net.PartnerInfo[] all = NetDataManager.Instance.PartnerData;
		if (all == null)
			yield break;
		for (int i = 0; i < all.Length; i++)
		{
			Net.PartnerInfo partnerInfo = all[i];
			if (partnerInfo == null)
				continue;
			E_INVEN_REG_TYPE type = IsInUse(partnerInfo) ? E_INVEN_REG_TYPE.Equip : E_INVEN_REG_TYPE.Inven;
			if (mItemType.Count == 0 || mItemType.Contains(type))
				yield return partnerInfo;
		}
		if (mItemType.Contains(E_INVEN_REG_TYPE.Equip))
		{
			foreach (Net.PartnerInfo placed in NetDataManager.Instance.myTotalPartner)
			{
				if (placed != null)
					yield return placed;
			}
		}
	}

	public override void Reset()
	{
		if (NetDataManager.Instance.PartnerData == null)
			return;
		base.Reset();
	}

	protected override BaseInventory.InventoryItem MakeSlot(int index, Net.PartnerInfo partnerInfo)
	{
		BaseInventory.InventoryItem item = base.MakeSlot(index, partnerInfo);
		if (bEvolutions && IsInUse(partnerInfo))
			item.sortIndex -= 10000;
		return item;
	}

	protected override int SelectedItem(GameObject inventorySlot)
	{
		int result = base.SelectedItem(inventorySlot);
		Net.PartnerInfo partnerInfo = SlotPartner(result);
		if (partnerInfo != null && onSelectedItem != null)
			onSelectedItem(partnerInfo);
		return result;
	}
}
