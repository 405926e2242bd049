/*
 * A Unity UI screen that shows a paged grid of inventory items, lets the user press an item and
 * drag it onto an equip-area sprite to pick it as the evolution target, and sends a rank-up
 * request for that target. Start wires the slots and buttons, fixes the page count, requests the
 * item lists and shows gold and cash. Lists are cached in NetDataManager.Instance.item by type:
 * key 1 fills the grid and key 2 marks items as equipped. Packet callbacks registered in OnEnable
 * re-enter the request chain until both lists exist, and a rank-up answer asks for the type 1 list
 * again.
 */
using UnityEngine;
using System.Collections.Generic;
using Net;

public class Shop_Evolution : BaseController
{
	/// <summary>
	/// nowPage is 1-based; each page covers 10 items, so page 2 starts at InvenList index 10.
	/// </summary>
	int maxPage = 0;
	int nowPage = 0;
	
	List<InventoryItem> InvenList = new List<InventoryItem>();
	List<GameObject> InvenItemObjList = new List<GameObject>();
	
	/// <summary>
	/// Absolute index into InvenList, or -1 after a press on an empty slot; DragDoing ignores drags
	/// while it is -1.
	/// </summary>
	int selectItemIndex = -1;
	
	/// <summary>
	/// Evolution target, set when a drag is released over the equip area, or defaulted by
	/// EvolStart.
	/// </summary>
	InventoryItem targetItem = null;
	
	Camera cam;
	
	UISprite dragImage;
	UISprite eQArea;
	
	bool onEQArea = false;
	
	/// <summary>
	/// mainSortState 0 keeps every item; any other value keeps non-Etc items whose partstype + 1
	/// equals it. subSortState picks the ordering in SortHelper.
	/// </summary>
	int mainSortState = 0;
	int subSortState = 0;
	
	/// <summary>
	/// BtnSet must run before RequstItemList, because ItemReset fills the slot objects and drag
	/// sprites that BtnSet collects.
	/// </summary>
	void Start()
	{
		BtnSet();
		PageSet();
		RequstItemList();
		UserInfoReset();
	}
	void OnEnable()
	{
		Networker.Instance.onResivePacket += OnResivePacket;
		NetDataManager.Instance.resetUserInfo += UserInfoReset;
	}
	
	void OnDisable()
	{
		Networker.Instance.onResivePacket -= OnResivePacket;
		NetDataManager.Instance.resetUserInfo -= UserInfoReset;
	}
	
	void OnResivePacket(int packet)
	{
		if(PacketInventoryItemListAns.getid() == packet)
		{
			RequstItemList();	
		}
		else if(PacketItemRankUpAns.getid() == packet)
		{
			// The type 1 list is requested even when cached, and its answer comes back through the
			// first branch to rebuild the grid.
			PacketInventoryItemListReq rep = new PacketInventoryItemListReq();
			rep.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			rep.type = 1;
			Networker.Instance.mIOCPClient.send(rep,false);
		}
	}
	
	public void UserInfoReset()
	{
		string goldString =  NetDataManager.Instance.userData.Gold.ToString();
		this.transform.FindChild("LabelPanel/Gold").GetComponent<UILabel>().text = goldString;
		
		string cashString =  NetDataManager.Instance.userData.Cash.ToString();
		this.transform.FindChild("LabelPanel/Cubic").GetComponent<UILabel>().text = cashString;
	}
	
	void BtnSet()
	{
		GameObject btnPanel = this.transform.FindChild("BtnPanel").gameObject;
		SetChildBtn(btnPanel);
		
		GameObject itemPanel = this.transform.FindChild("ItemPanel").gameObject;
		InvenItemObjList = new List<GameObject>();
		// Only children named Item0 up to Item(childCount-1) are found; each is renamed "Item" so
		// the handlers can recognise it, and its slot number is stored in Count.
		for(int i =0 ; i < itemPanel.transform.childCount; i++)
		{
			if(itemPanel.transform.FindChild("Item"+i) != null)
			{
				GameObject childObj = itemPanel.transform.FindChild("Item"+i).gameObject;
				childObj.name = "Item";
				UIEventListenerSM.Get(childObj).onPress = DoingPress;
				UIEventListenerSM.Get(childObj).onDrag = DragDoing;
				UIEventListenerSM.Get(childObj).Count = i;
				InvenItemObjList.Add(childObj);
			}
		}
		
		GameObject dragOBJPanel = this.transform.FindChild("DragOBJPanel").gameObject;
		for(int i =0 ; i < dragOBJPanel.transform.childCount; i++)
		{
			// Because of the else-if, one pass assigns at most one sprite, so DragImage is picked
			// up on an earlier pass and EQArea on a later one.
			if(dragImage == null && dragOBJPanel.transform.FindChild("DragImage"))
			{
				dragImage = dragOBJPanel.transform.FindChild("DragImage").GetComponent<UISprite>();
			}
			else if(eQArea == null &&  dragOBJPanel.transform.FindChild("EQArea"))
			{
				eQArea = dragOBJPanel.transform.FindChild("EQArea").GetComponent<UISprite>();
			}
		}
		
		cam = GameObject.Find("SystemCamera").GetComponent<Camera>();
	}
	
	void PageSet()
	{
		maxPage = 5;
		nowPage = 1;
		this.transform.FindChild("LabelPanel/MaxPage").GetComponent<UILabel>().text = maxPage.ToString();
	}
	
	/// <summary>
	/// Fetches a missing list, type 1 first, then type 2. With an empty cache: type 1 request,
	/// answer, type 2 request, answer, and only then ItemReset.
	/// </summary>
	void RequstItemList()
	{
		if(!NetDataManager.Instance.item.ContainsKey(1))
		{
			PacketInventoryItemListReq rep = new PacketInventoryItemListReq();
			rep.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			rep.type = 1;
			Networker.Instance.mIOCPClient.send(rep,false);
		}
		else if(!NetDataManager.Instance.item.ContainsKey(2))
		{
			PacketInventoryItemListReq rep = new PacketInventoryItemListReq();
			rep.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			rep.type = 2;
			Networker.Instance.mIOCPClient.send(rep,false);
		}
		else
		{
			ItemReset();
		}
	}
	
	void ItemReset()
	{
		ItemSortDoing();
		ItemOBJReset();
	}
	
	void ItemSortDoing()
	{
		List<InventoryItem> returnItemList =  SortHelper(NetDataManager.Instance.item[1].items);
		InvenList.Clear();
		for(int i =0 ; i< returnItemList.Count; i++)
		{
			InvenList.Add(returnItemList[i]);
		}
	}
	
	/// <summary>
	/// Filters first, then builds sortItem by insertion: each new item walks the sorted list, swaps
	/// in wherever it should come first, and carries the displaced entry on to the end.
	/// </summary>
	List<InventoryItem> SortHelper(List<InventoryItem> items)
	{
		List<InventoryItem> filterItem = new List<InventoryItem>();
		List<InventoryItem> sortItem = new List<InventoryItem>();
		for(int i =0 ; i < items.Count; i++)
		{
			if(mainSortState == 0)
			{
				filterItem.Add(items[i]);
			}
			else
			{
				if(gamemanager.Instance.itemlist.ContainsKey(items[i].code))
				{
					Item item = gamemanager.Instance.itemlist[items[i].code];
					if(item.type != Item.ItemType.Etc)
					{
						int partstype = (int)item.partstype;
						if(mainSortState == (partstype +1))
						{
							filterItem.Add(items[i]);
						}
					}
				}
			}
			
		}
		
		for(int i =0 ; i < filterItem.Count; i++)
		{
			InventoryItem item = filterItem[i];
			if(i ==0)
			{
				sortItem.Add(item);
			}
			else
			{
				for(int j =0 ; j < sortItem.Count; j++)
				{
					if(subSortState == 0)
					{
						// Descending level. Levels 3, 5, 4 give [3], then 5 swaps past 3 for
						// [5,3], then 4 swaps past 3 for [5,4,3].
						if(sortItem[j].ItemLV < item.ItemLV)
						{
							InventoryItem temp =sortItem[j];
							sortItem[j] = item;
							item = temp;
						}
					}
					else if(subSortState == 1)
					{
						// Ascending level; with >= a new item lands before equal ones.
						if(sortItem[j].ItemLV >= item.ItemLV)
						{
							InventoryItem temp =sortItem[j];
							sortItem[j] = item;
							item = temp;
						}
					}
					else if(subSortState == 2)
					{
						// States 2 and 3 order by grade, descending and ascending. Any other state
						// never swaps, so the filter order is kept.
						Item standItem = gamemanager.Instance.itemlist[sortItem[j].code];
						Item changeItem = gamemanager.Instance.itemlist[item.code];
						if(standItem.grade < changeItem.grade)
						{
							InventoryItem temp =sortItem[j];
							sortItem[j] = item;
							item = temp;
						}
					}
					else if(subSortState == 3)
					{
						Item standItem = gamemanager.Instance.itemlist[sortItem[j].code];
						Item changeItem = gamemanager.Instance.itemlist[item.code];
						if(standItem.grade >= changeItem.grade)
						{
							InventoryItem temp =sortItem[j];
							sortItem[j] = item;
							item = temp;
						}
					}
				}
				sortItem.Add(item);
			}
			
		}
		return sortItem;
	}
	
	/// <summary>
	/// Clears every slot first, so slots past the end of InvenList stay blank when the loop breaks
	/// early.
	/// </summary>
	void ItemOBJReset()
	{
		for(int i = 0 ; i <InvenItemObjList.Count; i++)
		{
			UISprite eqCheck = InvenItemObjList[i].transform.FindChild("CheckImage").GetComponent<UISprite>();
			eqCheck.gameObject.SetActive(false);
			
			UISprite icon = InvenItemObjList[i].transform.FindChild("IconImage").GetComponent<UISprite>();
			icon.spriteName = "NoneIcon";

			InvenItemObjList[i].transform.FindChild("Level").gameObject.SetActive(false);
			InvenItemObjList[i].transform.FindChild("Grade").gameObject.SetActive(false);
			InvenItemObjList[i].transform.FindChild("EQLabel").GetComponent<UILabel>().text = string.Empty;
		}
		int targetIndex = 0;
		for(int i = 0 ; i <InvenItemObjList.Count; i++)
		{
			// Slot i on page 2 shows InvenList[i + 10].
			targetIndex = i +(nowPage-1) * 10;
			if(InvenList.Count <= targetIndex)
			{
				break;
			}
			else
			{
				if(gamemanager.Instance.itemlist.ContainsKey(InvenList[targetIndex].code))
				{
					// This local shadows the targetItem field, which is not changed here.
					Item targetItem = gamemanager.Instance.itemlist[InvenList[targetIndex].code];
					
					// 아이콘 출력
					UISprite icon = InvenItemObjList[i].transform.FindChild("IconImage").GetComponent<UISprite>();
					icon.spriteName = targetItem.iconfilename.ToLower();
	
					// 레벨 출력
					UILabel LV = InvenItemObjList[i].transform.FindChild("Level").GetComponent<UILabel>();
					// Etc items show their stack Count in the Level label, all others show ItemLV.
					if(targetItem.type == Item.ItemType.Etc)
					{
						LV.text = InvenList[targetIndex].Count.ToString();
						LV.gameObject.SetActive(true);
					}
					else
					{
						LV.text = InvenList[targetIndex].ItemLV.ToString();
						LV.gameObject.SetActive(true);
					}
					
					// 레어도 출력
					UILabel rare = InvenItemObjList[i].transform.FindChild("Grade").GetComponent<UILabel>();
					rare.text = string.Empty;
		
					// Grades 0 to 6 map to letters; any other grade leaves the label empty.
					switch(targetItem.grade)
					{
						case 0 :	rare.text = "--"; 	break;
						case 1 :	rare.text = "D"; 	break;
						case 2 :	rare.text = "C"; 	break;
						case 3 :	rare.text = "B";	break;
						case 4 :	rare.text = "A"; 	break;
						case 5 :	rare.text = "S"; 	break;
						case 6 :	rare.text = "SS"; 	break;
					}
					rare.gameObject.SetActive(true);
				
					
					// 장착중인지 체크
					if(NetDataManager.Instance.item.ContainsKey(2))
					{
						List<InventoryItem> eqItems = NetDataManager.Instance.item[2].items;
						for(int j = 0 ; j< eqItems.Count; j++)
						{
							// An item is shown as equipped when its id matches any entry of list
							// 2.
							if(InvenList[targetIndex].id == eqItems[j].id)
							{
								UILabel eqlabel = InvenItemObjList[i].transform.FindChild("EQLabel").GetComponent<UILabel>();
								eqlabel.text = "장착중";
							}
						}
					}
					
					
		
				}
			}
		}
	}
	
	
	

	
	
#region 버튼 액션

	public void DragDoing(GameObject go, Vector2 value)
	{
		if(go.name == "Item")
		{
			if(selectItemIndex == -1)
			{
				return;
			}
			
			// Places the drag sprite at the ray origin under the pointer, then refreshes onEQArea.
			Ray touchPos  = cam.ScreenPointToRay(Input.mousePosition);
			dragImage.transform.position = touchPos.GetPoint(0);
			
			OnEQAreaCheck();
		}
	}
	
	public override void DoingClick(GameObject go)
	{
		int count = UIEventListenerSM.Get(go).Count; 
		// Only the EvolStart button acts here.
		if(go.name == "EvolStart")
		{
			EvolStart();
		}
		
	}
	
	void EvolStart()
	{
		// When no target was chosen by drag and the list is not empty, its first entry is used.
		if(targetItem == null && InvenList.Count != 0)
		{
			targetItem = InvenList[0];
		}
		
		if(targetItem == null)
		{
			return ;
		}
		// targetItem is kept after sending, so later clicks target the same item until another
		// drag changes it.
		PacketItemRankUpReq rep = new PacketItemRankUpReq();
		rep.Type = 1;
		rep.MainIDX = targetItem.id;
		rep.Code = targetItem.code;
		Networker.Instance.mIOCPClient.send(rep,false);
	}
	
	public void DoingPress(GameObject go, bool pressOn)
	{
		int count = UIEventListenerSM.Get(go).Count; 
		
		if(go.name == "Item")
		{
			// Adds the page offset to the slot number, so slot 3 on page 2 selects index 13.
			selectItemIndex = count + ((nowPage -1) * 10);
			if(selectItemIndex >= InvenList.Count)
			{
				selectItemIndex = -1;
				return;
			}
			
			int targetCode = InvenList[selectItemIndex].code;
			Item targetItem = gamemanager.Instance.itemlist[targetCode];
			
			dragImage.gameObject.SetActive(true);
			// The sprite is activated before OnPress is sent to it.
			dragImage.SendMessage("OnPress",pressOn);
			if(pressOn)
			{
				ItemSelectDoing(go,selectItemIndex);
				dragImage.spriteName = targetItem.iconfilename.ToLower();
				
				Vector3 tou = go.transform.position;
				// Starts the drag sprite 10 units above the pressed slot.
				dragImage.transform.position = new Vector3(tou.x, tou.y +10, tou.z);
			}
			else
			{
				dragImage.gameObject.SetActive(false);
				eQArea.gameObject.SetActive(false);
				// Only a release made while the sprite overlapped the equip area sets the
				// evolution target.
				if(onEQArea)
				{
					onEQArea =false;
					
					this.targetItem = InvenList[selectItemIndex];
					EQBGReset();
				}
			}
			
			
		}
		
	}
	
	void OnEQAreaCheck()
	{
		// The previous state and both sprites go in, and the result replaces onEQArea.
		onEQArea = InOBJCheck(onEQArea, dragImage, eQArea);
	}
	
	void ItemSelectDoing(GameObject go, int selectItemIndex)
	{
		// Hides every check mark before showing the pressed slot's one, so at most one slot is
		// highlighted.
		for(int i = 0 ; i < InvenItemObjList.Count; i++)
		{
			UISprite eqCheck = InvenItemObjList[i].transform.FindChild("CheckImage").GetComponent<UISprite>();
			eqCheck.gameObject.SetActive(false);
		}
		
		UISprite eQCheckImage = go.transform.FindChild("CheckImage").GetComponent<UISprite>();
		eQCheckImage.gameObject.SetActive(true);
		
	}
	
	void EQBGReset()
	{
		// Expects targetItem to be non-null; DoingPress calls this right after setting it.
		Item targetItem123 = gamemanager.Instance.itemlist[targetItem.code];
	}
#endregion
	
	void Update()
	{
		
	}
}
