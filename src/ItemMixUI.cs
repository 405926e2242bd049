/*
 * Drives a crafting popup where the player picks a target item from an ItemMixInventory. The panel
 * then shows the materials the mix table asks for, with owned/required counts, and a mix button
 * sends a craft request once every listed material is covered. Owned counts come from two cached
 * inventory lists held under keys 3 and 1 in NetDataManager.Instance.item. RequstItemList asks the
 * server for whichever list is missing and returns true, letting Reset rebuild the panel, only
 * when both are present. OnSelectItem fills the slots and mMixItemList that OnClick and
 * OnClickMixSlot later read. A craft answer updates achievements, drops both cached lists and
 * re-requests them, while tutorial step 8 skips the network round trip.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

internal class ItemMixUI : GamePopupUI
{
    #region 멤버

    private GameObject[] mSlot = new GameObject[5];   // 재료 슬랏

    private ItemMixInventory mInventory = null;       // 인벤토리
    private Item mSelectItem    = null;              // 현재 선택된 아이템
    /// <summary>
    /// Set only when a material slot is clicked in OnClick and read by OnClickDetailInfo; clicking
    /// most other controls resets it to null.
    /// </summary>
    private Item mSelectMatItem = null;              // 클릭한 Mix 슬롯에 해당하는 재료 아이템

    /// <summary>
    /// Rebuilt by OnSelectItem; only slots whose material code is nonzero and known to gamemanager
    /// get an entry, so a failed lookup means the slot shows no material.
    /// </summary>
    private Dictionary<GameObject, Item> mMixItemList = new Dictionary<GameObject, Item>();  // 모든 Mix에 해당하는 아이템들 리스트
    /// <summary>
    /// Filled by InitEtcItem with the summed count of every stack of a code, so the "owned" side of
    /// each slot label and IsEnableMix both read from here.
    /// </summary>
    private Dictionary<int, int> mEtcItemList = new Dictionary<int, int>();                 // 아이템 코드 : 보유 개수

    /// <summary>
    /// Filled by SetBtn from the "Item" children of Itembox1; every loop over it in this class
    /// stops before its last entry.
    /// </summary>
    private List<GameObject> mMixItemSlot;                // 미X 아이템 들 슬롯

    private UILabel mMixEtcItemName;                // 미X 아이템 이름
    private UILabel mMixEtcItemInfo;                // 미X 아이템 설명

    private GameObject mMixButton;                  // 미X 버튼

    private bool mCraft = false;                    // 미X 진행중인지?

    private List<GameObject> mSortButton = new List<GameObject>();   // 소트버튼
    /// <summary>
    /// Index 0 to 2 into mSortButton; Reset reapplies this tab so reopening keeps the last sort.
    /// </summary>
    private int mCurrentTap = 0;                                     // 현재 토글 상태? 소트 초기화

    private GameObject mMatDetailUI;                                 // 디테일 UI

    /// <summary>
    /// Set by OnClickDetailInfo to the quest rewarding the shown material, or null when none does;
    /// StartQuest does nothing while it is null.
    /// </summary>
    private QuestData mSelectQuestData = null;         //  퀘스트 데이터

    private Transform iteminfo;

    private GameObject mSelectMixSlot = null;

    private static Dictionary<string, int> te;
    #endregion

    #region 오버라이드

    public override void Init()
    {
        mSelectMatItem = null;
        // The quest list answer is ignored in OnRecivePacket; the list it fills in NetDataManager
        // is read later by OnClickDetailInfo and StartQuest.
        Net.PacketQuestListReq packet = new Net.PacketQuestListReq();
        Networker.Instance.mIOCPClient.send(packet, false);

        mMatDetailUI = transform.FindChild("ItemMatDetailUI").gameObject;

        mCurrentTap = 0;

        // SetBtn caches mMixButton, mMixItemSlot, iteminfo and the labels that Reset, OnSelectItem
        // and OnClickMixSlot dereference, and InitInventory creates mInventory, so both must run
        // before the first Open.
        SetBtn();
        InitInventory();

        base.Init(); 
    }

    public override void Open()
    {
        // In tutorial step 8 the panel rebuilds from whatever lists are cached, without requesting
        // missing ones.
        if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 8)
        {
            Reset();
        }
        else
        {
            // When a list is missing, a request goes out and the rebuild waits for the
            // PacketInventoryItemListAns branch of OnRecivePacket.
            if (RequstItemList())
            {
                Reset();
            }
        }
        base.Open();
    }

    public override void Reset()
    {
        mInventory.isconsumableMix = false;
        mInventory.Reset();
        // Counts must be refilled before any selection, because OnSelectItem reads mEtcItemList to
        // build the "owned/required" labels.
        InitEtcItem();
        OnSelectItem(null);
        mMixButton.SetActive(false);
        // Re-sorts the inventory, moves the check mark to the current tab and clears the selection
        // again through OnSelectItem(null).
        OnClickToggle(mCurrentTap);
    }

    public override void OnTranslation()
    {
        // The title label is looked up first because it may be absent; every other path here is
        // assumed to exist.
        if(transform.FindChild("Title/Label") != null)
            transform.FindChild("Title/Label").GetComponent<UILabel>().text = BiLocalization.Get(100879);
        transform.FindChild("Asset/Dialbox/Label").GetComponent<UILabel>().text = BiLocalization.Get(100889);
        transform.FindChild("Asset/View/View1/Label").GetComponent<UILabel>().text = BiLocalization.Get(100328);
        transform.FindChild("Asset/View/View2/Label").GetComponent<UILabel>().text = BiLocalization.Get(100329);
        transform.FindChild("Asset/View/View3/Label").GetComponent<UILabel>().text = BiLocalization.Get(100330);
        transform.FindChild("Itembox1/Value/Lab_Status/Equip_Level").GetComponent<UILabel>().text = BiLocalization.Get(100648);
        transform.FindChild("Itembox1/Btn_Str/Mix").GetComponent<UILabel>().text = BiLocalization.Get(100804);
        transform.FindChild("Itembox2/P_MessageBox/Message").GetComponent<UILabel>().text = BiLocalization.Get(201120);
        transform.FindChild("ItemMatDetailUI/BtnPanel/QuestStart/Label").GetComponent<UILabel>().text = BiLocalization.Get(100795);
    }
    #endregion

    #region 함수

    // 기타아이템 리스트 갱신
    // 인벤에서 넥,링 타입을 EtcItem에 추가한다
    private void InitEtcItem()
    {
        // Cleared first so repeated Reset calls do not add counts twice; expects both lists 3 and
        // 1 to be cached, which RequstItemList checks.
        mEtcItemList.Clear();

        List<Net.InventoryItem> Items = NetDataManager.Instance.item[3].items;

        for (int i = 0; i < Items.Count; i++)
        {
            if (!gamemanager.Instance.itemlist.ContainsKey(Items[i].code))
                continue;

            Item eitem = gamemanager.Instance.itemlist[Items[i].code];            
            // From list 3 only Etc and Gem items count; codes missing from gamemanager's item
            // table are skipped.
            if (eitem.type != Item.ItemType.Etc && eitem.type != Item.ItemType.Gem)
                continue;

            if (!mEtcItemList.ContainsKey(Items[i].code))
                mEtcItemList.Add(Items[i].code, 0);

            // Stacks are summed per code, e.g. two stacks of one code holding 3 and 4 give a total
            // of 7.
            mEtcItemList[Items[i].code] += Items[i].Count;
        }

        Items = NetDataManager.Instance.item[1].items;
        for (int i = 0; i < Items.Count; i++)
        {
            if (!gamemanager.Instance.itemlist.ContainsKey(Items[i].code))
                continue;

            Item e = gamemanager.Instance.itemlist[Items[i].code];
            // From list 1 only neck and ring parts count, so such equipment can be used as a
            // material too.
            if (e.partstype != Item.Parts.NECK && e.partstype != Item.Parts.RING)
                continue;

            if (!mEtcItemList.ContainsKey(Items[i].code))
                mEtcItemList.Add(Items[i].code, 0);

            mEtcItemList[Items[i].code] += Items[i].Count;
        }
    }

    // 버튼 셋팅
    private void SetBtn()
    {
        Transform asset = transform.FindChild("Asset");
        SetChildBtn(asset.gameObject);

        // All three sort tabs, the currency buttons and the mix button route to OnClick, which
        // dispatches by GameObject name.
        UIEventListenerSM.Get(transform.FindChild("Asset/View/View1").gameObject).onClick = OnClick;
        UIEventListenerSM.Get(transform.FindChild("Asset/View/View2").gameObject).onClick = OnClick;
        UIEventListenerSM.Get(transform.FindChild("Asset/View/View3").gameObject).onClick = OnClick;

        Transform gem = transform.FindChild("Asset/Gem/GemButton");
        Transform gold = transform.FindChild("Asset/Gold/GoldButton");

        UIEventListenerSM.Get(gem.gameObject).onClick = OnClick;
        UIEventListenerSM.Get(gold.gameObject).onClick = OnClick;

        GameObject Youasset = transform.FindChild("Itembox1").gameObject;
        // These slots are the material slots the rest of the class indexes in parallel with the
        // mix data's metCode and metCount arrays.
        mMixItemSlot = SetChildBtnList2(Youasset, "Item");

        SetChildBtn(transform.FindChild("ItemMatDetailUI/BtnPanel").gameObject);

        iteminfo = transform.FindChild("Itembox1/Value");
        mMixEtcItemName = iteminfo.FindChild("Lab_Status/Name").GetComponent<UILabel>();
        mMixEtcItemInfo = iteminfo.FindChild("Lab_Status/Status").GetComponent<UILabel>();
        mMixButton      = transform.FindChild("Itembox1/Btn_Str").gameObject;

        UIEventListenerSM.Get(mMixButton).onClick        = OnClick;

        // Added in View1..View3 order so a list index equals the toggle index OnClickToggle
        // receives.
        mSortButton.Add(transform.FindChild("Asset/View/View1/CheckImage").gameObject);
        mSortButton.Add(transform.FindChild("Asset/View/View2/CheckImage").gameObject);
        mSortButton.Add(transform.FindChild("Asset/View/View3/CheckImage").gameObject);
    }

    // 인벤토리 셋팅
    private void InitInventory()
    {
        Transform Youinventory = transform.FindChild("Itembox2");
        // The inventory component is attached at runtime to Itembox2 and shows only equipment,
        // gems and etc items.
        mInventory = Youinventory.gameObject.AddComponent<ItemMixInventory>();

        mInventory.AddItemType(Item.ItemType.Equi);
        mInventory.AddItemType(Item.ItemType.Gem);
        mInventory.AddItemType(Item.ItemType.Etc);

        // Every selection in the inventory, including a cleared one, arrives in OnSelectItem.
        mInventory.onSelectedItem += OnSelectItem;
    }

    // 인벤토리에서 아이템이 선택되면 실행
    private void OnSelectItem(Item item)
    {
        // 클릭한 MixSlot에 해당하는 검색이므로 null
        mSelectMatItem = null;
        // The mix button is shown on every call, even when item is null.
        mMixButton.SetActive(true);
        mSelectItem = item;

        Transform tr = transform.FindChild("Itembox1");
        // Item5 holds the icon of the selected target item.
        UITexture itemimage = tr.FindChild("Item5/Texture").GetComponent<UITexture>();
        if (mSelectItem == null )
        {
            itemimage.mainTexture = LoadTexture("Icon/Icon/NoneIcon");
        }
        else
        {
            itemimage.mainTexture = LoadTexture("Icon/" + mSelectItem.iconfilename);
        }


        // 선택한 아이템에 해당하는 메터리얼 셋 셋팅
        // 상점에서 메터리얼 셋에 해당하는 이미지로 변경하고, 숫자 3/5 등으로 표기
        // 3/5  <- 3 은 초록, 5는 흰색
        mMixItemList.Clear();
        // With no target, every material slot except the last gets an empty icon and an empty
        // count label.
        if (item == null)
        {
            // 합성부에 메터리얼 셋에 해당하는 표기, 아이콘들의 리스트 클리어
            for (int i = 0; i < mMixItemSlot.Count - 1; ++i)
            {
                GameObject mMixItem = mMixItemSlot[i].gameObject;
                UITexture MetItemTexture = mMixItem.transform.FindChild("Texture").GetComponent<UITexture>();
                UILabel MetItemCode = mMixItem.transform.FindChild("Label1").GetComponent<UILabel>();

                MetItemTexture.mainTexture = LoadTexture("Icon/NoneIcon");
                MetItemCode.text = string.Empty;

            }
        }else
        {
            if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 8)
            {
                TutorialManager.Instance.SendFINISHED_thisState();
            }
            // metCode and metCount are parallel arrays indexed by slot; the loop reads as many
            // entries as there are material slots.
            MixItemData melist = DataLoader.m_MixItemDataListList.GetData(item.id);

            for (int i = 0; i < mMixItemSlot.Count - 1; ++i)
            {
                GameObject mMixItem = mMixItemSlot[i].gameObject;
                UITexture MetItemTexture = mMixItem.transform.FindChild("Texture").GetComponent<UITexture>();
                UILabel MetItemCode = mMixItem.transform.FindChild("Label1").GetComponent<UILabel>();

                // A zero code marks an unused material slot.
                if (melist.metCode[i] == 0)
                {
                    MetItemTexture.mainTexture = LoadTexture("Icon/NoneIcon");
                    MetItemCode.text = string.Empty;
                }
                else
                {
                    if (gamemanager.Instance.itemlist.ContainsKey(melist.metCode[i]))
                    {
                        Item metitem = gamemanager.Instance.itemlist[melist.metCode[i]];

                        MetItemTexture.mainTexture = LoadTexture("Icon/" + metitem.iconfilename);

                        int mycount = 0;
                        if (mEtcItemList.ContainsKey(melist.metCode[i]))
                        {
                            mycount = mEtcItemList[melist.metCode[i]];
                        }
                        int requsetcount = melist.metCount[i];
                        // Example: owning 3 of a code that needs 5 shows "3/5" in white; owning 6
                        // shows "6/5" in green.
                        string countstr = mycount + "/" + requsetcount;
                        MetItemCode.text = countstr;

                        if (mycount >= requsetcount)
                        {
                            MetItemCode.color = Color.green;
                        }
                        else
                        {
                            MetItemCode.color = Color.white;
                        }

                        // Registers the slot so a later click can find its material; IsEnableMix
                        // does not read this map and rereads the mix data instead.
                        mMixItemList.Add(mMixItemSlot[i], metitem);
                    }
                }
            }
        }

        // After filling the slots, the detail panel is refreshed as if Item5 were clicked, or
        // cleared when nothing is selected.
        GameObject mMixItemImage = transform.FindChild("Itembox1/Item5").gameObject;
        if (mSelectItem != null )
        {
            OnClickMixSlot(mMixItemImage);
        }
        else
        {
            OnClickMixSlot(null);
        }
        
    }

    // 인벤토리 
    private bool RequstItemList()
    {
        // Lists are checked in order 3 then 1, and at most one request goes out per call. Each
        // answer re-enters through OnRecivePacket, so a cold open runs: request 3, answer, request
        // 1, answer, then true.
        if (!NetDataManager.Instance.item.ContainsKey(3))
        {
            Net.PacketInventoryItemListReq packet = new Net.PacketInventoryItemListReq();
            packet.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            packet.type = 3;
            Networker.Instance.mIOCPClient.send(packet, false);
            return false;
        }

        if (!NetDataManager.Instance.item.ContainsKey(1))
        {
            Net.PacketInventoryItemListReq packet = new Net.PacketInventoryItemListReq();
            packet.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            packet.type = 1;
            Networker.Instance.mIOCPClient.send(packet, false);
            return false;
        }
        return true;
    }

    // 클릭한 메터리얼 슬롯 알고리즘
    private void OnClickMixSlot(GameObject go)
    {
        // The description and the option line are cleared before either branch refills them.
        mMixEtcItemInfo.text = string.Empty;
        
        // Clears value rows 1 and 2.
        for(int i=1; i < 3; ++i)
        {
            iteminfo.FindChild("Lab_Status/Val/Name/Val" + i).GetComponent<UILabel>().text = string.Empty;
            iteminfo.FindChild("Lab_Status/Val/Number/Num" + i).GetComponent<UILabel>().text = string.Empty;
        }
        iteminfo.FindChild("Lab_Status/Option").GetComponent<UILabel>().text = string.Empty;

        if (go != null)
        {
            
            // Labels pair by index with EquipStatValue below; both arrays hold 17 entries, so the
            // stat at index i is shown with the label at index i.
            string[] EquipStatInfo = {
                BiLocalization.Get(100227),  //공격력
                BiLocalization.Get(100229),  //방어력
                BiLocalization.Get(100223),
                BiLocalization.Get(100224),  //힘
                BiLocalization.Get(100225),  //민첩
                BiLocalization.Get(100226),  //지능
                BiLocalization.Get(114237),  //체력
                BiLocalization.Get(100720),
                BiLocalization.Get(100714),      //크리티컬
                BiLocalization.Get(100812),      //치명타확률
                BiLocalization.Get(115088),      //데미지 저항
                BiLocalization.Get(100232),  //회피
                BiLocalization.Get(100320),  //이동속도
                BiLocalization.Get(100321),  //경험치획득
                BiLocalization.Get(114863),  //경험치획득
                BiLocalization.Get(100323),  //골드획득
                BiLocalization.Get(114301),
            };

            // Reads mSelectItem even for a material slot; every caller in this class passes a
            // non-null go only while mSelectItem is set.
            float[] EquipStatValue = {
                mSelectItem.attak,
                mSelectItem.defence,
                mSelectItem.Str,
                mSelectItem.Dex,
                mSelectItem.Int,
                mSelectItem.Vit,
                mSelectItem.AllStat,
            
                mSelectItem.Cri,
                mSelectItem.CriAtk,
            
                mSelectItem.Dod,
                mSelectItem.Allre,

                mSelectItem.MoveSpeed,
                mSelectItem.ExpUp,
                mSelectItem.GoldUp,
                mSelectItem.BossAtk,
                mSelectItem.LifeArb,
                mSelectItem.AttackSpeed,
            };//아이템정보(장비 능력치 수치)
            

            mSelectMixSlot = go;
            // Item5 shows the target item; any other slot falls through to the material lookup
            // below.
            if (go.name == "Item5")
            {
                mMixEtcItemName.text = mSelectItem.name;
                iteminfo.FindChild("Lab_Status/Status").GetComponent<UILabel>().text = mSelectItem.introduce;
                if (mSelectItem.type == Item.ItemType.Equi)
                {
                    iteminfo.FindChild("Lab_Status/Equip_Level").gameObject.SetActive(true);
                    iteminfo.FindChild("Lab_Status/Level").GetComponent<UILabel>().text = mSelectItem.limitlevel.ToString(); ;
                    iteminfo.FindChild("Lab_Status/Option").gameObject.SetActive(true);
                    
                }

                // Gems show only their description and stop before the stat rows.
                if (mSelectItem.type == Item.ItemType.Gem)
                {
                    mMixEtcItemInfo.text = mSelectItem.introduce;
                    return;
                }

                // Nonzero stats fill rows in order starting at 1, e.g. attack 10, defence 0,
                // strength 5 gives row 1 attack and row 2 strength; zero stats take no row.
                int slot = 1;
                for (int i = 0; i < EquipStatValue.Length; ++i )
                {
                    if(EquipStatValue[i]!=0)
                    {
                        iteminfo.FindChild("Lab_Status/Val/Name/Val" + slot).GetComponent<UILabel>().text = EquipStatInfo[i];
                        iteminfo.FindChild("Lab_Status/Val/Number/Num" + slot).GetComponent<UILabel>().text = UIBehaviour.SetStatus(EquipStatValue[i], 0, false).ToString();
                        slot++;
                    }
                }

                // The option count is inserted into the localized template 100324 through
                // AppendFormat.
                if (mSelectItem.OptionCount != 0)
                {
                    iteminfo.FindChild("Lab_Status/Option").GetComponent<UILabel>().text
                        = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(100324), mSelectItem.OptionCount).ToString();
                }
                else
                {
                    iteminfo.FindChild("Lab_Status/Option").GetComponent<UILabel>().text = string.Empty;
                }
                            
                return;
            }
        }

        Item item;
        // A null slot, or a slot with no material entry, blanks the whole detail area and drops
        // any chosen material.
        if (go == null || !mMixItemList.TryGetValue(go, out item))
        {
            iteminfo.FindChild("Lab_Status/Status").GetComponent<UILabel>().text = string.Empty;
            iteminfo.FindChild("Lab_Status/Equip_Level").gameObject.SetActive(false);
            iteminfo.FindChild("Lab_Status/Option").gameObject.SetActive(false);
            iteminfo.FindChild("Lab_Status/Option").GetComponent<UILabel>().text = string.Empty;
            iteminfo.FindChild("Lab_Status/Level").GetComponent<UILabel>().text = string.Empty; ;
            mMixEtcItemName.text = string.Empty;
            mMixEtcItemInfo.text = string.Empty;
            mSelectMatItem = null;
            return;
        }

        // Equipment materials also show their required level and, when they have options, the
        // option line.
        if (item.type == Item.ItemType.Equi)
        {
            iteminfo.FindChild("Lab_Status/Status").GetComponent<UILabel>().text = item.introduce;
            iteminfo.FindChild("Lab_Status/Equip_Level").gameObject.SetActive(true);
            if (item.OptionCount != 0)
            {
                iteminfo.FindChild("Lab_Status/Option").gameObject.SetActive(true);
                iteminfo.FindChild("Lab_Status/Option").GetComponent<UILabel>().text
                    = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(100324), mSelectItem.OptionCount).ToString();
            }
            iteminfo.FindChild("Lab_Status/Level").GetComponent<UILabel>().text = item.limitlevel.ToString(); ;
        }

        // Name and description are shown for materials of any type.
        mMixEtcItemName.text = item.name;
        mMixEtcItemInfo.text = item.introduce;
    }

    // 미X 가능여부 상태 
    private bool IsEnableMix()
    {
        // Returns true only when every slot with a nonzero, known code is covered. Empty or
        // unknown codes are skipped, so a recipe with none left passes. Needing 5 and owning 3 of
        // any one code returns false.
        if (mSelectItem == null)
        {
            return false;
        }

        MixItemData melist = DataLoader.m_MixItemDataListList.GetData(mSelectItem.id);

        for (int i = 0; i < melist.metCode.Length; ++i)
        {
            if (melist.metCode[i] == 0)
            {
                continue;
            }

            Item item;
            if (!gamemanager.Instance.itemlist.TryGetValue(melist.metCode[i], out item))
            {
                continue;
            }

            int mycount = 0;
            if (mEtcItemList.ContainsKey(melist.metCode[i]))
            {
                mycount = mEtcItemList[melist.metCode[i]];
            }
            int requsetcount = melist.metCount[i];

            if (mycount >= requsetcount)
            {
                continue;
            }
            return false;
        }

        return true;
    }

    // 미X 클릭 시 패킷 전송
    private void OnClickMixStart()
    {
        if (mSelectItem == null)
        {
            //선택된 아이템이 없습니다.
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100325), null);
            return;
        }

        // The two checks lead to different popups: no target selected, or not enough materials.
        if (!IsEnableMix())
        {
            //재료가 부족합니다.
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100326), null);
            return;
        }

        if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 8)
        {
            // In tutorial step 8 no request is sent; the craft answer is simulated by calling
            // OnRecivePacket with its packet id.
            TutorialManager.Instance.SendFINISHED_thisState();
            OnRecivePacket(Net.PacketCraftAns.getid());
        }
        else
        {
            MixItemData melist = DataLoader.m_MixItemDataListList.GetData(mSelectItem.id);

            // Only the first material decides EquipIDX: if it is equipment, the first instance
            // with that code in list 1 supplies its id; otherwise EquipIDX stays 0.
            Item item = gamemanager.Instance.itemlist[melist.metCode[0]];
            long EquipIDX = 0;
            if (item != null)
            {
                if (item.type == Item.ItemType.Equi)
                {
                    for (int i = 0; i < NetDataManager.Instance.item[1].items.Count; ++i)
                    {
                        if (NetDataManager.Instance.item[1].items[i].code == item.id)
                        {
                            EquipIDX = NetDataManager.Instance.item[1].items[i].id;
                            break;
                        }
                    }
				}
            }

            Net.PacketCraftReq craftPkt = new Net.PacketCraftReq();

            craftPkt.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            // The server is given the target's item id as the craft code and the character from
            // NetDataManager.
            craftPkt.CraftCode = mSelectItem.id;
            craftPkt.EquipIDX = EquipIDX;

            Networker.Instance.mIOCPClient.send(craftPkt, false);
        }
        mCraft = true;
    }
    private void OnClickDetailInfo()
    {
        // Opens only when a material slot with an entry was clicked; an empty slot leaves
        // mSelectMatItem null and nothing opens.
        if (mSelectMatItem == null)
        {
            return;
        }
        mMatDetailUI.SetActive(true);

        GameObject labelPanel = mMatDetailUI.transform.FindChild("LabelPanel").gameObject;

        mMatDetailUI.transform.FindChild("BGPanel/ItemIcon").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + mSelectMatItem.iconfilename);
        labelPanel.transform.FindChild("name").GetComponent<UILabel>().text = mSelectMatItem.name;
        labelPanel.transform.FindChild("ItemScript").GetComponent<UILabel>().text = mSelectMatItem.introduce;
        // Shows text 100327 when no current quest rewards this material.
        labelPanel.transform.FindChild("QuestScript").GetComponent<UILabel>().text = BiLocalization.Get(100327);

        List<Net.Quest> questList = NetDataManager.Instance.questList;
        // Walks the quest list from last to first and stops at the first match found that way, so
        // among several matching quests the later one in the list wins.
        for (int i = questList.Count - 1; i >= 0; --i)
        {
            QuestData qd = DataLoader.m_QuestDataList.GetData(NetDataManager.Instance.questList[i].QuestCode);
            if (qd != null )
            {
                for (int j = 0; j < qd.m_reward.Length; j++)
                {
                    Item item = null;

                    // Zero reward codes are skipped.
                    if (qd.m_reward.Length > j && qd.m_reward[j] != 0)
                    {
                        item = gamemanager.Instance.itemlist[qd.m_reward[j]];
                        if (item != null && item.id == mSelectMatItem.id)
                        {
                            labelPanel.transform.FindChild("QuestScript").GetComponent<UILabel>().text = qd.m_name;
                            mSelectQuestData = qd;
                            return;
                        }
                    }
                }
            }
        }

        // Reached only when nothing matched, so StartQuest will not act on a stale quest.
        mSelectQuestData = null;

    }
    private void StartQuest()
    {
        if (mSelectQuestData == null)
        {
            return;
        }

        // 재료가 얻어지는 초급~상급퀘스트 들어가지게
        Dictionary<int, List<Net.Quest>> questReList = new Dictionary<int, List<Net.Quest>>();

        List<Net.Quest> questLists = NetDataManager.Instance.questList;
        for (int i = 0; i < questLists.Count; ++i)
        {
            int degree = 0;
            QuestData qd = DataLoader.m_QuestDataList.GetData(NetDataManager.Instance.questList[i].QuestCode);
            if (qd != null)
            {
                degree = qd.questGrade - 1;
                if (!questReList.ContainsKey(degree))
                {
                    List<Net.Quest> quests = new List<Net.Quest>();
                    questReList.Add(degree, quests);
                }
                questReList[degree].Add(questLists[i]);
            }
        }
        // Switches to dungeon mode and sets the direct-quest fields so the NormalQuestUI opened
        // next can jump to the material's quest and grade.
        gamemanager.Instance.m_eGameMode = E_GAME_MODE.DUNGEON;
        NetDataManager.Instance.questReList = questReList;
        gamemanager.Instance.m_IsDirectQuestPopup = true;
        gamemanager.Instance.m_DirectQuestGrade = mSelectQuestData.questGrade;
        gamemanager.Instance.m_DirectQuestID = mSelectQuestData.m_questID;
        NetDataManager.Instance.questCurrent = mSelectQuestData.questGrade - 1;

        NormalQuestUI normalQuest = BiSingleton<UIMgr>.Instance.OpenPopUp("NormalQuestUI", true) as NormalQuestUI;
    }

    public override void Close()
    {
        // Drops the inventory's selection highlight and references so the next Open starts with
        // nothing selected.
        if (mInventory.PrevSelectItem != null)
            mInventory.PrevSelectItem.isSelected = false;
        mInventory.PrevSelectObj = null;
        mInventory.PrevSelectItem = null;
        base.Close();
    }

    #endregion

    #region 이벤트
    public override void OnClick(GameObject go)
    {
        
        // First finds out whether go is one of the material slots, skipping the last entry as the
        // other loops do.
        bool btn = false; // 합성창에 표기되는 아이템들 클릭 시 true;
        for (int i = 0; i < mMixItemSlot.Count - 1; ++i)// mMixItemSlot은 합성창에 표기되는 Mix 슬롯들.
        {
            if (go == mMixItemSlot[i])
            {
                btn = true;
                break;
            }
        }

        // Any click other than a material slot, QuestStart or UIClose drops the chosen material,
        // so the detail panel's own buttons keep working on it.
        if ( btn || go.name == "QuestStart" || go.name == "UIClose")
        {
            
        }
        else
        {
            mSelectMatItem = null;
        }

        if (btn)
        {
            if (go != null && mSelectItem != null)
            {
                Item item;
                // TryGetValue leaves item null for a slot without a material, and
                // OnClickDetailInfo then returns without opening.
                mMixItemList.TryGetValue(go, out item);
                mSelectMatItem = item;
                OnClickDetailInfo();
            }
        }
        else
        {
            switch (go.name)
            {
                case "QuestStart": StartQuest();
                    break;
                case "UIClose": mMatDetailUI.SetActive(false);
                    break;
                case "Btn_Str": OnClickMixStart();
                    break;
                // Item5 refreshes the target's details only while a target is selected.
                case "Item5": if (mSelectItem != null) OnClickMixSlot(go);
                    break;
                case "View1": OnClickToggle(0);
                    break;
                case "View2": OnClickToggle(1);
                    break;
                case "View3":
                    // In tutorial step 8 the third tab also advances the tutorial before sorting.
                    if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 8)
                        TutorialManager.Instance.SendFINISHED_thisState();
                    OnClickToggle(2);
                    break;
                // Clears the direct-quest fields that StartQuest sets.
                case "Close": gamemanager.Instance.m_IsDirectQuestPopup = false;
                    gamemanager.Instance.m_DirectQuestID = 0;
                    break;
                    
                    
            }
        }
        // The base handler runs for every click after the dispatch above.
        base.OnClick(go);
    }

    // 토글 3종류
    void OnClickToggle(int index)
    {
        // The sort key is the localized text of the tab, the same ids OnTranslation writes on
        // View1..View3; an index outside 0..2 sorts nothing and hides every check mark.
        switch (index)
        {
            case 0: mInventory.Sort(BiLocalization.Get(100328));
                break;
            case 1: mInventory.Sort(BiLocalization.Get(100329));
                break;
            case 2: mInventory.Sort(BiLocalization.Get(100330));
                break;
        }

        for (int i = 0; i < mSortButton.Count; ++i)
        {
            if (i == index)
            {
                mSortButton[i].SetActive(true);
            }
            else
            {
                mSortButton[i].SetActive(false);
            }
        }

        mCurrentTap = index;
        // Clears the selection because the sort may change the inventory order.
        OnSelectItem(null);
    }
    #endregion

    public override void OnRecivePacket(int packet)
    {
        if (Net.PacketInventoryItemListAns.getid() == packet)
        {
            // Each inventory answer either requests the next missing list or, once both are
            // cached, rebuilds the panel.
            if (RequstItemList())
            {
                Reset();
            }
        }
        else if (Net.PacketQuestListAns.getid() == packet)
        {
          
        }
        else if (Net.PacketCraftAns.getid() == packet)
        {
            if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 8)
            {
                TutorialManager.Instance.SendFINISHED_thisState();
                BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100331), TutorialMixSuccess);
                // Empties cached list 3 before Reset, so InitEtcItem counts no items from it.
                NetDataManager.Instance.item[3].items.Clear();
                Reset();
            }
            else
            {
                // Weekly and lifetime mixing progress are checked and saved before the success
                // popup opens.
                weekInfo mq = AchivementManager.Instance.LoadWeekData();
                mq.Mix20 = AchivementManager.Instance.CheckAchieveComplete(5, mq.Mix20, 0);
                AchivementManager.Instance.SaveWeekData(mq, true);

                AchieveInfo ai = AchivementManager.Instance.LoadAchieveData();
                ai.MixCnt = AchivementManager.Instance.CheckGroupComplete((int)E_ACHIVE_GROUP.MIXING, ai.MixCnt, 0);;
                AchivementManager.Instance.SaveAchieveData(ai, true);

                BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100331), null);
                // Clears the target's selected flag before the lists are refetched.
                mSelectItem.isSelected = false;
                
                // Removing both lists makes RequstItemList send a fresh request; the panel
                // rebuilds when the answers reach the first branch above.
                NetDataManager.Instance.item.Remove(3); // 재료 아이템 리스트 제거
                NetDataManager.Instance.item.Remove(1); // 장비 아이템 리스트 제거
                
                RequstItemList(); // 리스트 리퀘스트
            }
        }
        base.OnRecivePacket(packet);
    }

    public void TutorialMixSuccess(OkPopupUI.Button button)
    {
        // Advances the tutorial again only when OK is pressed while still at step 8.
        if (button == OkPopupUI.Button.OK)
        {
            if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 8)
            {
                TutorialManager.Instance.SendFINISHED_thisState();
        
            }
        }
    }
}
