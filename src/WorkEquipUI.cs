/*
 * A popup for one piece of equipment: it shows the item's stats and its three gem sockets, unlocks
 * sockets and sets gems in them through the server. Opening it, or setting selectItem, goes
 * through RequstItemList, which fetches cached inventory lists 1, 2 and 3 one request at a time;
 * each list answer re-enters it until all three exist, and then Reset draws the panel. Picking an
 * item in the item tab opens a detail popup whose button calls EquipAttach, which makes it
 * mSelectItem and redraws it through ResetEquip. Socket cards either start an unlock (a
 * PacketInSocketReq of Type 1) or mark a slot for a gem (Type 2). mRequest records which request
 * is pending, so that PacketInSocketAns is routed to SocketReset or EquipGemBySocket; in tutorial
 * step 9 the same changes are made locally without a packet.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Text;
using Net;

/// <summary>
/// Of the GamePopupUI overrides here, Init, OnTranslation, Open, OnClick and OnRecivePacket call
/// the base version, while Reset does not.
/// </summary>
class WorkEquipUI : GamePopupUI
{
    // 작업 DB 데이타.
    private ItemInventory itemInven;
    /// <summary>
    /// Both inventories are components added to Itembox2 and Itembox3 at runtime in InitInventory,
    /// and they are shown as two tabs.
    /// </summary>
    private JewelyItemInventory gemInven;

    /// <summary>
    /// The equipment drawn in Itembox1, or null when the panel is detached. Its Socket1..Socket3
    /// fields hold an E_SOCKET_STATE value, or the item code of the gem set in that socket.
    /// </summary>
    Net.InventoryItem mSelectItem;
    /// <summary>
    /// Holds the item picked in the list while its detail popup is open; EquipAttach promotes it to
    /// mSelectItem when the popup button is pressed.
    /// </summary>
    Net.InventoryItem mTempItem;
    /// <summary>
    /// The gem picked for setting. SocketReset writes its code into the socket, or 0 when it is
    /// null, which the unlock path relies on.
    /// </summary>
    Net.InventoryItem mSelectGem;

    /// <summary>
    /// Set just before each PacketInSocketReq is sent and read when PacketInSocketAns arrives, so
    /// only one socket request should be pending at a time.
    /// </summary>
    E_REQUEST mRequest;
    /// <summary>
    /// Cast to int when it is sent as CharacterIDX, and sent as-is as PartnerIDX in the partner
    /// info request.
    /// </summary>
    long mPartnerIDX;
    /// <summary>
    /// When true, socket packets target the partner and carry MainPosition 3. EquipAttach clears it
    /// because items picked from this popup's own list belong to the player.
    /// </summary>
    bool mIsPartner = false;

    /// <summary>
    /// The tab object that SetActionInventory last activated.
    /// </summary>
    GameObject mCurrentInven;
    // 작업UI 데이타
    private Dictionary<GameObject, BaseInventory> mInventory = new Dictionary<GameObject, BaseInventory>();
    /// <summary>
    /// Filled by InitSlotPanel from Card0..Card2. An entry stays null if its child is missing.
    /// </summary>
    private GameObject[] mSocket = new GameObject[3]; // 0 head, 1 body, 2 bottom

    /// <summary>
    /// The 1-based socket position chosen by SocketUnLock. It is sent as SocketPos and read again
    /// by SocketReset when the answer arrives, and stays 0 until the first unlock.
    /// </summary>
    int mUnLockIndex = 0; // 1~3 << server index
    /// <summary>
    /// -1 means no slot is chosen. Packets add 1 to it, so slot 0 goes out as SocketPos 1.
    /// </summary>
    int mSelectSlotIdx = -1; // 0~2 << client index

    /// <summary>
    /// Write-only. It has to be set before selectItem, so that later packets use the partner id and
    /// MainPosition 3.
    /// </summary>
    public bool isPartner
    {
        set { mIsPartner = value; }
    }

    public long partnerIdx
    {
        set { mPartnerIDX = value; }
    }

    /// <summary>
    /// Stores the item and redraws it only if all three lists are already cached. Otherwise a list
    /// request goes out, and when the chain completes, Reset redraws the panel because mSelectItem
    /// is non-null.
    /// </summary>
    public Net.InventoryItem selectItem // 기존에 설정된 장비.
    {
        set 
        { 
            mSelectItem = value; 
            if(RequstItemList())
                ResetEquip(); 
        }
    }
    /// <summary>
    /// Socket field values. ResetSocket treats any value other than these three as the item code of
    /// a set gem.
    /// </summary>
    public enum E_SOCKET_STATE
    {
        /// <summary>
        /// The socket cannot be opened: its card is blanked and its collider stays disabled.
        /// </summary>
        ESS_DISABLE_OPEN = -2,
        /// <summary>
        /// The socket is locked but can be unlocked: the lock sprite shows and a click starts
        /// SocketUnLock.
        /// </summary>
        ESS_ENABLE_OPEN = -1,
        /// <summary>
        /// The socket is open and empty: a gem chosen in the gem tab goes into the first socket in
        /// this state.
        /// </summary>
        ESS_OPEN = 0,
    }

    /// <summary>
    /// Tells the PacketInSocketAns handler whether the pending request was a slot unlock or a gem
    /// set.
    /// </summary>
    public enum E_REQUEST
    {
        ET_SLOT,
        ET_GEM,
    }


    /// <summary>
    /// Sockets and inventories are built, and their click handlers wired, before base.Init runs.
    /// </summary>
    public override void Init()
    {
        InitSlotPanel();
        InitInventory();
        SetBtn();
        base.Init();
    }

    /// <summary>
    /// Fills the fixed labels with localized text and hides Suc1, which RebuilldSuc1 shows again
    /// while any socket is still waiting to be unlocked.
    /// </summary>
    public override void OnTranslation()
    {
        base.OnTranslation();

        // 타이틀
        if (this.transform.FindChild("Title/Label") != null)
        {
            this.transform.FindChild("Title/Label").GetComponent<UILabel>().text = BiLocalization.Get(100878);
        }

        // 쉘레트판
        this.transform.FindChild("Asset/Dialbox/Label").GetComponent<UILabel>().text = BiLocalization.Get(100889);
        this.transform.FindChild("Asset/View/View1/View1/Label").GetComponent<UILabel>().text = BiLocalization.Get(100867);
        this.transform.FindChild("Asset/View/View2/View2/Label").GetComponent<UILabel>().text = BiLocalization.Get(101081);
        this.transform.FindChild("Asset/P_MessageBox/Message").GetComponent<UILabel>().text = BiLocalization.Get(201135);
        
        // 작업 박스
        this.transform.FindChild("Itembox1/Suc1").GetComponent<UILabel>().text = BiLocalization.Get(101079);
        this.transform.FindChild("Itembox1/Suc1").gameObject.SetActive(false);
        
    }

    /// <summary>
    /// Looks up Card0, Card1 and Card2 under Itembox1/Card. Count stores each card's index, so
    /// OnClick can pass it straight on as the client slot index.
    /// </summary>
    void InitSlotPanel()
    {
        for (int i = 0; i < mSocket.Length; i++)
        {
            string socketName = "Itembox1/Card/Card" + i;
            Transform trBody = this.transform.FindChild(socketName);
            if (trBody == null)
                continue;
            mSocket[i] = trBody.gameObject;
            UIEventListenerSM.Get(trBody.gameObject).Count = i;
            UIEventListenerSM.Get(trBody.gameObject).onClick = this.OnClick;
        }
    }

    /// <summary>
    /// Routes clicks to OnClick. Item1 detaches the item, View1 and View2 switch tabs, and
    /// GemButton and GoldButton match no case in OnClick, so only base.OnClick handles them.
    /// </summary>
    void SetBtn()
    {
        Transform trBox = this.transform.FindChild("Asset");
        this.SetChildBtn(trBox.gameObject);
        
        Transform trItem = this.transform.FindChild("Itembox1/Item1");
        UIEventListenerSM.Get(trItem.gameObject).onClick = this.OnClick;
       
        GameObject goBtnG = this.transform.FindChild("Asset/Gem/GemButton").gameObject ;
        GameObject goBtnC = this.transform.FindChild("Asset/Gold/GoldButton").gameObject;
        UIEventListenerSM.Get(goBtnG).onClick = this.OnClick;
        UIEventListenerSM.Get(goBtnC).onClick = this.OnClick;

        UIEventListenerSM.Get(this.transform.FindChild("Asset/View/View1").gameObject).onClick = this.OnClick;
        UIEventListenerSM.Get(this.transform.FindChild("Asset/View/View2").gameObject).onClick = this.OnClick;
    }

    /// <summary>
    /// If a list is still missing, one is requested here, and the PacketInventoryItemListAns chain
    /// in OnRecivePacket calls Reset once all three are cached.
    /// </summary>
    public override void Open()
    {
        if (RequstItemList())
            Reset();
        base.Open();
    }

    /// <summary>
    /// Passing null makes SetActionInventory pick the first dictionary entry. The panel is then
    /// redrawn, or cleared when no item is chosen. SelectSlot(-1) clears only the highlights and
    /// leaves mSelectSlotIdx unchanged.
    /// </summary>
    public override void Reset()
    {
        SetActionInventory(null);
        
        if(mSelectItem != null)
            ResetEquip();
        else
            DetachSocket();
        
         SelectSlot(-1);
    }

    /// <summary>
    /// Components and dictionary keys are added on every call, so this must run only once; a second
    /// call would make Dictionary.Add throw on the duplicate tab keys.
    /// </summary>
    void InitInventory()
    {
        Transform trInven1 = this.transform.FindChild("Itembox2");
        Transform trInven2 = this.transform.FindChild("Itembox3");
        
        itemInven = trInven1.gameObject.AddComponent<ItemInventory>();
        gemInven = trInven2.gameObject.AddComponent<JewelyItemInventory>();

        mInventory.Add(this.transform.FindChild("Asset/View/View1").gameObject, itemInven);
        mInventory.Add(this.transform.FindChild("Asset/View/View2").gameObject, gemInven);
        

        // The item tab lists both the Inven and Equip types, so the chosen item may come from
        // either list 1 or list 2.
        itemInven.AddItemType(E_INVEN_REG_TYPE.Inven);
        itemInven.AddItemType(E_INVEN_REG_TYPE.Equip);
        gemInven.itemType = Item.ItemType.Gem;

        // The culling level is read once, from the character level at Init time.
        itemInven.cullingLV = NetDataManager.Instance.playCharacter.LV;

        itemInven.onSelectedItem = SelectedItem;
        gemInven.onSelectedItem = SelectedGem;
    }

    /// <summary>
    /// Clears any slot choice, holds the item in mTempItem, and opens a detail popup with one
    /// button that leads to EquipAttach. The item only becomes the shown equipment when that button
    /// is pressed.
    /// </summary>
    void SelectedItem(Net.InventoryItem item)
    {
        
        mSelectSlotIdx = -1;
        SelectSlot(-1);
        
        mTempItem = item;

        
        // An item whose three sockets are all -2 can never take a gem, so it is refused with a
        // message and mTempItem is cleared.
        if (item.Socket1 == (int)E_SOCKET_STATE.ESS_DISABLE_OPEN
            && item.Socket2 == (int)E_SOCKET_STATE.ESS_DISABLE_OPEN
            && item.Socket3 == (int)E_SOCKET_STATE.ESS_DISABLE_OPEN)
        {

            mTempItem = null;
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100332), null);
            return;
        }
        
        // The detail popup uses the same character level as the item list's culling.
        ItemDetailUI detailUI = BiSingleton<UIMgr>.Instance.OpenPopupPopup("ItemDetailUI", Vector3.zero) as ItemDetailUI;
        detailUI.mCullLev = NetDataManager.Instance.playCharacter.LV;
        

        detailUI.InitItem(
                item
                , new ItemDetailUI.ButtonInfo[] { new ItemDetailUI.ButtonInfo(BiLocalization.Get(100684), EquipAttach, true) }
                , string.Empty);

        // 튜토리얼 완료 패킷
        if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 9)
        {
            // The same step-9 check appears in several handlers, and each one sends the finished
            // state the moment it is hit.
            TutorialManager.Instance.SendFINISHED_thisState();
        }
    }

    /// <summary>
    /// Both parameters are ignored: the item comes from mTempItem, which SelectedItem set.
    /// </summary>
    void EquipAttach(string buttonName, Net.InventoryItem invenItem)
    {
        // 튜토리얼 완료 패킷
        if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 9)
        {
            TutorialManager.Instance.SendFINISHED_thisState();
        }

        mIsPartner = false;
        mSelectItem = mTempItem;
        Item orignItem = gamemanager.Instance.itemlist[mTempItem.code];
        ResetEquip();
    }

    /// <summary>
    /// Does nothing while no item is chosen. Otherwise it draws the item into Itembox1, then each
    /// of the three sockets from its current values, then Suc1.
    /// </summary>
    void ResetEquip()
    {
        if (mSelectItem != null)
        {
            Transform trItem = this.transform.FindChild("Itembox1");
            AttachSocket(trItem.gameObject);
            ResetSocket(0, mSelectItem.Socket1);
            ResetSocket(1, mSelectItem.Socket2);
            ResetSocket(2, mSelectItem.Socket3);

            RebuilldSuc1();
        }
    }

    /// <summary>
    /// Rebinds mSelectItem to the entry with the same id in list 1, then in list 2, so a match in
    /// list 2 wins. In partner mode the reference is kept as it is.
    /// </summary>
    private void ResetSelectItem()
    {
        if (mSelectItem == null)
            return;

        if (mIsPartner)
        {
        }
        else
        {
            InventoryItemList itemInven = NetDataManager.Instance.item[1];
            for (int i = 0; i < itemInven.items.Count; i++)
            {
                if (itemInven.items[i].id == mSelectItem.id)
                {
                    mSelectItem = itemInven.items[i];
                }
            }
            itemInven = NetDataManager.Instance.item[2];
            for (int i = 0; i < itemInven.items.Count; i++)
            {
                if (itemInven.items[i].id == mSelectItem.id)
                {
                    mSelectItem = itemInven.items[i];
                }
            }
        }
    }

    /// <summary>
    /// Needs a shown item. If any socket is 0, the first such socket is the target whatever slot is
    /// highlighted, and the gem is set with no confirmation. For example, Socket1 holding a gem and
    /// Socket2 = 0 gives slot 1 and SocketPos 2. Only when no socket is empty is the highlighted
    /// slot used, and only after a replace confirmation.
    /// </summary>
    void SelectedGem(Net.InventoryItem item)
    {
        if (mSelectItem == null)
            return;

        if (mSelectItem.Socket1 == 0 || mSelectItem.Socket2 == 0 || mSelectItem.Socket3 == 0)
        {
            if (mSelectItem.Socket1 == 0)
                mSelectSlotIdx = 0;
            else if (mSelectItem.Socket2 == 0)
                mSelectSlotIdx = 1;
            else if (mSelectItem.Socket3 == 0)
                mSelectSlotIdx = 2;

            if (mSelectSlotIdx > -1)
            {
                mSelectGem = item;

                // 튜토리얼
                if (TutorialManager.Instance.bTutorialMode)
                {
                    if (TutorialManager.Instance.Step == 9)
                    {
                        mSelectItem.Socket1 = mSelectGem.code;
                        ResetSocket(0, mSelectItem.Socket1);

                        //이펙트 효과
                        RebuilldSuc1();

                        // Clearing the cached lists makes the next RequstItemList fetch all three
                        // again.
                        NetDataManager.Instance.item.Clear();
                        gemInven.Reset();
                        this.transform.FindChild("Itembox1/Value").gameObject.SetActive(true);
                        TutorialManager.Instance.SendFINISHED_thisState();
                    }
                }
                else
                {

                    // Routes the coming PacketInSocketAns to EquipGemBySocket.
                    mRequest = E_REQUEST.ET_GEM;

                    PacketInSocketReq sendPacket = new PacketInSocketReq();
                    sendPacket.CharacterIDX = mIsPartner ? (int)mPartnerIDX : NetDataManager.Instance.playCharacter.CharacterIDX;
                    sendPacket.SocketPos = (byte)(mSelectSlotIdx + 1);
                    // Type 2 sets a gem, while SocketUnLcokPopup sends Type 1 to unlock a socket.
                    sendPacket.Type = 2;
                    sendPacket.MainIIDX = mSelectItem.id;
                    sendPacket.GemIIDX = mSelectGem.id;
                    // MainPosition is 2 when list 2 contains the item and 1 otherwise, and it is
                    // left unset if list 2 is not cached. Partner mode overrides it with 3.
                    if (NetDataManager.Instance.item.ContainsKey(2))
                        sendPacket.MainPosition = NetDataManager.Instance.item[2].items.Contains(mSelectItem) == true ? (byte)2 : (byte)1;
                    if(mIsPartner)
                        sendPacket.MainPosition = 3;
                    Networker.Instance.mIOCPClient.send(sendPacket, false);
                }
            }
        }
        else
        {
            // Every socket is locked or filled and no slot is highlighted, so there is no target
            // for the gem.
            if (mSelectSlotIdx == -1)
            {
                BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100333), null);
                return;
            }

            // The highlighted slot already holds a gem, so the player must confirm replacing it
            // before the request goes out.
            mSelectGem = item;
            BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100334), PopupEquipGem);
        }
    }

    /// <summary>
    /// Builds the same Type 2 packet as the direct path in SelectedGem. On Cancel nothing is sent,
    /// but mSelectGem stays set.
    /// </summary>
    void PopupEquipGem(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
        {
            mRequest = E_REQUEST.ET_GEM;

            PacketInSocketReq sendPacket = new PacketInSocketReq();
            sendPacket.CharacterIDX = mIsPartner ? (int)mPartnerIDX : NetDataManager.Instance.playCharacter.CharacterIDX;
            sendPacket.SocketPos = (byte)(mSelectSlotIdx + 1);
            sendPacket.Type = 2;
            sendPacket.MainIIDX = mSelectItem.id;
            sendPacket.GemIIDX = mSelectGem.id;
            if (NetDataManager.Instance.item.ContainsKey(2))
                sendPacket.MainPosition = NetDataManager.Instance.item[2].items.Contains(mSelectItem) == true ? (byte)2 : (byte)1;
            if (mIsPartner)
                sendPacket.MainPosition = 3;
            Networker.Instance.mIOCPClient.send(sendPacket, false);
        }
        
    }

    /// <summary>
    /// Clears the selection and hides the item, value, status and all three socket cards. Because
    /// the cards are hidden, OnClick's card cases, which read mSelectItem, cannot be reached.
    /// </summary>
    void DetachSocket()
    {
        mSelectItem = null;
        Transform trItem = this.transform.FindChild("Itembox1/Item1");
        trItem.gameObject.SetActive(false);

        Transform trValue = this.transform.FindChild("Itembox1/Value");
        trValue.gameObject.SetActive(false);
        Transform trStatus = this.transform.FindChild("Itembox1/Item_Status");
        trStatus.gameObject.SetActive(false);
        for (int i = 0; i < mSocket.Length; i++)
        {
            mSocket[i].SetActive(false);
        }
    }

    // Item 을 붙이는 기능
    void AttachSocket(GameObject socket)
    {
        if (mSelectItem == null)
            return;
        // 다시생성하느니 소켓안에 넣어버린다...
        Transform trItem = this.transform.FindChild("Itembox1/Item1");
        trItem.gameObject.SetActive(true);

        Transform trValue = this.transform.FindChild("Itembox1/Value");
        trValue.gameObject.SetActive(true);
        Transform trStatus = this.transform.FindChild("Itembox1/Item_Status");
        trStatus.gameObject.SetActive(true);
        socket.SetActive(true);// obj setting
        string iconName = "NoneIcon";
        socket.transform.FindChild("Value").gameObject.SetActive(true);
        Item item = gamemanager.Instance.itemlist[mSelectItem.code];
        iconName = item.iconfilename;

        UISprite ItemGrade = socket.transform.FindChild("Item1/Grade").GetComponent<UISprite>();
        ItemGrade.gameObject.SetActive(true);
        ItemGrade.spriteName = gamemanager.Instance.GetSpriteNameByGrade(item.grade);

        // Grade picks the class sprite, and grades 0 and 1 share "Bg_ClassD". A grade outside 0 to
        // 6 leaves the sprite as it was.
        switch (item.grade)
        {
            case 0:
                socket.transform.FindChild("Item_Status/Class").GetComponent<UISprite>().spriteName = "Bg_ClassD";
                break;
            case 1:
                socket.transform.FindChild("Item_Status/Class").GetComponent<UISprite>().spriteName = "Bg_ClassD";
                break;
            case 2:
                socket.transform.FindChild("Item_Status/Class").GetComponent<UISprite>().spriteName = "Bg_ClassC";
                break;
            case 3:
                socket.transform.FindChild("Item_Status/Class").GetComponent<UISprite>().spriteName = "Bg_ClassB";
                break;
            case 4:
                socket.transform.FindChild("Item_Status/Class").GetComponent<UISprite>().spriteName = "Bg_ClassA";
                break;
            case 5:
                socket.transform.FindChild("Item_Status/Class").GetComponent<UISprite>().spriteName = "Bg_ClassS";
                break;
            case 6:
                socket.transform.FindChild("Item_Status/Class").GetComponent<UISprite>().spriteName = "Bg_ClassSS";
                break;
        }
        UITexture ItemIcon = socket.transform.FindChild("Item1/Texture").GetComponent<UITexture>();
        ItemIcon.mainTexture = LoadTexture("Icon/" + iconName);

        UILabel itemLevel = socket.transform.FindChild("Item1/Lab_Top/Level").GetComponent<UILabel>();
        string itemName = string.Empty;

        itemName = item.name;

        // Names longer than 6 characters are cut to 6 and given "..": a 9-character name keeps its
        // first 6 characters. The full name is shown in Item_Status.
        if (itemName.Length > 6)
        {
            string newName = itemName.Substring(0, 6) + "..";
            socket.transform.FindChild("Item1/Lab_Top/Name").GetComponent<UILabel>().text = newName;
        }
        else
        {
            socket.transform.FindChild("Item1/Lab_Top/Name").GetComponent<UILabel>().text = itemName;
        }
        socket.transform.FindChild("Item_Status/Name").GetComponent<UILabel>().text = item.name;

        // Level 0 shows nothing, a level below maxLevel shows "+N", and a level at or above
        // maxLevel shows "+Max". With maxLevel 10, ItemLV 3 gives "+3" and ItemLV 10 gives "+Max".
        if (mSelectItem.ItemLV != 0)
        {
            if (item.maxLevel > mSelectItem.ItemLV)
            {
                itemLevel.text = "+" + mSelectItem.ItemLV;
            }
            else
            {
                itemLevel.text = "+Max";
            }
        }
        else
        {
            itemLevel.text = string.Empty;
        }
        // Shows attack when it is nonzero and defence otherwise, each scaled by SetStatus with the
        // item level.
        if (item.attak != 0)
        {
            socket.transform.FindChild("Value/Name/Val1").GetComponent<UILabel>().text = BiLocalization.Get(100717);
            socket.transform.FindChild("Value/Num1").GetComponent<UILabel>().text = SetStatus(item.attak, mSelectItem.ItemLV).ToString();
        }
        else
        {
            socket.transform.FindChild("Value/Name/Val1").GetComponent<UILabel>().text = BiLocalization.Get(100719);
            socket.transform.FindChild("Value/Num1").GetComponent<UILabel>().text = SetStatus(item.defence, mSelectItem.ItemLV).ToString();
        }
        // An option id of 0 blanks its row. JamValue1 is multiplied by 0.01 before SetStatus, so
        // 250 becomes 2.5. A ValueTxt of "0" means no suffix; any other ValueTxt is appended to
        // the number.
        if (mSelectItem.Option1 != 0)
        {
            ItemOption itemSubOption = DataLoader.m_ItemOptionList.GetData(mSelectItem.Option1);

            socket.transform.FindChild("Value/Name/Val2").GetComponent<UILabel>().text = itemSubOption.Name;
            if (itemSubOption.ValueTxt == "0")
            {
                socket.transform.FindChild("Value/Num2").GetComponent<UILabel>().text = SetStatus((itemSubOption.JamValue1 * 0.01f), mSelectItem.ItemLV).ToString();
            }
            else
            {
                socket.transform.FindChild("Value/Num2").GetComponent<UILabel>().text = SetStatus((itemSubOption.JamValue1 * 0.01f), mSelectItem.ItemLV).ToString() + itemSubOption.ValueTxt;
            }
        }
        else
        {
            socket.transform.FindChild("Value/Name/Val2").GetComponent<UILabel>().text = string.Empty;
            socket.transform.FindChild("Value/Num2").GetComponent<UILabel>().text = string.Empty;
        }
        if (mSelectItem.Option2 != 0)
        {
            ItemOption itemSubOption = DataLoader.m_ItemOptionList.GetData(mSelectItem.Option2);

            socket.transform.FindChild("Value/Name/Val3").GetComponent<UILabel>().text = itemSubOption.Name;
            if (itemSubOption.ValueTxt == "0")
            {
                socket.transform.FindChild("Value/Num3").GetComponent<UILabel>().text = SetStatus((itemSubOption.JamValue1 * 0.01f), mSelectItem.ItemLV).ToString();
            }
            else
            {
                socket.transform.FindChild("Value/Num3").GetComponent<UILabel>().text = SetStatus((itemSubOption.JamValue1 * 0.01f), mSelectItem.ItemLV).ToString() + itemSubOption.ValueTxt;
            }
        }
        else
        {
            socket.transform.FindChild("Value/Name/Val3").GetComponent<UILabel>().text = string.Empty;
            socket.transform.FindChild("Value/Num3").GetComponent<UILabel>().text = string.Empty;
        }
        if (mSelectItem.Option3 != 0)
        {
            ItemOption itemSubOption = DataLoader.m_ItemOptionList.GetData(mSelectItem.Option3);
            socket.transform.FindChild("Value/Name/Val4").GetComponent<UILabel>().text = itemSubOption.Name;
            if (itemSubOption.ValueTxt == "0")
            {
                socket.transform.FindChild("Value/Num4").GetComponent<UILabel>().text = SetStatus((itemSubOption.JamValue1 * 0.01f), mSelectItem.ItemLV).ToString();
            }
            else
            {
                socket.transform.FindChild("Value/Num4").GetComponent<UILabel>().text = SetStatus((itemSubOption.JamValue1 * 0.01f), mSelectItem.ItemLV).ToString() + itemSubOption.ValueTxt;
            }
        }
        else
        {
            socket.transform.FindChild("Value/Name/Val4").GetComponent<UILabel>().text = string.Empty;
            socket.transform.FindChild("Value/Num4").GetComponent<UILabel>().text = string.Empty;
        }
    }

    /// <summary>
    /// Each tab key's check image is found at "&lt;name&gt;/&lt;name&gt;/CheckImg" under it. The
    /// chosen tab's inventory is shown and Reset, and every other tab's inventory and check image
    /// are hidden.
    /// </summary>
    void SetActionInventory(GameObject go)
    {


        if (go == null)
            go = mInventory.First().Key;
        mCurrentInven = go;

        foreach (KeyValuePair<GameObject, BaseInventory> temp in mInventory)
        {

            GameObject trcheck = temp.Key.transform.FindChild(temp.Key.name + "/CheckImg").gameObject;
            if (temp.Key == go)
            {
                temp.Value.gameObject.SetActive(true);
                temp.Value.Reset();
                trcheck.SetActive(true);

                if (temp.Key == this.transform.FindChild("Asset/View/View2").gameObject)
                {
                    // The gem tab shows the message box instead of its list when it has no gems or
                    // when no equipment is chosen, since a gem pick would then have no target.
                    if (temp.Value.itemCount <= 0 || mSelectItem == null)
                    {
                        this.transform.FindChild("Asset/P_MessageBox").gameObject.SetActive(true);
                        temp.Value.gameObject.SetActive(false);
                    }
                    else
                    {
                        this.transform.FindChild("Asset/P_MessageBox").gameObject.SetActive(false);
                    }

                }
                else
                {
                    this.transform.FindChild("Asset/P_MessageBox").gameObject.SetActive(false);
                }


            }
            else
            {
                temp.Value.gameObject.SetActive(false);
                trcheck.SetActive(false);
            }

        }

    }

    /// <summary>
    /// Checks lists 1, 2 and 3 in that order, sends at most one request per call and returns false
    /// if it sent one. Example: with nothing cached, type 1 is requested; once its answer has
    /// filled key 1, OnRecivePacket calls this again and type 2 goes out, then type 3, and the call
    /// after that returns true.
    /// </summary>
    bool RequstItemList()
    {
        if (!NetDataManager.Instance.item.ContainsKey(1))
        {
            PacketInventoryItemListReq sendPacket = new PacketInventoryItemListReq();
            sendPacket.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            sendPacket.type = 1;
            Networker.Instance.mIOCPClient.send(sendPacket, false);
            return false;
        }
        if (!NetDataManager.Instance.item.ContainsKey(2))
        {
            PacketInventoryItemListReq sendPacket = new PacketInventoryItemListReq();
            sendPacket.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            sendPacket.type = 2;
            Networker.Instance.mIOCPClient.send(sendPacket, false);
            return false;
        }
        if (!NetDataManager.Instance.item.ContainsKey(3))
        {
            PacketInventoryItemListReq sendPacket = new PacketInventoryItemListReq();
            sendPacket.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            sendPacket.type = 3;
            Networker.Instance.mIOCPClient.send(sendPacket, false);
            return false;
        }

        return true;
    }

    /// <summary>
    /// An index outside 0 to 2 is ignored. The collider is disabled first and re-enabled in every
    /// state except -2. The lock sprite shows only for -1.
    /// </summary>
    void ResetSocket(int socketIdx, int id)
    {
        if (socketIdx < 0 || socketIdx > 2)
            return;

        mSocket[socketIdx].SetActive(true);
        Collider socketBtn = mSocket[socketIdx].transform.GetComponent<Collider>();

        UISprite locked = mSocket[socketIdx].transform.FindChild("Item1/Lock").GetComponent<UISprite>();
        UILabel subName = mSocket[socketIdx].transform.FindChild("Sub_Name").GetComponent<UILabel>();
        UILabel name = mSocket[socketIdx].transform.FindChild("Item1/Lab_Top/Name").GetComponent<UILabel>();
        UILabel level = mSocket[socketIdx].transform.FindChild("Item1/Lab_Top/Level").GetComponent<UILabel>();
        UILabel ment = mSocket[socketIdx].transform.FindChild("Lab_Touch").GetComponent<UILabel>();
        UITexture icon = mSocket[socketIdx].transform.FindChild("Item1/Texture").GetComponent<UITexture>();
        UISprite frame = mSocket[socketIdx].transform.FindChild("Item1/Box").GetComponent<UISprite>();

        UISprite subframe = mSocket[socketIdx].transform.FindChild("Sub_Box").GetComponent<UISprite>();

        locked.gameObject.SetActive(false);

        socketBtn.enabled = false;// 소켓 버튼 비활성화로 만든다.


        if (id == (int)E_SOCKET_STATE.ESS_DISABLE_OPEN)
        {
            subName.text = string.Empty;
            name.text = string.Empty;
            level.text = string.Empty;
            ment.text = string.Empty;
            icon.mainTexture = LoadTexture("Icon/NonoIcon");
            socketBtn.enabled = false;
            subframe.gameObject.SetActive(false);
            frame.gameObject.SetActive(false);

        }
        else if (id == (int)E_SOCKET_STATE.ESS_ENABLE_OPEN)
        {
            subName.text = BiLocalization.Get(100335);
            name.text = string.Empty;
            level.text = string.Empty;
            ment.text = BiLocalization.Get(100336);
            icon.mainTexture = LoadTexture("Icon/NonoIcon");
            locked.gameObject.SetActive(true);
            socketBtn.enabled = true;
            subframe.gameObject.SetActive(true);
            frame.gameObject.SetActive(true);

        }
        else if (id == (int)E_SOCKET_STATE.ESS_OPEN)
        {
            subName.text = BiLocalization.Get(100337);
            name.text = string.Empty;
            level.text = string.Empty;
            ment.text = string.Empty;
            icon.mainTexture = LoadTexture("Icon/NonoIcon");
            socketBtn.enabled = true;
            subframe.gameObject.SetActive(true);
            frame.gameObject.SetActive(true);
        }
        else
        {
            // Any value other than -2, -1 or 0 is looked up as the code of the gem in the socket.
            Item item = gamemanager.Instance.itemlist[id];
            subName.text = string.Empty;
            name.text = item.name;
            level.text = string.Empty;
            ment.text = string.Empty;
            icon.mainTexture = LoadTexture("Icon/" + item.iconfilename);
            socketBtn.enabled = true;
            subframe.gameObject.SetActive(true);
            frame.gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Runs after the unlock answer. mSelectGem was set to null before the request, so the socket
    /// at mUnLockIndex becomes 0 (open and empty). For example, mUnLockIndex 2 sets Socket2 to 0
    /// before the redraw.
    /// </summary>
    void SocketReset()
    {
        // 재설정.
        int gemCode = mSelectGem == null ? 0 : mSelectGem.code;
        switch (mUnLockIndex)
        {
            case 1:
                mSelectItem.Socket1 = gemCode;
                break;
            case 2:
                mSelectItem.Socket2 = gemCode;
                break;
            case 3:
                mSelectItem.Socket3 = gemCode;
                break;
        }
        SelectSlot(-1);
        ResetEquip();
    }

    /// <summary>
    /// The index argument is not read. The socket to unlock is the first one in state -1 in order
    /// 1, 2, 3, so clicking Card2 while Socket1 is also -1 targets slot 1.
    /// </summary>
    void SocketUnLock(int index)
    {
        // 소켓 언락
        if (mSelectItem == null)
            return;

        string socketName = string.Empty;
        if (mSelectItem.Socket1 == (int)E_SOCKET_STATE.ESS_ENABLE_OPEN)
        {
            mUnLockIndex = 1;
            socketName = BiLocalization.Get(100338); //Slot1
        }
        else if (mSelectItem.Socket2 == (int)E_SOCKET_STATE.ESS_ENABLE_OPEN)
        {
            mUnLockIndex = 2;
            socketName = BiLocalization.Get(100339); //Slot2
        }
        else if (mSelectItem.Socket3 == (int)E_SOCKET_STATE.ESS_ENABLE_OPEN)
        {
            mUnLockIndex = 3;
            socketName = BiLocalization.Get(100340); //Slot3
        }

        if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 9)
        {
            TutorialManager.Instance.SendFINISHED_thisState();
        }

        // The tutorial and normal messages differ only in their localization id; both confirm
        // through SocketUnLcokPopup.
        if (TutorialManager.Instance.bTutorialMode)
        {
            string msg = new StringBuilder().AppendFormat(BiLocalization.Get(100341),
                                                                socketName).ToString();
            BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(msg, SocketUnLcokPopup);
        }
        else
        {
            string msg = new StringBuilder().AppendFormat(BiLocalization.Get(100342),
                                                                  socketName).ToString();
            BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(msg, SocketUnLcokPopup); 
        }

        
        
    }

    /// <summary>
    /// Shows Suc1 while any socket is still -1. mSelectItem must not be null here.
    /// </summary>
    void RebuilldSuc1()
    {
        Transform tr = this.transform.FindChild("Itembox1/Suc1");
        if(mSelectItem.Socket1 == (int)E_SOCKET_STATE.ESS_ENABLE_OPEN 
            || mSelectItem.Socket2 == (int)E_SOCKET_STATE.ESS_ENABLE_OPEN 
            || mSelectItem.Socket3 == (int)E_SOCKET_STATE.ESS_ENABLE_OPEN)
        { 
            tr.gameObject.SetActive(true);
        }
        else
        {
            tr.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// In tutorial mode, OK always opens Socket1 locally, whatever mUnLockIndex is. Otherwise it
    /// sends Type 1 with SocketPos taken directly from mUnLockIndex, which is already 1-based, and
    /// GemIIDX 0.
    /// </summary>
    void SocketUnLcokPopup(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
        {
            if (TutorialManager.Instance.bTutorialMode)
            {
                if (TutorialManager.Instance.Step == 9)
                {
                    TutorialManager.Instance.SendFINISHED_thisState();
                }

                mSelectItem.Socket1 = 0;
                ResetSocket(0, mSelectItem.Socket1);
                RebuilldSuc1();
            }
            else
            {
                // Cleared so that SocketReset writes 0 into the unlocked socket when the answer
                // comes.
                mSelectGem = null;
                mRequest = E_REQUEST.ET_SLOT;
                PacketInSocketReq sendPacket = new PacketInSocketReq();
                sendPacket.CharacterIDX = mIsPartner ? (int)mPartnerIDX : NetDataManager.Instance.playCharacter.CharacterIDX;
                sendPacket.SocketPos = (byte)mUnLockIndex;
                sendPacket.Type = 1;
                sendPacket.MainIIDX = mSelectItem.id;
                sendPacket.GemIIDX = 0;
                if (NetDataManager.Instance.item.ContainsKey(2))
                    sendPacket.MainPosition = NetDataManager.Instance.item[2].items.Contains(mSelectItem) == true ? (byte)2 : (byte)1;
                if (mIsPartner)
                    sendPacket.MainPosition = 3;
                Networker.Instance.mIOCPClient.send(sendPacket, false);
            }
        }
    }

    void UnLockEffectDoing()
    {

    }

    /// <summary>
    /// All highlights are cleared first. When no item is chosen or slotIdx is negative, it returns
    /// before mSelectSlotIdx is touched, so callers that want the choice cleared set -1 themselves.
    /// </summary>
    void SelectSlot(int slotIdx)
    {
        for (int i = 0; i < mSocket.Length; i++)
        {
            Transform select = mSocket[i].transform.FindChild("Select");
            if (select != null)
                select.gameObject.SetActive(false);
        }

        if (mSelectItem == null || slotIdx < 0)
            return;

        for (int i = 0; i < mSocket.Length; i++)
        {
            Transform select = mSocket[i].transform.FindChild("Select");
            if (select != null)
            {
                if (i == slotIdx)
                {
                    select.gameObject.SetActive(true);
                }
                else
                {
                    select.gameObject.SetActive(false);
                }
            }
        }
        mSelectSlotIdx = slotIdx;
    }

    /// <summary>
    /// Runs after the gem-set answer. It takes one of the gem from list 3, removing the entry once
    /// the count reaches 0 (a count of 1 becomes 0 and is removed), then writes the gem code into
    /// the slot on the item and requests fresh partner or character data.
    /// </summary>
    void EquipGemBySocket()
    {
        // 보석 인벤에서 보석을 지워  
        // 선택아아팀에 소켓에 넣어 
        // 다이리 세팅.

        // 보석 인벤에서 갯수 감소.
        InventoryItemList itemInven = NetDataManager.Instance.item[3];
        for (int i = 0; i < itemInven.items.Count; i++)
        {
            if (itemInven.items[i].id == mSelectGem.id)
            {
                itemInven.items[i].Count--;
                if (itemInven.items[i].Count <= 0)
                    itemInven.items.RemoveAt(i);
                gemInven.Reset();
                break;
            }
        }

        // 선택된 아이템에 소켓에 넣자 
        if (mIsPartner)
        {
            if (mSelectSlotIdx == 0)
                mSelectItem.Socket1 = mSelectGem.code;
            else if (mSelectSlotIdx == 1)
                mSelectItem.Socket2 = mSelectGem.code;
            else if (mSelectSlotIdx == 2)
                mSelectItem.Socket3 = mSelectGem.code;

            // Recorded before the partner info request is sent.
            NetDataManager.Instance.processPartnerInfoIDX = mPartnerIDX;
            PacketPartnerInfoReq sendPacket = new PacketPartnerInfoReq();
            sendPacket.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            sendPacket.PartnerIDX = mPartnerIDX;
            Networker.Instance.mIOCPClient.send(sendPacket, false);

        }
        else
        {
            // The matching entries in list 2 and then list 1 are updated, and mSelectItem is
            // rebound to the last one found, so the panel draws the cached object.
            itemInven = NetDataManager.Instance.item[2];
            for (int i = 0; i < itemInven.items.Count; i++)
            {
                if (itemInven.items[i].id == mSelectItem.id)
                {
                    if (mSelectSlotIdx == 0)
                        itemInven.items[i].Socket1 = mSelectGem.code;
                    else if (mSelectSlotIdx == 1)
                        itemInven.items[i].Socket2 = mSelectGem.code;
                    else if (mSelectSlotIdx == 2)
                        itemInven.items[i].Socket3 = mSelectGem.code;
                    mSelectItem = itemInven.items[i];
                    break;
                }
            }
            itemInven = NetDataManager.Instance.item[1];
            for (int i = 0; i < itemInven.items.Count; i++)
            {
                if (itemInven.items[i].id == mSelectItem.id)
                {
                    if (mSelectSlotIdx == 0)
                        itemInven.items[i].Socket1 = mSelectGem.code;
                    else if (mSelectSlotIdx == 1)
                        itemInven.items[i].Socket2 = mSelectGem.code;
                    else if (mSelectSlotIdx == 2)
                        itemInven.items[i].Socket3 = mSelectGem.code;
                    mSelectItem = itemInven.items[i];
                    break;
                }
            }

            // 캐릭터 정보 다시 요청
            NetDataManager.Instance.characterStatusID = NetDataManager.Instance.playCharacter.CharacterIDX;

            PacketCharacterStatusReq sendPacket = new PacketCharacterStatusReq();
            sendPacket.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;         
            Networker.Instance.mIOCPClient.send(sendPacket, false);
        }

        // Rebinds mSelectItem before the redraw; the slot choice is then cleared explicitly,
        // because SelectSlot(-1) alone would leave it.
        ResetSelectItem();

        ResetEquip();
        mSelectSlotIdx = -1;
        SelectSlot(-1);
    }

    /// <summary>
    /// For cards, count is the slot index stored by InitSlotPanel. A card whose socket is -1 starts
    /// an unlock, and any other clickable card becomes the highlighted slot.
    /// </summary>
    public override void OnClick(GameObject go)
    {
        int count = UIEventListenerSM.Get(go).Count;
        switch (go.name)
        {
            case "Item1":
                DetachSocket();
                break;
            case "View1":
                {
                    SetActionInventory(go);
                }
                break;
            case "View2":
                {
                    // 튜토리얼 완료 패킷
                    if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 9)
                    {
                        TutorialManager.Instance.SendFINISHED_thisState();
                    }
                    SetActionInventory(go);
                }
                break;
            case "Card0":
                {
                    if (mSelectItem.Socket1 == (int)E_SOCKET_STATE.ESS_ENABLE_OPEN)
                        SocketUnLock(count); 
                    else
                        SelectSlot(count);
                }
                break;
            case "Card1":
                {
                    if (mSelectItem.Socket2 == (int)E_SOCKET_STATE.ESS_ENABLE_OPEN)
                        SocketUnLock(count);
                    else
                        SelectSlot(count);
                }
                break;
            case "Card2":
                {
                    if (mSelectItem.Socket3 == (int)E_SOCKET_STATE.ESS_ENABLE_OPEN)
                        SocketUnLock(count);
                    else
                        SelectSlot(count);
                }
                break;
        }
        base.OnClick(go);
    }

    /// <summary>
    /// List answers continue the RequstItemList chain. An enchant answer clears the cache and
    /// restarts the chain from type 1. A socket answer is routed by mRequest. Every packet reaches
    /// the base handler last.
    /// </summary>
    public override void OnRecivePacket(int packet)
    {
        // 아이템 리스트 
        if (PacketInventoryItemListAns.getid() == packet)
        {
            if (RequstItemList())
            {
                Reset();
            }
        }
        else if (PacketItemInChantAns.getid() == packet)
        {
            NetDataManager.Instance.item.Clear();
            PacketInventoryItemListReq sendPacket = new PacketInventoryItemListReq();
            sendPacket.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            sendPacket.type = 1;
            Networker.Instance.mIOCPClient.send(sendPacket, false);
        }
        else if (PacketExtendInvenAns.getid() == packet)
        {
        }
        else if (PacketInSocketAns.getid() == packet)
        {
            if (mRequest == E_REQUEST.ET_SLOT)
            {
                UnLockEffectDoing();
                SocketReset();
            }
            else
            {
                EquipGemBySocket();
            }
        }

        base.OnRecivePacket(packet);
    }
}
