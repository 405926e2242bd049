/*
 * Shows a popup with a partner's details. ReSetPartner takes the partner, the target slot and a
 * mode from the parent window. It sends an equipped-list request, fills the name, level and price
 * labels, and plays the open animation. When the animation ends, it builds or reuses a rotatable
 * 3D model. When the list answer arrives through OnResivePacket, which is subscribed only while
 * the popup is enabled, ResetPartnerLabel fills the stat rows, the four equipment slots and the
 * skill texts. Tab buttons switch between the two skill panels. The bottom button's label and
 * action depend on the mode stored by ReSetPartner.
 */
using UnityEngine;
using System.Collections;
using Net;
using System.Collections.Generic;

public class Partner_Popup : BaseController {



    /// <summary>
    /// Mode stored by ReSetPartner. It picks the EnchentStart button's label and decides what
    /// DoingClick does when that button is pressed.
    /// </summary>
    E_PETPOPUP m_ePetBtn;
    /// <summary>
    /// Tab index taken from the clicked tab's listener Count. In ResetTab, 0 shows Skill0 and 1
    /// shows Skill1; any other value leaves the panels as they were.
    /// </summary>
    int popupTabState;      // 팝업상태
    /// <summary>
    /// Set by ReSetPartner and read by every label method and by createPartnerOBJ, so those methods
    /// rely on ReSetPartner having run first.
    /// </summary>
    PartnerInfo partnerInfo;
    /// <summary>
    /// Slot that PartnerEQUIP sends as the equip position.
    /// </summary>
    int targetSlot;
    bool m_bEuipSlotSelect;
    /// <summary>
    /// Local scale given to each newly instantiated model under rotateParantOBJ.
    /// </summary>
    Vector3 modelSize = new Vector3(145, 135, 135);
    //부모
    GameObject rotateParantOBJ;
    //파트너 게임오브젝트
    GameObject partnerOBJ;
    public int slotState;
    void Awake()
    {
 
    }

    // Use this for initialization
    void Start()
    {
        // Buttons are wired once on Start; ReSetPartner repeats only the drag wiring.
        BtnSet();
    }

    void OnEnable()
    {
        // Subscribed while enabled and removed in OnDisable, so a hidden popup ignores packets and
        // repeated enable cycles never stack handlers.
        Networker.Instance.onResivePacket += OnResivePacket;
    }

    void OnDisable()
    {
        Networker.Instance.onResivePacket -= OnResivePacket;
    }

    void OnResivePacket(int packet)
    {

        // Only the equipped-list answer, the reply to RequstPartnerInfo, refreshes the detail
        // labels.
        if (PacketPartnerEQListAns.getid() == packet)
        {

            ResetPartnerLabel();
        }
    }

    /// <summary>
    /// Maps pet grades 1 to 6 onto level caps 3 to 8, which is the grade plus two; any other grade
    /// gives 0. For example, grade 4 gives 6. With a cap of 0, ResetNameLabel shows "+Max" for any
    /// nonzero level.
    /// </summary>
    int GetPartnerLimitLV(int code)
    {
        PetData pd = DataLoader.m_PetDataList.GetData(code);

        int limitLV = 0;

        switch (pd.Grade)
        {

            case 1:

                limitLV = 3;

                break;
            case 2:

                limitLV = 4;

                break;

            case 3:

                limitLV = 5;

                break;
            case 4:

                limitLV = 6;

                break;
            case 5:

                limitLV = 7;

                break;
            case 6:

                limitLV = 8;

                break;

        }

        return limitLV;

    }




    /// <summary>
    /// Uses the same grade-to-cap table as GetPartnerLimitLV, applied to the item's grade from
    /// gamemanager's item list. For example, a grade 2 item has a cap of 4, so an ItemLV of 4 is
    /// not below the cap and is shown as "+Max".
    /// </summary>
    int GetEnchentLimitLV(int code)
    {
        Item td = gamemanager.Instance.itemlist[code];

        int limitLV = 0;

        switch (td.grade)
        {

            case 1:

                limitLV = 3;

                break;
            case 2:

                limitLV = 4;

                break;

            case 3:

                limitLV = 5;

                break;
            case 4:

                limitLV = 6;

                break;
            case 5:

                limitLV = 7;

                break;
            case 6:

                limitLV = 8;

                break;

        }

        return limitLV;

    }

    /// <summary>
    /// Registers click handling for both button panels. The tab buttons are registered as a list
    /// under the name PopupTabBtn, and DoingClick reads each one's listener Count as its tab index.
    /// </summary>
    void BtnSet()
    {
        /////////////////////////////Btn/////////////////////
        GameObject baseBtns = transform.FindChild("BtnPanel").gameObject;
        SetChildBtn(baseBtns);
        GameObject buttonBtns1 = transform.FindChild("AniPanel/BtnPanel").gameObject;
        SetChildBtn(buttonBtns1);
        GameObject tabBtns = transform.FindChild("AniPanel/BtnPanel/PopupTab").gameObject;
        SetChildBtnList(tabBtns, "PopupTabBtn");

      
        rotateParantOBJ = transform.FindChild("AniPanel/ModelPanel/RotateParantOBJ").gameObject;
       
        // The handler is removed before it is added, so calling BtnSet more than once never leaves
        // a doubled drag handler.
        UIEventListenerSM.Get(transform.FindChild("AniPanel/ModelPanel").gameObject).onDrag -= DragDoing;
        UIEventListenerSM.Get(transform.FindChild("AniPanel/ModelPanel").gameObject).onDrag += DragDoing;
       

    }
	
	/// <summary>
	/// The info panel is shown for both tabs; only the visible skill block changes.
	/// </summary>
	void ResetTab()
	{



        GameObject infoPanel = transform.FindChild("AniPanel/InfoTabPanel").gameObject;
        GameObject skill0 = transform.FindChild("AniPanel/LabelPanel/Skill0").gameObject;
        GameObject skill1 = transform.FindChild("AniPanel/LabelPanel/Skill1").gameObject;
   

        if (popupTabState == 0)
        {
            
            infoPanel.SetActive(true);
            skill0.SetActive(true);

            skill1.SetActive(false);

        }

        else if (popupTabState == 1)
        {
            
            infoPanel.SetActive(true);
            skill0.SetActive(false);

            skill1.SetActive(true);

        }
	
	}



    /// <summary>
    /// Only drags reported for an object named Model turn the preview. It rotates about the Y axis
    /// by the negative horizontal delta, so a drag of 10 to the right turns the model by -10
    /// degrees.
    /// </summary>
    public void DragDoing(GameObject go, Vector2 value)
    {
        if (go.name == "Model")
        {
       
            rotateParantOBJ.transform.Rotate(0, -value.x, 0);
        }
    }

    /// <summary>
    /// Dispatches on the clicked object's name; a name that matches no branch does nothing.
    /// </summary>
    public override void DoingClick(GameObject go)
    {



        // Read for every click but used only by the tab branch.
        int Count = UIEventListenerSM.Get(go).Count;

        //닫 기
        if (go.name == "Close")
        {
            this.gameObject.SetActive(false);

        }
    
        else if (go.name == "PopupTabBtn")

        {

            popupTabState = Count;
            ResetTab();
        }
        else if (go.name == "PopupBtnA")
        {
        }
        else if (go.name == "EnchentStart")
        {

          
            // In None mode the button just closes the popup. In Trade mode it first asks the shop
            // panel to trade. The other modes only change the label and do nothing here.
            if (m_ePetBtn == E_PETPOPUP.None)
            {
                this.gameObject.SetActive(false);
            }
            else if (m_ePetBtn == E_PETPOPUP.Trade)
            {
               
                // The path is resolved from the parent, so this popup must sit beside a
                // Shop/TabPanel/TradePanel object that has a Partner_Shop component.
                transform.parent.FindChild("Shop/TabPanel/TradePanel").GetComponent<Partner_Shop>().PetShopTrade();
                this.gameObject.SetActive(false);
            }
            
        }
      
    }


    /// <summary>
    /// Refuses with a message when the partner already has a nonzero equip position. Otherwise it
    /// sends an equip request for the stored slot and closes without waiting for an answer.
    /// </summary>
    void PartnerEQUIP()
    {

        if (partnerInfo.EQPosition != 0)
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100216), null);
            return;
        }

        Net.PacketPartnerEquipReq req = new Net.PacketPartnerEquipReq();
        req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
        // An unchecked cast, so a slot above 255 wraps; for example, 256 is sent as 0.
        req.EQPosition = (byte)targetSlot;
        req.EquipPartnerCode = partnerInfo.IDX;
        Networker.Instance.mIOCPClient.send(req, false);

        this.gameObject.SetActive(false);
    
    }
    /// <summary>
    /// 부모창에서 값을 가져와서 이자식에서 값을 구동한다
    /// </summary>
    /// <param name="partnerInfo"></param>
    /// <param name="targetSlot"></param>
    public void ReSetPartner(PartnerInfo partnerInfo, int targetSlot, E_PETPOPUP enu)
    {
    

        // Repeated here because ReSetPartner can run before Start has run BtnSet. The handler is
        // removed before it is added, so only one DragDoing handler stays registered.
        rotateParantOBJ = transform.FindChild("AniPanel/ModelPanel/RotateParantOBJ").gameObject;
        UIEventListenerSM.Get(transform.FindChild("AniPanel/ModelPanel").gameObject).onDrag -= DragDoing;
        UIEventListenerSM.Get(transform.FindChild("AniPanel/ModelPanel").gameObject).onDrag += DragDoing;
        // The fields are set before RequstPartnerInfo and ResetNameLabel because both read
        // partnerInfo.
        this.partnerInfo = partnerInfo;
        this.targetSlot = targetSlot;
        m_ePetBtn = enu;
        RequstPartnerInfo();
        ResetNameLabel();

        // If this is null, the animation, tab and button-label steps below are skipped.
        if (rotateParantOBJ == null)
        {
            return;
        }

        // Hides every cached model so that only the one activated by createPartnerOBJ after the
        // animation is visible.
        for (int i = 0; i < rotateParantOBJ.transform.childCount; i++)
        {

            rotateParantOBJ.transform.GetChild(i).gameObject.SetActive(false);

        }

        // The model is not built here; waitAni builds it once the open clip's length has passed.
        PopupAnimationDoiong();

        ResetTab();

        // Only the label text changes per mode; the click behaviour is chosen separately in
        // DoingClick.
        if (m_ePetBtn == E_PETPOPUP.None)
        {
            transform.FindChild("AniPanel/BtnPanel/EnchentStart/Label").GetComponent<UILabel>().text = BiLocalization.Get(100032);
        }
        else if (m_ePetBtn == E_PETPOPUP.EQ)
        {
            transform.FindChild("AniPanel/BtnPanel/EnchentStart/Label").GetComponent<UILabel>().text = BiLocalization.Get(100217);
        }
        else if (m_ePetBtn == E_PETPOPUP.UnEQ)
        {
            transform.FindChild("AniPanel/BtnPanel/EnchentStart/Label").GetComponent<UILabel>().text = BiLocalization.Get(100218);
        }
        else if (m_ePetBtn == E_PETPOPUP.Target)
        {
            transform.FindChild("AniPanel/BtnPanel/EnchentStart/Label").GetComponent<UILabel>().text = BiLocalization.Get(100219);
        }
        else if (m_ePetBtn == E_PETPOPUP.Enchent)
        {
            transform.FindChild("AniPanel/BtnPanel/EnchentStart/Label").GetComponent<UILabel>().text = BiLocalization.Get(100220);
        }
        else if (m_ePetBtn == E_PETPOPUP.Socket)
        {
            transform.FindChild("AniPanel/BtnPanel/EnchentStart/Label").GetComponent<UILabel>().text = BiLocalization.Get(100221);
        }
        else if (m_ePetBtn == E_PETPOPUP.Trade)
        {
            transform.FindChild("AniPanel/BtnPanel/EnchentStart/Label").GetComponent<UILabel>().text = BiLocalization.Get(100222);
        }

    }
    /// <summary>
    /// 파트너 장착 목록 요청
    /// </summary>
	void RequstPartnerInfo()
	{

        Net.PacketPartnerEQListReq partnerReq = new Net.PacketPartnerEQListReq();
        // The server's answer arrives as PacketPartnerEQListAns and is handled in OnResivePacket.
        partnerReq.PartnerIDX = partnerInfo.IDX;
        Networker.Instance.mIOCPClient.send(partnerReq, false);

	}

    void AniDoing()
    {

    }






    void PopupAnimationDoiong()
    {

        // PlayQueued starts the clip after any clip already playing. The returned state supplies
        // the wait time for the model.
        AnimationState ss = transform.FindChild("AniPanel").animation.PlayQueued("PartnerSubPopopOpen2");
        StartCoroutine(waitAni(ss.length));

    }



    /// <summary>
    /// The wait is the clip's own length. partnerInfo is read when the wait ends, so a ReSetPartner
    /// call during the wait changes which partner is built.
    /// </summary>
    IEnumerator waitAni(float time)
    {
        yield return new WaitForSeconds(time);
        createPartnerOBJ(partnerInfo);
    }




    /// <summary>
    /// Level text rules: level 0 gives an empty label, a level below the grade cap gives "+" and
    /// the level, and anything else gives "+Max". For example, with grade 3 (cap 5), level 4 shows
    /// "+4" and level 5 shows "+Max".
    /// </summary>
    void ResetNameLabel()
    {

        PetData PD = DataLoader.m_PetDataList.GetData(partnerInfo.Code);


        if (partnerInfo.LV != 0)
        {

            if (GetPartnerLimitLV(partnerInfo.Code) > partnerInfo.LV)
            {
                transform.FindChild("AniPanel/LabelPanel/Level").GetComponent<UILabel>().text = "+" + partnerInfo.LV.ToString();
            }
            else
            {
                transform.FindChild("AniPanel/LabelPanel/Level").GetComponent<UILabel>().text = "+Max";
            }


        }
        else
        {
            transform.FindChild("AniPanel/LabelPanel/Level").GetComponent<UILabel>().text = string.Empty;

        }
        

        // Price and name come straight from the pet table entry for the partner's code.
        transform.FindChild("AniPanel/LabelPanel/Price").GetComponent<UILabel>().text = PD.Price.ToString();
        transform.FindChild("AniPanel/LabelPanel/JobName").GetComponent<UILabel>().text = PD.Name;
	}


	/// <summary>
	/// Builds or reuses the preview model. The resource name is EngName, with an Enemy/ prefix when
	/// PetType is not 1, and falls back to Bulkan when no such resource exists under Pet/.
	/// </summary>
	public void createPartnerOBJ(PartnerInfo partnerInfo)
	{




        PetData PD = DataLoader.m_PetDataList.GetData(partnerInfo.Code);

        string modelname = PD.EngName;

        if (PD.PetType != 1)
        {
            modelname = "Enemy/" + modelname;
        }

        if (Resources.Load("Pet/" + modelname) == null)
        {
            modelname = "Bulkan";
        }

        GameObject foundCharacterOBJ = null;


        // Children of the rotate parent act as a cache keyed by object name; if several share a
        // name, the last match wins.
        for (int i = 0; i < rotateParantOBJ.transform.childCount; i++)
        {

            //각각의 오브젝트들이 저장소에 남아있는지에 따라서 검색을 실행한다
            GameObject savePartner = rotateParantOBJ.transform.GetChild(i).gameObject;

            // Matching works because each new model is renamed to modelname further down.
            if (savePartner.name == modelname)
            {

                foundCharacterOBJ = savePartner;

                partnerOBJ = foundCharacterOBJ;

            }

        }

        if (foundCharacterOBJ == null)
        {
            //리소르에서 불러온다
            partnerOBJ = GameObject.Instantiate(Resources.Load("Pet/" + modelname)) as GameObject;
            // The model stays inactive while it is initialised, named and placed, and is activated
            // after the cache branch.
            partnerOBJ.SetActive(false);
            // New models are initialised at level 1 with the partner's IDX.
            partnerOBJ.GetComponent<Pet>().Init(PD, 1, partnerInfo.IDX);

            partnerOBJ.name = modelname;
            partnerOBJ.transform.parent = rotateParantOBJ.transform;
            partnerOBJ.transform.localPosition = new Vector3(999, 999, 0);
            partnerOBJ.transform.localRotation = new Quaternion(0, 0,0,0);

            partnerOBJ.transform.localScale = modelSize;
        }


        
        // Runs for cached and new models alike, so a reused model restarts its idle animation.
        partnerOBJ.SetActive(true);
        partnerOBJ.animation.Play("idle01");
        

        //파트너 총알을 제거하는 부분(보고 있는 2D 뷰의 문제로 인해서 총알이 날아오는 부분이 켜졌다가 다시 꺼지면서 레이어가 이상하게 보여서 Z모델을 재거해준다


        partnerOBJ.transform.localPosition = new Vector3(999, 999, 0);
        

        // Keeps the preview out of physics. GetComponentInChildren returns a single component, so
        // only the first sphere or capsule collider found is disabled.
        if (partnerOBJ.GetComponent<CharacterController>())
        {
            partnerOBJ.GetComponent<CharacterController>().enabled = false;
        }
        if (partnerOBJ.transform.GetComponentInChildren<SphereCollider>())
        {
            partnerOBJ.transform.GetComponentInChildren<SphereCollider>().enabled = false;
        }
        if (partnerOBJ.transform.GetComponentInChildren<CapsuleCollider>())
        {
            partnerOBJ.transform.GetComponentInChildren<CapsuleCollider>().enabled = false;
        }


        // The model stays parked at 999,999 until DeleyActive moves it into view.
        StartCoroutine(DeleyActive());

    }

    /// <summary>
    /// Recursively assigns the layer to the object and its whole subtree.
    /// </summary>
    void SetChildLayer(GameObject go, int layer)
    {
        go.layer = layer;
        for (int i = 0; i < go.transform.childCount; i++)
        {
            SetChildLayer(go.transform.GetChild(i).gameObject, layer);
        }
    }

    /// <summary>
    /// After 0.6 seconds it moves the current model to its parent's origin and gives its children's
    /// subtrees the rotate parent's layer. The model's own root layer is not changed by this loop.
    /// </summary>
    IEnumerator DeleyActive()
    {
        yield return new WaitForSeconds(0.6f);
        partnerOBJ.transform.localPosition = new Vector3(0, 0, 0);



        for (int ii = 0; ii < partnerOBJ.transform.childCount; ii++)
        {
            SetChildLayer(partnerOBJ.transform.GetChild(ii).gameObject, rotateParantOBJ.layer);

        }



    }

    //장착된 목록 받아오기
    void ResetPartnerLabel()
    {
        // The stat rows, the equipment slots and the skills are all rebuilt from the partner and
        // the latest partnerItemList.
        ResetInfoLabel();
        ResetEQItem();
        ResetSkillLabel();
    }


    /// <summary>
    /// First resets all four slots to a blank icon, grey background and empty texts. It then fills
    /// slots from partnerItemList by part type: 5 goes to slot 0, CHASUMACHINE or SCOPE to slot 1,
    /// LING to slot 2 and MEDAL to slot 3. Other types are skipped. When two items map to the same
    /// slot, the later one overwrites the earlier.
    /// </summary>
    void ResetEQItem()
    {



        //아이템 장착 4개 영역 초기화

        for (int i = 0; i < 4; i++)
        {
           
            GameObject textureSetter = transform.FindChild("AniPanel/BtnPanel/EQPanel/EQItem" + (i )).gameObject;

            UITexture Image = textureSetter.transform.FindChild("IconImage").GetComponent<UITexture>();
            UISprite ICON = textureSetter.transform.FindChild("Background").GetComponent<UISprite>();
            UILabel lv = textureSetter.transform.FindChild("Level").GetComponent<UILabel>();
            UILabel nam = textureSetter.transform.FindChild("Name").GetComponent<UILabel>();
            textureSetter.transform.FindChild("Full").gameObject.SetActive(false);
            Image.mainTexture = LoadTexture("Icon/NoneIcon");
            ICON.spriteName = "myGearGr";
            lv.text = string.Empty;
            nam.text = string.Empty;
        }

        // Each entry's code indexes gamemanager's item list, which supplies the grade, part type,
        // name and icon.
        for (int i = 0; i < NetDataManager.Instance.partnerItemList.Count; i++)
        {


            int useItemType = 0;
            int useJobType = 0;

            Item IND = gamemanager.Instance.itemlist[NetDataManager.Instance.partnerItemList[i].code];

            if (NetDataManager.Instance.partnerItemList[i] != null)
            {
                Item item = gamemanager.Instance.itemlist[NetDataManager.Instance.partnerItemList[i].code];

                useItemType = (int)item.partstype;
                useJobType = (int)item.ownerjob;

          

                string CIC = string.Empty;


                // Grades 0 and 1 share the grey frame, and grades 2 to 6 get coloured frames. Any
                // other grade leaves CIC empty, so the sprite name is set to an empty string.
                switch (item.grade)
                {
                
                    case 0:
                        CIC = "myGearGr";
                        break;
                    case 1:
                        CIC = "myGearGr";
                        break;
                    case 2:
                        CIC =  "myGearG";
                        break;
                    case 3:
                        CIC =  "myGearB";
                        break;
                    case 4:
                        CIC =  "myGearV";
                        break;
                    case 5:
                        CIC =  "myGearY";
                        break;
                    case 6:
                        CIC =  "myGearR";
                        break;
                }


              

                //아이템 타입에 의한 분기 처리
                if (useItemType == 5)
                {

                    GameObject textureSetter = transform.FindChild("AniPanel/BtnPanel/EQPanel/EQItem0").gameObject;
                    UILabel text = textureSetter.transform.FindChild("Name").GetComponent<UILabel>();
                    text.text = IND.name.ToString();
                    UILabel text2Lv = textureSetter.transform.FindChild("Level").GetComponent<UILabel>();
                    // Written here first and then overwritten by the level rule below.
                    text2Lv.text = NetDataManager.Instance.partnerItemList[i].ItemLV.ToString();

                    textureSetter.transform.FindChild("Background").GetComponent<UISprite>().spriteName = CIC;
                    textureSetter.transform.FindChild("IconImage").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + item.iconfilename.ToLower());

                    
                    // Item levels show without a plus sign: 0 gives an empty label, a level below
                    // the cap gives the number, and anything else gives "+Max". For example, a
                    // grade 1 item (cap 3) with ItemLV 2 shows "2".
                    if (NetDataManager.Instance.partnerItemList[i].ItemLV != 0)
                    {

                        if (GetEnchentLimitLV(NetDataManager.Instance.partnerItemList[i].code) > NetDataManager.Instance.partnerItemList[i].ItemLV)
                        {
                            text2Lv.text = NetDataManager.Instance.partnerItemList[i].ItemLV.ToString();
                        }
                        else
                        {
                            text2Lv.text = "+Max";
                        }


                    }
                    else
                    {
                        text2Lv.text = string.Empty;

                    }



                }
                else if (useItemType == (int)EQUIPID.CHASUMACHINE || useItemType == (int)EQUIPID.SCOPE)
                {
                    // Slots 1 to 3 apply the same filling and level rule as slot 0, each against
                    // its own EQItem object.
                    GameObject textureSetter = transform.FindChild("AniPanel/BtnPanel/EQPanel/EQItem1").gameObject;
                    UILabel text = textureSetter.transform.FindChild("Name").GetComponent<UILabel>();
                
                    textureSetter.transform.FindChild("Level").GetComponent<UILabel>().text = NetDataManager.Instance.partnerItemList[i].ItemLV.ToString();

                    textureSetter.transform.FindChild("Background").GetComponent<UISprite>().spriteName = CIC;
                    textureSetter.transform.FindChild("IconImage").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + item.iconfilename.ToLower());

                    text.text = IND.name.ToString();
                    UILabel text2Lv = textureSetter.transform.FindChild("Level").GetComponent<UILabel>();

                    if (NetDataManager.Instance.partnerItemList[i].ItemLV != 0)
                    {

                        if (GetEnchentLimitLV(NetDataManager.Instance.partnerItemList[i].code) > NetDataManager.Instance.partnerItemList[i].ItemLV)
                        {
                            text2Lv.text = NetDataManager.Instance.partnerItemList[i].ItemLV.ToString();
                        }
                        else
                        {
                            text2Lv.text = "+Max";
                        }


                    }
                    else
                    {
                        text2Lv.text = string.Empty;
                   
                    }
                }
                else if (useItemType == (int)EQUIPID.LING)
                {
                    GameObject textureSetter = transform.FindChild("AniPanel/BtnPanel/EQPanel/EQItem2").gameObject;
                    UILabel text = textureSetter.transform.FindChild("Name").GetComponent<UILabel>();
               
                    textureSetter.transform.FindChild("Level").GetComponent<UILabel>().text = NetDataManager.Instance.partnerItemList[i].ItemLV.ToString();

                    textureSetter.transform.FindChild("Background").GetComponent<UISprite>().spriteName = CIC;
                    textureSetter.transform.FindChild("IconImage").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + item.iconfilename.ToLower());

                    text.text = IND.name.ToString();
                    UILabel text2Lv = textureSetter.transform.FindChild("Level").GetComponent<UILabel>();

                    if (NetDataManager.Instance.partnerItemList[i].ItemLV != 0)
                    {

                        if (GetEnchentLimitLV(NetDataManager.Instance.partnerItemList[i].code) > NetDataManager.Instance.partnerItemList[i].ItemLV)
                        {
                            text2Lv.text = NetDataManager.Instance.partnerItemList[i].ItemLV.ToString();
                        }
                        else
                        {
                            text2Lv.text = "+Max";
                        }


                    }
                    else
                    {
                        text2Lv.text = string.Empty;

                    }
                }
                else if (useItemType == (int)EQUIPID.MEDAL)
                {

                    GameObject textureSetter = transform.FindChild("AniPanel/BtnPanel/EQPanel/EQItem3").gameObject;
                    UILabel text = textureSetter.transform.FindChild("Name").GetComponent<UILabel>();
                   
                    textureSetter.transform.FindChild("Level").GetComponent<UILabel>().text = NetDataManager.Instance.partnerItemList[i].ItemLV.ToString();
                    textureSetter.transform.FindChild("Background").GetComponent<UISprite>().spriteName = CIC;
                    textureSetter.transform.FindChild("IconImage").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + item.iconfilename.ToLower());

                    text.text = IND.name.ToString();
                    UILabel text2Lv = textureSetter.transform.FindChild("Level").GetComponent<UILabel>();

                    if (NetDataManager.Instance.partnerItemList[i].ItemLV != 0)
                    {

                        if (GetEnchentLimitLV(NetDataManager.Instance.partnerItemList[i].code) > NetDataManager.Instance.partnerItemList[i].ItemLV)
                        {
                            text2Lv.text = NetDataManager.Instance.partnerItemList[i].ItemLV.ToString();
                        }
                        else
                        {
                            text2Lv.text = "+Max";
                        }


                    }
                    else
                    {
                        text2Lv.text = string.Empty;

                    }
                }
                else
                {
                }
          
            
            
            }

        }
    


    }

    /// <summary>
    /// Shows the ability level and a grade badge: grades 1 to 6 map to D, C, B, A, S and SSb, and
    /// any other grade leaves the sprite unchanged. It then fills each stat row and finally
    /// refreshes the skill texts.
    /// </summary>
    void ResetInfoLabel()
    {
        GameObject InfoPanel = transform.FindChild("AniPanel/InfoTabPanel/LabelPanel").gameObject;


        // The Pet is initialised at the partner's ability level, but the values shown below come
        // from UIBehaviour.PartnerStatus.
        Pet pet = new Pet();

        PetData PD = DataLoader.m_PetDataList.GetData(partnerInfo.Code);

        pet.Init(PD, partnerInfo.AbilityLV, partnerInfo.IDX);
        int viewLv = partnerInfo.AbilityLV;
        transform.FindChild("AniPanel/LabelPanel/AbllityLv").GetComponent<UILabel>().text = viewLv.ToString();

        UISprite gradeSprite = transform.FindChild("AniPanel/BGPanel/grade").GetComponent<UISprite>();
        switch (PD.Grade)
        {
            case 1:
                gradeSprite.spriteName = "gradeD";
                break;
            case 2:
                gradeSprite.spriteName = "gradeC";
                break;
            case 3:
                gradeSprite.spriteName = "gradeB";
                break;
            case 4:
                gradeSprite.spriteName = "gradeA";
                break;
            case 5:
                gradeSprite.spriteName = "gradeS";
                break;
            case 6:
                gradeSprite.spriteName = "gradeSSb";
                break;
        }



		// Each child of InfoPanel is one row that must contain Text and Value labels.
		for (int i = 0; i < InfoPanel.transform.childCount; i++)
		{
			GameObject go = InfoPanel.transform.GetChild(i).gameObject;
			UILabel text = go.transform.FindChild("Text").GetComponent<UILabel>();
			UILabel value = go.transform.FindChild("Value").GetComponent<UILabel>();

			string getStr = string.Empty;


			// Rows are matched by their displayed Text against fixed stat names and mapped to
			// E_PARTNERINFO values. The movement-speed row and any unmatched row get an empty
			// value.
			switch (text.text)
			{
				case "힘":                           getStr = UIBehaviour.PartnerStatus(partnerInfo, E_PARTNERINFO.Str).ToString();  ;  break;
				case "민첩":                         getStr = UIBehaviour.PartnerStatus(partnerInfo, E_PARTNERINFO.Dex).ToString();  ;  break;
				case "지능":                         getStr = UIBehaviour.PartnerStatus(partnerInfo, E_PARTNERINFO.Int).ToString(); ;  break;
				case "체력":                         getStr = UIBehaviour.PartnerStatus(partnerInfo, E_PARTNERINFO.Vit).ToString(); ;  break;
				case "공격력":                       getStr = UIBehaviour.PartnerStatus(partnerInfo, E_PARTNERINFO.Atk).ToString(); ;  break;
				case "치명타":                       getStr = UIBehaviour.PartnerStatus(partnerInfo, E_PARTNERINFO.Cri).ToString() ;  break;
				case "방어력":                       getStr = UIBehaviour.PartnerStatus(partnerInfo, E_PARTNERINFO.Def).ToString(); ;  break;
				case "생명력":                       getStr = UIBehaviour.PartnerStatus(partnerInfo, E_PARTNERINFO.Life).ToString();  ;  break;
				case "회피율":                       getStr = UIBehaviour.PartnerStatus(partnerInfo, E_PARTNERINFO.Dod).ToString() ;  break;
				case "이동속도":                     getStr = string.Empty; break;
			}
			value.text = getStr;
		}
        //스킬쪽 변수 추가
        ResetSkillLabel();

    }


    /// <summary>
    /// Reads the first two entries of SkillName and SkillText, so the pet data must hold at least
    /// two skills.
    /// </summary>
    void ResetSkillLabel()
    {
        GameObject LabelPanel = transform.FindChild("AniPanel/LabelPanel").gameObject;
        PetData PD = DataLoader.m_PetDataList.GetData(partnerInfo.Code);

        GameObject Skill0 = LabelPanel.transform.FindChild("Skill0").gameObject;
        Skill0.transform.FindChild("Name").GetComponent<UILabel>().text = PD.SkillName[0];
        Skill0.transform.FindChild("Discrip").GetComponent<UILabel>().text = PD.SkillText[0];

        GameObject Skill1 = LabelPanel.transform.FindChild("Skill1").gameObject;
        Skill1.transform.FindChild("Name").GetComponent<UILabel>().text = PD.SkillName[1];
        Skill1.transform.FindChild("Discrip").GetComponent<UILabel>().text = PD.SkillText[1];
    }

	// Update is called once per frame
	void Update () {
	
	}
}
