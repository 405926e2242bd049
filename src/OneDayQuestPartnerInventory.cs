using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The partners the daily quest deck can still place (OneDayDeckUI.m_UnEquipPartner): the same list
/// and callback as DungeonPartnerInventory, without the dungeon HP.
/// </summary>
public class OneDayQuestPartnerInventory : PartnerListInventory
{
	[Serializable]
	public delegate void delegateOnSelectItem(Net.PartnerInfo partnerinfo, GameObject selectobj);

	public delegateOnSelectItem onSelectedItem;

	protected override IEnumerable<Net.PartnerInfo> SourcePartners()
	{
		return OneDayDeckUI.m_UnEquipPartner;
	}

	/// <summary>Every listed partner is free to place.</summary>
	protected override bool IsInUse(Net.PartnerInfo partnerInfo)
	{
		return false;
	}

	protected override int SelectedItem(GameObject inventorySlot)
	{
		int result = base.SelectedItem(inventorySlot);
		Net.PartnerInfo partnerInfo = SlotPartner(result);
		if (partnerInfo != null && onSelectedItem != null)
			onSelectedItem(partnerInfo, inventorySlot);
		return result;
	}
}
