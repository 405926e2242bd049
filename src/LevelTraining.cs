/*
 * Lets the player pour an experience item into a hero or partner by holding a slot. Opening the
 * popup builds the three inventories, fetches partner data and the type-3 item list from the
 * server if either is missing, and refreshes once both are cached. Selecting a character starts
 * the UpdateUsePosition coroutine, which consumes item units at a rising rate and applies the
 * predicted experience locally through GainEXP. Releasing the slot, using up the item or failing
 * CanUseExpPosition calls SendPacket, which reports the whole count in one PacketItemUseReq.
 * mUsePacketWait blocks new holds until PacketItemUseAns arrives and triggers a Reset.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Popup controller; the fields below are shared by the selection callbacks, the tick coroutine and
/// SendPacket.
/// </summary>
internal class LevelTraining : GamePopupUI
{
    public override void Init()
    {
        base.Init();
    }

    public override void Open()
    {
        // Item0 holds heroes, Item1 partners and Item2 the experience items; the pet and hero
        // lists use the same delegate types, so both route to OnSelectCharacter and
        // OnSelectCancleCharacter.
        this.mTrainingPetInventory = base.transform.FindChild("Item1").gameObject.AddComponent<LevelTrainingPetInventory>();
        this.mTranningHeroInventory = base.transform.FindChild("Item0").gameObject.AddComponent<LevelTrainingHeroInventory>();
        this.mTraningItemInventory = base.transform.FindChild("Item2").gameObject.AddComponent<LevelTrainingItemInventory>();
        this.mTrainingPetInventory._onSelectItem = new LevelTrainingHeroInventory.onSelectedItem(this.OnSelectCharacter);
        this.mTranningHeroInventory._onSelectItem = new LevelTrainingHeroInventory.onSelectedItem(this.OnSelectCharacter);
        this.mTraningItemInventory._onSelectedItem = new LevelTrainingItemInventory.onSelectItem(this.OnSelectExpItem);
        this.mTrainingPetInventory._onSelectCancleItem = new LevelTrainingHeroInventory.onSelectCancleItem(this.OnSelectCancleCharacter);
        this.mTranningHeroInventory._onSelectCancleItem = new LevelTrainingHeroInventory.onSelectCancleItem(this.OnSelectCancleCharacter);
        UIEventListenerSM.Get(base.transform.FindChild("Btn_Back").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClick);
        // When data is missing, RequstData only sends a request, and Reset runs later from
        // OnRecivePacket once the answers arrive.
        if (this.RequstData())
        {
            this.Reset();
        }

        base.Open();
    }

    public override void OnTranslation()
    {
        base.OnTranslation();
        base.transform.FindChild("Item2/Status/Lab_FriendSelect").GetComponent<UILabel>().text = BiLocalization.Get(0x3125D);
    }

    public override void Close()
    {
        // Clears the isSelected flag on every entry of the global item list so selection marks
        // don't persist after the popup closes.
        int[] itemKeys = Enumerable.ToArray<int>(gamemanager.Instance.itemlist.Keys);
        for (int i = 0; i < itemKeys.Length; i++)
        {
            gamemanager.Instance.itemlist[itemKeys[i]].isSelected = false;
        }

        // Also tells listeners to reset partner lists and drops the cached partner info and
        // character status.
        BiSingleton<UIMgr>.Instance.SendEvent("GAME_ResetPartnerList", null, null);
        NetDataManager.Instance.partnerInfo.Clear();
        NetDataManager.Instance.characterStatus.Clear();
        base.Close();
    }

    public override void Reset()
    {
        this.mTrainingPetInventory.Reset();
        this.mTranningHeroInventory.Reset();
        this.mTraningItemInventory.Reset();
        base.Reset();
    }

    public override void OnClick(GameObject go)
    {
        base.OnClick(go);
    }

    /// <summary>
    /// Returns true only when partner data and the type-3 inventory list are both cached. Requests
    /// go out one at a time: while partner data is missing the item list is not asked for, and the
    /// partner answer calls this again to request it, so two round trips can pass before Reset
    /// runs.
    /// </summary>
    private bool RequstData()
    {
        if (NetDataManager.Instance.PartnerData == null)
        {
            Net.PacketPartnerGetListReq packet = new Net.PacketPartnerGetListReq();
            packet.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            Networker.Instance.mIOCPClient.send(packet, false);
            return false;
        }

        if (!NetDataManager.Instance.item.ContainsKey(3))
        {
            Net.PacketInventoryItemListReq itemListReq = new Net.PacketInventoryItemListReq();
            itemListReq.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            itemListReq.type = 3;
            Networker.Instance.mIOCPClient.send(itemListReq, false);
            return false;
        }

        return true;
    }

    public override void OnRecivePacket(int packet)
    {
        // Both list answers re-run RequstData, so Reset fires only after the last missing piece
        // arrives.
        if (packet == Net.PacketPartnerGetListAns.getid())
        {
            if (this.RequstData())
            {
                this.Reset();
            }
        }
        else if (packet == Net.PacketInventoryItemListAns.getid())
        {
            if (this.RequstData())
            {
                this.Reset();
            }
        }
        else if (packet == Net.PacketItemUseAns.getid())
        {
            // The server has applied the use, so clearing the wait flag re-enables selection, and
            // Reset redraws all three inventories.
            this.mUsePacketWait = false;
            this.Reset();
        }
        base.OnRecivePacket(packet);
    }

    private void OnSelectCharacter(long IDX, bool isHero, GameObject selectOBJ)
    {
        // Ignored while an earlier use request is unanswered. The first tick runs as soon as the
        // coroutine starts; 0.5 is the starting delay, and the coroutine subtracts 0.1 before
        // waiting, so the second tick comes 0.4 s later.
        if (!this.mUsePacketWait)
        {
            this.mSendTime = 0.5f;
            this.mCharacterIDX = IDX;
            this.mIsHero = isHero;
            this.mSlectSlot = selectOBJ;
            this.UseExpPosition();
        }
    }

    /// <summary>
    /// Checks in order that an item is selected (else a popup), the target is below the clan level
    /// cap (else a popup), the item is still in the type-3 inventory, a target is set and units
    /// remain. Failing either item-inventory check clears mSelectExpItem without a popup.
    /// </summary>
    private bool CanUseExpPosition(long IDX, bool isHero)
    {
        if (this.mSelectExpItem == null)
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(0x188CE), null);
            return false;
        }

        ClanLevel data = DataLoader.m_ClanLevelList.GetData(NetDataManager.Instance.userData.ClanLV);
        // Stays 0 when the target isn't found, which passes the cap check; with duplicate IDs the
        // last match wins because the loops don't break.
        int targetLevel = 0;
        if (isHero)
        {
            for (int i = 0; i < NetDataManager.Instance.characterList.Count; i++)
            {
                if (NetDataManager.Instance.characterList[i].CharacterIDX == IDX)
                {
                    targetLevel = NetDataManager.Instance.characterList[i].LV;
                }
            }
        }
        else
        {
            for (int j = 0; j < NetDataManager.Instance.myTotalPartner.Length; j++)
            {
                if (NetDataManager.Instance.myTotalPartner[j] != null)
                {
                    if (NetDataManager.Instance.myTotalPartner[j].IDX == IDX)
                    {
                        targetLevel = NetDataManager.Instance.myTotalPartner[j].AbilityLV;
                    }
                }
            }

            // Partners missing from myTotalPartner, or with level 0 there, are looked up in
            // PartnerData instead.
            if (targetLevel <= 0)
            {
                for (int k = 0; k < NetDataManager.Instance.PartnerData.Length; k++)
                {
                    if (NetDataManager.Instance.PartnerData[k] != null)
                    {
                        if (NetDataManager.Instance.PartnerData[k].IDX == IDX)
                        {
                            targetLevel = NetDataManager.Instance.PartnerData[k].AbilityLV;
                        }
                    }
                }
            }
        }

        // With MaxCharLv 30, a target at level 30 is rejected and one at level 29 can still gain
        // experience.
        if (data.MaxCharLv <= targetLevel)
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(0x188CF), null);
            return false;
        }

        if (this.mSelectExpItem == null || !NetDataManager.Instance.item.ContainsKey(3))
        {
            this.mSelectExpItem = null;
            return false;
        }

        if (NetDataManager.Instance.item[3].Find(this.mSelectExpItem.id) == null)
        {
            this.mSelectExpItem = null;
            return false;
        }

        // Reads the mCharacterIDX field rather than the IDX argument; every caller here passes
        // that field as IDX.
        if (this.mCharacterIDX == 0L)
        {
            return false;
        }

        if (mSelectExpItem.Count == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Stops the tick coroutine first so no further units are consumed, then sends whatever count
    /// has built up.
    /// </summary>
    private void OnSelectCancleCharacter()
    {
        if (this.m_usePoitionEnumerator != null)
        {
            base.StopCoroutine(this.m_usePoitionEnumerator);
        }
        if (!this.mUsePacketWait)
        {
            this.SendPacket();
        }
    }

    /// <summary>
    /// Sends only when there is an item with a nonzero id, a target and at least one consumed unit;
    /// otherwise only the enumerator reference is cleared. After a send, mUsePacketWait stays true
    /// until PacketItemUseAns.
    /// </summary>
    private void SendPacket()
    {
        this.m_usePoitionEnumerator = null;
        if (this.mSelectExpItem != null)
        {
            if (this.mSelectExpItem.id != 0L)
            {
                if (this.mCharacterIDX != 0L)
                {
                    if (this.mUseCount != 0)
                    {
                        this.mUsePacketWait = true;
                        Net.PacketItemUseReq packetItemUseReq = new Net.PacketItemUseReq();
                        packetItemUseReq.itemIDX = this.mSelectExpItem.id;
                        packetItemUseReq.targetID = this.mCharacterIDX;
                        // Partners are sent with type 2 and heroes with type 3.
                        packetItemUseReq.type = ((!this.mIsHero) ? (byte)2 : (byte)3);
                        packetItemUseReq.useCount = this.mUseCount;
                        Networker.Instance.mIOCPClient.send(packetItemUseReq, false);
                        // Clearing the count, target and delay readies the next hold, and the
                        // ready effect is stopped.
                        this.mUseCount = 0;
                        this.mUIEffect.GetComponent<VfxController>().Stop();
                        this.mCharacterIDX = 0L;
                        this.mSendTime = 0f;
                    }
                }
            }
        }
    }

    private void OnSelectExpItem(Net.InventoryItem item)
    {
        this.mSelectExpItem = item;
    }

    private void UseExpPosition()
    {
        if (this.CanUseExpPosition(this.mCharacterIDX, this.mIsHero))
        {
            // The unit count at the start of the hold bounds how many units it can consume.
            this.mMaxCount = this.mSelectExpItem.Count;
            // Stops any effect left from a previous hold before spawning a new one on the selected
            // slot.
            if (this.mUIEffect != null)
            {
                if (this.mUIEffect.GetComponent<VfxController>() != null)
                {
                    this.mUIEffect.GetComponent<VfxController>().Stop();
                }
            }

            this.mUIEffect = BiSingleton<EffectMgr>.Instance.GetEffect("BG_common_UI_LevelTraining_ready_01", true);
            this.mUIEffect.transform.parent = this.mSlectSlot.transform;
            this.mUIEffect.transform.localPosition = Vector3.zero;
            this.mUIEffect.transform.localScale = Vector3.one;
            VfxController vfxController = this.mUIEffect.AddComponent<VfxController>();
            // The very long lifetime keeps the effect playing until Stop is called in SendPacket
            // or a later UseExpPosition.
            vfxController.m_LifeTime = 1e+006f;
            BiUtil.LayerChange(this.mUIEffect.transform, "UIEffect");
            this.m_usePoitionEnumerator = this.UpdateUsePosition();
            base.StartCoroutine(this.m_usePoitionEnumerator);
        }
    }

    /// <summary>
    /// Predicts the level change locally so the inventory shows progress during the hold. Levels
    /// roll over while the experience covers the current level's need: at LV 3 with need 100 and
    /// EXP 80, gaining 50 gives 130, then EXP 30 at LV 4, and the LV 4 need is checked next.
    /// </summary>
    private void GainEXP(int exp)
    {
        if (this.mIsHero)
        {
            for (int i = 0; i < NetDataManager.Instance.characterList.Count; i++)
            {
                if (NetDataManager.Instance.characterList[i].CharacterIDX == this.mCharacterIDX)
                {
                    UserLevel data = DataLoader.m_UserLevelList.GetData(NetDataManager.Instance.characterList[i].LV);
                    NetDataManager.Instance.characterList[i].EXP += exp;
                    while (NetDataManager.Instance.characterList[i].EXP >= data.need)
                    {
                        NetDataManager.Instance.characterList[i].EXP -= data.need;
                        NetDataManager.Instance.characterList[i].LV++;
                        data = DataLoader.m_UserLevelList.GetData(NetDataManager.Instance.characterList[i].LV);
                    }

                    this.mTranningHeroInventory.Reset();
                    break;
                }
            }
        }
        else
        {
            // Partners use the same user-level table as heroes, keyed by AbilityLV.
            Net.PartnerInfo partner = NetDataManager.Instance.FinePartner(this.mCharacterIDX);
            UserLevel data = DataLoader.m_UserLevelList.GetData(partner.AbilityLV);
            partner.AbilityExp += exp;
            while (partner.AbilityExp >= data.need)
            {
                partner.AbilityExp -= data.need;
                partner.AbilityLV++;
                data = DataLoader.m_UserLevelList.GetData(partner.AbilityLV);
            }

            this.mTrainingPetInventory.Reset();
        }
        
    }

    private LevelTrainingPetInventory mTrainingPetInventory;

    private LevelTrainingHeroInventory mTranningHeroInventory;

    private LevelTrainingItemInventory mTraningItemInventory;

    private Net.InventoryItem mSelectExpItem;

    /// <summary>
    /// Delay in seconds before the next tick; it drops by 0.1 per tick and is held at 0.2.
    /// </summary>
    private float mSendTime;

    private long mCharacterIDX;

    private bool mIsHero;

    /// <summary>
    /// True from sending PacketItemUseReq until PacketItemUseAns; blocks new selections and cancel
    /// sends.
    /// </summary>
    private bool mUsePacketWait;

    /// <summary>
    /// Units consumed during the current hold that have not been sent yet.
    /// </summary>
    private short mUseCount;

    /// <summary>
    /// Item count when the hold began; mUseCount is clamped to it.
    /// </summary>
    private short mMaxCount;

    private GameObject mUIEffect;

    private GameObject mSlectSlot;

    /// <summary>
    /// Running tick coroutine, kept so a cancel can stop it.
    /// </summary>
    private IEnumerator m_usePoitionEnumerator;

    /// <summary>
    /// Each tick consumes addCount units, truncated to short, and grants that many times the item's
    /// attak as experience. Delays run 0.4, 0.3, then 0.2 s; from the third tick the step grows by
    /// 1.2 per tick, capped at 5. Steps of 1.2, 1.44 and 1.728 still give 1 unit, 2.07 gives 2, and
    /// 5 units per tick are reached after about eleven ticks.
    /// </summary>
    private IEnumerator UpdateUsePosition()
    {
        float addCount = 1f;
        while (true)
        {
            short addAmount = (short)addCount;
            this.mUseCount += addAmount;
            this.mSendTime -= 0.1f;
            if (this.mUseCount >= this.mMaxCount)
            {
                this.mUseCount = this.mMaxCount;
                this.SendPacket();
                break;
            }

            // Re-checked each tick, so reaching the clan level cap mid-hold shows the cap popup,
            // stops consuming and sends what was used.
            if (!this.CanUseExpPosition(this.mCharacterIDX, this.mIsHero))
            {
                this.SendPacket();
                break;
            }

            // The item definition's attak value is used as experience per unit.
            Item inItem = gamemanager.Instance.itemlist[this.mSelectExpItem.code];
            this.GainEXP((int)(addAmount * inItem.attak));
            // Shows the remaining units in the item slot while the hold continues.
            this.mSelectExpItem.Count = (short)(this.mMaxCount - this.mUseCount);
            this.mTraningItemInventory.UpdateSlot();
            if (this.mSendTime <= 0.2f)
            {
                this.mSendTime = 0.2f;
                addCount *= 1.2f;
                if (addCount >= 5f)
                {
                    addCount = 5f;
                }
            }

            yield return new WaitForSeconds(this.mSendTime);
        }

        yield break;
    }
}
