/*
 * Shows a shop's sale list, chosen by shopType from NetDataManager's sale lists, spread across
 * pages of slots. The player can page through it and request a refresh. Reset copies the sale
 * entries and builds display entries from item data for shop types 2 and 3, or from pet data for
 * type 1. It then computes the page count and draws the current page. UpdateSaleSlot fills each
 * slot on the page from the display list and hands the slot to UpdateEquipShop or
 * UpdatePartnerShop for price, grade and sold-out parts; it also updates the next-refresh time
 * label and moves the page indicator. The arrow buttons change curPage, the refresh button asks
 * for confirmation, and RefreshMsg sends the refresh request.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using Net;

public class JipsySaleItemInventory : BaseInventory
{
    public delegate void delegateOnSelectItem(JipsySaleList item);
    public delegateOnSelectItem onSelectedItem;

	/// <summary>
	/// Used instead of onSelectedItem when the shop type is 1.
	/// </summary>
	public delegate void delegateOnSelectPartner(JipsySaleList item);
	public delegateOnSelectPartner onSelectedPartner;

    /// <summary>
    /// Kept in the same order as the display list, so a display position also indexes the sale
    /// entry.
    /// </summary>
    private List<JipsySaleList> mInventoryItem = new List<JipsySaleList>();

    /// <summary>
    /// A single sort text; every entry is filed under it.
    /// </summary>
    List<string> mSortTexts = new List<string>() { BiLocalization.Get(100343) };

    /// <summary>
    /// 1 selects pet data, and 2 and 3 select item data. Set it through shopType before Reset.
    /// </summary>
    private int mShopType = 1;
    /// <summary>
    /// maxPage and curPage are 1-based, and the arrow buttons keep curPage within 1 to maxPage.
    /// </summary>
    private int maxPage = 1;
    private int curPage = 1;

    /// <summary>
    /// These paths are relative to each slot object in tj. A missing child is skipped wherever it
    /// is looked up.
    /// </summary>
    private string strItemIcon = "Item1/Texture";
    private string strItemName = "Item1/Lab_Top/Name";
    private string strItemLevel = "Item1/Lab_Top/Level";
    private string strItemGrade = "Item1/Grade";
    private string strItemMedal = "Medal";
    private string strItemPrice = "Price";

    public int shopType
    {
        set { mShopType = value; }
    }

    protected override void Init()
    {
        mLock = false;

        base.Init();

        maxPage = 1;
        curPage = 1;

        // Each button is wired only when its child exists, so layouts without page arrows or a
        // refresh button still work.
        if(transform.FindChild("Btn_Fix") != null)
		    UIEventListenerSM.Get(transform.FindChild("Btn_Fix").gameObject).onClick = OnClick;

        if (transform.FindChild("Page Indicator/Btn_Left") != null)
        {
            UIEventListenerSM.Get(transform.FindChild("Page Indicator/Btn_Left").gameObject).onClick = OnClick;
        }

        if (transform.FindChild("Page Indicator/Btn_Right") != null)
        {
            UIEventListenerSM.Get(transform.FindChild("Page Indicator/Btn_Right").gameObject).onClick = OnClick;
        }
    
        // Draws page 1 from whatever the display list holds at this point.
        UpdateSaleSlot();

    }

    public override void Reset()
    {

        // With no list for this shop type, the method returns before base.Reset and leaves the
        // previous entries and pages as they were.
        if (NetDataManager.Instance.jipsySaleList.ContainsKey(mShopType) == false)
            return;

        base.Reset();
        mInventoryItem.Clear();

        JipsySaleItemList saleListData = NetDataManager.Instance.jipsySaleList[mShopType];

        for (int i = 0; i < saleListData.items.Count; ++i)
        {
            mInventoryItem.Add(saleListData.items[i]);
        }

        for (int i = 0; i < mInventoryItem.Count; ++i)
        {
            InventoryItem invItem = new InventoryItem();

            // -1 marks an entry whose item or pet data was not found. It is still added so
            // positions stay aligned, and UpdateSaleSlot skips its slot.
            invItem.index = -1;

            // Any shop type other than 1, 2 or 3 leaves every entry at -1.
            if (mShopType == 2 || mShopType == 3)
            {
                if (gamemanager.Instance.itemlist.ContainsKey(mInventoryItem[i].ItemCode))
                {
                    Item item = gamemanager.Instance.itemlist[mInventoryItem[i].ItemCode];

                    invItem.index = i;
                    invItem.textureName = item.iconfilename;
                    invItem.itemName = item.name;
                    invItem.itemLevel = string.Empty;
                    invItem.equip = string.Empty;
                    invItem.backGround = string.Empty;
                }
            }
            else if (mShopType == 1)
            {
                PetData petdata = DataLoader.m_PetDataList.GetData(mInventoryItem[i].ItemCode);

                if (petdata != null)
                {
                    invItem.index = i;
                    invItem.textureName = petdata.iconFileName;
                    invItem.itemName = petdata.Name;
                    invItem.itemLevel = string.Empty;
                    invItem.equip = string.Empty;
                    invItem.backGround = string.Empty;
                }
            }
            AddItem(mSortTexts[0], invItem);
        }

        if (mInventoryItem.Count > 0)
        {
            // Ceiling division by 12: 25 entries give 2 + 1 = 3 pages, and 24 give exactly 2.
            maxPage = (mInventoryItem.Count / 12) + (mInventoryItem.Count % 12 > 0 ? 1 : 0);
        }
        else maxPage = 1;
        
        // Every reload returns to the first page.
        curPage = 1;
        
        UpdateSaleSlot();
    }

    protected override int SelectedItem(GameObject inventorySlot)
    {
        int index = base.SelectedItem(inventorySlot);

		// Type 1 goes to onSelectedPartner and every other type to onSelectedItem. Each call
		// happens only when its listener is set.
		if (index >= 0 && index < mInventoryItem.Count)
		{
			if (mShopType == 1)
			{
				if (onSelectedPartner != null)
					onSelectedPartner(mInventoryItem[index]);
			}
			else
			{
				if (onSelectedItem != null)
					onSelectedItem(mInventoryItem[index]);
			}
		}

        return index;
    }

    public override void OnClick(GameObject go)
    {
        // Arrow clicks return without calling base.OnClick, and they do nothing at the first or
        // last page.
        if(go.name == "Btn_Left")
        {
            if (curPage > 1)
            {
                --curPage;
                UpdateSaleSlot();
            }

            return;
        }
        else if (go.name == "Btn_Right")
        {
            if (curPage < maxPage)
            {
                ++curPage;
                UpdateSaleSlot();
            }

            return;
        }


        if(go.name == "Btn_Fix")
        {
            // Below 15 refreshes, a confirmation popup shows the cost and count and the method
            // returns. At 15 or more, an OK popup states the limit and the click falls through to
            // base.OnClick.
            int nRefreshCount = NetDataManager.Instance.jipsyRefreshCount;

            if (nRefreshCount < 15)
            {
                int needCubic = gamemanager.Instance.GetRefreshNeedCubic();
                // The format string receives the cubic cost first and the current refresh count
                // second.
                string txt = new StringBuilder().AppendFormat(BiLocalization.Get(100367), needCubic, nRefreshCount).ToString();

                BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(txt, RefreshMsg);
                return;
            }
            else
            {
                string txt = new StringBuilder().AppendFormat(BiLocalization.Get(100368), 15).ToString();
                BiSingleton<UIMgr>.Instance.OpenOKPopup(txt);
            }
        }

        base.OnClick(go);
    }

    void RefreshMsg(OkPopupUI.Button button)
    {
        // Any button other than OK does nothing.
        if (button == OkPopupUI.Button.OK)
        {
			if(mShopType == 1)
			{
				// 없어진 기능
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201139));
				return;
			}

            PacketJipsyMarketRefreshReq packet = new PacketJipsyMarketRefreshReq();

            packet.Type = (byte)mShopType;
            // The cost is read again at confirmation time rather than reused from the popup text.
            packet.CostCubic = gamemanager.Instance.GetRefreshNeedCubic();

            // The sale list itself is not changed anywhere in this class after sending.
            Networker.Instance.mIOCPClient.send(packet, false);

            // 충전 완료 메세지에 출력할 상점타입 임시 저장...;
            NetDataManager.Instance.jipsyRefreshShopType = mShopType;
        }
    }

    /// <summary>
    /// Moves the highlight to the dot of the current page. With one dot or none, or no dot for
    /// curPage, it stays put.
    /// </summary>
    void UpdatePage()
    {
        Transform tf = transform.FindChild("Page Indicator/GameObject/Light");

        if (tf != null && mDotObjList.Count > 1)
        {
            if (mDotObjList.Count > (curPage - 1))
                tf.position = mDotObjList[curPage - 1].transform.position;
        }
    }


    /// <summary>
    /// tj holds the slot objects and its count is the page size. Slot i shows display entry i +
    /// (curPage - 1) * tj.Count; with 12 slots, slot 0 on page 2 shows entry 12.
    /// </summary>
    void UpdateSaleSlot()
    {
        int nIndex = 0;
            
        // Rebuilt on every draw, so it holds only the slots showing an entry on the current page.
        mCurrentShowList.Clear();

        List<InventoryItem> list = GetItemList(mSortTexts[0]);

        for (int i = 0; i < tj.Count; ++i)
        {
            nIndex = i + ((curPage - 1) * tj.Count);

            // Slots past the end of the list are blanked, and their Sold, Gold and Gem children
            // are hidden.
            if (nIndex >= list.Count)
            {
                GameObject main = tj[i];
                if (main.transform.FindChild(strItemIcon) != null)
                {
                    main.transform.FindChild(strItemIcon).GetComponent<UITexture>().mainTexture = null;
                }

                if(main.transform.FindChild(strItemName) != null )
                {
                    main.transform.FindChild(strItemName).GetComponent<UILabel>().text = string.Empty;
                }

                if (main.transform.FindChild(strItemLevel) != null)
                {
                    main.transform.FindChild(strItemLevel).GetComponent<UILabel>().text = string.Empty;
                }

                if (main.transform.FindChild(strItemGrade) != null)
                {
                    main.transform.FindChild(strItemGrade).GetComponent<UISprite>().spriteName = string.Empty;
                }

                if (main.transform.FindChild(strItemMedal) != null)
                {
                    main.transform.FindChild(strItemMedal).GetComponent<UISprite>().spriteName = string.Empty;
                }

                if (main.transform.FindChild(strItemPrice) != null)
                {
                    main.transform.FindChild(strItemPrice).GetComponent<UILabel>().text = string.Empty;
                }

                foreach (string childName in new string[] { "Sold", "Gold", "Gem" })
                {
                    if (main.transform.FindChild(childName) != null)
                    {
                        main.transform.FindChild(childName).gameObject.SetActive(false);
                    }
                }

                continue;
            }

            // An entry without data leaves its slot untouched and is not added to
            // mCurrentShowList.
            if (list[nIndex].index == -1)
                continue;

            GameObject itemObj = tj[i];

            UITexture tex = null;
            if (itemObj.transform.FindChild(strItemIcon) != null)
            {
                tex = itemObj.transform.FindChild(strItemIcon).GetComponent<UITexture>();
            }

            UILabel item_name = null;
            if (itemObj.transform.FindChild(strItemName) != null)
            {
                item_name = itemObj.transform.FindChild(strItemName).GetComponent<UILabel>();
            }

            UILabel item_lvl = null;
            if (itemObj.transform.FindChild(strItemLevel) != null)
            {
                item_lvl = itemObj.transform.FindChild(strItemLevel).GetComponent<UILabel>();
            }

            // Cleared first so a slot reused from another page does not keep old values when a
            // lookup below fails.
            if (tex != null)
            {
                tex.mainTexture = null;
            }

            if (item_name != null)
            {
                item_name.text = string.Empty;
            }

            if (item_lvl != null)
            {
                item_lvl.text = string.Empty;
            }

            if (nIndex < mInventoryItem.Count)
            {
                if (tex != null)
                {
                    tex.mainTexture = LoadTexture("Icon/" + list[nIndex].textureName);
                    
                     // Falls back to the default icon when the named icon does not load.
                     if (tex.mainTexture == null)
                     {
                         tex.mainTexture = LoadTexture("Icon/" + mDefaultIconName);
                     }

                }

                if (item_name != null)
                {
                    string name = string.Empty;

                    name = list[nIndex].itemName;

                    // Names longer than six characters are cut to six plus "..", so "ABCDEFGH"
                    // becomes "ABCDEF..".
                    if (name.Length > 6)
                    {
                        string subName = name.Substring(0, 6) + "..";
                        item_name.text = subName;
                    }
                    else
                    {
                        item_name.text = name;
                    }
                }

                if (item_lvl != null)
                {
                    item_lvl.text = string.Empty;

                    Item item = null;
                    // Uses TryGetValue, so a code missing from the item list, such as a pet code,
                    // leaves the level label empty.
                    gamemanager.Instance.itemlist.TryGetValue(mInventoryItem[nIndex].ItemCode, out item);

                    if (item != null)
                    {
                        // Equipment shows its required level, green when the character's level
                        // reaches it and red otherwise. Other items show the sale quantity, for
                        // example "x3".
                        if (item.type == (int)Item.ItemType.Equi)
                        {
                            item_lvl.text = item.limitlevel.ToString();

                            if (NetDataManager.Instance.playCharacter.LV >= item.limitlevel)
                            {
                                item_lvl.color = Color.green;
                            }
                            else
                            {
                                item_lvl.color = Color.red;
                            }
                        }
                        else
                        {
                            item_lvl.text = "x" + mInventoryItem[nIndex].ItemEA.ToString();
                        }


                    }
                }

                // Pairs the slot with its display entry for the current page only.
                mCurrentShowList.Add(itemObj, list[nIndex]);
            }

            // 장비점이랑 파츠샵 UI가 특정 컴포넌트만 다르다
            if (mShopType == 2 || mShopType == 3)
            {
                UpdateEquipShop(itemObj, nIndex);
            }
            else if (mShopType == 1)
            {
                UpdatePartnerShop(itemObj, nIndex);
            }

        }


        // Uses the device's local hour to name the next refresh time. Before 9 or from 21 gives
        // 09:00, 9 to 12 gives 13:00, 13 to 16 gives 17:00 and 17 to 20 gives 21:00; for example,
        // 14:30 shows 17:00.
        int nowHour = System.DateTime.Now.Hour;
        string strHour = string.Empty;

        if (nowHour <  9 || nowHour >= 21 )
        {
            strHour = " 09:00";
        }
        else if ( nowHour < 13 )
        {
            strHour = " 13:00";
        }
        else if (nowHour < 17)
        {
            strHour = " 17:00";
        }
        else if (nowHour < 21)
        {
            strHour = " 21:00";
        }

        // Looked up without a null check, so the layout must contain Change_Count/Time.
        transform.FindChild("Change_Count/Time").GetComponent<UILabel>().text = BiLocalization.Get(100806) + strHour;
            
        UpdatePage();
    }

    /// <summary>
    /// A sold-out entry hides both currency icons and shows Sold. Otherwise BuyType 1 shows Gold
    /// and any other value shows Gem, and the matching label is used for the price. The grade
    /// sprite comes from the item's grade.
    /// </summary>
    void UpdateEquipShop(GameObject itemObj, int index)
    {
        string strGoldName = "Gold";
        string strGemName = "Gem";
        string strGoldCnt = "Gold/Label";
        string strGemCnt = "Gem/Label";
        string strSoldName = "Sold";

        // 장비점에 있는 요소들...
			
        // Bg_Grade1~5
        UISprite itemGrade = null;
        if (itemObj.transform.FindChild(strItemGrade) != null)
        {
            itemGrade = itemObj.transform.FindChild(strItemGrade).GetComponent<UISprite>();
        }

        // 매진 여부
        UISprite sold = null;
        if (itemObj.transform.FindChild(strSoldName) != null)
        {
            sold = itemObj.transform.FindChild(strSoldName).GetComponent<UISprite>();
        }		

        UISprite price_Icon = null;
        // Stays null when the entry is sold out, so no price is written for it.
        UILabel priceLbl = null;

        // 매진상태면 모두다 비활성
        if (mInventoryItem[index].SoldOut == 1)
        {
            if (itemObj.transform.FindChild(strGoldName) != null)
            {
                itemObj.transform.FindChild(strGoldName).gameObject.SetActive(false);
            }

            if (itemObj.transform.FindChild(strGemName) != null)
            {
                itemObj.transform.FindChild(strGemName).gameObject.SetActive(false);
            }

            if (itemObj.transform.FindChild(strGoldCnt) != null)
            {
                itemObj.transform.FindChild(strGoldCnt).GetComponent<UILabel>().text = string.Empty;
            }

            if (itemObj.transform.FindChild(strGemCnt) != null)
            {
                itemObj.transform.FindChild(strGemCnt).GetComponent<UILabel>().text = string.Empty;
            }

            if (sold != null)
            {
                sold.gameObject.SetActive(true);
            }
        }
        else
        {
            if (mInventoryItem[index].BuyType == 1)
            {
                if (itemObj.transform.FindChild(strGoldName) != null)
                {
                    price_Icon = itemObj.transform.FindChild(strGoldName).GetComponent<UISprite>();
                    itemObj.transform.FindChild(strGoldName).gameObject.SetActive(true);
                }

                if (itemObj.transform.FindChild(strGemName) != null)
                {
                    itemObj.transform.FindChild(strGemName).gameObject.SetActive(false);
                }

                if (itemObj.transform.FindChild(strGoldCnt) != null)
                {
                    priceLbl = itemObj.transform.FindChild(strGoldCnt).GetComponent<UILabel>();
                }
            }
            else
            {
                if (itemObj.transform.FindChild(strGemName) != null)
                {
                    price_Icon = itemObj.transform.FindChild(strGemName).GetComponent<UISprite>();
                    itemObj.transform.FindChild(strGemName).gameObject.SetActive(true);
                }

                if (itemObj.transform.FindChild(strGoldName) != null)
                {
                    itemObj.transform.FindChild(strGoldName).gameObject.SetActive(false);
                }

                if (itemObj.transform.FindChild(strGemCnt) != null)
                {
                    priceLbl = itemObj.transform.FindChild(strGemCnt).GetComponent<UILabel>();
                }
            }

            //매진 비활성
            if (sold != null)
            {
                sold.gameObject.SetActive(false);
            }

        }

        // Grade and price are reset before being set, so a lookup that finds nothing leaves them
        // blank.
        if (itemGrade != null)
        {
            itemGrade.spriteName = string.Empty;
        }

        if (priceLbl != null)
        {
            priceLbl.text = string.Empty;
        }

        if (index < mInventoryItem.Count)
        {
            if (itemGrade != null)
            {
                // Indexes the item list directly, so ItemCode must be present or the lookup
                // throws.
                Item item = gamemanager.Instance.itemlist[mInventoryItem[index].ItemCode];

                if (itemGrade != null && item != null)
                {
                    itemGrade.spriteName = gamemanager.Instance.GetSpriteNameByGrade(item.grade);
                }
            }

            if(priceLbl != null)
            {
                priceLbl.text = mInventoryItem[index].Price.ToString();
            }
        }
    }

	/// <summary>
	/// Fills the partner-shop parts of a slot; the grade comes from pet data. An unsold entry shows
	/// the Bg_Medal1 sprite, the held count of SoulItemCode against the price, and the price alone
	/// in PriceTotal. A sold-out entry blanks these and shows Sold.
	/// </summary>
	void UpdatePartnerShop(GameObject itemObj, int index)
	{
		// 파츠샵에 있는 요소들...
		
		// Bg_Grade1~5
		UISprite itemGrade = null;
        if (itemObj.transform.FindChild(strItemGrade) != null)
        {
            itemGrade = itemObj.transform.FindChild(strItemGrade).GetComponent<UISprite>();
        }

		// 유물..Bg_Medal1
		UISprite medal = null;
        if (itemObj.transform.FindChild(strItemMedal) != null)
        {
            medal = itemObj.transform.FindChild(strItemMedal).GetComponent<UISprite>();
        }

		// 기억조각 -> 기억조각의 갯수, 기억조각 -> 총갯수  
		UILabel oblivionOblivionCount = null;
        if (itemObj.transform.FindChild(strItemPrice) != null)
        {
            oblivionOblivionCount = itemObj.transform.FindChild(strItemPrice).GetComponent<UILabel>();
        }

		// Price -> total 총 기복갯수
		UILabel totalOblivion = null;
		if (itemObj.transform.FindChild("PriceTotal") != null)
		{
			totalOblivion = itemObj.transform.FindChild("PriceTotal").GetComponent<UILabel>();
		}
		
		// 매진 여부
		UISprite sold = null;
		if (itemObj.transform.FindChild("Sold") != null)
		{
            sold = itemObj.transform.FindChild("Sold").GetComponent<UISprite>();
		}		
		
		// Everything is blanked first, so a sold-out entry or missing pet data ends with empty
		// fields.
		if (itemGrade != null)
		{
			itemGrade.spriteName = string.Empty;
		}

		if (medal != null)
		{
			medal.spriteName = string.Empty;
		}

		if(oblivionOblivionCount != null)
		{
			oblivionOblivionCount.text = string.Empty;
		}

		if(totalOblivion != null)
		{
			totalOblivion.text = string.Empty;
		}

		
		if (index < mInventoryItem.Count)
		{
			
			if (itemGrade != null)
			{
                PetData petData = DataLoader.m_PetDataList.GetData(mInventoryItem[index].ItemCode);

                if (petData != null)
				{
                    itemGrade.spriteName = gamemanager.Instance.GetSpriteNameByGrade(petData.Grade);
				}
			}

			// 매진상태를 조사한다
			if (mInventoryItem[index].SoldOut == 1)
			{
				if (medal != null)
				{
					medal.spriteName = string.Empty;
				}
				
				if (oblivionOblivionCount != null)
				{
					oblivionOblivionCount.text = string.Empty;
				}

				if (totalOblivion != null)
				{
					totalOblivion.text = string.Empty;
				}

				if(sold != null)
				{
					sold.gameObject.SetActive(true);
				}
			}
			else
			{
				// 유물
				if (medal != null)
				{
					medal.spriteName = "Bg_Medal1";
				}
				
				// 기억조각 갯수
				InventoryItemList invenList = NetDataManager.Instance.item[3];
				
				// Counts the entry's SoulItemCode in the inventory list at key 3.
				int nCurrentOblivion = invenList.IsCount(mInventoryItem[index].SoulItemCode);

				// 기억조각 총 갯수
				if (oblivionOblivionCount != null)
				{
					// For example, holding 7 against a price of 30 shows "7 / 30".
					string text = nCurrentOblivion.ToString() + " / " + mInventoryItem[index].Price.ToString();
					oblivionOblivionCount.text = text;
				}

				if(totalOblivion != null)
				{
					totalOblivion.text = mInventoryItem[index].Price.ToString();
				}

				// 매진 비활성
				if(sold != null)
				{
					// Slots in tj are reused across pages and reloads, so Sold has to be hidden
					// again for unsold entries.
					sold.gameObject.SetActive(false);
				}
			}
		}
	}
}
