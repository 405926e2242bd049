/*
 * Shows inventory items as a stack of pages cloned from a page prefab, each holding up to
 * MaxInventorySlots slots, and moves between pages by tap or vertical drag. Items are stored by
 * category key; Make rebuilds the category dropdown, and Sort orders the chosen list, rebuilds all
 * pages through SetSlot and SetPage, and fills the slots near the current page in UpdateSlot.
 * mCurPage is one-based while page keys in mInventoryObjList are zero-based, and mCurrentShowList
 * maps each visible slot object to its item so clicks can be resolved. Pages beyond mItemMaxCount
 * can be locked, and the answer to an extend request relocks them with the new capacity.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class BaseDragPageInventory : BaseInventory
{
    /// <summary>
    /// Resource path of the page prefab loaded for every page in SetPage; NonSerialized keeps
    /// serialized scene values from overriding it.
    /// </summary>
    [System.NonSerialized]
    public string OrigDataPath = "Prefabs/MainMenu/InventoryPage_4";

    /// <summary>
    /// One GameObject per page, in page order.
    /// </summary>
    protected List<GameObject> mInventoryPageObjList = new List<GameObject>();
    /// <summary>
    /// Slot objects of each page, keyed by zero-based page index.
    /// </summary>
    protected Dictionary<int, List<GameObject>> mInventoryObjList = new Dictionary<int, List<GameObject>>();
    /// <summary>
    /// Slots per page; also the divisor in page, slot and lock arithmetic.
    /// </summary>
    protected int MaxInventorySlots = 16;


    // Method-Override BaseInventory
    public override void Reset()
    {
        // Destroys every page and clears items, the visible-slot map and sort keys, so Make must
        // run again before anything shows.
        mItemList.Clear();

        for (int i = 0; i < mInventoryPageObjList.Count; i++)
        {
            Destroy(mInventoryPageObjList[i]);
        }
        mInventoryPageObjList.Clear();
        mInventoryObjList.Clear();
        mCurrentShowList.Clear();
        mSortKeys.Clear();
    }

    void Awake()
    {
        Init();
    }

    void OnEnable()
    {        
        // Subscribed only while enabled and removed in OnDisable, so a disabled inventory no
        // longer reacts to packets.
        Networker.Instance.onResivePacket += OnRecivePacket;
    }
    void OnDisable()
    {
        Networker.Instance.onResivePacket -= OnRecivePacket;
    }

    /// <summary>
    /// Orders by sortIndex descending, then index ascending: sortIndex 5 comes before 3, and two
    /// items with sortIndex 3 and indices 2 and 7 keep 2 first.
    /// </summary>
    private int SortItem(InventoryItem lhs, InventoryItem rhs)
    {
        if (lhs.sortIndex > rhs.sortIndex)
        {
            return -1;
        }
        else
        {
            if (lhs.sortIndex < rhs.sortIndex)
            {
                return 1;
            }
            return lhs.index.CompareTo(rhs.index);
        }
    }

    protected override void Init()
    {
        // Init requires PagePanel, LabelPanel/MaxPage and LabelPanel/NowPage to exist.
        Transform pagePanel = transform.FindChild("PagePanel");
        for (int i = 0; i < pagePanel.childCount; i++)
        {
            // Every page-panel button goes through OnClick, which dispatches by object name such
            // as BeforePage, NextPage or BtnConfirm.
            UIEventListenerSM.Get(pagePanel.GetChild(i).gameObject).onClick = OnClick;
        }
        mLabelMaxPage = transform.FindChild("LabelPanel/MaxPage").GetComponent<UILabel>();
        mLabelCurPage = transform.FindChild("LabelPanel/NowPage").GetComponent<UILabel>();

        Transform mainSortObject = transform.FindChild("MainSort");
        if (mainSortObject != null)
        {
            UIEventListenerSM.Get(mainSortObject.gameObject).onClick += OnClick;
        }

        mCurPage = 1;
        // Init fixes the page count at five; mMaxPage is both the number of pages built and the
        // upper bound for mCurPage.
        mMaxPage = 5;
    }

    /// <summary>
    /// Rebuilds the category dropdown: entry 0 is a fixed first label, then each distinct key of
    /// mItemList follows in dictionary order with indices 1, 2 and so on. Does nothing without a
    /// MainSort child.
    /// </summary>
    private void InitSortUI()
    {
        Transform mainSortObject = transform.FindChild("MainSort");
        if (mainSortObject == null)
            return;

        for (int i = 0; i < mSortObj.Count; i++)
        {
            Destroy(mSortObj[i]);
        }
        mSortKeys.Clear();

        mSortText = transform.FindChild("MainSort/SortText").GetComponent<UILabel>();
        mMainSort = transform.FindChild("MainSort/SortList").gameObject;

        // Unless mItemList has a key of this name, choosing this entry makes GetItemList return
        // all categories merged.
        NewSortUI("전체", 0);

        int index = 1;
        for (int i = 0; i < mItemList.Count; i++)
        {
            KeyValuePair<string, List<InventoryItem>> item = mItemList.ElementAt(i);
            if (!mSortKeys.Contains(item.Key))
            {
                NewSortUI(item.Key, index);
                // index grows only when a key is added, so it stays equal to each entry's position
                // in mSortKeys.
                ++index;
            }
        }

        // The dropdown starts closed; the MainSort button toggles it.
        mMainSort.SetActive(false);
    }

    private void NewSortUI(string name, int index)
    {
        if (mMainSort == null)
            return;

        GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/Common/SortListPanel"));
        obj.name = "MainSortList";
        obj.transform.parent = mMainSort.transform;
        // Entries stack 31 units apart, entry n at y = -31*n.
        obj.transform.localPosition = new Vector3(0, -31 * index, 0);
        obj.transform.localScale = Vector3.one;
        obj.layer = this.gameObject.layer;
        obj.transform.FindChild("text").GetComponent<UILabel>().text = name;

        // Count is the entry's position in mSortKeys; OnClick uses it to pick the key to sort by.
        UIEventListenerSM.Get(obj).Count = index;
        UIEventListenerSM.Get(obj).onClick += OnClick;


        // InitSortUI checks keys before calling, so each entry's Count matches its key's position.
        if (mSortKeys.Contains(name) == false)
        {
            mSortKeys.Add(name);
        }
        mSortObj.Add(obj);

    }

    /// <summary>
    /// Creates the key's list on first use even when item is null, so an empty category still gets
    /// a dropdown entry.
    /// </summary>
    public void AddItem(string key, InventoryItem item)
    {
        List<InventoryItem> itemList;
        if (mItemList.TryGetValue(key, out itemList) == false)
        {
            itemList = new List<InventoryItem>();
            if (item != null)
            {
                itemList.Add(item);
            }
            mItemList.Add(key, itemList);
        }
        else
        {
            if (item != null)
            {
                itemList.Add(item);
            }
        }
    }

    /// <summary>
    /// Unknown keys and null items are ignored.
    /// </summary>
    public void RemoveItem(string key, InventoryItem item)
    {
        List<InventoryItem> itemList;
        if (mItemList.TryGetValue(key, out itemList) == true)
        {
            if (item != null)
            {
                itemList.Remove(item);
            }
        }
    }

    public override void Make(string sortKey)
    {
        // The dropdown is rebuilt before Sort so mSortKeys matches the current categories.
        InitSortUI();
        Sort(sortKey);
    }

    /// <summary>
    /// A known key returns the stored list itself; any other key gets a new list with every
    /// category concatenated in dictionary order.
    /// </summary>
    protected List<InventoryItem> GetItemList(string key)
    {
        List<InventoryItem> itemList;

        if (mItemList.TryGetValue(key, out itemList) == false)
        {
            itemList = new List<InventoryItem>();
            foreach (KeyValuePair<string, List<InventoryItem>> item in mItemList)
            {
                itemList.AddRange(item.Value);
            }
        }

        return itemList;
    }

    public override void Sort(string key)
    {
        if (mSortText != null)
        {
            mSortText.text = key;
        }

        List<InventoryItem> items = GetItemList(key);
        // Sorts in place; for a known key this reorders the stored category list.
        items.Sort(new System.Comparison<InventoryItem>(SortItem));

        // InitPage is empty here, so SetSlot does the page building.
        InitPage();
        SetSlot(items);
    }

    /// <summary>
    /// Places each page relative to the current one and rebuilds the slot-to-item map for it. With
    /// mCurPage 2, page 0 sits at y=340, page 1 at 0 and page 2 at -340, and items 16 to 31 are
    /// mapped.
    /// </summary>
    private void ResetPage()
    {
        for (int p = 0; p < mInventoryPageObjList.Count; p++)
        {
            mInventoryPageObjList[p].transform.localPosition = new Vector3(mInventoryPageObjList[p].transform.localPosition.x, ((p - (mCurPage - 1)) * -340), mInventoryPageObjList[p].transform.localPosition.z);
        }

        mCurrentShowList.Clear();
        for (int j = 0; j < MaxInventorySlots; j++)
        {
            int index = ((mCurPage - 1) * MaxInventorySlots) + j;
            // Skips slots past the item count or missing from the page.
            if (mCurrentItemList.Count > index && mInventoryObjList.ContainsKey(mCurPage - 1) && mInventoryObjList[(mCurPage - 1)].Count > (index % MaxInventorySlots))
            {
                mCurrentShowList.Add(mInventoryObjList[(mCurPage - 1)][index % MaxInventorySlots], mCurrentItemList[index]);
            }
        }
    }

    private void PrevPage()
    {
        // On page 1 the counter is restored and nothing moves.
        mCurPage--;
        if (mCurPage < 1)
        {
            mCurPage = 1;
            return;
        }

        for (int p = 0; p < mInventoryPageObjList.Count; p++)
        {
            // Moving every page down 340 brings the previous page to y=0.
            Vector3 to = new Vector3(mInventoryPageObjList[p].transform.localPosition.x, mInventoryPageObjList[p].transform.localPosition.y - 340, mInventoryPageObjList[p].transform.localPosition.z);

            Hashtable hash = new Hashtable();
            hash.Add("position", to);
            hash.Add("time", 0.2f);
            hash.Add("easetype", iTween.EaseType.linear);
            hash.Add("islocal", true);
            // MoveStart and MoveDone receive this inventory's own GameObject, so its colliders are
            // off during the 0.2 second slide.
            hash.Add("onstarttarget", this.gameObject);
            hash.Add("onstart", "MoveStart");
            hash.Add("onstartparams", this.gameObject);
            hash.Add("oncompletetarget", this.gameObject);
            hash.Add("oncomplete", "MoveDone");
            hash.Add("oncompleteparams", this.gameObject);
            hash.Add("ignoretimescale", true);

            // Stops a running slide first so a quick second tap starts from the current position.
            iTween.Stop(mInventoryPageObjList[p].gameObject);
            iTween.MoveTo(mInventoryPageObjList[p].gameObject, hash);
        }

        // Slot objects are reused per page, so an item index maps to slot index %
        // MaxInventorySlots.
        mCurrentShowList.Clear();
        for (int j = 0; j < MaxInventorySlots; j++)
        {
            int index = ((mCurPage - 1) * MaxInventorySlots) + j;
            if (mCurrentItemList.Count > index)
            {
                mCurrentShowList.Add(mInventoryObjList[(mCurPage - 1)][index % MaxInventorySlots], mCurrentItemList[index]);
            }
        }

        // Only the new page and its neighbours are refilled.
        UpdateSlot();
        UpdateLabel();
    }

    private void NextPage()
    {
        mCurPage++;
        // Clamped at mMaxPage; nothing moves when already on the last page.
        if (mCurPage > mMaxPage)
        {
            mCurPage = mMaxPage;
            return;
        }

        for (int p = 0; p < mInventoryPageObjList.Count; p++)
        {
            // Moving every page up 340 brings the next page to y=0.
            Vector3 to = new Vector3(mInventoryPageObjList[p].transform.localPosition.x, mInventoryPageObjList[p].transform.localPosition.y + 340, mInventoryPageObjList[p].transform.localPosition.z);
            
            Hashtable hash = new Hashtable();
            hash.Add("position", to);
            hash.Add("time", 0.2f);
            hash.Add("easetype", iTween.EaseType.linear);
            hash.Add("islocal", true);
            hash.Add("onstarttarget", this.gameObject);
            hash.Add("onstart", "MoveStart");
            hash.Add("onstartparams", this.gameObject);
            hash.Add("oncompletetarget", this.gameObject);
            hash.Add("oncomplete", "MoveDone");
            hash.Add("oncompleteparams", this.gameObject);
            hash.Add("ignoretimescale", true);

            iTween.Stop(mInventoryPageObjList[p].gameObject);
            iTween.MoveTo(mInventoryPageObjList[p].gameObject, hash);
        }

        mCurrentShowList.Clear();
        for (int j = 0; j < MaxInventorySlots; j++)
        {
            int index = ((mCurPage - 1) * MaxInventorySlots) + j;
            if (mCurrentItemList.Count > index)
            {
                mCurrentShowList.Add(mInventoryObjList[(mCurPage - 1)][index % MaxInventorySlots], mCurrentItemList[index]);
            }
        }

        UpdateSlot();
        UpdateLabel();
    }

    /// <summary>
    /// Refills the current page and its direct neighbours so they are ready when they slide in.
    /// With mCurPage 1 and mMaxPage 5 it fills pages 0 and 1; with mCurPage 5, pages 3 and 4. Slot
    /// s on page p shows item p*MaxInventorySlots + s.
    /// </summary>
    private void UpdateSlot()
    {
        int mainPage = mCurPage - 1;

        int fromPage = mainPage - 1;
        if (fromPage < 0)
        {
            fromPage = 0;
        }

        int toPage = mainPage + 1;
        if (toPage > (mMaxPage - 1))
        {
            toPage = (mMaxPage - 1);
        }

        for (int p = fromPage; p <= toPage; p++)
        {
            for (int s = 0; s < MaxInventorySlots; s++)
            {
                int index = (p * MaxInventorySlots) + s;
                UITexture iconTexture = null;
                // Each slot part is optional; parts without a matching child are skipped.
                if (mInventoryObjList[p][s].transform.FindChild("IconImage") != null)
                {
                    iconTexture = mInventoryObjList[p][s].transform.FindChild("IconImage").GetComponent<UITexture>();
                }

                UILabel nameLabel = null;
                if (mInventoryObjList[p][s].transform.FindChild("Name") != null)
                {
                    nameLabel = mInventoryObjList[p][s].transform.FindChild("Name").GetComponent<UILabel>();
                }

                UILabel levelLabel = null;
                if (mInventoryObjList[p][s].transform.FindChild("Level") != null)
                {
                    levelLabel = mInventoryObjList[p][s].transform.FindChild("Level").GetComponent<UILabel>();
                }

                UISprite bgSprite = null;
                if (mInventoryObjList[p][s].transform.FindChild("Background") != null)
                {
                    bgSprite = mInventoryObjList[p][s].transform.FindChild("Background").GetComponent<UISprite>();
                }

                UILabel equipLabel = null;
                if (mInventoryObjList[p][s].transform.FindChild("EQLabel") != null)
                {
                    equipLabel = mInventoryObjList[p][s].transform.FindChild("EQLabel").GetComponent<UILabel>();
                }

                UISprite hpSprite = null;
                if (mInventoryObjList[p][s].transform.FindChild("Gauge/Foreground") != null)
                {
                    hpSprite = mInventoryObjList[p][s].transform.FindChild("Gauge/Foreground").GetComponent<UISprite>();
                }

                UISprite deadSprite = null;
                if (mInventoryObjList[p][s].transform.FindChild("Dead") != null)
                {
                    deadSprite = mInventoryObjList[p][s].transform.FindChild("Dead").GetComponent<UISprite>();
                }

                // Slots past the end of the list are blanked and get the empty box background.
                if (mCurrentItemList.Count <= index)
                {
                    if (iconTexture != null)
                    {
                        iconTexture.mainTexture = null;
                    }

                    if (nameLabel != null)
                    {
                        nameLabel.text = string.Empty;
                    }

                    if (levelLabel != null)
                    {
                        levelLabel.text = string.Empty;
                    }

                    if (bgSprite != null)
                    {
                        bgSprite.spriteName = "itemBox2";
                    }

                    if (equipLabel != null)
                    {
                        equipLabel.text = string.Empty;
                    }

                    if (hpSprite != null)
                    {
                        hpSprite.fillAmount = 0.0f;
                    }

                    if (deadSprite != null)
                    {
                        deadSprite.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (iconTexture != null)
                    {
                        iconTexture.mainTexture = LoadTexture("Icon/" + mCurrentItemList[index].textureName);
                        if (iconTexture.mainTexture == null)
                        {
                            // Falls back to the default icon when the item's texture does not
                            // load.
                            iconTexture.mainTexture = LoadTexture("Icon/" + mDefaultIconName);
                        }
                    }

                    if (nameLabel != null)
                    {
                        string itemName = string.Empty;
                        itemName = itemName + mCurrentItemList[index].itemName;
                        nameLabel.text = itemName;
                    }

                    if (levelLabel != null)
                    {
                        levelLabel.text = mCurrentItemList[index].itemLevel;
                    }

                    if (bgSprite != null)
                    {
                        bgSprite.spriteName = mCurrentItemList[index].backGround;
                    }

                    if (equipLabel != null)
                    {
                        equipLabel.text = mCurrentItemList[index].equip;
                        equipLabel.color = mCurrentItemList[index].equipColor;
                    }

                    if (hpSprite != null)
                    {
                        hpSprite.fillAmount = 0.0f;
                        if(mCurrentItemList[index].curHp > 0 && mCurrentItemList[index].maxHp > 0)
                        {
                            // The float cast avoids integer division: 30 of 60 HP gives 0.5, and
                            // values above the maximum are capped at 1.
                            float Gauge = (float)(mCurrentItemList[index].curHp / (float)mCurrentItemList[index].maxHp);
                            hpSprite.fillAmount = ((Gauge >= 1.0f) ? 1.0f : Gauge);
                        }
                    }

                    if (deadSprite != null)
                    {
                        deadSprite.gameObject.SetActive(false);
                        // The dead marker shows when current or maximum HP is zero or below.
                        if(mCurrentItemList[index].curHp <= 0 || mCurrentItemList[index].maxHp <= 0)
                        {
                            deadSprite.gameObject.SetActive(true);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Replaces the shown list and rebuilds all pages from scratch; a null list leaves everything
    /// unchanged.
    /// </summary>
    private void SetSlot(List<InventoryItem> itemList)
    {
        if (itemList == null)
            return;

        mCurrentItemList = itemList;

        for (int p = 0; p < mInventoryPageObjList.Count; p++)
        {
            // Destroy takes effect later in the frame, but the lists are cleared now so SetPage
            // fills fresh ones.
            Destroy(mInventoryPageObjList[p]);
        }
        mInventoryPageObjList.Clear();
        mInventoryObjList.Clear();

        SetPage();
        UpdateSlot();
    }

    private void SetPage()
    {
        Transform mainPageObject = transform.FindChild("ItemPanel");
        for (int p = 0; p < mMaxPage; p++)
        {
            GameObject TempObj = Resources.Load(OrigDataPath) as GameObject;
            GameObject PageObjt = Instantiate(TempObj) as GameObject;
            PageObjt.name = "Page_" + p.ToString();
            PageObjt.transform.parent = mainPageObject;

            PageObjt.transform.localScale = Vector3.one;
            // Same layout as ResetPage: page p sits (p - (mCurPage - 1)) * 340 below the current
            // page.
            PageObjt.transform.localPosition = new Vector3(0, ((p - (mCurPage - 1)) * -340), 0);

            BiUtil.LayerChange(PageObjt.transform, LayerMask.LayerToName(mainPageObject.gameObject.layer));

            mInventoryPageObjList.Add(PageObjt);

            BaseDragPageInventoryPage PageScript = PageObjt.GetComponent<BaseDragPageInventoryPage>();
            if (PageScript != null)
            {
                PageScript.parantInventory = this;
                if (mLock == false)
                {
                    PageScript.Set_LockUI(OnClick, false);
                }
                else
                {
                    //unlock
                    if (NoneLock)
                    {                        
                        PageScript.Set_LockUI(OnClick, false);
                    }
                    //lock
                    else
                    {
                        // Integer division of capacity by slots per page: with mItemMaxCount 40,
                        // pages 1 and 2 stay open and page 3 onward is locked.
                        int UnLockPage = mItemMaxCount / MaxInventorySlots;
                        if ((p + 1) > UnLockPage)
                        {
                            PageScript.Set_LockUI(OnClick, true);
                        }
                        else
                        {
                            PageScript.Set_LockUI(OnClick, false);
                        }
                    }
                }
            }


            List<GameObject> itemList = new List<GameObject>();
            for (int k = 0; k < MaxInventorySlots; k++)
            {
                // Slots are looked up as Item0 to Item15 and renamed Item so OnClick treats them
                // alike, with Count keeping k.
                Transform comp = PageObjt.transform.FindChild("Item" + k);
                if (comp != null)
                {
                    comp.gameObject.name = "Item"; //Name 통일
                    UIEventListenerSM.Get(comp.gameObject).onClick = OnClick;
                    UIEventListenerSM.Get(comp.gameObject).Count = k;
                    UIEventListenerSM.Get(comp.gameObject).onPress = Press;

                    // Press and Drag let a swipe start from any slot.
                    UIEventListenerSM.Get(comp.gameObject).onDrag = Drag;
                    itemList.Add(comp.gameObject);
                }
            }

            mInventoryObjList.Add(p, itemList);
        }

        UpdateLabel();
        // ResetPage runs after all pages exist so the current page's slots can be mapped.
        InitPage();
        ResetPage();
    }

    protected override void InitPage()
    {
    }

    private void UpdateLabel()
    {
        if (mLabelMaxPage != null)
        {
            mLabelMaxPage.text = mMaxPage.ToString();
        }
        if (mLabelCurPage != null)
        {
            mLabelCurPage.text = mCurPage.ToString();
        }
    }

    /// <summary>
    /// Returns the item's own index, not the slot position, or -1 when the slot shows nothing.
    /// </summary>
    protected override int SelectedItem(GameObject inventorySlot)
    {
        InventoryItem invenItem = null;
        if(mCurrentShowList.TryGetValue(inventorySlot, out invenItem) == true)
        {
            return invenItem.index;
        }
        return -1;
    }

    protected InventoryItem GetSelectedItem(GameObject inventorySlot)
    {
        InventoryItem invenItem = null;
        if(mCurrentShowList.TryGetValue(inventorySlot, out invenItem) == true)
        {
            return invenItem;
        }
        return null;
    }
    
    #region PACKET
    /// <summary>
    /// Sends the extend request only on OK and with at least 100 cash; the extend type is stored so
    /// OnRecivePacket knows which capacity to read.
    /// </summary>
    private void InvenPlus(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
        {
            if (NetDataManager.Instance.userData.Cash < 100) // 캐시 100개가 필요합니다.
            {
                BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100062), null);
            }
            else
            {
                NetDataManager.Instance.InvenType = mExtendType;
                Net.PacketExtendInvenReq Packet = new Net.PacketExtendInvenReq();

                Packet.ExtendType = mExtendType;

                Networker.Instance.mIOCPClient.send(Packet, false);
            }
        }
    }
    #endregion

    #region EVENT HANDLER
    public override void OnClick(GameObject go)
    {
        // Count is the key position for sort entries and the slot number for items.
        int Index = UIEventListenerSM.Get(go).Count;
        if (go.name == "MainSort")
        {
            if (mMainSort != null)
            {
                mMainSort.SetActive(!mMainSort.activeInHierarchy);
                transform.FindChild("MainSort/Check").gameObject.SetActive(!transform.FindChild("MainSort/Check").gameObject.activeInHierarchy);
            }
        }
        else if (go.name == "MainSortList")
        {
            if (mMainSort != null)
            {
                mMainSort.SetActive(false);
                transform.FindChild("MainSort/Check").gameObject.SetActive(!transform.FindChild("MainSort/Check").gameObject.activeInHierarchy);
            }
            // Index comes from NewSortUI and matches the key's position in mSortKeys.
            Sort(mSortKeys[Index]);            
        }
        else if (go.name == "BeforePage")
        {
            PrevPage();
        }
        else if (go.name == "BtnConfirm")
        {
            BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100344), InvenPlus);
        }
        else if (go.name == "NextPage")
        {
            NextPage();
        }
        else if (go.name == "Item")
        {
            if (Index != -1)
                SelectedItem(go);
        }
    }

    public override void OnRecivePacket(int packet)
    {
        if (Net.PacketExtendInvenAns.getid() == packet)
        {
            // Type 1 reads the item capacity and type 2 the partner capacity; other values keep
            // mItemMaxCount.
            if (NetDataManager.Instance.InvenType == 1)
            {
                mItemMaxCount = NetDataManager.Instance.userData.MaxInven;
            }
            else if (NetDataManager.Instance.InvenType == 2)
            {
                mItemMaxCount = NetDataManager.Instance.userData.MaxPartner;
            }

            // Applies the same lock rule as SetPage to the existing pages using the new capacity.
            for (int i = 0; i < mInventoryPageObjList.Count; i++)
            {
                BaseDragPageInventoryPage PageScript = mInventoryPageObjList[i].GetComponent<BaseDragPageInventoryPage>();
                if (PageScript != null)
                {
                    PageScript.parantInventory = this;
                    if (mLock == false)
                    {
                        PageScript.Set_LockUI(OnClick, false);
                    }
                    else
                    {
                        //unlock
                        if (NoneLock)
                        {
                            PageScript.Set_LockUI(OnClick, false);
                        }
                        //lock
                        else
                        {
                            int UnLockPage = mItemMaxCount / MaxInventorySlots;
                            if ((i + 1) > UnLockPage)
                            {
                                PageScript.Set_LockUI(OnClick, true);
                            }
                            else
                            {
                                PageScript.Set_LockUI(OnClick, false);
                            }
                        }
                    }
                }
            }

            BiSingleton<UIMgr>.Instance.OpenOKPopup("가방이 확장되었습니다.", null);
        }
    }
    #endregion

    #region Animation Callback
    /// <summary>
    /// Turns off colliders under the given object and PagePanel so no taps land mid-slide; MoveDone
    /// turns them back on.
    /// </summary>
    public void MoveStart(UnityEngine.Object targetObj)
    {
        GameObject targetOnj = targetObj as GameObject;
        if (targetOnj != null)
        {
            Collider[] colliders = targetOnj.GetComponentsInChildren<Collider>();
            foreach (Collider collider in colliders)
            {
                collider.enabled = false;
            }
        }

        Transform mainPageObject = transform.FindChild("PagePanel");
        if (mainPageObject != null)
        {
            Collider[] colliders = mainPageObject.GetComponentsInChildren<Collider>();
            foreach (Collider collider in colliders)
            {
                collider.enabled = false;
            }
        }
    }
    public void MoveDone(UnityEngine.Object targetObj)
    {
        GameObject targetOnj = targetObj as GameObject;
        if (targetOnj != null)
        {
            Collider[] colliders = targetOnj.GetComponentsInChildren<Collider>();
            foreach (Collider collider in colliders)
            {
                collider.enabled = true;
            }
        }

        Transform mainPageObject = transform.FindChild("PagePanel");
        if (mainPageObject != null)
        {
            Collider[] colliders = mainPageObject.GetComponentsInChildren<Collider>();
            foreach (Collider collider in colliders)
            {
                collider.enabled = true;
            }
        }
    }
    #endregion


    #region DRAG
    /// <summary>
    /// DragToggle holds whether a press is down; isDraging holds whether a swipe coroutine is
    /// running, so each press starts at most one.
    /// </summary>
    private bool DragToggle = false;
    private bool isDraging = false;
    
    public virtual void Press(GameObject go, bool pressed)
    {
        DragToggle = pressed;
    }

    public virtual void Drag(GameObject go, Vector2 delta)
    {
        if(DragToggle == true && isDraging == false)
        {
            isDraging = true;
            // The sign of the first nonzero vertical delta decides the direction; a zero delta
            // leaves the swipe unarmed so a later drag can start it.
            if(delta.y > 0)
            {
                //up
                StartCoroutine(DragMoving(true));
            }
            else if(delta.y < 0)
            {
                //down
                StartCoroutine(DragMoving(false));
            }
            else
            {
                isDraging = false;
            }            
        }
    }

    /// <summary>
    /// Waits frame by frame until release, then pages once: an upward drag goes to the next page, a
    /// downward one to the previous. In tutorial mode the release only ends the swipe.
    /// </summary>
    IEnumerator DragMoving(bool slideup)
    {
        while (true)
        {
            yield return null;
            if (DragToggle == false)
            {
                if (TutorialManager.Instance.bTutorialMode == false)
                {
                    if(slideup)
                    {
                        NextPage();
                    }
                    else
                    {
                        PrevPage();
                    }                    
                }
                isDraging = false;
                break;
            }            
        }
    }
    #endregion
}
