using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// LevelTraining's list of the player's partners (NetDataManager.PartnerData), with the hero list's
/// callbacks: a held slot reports the partner's IDX with isHero false. The level shown is the
/// partner's AbilityLV, the level the potions raise.
/// </summary>
public class LevelTrainingPetInventory : LevelTrainingHeroInventory
{
	protected override bool IsHero { get { return false; } }

	protected override void Init()
	{
		base.Init();
		this.mDefaultIconName = "Partner_Bulkan";
	}

	protected override IEnumerable<BaseInventory.InventoryItem> MakeSlots()
	{
		Net.PartnerInfo[] all = NetDataManager.Instance.PartnerData;
		if (all == null)
			yield break;
		for (int i = 0; i < all.Length; i++)
		{
			Net.PartnerInfo partnerInfo = all[i];
			if (partnerInfo == null)
				continue;
			PetData petData = DataLoader.m_PetDataList.GetData(partnerInfo.Code);
			if (petData == null)
				continue;
			BaseInventory.InventoryItem item = new BaseInventory.InventoryItem();
			item.index = this.mSlotIDX.Count;
			this.mSlotIDX.Add(partnerInfo.IDX);
			item.textureName = petData.iconFileName;
			item.itemName = BiSingleton<UIMgr>.Instance.PartnerName(petData.Name);
			item.itemLevel = "Lv" + partnerInfo.AbilityLV;
			item.equip = string.Empty;
			item.sortIndex = petData.Grade * 1000 + partnerInfo.AbilityLV;
			item.curHp = 1;
			item.maxHp = 0;
			item.backGround = gamemanager.Instance.GetSpriteNameByGrade(petData.Grade);
			yield return item;
		}
	}
}
