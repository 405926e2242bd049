/*
 * Runs the pet enchant popup: the player picks a main pet and a material pet, sees a stat preview,
 * success rate and gold cost, confirms, and the matching enchant or over-enchant request is sent
 * to the server. Picks arrive from the PartnerInventory component through OnSelectPartnerInfo. The
 * first pick goes through a detail popup whose button calls EquipAttach; later picks go straight
 * to the material slot. Each slot change redraws through AttachItemSlot or DetachItemSlot, which
 * call ResetEnchenItemOBJ to recompute cost and preview. Answer packets start the EnchenEffect
 * coroutine, which locks input for 1.53 seconds and then asks for the partner list. The list
 * answer lets RequestSlot reload the main pet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


/// <summary>
/// エンチャントペットＵＩ
/// </summary>
internal class EnchentPartnerUI : GamePopupUI
{
    /// <summary>
    /// Event badge on the enchant button, looked up in Init before LiveEventInfo runs, because
    /// LiveEventInfo is what hides it.
    /// </summary>
    private Transform ServerEventEnchentIcon = null;
    /// <summary>
    /// Set only while the result effect plays; OnSelectPartnerInfo and OnClick ignore input and
    /// IsCloseEnable refuses to close while it is true.
    /// </summary>
    bool waitForEffect = false;

    List<GameObject> mEncentItemObjList = new List<GameObject>();


    /// <summary>
    /// Created in InitInventory, so Reset and RequestSlot need Init to have run first.
    /// </summary>
    PartnerInventory mInventory;
    /// <summary>
    /// Main pet; null means no main pet is chosen, and the Card1 click clears the material pet with
    /// it.
    /// </summary>
    Net.PartnerInfo mEnchentItem;
    Net.PartnerInfo mMaterialItem;
    /// <summary>
    /// Holds a pick until EquipAttach runs, because the detail popup callback only receives the
    /// button label, not the pet.
    /// </summary>
    Net.PartnerInfo mTempSelectItem;
    GameObject mEnchentSlot;
    GameObject mMaterialSlot;

    /// <summary>
    /// Set by AttachItemSlot when the main pet's LV is at or above its maxLevel and cleared when
    /// the main slot is empty; it chooses the over-enchant request and the grade-multiplied cost.
    /// </summary>
    bool bOverInchant = false;
    bool bClose = true;
    /// <summary>
    /// Gold cost from the last ResetEnchenItemOBJ; EnchentStart truncates it to int before
    /// comparing it with the player's gold.
    /// </summary>
    float mCost = 0;
    /// <summary>
    /// True from an enchant answer until RequestSlot runs; it makes the next partner list answer
    /// refresh the main slot instead of clearing the whole popup.
    /// </summary>
    bool mIsEnchent = false;

    /// <summary>
    /// Cost multiplier read from the server discount event on each cost recompute; 1 leaves the
    /// cost unchanged.
    /// </summary>
    float mEventDisCountF = 1;

    /// <summary>
    /// Order matters: the badge lookup comes before LiveEventInfo, and InitInventory must create
    /// mInventory before anything calls Reset.
    /// </summary>
    public override void Init()
	{

        if (transform.FindChild("Itembox1/Btn_Str/Event") != null)
        {

            ServerEventEnchentIcon = transform.FindChild("Itembox1/Btn_Str/Event");
        }

        LiveEventInfo();
        
		BtnSet();
		InitInventory();
		base.Init();
	}
	
	/// <summary>
	/// Fills the static labels with localized text by numeric id; only Title/Label is null-checked,
	/// and the other nodes must exist in the prefab.
	/// </summary>
	public override void OnTranslation ()
	{
		base.OnTranslation();
		if (transform.FindChild("Title/Label") != null)
		{
			transform.FindChild("Title/Label").GetComponent<UILabel>().text = BiLocalization.Get(100847);//エンチャント
		}
        transform.FindChild("Asset/Dialbox/Label").GetComponent<UILabel>().text = BiLocalization.Get(100889);//보유골드
		transform.FindChild("Itembox1/Lab_Str/Suc1").GetComponent<UILabel>().text = BiLocalization.Get(100848);
		transform.FindChild("Itembox1/Lab_Str/Suc2").GetComponent<UILabel>().text = BiLocalization.Get(100843);
		transform.FindChild("Itembox1/Value/Name/Val1").GetComponent<UILabel>().text = BiLocalization.Get(100805);
		transform.FindChild("Itembox1/Value/Name/Val2").GetComponent<UILabel>().text = BiLocalization.Get(100300);
		transform.FindChild("Itembox1/Value/Name/Val3").GetComponent<UILabel>().text = BiLocalization.Get(100301);
		transform.FindChild("Itembox1/Value/Name/Val4").GetComponent<UILabel>().text = BiLocalization.Get(201141);//ライフ
		transform.FindChild("Itembox1/Card/Card1/Sub_Name").GetComponent<UILabel>().text = BiLocalization.Get(100845);//エンチャントペット
		transform.FindChild("Itembox1/Card/Card2/Sub_Name").GetComponent<UILabel>().text = BiLocalization.Get(201147);//素材ペット
		transform.FindChild("Itembox1/Btn_Str/Str").GetComponent<UILabel>().text = BiLocalization.Get(100805);
		transform.FindChild("Itembox2/P_MessageBox/Message").GetComponent<UILabel>().text = BiLocalization.Get(201135);//未所持のペットです。
	}
	
	/// <summary>
	/// Every clickable node is sent to OnClick, which dispatches on the GameObject name; the two
	/// card slots are cached here for later attach and detach.
	/// </summary>
	void BtnSet()
	{
		Transform _igemGold = transform.FindChild("Asset");
		Transform _itembox1 =  transform.FindChild("Itembox1/Btn_Str");
		
		SetChildBtn(_igemGold.gameObject);
		UIEventListenerSM.Get(_itembox1.gameObject).onClick = OnClick;
		
		GameObject _gemBtn = transform.FindChild("Asset/Gem/GemButton").gameObject;
		GameObject _goldBtn = transform.FindChild("Asset/Gold/GoldButton").gameObject;
		
		UIEventListenerSM.Get(_gemBtn).onClick = OnClick;
		UIEventListenerSM.Get(_goldBtn).onClick = OnClick;
		
		mEnchentSlot = transform.FindChild("Itembox1/Card/Card1").gameObject;
		mMaterialSlot = transform.FindChild("Itembox1/Card/Card2").gameObject;
		
		UIEventListenerSM.Get(mEnchentSlot).onClick = OnClick;
		UIEventListenerSM.Get(mMaterialSlot).onClick = OnClick;
	}
	
	/// <summary>
	/// Both fields are nulled before the slots are detached, so the ResetEnchenItemOBJ run inside
	/// DetachItemSlot sees an empty selection and hides the preview.
	/// </summary>
	public override void Reset ()
	{
		mEnchentItem = null;
		mMaterialItem = null;

		DetachItemSlot(mMaterialSlot);
		DetachItemSlot(mEnchentSlot);
		
		mInventory.Reset();
	}
	
	/// <summary>
	/// When the partner list is not loaded yet, Reset is skipped here; it runs later from the
	/// PartnerGetListAns handler, because mIsEnchent was just cleared.
	/// </summary>
	public override void Open ()
	{
		mIsEnchent = false;
        if(RequestPartner())
		    Reset();
		base.Open();
	}

    /// <summary>
    /// Returns true when partner data is already cached; otherwise it sends a list request for the
    /// current character and returns false.
    /// </summary>
    bool RequestPartner()
    {
        if (NetDataManager.Instance.PartnerData == null)
        {
            Net.PacketPartnerGetListReq reqmsg = new Net.PacketPartnerGetListReq();
            reqmsg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            Networker.Instance.mIOCPClient.send(reqmsg, false);
            return false;
        }
        return true;
    }
	
	/// <summary>
	/// Adds the inventory component at runtime on Itembox2, registers both equipped and inventory
	/// pets, and routes each selection to OnSelectPartnerInfo.
	/// </summary>
	void InitInventory()
	{
		Transform inventoryBox = transform.FindChild("Itembox2");
		
		mInventory = inventoryBox.gameObject.AddComponent<PartnerInventory>();
        mInventory.setLock(true);
		mInventory.AddItemType(E_INVEN_REG_TYPE.Equip);
        mInventory.AddItemType(E_INVEN_REG_TYPE.Inven);
		
		mInventory.onSelectedItem += OnSelectPartnerInfo;
	}

    /// <summary>
    /// With no main pet, a non-empty pick opens the detail popup. With a main pet, the pick is
    /// checked as a material and, if it passes, goes straight into the material slot.
    /// </summary>
    void OnSelectPartnerInfo(Net.PartnerInfo partnerInfo)
    {
        if (waitForEffect)
            return;

        PetData enchentData = null;
        if (mEnchentItem != null)
            enchentData = DataLoader.m_PetDataList.GetData(mEnchentItem.Code);

        // A pick whose Code is 0 never opens the popup; with no main pet it falls through to the
        // early return below and does nothing.
        if (mEnchentItem == null && partnerInfo.Code != 0)
        {
			if(TutorialManager.Instance.bTutorialMode &&
				TutorialManager.Instance.Step == 7)
			{
				TutorialManager.Instance.SendFINISHED_thisState();
			}
			
            mTempSelectItem = partnerInfo;
            // Only the third button is filled in; its label is the same localized text that
            // EquipAttach tests to choose the main slot.
            PartnerDetailUI detailUI = BiSingleton<UIMgr>.Instance.OpenPopupPopup("PartnerDetailUI") as PartnerDetailUI;
            detailUI.InitItem(partnerInfo,
                new PartnerDetailUI.ButtonInfo[] {
                    null,
                    null,
                    new PartnerDetailUI.ButtonInfo(BiLocalization.Get(100219), EquipAttach)
                }, string.Empty);
        }
        else
        {
            if (mEnchentItem == null)
                return;

            // Over-enchant rules apply only when the main pet has reached its maxLevel.
            PetData MaterialdData = DataLoader.m_PetDataList.GetData(partnerInfo.Code);

			//해당 펫이 최대레벨 일때
            if (enchentData.maxLevel <= mEnchentItem.LV)
            {
				//エンチャントペットと素材ペットの等級が同じではないと
				if (enchentData.Grade != MaterialdData.Grade)
				{
					BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100370), null);
					return;
				}
				
				//エンチャントペットの等級が3以上じゃないと
				if(enchentData.Grade < 3)
				{
					BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100371), null);
					return;
				}
				
                // How far past maxLevel the main pet already is; with maxLevel 10, LV 14 gives 4
                // and is allowed, while LV 15 gives 5 and is refused.
                int overLevel = mEnchentItem.LV - enchentData.maxLevel;
                if (overLevel >= 5)
                {
                    BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100371), null);
                    return;
                }
            }
			
			//エンチャントペットで素材ペットを指定しているか
			if(mEnchentItem.IDX == partnerInfo.IDX)
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100378), null);
				return;
			}
			
            // Null entries in the array are skipped; any entry with the same IDX as the pick
            // blocks it.
            for (int i = 0; i < NetDataManager.Instance.myTotalPartner.Length; ++i)
            {
                if (NetDataManager.Instance.myTotalPartner[i] == null)
                    continue;
				
				//装備中のペットと素材ペットが同じだったら
				if (NetDataManager.Instance.myTotalPartner[i].IDX == partnerInfo.IDX)
				{
					BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100372), null);
					return;
				}
            }

            mTempSelectItem = partnerInfo;
            // Passes a label other than 100219, so EquipAttach takes the material branch.
            EquipAttach(BiLocalization.Get(100220));
            SuccessRate();
         

			if(TutorialManager.Instance.bTutorialMode &&
				TutorialManager.Instance.Step == 7)
			{
				TutorialManager.Instance.SendFINISHED_thisState();
			}
        }
    }
	
	/// <summary>
	/// Chooses the slot by comparing the button text with localized text 100219: a match fills the
	/// main slot, and any other string fills the material slot from mTempSelectItem.
	/// </summary>
	void EquipAttach(string buttonName)
	{
		if(buttonName == BiLocalization.Get(100219))
		{
			if(TutorialManager.Instance.bTutorialMode &&
			   TutorialManager.Instance.Step == 7)
			{
				TutorialManager.Instance.SendFINISHED_thisState();
			}
			
			mEnchentItem = mTempSelectItem;
			AttachItemSlot(mEnchentSlot, mEnchentItem);
		}
		else
		{
			mMaterialItem = mTempSelectItem;
			AttachItemSlot(mMaterialSlot, mMaterialItem);
		}
	}
	
    /// <summary>
    /// Puts the empty icon back and blanks the level and name; the trailing ResetEnchenItemOBJ
    /// reflects whatever selection fields the caller has already cleared.
    /// </summary>
    void DetachItemSlot(GameObject slot)
    {
        if (slot == null)
            return;

        UISprite _itemGrade = slot.transform.FindChild("Item1/Grade").gameObject.GetComponent<UISprite>();
        UILabel _itemLevel = slot.transform.FindChild("Item1/Lab_Top/Level").gameObject.GetComponent<UILabel>();
        _itemLevel.text = string.Empty;
        _itemGrade.gameObject.SetActive(false);

        UITexture _itemTexture = slot.transform.FindChild("Item1/Texture").GetComponent<UITexture>();
        _itemTexture.mainTexture = LoadTexture("Icon/" + "NoneIcon");

        UILabel _itemName = slot.transform.FindChild("Item1/Lab_Top/Name").GetComponent<UILabel>();
        _itemName.text = string.Empty;
		
		ResetEnchenItemOBJ();
    }
	
	/// <summary>
	/// Builds the success label from the grade gap between the two pets plus the main pet's
	/// accumulated bonus; with no main pet it leaves the label untouched.
	/// </summary>
	void SuccessRate()
	{
		if(mEnchentItem == null)
		{
            return;
		}
		
		// AccrueSuccessRate is scaled down by 100 before UIBehaviour.Celling; for example 350
		// becomes 3.5.
		float _overLoadAbilityNum = UIBehaviour.Celling(mEnchentItem.AccrueSuccessRate * 0.01, 1);
		string itemGradeSum = string.Empty;

        if (mEnchentItem != null && mMaterialItem != null)
        {
            PetData enchentData = DataLoader.m_PetDataList.GetData(mEnchentItem.Code);
            PetData MaterialdData = DataLoader.m_PetDataList.GetData(mMaterialItem.Code);

            //素材ペットの等級が同じか下の場合
            if (enchentData.Grade >= MaterialdData.Grade)
            {
                int decreaseNum = enchentData.Grade - MaterialdData.Grade;
                switch (decreaseNum)
                {
                    case 0: itemGradeSum = "100%"; break;
                    case 1: itemGradeSum = "50%"; break;
                    case 2: itemGradeSum = "25%"; break;
                    case 3: itemGradeSum = "10%"; break;
                    case 4: itemGradeSum = "1%"; break;
                    default: itemGradeSum = "0%"; break;
                }
            }
            else
            {
                // A material of higher grade than the main pet always shows "100%".
                itemGradeSum = "100%";
            }

            // A non-zero bonus is appended, so a gap of 2 with a bonus of 3.5 reads "25%(+3.5)".
            if (_overLoadAbilityNum != 0)
            {
                itemGradeSum += "(+" + (_overLoadAbilityNum) + ")";
            }
        }
        else if (mMaterialItem == null)
        {
            itemGradeSum = string.Empty;
        }
        transform.FindChild("Itembox1/Lab_Str/Suc2").GetComponent<UILabel>().text = BiLocalization.Get(100843) + ' ' + itemGradeSum; 
	}

    /// <summary>
    /// Shows the pet's icon, grade sprite and name, with AbilityLV before the name. The level reads
    /// "+LV" below maxLevel, "+Max" at it, and "+Max" plus the excess above it; for example
    /// maxLevel 10 and LV 12 give "+Max2", and LV 0 shows nothing.
    /// </summary>
    void AttachItemSlot(GameObject slot, Net.PartnerInfo invenItem)
    {
        if (slot == null)
            return;

        UISprite _itemGrade = slot.transform.FindChild("Item1/Grade").gameObject.GetComponent<UISprite>();
        UILabel _itemLevel = slot.transform.FindChild("Item1/Lab_Top/Level").gameObject.GetComponent<UILabel>();
        PetData _itemData = DataLoader.m_PetDataList.GetData(invenItem.Code);
        string _itemTextureName = _itemData.iconFileName;
        string _itemName = invenItem.AbilityLV + ". " + BiSingleton<UIMgr>.Instance.PartnerName(_itemData.Name);

        if (invenItem.LV != 0)
        {
            if (_itemData.maxLevel > invenItem.LV)
            {
                _itemLevel.text = '+' + invenItem.LV.ToString();
            }
            else if(_itemData.maxLevel == invenItem.LV)
            {
                _itemLevel.text = "+Max";
            }
            else
            {
                int over = invenItem.LV - _itemData.maxLevel;
				_itemLevel.text = new StringBuilder().AppendFormat("+Max{0}",over).ToString();
            }
        }
        else
        {
            _itemLevel.text = string.Empty;
        }

        string gradeSpriteName = string.Empty;       
        gradeSpriteName = gamemanager.Instance.GetSpriteNameByGrade(_itemData.Grade);

        _itemGrade.gameObject.SetActive(true);
        _itemGrade.spriteName = gradeSpriteName;

        UITexture _itemTexture = slot.transform.FindChild("Item1/Texture").GetComponent<UITexture>();
        _itemTexture.mainTexture = LoadTexture("Icon/" + _itemTextureName);
        UILabel _itemNameTxt = slot.transform.FindChild("Item1/Lab_Top/Name").GetComponent<UILabel>();
        _itemNameTxt.text = _itemName;


		// The over-enchant check reads mEnchentItem even when the material slot is being drawn, so
		// callers set the main pet before calling this.
		PetData _enchentData = null;
		if(mEnchentItem != null)
		{
			_enchentData = DataLoader.m_PetDataList.GetData(mEnchentItem.Code);
		}
		
		if(_enchentData.maxLevel <= mEnchentItem.LV)
		{
			bOverInchant = true;
			UILabel _enchenBithBtnlbl = transform.FindChild("Itembox1/Btn_Str/Str").GetComponent<UILabel>();
			_enchenBithBtnlbl.text = BiLocalization.Get(100373);//オーバーエンチャント
		}
		
		ResetEnchenItemOBJ();
    }
	
	/// <summary>
	/// Recomputes the gold cost and redraws the stat panel for the current selection: current
	/// values only with just a main pet, current and next values with both pets, and a hidden panel
	/// with neither.
	/// </summary>
	void ResetEnchenItemOBJ()
	{
		mCost = 0;
		int collectSloat = 0;
		// Refreshes the success label only when a material is chosen; with no material, the
		// branches below blank it.
		if(mMaterialItem != null)
		{
			SuccessRate();
			collectSloat += 1;
		}
		
        GameObject enchenBtnAbilityTextOBJ = transform.FindChild("Itembox1").gameObject;

	if(mEnchentItem != null)
	{
		PetData enchentData = DataLoader.m_PetDataList.GetData(mEnchentItem.Code);
		
		// Tutorial enchants cost nothing, and the discount is not read.
		if(TutorialManager.Instance.bTutorialMode)
		{
			mCost = 0;
		}
		else 
		{
		mEventDisCountF = gamemanager.Instance.GetRatioServerEventValue(ServerEventType.EnchentDiscount);
	

			if (bOverInchant == true)
			{
				// For grade 3 at LV 4: (9*100 + 50*3*5 + 400) * 5 = 2050 * 5 = 10250; over-enchant
				// multiplies this by the grade again, giving 30750.
				mCost = ((Mathf.Pow(enchentData.Grade, 2) * 100) + (50 * enchentData.Grade * (mEnchentItem.LV + 1)) + 400) * (mEnchentItem.LV + 1) * enchentData.Grade;       
			}
			else
			{
				
				mCost = ((Mathf.Pow(enchentData.Grade, 2) * 100) + (50 * enchentData.Grade * (mEnchentItem.LV + 1)) + 400) * (mEnchentItem.LV + 1);
			}

			// The discount is applied last; a multiplier of 0.8 turns 10250 into 8200, and the
			// label shows the value truncated to int.
			mCost *= mEventDisCountF;
		
		}

        enchenBtnAbilityTextOBJ.transform.FindChild("Btn_Str/Label_Number").GetComponent<UILabel>().text = ((int)mCost).ToString();
        
		enchenBtnAbilityTextOBJ.SetActive(true);
		}
		else
		{
			enchenBtnAbilityTextOBJ.transform.FindChild("Btn_Str/Label_Number").GetComponent<UILabel>().text = string.Empty;
			bOverInchant = false;
			UILabel enchenBithBtnlbl = enchenBtnAbilityTextOBJ.transform.FindChild("Btn_Str/Str").GetComponent<UILabel>();
            enchenBithBtnlbl.text = BiLocalization.Get(100805);
		}
        // Made visible here, then hidden again in the last branch when nothing is selected.
        enchenBtnAbilityTextOBJ.transform.FindChild("Value").gameObject.SetActive(true);


        // Main pet only: current level and stats are shown, and the arrows and next-value labels
        // are hidden.
        if (mEnchentItem != null && mMaterialItem == null) 
        {
            transform.FindChild("Itembox1/Lab_Str/Suc2").GetComponent<UILabel>().text = string.Empty;
            PetData enchentData = DataLoader.m_PetDataList.GetData(mEnchentItem.Code);

            if (enchentData.maxLevel > mEnchentItem.LV)
            {
                enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num1/Num1").GetComponent<UILabel>().text = mEnchentItem.LV.ToString();
            }
            else if (enchentData.maxLevel == mEnchentItem.LV)
            {
                enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num1/Num1").GetComponent<UILabel>().text = "+Max";
            }
            else
            {
                int over = mEnchentItem.LV - enchentData.maxLevel;
				enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num1/Num1").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("+Max{0}",over).ToString();
            }
            int LvNum = mEnchentItem.AbilityLV;
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num2/Num1").GetComponent<UILabel>().text = UIBehaviour.PartnerStatus(mEnchentItem, E_PARTNERINFO.Atk).ToString();
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num3/Num1").GetComponent<UILabel>().text = UIBehaviour.PartnerStatus(mEnchentItem, E_PARTNERINFO.Def).ToString();
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num4/Num1").GetComponent<UILabel>().text = UIBehaviour.PartnerStatus(mEnchentItem, E_PARTNERINFO.Life).ToString();
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num2/Num1").GetComponent<UILabel>().MakePixelPerfect();
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num3/Num1").GetComponent<UILabel>().MakePixelPerfect();
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num4/Num1").GetComponent<UILabel>().MakePixelPerfect();
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Dir/Dir1").gameObject.SetActive(false);
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Dir/Dir2").gameObject.SetActive(false);
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Dir/Dir3").gameObject.SetActive(false);
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Dir/Dir4").gameObject.SetActive(false);
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num1/Num2").gameObject.SetActive(false);
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num2/Num2").gameObject.SetActive(false);
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num3/Num2").gameObject.SetActive(false);
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num4/Num2").gameObject.SetActive(false);
        }
        else if (mEnchentItem != null && mMaterialItem != null) 
        {
            PetData enchentData = DataLoader.m_PetDataList.GetData(mEnchentItem.Code);

            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num1/Num2").gameObject.SetActive(true);
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num2/Num2").gameObject.SetActive(true);
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num3/Num2").gameObject.SetActive(true);
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num4/Num2").gameObject.SetActive(true);

            
            if (enchentData.maxLevel > mEnchentItem.LV)
            {
                enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num1/Num1").GetComponent<UILabel>().text = mEnchentItem.LV.ToString();
            }
            else if (enchentData.maxLevel == mEnchentItem.LV)
            {
                enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num1/Num1").GetComponent<UILabel>().text = "+Max";
            }
            else
            {
                int over = mEnchentItem.LV - enchentData.maxLevel;
				enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num1/Num1").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("+Max{0}",over).ToString();
			}
            int LvNum = mEnchentItem.AbilityLV;
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num2/Num1").GetComponent<UILabel>().text = UIBehaviour.PartnerStatus(mEnchentItem, E_PARTNERINFO.Atk).ToString();
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num3/Num1").GetComponent<UILabel>().text = UIBehaviour.PartnerStatus(mEnchentItem, E_PARTNERINFO.Def).ToString();
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num4/Num1").GetComponent<UILabel>().text = UIBehaviour.PartnerStatus(mEnchentItem, E_PARTNERINFO.Life).ToString();
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num2/Num1").GetComponent<UILabel>().MakePixelPerfect();
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num3/Num1").GetComponent<UILabel>().MakePixelPerfect();
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num4/Num1").GetComponent<UILabel>().MakePixelPerfect();

            // The preview level is one above the current level, formatted the same way; maxLevel
            // 10 with LV 9 previews "+Max", and LV 10 shows "+Max" now and "+Max1" next.
            int enLevelNum = mEnchentItem.LV +1;
            
            
            if (enchentData.maxLevel > enLevelNum)
            {
                enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num1/Num2").GetComponent<UILabel>().text = enLevelNum.ToString();
            }
            else if (enchentData.maxLevel == enLevelNum)
            {
                enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num1/Num2").GetComponent<UILabel>().text = "+Max";
            }
            else
            {
                int over2 = enLevelNum - enchentData.maxLevel;
				enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num1/Num2").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("+Max{0}",over2).ToString();
			}
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Dir/Dir1").gameObject.SetActive(true);
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Dir/Dir2").gameObject.SetActive(true);
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Dir/Dir3").gameObject.SetActive(true);
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Dir/Dir4").gameObject.SetActive(true);
            // Next-value stats come from UIBehaviour.PlusPartnerStatus with a leading " +".
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num2/Num2").GetComponent<UILabel>().text = " +" + UIBehaviour.PlusPartnerStatus(mEnchentItem, E_PARTNERINFO.Atk).ToString();
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num3/Num2").GetComponent<UILabel>().text = " +" + UIBehaviour.PlusPartnerStatus(mEnchentItem, E_PARTNERINFO.Def).ToString();
            enchenBtnAbilityTextOBJ.transform.FindChild("Value/Num4/Num2").GetComponent<UILabel>().text = " +" + UIBehaviour.PlusPartnerStatus(mEnchentItem, E_PARTNERINFO.Life).ToString();
        }
        else
        {
            enchenBtnAbilityTextOBJ.transform.FindChild("Value").gameObject.SetActive(false);
            transform.FindChild("Itembox1/Lab_Str/Suc2").GetComponent<UILabel>().text = string.Empty; 
        }
	}
	
	/// <summary>
	/// In tutorial step 7 no request is sent: the enchant answer is fed straight to OnRecivePacket,
	/// which starts the effect, and other tutorial steps do nothing. Outside the tutorial, the main
	/// pet's current LV is stored in NetDataManager before the request is sent.
	/// </summary>
	void EnChentDoing()
	{
		PetData enchentData = DataLoader.m_PetDataList.GetData(mEnchentItem.Code);
		PetData MaterialdData = DataLoader.m_PetDataList.GetData(mMaterialItem.Code);
		
		if(TutorialManager.Instance.bTutorialMode)
		{
			if(TutorialManager.Instance.Step == 7)
			{
				OnRecivePacket(Net.PacketItemInChantAns.getid());
			}
		}
		else
		{
			Net.PacketItemInChantReq reqmsg = new Net.PacketItemInChantReq();
			reqmsg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			reqmsg.Type = 2;
			reqmsg.MainItemIDX = mEnchentItem.IDX;
			reqmsg.InchentItemIDX = mMaterialItem.IDX;
			NetDataManager.Instance.InchantMainItemLV = mEnchentItem.LV;

			Networker.Instance.mIOCPClient.send(reqmsg, false);
		}
	}
	
     /// <summary>
     /// Same as the normal enchant path but with the over-enchant packet, which has no Type field,
     /// and without the tutorial shortcut.
     /// </summary>
     void OverEnchantDoing()
    {
        PetData enchentData = DataLoader.m_PetDataList.GetData(mEnchentItem.Code);
        PetData MaterialdData = DataLoader.m_PetDataList.GetData(mMaterialItem.Code);

        Net.PacketItemOverInchantReq reqmsg = new Net.PacketItemOverInchantReq();
        reqmsg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
        reqmsg.MainItemIDX = mEnchentItem.IDX;
        reqmsg.InchentItemIDX = mMaterialItem.IDX;
        NetDataManager.Instance.InchantMainItemLV = mEnchentItem.LV;
        
		
		Networker.Instance.mIOCPClient.send(reqmsg, false);
    }

    /// <summary>
    /// Only OK proceeds; bOverInchant, set when the main slot was drawn, picks which request is
    /// sent.
    /// </summary>
    void EnchentOKCanclePopup(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
        {
			if(TutorialManager.Instance.bTutorialMode &&
			   TutorialManager.Instance.Step == 7)
			{
				TutorialManager.Instance.SendFINISHED_thisState();
			}
			
            if (bOverInchant == false)
            {
                EnChentDoing();
            }
            else
            {
                OverEnchantDoing();
            }
        }
    }
	
	/// <summary>
	/// Runs the last checks before the confirm popup: both pets must be chosen and the material's
	/// data must exist.
	/// </summary>
	void EnchentStart()
	{
		if (mEnchentItem == null || mMaterialItem == null)
		{
			return;
		}

		PetData enchentData = DataLoader.m_PetDataList.GetData(mEnchentItem.Code);

        if (DataLoader.m_PetDataList.GetData(mMaterialItem.Code) == null)
        {
            return;
        }

		PetData materialData = DataLoader.m_PetDataList.GetData(mMaterialItem.Code);
		
		string enchentGradeStr = null; 
		string materialGradeStr = null;
		
        if (enchentData.getGrade() != null)
        {
			enchentGradeStr = enchentData.getGrade();		
        } 

        if (materialData.getGrade() != null)
        {
            materialGradeStr = materialData.getGrade();
        }		
        
		//자신의 펫의 강화가 최대레벨에 도달할 시
		if(mEnchentItem.LV >= enchentData.maxLevel)
		{
			BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(string.Format(BiLocalization.Get(100375), enchentGradeStr, enchentData.Name, materialGradeStr, materialData.Name), EnchentOKCanclePopup);
		}
		else
		{
			//자신의 펫과 강화 펫의 등급의 차이가 5등급 이상이 날 경우
			if(enchentData.Grade - materialData.Grade >= 5)
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100294), null);
			}
			else
			{
				//강화에 필요한 골드가 있는지 체크
				if (NetDataManager.Instance.userData.Gold - (int)mCost < 0)
				{
					BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100297), null);
				}
				else
				{
					if(TutorialManager.Instance.bTutorialMode &&
						TutorialManager.Instance.Step == 7)
					{
						TutorialManager.Instance.SendFINISHED_thisState();
					}
					BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100377), EnchentOKCanclePopup);
				}
			}
		}
	}

	/// <summary>
	/// Plays the ready effect for the result, blocks input for 1.53 seconds, and then reports the
	/// outcome; tutorial mode always counts as a success.
	/// </summary>
	IEnumerator EnchenEffect()
	{
		//튜토리얼일때는 성공률 100%로 무조건 강화 성공
		if(TutorialManager.Instance.bTutorialMode)
		{
			NetDataManager.Instance.isSuccess = true;
		}
		
        // The server's isSuccess flag chooses between the success and failure effect prefabs.
        string effectName = NetDataManager.Instance.isSuccess ? "BG_common_UI_Inchant_ready_01" : "BG_common_UI_Inchant_ready_02";
        

        Transform effectParantsPos = transform.FindChild("EffectPanel/InChenEffectPos");
        GameObject effectPrefab = BiSingleton<EffectMgr>.Instance.GetEffect(effectName, false);
        if (effectPrefab != null)
        {
            GameObject effectOBJ = (GameObject)GameObject.Instantiate(effectPrefab);
            effectOBJ.transform.parent = effectParantsPos;
            effectOBJ.transform.localPosition = Vector3.zero;
            effectOBJ.transform.localScale = Vector3.one;
            BiUtil.LayerChange(effectOBJ.transform, "UIEffect");
        }

		waitForEffect = true;
		yield return new WaitForSeconds(1.53f);
		waitForEffect = false;
		
		if (TutorialManager.Instance.bTutorialMode)
		{
            if (TutorialManager.Instance.Step == 7)
            {
                BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100302), TutorialEnchentSuccess);
				TutorialManager.Instance.SendFINISHED_thisState();
            }
		}
		else
		{
			// This list request comes back while mIsEnchent is true, so its answer goes to
			// RequestSlot instead of Reset.
			Net.PacketPartnerGetListReq msg = new Net.PacketPartnerGetListReq();
			msg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			Networker.Instance.mIOCPClient.send(msg, false);
			
			if(NetDataManager.Instance.isSuccess)
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100302), null);
				
				AchieveInfo achiveinfo = AchivementManager.Instance.LoadAchieveData();
				achiveinfo.PetEnchentSuccess = AchivementManager.Instance.CheckGroupComplete((int)AchivementType.PetEnchentSuccess, achiveinfo.PetEnchentSuccess, 0);
				AchivementManager.Instance.SaveAchieveData(achiveinfo, true);
			// The follow-up partner info request for the main pet leads to ResetEnchenItemOBJ when
			// its answer arrives.
			NetDataManager.Instance.processPartnerInfoIDX = mEnchentItem.IDX;

			Net.PacketPartnerInfoReq reqMsg = new Net.PacketPartnerInfoReq();
            reqMsg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            reqMsg.PartnerIDX = mEnchentItem.IDX;

            Networker.Instance.mIOCPClient.send(reqMsg, false);

			}
			else
			{
				AchieveInfo achiveinfo = AchivementManager.Instance.LoadAchieveData();
				achiveinfo.PetEnchentFail = AchivementManager.Instance.CheckGroupComplete((int)AchivementType.PetEnchentFail, achiveinfo.PetEnchentFail, 0);
				AchivementManager.Instance.SaveAchieveData(achiveinfo, true);
				// The added bonus is the server's new rate minus the old accumulated rate, both
				// divided by 100; for example 500 and 350 give 1.5, shown between two localized
				// texts.
				float addSuccessRate = NetDataManager.Instance.ItemSuccessRate * 0.01f - mEnchentItem.AccrueSuccessRate * 0.01f;
                BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100303) + addSuccessRate + BiLocalization.Get(100304), null);
                // Stores the new accumulated rate on the local copy so the next SuccessRate shows
                // the larger bonus.
                mEnchentItem.AccrueSuccessRate = NetDataManager.Instance.ItemSuccessRate;
			}
		}
			
	}
    /// <summary>
    /// Popup callback used only in tutorial step 7; OK advances the tutorial once more.
    /// </summary>
    public void TutorialEnchentSuccess(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
        {
			if(TutorialManager.Instance.bTutorialMode &&
			   TutorialManager.Instance.Step == 7)
			{
				TutorialManager.Instance.SendFINISHED_thisState();
			}
        }
    }
	

    /// <summary>
    /// Card1 clears both pets, Card2 clears only the material, and Btn_Str starts the enchant; the
    /// base handler still runs for every click.
    /// </summary>
    public override void OnClick(GameObject go)
    {
        if (waitForEffect)
            return;

        switch (go.name)
        {
            case "Card1":
                // Both fields are nulled before the slots are detached so the redraw hides the
                // preview; the SuccessRate call that follows then returns early.
                mEnchentItem = mMaterialItem = null;
                DetachItemSlot(mEnchentSlot);
                DetachItemSlot(mMaterialSlot);
                SuccessRate();
                break;

            case "Card2":
                mMaterialItem = null;
                DetachItemSlot(mMaterialSlot);
                break;

            case "Btn_Str":
                EnchentStart();
                break;
        }

        base.OnClick(go);
    }

    public override bool IsCloseEnable()
    {
        return !waitForEffect;
    }
	void RequsetInchent()
	{
	}

    /// <summary>
    /// Replaces the main pet with its fresh copy from PartnerData plus the non-null myTotalPartner
    /// entries, matched by IDX; if no copy is found, the old object is kept.
    /// </summary>
    void RequestSlot()
    {
        mIsEnchent = false;
        if (mEnchentItem != null)
        {
            // 연마이후 기본정보 다시찾기
            List<Net.PartnerInfo> allPartner = new List<Net.PartnerInfo>(NetDataManager.Instance.PartnerData);
            for (int i = 0; i < NetDataManager.Instance.myTotalPartner.Length; ++i)
            {
                if (NetDataManager.Instance.myTotalPartner[i] == null)
                    continue;
                allPartner.Add(NetDataManager.Instance.myTotalPartner[i]);
            }
            for (int i = 0; i < allPartner.Count; ++i)
            {
                if (allPartner[i].IDX == mEnchentItem.IDX)
                {
                    mEnchentItem = allPartner[i];
                    break;
                }
            }


            mInventory.Reset();
			// The material is cleared before the main slot is redrawn, so the preview shows
			// single-pet values with the new level.
			mMaterialItem = null;
			DetachItemSlot(mMaterialSlot);
			AttachItemSlot(mEnchentSlot, mEnchentItem);
        }
        else
        {
			//강화 가 일어나면 첫화면으로가게
            Reset();
        }

    }
    /// <summary>
    /// A live event update can change the discount, so the cost is recomputed.
    /// </summary>
    public override void OnRecvEvent(string eventName, object param, object param2)
    {
        switch (eventName)
        {
            case "GAME_LiveEventInfo":
                LiveEventInfo();
                ResetEnchenItemOBJ();
                break;
        }
        base.OnRecvEvent(eventName, param, param2);
    }
    
    /// <summary>
    /// The list answer either resets or refreshes depending on mIsEnchent, the info answer redraws
    /// the preview, either enchant answer starts the effect, and an equip answer requests the list
    /// again.
    /// </summary>
    public override void OnRecivePacket(int packet)
    {
        if (Net.PacketPartnerGetListAns.getid() == packet)
        {
            if (mIsEnchent == false)
                Reset();
            else
            {
                RequestSlot();
            }
        }
		else if (Net.PacketPartnerInfoAns.getid() == packet)
		{
			if(mEnchentItem != null)
			{
				ResetEnchenItemOBJ();
			}
		}
        else if (Net.PacketItemInChantAns.getid() == packet ||
            Net.PacketItemOverInchantAns.getid() == packet)
        {
            mIsEnchent = true;
            StartCoroutine(EnchenEffect());

            // Daily and weekly achievement progress is recorded only outside the tutorial.
            if (TutorialManager.Instance.bTutorialMode == false)
            {
                dayInfo dayinfo = AchivementManager.Instance.LoadDayData();
                dayinfo.EnhencePartner = AchivementManager.Instance.CheckAchieveComplete((int)AchivementType.EnhencePartner, dayinfo.EnhencePartner, 0);
                AchivementManager.Instance.SaveDayData(dayinfo, true);

                weekInfo weekinfo = AchivementManager.Instance.LoadWeekData();
                weekinfo.PetEnchent30 = AchivementManager.Instance.CheckAchieveComplete((int)AchivementType.PetEnchent30, weekinfo.PetEnchent30, 0);
                AchivementManager.Instance.SaveWeekData(weekinfo, true);
            }
		}
		else if (Net.PacketPartnerEquipAns.getid() == packet)
        {
            Net.PacketPartnerGetListReq msg = new Net.PacketPartnerGetListReq();
            msg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            Networker.Instance.mIOCPClient.send(msg, false);
		}
		
		base.OnRecivePacket(packet);
	}
    /// <summary>
    /// When EventChk is present, the enchant event badge is hidden; when it is null, the badge is
    /// left as it is.
    /// </summary>
    void LiveEventInfo()
    {
        if (NetDataManager.Instance.EventChk != null)
        {
            Net.EventList[] _eventlist = NetDataManager.Instance.EventChk.eventList;

            if (ServerEventEnchentIcon != null)
            {
                ServerEventEnchentIcon.gameObject.SetActive(false);
            }
        }

    }
}
