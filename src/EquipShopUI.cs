/*
 * Runs the equipment shop popup, which shows the player's inventory (Itembox2) beside a type-2
 * sale list (Itembox1). Opening the popup requests any missing inventory or shop data one packet
 * at a time, and the view refreshes only when both are cached. Selling sends a one-unit remove
 * request. For items of grade 1 to 3 the player can instead choose a bulk "grade trade", which
 * removes the chosen item and then every other item of equal or lower grade. Each answer packet
 * starts a short coroutine that sends the next removal, while a progress popup counts up.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

class EquipShopUI : GamePopupUI {

	/// <summary>
	/// Optional event icon under Title/Event; it stays null when that child is absent, and later
	/// code checks for that.
	/// </summary>
	private Transform ServerEventEquipShopIcon;
    
    private ItemInventory mItemInventory;
    private JipsySaleItemInventory mShopInventory;

    /// <summary>
    /// The sale-list entry last chosen in the shop inventory.
    /// </summary>
    private Net.JipsySaleList mSelectShopItem;
    /// <summary>
    /// Inventory item that the sell and remove callbacks act on. It is cleared after each remove
    /// answer, and SendGradeTrade sets it again before each bulk removal.
    /// </summary>
    private Net.InventoryItem mSelectItem;

    /// <summary>
    /// Grade-trade state, set together in Submit_GradeTrade: the flag routes remove answers into
    /// WaitGradeTrade, and gt_idList holds the item ids still to remove.
    /// </summary>
    bool bGradeTrade = false;
    byte gt_grade;
    int gt_partstype;
    List<long> gt_idList = new List<long>();
    string gt_name;
    /// <summary>
    /// Progress popup for a running grade trade; it is closed when the chain ends or when the shop
    /// reopens.
    /// </summary>
    UIContainer m_DelayPopup = null;
    /// <summary>
    /// Count of items in a grade trade, including the first selected item, used as the progress
    /// denominator.
    /// </summary>
    int gt_listTotalCount;

    public override void Init() 
    {
		if(transform.FindChild("Title/Event") != null)
		{
			ServerEventEquipShopIcon = transform.FindChild("Title/Event");
		}

		// Event state is checked once here and again on each GAME_LiveEventInfo event.
		LiveEventInfo();

        InitInventory();
        SetBtn();

        base.Init();
    }

    public override void Open()
    {
        // Dropping the cached type-2 sale list makes RequstItemList ask the server for a fresh
        // list on every open.
        NetDataManager.Instance.jipsySaleList.Remove( 2 );
        // Cancels any grade-trade chain left from an earlier session. The stop uses the string
        // name because the coroutine is started by name.
        StopCoroutine("WaitGradeTrade");
        bGradeTrade = false;
        gt_idList.Clear();
        if (m_DelayPopup != null)
            BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(m_DelayPopup.name);
        m_DelayPopup = null;

        // When data is missing, the view is reset later from OnRecivePacket, once the answers
        // arrive.
        if(RequstItemList())
        {
            Reset();
        }

        base.Open();
    }

    public override void Reset()
    {
        // Job sorting is switched on before each reset so that the list is sorted when it is
        // rebuilt.
        mItemInventory.JobSort = true;
        mItemInventory.Reset();
        mShopInventory.Reset();
    }

    public override void OnTranslation()
    {
        // The title label is optional, while the other labels are looked up without a null check.
        if(transform.FindChild("Title/Label") != null)
        {
            transform.FindChild("Title/Label").GetComponent<UILabel>().text = BiLocalization.Get(100854);
        }
        transform.FindChild("Asset/Dialbox/Label").GetComponent<UILabel>().text = BiLocalization.Get(100889);
        transform.FindChild("Itembox1/Btn_Fix/Fix").GetComponent<UILabel>().text = BiLocalization.Get(100807);
        transform.FindChild("Itembox2/P_MessageBox/Message").GetComponent<UILabel>().text = BiLocalization.Get(201120);
        transform.FindChild("Itembox3/P_MessageBox/Message").GetComponent<UILabel>().text = BiLocalization.Get(201120);     
    }

    void SetBtn()
    {
        GameObject Asset = transform.FindChild("Asset").gameObject;
        SetChildBtn(Asset);

		GameObject SMGemShopButton = transform.FindChild("Asset/Gem/GemButton").gameObject;
        // Gem and gold buttons go through OnClick, which passes them on to the base popup.
        UIEventListenerSM.Get(SMGemShopButton).onClick = this.OnClick;
        GameObject SMGoldShopButton = transform.FindChild("Asset/Gold/GoldButton").gameObject;
        UIEventListenerSM.Get(SMGoldShopButton).onClick = this.OnClick;
       
    }

    void InitInventory()
    {
        Transform tempTrans = transform.FindChild("Itembox2");
        mItemInventory = tempTrans.gameObject.AddComponent<ItemInventory>();
        mItemInventory.AddItemType(E_INVEN_REG_TYPE.Inven);
        // Only items usable at the character's current level are shown; the level is read once, at
        // init.
        mItemInventory.cullingLV = NetDataManager.Instance.playCharacter.LV;
        mItemInventory.onSelectedItem += SelectUserItem;
        tempTrans = transform.FindChild("Itembox1");
        mShopInventory = tempTrans.gameObject.AddComponent<JipsySaleItemInventory>();
        // Type 2 matches the jipsySaleList key and the market list request type used below.
        mShopInventory.shopType = 2;
        mShopInventory.onSelectedItem += SelectShopItem;
	}

    void SelectUserItem( Net.InventoryItem invenItem )
    {
        // Later callbacks read this field rather than their own item parameter.
        mSelectItem = invenItem;
        ItemDetailUI popup = BiSingleton<UIMgr>.Instance.OpenPopupPopup( "ItemDetailUI" ) as ItemDetailUI;
        popup.mCullLev = NetDataManager.Instance.playCharacter.LV;
        popup.InitItem( invenItem, new ItemDetailUI.ButtonInfo[] { new ItemDetailUI.ButtonInfo(BiLocalization.Get(100240), new ItemDetailUI.onButtonEvent( SaleUserItem ), true) }, string.Empty );
    }

    void SaleUserItem(string buttonName, Net.InventoryItem selectitem)
    {
        Item item = gamemanager.Instance.itemlist[ mSelectItem.code ];
        
        // Grades 1 to 3 get a third button leading to the bulk grade trade, grade 0 gets a plain
        // sale prompt, and any other grade gets a message showing only the price.
        if( item.grade > 0 && item.grade < 4 )
        {
            string strPopup = new StringBuilder().AppendFormat(BiLocalization.Get(100305), item.name, item.price).ToString();
            BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(strPopup, BiLocalization.Get(100996), BiLocalization.Get(201152), new OkPopupUI.OkPopUpClickOn(GradeSaleOkCancleButton));
        }
        else if(item.grade == 0)
        {
            string strPopup = new StringBuilder().AppendFormat(BiLocalization.Get(100243), item.name, item.price).ToString();
            BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(strPopup, BiLocalization.Get(100996), BiLocalization.Get(100839), new OkPopupUI.OkPopUpClickOn(SaleOkCancleButton));
        }
        else
        {
            string strPopup = new StringBuilder().AppendFormat(BiLocalization.Get(100306), item.price).ToString();
            BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(strPopup, BiLocalization.Get(100996), BiLocalization.Get(100839), new OkPopupUI.OkPopUpClickOn(SaleOkCancleButton));
        }
    }

    void SaleOkCancleButton(OkPopupUI.Button button)
    {
        if(button == OkPopupUI.Button.OK)
        {
            Net.PacketInventoryItemRemoveReq req = new Net.PacketInventoryItemRemoveReq();
            req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            // Removes a single unit of the selected item; the local cache is updated only after
            // the server's answer.
            req.DeleteType = 1;
            req.itemIDX = mSelectItem.id;
            req.ItemPos = 1;
            req.count = 1;

            Networker.Instance.mIOCPClient.send(req, false);
        }
    }

    void GradeSaleOkCancleButton(OkPopupUI.Button button)
    {
        if(button == OkPopupUI.Button.OK)
        {
            Net.PacketInventoryItemRemoveReq req = new Net.PacketInventoryItemRemoveReq();
            req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            req.DeleteType = 1;
            req.itemIDX = mSelectItem.id;
            req.ItemPos = 1;
            req.count = 1;

            Networker.Instance.mIOCPClient.send(req, false);
        }
        else if(button == OkPopupUI.Button.Cancle)
        {
            // Choosing the alternate button asks for a second confirmation before a grade trade
            // starts.
            BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(201153), new OkPopupUI.OkPopUpClickOn(Submit_GradeTrade));
        }
    }
    
    void Submit_GradeTrade(OkPopupUI.Button button)
    {
        if(button == OkPopupUI.Button.OK)
        {
            Item item = gamemanager.Instance.itemlist[ mSelectItem.code ];

            bGradeTrade = true;
            gt_grade = (byte)item.grade;
            gt_partstype = (int)item.partstype;
            gt_idList.Clear();
            // Collects every other displayed item whose grade is at or below the selected one.
            // With grade 2 selected, items of grades 0, 1 and 2 qualify.
            for( int i = 0; i < mItemInventory.currentInvenItem.Count; i++ )
            {
                if(mItemInventory.currentInvenItem[i].id != mSelectItem.id)
                {
                    Item itemA = gamemanager.Instance.itemlist[mItemInventory.currentInvenItem[i].code];
                    if((byte)item.grade >= (byte)itemA.grade)
                    {
                        gt_idList.Add(mItemInventory.currentInvenItem[i].id );
                    }
                }
            }

            // The +1 counts the selected item itself, so 4 matches give a total of 5.
            gt_listTotalCount = gt_idList.Count+1;

            // Only the selected item is removed here. Each remaining id is sent after the previous
            // remove answer, through WaitGradeTrade.
            Net.PacketInventoryItemRemoveReq req = new Net.PacketInventoryItemRemoveReq();
            req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            req.DeleteType = 1;
            req.itemIDX = mSelectItem.id;
            req.ItemPos = 1;
            req.count = 1;

            Networker.Instance.mIOCPClient.send(req, false);
        }
    }

    void PurchaseShopItem(string buttonName, Net.InventoryItem item)
    {
        Net.PacketMarketBuyItemReq req = new Net.PacketMarketBuyItemReq();
        // Requests one unit; the answer triggers an inventory reload.
        req.count = 1;

        Networker.Instance.mIOCPClient.send(req, false);
    }

    void SelectShopItem( Net.JipsySaleList saleItem )
    {
        mSelectShopItem = saleItem;
        Item item = gamemanager.Instance.itemlist[saleItem.ItemCode];
        
        // Sold-out entries open no detail popup.
        if( saleItem.SoldOut == 0 )
        {
            SaleDetailUI popup = BiSingleton<UIMgr>.Instance.OpenPopupPopup( "JipsySaleDetailUI" ) as SaleDetailUI;
            popup.mCullLev = NetDataManager.Instance.playCharacter.LV;
            popup.InitItem( saleItem, 2 );
        }
    }

    bool RequstItemList()
    {
        // Checks run in order: inventory type 1, then sale list type 2. Each missing one sends a
        // request and returns false, and the matching answer calls this again. So an open with
        // nothing cached takes two round trips before it returns true.
        if( NetDataManager.Instance.item.ContainsKey(1) == false )
        {
            Net.PacketInventoryItemListReq req = new Net.PacketInventoryItemListReq();
            req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            req.type = 1;   // item type

            Networker.Instance.mIOCPClient.send(req, false);

            return false;
        }

        if( NetDataManager.Instance.jipsySaleList.ContainsKey( 2 ) == false )
        {
            Net.PacketJipsyMarketListReq req = new Net.PacketJipsyMarketListReq();
            req.Type = 2;

            Networker.Instance.mIOCPClient.send(req, false);

            return false;
        }

        return true;
    }

    void SuccessInventoryItemRemove()
    {
        List<Net.InventoryItem> items = NetDataManager.Instance.item[1].items;

        // Mirrors the server's removal in the local cache: a stack loses one unit, a single item
        // is removed from the list, and only the first matching id is changed.
        for( int i = 0; i < items.Count; ++i )
        {
            if( mSelectItem.id == items[i].id )
            {
                if(NetDataManager.Instance.item[1].items[i].Count <= 1)
                {
                    NetDataManager.Instance.item[1].items.RemoveAt( i );
                }
                else
                {
                    NetDataManager.Instance.item[1].items[i].Count--;
                }
                
                break;
            }
        }
    }

    public override void OnClick (GameObject go) {
        base.OnClick(go);
    }

    public override void OnRecvEvent(string eventName, object param, object param2)
    {
        switch(eventName)
        {
            case "GAME_LiveEventInfo":
                LiveEventInfo();
                break;
        }
        base.OnRecvEvent(eventName,param,param2);
    }

	private void LiveEventInfo()
	{
		// Whenever event data exists, the icon is hidden.
		if( NetDataManager.Instance.EventChk != null )
		{
            Net.EventList[] EventList = NetDataManager.Instance.EventChk.eventList;
            if (ServerEventEquipShopIcon != null)
            {
                ServerEventEquipShopIcon.gameObject.SetActive(false);
            }
        }
	}

    public override void OnRecivePacket(int packet)
    {
        if (Net.PacketInventoryItemListAns.getid() == packet)
        {
            if (RequstItemList())
            {
                Reset();
            }
        }
        else if (Net.PacketJipsyMarketListAns.getid() == packet)
        {
            if (RequstItemList())
            {
                Reset();
            }
        }

        else if (Net.PacketMarketBuyItemAns.getid() == packet)
        {
            // After a purchase the inventory list is requested again, and the view is reset at
            // once with the cached data.
            Net.PacketInventoryItemListReq req = new Net.PacketInventoryItemListReq();
            req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            req.type = 1;   // item type
            Networker.Instance.mIOCPClient.send(req, false);


            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100308), null);
            mItemInventory.Reset();
        }
        else if (Net.PacketItemGradeDelAns.getid() == packet)
        {
            Net.PacketInventoryItemListReq req = new Net.PacketInventoryItemListReq();
            req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            req.type = 1;   // item type
            Networker.Instance.mIOCPClient.send(req, false);
            mItemInventory.Reset();
        }
        else if (Net.PacketInventoryItemRemoveAns.getid() == packet)
        {
            SuccessInventoryItemRemove();
            // During a grade trade the view reset is put off until the chain ends in
            // WaitGradeTrade.
            if(!bGradeTrade)
            {
                mItemInventory.Reset();
            }
            else
            {
                StartCoroutine("WaitGradeTrade");
            }
            mSelectItem = null;
        }

        base.OnRecivePacket(packet);
    }

    bool SendGradeTrade(byte grade, int partstype)
    {
        // Walks the cached inventory and sends a removal for the first item whose id is still in
        // gt_idList, then takes that id off the list. Ids no longer in the cache stay in the list.
        // Returns false when nothing matches, which ends the chain.
        List<Net.InventoryItem> items = NetDataManager.Instance.item[1].items;

        for (int i = 0; i < items.Count; ++i)
        {
            for(int j = 0; j < gt_idList.Count; j++)
            {
                if (items[i].id == gt_idList[j])
                {
                    mSelectItem = items[i];
                    Item item = gamemanager.Instance.itemlist[items[i].code];
                    gt_name = item.name;

                    Net.PacketInventoryItemRemoveReq req = new Net.PacketInventoryItemRemoveReq();
                    req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
                    req.DeleteType = 1;
                    req.itemIDX = items[i].id;
                    req.ItemPos = 1;
                    req.count = 1;

                    Networker.Instance.mIOCPClient.send(req, false);
                    gt_idList.RemoveAt(j);
                    return true;
                }
            }
        }

        return false;
    }
    IEnumerator WaitGradeTrade()
    {
        // The short wait spaces out successive remove requests.
        yield return new WaitForSeconds(0.3f);
        
        bool bFlag = SendGradeTrade(gt_grade, gt_partstype);
        if (!bFlag)
        {
            // The chain has ended, so the flag is cleared, the inventory view rebuilt and the
            // progress popup closed.
            bGradeTrade = false;
            mItemInventory.Reset();

            if (m_DelayPopup != null)
                BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(m_DelayPopup.name);
            m_DelayPopup = null;
        }
        else
        {
            // Shows the number of the item just sent. With a total of 5 and 3 ids left after this
            // send, it reads "[2/5] ".
            string strCount = "[" + (gt_listTotalCount - gt_idList.Count) + "/" + gt_listTotalCount + "] ";
            string strpopup = new StringBuilder().AppendFormat("{0}{1}{2}", strCount, gt_name, BiLocalization.Get(100245)).ToString();
            if(m_DelayPopup != null)
            {
                m_DelayPopup.transform.FindChild("LabelPanel/Text").GetComponent<UILabel>().text = strpopup;
                // The long delay keeps the popup up until the chain ends and closes it.
                m_DelayPopup.GetComponent<DelayPopupUI>().delay = 99999f;
            }
            else
                m_DelayPopup = BiSingleton<UIMgr>.Instance.OpenDelayPopup(strpopup, 99999f, false);
        }
    }

}
