/*
 * Drives the character equipment popup. One side has a slot panel and a rotatable preview model;
 * the other has a tabbed item list showing either the equipment inventory or a consumable list. On
 * opening, RequstItemList fetches the house, equip and dorman item lists and the character status
 * one request at a time, and each answer re-enters it through OnRecivePacket until everything is
 * cached and Reset can draw. Selecting an item opens paired ItemDetailUI popups whose buttons lead
 * to equip, unequip, enhance, work and sale requests. Server answers are routed by packet id,
 * patching the cached lists in NetDataManager and redrawing; a grade sale sends one remove request
 * per answer through a coroutine.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Net;
/// <summary>
/// Overrides the GamePopupUI lifecycle (Init, Open, Close, Reset) and its click, drag, packet and
/// error callbacks. Init must run before Open, because Reset touches the inventories and toggle
/// buttons that Init creates.
/// </summary>
internal class EquipUI : GamePopupUI
{
    //=======================================
    // enum
    //=======================================
    public enum E_TOGGLE
    {
        /// <summary>
        /// The values double as indexes into mInventory and mButton, so their order must match
        /// those arrays, and ET_MAX must equal their length of 2.
        /// </summary>
        ET_INVEN,
        ET_WAREHOUSE,
        ET_MAX

    }
   
    /// <summary>
    /// Remembers which request went out last, because an equip and an unequip both answer with the
    /// same PacketItemMoveAns id.
    /// </summary>
    private enum Action
    {
        Equip,
        UnEquip
    }
   
    //=======================================
    // main variable
    //=======================================
    private GameObject mRotateParentOBJ;
    /// <summary>
    /// Filled by BtnSet in ascending EquipN order; a slot's position in this list is the index
    /// EQItemReset passes to GetItemEQCode.
    /// </summary>
    private List<GameObject> mEquipItemObjList = new List<GameObject>();
    private BaseInventory[] mInventory = new BaseInventory[2];
    private GameObject[] mButton = new GameObject[2];
    /// <summary>
    /// Points at whichever of the two mInventory entries is on screen; InitInventory and
    /// SetActionInventory replace this initial instance.
    /// </summary>
    private BaseInventory mcurrentInventory = new BaseInventory();
    private E_TOGGLE mToggle;

    /// <summary>
    /// Created on first use by CreatePlayerObject, then deleted and cleared in Close, so each
    /// opening builds a fresh model.
    /// </summary>
    private UIModel mUIModel; //레퍼런스
    /// <summary>
    /// Count chosen in the sale popup, kept until the remove answer so SuccessInventoryItemRemove
    /// knows how many to subtract; zeroed after that answer.
    /// </summary>
    private short mSaleCount;
    /// <summary>
    /// Set just before an equip or unequip request goes out, and read when PacketItemMoveAns
    /// arrives.
    /// </summary>
    EquipUI.Action mRequestAction;
    /// <summary>
    /// Item picked from the right-hand list; its id, code and EqPos drive equipping, selling and
    /// the remove-answer bookkeeping.
    /// </summary>
    InventoryItem mSelectItem;
    InventoryItem mTempSelectItem;
	/// <summary>
	/// Equipped item shown in the left-hand popup, and the target of unequip, enhance and work.
	/// </summary>
	InventoryItem mSelectEQItem;
    /// <summary>
    /// Right-hand and left-hand detail popups; both fields are cleared together whenever either
    /// popup closes.
    /// </summary>
    ItemDetailUI mSelectItemUI;
    ItemDetailUI mEQItemUI;
    //--------------------------
    // 창고 등급교환 옵션
    //--------------------------
    bool bGradeTrade = false;
    /// <summary>
    /// Ids of other listed items, with grade no higher than the chosen one, still waiting to be
    /// removed during a grade sale; one id is used up per remove answer.
    /// </summary>
    List<long> gt_idList = new List<long>();
    byte gt_grade = 0;
    int gt_partstype = 0;
    string gt_name = string.Empty;
    /// <summary>
    /// Progress popup of a running grade sale, opened on the first coroutine step and closed once
    /// the id list runs out.
    /// </summary>
    UIContainer m_DelayPopup = null;
    /// <summary>
    /// Number of items in the whole grade sale, the selected one included; used as the denominator
    /// of the progress text.
    /// </summary>
    int gt_listTotalCount = 0;
    //=======================================
    // unity function
    //=======================================
    public override void Init()
    {
        // The model object is looked up before BtnSet runs, because BtnSet attaches the drag
        // handler to it.
        InitInventory();
        mRotateParentOBJ = transform.FindChild("Itembox1/Model").gameObject;
        BtnSet();
        base.Init();
    }

    /// <summary>
    /// Adds the inventory components at runtime to the Itembox2 and Itembox3 children; a missing
    /// child leaves its mInventory entry null.
    /// </summary>
    void InitInventory()
    {
        //decoratioinInventory
        Transform decoInvenTransform = transform.FindChild("Itembox2");
		if (decoInvenTransform != null)
        {
            // The equipment list is filtered by the playing character's job and level, and both
            // lists report taps to OnSelectedItem.
            mInventory[(byte)E_TOGGLE.ET_INVEN] = decoInvenTransform.gameObject.AddComponent<ItemInventory>();
            ((ItemInventory)mInventory[(byte)E_TOGGLE.ET_INVEN]).AddItemType(E_INVEN_REG_TYPE.Inven);
            ((ItemInventory)mInventory[(byte)E_TOGGLE.ET_INVEN]).job = NetDataManager.Instance.playCharacter.Job;
            ((ItemInventory)mInventory[(byte)E_TOGGLE.ET_INVEN]).cullingLV = NetDataManager.Instance.playCharacter.LV;
			((ItemInventory)mInventory[(byte)E_TOGGLE.ET_INVEN]).onSelectedItem += this.OnSelectedItem;
            // The equipment list is the starting visible inventory, matching mToggle's default
            // value of ET_INVEN.
            mcurrentInventory = mInventory[(byte)E_TOGGLE.ET_INVEN];

        }

        //consumableIventory
        Transform analysisInvenTransform = transform.FindChild("Itembox3");
		if (analysisInvenTransform != null)
        {
            mInventory[(byte)E_TOGGLE.ET_WAREHOUSE] = analysisInvenTransform.gameObject.AddComponent<ConsumableItemInventory>();
            ((ConsumableItemInventory)mInventory[(byte)E_TOGGLE.ET_WAREHOUSE]).onSelectedItem += this.OnSelectedItem;
        }

    }

	public override void Open()
	{
        // Stops a grade sale left running from an earlier opening and clears its flag, so a late
        // remove answer rebuilds the list instead of continuing the chain.
        StopCoroutine("WaitGradeTrade");
        bGradeTrade = false;

        // In tutorial mode the cached data is drawn as is. Otherwise drawing waits until
        // RequstItemList reports everything cached; when it is not, the answer to its request
        // calls it again from OnRecivePacket.
        if (TutorialManager.Instance.bTutorialMode)
        {
            Reset();
        }
        else if (RequstItemList())
        {
		    Reset();			
		}

		base.Open();
	}

	public override void Close()
	{
        //-------------------------------- 
        // 튜토리얼 조건분기
        //--------------------------------
        if ((TutorialManager.Instance.bTutorialMode)&&(TutorialManager.Instance.Step == 2))
        {
            TutorialManager.Instance.SendFINISHED_thisState();            
        }
        
        // The model is destroyed on every close, so the next Reset makes a new one through
        // CreatePlayerObject.
        UIModel.Delete(mUIModel);
        mUIModel = null;
		base.Close();
	}

    /// <summary>
    /// Finds the equipped item for the clicked slot number and shows it in the left popup; nothing
    /// opens for an empty slot. For jobs other than the guardian, slots 6 and 7 both match the
    /// first equipped item whose part is either hand weapon, so a lone right-hand weapon answers a
    /// click on slot 6 as well as on slot 7. The guardian matches the part number exactly.
    /// </summary>
    void OnClickEQItem( int itemIndex )
    {
        List<InventoryItem> eqItems = NetDataManager.Instance.item[(byte)ItemType.EQUIP].items;
        InventoryItem eqItem = null;       

        for( int count = 0; count < eqItems.Count; ++count )        //아이템 리스트가 너무 커서 검색속도가 느릴 수 있음
        {
            Item item = gamemanager.Instance.itemlist[eqItems[count].code];

            //--- 검투사만 예외처리 추가
            if (NetDataManager.Instance.playCharacter.Job != (int)gamemanager.Job_Type.IS_JOB_GUARDIAN)
            {
                if (item.partstype == Item.Parts.RIGHTHANDWEAPON || item.partstype == Item.Parts.LEFTHANDWEAPON)
                {
                    if (( itemIndex == 7 ) || (itemIndex == 6))
                    {
                        eqItem = eqItems[count];
                        break;
                    }
                }

                if ((int)item.partstype == itemIndex)
                {
                    eqItem = eqItems[count];
                    break;

                }
            }
            else
            {
                if ((int)item.partstype == itemIndex)
                {
                    eqItem = eqItems[count];
                    break;
                }
            }

        }

        if (eqItem == null)
            return;

        ShowEqDetailUI( eqItem );
    }

    /// <summary>
    /// Closes both detail popups if they are open and forgets them; called before other windows
    /// open and after requests that act on the selection.
    /// </summary>
    void CloseDetailUI()
    {
        if (mSelectItemUI != null)
           BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(mSelectItemUI);

        if (mEQItemUI != null)
            BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(mEQItemUI);

        mEQItemUI = null;
        mSelectItemUI = null;

    }
	/// <summary>
	/// Opens the left popup for an equipped item. Both popups are moved to the UIPopupPopup layer,
	/// so an already open right popup shares the new one's layer.
	/// </summary>
	void ShowEqDetailUI(InventoryItem item)
	{		
		mSelectEQItem = item;

        Transform parent = transform.FindChild("PopupPanel/Left");
        mEQItemUI = BiSingleton<UIMgr>.Instance.OpenPopupPopup("ItemDetailUI", parent.position) as ItemDetailUI;

        if (mEQItemUI != null)
        {
            BiUtil.LayerChange(mEQItemUI.transform, "UIPopupPopup");
        }

        if (mSelectItemUI != null)
        {
            BiUtil.LayerChange(mSelectItemUI.transform, "UIPopupPopup");
        }

        // These labels are the keys onItemDetailEQWindow switches on, so renaming a label needs
        // the matching case changed too.
        mEQItemUI.InitItem(item, new ItemDetailUI.ButtonInfo[]  { 
                                                                  new ItemDetailUI.ButtonInfo("해제",onItemDetailEQWindow), 
                                                                  new ItemDetailUI.ButtonInfo("강화",onItemDetailEQWindow),
                                                                  new ItemDetailUI.ButtonInfo("세공",onItemDetailEQWindow)
                                                                }, string.Empty);

        // Closing this popup also closes the right one, through OnCloseEqItemDetailUI.
        mEQItemUI.onClose += OnCloseEqItemDetailUI;
	}
	void ShowIvenDetailUI(InventoryItem item)
	{		
        // Opens the right popup for a list item and registers OnCloseInvenItemDetailUI, so closing
        // it also closes the left one.
        Transform parent = transform.FindChild("PopupPanel/Right");

        mSelectItem = item;
        mSelectItemUI = BiSingleton<UIMgr>.Instance.OpenPopupPopup("ItemDetailUI", parent.position) as ItemDetailUI;

        if (mEQItemUI != null)
        {
            BiUtil.LayerChange(mEQItemUI.transform, "UIPopupPopup");
        }

        if (mSelectItemUI != null)
        {
            BiUtil.LayerChange(mSelectItemUI.transform, "UIPopupPopup");
        }

		// Passes the visible list's items along with the selection. The cast needs the equipment
		// tab to be active, which OnSelectedItem checks before calling here. The fourth button's
		// localized label reaches onItemDetailInInventory unchanged, and only a label equal to one
		// of its cases has any effect.
		mSelectItemUI.InitItem((mcurrentInventory as ItemInventory).currentInvenItem.ToArray(), item, new ItemDetailUI.ButtonInfo[]
                                                                                        {
                                                                                            new ItemDetailUI.ButtonInfo("장착",onItemDetailInInventory),
                                                                                            new ItemDetailUI.ButtonInfo("강화",onItemDetailInInventory),
                                                                                            new ItemDetailUI.ButtonInfo("세공",onItemDetailInInventory),
                                                                                            new ItemDetailUI.ButtonInfo(BiLocalization.Get(100240),onItemDetailInInventory)
                                                                                        }, string.Empty);
        mSelectItemUI.onClose += OnCloseInvenItemDetailUI;
	}

	void SelectConsumableItem(InventoryItem item)
	{
		mSelectItem = item;
        Transform parent = transform.FindChild("PopupPanel/Right");

		ItemDetailUI itemUi = BiSingleton<UIMgr>.Instance.OpenPopupPopup("ItemDetailUI", parent.position) as ItemDetailUI;
		Item itemData = gamemanager.Instance.itemlist[item.code];
		// Potions get a localized button and a use button. Any other item, including one whose
		// itemlist entry is null, gets a single sell button.
		if(itemData != null && itemData.type == Item.ItemType.Pot)
        {
            itemUi.InitItem(item, new ItemDetailUI.ButtonInfo[]
                                {
                                    new ItemDetailUI.ButtonInfo(BiLocalization.Get(100240), onItemDetailInConsumable),
                                    new ItemDetailUI.ButtonInfo("사용",onItemDetailInConsumable)
                                }, string.Empty);
        }
		else
        {
            itemUi.InitItem(item, new ItemDetailUI.ButtonInfo[]
                                {
                                    new ItemDetailUI.ButtonInfo("판매",onItemDetailInConsumable),
                                }, string.Empty);
        }
	}

    void OnCloseInvenItemDetailUI()
    {
        // Closing the right popup closes the left one. Both fields are cleared before the partner
        // closes, so if that close raises the partner's own onClose handler, the handler finds
        // nothing left to close and the pair does not loop.
        UIContainer temp = mEQItemUI;
        mSelectItemUI = null;
        mEQItemUI = null;
        if( temp != null )
            BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(temp);
    }

    void OnCloseEqItemDetailUI()
    {
        // Mirror of OnCloseInvenItemDetailUI: closing the left popup closes the right one, with
        // both fields cleared before the close for the same reason.
        UIContainer temp = mSelectItemUI;
        mSelectItemUI = null;
        mEQItemUI = null;
        if(temp != null)
            BiSingleton<UIMgr>.Instance.ClosePopUpPopUp( temp );
    }

    void ShowDetailInfoR()
    {
        // Both detail popups are closed before the character info popup opens.
        CloseDetailUI();
        BiSingleton<UIMgr>.Instance.OpenPopupPopup( "CharacterInfoUI" );
    }

	/// <summary>
	/// Shows the chosen tab: its check image and inventory are switched on and the other's off,
	/// then the list is rebuilt with Reset. Both loops index mButton and mInventory up to ET_MAX,
	/// so neither array may hold a null entry when this runs.
	/// </summary>
	void SetActionInventory(E_TOGGLE eType)
	{
        for (int count = 0; count < (int)E_TOGGLE.ET_MAX; ++count)
        {
            if (count == (int)eType)
            {
                GameObject checkOBJ = mButton[count].transform.FindChild("CheckImage").gameObject;
                checkOBJ.SetActive(true);
            }
            else
            {
                GameObject checkOBJ = mButton[count].transform.FindChild("CheckImage").gameObject;
                checkOBJ.SetActive(false);
            }
        }

        for (int count = 0; count < (int)E_TOGGLE.ET_MAX; ++count)
        {
            if (count == (int)eType)
            {
                mInventory[count].gameObject.SetActive(true);
            }
            else
            {
                mInventory[count].gameObject.SetActive(false);                
            }
        }

	    mcurrentInventory = mInventory[(int)eType];
        mInventory[(int)eType].Reset();
        // mToggle survives Close, so Reset on the next opening shows the last tab again.
        mToggle = eType;        
	}


    public override void OnClick(GameObject go)
    {
        // Count is the slot number BtnSet stored on each equip slot; it is only read in the Equip
        // case.
        int index = UIEventListenerSM.Get(go).Count;
        switch (go.name)
        {
            case "Btn_Detailinfo": ShowDetailInfoR(); break;
            case "Equip": OnClickEQItem(index); break;
            case "View1": SetActionInventory(E_TOGGLE.ET_INVEN); break;
            case "View2": SetActionInventory(E_TOGGLE.ET_WAREHOUSE); break;
			
        }
        // Every click, matched or not, such as the gem and gold buttons, is also passed to the
        // base class.
        base.OnClick(go);
    }

	void OnSelectedItem(InventoryItem invenItem)
	{
		// Taps with no item or a zero code are ignored.
		if(invenItem == null || invenItem.code == 0)
			return;
		
        Item item = gamemanager.Instance.itemlist[invenItem.code];
        

        Item data = gamemanager.Instance.itemlist[invenItem.code];
        List<InventoryItem> eqItems = NetDataManager.Instance.item[(byte)ItemType.EQUIP].items;
        InventoryItem tempEqItem = null;
        // The first equipped item with the same part type is shown on the left for comparison
        // before the tapped item opens on the right.
        for (int index = 0; index < eqItems.Count; ++index)
        {
            Item eqItem = gamemanager.Instance.itemlist[eqItems[index].code];
            if (data.partstype == eqItem.partstype)
            {
                tempEqItem = eqItems[index];
                break;
            }
        }

        if (tempEqItem != null)
        {
            this.ShowEqDetailUI(tempEqItem);
        }

        // The equipment tab uses the full detail popup; the other tab uses the consumable popup.
        if (mToggle == EquipUI.E_TOGGLE.ET_INVEN)
        {
            ShowIvenDetailUI(invenItem);
        }
        else
        {
            SelectConsumableItem(invenItem);
        }

        
        //-------------------------------- 
        // 튜토리얼 조건분기
        //--------------------------------

        if ((TutorialManager.Instance.bTutorialMode) && (TutorialManager.Instance.Step == 2))
        {
            TutorialManager.Instance.SendFINISHED_thisState();            
        }        
	}

	void RequestItemEq()
    {
        PacketItemEQUIPReq request = new PacketItemEQUIPReq();
        Item item = gamemanager.Instance.itemlist[mSelectItem.code];

        byte itemEqPos = 0;
        int ownerjob = 0;
        
        // Only equipment-type items carry a slot and owner job; any other type is sent with slot
        // 0.
        switch (item.type)
        {
            case Item.ItemType.Equi:
                itemEqPos = (byte)item.partstype;
                ownerjob = (int)item.ownerjob;
                break;
        }
        
        mRequestAction = Action.Equip;
        
        request.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
        request.itemIDX = mSelectItem.id;
        request.ItemCode = mSelectItem.code;
        request.slotOnEquip = itemEqPos;
        // The slot is written into the selection as well, because RecvItemEquip uses EqPos to find
        // the item being displaced.
        mSelectItem.EqPos = itemEqPos;

        //--------------------------
        // 튜토리얼 조건 분기
        //--------------------------
        if ((TutorialManager.Instance.bTutorialMode) && (TutorialManager.Instance.Step == 2))
        {
            OnRecivePacket(PacketItemMoveAns.getid());
        }
        else
        {
            Networker.Instance.mIOCPClient.send(request);
        }
        
		// Both detail popups close whether the request was sent or simulated.
		CloseDetailUI();
	}

	void RequestItemUnEQ()
	{
        // Needs an equipped item chosen in the left popup; without one nothing is sent.
        if (mSelectEQItem == null)
            return;

        byte itemEqPos = 0;
        Item item = gamemanager.Instance.itemlist[mSelectEQItem.code];

        switch (item.type)
        {
            case Item.ItemType.Equi:
                itemEqPos = (byte)item.partstype;
                break;
        }

        // The request carries only the character and the slot of that item's part type, and is
        // flagged as an unequip so the move answer runs RecvItemUnEquip.
        mRequestAction = Action.UnEquip;
		PacketItemEQUIPReq request = new PacketItemEQUIPReq();
        request.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
        request.slotOnEquip = itemEqPos;
        Networker.Instance.mIOCPClient.send(request);
	}

    void RequestSubmitTrade()
    {
        CloseDetailUI();
        Item item = gamemanager.Instance.itemlist[mSelectItem.code];
        

        // Picks the confirmation by grade. Grades 1 to 3 get a popup whose cancel button offers
        // the grade sale; grade 0 gets a plain confirmation with the item name; any other grade
        // gets a plain confirmation with a different message and no name. All three show the
        // price.
        if (item.grade > 0 && item.grade < 4)
        {
            BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(item.name + BiLocalization.Get(100238) + item.price + BiLocalization.Get(100243), BiLocalization.Get(100240), BiLocalization.Get(201152), this.GradeSaleOkCancleButton);
        }
        else if (item.grade == 0)
        {
            BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(item.name + BiLocalization.Get(100238) + item.price + BiLocalization.Get(100243), BiLocalization.Get(100240), BiLocalization.Get(100068), this.SubmitTradeOkCanclePopup);
        }
        else
        {
            BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100306) + item.price + BiLocalization.Get(100243), BiLocalization.Get(100240), BiLocalization.Get(100068), this.SubmitTradeOkCanclePopup);
        }
    }

    void TradeSale()
    {
        if (mSelectItem == null)
            return;

        // Opens the count picker for the selected item; the chosen count comes back through
        // OnSaleDoing.
        SalePopupUI popUp = BiSingleton<UIMgr>.Instance.OpenPopupPopup("SalePopupUI") as SalePopupUI;
        popUp.ResetItem(mSelectItem);
        popUp.onSaleDoing = OnSaleDoing;


    }

    void OnSaleDoing(short count)
    {
        PacketInventoryItemRemoveReq request = new PacketInventoryItemRemoveReq();
        request.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
        request.itemIDX = mSelectItem.id;

        // The position comes from the code divided by 100000: code 123456 gives 1 and position 1,
        // while 234567 gives 2 and position 3.
        if (mSelectItem.code / 100000 == 1) request.ItemPos = 1;
        else request.ItemPos = 3;
        request.DeleteType = 1;
        request.count = count;
        mSaleCount = count;
        Networker.Instance.mIOCPClient.send(request);
    }

    void GradeSaleOkCancleButton( OkPopupUI.Button button )
    {
		// OK sells only the selected item and clears any grade-sale flag. Cancel does not just
		// dismiss: it opens a second confirmation whose OK starts the grade sale in
		// Submit_GradeTrade.
		if (button == OkPopupUI.Button.OK)
		{
            bGradeTrade = false;
            PacketInventoryItemRemoveReq request = new PacketInventoryItemRemoveReq();
            request.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            request.DeleteType = 1;
            request.itemIDX = mSelectItem.id;
            request.ItemPos = 1;
            request.count = 1;

            Networker.Instance.mIOCPClient.send(request);
		}
		else if (button == OkPopupUI.Button.Cancle)
		{
            BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(201153), this.Submit_GradeTrade);
		}
    }

    void Submit_GradeTrade( OkPopupUI.Button button )
    {
		// Starts a grade sale: records the chosen grade and part, collects the other items to
		// remove, and sends the first remove for the selected item itself. The rest are sent one
		// per remove answer by WaitGradeTrade.
		if (button == OkPopupUI.Button.OK)
		{                     
            Item mSelectData = gamemanager.Instance.itemlist[mSelectItem.code];

			bGradeTrade = true;
            gt_grade = (byte)mSelectData.grade;
            gt_partstype = (int)mSelectData.partstype;
            gt_idList.Clear();

            

            for( int i = 0; i < ( mcurrentInventory as ItemInventory ).currentInvenItem.Count; ++i )
            {
                if( ( mcurrentInventory as ItemInventory ).currentInvenItem[i].id != mSelectItem.id )
                {
                    Item ItemData = gamemanager.Instance.itemlist[( mcurrentInventory as ItemInventory ).currentInvenItem[i].code];

                    // The selected item is excluded by id and lower or equal grades are kept:
                    // choosing a grade 2 item keeps grades 0, 1 and 2 and skips grade 3.
                    if( mSelectData.grade >= ItemData.grade )
                        gt_idList.Add( ( mcurrentInventory as ItemInventory ).currentInvenItem[i].id );
                }
            }

            // Plus one for the selected item, so four matches give a total of 5.
            gt_listTotalCount = gt_idList.Count + 1;

			PacketInventoryItemRemoveReq trimmingRequest = new PacketInventoryItemRemoveReq();
            trimmingRequest.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            trimmingRequest.DeleteType = 1;
            trimmingRequest.itemIDX = mSelectItem.id;
            trimmingRequest.ItemPos = 1;
            trimmingRequest.count = 1;

			Networker.Instance.mIOCPClient.send(trimmingRequest);
		}
    }

    void SubmitTradeOkCanclePopup(OkPopupUI.Button button)
    {
		// OK removes one of the selected item; cancel sends nothing.
		if (button == OkPopupUI.Button.OK)
		{			
            PacketInventoryItemRemoveReq request = new PacketInventoryItemRemoveReq();
            request.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            request.DeleteType = 1;
            request.itemIDX = mSelectItem.id;
            request.ItemPos = 1;
            request.count = 1;

            Networker.Instance.mIOCPClient.send(request);
		}
    }
	void onItemDetailEQWindow(string buttonName, InventoryItem invenItem)
	{
		// Records the popup's item as the equipped selection before dispatching, because
		// RequestItemUnEQ reads mSelectEQItem.
		mSelectEQItem = invenItem;

		switch(buttonName)
		{
			case "강화":
				RequestEnchentItem(mSelectEQItem);
				break;
			case "세공":
				RequestWorkItem(mSelectEQItem);
				break;
			case "해제":
				RequestItemUnEQ();
				break;
		}
	}
    void onItemDetailInInventory(string buttonName, InventoryItem invenItem)
    {
        // Records the popup's item as the selection, because the sale and equip paths read
        // mSelectItem rather than a parameter.
        mSelectItem = invenItem;

        switch(buttonName)
        {
            case "강화":
                RequestEnchentItem(mSelectItem);
                break;
            case "세공":
                RequestWorkItem(mSelectItem);
                break;
            case "판매":
                RequestSubmitTrade(); 
                break;
            case "장착":
                RequestItemEq();
                break;
        }
    }

	void onItemDetailInConsumable(string buttonName, InventoryItem invenItem)
    {
        mSelectItem = invenItem;

        switch(buttonName)
        {
            case "판매":
                RequestSubmitTrade(); 
                break;
            // The use button opens the level training popup without sending any request from here.
            case "사용":
                BiSingleton<UIMgr>.Instance.OpenPopUp("LevelTraining", true);
                break;
        }
    }


	void RequestWorkItem(InventoryItem item)
	{
		// Hands the item to the work popup, then closes both detail popups.
		WorkEquipUI uiWorkEqup = BiSingleton<UIMgr>.Instance.OpenPopUp("WorkEquipUI", true) as WorkEquipUI;
        uiWorkEqup.selectItem = item;
		CloseDetailUI();

	}

	public void RequestEnchentItem(InventoryItem item)
	{
		Item tempItem = gamemanager.Instance.itemlist[item.code];

		// Rings and necklaces are refused with a message popup, and the detail popups stay open.
		// Any other item goes to the enhance popup, after which both detail popups close.
		if(tempItem.partstype == Item.Parts.RING || tempItem.partstype == Item.Parts.NECK)
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup("악세사리는 강화재료로 쓸 수 없습니다", null);
			return;
		}
		
		EnchentEquipUI uiEnchentEqup = BiSingleton<UIMgr>.Instance.OpenPopUp("EnchentEquipUI", true) as EnchentEquipUI;
        uiEnchentEqup.enchentItem = item;
		CloseDetailUI();
	}

    //=======================================
    // UI 함수
    //=======================================

    public void CreatePlayerObject()
    {
        // Makes the preview model once per opening and binds it to the texture on the Model
        // object; later calls in the same opening reuse it.
        if(mUIModel == null)
        {
            mUIModel = UIModel.Create();
            mUIModel.Init(mRotateParentOBJ.GetComponent<UITexture>());
        }

        //--- 몸체 생성
        mUIModel.MakeUserChar( gamemanager.Instance.jobname[NetDataManager.Instance.playCharacter.Job] + "Dummy", "freecycle01" );
        mUIModel.onComplete += UIModelLoadingComplete;

        gamemanager.Instance.localplayerparts[(int)PartsType.EQUIP_GLOVE] = NetDataManager.Instance.playCharacter.GloveItemCode;
        gamemanager.Instance.localplayerparts[(int)PartsType.EQUIP_HEAD] = NetDataManager.Instance.playCharacter.HeadItemCode;
        gamemanager.Instance.localplayerparts[(int)PartsType.EQUIP_LOWER] = NetDataManager.Instance.playCharacter.LowerItemCode;
        gamemanager.Instance.localplayerparts[(int)PartsType.EQUIP_SHOES] = NetDataManager.Instance.playCharacter.ShoesItemCode;
        gamemanager.Instance.localplayerparts[(int)PartsType.EQUIP_LEFTWEAPON] = NetDataManager.Instance.playCharacter.LeftWeaponItemCode;
        gamemanager.Instance.localplayerparts[(int)PartsType.EQUIP_RIGHTWEAPON] = NetDataManager.Instance.playCharacter.RightWeaponCode;
        gamemanager.Instance.localplayerparts[(int)PartsType.EQUIP_SHOULDER] = NetDataManager.Instance.playCharacter.ShoulderItemCode;
        gamemanager.Instance.localplayerparts[(int)PartsType.EQUIP_UPPER] = NetDataManager.Instance.playCharacter.UpperItemCode;

        // Entries 0 to 7 of the part table are copied into the local player's change list.
        for (int i = 0; i < 8; ++i)
        {
            gamemanager.Instance.localplayer.changepartsarray[i] = gamemanager.Instance.localplayerparts[i];
        }
    }

    void UIModelLoadingComplete(object param)
    {
        // Runs when the model finishes loading: loads the local player, attaches the cached
        // character and item status, then recalculates its abilities.
        gamemanager.Instance.localplayer.Load(false);
        gamemanager.Instance.localplayer.m_CharacterStatus = NetDataManager.Instance.GetCharacterState(NetDataManager.Instance.playCharacter.CharacterIDX);
        gamemanager.Instance.localplayer.m_ItemStatus = NetDataManager.Instance.ItemStatus;
        gamemanager.Instance.localplayer.CalcAbility();
    }

    bool RequstItemList()
    {
        // Returns true only when the house, equip and dorman lists and the character status are
        // all cached. Otherwise it sends one request for the first missing piece, in that order,
        // and returns false. Because every list and status answer calls it again, opening with
        // nothing cached takes four round trips before Reset runs.
        if (!NetDataManager.Instance.item.ContainsKey((byte)ItemType.HOUSE))
        {
            PacketInventoryItemListReq req = new PacketInventoryItemListReq();
            req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            req.type = (byte)ItemType.HOUSE;

            Networker.Instance.mIOCPClient.send(req);

            return false;
        }


        if (!NetDataManager.Instance.item.ContainsKey((byte)ItemType.EQUIP))
        {
            PacketInventoryItemListReq req = new PacketInventoryItemListReq();
            req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            req.type = (byte)ItemType.EQUIP;

            Networker.Instance.mIOCPClient.send(req);

            return false;
        }


        if (!NetDataManager.Instance.item.ContainsKey((byte)ItemType.DORMAN))
        {
            PacketInventoryItemListReq req = new PacketInventoryItemListReq();
            req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            req.type = (byte)ItemType.DORMAN;

            Networker.Instance.mIOCPClient.send(req);
            return false;
        }

        //캐릭터 스테이터스 요청
        if (NetDataManager.Instance.GetCharacterState(NetDataManager.Instance.playCharacter.CharacterIDX) == null)
        {                       
            // The character whose status is requested is recorded before the request goes out.
            NetDataManager.Instance.characterStatusID = NetDataManager.Instance.playCharacter.CharacterIDX;
            PacketCharacterStatusReq packet = new PacketCharacterStatusReq();
            packet.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            Networker.Instance.mIOCPClient.send(packet);
            return false;
        }

        return true;
    }

    void EQItemOBJ(int index, Item item, int code)
    {
        // Draws one slot. A null item gives the None icon, blank labels and a hidden grade frame.
        UITexture thumb = mEquipItemObjList[index].transform.FindChild("Equip/Texture").GetComponent<UITexture>();
        UILabel LevelName = mEquipItemObjList[index].transform.FindChild("Equip/Lab_Top/Level").GetComponent<UILabel>();
        UILabel ItemName = mEquipItemObjList[index].transform.FindChild("Equip/Lab_Top/Name").GetComponent<UILabel>();
        if( item == null )
        {

            thumb.mainTexture = LoadTexture("Icon/" + "None");
            LevelName.text = string.Empty; 
            ItemName.text = string.Empty;
            UISprite grade = mEquipItemObjList[index].transform.FindChild("Equip/Grade").GetComponent<UISprite>();
            grade.gameObject.SetActive(false);
            grade.spriteName = string.Empty;
        }
        else
        {
            // Otherwise the slot shows the name, grade sprite and icon, and the level label comes
            // from the equip entry with the same code. Level 0 shows nothing, a level below the
            // item's maxLevel shows for example +5, and at or above it shows +Max. If no entry has
            // that code, the level label keeps its previous text.
            List<InventoryItem> tempEqItem = NetDataManager.Instance.item[(byte)ItemType.EQUIP].items;
            ItemName.text = item.name.ToString();
            UISprite grade = mEquipItemObjList[index].transform.FindChild("Equip/Grade").GetComponent<UISprite>();

            grade.gameObject.SetActive(true);
            grade.spriteName = gamemanager.Instance.GetSpriteNameByGrade(item.grade);
        
			thumb.mainTexture = LoadTexture("Icon/" + item.iconfilename);

            for (int count = 0; count < tempEqItem.Count; ++count)
            {
                if (code == tempEqItem[count].code)
                {
                    if (tempEqItem[count].ItemLV != 0)
                    {
                        if( item.maxLevel > tempEqItem[count].ItemLV )
                            LevelName.text = "+" + tempEqItem[count].ItemLV.ToString();
                        else
                            LevelName.text = "+Max";
                    }
                    else
                        LevelName.text = string.Empty;
                }
            }
        }
    }
    
    
    void EQItemReset()
    {
        
        // Redraws every slot from the cached equip codes; a code missing from itemlist draws an
        // empty slot.
        for (int index = 0; index < mEquipItemObjList.Count; ++index)
        {
            int itemCode = NetDataManager.Instance.GetItemEQCode(index);
            Item item ;
            if (gamemanager.Instance.itemlist.TryGetValue(itemCode, out item) == false)
            {
                EQItemOBJ(index, null, itemCode);
                continue;
            }

            EQItemOBJ(index, item, itemCode);
            // For jobs other than the guardian, a weapon in slot 6 or 7 is drawn in both slots.
            // When it came from slot 6, index is advanced past 7 so slot 7 is not redrawn; if slot
            // 6 is empty, slot 7's weapon fills both.
            if (NetDataManager.Instance.playCharacter.Job != (int)gamemanager.Job_Type.IS_JOB_GUARDIAN)
            {
                if (index == 6 || index == 7)
                {
                    int nextWeapon = (index == 6) ? 7 : 6;
                    EQItemOBJ(nextWeapon, item, itemCode);

                    if (index == 6)
                    {
                        ++index;
                    }
                }
            }
            
        }
    }

    void BtnSet()
    {
        //--- 재화받기
        GameObject assetOBJ = transform.FindChild("Asset").gameObject;
        // Wires the buttons and fills the header once, from Init. Currency, level and job sprite
        // are read at that time, and Reset does not call this again.
        SetChildBtn(assetOBJ);
        GameObject addGemOBJ = transform.FindChild("Asset/Gem/GemButton").gameObject;
        UIEventListenerSM.Get(addGemOBJ).onClick = this.OnClick;

        GameObject addGoldOBJ = transform.FindChild("Asset/Gold/GoldButton").gameObject;
        UIEventListenerSM.Get(addGoldOBJ).onClick = this.OnClick;

        //--- 캐릭터 정보보기
        GameObject detailOBJ = transform.FindChild("Itembox1/Model_Status/Btn_Detailinfo").gameObject;
        UIEventListenerSM.Get(detailOBJ).onClick = this.OnClick;

        //--- 캐릭터 상태보기
        transform.FindChild("Itembox1/Model_Status/ModelName/Sprite").GetComponent<UISprite>().spriteName = SetCharSpriteName(NetDataManager.Instance.playCharacter.Job).ToString();
        // Levels under 10 use one digit sprite; otherwise the tens and the units are shown, e.g.
        // level 37 gives 3 and 7.
        if(NetDataManager.Instance.playCharacter.LV < 10)
        {

            transform.FindChild("Itembox1/Model_Status/LV/Number/Lev1").GetComponent<UISprite>().spriteName = SetNumSpriteName(NetDataManager.Instance.playCharacter.LV);
            transform.FindChild("Itembox1/Model_Status/LV/Number/Lev2").gameObject.SetActive(false);
        }
        else
        {
            int temp = NetDataManager.Instance.playCharacter.LV / 10;
            int temp2 = NetDataManager.Instance.playCharacter.LV % 10;

            transform.FindChild("Itembox1/Model_Status/LV/Number/Lev1").GetComponent<UISprite>().spriteName = SetNumSpriteName(temp);
            transform.FindChild("Itembox1/Model_Status/LV/Number/Lev2").gameObject.SetActive(true);
            transform.FindChild("Itembox1/Model_Status/LV/Number/Lev2").GetComponent<UISprite>().spriteName = SetNumSpriteName(temp2);
        }


        //---재화설정
        transform.FindChild("Asset/Gold/Label").GetComponent<UILabel>().text = NetDataManager.Instance.userData.Gold.ToString();
        transform.FindChild("Asset/Gem/Label").GetComponent<UILabel>().text = NetDataManager.Instance.userData.Cash.ToString();
        // The heart count is shown over a fixed 1000.
        transform.FindChild("Asset/Heart/Label").GetComponent<UILabel>().text = NetDataManager.Instance.userData.Rpiont.ToString() + "/" + 1000;
        if(NetDataManager.Instance.bDoubleCubic == 1)
        {
            transform.FindChild("Asset/Dialbox").gameObject.SetActive(true);
        }
        else
        {
            transform.FindChild("Asset/Dialbox").gameObject.SetActive(false);
        }
        

        //--- 아이템 착용장착
        mEquipItemObjList.Clear();
        GameObject equipItemOBJ = transform.FindChild("Itembox1").gameObject;
        // Each EquipN child is renamed to Equip, so OnClick can match every slot by one name, and
        // N is stored as its Count to tell the slots apart.
        for (int count = 0; count < equipItemOBJ.transform.childCount; ++count)
        {
            if (equipItemOBJ.transform.FindChild("Equip" + count) != null)
            {
                GameObject go = equipItemOBJ.transform.FindChild("Equip" + count).gameObject;
                go.name = "Equip";

                UIEventListenerSM.Get(go).onClick = this.OnClick;

                UIEventListenerSM.Get(go).Count = count;

                mEquipItemObjList.Add(go);
            }
        }

        //--- DnD

        UIEventListenerSM.Get(mRotateParentOBJ).onDrag += OnDrag;

        //--- 아이템 토글
        mButton[(byte)E_TOGGLE.ET_INVEN] = transform.FindChild("Asset/View/View1").gameObject;
        UIEventListenerSM.Get(mButton[(byte)E_TOGGLE.ET_INVEN]).onClick = this.OnClick;

        mButton[(byte)E_TOGGLE.ET_WAREHOUSE] = transform.FindChild("Asset/View/View2").gameObject;
        UIEventListenerSM.Get(mButton[(byte)E_TOGGLE.ET_WAREHOUSE]).onClick = this.OnClick;

    }

	public override void OnDrag(GameObject go, Vector2 delta)
	{
		switch(go.name)
		{
			case "Model":
				if(mUIModel != null)
				{
					// Horizontal drags on the Model object turn the preview by the negated x
					// delta.
					mUIModel.Rotate(-delta.x);
				}
				break;
		}

		base.OnDrag(go, delta);
	}

	public override void Reset()
	{
        // Rebuilds the whole view: clears both selections, shows the current tab again, redraws
        // the slots, rebuilds the model and closes any detail popups. It runs on opening and
        // whenever RequstItemList reports all data cached after an answer.
        mSelectItem = mSelectEQItem = null;
		SetActionInventory(mToggle);
		EQItemReset();
        CreatePlayerObject();
		CloseDetailUI();
	}

    void RecvItemEquip()
	{
        //교체된 아이템
        InventoryItem item = null;

		//key not found error fix
		if(NetDataManager.Instance.item.ContainsKey((byte)ItemType.EQUIP) == false)
        {
			InventoryItemList list = new InventoryItemList();
			list.type = (byte)ItemType.EQUIP;

			NetDataManager.Instance.item.Add((byte)ItemType.EQUIP, list);
		}
        else
        {
			for (int i = 0; i < NetDataManager.Instance.item[(byte)ItemType.EQUIP].items.Count; ++i)
			{
				int itemCode = NetDataManager.Instance.item[(byte)ItemType.EQUIP].items[i].code;
	
                if( itemCode == 0 ) continue;

                Item itemData = gamemanager.Instance.itemlist[itemCode];
                
				//poinnt 아이템은 장비창에 add하지 않는다
				if(itemData.type == Item.ItemType.Etc)
                {
					continue;
                }
                else
                {
                    int EQtype = (int)itemData.partstype;

                    if (EQtype == mSelectItem.EqPos)
                    {
                        item = NetDataManager.Instance.item[(byte)ItemType.EQUIP].items[i];                        
                        NetDataManager.Instance.item[(byte)ItemType.EQUIP].items.RemoveAt(i);
                    }
                }

			}
		}

		// The selected item leaves the house list by id and joins the equip list, and the
		// displaced entry, if any, goes back into the house list.
		for (int i = 0; i < NetDataManager.Instance.item[(byte)ItemType.HOUSE].items.Count; ++i)
        {
			long id= NetDataManager.Instance.item[(byte)ItemType.HOUSE].items[i].id;

			if(id == mSelectItem.id)
            {
				NetDataManager.Instance.item[(byte)ItemType.HOUSE].items.RemoveAt(i);
            }
        }

        NetDataManager.Instance.item[(byte)ItemType.EQUIP].items.Add(mSelectItem);

        if (item != null)
        {
            NetDataManager.Instance.item[(byte)ItemType.HOUSE].items.Add(item);
        }

        // The visible list is rebuilt and the slot cache updated before the tutorial step is
        // reported.
        mcurrentInventory.Reset();
        ResetEQ(mSelectItem.EqPos, mSelectItem.code);


        //-------------------------------
        // 튜토리얼 조건분기
        //-------------------------------
        if ((TutorialManager.Instance.bTutorialMode) && (TutorialManager.Instance.Step == 2))
        {
            TutorialManager.Instance.SendFINISHED_thisState();            
        }        
	}

	void ResetEQ(int parts, int itemCode)
	{
        //-------------------------------------------
        // 튜토리얼 강제 하드코딩 
        //-------------------------------------------
        if ((TutorialManager.Instance.bTutorialMode) && (TutorialManager.Instance.Step == 2))
        {
            // In tutorial step 2 the guardian gets fixed codes for both weapon parts, other jobs
            // get the given code in the slot, and the slots are redrawn at once without a server
            // round trip.
            if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_GUARDIAN)
            {
                NetDataManager.Instance.SetEQCode((byte)PartsType.EQUIP_LEFTWEAPON, 117000);
                NetDataManager.Instance.SetEQCode((byte)PartsType.EQUIP_RIGHTWEAPON, 118000);
            }
            else
            {
                NetDataManager.Instance.SetEQCode(parts, itemCode);
            }

            EQItemReset();
        }
        else
        {
            // Outside the tutorial, a part under 8 only updates the cached code, while a larger
            // one redraws directly. The status request that follows comes back through
            // OnRecivePacket to RequstItemList and Reset, which then redraws the slots and the
            // model.
            if (parts < 8)
            {
                NetDataManager.Instance.SetEQCode(parts, itemCode);
            }
            else
            {
                EQItemReset();
            }
            NetDataManager.Instance.characterStatusID = NetDataManager.Instance.playCharacter.CharacterIDX;
            PacketCharacterStatusReq packet = new PacketCharacterStatusReq();
            packet.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            Networker.Instance.mIOCPClient.send(packet);
        }	
	}

	void RecvItemUnEquip()
	{
        // Applies a confirmed unequip: equip entries whose part type equals the chosen item's
        // EqPos are removed, and the match goes back to the house list.
        InventoryItem item = null;

        //key not found error fix
        if (NetDataManager.Instance.item.ContainsKey((byte)ItemType.EQUIP) == false)
        {
            InventoryItemList list = new InventoryItemList();
            list.type = (byte)ItemType.EQUIP;

            NetDataManager.Instance.item.Add((byte)ItemType.EQUIP, list);
        }
        else
        {
            for (int i = 0; i < NetDataManager.Instance.item[(byte)ItemType.EQUIP].items.Count; ++i)
            {
                int itemCode = NetDataManager.Instance.item[(byte)ItemType.EQUIP].items[i].code;

                if (itemCode == 0)
                    continue;

                Item itemData = gamemanager.Instance.itemlist[itemCode];

                int EQtype = (int)itemData.partstype;

                if (EQtype == mSelectEQItem.EqPos)
                {
                    item = NetDataManager.Instance.item[(byte)ItemType.EQUIP].items[i];
                    NetDataManager.Instance.item[(byte)ItemType.EQUIP].items.RemoveAt(i);
                }

            }
        }
		
		// If no equip entry matched, item is still null and nothing is added to the house list.
		if (item != null)
			NetDataManager.Instance.item[(byte)ItemType.HOUSE].items.Add(item);
		// Clears the slot by giving it code 0.
		ResetEQ(mSelectEQItem.EqPos, 0);

	}

	public override void OnRecivePacket(int packet)
	{
		// List and status answers continue the loading chain started in Open, and the view is
		// rebuilt once everything is cached.
		if (PacketInventoryItemListAns.getid() == packet || PacketCharacterStatusAns.getid() == packet )
		{
			if (RequstItemList())
			{
				Reset();
			}			
		}
		else if (packet == PacketItemMoveAns.getid())
		{
			// The two move answers are told apart only by mRequestAction.
			switch (mRequestAction)
			{
				case EquipUI.Action.Equip:
					RecvItemEquip();
					break;
				case EquipUI.Action.UnEquip:
					RecvItemUnEquip();
					break;
			}
		}
        else if (PacketItemGradeDelAns.getid() == packet)     //일괄판매
        {
            // After a grade delete the house list is requested again; its answer then redraws
            // through the first branch.
            PacketInventoryItemListReq req = new PacketInventoryItemListReq();
            req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            req.type = (byte)ItemType.HOUSE;
            Networker.Instance.mIOCPClient.send(req);
            mcurrentInventory.Reset();
                
        }
		else if (packet == PacketInventoryItemRemoveAns.getid())
        {
            // On the equipment tab, one is taken off the house entry matching the selection, or
            // the entry is removed at a count of 1 or less.
            if (mToggle == E_TOGGLE.ET_INVEN)
            {
                List<InventoryItem> tempItem = NetDataManager.Instance.item[(int)ItemType.HOUSE].items;
                for (int count = 0; count < tempItem.Count; ++count)
                {
                    if (mSelectItem.id == tempItem[count].id)
                    {
                        if (NetDataManager.Instance.item[(int)ItemType.HOUSE].items[count].Count <= 1)
                        {
                            NetDataManager.Instance.item[(int)ItemType.HOUSE].items.RemoveAt(count);
                            break;
                        }
                        else
                        {
                            NetDataManager.Instance.item[(int)ItemType.HOUSE].items[count].Count--;
                            break;
                        }                                                 
                    }
                }                

				// During a grade sale the list is not rebuilt yet; the coroutine sends the next
				// remove after a short wait.
				if(!bGradeTrade)
                {
					mcurrentInventory.Reset();
				}
				else
				{
					this.StartCoroutine("WaitGradeTrade");
				}
            }
            else
            {
                // On the other tab the dorman list is updated instead and the sale state is
                // cleared.
                SuccessInventoryItemRemove();
                mSelectItem = null;
                mSaleCount = 0;
                mcurrentInventory.Reset();
            }

        }

        base.OnRecivePacket(packet);
	}

	public override void OnErrorPacket(short id, short errorDetail)
	{
		// A level-too-low error closes both detail popups; every error also goes to the base
		// handler.
		switch ((Networker.ErrorType)errorDetail)
		{
			case Networker.ErrorType.IS_CE_LV_LACK :
				this.CloseDetailUI();
					break;
		}

		base.OnErrorPacket(id, errorDetail);
	}

	bool SendGradeTrade(byte grade, int partstype)
	{
        // Sends the remove for the first house item, in house list order, whose id is still in
        // gt_idList. It makes that item the selection so the answer handler decrements the right
        // entry, and drops the id. Returns false when no listed id remains in the house list.
        List<Net.InventoryItem> EquipItemList = NetDataManager.Instance.item[(int)ItemType.HOUSE].items;

        for (int i = 0; i < EquipItemList.Count;++i )
        {
            for (int j = 0; j < gt_idList.Count;++j)
            {
                if (EquipItemList[i].id == gt_idList[j])
                {
                    mSelectItem = EquipItemList[i];                 
                    Item ItemData = gamemanager.Instance.itemlist[EquipItemList[i].code];
                    gt_name = ItemData.name;

                    PacketInventoryItemRemoveReq trimmingRequest = new PacketInventoryItemRemoveReq();
                    trimmingRequest.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
                    trimmingRequest.DeleteType = 1;
                    trimmingRequest.itemIDX = EquipItemList[i].id;
                    trimmingRequest.ItemPos = 1;
                    trimmingRequest.count = 1;
                    Networker.Instance.mIOCPClient.send(trimmingRequest);

                    gt_idList.RemoveAt(j);

                    Debug.Log("GradeTrade idx : [" + trimmingRequest.itemIDX + "]");
                    

                    return true;
                }
            }
        }
        
		return false;
	}

	IEnumerator WaitGradeTrade()
	{
        // Waits 0.3 seconds, then sends the next remove. When none is left it clears the flag,
        // rebuilds the list and closes the progress popup.
        yield return new WaitForSeconds(0.3f);

        if (!SendGradeTrade(gt_grade,gt_partstype))
        {
            bGradeTrade = false;
            mcurrentInventory.Reset();

            if( m_DelayPopup != null )
            {
                BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(m_DelayPopup.name);
            }

            m_DelayPopup = null;
        }
        else
        {
            // Progress counts removes sent over the total: a total of 5 with 3 ids left reads
            // [2/5].
            string msg = "[" + (gt_listTotalCount - gt_idList.Count) + "/" + gt_listTotalCount + "] ";			

            if(m_DelayPopup != null)
            {												
				m_DelayPopup.transform.FindChild("LabelPanel/Text").GetComponent<UILabel>().text = msg + gt_name + BiLocalization.Get(100245);
				// The progress popup is reused, and its delay is set high so it stays up until the
				// chain ends and closes it.
				m_DelayPopup.GetComponent<DelayPopupUI>().delay = 99999;				
            }
            else
            {
				m_DelayPopup = BiSingleton<UIMgr>.Instance.OpenDelayPopup( msg + gt_name + BiLocalization.Get(100245),99999,false);
            }
        }
	}

    void SuccessInventoryItemRemove()
    {
        // Updates the dorman list after a remove. An entry with a count of 1 or less is removed.
        // Otherwise mSaleCount is subtracted, or 1 when it is 0, so 10 with a sale of 3 leaves 7,
        // and an entry reaching 0 or less is removed.
        List<InventoryItem> tempItem = NetDataManager.Instance.item[(int)ItemType.DORMAN].items;
        for (int count = 0; count < tempItem.Count; ++count)
        {
            if (mSelectItem.id == tempItem[count].id)
            {
                if (NetDataManager.Instance.item[(int)ItemType.DORMAN].items[count].Count <= 1)
                {
                    NetDataManager.Instance.item[(int)ItemType.DORMAN].items.RemoveAt(count);
                    break;
                }
                else
                {
                    NetDataManager.Instance.item[(int)ItemType.DORMAN].items[count].Count -= (mSaleCount > 0) ? mSaleCount : (short)1;

                    if( NetDataManager.Instance.item[(int)ItemType.DORMAN].items[count].Count <= 0 )
                    {
                        NetDataManager.Instance.item[(int)ItemType.DORMAN].items.RemoveAt( count );
                    }
                    break;
                }
            }
        }

    }
}
