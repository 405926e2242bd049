/*
 * Drives a paged grid of item slots. Subclasses fill keyed lists with AddItem, then Make builds
 * the sort drop-down from the keys, and Sort orders one list and draws the current page. The slots
 * are the children named Item1, Item2 and so on, found in Init; each page holds as many items as
 * there are slots, and the page count is the number of indicator dots. UpdateSlot keeps the drawn
 * list and a slot-to-item map, which paging redraws and the press, drag and select hooks read. An
 * extension request, sent after a confirm popup and a cash check, raises the item cap when its
 * answer packet arrives, which moves the lock overlay shown on pages past that cap.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class BaseInventory : TextureLoader
{	
	#region inventoryItem
	/// <summary>
	/// Display record for one slot. index is its position in the caller's source list and is what
	/// the select, drag and cancel hooks return; sortIndex orders items, higher first.
	/// </summary>
	public class InventoryItem
	{
		public string textureName;
		public int index;
		public int sortIndex;
		
		public string itemName;
		public string itemLevel;
		public string backGround;
		public string equip;
		public int curHp;
		public int maxHp;
		public bool maxLevel;
		public byte payType;

		public Color equipColor = Color.white;
	}
	#endregion
	protected string mDefaultIconName;

	/// <summary>
	/// Labels of the sort drop-down entries in entry order, so an entry's Count indexes into this
	/// list.
	/// </summary>
	protected List<string> mSortKeys = new List<string>();
	/// <summary>
	/// Maps each slot object to the item drawn in it and is rebuilt on every redraw; empty slots
	/// have no entry.
	/// </summary>
	protected Dictionary<GameObject, InventoryItem> mCurrentShowList = new Dictionary<GameObject, InventoryItem>();
	/// <summary>
	/// The list last drawn, kept so the page buttons can redraw it.
	/// </summary>
	protected List<InventoryItem> mCurrentItemList =null;

	/// <summary>
	/// Item lists by sort key; the drop-down offers one entry per key.
	/// </summary>
	protected Dictionary<string, List<InventoryItem>> mItemList = new Dictionary<string, List<InventoryItem>>();

	/// <summary>
	/// Slot objects in Item1, Item2 order; its count is the page size.
	/// </summary>
	protected List<GameObject> tj = new List<GameObject>();
	
	/// <summary>
	/// Replaced in Init by the number of page dots; mCurPage starts at 1 there.
	/// </summary>
	protected int mMaxPage=10;
	protected int mCurPage;
	
	protected List<GameObject> mSortObj = new List<GameObject>();
	
	protected UILabel mSortText;
	protected GameObject mMainSort;
	
	/// <summary>
	/// True only when a drawn list exists and holds at least one item.
	/// </summary>
	public bool mCurrentItemExist
	{
		get{
			if(mCurrentItemList!=null)
			{
				if(mCurrentItemList.Count>0)
					return true;
				else return false;
			}
			return false;
		}
	}

	/// <summary>
	/// While false, UpdateLockUI returns at once, so the lock overlay keeps whatever state it has.
	/// </summary>
	protected bool mLock = true;
	public bool NoneLock = false;
	/// <summary>
	/// Sent as the extension type and copied to NetDataManager so the answer handler knows which
	/// cap to read.
	/// </summary>
	protected byte mExtendType = 1;
	
	protected UILabel mLabelCurPage;
	protected UILabel mLabelMaxPage;
	
	/// <summary>
	/// Unlocked item capacity; pages beyond it, counted in whole pages of slots, show the lock
	/// overlay.
	/// </summary>
	protected int mItemMaxCount = 0;
	private GameObject mLockUI;
	public bool resetpage;
	#region UiData
	/// <summary>
	/// Child paths looked up under each slot; when a child is missing, that part of the slot is
	/// simply skipped.
	/// </summary>
	private string strItemIcon = "Texture";
	private string strItemName = "Lab_Top/Name";
	private string strItemLevel = "Lab_Top/Level";
	private string strPossess = "Lab_Top/Possess";
	private string strItemGrade = "Grade";
	private string strItemBox = "Box_Card1";
	private string strItemHole = "Box_halidom3";
	private string strItemWrongJob = "Lab_Bottom/Bot1";
	private string strItemEquip = "Lab_Bottom/Bot2";
	private string strItemCount = "Lab_Bottom/Bot3";
	private string strGauge = "ProgressBar/Bar";
	#endregion
	
	protected List<GameObject> mDotObjList = new List<GameObject>();
	
	/// <summary>
	/// If no list is stored under string.Empty, GetItemList merges every list, so this counts items
	/// across all keys.
	/// </summary>
	public int itemCount
	{
		get{
			return GetItemList(string.Empty).Count;
		}
	}

	#region interface
	/// <summary>
	/// Clears data, keys and the slot map only; the slots stay drawn until the next UpdateSlot.
	/// </summary>
	public virtual void Reset()
	{
		mItemList.Clear();
		mCurrentShowList.Clear();
		mSortKeys.Clear();
		
	}
	#endregion
	
	void Awake()
	{
		Init();
	}
	/// <summary>
	/// Subscribes while enabled and unsubscribes in OnDisable, so a disabled inventory ignores
	/// packets and the handler does not stay attached.
	/// </summary>
	void OnEnable()
	{
		Networker.Instance.onResivePacket += this.OnRecivePacket;
	}
	
	void OnDisable()
	{
		Networker.Instance.onResivePacket -= this.OnRecivePacket;
	}
	/// <summary>
	/// Orders by sortIndex descending, then by index ascending. For example, items given as
	/// (sortIndex, index) (5,2), (5,0), (9,1) sort to (9,1), (5,0), (5,2).
	/// </summary>
	int SortItem(InventoryItem lhs, InventoryItem rhs)
	{
		if(lhs.sortIndex > rhs.sortIndex) return -1;
		else if(lhs.sortIndex < rhs.sortIndex) return 1;
		
		return lhs.index.CompareTo(rhs.index);
	}
	protected virtual void Init()
	{
		Transform mScrollViewT = this.transform;
		if (mScrollViewT != null)
		{
			// Probes Item1..ItemN for N children; a child with another name just leaves its number
			// unmatched.
			for (int i = 0 ; i < mScrollViewT.childCount ; i ++ )
			{
				Transform t = mScrollViewT.FindChild("Item" + (i+1));
				if (t == null)
					continue;
				
				// Renamed to Item because OnPress and OnDrag act only on objects of that name;
				// Count keeps the zero-based slot position.
				t.gameObject.name = "Item";
				UIEventListenerSM.Get(t.gameObject).onDrag = this.OnDrag;
				UIEventListenerSM.Get(t.gameObject).onPress = this.OnPress;
				UIEventListenerSM.Get(t.gameObject).Count = i;
				tj.Add (t.gameObject); 

				// Blanks the labels and grade and hides the gauge, so slots show nothing before
				// the first draw.
				if(t.FindChild(strItemName) != null) t.FindChild(strItemName).GetComponent<UILabel>().text = string.Empty;
				if(t.FindChild(strItemLevel) != null) t.FindChild(strItemLevel).GetComponent<UILabel>().text = string.Empty;
				if(t.FindChild(strPossess) != null) t.FindChild(strPossess).GetComponent<UILabel>().text = string.Empty;
				if(t.FindChild(strItemGrade) != null) t.FindChild(strItemGrade).GetComponent<UISprite>().spriteName = string.Empty;
				if(t.FindChild(strGauge) != null) t.FindChild(strGauge).gameObject.SetActive(false);
			}
			
			// Every indicator child with a collider is routed to OnClick, which tells buttons such
			// as Btn_Left and Btn_Right apart by name.
			Transform pageIndi = this.transform.FindChild("Page Indicator");
			if (pageIndi != null)
			{
				for (int i = 0 ; i < pageIndi.childCount ; i ++ )
				{
					if (pageIndi.GetChild(i).GetComponent<Collider>() != null)
						UIEventListenerSM.Get(pageIndi.GetChild(i).gameObject).onClick = this.OnClick;
				}
			}
			
			Transform objT = this.transform.FindChild("Page Indicator/GameObject");
			if (objT != null)
			{
				for (int i = 0 ; i < objT.childCount ; i ++ )
				{
					// Dots are collected in Dot1, Dot2 order, so dot n-1 marks page n.
					Transform t = objT.FindChild("Dot" + (i+1));
					if (t)
						mDotObjList.Add(t.gameObject);
				}
			}
			
			Transform listT = this.transform.FindChild("Btn_Drop down list");
			if (listT != null)
			{
				UIEventListenerSM.Get(listT.gameObject).onClick += this.OnClick;
			}
			if(this.transform.FindChild("ItemPanel/Lock")!=null)
			{

				mLockUI = this.transform.FindChild("ItemPanel/Lock").gameObject;
				if(mLockUI.transform.FindChild("BtnConfirm")!=null)
				{
					UIEventListenerSM.Get(mLockUI.transform.FindChild("BtnConfirm").gameObject).onClick += this.OnClick;
				}
			}	
			mCurPage = 1;
			// The page count equals the dot count, so page buttons clamp to it.
			mMaxPage = mDotObjList.Count;
		}
	}
	
	/// <summary>
	/// Shows the lock overlay on pages past the unlocked capacity. Integer division drops a partial
	/// page: a cap of 44 with 8 slots gives 5, so page 6 and up show the lock.
	/// </summary>
	void UpdateLockUI()
	{
		if(mLock==false || mLockUI==null) return;
		if(NoneLock)
		{
			mLockUI.SetActive(false);
			return;
		}
		int maxItem = mItemMaxCount/tj.Count;

		if(mCurPage>maxItem)
		{
			mLockUI.SetActive(true);
		}else mLockUI.SetActive(false);
		
	}
	
	private void InitSortUI()
	{
		Transform listT = this.transform.FindChild("Btn_Drop down list");
		if (listT == null)
			return;
		
		// Destroys the entries from an earlier build before the drop-down is recreated.
		for (int i = 0 ; i < mSortObj.Count ; i ++ ) Destroy(mSortObj[i]);
		mSortKeys.Clear();
		
		mSortText = this.transform.FindChild("Btn_Drop down list/All").GetComponent<UILabel>();
		mMainSort = this.transform.FindChild("Btn_Drop down list/Box_SortList").gameObject;
		// The first entry always uses this localized label at index 0; each list key then takes
		// the next index.
		NewSortUI(BiLocalization.Get(100343), 0);
		
		int index = 1;
		for (int i = 0 ; i < mItemList.Count ; i ++)
		{
			var id = mItemList.ElementAt(i);
			// Skips a key already in mSortKeys, such as one equal to the first label, so entry n
			// keeps matching mSortKeys[n].
			if (!mSortKeys.Contains(id.Key))
			{
				NewSortUI(id.Key, index);
				index ++;
			}
		}
		// The drop-down starts closed; clicking Btn_Drop down list toggles it.
		mMainSort.SetActive(false);
	}
	
	private void NewSortUI(string name, int index)
	{
		if (mMainSort == null)
			return;
		
		GameObject go = (GameObject)Instantiate(Resources.Load("UIRenewal/P_SortList"));
		go.name = "MainSortList";
		go.transform.parent = mMainSort.transform;
		// Entries stack 51 units apart downward; for example, index 2 sits at y = -102.
		go.transform.localPosition = new Vector3(0, -51 * index, 0);
		go.transform.localScale = Vector3.one;
		go.layer = this.gameObject.layer;
		
		go.transform.FindChild("All").GetComponent<UILabel>().text = name;
		// Count carries the entry index that OnClick uses to pick the sort key.
		UIEventListenerSM.Get(go).Count = index;
		UIEventListenerSM.Get(go).onClick += this.OnClick;
		
		if(!mSortKeys.Contains(name)) mSortKeys.Add(name);
		
		mSortObj.Add(go);
	}
	
	public void AddItem(string key, InventoryItem item)
	{
		List<InventoryItem> items = null;
		if(mItemList.TryGetValue(key, out items) == false) {
			items = new List<InventoryItem>();
			mItemList.Add(key, items);
		}
		
		// Null items and repeats of the same object are ignored, yet a new key still gets its
		// empty list.
		if( item != null && items.Contains(item) == false) items.Add(item);
	}

	public void RemoveItem(string key, InventoryItem item)
	{
		List<InventoryItem> items = null;
		if(mItemList.TryGetValue(key, out items))
		{
			// After removal, the remaining items are renumbered 0..n-1 in list order; with an
			// unknown key nothing changes.
			items.Remove(item);
		}
		if(items!=null)
		{
			for(int i=0;i<items.Count;i++)
			{
				items[i].index = i;
			}
		}
	}

	public virtual void Make(string sortKey)
	{
		InitSortUI();
		Sort(sortKey);
		
	}
	
	/// <summary>
	/// A known key returns the stored list itself, so sorting it reorders the stored items. Any
	/// other key returns a fresh list joining all lists in dictionary order.
	/// </summary>
	protected List<InventoryItem> GetItemList(string key)
	{
		List<InventoryItem> items = null;
		if(mItemList.TryGetValue(key, out items) == false)
		{
			items = new List<InventoryItem>();
			foreach (var item in mItemList)
			{
				items.AddRange(item.Value);
			}
		}
		return items;
	}
	
	public virtual void Sort(string key)
	{
		if (mSortText != null)
			mSortText.text = key;
		
		List<InventoryItem> items = GetItemList(key);
		
		// Sorts in place, so under a known key the stored list keeps this order afterwards.
		items.Sort(SortItem);
		
		
		// InitPage runs before drawing, so a page reset takes effect on this same draw.
		InitPage ();
		UpdateSlot(items);
	}
	
	private void UpdateSlot(List<InventoryItem> itemList) 
	{
		if(itemList == null) return;
		// Kept for the page buttons; the slot map is rebuilt from scratch below.
		mCurrentItemList = itemList;
		mCurrentShowList.Clear();
		
		for (int i = 0 ; i < tj.Count ; i ++ )
		{
			// The item index for this slot on the current page. With 8 slots on page 3, slot 2
			// shows item 2 + 2*8 = 18.
			int index = i + (mCurPage - 1) * tj.Count;
			
			UITexture itemTexture = null; if(tj[i].transform.FindChild(strItemIcon) != null) itemTexture = tj[i].transform.FindChild(strItemIcon).GetComponent<UITexture>();
			UILabel itemName = null; if(tj[i].transform.FindChild(strItemName) != null) itemName = tj[i].transform.FindChild(strItemName).GetComponent<UILabel>();
			UILabel itemLevel = null; if(tj[i].transform.FindChild(strItemLevel) != null) itemLevel = tj[i].transform.FindChild(strItemLevel).GetComponent<UILabel>();
			UILabel posesse = null; if(tj[i].transform.FindChild(strPossess) != null) posesse = tj[i].transform.FindChild(strPossess).GetComponent<UILabel>();
			UISprite grade = null; if(tj[i].transform.FindChild(strItemGrade) != null) grade = tj[i].transform.FindChild(strItemGrade).GetComponent<UISprite>();
			UISprite box = null; if(tj[i].transform.FindChild(strItemBox) != null) box = tj[i].transform.FindChild(strItemBox).GetComponent<UISprite>();
			UISprite hole = null; if(tj[i].transform.FindChild(strItemHole) != null) hole = tj[i].transform.FindChild(strItemHole).GetComponent<UISprite>();
			UILabel itemEquip = null; if(tj[i].transform.FindChild(strItemEquip) != null) itemEquip = tj[i].transform.FindChild(strItemEquip).GetComponent<UILabel>();
			
			UISlider slider = null;
			if (tj[i].transform.FindChild(strGauge) != null)
				slider = tj[i].transform.FindChild(strGauge).GetComponent<UISlider>();

			UISprite dead = null;
			if (tj[i].transform.FindChild("Dead") != null)
				dead = tj[i].transform.FindChild("Dead").GetComponent<UISprite>();

			UISprite collected = null;
			if (tj[i].transform.FindChild("IsCollected") != null)
				collected = tj[i].transform.FindChild("IsCollected").GetComponent<UISprite>();
			
				// Past the end of the list the slot is emptied and gets no map entry, so the hooks
				// return -1 for it.
				if (mCurrentItemList.Count <= index)
				{
					if (itemTexture != null)
						itemTexture.mainTexture = null;
					
					if (itemName != null)
						itemName.text = string.Empty;
					
					if (itemLevel != null)
						itemLevel.text = string.Empty;
					
					if (posesse != null)
						posesse.text = string.Empty;
					
					if (grade != null)
						grade.spriteName = string.Empty;
					
					if (itemEquip != null)
						itemEquip.text = string.Empty;
					
					if (slider != null)
						slider.gameObject.SetActive(false);
					
					
					if (dead != null)
						dead.gameObject.SetActive(false);
					
					if (box != null)
						box.gameObject.SetActive(false);

					if (hole != null)
						hole.gameObject.SetActive(false);

					if (collected != null)
						collected.gameObject.SetActive(false);
					
					continue;
				}
				
				if (itemTexture != null)
				{
					itemTexture.mainTexture = LoadTexture("Icon/" + itemList[index].textureName);
					// Falls back to the default icon when the item's texture does not load.
					if (itemTexture.mainTexture == null) itemTexture.mainTexture = LoadTexture("Icon/" + mDefaultIconName);
				}
				
				if (itemName != null)
				{
					string name = string.Empty;
					name += itemList[index].itemName;
					// Names longer than six characters are cut to six plus "..", so "Excalibur"
					// shows as "Excali..".
					if (name.Length > 6)
					{
						string name2 = name.Substring(0, 6) + "..";
						itemName.text = name2;
					}
					else
						itemName.text = name;
				}
				
				if (itemLevel != null)
				{
					itemLevel.text = itemList[index].itemLevel;
				}
				
				if (posesse != null)
				{
					// The possess label fills the localized template with itemLevel.
					posesse.text = new StringBuilder().AppendFormat(BiLocalization.Get(100346), itemList[index].itemLevel).ToString();
				}
				
				if (grade != null)
					grade.spriteName = itemList[index].backGround;
				
				if (itemEquip != null)
				{
					itemEquip.text = itemList[index].equip;
					itemEquip.color = itemList[index].equipColor;
				}
				
				// put hp 
				if (slider != null)
				{
					slider.value = 0;
					
					// The gauge shows only with non-negative current HP, positive max HP and not
					// at max level; 30 of 120 gives 0.25.
					if (itemList[index].curHp >= 0 && itemList[index].maxHp > 0 && itemList[index].maxLevel == false)
					{
						float value = itemList[index].curHp / (float)itemList[index].maxHp;
						slider.value = value;
						slider.gameObject.SetActive(true);
					}
					else
					{
						slider.gameObject.SetActive(false);
					}
				}
				
				if (dead != null)
				{
					dead.gameObject.SetActive(false);
					// The dead marker shows whenever current or max HP is zero or below.
					if (itemList[index].curHp <= 0 || itemList[index].maxHp <= 0)
					{
						dead.gameObject.SetActive(true);
					}
				}
				
				if (box != null)
					box.gameObject.SetActive(true);
				
				if (hole != null)
					hole.gameObject.SetActive(true);
				
				if (collected != null)
				{
					// The collected marker is tied to equipColor being exactly red.
					if (itemList[index].equipColor == Color.red)
					{
						collected.gameObject.SetActive(true);
					}
					else
					{
						collected.gameObject.SetActive(false);
					}
				}

				//기능 추가에 따라 AddItem(item)을 통해 각 투르나멘트, 파티, 이벤트, 인벤토리 등 모을 수 있음
				mCurrentShowList.Add(tj[i], itemList[index]);
		}
		
		// Labels, the lock overlay and the page light are refreshed to match mCurPage.
		UpdateLabel();
		UpdateLockUI();
		UpdatePage();
	}
	
	protected virtual void InitPage()
	{
	    // With resetpage off, the current page survives a re-sort.
	    if(resetpage)
		{
			mCurPage = 1;
		}
	}
	
	private void UpdatePage()
	{		
		Transform light = this.transform.FindChild("Page Indicator/GameObject/Light");
		// Needs more than one dot and a dot for the current page; the light then moves to that
		// dot's world position.
		if (light != null && mDotObjList.Count > 1 && mDotObjList.Count > mCurPage -1)
			light.position = mDotObjList[mCurPage - 1].transform.position;
		
	}
	
	private void UpdateLabel()
	{
		if (mLabelMaxPage != null)
			mLabelMaxPage.text = mMaxPage.ToString();
		
		if (mLabelCurPage != null)
			mLabelCurPage.text = mCurPage.ToString();
	}

	#region event
	
	/// <summary>
	/// The three hooks return the drawn item's index, or -1 for an empty slot. OnPress and OnDrag
	/// ignore the result, so subclasses override these hooks to act on it.
	/// </summary>
	protected virtual int SelectCancleItem(GameObject inventorySlot)
	{
		InventoryItem item = null;
		if(mCurrentShowList.TryGetValue(inventorySlot, out item))
		{
			return item.index;
		}
		return -1;
	}
	
	protected virtual int SelectedItem(GameObject inventorySlot)
	{
		InventoryItem item = null;

		if(mCurrentShowList.TryGetValue(inventorySlot, out item))
		{
			return item.index;
		}
		
		return -1;
	}
	
	protected virtual int DragItem(GameObject inventorySlot, Vector2 delta)
	{
		InventoryItem item = null;
		
		if(mCurrentShowList.TryGetValue(inventorySlot, out item))
		{
			return item.index;
		}
		return -1;
	}

	/// <summary>
	/// Runs with the confirm popup's result. With less than 100 cash it shows a popup and sends
	/// nothing.
	/// </summary>
	private void InvenPlus(OkPopupUI.Button button)
	{
		if (button == OkPopupUI.Button.OK)
		{
			if(NetDataManager.Instance.userData.Cash <100)
			{

				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100062), null);
				return;
			}
			// Stored before sending so OnRecivePacket knows which cap to read when the answer
			// arrives.
			NetDataManager.Instance.InvenType = mExtendType;
			
			Net.PacketExtendInvenReq packet = new Net.PacketExtendInvenReq();
			packet.ExtendType =mExtendType;
			Networker.Instance.mIOCPClient.send(packet, false);
		}
	}
	public virtual void OnClick(GameObject go)
	{
		// Count only matters for sort entries, where it indexes mSortKeys.
		int index = UIEventListenerSM.Get(go).Count;

		if (go.name == "Btn_Drop down list")
		{
			if (mMainSort != null)
				mMainSort.SetActive(!mMainSort.activeInHierarchy);
		}
		else if (go.name == "MainSortList")
		{
			if (mMainSort != null)
				mMainSort.SetActive(false);
			
			Sort(mSortKeys[index]);
		}
		else if (go.name == "Btn_Left")
		{
			// At page 1 the page stays 1 and nothing is redrawn; otherwise the kept list is drawn
			// for the new page.
			--mCurPage;
			if (mCurPage < 1)
				mCurPage = 1;
			else
				UpdateSlot(mCurrentItemList);
		}
		else if (go.name == "BtnConfirm")
		{
			BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100344), this.InvenPlus);
		}
		else if (go.name == "Btn_Right")
		{
			// Clamped at mMaxPage without a redraw, the same way Btn_Left stops at page 1.
			++mCurPage;
			if (mCurPage > mMaxPage)
				mCurPage = mMaxPage;
			else
				UpdateSlot(mCurrentItemList);
		}
	}

	public void OnPress(GameObject go, bool state)
	{
		int index = UIEventListenerSM.Get(go).Count;
		
		//아이템 선택 추가
		if (go.name == "Item")
		{
			if (state)
			{
				if (index != -1)
					SelectedItem(go);
			}
			else
			{
				if (index != -1)
					SelectCancleItem(go);
			}
		}
	}
	
	public void OnDrag(GameObject go, Vector2 delta)
	{
		int index = UIEventListenerSM.Get(go).Count;
		
		if (go.name == "Item")
		{
			if (index != -1)
				DragItem(go, delta);
		}
	}

	/// <summary>
	/// Handles only the inventory-extension answer. InvenType 1 reads the MaxInven cap, 2 reads
	/// MaxPartner, and any other value leaves the cap unchanged before the lock overlay is
	/// refreshed.
	/// </summary>
	public virtual void OnRecivePacket(int packet)
	{
		if(Net.PacketExtendInvenAns.getid() == packet)
		{
			if(NetDataManager.Instance.InvenType ==1)
				mItemMaxCount= NetDataManager.Instance.userData.MaxInven;
			else if(NetDataManager.Instance.InvenType==2)
				mItemMaxCount = NetDataManager.Instance.userData.MaxPartner;
			
			UpdateLockUI();

				
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100345), null);
		}
	}

	#endregion
	/// <summary>
	/// Items per page, equal to the slot count.
	/// </summary>
	public int MaxItem_eachPage {
		get { return tj.Count; }
	}
	
}
