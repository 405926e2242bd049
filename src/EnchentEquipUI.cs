/*
 * Runs an equipment enchant popup where the player picks a target item from an embedded inventory
 * list, then a material item, sees the gold cost, success rate and a stat preview, confirms, and
 * sends an enchant request to the server. Selection starts in the inventory callback OnSelectItem,
 * and for the target it passes through a detail popup button into EquipAttach. Every slot change
 * goes through AttachItemSlot or DetachItemSlot, which recompute cost, success text and the stat
 * panel from the shared fields mEnchentItem and mMaterialItem. Server answers arrive in
 * OnRecivePacket: inventory list answers re-enter RequstItemList, and an enchant answer starts the
 * EnchenEffect coroutine, which locks input through waitForEffect, reports the result and reloads
 * data. Tutorial step 6 is handled inline throughout, skipping the network and forcing a success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Net;

/// <summary>
/// Inherits the popup lifecycle from GamePopupUI. Init must run before Open, because Reset uses the
/// slot objects and the inventory that Init looks up and creates.
/// </summary>
class EnchentEquipUI : GamePopupUI
{
	

	/// <summary>
	/// Optional event marker on the enchant button. It stays null when the child is absent, and
	/// LiveEventInfo checks for that before touching it.
	/// </summary>
	private Transform ServerEventEnchentIcon;


	/// <summary>
	/// Write-only flag. When true, RequstItemList skips re-finding the target in the inventory
	/// list, and a successful enchant raises the target's level locally and requests partner info
	/// instead.
	/// </summary>
	public bool isPartner
	{
		set { mIsPartnerItem = value; }
	}

	/// <summary>
	/// Partner id sent in PacketPartnerInfoReq after a successful enchant of a partner item.
	/// </summary>
	public long partnerIdx
	{
		set { mPartnerIDX = value; }
	}

	/// <summary>
	/// Lets other code preset the target item. AttachItemSlot fills the slot and may blank the cost
	/// label through UpdateEnchentInfo, so the second UpdateEnchentGold here writes the cost label
	/// again.
	/// </summary>
	public InventoryItem enchentItem
	{
		set
		{
			mEnchentItem = value;
			AttachItemSlot(mEnchentSlot,mEnchentItem);
			UpdateEnchentGold();
		}
	}

	/// <summary>
	/// True during the 1.53 second result effect. While it is set, OnClick and OnSelectItem return
	/// at once and IsCloseEnable keeps the popup open.
	/// </summary>
	private bool waitForEffect = false;

	ItemInventory mInven;
	InventoryItem mEnchentItem;
	InventoryItem mMaterialItem;
	/// <summary>
	/// Holds the item shown in the detail popup until that popup's button confirms it as the target
	/// in EquipAttach.
	/// </summary>
	InventoryItem mTempSelectItem;

	GameObject mEnchentSlot;
	GameObject mMaterialSlot;

	long mPartnerIDX;
	bool mIsPartnerItem = false;

	/// <summary>
	/// Gold cost of the current target. It is kept as a float and truncated with (int), both for
	/// the label and for the gold check in EnchentDoing.
	/// </summary>
	float mCost;
    	
	/// <summary>
	/// Price multiplier, where 1.0 leaves the cost unchanged. It is re-read from the server event
	/// ratio each time a target item is priced.
	/// </summary>
	float mEventDisCountF = 1.0f;


	/// <summary>
	/// Order matters here: BtnSet finds the slot objects and InitInventory creates mInven before
	/// base.Init, and Reset later needs both.
	/// </summary>
	public override void Init()
	{
		if (transform.FindChild("Itembox1/Btn_Str/Event") != null) { ServerEventEnchentIcon = transform.FindChild("Itembox1/Btn_Str/Event"); }
		LiveEventInfo();
		
		BtnSet();
		InitInventory();
		base.Init();
	}
	
	public override void OnTranslation()
	{
		// Each label is written only if its child exists, so a layout that lacks one of these
		// labels does not throw here.
		if (transform.FindChild("Title/Label") != null) { transform.FindChild("Title/Label").GetComponent<UILabel>().text = BiLocalization.Get(100841); }
		if (transform.FindChild("Asset/Dialbox/Label") != null) { transform.FindChild("Asset/Dialbox/Label").GetComponent<UILabel>().text = BiLocalization.Get(100889); }

		if (transform.FindChild("Itembox1/Lab_Str/Suc1") != null) { transform.FindChild("Itembox1/Lab_Str/Suc1").GetComponent<UILabel>().text = BiLocalization.Get(100842); }
		if (transform.FindChild("Itembox1/Lab_Str/Suc2") != null) { transform.FindChild("Itembox1/Lab_Str/Suc2").GetComponent<UILabel>().text = BiLocalization.Get(100843); }
		if (transform.FindChild("Itembox1/Value/Name/Val1") != null) { transform.FindChild("Itembox1/Value/Name/Val1").GetComponent<UILabel>().text = BiLocalization.Get(100805)+":"; }
		if (transform.FindChild("Itembox1/Btn_Str/Str") != null) { transform.FindChild("Itembox1/Btn_Str/Str").GetComponent<UILabel>().text = BiLocalization.Get(100805); }
		if (transform.FindChild("Itembox1/Card/Card1/Sub_Name") != null) { transform.FindChild("Itembox1/Card/Card1/Sub_Name").GetComponent<UILabel>().text =BiLocalization.Get(100805); }
		if (transform.FindChild("Itembox1/Card/Card2/Sub_Name") != null) { transform.FindChild("Itembox1/Card/Card2/Sub_Name").GetComponent<UILabel>().text = BiLocalization.Get(100805); }
	}

	public override bool IsCloseEnable(){
		return !waitForEffect;
	}

	public override void Open(){
		// Reset runs before base.Open, so the popup appears with empty slots and an inventory
		// request or refresh under way.
		Reset ();
		base.Open();
	}

	public override void Reset ()
	{
		
		// RequstItemList runs first and, when the cache is complete, may reattach the old target.
		// The lines after it then clear both fields and blank both slots, so the popup starts with
		// nothing selected.
		RequstItemList();
		mEnchentItem = mMaterialItem = null;
		// The inventory is told there is no target and is then rebuilt.
		mInven.Workequipitem = mEnchentItem;
		mInven.Reset();
		DetachItemSlot(mEnchentSlot);
		DetachItemSlot(mMaterialSlot);
		UpdateEnchentGold();
	}

	#region Event

	void BtnSet()
	{
		// Asset is passed to SetChildBtn. Its gem and gold buttons also get OnClick, which has no
		// case for them and hands them to base.OnClick.
		Transform tt = transform.FindChild("Asset");

		SetChildBtn(tt.gameObject);

		Transform t = transform.FindChild("Itembox1/Btn_Str");
		UIEventListenerSM.Get(t.gameObject).onClick = OnClick;

		GameObject btnGem = transform.FindChild("Asset/Gem/GemButton").gameObject;
		GameObject btnGold = transform.FindChild("Asset/Gold/GoldButton").gameObject;

		UIEventListenerSM.Get(btnGem).onClick = OnClick;
		UIEventListenerSM.Get(btnGold).onClick = OnClick;

		// The slot objects are named Card1 and Card2, and OnClick tells them apart by those names.
		mEnchentSlot = transform.FindChild("Itembox1/Card/Card1").gameObject;
		mMaterialSlot = transform.FindChild("Itembox1/Card/Card2").gameObject;

		UIEventListenerSM.Get(mEnchentSlot).onClick = OnClick;
		UIEventListenerSM.Get(mMaterialSlot).onClick = OnClick;
	}

	#region ItemInventory

	void InitInventory()
	{
		Transform tt = transform.FindChild("Itembox2");


		if(tt != null)
		{
			// If Itembox2 is missing, mInven stays null.
			mInven = tt.gameObject.AddComponent<ItemInventory>();
			mInven.setLock(true);
			mInven.AddItemType(E_INVEN_REG_TYPE.Equip);
			mInven.AddItemType (E_INVEN_REG_TYPE.Inven);
            // The level cap is read once at Init from the playing character. The detail popup gets
            // the same level again on each selection.
            mInven.cullingLV = NetDataManager.Instance.playCharacter.LV;
			// Selections in the list arrive in OnSelectItem.
			mInven.onSelectedItem = OnSelectItem;
		}
	}

	#endregion

	public override void Close ()
	{
		base.Close();
	}

	/// <summary>
	/// Selection has two phases. With no target chosen, a click offers the item as the target
	/// through a detail popup. Once a target exists, a click tries to make the item the material,
	/// passing a chain of refusals, each of which shows a popup and returns.
	/// </summary>
	void OnSelectItem(InventoryItem item)
	{
		if (waitForEffect)
			return;

		// The detail popup is positioned at this panel's position.
		Transform panel = transform.FindChild("PopupPanel/Right");

		Item enchentItem = null;

		if(mEnchentItem != null)
		{
			enchentItem = gamemanager.Instance.itemlist [mEnchentItem.code];
		}

		Item selectedItem = gamemanager.Instance.itemlist[item.code];

		// Target phase. An item with code 0 does not enter it.
		if(mEnchentItem == null && item.code != 0)
		{
			// 반지, 목걸이로는 강화 진행할 수 없습니다.
			if (selectedItem.partstype == Item.Parts.RING || selectedItem.partstype == Item.Parts.NECK)
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup (BiLocalization.Get (100288), null);
				return;
			}

			// 비장착 아이템 -> 강화장비, 강화재료 모두 선택 가능
			mTempSelectItem = item;
			// The popup's single button carries localized text 100219 and calls EquipAttach, which
			// compares against that same text to recognize the button.
			ItemDetailUI itemdatailUI = BiSingleton<UIMgr>.Instance.OpenPopupPopup("ItemDetailUI", panel.position) as ItemDetailUI;
			itemdatailUI.mCullLev = NetDataManager.Instance.playCharacter.LV;
			itemdatailUI.InitItem(item, new ItemDetailUI.ButtonInfo [1]
			{
				new ItemDetailUI.ButtonInfo(BiLocalization.Get(100219), new ItemDetailUI.onButtonEvent(this.EquipAttach), true)
			}, string.Empty);
			if(TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 6)
			{
				TutorialManager.Instance.SendFINISHED_thisState();
			}
			return;
		}

		// Without the list under key 2 of the item cache, the material checks below cannot run, so
		// the click is ignored without a popup.
		if(NetDataManager.Instance.item.ContainsKey(2) == false )
		{
			return;
		}

		// The target cannot be its own material. Items are compared by id, not by reference.
		if(mEnchentItem.id == item.id)
		{
			
			BiSingleton<UIMgr>.Instance.OpenOKPopup (BiLocalization.Get (100289), null);
			return;
		}

		// 목걸이, 반지는 강화재료로 선택할 수 없습니다.
		if (selectedItem.partstype == Item.Parts.RING || selectedItem.partstype == Item.Parts.NECK)
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup (BiLocalization.Get (100290), null);
			return;
		}

		// Items found in the key-2 list are refused as material.
		if (NetDataManager.Instance.item[2].items.Contains(item))
		{
			// 착용중인 아이템을 강화재료로 선택할 수 없습니다.
			
			BiSingleton<UIMgr>.Instance.OpenOKPopup (BiLocalization.Get (100291), null);
			return;
		}

		// A target already at or above maxLevel accepts no material. Example: with maxLevel 10, a
		// target at ItemLV 10 is refused here.
		if(enchentItem.maxLevel <= mEnchentItem.ItemLV )
		{
			// 최대 강화 레벨로 강화 재료로 선택할 수 없습니다.
	
			BiSingleton<UIMgr>.Instance.OpenOKPopup (BiLocalization.Get (100292), null);
			return;
		}

		
		// 클릭한 아이템 강화 재료로 설정
		mMaterialItem = item;
		// Attaching the material recomputes the success rate and switches the stat panel to the
		// before and after preview.
		AttachItemSlot (mMaterialSlot, mMaterialItem);

		if(TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 6)
		{
			TutorialManager.Instance.SendFINISHED_thisState();
		}

	}

	/// <summary>
	/// Confirms mTempSelectItem as the target and ignores the item argument. The inventory is reset
	/// after Workequipitem changes so that the list rebuilds with the new target.
	/// </summary>
	void EquipAttach(string buttonName,InventoryItem item)
	{
		if (buttonName == BiLocalization.Get (100219))
		{
			if(TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 6)
			{
				TutorialManager.Instance.SendFINISHED_thisState();
			}
			// 클릭한 아이템 강화 장비에 설정
			mEnchentItem = mTempSelectItem;
			mInven.Workequipitem = mEnchentItem;
			mInven.Reset();
			AttachItemSlot(mEnchentSlot, mEnchentItem);
			
			UpdateEnchentGold();
		}
	}

	/// <summary>
	/// Prices the current target and writes the cost label. No target gives a cost of 0.
	/// </summary>
	void UpdateEnchentGold()
	{
		if (mEnchentItem == null)
		{
			mCost = 0.0f;
		}
		else 
		{
			// 아이템 등급,강화레벨에 따른 강화비용
			Item itemInfo = gamemanager.Instance.itemlist [mEnchentItem.code];
			// Because the ratio is read here, a live event change applies at the next pricing,
			// which OnRecvEvent triggers.
			mEventDisCountF = gamemanager.Instance.GetRatioServerEventValue(ServerEventType.EnchentDiscount);

			// The cost is (grade² × 100 + 50 × grade × (ItemLV + 1) + 400) × (ItemLV + 1) ×
			// discount. Example: grade 3, ItemLV 2 and discount 1.0 give (900 + 450 + 400) × 3 =
			// 5250.
			mCost = (Mathf.Pow (itemInfo.grade, 2) * 100.0f + 50 * itemInfo.grade * (mEnchentItem.ItemLV + 1) + 400) * (mEnchentItem.ItemLV + 1) * mEventDisCountF;
		}

		// 가격표 다이얼로그가 튜토리얼 중에는 0으로보이게 표시되므로 여기서 한번 더 체크.
		if(TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 6)
		{
			mCost = 0.0f;
		}

		// The label shows the truncated integer, so 5250.9 would read 5250.
		transform.FindChild ("Itembox1/Btn_Str/Label_Number").gameObject.GetComponent<UILabel> ().text = ((int)mCost).ToString ();
	}

	/// <summary>
	/// Blanks a slot's level, grade frame, icon and name, then recomputes cost, success text and
	/// stats. Those refreshes read the fields, so callers clear mEnchentItem or mMaterialItem
	/// before calling this.
	/// </summary>
	void DetachItemSlot(GameObject slot)
	{
		// icon change grade backnormal
		UISprite gradebg = slot.transform.FindChild ("Item1/Grade").gameObject.GetComponent<UISprite> ();
		UILabel lev = slot.transform.FindChild ("Item1/Lab_Top/Level").gameObject.GetComponent<UILabel> ();

		lev.text = string.Empty;
		gradebg.gameObject.SetActive (false);

		// icon setting
		UITexture icon = slot.transform.FindChild ("Item1/Texture").GetComponent<UITexture> ();
		icon.mainTexture = LoadTexture ("Icon/NoneIcon");

		// name setting
		UILabel nametext = slot.transform.FindChild ("Item1/Lab_Top/Name").GetComponent<UILabel> ();
		nametext.text = string.Empty;

		UpdateEnchentGold ();
		SuccessRate ();
		UpdateEnchentInfo ();
	}

	/// <summary>
	/// Fills a slot from the item table entry for invenItem.code, then runs the same three
	/// refreshes as DetachItemSlot.
	/// </summary>
	void AttachItemSlot(GameObject slot,InventoryItem invenItem)
	{
		// icon change
		UISprite gradebg = slot.transform.FindChild ("Item1/Grade").gameObject.GetComponent<UISprite> ();
		UILabel lev = slot.transform.FindChild ("Item1/Lab_Top/Level").gameObject.GetComponent<UILabel> ();

		Item item = gamemanager.Instance.itemlist [invenItem.code];

		string iconName = item.iconfilename;
		string name = item.name.ToString ();

		// Level text is empty for level 0, +N below maxLevel, and +Max otherwise. Example: with
		// maxLevel 10, ItemLV 3 shows +3 and ItemLV 10 shows +Max.
		if (invenItem.ItemLV != 0) {
			if (item.maxLevel > invenItem.ItemLV) {
				lev.text = ("+" + invenItem.ItemLV.ToString ());
			} else {
				lev.text = ("+Max");
			}
		} else {
			lev.text = string.Empty;
		}
	
		gradebg.gameObject.SetActive (true);
		gradebg.spriteName = gamemanager.Instance.GetSpriteNameByGrade (item.grade);

		UITexture icon = slot.transform.FindChild ("Item1/Texture").GetComponent<UITexture> ();

		icon.mainTexture = LoadTexture ("Icon/" + iconName);

		UILabel nametext = slot.transform.FindChild ("Item1/Lab_Top/Name").GetComponent<UILabel> ();
		nametext.text = name;

		UpdateEnchentGold ();
		SuccessRate ();
		UpdateEnchentInfo ();
	}

	#endregion
	/// <summary>
	/// Fetches the item cache in two steps: without key 1 it requests type 1, otherwise without key
	/// 2 it requests type 2. Each answer re-enters here through OnRecivePacket, so the chain ends
	/// in the last branch, which rebuilds the popup from the cache.
	/// </summary>
	void RequstItemList()
	{
		// 인벤정보 없으면 서버 요청
		if (NetDataManager.Instance.item.ContainsKey (1) == false) {
			PacketInventoryItemListReq msg = new PacketInventoryItemListReq ();
			msg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			msg.type = 1;
			
			Networker.Instance.mIOCPClient.send (msg);
		}
		else if(NetDataManager.Instance.item.ContainsKey (2) == false)
		{
			PacketInventoryItemListReq msg = new PacketInventoryItemListReq ();
			msg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			msg.type = 2;

			Networker.Instance.mIOCPClient.send (msg);
		}
		else 
		{
			// The material is dropped after every complete refresh.
			DetachItemSlot (mMaterialSlot);
			mInven.Reset ();

			// Swaps in the list's object with the same id, so the slot shows fresh data such as a
			// raised ItemLV. Partner items are not looked up here.
			if (mEnchentItem != null) {
			if(mIsPartnerItem == false)
			{
				for (int i = 0; i < mInven.invetoryItem.Count; i++) {
					if (mInven.invetoryItem [i].id == mEnchentItem.id) {
						mEnchentItem = mInven.invetoryItem [i];
						mInven.Workequipitem = mEnchentItem;
						mInven.Reset ();
					}
				}
			}
		}

			mMaterialItem = null;

			if (mEnchentItem != null) {
				AttachItemSlot (mEnchentSlot, mEnchentItem);
			}

			// Character status is requested only when none is cached for the playing character.
			if( NetDataManager.Instance.GetCharacterState( NetDataManager.Instance.playCharacter.CharacterIDX ) == null )
			{
				NetDataManager.Instance.characterStatusID = NetDataManager.Instance.playCharacter.CharacterIDX;
				PacketCharacterStatusReq statuspac = new PacketCharacterStatusReq ();
				statuspac.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
				Networker.Instance.mIOCPClient.send (statuspac);
			}
		}
	}

	/// <summary>
	/// Validates the pair and asks for confirmation. The enchant itself runs only from the popup's
	/// OK.
	/// </summary>
	void EnchentItem()
	{
		if (mEnchentItem == null)
			return;

		if (mMaterialItem == null)
		{
			
			return;
		}

		Item enchentItemInfo = gamemanager.Instance.itemlist [mEnchentItem.code];
		Item materialItemInfo = gamemanager.Instance.itemlist [mMaterialItem.code];

		if (mEnchentItem.ItemLV >= enchentItemInfo.maxLevel)
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup (BiLocalization.Get (100293), null);
			return;
		}

		// A grade gap of 5 or more is refused, matching the 0% that SuccessRate shows for such a
		// gap. Example: a grade 6 target with a grade 1 material gives a gap of 5.
		if (enchentItemInfo.grade - materialItemInfo.grade >= 5)
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup (BiLocalization.Get (100294), null);
			return;
		}

		// The index is the item grade, and entry 0 is empty.
		string[] gradeString = {"", "D", "C", "B", "A", "S", "SS" };

		string enchentItemGradeString = gradeString[enchentItemInfo.grade] + BiLocalization.Get (100295) + enchentItemInfo.name;
		string materialItemGradeString = gradeString[materialItemInfo.grade] + BiLocalization.Get (100295) + materialItemInfo.name;
		BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(new StringBuilder().AppendFormat(BiLocalization.Get (100296), enchentItemGradeString, materialItemGradeString).ToString(), this.EnchentOKCanclePopup);
	}

	/// <summary>
	/// Cancel does nothing, and OK proceeds to EnchentDoing.
	/// </summary>
	public void EnchentOKCanclePopup(OkPopupUI.Button button) 
	{
		if (button == OkPopupUI.Button.OK)
		{
			if(TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 6)
			{
				TutorialManager.Instance.SendFINISHED_thisState();
			}
			EnchentDoing();
		}
	}

	/// <summary>
	/// Relies on both fields being set, as EnchentItem checked before the popup opened.
	/// </summary>
	void EnchentDoing()
	{
		Item itemInfo;
		Item materialInfo;
		
		itemInfo = gamemanager.Instance.itemlist [mEnchentItem.code];
		materialInfo = gamemanager.Instance.itemlist [mMaterialItem.code];

		// The gold check uses the truncated cost. Gold 5000 against a cost of 5250 gives -250 and
		// is refused.
		if (NetDataManager.Instance.userData.Gold - (int)mCost < 0) {
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100297),null);
			return;
		}

		if (materialInfo == null) {
			BiSingleton<UIMgr>.Instance.OpenOKPopup (BiLocalization.Get (100298), null);
			return;
		}
		
		if (itemInfo == null) {

			BiSingleton<UIMgr>.Instance.OpenOKPopup (BiLocalization.Get (100299), null);
			return;
		}

		PacketItemInChantReq msg = new PacketItemInChantReq ();
		msg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
		
		msg.Type = 1;
		msg.MainItemIDX = mEnchentItem.id;
		msg.InchentItemIDX = mMaterialItem.id;

		// The pre-enchant level is stored in NetDataManager before the request goes out.
		NetDataManager.Instance.InchantMainItemLV = mEnchentItem.ItemLV;
		
		// In tutorial step 6 nothing is sent. Instead, OnRecivePacket is called directly with the
		// request's id.
		if(TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 6)
		{
			OnRecivePacket(PacketItemInChantReq.getid());
		}
		else
		{
			Networker.Instance.mIOCPClient.send (msg);
		}
	}

	/// <summary>
	/// The panel has three states. Target only shows current stats with the arrows and second
	/// columns hidden. Target plus material shows current values in Num1 and a preview from
	/// SetStatus(..., true) in Num2. Neither hides the Value panel.
	/// </summary>
	void UpdateEnchentInfo()
	{
		GameObject valueBase = transform.FindChild ("Itembox1").gameObject;
		valueBase.transform.FindChild ("Value").gameObject.SetActive (true);

		// With only a target, the cost label that AttachItemSlot just wrote through
		// UpdateEnchentGold is blanked here until a material is attached.
		if (mEnchentItem != null && mMaterialItem == null) {
			
			// 강화비용이 빈값이면 텍스트 안출력
			valueBase.transform.FindChild ("Btn_Str/Label_Number").GetComponent<UILabel> ().text = string.Empty;

			Item item = gamemanager.Instance.itemlist [mEnchentItem.code];

			// Attack is shown when it is nonzero, otherwise defence.
			if (item.attak != 0) {
				valueBase.transform.FindChild ("Value/Name/Val1").GetComponent<UILabel> ().text = BiLocalization.Get (100300);
				
				valueBase.transform.FindChild ("Value/Num1/Num1").GetComponent<UILabel> ().text 
					= UIBehaviour.SetStatus(item.attak, mEnchentItem.ItemLV, false).ToString ();
			}
			else {
				valueBase.transform.FindChild ("Value/Name/Val1").GetComponent<UILabel> ().text = BiLocalization.Get (100301);
				valueBase.transform.FindChild ("Value/Num1/Num1").GetComponent<UILabel> ().text
					= UIBehaviour.SetStatus(item.defence, mEnchentItem.ItemLV, false).ToString ();
			}

			// Up to three option rows follow the same pattern. An option id of 0 clears the row.
			// Otherwise JamValue1 is scaled by 0.01, and ValueTxt is appended unless it is the
			// text "0".
			if (mEnchentItem.Option1 != 0)
			{
				ItemOption option = DataLoader.m_ItemOptionList.GetData(mEnchentItem.Option1);

				if (option.ValueTxt == "0")
				{
					valueBase.transform.FindChild ("Value/Num2/Num1").GetComponent<UILabel> ().text = UIBehaviour.SetStatus(option.JamValue1 * 0.01, mEnchentItem.ItemLV, false).ToString();
				}
				else
				{
					valueBase.transform.FindChild ("Value/Num2/Num1").GetComponent<UILabel> ().text = UIBehaviour.SetStatus(option.JamValue1 * 0.01, mEnchentItem.ItemLV, false).ToString() + option.ValueTxt;
				}

				valueBase.transform.FindChild ("Value/Name/Val2").GetComponent<UILabel> ().text = option.Name.ToString();

			}
			else
			{
				
				valueBase.transform.FindChild ("Value/Num2/Num1").GetComponent<UILabel> ().text = string.Empty;
				valueBase.transform.FindChild ("Value/Name/Val2").GetComponent<UILabel> ().text = string.Empty;
			}

			if (mEnchentItem.Option2 != 0)
			{
				ItemOption option = DataLoader.m_ItemOptionList.GetData(mEnchentItem.Option2);
				
				if (option.ValueTxt == "0")
				{
					valueBase.transform.FindChild ("Value/Num3/Num1").GetComponent<UILabel> ().text = UIBehaviour.SetStatus(option.JamValue1 * 0.01, mEnchentItem.ItemLV, false).ToString();
				}
				else
				{
					valueBase.transform.FindChild ("Value/Num3/Num1").GetComponent<UILabel> ().text = UIBehaviour.SetStatus(option.JamValue1 * 0.01, mEnchentItem.ItemLV, false).ToString() + option.ValueTxt;
				}
				
				valueBase.transform.FindChild ("Value/Name/Val3").GetComponent<UILabel> ().text = option.Name;
			}
			else
			{
				
				valueBase.transform.FindChild ("Value/Num3/Num1").GetComponent<UILabel> ().text = string.Empty;
				valueBase.transform.FindChild ("Value/Name/Val3").GetComponent<UILabel> ().text = string.Empty;
			}

			if (mEnchentItem.Option3 != 0)
			{
				ItemOption option = DataLoader.m_ItemOptionList.GetData(mEnchentItem.Option3);
				
				if (option.ValueTxt == "0")
				{
					valueBase.transform.FindChild ("Value/Num4/Num1").GetComponent<UILabel> ().text = UIBehaviour.SetStatus(option.JamValue1 * 0.01, mEnchentItem.ItemLV, false).ToString();
				}
				else
				{
					valueBase.transform.FindChild ("Value/Num4/Num1").GetComponent<UILabel> ().text = UIBehaviour.SetStatus(option.JamValue1 * 0.01, mEnchentItem.ItemLV, false).ToString() + option.ValueTxt;
				}
				
				valueBase.transform.FindChild ("Value/Name/Val4").GetComponent<UILabel> ().text = option.Name;
			}
			else
			{
				
				valueBase.transform.FindChild ("Value/Num4/Num1").GetComponent<UILabel> ().text = string.Empty;
				valueBase.transform.FindChild ("Value/Name/Val4").GetComponent<UILabel> ().text = string.Empty;
			}


			// Arrows and preview values are hidden while no material is chosen.
			valueBase.transform.FindChild ("Value/Dir/Dir1").gameObject.SetActive(false);
			valueBase.transform.FindChild ("Value/Dir/Dir2").gameObject.SetActive(false);
			valueBase.transform.FindChild ("Value/Dir/Dir3").gameObject.SetActive(false);
			valueBase.transform.FindChild ("Value/Dir/Dir4").gameObject.SetActive(false);
			valueBase.transform.FindChild ("Value/Num1/Num2").gameObject.SetActive(false);
			valueBase.transform.FindChild ("Value/Num2/Num2").gameObject.SetActive(false);
			valueBase.transform.FindChild ("Value/Num3/Num2").gameObject.SetActive(false);
			valueBase.transform.FindChild ("Value/Num4/Num2").gameObject.SetActive(false);
		}
		else if (mEnchentItem != null && mMaterialItem != null) {
			
			// Dir1 and every Num2 field are shown. Dir2 to Dir4 below follow whether the matching
			// option exists.
			valueBase.transform.FindChild ("Value/Dir/Dir1").gameObject.SetActive(true);
			valueBase.transform.FindChild ("Value/Num1/Num2").gameObject.SetActive(true);
			valueBase.transform.FindChild ("Value/Num2/Num2").gameObject.SetActive(true);
			valueBase.transform.FindChild ("Value/Num3/Num2").gameObject.SetActive(true);
			valueBase.transform.FindChild ("Value/Num4/Num2").gameObject.SetActive(true);
			
			int enchentadd = mEnchentItem.ItemLV;
			
			Item item = gamemanager.Instance.itemlist [mEnchentItem.code];
			
			if (item.attak != 0) {
				valueBase.transform.FindChild ("Value/Name/Val1").GetComponent<UILabel> ().text = BiLocalization.Get (100300);		
				valueBase.transform.FindChild ("Value/Num1/Num1").GetComponent<UILabel> ().text 
					= UIBehaviour.SetStatus(item.attak, mEnchentItem.ItemLV, false).ToString ();
			}
			else 
			{
				valueBase.transform.FindChild ("Value/Name/Val1").GetComponent<UILabel> ().text = BiLocalization.Get (100301);
				valueBase.transform.FindChild ("Value/Num1/Num1").GetComponent<UILabel> ().text 
					= UIBehaviour.SetStatus(item.defence, mEnchentItem.ItemLV, false).ToString ();
			}

			if (mEnchentItem.Option1 != 0)
			{
				valueBase.transform.FindChild ("Value/Dir/Dir2").gameObject.SetActive(true);

				ItemOption option = DataLoader.m_ItemOptionList.GetData(mEnchentItem.Option1);
				if (option.ValueTxt == "0")
				{
					
					valueBase.transform.FindChild ("Value/Num2/Num1").GetComponent<UILabel> ().text = UIBehaviour.SetStatus(option.JamValue1 * 0.01f, mEnchentItem.ItemLV, false).ToString();
				}
				else
				{
					valueBase.transform.FindChild ("Value/Num2/Num1").GetComponent<UILabel> ().text = UIBehaviour.SetStatus(option.JamValue1 * 0.01f, mEnchentItem.ItemLV, false).ToString() + option.ValueTxt;
				}
				
				valueBase.transform.FindChild ("Value/Name/Val2").GetComponent<UILabel> ().text = option.Name;
			}
			else
			{
				valueBase.transform.FindChild ("Value/Dir/Dir2").gameObject.SetActive(false);
				valueBase.transform.FindChild ("Value/Num2/Num1").GetComponent<UILabel> ().text = string.Empty;
				valueBase.transform.FindChild ("Value/Name/Val2").GetComponent<UILabel> ().text = string.Empty;
			}
			
			if (mEnchentItem.Option2 != 0)
			{
				valueBase.transform.FindChild ("Value/Dir/Dir3").gameObject.SetActive(true);

				ItemOption option = DataLoader.m_ItemOptionList.GetData(mEnchentItem.Option2);
				
				if (option.ValueTxt == "0")
				{
					
					valueBase.transform.FindChild ("Value/Num3/Num1").GetComponent<UILabel> ().text = UIBehaviour.SetStatus(option.JamValue1 * 0.01f, mEnchentItem.ItemLV, false).ToString();
				}
				else
				{
					
					valueBase.transform.FindChild ("Value/Num3/Num1").GetComponent<UILabel> ().text = UIBehaviour.SetStatus(option.JamValue1 * 0.01f, mEnchentItem.ItemLV, false).ToString() + option.ValueTxt;
				}
				
				valueBase.transform.FindChild ("Value/Name/Val3").GetComponent<UILabel> ().text = option.Name;
			}
			else
			{
				valueBase.transform.FindChild ("Value/Dir/Dir3").gameObject.SetActive(false);
				valueBase.transform.FindChild ("Value/Num3/Num1").GetComponent<UILabel> ().text = string.Empty;
				valueBase.transform.FindChild ("Value/Name/Val3").GetComponent<UILabel> ().text = string.Empty;
			}
			
			if (mEnchentItem.Option3 != 0)
			{
				valueBase.transform.FindChild ("Value/Dir/Dir4").gameObject.SetActive(true);

				ItemOption option = DataLoader.m_ItemOptionList.GetData(mEnchentItem.Option3);
				
				if (option.ValueTxt == "0")
				{
					
					valueBase.transform.FindChild ("Value/Num4/Num1").GetComponent<UILabel> ().text = UIBehaviour.SetStatus(option.JamValue1 * 0.01f, mEnchentItem.ItemLV, false).ToString();
				}
				else
				{
					
					valueBase.transform.FindChild ("Value/Num4/Num1").GetComponent<UILabel> ().text = UIBehaviour.SetStatus(option.JamValue1 * 0.01f, mEnchentItem.ItemLV, false).ToString() + option.ValueTxt;
				}
				
				valueBase.transform.FindChild ("Value/Name/Val4").GetComponent<UILabel> ().text = option.Name;
			}
			else
			{
				valueBase.transform.FindChild ("Value/Dir/Dir4").gameObject.SetActive(false);
				valueBase.transform.FindChild ("Value/Num4/Num1").GetComponent<UILabel> ().text = string.Empty;
				valueBase.transform.FindChild ("Value/Name/Val4").GetComponent<UILabel> ().text = string.Empty;
			}

			// A second pass fills the preview column, prefixed with +, using the same
			// attack-or-defence and option choices as the first pass.
			if (item.attak != 0)
			{
				valueBase.transform.FindChild ("Value/Name/Val1").GetComponent<UILabel> ().text = BiLocalization.Get (100300);		
				valueBase.transform.FindChild ("Value/Num1/Num2").GetComponent<UILabel> ().text 
					= "+" + UIBehaviour.SetStatus(item.attak, mEnchentItem.ItemLV, true).ToString ();
			}
			else 
			{
				valueBase.transform.FindChild ("Value/Name/Val1").GetComponent<UILabel> ().text = BiLocalization.Get (100301);
				valueBase.transform.FindChild ("Value/Num1/Num2").GetComponent<UILabel> ().text 
					="+" + UIBehaviour.SetStatus(item.defence, mEnchentItem.ItemLV, true).ToString ();
			}

			if (mEnchentItem.Option1 != 0)
			{
				ItemOption option = DataLoader.m_ItemOptionList.GetData(mEnchentItem.Option1);

				if (option.ValueTxt == "0")
				{

					valueBase.transform.FindChild ("Value/Num2/Num2").GetComponent<UILabel> ().text = "+" + UIBehaviour.SetStatus(option.JamValue1 * 0.01f, mEnchentItem.ItemLV, true).ToString();

				}
				else
				{
					valueBase.transform.FindChild ("Value/Num2/Num2").GetComponent<UILabel> ().text = "+" + UIBehaviour.SetStatus(option.JamValue1 * 0.01f, mEnchentItem.ItemLV, true).ToString() + option.ValueTxt;

				}
				
			}
			else
			{
				valueBase.transform.FindChild ("Value/Num2/Num2").GetComponent<UILabel> ().text = string.Empty;
			}
			
			if (mEnchentItem.Option2 != 0)
			{
				ItemOption option = DataLoader.m_ItemOptionList.GetData(mEnchentItem.Option2);
				
				if (option.ValueTxt == "0")
				{
					
					valueBase.transform.FindChild ("Value/Num3/Num2").GetComponent<UILabel> ().text = "+" + UIBehaviour.SetStatus(option.JamValue1 * 0.01f, mEnchentItem.ItemLV, true).ToString();
					
				}
				else
				{
					
					valueBase.transform.FindChild ("Value/Num3/Num2").GetComponent<UILabel> ().text = "+" + UIBehaviour.SetStatus(option.JamValue1 * 0.01f, mEnchentItem.ItemLV, true).ToString() + option.ValueTxt;
					
				}
				
			}
			else
			{
				valueBase.transform.FindChild ("Value/Num3/Num2").GetComponent<UILabel> ().text = string.Empty;
			}
			
			if (mEnchentItem.Option3 != 0)
			{
				ItemOption option = DataLoader.m_ItemOptionList.GetData(mEnchentItem.Option3);
				
				if (option.ValueTxt == "0")
				{
					
					valueBase.transform.FindChild ("Value/Num4/Num2").GetComponent<UILabel> ().text = "+" + UIBehaviour.SetStatus(option.JamValue1 * 0.01f, mEnchentItem.ItemLV, true).ToString();

				}
				else
				{
					
					valueBase.transform.FindChild ("Value/Num4/Num2").GetComponent<UILabel> ().text = "+" + UIBehaviour.SetStatus(option.JamValue1 * 0.01f, mEnchentItem.ItemLV, true).ToString() + option.ValueTxt;
					
				}
			}
			else
			{
				valueBase.transform.FindChild ("Value/Num4/Num2").GetComponent<UILabel> ().text = string.Empty;
			}

			transform.FindChild ("Itembox1/Btn_Str/Label_Number").gameObject.SetActive (true);
			
			
		}
		else
		{
			valueBase.transform.FindChild("Value").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Writes the success line. With no target it returns before the label is written, so the label
	/// keeps its previous text.
	/// </summary>
	void SuccessRate()
	{

		string successText = string.Empty;

		if(mEnchentItem == null)
		{
			successText = string.Empty;
			return;
		}

		// The accumulated bonus is stored in hundredths, so 1500 becomes 15 before it goes through
		// UIBehaviour.Celling.
		float accrueSuccess = (float)UIBehaviour.Celling(mEnchentItem.AccrueSuccessRate*0.01, 1);

		if (mEnchentItem != null && mMaterialItem != null)
		{
			Item itemInfo = gamemanager.Instance.itemlist[mEnchentItem.code];
			Item materialInfo = gamemanager.Instance.itemlist[mMaterialItem.code];


			// Gap table: 0 gives 100%, 1 gives 50%, 2 gives 25%, 3 gives 10%, 4 gives 1%, and 5 or
			// more gives 0%. A material of higher grade than the target shows 100%. Example: a
			// grade 4 target with a grade 2 material gives 25%.
			if(itemInfo.grade >= materialInfo.grade)
			{
				int gradeGap = itemInfo.grade - materialInfo.grade;

				switch(gradeGap)
				{
				case 0 :
					successText = "100%";
					break;
				case 1 :
					successText = "50%";
					break;
				case 2 :
					successText = "25%";
					break;
				case 3 :
					successText = "10%";
					break;
				case 4 :
					successText = "1%";
					break;
				default :
					successText = "0%";
					break;
				}
			}
			else
			{
				successText = "100%";
			}

			// A nonzero bonus is appended, so 100% with a bonus of 15 reads 100%(+15).
			if(accrueSuccess != 0)
			{
				successText += "(+" + accrueSuccess + ")";
			}
		}
		else if(mMaterialItem == null)
		{
			successText = string.Empty;
		}

		transform.FindChild ("Itembox1/Lab_Str/Suc2").GetComponent<UILabel>().text = BiLocalization.Get (100843) + " " + successText;
	}


	/// <summary>
	/// Plays the result effect for 1.53 seconds with input locked. It then either applies a local
	/// tutorial result or reloads the item cache from the server, and finally reports success or
	/// failure and updates achievements.
	/// </summary>
	IEnumerator EnchenEffect()
	{

		// Tutorial mode in any step forces the success effect and, after the wait, the success
		// popup.
		if(TutorialManager.Instance.bTutorialMode )
		{
			NetDataManager.Instance.isSuccess = true;
		}

		string effectName = NetDataManager.Instance.isSuccess ? "BG_common_UI_Inchant_ready_01":"BG_common_UI_Inchant_ready_02";
		
		Transform pivot = transform.FindChild ("EffectPanel/InChenEffectPos");
		
		GameObject effectProto = BiSingleton<EffectMgr>.Instance.GetEffect (effectName);

		if (effectProto != null)
		{
			GameObject ins = Instantiate(effectProto) as GameObject;
			ins.transform.parent = pivot;
			ins.transform.localPosition = Vector3.zero;
			ins.transform.localScale = Vector3.one;

			BiUtil.LayerChange (ins.transform, "UIEffect");
		}

		// The lock is set after the effect is spawned and cleared after the wait. OnClick,
		// OnSelectItem and IsCloseEnable read it.
		waitForEffect = true;
		yield return new WaitForSeconds(1.53f);
		waitForEffect = false;
		
		if(TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 6)
		{
			TutorialManager.Instance.SendFINISHED_thisState();
			// The body runs only for index 0 and then breaks, so only the first item under key 1
			// has its ItemLV set to 0.
			for(int i = 0; i < NetDataManager.Instance.item[1].items.Count; ++i)
			{
				if(i == 0)
				{
					InventoryItem temp = NetDataManager.Instance.item[1].items[i];
					temp.ItemLV = 0;
					break;
				}
			}
			
			DetachItemSlot (mMaterialSlot);
			mInven.Reset ();
			
			if (mEnchentItem != null) {
				if(mIsPartnerItem == false)
				{
					for (int i = 0; i < mInven.invetoryItem.Count; i++) {
						if (mInven.invetoryItem [i].id == mEnchentItem.id) {
							mEnchentItem = mInven.invetoryItem [i];
							// The tutorial result is applied locally by raising the target's level
							// by one.
							mEnchentItem.ItemLV+=1;
							mInven.Workequipitem = mEnchentItem;
							mInven.Reset ();
						}
					}
				}
			}
			
			mMaterialItem = null;
			
			if (mEnchentItem != null) {
				AttachItemSlot (mEnchentSlot, mEnchentItem);
			}
			
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get (100302), TutorialEnchentSuccess);
		}
		else
		{
			// Clearing the whole cache makes this type 1 request restart the two-step reload in
			// RequstItemList, which re-finds the target and drops the material.
			NetDataManager.Instance.item.Clear ();
			PacketInventoryItemListReq reqmsg = new PacketInventoryItemListReq ();
			reqmsg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			reqmsg.type = 1;
			Networker.Instance.mIOCPClient.send (reqmsg);			
		}

		// Waits one frame before reporting the result.
		yield return null;

		if(!(TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 6))
		{
			if (NetDataManager.Instance.isSuccess)
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get (100302), null);
				
				
				// Partner items are not re-found by the reload, so the level increase and bonus
				// reset are applied here and partner info is requested.
				if (mIsPartnerItem)
				{
					mEnchentItem.ItemLV += 1;
					mEnchentItem.AccrueSuccessRate = 0;
					
					NetDataManager.Instance.processPartnerInfoIDX = mPartnerIDX;
					
					PacketPartnerInfoReq reqMsg = new PacketPartnerInfoReq();
					reqMsg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
					reqMsg.PartnerIDX = mPartnerIDX;
					
					Networker.Instance.mIOCPClient.send(reqMsg);
				}

				AchieveInfo achieveInfo = AchivementManager.Instance.LoadAchieveData();
				
				achieveInfo.ItemEnchentSuccess = AchivementManager.Instance.CheckGroupComplete(EGroupKey.ItemEnchentSuccess, achieveInfo.ItemEnchentSuccess, 0);

				AchivementManager.Instance.SaveAchieveData(achieveInfo, true);
				
				NetDataManager.Instance.characterStatusID = NetDataManager.Instance.playCharacter.CharacterIDX;
				PacketCharacterStatusReq statuspac = new PacketCharacterStatusReq();
				statuspac.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
				Networker.Instance.mIOCPClient.send(statuspac);
			}
			else
			{
				// The shown gain is the new minus the old accumulated rate, both in hundredths.
				// ItemSuccessRate 1500 with AccrueSuccessRate 1000 displays 5.
				float addSuccessRate = (NetDataManager.Instance.ItemSuccessRate)*0.01f - ((mEnchentItem.AccrueSuccessRate)*0.01f);

				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get (100303) + addSuccessRate + BiLocalization.Get (100304), null);
				// The target keeps the server's new accumulated rate for the next SuccessRate
				// display.
				mEnchentItem.AccrueSuccessRate =  (NetDataManager.Instance.ItemSuccessRate);

				AchieveInfo achieveInfo = AchivementManager.Instance.LoadAchieveData();
				
				achieveInfo.ItemEnchentFail = AchivementManager.Instance.CheckGroupComplete(EGroupKey.ItemEnchentFail, achieveInfo.ItemEnchentFail, 0);
				
				AchivementManager.Instance.SaveAchieveData(achieveInfo, true);
			}
		}
			
		// Reprices using the possibly changed ItemLV.
		UpdateEnchentGold ();
	}

	/// <summary>
	/// OK callback of the tutorial success popup opened in EnchenEffect.
	/// </summary>
	public void TutorialEnchentSuccess(OkPopupUI.Button button) 
	{
		if (button == OkPopupUI.Button.OK)
		{
			if(TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 6)
			{
				TutorialManager.Instance.SendFINISHED_thisState();
			}
		}
	}

	/// <summary>
	/// A live event update refreshes the event icon and reprices the target. Every event still
	/// reaches the base class.
	/// </summary>
	public override void OnRecvEvent(string eventName, object param, object param2)
	{
		switch(eventName)
		{
		case "GAME_LiveEventInfo":
			LiveEventInfo();
			UpdateEnchentGold();
			break;
		}

		base.OnRecvEvent(eventName, param, param2);
	}

	/// <summary>
	/// Handles inventory list answers and enchant answers, then passes every packet to the base
	/// class.
	/// </summary>
	public override void OnRecivePacket(int packet)
	{
		if (PacketInventoryItemListAns.getid() == packet)
		{
			RequstItemList ();
		}
		else if (PacketItemInChantAns.getid() == packet)
		{
			if(mEnchentItem == null)
			{
				return;
			}

			// A nonzero EqPos on the target sets bChangeItemStatus.
			if (mEnchentItem.EqPos != 0)
			{
				NetDataManager.Instance.bChangeItemStatus = true;
			}

			// The coroutine spreads over several frames, while the achievement updates below run
			// immediately.
			StartCoroutine (EnchenEffect ());

			if (TutorialManager.Instance.bTutorialMode == false)
			{
				// 장비 강화시도 업적
				dayInfo dayLog = AchivementManager.Instance.LoadDayData();
				
				dayLog.EnhenceEquip = AchivementManager.Instance.CheckAchieveComplete(EGroupKey.EnhenceEquip, dayLog.EnhenceEquip, 0);

				AchivementManager.Instance.SaveDayData(dayLog, true);
				
				// 장비+50 강화업적
				weekInfo weekLog = AchivementManager.Instance.LoadWeekData();
				
				weekLog.ItemEnchent50 = AchivementManager.Instance.CheckAchieveComplete(EGroupKey.ItemEnchent50, weekLog.ItemEnchent50, 0);
				
				AchivementManager.Instance.SaveWeekData(weekLog, true);
			}
		}
		
		base.OnRecivePacket (packet);
	}
	
	/// <summary>
	/// Card1 clears the target, the material and the partner flag. Card2 clears only the material.
	/// Btn_Str starts validation. Every click that passes the lock also reaches base.OnClick.
	/// </summary>
	public override void OnClick (GameObject go)
	{
		if (waitForEffect)
			return;
		
		if (go.name == "Card1")	// 강화 장비 칸
		{
			mEnchentItem = null;
			mInven.Workequipitem = mEnchentItem;
			mInven.Reset ();
			DetachItemSlot (mEnchentSlot);
			
			mMaterialItem = null;
			DetachItemSlot (mMaterialSlot);

			mIsPartnerItem = false;
		}
		else if (go.name == "Card2") // 강화 재료 칸
		{

			
			mMaterialItem = null;
			DetachItemSlot (mMaterialSlot);
		}
		else if(go.name  == "Btn_Str") // 강화하기 버튼
		{
			if(TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 6)
			{
				TutorialManager.Instance.SendFINISHED_thisState();
			}
			EnchentItem ();
		}
		base.OnClick (go);
	}

	/// <summary>
	/// Hides the event icon when event data exists, and leaves it unchanged otherwise.
	/// </summary>
	void LiveEventInfo()
	{
		if(NetDataManager.Instance.EventChk != null)
		{
			EventList[] e_list = NetDataManager.Instance.EventChk.eventList;

			if(ServerEventEnchentIcon != null ) { ServerEventEnchentIcon.gameObject.SetActive(false); }

		
		}
	}
}
