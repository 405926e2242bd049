/*
 * Drives a crafting screen that lists Evo-type items whose recipes use at least one material held
 * in the warehouse, shows the chosen recipe's materials as have/need counts, and sends a craft
 * request. On the first Update after enabling, Init clears the panels and SetReqPacketState asks
 * for the warehouse inventory. When that inventory is already cached in NetDataManager, it moves
 * straight to ReqEnd, which finds the highlight and info objects and builds the list through
 * ItemReset and ResetMixItem. Every button routes to DoingClick, which dispatches on the clicked
 * object's name and reads its index from the listener's Count. selectItemIndex ties the list rows,
 * m_LstMixList and the material slots together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Shop_EvoMix : BaseController
{
	
	public enum E_REQ_PACKET
	{
		None = 0,
		ReqWarehouse,
		ReqEnd,
	}
	/// <summary>
	/// Current step of the load sequence; SetReqPacketState ignores a request for the step already
	/// held, so this must go back to None before the sequence can run again.
	/// </summary>
	E_REQ_PACKET	m_eReqPacket = E_REQ_PACKET.None;

	/// <summary>
	/// Etc-type warehouse items keyed by item code, with counts of stacks sharing a code summed;
	/// ResetMixItem reads the "have" numbers from here.
	/// </summary>
	Dictionary<int, Net.InventoryItem>	netItemList  = new Dictionary<int, Net.InventoryItem>();
	/// <summary>
	/// List rows, one per entry of m_LstMixList at the same index, which is also the row's listener
	/// Count.
	/// </summary>
	List<GameObject> ItemObjList = new List<GameObject>();
	List<GameObject> mixItemObjList = new List<GameObject>();
	/// <summary>
	/// Craftable products shown in the list, rebuilt by ItemSortDoing under the current filter.
	/// </summary>
	List<Item>	m_LstMixList = new List<Item>();
	int maxPage = 0;
	int nowPage = 0;

	/// <summary>
	/// Index into m_LstMixList of the chosen recipe, or -1 for none; MatItemSelectDoing,
	/// MixStartDoing and the TargetItem branch index m_LstMixList with it directly, so they need a
	/// valid value.
	/// </summary>
	int selectItemIndex = -1;

	/// <summary>
	/// Index into mainSortText; 0 shows every recipe, any other value is compared with the recipe's
	/// eMixType.
	/// </summary>
	int mainSortState = 0;
	List<string>	mainSortText = new List<string> ();

	GameObject	m_goItemInfo = null;

	/// <summary>
	/// Set by ResetMixItem: true only when every known material slot has at least the needed count.
	/// </summary>
	bool mixOn = false;

	GameObject SelectImage;
	List<GameObject> ItemListObj= new List<GameObject>();

	public UIGrid m_UIGridMixItem ;
	public bool		m_bRePostion = false;

	void Start()
	{		
		BtnSet ();
		Init();
	}
	
	/// <summary>
	/// Resetting m_bOnceUpdate makes the next Update rerun Init and the warehouse request, and
	/// clearing m_bRePostion lets the grid be laid out once more after loading.
	/// </summary>
	void OnEnable()
	{
		Networker.Instance.onResivePacket += OnResivePacket;
		NetDataManager.Instance.resetUserInfo += UserInfoReset;
		m_bOnceUpdate = false;
		m_bRePostion = false;
	}

	void OnDisable()
	{
		Networker.Instance.onResivePacket -= OnResivePacket;
		NetDataManager.Instance.resetUserInfo -= UserInfoReset;

		// SelectImage is kept and only hidden so it can be reused; every other grid child is
		// destroyed.
		for(int i = 0; i<m_UIGridMixItem.gameObject.transform.childCount; i++)
		{
			if(m_UIGridMixItem.gameObject.transform.GetChild(i).name=="SelectImage")
			{
				m_UIGridMixItem.gameObject.transform.GetChild(i).gameObject.SetActive(false);
			}
			else
			{
				Destroy(m_UIGridMixItem.gameObject.transform.GetChild(i).gameObject);
			}
		}
		ItemObjList.Clear();

		// Returning to None lets the next enable's ReqWarehouse request pass the same-state check
		// in SetReqPacketState.
		m_eReqPacket = E_REQ_PACKET.None;

		//// 리셋하기
		transform.FindChild("BtnPanel/DetailInfo").gameObject.SetActive(false);
		transform.FindChild("BtnPanel/MixStart").gameObject.SetActive(false);
	}

	void OnResivePacket(int packet)
	{
	}
	
	void BtnSet()
	{
		GameObject btnPanel = transform.FindChild ("BtnPanel").gameObject;
		SetChildBtn (btnPanel);

		mixItemObjList.Clear ();
		GameObject mixItemPanel = transform.FindChild ("BtnPanel/MixItemPanel").gameObject;
		// Slots named MatItem under the mix panel; their order must match the recipe's metCode
		// order, since ResetMixItem and MatItemSelectDoing index both with the same i.
		mixItemObjList = SetChildBtnList(mixItemPanel, "MatItem");
		UIEventListenerSM.Get(mixItemPanel.transform.FindChild("TargetItem").gameObject).onClick += DoingClick;

		SortListSet ();
	}

	void SortListSet()
	{
		SortTextSet ();

		GameObject sortList = transform.FindChild ("BtnPanel/MainSort/SortList").gameObject;
		int sortCount = mainSortText.Count;
		
		// One row per filter label, stacked 31 units apart; the row's Count is the index that
		// becomes mainSortState when clicked.
		for (int i = 0; i < sortCount; i++)
		{
			GameObject listObj = (GameObject)GameObject.Instantiate (Resources.Load ("Prefabs/Common/SortListPanel"));
			listObj.name = "MainSortList";
			listObj.transform.parent = sortList.transform;
			listObj.transform.localPosition = new Vector3(0, -31 * i, 0);
			listObj.transform.localScale = Vector3.one;
			BiUtil.LayerChange(listObj.transform, LayerMask.LayerToName(gameObject.layer));
			listObj.transform.FindChild("text").GetComponent<UILabel>().text = mainSortText[i];
			UIEventListenerSM.Get (listObj).Count = i;
			UIEventListenerSM.Get(listObj).onClick += DoingClick;
		}

		// Starts with the dropdown closed and the label matching the current filter.
		UIToggle mainSort = transform.FindChild ("BtnPanel/MainSort").GetComponent<UIToggle> ();
		mainSort.value = false;
		MainSortReset ();
	}

	void SortTextSet()
	{
		mainSortText = new List<string>() {"전체" };
	}

	void PageSet()
	{
		PageLabelReset ();

	}

	/// <summary>
	/// The direction flag is not read; only the row contents and page label are refreshed.
	/// </summary>
	void PageValueReset(bool up)
	{
		ResetItemOBJ ();
		PageLabelReset ();
	}

	/// <summary>
	/// Rebuilds the recipe list and rows, then clears the item info.
	/// </summary>
	void PageValueReset(int page)
	{
		nowPage = page;
		ItemReset ();
		PageLabelReset ();
		ItemInfoReset (-1);
	}
	void ItemInfoReset(int itenCount)
	{
		if (itenCount == -1)
			return; 
		Item item =gamemanager.Instance.itemlist [m_LstMixList[itenCount].id];
	}

	void PageLabelReset()
	{
	}

	/// <summary>
	/// Requests the warehouse inventory when it is not cached; otherwise clears the selection and
	/// rebuilds the list from the cached data.
	/// </summary>
	void RequstItemList()
	{
		if (!NetDataManager.Instance.item.ContainsKey((int)Item.ItemTab.Warehouse))
		{
			Net.PacketInventoryItemListReq req = new Net.PacketInventoryItemListReq ();
			req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			req.type = (int)Item.ItemTab.Warehouse;
			Networker.Instance.mIOCPClient.send(req, false);
		}
		else
		{
			InfoClear();
			ItemReset();
		}
	}

	public void selectitem(int index)
	{
		selectItemIndex = index;
		ResetMixItem ();
		SetSelectImg (selectItemIndex);
	}

	/// <summary>
	/// idx comes from the listener's Count, which is the row index for list rows and the filter
	/// index for sort rows.
	/// </summary>
	public override void DoingClick(GameObject go)
	{
		int idx = UIEventListenerSM.Get (go).Count;
		if (go.name == "BeforePage")
		{
			PageValueReset (false);
		}
		else if (go.name == "NextPage")
		{
			PageValueReset (true);
		}
		else if (go.name == "JewerlyList")
		{
			// Choosing a recipe hides the detail button and any open material info and check mark,
			// and shows the start button.
			transform.FindChild("BtnPanel/DetailInfo").gameObject.SetActive(false);

			transform.FindChild("BtnPanel/MixStart").gameObject.SetActive(true);
			
			selectItemIndex = idx;
			ResetMixItem ();
			SetSelectImg (selectItemIndex);
			if(transform.FindChild ("BGPanel/CheckMix").gameObject.activeInHierarchy)
				transform.FindChild ("BGPanel/CheckMix").gameObject.SetActive (false);
			if(transform.FindChild ("LabelPanel/ItemInfo").gameObject.activeInHierarchy)
				transform.FindChild ("LabelPanel/ItemInfo").gameObject.SetActive (false);
			
		}
		else if (go.name == "GoldAdd")
		{
		}
		else if (go.name == "CubicAdd")
		{
		}
		else if (go.name == "MainSort")
		{
			MainSortReset();
		}
		else if (go.name == "MainSortList")
		{
			transform.FindChild("BtnPanel/DetailInfo").gameObject.SetActive(false);
			if(transform.FindChild ("LabelPanel/ItemInfo").gameObject.activeInHierarchy)
				transform.FindChild ("LabelPanel/ItemInfo").gameObject.SetActive (false);
			
			// Changing the filter destroys the current grid children, rebuilds the list under the
			// new filter, and repositions the grid a frame later.
			mainSortState = idx;
			UIToggle mainSort = transform.FindChild ("BtnPanel/MainSort").GetComponent<UIToggle> ();
			mainSort.value = false;

			for(int i =0; i<m_UIGridMixItem.gameObject.transform.childCount; i++)
			{
				Destroy(m_UIGridMixItem.gameObject.transform.GetChild(i).gameObject);
			}
			
			MainSortReset();
			PageValueReset(1);
			StartCoroutine (ResetPositionMixList());

		}
		else if(go.name == "MixStart")
		{
			// Clears material check marks before the craft request is attempted.
			MatItemSelectDoing(-1);
			
			Item dat = m_LstMixList[selectItemIndex];
			
			MixStartDoing();
		}
		else if (go.name == "TargetItem")
		{
			transform.FindChild("BtnPanel/DetailInfo").gameObject.SetActive(true);
			foreach(GameObject obj in mixItemObjList)
			{
				obj.transform.FindChild("CheckImage").gameObject.SetActive(false);
			}

			transform.FindChild ("BGPanel/CheckMix").gameObject.SetActive (true);

			// The slot shows the selected recipe; it is only shown while a recipe is selected.
			Item targetItem = m_LstMixList[selectItemIndex];
			SetItemInfo (targetItem);
			transform.FindChild("LabelPanel/ItemInfo").gameObject.SetActive(true);
			
		}
		else if (go.name == "MatItem")
		{
			// Shows the info for the clicked material slot and hides the target's check mark.
			transform.FindChild("BtnPanel/DetailInfo").gameObject.SetActive(true);
			SetActiveItemInfo(true);
			MatItemSelectDoing(idx);
			transform.FindChild ("BGPanel/CheckMix").gameObject.SetActive (false);
		}
		else if (go.name == "DetailInfo")
		{
			SetDetailInfo();
		}
	}

	void SetDetailInfo()
	{
		// Each click instantiates a new detail prefab as a child of this screen.
		GameObject etcItem = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Common/EtcItemDetail"));
		etcItem.name = "EtcItemDetail";
		etcItem.transform.parent = transform.transform;
		etcItem.transform.localScale = Vector3.one;
		BiUtil.LayerChange(etcItem.transform, LayerMask.LayerToName(gameObject.layer));

	}

	void SetSelectImg(int selectItemIndex)
	{
		SelectImage.SetActive (true);
		// Adds the row's parent offset to the row position so the highlight lines up with the row
		// in the parent panel's space; SelectImage is only found at ReqEnd, so it must not be null
		// here.
		SelectImage.transform.localPosition	= ItemObjList[selectItemIndex].transform.localPosition + ItemObjList[selectItemIndex].transform.parent.localPosition;
	}

	void ItemReset()
	{
		// The recipe list is rebuilt first so the rows created below match the current filter.
		ItemSortDoing ();
		netItemList.Clear ();
		List<Net.InventoryItem> netItemListL = NetDataManager.Instance.item [(int)Item.ItemTab.Warehouse].items;
		GameObject itemPanel = transform.FindChild ("ItemClipingPanel/ListPanel").gameObject;

		ItemObjList.Clear ();

		for(int i = 0; i<netItemListL.Count; i++)
		{
			if(!gamemanager.Instance.itemlist.ContainsKey(netItemListL[i].code))
				continue;
			Item item = gamemanager.Instance.itemlist[netItemListL[i].code];
			if(item.type==Item.ItemType.Etc)
			{
				// Warehouse stacks of the same code are merged into one entry by adding their
				// counts, so the have/need display reads the total, for example two stacks of 3
				// and 4 show 7. The entry is a copy of the first stack, so the warehouse's own counts
				// stay as they are.
				if(!netItemList.ContainsKey(netItemListL[i].code))
				{
					netItemList.Add(netItemListL[i].code, new Net.InventoryItem { id = netItemListL[i].id, code = netItemListL[i].code, Count = netItemListL[i].Count });
				}
				else
				{
					netItemList[netItemListL[i].code].Count += netItemListL[i].Count;
				}
			}
		}

		// Creates one row per recipe; the rows are parented to the list panel and get the recipe
		// index as their Count.
		for(int i = 0;i<m_LstMixList.Count; i++)
		{
			GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/MainMenu/Quest/JewerlyList"));
			obj.transform.parent = itemPanel.transform;
			obj.transform.localScale = Vector3.one;
			BiUtil.LayerChange(obj.transform, LayerMask.LayerToName(gameObject.layer));
			obj.name = "JewerlyList";
			UIEventListenerSM.Get(obj).onClick += DoingClick;
			UIEventListenerSM.Get(obj).Count = i;
			
			obj.transform.FindChild("LabelPanel/Name").GetComponent<UILabel>().text = m_LstMixList[i].name.ToString();
			obj.transform.FindChild("LabelPanel/Status").GetComponent<UILabel>().text = m_LstMixList[i].introduce;
			obj.transform.FindChild("BGPanel/IconImage").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/"+m_LstMixList[i].iconfilename.ToLower());
			ItemObjList.Add(obj);
		}
		
		ResetItemOBJ ();

	}




	/// <summary>
	/// Collects recipes whose product is a known Evo item and whose first five material codes
	/// include one the warehouse holds; the break after the first held material keeps a recipe from
	/// being added twice.
	/// </summary>
	void ItemSortDoing()
	{
		List<Item> ItemList = new List<Item> ();

		InventoryItemList netLstet = NetDataManager.Instance.item [(int)Item.ItemTab.Warehouse];


		foreach(KeyValuePair<int, MixItemData> dat in DataLoader.m_MixItemDataListList.MixItemData)
		{
			MixItemData matDat = dat.Value;
			if(!gamemanager.Instance.itemlist.ContainsKey(matDat.code))
				continue;
			for(int i = 0; i<5; i++)
			{
				if(netLstet.IsContain(matDat.metCode[i]))
				{
					Item targetItem = gamemanager.Instance.itemlist[matDat.code]; 
					if(targetItem.type == Item.ItemType.Evo)
					{
						// With the filter at 0 every matching recipe is kept; otherwise only
						// recipes whose eMixType equals the filter index.
						if(mainSortState==0)
						{
							ItemList.Add(targetItem);
						}
						
						else if(mainSortState==(int)matDat.eMixType)
						{
							ItemList.Add(targetItem);
						}
					}
					break;
				}
			}

		}
		m_LstMixList.Clear ();
		for (int i = 0; i<ItemList.Count; i++) 
		{
			m_LstMixList.Add(ItemList[i]);
		}


	}


	/// <summary>
	/// Two passes: every row is first blanked to the empty icon and text, then rows with a matching
	/// recipe index are refilled, so rows past the end of m_LstMixList stay blank.
	/// </summary>
	void ResetItemOBJ()
	{
		for (int i = 0; i < ItemObjList.Count; i++)
		{
			UITexture icon = ItemObjList[i].transform.FindChild("BGPanel/IconImage").GetComponent<UITexture>();

			icon.mainTexture = LoadTexture("Icon/NoneIcon");
			ItemObjList[i].transform.FindChild("LabelPanel/Name").GetComponent<UILabel>().text = string.Empty;
			ItemObjList[i].transform.FindChild("LabelPanel/Status").GetComponent<UILabel>().text = string.Empty;
		}
		
		int count = 0;
		for (int i = 0; i < ItemObjList.Count; i++)
		{
			count = i;
			if (m_LstMixList.Count <= count)
				break;
			UITexture icon = ItemObjList[i].transform.FindChild("BGPanel/IconImage").GetComponent<UITexture>();
			icon.mainTexture = LoadTexture("Icon/" + m_LstMixList[count].iconfilename.ToLower ());

			ItemObjList[i].transform.FindChild("LabelPanel/Status").GetComponent<UILabel>().text = m_LstMixList[count].introduce;
			ItemObjList[i].transform.FindChild("LabelPanel/Name").GetComponent<UILabel>().text = m_LstMixList[count].name;

			if(selectItemIndex == count)
			{
				
			}
		}
	}

	void MainSortReset()
	{
		UIToggle topSort = transform.FindChild("BtnPanel/MainSort").GetComponent<UIToggle>();
		
		topSort.transform.FindChild("SortList").gameObject.SetActive(topSort.value);
		transform.FindChild("BtnPanel/MainSort/SortText").GetComponent<UILabel>().text = mainSortText[mainSortState];
	}

	/// <summary>
	/// Fills the mix panel for the selected recipe, or hides it when the index is -1 or out of
	/// range.
	/// </summary>
	void ResetMixItem()
	{
		GameObject mixPanel = transform.FindChild ("BtnPanel/MixItemPanel").gameObject;
		if (selectItemIndex == -1 || selectItemIndex >= m_LstMixList.Count)
		{
			mixPanel.SetActive (false);
			return;
		}
		mixOn = true;
		UITexture targetIcon = transform.FindChild ("BtnPanel/MixItemPanel/TargetItem/IconImage").GetComponent<UITexture>();

		Item targetItem = m_LstMixList [selectItemIndex];
		targetIcon.mainTexture = LoadTexture ("Icon/"+targetItem.iconfilename.ToLower());
		
		MixItemData targetDat = DataLoader.m_MixItemDataListList.GetData (m_LstMixList [selectItemIndex].id);

		// Each slot gets the material icon and a "have/need" label; for example 7 held against 5
		// needed shows "7/5" in green, while 3 against 5 shows "3/5" in white and clears mixOn. A
		// zero code empties the slot, and an unknown code leaves it unchanged without affecting
		// mixOn.
		for (int i = 0; i < targetDat.metCode.Length; i++)
		{			
			GameObject obj = mixItemObjList[i].gameObject;
			UITexture icon = obj.transform.FindChild("IconImage").GetComponent<UITexture>();
			UILabel count = obj.transform.FindChild ("Count").GetComponent<UILabel> ();
			if (targetDat.metCode[i] == 0)
			{
				icon.mainTexture = LoadTexture("Icon/NoneIcon");
				count.text = string.Empty;
			}
			else
			{
				if(gamemanager.Instance.itemlist.ContainsKey(targetDat.metCode[i]))
				{
					Item mat = gamemanager.Instance.itemlist[targetDat.metCode[i]]; 
					icon.mainTexture = LoadTexture("Icon/" + mat.iconfilename.ToLower());
					int haveCount = 0;
					if(netItemList.ContainsKey(targetDat.metCode[i]))
					{
						haveCount= (netItemList[targetDat.metCode[i]]).Count;
					}
					int needCount = targetDat.metCount[i];
					string showText = haveCount + "/" + needCount  ;
					count.text = showText;
					if(haveCount >= needCount)
					{
						count.color = Color.green;
					}
					else
					{
						count.color = Color.white;
						mixOn = false;
					}
				}
				else
				{

				}

			}
		}
		
		mixPanel.SetActive (true);
		// Clears all slot check marks and refreshes the row labels after the panel is shown.
		MatItemSelectDoing (-1);
		ResetItemOBJ();
	}
	/// <summary>
	/// A null item hides the detail panel; otherwise it shows the item's name and description.
	/// </summary>
	void ResetDetailInfo(Item item)
	{
		GameObject detailPanel = transform.FindChild ("MixItemDetailInfoPanel").gameObject;
		if (item == null)
		{
			detailPanel.SetActive (false);
			return;
		}
		detailPanel.SetActive (true);

		detailPanel.transform.FindChild ("Name").GetComponent<UILabel> ().text = item.name;
		detailPanel.transform.FindChild ("Desc").GetComponent<UILabel> ().text = item.introduce;
		
	}

	/// <summary>
	/// Checks only the slot at eventCount, so -1 unchecks them all, then shows that slot's material
	/// info when its code is nonzero and known.
	/// </summary>
	void MatItemSelectDoing(int eventCount)
	{
		for (int i = 0; i < mixItemObjList.Count; i++)
		{
			mixItemObjList[i].transform.FindChild("CheckImage").gameObject.SetActive(i == eventCount);
		}
		MixItemData matDat = DataLoader.m_MixItemDataListList.GetData (m_LstMixList [selectItemIndex].id);

		Item item = null;
		for (int i = 0; i < matDat.metCode.Length; i++)
		{
			if(matDat.metCode[i]==0)
				continue;
			if(gamemanager.Instance.itemlist.ContainsKey(matDat.metCode[i]) && i == eventCount)
			{
				item = gamemanager.Instance.itemlist[matDat.metCode[i]]; 
				SetItemInfo(item);
			}
		}

	}

	/// <summary>
	/// Without enough materials a popup is shown and no request is sent; otherwise the selected
	/// product's id is sent as the craft code.
	/// </summary>
	void MixStartDoing()
	{
		if (!mixOn)
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup("아이템 재료가 부족합니다.", null);
			return;
		}
		
		Item targetItem =m_LstMixList [selectItemIndex];
		Net.PacketCraftReq req = new Net.PacketCraftReq ();
		req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
		req.CraftCode = targetItem.id;
		Networker.Instance.mIOCPClient.send (req, false);
	}

	void InfoClear()
	{
		selectItemIndex = -1;
		ResetMixItem ();
	}

	void UserInfoReset()
	{
		string goldText = NetDataManager.Instance.userData.Gold.ToString ();
		transform.FindChild ("LabelPanel/Gold").GetComponent<UILabel> ().text = goldText;
		string cashText =  NetDataManager.Instance.userData.Cash.ToString ();
		transform.FindChild ("LabelPanel/Cubic").GetComponent<UILabel> ().text = cashText;
	}

	/// <summary>
	/// m_goItemInfo is only found at ReqEnd, so before then this does nothing.
	/// </summary>
	void SetActiveItemInfo(bool bActive)
	{
		if(m_goItemInfo!=null)
		{
			m_goItemInfo.SetActive(bActive);
		}
	}

	/// <summary>
	/// Unlike SetActiveItemInfo this does not check m_goItemInfo, so it must run after ReqEnd.
	/// </summary>
	void SetItemInfo(Item matItem)
	{
		m_goItemInfo.transform.FindChild("Name").GetComponent<UILabel>().text = matItem.name;
		m_goItemInfo.transform.FindChild("Desc").GetComponent<UILabel>().text = matItem.introduce;
	}
	
	public void SetReqPacketState(E_REQ_PACKET eReqPacket)
	{
		if(m_eReqPacket == eReqPacket)
			return;
		
		m_eReqPacket = eReqPacket;
		switch(eReqPacket)
		{
		// A cached warehouse inventory skips the request and recurses straight into ReqEnd.
		case E_REQ_PACKET.ReqWarehouse:
			if(!NetDataManager.Instance.item.ContainsKey((int)Item.ItemTab.Warehouse))
			{
				Net.PacketInventoryItemListReq req = new Net.PacketInventoryItemListReq ();
				req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
				req.type = (int)Item.ItemTab.Warehouse;
				Networker.Instance.mIOCPClient.send(req, false);
			}
			else
			{
				SetReqPacketState(E_REQ_PACKET.ReqEnd);
			}
			break;
			
		case E_REQ_PACKET.ReqEnd:
			// SelectImage and m_goItemInfo are looked up before ItemReset and ResetMixItem, which
			// use them through the selection and info helpers.
			SelectImage = transform.FindChild ("ItemClipingPanel/SelectImage").gameObject;
			UserInfoReset();
			transform.FindChild("BtnPanel/DetailInfo").gameObject.SetActive(false);
			m_goItemInfo = transform.FindChild("LabelPanel/ItemInfo").gameObject;
			SetActiveItemInfo(false);
			ItemReset();
			ResetMixItem();
			break;
			
		}
	}
	void InitItemInfoL()
	{
		transform.FindChild ("LabelPanel/ItemInfo/Desc").gameObject.GetComponent<UILabel> ().text = string.Empty;
		transform.FindChild ("LabelPanel/ItemInfo/Name").gameObject.GetComponent<UILabel> ().text = string.Empty;
	}

	/// <summary>
	/// Hides the buttons and detail panel and clears the selection, which in turn hides the mix
	/// panel because selectItemIndex is -1.
	/// </summary>
	void Init()
	{
		transform.FindChild("BtnPanel/DetailInfo").gameObject.SetActive(false);
		transform.FindChild ("BtnPanel/MixStart").gameObject.SetActive (false);
		PageSet();

		GameObject detailPanel = transform.FindChild ("MixItemDetailInfoPanel").gameObject;
		detailPanel.SetActive (false);

		selectItemIndex = -1;
		ResetMixItem();
		PageSet();
		
		InitItemInfoL ();


	}
	void Update ()
	{
		if(!m_bOnceUpdate)
		{
			Init ();
			SetReqPacketState(E_REQ_PACKET.ReqWarehouse);
			m_bOnceUpdate = true;
		}
		
		// Lays out the grid and resets its scroll view once per enable, after loading reaches
		// ReqEnd.
		if(m_eReqPacket == E_REQ_PACKET.ReqEnd && !m_bRePostion)
		{
				m_UIGridMixItem.Reposition();
				m_UIGridMixItem.transform.parent.GetComponent<UIScrollView>().ResetPosition();
				m_UIGridMixItem.transform.parent.GetComponent<UIPanel>().Refresh();
				m_bRePostion = true;
		}
	}

	IEnumerator ResetPositionMixList()
	{
		// Waits until the end of the frame so grid children destroyed during the click are gone
		// before the grid is laid out again.
		yield return new WaitForEndOfFrame();
		
		m_UIGridMixItem.Reposition();
		m_UIGridMixItem.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		m_UIGridMixItem.transform.parent.GetComponent<UIPanel>().Refresh();
	}
}
