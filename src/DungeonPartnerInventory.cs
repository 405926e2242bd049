/*
 * Fills a locked partner grid from gamemanager.underDungeonUnEquipPartner and shows each partner's
 * icon, level tag, grade background and its HP from NetDataManager.underDungeonPartnerList. Init
 * sets the slot cap from the user's MaxPartner before base setup runs. Reset copies the partners
 * into mInventoryItem, adds one entry per partner under the first sort key, then calls Make.
 * SelectedItem maps the tapped slot back to its partner through the index the base class returns
 * and passes both to onSelectedItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DungeonPartnerInventory : BaseInventory
{
    [Serializable]
    public delegate void delegateOnSelectItem(Net.PartnerInfo partnerinfo, GameObject selectobj);

    /// <summary>
    /// Receives the partner at the selected index and the tapped slot object; while it is null, a
    /// selection raises no callback.
    /// </summary>
    public delegateOnSelectItem onSelectedItem;
    /// <summary>
    /// Copy of the partner list in the order it was read; each entry's index points into this list,
    /// so SelectedItem relies on it matching the last Reset.
    /// </summary>
    private List<Net.PartnerInfo> mInventoryItem = new List<Net.PartnerInfo>();
    private List<string> mSortTexts = new List<string>(new string[]{BiLocalization.Get(100343)});
    private List<E_INVEN_REG_TYPE> mItemType = new List<E_INVEN_REG_TYPE>();
    protected override void Init()
    {
        this.mLock = true;
        // These fields are set before base.Init so their values are already in place when the base
        // setup runs.
        this.mItemMaxCount = NetDataManager.Instance.userData.MaxPartner;
        this.mExtendType = 2;
        base.Init();
    }

    public override void Reset()
    {
        // Without partner data nothing is rebuilt and base.Reset is skipped, so the previous grid
        // stays on screen.
        if (NetDataManager.Instance.PartnerData == null)
        {
            return;
        }

        base.Reset();
        this.mDefaultIconName = "Partner_Bulkan";
        this.mInventoryItem.Clear();
        this.mInventoryItem.AddRange(gamemanager.Instance.underDungeonUnEquipPartner);
        for (var i = 1; i < this.mSortTexts.Count; i++)
            AddItem(this.mSortTexts[i], null);
        int cIndex = 0;
        // Null partners are skipped but i still advances, so item.index always matches the
        // partner's position in mInventoryItem, gaps included.
        for (int i = 0; i < this.mInventoryItem.Count; i++)
        {
            BaseInventory.InventoryItem item = new BaseInventory.InventoryItem();
            Net.PartnerInfo partnerInfo = mInventoryItem[i];
            if (partnerInfo == null)
            {
                continue;
            }

            PetData tmpPetData = DataLoader.m_PetDataList.GetData(partnerInfo.Code);
            int tmpHP = 0;
            // Linear search for this partner's dungeon HP; with no match HP stays 0, and with
            // several matches the last one wins.
            for (int j = 0; j < NetDataManager.Instance.underDungeonPartnerList.Length; j ++)
            {
                if (partnerInfo.IDX == NetDataManager.Instance.underDungeonPartnerList[j].PartnerIDX)
                {
                    tmpHP = NetDataManager.Instance.underDungeonPartnerList[j].PartnerHP;
                }
            }
            // A partner whose code has no pet data is left out of the grid entirely.
            if (tmpPetData != null)
            {
                string itemLevel = string.Empty;
                item.index = i;
                item.textureName = tmpPetData.iconFileName;
                item.itemName = partnerInfo.AbilityLV + ". " + UIMgr.Instance.PartnerName(tmpPetData.Name);
                item.itemLevel = string.Empty;

                // Level 0 leaves the tag empty; below maxLevel gives "+LV", equal gives "+Max",
                // above appends the excess, e.g. maxLevel 10 and LV 13 give "+Max3".
                if (partnerInfo.LV != 0)
                {
                    if (tmpPetData.maxLevel > partnerInfo.LV)
                    {
                        item.itemLevel = "+" + partnerInfo.LV.ToString();
                    }
                    else if (tmpPetData.maxLevel == partnerInfo.LV)
                    {
                        item.itemLevel = "+Max";
                    }
                    else
                    {
                        int count = partnerInfo.LV - tmpPetData.maxLevel;
                        item.itemLevel = new System.Text.StringBuilder().AppendFormat("+Max{0}", count).ToString();
                    }
                }

                // Grade weights the sort order, e.g. grade 4 adds 400.
                item.sortIndex += tmpPetData.Grade * 100;
                item.curHp = tmpHP;
                // A positive HP is drawn against a fixed 100, while zero or negative HP also sets
                // maxHp to 0.
                if (item.curHp <= 0)
                {
                    item.maxHp = 0;
                }
                else
                {
                    item.maxHp = 100;
                }
                item.backGround = gamemanager.Instance.GetSpriteNameByGrade(tmpPetData.Grade);
                AddItem(this.mSortTexts[0], item);
            }
        }
        Make(this.mSortTexts[0]);
    }

    protected override int SelectedItem(GameObject inventorySlot)
    {
        int result = base.SelectedItem(inventorySlot);
        // The base result is an index into mInventoryItem; negative or out-of-range results raise
        // no callback.
        if (result >= 0 && result < this.mInventoryItem.Count)
        {
            BaseInventory.InventoryItem invenItem = new BaseInventory.InventoryItem();
            if (mCurrentShowList.TryGetValue(inventorySlot, out invenItem))
            {
                var petData = DataLoader.m_PetDataList.GetData(mInventoryItem[result].Code);
                if (null != onSelectedItem)
                {
                    onSelectedItem(mInventoryItem[result], inventorySlot);
                }
            }
        }
        return result;
    }

    public override void OnClick(GameObject go)
    {
        base.OnClick(go);
    }

    //Rebuild Slot
    public void SlotRebuild()
    {
        // Redraws from the entries already added, without re-reading the partner or HP lists as
        // Reset does.
        Make(mSortTexts[0]);
    }
}
