/*
 * Builds a recipe list for a mixing screen from recipe data. It keeps only recipes whose result
 * item has a type registered through AddItemType, and marks each one with isCanMake from the
 * materials held in two player inventory lists. Reset puts makeable recipes ahead of the rest and
 * turns each into a display entry with a level or status label. It files each entry under a sort
 * text chosen by the recipe's eMixType, then calls Make on the first sort text. SelectedItem maps
 * a clicked slot back to its Item, moves the isSelected flag to it and reports it through
 * onSelectedItem.
 */
using UnityEngine;
using System.Collections.Generic;
using Net;

public class ItemMixInventory : BaseInventory
{
    [System.NonSerialized]
    public List<Item> mInventoryItem = new List<Item>();

    public GameObject PrevSelectObj;
    public Item PrevSelectItem;

    public bool isconsumableMix = false;

    /// <summary>
    /// Index 0 is the text passed to Make. Recipes with eMixType 1 to 4 are filed under indices 0
    /// to 3.
    /// </summary>
    List<string> mSortTexts = new List<string>() { BiLocalization.Get(100328),
        BiLocalization.Get(100329), BiLocalization.Get(100330), BiLocalization.Get(100793) };


    public delegate void delegateOnSelectItem(Item item);
    public delegateOnSelectItem onSelectedItem;

    /// <summary>
    /// Filled only through AddItemType. While it is empty, Reset lists no recipes at all.
    /// </summary>
    protected List<Item.ItemType> mItemType = new List<Item.ItemType>();
    public int sortGrade = -1;

    public void AddItemType(Item.ItemType type)
    {
        // Duplicates are ignored, so each type appears once.
        if(!mItemType.Contains(type))
            mItemType.Add(type);
    }

    protected override void Init()
    {
        base.Init();

        // The Item objects come from gamemanager's item list, so without this the flag would stay
        // set on the previously selected object.
        if (PrevSelectItem != null)
        {            
            PrevSelectItem.isSelected = false;            
        }

        PrevSelectObj = null;
        PrevSelectItem = null;

        resetpage = true;

        mLock = false;

        mCurPage = 1;
    }

    public override void Reset()
    {
        // Materials are counted in the lists at keys 3 and 1. A recipe passes only if one of those
        // lists on its own holds enough.
        InventoryItemList _EquipInven = NetDataManager.Instance.item[3];
        InventoryItemList _EtcInven = NetDataManager.Instance.item[1];
        
        base.Reset();

        mInventoryItem.Clear();

        List<Item> MixItem = new List<Item>();
        List<Item> NoMixItem = new List<Item>();

        // In this mode isCanMake is written from the material check alone.
        if (isconsumableMix)
        {
            List<Item> MixItem_Use = new List<Item>();
            List<Item> NoMixItem_Use = new List<Item>();

            foreach (KeyValuePair<int, MixItemData> it in DataLoader.m_MixItemDataListList.MixItemData)
            {
                MixItemData mixItemData = it.Value;
                if (gamemanager.Instance.itemlist.ContainsKey(mixItemData.code) == false)
                    continue;

                Item item = gamemanager.Instance.itemlist[mixItemData.code];
                bool bCheck = true;
                if (mItemType.Contains(item.type) == true)
                {    
                    for (int i = 0; i < mixItemData.metCode.Length; ++i)
                    {
                        // A zero material code marks an unused slot and is skipped.
                        if (mixItemData.metCode[i] == 0)
                            continue;

                        if (!_EquipInven.IsContain(mixItemData.metCode[i]) && !_EtcInven.IsContain(mixItemData.metCode[i]))
                        {
                            bCheck = false;
                            break;
                        }
                        // Counts are not summed across the two lists. Needing 5 with 3 in each
                        // list fails, while 5 in either one passes.
                        if (_EquipInven.IsCount(mixItemData.metCode[i]) < mixItemData.metCount[i] 
                            && _EtcInven.IsCount(mixItemData.metCode[i]) < mixItemData.metCount[i])
                        {
                            bCheck = false;
                            break;
                        }
                    }

                    item.isCanMake = bCheck;
                    if (bCheck == true)
                        MixItem_Use.Add(item);
                    else
                        NoMixItem_Use.Add(item);

                }
            }

            // Each group is copied back to front, so in this mode recipes appear in reverse
            // iteration order. For example, makeable A, B, C become C, B, A.
            for (int i = MixItem_Use.Count - 1; i >= 0; --i)
            {
                MixItem.Add(MixItem_Use[i]);
            }

            for (int i = NoMixItem_Use.Count - 1; i >= 0; --i)
            {
                NoMixItem.Add(NoMixItem_Use[i]);
            }
        }
        else
        {
            foreach (KeyValuePair<int, MixItemData> it in DataLoader.m_MixItemDataListList.MixItemData)
            {
                MixItemData mixItemData = it.Value;

                if (gamemanager.Instance.itemlist.ContainsKey(mixItemData.code) == false)
                    continue;

                Item item = gamemanager.Instance.itemlist[mixItemData.code];
                bool bCheck = true;

                if (mItemType.Contains(item.type) == true)
                {
                    for (int i = 0; i < mixItemData.metCode.Length; ++i)
                    {
                        if (mixItemData.metCode[i] == 0)
                            continue;

                        if (!_EquipInven.IsContain(mixItemData.metCode[i]) && !_EtcInven.IsContain(mixItemData.metCode[i]))
                        {
                            bCheck = false;
                            break;
                        }
                        if (_EquipInven.IsCount(mixItemData.metCode[i]) < mixItemData.metCount[i]
                            && _EtcInven.IsCount(mixItemData.metCode[i]) < mixItemData.metCount[i])
                        {
                            bCheck = false;
                            break;
                        }
                    }

                    // During tutorial step 8 the material check is ignored. Only item 200105 is
                    // listed, as makeable, and item 102100, as not makeable. Every other recipe of
                    // a matching type is left out of both groups and keeps its old isCanMake.
                    if (TutorialManager.Instance.bTutorialMode ==  true && TutorialManager.Instance.Step == 8)
                    {
                        if (item.id == 200105)
                        {
                            item.isCanMake = true;
                            MixItem.Add(item);
                        }
                            

                        if (item.id == 102100)
                        {
                            item.isCanMake = false;
                            NoMixItem.Add(item);
                        }
                            
                    }
                    else
                    {
                        if (bCheck == true)
                        {
                            item.isCanMake = true;
                            MixItem.Add(item);
                        }
                        else
                        {
                            item.isCanMake = false;
                            NoMixItem.Add(item);
                        }
                            
                    }
                }
            }
        }

        // Makeable entries come before the rest, and this order fixes the indices used below and
        // in SelectedItem.
        for (int i = 0; i < MixItem.Count; ++i)
        {
            mInventoryItem.Add(MixItem[i]);
        }
        for (int i = 0; i < NoMixItem.Count; ++i)
        {
            mInventoryItem.Add(NoMixItem[i]);
        }

        // Each sort text after the first is passed to AddItem with no entry before any recipe is
        // filed.
        for (int i = 1; i < mSortTexts.Count; ++i)
        {
            AddItem(mSortTexts[i], null);
        }

        for (int i = 0; i < mInventoryItem.Count; ++i)
        {
            InventoryItem invItem = new InventoryItem();

            Item item = mInventoryItem[i];

            // Requires item.id to be a key of MixItemData, because the indexer throws on a missing
            // key.
            MixItemData mixItemData = DataLoader.m_MixItemDataListList.MixItemData[item.id];
            
            invItem.index = i;
            invItem.textureName = item.iconfilename;
            invItem.itemName = item.name;
            invItem.itemLevel = string.Empty;
            invItem.equip = string.Empty;
            invItem.backGround = string.Empty;

            if (item.type == (int)Item.ItemType.Equi)
            {
                // A character level of 0 leaves the equip label empty for equipment.
                int lv = NetDataManager.Instance.playCharacter.LV;
                // Equipment above the character's level shows its required level in red, whatever
                // isCanMake says. Otherwise a makeable item shows the level in green and an
                // unmakeable one shows the cannot-make text.
                if ((item.limitlevel > lv) && (lv != 0))
                {
                    invItem.equip = item.limitlevel.ToString();
                    invItem.equipColor = Color.red;
                }
                else if(lv != 0)
                {
                    if (item.isCanMake)
                    {
                        invItem.equip = item.limitlevel.ToString();
                        invItem.equipColor = Color.green;
                    }
                    else
                    {
                        invItem.equip = BiLocalization.Get(100646); // 제조 불가능
                        invItem.equipColor = Color.red;
                    }
                }

                invItem.backGround = gamemanager.Instance.GetSpriteNameByGrade(item.grade);
            }
            else
            {
                // Non-equipment shows nothing when makeable and the cannot-make text in red
                // otherwise. No grade background is set.
                if (item.isCanMake)
                {
                    invItem.equip = string.Empty;
                    invItem.equipColor = Color.white;
                }
                else
                {
                    invItem.equip = BiLocalization.Get(100646); // 제조 불가능
                    invItem.equipColor = Color.red;
                }
            }

            // For example, eMixType 2 files the entry under mSortTexts[1].
            AddItem(mSortTexts[(int)mixItemData.eMixType - 1], invItem);
        }


        // Make runs only after every entry has been filed.
        Make(mSortTexts[0]);
    }

    protected override int SelectedItem(GameObject inventorySlot)
    {
        int index = base.SelectedItem(inventorySlot);

        // The index must fall inside mInventoryItem and a listener must be set. Otherwise the
        // selection state is left unchanged and only the base index is returned.
        if ((index >= 0) && (index < mInventoryItem.Count) && (onSelectedItem != null))
        {
            if (PrevSelectItem != null)
            {
                PrevSelectItem.isSelected = false;
            }

            mInventoryItem[index].isSelected = true;

            PrevSelectItem = mInventoryItem[index];
            // PrevSelectItem and PrevSelectObj are updated before onSelectedItem runs, so the next
            // selection or Init can clear this flag.
            PrevSelectObj = inventorySlot;
            onSelectedItem(mInventoryItem[index]);            
            
        }

        return index;
    }

    public override void OnClick(GameObject go)
    {
        base.OnClick(go);
    }
}
