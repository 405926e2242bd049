/*
 * Shows another player's profile in a popup. SetPacket sends a user-info request for a nickname.
 * When the matching answer arrives, the name and level labels, the equipment slots and a rotatable
 * character model are filled from NetDataManager's ch_UserInfo. Init must run first, because it
 * collects the slot objects and wires the click and drag handlers. Open blanks every slot and
 * Close deletes the model. Clicking a slot finds the received entries for that equipment position
 * and opens an item detail popup for each match.
 */
using UnityEngine;
using System.Collections.Generic;

public class SearchUserUI : GamePopupUI
{
    /// <summary>
    /// Nickname given to SetPacket. SetLabel shows this stored value as the character name instead
    /// of reading a name from the answer.
    /// </summary>
    private string mNick;

    /// <summary>
    /// Slot objects found under Itembox1, in the order found. EQItemOBJ indexes this list by
    /// equipment position, so position N reaches the Nth slot found.
    /// </summary>
    private List<GameObject> mEquipItemObjList = new List<GameObject>();

    /// <summary>
    /// Model shown in ModelPanel. It is null until the first answer arrives and again after Close,
    /// which is why OnDrag checks it before rotating.
    /// </summary>
    private UIModel mUIModel;

    private GameObject mRotateParentOBJ;

    public override void Init()
    {
        BtnSet();

        mRotateParentOBJ = transform.FindChild("ModelPanel").gameObject;

        base.Init();
    }

    private void BtnSet()
    {
        Transform BtnParentTransform = transform.FindChild("BtnPanel");
        SetChildBtn(BtnParentTransform.gameObject);

        mEquipItemObjList.Clear();

        // Probes the names Equip0 up to childCount-1. For example, with children Equip0, Equip1
        // and one frame, the loop also probes Equip2, finds nothing and skips it.
        GameObject eChildLookUpTable = transform.FindChild("Itembox1").gameObject;
        for (int i = 0; i < eChildLookUpTable.transform.childCount; i++)
        {
            if (eChildLookUpTable.transform.FindChild("Equip" + i) != null)
            {
                GameObject EventListenerOBJ = eChildLookUpTable.transform.FindChild("Equip" + i).gameObject;
                // Every slot is renamed EQItem so that OnClick routes all slots through one case.
                // The slot number travels in Count instead.
                EventListenerOBJ.name = "EQItem";
                UIEventListenerSM.Get(EventListenerOBJ).onClick = OnClick;
                UIEventListenerSM.Get(EventListenerOBJ).Count = i;
                mEquipItemObjList.Add(EventListenerOBJ);
            }
        }

        // Drags on the model panel arrive in OnDrag with go named ModelPanel, the only name that
        // case handles.
        UIEventListenerSM.Get(transform.FindChild("ModelPanel").gameObject).onDrag += OnDrag;
    }

    public override void OnDrag(GameObject go, Vector2 delta)
    {
        switch (go.name)
        {
            case "ModelPanel":
                if (mUIModel != null)
                {
                    // The horizontal delta is negated, so dragging right by 10 passes -10 to
                    // Rotate.
                    mUIModel.Rotate(-delta.x);
                }
                break;
        }
        base.OnDrag(go, delta);
    }

    public override void Open()
    {
        // Resets every slot to the NoneIcon texture with empty labels and grade. Slots that no
        // entry in the next answer fills then stay blank instead of keeping older content.
        for (int i = 0; i < mEquipItemObjList.Count; i++)
        {
            UITexture textureTemp = mEquipItemObjList[i].transform.FindChild("Equip/Texture").GetComponent<UITexture>();
            UILabel labelTop_Lv = mEquipItemObjList[i].transform.FindChild("Equip/Lab_Top/Level").GetComponent<UILabel>();
            UILabel labelTop_Name = mEquipItemObjList[i].transform.FindChild("Equip/Lab_Top/Name").GetComponent<UILabel>();
            UISprite gradeSprite = mEquipItemObjList[i].transform.FindChild("Equip/Grade").GetComponent<UISprite>();
            textureTemp.mainTexture = LoadTexture("Icon/NoneIcon");
            labelTop_Lv.text = string.Empty;
            labelTop_Name.text = string.Empty;
            gradeSprite.spriteName = string.Empty;
        }
        base.Open();
    }

    public override void Close()
    {
        // Releases the model and nulls the field, so a later drag skips rotation and
        // CreatePlayerObject has nothing stale to delete.
        UIModel.Delete(mUIModel);
        mUIModel = null;

        base.Close();
    }

    public override void OnRecivePacket(int packet)
    {
        // Only the user-info answer is handled here; every other packet id is ignored.
        if (Net.PacketCH_UserInfoAns.getid() == packet)
        {
            int ItemNum = NetDataManager.Instance.ch_UserInfo.chuserinfo.Length;

            // Labels and slots are filled before the model is built. Both read the answer stored
            // in NetDataManager, not the packet itself.
            SetLabel();

            CreatePlayerObject();
        }
    }

    private void SetLabel()
    {
        transform.FindChild("LabelPanel/CharacterName").GetComponent<UILabel>().text = mNick;
        transform.FindChild("LabelPanel/CharacterLevel").GetComponent<UILabel>().text = "Lv" + NetDataManager.Instance.ch_UserInfo.CharacterLV.ToString();
    }

    public void CreatePlayerObject()
    {
        // Drops the model from an earlier answer before building the new one.
        if (mUIModel != null)
            UIModel.Delete(mUIModel);

        GameObject targetOBJ = transform.FindChild("ModelPanel").gameObject;

        // Eight comma-separated codes, one for each equipment position from 0 to 7, all starting
        // at 0. A position with no entry keeps 0.
        string thisEquipCode = "0,0,0,0,0,0,0,0";

        string[] itemCodeSplit = thisEquipCode.Split(',');

        // Each received entry writes its ItemCode into the code list at its EqPosition and fills
        // the matching slot UI. A position outside 0 to 7 changes no code.
        for (int i = 0; i < NetDataManager.Instance.ch_UserInfo.chuserinfo.Length; i++)
        {
            switch (NetDataManager.Instance.ch_UserInfo.chuserinfo[i].EqPosition)
            {
                case 0: itemCodeSplit[0] = NetDataManager.Instance.ch_UserInfo.chuserinfo[i].ItemCode.ToString();
                    break;
                case 1: itemCodeSplit[1] = NetDataManager.Instance.ch_UserInfo.chuserinfo[i].ItemCode.ToString();
                    break;
                case 2: itemCodeSplit[2] = NetDataManager.Instance.ch_UserInfo.chuserinfo[i].ItemCode.ToString();
                    break;
                case 3: itemCodeSplit[3] = NetDataManager.Instance.ch_UserInfo.chuserinfo[i].ItemCode.ToString();
                    break;
                case 4: itemCodeSplit[4] = NetDataManager.Instance.ch_UserInfo.chuserinfo[i].ItemCode.ToString();
                    break;
                case 5: itemCodeSplit[5] = NetDataManager.Instance.ch_UserInfo.chuserinfo[i].ItemCode.ToString();
                    break;
                case 6: itemCodeSplit[6] = NetDataManager.Instance.ch_UserInfo.chuserinfo[i].ItemCode.ToString();
                    break;
                case 7: itemCodeSplit[7] = NetDataManager.Instance.ch_UserInfo.chuserinfo[i].ItemCode.ToString();
                    break;
            }

            // When Job isn't 1, an entry at position 6 or 7 is drawn into both slot 7 and slot 6,
            // so one item fills both. With Job 1, each entry fills only its own slot.
            if (NetDataManager.Instance.ch_UserInfo.Job != 1) // 여캐 무구 추가
            {
                if (NetDataManager.Instance.ch_UserInfo.chuserinfo[i].EqPosition == 7 ||
                   NetDataManager.Instance.ch_UserInfo.chuserinfo[i].EqPosition == 6)
                {
                    EQItemOBJ(7, NetDataManager.Instance.ch_UserInfo.chuserinfo[i].ItemCode, NetDataManager.Instance.ch_UserInfo.chuserinfo[i].ItemLV);
                    EQItemOBJ(6, NetDataManager.Instance.ch_UserInfo.chuserinfo[i].ItemCode, NetDataManager.Instance.ch_UserInfo.chuserinfo[i].ItemLV);
                    continue;
                }
                else
                {
                    EQItemOBJ(NetDataManager.Instance.ch_UserInfo.chuserinfo[i].EqPosition, NetDataManager.Instance.ch_UserInfo.chuserinfo[i].ItemCode, NetDataManager.Instance.ch_UserInfo.chuserinfo[i].ItemLV);
                }
            }
            else
            {
                EQItemOBJ(NetDataManager.Instance.ch_UserInfo.chuserinfo[i].EqPosition, NetDataManager.Instance.ch_UserInfo.chuserinfo[i].ItemCode, NetDataManager.Instance.ch_UserInfo.chuserinfo[i].ItemLV);
            }
        }

        // Example: entries at positions 0 and 3 with codes 1001 and 2005 join into
        // 1001,0,0,2005,0,0,0,0.
        thisEquipCode = string.Join(",", itemCodeSplit);

        mUIModel = UIModel.Create();
        mUIModel.Init(targetOBJ.GetComponent<UITexture>());
        // The prefab name is the jobname entry for Job followed by Dummy. It is passed with the
        // joined equipment code string from above.
        mUIModel.MakeUserChar(gamemanager.Instance.jobname[NetDataManager.Instance.ch_UserInfo.Job] + "Dummy", "freecycle01", thisEquipCode);
    }

    private void EQItemOBJ(int index, int code, int lv)
    {
        // The received item code is used directly as the key into the local item list.
        Item itemInLocalList = gamemanager.Instance.itemlist[code];

        UITexture textureTemp = mEquipItemObjList[index].transform.FindChild("Equip/Texture").GetComponent<UITexture>();
        UILabel labelTop_Lv = mEquipItemObjList[index].transform.FindChild("Equip/Lab_Top/Level").GetComponent<UILabel>();
        UILabel labelTop_Name = mEquipItemObjList[index].transform.FindChild("Equip/Lab_Top/Name").GetComponent<UILabel>();
        UISprite gradeSprite = mEquipItemObjList[index].transform.FindChild("Equip/Grade").GetComponent<UISprite>();

        string equipNameTemp = string.Empty;
        equipNameTemp = itemInLocalList.name;

        // Names longer than six characters are cut to their first six plus two dots, so a
        // nine-character name shows six characters then "..". Names of six or fewer characters
        // show whole.
        if (equipNameTemp.Length > 6)
        {
            string equipCutName = equipNameTemp.Substring(0, 6) + "..";
            labelTop_Name.text = equipCutName;
        }
        else
        {
            labelTop_Name.text = equipNameTemp;
        }

        gradeSprite.spriteName = gamemanager.Instance.GetSpriteNameByGrade(itemInLocalList.grade);

        textureTemp.mainTexture = LoadTexture("Icon/" + itemInLocalList.iconfilename);

        // Level 0 shows no level text. A level below the item's maxLevel shows the level, such as
        // +3 when maxLevel is 10. A level at or above maxLevel shows +Max.
        if (lv != 0)
        {
            if (itemInLocalList.maxLevel > lv)
                labelTop_Lv.text = "+" + lv;
            else
                labelTop_Lv.text = "+Max";
        }
        else
        {
            labelTop_Lv.text = string.Empty;
        }
    }

    /// <summary>
    /// A null name returns without sending anything. Otherwise the name is kept for the label and
    /// sent in a user-info request, whose answer later reaches OnRecivePacket.
    /// </summary>
    public void SetPacket(string name)
    {
        if (name == null)
            return;

        mNick = name;

        Net.PacketCH_UserInfoReq pack = new Net.PacketCH_UserInfoReq();
        pack.NickName = name;

        Networker.Instance.mIOCPClient.send(pack, false);
    }

    /// <summary>
    /// Copies the i-th received entry into a new InventoryItem with AccrueSuccessRate 0, then opens
    /// it in an ItemDetailUI popup.
    /// </summary>
    private void SetEQInfo(int i)
    {
        Net.InventoryItem item = new Net.InventoryItem();
        item.AccrueSuccessRate = 0;
        item.id = NetDataManager.Instance.ch_UserInfo.chuserinfo[i].miIIx;
        item.code = NetDataManager.Instance.ch_UserInfo.chuserinfo[i].ItemCode;
        item.ItemLV = NetDataManager.Instance.ch_UserInfo.chuserinfo[i].ItemLV;
        item.Option1 = NetDataManager.Instance.ch_UserInfo.chuserinfo[i].InOption1;
        item.Option2 = NetDataManager.Instance.ch_UserInfo.chuserinfo[i].InOption2;
        item.Option3 = NetDataManager.Instance.ch_UserInfo.chuserinfo[i].InOption3;
        item.Option4 = NetDataManager.Instance.ch_UserInfo.chuserinfo[i].InOption4;
        item.Socket1 = NetDataManager.Instance.ch_UserInfo.chuserinfo[i].Socket1;
        item.Socket2 = NetDataManager.Instance.ch_UserInfo.chuserinfo[i].Socket2;
        item.Socket3 = NetDataManager.Instance.ch_UserInfo.chuserinfo[i].Socket3;
        var itemTempUI = UIMgr.Instance.OpenPopupPopup("ItemDetailUI") as ItemDetailUI;
        itemTempUI.InitItem(item, null, string.Empty);
    }

    public override void OnClick(GameObject go)
    {
        int index = UIEventListenerSM.Get(go).Count;
        switch (go.name)
        {
            case "EQItem":
                {
                    // Every received entry whose position matches the clicked slot opens a detail
                    // popup, so two matches open two popups. When Job isn't 1, a click on slot 6
                    // or 7 matches entries at either position.
                    for (int i = 0; i < NetDataManager.Instance.ch_UserInfo.chuserinfo.Length; i++)
                    {
                        if (NetDataManager.Instance.ch_UserInfo.Job != 1) // 여캐 무구 추가
                        {
                            if (index == 7 || index == 6)
                            {
                                if (NetDataManager.Instance.ch_UserInfo.chuserinfo[i].EqPosition == 7 || NetDataManager.Instance.ch_UserInfo.chuserinfo[i].EqPosition == 6)
                                {
                                    SetEQInfo(i);
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                if (NetDataManager.Instance.ch_UserInfo.chuserinfo[i].EqPosition == index)
                                {
                                    SetEQInfo(i);
                                }
                                else
                                {
                                    continue;
                                }
                            }
                        }
                        else
                        {
                            if (NetDataManager.Instance.ch_UserInfo.chuserinfo[i].EqPosition == index)
                            {
                                SetEQInfo(i);
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                }
                break;
        }
        base.OnClick(go);
    }
}
