/*
 * Shows a status popup with the account name, clan level and clan experience bar, a character
 * model that can be rotated by dragging, and three tabbed panels: character stats, active skills
 * and passive skills. Init caches the panels and tab buttons, routes clicks and model drags to
 * OnClick and OnDrag, fills in the clan info, attaches a SkillBase to each skill panel and builds
 * the model. Open selects the stats tab, which calls RequsCharacterInfo. It asks the server for
 * missing character data one request at a time, and OnRecivePacket calls it again on each matching
 * reply until ResetCharacterStatus can fill the labels. Close releases the model.
 */
using UnityEngine;

internal class StatusUI : GamePopupUI
{
    public enum E_TOGGLE
    {
        ET_STATUS = 0,
        ET_ACTIVE,
        ET_PASSIVE,
        ET_MAX
    }

    /// <summary>
    /// Written only by SetActionInventory, together with mcurrentInventory.
    /// </summary>
    E_TOGGLE mToggle;

    /// <summary>
    /// Both arrays are indexed by the integer value of E_TOGGLE, so ET_MAX gives each of them three
    /// slots.
    /// </summary>
    GameObject[] mInventory = new GameObject[(int)E_TOGGLE.ET_MAX];
    GameObject[] mButton = new GameObject[(int)E_TOGGLE.ET_MAX];
    GameObject mcurrentInventory;

    /// <summary>
    /// 캐릭터 모델을 생성
    /// </summary>
    UIModel mUIModel;

	public override void Init()
	{
        BtnSet();
 
		// Itembox2 to Itembox4 are the three tab panels, while Itembox1 holds the clan info and
		// model, which stay visible on every tab.
		mInventory[(int)E_TOGGLE.ET_STATUS] = transform.FindChild("Itembox2").gameObject;
		mInventory[(int)E_TOGGLE.ET_ACTIVE] = transform.FindChild("Itembox3").gameObject;
		mInventory[(int)E_TOGGLE.ET_PASSIVE] = transform.FindChild("Itembox4").gameObject;

		string szName = NetDataManager.Instance.userData.NickName;
		transform.FindChild("Itembox1/ModelStatus/Lab_Name").GetComponent<UILabel>().text = szName;
		
		short nClanLv = NetDataManager.Instance.userData.ClanLV;
		transform.FindChild("Itembox1/ModelStatus/Lab_Lev").GetComponent<UILabel>().text = nClanLv.ToString();

        long nClanExp = NetDataManager.Instance.userData.ClanExp;
        ClanLevel clanleveldata = DataLoader.m_ClanLevelList.GetData(nClanLv);
        // The float cast stops integer division: with 250 exp and a need of 1000, the label reads
        // "250/1000" and the slider gets 0.25 instead of 0. A need of zero gives infinity or NaN
        // rather than an exception.
        transform.FindChild("Itembox1/ProgressBar/Label").GetComponent<UILabel>().text = nClanExp.ToString() + "/" + clanleveldata.need.ToString();
        float value = nClanExp / (float)clanleveldata.need;
        transform.FindChild("Itembox1/ProgressBar/Bar").GetComponent<UISlider>().value = value;
        
        /// Skill Active
        SkillBase itmCSkill = transform.FindChild("Itembox3").gameObject.AddComponent<SkillBase>();
        itmCSkill.Init();

        /// Skill Passive
        SkillBase pasCSkill = transform.FindChild("Itembox4").gameObject.AddComponent<SkillBase>();
        pasCSkill.Init();
        
        CreatePlayerObject();

		base.Init();
	}
	
	public override void Open()
	{
		// Every open goes back to the stats tab, which starts the server request chain again.
		SetActionInventory(E_TOGGLE.ET_STATUS);
		
		base.Open();
	}
	
	public override void Close()
	{
        // The field is cleared so that OnDrag skips rotation and CreatePlayerObject would build a
        // new model.
        UIModel.Delete(mUIModel);
        mUIModel = null;
		
		base.Close();
	}

    /// <summary>
    /// All three tab buttons and both purchase buttons share one OnClick handler, which tells them
    /// apart by GameObject name. Renaming View1 to View3 in the scene would therefore break tab
    /// switching.
    /// </summary>
    void BtnSet()
    {
        GameObject obj = transform.FindChild("Asset").gameObject;
        SetChildBtn(obj);

        Transform gempurchasebtn = transform.FindChild("Asset/Gem/GemButton");
        Transform goldpurchasebtn = transform.FindChild("Asset/Gold/GoldButton");

        UIEventListenerSM.Get(gempurchasebtn.gameObject).onClick = OnClick;
        UIEventListenerSM.Get(goldpurchasebtn.gameObject).onClick = OnClick;

        // Status 인벤토리 버튼 이벤트
        mButton[(int)E_TOGGLE.ET_STATUS] = transform.FindChild("Asset/View/View1").gameObject;
        UIEventListenerSM.Get(mButton[(int)E_TOGGLE.ET_STATUS]).onClick = OnClick;

        // Skill_Active 인벤토리 버튼 이벤트
        mButton[(int)E_TOGGLE.ET_ACTIVE] = transform.FindChild("Asset/View/View2").gameObject;
        UIEventListenerSM.Get(mButton[(int)E_TOGGLE.ET_ACTIVE]).onClick = OnClick;

        // Skill_Passive 인벤토리 버튼 이벤트
        mButton[(int)E_TOGGLE.ET_PASSIVE] = transform.FindChild("Asset/View/View3").gameObject;
        UIEventListenerSM.Get(mButton[(int)E_TOGGLE.ET_PASSIVE]).onClick = OnClick;

        // Drags on the model area reach OnDrag, which rotates the model.
        UIEventListenerSM.Get(transform.FindChild("Itembox1/Model").gameObject).onDrag += OnDrag;

    }

    /// <summary>
    /// Works as a stepwise loader. With no cached status, it requests status. If status exists but
    /// the weapon slot key is absent from the item map, it requests the equipped inventory.
    /// Otherwise it refreshes the panel. Each request returns here through OnRecivePacket when the
    /// reply arrives, so a first open usually takes two round trips before the labels are filled.
    /// </summary>
    void RequsCharacterInfo()
    {
    	if(NetDataManager.Instance.GetCharacterState(NetDataManager.Instance.playCharacter.CharacterIDX) == null)
    	{
        	NetDataManager.Instance.characterStatusID = NetDataManager.Instance.playCharacter.CharacterIDX ;
        	
            Net.PacketCharacterStatusReq req = new Net.PacketCharacterStatusReq();
            req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            Networker.Instance.mIOCPClient.send(req, false);
    	}
    	else if(NetDataManager.Instance.item.ContainsKey((int)gamemanager.E_ItemEquipSlot.EIES_WEAPON) == false)
        {
            Net.PacketInventoryItemListReq req1 = new Net.PacketInventoryItemListReq();
            req1.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            req1.type = (byte)gamemanager.E_INVENTORY_TYPE.EIT_EQUIP;
            Networker.Instance.mIOCPClient.send(req1, false);
        }
        else
        {
        	ResetCharacterStatus();	
        }
    }

    /// <summary>
    /// Status and item data must be assigned before CalcAbility, because the derived stats read
    /// below come from that calculation.
    /// </summary>
    void ResetCharacterStatus()
    {
        gamemanager.Instance.localplayer.m_CharacterStatus = NetDataManager.Instance.GetCharacterState(NetDataManager.Instance.playCharacter.CharacterIDX);
        
        gamemanager.Instance.localplayer.m_ItemStatus = NetDataManager.Instance.ItemStatus;
        
        /// 능력치 계산
        gamemanager.Instance.localplayer.CalcAbility();
        
        /// PopUpSet
        Player myplayer = gamemanager.Instance.localplayer;

        short nLevel = NetDataManager.Instance.playCharacter.LV;
        transform.FindChild("Itembox2/Lab_Lv").GetComponent<UILabel>().text = "LV " + nLevel.ToString();

        long nExp = NetDataManager.Instance.playCharacter.EXP;
        UserLevel userlevel = DataLoader.m_UserLevelList.GetData(nLevel);
        transform.FindChild("Itembox2/Label").GetComponent<UILabel>().text = nExp.ToString() + "/" + userlevel.need.ToString();
        // This is the same float division as the clan bar: 40 exp with a need of 200 gives
        // "40/200" and 0.2.
        float value = nExp / (float)userlevel.need;
        transform.FindChild("Itembox2/ProgressBar/Bar").GetComponent<UISlider>().value = value;

        transform.FindChild("Itembox2/Lab_Name").GetComponent<UILabel>().text = UIBehaviour.SetCharName(NetDataManager.Instance.playCharacter.Job).ToString();
        transform.FindChild("Itembox2/Mark").GetComponent<UISprite>().spriteName = UIBehaviour.SetCharSpriteIcon(NetDataManager.Instance.playCharacter.Job).ToString();

        GameObject countObj = transform.FindChild("Itembox2/Status/Status_Count").gameObject;

        // Walks the children of Status_Count, which must be named Count0, Count1 and so on. A
        // missing name makes FindChild return null, and accessing gameObject on it throws. Indices
        // 0 to 19 each map to one stat, and any extra child gets empty text.
        for (int i = 0; i < countObj.transform.childCount; i++)
        {
            GameObject count = countObj.transform.FindChild("Count" + i).gameObject;
            UILabel label = count.GetComponent<UILabel>();
            string szText = string.Empty;

            switch (i)
            {
                case 0:
                    szText = myplayer.m_nStrengh.ToString();
                    break;

                case 1:
                    szText = myplayer.m_nDexterity.ToString();
                    break;

                case 2:
                    szText = myplayer.m_nInteligence.ToString();
                    break;

                case 3:
                    szText = myplayer.m_nVitality.ToString();
                    break;

                case 4:
                    // Float stats are truncated toward zero for display, so 12.9 is shown as "12".
                    szText = ((int)myplayer.m_fWeaponDamage).ToString();
                    break;

                case 5:
                    szText = ((int)myplayer.m_CriticalChance).ToString();
                    break;

                case 6:
                    szText = ((int)myplayer.m_CriticalDamage).ToString();
                    break;

                case 7:
                    szText = ((int)myplayer.m_fDecCoolDown).ToString();
                    break;

                case 8:
                    szText = ((int)myplayer.m_fullhp).ToString();
                    break;

                case 9:
                    szText = ((int)myplayer.m_fDefence).ToString();
                    break;

                case 10:
                    szText = ((int)myplayer.m_fdodgeRate).ToString();
                    break;

                case 11:
                    // CriDef is scaled by 100 before truncation, so 0.157 is shown as "15".
                    szText = ((int)(myplayer.m_CriDef * 100f)).ToString();
                    break;

                case 12:
                    szText = ((int)myplayer.m_fullmp).ToString();
                    break;

                case 13:
                    szText = ((int)myplayer.m_speed).ToString();
                    break;

                case 14:
                    szText = myplayer.m_nFireResi.ToString();
                    break;

                case 15:
                    szText = myplayer.m_nColdResi.ToString();
                    break;

                case 16:
                    szText = myplayer.m_nThunderResi.ToString();
                    break;

                case 17:
                    szText = myplayer.m_nPoisonResi.ToString();
                    break;

                case 18:
                    szText = myplayer.m_nHolyResi.ToString();
                    break;

                case 19:
                    szText = myplayer.m_nDarkResi.ToString();
                    break;

                default:
                    break;
            }

            label.text = szText;
        }
    }

    void CreatePlayerObject()
    {
        Transform model = transform.FindChild("Itembox1/Model");

        // An existing model is reused, and only the character appearance is rebuilt.
        if (mUIModel == null)
        {
            mUIModel = UIModel.Create();
            mUIModel.Init(model.GetComponent<UITexture>());
        }

        // The prefab name is the job's entry in jobname with "Dummy" appended.
        mUIModel.MakeUserChar((gamemanager.Instance.jobname[NetDataManager.Instance.playCharacter.Job]) + "Dummy", "freecycle01", null);
    }

    /// <summary>
    /// Shows the CheckImage only on the chosen tab button and activates only the chosen panel.
    /// Skill panels are then opened with TabState 0 for active and 1 for passive. The stats tab
    /// instead goes through the server data chain.
    /// </summary>
    void SetActionInventory(E_TOGGLE eType)
    {
        for (int i = 0; i < (int)E_TOGGLE.ET_MAX; i++)
        {
            if (i == (int)eType)
            {
                Transform img = mButton[i].transform.FindChild("CheckImage");
                img.gameObject.SetActive(true);
            }
            else
            {
                Transform img = mButton[i].transform.FindChild("CheckImage");
                img.gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < (int)E_TOGGLE.ET_MAX; i++)
        {
            if (i == (int)eType)
            {
                mInventory[i].gameObject.SetActive(true);
            }
            else
            {
                mInventory[i].gameObject.SetActive(false);
            }
        }

        mcurrentInventory = mInventory[(int)eType];
        mToggle = eType;

        switch (eType)
        {
            case E_TOGGLE.ET_ACTIVE:
                {
                    SkillBase cSILLAct = mInventory[(int)eType].GetComponent<SkillBase>();
                    cSILLAct.TabState = 0;
                    cSILLAct.Open();
                }
                break;
            case E_TOGGLE.ET_PASSIVE:
                {
                    SkillBase cSillPas = mInventory[(int)eType].GetComponent<SkillBase>();
                    cSillPas.TabState = 1;
                    cSillPas.Open();
                }
                break;
            case E_TOGGLE.ET_STATUS:
                RequsCharacterInfo();
                break;
        }

    }

    override public void OnClick(GameObject go)
    {
        // The tutorial branch for View2 clears both active skill lists and reports the step as
        // finished before the panel opens. Gem and gold purchase clicks match no case here and are
        // handled only by base.OnClick.
        int nCount = UIEventListenerSM.Get(go).Count;
        switch (go.name)
        {
            case "View1":
                SetActionInventory(E_TOGGLE.ET_STATUS);
                break;

            case "View2":
                if(TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 5) {
                    NetDataManager.Instance.myActiveSkillCode.Clear();
                    NetDataManager.Instance.myActiveSkillLevel.Clear();
                    TutorialManager.Instance.SendFINISHED_thisState();
                }
                SetActionInventory(E_TOGGLE.ET_ACTIVE);
                break;

            case "View3":
                SetActionInventory(E_TOGGLE.ET_PASSIVE);
                break;
        }

        base.OnClick(go);
    }

    public override void OnDrag(GameObject go, Vector2 delta)
    {
        // Only drags on the model object rotate it. The horizontal delta is negated, so dragging
        // right gives a negative rotation amount.
        if (go.name == "Model")
        {
            if (mUIModel != null)
                mUIModel.Rotate(-delta.x);
        }
    }

    public override void OnRecivePacket(int packet)
    {
        // Either reply moves the loading chain forward. Every packet, matched or not, is still
        // passed on to the base class.
        if (packet == Net.PacketCharacterStatusAns.getid() ||
            packet == Net.PacketInventoryItemListAns.getid())
        {
            RequsCharacterInfo() ;
        }


        base.OnRecivePacket(packet);
    }
}
