/*
 * Drives a trade screen that shows the player's warehouse items in one paged grid and a market
 * sale list in another. From there the player sells a selected warehouse item through a sale
 * popup, or buys a market entry with a one-unit buy request. On each activation the screen resets
 * itself. SetReqPacketState then runs a chain of stages (ReqInven, ReqWarehouse, ReqSaleList,
 * ReqEnd). Each stage requests data only when NetDataManager lacks it, and OnResivePacket moves
 * the chain on as replies arrive. Both grids read shared state (InvenList, saleList, the page
 * numbers and the two selections), and every button reaches DoingClick, which dispatches on the
 * clicked GameObject's name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Net;

/// <summary>
/// Overrides DoingClick from BaseController. m_bOnceUpdate is not declared here and is used as an
/// inherited flag.
/// </summary>
public class Shop_Trade : BaseController {
	/// <summary>
	/// Stages of the startup data chain, in the order SetReqPacketState walks them; ReqEnd is the
	/// stage that fills and draws both grids.
	/// </summary>
	public enum E_REQ_PACKET
	{
		None,
		ReqInven,
		ReqWarehouse,
		ReqSaleList,
		ReqEnd,
		
	};


	/// <summary>
	/// Starts at None so the first SetReqPacketState(ReqInven) is not dropped by that method's
	/// same-state guard; after a full chain it rests at ReqEnd.
	/// </summary>
	private E_REQ_PACKET m_eReqPacket = E_REQ_PACKET.None;


	private int shopMaxPage;				//상점 탭 최대 페이지
	private int shopNowPage;				//상점 현재 페이지
	private int itemMaxPage;				//클라이언트에서 사용하는 인벤 탭 최대 페지이
	private int itemNowPage;				//인벤 탭 현재 페이지
	/// <summary>
	/// Static, so every instance shares it; OnEnable sets it to 0, and it is sent as the removal
	/// count in ItemAllSale and subtracted from cached stacks when a removal answer arrives.
	/// </summary>
	public static short deleteCount = 1;	//제거 개수(기본 1) 오픈상자에서 9개 닫았을때 9개 인벤에서 제거	

	/// <summary>
	/// Selected warehouse entry; when non-null TradeDoing opens the sale popup, and when null it
	/// buys the selected market entry instead.
	/// </summary>
	private InventoryItem choisItem;

	private List<GameObject> ItemObjList = new List<GameObject>();
	/// <summary>
	/// Filtered and sorted copy of the warehouse list that the item grid and the selection indexes
	/// refer to; rebuilt by ItemSortDoing.
	/// </summary>
	private List<InventoryItem> InvenList = new List<InventoryItem>();

	private List<GameObject> shopItemObjList = new List<GameObject>();
	private List<SaleList> saleList = new List<SaleList>();

	/// <summary>
	/// Both indexes are absolute positions across all pages, not slot numbers; -1 means nothing is
	/// selected.
	/// </summary>
	private int shopSelectIndex = -1;	//상점 리스트에서 선택된 인덱스
	private int selectItemIndex = -1;	//인벤에서 선택된 인덱스

	
	
	/// <summary>
	/// 0 shows all items; any other value keeps only non-Etc items whose partstype plus one equals
	/// it.
	/// </summary>
	private int mainSortState = 0;		//정렬 상태
	/// <summary>
	/// Selects the ordering mode in SortHelper: 0 level descending, 1 level ascending, 2 grade
	/// descending, 3 grade ascending.
	/// </summary>
	private int subSortState = 0;		//정렬 상태


	private List<string> mainSortText = new List<string>();
	private List<string> subSortText = new List<string>();

	public ShopController	m_ShopController;

	private GameObject EQPopup;
	private GameObject ItemPopup;

	void Awake()
	{
	}

	/// <summary>
	/// BtnSet must run before Init because Init walks ItemObjList; setting m_bOnceUpdate afterwards
	/// stops the first Update from repeating Init and the request chain.
	/// </summary>
	void Start()
	{
		BtnSet();
		this.Init();
		this.SetReqPacketState(E_REQ_PACKET.ReqInven);
		this.m_bOnceUpdate = true;
	}

	/// <summary>
	/// Runs before Start on first activation; clearing m_bOnceUpdate makes the next Update
	/// re-initialise and restart the chain, so each reopening refreshes the screen.
	/// </summary>
	void OnEnable()
	{
		Networker.Instance.onResivePacket 	+= OnResivePacket;
		NetDataManager.Instance.resetUserInfo   += UserInfoReset;
		Shop_Trade.deleteCount = 0;//무제한 판매로 변경
		this.m_bOnceUpdate = false;
	}
	
	/// <summary>
	/// Unsubscribing here pairs with OnEnable so repeated activations do not stack duplicate
	/// handlers.
	/// </summary>
	void OnDisable()
	{
		Networker.Instance.onResivePacket	-= OnResivePacket;
		NetDataManager.Instance.resetUserInfo   -= UserInfoReset;
	}

	void OnResivePacket( int packet )
	{
		if (PacketInventoryItemListAns.getid() == packet)
		{
			
			// An inventory list answer during the chain advances to the next stage, which either
			// sends its own request or skips ahead; outside the chain it only redraws the
			// warehouse grid.
			if( (int)E_REQ_PACKET.ReqInven == (int)m_eReqPacket)
			{
				this.SetReqPacketState(E_REQ_PACKET.ReqWarehouse);
			}
			else if( (int)E_REQ_PACKET.ReqWarehouse == (int)m_eReqPacket)
			{
				this.SetReqPacketState(E_REQ_PACKET.ReqSaleList);
			}
			else
			{
				ItemReset();// 아이템 정보를 받은 직후 체크
			}
			
			
		}
		else if (PacketMarketListAns.getid() == packet)
		{	
			// Copies entries under key 1, the same type value sent in the market list requests; if
			// that key is absent the local list stays empty.
			saleList.Clear();
			if (!NetDataManager.Instance.saleList.ContainsKey(1))
				return;
			for(int i=0; i <NetDataManager.Instance.saleList[1].items.Count; ++i)
				saleList.Add(NetDataManager.Instance.saleList[1].items[i]);

			// Only moves to ReqEnd when this answer was awaited by the chain, and ReqEnd then
			// copies the list again and draws both grids.
			if( (int)E_REQ_PACKET.ReqSaleList == (int)m_eReqPacket)
			{
				this.SetReqPacketState(E_REQ_PACKET.ReqEnd);
			}

		}
		else if (PacketMarketBuyItemAns.getid() == packet)
		{
			// After a purchase the warehouse list is requested again; its answer arrives as an
			// inventory list answer, which with the chain at ReqEnd triggers ItemReset.
			PacketInventoryItemListReq packet2 = new PacketInventoryItemListReq();
			packet2.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			packet2.type = (int)EInventoryItemType.EIIT_WAREHOUSE;
			Networker.Instance.mIOCPClient.send(packet2);
		
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201325));
			if (m_ShopController != null)
				m_ShopController.UserInfoReset();
		}
		else if (PacketInventoryItemRemoveAns.getid() == packet)
		{
			// Applies the removal to the cached lists by matching choisItem's id, so choisItem
			// must be set before the removal request is sent; a stack of 1 or less is removed
			// outright, otherwise deleteCount is subtracted, e.g. Count 5 with deleteCount 1
			// becomes 4.
			List<InventoryItem> tempList = NetDataManager.Instance.item[(int)EInventoryItemType.EIIT_INVEN].items;
			for (int i = 0; i < tempList.Count; i++)
			{
				if (choisItem.id == tempList[i].id)
				{
					if (NetDataManager.Instance.item[(int)EInventoryItemType.EIIT_INVEN].items[i].Count <= 1)
						NetDataManager.Instance.item[(int)EInventoryItemType.EIIT_INVEN].items.RemoveAt(i);
					else NetDataManager.Instance.item[(int)EInventoryItemType.EIIT_INVEN].items[i].Count -= Shop_Trade.deleteCount;
					break;
				}
			}

			// The warehouse list gets the same update, and here a stack that drops to 0 or below
			// after the subtraction is also removed.
			List<InventoryItem> tempWarehouseList = NetDataManager.Instance.item[(int)EInventoryItemType.EIIT_WAREHOUSE].items;
			for (int i = 0; i < tempWarehouseList.Count; i++)
			{
				if (choisItem.id == tempWarehouseList[i].id)
				{
					if (NetDataManager.Instance.item[(int)EInventoryItemType.EIIT_WAREHOUSE].items[i].Count <= 1)
						NetDataManager.Instance.item[(int)EInventoryItemType.EIIT_WAREHOUSE].items.RemoveAt(i);
					else {
						NetDataManager.Instance.item[(int)EInventoryItemType.EIIT_WAREHOUSE].items[i].Count -= Shop_Trade.deleteCount;
						if (NetDataManager.Instance.item[(int)EInventoryItemType.EIIT_WAREHOUSE].items[i].Count <= 0)
						{
							NetDataManager.Instance.item[(int)EInventoryItemType.EIIT_WAREHOUSE].items.RemoveAt(i);
						}
					}
					break;
				}
			}


			// Hides the sale popup, rebuilds the grid, then reselects whatever item now sits at
			// the old index so the check mark follows the list.
			transform.FindChild("SalePopup").gameObject.SetActive(false);
			ItemReset();
			if (m_ShopController != null)
				m_ShopController.UserInfoReset();
			ItemSelectDoing(selectItemIndex);

			//아이템을 전부 팔아치웠을때 최치값이 없을 경우 호출해준다
			if (selectItemIndex >= NetDataManager.Instance.item[(int)EInventoryItemType.EIIT_WAREHOUSE].items.Count)
			{
				InfoClear();
			}




		}
	}


	/// <summary>
	/// Wires the tab buttons and collects the warehouse and shop slot objects; it also builds the
	/// sort dropdowns, so it has to run before anything that walks the slot lists.
	/// </summary>
	private void BtnSet()
	{
		GameObject TapPanel = transform.FindChild("BtnPanel").gameObject;
		SetChildBtn(TapPanel);

		GameObject ItemPanel = transform.FindChild("ItemPanel").gameObject;
		ItemObjList = SetChildBtnList(ItemPanel, "Item");

		GameObject shopItemPanel = transform.FindChild("ShopItemPanel").gameObject;
		shopItemObjList = SetChildBtnList(shopItemPanel, "ShopItem");

		SortListSet();
	}

	/// <summary>
	/// Creates one dropdown row per sort label, stacked 31 units apart, so row 2 sits at y = -62;
	/// each row stores its index in the listener's Count for DoingClick to read.
	/// </summary>
	private void SortListSet()
	{
		SortTextSet();

		GameObject MainSortListObj = transform.FindChild("BtnPanel/MainSort/SortList").gameObject;
		int MainSortCount = mainSortText.Count;

		for (int i = 0; i < MainSortCount; i++)
		{
			GameObject Ingora = (GameObject)GameObject.Instantiate(Resources.Load(
				   "Prefabs/Common/SortListPanel"));
			Ingora.name = "MainSortList";
			Ingora.transform.parent = MainSortListObj.transform;
			Ingora.transform.localPosition = new Vector3(0, ((-31) * i), 0);
			Ingora.transform.localScale = Vector3.one;
			// Only the main sort rows are moved onto this object's layer.
			BiUtil.LayerChange(Ingora.transform, LayerMask.LayerToName(gameObject.layer));
			Ingora.transform.FindChild("text").GetComponent<UILabel>().text = mainSortText[i];
			UIEventListenerSM.Get(Ingora).Count = i;
			UIEventListenerSM.Get(Ingora).onClick += this.DoingClick;
		}

		GameObject SubSortListObj = transform.FindChild("BtnPanel/ShopSort/SortList").gameObject;
		int SubSortCount = subSortText.Count;

		for (int i = 0; i < SubSortCount; i++)
		{
			GameObject Ingora = (GameObject)GameObject.Instantiate(Resources.Load(
				   "Prefabs/Common/SortListPanel"));
			Ingora.name = "SubSortList";
			Ingora.transform.parent = SubSortListObj.transform;
			Ingora.transform.localPosition = new Vector3(0, ((-31) * i), 0);
			Ingora.transform.localScale = Vector3.one;
			Ingora.transform.FindChild("text").GetComponent<UILabel>().text = subSortText[i];
			UIEventListenerSM.Get(Ingora).Count = i;
			UIEventListenerSM.Get(Ingora).onClick += this.DoingClick;
		}

		// Both dropdowns start closed; the Reset calls below then hide the lists and show the
		// current label.
		UIToggle MainSortToggle = transform.FindChild("BtnPanel/MainSort").GetComponent<UIToggle>();
		MainSortToggle.value = false;
		UIToggle SubSortToggle = transform.FindChild("BtnPanel/ShopSort").GetComponent<UIToggle>();
		SubSortToggle.value = false;

		MainSortReset();
		SubSortReset();
	}

	private void SortTextSet()
	{
		// Each list holds a single label, so the rows built from them can only report index 0.
		mainSortText = new List<string>()
		{
			BiLocalization.Get(100343),
		};

		subSortText = new List<string>()
		{
			BiLocalization.Get(100343),
		};
	}

	/// <summary>
	/// Shows the dropdown list when its toggle is on and writes the current sort label;
	/// mainSortState must be a valid index into mainSortText.
	/// </summary>
	private void MainSortReset()
	{
		UIToggle sortButton = transform.FindChild("BtnPanel/MainSort").GetComponent<UIToggle>();
		Transform sortpanel = sortButton.transform.FindChild("SortList");
		sortpanel.gameObject.SetActive(sortButton.value);
		transform.FindChild("BtnPanel/MainSort/SortText").GetComponent<UILabel>().text
			= mainSortText[mainSortState];
	}

	/// <summary>
	/// Same as MainSortReset for the ShopSort toggle, using subSortState against subSortText.
	/// </summary>
	private void ShopSortRest()
	{
		UIToggle sortButton = transform.FindChild("BtnPanel/ShopSort").GetComponent<UIToggle>();
		Transform sortpanel = sortButton.transform.FindChild("SortList");
		sortpanel.gameObject.SetActive(sortButton.value);
		transform.FindChild("BtnPanel/ShopSort/SortText").GetComponent<UILabel>().text
			= subSortText[subSortState];
	}

	private void SubSortReset()
	{
	}


	/// <summary>
	/// The shop grid is fixed at one page and the warehouse grid at ten, whatever the item count.
	/// </summary>
	private void PageSet()
	{
		shopMaxPage = 1;
		shopNowPage = 1;
		ShopPageLabelReset();
		itemMaxPage = 10;
		itemNowPage = 1;
		transform.FindChild("LabelPanel/MaxPage").GetComponent<UILabel>().text = itemMaxPage.ToString();
		PageLabelReset();
	}

	/// <summary>
	/// Moves one page and clamps to 1..itemMaxPage, so pressing next on page 10 stays on 10; the
	/// grid is redrawn either way.
	/// </summary>
	private void PageValueReset(bool up)
	{
		if (up)
		{
			if (itemNowPage < itemMaxPage)
				itemNowPage++;
		}
		else
		{
			if (itemNowPage > 1)
				itemNowPage--;
		}
		//여기서 받아 온걸 재 정리
		ItemReset();
		PageLabelReset();
	}

	/// <summary>
	/// Sets the page without clamping and also hides the shop info panel; the sort handlers call it
	/// with 1.
	/// </summary>
	private void PageValueReset(int page)
	{
		itemNowPage = page;
		//여기서 받아 온걸 재 정리
		ItemReset();
		PageLabelReset();
		ShopItemInfoReset(-1);
	}


	private void ShopPageLabelReset()
	{
		transform.FindChild("LabelPanel/ShopMaxPage").GetComponent<UILabel>().text = shopMaxPage.ToString();
		transform.FindChild("LabelPanel/ShopNowPage").GetComponent<UILabel>().text = shopNowPage.ToString();
	}

	private void PageLabelReset()
	{
		transform.FindChild("LabelPanel/NowPage").GetComponent<UILabel>().text = itemNowPage.ToString();
	}

	/// <summary>
	/// Sorting must come before drawing because ItemOBJReset reads InvenList.
	/// </summary>
	private void ItemReset()
	{
		ItemSortDoing();
		ItemOBJReset();
	}

	private void ItemSortDoing()
	{
		InvenList.Clear();
		List<InventoryItem> items = SortHelper(NetDataManager.Instance.item[(int)EInventoryItemType.EIIT_WAREHOUSE].items);
		for (int i = 0; i < items.Count; ++i)
			InvenList.Add(items[i]);
	}

	/// <summary>
	/// Filters first by mainSortState, then builds the result by carrying each new item through the
	/// list and swapping it with any entry it should precede; the carried item is appended at the
	/// end. Example with levels 3,5,1 in mode 0: [3], then 5 swaps with 3 giving [5,3], then 1
	/// passes both giving [5,3,1]. When a filter is active every code must exist in itemlist, since
	/// it is read without a key check.
	/// </summary>
	private List<InventoryItem> SortHelper(List<InventoryItem> items)
	{
		List<InventoryItem> tempItemList = new List<InventoryItem>();
		List<InventoryItem> DoingItemList = new List<InventoryItem>();

		for (int i = 0; i < items.Count; i++)
		{
			if (mainSortState == 0)//0 전체 
			{
				tempItemList.Add(items[i]);
			}
			else
			{
				Item tempItem = gamemanager.Instance.itemlist[items[i].code];

				if (tempItem.type != Item.ItemType.Etc)
				{
					int partsType = (int)tempItem.partstype;
					if (mainSortState == (partsType + 1))
					{
						tempItemList.Add(items[i]);
					}
				}
			}
		}

		for (int i = 0; i < tempItemList.Count; i++)
		{
			InventoryItem item = tempItemList[i];

			if (i == 0)
			{
				DoingItemList.Add(item);
			}
			else
			{
				for (int j = 0; j < DoingItemList.Count; j++)
				{
					if (subSortState == 0)//8레벨부터 높은순(높은레벨이 더 앞에 옴)
					{
						// Strict comparison keeps equal levels in arrival order.
						if (DoingItemList[j].ItemLV < item.ItemLV)
						{
							InventoryItem TempInven = DoingItemList[j];
							DoingItemList[j] = item;
							item = TempInven;
						}
					}
					else if (subSortState == 1)//8레벨부터 낮은순 (낮은레벨이 더 앞으로 옴)
					{
						// The >= comparison lets a later item with an equal level move ahead of an
						// earlier one; grade mode 3 behaves the same way.
						if (DoingItemList[j].ItemLV >= item.ItemLV)
						{
							InventoryItem TempInven = DoingItemList[j];
							DoingItemList[j] = item;
							item = TempInven;
						}
					}
					else if (subSortState == 2)//등급 높은순
					{
						Item TempItem1 = gamemanager.Instance.itemlist[DoingItemList[j].code];
						Item TempItem2 = gamemanager.Instance.itemlist[item.code];
						if (TempItem1.grade < TempItem2.grade)
						{
							InventoryItem TempInven = DoingItemList[j];
							DoingItemList[j] = item;
							item = TempInven;
						}
					}
					else if (subSortState == 3)//등급 낮은순
					{
						Item TempItem1 = gamemanager.Instance.itemlist[DoingItemList[j].code];
						Item TempItem2 = gamemanager.Instance.itemlist[item.code];
						if (TempItem1.grade >= TempItem2.grade)
						{
							InventoryItem TempInven = DoingItemList[j];
							DoingItemList[j] = item;
							item = TempInven;
						}
					}
				}
				DoingItemList.Add(item);
				
			}
		}
		return DoingItemList;
	}

	/// <summary>
	/// First blanks every slot, then fills from InvenList at index slot + (page - 1) * 12, so slot
	/// 0 on page 2 shows entry 12; filling stops at the end of the list.
	/// </summary>
	private void ItemOBJReset()
	{
		for (int i = 0; i < ItemObjList.Count; i++)
		{
			UISprite Check = ItemObjList[i].transform.FindChild("CheckImage").GetComponent<UISprite>();
			Check.gameObject.SetActive(false);

			//사용할 오브젝트 접근
			UITexture image = ItemObjList[i].transform.FindChild("IconImage").GetComponent<UITexture>();
			image.mainTexture = LoadTexture("Icon/NoneIcon");
			ItemObjList[i].transform.FindChild("Level").GetComponent<UILabel>().text = "";
			ItemObjList[i].transform.FindChild("Name").GetComponent<UILabel>().text = "";
			ItemObjList[i].transform.FindChild("Background").GetComponent<UISprite>().spriteName = "itemBox2";
			//장비중 표시
			ItemObjList[i].transform.FindChild("EQLabel").GetComponent<UILabel>().text = "";
		}

		int ItemIndex;

		for (int i = 0; i < ItemObjList.Count; i++)
		{
			//이 게임 오브젝트 번호와 실제 인벤ㄱ들어있는 정보에서의 번호를 연산하여 넣는다.
			//함수로 만들어서 각 아이템 버튼에서 적당한 인덱스를 알 수 있도록 한다.
			ItemIndex = i + (itemNowPage - 1) * 12;

			if (InvenList.Count <= ItemIndex)
			{
				break;
			}

			if (!gamemanager.Instance.itemlist.ContainsKey(InvenList[ItemIndex].code))
				continue;
			Item tempItem = gamemanager.Instance.itemlist[InvenList[ItemIndex].code];

			//사용할 오브젝트 접근
			UITexture image = ItemObjList[i].transform.FindChild("IconImage").GetComponent<UITexture>();
			image.mainTexture = LoadTexture("Icon/" + tempItem.iconfilename.ToLower());
			UILabel ItemCountLabel = ItemObjList[i].transform.FindChild("Level").GetComponent<UILabel>();

			// The Level label shows the stack count, and a count of 0 shows nothing.
			if (InvenList[ItemIndex].Count != 0)
			{
				ItemCountLabel.text = InvenList[ItemIndex].Count.ToString();
			}
			else
				ItemCountLabel.text = "";

			ItemObjList[i].transform.FindChild("Name").GetComponent<UILabel>().text = tempItem.name.ToString();

			UISprite background = ItemObjList[i].transform.FindChild("Background").GetComponent<UISprite>();
			background.spriteName = gamemanager.Instance.GetSpriteNameByGrade(tempItem.grade);
			
			//refresh item thumbnail check
			if (choisItem != null)
			{
				// Matches by id rather than index, so the check mark follows the chosen item
				// across pages and re-sorts.
				if (choisItem.id == InvenList[ItemIndex].id)
				{
					UISprite Check = ItemObjList[i].transform.FindChild("CheckImage").GetComponent<UISprite>();
					Check.gameObject.SetActive(true);
					Check.color = Color.white;
				}
			}
		}

	}

	/// <summary>
	/// Same blank-then-fill pass for the market grid, paging by UIBehaviour.maxInvenCount; grade
	/// and level labels are always left empty.
	/// </summary>
	private void ShopItemOBJReset()
	{
		for (int i = 0; i < shopItemObjList.Count; i++)
		{
			UISprite Check = shopItemObjList[i].transform.FindChild("CheckImage").GetComponent<UISprite>();
			Check.gameObject.SetActive(false);


			UITexture Iconimage = shopItemObjList[i].transform.FindChild("IconImage").GetComponent<UITexture>();
			Iconimage.mainTexture = LoadTexture("Icon/" + "NoneIcon");
			//장비중 표기
			shopItemObjList[i].transform.FindChild("EQLabel").gameObject.SetActive(false);
			//아이템 이름
			shopItemObjList[i].transform.FindChild("Name").GetComponent<UILabel>().text = "";
			//아이템 레벨
			shopItemObjList[i].transform.FindChild("Level").GetComponent<UILabel>().text = "";
			//아이템 등급
			shopItemObjList[i].transform.FindChild("Grade").GetComponent<UILabel>().text = "";
		}

		int ItemIndex;

		for (int i = 0; i < shopItemObjList.Count; i++)
		{
			//이 게임 오브젝트 번호와 실제 인벤ㄱ들어있는 정보에서의 번호를 연산하여 넣는다.
			//함수로 만들어서 각 아이템 버튼에서 적당한 인덱스를 알 수 있도록 한다.
			ItemIndex = i + ((shopNowPage - 1) * UIBehaviour.maxInvenCount);

			if (saleList.Count <= ItemIndex)
			{
				break;
			}

			if (!gamemanager.Instance.itemlist.ContainsKey(saleList[ItemIndex].ItemCode))
				continue;

			Item tempItem = gamemanager.Instance.itemlist[saleList[ItemIndex].ItemCode];

			//아이템 사진
			UITexture Iconimage = shopItemObjList[i].transform.FindChild("IconImage").GetComponent<UITexture>();
			Iconimage.mainTexture = LoadTexture("Icon/" + tempItem.iconfilename.ToLower());

			//아이템 이름
			string ItemName = tempItem.name.ToString();
			shopItemObjList[i].transform.FindChild("Name").GetComponent<UILabel>().text = ItemName;

			UILabel ItemGradeLabel = shopItemObjList[i].transform.FindChild("Grade").GetComponent<UILabel>();
			ItemGradeLabel.text = "";
			//아이템 레벨
			UILabel ItemLevelLabel = shopItemObjList[i].transform.FindChild("Level").GetComponent<UILabel>();
			
			ItemLevelLabel.text = "";

			if (shopSelectIndex == ItemIndex)
			{
				UISprite Check = shopItemObjList[i].transform.FindChild("CheckImage").GetComponent<UISprite>();
				Check.gameObject.SetActive(true);
				Check.color = Color.white;
			}

		}
	}

	private void UserInfoReset()
	{
		
	}

	/// <summary>
	/// Fetches one missing list per call, inventory then warehouse then market, and returns after
	/// each send; once inventory and warehouse are cached it clears the selection and redraws.
	/// </summary>
	private void RequstItemList()
	{
		if (!NetDataManager.Instance.item.ContainsKey((int)EInventoryItemType.EIIT_INVEN))
		{
			//요청 후 다시해야됨
			PacketInventoryItemListReq packet = new PacketInventoryItemListReq();
			packet.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			packet.type = (int)EInventoryItemType.EIIT_INVEN;
			Networker.Instance.mIOCPClient.send(packet);
			return;
		}

		if (!NetDataManager.Instance.item.ContainsKey((int)EInventoryItemType.EIIT_WAREHOUSE))
		{
			PacketInventoryItemListReq packet = new PacketInventoryItemListReq();
			packet.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			packet.type = (int)EInventoryItemType.EIIT_WAREHOUSE;
			Networker.Instance.mIOCPClient.send(packet);
			return;
		}

		InfoClear();
		ItemReset();// 아이템 정보를 받은 직후 체크

		if (!NetDataManager.Instance.saleList.ContainsKey((int)EItemSaleType.EST_CHARACTER))
		{
			PacketMarketListReq packet = new PacketMarketListReq();
			packet.Type = 1;
			Networker.Instance.mIOCPClient.send(packet);
			
			return;
		}
		saleList.Clear();
		for (int i = 0; i < NetDataManager.Instance.saleList[(int)EItemSaleType.EST_CHARACTER].items.Count; i++)
			saleList.Add(NetDataManager.Instance.saleList[(int)EItemSaleType.EST_CHARACTER].items[i]);
		ShopItemOBJReset();
		
	}



	/// <summary>
	/// Count is the slot or row index stored on the clicked object's listener; every branch is
	/// chosen by the object's name.
	/// </summary>
	public override void DoingClick(GameObject go)
	{
		int Count = UIEventListenerSM.Get(go).Count;

		if (go.name == "Close")
		{
			this.gameObject.SetActive(false);
		}
		else if (go.name == "QuesetList")
		{
		}
		else if (go.name == "BeforePage")
		{
			PageValueReset(false);
		}
		else if (go.name == "NextPage")
		{
			PageValueReset(true);
		}
		else if (go.name == "Item")
		{
			// Turns the slot number into an absolute index; an index past the list end leaves
			// choisItem null, and SetDetailInfo then shows a message.
			selectItemIndex = Count + (itemNowPage - 1) * UIBehaviour.maxInvenCount;
			choisItem = selectItemIndex < InvenList.Count ? InvenList[selectItemIndex] : null;
			shopSelectIndex = -1;

			//아이템의 정보를 표시
			SetDetailInfo(selectItemIndex);
		}
		else if (go.name == "ShopItem")
		{
			// Clearing the warehouse selection makes a later trade a purchase.
			shopSelectIndex = Count + ((shopNowPage - 1) * UIBehaviour.maxInvenCount);
			choisItem = null;
			selectItemIndex = -1;
			SetDetailInfoEquip(shopSelectIndex);
		}
		else if (go.name == "Trade")
		{
			// A market selection always buys; otherwise a valid warehouse index is required before
			// the sale popup opens.
			if (shopSelectIndex != -1)
			{
				TradeDoing();
			}
			else
			{
				if (NetDataManager.Instance.item[(int)EInventoryItemType.EIIT_WAREHOUSE].items.Count <= selectItemIndex || selectItemIndex == -1)
				{
					BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201323));
					return;
				}
				else
				{
					TradeDoing();
				}
			}
		}
		else if (go.name == "ShopSort")
		{
			ShopSortRest();
		}
		else if (go.name == "GoldAdd")
		{
			this.gameObject.SetActive(false);
		}
		else if (go.name == "CubicAdd")
		{
			this.gameObject.SetActive(false);
		}
		else if (go.name == "MainSort")
		{
			MainSortReset();
		}
		else if (go.name == "SubSort")
		{
			SubSortReset();
		}
		else if (go.name == "MainSortList")
		{
			// Picking the current row only closes the dropdown; a new row stores the mode and
			// restarts from page 1 so the re-sorted list is shown from the top.
			if (mainSortState == Count)
			{
				UIToggle MainSortToggle = transform.FindChild("BtnPanel/MainSort").GetComponent<UIToggle>();
				MainSortToggle.value = false;
				MainSortReset();
				return;
			}
			else
			{
				mainSortState = Count;
				UIToggle MainSortToggle = transform.FindChild("BtnPanel/MainSort").GetComponent<UIToggle>();
				MainSortToggle.value = false;
				MainSortReset();
			}
			//정렬을 종류별로 받아온걸 다시 적당히 정렬 해줌. > 1페이지로이동 > 등급 높은순 부터 나열 > 메인함수에서 포인터 잘못 찍혀있을 경우 문제 발생 가능성
			PageValueReset(1);
		}
		else if (go.name == "SubSortList")
		{
			if (subSortState == Count)
			{
				UIToggle SubSortToggle = transform.FindChild("BtnPanel/SubSort").GetComponent<UIToggle>();
				SubSortToggle.value = false;
				SubSortReset();
				return;
			}
			else
			{
				subSortState = Count;
				UIToggle SubSortToggle = transform.FindChild("BtnPanel/SubSort").GetComponent<UIToggle>();
				SubSortToggle.value = false;
				SubSortReset();
			}
			PageValueReset(1);
		}
	}


	/// <summary>
	/// Returns without change when the index is past the list end or the item is already selected;
	/// otherwise it moves the selection and redraws the check marks.
	/// </summary>
	private void ItemSelectDoing(int selectItemIndex)
	{
		if (InvenList.Count <= selectItemIndex 
			|| (choisItem != null && InvenList[selectItemIndex].id == choisItem.id))
		{
			return;
		}

		choisItem = InvenList[selectItemIndex];
		ItemOBJReset();
	}


	private void ShopItemSelectDoing(GameObject go, int selectItemIndex)
	{
		//상점의 아이템이 처음 선택되어졌다면
		ShopItemInfoReset(selectItemIndex);
		ShopItemOBJReset();
	}

	/// <summary>
	/// Only tests index against -1; the entry shown comes from shopSelectIndex, so that field must
	/// already point into saleList.
	/// </summary>
	private void ShopItemInfoReset(int index)
	{
		GameObject Infopanel = transform.FindChild("LabelPanel/ItemInfo").gameObject;

		//처음부분 
		if (index == -1)
		{
			Infopanel.SetActive(false);
			return;
		}

		Item tempItem = gamemanager.Instance.itemlist[saleList[shopSelectIndex].ItemCode];

		//이름
		string itemname = tempItem.name;
		Infopanel.transform.FindChild("Name").GetComponent<UILabel>().text = itemname;
		//설명
		Infopanel.transform.FindChild("Script").GetComponent<UILabel>().text = tempItem.introduce.ToString();
		//가격
		string itemprice = saleList[shopSelectIndex].Price.ToString();
		Infopanel.transform.FindChild("Price").GetComponent<UILabel>().text = itemprice;
		Infopanel.SetActive(true);
	}


	

	private void LabelClear()
	{
		GameObject Infopanel = transform.FindChild("LabelPanel/ItemInfo").gameObject;

		//이름
		Infopanel.transform.FindChild("Name").GetComponent<UILabel>().text = "";
		Infopanel.transform.FindChild("Attack").GetComponent<UILabel>().text = "";
		Infopanel.transform.FindChild("Defence").GetComponent<UILabel>().text = "";
		Infopanel.transform.FindChild("Hp").GetComponent<UILabel>().text = "";
		//가격
		Infopanel.transform.FindChild("Price").GetComponent<UILabel>().text = "";

	}

	/// <summary>
	/// Clears only the warehouse index and the shop info panel; choisItem keeps its value.
	/// </summary>
	private void InfoClear()
	{
		//아이템(인벤중) 포인터
		selectItemIndex = -1;
		//아이템(거래소중) 정보
		ShopItemInfoReset(-1);
	}

	/// <summary>
	/// Maps grades 1 to 6 onto grade plus two, so grade 4 gives 6; any other grade gives 0.
	/// </summary>
	private int GetEnchentLimitLV(int code)
	{
		Item tempItem = gamemanager.Instance.itemlist[code];
		int maxLV = 0;
		switch (tempItem.grade)
		{
			case 1:
				maxLV = 3;
				break;
			case 2:
				maxLV = 4;
				break;
			case 3:
				maxLV = 5;
				break;
			case 4:
				maxLV = 6;
				break;
			case 5:
				maxLV = 7;
				break;
			case 6:
				maxLV = 8;
				break;
		}
		return maxLV;
	}




	/// <summary>
	/// choisItem takes precedence, so a set warehouse choice opens the sale popup even if a market
	/// row is also selected; a purchase always asks for one unit.
	/// </summary>
	private void TradeDoing()
	{
		//판매
		if (choisItem != null)
		{
			transform.FindChild("SalePopup").gameObject.SetActive(true);
			transform.FindChild("SalePopup").GetComponent<ShopSalePopup>().ResetItem(choisItem);
		}
		//구입
		else
		{
			if (shopSelectIndex == -1)
				return;
			PacketMarketBuyItemReq packet = new PacketMarketBuyItemReq();
			packet.MarketCode = saleList[shopSelectIndex].MarketCode;
			packet.count = 1; 
			Networker.Instance.mIOCPClient.send(packet);
		}
	}

	private void SetGoldAndCubic(int nGold, int nCubic)
	{

	}


	/// <summary>
	/// Sends a removal for the first inventory item only; the removal answer updates the cache, and
	/// an empty inventory just redraws.
	/// </summary>
	private void ItemAllSale()
	{
		List<InventoryItem> items = NetDataManager.Instance.item[(int)EInventoryItemType.EIIT_INVEN].items;
		if (items.Count == 0)
		{
			ItemReset();
			return;
		}
		choisItem = items[0];
		PacketInventoryItemRemoveReq packet = new PacketInventoryItemRemoveReq();
		packet.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
		packet.itemIDX = choisItem.id;	
		packet.DeleteType = 1;
		packet.count = Shop_Trade.deleteCount;
		Networker.Instance.mIOCPClient.send(packet);
	}

	/// <summary>
	/// Each stage either sends its request and waits for OnResivePacket, or recurses straight to
	/// the next stage when the data is cached. For example, with inventory and warehouse cached but
	/// no sale list, one call goes ReqInven, ReqWarehouse, ReqSaleList and stops after sending the
	/// market list request.
	/// </summary>
	public void SetReqPacketState(E_REQ_PACKET eReqPacket)
	{
		if ((int)m_eReqPacket == (int)eReqPacket)
		{
			return;
		}

		m_eReqPacket = eReqPacket;
		switch (eReqPacket)
		{
			case E_REQ_PACKET.ReqInven:
			{
				if (!NetDataManager.Instance.item.ContainsKey((int)EInventoryItemType.EIIT_INVEN))
				{
					PacketInventoryItemListReq packet = new PacketInventoryItemListReq();
					packet.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
					packet.type = (int)EInventoryItemType.EIIT_INVEN;
					Networker.Instance.mIOCPClient.send(packet);
				}
				else
				{
					SetReqPacketState(E_REQ_PACKET.ReqWarehouse);
				}

				break;
			}
			case E_REQ_PACKET.ReqWarehouse:
			{
				if (!NetDataManager.Instance.item.ContainsKey((int)EInventoryItemType.EIIT_WAREHOUSE))
				{
					PacketInventoryItemListReq packet = new PacketInventoryItemListReq();
					packet.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
					packet.type = (int)EInventoryItemType.EIIT_WAREHOUSE;
					Networker.Instance.mIOCPClient.send(packet);
				}
				else
				{
					SetReqPacketState(E_REQ_PACKET.ReqSaleList);
				}
				
				break;
			}
			case E_REQ_PACKET.ReqSaleList:
			{
				if (!NetDataManager.Instance.saleList.ContainsKey((int)EItemSaleType.EST_CHARACTER))
				{
					PacketMarketListReq packet = new PacketMarketListReq();
					packet.Type = 1;
					Networker.Instance.mIOCPClient.send(packet);
				}
				else
				{
					SetReqPacketState(E_REQ_PACKET.ReqEnd);
				}
				break;
			}
			case E_REQ_PACKET.ReqEnd:
			{
				saleList.Clear();
				// If the sale list is still missing at ReqEnd, neither grid is redrawn.
				if (!NetDataManager.Instance.saleList.ContainsKey((int)EItemSaleType.EST_CHARACTER))
					return;
				for (int i = 0; i < NetDataManager.Instance.saleList[(int)EItemSaleType.EST_CHARACTER].items.Count; ++i)
					saleList.Add(NetDataManager.Instance.saleList[(int)EItemSaleType.EST_CHARACTER].items[i]);

				//아이템 정보를 받은 직후 체크
				ItemReset();
				ShopItemOBJReset();
				break;
			}

		}
	}

	/// <summary>
	/// Rejects no selection, an index past the end and item code 0 with a message; otherwise opens
	/// the detail popup with a single sell button.
	/// </summary>
	void SetDetailInfo(int index)
	{
		if (index == -1 || index >= InvenList.Count || InvenList[index].code == 0)
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201323));
			return;
		}

		ItemDetailUI popup = BiSingleton<UIMgr>.Instance.OpenPopupPopup("ItemDetailUI") as ItemDetailUI;
		popup.InitItem(InvenList[index], new ItemDetailUI.ButtonInfo[] {
			new ItemDetailUI.ButtonInfo(BiLocalization.Get(100240), new ItemDetailUI.onButtonEvent(OnSellClick), true),
		});
	}
	/// <summary>
	/// The popup reports the button by its label, so the check compares against the same localized
	/// text used to build the button.
	/// </summary>
	void OnSellClick(string buttonNamem, InventoryItem item)
	{
		if (buttonNamem == BiLocalization.Get(100240))
		{
			CashShopTrade();
		}
	}

	/// <summary>
	/// Builds a temporary InventoryItem for the popup, taking id from the master item and code from
	/// the sale entry, and marks the popup as a purchase.
	/// </summary>
	void SetDetailInfoEquip(int index)
	{
		if (index == -1 || index >= saleList.Count)
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201323));
			return;
		}

		Item tempItem = null;
		tempItem = gamemanager.Instance.itemlist[saleList[index].ItemCode];

		InventoryItem inven = new InventoryItem();
		inven.id = tempItem.id;
		inven.code = saleList[index].ItemCode;

		ItemDetailUI popup = BiSingleton<UIMgr>.Instance.OpenPopupPopup("ItemDetailUI") as ItemDetailUI;
		popup.mIsBuy = true;
		popup.InitItem(inven, new ItemDetailUI.ButtonInfo[] {
			new ItemDetailUI.ButtonInfo(BiLocalization.Get(100067), new ItemDetailUI.onButtonEvent(OnBuyClick), true),
		});
	}


	/// <summary>
	/// Same checks as the Trade button, but shows message 201324 when no valid warehouse item is
	/// selected.
	/// </summary>
	private void CashShopTrade()
	{
		if (shopSelectIndex != -1)
		{
			TradeDoing();
		}
		else
		{
			if (NetDataManager.Instance.item[(int)EInventoryItemType.EIIT_WAREHOUSE].items.Count <= selectItemIndex || selectItemIndex == -1)
			{
					BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201324));
					return;
			}
			else
			{
				TradeDoing();
			}
		}
	}

	void OnBuyClick(string buttonNamem, InventoryItem item)
	{
		if (buttonNamem == BiLocalization.Get(100067))
		{
			CashShopTrade();
		}
	}


	/// <summary>
	/// ItemObjList must already be filled by BtnSet; these slots also clear a Grade label, which
	/// ItemOBJReset never sets.
	/// </summary>
	void Init()
	{
		choisItem = null;
		itemNowPage = 1;
		shopNowPage = 1;

		InfoClear();
		UserInfoReset();
		PageSet();

		for (int i = 0; i < ItemObjList.Count; i++)
		{
			UISprite Check = ItemObjList[i].transform.FindChild("CheckImage").GetComponent<UISprite>();
			Check.gameObject.SetActive(false);

			//사용할 오브젝트 접근
			UITexture image = ItemObjList[i].transform.FindChild("IconImage").GetComponent<UITexture>();
			image.mainTexture = LoadTexture("Icon/NoneIcon");
			ItemObjList[i].transform.FindChild("Level").GetComponent<UILabel>().text = "";
			ItemObjList[i].transform.FindChild("Grade").GetComponent<UILabel>().text = "";
		}

	}

	/// <summary>
	/// Runs the reset and the request chain once after each activation, driven by the flag OnEnable
	/// clears.
	/// </summary>
	void Update()
	{
		if (m_bOnceUpdate == false)
		{
			Init();
			this.SetReqPacketState(E_REQ_PACKET.ReqInven);
			this.m_bOnceUpdate = true;
		}
	}
}
