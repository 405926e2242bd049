/*
 * Builds the equipment grid from NetDataManager's item lists and gives each item a status label,
 * colour and sort weight for being in use, usable by the current job, blocked by part or level,
 * recommended, or ready to evolve. Reset gathers items from list types registered with AddItemType
 * whose code is in itemlist, then runs UpdateSlotData to group by part or UpdateJobSlotData to
 * group by job, depending on JobSort. Job, culling level, disabled parts, targetparts and
 * Workequipitem must be set before Reset or UpdateSlot for labels to reflect them.
 * IsRecommandEquip compares candidates with targetparts and the rest of the list and records each
 * part's winner in maxparts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemInventory : BaseInventory
{
    [Serializable]
    public delegate void delegateOnSelectItem(Net.InventoryItem item);
    public delegateOnSelectItem onSelectedItem;

    /// <summary>
    /// Switches labels to evolution mode, where only grade 3 to 5 items at or above maxLevel are
    /// marked evolvable and weighted up.
    /// </summary>
    public bool bEvolutions;
    /// <summary>
    /// When set, usable items that IsRecommandEquip approves get the yellow 201164 label and weight
    /// 40000 instead of the green 30000.
    /// </summary>
    public bool bRecommands;
    /// <summary>
    /// Set from the clicked control's UIEventListenerSM count when MainSortList is clicked in
    /// job-sort mode.
    /// </summary>
    public int selectMainList;
    /// <summary>
    /// Level checked against each item's limitlevel; 0 turns off the level labels, so such items
    /// get no label in the part-grouped view.
    /// </summary>
    public int mCullingLevel;
    /// <summary>
    /// An item matching this one by both code and id gets the white 201161 label, overriding any
    /// label chosen earlier for it.
    /// </summary>
    public Net.InventoryItem Workequipitem;

    // 아이템
    protected List<Net.InventoryItem> mInventoryItem = new List<Net.InventoryItem>();
    /// <summary>
    /// Index 0 is the full-list key and index (int)partstype + 1 keys each part group, so this list
    /// needs one more entry than the highest part value in use.
    /// </summary>
    protected List<string> mSortTexts = new List<string>(new string[]{BiLocalization.Get(100343), BiLocalization.Get(100347), BiLocalization.Get(100348), BiLocalization.Get(100349),
                                                                        BiLocalization.Get(100350), BiLocalization.Get(100351), BiLocalization.Get(100352), BiLocalization.Get(100353), BiLocalization.Get(100353),
                                                                        BiLocalization.Get(100329), BiLocalization.Get(100328)});
    /// <summary>
    /// Chooses UpdateJobSlotData over UpdateSlotData; clicking Close turns it off.
    /// </summary>
    public bool JobSort;
    /// <summary>
    /// Index 0 is the all-items key and index (int)ownerjob keys each job group, so owner job
    /// values must fall inside this list's five entries.
    /// </summary>
    protected List<string> mJobSort = new List<string>(new string[]{BiLocalization.Get(100343),BiLocalization.Get(100354), BiLocalization.Get(100355), BiLocalization.Get(100356), BiLocalization.Get(100357)});

    /// <summary>
    /// List types in NetDataManager.item that Reset gathers; AddItemType adds without duplicates
    /// and registrations persist across Resets.
    /// </summary>
    protected List<E_INVEN_REG_TYPE> mItemType = new List<E_INVEN_REG_TYPE>();
    /// <summary>
    /// Items of these parts that are not in use get the red 100359 label and weight 10000.
    /// </summary>
    private List<Item.Parts> mDisablePart = new List<Item.Parts>();
    /// <summary>
    /// Indexed by (int)partstype; IsRecommandEquip requires a candidate to beat the item and level
    /// held here for its part.
    /// </summary>
    public Item[] targetparts = new Item[10];
    public int[] targetpartsLevel = new int[10];
    /// <summary>
    /// Per part, the last item IsRecommandEquip approved; a later candidate with the same non-zero
    /// attack or defence is refused, so identical stats are recommended once per rebuild.
    /// </summary>
    private Item[] maxparts = new Item[10];
    private int[] maxpartsLevel = new int[10];
    /// <summary>
    /// -1 means no job filter; written through the job property.
    /// </summary>
    private int mJob = -1;
    public void AddItemType(E_INVEN_REG_TYPE itemType)
    {
        if (!mItemType.Contains(itemType))
        {
            mItemType.Add(itemType);
        }
    }


    public void RemoveDisablePart(Item.Parts parts)
    {
        this.mDisablePart.Remove(parts);
    }

    public bool IsDisablePart(Item.Parts parts)
    {
        return this.mDisablePart.Contains(parts);
    }

    public void AddDisablePart(Item.Parts parts)
    {
        if (!this.mDisablePart.Contains(parts))
        {
            this.mDisablePart.Add(parts);
        }
    }

    /// <summary>
    /// Write-only; the new job takes effect on the next Reset or UpdateSlot.
    /// </summary>
    public int job
    {
        set
        {
            this.mJob = value;
        }
    }
    public int cullingLV
    {
        set
        {
            this.mCullingLevel = value;
        }
    }
    /// <summary>
    /// Returns the live list, so a caller's changes affect the index lookups used by selection.
    /// </summary>
    public List<Net.InventoryItem> invetoryItem
    {
        get
        {
            return this.mInventoryItem;
        }
    }

    /// <summary>
    /// Maps the base class's current visible entries back to their source items through each
    /// entry's index; before any entries are built it returns an empty list.
    /// </summary>
    public List<Net.InventoryItem> currentInvenItem
    {
        get
        {
            List<Net.InventoryItem> result = new List<Net.InventoryItem>();
            if (null == this.mCurrentItemList)
            {
                return result;
            }
            for (int i = 0; i < this.mCurrentItemList.Count; i++)
            {
                result.Add(this.mInventoryItem[this.mCurrentItemList[i].index]);
            }
            return result;
        }
    }

    public void setLock(bool bol)
    {
        this.NoneLock = bol;
    }

    /// <summary>
    /// Adds grade, part and level to an entry's weight: grade times 100, reversed part order times
    /// 10, and limitlevel unless the weight was already 50000 or more. For a non-guardian grade-4
    /// right-hand weapon with limitlevel 30 and weight 30000, part order 6 maps to 3, giving 30000
    /// + 400 + 30 + 30 = 30460.
    /// </summary>
    private void InventoryItemDetailSortNumbering(Net.InventoryItem invenItem, ref BaseInventory.InventoryItem inventory)
    {
        // Callers have already checked that the code is in itemlist, so this direct lookup holds.
        Item item = gamemanager.Instance.itemlist[invenItem.code];
        bool boolOther = false;

        // Entries already weighted 50000 or more skip the limitlevel term, so level does not
        // reorder them.
        if (inventory.sortIndex >= 50000)
        {
            boolOther = true;
        }
        // Reverses part order so lower part values get larger weights; it covers indexes 0 to 9
        // only, so partstype must stay below 10.
        int[] reOrderPart = new int[]{9, 8, 7, 6, 5, 4, 3, 2, 1, 0};
        int partsOrder = (int)item.partstype;
        // Weapons are remapped: for the guardian job the left hand becomes 7 and the right hand 6,
        // for every other job both hands become 6 and sort as one place.
        if (item.ownerjob == gamemanager.Job_Type.IS_JOB_GUARDIAN)
        {
            if (item.partstype == Item.Parts.LEFTHANDWEAPON)
            {
                partsOrder = 7;
            }
            else if (item.partstype == Item.Parts.RIGHTHANDWEAPON)
            {
                partsOrder = 6;
            }
        }
        else
        {
            if (item.partstype == Item.Parts.LEFTHANDWEAPON)
            {
                partsOrder = 6;
            }
            else if (item.partstype == Item.Parts.RIGHTHANDWEAPON)
            {
                partsOrder = 6;
            }
        }

        inventory.sortIndex += item.grade * 100;
        inventory.sortIndex += reOrderPart[partsOrder] * 10;
        if (boolOther == false)
            inventory.sortIndex += item.limitlevel;
    }

    /// <summary>
    /// Rebuilds the part-grouped grid: registers part keys 1 and up with no item so each tab exists
    /// even when empty, clears maxparts, then labels and weights each item, adds it under its part
    /// key, and finally makes the first key's list.
    /// </summary>
    protected virtual void UpdateSlotData()
    {

        for (var i = 1; i < this.mSortTexts.Count; i++)
            AddItem(this.mSortTexts[i], null);

        // maxparts must be cleared on each rebuild because IsRecommandEquip reads and updates it
        // while items are labelled.
        for (int i = 0; i < maxparts.Length; i++)
        {
            maxparts[i] = null;
        }
        for (int i = 0; i < maxpartsLevel.Length; i++)
        {
            maxpartsLevel[i] = 0;
        }

        for (int i = 0; i < this.mInventoryItem.Count; i++)
        {
            BaseInventory.InventoryItem item = new BaseInventory.InventoryItem();

            // Items whose code is missing are skipped but i still advances, so item.index keeps
            // pointing at the right entry of mInventoryItem.
            if (false == gamemanager.Instance.itemlist.ContainsKey(this.mInventoryItem[i].code))
            {
                continue;
            }
            Item tmpItem = gamemanager.Instance.itemlist[this.mInventoryItem[i].code];
            item.index = i;
            item.textureName = tmpItem.iconfilename;
            item.itemName = tmpItem.name;
            // Level 0 gives no tag, below maxLevel gives "+LV", otherwise "+Max"; e.g. maxLevel 20
            // and ItemLV 7 give "+7".
            item.itemLevel = ((tmpItem.maxLevel > this.mInventoryItem[i].ItemLV) ? "+" + this.mInventoryItem[i].ItemLV.ToString() : "+Max");
            if (this.mInventoryItem[i].ItemLV == 0)
                item.itemLevel = string.Empty;
            item.equip = string.Empty;
            item.backGround = gamemanager.Instance.GetSpriteNameByGrade(tmpItem.grade);

            // Part group key: partstype 0 maps to index 1 because index 0 is the full-list key.
            string type = this.mSortTexts[(int)tmpItem.partstype + 1];
            // 사용중

            if (NetDataManager.Instance.item.ContainsKey((int)E_INVEN_REG_TYPE.WORK) &&
                NetDataManager.Instance.item[(int)E_INVEN_REG_TYPE.WORK].items.Contains(this.mInventoryItem[i]))
            {
                // In-use items first get the green 100708 label, or the white 201161 one when they
                // also match Workequipitem; the branches below can overwrite this outside tutorial
                // mode.
                item.equip = BiLocalization.Get(100708);
                item.equipColor = UnityEngine.Color.green;

                if (this.Workequipitem != null && this.Workequipitem.code == this.mInventoryItem[i].code && this.Workequipitem.id == this.mInventoryItem[i].id)
                {
                    item.equip = BiLocalization.Get(201161);
                    item.equipColor = UnityEngine.Color.white;
                }
            }

            // In tutorial mode none of the status weights below are applied, so only the in-use
            // label and the detail numbering shape the entry.
            if (!TutorialManager.Instance.bTutorialMode)
            {
                // With a WORK list the in-use state is checked against it; without one, the branch
                // further down applies the same rules minus the in-use weights.
                if (NetDataManager.Instance.item.ContainsKey((int)E_INVEN_REG_TYPE.WORK))
                {
                    // In evolution mode the resulting weights are 10000 for in-use, 0 for the
                    // rest, plus 40000 if evolvable, so an in-use evolvable item reaches 50000.
                    if (this.bEvolutions)
                    {
                        // 진화는 스탯적용과 무관하게 일단 모두 보여준다...그렇다면 정렬에서 사용하던것에서 밑으로 가도록해 버리자
                        // 진화중은 밑으로 보내줘야 하는데, 등급 순서상 1이 큰값이라서 사용중인것 위로 가지 않도록 0으로 넣어줌
                        if (NetDataManager.Instance.item[(int)E_INVEN_REG_TYPE.WORK].items.Contains(this.mInventoryItem[i]))
                        {
                            item.sortIndex = 10000;
                        }
                        else
                        {
                            item.sortIndex = 0;
                        }

                        // 진화 리스트 정제 : [구] 가 붙은 것은 제외
                        if (tmpItem.name.Contains("(구)") || gamemanager.Instance.rejectEvolItem.Contains(tmpItem.id))
                        {
                            // Names marked this way and ids in rejectEvolItem are red 201163 no
                            // matter their grade or level.
                            item.equip = BiLocalization.Get(201163);
                            item.equipColor = UnityEngine.Color.red;
                        }
                        else
                        {
                            // Only grades 3 to 5 can be evolvable, and only at or above maxLevel
                            // (green 201162, +40000); anything else is red 201163.
                            if (tmpItem.grade >= 3 && tmpItem.grade < 6)
                            {
                                // 진화 가능 레벨 검사
                                if (tmpItem.maxLevel <= this.mInventoryItem[i].ItemLV)
                                {
                                    item.equip = BiLocalization.Get(201162);
                                    item.equipColor = UnityEngine.Color.green;
                                    item.sortIndex += 40000;
                                }
                                else
                                {
                                    item.equip = BiLocalization.Get(201163);
                                    item.equipColor = UnityEngine.Color.red;
                                }
                            }
                            else
                            {
                                item.equip = BiLocalization.Get(201163);
                                item.equipColor = UnityEngine.Color.red;
                            }
                        }
                        // Applied last so the Workequipitem label wins over the evolution result,
                        // while the weight already set is kept.
                        if (this.Workequipitem != null && this.Workequipitem.code == this.mInventoryItem[i].code && this.Workequipitem.id == this.mInventoryItem[i].id)
                        {
                            item.equip = BiLocalization.Get(201161);
                            item.equipColor = UnityEngine.Color.white;
                        }
                    }
                    else
                    {
                        // 사용중
                        if (NetDataManager.Instance.item[(int)E_INVEN_REG_TYPE.WORK].items.Contains(this.mInventoryItem[i]))
                        {
                            // Weight bands outside evolution mode: 50000 in use, 40000
                            // recommended, 30000 usable, 20000 level too high, 10000 disabled
                            // part, 0 wrong job.
                            item.sortIndex = 50000;
                        }
                        else
                        {
                            // Job is checked before part and level; IS_JOB_JOB_10 items pass for
                            // any job, and mJob -1 lets every item pass.
                            if (this.mJob != -1 && this.mJob != (int)tmpItem.ownerjob
                                && tmpItem.ownerjob != gamemanager.Job_Type.IS_JOB_JOB_10)
                            {
                                item.equip = BiLocalization.Get(100358);
                                item.equipColor = UnityEngine.Color.red;
                                item.sortIndex = 0;
                            }
                            else if (!this.mDisablePart.Contains(tmpItem.partstype))
                            {
                                // Level too high shows limitlevel in red, e.g. limitlevel 40 with
                                // culling level 35 lands here, while limitlevel 30 goes to the
                                // usable branch.
                                if (tmpItem.limitlevel > this.mCullingLevel && this.mCullingLevel != 0)
                                {
                                    item.equip = tmpItem.limitlevel.ToString();
                                    item.equipColor = UnityEngine.Color.red;
                                    item.sortIndex = 20000;
                                }
                                else if (this.mCullingLevel != 0)
                                {
                                    // IsRecommandEquip runs only here, so maxparts is updated only
                                    // by usable, not-in-use items while bRecommands is set.
                                    if (this.bRecommands)
                                    {
                                        if (this.IsRecommandEquip(tmpItem, this.mInventoryItem[i].ItemLV))
                                        {
                                            item.equip = BiLocalization.Get(201164);
                                            item.equipColor = UnityEngine.Color.yellow;
                                            item.sortIndex = 40000;
                                        }
                                        else
                                        {
                                            item.equip = tmpItem.limitlevel.ToString();
                                            item.equipColor = UnityEngine.Color.green;
                                            item.sortIndex = 30000;
                                        }
                                    }
                                    else
                                    {
                                        item.equip = tmpItem.limitlevel.ToString();
                                        item.equipColor = UnityEngine.Color.green;
                                        item.sortIndex = 30000;
                                    }
                                }
                            }
                            else
                            {
                                // A part listed in mDisablePart outranks the level checks for
                                // items not in use.
                                item.equip = BiLocalization.Get(100359);
                                item.equipColor = UnityEngine.Color.red;
                                item.sortIndex = 10000;
                            }
                        }
                        // Applied last so the Workequipitem label overrides every status above,
                        // while keeping the weight it was given.
                        if (this.Workequipitem != null && this.Workequipitem.code == this.mInventoryItem[i].code && this.Workequipitem.id == this.mInventoryItem[i].id)
                        {
                            item.equip = BiLocalization.Get(201161);
                            item.equipColor = UnityEngine.Color.white;
                        }
                    }
                }
                else // 장비 변경 창
                {
                    // Without a WORK list nothing counts as in use, so evolution weights start at
                    // 0 and only evolvable items rise to 40000.
                    if (this.bEvolutions)
                    {
                        item.sortIndex = 0;

                        // 진화 리스트 정제 : [구] 가 붙은 것은 제외
                        if (tmpItem.name.Contains("(구)") || gamemanager.Instance.rejectEvolItem.Contains(tmpItem.id))
                        {
                            item.equip = BiLocalization.Get(201163);
                            item.equipColor = UnityEngine.Color.red;
                        }
                        else
                        {
                            if (tmpItem.grade >= 3 && tmpItem.grade < 6)
                            {
                                if (tmpItem.maxLevel <= this.mInventoryItem[i].ItemLV)
                                {
                                    item.equip = BiLocalization.Get(201162);
                                    item.equipColor = UnityEngine.Color.green;
                                    item.sortIndex += 40000;
                                }
                                else
                                {
                                    item.equip = BiLocalization.Get(201163);
                                    item.equipColor = UnityEngine.Color.red;
                                }
                            }
                            else
                            {
                                item.equip = BiLocalization.Get(201163);
                                item.equipColor = UnityEngine.Color.red;
                            }
                        }
                        if (this.Workequipitem != null && this.Workequipitem.code == this.mInventoryItem[i].code && this.Workequipitem.id == this.mInventoryItem[i].id)
                        {
                            item.equip = BiLocalization.Get(201161);
                            item.equipColor = UnityEngine.Color.white;
                        }
                    }
                    else
                    {
                        // Same job, part and level order as the WORK branch, with no in-use band.
                        if (this.mJob != -1 && this.mJob != (int)tmpItem.ownerjob && tmpItem.ownerjob != gamemanager.Job_Type.IS_JOB_JOB_10)
                        {
                            item.equip = BiLocalization.Get(100358);
                            item.equipColor = UnityEngine.Color.red;
                            item.sortIndex = 0;
                        }
                        else if (!this.mDisablePart.Contains(tmpItem.partstype))
                        {
                            if (tmpItem.limitlevel > this.mCullingLevel && this.mCullingLevel != 0)
                            {
                                item.equip = tmpItem.limitlevel.ToString();
                                item.equipColor = UnityEngine.Color.red;
                                item.sortIndex = 20000;
                            }
                            else if (this.mCullingLevel != 0)
                            {
                                if (this.bRecommands)
                                {
                                    if (this.IsRecommandEquip(tmpItem, this.mInventoryItem[i].ItemLV))
                                    {
                                        item.equip = BiLocalization.Get(201164);
                                        item.equipColor = UnityEngine.Color.yellow;
                                        item.sortIndex = 40000;
                                    }
                                    else
                                    {
                                        item.equip = tmpItem.limitlevel.ToString();
                                        item.equipColor = UnityEngine.Color.green;
                                        item.sortIndex = 30000;
                                    }
                                }
                                else
                                {
                                    item.equip = tmpItem.limitlevel.ToString();
                                    item.equipColor = UnityEngine.Color.green;
                                    item.sortIndex = 30000;
                                }
                            }
                        }
                        else
                        {
                            item.equip = BiLocalization.Get(100359);
                            item.equipColor = UnityEngine.Color.red;
                            item.sortIndex = 10000;
                        }
                        if (this.Workequipitem != null && this.Workequipitem.code == this.mInventoryItem[i].code && this.Workequipitem.id == this.mInventoryItem[i].id)
                        {
                            item.equip = BiLocalization.Get(201161);
                            item.equipColor = UnityEngine.Color.white;
                        }
                    }
                }
            }

            // Runs after the status weight, so grade, part and level refine order inside each
            // status band as long as their sum stays below the 10000 steps.
            InventoryItemDetailSortNumbering(this.mInventoryItem[i], ref item);

            // Each item is added only under its part key here.
            AddItem(type, item);
        }
        Make(this.mSortTexts[0]);

    }
    /// <summary>
    /// Decides whether item at level beats its part's target and is not beaten by any other
    /// eligible item of that part; if so it is stored in maxparts and true is returned. With a
    /// target, the target's attack, or defence when attack is zero, scaled by SetStatus must be
    /// strictly lower than the candidate's; without a target, the candidate needs non-zero attack
    /// or defence.
    /// </summary>
    private bool IsRecommandEquip(Item item, int level)
    {
        if (this.targetparts[(int)item.partstype] != null)
        {
            if (this.targetparts[(int)item.partstype].attak != 0f)
            {
                if (UIBehaviour.SetStatus(this.targetparts[(int)item.partstype].attak,
                    targetpartsLevel[(int)item.partstype]) < UIBehaviour.SetStatus(item.attak, level))
                {

                    // Peers must share the part, pass the job filter and be within the culling
                    // level; any peer with a higher scaled attack or defence rejects the
                    // candidate. The candidate also meets itself in this scan, which never rejects
                    // it because the values are equal.
                    Item tempItem = null;
                    for (int i = 0; i < this.mInventoryItem.Count; i++)
                    {

                        gamemanager.Instance.itemlist.TryGetValue(this.mInventoryItem[i].code, out tempItem);
                        if (tempItem != null)
                        {
                            if (item.partstype != tempItem.partstype)
                            {
                                continue;
                            }
                            if (this.mJob != -1 && this.mJob != (int)tempItem.ownerjob
                                && tempItem.ownerjob != gamemanager.Job_Type.IS_JOB_JOB_10)
                            {
                                continue;
                            }
                            if (tempItem.limitlevel > this.mCullingLevel && this.mCullingLevel != 0)
                            {
                                continue;
                            }
                            if (this.mCullingLevel != 0)
                            {
                                // 작... 뛰어넘는다면 false
                                if (item.attak != 0 && UIBehaviour.SetStatus(item.attak, level) < UIBehaviour.SetStatus(tempItem.attak, this.mInventoryItem[i].ItemLV))
                                {
                                    return false;
                                }
                                if (item.defence != 0 && UIBehaviour.SetStatus(item.defence, level) < UIBehaviour.SetStatus(tempItem.defence, this.mInventoryItem[i].ItemLV))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A candidate not strictly stronger than the target is rejected.
                    return false;
                }
            }
            else if (this.targetparts[(int)item.partstype].defence != 0f)
            {
                // A target with zero attack is compared by defence, with the same peer scan
                // afterwards.
                if (UIBehaviour.SetStatus(this.targetparts[(int)item.partstype].defence,
                    targetpartsLevel[(int)item.partstype]) < UIBehaviour.SetStatus(item.defence, level))
                {
                    Item tempItem = null;
                    for (int i = 0; i < this.mInventoryItem.Count; i++)
                    {

                        gamemanager.Instance.itemlist.TryGetValue(this.mInventoryItem[i].code, out tempItem);
                        if (tempItem != null)
                        {
                            if (item.partstype != tempItem.partstype)
                            {
                                continue;
                            }
                            if (this.mJob != -1 && this.mJob != (int)tempItem.ownerjob
                                && tempItem.ownerjob != gamemanager.Job_Type.IS_JOB_JOB_10)
                            {
                                continue;
                            }
                            if (tempItem.limitlevel > this.mCullingLevel && this.mCullingLevel != 0)
                            {
                                continue;
                            }
                            if (this.mCullingLevel != 0)
                            {
                                // 작... 뛰어넘는다면 false
                                if (item.attak != 0 && UIBehaviour.SetStatus(item.attak, level) < UIBehaviour.SetStatus(tempItem.attak, this.mInventoryItem[i].ItemLV))
                                {
                                    return false;
                                }
                                if (item.defence != 0 && UIBehaviour.SetStatus(item.defence, level) < UIBehaviour.SetStatus(tempItem.defence, this.mInventoryItem[i].ItemLV))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // A target with neither attack nor defence cannot be beaten.
                return false;
            }
        }
        else
        {
            // With no target, a candidate with no attack and no defence has nothing to compare and
            // is rejected.
            if (item.attak == 0 && item.defence == 0)
            {
                return false;
            }
            Item tempItem = null;
            for (int i = 0; i < this.mInventoryItem.Count; i++)
            {
                gamemanager.Instance.itemlist.TryGetValue(this.mInventoryItem[i].code, out tempItem);
                if (tempItem != null)
                {
                    if (item.partstype != tempItem.partstype)
                    {
                        continue;
                    }
                    if (this.mJob != -1 && this.mJob != (int)tempItem.ownerjob
                        && tempItem.ownerjob != gamemanager.Job_Type.IS_JOB_JOB_10)
                    {
                        continue;
                    }
                    if (tempItem.limitlevel > this.mCullingLevel && this.mCullingLevel != 0)
                    {
                        continue;
                    }
                    if (this.mCullingLevel != 0)
                    {
                        // 작... 뛰어넘는다면 false
                        if (item.attak != 0 && UIBehaviour.SetStatus(item.attak, level) < UIBehaviour.SetStatus(tempItem.attak, this.mInventoryItem[i].ItemLV))
                        {
                            return false;
                        }
                        if (item.defence != 0 && UIBehaviour.SetStatus(item.defence, level) < UIBehaviour.SetStatus(tempItem.defence, this.mInventoryItem[i].ItemLV))
                        {
                            return false;
                        }
                    }
                }
            }
        }
        // Compares against this rebuild's stored winner so a second item with identical stats in
        // the same part is not recommended too.
        if (this.maxparts[(int)item.partstype] != null)
        {
            if (this.maxparts[(int)item.partstype].attak != 0 && this.maxparts[(int)item.partstype].attak == item.attak)
            {
                return false;
            }
            if (this.maxparts[(int)item.partstype].defence != 0 && this.maxparts[(int)item.partstype].defence == item.defence)
            {
                return false;
            }
        }
        // Records the winner for its part; maxparts is cleared at the start of each rebuild.
        this.maxparts[(int)item.partstype] = item;
        return true;
    }

    /// <summary>
    /// Rebuilds the job-grouped grid: registers every job key with no item, then labels each item
    /// only by level, red when above the culling level, green when within it and none when it is 0,
    /// before adding it under its job key and key 0. No in-use, part or recommendation status is
    /// applied in this view.
    /// </summary>
    protected virtual void UpdateJobSlotData()
    {
        for (var i = 0; i < this.mJobSort.Count; i++)
            AddItem(this.mJobSort[i], null);

        for (int i = 0; i < maxparts.Length; i++)
        {
            maxparts[i] = null;
        }
        for (int i = 0; i < maxpartsLevel.Length; i++)
        {
            maxpartsLevel[i] = 0;
        }
        for (int i = 0; i < this.mInventoryItem.Count; i++)
        {
            BaseInventory.InventoryItem item = new BaseInventory.InventoryItem();
            if (false == gamemanager.Instance.itemlist.ContainsKey(this.mInventoryItem[i].code))
            {
                continue;
            }
            Item tmpItem = gamemanager.Instance.itemlist[this.mInventoryItem[i].code];
            item.index = i;
            item.textureName = tmpItem.iconfilename;
            item.itemName = tmpItem.name;
            item.itemLevel = ((tmpItem.maxLevel > this.mInventoryItem[i].ItemLV) ? "+" + this.mInventoryItem[i].ItemLV.ToString() : "+Max");
            if (this.mInventoryItem[i].ItemLV == 0)
                item.itemLevel = string.Empty;

            item.equip = string.Empty;
            item.equipColor = Color.white;

            if (tmpItem.limitlevel > this.mCullingLevel && this.mCullingLevel != 0)
            {
                item.equip = tmpItem.limitlevel.ToString();
                item.equipColor = UnityEngine.Color.red;
            }
            else if (this.mCullingLevel != 0)
            {
                item.equip = tmpItem.limitlevel.ToString();
                item.equipColor = UnityEngine.Color.green;
            }

            item.backGround = gamemanager.Instance.GetSpriteNameByGrade(tmpItem.grade);
            if (tmpItem.ownerjob == gamemanager.Job_Type.IS_JOB_JOB_10)
            {
                // Detail numbering adds to sortIndex every time it runs, so it runs once here and
                // the same entry is then added under every key.
                InventoryItemDetailSortNumbering(this.mInventoryItem[i], ref item);
                for (int j = 0; j < mJobSort.Count; j++)
                {
                    string type = mJobSort[j];
                    AddItem(type, item);
                }
            }
            else
            {
                // Owner job indexes mJobSort directly, and the entry is also added under key 0 so
                // the all-items list contains it.
                string type = this.mJobSort[(int)tmpItem.ownerjob];
                InventoryItemDetailSortNumbering(this.mInventoryItem[i], ref item);
                AddItem(type, item);
                AddItem(this.mJobSort[0], item);
            }
        }
        Make(this.mJobSort[0]);
    }

    public override void Sort(string key)
    {
        base.Sort(key);
    }

    public override void Reset()
    {
        // Without the item table nothing is rebuilt and base.Reset is skipped.
        if (null == NetDataManager.Instance.item)
        {
            return;
        }

        base.Reset();

        // The slot cap is refreshed on every Reset from the user's MaxInven.
        mItemMaxCount = NetDataManager.Instance.userData.MaxInven;
        this.mInventoryItem.Clear();
        foreach (KeyValuePair<int, InventoryItemList> invItemList in NetDataManager.Instance.item)
        {
            // Only lists registered through AddItemType are gathered; with none registered the
            // grid ends up empty.
            if (false == this.mItemType.Contains((E_INVEN_REG_TYPE)invItemList.Key))
            {
                continue;
            }

            for (int i = 0; i < invItemList.Value.items.Count; i++)
            {
                // Codes missing from itemlist are dropped here, so the lookups in the rebuild and
                // selection paths find them.
                if (false == gamemanager.Instance.itemlist.ContainsKey(invItemList.Value.items[i].code))
                {
                    continue;
                }
                mInventoryItem.Add(invItemList.Value.items[i]);
            }
        }
        if (false == this.JobSort)
            UpdateSlotData();
        else
            UpdateJobSlotData();
    }

    /// <summary>
    /// Relabels the already gathered items without re-reading NetDataManager, e.g. after changing
    /// the job, culling level or JobSort.
    /// </summary>
    public void UpdateSlot()
    {
        if (false == this.JobSort)
            UpdateSlotData();
        else
            UpdateJobSlotData();
    }

    protected override int SelectedItem(GameObject inventorySlot)
    {
        int result = base.SelectedItem(inventorySlot);
        // The base result indexes mInventoryItem directly, which holds because each entry keeps
        // its source item's index.
        if (result >= 0 && result < this.mInventoryItem.Count)
        {
            if (null != onSelectedItem)
            {
                onSelectedItem(this.mInventoryItem[result]);
            }
        }
        return result;
    }

    public override void OnClick(GameObject go)
    {
        // The listener count is read before base handling; MainSortList stores it only in job-sort
        // mode, and Close leaves job-sort mode before base.OnClick runs.
        int index = UIEventListenerSM.Get(go).Count;

        if (go.name == "MainSortList")
        {
            if (this.JobSort)
            {
                this.selectMainList = index;
            }
        }
        else if (go.name == "Close")
        {
            this.JobSort = false;
        }

        base.OnClick(go);
    }
}
