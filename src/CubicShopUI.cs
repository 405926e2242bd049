/*
 * Shows a cubic shop popup: it asks the server for the sale list of type 5, turns the cached sale
 * entries into an ordered list of cash items, and binds that list onto a fixed set of package and
 * cubic buttons. Init must run before Open, since it clears mRequest; the first Open only sends
 * the list request, and the items are built when the list answer packet arrives. Each entry's
 * position in mCashItemList is stored in its button listener's Count, so a click maps back to the
 * entry, which then opens a daily event popup, a purchase confirmation or a notice. A purchase
 * starts an in-app or server buy and rebuilds the list.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

class CubicShopUI : GamePopupUI
{
	/// <summary>
	/// False after Init; the first RequestList call sets it true, and from then on RequestList
	/// reports that cached list data can be drawn instead of asking again.
	/// </summary>
	protected bool mRequest;
	/// <summary>
	/// Holds the open purchase confirmation popup; while it is non-null OnSelectItem opens no
	/// second one, and OkPopupBuy clears it when either button is pressed.
	/// </summary>
	private UIContainer testUI;
	/// <summary>
	/// Entries in display order: rows 0 and 1 go to the Day and Special package buttons, later rows
	/// to the cubic buttons, and a row's position is the Count stored on its button listener.
	/// </summary>
	protected List<TempCahsTabe> mCashItemList = new List<TempCahsTabe>();
	/// <summary>
	/// Stays -1 until an item is picked; BuyItem returns at once for any value outside the list.
	/// </summary>
	protected int mSelectedIndex = -1;

	public CubicShopUI()
	{
	}

	/// <summary>
	/// 풀UI 체크
	/// </summary>
	public override bool IsFullUI()
	{
		return true;
	}

	/// <summary>
	/// 초기화
	/// </summary>
	public override void Init()
	{
		BiSingleton<SoundManager>.Instance.Play(6013, null);
		// Cleared here so the next Open sends a fresh list request instead of drawing from data
		// already cached.
		mRequest = false;
		BtnSet();
		base.Init();
	}

	/// <summary>
	/// UI를 올린다.
	/// </summary>
	public override void Open()
	{
		// On the first call after Init this only sends the request and returns false, so nothing
		// is drawn yet; OnRecivePacket draws the items once the answer arrives.
		if (RequestList())
		{
			InitItemData();
			InitItemCliping();
		}

		base.Open();
	}

	/// <summary>
	/// 번역
	/// </summary>
	public override void OnTranslation()
	{
            // Only the title label is checked for null; every other path below is expected to
            // exist, since GetComponent on a missing child throws.
            if (transform.FindChild("Title/Label") != null)
            {
                transform.FindChild("Title/Label").GetComponent<UILabel>().text = BiLocalization.Get(100813); // 큐빅샵
            }

            transform.FindChild("Title/Notice").GetComponent<UILabel>().text = BiLocalization.Get(201165); //큐빅 구입! 추가 보상 획득!
            
            transform.FindChild("Asset/Dialbox/Label").GetComponent<UILabel>().text = BiLocalization.Get(100889); // 보유 큐빅은 마이룸에서 이용할 수 있습니다
		transform.FindChild("Package/Btn_Special/Lab_Package/Package").GetComponent<UILabel>().text = BiLocalization.Get(100547); // 스페셜 패키지
		transform.FindChild("Package/Btn_Day/Lab_Package/Package").GetComponent<UILabel>().text = BiLocalization.Get(100545); // 일일 할인권

		transform.FindChild("Cubic/Btn_Cubic0/Lab_Info").GetComponent<UILabel>().text = BiLocalization.Get(201167);
		transform.FindChild("Cubic/Btn_Cubic1/Lab_Info").GetComponent<UILabel>().text = BiLocalization.Get(201167);
		transform.FindChild("Cubic/Btn_Cubic2/Lab_Info").GetComponent<UILabel>().text = BiLocalization.Get(201167);
		transform.FindChild("Cubic/Btn_Cubic3/Lab_Info").GetComponent<UILabel>().text = BiLocalization.Get(201167);
		transform.FindChild("Cubic/Btn_Cubic4/Lab_Info").GetComponent<UILabel>().text = BiLocalization.Get(201167);

		// Each Fabric label is set twice in a row, so the second text of each pair is the one left
		// shown.
		transform.FindChild("Cubic/Btn_Cubic5/Fabric/Lab_Info").GetComponent<UILabel>().text = BiLocalization.Get(100640);
		transform.FindChild("Cubic/Btn_Cubic5/Fabric/Lab_Info").GetComponent<UILabel>().text = BiLocalization.Get(100639);
		transform.FindChild("Cubic/Btn_Cubic6/Fabric/Lab_Info").GetComponent<UILabel>().text = BiLocalization.Get(100640);
		transform.FindChild("Cubic/Btn_Cubic6/Fabric/Lab_Info").GetComponent<UILabel>().text = BiLocalization.Get(100639);
		transform.FindChild("Cubic/Btn_Cubic7/Fabric/Lab_Info").GetComponent<UILabel>().text = BiLocalization.Get(100640);
		transform.FindChild("Cubic/Btn_Cubic7/Fabric/Lab_Info").GetComponent<UILabel>().text = BiLocalization.Get(100639);
		transform.FindChild("Cubic/Btn_Cubic8/Fabric/Lab_Info").GetComponent<UILabel>().text = BiLocalization.Get(100640);
		transform.FindChild("Cubic/Btn_Cubic8/Fabric/Lab_Info").GetComponent<UILabel>().text = BiLocalization.Get(100639);
		transform.FindChild("Cubic/Btn_Cubic9/Fabric/Lab_Info").GetComponent<UILabel>().text = BiLocalization.Get(100640);
		transform.FindChild("Cubic/Btn_Cubic9/Fabric/Lab_Info").GetComponent<UILabel>().text = BiLocalization.Get(100639);
	}

	/// <summary>
	/// 버튼 초기화
	/// </summary>
	private void BtnSet()
	{
                Transform Cubic = transform.FindChild("Asset");
		SetChildBtn(Cubic.gameObject);

		// The gold button's listener is pointed at this class's OnClick directly, so it reaches
		// the GoldButton branch there.
		Transform goldButton = transform.FindChild("Asset/Gold/GoldButton");
		UIEventListenerSM.Get(goldButton.gameObject).onClick = OnClick;
	}

	/// <summary>
	/// 클릭 핸들러
	/// </summary>
	public override void OnClick(GameObject go)
	{
		bool bBuy = false;
		// A click counts as a buy when the object's name equals one of Btn_Cubic0 to
		// Btn_Cubic(n-1) for n list entries; only names are compared.
		for (int i = 0; i < mCashItemList.Count; ++i)
		{
			Transform trans = transform.FindChild("Cubic/Btn_Cubic" + i);
			if (trans != null && trans.name == go.name)
			{
				bBuy = true;
				break;
			}
		}

		if (bBuy || go.name == "Btn_Day" || go.name == "Btn_Special")
		{
			if (UIEventListenerSM.Get(go) != null)
			{
				// RebuildItem set Count to the row index, which is the position in mCashItemList;
				// for example Btn_Cubic0 carries 2 and Btn_Day carries 0.
				int iBtnIdx = UIEventListenerSM.Get(go).Count;
				OnSelectItem(go, iBtnIdx);
			}
		}

		// Buy buttons reach the final else, so base.OnClick also receives them after the selection
		// is handled.
		if (go.name == "GoldButton")
		{
            BiSingleton<UIMgr>.Instance.OpenPopUp("ExChangeUI", true);
            // Drops this shop's name from the UI manager's open popup list once the exchange popup
            // is open.
            BiSingleton<UIMgr>.Instance.mOpenPopup.Remove("CubicShopUI");
		}
		else if (go.name == "GemButton")
		{
            // The gem button is consumed without reaching the base handler.
            return;
		}
		else
		{
			base.OnClick(go);
		}
	}

	#region debug
	/// <summary>
	/// 리스트 요청
	/// </summary>
	protected virtual bool RequestList()
	{
		if (!mRequest)
		{
			mRequest = true;

			Net.PacketMarketListReq packet = new Net.PacketMarketListReq();
			// Type 5 is the same key InitItemData looks up in saleList.
			packet.Type = 5;

			Networker.Instance.mIOCPClient.send(packet, false);
			return false;
		}
		return true;
	}

	/// <summary>
	/// 패킷 핸들러
	/// </summary>
	public override void OnRecivePacket(int packet)
	{
		if (Net.PacketMarketListAns.getid() == packet)
		{
			// mRequest is already true here, so this returns true and the list is built from the
			// answer.
			if (RequestList())
			{
				InitItemData();
				InitItemCliping();
			}

		}
		else if (Net.PacketQuestAcceptAns.getid() == packet)
		{
		}
		base.OnRecivePacket(packet);
	}

	/// <summary>
	/// 아이템 리스트
	/// </summary>
	protected virtual void InitItemData()
	{
		// If no type 5 list is cached, mCashItemList is left as it was, including any older
		// entries.
		if (NetDataManager.Instance.saleList.ContainsKey(5))
		{
			mCashItemList.Clear();
			SaleItemList value = NetDataManager.Instance.saleList[5];

			// The first pass adds the 4001 and 4002 packages ahead of everything else, in the
			// order they appear in the sale list, so RebuildItem places them on the Day and
			// Special buttons.
			for (int i = 0; i < value.items.Count; i++)
			{
                if (value.items[i].MarketCode == 4001)
                {
                    int EventMarketCode = value.items[i].MarketCode;
                    int EventPrice = value.items[i].Price;
                    string EventIcon = "Bg_Cubic5";
                    string EventicStuffIcon = "iconFreeTicket";
                    string EventTitle = BiLocalization.Get(100545);
                    bool EventisActive = value.items[i].bVisible;
                    // Offsets the market code, e.g. code 4001 gives 1004001.
                    int Eventindex = 1000000 + value.items[i].MarketCode;
                    string EventIconAtlas = "Atlas/NewAtlas/CommonAtlas";
                    string EventLabel = new StringBuilder().AppendFormat(BiLocalization.Get(100546), EventTitle, EventPrice).ToString();
                    mCashItemList.Add(new TempCahsTabe(EVENT.DONTEVENT, 5, EventMarketCode, EventPrice, EventIcon, EventicStuffIcon, EventTitle, Eventindex, EventLabel, EventIconAtlas, EventisActive, 0,0));
                }

                if (value.items[i].MarketCode == 4002)
                {
                    int EventMarketCode = value.items[i].MarketCode;
                    int EventPrice = value.items[i].Price;
                    string EventIcon = "Bg_Cubic5";
                    string EventicStuffIcon = "iconFreeTicket";
                    string EventTitle = BiLocalization.Get(100547);
                    bool EventisActive = value.items[i].bVisible;
                    int Eventindex = 1000000 + value.items[i].MarketCode;
                    string EventIconAtlas = "Atlas/NewAtlas/CommonAtlas";
                    string EventLabel = new StringBuilder().AppendFormat(BiLocalization.Get(100546), EventTitle, EventPrice).ToString();
                    mCashItemList.Add(new TempCahsTabe(EVENT.DONTEVENT, 5, EventMarketCode, EventPrice, EventIcon, EventicStuffIcon, EventTitle, Eventindex, EventLabel, EventIconAtlas, EventisActive,0,0));
                }
            }


            // The second pass takes codes 5000 to 5999 as first-buy items; the title is the item
            // count followed by a localized suffix, e.g. ItemEA 100 gives "100" plus that text.
            for (int i = 0; i < value.items.Count; i++)
            {
                if (value.items[i].MarketCode < 5000 || value.items[i].MarketCode >= 6000)
                    continue;

                int EventMarketCode = value.items[i].MarketCode;
                int EventPrice = value.items[i].Price;

                string EventIcon = string.Empty;
                string EventicStuffIcon = "iconFreeTicket";
                string EventTitle = string.Empty;

                EventTitle = value.items[i].ItemEA + BiLocalization.Get(100549);
                bool EventisActive = value.items[i].bVisible;
                int Eventindex = 1000000 + value.items[i].MarketCode;
                string EventIconAtlas = "Atlas/NewAtlas/CommonAtlas";

                string EventLabel = new StringBuilder().AppendFormat(BiLocalization.Get(100550), EventTitle, EventPrice).ToString();
                mCashItemList.Add(new TempCahsTabe(EVENT.FIRSTBUY, 5, EventMarketCode, EventPrice, EventIcon, EventicStuffIcon, EventTitle, Eventindex, EventLabel, EventIconAtlas, EventisActive, 0, value.items[i].ItemEA));
            }

			// The third pass takes codes below 3000; codes from 3000 to 4999 other than 4001 and
			// 4002, and codes of 6000 or more, match none of the passes and are left out.
			for (int i = 0; i < value.items.Count; i++)
			{
                if (value.items[i].MarketCode >= 3000)
                    continue;

				int EventMarketCode = value.items[i].MarketCode;
				int EventPrice = value.items[i].Price;

				string EventIcon = string.Empty;
				string EventicStuffIcon = "iconFreeTicket";
				string EventTitle = string.Empty;

				EventTitle = value.items[i].ItemEA + BiLocalization.Get(100549);
				bool EventisActive = value.items[i].bVisible;
				int Eventindex = 1000000 + value.items[i].MarketCode;
				string EventIconAtlas = "Atlas/NewAtlas/CommonAtlas";
				// While the server's double cubic flag is 1, every entry of this pass is marked
				// DOUBLE, and code 2001 also gets its own localized title.
				EVENT nowEvn = (NetDataManager.Instance.bDoubleCubic == 1 ? EVENT.DOUBLE : EVENT.DONTEVENT);

				switch (value.items[i].MarketCode)
				{
					case 2001:
						if (nowEvn == EVENT.DOUBLE)
						{
							EventTitle = BiLocalization.Get(201410);
						}
						break;
				}

				string EventLabel = new StringBuilder().AppendFormat(BiLocalization.Get(100546), EventTitle, EventPrice).ToString();
                mCashItemList.Add(new TempCahsTabe(nowEvn, 5, EventMarketCode, EventPrice, EventIcon, EventicStuffIcon, EventTitle, Eventindex, EventLabel, EventIconAtlas, EventisActive, 0, value.items[i].ItemEA));
			}
		}
	}

	/// <summary>
	/// 아이템 리스트 / 아이템 출력
	/// </summary>
	protected virtual void InitItemCliping()
	{
		List<ItemCliping.ItemInfo> itemInfoList = new List<ItemCliping.ItemInfo>();

		for (int i = 0; i < mCashItemList.Count; ++i)
		{
			string EventDesc = mCashItemList[i].discrip;
			string EventName = mCashItemList[i].name;
			string EventIcon = mCashItemList[i].targetIcon;
			string EventicStuffIcon = mCashItemList[i].stuffIcon;
			string EventPrice = mCashItemList[i].price.ToString();

			// Price is held in hundredths: 499 becomes "4.99", which RebuildItem then prefixes
			// with the euro sign.
			EventPrice = ((float)mCashItemList[i].price / 100f).ToString();
			bool EventisActive = mCashItemList[i].isActive;

			int UseEa = mCashItemList[i].itemEA;

            if (mCashItemList[i].marketCode == 4001)
            {
                // With a day count of zero the two day fields stay empty; otherwise they carry the
                // count and a localized unit label.
                if (NetDataManager.Instance.iPastDay == 0)
                {
                    itemInfoList.Add(new ItemCliping.ItemInfo(
                        mCashItemList[i].eEvent,
                        EventName,
                        EventPrice,
                        EventIcon,
                        EventicStuffIcon,
                        EventDesc,
                        string.Empty,
                        string.Empty,
                        EventisActive,
                        0,
                        0));
                }
                else
                {
                    itemInfoList.Add(new ItemCliping.ItemInfo(
                        mCashItemList[i].eEvent,
                        EventName,
                        EventPrice,
                        EventIcon,
                        EventicStuffIcon,
                        EventDesc,
                        NetDataManager.Instance.iPastDay.ToString(),
                        BiLocalization.Get(100273),
                        EventisActive,
                        0,
                        0));
                }
            }
            else if (mCashItemList[i].marketCode == 4002)
            {
                if (NetDataManager.Instance.iPastMoreDay == 0)
                {
                    itemInfoList.Add(new ItemCliping.ItemInfo(
                        mCashItemList[i].eEvent,
                        EventName,
                        EventPrice,
                        EventIcon,
                        EventicStuffIcon,
                        EventDesc,
                        string.Empty,
                        string.Empty,
                        EventisActive,
                        0,
                        0));
                }
                else
                {
                    itemInfoList.Add(new ItemCliping.ItemInfo(
                        mCashItemList[i].eEvent,
                        EventName,
                        EventPrice,
                        EventIcon,
                        EventicStuffIcon,
                        EventDesc,
                        NetDataManager.Instance.iPastMoreDay.ToString(),
                        BiLocalization.Get(100273),
                        EventisActive,
                        0,
                        0));
                }
            }
            else if (mCashItemList[i].marketCode == 4003)
            {
            }
            else
            {
			// Only these entries pass their item count; the 4001 and 4002 rows pass 0.
			itemInfoList.Add(new ItemCliping.ItemInfo(
				mCashItemList[i].eEvent,
				EventName,
				EventPrice,
				EventIcon,
				EventicStuffIcon,
				EventDesc,
				string.Empty,
				string.Empty,
				EventisActive,
				0,
				UseEa));
            }
		}

		RebuildItem(itemInfoList);
	}

	/// <summary>
	/// 탭별 아이템 리빌드
	/// </summary>
	private void RebuildItem(List<ItemCliping.ItemInfo> itemList)
	{
		// Rows keep mCashItemList order so the Count written for each matches the list index
		// OnSelectItem reads.
		for (int i = 0; i < itemList.Count; i++)
		{
            if (i == 0)
            {
                Transform temp = transform.FindChild("Package/Btn_Day");
                UIEventListenerSM.Get(temp.gameObject).onClick = OnClick;
                UIEventListenerSM.Get(temp.gameObject).Count = i;

                temp.FindChild("Lab_Package/Package").GetComponent<UILabel>().text = itemList[i].name;
                temp.FindChild("Lab_Package/Won").GetComponent<UILabel>().text = "€" + itemList[i].cost;
            }
            else if (i == 1)
            {
                Transform temp = transform.FindChild("Package/Btn_Special");
                UIEventListenerSM.Get(temp.gameObject).onClick = OnClick;
                UIEventListenerSM.Get(temp.gameObject).Count = i;

                temp.FindChild("Lab_Package/Package").GetComponent<UILabel>().text = itemList[i].name;
                temp.FindChild("Lab_Package/Won").GetComponent<UILabel>().text = "€" + itemList[i].cost;
            }
            else
            {

			// Cubic buttons start after the two package rows: row 2 goes to Btn_Cubic0, row 5 to
			// Btn_Cubic3.
			int count = i - 2;

			Transform temp = transform.FindChild("Cubic/Btn_Cubic" + count);
			UIEventListenerSM.Get(temp.gameObject).onClick = OnClick;
			UIEventListenerSM.Get(temp.gameObject).Count = i;

			temp.FindChild("Lab_Package/Package").GetComponent<UILabel>().text = itemList[i].name;
			temp.FindChild("Lab_Package/Won").GetComponent<UILabel>().text = "€" + itemList[i].cost;

			if (temp.FindChild("Lab_Package/Count") != null)
			{
				temp.FindChild("Lab_Package/Count").gameObject.SetActive(true);
				temp.FindChild("Lab_Package/Count").GetComponent<UILabel>().text = "x" + itemList[i].itemEA.ToString();
			}

			// DOUBLE shows the Fabric badge and hides Bg_Buy and Lab_Info; FIRSTBUY hides Fabric,
			// shows Lab_Info and shows Bg_Buy only when the entry is not active; any other event
			// hides all three.
			switch (itemList[i].eEvent)
			{
				case EVENT.DOUBLE:
				
						if (temp.FindChild("Bg_Buy"))
						{
							temp.FindChild("Bg_Buy").gameObject.SetActive(false);
						}

						if (temp.FindChild("Fabric"))
						{
							temp.FindChild("Fabric").gameObject.SetActive(true);
						}
						
						if (temp.FindChild("Lab_Info") != null)
						{
							temp.FindChild("Lab_Info").gameObject.SetActive(false);
						}
				
					break;
				case EVENT.FIRSTBUY:
					if (itemList[i].isActive)
					{
						if (temp.FindChild("Bg_Buy"))
						{
							temp.FindChild("Bg_Buy").gameObject.SetActive(false);
						}
					}
					else
					{
						if (temp.FindChild("Bg_Buy"))
						{
							temp.FindChild("Bg_Buy").gameObject.SetActive(true);
						}
					}
					if (temp.FindChild("Fabric"))
					{
						temp.FindChild("Fabric").gameObject.SetActive(false);
					}

					if (temp.FindChild("Lab_Info") != null)
					{
						temp.FindChild("Lab_Info").gameObject.SetActive(true);
					}
					break;
				default:
					
						if (temp.FindChild("Bg_Buy"))
						{
							temp.FindChild("Bg_Buy").gameObject.SetActive(false);
						}
						if (temp.FindChild("Fabric"))
						{
							temp.FindChild("Fabric").gameObject.SetActive(false);
						}
						if (temp.FindChild("Lab_Info") != null)
						{
							temp.FindChild("Lab_Info").gameObject.SetActive(false);
						}
				break;
			}
		}
        }
	}
	#endregion debug

	/// <summary>
	/// 상점 이벤트 수신
	/// </summary>
    public override void OnRecvEvent(string eventName, System.Object param, System.Object param2)
    {
        switch (eventName)
        {
            // BuyItem sends this event name after a purchase; here it triggers a full rebuild
            // before the base handler runs.
            case "GAME_ResetEventInfo":
                ResetEventInfo(); break;
        }
        base.OnRecvEvent(eventName, param, param2);
    }
    /// <summary>
    /// Rebuilds the list from the sale data already cached and redraws the buttons; no request is
    /// sent.
    /// </summary>
    public void ResetEventInfo()
    {
		InitItemData();
		InitItemCliping();
    }
	/// <summary>
	/// 아이템 선택
	/// </summary>
	protected virtual void OnSelectItem(GameObject obj, int selectedIndex)
	{
		// Only the upper bound is checked; the index comes from a button Count, which RebuildItem
		// sets from a loop index starting at 0.
		if (mCashItemList.Count > selectedIndex)
		{
			mSelectedIndex = selectedIndex;
			if (mCashItemList[mSelectedIndex].isActive == true)
			{
                if (mCashItemList[mSelectedIndex].marketCode == 4001)
                {
                    // The main camera is turned on before the daily event popup opens, and
                    // DailyEventUIClose turns it off when that popup closes.
                    BiSingleton<UIMgr>.Instance.MainCameraActive(true);
                    DailyEventUI DailyEventUI = BiSingleton<UIMgr>.Instance.OpenPopUp("DailyEventUI", true) as DailyEventUI;

                    if (DailyEventUI != null)
                    {
                        DailyEventUI.EventTabOpen(0);
                        DailyEventUI.onClose += DailyEventUIClose;
                    }

                }
                else if (mCashItemList[mSelectedIndex].marketCode == 4002)
                {
                    BiSingleton<UIMgr>.Instance.MainCameraActive(true);
                    DailyEventUI DailyEventUI = BiSingleton<UIMgr>.Instance.OpenPopUp("DailyEventUI", true) as DailyEventUI;

                    if (DailyEventUI != null)
                    {
                        // Code 4002 opens the same popup as 4001 but on tab 1 instead of tab 0.
                        DailyEventUI.EventTabOpen(1);
                        DailyEventUI.onClose += DailyEventUIClose;
                    }

                }
                else if (testUI == null)
                {
                    // The actual purchase happens in OkPopupBuy, and only when OK is pressed.
                    testUI = BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100551), OkPopupBuy);
				}
			}
			else
			{
				// An inactive entry only shows a notice; nothing is bought.
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100552), null);
			}
		}
    }
    private void DailyEventUIClose()
    {
        // Undoes the camera activation done in OnSelectItem for the daily event popup.
        BiSingleton<UIMgr>.Instance.MainCameraActive(false);
    }
    /// <summary>
	/// 팝업창으로 유틸 알림
	/// </summary>
	private void OkPopupBuy(OkPopupUI.Button button)
	{
		if (button == OkPopupUI.Button.OK)
		{
			BuyItem();
		}
		// Cleared for both OK and Cancel so the next selection can open a new confirmation.
		testUI = null;
	}

	/// <summary>
	/// 아이템 구매(구매)
	/// </summary>
	private void BuyItem()
	{
		if (mSelectedIndex < 0 || mSelectedIndex >= mCashItemList.Count)
			return;

		// The chosen entry's count and price are handed to InApp before any purchase path starts.
		BiSingleton<InApp>.Instance.BuyItemEA = mCashItemList[mSelectedIndex].itemEA;
		BiSingleton<InApp>.Instance.BuyItemPrice = mCashItemList[mSelectedIndex].price;

		// Every entry InitItemData builds has type 5, so those go to the in-app store; the other
		// two branches serve entries of other types.
		if (mCashItemList[mSelectedIndex].type == 5)
		{
			GlobalInApp.m_IsPakageProduct = false;
			BiSingleton<InApp>.Instance.Buy(mCashItemList[mSelectedIndex].marketCode, mSelectedIndex);
		}
		else if (mCashItemList[mSelectedIndex].marketCode == 4003)
		{
			GlobalInApp.m_IsPakageProduct = false;
			BiSingleton<InApp>.Instance.Buy(mCashItemList[mSelectedIndex].marketCode, mSelectedIndex);
		}
		else
		{
			Net.PacketMarketBuyItemReq packet = new Net.PacketMarketBuyItemReq();
			packet.MarketCode = mCashItemList[mSelectedIndex].marketCode;
			packet.count = 1;

			Networker.Instance.mIOCPClient.send(packet,false);
		}
		// Buying a code from 2000 to 2999 during a double event sets the flag back to 0, so the
		// rebuild below no longer marks entries DOUBLE.
		if (mCashItemList[mSelectedIndex].marketCode >= 2000 && mCashItemList[mSelectedIndex].marketCode < 3000 && NetDataManager.Instance.bDoubleCubic == 1)
			NetDataManager.Instance.bDoubleCubic = 0;

			// Runs after every purchase path regardless of the condition above, since only the
			// flag assignment depends on it.
			ResetEventInfo();
		// Broadcasts the same reset name that OnRecvEvent handles, so UIs listening for it rebuild
		// as well.
		BiSingleton<UIMgr>.Instance.SendEvent("GAME_ResetEventInfo", null, null);
	}
}
