/*
 * Shows the pets of another player, looked up by nickname. SetPacket sends the request, and
 * OnRecivePacket handles the answer, which NetDataManager.Instance.ch_PetInfo holds: it fills four
 * pet slots and selects the first pet. Selecting a slot stores its EqPosition in SelectSlot and
 * calls CreatePartnerOBJ, which rebuilds the rotatable 3D model, the name and grade labels and the
 * four equipment slots. Later clicks on the detail button or an equipment slot find the pet again
 * by matching EqPosition against SelectSlot, so the packet data must stay in NetDataManager while
 * the popup is open. The one UIModel is deleted on every new selection and on Close.
 */
using UnityEngine;

public class SearchPetUI : GamePopupUI
{
    private string mNick;

    /// <summary>
    /// The 3D preview of the selected pet. It is created by CreatePartnerOBJ, rotated by OnDrag and
    /// deleted through ResetModel.
    /// </summary>
    private UIModel mUIModel;
    private GameObject mRotateParentOBJ;
    /// <summary>
    /// Cached background sprite behind the selected pet's name, set by ResetLabel from the pet
    /// grade.
    /// </summary>
    private UISprite mGrade;

    /// <summary>
    /// EqPosition of the selected pet, from 1 to 4, matching slot objects Model0 to Model3. A value
    /// of 0 matches no slot and highlights nothing.
    /// </summary>
    private int SelectSlot;

    public SearchPetUI()
    {
    }

    public override void Init()
    {
		
        // Buttons are wired before base.Init runs.
        BtnSet();
        // Cached once here so that ResetLabel does not search the hierarchy on each selection.
        mGrade = transform.FindChild("Itembox1/ModelStatus/Grade").GetComponent<UISprite>();
        base.Init();
    }
	
	public override void OnTranslation()
	{
		// Localizes the detail button's label from the text table entry the code names.
		gamemanager.Instance.LocalizeTextSet(transform, "Itembox1/ModelStatus/Btn_Detailinfo/Label", 100737); 
	}

    void BtnSet()
    {
        // The children of BtnPanel and the Itembox1 children are handed to the base helpers.
        // OnClick later tells them apart by object name (Model0 to Model3, Equip0 to Equip3).
        Transform btnPanel = transform.FindChild("BtnPanel");
        SetChildBtn(btnPanel.gameObject);
        Transform itembox = transform.FindChild("Itembox1");
        SetChildBtnList2(itembox.gameObject, "Model");

        Transform detailInfoButton = transform.FindChild("Itembox1/ModelStatus/Btn_Detailinfo");
        // The detail button gets its click routed straight to OnClick, where the "Btn_Detailinfo"
        // case handles it.
        UIEventListenerSM.Get(detailInfoButton.gameObject).onClick = OnClick;
        
        Transform obj = transform.FindChild("Itembox1");
        SetChildBtnList2(obj.gameObject, "Equip"); 

        // Only the "Itembox1/Model" object, the texture that shows the 3D preview, forwards drag
        // events, so only it can rotate the model.
        UIEventListenerSM.Get(transform.FindChild("Itembox1/Model").gameObject).onDrag = OnDrag;

    }

    public override void OnDrag(GameObject go, Vector2 delta)
    {
        switch (go.name)
        {
            case "Model":
                if (mUIModel != null)
                {
                    // The horizontal drag is negated, so the model turns in the opposite sign of
                    // delta.x. Nothing happens before a pet has been selected.
                    mUIModel.Rotate(-delta.x);
                }
                break;

        }
        base.OnDrag(go, delta);
    }

    public override void Open()
    {
        // With index 0 no pet matches, so this only clears the slot highlights before the answer
        // packet arrives. The model already shown is kept.
        OnSelectModelItem(0);


        base.Open();
    }

    public override void Close()
    {
        // Frees the 3D preview so that it does not outlive the popup. The next selection creates a
        // new one.
        ResetModel();
        base.Close();
    }
    public override void OnRecivePacket(int packet)
    {
        if (Net.PacketCH_UserPetInfoAns.getid() == packet)
        {
            // Clears all four slots first. ResetSlotInfo only touches slots that have a pet, so
            // without this step a slot left empty would keep data from an earlier lookup.
            for (int s = 0; s < 4; s++)
            {
                Transform slot = transform.FindChild("Itembox1/Model" + s);
                slot.FindChild("Texture").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/NoneIcon");
                slot.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = string.Empty;
                slot.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = string.Empty;
                slot.FindChild("Grade").GetComponent<UISprite>().spriteName = string.Empty;
            }
            for (int i = 0; i < NetDataManager.Instance.ch_PetInfo.chuserpetinfo.Length; i++)
            {
                // EqPosition is 1-based, while slot objects are numbered from 0. A pet with
                // EqPosition 3 is therefore drawn into Model2.
                ResetSlotInfo(i, NetDataManager.Instance.ch_PetInfo.chuserpetinfo[i].EqPosition - 1, NetDataManager.Instance.ch_PetInfo);
            }
            if (NetDataManager.Instance.ch_PetInfo.chuserpetinfo.Length > 0)
            {
                // Selects the slot of the first pet in the packet rather than slot 1. That pet's
                // model and equipment are then shown.
                OnSelectModelItem(NetDataManager.Instance.ch_PetInfo.chuserpetinfo[0].EqPosition);
            }
            else
            {
                OnSelectModelItem(0);
            }

        }
    }

    /// <summary>
    /// Fills one pet slot: index picks the pet in the packet and EqPos picks the Model object. The
    /// slot is cleared first, then filled only if the pet code is in the pet table, so an unknown
    /// code leaves an empty slot.
    /// </summary>
    void ResetSlotInfo(int index, int EqPos, Net.PacketCH_UserPetInfoAns petinfo)
    {
        GameObject obj = transform.FindChild("Itembox1/Model" + EqPos).gameObject;

        if (obj == null)
        {
            return;
        }


        UITexture texture = obj.transform.FindChild("Texture").GetComponent<UITexture>();
        UILabel level = obj.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>();
        UILabel name = obj.transform.FindChild("Lab_Top/Name").GetComponent<UILabel>();

        UISprite grade = obj.transform.FindChild("Grade").GetComponent<UISprite>();

        texture.mainTexture = LoadTexture("Icon/NoneIcon");
        level.text = string.Empty;
        name.text = string.Empty;
        grade.spriteName = string.Empty;

        PetData data = DataLoader.m_PetDataList.GetData(petinfo.chuserpetinfo[index].PartnerCode);
        if (data != null)
        {
            string strpetname = string.Empty;
            // The label text is the mastery level, a dot and the localized pet name. Anything
            // longer than 6 characters is cut. For example, MasteryLV 12 and the name Dragon give
            // "12. Dragon", 10 characters, which is shown as "12. Dr..".
            strpetname = petinfo.chuserpetinfo[index].MasteryLV + ". "+UIMgr.Instance.PartnerName(data.Name);
			if( strpetname.Length > 6 )
				{
					string shortName = strpetname.Substring(0,6) + "..";
					name.text = shortName;
				}
			else
			{
				name.text = strpetname;
			}
            grade.spriteName = gamemanager.Instance.GetSpriteNameByGrade(data.Grade);
            int Inchnat = petinfo.chuserpetinfo[index].InchantLV;
            // A level of 0 shows no text. Below maxLevel the label shows "+" and the level: 3 with
            // maxLevel 10 gives "+3". At or above maxLevel it shows "+Max".
            if (Inchnat != 0)
            {
                if (data.maxLevel > petinfo.chuserpetinfo[index].InchantLV)
                    level.text = "+" + Inchnat.ToString();
                else
                    level.text = "+Max";
            }
            else
                level.text = string.Empty;
            texture.mainTexture = LoadTexture("Icon/" + data.iconFileName);
        }
    }

    /// <summary>
    /// Shows the pet at packet position index in the large view. The steps run in order: delete the
    /// old model, build the new one, set the name label, then fill the equipment slots.
    /// </summary>
    public void CreatePartnerOBJ(int index, Net.PacketCH_UserPetInfoAns petinfo)
    {
        // Because ResetModel always sets mUIModel to null, the null check below always passes. A
        // new UIModel is created on every call and bound to the UITexture on "Itembox1/Model".
        ResetModel();
        PetData petData = DataLoader.m_PetDataList.GetData(petinfo.chuserpetinfo[index].PartnerCode);

        // The model is looked up by the pet's EngName and starts in the "idle01" animation. It
        // also receives the mastery level and the pet's PartnerIDX.
        string name = petData.EngName;
        {
            if (mUIModel == null)
            {
                Transform pos = transform.FindChild("Itembox1/Model");
                mUIModel = UIModel.Create();
                mUIModel.Init(pos.gameObject.GetComponent<UITexture>());
            }

            mUIModel.MakePetMode(name, "idle01", petData, petinfo.chuserpetinfo[index].MasteryLV, petinfo.chuserpetinfo[index].PartnerIDX);
        }

        ResetLabel(index, petinfo);
        PartnerEQItemSet(index, petinfo);
    }

    /// <summary>
    /// Writes the pet's name, with any enchant suffix, into the status label, and sets the grade
    /// background. Nothing changes if the pet code is not in the pet table.
    /// </summary>
    void ResetLabel(int index, Net.PacketCH_UserPetInfoAns petinfo)
    {
        PetData petData = DataLoader.m_PetDataList.GetData(petinfo.chuserpetinfo[index].PartnerCode);
        if (petData == null)
        {
            return;
        }

        transform.FindChild("Itembox1/ModelStatus/Lab_Name").GetComponent<UILabel>().text = petData.Name;
        int Inchnat = petinfo.chuserpetinfo[index].InchantLV;
        if (Inchnat != 0)
        {
            // The suffix follows the same rule as the slot labels: "+3" below maxLevel, "+Max" at
            // or above it, and nothing for level 0.
            if (petData.maxLevel > petinfo.chuserpetinfo[index].InchantLV)
                transform.FindChild("Itembox1/ModelStatus/Lab_Name").GetComponent<UILabel>().text += "+" + Inchnat.ToString();
            else
                transform.FindChild("Itembox1/ModelStatus/Lab_Name").GetComponent<UILabel>().text += "+Max";
        }
        string strbg = string.Empty;

        // Grades 1 to 6 map to class backgrounds D, C, B, A, S and SS. Any other grade leaves
        // strbg empty, which clears the background.
        switch (petData.Grade)
        {
            case 1: strbg = "Bg_ClassD"; break;
            case 2: strbg = "Bg_ClassC"; break;
            case 3: strbg = "Bg_ClassB"; break;
            case 4: strbg = "Bg_ClassA"; break;
            case 5: strbg = "Bg_ClassS"; break;
            case 6: strbg = "Bg_ClassSS"; break;
        }

        mGrade.spriteName = strbg;
    }

    /// <summary>
    /// Opens the partner detail popup for the pet at packet position index. Only the table data is
    /// passed, not the player's levels or equipment.
    /// </summary>
    void ShowEqInfo(int index, Net.PacketCH_UserPetInfoAns petinfo)
    {
        PetData petData = DataLoader.m_PetDataList.GetData(petinfo.chuserpetinfo[index].PartnerCode);


		CollectionPartnerDetailUI partnerdetail = UIMgr.Instance.OpenPopupPopup("CollectionPartnerDetailUI") as CollectionPartnerDetailUI;
		partnerdetail.InitItem(petData, null, string.Empty); 

    }

    void ResetModel()
    {
        UIModel.Delete(mUIModel);
        mUIModel = null;
    }

    /// <summary>
    /// Stores the nickname and sends the pet info request for it. The answer is handled in
    /// OnRecivePacket, and a null name sends nothing.
    /// </summary>
    public void SetPacket(string name)
    {
        if (name != null)
        {
            mNick = name;
            Net.PacketCH_UserPetInfoReq packet = new Net.PacketCH_UserPetInfoReq();
            packet.NickName = name;
			Networker.Instance.mIOCPClient.send(packet,false);
        }
    }

    /// <summary>
    /// Fills the four equipment slots of the pet at packet position index. Every slot is cleared
    /// first, so slots with no item show empty.
    /// </summary>
    void PartnerEQItemSet(int index, Net.PacketCH_UserPetInfoAns petinfo)
    {
        for (int i = 0; i < 4; i++)
        {
            GameObject EquipItemOBJ = transform.FindChild("Itembox1/Equip" + i).gameObject;
            UITexture itemicon = EquipItemOBJ.transform.FindChild("Equip/Texture").GetComponent<UITexture>();
            UISprite itemgrade = EquipItemOBJ.transform.FindChild("Equip/Grade").GetComponent<UISprite>();
            UILabel itemlv = EquipItemOBJ.transform.FindChild("Equip/Lab_Top/Level").GetComponent<UILabel>();
            UILabel itemname = EquipItemOBJ.transform.FindChild("Equip/Lab_Top/Name").GetComponent<UILabel>();

            itemicon.mainTexture = LoadTexture("Icon/NoneIcon");
            itemgrade.spriteName = string.Empty;
            itemlv.text = string.Empty;
            itemname.text = string.Empty;
        }


        // A pet with no items keeps the four cleared slots.
        if (petinfo.chuserpetinfo[index].chuserinfo.Length == 0)
        {
            return;
        }
        for (int i = 0; i < petinfo.chuserpetinfo[index].chuserinfo.Length; i++)
        {
            int type = 0;
            int jobtype = 0;
            if (petinfo.chuserpetinfo[index].chuserinfo[i] != null)
            {
                // Items are looked up by ItemCode in gamemanager's item list. Their partstype
                // decides the slot: 5 goes to Equip0, 6 or 7 to Equip1, 8 to Equip2 and 9 to
                // Equip3.
                Item item = gamemanager.Instance.itemlist[petinfo.chuserpetinfo[index].chuserinfo[i].ItemCode];

                type = (int)item.partstype;
                jobtype = (int)item.ownerjob;

                string strgrade= gamemanager.Instance.GetSpriteNameByGrade(item.grade);
             

               
                    // Each branch fills a slot the same way as the pet slots: grade sprite, icon,
                    // a name cut to 6 characters plus "..", and "+level" or "+Max". If two items
                    // map to the same slot, the later one in the array overwrites the earlier.
                    if (type == 5)
                    {

                        GameObject EquipItemOBJ = transform.FindChild("Itembox1/Equip0").gameObject;
                        EquipItemOBJ.transform.FindChild("Equip/Grade").GetComponent<UISprite>().spriteName = strgrade;
                        EquipItemOBJ.transform.FindChild("Equip/Texture").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + item.iconfilename);
						string itemName = string.Empty; 
						itemName += item.name;
						if( itemName.Length > 6 )
						{
							string name = itemName.Substring(0,6) + "..";
							EquipItemOBJ.transform.FindChild("Equip/Lab_Top/Name").GetComponent<UILabel>().text = name;
						}
						else
						{
							EquipItemOBJ.transform.FindChild("Equip/Lab_Top/Name").GetComponent<UILabel>().text = itemName;
						}

						if (petinfo.chuserpetinfo[index].chuserinfo[i].ItemLV != 0)
						{
							if (item.maxLevel > petinfo.chuserpetinfo[index].chuserinfo[i].ItemLV)
								EquipItemOBJ.transform.FindChild("Equip/Lab_Top/Level").GetComponent<UILabel>().text = "+" + petinfo.chuserpetinfo[index].chuserinfo[i].ItemLV.ToString();
							else
								EquipItemOBJ.transform.FindChild("Equip/Lab_Top/Level").GetComponent<UILabel>().text = "+Max";
						}
						else
						{
							EquipItemOBJ.transform.FindChild("Equip/Lab_Top/Level").GetComponent<UILabel>().text = string.Empty;
						}
                    }
                    else if (type == 6 || type == 7)
                    {
                        GameObject EquipItemOBJ = transform.FindChild("Itembox1/Equip1").gameObject;
                        //UI SET
                        EquipItemOBJ.transform.FindChild("Equip/Grade").GetComponent<UISprite>().spriteName = strgrade;
                        EquipItemOBJ.transform.FindChild("Equip/Texture").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + item.iconfilename);
						string itemName = string.Empty; 
						itemName += item.name;
						if( itemName.Length > 6 )
						{
							string name = itemName.Substring(0,6) + "..";
							EquipItemOBJ.transform.FindChild("Equip/Lab_Top/Name").GetComponent<UILabel>().text = name;
						}
						else
						{
							EquipItemOBJ.transform.FindChild("Equip/Lab_Top/Name").GetComponent<UILabel>().text = itemName;
						}
                        if (petinfo.chuserpetinfo[index].chuserinfo[i].ItemLV != 0)
						{
							if (item.maxLevel > petinfo.chuserpetinfo[index].chuserinfo[i].ItemLV)
								EquipItemOBJ.transform.FindChild("Equip/Lab_Top/Level").GetComponent<UILabel>().text = "+" + petinfo.chuserpetinfo[index].chuserinfo[i].ItemLV.ToString();
							else
								EquipItemOBJ.transform.FindChild("Equip/Lab_Top/Level").GetComponent<UILabel>().text = "+Max";
						}
                        else
                        {
                            EquipItemOBJ.transform.FindChild("Equip/Lab_Top/Level").GetComponent<UILabel>().text = string.Empty;
                        }

                    }
                    else if (type == 8)
                    {
                        GameObject EquipItemOBJ = transform.FindChild("Itembox1/Equip2").gameObject;
                        //UI SET
                        EquipItemOBJ.transform.FindChild("Equip/Grade").GetComponent<UISprite>().spriteName = strgrade;
                        EquipItemOBJ.transform.FindChild("Equip/Texture").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + item.iconfilename);
						string itemName = string.Empty; 
						itemName += item.name;
						if( itemName.Length > 6 )
						{
							string name = itemName.Substring(0,6) + "..";
							EquipItemOBJ.transform.FindChild("Equip/Lab_Top/Name").GetComponent<UILabel>().text = name;
						}
						else
						{
							EquipItemOBJ.transform.FindChild("Equip/Lab_Top/Name").GetComponent<UILabel>().text = itemName;
						}
                        if (petinfo.chuserpetinfo[index].chuserinfo[i].ItemLV != 0)
						{
							if (item.maxLevel > petinfo.chuserpetinfo[index].chuserinfo[i].ItemLV)
								EquipItemOBJ.transform.FindChild("Equip/Lab_Top/Level").GetComponent<UILabel>().text = "+" +petinfo.chuserpetinfo[index].chuserinfo[i].ItemLV.ToString();
							else
								EquipItemOBJ.transform.FindChild("Equip/Lab_Top/Level").GetComponent<UILabel>().text = "+Max";
						}
                        else
                        {
                            EquipItemOBJ.transform.FindChild("Equip/Lab_Top/Level").GetComponent<UILabel>().text = string.Empty;
                        }

                    }
                    else if (type == 9)
                    {
                        GameObject EquipItemOBJ = transform.FindChild("Itembox1/Equip3").gameObject;
                        //UI SET
                        EquipItemOBJ.transform.FindChild("Equip/Grade").GetComponent<UISprite>().spriteName = strgrade;
                        EquipItemOBJ.transform.FindChild("Equip/Texture").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + item.iconfilename);
						string itemName = string.Empty; 
						itemName += item.name;
						if( itemName.Length > 6 )
						{
							string name = itemName.Substring(0,6) + "..";
							EquipItemOBJ.transform.FindChild("Equip/Lab_Top/Name").GetComponent<UILabel>().text = name;
						}
						else
						{
							EquipItemOBJ.transform.FindChild("Equip/Lab_Top/Name").GetComponent<UILabel>().text = itemName;
						}
                        if (petinfo.chuserpetinfo[index].chuserinfo[i].ItemLV != 0)
						{
							if (item.maxLevel > petinfo.chuserpetinfo[index].chuserinfo[i].ItemLV)
								EquipItemOBJ.transform.FindChild("Equip/Lab_Top/Level").GetComponent<UILabel>().text = "+" + petinfo.chuserpetinfo[index].chuserinfo[i].ItemLV.ToString();
							else
								EquipItemOBJ.transform.FindChild("Equip/Lab_Top/Level").GetComponent<UILabel>().text = "+Max";
						}
                        else
                        {
                            EquipItemOBJ.transform.FindChild("Equip/Lab_Top/Level").GetComponent<UILabel>().text = string.Empty;
                        }

                    }
                
            }






        }
    }

    /// <summary>
    /// Opens the item detail popup for the selected pet's item whose part type matches equipment
    /// slot index.
    /// </summary>
    void OnSelectEQItem(int index, Net.PacketCH_UserPetInfoAns petinfo)
    {
        int petIndex = 0;
        if (petinfo.chuserpetinfo.Length == 0)
        {
            return;
        }

        // Finds the pet in the selected slot by EqPosition. If none matches, petIndex stays 0 and
        // the first pet in the packet is used.
        for (int j = 0; j < NetDataManager.Instance.ch_PetInfo.chuserpetinfo.Length; j++)
        {
            if (NetDataManager.Instance.ch_PetInfo.chuserpetinfo[j] != null)
            {
                if (NetDataManager.Instance.ch_PetInfo.chuserpetinfo[j].EqPosition == SelectSlot)
                {
                    petIndex = j;
                    break;
                }
            }
        }

        for (int i = 0; i < petinfo.chuserpetinfo[petIndex].chuserinfo.Length; i++)
        {
            int type = 0;
            int EqSlotType = 0;
            int eqneartype = 0;
            // Maps the slot index to part types with the same mapping PartnerEQItemSet uses to
            // place items. Slot 1 accepts types 6 and 7, and each other slot accepts one type. An
            // index outside 0 to 3 leaves both at 0.
            switch (index)
            {
                case 0:
                    EqSlotType = 5;
                    eqneartype = 5;
                    break;
                case 1:
                    EqSlotType = 6;
                    eqneartype = 7;
                    break;
                case 2:
                    EqSlotType = 8;
                    eqneartype = 8;
                    break;
                case 3:
                    EqSlotType = 9;
                    eqneartype = 9;
                    break;
            }
            if (petinfo.chuserpetinfo[petIndex].chuserinfo[i] != null)
            {
                Item item = gamemanager.Instance.itemlist[petinfo.chuserpetinfo[petIndex].chuserinfo[i].ItemCode];

                type = (int)item.partstype;
                if (type == EqSlotType || type == eqneartype)
                {
                    // Builds an inventory item from the packet fields so the item detail popup can
                    // show it. AccrueSuccessRate is set to 0 because it is not taken from the
                    // packet.
                    Net.InventoryItem myitem = new Net.InventoryItem();
                    myitem.AccrueSuccessRate = 0;
                    myitem.id = petinfo.chuserpetinfo[petIndex].chuserinfo[i].miIIx;
                    myitem.code = petinfo.chuserpetinfo[petIndex].chuserinfo[i].ItemCode;
                    myitem.ItemLV = petinfo.chuserpetinfo[petIndex].chuserinfo[i].ItemLV;
                    myitem.Option1 = petinfo.chuserpetinfo[petIndex].chuserinfo[i].InOption1;
                    myitem.Option2 = petinfo.chuserpetinfo[petIndex].chuserinfo[i].InOption2;
                    myitem.Option3 = petinfo.chuserpetinfo[petIndex].chuserinfo[i].InOption3;
                    myitem.Option4 = petinfo.chuserpetinfo[petIndex].chuserinfo[i].InOption4;
                    myitem.Socket1 = petinfo.chuserpetinfo[petIndex].chuserinfo[i].Socket1;
                    myitem.Socket2 = petinfo.chuserpetinfo[petIndex].chuserinfo[i].Socket2;
                    myitem.Socket3 = petinfo.chuserpetinfo[petIndex].chuserinfo[i].Socket3;

                    // One popup opens for each matching item. Since slot 1 accepts two part types,
                    // it can open two.
                    ItemDetailUI dui = UIMgr.Instance.OpenPopupPopup("ItemDetailUI") as ItemDetailUI;
                    dui.InitItem(myitem, null, string.Empty);
                }
            }
        }



    }


    public override void OnClick(GameObject go)
    {

        // count is read from the listener but not used below.
        int count = UIEventListenerSM.Get(go).Count;
        switch (go.name)
        {
            case "Btn_Detailinfo":
                // Opens details for the pet in the selected slot. The early return skips
                // base.OnClick, and if no pet matches, nothing opens.
                for (int i = 0; i < NetDataManager.Instance.ch_PetInfo.chuserpetinfo.Length; i++)
                {
                    if (NetDataManager.Instance.ch_PetInfo.chuserpetinfo[i].EqPosition == SelectSlot)
                    {
                        ShowEqInfo(i, NetDataManager.Instance.ch_PetInfo);
                        return;
                    }
                }
                break;
            // Slot object names count from 0, but EqPosition counts from 1, so Model0 selects
            // position 1.
            case "Model0":
                OnSelectModelItem(1);
                break;
            case "Model1":
                OnSelectModelItem(2);
                break;
            case "Model2":
                OnSelectModelItem(3);
                break;
            case "Model3":
                OnSelectModelItem(4);
                break;
            // The Equip cases pass the slot number directly, because OnSelectEQItem maps it to
            // part types itself.
            case "Equip0":
                OnSelectEQItem(0, NetDataManager.Instance.ch_PetInfo);
                break;
            case "Equip1":
                OnSelectEQItem(1, NetDataManager.Instance.ch_PetInfo);
                break;
            case "Equip2":
                OnSelectEQItem(2, NetDataManager.Instance.ch_PetInfo);
                break;
            case "Equip3":
                OnSelectEQItem(3, NetDataManager.Instance.ch_PetInfo);
                break;
        }

        base.OnClick(go);
    }

    /// <summary>
    /// index is a 1-based EqPosition, or 0 to select nothing.
    /// </summary>
    void OnSelectModelItem(int index)
    {
        // All highlights are cleared first, so at most one slot is marked after the second pass.
        for (int i = 0; i < 4; i++)
        {
            Transform mSelectOBJ = transform.FindChild("Itembox1/Model" + i);
            if (mSelectOBJ != null)
            {
                mSelectOBJ.FindChild("Select").gameObject.SetActive(false);
            }
        }
        SelectSlot = index;
        // Without packet data, the highlights stay cleared and the current model is kept.
        if (NetDataManager.Instance.ch_PetInfo != null)
        {
            for (int i = 0; i < NetDataManager.Instance.ch_PetInfo.chuserpetinfo.Length; i++)
            {
                if (NetDataManager.Instance.ch_PetInfo.chuserpetinfo[i] != null)
                {
                    if (NetDataManager.Instance.ch_PetInfo.chuserpetinfo[i].EqPosition == index)
                    {
                        // Each pet whose EqPosition equals index is shown. If several match, the
                        // last one wins, because CreatePartnerOBJ replaces the model each time.
                        CreatePartnerOBJ(i, NetDataManager.Instance.ch_PetInfo);
                    }
                }

            }


            for (int i = 0; i < 4; i++)
            {
                Transform mSelectOBJ = transform.FindChild("Itembox1/Model" + i);
                if (mSelectOBJ != null)
                {
                    // Highlights Model(index-1). With index 0, no slot is highlighted.
                    if (index == i + 1)
                    {
                        mSelectOBJ.FindChild("Select").gameObject.SetActive(true);
                        break;
                    }
                }
            }
        }
    }
}
