/*
 * Runs the partner evolution popup. The player picks a main partner and a material partner from a
 * partner inventory, sees them and a result preview in three card slots, confirms, and sends a
 * rank-up or over-rank-up request to the server. Opening first makes sure the partner list and the
 * type-3 item inventory are cached, sending one request at a time and retrying from OnRecivePacket
 * as answers arrive. Selection state lives in mSelectPartner, mSelectGem and mIsOverEvol, and the
 * slot helpers both read and reset those fields, so they must be set before the matching slot is
 * drawn. When the rank-up answer arrives, an effect plays, waitForEffect blocks clicks and closing
 * for 1.5 seconds, and a coroutine then shows the result or failure and clears the selection.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using Net;

/// <summary>
/// Card1 holds the main partner, Card2 the material and Card3 the result preview; OnClick tells
/// them apart by GameObject name.
/// </summary>
internal class EvolutionPartnerUI : GamePopupUI
{
    /// <summary>
    /// Set by EQItemRankUp and cleared by the result coroutines; while true, IsCloseEnable returns
    /// false and OnClick, OnSelectPartner and SelectedGem ignore input.
    /// </summary>
    private bool waitForEffect = false;

    /// <summary>
    /// Indexed by E_TOGGLE: slot 0 is the PartnerInventory under Itembox2, slot 1 the
    /// JewelyItemInventory under Itembox3, both added as components in InitInventory.
    /// </summary>
    private BaseInventory[] mInventory = new BaseInventory[0x2];

    private GameObject[] mButton = new GameObject[0x2];

    /// <summary>
    /// Which inventory SetActionInventory shows; it starts as ET_EQUIP (0), so Reset shows the
    /// partner inventory unless this changes.
    /// </summary>
    private EvolutionPartnerUI.E_TOGGLE mToggle;

    private GameObject mEquipSlotOBJ;

    private GameObject mGemSlotOBJ;

    private GameObject mResoultSlotOBJ;

    /// <summary>
    /// Material partner placed in Card2; set only by OnSelectPartner after its grade and level
    /// checks, and cleared by Card1 or Card2 clicks or after a rank-up answer.
    /// </summary>
    private Net.PartnerInfo mSelectGem;

    /// <summary>
    /// Partner picked while no main partner is set; held until the detail popup's button calls
    /// EquipAttach, which promotes it to mSelectPartner if it qualifies.
    /// </summary>
    private Net.PartnerInfo mTempPartner;

    /// <summary>
    /// Main partner in Card1; while it is null, the next inventory pick opens the detail popup
    /// instead of filling the material slot.
    /// </summary>
    private Net.PartnerInfo mSelectPartner;

    private UILabel mLabelEvoCost;

    /// <summary>
    /// Chooses PacketItemOverRankUpReq over PacketItemRankUpReq and the over-evolution confirmation
    /// text.
    /// </summary>
    private bool mIsOverEvol;

    private GameObject mEvoItemPanel;

    private GameObject mTargetItemPanel;

    public override bool IsCloseEnable()
    {
        return !waitForEffect;
    }

    public override void Init()
    {
        // InitSlotPanel runs first because its DetachSocket calls need mLabelEvoCost and the slot
        // objects cached; InitInventory must fill mInventory before any Reset toggles it.
        InitSlotPanel();
        InitInventory();
        SetBtn();

        base.Init();
    }

    public override void OnTranslation()
    {
        base.OnTranslation();

        // The title label is optional and set only if present; every other path below is looked up
        // without a null check.
        if (this.transform.FindChild("Title/Label") != null)
        {
            this.transform.FindChild("Title/Label").GetComponent<UILabel>().text = BiLocalization.Get(100869);
        }

        this.transform.FindChild("Asset/Dialbox/Label").GetComponent<UILabel>().text = BiLocalization.Get(100889);
        this.transform.FindChild("Asset/P_MessageBox/Message").GetComponent<UILabel>().text = BiLocalization.Get(201120);
        this.transform.FindChild("Itembox1/Suc1").GetComponent<UILabel>().text = BiLocalization.Get(201133);
        this.transform.FindChild("Itembox1/Card/Card1/Sub_Name").GetComponent<UILabel>().text = BiLocalization.Get(201134);
        this.transform.FindChild("Itembox1/Card/Card2/Sub_Name").GetComponent<UILabel>().text = BiLocalization.Get(201134);
        this.transform.FindChild("Itembox1/Card/Card3/Sub_Name").GetComponent<UILabel>().text = BiLocalization.Get(100864);
        this.transform.FindChild("Itembox1/Btn_Str/Str").GetComponent<UILabel>().text = BiLocalization.Get(100383);
        this.transform.FindChild("Itembox3/P_MessageBox/Message").GetComponent<UILabel>().text = BiLocalization.Get(201135);
    }

    private void InitSlotPanel()
    {
        // Finds the three card slots and the cost label, then clears both selections and blanks
        // all slots. mLabelEvoCost is assigned before the first DetachSocket call because
        // DetachSocket writes to it when no main partner is selected.
        Transform tSlotPanel = base.transform.FindChild("Itembox1/Card");
        this.mEquipSlotOBJ = tSlotPanel.FindChild("Card1").gameObject;
        this.mGemSlotOBJ = tSlotPanel.FindChild("Card2").gameObject;
        this.mResoultSlotOBJ = tSlotPanel.FindChild("Card3").gameObject;
        this.mLabelEvoCost = base.transform.FindChild("Itembox1/Btn_Str/Label_Number").GetComponent<UILabel>();
        this.mLabelEvoCost.text = string.Empty;
        this.mSelectPartner = null;
        this.DetachSocket(this.mEquipSlotOBJ);
        this.mSelectGem = null;
        this.DetachSocket(this.mGemSlotOBJ);
        this.DetachSocket(this.mResoultSlotOBJ);
    }

    private void SetBtn()
    {
        Transform asset = base.transform.FindChild("Asset");
        // SetChildBtn wires the Asset children; the handlers below all route to OnClick, which
        // switches on the clicked object's name.
        this.SetChildBtn(asset.gameObject);

        Transform itemBox = base.transform.FindChild("Itembox1/Btn_Str");
        UIEventListenerSM.Get(itemBox.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClick);
        GameObject gemButton = asset.FindChild("Gem/GemButton").gameObject;
        GameObject goldButton = asset.FindChild("Gold/GoldButton").gameObject;
        UIEventListenerSM.Get(gemButton).onClick = new UIEventListener.VoidDelegate(this.OnClick);
        UIEventListenerSM.Get(goldButton).onClick = new UIEventListener.VoidDelegate(this.OnClick);

        // These are the same Card2 and Card1 objects that InitSlotPanel caches, so clicking a
        // filled slot reaches the Card1 and Card2 cases in OnClick.
        this.mEvoItemPanel = base.transform.FindChild("Itembox1/Card/Card2").gameObject;
        this.mTargetItemPanel = base.transform.FindChild("Itembox1/Card/Card1").gameObject;
        UIEventListenerSM.Get(this.mEvoItemPanel).onClick = new UIEventListener.VoidDelegate(this.OnClick);
        UIEventListenerSM.Get(this.mTargetItemPanel).onClick = new UIEventListener.VoidDelegate(this.OnClick);
    }

    public override void Open()
    {
        // Reset runs only when the cached partner and item data are both present; otherwise
        // RequestPartner has sent a request and OnRecivePacket calls Reset once the answers
        // arrive.
        if (this.RequestPartner())
        {
            this.Reset();
        }

        base.Open();
    }

    private void InitInventory()
    {
        Transform _tEquipInventory = base.transform.FindChild("Itembox2");
        Transform _gemInventory = base.transform.FindChild("Itembox3");
        // Partner inventory picks go to OnSelectPartner; bEvolutions and the Inven registration
        // type are set on this inventory here.
        PartnerInventory _peInven = _tEquipInventory.gameObject.AddComponent<PartnerInventory>();
        this.mInventory[0] = _peInven;
        _peInven.onSelectedItem += new PartnerInventory.delegateOnSelectItem(this.OnSelectPartner);
        _peInven.bEvolutions = true;
        _peInven.AddItemType(E_INVEN_REG_TYPE.Inven);
        JewelyItemInventory _jeInven = _gemInventory.gameObject.AddComponent<JewelyItemInventory>();
        this.mInventory[1] = _jeInven;
        ((JewelyItemInventory)this.mInventory[1]).onSelectedItem += new JewelyItemInventory.delegateOnSelectItem(this.SelectedGem);
    }

    private void OnSelectPartner(Net.PartnerInfo partnerInfo)
    {
        if (this.waitForEffect)
        {
            return;
        }

        // With no main partner yet, the pick opens the detail popup; only its third button is set,
        // and it calls EquipAttach, which reads mTempPartner.
        if (this.mSelectPartner == null)
        {
            this.mTempPartner = partnerInfo;
            PartnerDetailUI _ui = BiSingleton<UIMgr>.Instance.OpenPopupPopup("PartnerDetailUI") as PartnerDetailUI;
            _ui.InitItem(partnerInfo, new PartnerDetailUI.ButtonInfo[3]
      {
        null,
        null,
        new PartnerDetailUI.ButtonInfo(BiLocalization.Get(100217), new PartnerDetailUI.onButtonEvent(this.EquipAttach))
      }, string.Empty);
            if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 11)
            {
                TutorialManager.Instance.SendFINISHED_thisState();
            }
        }
        else
        {
            // Otherwise this pick is the material. It must differ by IDX from the main partner,
            // have AbilityLV of at least 15, be at its data's maxLevel and match the main
            // partner's grade; for example, a grade-3 main with a grade-3 material at AbilityLV 15
            // and max level passes.
            PetData _mainPetData = DataLoader.m_PetDataList.GetData(this.mSelectPartner.Code);
            PetData _materialPetData = DataLoader.m_PetDataList.GetData(partnerInfo.Code);
            if (this.mSelectPartner.IDX == partnerInfo.IDX)
            {
                BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100378), null);
                return;
            }
            if (partnerInfo.AbilityLV < 15 || partnerInfo.LV < _materialPetData.maxLevel || _mainPetData.Grade != _materialPetData.Grade)
            {
                BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100380), null);
            }
            else
            {
                // mSelectGem is set before the slot is drawn because AttachSocketPartner builds
                // the result preview only when mSelectGem is non-null, comparing its Code with the
                // main partner's.
                this.mSelectGem = partnerInfo;
                // A nonzero rankUpItemCode means a previous result may still be shown in Card3;
                // the int overload blanks it before the new preview is built.
                if (NetDataManager.Instance.rankUpItemCode != 0)
                {
                    this.AttachSocketPartner(this.mResoultSlotOBJ, null, 0);
                }
                if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 11)
                {
                    TutorialManager.Instance.SendFINISHED_thisState();
                }
                this.AttachSocketPartner(this.mGemSlotOBJ, _materialPetData, partnerInfo);
            }
        }
    }

    private void EquipAttach(string buttonName)
    {
        PetData _equipPetData = DataLoader.m_PetDataList.GetData(this.mTempPartner.Code);
        // The main partner must have AbilityLV 15 or more, be at maxLevel and be below grade 6;
        // grade 6 or higher gets one refusal message, any other failure another.
        if (this.mTempPartner.AbilityLV >= 15 && this.mTempPartner.LV >= _equipPetData.maxLevel && _equipPetData.Grade < 6)
        {
            ((JewelyItemInventory)this.mInventory[1]).sortGrade = _equipPetData.Grade;
            this.mSelectPartner = this.mTempPartner;
            if (NetDataManager.Instance.rankUpItemCode != 0)
            {
                this.AttachSocketPartner(this.mResoultSlotOBJ, null, 0);
            }
            this.AttachSocketPartner(this.mEquipSlotOBJ, _equipPetData, this.mSelectPartner);

            // Tutorial evolution shows a cost of 0. Otherwise the cost is 2500 per grade, e.g.
            // grade 3 gives 7500, and a grade outside 1 to 5 leaves it at 0; the value is only
            // written to mLabelEvoCost.
            if (TutorialManager.Instance.bTutorialMode)
            {
                int cost = 0;
                this.mLabelEvoCost.text = cost.ToString();
                if (TutorialManager.Instance.Step == 11)
                {
                    TutorialManager.Instance.SendFINISHED_thisState();
                }
            }
            else
            {
                int cost = 0;
                switch (_equipPetData.Grade)
                {
                    case 1:
                        cost = 2500;
                        break;
                    case 2:
                        cost = 5000;
                        break;
                    case 3:
                        cost = 7500;
                        break;
                    case 4:
                        cost = 10000;
                        break;
                    case 5:
                        cost = 12500;
                        break;
                }
                this.mLabelEvoCost.text = cost.ToString();
            }
        }
        else if (_equipPetData.Grade >= 6)
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100379), null);
        }
        else
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100381), null);
        }
    }

    private void SelectedGem(Net.InventoryItem item)
    {
        if (this.waitForEffect)
        {
            return;
        }

        Item baseData = gamemanager.Instance.itemlist[item.code];
    }

    public override void Reset()
    {
        // Reapplies the current toggle so the visible inventory is rebuilt, then lets the base
        // class reset.
        this.SetActionInventory(this.mToggle);

        base.Reset();
    }

    private void SetActionInventory(EvolutionPartnerUI.E_TOGGLE eType)
    {
        // Shows only the inventory whose index equals eType and hides the other; eType must be 0
        // or 1 because it indexes mInventory.
        for (int _iCount = 0; _iCount < 0x2; _iCount++)
        {
            if (_iCount == (int)eType)
            {
                this.mInventory[_iCount].gameObject.SetActive(true);
            }
            else
            {
                this.mInventory[_iCount].gameObject.SetActive(false);
            }
        }
        this.mInventory[(int)eType].Reset();
        this.mToggle = eType;
    }

    private bool RequestPartner()
    {
        // Checks in a fixed order, partner list first and then item inventory type 3, and sends
        // only the first missing request before returning false. Each answer reaches
        // OnRecivePacket, which calls this again, so the two requests go out one after the other
        // and true comes back only once both caches are filled.
        if (NetDataManager.Instance.PartnerData == null)
        {
            PacketPartnerGetListReq reqmsg = new PacketPartnerGetListReq();
            reqmsg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            Networker.Instance.mIOCPClient.send(reqmsg, false);
            return false;
        }
        if (!NetDataManager.Instance.item.ContainsKey(3))
        {
            PacketInventoryItemListReq reqmsg = new PacketInventoryItemListReq();
            reqmsg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            reqmsg.type = 3;
            Networker.Instance.mIOCPClient.send(reqmsg, false);
            return false;
        }
        return true;
    }

    private void OnClickEnchentStart()
    {
        // In the tutorial no request is sent: the rank-up answer is simulated by passing its
        // packet id to OnRecivePacket, which runs EQItemRankUp directly.
        if (TutorialManager.Instance.bTutorialMode)
        {
            if (this.mSelectPartner == null || this.mSelectGem == null)
            {
                return;
            }
            this.OnRecivePacket(PacketItemRankUpAns.getid());
            return;
        }

        if (mSelectPartner == null || mSelectGem == null)
            return;

        var jewelItemInven = NetDataManager.Instance.item[3];
        var jewelItemList = jewelItemInven.items;

        // Both requests carry the main partner's IDX and Code and the material's IDX as evoGemIDX;
        // only the normal request also sets Type to 2.
        if (mIsOverEvol)
        {
            PacketItemOverRankUpReq reqmsg = new PacketItemOverRankUpReq();
            reqmsg.MainIDX = mSelectPartner.IDX;
            reqmsg.Code = mSelectPartner.Code;
            reqmsg.evoGemIDX = mSelectGem.IDX;
            Networker.Instance.mIOCPClient.send(reqmsg, false);
        }
        else
        {
            PacketItemRankUpReq reqmsg = new PacketItemRankUpReq();
            reqmsg.Type = 2;
            reqmsg.MainIDX = mSelectPartner.IDX;
            reqmsg.Code = mSelectPartner.Code;
            reqmsg.evoGemIDX = mSelectGem.IDX;
            Networker.Instance.mIOCPClient.send(reqmsg, false);
        }
    }

    public override void OnClick(GameObject go)
    {
        // Clicks are ignored while the effect plays, and the base handler is skipped too.
        if (this.waitForEffect)
        {
            return;
        }
        switch (go.name)
        {
            // Clearing Card1 drops both selections and all three slots; mSelectPartner is nulled
            // first so DetachSocket also blanks the cost label.
            case "Card1":
                this.mSelectPartner = null;
                this.DetachSocket(this.mEquipSlotOBJ);
                this.mSelectGem = null;
                this.DetachSocket(this.mGemSlotOBJ);
                this.DetachSocket(this.mResoultSlotOBJ);
                break;
            // Clearing Card2 drops only the material and the result preview, keeping the main
            // partner and its cost.
            case "Card2":
                this.mSelectGem = null;
                this.DetachSocket(this.mGemSlotOBJ);
                this.DetachSocket(this.mResoultSlotOBJ);
                break;
            case "Btn_Str":
                // The start button does nothing until both a main partner and a material are set.
                if (this.mSelectPartner == null || this.mSelectGem == null)
                {
                    break;
                }

                #region 초월 카드 강화
                // In over-evolution the confirmation names the current partner and the entry at
                // its evolution tree's nextCode; if either PetData is missing, no popup opens.
                if (this.mIsOverEvol)
                {
                    PetData _cur = DataLoader.m_PetDataList.GetData(this.mSelectPartner.Code);
                    PartnerEvol _data = DataLoader.m_PartnerEvolTree.GetData(this.mSelectPartner.Code);
                    PetData _next = DataLoader.m_PetDataList.GetData(_data.nextCode);
                    if (_cur != null && _next != null)
                    {
                        string partnerName = new StringBuilder().AppendFormat(BiLocalization.Get(201148), _cur.Name, _next.Name).ToString();
                        BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(partnerName, new OkPopupUI.OkPopUpClickOn(OnClickEnchentStart));
                    }
                    break;
                }
                #endregion

                #region 카드 강화
                // Normal evolution confirms with the main and material names; OK leads through
                // OnClickEnchentStart(Button) to the request, and Cancel does nothing.
                PetData curPartner = DataLoader.m_PetDataList.GetData(this.mSelectPartner.Code);
                PetData matPartner = DataLoader.m_PetDataList.GetData(this.mSelectGem.Code);
                if (curPartner != null && matPartner != null)
                {
                    if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 11)
                    {
                        TutorialManager.Instance.SendFINISHED_thisState();
                    }

                    string partnerName = new StringBuilder().AppendFormat(BiLocalization.Get(201150), curPartner.Name, matPartner.Name).ToString();
                    BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(partnerName, new OkPopupUI.OkPopUpClickOn(OnClickEnchentStart));
                }
                #endregion
                break;
        }
        // The base handler runs for every click name, including the ones handled above.
        base.OnClick(go);
    }

    /// <summary>
    /// Popup callback: only the OK button continues to the request.
    /// </summary>
    private void OnClickEnchentStart(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
        {
            this.OnClickEnchentStart();
        }
    }

    /// <summary>
    /// Int overload: draws a PetData into a slot, or resets it to the NoneIcon for a null item. The
    /// name label is written only when level is above 0, so a call with 0 and an item leaves the
    /// old name text; the level label is emptied in both branches.
    /// </summary>
    private void AttachSocketPartner(GameObject socket, PetData item, int level = 0)
    {
        UISprite grade = socket.transform.FindChild("Item1/Grade").GetComponent<UISprite>();
        UITexture icon = socket.transform.FindChild("Item1/Texture").GetComponent<UITexture>();
        UILabel name = socket.transform.FindChild("Item1/Lab_Top/Name").GetComponent<UILabel>();
        UILabel evolution = socket.transform.FindChild("Item1/Lab_Top/Level").GetComponent<UILabel>();

        if (item != null)
        {
            string spriteName = string.Empty;
            spriteName = gamemanager.Instance.GetSpriteNameByGrade(item.Grade);
            grade.gameObject.SetActive(true);
            grade.spriteName = spriteName;
            icon.mainTexture = LoadTexture("Icon/" + item.iconFileName);
            if (level > 0)
            {
                name.text = level.ToString() + ". " + BiSingleton<UIMgr>.Instance.PartnerName(item.Name);
            }
            evolution.text = string.Empty;
        }
        else
        {
            grade.gameObject.SetActive(false);
            icon.mainTexture = LoadTexture("Icon/NoneIcon");
            name.text = string.Empty;
            evolution.text = string.Empty;
        }
    }

    /// <summary>
    /// PartnerInfo overload: draws an owned partner with its AbilityLV as a name prefix and a level
    /// label, and, once mSelectGem is set, also fills the Card3 preview. The level label shows LV
    /// below maxLevel, "+Max" at it, and "+Max" plus the surplus above it; e.g. maxLevel 30 and LV
    /// 33 give "+Max3".
    /// </summary>
    private void AttachSocketPartner(GameObject socket, PetData item, Net.PartnerInfo partnerInfo)
    {
        UISprite grade = socket.transform.FindChild("Item1/Grade").GetComponent<UISprite>();
        UITexture icon = socket.transform.FindChild("Item1/Texture").GetComponent<UITexture>();
        UILabel name = socket.transform.FindChild("Item1/Lab_Top/Name").GetComponent<UILabel>();
        UILabel evolution = socket.transform.FindChild("Item1/Lab_Top/Level").GetComponent<UILabel>();
        string spriteName = string.Empty;

        if (item != null)
        {
            spriteName = gamemanager.Instance.GetSpriteNameByGrade(item.Grade);
            grade.gameObject.SetActive(true);
            grade.spriteName = spriteName;
            icon.mainTexture = LoadTexture("Icon/" + item.iconFileName);
            name.text = partnerInfo.AbilityLV + ". " + BiSingleton<UIMgr>.Instance.PartnerName(item.Name);

            if (item.maxLevel > partnerInfo.LV)
            {
                evolution.text = partnerInfo.LV.ToString();
            }
            else if (item.maxLevel == partnerInfo.LV)
            {
                evolution.text = "+Max";
            }
            else
            {
                int overLevel = partnerInfo.LV - item.maxLevel;
                evolution.text = new StringBuilder().AppendFormat("+Max{0}", overLevel).ToString();
            }

            // The preview frame uses item.Grade + 1, so a grade-3 pair shows a grade-4 frame.
            if (this.mSelectGem != null)
            {
                UISprite resultGrade = this.mResoultSlotOBJ.transform.FindChild("Item1/Grade").GetComponent<UISprite>();
                UITexture resultIcon = this.mResoultSlotOBJ.transform.FindChild("Item1/Texture").GetComponent<UITexture>();
                UILabel resultName = this.mResoultSlotOBJ.transform.FindChild("Item1/Lab_Top/Name").GetComponent<UILabel>();
                UILabel resultEvolution = this.mResoultSlotOBJ.transform.FindChild("Item1/Lab_Top/Level").GetComponent<UILabel>();
                spriteName = gamemanager.Instance.GetSpriteNameByGrade(item.Grade + 1);
                resultGrade.gameObject.SetActive(true);
                resultGrade.spriteName = spriteName;

                // The over-evolution preview takes the icon and name of the main partner's
                // nextCode entry in the evolution tree, prefixed with the main partner's
                // AbilityLV.
                if (this.mSelectPartner.Code == this.mSelectGem.Code)
                {
                    PartnerEvol data = DataLoader.m_PartnerEvolTree.GetData(this.mSelectPartner.Code);
                    PetData petData = DataLoader.m_PetDataList.GetData(data.nextCode);
                    // Same Code on both cards switches the screen into over-evolution mode. That
                    // changes the request sent in OnClickEnchentStart and the Btn_Str caption.
                    // A different-Code material or DetachSocket clears it again.
                    mIsOverEvol = true;
                    resultIcon.mainTexture = this.LoadTexture("Icon/" + petData.iconFileName);
                    resultName.text = this.mSelectPartner.AbilityLV.ToString() + "." + BiSingleton<UIMgr>.Instance.PartnerName(petData.Name);

                    UILabel text = base.transform.FindChild("Itembox1/Btn_Str/Str").GetComponent<UILabel>();
                    text.text = BiLocalization.Get(201383);
                }
                else
                {
                    // With different Codes the preview icon is a question mark and the normal
                    // button caption is restored.
                    resultIcon.mainTexture = LoadTexture("Icon/imgQuestion");
                    mIsOverEvol = false;
                    base.transform.FindChild("Itembox1/Btn_Str/Str").GetComponent<UILabel>().text = BiLocalization.Get(100800);
                }
            }
        }
        else
        {
            grade.gameObject.SetActive(false);
            icon.mainTexture = LoadTexture("Icon/NoneIcon");
            name.text = string.Empty;
            evolution.text = string.Empty;
        }
    }

    /// <summary>
    /// Draws an Item's grade frame, icon and name into a slot; with a null item the slot is left as
    /// it was.
    /// </summary>
    private void AttachSocket(GameObject socket, Item item)
    {
        UISprite grade = socket.transform.FindChild("Item1/Grade").GetComponent<UISprite>();
        UITexture icon = socket.transform.FindChild("Item1/Texture").GetComponent<UITexture>();
        UILabel name = socket.transform.FindChild("Item1/Lab_Top/Name").GetComponent<UILabel>();

        if (item != null)
        {
            string spriteName = string.Empty;
            spriteName = gamemanager.Instance.GetSpriteNameByGrade(item.grade);
            grade.gameObject.SetActive(true);
            grade.spriteName = spriteName;
            icon.mainTexture = LoadTexture("Icon/" + item.iconfilename);
            name.text = item.name;
        }
    }

    /// <summary>
    /// Blanks a slot's grade, icon and labels. Every call also clears mIsOverEvol and restores the
    /// normal button caption, while the cost label is cleared only when no main partner is
    /// selected, so callers null mSelectPartner first when the cost should go.
    /// </summary>
    private void DetachSocket(GameObject socket)
    {
        UISprite grade = socket.transform.FindChild("Item1/Grade").GetComponent<UISprite>();
        UITexture icon = socket.transform.FindChild("Item1/Texture").GetComponent<UITexture>();
        UILabel name = socket.transform.FindChild("Item1/Lab_Top/Name").GetComponent<UILabel>();
        UILabel evolution = socket.transform.FindChild("Item1/Lab_Top/Level").GetComponent<UILabel>();

        grade.gameObject.SetActive(false);
        icon.mainTexture = null;
        name.text = string.Empty;
        evolution.text = string.Empty;

        if (this.mSelectPartner == null)
        {
            this.mLabelEvoCost.text = string.Empty;
        }

        this.mIsOverEvol = false;
        UILabel text = base.transform.FindChild("Itembox1/Btn_Str/Str").GetComponent<UILabel>();
        text.text = BiLocalization.Get(100800);
    }

    /// <summary>
    /// An id of -1 does nothing. Otherwise Card3 shows the result with the given AbilityLV prefix
    /// for over-evolution or "1." for a normal one, and both the partner list and the type-3
    /// inventory are requested again; their answers reach OnRecivePacket, which calls Reset once
    /// both caches are filled.
    /// </summary>
    private void ResetEvoItem(int id, short targetAbilityLV, bool isOverEvol)
    {

        if (-1 != id)
        {
            PetData petData = DataLoader.m_PetDataList.GetData(id);
            if (isOverEvol)
            {
                this.AttachSocketPartner(this.mResoultSlotOBJ, petData, targetAbilityLV);
            }
            else
            {
                this.AttachSocketPartner(this.mResoultSlotOBJ, petData, 1);
            }
            PacketPartnerGetListReq reqmsg = new PacketPartnerGetListReq();
            reqmsg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            Networker.Instance.mIOCPClient.send(reqmsg, false);
            PacketInventoryItemListReq reqmsg2 = new PacketInventoryItemListReq();
            reqmsg2.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            reqmsg2.type = 3;
            Networker.Instance.mIOCPClient.send(reqmsg2, false);
        }
    }

    /// <summary>
    /// Tutorial result sequence: after 1.5 seconds it blanks Card1 and Card2 without clearing the
    /// selection fields, shows the result for rankUpItemCode and unblocks input; 2 seconds later it
    /// advances tutorial step 11.
    /// </summary>
    private IEnumerator TutorialOpenPopup(int code)
    {
        yield return new WaitForSeconds(1.5f);

        this.DetachSocket(this.mEquipSlotOBJ);
        this.DetachSocket(this.mGemSlotOBJ);
        PetData result = DataLoader.m_PetDataList.GetData(NetDataManager.Instance.rankUpItemCode);
        this.AttachSocketPartner(this.mResoultSlotOBJ, result, 1);
        this.waitForEffect = false;

        yield return new WaitForSeconds(2.0f);

        if (TutorialManager.Instance.Step == 11)
        {
            TutorialManager.Instance.SendFINISHED_thisState();
        }
    }

    /// <summary>
    /// Runs 1.5 seconds after the rank-up answer, so waitForEffect stays true that long. A code of
    /// 0 shows a message, refreshes the type-3 inventory and drops only the material, keeping the
    /// main partner for another try.
    /// </summary>
    private IEnumerator OpenPopup(int code)
    {
        yield return new WaitForSeconds(1.5f);

        this.waitForEffect = false;
        if (code == 0)
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100315), null);
            PacketInventoryItemListReq reqmsg = new PacketInventoryItemListReq();
            reqmsg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            reqmsg.type = 3;
            Networker.Instance.mIOCPClient.send(reqmsg, false);

            this.mSelectGem = null;
            this.DetachSocket(this.mGemSlotOBJ);
            this.DetachSocket(this.mResoultSlotOBJ);
        }
        else
        {
            // ResetEvoItem reads mSelectPartner.AbilityLV and mIsOverEvol, so it must run before
            // the selection is cleared and DetachSocket resets the flag below.
            this.ResetEvoItem(NetDataManager.Instance.rankUpItemCode, this.mSelectPartner.AbilityLV, this.mIsOverEvol);

            PetData data = DataLoader.m_PetDataList.GetData(NetDataManager.Instance.rankUpItemCode);
            // Results of grade 5 or 6 are announced as a system chat message with a grade colour
            // and label; a higher grade keeps the "[-]" colour reset and an empty label.
            if (data.Grade >= 5)
            {
                string system_grade = string.Empty;
                string system_gradeColor = "[-]";
                if (data.Grade == 5)
                {
                    system_gradeColor = "[aa7200]";
                    system_grade = BiLocalization.Get(100982);
                }
                else if (data.Grade == 6)
                {
                    system_gradeColor = "[aa0000]";
                    system_grade = BiLocalization.Get(100983);
                }

                BiSingleton<NetWorkChat>.Instance.SendSetSystemMessage(system_gradeColor + system_grade + " " + data.Name + "[-]");
            }

            // Both selections are cleared and Card1 and Card2 blanked, but Card3 keeps the result
            // drawn by ResetEvoItem.
            this.mSelectGem = null;
            this.mSelectPartner = null;
            this.DetachSocket(this.mEquipSlotOBJ);
            this.DetachSocket(this.mGemSlotOBJ);
        }
    }

    /// <summary>
    /// Handles a rank-up answer. In the tutorial the result code is overwritten before anything
    /// reads it. The effect is chosen by whether rankUpItemCode is nonzero and is parented under
    /// EffectPanel/InChenEffectPos at zero offset and unit scale on the UIEffect layer.
    /// </summary>
    private void EQItemRankUp()
    {
        if (TutorialManager.Instance.bTutorialMode)
        {
            NetDataManager.Instance.rankUpItemCode = 1062001;
        }

        string str = NetDataManager.Instance.rankUpItemCode != 0 ? "BG_common_UI_Evolution_ready_01" : "BG_common_UI_Evolution_ready_02";
        Transform parent = this.transform.FindChild("EffectPanel/InChenEffectPos");
        GameObject obj = BiSingleton<EffectMgr>.Instance.GetEffect(str, false);
        if (obj != null)
        {
            GameObject effectObj = Object.Instantiate(obj) as GameObject;
            effectObj.transform.parent = parent;
            effectObj.transform.localPosition = Vector3.zero;
            effectObj.transform.localScale = Vector3.one;
            BiUtil.LayerChange(effectObj.transform, "UIEffect");
        }
        // Cleared only by TutorialOpenPopup or OpenPopup, so closing and clicks stay blocked until
        // the coroutine's first wait ends.
        this.waitForEffect = true;

        if (TutorialManager.Instance.bTutorialMode)
        {
            if (TutorialManager.Instance.Step == 11)
            {
                TutorialManager.Instance.SendFINISHED_thisState();
            }

            StartCoroutine(this.TutorialOpenPopup(NetDataManager.Instance.rankUpItemCode));
        }
        else
        {
            // Outside the tutorial the result code is added to the pet collection, a main-menu
            // flag is stored, and the achievement data is rechecked with CheckGroupComplete and
            // saved before the result coroutine starts.
            BiSingleton<CollectionManager>.Instance.NewPetCollection(NetDataManager.Instance.rankUpItemCode);
            BiUtil.SetInt("MainMenu_bClicked_Btn_Partner", 1);

            #region 업적.
            AchieveInfo _AchieveInfo = AchivementManager.Instance.LoadAchieveData();
            _AchieveInfo.PetCollect = AchivementManager.Instance.CheckGroupComplete(99, _AchieveInfo.PetCollect, 0);
            AchivementManager.Instance.SaveAchieveData(_AchieveInfo, true);
            #endregion

            StartCoroutine(this.OpenPopup(NetDataManager.Instance.rankUpItemCode));
        }
    }

    public override void OnRecivePacket(int packet)
    {
        // List answers retry RequestPartner, so Reset runs once both the partner and the item
        // caches exist.
        if (PacketPartnerGetListAns.getid() == packet || PacketInventoryItemListAns.getid() == packet)
        {
            if (this.RequestPartner())
            {
                this.Reset();
            }
        }
        else if (PacketItemInChantAns.getid() == packet)
        {
            // The InChant answer clears every cached inventory, including the type 3 that
            // RequestPartner checks, and requests type 1 again.
            NetDataManager.Instance.item.Clear();
            PacketInventoryItemListReq reqmsg = new PacketInventoryItemListReq();
            reqmsg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            reqmsg.type = 1;
            Networker.Instance.mIOCPClient.send(reqmsg, false);
        }
        else if (PacketItemRankUpAns.getid() == packet || PacketItemOverRankUpAns.getid() == packet)
        {
            // Normal and over-evolution answers are handled the same way.
            this.EQItemRankUp();
        }
        base.OnRecivePacket(packet);
    }

    /// <summary>
    /// Values index mInventory; ET_MAX equals its length of 2.
    /// </summary>
    public enum E_TOGGLE
    {
        ET_EQUIP,
        ET_GEM,
        ET_MAX
    }
}
