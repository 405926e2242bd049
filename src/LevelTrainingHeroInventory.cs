using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// LevelTraining's list of the player's heroes (NetDataManager.characterList). Holding a slot
/// reports the hero (its CharacterIDX, isHero true and the slot) through _onSelectItem, releasing it
/// calls _onSelectCancleItem: LevelTraining spends experience potions while the slot is held.
/// </summary>
public class LevelTrainingHeroInventory : BaseInventory
{
	public delegate void onSelectedItem(long IDX, bool isHero, GameObject selectOBJ);
	public delegate void onSelectCancleItem();

	public onSelectedItem _onSelectItem;
	public onSelectCancleItem _onSelectCancleItem;

	/// <summary>One entry per slot: the IDX reported for it.</summary>
	protected List<long> mSlotIDX = new List<long>();
	protected List<string> mSortTexts = new List<string>(new string[] { BiLocalization.Get(100343) });

	protected virtual bool IsHero { get { return true; } }

	protected override void Init()
	{
		this.mLock = false;
		base.Init();
	}

	public override void Reset()
	{
		base.Reset();
		this.mSlotIDX.Clear();
		foreach (BaseInventory.InventoryItem item in MakeSlots())
		{
			AddItem(this.mSortTexts[0], item);
		}
		Make(this.mSortTexts[0]);
	}

	/// <summary>
	/// One slot per hero: job icon, name and level; higher levels first.
	/// </summary>
	protected virtual IEnumerable<BaseInventory.InventoryItem> MakeSlots()
	{
		List<Net.CharacterListCharacterInfo> list = NetDataManager.Instance.characterList;
		if (list == null)
			yield break;
		for (int i = 0; i < list.Count; i++)
		{
			Net.CharacterListCharacterInfo info = list[i];
			if (info == null)
				continue;
			BaseInventory.InventoryItem item = new BaseInventory.InventoryItem();
			item.index = this.mSlotIDX.Count;
			this.mSlotIDX.Add(info.CharacterIDX);
			item.textureName = gamemanager.Instance.GetCharIconByJob(info.Job);
			item.itemName = UIBehaviour.SetCharName(info.Job);
			item.itemLevel = "Lv" + info.LV;
			item.equip = string.Empty;
			item.sortIndex = info.LV;
			item.curHp = 1;
			item.maxHp = 0;
			item.backGround = string.Empty;
			yield return item;
		}
	}

	protected override int SelectedItem(GameObject inventorySlot)
	{
		int result = base.SelectedItem(inventorySlot);
		if (result >= 0 && result < this.mSlotIDX.Count && _onSelectItem != null)
			_onSelectItem(this.mSlotIDX[result], IsHero, inventorySlot);
		return result;
	}

	protected override int SelectCancleItem(GameObject inventorySlot)
	{
		int result = base.SelectCancleItem(inventorySlot);
		if (_onSelectCancleItem != null)
			_onSelectCancleItem();
		return result;
	}
}
