/*
 * Runs the setup popup for an underground dungeon run. The player places up to four partners in
 * slots and starts a run with the current character. Open clears the cached dungeon lists and the
 * four equip slots, then RequestData sends one missing request at a time. Each matching answer in
 * OnRecivePacket calls RequestData again, until every list is present and Reset rebuilds the
 * screen. Equip changes write straight into NetDataManager.myDungeonEQPartner and call Reset
 * again. The start button checks the team in CanStart, and PrepareLoadStart then copies the team,
 * floor enemies and buffs into gamemanager.m_CrusaderData and begins loading the scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnderDgFormUI : GamePopupUI
{
    /// <summary>
    /// The preview model is created lazily in PlayerSet. It is deleted and set back to null on
    /// close and on every character switch, so the next PlayerSet builds a fresh one.
    /// </summary>
    UIModel mUIModel                                    = null;
    DungeonPartnerInventory mDungeonArrangementInventory = null;

    /// <summary>
    /// Holds the partner being equipped or removed. onSelectedItem and onSelectedEQItem set it just
    /// before calling PartnerAttachEQ or PartnerDettachEQ, and both of those read it.
    /// </summary>
    Net.PartnerInfo mSelectPartner = null;
    /// <summary>
    /// Cooldown for the left and right character buttons. It is set to 1.0 on a switch, and Loop
    /// lowers it by the frame time, so further switch clicks are ignored for about one second.
    /// </summary>
    float ChangeHeroDelayTime = 0.0f;

    /// <summary>
    /// Slot objects in the order BtnSet found them. EQPartnerSlotSet pairs list position i with
    /// myDungeonEQPartner[i].
    /// </summary>
    List<GameObject> mEQPartnerSlot                     = new List<GameObject>();

    public UnderDgFormUI()
    {

    }
    /// <summary>
    /// The inventory component is added to "Itembox2" before the buttons are wired. Reset later
    /// calls it and sets its selection callback.
    /// </summary>
    public override void Init()
    {
        mDungeonArrangementInventory = transform.FindChild("Itembox2").gameObject.AddComponent<DungeonPartnerInventory>();

        BtnSet();

        base.Init();
    }

    public override void Open()
    {
        // Nulling both lists forces RequestData to fetch the partner and player dungeon state from
        // the server again on every open, so no stale values from an earlier visit are shown.
        NetDataManager.Instance.underDungeonPartnerList = null;
        NetDataManager.Instance.underDungeonPlayerList = null;

        // All equip slots are emptied on open, so each visit starts with no partners placed.
        for (int i = 0; i < NetDataManager.Instance.myDungeonEQPartner.Length; i++)
            NetDataManager.Instance.myDungeonEQPartner[i] = null;

        mSelectPartner = null;

        // Reset runs here only when all data is already cached. Otherwise it runs later from
        // OnRecivePacket once the last answer arrives.
        if (RequestData())
            Reset();

        base.Open();
    }

    public override void OnTranslation()
    {
        // The title label may be absent in this layout, so it is looked up first. The other labels
        // are assumed to exist.
        if (transform.FindChild("Title/Label") != null)
            transform.FindChild("Title/Label").GetComponent<UILabel>().text = BiLocalization.Get(101044);

        transform.FindChild("Asset/Dialbox/Label").GetComponent<UILabel>().text = BiLocalization.Get(100889);
        transform.FindChild("Itembox2/Status/Label/Lab_Rank").GetComponent<UILabel>().text = BiLocalization.Get(201246);
        transform.FindChild("Itembox2/Status/Btn_Token/Lab_Change").GetComponent<UILabel>().text = BiLocalization.Get(201203);
        transform.FindChild("Itembox2/Status/Btn_Start/Lab_Challenge").GetComponent<UILabel>().text = BiLocalization.Get(100541);
    }

    /// <summary>
    /// Refreshes the character panel. It builds the preview model, finds the dungeon entry for the
    /// current job, and shows the name, level and dungeon HP bar. The name and level each have a
    /// sprite layout and a label fallback.
    /// </summary>
    private void PlayerSet()
    {
        Transform model = transform.FindChild("Itembox1/Model");
        if (mUIModel == null)
        {
            mUIModel = UIModel.Create();
            mUIModel.Init(model.GetComponent<UITexture>());
        }

        // The model is built from the job's name plus "Dummy" and the "freecycle01" motion. The
        // name is looked up in gamemanager.jobname by the character's job number.
        mUIModel.MakeUserChar(gamemanager.Instance.jobname[NetDataManager.Instance.playCharacter.Job] + "Dummy", "freecycle01");
        // Picks the dungeon entry with the same job as the current character. If none matches,
        // SelectUnderDungeonPlayerList stays null.
        gamemanager.Instance.SelectUnderDungeonPlayerList = null;
        // Later code depends on this match. CanStart refuses to start while
        // SelectUnderDungeonPlayerList is null, and PrepareLoadStart reads its HP.
        for (int i = 0; i < NetDataManager.Instance.underDungeonPlayerList.Length; i++)
        {
            if (NetDataManager.Instance.underDungeonPlayerList[i] != null)
            {
                if (NetDataManager.Instance.underDungeonPlayerList[i].Job == NetDataManager.Instance.playCharacter.Job)
                {
                    gamemanager.Instance.SelectUnderDungeonPlayerList = NetDataManager.Instance.underDungeonPlayerList[i];
                    break;
                }
            }
        }

        if (transform.FindChild("Itembox1/Model_Status/ModelName/Sprite") != null && transform.FindChild("Itembox1/Model_Status/ModelName/Sprite").GetComponent<UISprite>() != null)
        {
            transform.FindChild("Itembox1/Model_Status/ModelName/Sprite").GetComponent<UISprite>().spriteName = SetCharSpriteName(NetDataManager.Instance.playCharacter.Job);
        }
        else if (transform.FindChild("Itembox1/Model_Status/ModelName").GetComponent<UILabel>() != null)
        {
            transform.FindChild("Itembox1/Model_Status/ModelName").GetComponent<UILabel>().text = SetCharName((byte)gamemanager.Instance.localplayer.player);
        }
        if (transform.FindChild("Itembox1/Model_Status/LV/Number") != null)
        {
            // A level below 10 uses only the Lev1 digit sprite and hides Lev2.
            if (NetDataManager.Instance.playCharacter.LV < 10)
            {
                if (transform.FindChild("Itembox1/Model_Status/LV/Number/Lev1") != null)
                    transform.FindChild("Itembox1/Model_Status/LV/Number/Lev1").GetComponent<UISprite>().spriteName = SetNumSpriteName(NetDataManager.Instance.playCharacter.LV);
                if (transform.FindChild("Itembox1/Model_Status/LV/Number/Lev2") != null)
                    transform.FindChild("Itembox1/Model_Status/LV/Number/Lev2").gameObject.SetActive(false);
            }
            else
            {
                // Two-digit levels are split into sprites. For example, LV 37 gives upDigit 3 in
                // Lev1 and downDigit 7 in Lev2, and Lev2 is made visible again.
                int upDigit = NetDataManager.Instance.playCharacter.LV / 10;
                int downDigit = NetDataManager.Instance.playCharacter.LV % 10;

                if (transform.FindChild("Itembox1/Model_Status/LV/Number/Lev1") != null)
                    transform.FindChild("Itembox1/Model_Status/LV/Number/Lev1").GetComponent<UISprite>().spriteName = SetNumSpriteName(upDigit);

                if (transform.FindChild("Itembox1/Model_Status/LV/Number/Lev2") != null)
                {
                    transform.FindChild("Itembox1/Model_Status/LV/Number/Lev2").gameObject.SetActive(true);
                    transform.FindChild("Itembox1/Model_Status/LV/Number/Lev2").GetComponent<UISprite>().spriteName = SetNumSpriteName(downDigit);
                }
            }
        }
        else if (transform.FindChild("Itembox1/Model_Status/LV").GetComponent<UILabel>() != null)
        {
            transform.FindChild("Itembox1/Model_Status/LV").GetComponent<UILabel>().text = "LV" + NetDataManager.Instance.playCharacter.LV.ToString();
        }

        if (transform.FindChild("Itembox1/ProgressBar/Bar") != null)
        {
            // The bar is zeroed first, so it reads empty when the current job has no dungeon
            // entry.
            transform.FindChild("Itembox1/ProgressBar/Bar").GetComponent<UISlider>().value = 0.0f;
        }

        if (gamemanager.Instance.SelectUnderDungeonPlayerList != null)
        {
            // The stored HP is treated as a percentage. HP 75 gives 0.75, HP 150 gives 1.5 and is
            // capped to 1.0 below, and any value at or below 0 is shown as 0.
            float finalHpValue = (gamemanager.Instance.SelectUnderDungeonPlayerList.HP / 100.0f);
            if (finalHpValue <= 0)
                finalHpValue = 0;

            if (transform.FindChild("Itembox1/ProgressBar/Bar") != null)
            {
                transform.FindChild("Itembox1/ProgressBar/Bar").GetComponent<UISlider>().value = finalHpValue >= 1.0f ? 1.0f : finalHpValue;
            }
        }
    }

    /// <summary>
    /// Checks the five pieces of data the screen needs, in a fixed order. At the first missing one
    /// it sends that single request and returns false. It returns true only when all are cached.
    /// The caller repeats the check after each answer, so the requests go out one after another,
    /// never in parallel.
    /// </summary>
    private bool RequestData()
    {
        if (NetDataManager.Instance.PartnerData == null)
        {
            Net.PacketPartnerGetListReq req = new Net.PacketPartnerGetListReq();
            req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            Networker.Instance.mIOCPClient.send(req);
            return false;
        }
        if (NetDataManager.Instance.underDungeonPartnerList == null)
        {
            Net.PacketPrisonPartnerGetListReq req = new Net.PacketPrisonPartnerGetListReq();
            Networker.Instance.mIOCPClient.send(req);
            return false;
        }

        // characterStatusID is set before the request is sent, keyed to the current character.
        if (NetDataManager.Instance.GetCharacterState(NetDataManager.Instance.playCharacter.CharacterIDX) == null)
        {
            NetDataManager.Instance.characterStatusID = NetDataManager.Instance.playCharacter.CharacterIDX;

            Net.PacketCharacterStatusReq req = new Net.PacketCharacterStatusReq();
            req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            Networker.Instance.mIOCPClient.send(req);
            return false;
        }
        // Inventory type 2 must be in NetDataManager.item. Reset runs ResetCharacterStatus
        // afterwards, which reads NetDataManager.ItemStatus for the ability calculation.
        if (NetDataManager.Instance.item.ContainsKey(2) == false)
        {
            Net.PacketInventoryItemListReq req = new Net.PacketInventoryItemListReq();
            req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            req.type = 2;
            Networker.Instance.mIOCPClient.send(req);

            return false;
        }
        if (NetDataManager.Instance.underDungeonPlayerList == null)
        {

            Net.PacketPrisonPlayerInfoReq req = new Net.PacketPrisonPlayerInfoReq();
            Networker.Instance.mIOCPClient.send(req);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Rebuilds the whole screen from cached data. It requires RequestData to have returned true,
    /// because underDungeonPartnerList and underDungeonPlayerList are read without null checks.
    /// </summary>
    public override void Reset()
    {
        // Rebuilds underDungeonUnEquipPartner as every dungeon partner whose PartnerIDX is not in
        // an equip slot. Equipped partners are left out of that list; it is filled before the
        // inventory component is reset.
        gamemanager.Instance.underDungeonUnEquipPartner.Clear();
        for (int i = 0; i < NetDataManager.Instance.underDungeonPartnerList.Length; i++)
        {
            bool equip = false;
            for (int j = 0; j < NetDataManager.Instance.myDungeonEQPartner.Length; j++)
            {
                if (NetDataManager.Instance.myDungeonEQPartner[j] != null)
                {
                    if (NetDataManager.Instance.underDungeonPartnerList[i].PartnerIDX == NetDataManager.Instance.myDungeonEQPartner[j].IDX)
                    {
                        equip = true;
                        break;
                    }
                }
                else
                {
                }
            }

            if (equip == false)
            {
                // The full partner record is looked up by PartnerIDX through FinePartner, and the
                // result is added as returned.
                Net.PartnerInfo info = NetDataManager.Instance.FinePartner(NetDataManager.Instance.underDungeonPartnerList[i].PartnerIDX);
                gamemanager.Instance.underDungeonUnEquipPartner.Add(info);
            }
        }
        EQPartnerSlotSet();
        mDungeonArrangementInventory.Reset();
        // The callback is assigned with =, not +=, so repeated Reset calls leave one handler.
        mDungeonArrangementInventory.onSelectedItem = onSelectedItem;
        PlayerSet();
        ResetCharacterStatus();

        base.Reset();
    }

    /// <summary>
    /// Copies the cached status and item stats of the current character onto the local player, then
    /// recalculates its abilities. The character switch buttons change playCharacter, so this must
    /// run again after each switch.
    /// </summary>
    private void ResetCharacterStatus()
    {
        gamemanager.Instance.localplayer.m_CharacterStatus = NetDataManager.Instance.GetCharacterState(NetDataManager.Instance.playCharacter.CharacterIDX);
        gamemanager.Instance.localplayer.m_ItemStatus = NetDataManager.Instance.ItemStatus;
        gamemanager.Instance.localplayer.CalcAbility();
    }

    /// <summary>
    /// All five answers lead back to the same check. After each answer, the next missing request is
    /// sent, or the screen is rebuilt once nothing is missing.
    /// </summary>
    public override void OnRecivePacket(int packet)
    {
        if (Net.PacketPartnerGetListAns.getid() == packet)
        {
            if (RequestData())
                Reset();
        }
        else if (Net.PacketPrisonPartnerGetListAns.getid() == packet)
        {
            if (RequestData())
                Reset();
        }
        else if (Net.PacketCharacterStatusAns.getid() == packet)
        {
            if (RequestData())
                Reset();
        }
        else if (Net.PacketInventoryItemListAns.getid() == packet)
        {
            if (RequestData())
                Reset();
        }
        else if (Net.PacketPrisonPlayerInfoAns.getid() == packet)
        {
            if (RequestData())
                Reset();
        }

        base.OnRecivePacket(packet);
    }

    /// <summary>
    /// Wires the buttons once from Init. Children of "Asset" and "Itembox2/Status" go through
    /// SetChildBtn, and the others are hooked to OnClick or OnDrag one by one.
    /// </summary>
    void BtnSet()
    {
        Transform asset = transform.FindChild("Asset");
        SetChildBtn(asset.gameObject);

        Transform autoDungeon = transform.FindChild("Itembox2/Status");
        SetChildBtn(autoDungeon.gameObject);

        GameObject leftButton = transform.FindChild("Itembox1/Btn_ChangeLeft").gameObject;
        UIEventListenerSM.Get(leftButton).onClick = OnClick;

        GameObject rightButton = transform.FindChild("Itembox1/Btn_ChangeRight").gameObject;
        UIEventListenerSM.Get(rightButton).onClick = OnClick;

        Transform gemBtn = transform.FindChild("Asset/Gem/GemButton");
        Transform goldBtn = transform.FindChild("Asset/Gold/GoldButton");
        UIEventListenerSM.Get(gemBtn.gameObject).onClick = OnClick;
        UIEventListenerSM.Get(goldBtn.gameObject).onClick = OnClick;

        Transform EqPartnerParant = transform.FindChild("Itembox1/ModelParant");
        mEQPartnerSlot.Clear();
        // Only children named "Model0", "Model1" and so on are taken. Count is set to the number
        // in the name, and onSelectedEQItem uses that number as the equip index. It matches the
        // list position only if the names have no gaps.
        for (int i = 0; i < EqPartnerParant.childCount; i++)
        {
            if (EqPartnerParant.FindChild("Model" + i) != null)
            {
                GameObject slot = EqPartnerParant.FindChild("Model" + i).gameObject;
                UIEventListenerSM.Get(slot).onClick += onSelectedEQItem;
                UIEventListenerSM.Get(slot).Count = i;
                mEQPartnerSlot.Add(slot);
            }
        }

        // Dragging the preview model turns it; see OnDrag.
        UIEventListenerSM.Get(transform.FindChild("Itembox1/Model").gameObject).onDrag += OnDrag;
    }

    /// <summary>
    /// Redraws every partner slot. Each slot is first cleared to an empty icon with a hidden bar,
    /// then filled from myDungeonEQPartner[i] when that entry is set and its code is in the pet
    /// table. The slot list must therefore not be longer than the equip array.
    /// </summary>
    private void EQPartnerSlotSet()
    {
        for (int i = 0; i < mEQPartnerSlot.Count; i++)
        {
            GameObject slot = mEQPartnerSlot[i];
            UITexture icon = slot.transform.FindChild("Texture").GetComponent<UITexture>();
            UILabel level = slot.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>();

            slot.transform.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = string.Empty;
            slot.transform.FindChild("Grade").GetComponent<UISprite>().spriteName = string.Empty;
            icon.mainTexture = LoadTexture("Icon/NoneIcon");
            if (slot.transform.FindChild("ProgressBar/Bar") != null)
            {
                slot.transform.FindChild("ProgressBar/Bar").gameObject.SetActive(false);
                slot.transform.FindChild("ProgressBar/Bar").GetComponent<UISlider>().value = 0.0f;
            }
            else
            {
            }
            icon.color = Color.white;
            level.text = string.Empty;

            if (NetDataManager.Instance.myDungeonEQPartner[i] != null)
            {
                Net.PartnerInfo info = NetDataManager.Instance.myDungeonEQPartner[i];

                PetData data = DataLoader.m_PetDataList.GetData(info.Code);

                if (data != null)
                {
                    // The name shows AbilityLV, then ". ", then the localized partner name.
                    slot.transform.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = info.AbilityLV + ". " + BiSingleton<UIMgr>.Instance.PartnerName(data.Name);

                    slot.transform.FindChild("Grade").GetComponent<UISprite>().spriteName = gamemanager.Instance.GetSpriteNameByGrade(data.Grade);
                    // The plus label depends on info.LV. With LV 0 it is empty. With LV 5 and
                    // maxLevel 10 it shows "+5". With LV 10 or more it shows "+Max".
                    short plusLevel = info.LV;
                    if (plusLevel != 0)
                    {
                        if (data.maxLevel > info.LV)
                        {
                            level.text = "+" + plusLevel.ToString();
                        }
                        else
                        {
                            level.text = "+Max";
                        }
                    }
                    else
                    {
                        slot.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = string.Empty;
                    }

                    icon.mainTexture = LoadTexture("Icon/" + data.iconFileName);
                    // A partner with HP 0 or less, or one missing from the dungeon partner list
                    // (which also gives 0), has its bar hidden and its icon darkened to grey.
                    if (GetPartnerHPAmount(info.IDX) <= 0.0f)
                    {
                        if (slot.transform.FindChild("ProgressBar/Bar") != null)
                        {
                            slot.transform.FindChild("ProgressBar/Bar").gameObject.SetActive(false);
                            slot.transform.FindChild("ProgressBar/Bar").GetComponent<UISlider>().value = 0.0f;
                        }
                        else
                        {
                        }
                        icon.color = new Color(41.0f / 255.0f, 41.0f / 255.0f, 41.0f / 255.0f);
                    }
                    else
                    {
                        // The fraction comes from GetPartnerHPAmount and is capped to 1.0 for the
                        // slider. For example, PartnerHP 40 shows 0.4.
                        float value = GetPartnerHPAmount(info.IDX);

                        if (slot.transform.FindChild("ProgressBar/Bar") != null)
                        {
                            if (value <= 0.0f)
                                slot.transform.FindChild("ProgressBar/Bar").gameObject.SetActive(false);

                            slot.transform.FindChild("ProgressBar/Bar").gameObject.SetActive(true);
                            slot.transform.FindChild("ProgressBar/Bar").GetComponent<UISlider>().value = value >= 1.0f ? 1.0f : value;
                        }
                        else
                        {
                        }
                        icon.color = Color.white;
                    }
                }
                else
                {
                }
            }
            else
            {
            }
        }
    }

    /// <summary>
    /// Clicking a filled slot removes that partner. Count is the number BtnSet stored for the slot,
    /// and clicks on empty or out-of-range slots do nothing.
    /// </summary>
    public void onSelectedEQItem(GameObject Obj)
    {
        int Count = UIEventListenerSM.Get(Obj).Count;
        if (NetDataManager.Instance.myDungeonEQPartner.Length > Count)
        {
            if (NetDataManager.Instance.myDungeonEQPartner[Count] != null)
            {
                mSelectPartner = NetDataManager.Instance.myDungeonEQPartner[Count];
                PartnerDettachEQ(Obj);
            }
        }
    }

    /// <summary>
    /// Called by the inventory when a partner is picked. The partner is refused if its dungeon HP
    /// is 0 or less, if an equipped partner has the same Code, or if IsSamePet links the two codes.
    /// A refusal shows a popup and leaves the slots unchanged.
    /// </summary>
    public void onSelectedItem(Net.PartnerInfo _partnerinfo, GameObject selectobj)
    {
        if (GetPartnerHPAmount(_partnerinfo.IDX) <= 0.0f)
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100277));
            return;
        }

        for (int i = 0; i < NetDataManager.Instance.myDungeonEQPartner.Length; i++)
        {
            if (NetDataManager.Instance.myDungeonEQPartner[i] != null)
            {
                if (NetDataManager.Instance.myDungeonEQPartner[i].Code == _partnerinfo.Code)
                {
                    BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100278));
                    return;
                }

                if (DataLoader.m_PetDataList.IsSamePet(NetDataManager.Instance.myDungeonEQPartner[i].Code, _partnerinfo.Code))
                {
                    BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100278));
                    return;
                }
            }
        }

        mSelectPartner = _partnerinfo;

        PartnerAttachEQ(selectobj);
    }

    /// <summary>
    /// Finds the slot holding mSelectPartner by IDX; if the IDX is in several slots, the last one
    /// wins. It empties that slot, and Reset moves the partner back into the unequipped list.
    /// </summary>
    void PartnerDettachEQ(GameObject Obj)
    {
        int equiPartnerIndex = -1;
        for (int i = 0; i < NetDataManager.Instance.myDungeonEQPartner.Length; i++)
        {
            if (NetDataManager.Instance.myDungeonEQPartner[i] != null && NetDataManager.Instance.myDungeonEQPartner[i].IDX == mSelectPartner.IDX)
            {
                equiPartnerIndex = i;
            }
        }

        if (NetDataManager.Instance.myDungeonEQPartner.Length > equiPartnerIndex)
        {
            NetDataManager.Instance.myDungeonEQPartner[equiPartnerIndex] = null;
            Reset();
        }
    }

    /// <summary>
    /// Fills the first empty slot from 0 to 3. When all four are taken, it shows a popup and
    /// changes nothing. Each success calls Reset, which redraws the slots and the inventory.
    /// </summary>
    void PartnerAttachEQ(GameObject selectobj)
    {
        if (mSelectPartner != null)
        {
            if (NetDataManager.Instance.myDungeonEQPartner[0] == null)
            {
                NetDataManager.Instance.myDungeonEQPartner[0] = mSelectPartner;
                Reset();
            }
            else if (NetDataManager.Instance.myDungeonEQPartner[1] == null)
            {
                NetDataManager.Instance.myDungeonEQPartner[1] = mSelectPartner;
                Reset();
            }
            else if (NetDataManager.Instance.myDungeonEQPartner[2] == null)
            {
                NetDataManager.Instance.myDungeonEQPartner[2] = mSelectPartner;
                Reset();
            }
            else if (NetDataManager.Instance.myDungeonEQPartner[3] == null)
            {
                NetDataManager.Instance.myDungeonEQPartner[3] = mSelectPartner;
                Reset();
            }
            else
            {
                BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100279));
            }
        }
    }

    /// <summary>
    /// Runs the checks before a run. Any equipped partner at 0 HP blocks the start. A job entry
    /// with HP 0 or less gives a message, and a missing job entry blocks the start without one.
    /// With no partners equipped, a confirm popup is shown, and PopupSureEnter can still start. A
    /// partner missing from partnerInfo triggers one detail request. Any false return means
    /// PrepareLoadStart is not called from UnderDungeonStart.
    /// </summary>
    bool CanStart()
    {
        if (NetDataManager.Instance.myDungeonEQPartner[0] != null)
        {
            if (GetPartnerHPAmount(NetDataManager.Instance.myDungeonEQPartner[0].IDX) <= 0.0f)
            {
                BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100280));
                return false;
            }
        }
        if (NetDataManager.Instance.myDungeonEQPartner[1] != null)
        {
            if (GetPartnerHPAmount(NetDataManager.Instance.myDungeonEQPartner[1].IDX) <= 0.0f)
            {
                BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100280));
                return false;
            }
        }
        if (NetDataManager.Instance.myDungeonEQPartner[2] != null)
        {
            if (GetPartnerHPAmount(NetDataManager.Instance.myDungeonEQPartner[2].IDX) <= 0.0f)
            {
                BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100280));
                return false;
            }
        }
        if (NetDataManager.Instance.myDungeonEQPartner[3] != null)
        {
            if (GetPartnerHPAmount(NetDataManager.Instance.myDungeonEQPartner[3].IDX) <= 0.0f)
            {
                BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100280));
                return false;
            }
        }
        if (gamemanager.Instance.SelectUnderDungeonPlayerList != null && gamemanager.Instance.SelectUnderDungeonPlayerList.HP <= 0)
        {
            // The localized format string receives the name that SetCharName gives for the current
            // job.
            var message = new System.Text.StringBuilder().
                    AppendFormat(BiLocalization.Get(201366), SetCharName(NetDataManager.Instance.playCharacter.Job).ToString()).ToString();

            BiSingleton<UIMgr>.Instance.OpenOKPopup(message);
            return false;
        }

        if(gamemanager.Instance.SelectUnderDungeonPlayerList == null)
            return false;

        if (NetDataManager.Instance.myDungeonEQPartner[0] == null && NetDataManager.Instance.myDungeonEQPartner[1] == null && NetDataManager.Instance.myDungeonEQPartner[2] == null && NetDataManager.Instance.myDungeonEQPartner[3] == null)
        {
            BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100282), PopupSureEnter);
            return false;
        }

        // Only the first equipped partner missing from the partnerInfo cache is requested per
        // call. processPartnerInfoIDX records which one was asked for.
        for (int i = 0; i < NetDataManager.Instance.myDungeonEQPartner.Length; i++)
        {
            if (NetDataManager.Instance.myDungeonEQPartner[i] != null)
            {
                if (NetDataManager.Instance.partnerInfo.ContainsKey(NetDataManager.Instance.myDungeonEQPartner[i].IDX) == false)
                {
                    NetDataManager.Instance.processPartnerInfoIDX = NetDataManager.Instance.myDungeonEQPartner[i].IDX;
                    Net.PacketPartnerInfoReq req = new Net.PacketPartnerInfoReq();
                    req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
                    req.PartnerIDX = NetDataManager.Instance.myDungeonEQPartner[i].IDX;
                    Networker.Instance.mIOCPClient.send(req);
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Confirm callback for starting with no partners. Only the OK button starts the load; any
    /// other button does nothing.
    /// </summary>
    void PopupSureEnter(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
        {
            PrepareLoadStart();
        }
    }

    public void UnderDungeonStart()
    {
        if (CanStart())
        {
            PrepareLoadStart();
        }
        else
        {
        }
    }

    /// <summary>
    /// Builds the run setup and begins loading. It expects SelectUnderDungeonPlayerList and
    /// SelectUnderDungeonFloorInfo to be set and the chosen team code to be in the team table,
    /// because all three are read without null checks.
    /// </summary>
    void PrepareLoadStart()
    {
        gamemanager.Instance.timeOut = 2.0f;

        int floorIdx = NetDataManager.Instance.SelectDungeonFloor;
        // The team comes from the underDungeonFloorList entry whose FloorIDX equals
        // SelectDungeonFloor. If no entry matches, team code 1000 is used.
        int defaultTeamCode = 1000;
        for (int i = 0; i < NetDataManager.Instance.underDungeonFloorList.Length; i++)
        {
            if (NetDataManager.Instance.underDungeonFloorList[i].FloorIDX == floorIdx)
            {
                defaultTeamCode = NetDataManager.Instance.underDungeonFloorList[i].EnemyCode;
                break;
            }
        }
        TeamData data = DataLoader.m_DungeonTeamData.GetData(defaultTeamCode);


        // m_CrusaderData is reset first. The petIDX and petHp arrays are then written only at
        // indexes with an equipped partner, so slot positions are kept; partner 2 alone lands at
        // index 2.
        gamemanager.Instance.m_CrusaderData.Reset();
        gamemanager.Instance.m_CrusaderData.characterHP = gamemanager.Instance.SelectUnderDungeonPlayerList.HP;
        for (int i = 0; i < NetDataManager.Instance.myDungeonEQPartner.Length; i++)
        {
            if (NetDataManager.Instance.myDungeonEQPartner[i] != null)
            {
                gamemanager.Instance.m_CrusaderData.petIDX[i] = NetDataManager.Instance.myDungeonEQPartner[i].IDX;
                // The raw PartnerHP is stored here, not the 0 to 1 fraction used for display.
                gamemanager.Instance.m_CrusaderData.petHp[i] = GetPartnerHPValue(NetDataManager.Instance.myDungeonEQPartner[i].IDX);
            }
            else
            {
            }
        }
        gamemanager.Instance.m_CrusaderData.enemyLV = gamemanager.Instance.SelectUnderDungeonFloorInfo.EnemyLV;
        // enemyCode receives every petCode of the team, so enemyCode must hold at least
        // data.petCode.Count entries.
        for (int i = 0; i < data.petCode.Count; i++)
            gamemanager.Instance.m_CrusaderData.enemyCode[i] = data.petCode[i];

        // Five enemy HP values, five buff codes and five buff values are copied one for one from
        // the selected floor info.
        gamemanager.Instance.m_CrusaderData.enemyHP[0] = gamemanager.Instance.SelectUnderDungeonFloorInfo.Enemy1HP;
        gamemanager.Instance.m_CrusaderData.enemyHP[1] = gamemanager.Instance.SelectUnderDungeonFloorInfo.Enemy2HP;
        gamemanager.Instance.m_CrusaderData.enemyHP[2] = gamemanager.Instance.SelectUnderDungeonFloorInfo.Enemy3HP;
        gamemanager.Instance.m_CrusaderData.enemyHP[3] = gamemanager.Instance.SelectUnderDungeonFloorInfo.Enemy4HP;
        gamemanager.Instance.m_CrusaderData.enemyHP[4] = gamemanager.Instance.SelectUnderDungeonFloorInfo.Enemy5HP;

        gamemanager.Instance.m_CrusaderData.buff[0] = gamemanager.Instance.SelectUnderDungeonFloorInfo.BuffCode1;
        gamemanager.Instance.m_CrusaderData.buff[1] = gamemanager.Instance.SelectUnderDungeonFloorInfo.BuffCode2;
        gamemanager.Instance.m_CrusaderData.buff[2] = gamemanager.Instance.SelectUnderDungeonFloorInfo.BuffCode3;
        gamemanager.Instance.m_CrusaderData.buff[3] = gamemanager.Instance.SelectUnderDungeonFloorInfo.BuffCode4;
        gamemanager.Instance.m_CrusaderData.buff[4] = gamemanager.Instance.SelectUnderDungeonFloorInfo.BuffCode5;

        gamemanager.Instance.m_CrusaderData.buffVal[0] = gamemanager.Instance.SelectUnderDungeonFloorInfo.BuffValue1;
        gamemanager.Instance.m_CrusaderData.buffVal[1] = gamemanager.Instance.SelectUnderDungeonFloorInfo.BuffValue2;
        gamemanager.Instance.m_CrusaderData.buffVal[2] = gamemanager.Instance.SelectUnderDungeonFloorInfo.BuffValue3;
        gamemanager.Instance.m_CrusaderData.buffVal[3] = gamemanager.Instance.SelectUnderDungeonFloorInfo.BuffValue4;
        gamemanager.Instance.m_CrusaderData.buffVal[4] = gamemanager.Instance.SelectUnderDungeonFloorInfo.BuffValue5;


        gamemanager.Instance.m_eGameMode = E_GAME_MODE.CRUSADER;

        // The scene fields are set before OpenMap and StartLoad. The current scene becomes
        // prevscene, the team's scene becomes the target, and "CrusadeMode" is the added scene.
        gamemanager.Instance.prevscene = gamemanager.Instance.currentscene;
        gamemanager.Instance.currentscene = data.sceneName;

        gamemanager.Instance.addscene = "CrusadeMode";

        string map = "MapData/" + data.mapData;
        BiSingleton<DungeonMap>.Instance.OpenMap(map);
        
        loadingscene.StartLoad();
    }

    /// <summary>
    /// Switches to the previous character in characterList, wrapping around. A curJob with no match
    /// counts as index 0. With 3 characters and the current one at index 0, the index goes to -1
    /// and wraps to 2. The selection is sent to the server, the village or lobby character is
    /// swapped, and RequestData and Reset are run again for the new character.
    /// </summary>
    void ChangePrevJob(int curJob)
    {
        if (ChangeHeroDelayTime > 0.0f)
            return;

        ChangeHeroDelayTime = 1.0f;

        int nextCharacterInfoIndex = 0;

        for (int i = 0; i < NetDataManager.Instance.characterList.Count; i++)
        {
            if (NetDataManager.Instance.characterList[i].Job == curJob)
            {
                nextCharacterInfoIndex = i;
                break;
            }
        }

        // Stepping back from index 0 gives -1, which wraps to the last entry.
        nextCharacterInfoIndex -= 1;
        if (nextCharacterInfoIndex < 0) nextCharacterInfoIndex = NetDataManager.Instance.characterList.Count - 1;

        gamemanager.Instance.bHeroChange = true;
        
        NetDataManager.Instance.playCharacter = NetDataManager.Instance.characterList[nextCharacterInfoIndex];

        Net.PacketCharacterSelectReq req = new Net.PacketCharacterSelectReq();
        req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
        Networker.Instance.mIOCPClient.send(req);

        // In the village the position is saved and the character is swapped with false. In the
        // lobby it is swapped with true. In any other scene only the selection and the UI change.
        if (gamemanager.Instance.IsVillage())
        {
            gamemanager.Instance.SavePlayerPos();
            gamemanager.Instance.ChangeCharacter(nextCharacterInfoIndex, false);
        }
        else if (gamemanager.Instance.IsLobby())
        {
            gamemanager.Instance.ChangeCharacter(nextCharacterInfoIndex, true);
        }

        gamemanager.Instance.bLobbyInit = true;

        // The old preview model is deleted so the next PlayerSet creates one for the new job.
        UIModel.Delete(mUIModel);
        mUIModel = null;

        if (RequestData())
            Reset();
    }

    /// <summary>
    /// Mirrors ChangePrevJob but moves forward. With 3 characters and the current one at index 2,
    /// the index becomes 3, which is past the end, so it wraps to 0.
    /// </summary>
    void ChangeNextJob(int curJob)
    {
        if (ChangeHeroDelayTime > 0.0f)
            return;

        ChangeHeroDelayTime = 1.0f;

        int nextCharacterInfoIndex = 0;
        for (int i = 0; i < NetDataManager.Instance.characterList.Count; i++)
        {
            if (NetDataManager.Instance.characterList[i].Job == curJob)
            {
                nextCharacterInfoIndex = i;
                break;
            }
        }

        nextCharacterInfoIndex += 1;
        if (nextCharacterInfoIndex > NetDataManager.Instance.characterList.Count - 1) nextCharacterInfoIndex = 0;

        gamemanager.Instance.bHeroChange = true;

        NetDataManager.Instance.playCharacter = NetDataManager.Instance.characterList[nextCharacterInfoIndex];

        Net.PacketCharacterSelectReq req = new Net.PacketCharacterSelectReq();
        req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
        Networker.Instance.mIOCPClient.send(req);

        if (gamemanager.Instance.IsVillage())
        {
            gamemanager.Instance.SavePlayerPos();
            gamemanager.Instance.ChangeCharacter(nextCharacterInfoIndex, false);
        }
        else if (gamemanager.Instance.IsLobby())
        {
            gamemanager.Instance.ChangeCharacter(nextCharacterInfoIndex, true);
        }

        gamemanager.Instance.bLobbyInit = true;

        UIModel.Delete(mUIModel);
        mUIModel = null;

        if (RequestData())
            Reset();
    }
    public override void Loop()
    {
        // Drives the switch cooldown. The value keeps falling below zero between clicks, which is
        // harmless because only values above zero block a switch.
        ChangeHeroDelayTime -= Time.deltaTime;
        base.Loop();
    }
    /// <summary>
    /// Buttons are matched by object name. Gem, gold and any other names fall through to the base
    /// OnClick.
    /// </summary>
    public override void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "Btn_Token":
                {
                    // Opens the token shop as a popup with shop type 5 and fills its list right
                    // away.
                    var ui = BiSingleton<UIMgr>.Instance.OpenPopUp("TokenShopUI", true) as TokenShopUI;
                    ui.shopType = 5;
                    ui.InitList();
                }
                break;
            case "Btn_Start":
                UnderDungeonStart();
                break;
            case "Btn_ChangeRight":
                // The job of the local player is passed as the current job, and the character list
                // is searched for it.
                ChangeNextJob((int)gamemanager.Instance.localplayer.player);
                break;
            case "Btn_ChangeLeft":
                ChangePrevJob((int)gamemanager.Instance.localplayer.player);
                break;
        }
        base.OnClick(go);
    }

    public override void OnDrag(GameObject go, Vector2 delta)
    {
        // The drag is registered only on "Model", but the name is checked again. Turning by
        // negative delta.x makes the model follow the horizontal drag.
        if (go.name == "Model")
        {
            if (mUIModel != null)
                mUIModel.Rotate(-delta.x);
        }
    }

    /// <summary>
    /// Returns the dungeon HP of a partner as a fraction, PartnerHP / 100. PartnerHP 50 gives 0.5.
    /// If no entry matches, it returns 0, which the callers treat the same as a dead partner. If
    /// the IDX appears more than once, the last entry is used.
    /// </summary>
    public float GetPartnerHPAmount(long partnerIDX)
    {
        float result = 0.0f;
        for (int i = 0; i < NetDataManager.Instance.underDungeonPartnerList.Length; i++)
        {
            if (partnerIDX == NetDataManager.Instance.underDungeonPartnerList[i].PartnerIDX)
            {
                result = NetDataManager.Instance.underDungeonPartnerList[i].PartnerHP / 100.0f;
            }
        }
        return result;
    }
    
    /// <summary>
    /// Same lookup as GetPartnerHPAmount but returns PartnerHP unscaled. PrepareLoadStart stores
    /// this value for the run.
    /// </summary>
    public float GetPartnerHPValue(long partnerIDX)
    {
        float result = 0.0f;
        for (int i = 0; i < NetDataManager.Instance.underDungeonPartnerList.Length; i++)
        {
            if (partnerIDX == NetDataManager.Instance.underDungeonPartnerList[i].PartnerIDX)
            {
                result = NetDataManager.Instance.underDungeonPartnerList[i].PartnerHP;
            }
        }
        return result;
    }

    /// <summary>
    /// The preview model is released before the base close.
    /// </summary>
    public override void Close()
    {
        UIModel.Delete(mUIModel);
        mUIModel = null;
        base.Close();
    }

    public override void OnUserInfoReset()
    {

        // The token label shows the Dpoint value from the user data.
        string token = NetDataManager.Instance.userData.Dpoint.ToString();
        transform.FindChild("Itembox2/Status/Token/Label").GetComponent<UILabel>().text = token;
        
        base.OnUserInfoReset();
    }
}
