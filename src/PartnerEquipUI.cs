/*
 * Runs a popup where the player picks a partner in one of two corps of four slots, sees its 3D
 * model, grade and experience, and manages its four equipment slots alongside a partner tab and an
 * item tab. Init wires the buttons and adds the inventory components. Open and each data answer go
 * through RequestPartner, and Reset runs only once both the partner list and the item inventory
 * are loaded. Slot clicks send server requests, and OnRecivePacket handles each answer by
 * redrawing the equipment slots, reloading the partner list or starting the next step of a grade
 * trade. Almost every method reads mSelectPartnerSlotIndex as its index into
 * NetDataManager.Instance.myTotalPartner.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using System.Collections;

/// <summary>
/// The GamePopupUI overrides (Init, Open, Reset, Close, OnClick, OnDrag, OnRecivePacket) are the
/// entry points. Everything else is reached from them or from popup button and close callbacks.
/// </summary>
internal class PartnerEquipUI : GamePopupUI
{
	[NonSerializedAttribute]public static E_PETCORPS ShowCorps = E_PETCORPS.None;

	private E_REQUEST mRequest;

	/// <summary>
	/// Equipment slot buttons that SetChildBtnList2 collects from Itembox1 under the name Equip.
	/// PartnerEQItemSet and OnButtonEventEnEquip address them by positions 0 to 3.
	/// </summary>
	private List<GameObject> mEQSlot;
	/// <summary>
	/// The four visible partner slot buttons. Both corps share them: ResetSlotInfo draws partner i
	/// of a corps into mPartnerSlot[i - index], where index is 0 or 4.
	/// </summary>
	private List<GameObject> mPartnerSlot;

	/// <summary>
	/// Partner last picked in the partner inventory. It is copied into mSelectPartner only when the
	/// user presses a button in the PartnerDetailUI that opened for it.
	/// </summary>
	private Net.PartnerInfo mTempPartner;
	/// <summary>
	/// Partner that PartnerEQ, PetShopTrade and the grade trade act on. Its IDX is sent in the
	/// equip and delete requests.
	/// </summary>
	private Net.PartnerInfo mSelectPartner;

	/// <summary>
	/// Maps the View1 and View2 tab buttons to the partner and item inventories. SetActionInventory
	/// walks it to show exactly one inventory and its CheckImage, and uses First() when no tab is
	/// given.
	/// </summary>
	private Dictionary<GameObject, BaseInventory> mInventory = new Dictionary<GameObject, BaseInventory>();
	/// <summary>
	/// Inventory item confirmed for equipping. When PacketPartnerItemEQAns arrives, its id is used
	/// to remove the item from the local inventory list.
	/// </summary>
	private Net.InventoryItem mSelectItem;
	/// <summary>
	/// Inventory item whose detail popup was opened last. OkCanclePartnerItemEquip promotes it to
	/// mSelectItem, and OnSelectEQItem re-inits the compare popup with it.
	/// </summary>
	private Net.InventoryItem mTempSelectItem;
	/// <summary>
	/// Copy of the partner's equipped item that is shown in the left detail popup.
	/// </summary>
	private Net.InventoryItem mEQItemUI;

	/// <summary>
	/// Both inventories are added as components at runtime by InitInventory, not placed in the
	/// scene.
	/// </summary>
	private PartnerInventory mPartnerInventory;
	private ItemInventory mItemInventory;
	// disable part for partner.
	private List<Item.Parts> mDisablePart = new List<Item.Parts>();

	/// <summary>
	/// Open PartnerDetailUI, or null. PacketPartnerEQListAns redraws the equipment slots only while
	/// this is null.
	/// </summary>
	PartnerDetailUI mPartnerUI = null;
	/// <summary>
	/// Left detail popup showing the partner's equipped item. itemUI is the right popup showing an
	/// inventory item. The onClose handlers close each popup together with its partner popup.
	/// </summary>
	ItemDetailUI equipUI = null;
	ItemDetailUI itemUI = null;

	/// <summary>
	/// Index into myTotalPartner, built as corps * 4 + slot: 0 to 3 for Corps1 and 4 to 7 for
	/// Corps2. The server position is this value plus one. For example, Corps2 slot 2 gives 6 and
	/// EQPosition 7.
	/// </summary>
	int mSelectPartnerSlotIndex = 0;
	Net.PartnerInfo mSelectEQPartner = null;

	/// <summary>
	/// Render-to-texture model of the selected partner. CreatePartnerOBJ creates it lazily,
	/// ResetModel deletes it and OnDrag rotates it.
	/// </summary>
	UIModel mUIModel;

	GameObject mPatnerModel = null;

	/// <summary>
	/// Grade sprite under ModelStatus. ResetLabel sets its sprite name, and ResetSlotInfo hides it
	/// when the selected slot is empty.
	/// </summary>
	UISprite mGrade;

	/// <summary>
	/// While true, OnClick ignores every click. It is set after an equip or unequip partner request
	/// is sent. Reset clears it, which happens once the reloaded partner list passes
	/// RequestPartner; the tutorial path of PartnerEQ also clears it.
	/// </summary>
	bool mRecivePacket = false;

	void SetOnGrade(bool _set)
	{
		mGrade.gameObject.SetActive(_set);
	}

	/// <summary>
	/// BtnSet must run before InitInventory, because it fills mDisablePart and mPartnerSlot.
	/// InitInventory copies mDisablePart into the item inventory, and the toggle loop below reads
	/// mPartnerSlot.
	/// </summary>
	public override void Init()
	{
		mGrade = transform.FindChild("Itembox1/ModelStatus/Grade").GetComponent<UISprite>();
		SetOnGrade(false);

		BtnSet();

		InitInventory();

		for (int i = 0; i < mPartnerSlot.Count; i++)
		{
			UIToggle toggle = mPartnerSlot[i].GetComponent<UIToggle>();
			toggle.value = false;
		}
		// i = 1 and i = 2 cover Corps1 and Corps2. Both toggles start off, with the grey label
		// gradient, before the saved corps is highlighted.
		for (int i = 1; i < 3; i++)
		{
			transform.FindChild("Itembox1/Corps/Corps" + i).GetComponent<UIToggle>().value = false;
			transform.FindChild("Itembox1/Corps/Corps" + i + "/Corps" + i + "/Label").GetComponent<UILabel>().gradientBottom = new Color(1.0f / 255.0f * 184.0f, 1.0f / 255.0f * 184.0f, 1.0f / 255.0f * 184.0f);

		}
		// The saved PartnerCorps value is 0 or 1 (OnClick writes only these) and maps to Corps1 or
		// Corps2. Disabling the chosen toggle's collider stops it from being clicked again while
		// it is active.
		int selectIndex = 1 + BiUtil.GetInt("PartnerCorps", 0);
		transform.FindChild("Itembox1/Corps/Corps" + selectIndex).GetComponent<UIToggle>().value = true;
		transform.FindChild("Itembox1/Corps/Corps" + selectIndex).GetComponent<Collider>().enabled = false;
		transform.FindChild("Itembox1/Corps/Corps" + selectIndex + "/Corps" + selectIndex + "/Label").GetComponent<UILabel>().gradientBottom = new Color(250.0f / 255.0f, 1.0f, 163.0f / 255.0f);

		// RepresentLabel is shown only for the first corps, and only when the TestManager flag is
		// on and the child exists.
		if(TestManager.Instance.m_RepresentPartner && transform.FindChild("Itembox1/RepresentLabel") != null)
		{
			GameObject representLabel = transform.FindChild("Itembox1/RepresentLabel").gameObject;

			if(BiUtil.GetInt("PartnerCorps") == 0)
			{
				representLabel.SetActive(true);
			}
			else
			{
				representLabel.SetActive(false);
			}
		}
     	 
		// Starts on the first slot of the saved corps: 0 for Corps1 or 4 for Corps2.
		mSelectPartnerSlotIndex = BiUtil.GetInt("PartnerCorps", 0) * 4;

		Debug.Log("Partner SELECT : " + mSelectPartnerSlotIndex);

		base.Init();
	}

	/// <summary>
	/// Fills every static label from localization ids. Both inventory boxes get the same message
	/// text.
	/// </summary>
	public override void OnTranslation()
	{
		if(transform.FindChild("Title/Label") != null)
		{
			transform.FindChild("Title/Label").GetComponent<UILabel>().text = BiLocalization.Get(100725); //파트너/장비
		}
		transform.FindChild("Asset/Dialbox/Label").GetComponent<UILabel>().text			= BiLocalization.Get(100889); //보유
		transform.FindChild("Asset/View/View1/Label").GetComponent<UILabel>().text			= BiLocalization.Get(100868); //파트너 (*인벤2번창)
		transform.FindChild("Asset/View/View2/Label").GetComponent<UILabel>().text			= BiLocalization.Get(100867); //장비

		transform.FindChild("Itembox1/Equip0/Lab_Bottom/Bot1").GetComponent<UILabel>().text = BiLocalization.Get(100358); //Lv:
		transform.FindChild("Itembox1/Equip1/Lab_Bottom/Bot1").GetComponent<UILabel>().text = BiLocalization.Get(100358); //Lv:
		transform.FindChild("Itembox1/Equip2/Lab_Bottom/Bot1").GetComponent<UILabel>().text = BiLocalization.Get(100358); //Lv:
		transform.FindChild("Itembox1/Equip3/Lab_Bottom/Bot1").GetComponent<UILabel>().text = BiLocalization.Get(100358); //Lv:

		transform.FindChild("Itembox1/Corps/Corps1/Corps1/Label").GetComponent<UILabel>().text	= BiLocalization.Get(100993); //메인 코어
		transform.FindChild("Itembox1/Corps/Corps2/Corps2/Label").GetComponent<UILabel>().text	= BiLocalization.Get(100992); //예비 코어
		transform.FindChild("Itembox1/ModelStatus/Btn_Detailinfo/Label").GetComponent<UILabel>().text	= BiLocalization.Get(100737); //상세정보

		transform.FindChild("Itembox1/RepresentLabel").GetComponent<UILabel>().text	= BiLocalization.Get(201294); //파트너 장비 메뉴 오픈 설명 

		transform.FindChild("Itembox2/P_MessageBox/Message").GetComponent<UILabel>().text = BiLocalization.Get(201120);
		transform.FindChild("Itembox3/P_MessageBox/Message").GetComponent<UILabel>().text = BiLocalization.Get(201120);
	}

	public override void Open()
	{
		// Cancels any grade-trade step still pending from an earlier open and empties its queue,
		// so reopening the popup sends no further partner deletions.
		StopCoroutine("WaitGradeTrade");
		bGradeTrade = false;
		gt_idList.Clear();
		
		// Tutorial mode draws at once from local data. Otherwise Reset waits until RequestPartner
		// finds both the partner list and the inventory; if either is missing, its answer reaches
		// OnRecivePacket, which calls Reset later.
		if (TutorialManager.Instance.bTutorialMode)
		{
			Reset();
		}
		else
		{
			if (RequestPartner() == true)
			{
				Reset();
			}
		}
		
		base.Open();
	}

	void BtnSet()
	{
		Transform Asset = transform.FindChild("Asset");
		SetChildBtn(Asset.gameObject);
		UIEventListenerSM.Get(transform.FindChild("Asset/View/View1").gameObject).onClick = OnClick;
		UIEventListenerSM.Get(transform.FindChild("Asset/View/View2").gameObject).onClick = OnClick;

		Transform GemButton = transform.FindChild("Asset/Gem/GemButton");
		Transform GoldButton = transform.FindChild("Asset/Gold/GoldButton");

		UIEventListenerSM.Get(GemButton.gameObject).onClick = OnClick;
		UIEventListenerSM.Get(GoldButton.gameObject).onClick = OnClick;

		// EQ LIST
		Transform Itembox1 = transform.FindChild("Itembox1");
		// Both lists are taken from Itembox1, one from the children named with the Equip prefix
		// and one from those named with the Model prefix.
		mEQSlot = SetChildBtnList2(Itembox1.gameObject, "Equip");

		Transform Itembox2 = transform.FindChild("Itembox1");
		mPartnerSlot = SetChildBtnList2(Itembox2.gameObject, "Model");
		
		Transform detailInfoBtn = transform.FindChild("Itembox1/ModelStatus/Btn_Detailinfo");

		UIEventListenerSM.Get(detailInfoBtn.gameObject).onClick += OnClick;

		// These variable names do not decide anything: OnClick switches on the GameObject name
		// (Corps1 or Corps2).
		Transform subCorps = transform.FindChild("Itembox1/Corps/Corps1");
		Transform mainCorps = transform.FindChild("Itembox1/Corps/Corps2");
		UIEventListenerSM.Get(subCorps.gameObject).onClick += OnClick;
		UIEventListenerSM.Get(mainCorps.gameObject).onClick += OnClick;

		// Parts a partner may not equip. InitInventory hands this list to the item inventory as
		// its filter. SelectPartnerSlot adds or removes LEFTHANDWEAPON separately, based on the
		// partner's job.
		mDisablePart.Add(Item.Parts.ARM);
		mDisablePart.Add(Item.Parts.HEAD);
		mDisablePart.Add(Item.Parts.LEG);
		mDisablePart.Add(Item.Parts.LOWER);
		mDisablePart.Add(Item.Parts.SHOULDER);
		mDisablePart.Add(Item.Parts.TOTALPARTS);

		// Dragging the Model texture rotates the 3D partner through OnDrag.
		UIEventListenerSM.Get(transform.FindChild("Itembox1/Model").gameObject).onDrag += OnDrag;
	}

	public override void OnDrag(GameObject go, Vector2 delta)
	{
		switch (go.name)
		{
			case "Model":
				{
					if (mUIModel != null)
					{
						// The horizontal drag delta is negated before it is passed to Rotate.
						// Drags happen only while a model exists.
						mUIModel.Rotate(-delta.x);
					}
				}
				break;
		}
		base.OnDrag(go, delta);
	}

	/// <summary>
	/// Adds the inventory components and registers both tabs. A second call would add duplicate
	/// components, and Dictionary.Add would throw on the already-present tab keys.
	/// </summary>
	void InitInventory()
	{
		Transform Itembox2 = transform.FindChild("Itembox2");
		mPartnerInventory = Itembox2.gameObject.AddComponent<PartnerInventory>();

		mPartnerInventory.onSelectedItem += OnSelectPartnerInfo;

		Transform Itembox3 = transform.FindChild("Itembox3");
		mItemInventory = Itembox3.gameObject.AddComponent<ItemInventory>();
		mItemInventory.AddItemType(E_INVEN_REG_TYPE.Inven);
		mItemInventory.onSelectedItem += OnSelectInvenItem;

		for (int i = 0; i < mDisablePart.Count; i++)
		{
			mItemInventory.AddDisablePart(mDisablePart[i]);
		}
		
		Transform viewBtn = transform.FindChild("Asset/View");
		mInventory.Add(viewBtn.FindChild("View1").gameObject, mPartnerInventory);
		mInventory.Add(viewBtn.FindChild("View2").gameObject, mItemInventory);
	}

	void SelectEQSlot(int index)
	{
	}

	/// <summary>
	/// Deletes the current model and clears the field, so the next CreatePartnerOBJ builds a new
	/// one.
	/// </summary>
	void ResetModel()
	{
		UIModel.Delete(mUIModel);
		mUIModel = null;
	}

	/// <summary>
	/// Takes an index from 0 to 7. For an occupied slot it requests that partner's equipment list,
	/// and the answer redraws the slots through PartnerEQItemSet. For an empty slot it clears the
	/// model and the slots at once. It then highlights the visible slot, redraws the corps, and
	/// sets the item inventory's job and level filter.
	/// </summary>
	void SelectPartnerSlot(int index)
	{
		if (NetDataManager.Instance.myTotalPartner[index] != null)
		{
			Net.PacketPartnerEQListReq reqMsg = new Net.PacketPartnerEQListReq();
			reqMsg.PartnerIDX = NetDataManager.Instance.myTotalPartner[index].IDX;
			Networker.Instance.mIOCPClient.send(reqMsg);
		}
		else
		{
			SelectEQSlot(-1);
			ResetModel();
			PartnerEQItemSet();
		}
		

		// Converts to a visible slot: index 6 highlights slot 2. Indexes 0 to 3 are used as they
		// are.
		if (index > 3)
		{
			PartnerSlotSelect(index - 4);
		}
		else
		{
			PartnerSlotSelect(index);
		}

		// The corps is chosen from whichever Corps toggle is on. If neither is on, the slot info
		// is not redrawn.
		if (transform.FindChild("Itembox1/Corps/Corps1").GetComponent<UIToggle>().value)
		{
			ResetSlotInfo(E_PETCORPS.EP_CORPS1);
		}
		else if (transform.FindChild("Itembox1/Corps/Corps2").GetComponent<UIToggle>().value)
		{
			ResetSlotInfo(E_PETCORPS.EP_CORPS2);
		}

		// With no partner the job stays -1 and the level stays 0. A partner whose pet data is
		// missing falls back to job 1.
		int job = -1;
		int selectCullingLev = 0;
		if (mSelectPartnerSlotIndex != -1 && NetDataManager.Instance.myTotalPartner[mSelectPartnerSlotIndex] != null)
		{
			PetData petData = DataLoader.m_PetDataList.GetData(NetDataManager.Instance.myTotalPartner[mSelectPartnerSlotIndex].Code);
			if (petData != null)
			{
				job = petData.Style;
			}
			else
			{
				job = 1;
			}
			selectCullingLev = NetDataManager.Instance.myTotalPartner[mSelectPartnerSlotIndex].AbilityLV;
		}
		mItemInventory.job = job;
		mItemInventory.cullingLV = selectCullingLev;
		// Job 1 hides left-hand weapons from the inventory. Any other job, including -1, shows
		// them again. For example, a pet with Style 2 has LEFTHANDWEAPON removed from the filter.
		if (job == 1)
		{
			mItemInventory.AddDisablePart(Item.Parts.LEFTHANDWEAPON);
		}
		else
		{
			mItemInventory.RemoveDisablePart(Item.Parts.LEFTHANDWEAPON);
		}
		// Reset comes after the job, level and part filters are set, so the list is rebuilt with
		// them.
		mItemInventory.Reset();
	}

	/// <summary>
	/// Turns on only the toggle at selectIdx. -1 changes nothing, and any other out-of-range value
	/// turns all four off.
	/// </summary>
	void PartnerSlotSelect(int selectIdx)
	{
		if (selectIdx == -1)
		{
			return;
		}

		for (int i = 0; i < mPartnerSlot.Count; i++)
		{
			UIToggle toggle = mPartnerSlot[i].GetComponent<UIToggle>();
			if (i == selectIdx)
			{
				toggle.value = true;
			}
			else
			{
				toggle.value = false;
			}
		}
	}

	/// <summary>
	/// Shows the inventory of the given tab button and hides the other. null picks the first
	/// dictionary entry. The shown inventory is reset so its list is rebuilt.
	/// </summary>
	void SetActionInventory(GameObject go)
	{
		if (go == null)
		{
			go = mInventory.First().Key;
		}

		foreach (KeyValuePair<GameObject, BaseInventory> inven in mInventory)
		{
			GameObject checkImage = inven.Key.transform.FindChild("CheckImage").gameObject;
			if (inven.Key == go)
			{
				inven.Value.gameObject.SetActive(true);
				inven.Value.Reset();
				checkImage.SetActive(true);
			}
			else
			{
				inven.Value.gameObject.SetActive(false);
				checkImage.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Opens the partner detail popup with two buttons, both routed to EquipAttach, which tells
	/// them apart by label text. The third button slot is left null. In tutorial step 4, opening it
	/// also advances the tutorial.
	/// </summary>
	void OnSelectPartnerInfo(Net.PartnerInfo partnerInfo)
	{
		mTempPartner = partnerInfo;
		mPartnerUI = BiSingleton<UIMgr>.Instance.OpenPopupPopup("PartnerDetailUI") as PartnerDetailUI;
		mPartnerUI.InitItem(partnerInfo, new PartnerDetailUI.ButtonInfo[]
																{
																		new PartnerDetailUI.ButtonInfo(BiLocalization.Get(100217), EquipAttach), //장착
																		new PartnerDetailUI.ButtonInfo(BiLocalization.Get(100222), EquipAttach), //거래 
																		null,
																}, string.Empty);
		mPartnerUI.onClose += OnPartnerUIClose;

		if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 4)//튜토리얼모드일때
            TutorialManager.Instance.SendFINISHED_thisState();
	}

	void OnPartnerUIClose()
	{
		mPartnerUI = null;
	}

	/// <summary>
	/// Matches the pressed label against the same localized strings given to InitItem, so those
	/// strings must stay identical on both sides.
	/// </summary>
	void EquipAttach(string buttonName)
	{
		if (buttonName == BiLocalization.Get(100217)) //장착
		{
			if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 4)
			{
				mPartnerUI = null;
				mSelectPartner = mTempPartner;
				PartnerEQ();	//튜토리얼에서는 장착에 대한 서버쪽 처리를 하지 않는다.
			}
			else
			{
				mPartnerUI = null;
                // A nonzero EQPosition means this partner already sits in a slot, so equipping is
                // refused.
                if (mTempPartner.EQPosition != 0)
				{
					BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100216), null); //이미 착용중인 파트너입니다.
				}
				else
				{
					// Refuses if any placed partner with the same code, or the same pet by
					// IsSamePet, holds a position other than the target. For example, with target
					// slot 2 (position 3), a match at position 5 blocks the equip, while a match
					// at position 3 is the one being replaced and is allowed.
					for (int i = 0; i < NetDataManager.Instance.myTotalPartner.Length; i++)
					{
						if (NetDataManager.Instance.myTotalPartner[i] == null)
						{
							continue;
						}

						if (NetDataManager.Instance.myTotalPartner[i].Code == mTempPartner.Code
							&& NetDataManager.Instance.myTotalPartner[i].EQPosition != (mSelectPartnerSlotIndex + 1))
						{
							BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100216), null); //이미 착용중인 파트너입니다.
							return;
						}
						else if (DataLoader.m_PetDataList.IsSamePet(NetDataManager.Instance.myTotalPartner[i].Code, mTempPartner.Code)
							&& NetDataManager.Instance.myTotalPartner[i].EQPosition != (mSelectPartnerSlotIndex + 1))
						{
							BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100216), null);
							return;
						}
					}

					mSelectPartner = mTempPartner;
					PartnerEQ();
				}
			}
		}
		else if (buttonName == BiLocalization.Get(100222))  //거래
		{
			mSelectPartner = mTempPartner;
			PetShopTrade();
		}
	}

	/// <summary>
	/// In tutorial step 4 nothing is sent: the slots are redrawn locally and the tutorial advances.
	/// Otherwise the equip request goes out with position slot + 1 and the partner's IDX, and
	/// clicks stay blocked until the reloaded list triggers Reset.
	/// </summary>
	void PartnerEQ()
	{
		if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 4)
		{
			mRecivePacket = false;
			ResetModel();
			PartnerEQItemSet();
			mItemInventory.Reset();

			TutorialManager.Instance.SendFINISHED_thisState();
		}
		else
		{
			Net.PacketPartnerEquipReq reqMsg = new Net.PacketPartnerEquipReq();
			reqMsg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			reqMsg.EQPosition = (byte)(mSelectPartnerSlotIndex + 1);
			reqMsg.EquipPartnerCode = mSelectPartner.IDX;

			Networker.Instance.mIOCPClient.send(reqMsg);

			Debug.Log("Partner EQUIP : " + reqMsg.EQPosition);

			mRecivePacket = true;
		}
	}

	/// <summary>
	/// Closes whichever detail popups are open and forgets both. Called before the enchant and work
	/// screens open.
	/// </summary>
	void CloseDetailUI()
	{
		if (itemUI != null)
			BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(itemUI);
		
		if (equipUI != null)
			BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(equipUI);

		
		equipUI = null;
		itemUI = null;
	}

	/// <summary>
	/// When the right popup closes, its left partner closes too. Both fields are cleared first, so
	/// if closing the left popup fires OnCloseEqItemDetailUI, that handler finds itemUI null and
	/// does not try to close the right one again.
	/// </summary>
	void OnCloseInvenItemDetailUI()
	{
		UIContainer equipUIContainer = equipUI;
		itemUI = null;
		equipUI = null;

		if (equipUIContainer != null)
		{
			BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(equipUIContainer);
		}
	}

	/// <summary>
	/// Mirror of OnCloseInvenItemDetailUI for the left popup: clear both fields, then close the
	/// right popup if one was open.
	/// </summary>
	void OnCloseEqItemDetailUI()
	{
		UIContainer itemUIContainer = itemUI;
		itemUI = null;
		equipUI = null;

		if (itemUIContainer != null)
			BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(itemUIContainer);
	}

	/// <summary>
	/// index is an equipment slot from 0 to 3. For each entry in partnerItemList whose part fits
	/// that slot, it copies the entry into an InventoryItem and opens it in the left popup. If an
	/// inventory item is open on the right, that popup is switched to compare mode against it.
	/// Returns at once when the selected slot has no partner.
	/// </summary>
	void OnSelectEQItem(int index)
	{
		int selectPartnerIndex = mSelectPartnerSlotIndex;

		if (NetDataManager.Instance.myTotalPartner[selectPartnerIndex] == null)
		{
			return;
		}

		for (int i = 0; i < NetDataManager.Instance.partnerItemList.Count; i++)
		{
			int partType = 0;

			int slotPart = 0;
			int slotPartAlt = 0;

			// Slot 1 accepts both hand weapons, and the other slots accept one part each. An index
			// outside 0 to 3 leaves both values at 0, so only entries of part value 0 match.
			switch (index)
			{
				case 0: 
					{
						slotPart = (int)Item.Parts.UPPER;
						slotPartAlt = (int)Item.Parts.UPPER;
					}
					break;
				case 1:
					{
						slotPart = (int)Item.Parts.LEFTHANDWEAPON;
						slotPartAlt = (int)Item.Parts.RIGHTHANDWEAPON;
					}
					break;
				case 2:
					{
						slotPart = (int)Item.Parts.NECK;
						slotPartAlt = (int)Item.Parts.NECK;
					}
					break;
				case 3:
					{
						slotPart = (int)Item.Parts.RING;
						slotPartAlt = (int)Item.Parts.RING;
					}
					break;
			}

			
			if (NetDataManager.Instance.partnerItemList[i] != null)
			{
				Item eqItem = gamemanager.Instance.itemlist[NetDataManager.Instance.partnerItemList[i].code];

				partType = (int)eqItem.partstype;

				if (partType == slotPart || partType == slotPartAlt)
				{
					// The partner item's InSock1 to InSock4 go into Option1 to Option4, and the
					// Socket fields are copied as they are, so ItemDetailUI can show a partner
					// item like an inventory item.
					Net.InventoryItem partnerEqItem = new Net.InventoryItem();
					partnerEqItem.AccrueSuccessRate = NetDataManager.Instance.partnerItemList[i].AccrueSuccessRate;
					partnerEqItem.id = NetDataManager.Instance.partnerItemList[i].id;
					partnerEqItem.code = NetDataManager.Instance.partnerItemList[i].code;
					partnerEqItem.ItemLV = NetDataManager.Instance.partnerItemList[i].ItemLV;
					partnerEqItem.Option1 = NetDataManager.Instance.partnerItemList[i].InSock1;
					partnerEqItem.Option2 = NetDataManager.Instance.partnerItemList[i].InSock2;
					partnerEqItem.Option3 = NetDataManager.Instance.partnerItemList[i].InSock3;
					partnerEqItem.Option4 = NetDataManager.Instance.partnerItemList[i].InSock4;
					partnerEqItem.Socket1 = NetDataManager.Instance.partnerItemList[i].Socket1;
					partnerEqItem.Socket2 = NetDataManager.Instance.partnerItemList[i].Socket2;
					partnerEqItem.Socket3 = NetDataManager.Instance.partnerItemList[i].Socket3;

					Transform detailPanel = transform.FindChild("PopupPanel/Left");
					mEQItemUI = partnerEqItem;
					// A popup is opened for each entry in partnerItemList that matches the slot.
					equipUI = BiSingleton<UIMgr>.Instance.OpenPopupPopup("ItemDetailUI", detailPanel.position) as ItemDetailUI;

					
					// The right popup is re-initialised from mTempSelectItem, which
					// OnSelectInvenItem set when it opened that popup, now with the equipped item
					// as comparison.
					if (itemUI != null)
					{
						itemUI.mIsCompare = true;
						itemUI.mCompareInvenItem = partnerEqItem;

						BiUtil.LayerChange(itemUI.transform, "UIPopupPopup");
						Item item = gamemanager.Instance.itemlist[mTempSelectItem.code];
						
						if (selectPartnerIndex != -1 && NetDataManager.Instance.myTotalPartner[selectPartnerIndex] != null)
						{
							equipUI.mCullLev = NetDataManager.Instance.myTotalPartner[selectPartnerIndex].AbilityLV;

							PetData petData = DataLoader.m_PetDataList.GetData(NetDataManager.Instance.myTotalPartner[selectPartnerIndex].Code);

							// The equip button appears only when the item's part is not disabled
							// and its owner job equals the pet's Style. Items whose owner job is
							// IS_JOB_JOB_10 get the button even when this check fails.
							if (mItemInventory.IsDisablePart(item.partstype) || (int)item.ownerjob != petData.Style)
							{
								if (item.ownerjob != gamemanager.Job_Type.IS_JOB_JOB_10)
								{
									itemUI.InitItem(mTempSelectItem, null, string.Empty);
								}
								else
								{
									itemUI.InitItem(mTempSelectItem, new ItemDetailUI.ButtonInfo[]
														{
																new ItemDetailUI.ButtonInfo(BiLocalization.Get(100309), SetItemEq),
														}
								);
								}
							}
							else
							{
								itemUI.InitItem(mTempSelectItem, new ItemDetailUI.ButtonInfo[]
														{
																new ItemDetailUI.ButtonInfo(BiLocalization.Get(100309), SetItemEq),
																}
								);
							}
						}
						else
						{
							itemUI.InitItem(mTempSelectItem, null, string.Empty);
						}
						
					}

					if (equipUI != null)
					{
						equipUI.mIsEquip = true;
						BiUtil.LayerChange(equipUI.transform, "UIPopupPopup");

						// When all three Socket fields equal -2, ring and neck items get no
						// buttons and other parts get only the 100374 button. Otherwise ring and
						// neck items get only the 100384 button and other parts get both.
						// OnClickEQItemButton handles either button.
						if (partnerEqItem.Socket1 == -2 && partnerEqItem.Socket2 == -2 && partnerEqItem.Socket3 == -2)
						{
							if (eqItem.partstype == Item.Parts.RING || eqItem.partstype == Item.Parts.NECK)
							{
								equipUI.InitItem(partnerEqItem, null, string.Empty);
							}
							else
							{
								equipUI.InitItem(partnerEqItem, new ItemDetailUI.ButtonInfo[]{
																								new ItemDetailUI.ButtonInfo(BiLocalization.Get(100374), OnClickEQItemButton)
																						}
									, string.Empty);
							}
						}
						else
						{
							if (eqItem.partstype == Item.Parts.RING || eqItem.partstype == Item.Parts.NECK)
							{
								equipUI.InitItem(partnerEqItem, new ItemDetailUI.ButtonInfo[]{
																								new ItemDetailUI.ButtonInfo(BiLocalization.Get(100384), OnClickEQItemButton)
																						}
									, string.Empty);
							}
							else
							{
								equipUI.InitItem(partnerEqItem, new ItemDetailUI.ButtonInfo[]{
																								new ItemDetailUI.ButtonInfo(BiLocalization.Get(100374), OnClickEQItemButton),
																								new ItemDetailUI.ButtonInfo(BiLocalization.Get(100384), OnClickEQItemButton)
																						}
									, string.Empty);
							}
						}

						equipUI.onClose += OnCloseEqItemDetailUI;
					}
				}
				
			}
		}
	}

	/// <summary>
	/// Opens the enchant screen in partner mode for the selected slot's partner. The slot must hold
	/// a partner, because its IDX is read without a null check. Both detail popups are then closed.
	/// </summary>
	public void RequestEnchentItem(Net.InventoryItem item)
	{
		EnchentEquipUI enchentUI = BiSingleton<UIMgr>.Instance.OpenPopUp("EnchentEquipUI", true) as EnchentEquipUI;
		enchentUI.enchentItem = item;
		enchentUI.isPartner = true;

		int selectPartnerIndex = mSelectPartnerSlotIndex;
		enchentUI.partnerIdx = NetDataManager.Instance.myTotalPartner[selectPartnerIndex].IDX;

		CloseDetailUI();
	}

	/// <summary>
	/// Same pattern as RequestEnchentItem, but for the work screen: partner mode, the partner IDX
	/// from the current slot, and the item to work on.
	/// </summary>
	void RequestWorkItem(Net.InventoryItem item)
	{
		WorkEquipUI workUI = BiSingleton<UIMgr>.Instance.OpenPopUp("WorkEquipUI", true) as WorkEquipUI;
		workUI.isPartner = true;

		int selectPartnerIndex = mSelectPartnerSlotIndex;
		workUI.partnerIdx = NetDataManager.Instance.myTotalPartner[selectPartnerIndex].IDX;
		
		workUI.selectItem = item;
		CloseDetailUI();
	}

	/// <summary>
	/// The two checks are independent ifs compared against localized labels, so each label string
	/// must match exactly what was given to InitItem.
	/// </summary>
	void OnClickEQItemButton(string buttonName, Net.InventoryItem invenItem)
	{
		if (buttonName == BiLocalization.Get(100374))		// 강화
		{
			RequestEnchentItem(invenItem);
		}
		if (buttonName == BiLocalization.Get(100384))	// 가공
		{
			RequestWorkItem(invenItem);
		}
	}

	/// <summary>
	/// Opens the right popup for an inventory item, with an equip button only if the selected
	/// partner may wear it. If the partner already wears an item of the same part, OnSelectEQItem
	/// opens it on the left and re-inits this popup in compare mode.
	/// </summary>
	void OnSelectInvenItem(Net.InventoryItem invenItem)
	{
		Transform detailUITransform = transform.FindChild("PopupPanel/Right");
		mTempSelectItem = invenItem;

		itemUI = BiSingleton<UIMgr>.Instance.OpenPopupPopup("ItemDetailUI", detailUITransform.position) as ItemDetailUI;

		if (itemUI != null)
		{
			BiUtil.LayerChange(itemUI.transform, "UIPopupPopup");
		}

		if (equipUI != null)
		{
			BiUtil.LayerChange(equipUI.transform, "UIPopupPopup");
		}

		Item item = gamemanager.Instance.itemlist[invenItem.code];
		// With no partner in the selected slot, the item is shown with no buttons at all.
		if (mSelectPartnerSlotIndex != -1 && NetDataManager.Instance.myTotalPartner[mSelectPartnerSlotIndex] != null)
		{
			itemUI.mCullLev = NetDataManager.Instance.myTotalPartner[mSelectPartnerSlotIndex].AbilityLV;

			PetData petData = DataLoader.m_PetDataList.GetData(NetDataManager.Instance.myTotalPartner[mSelectPartnerSlotIndex].Code);

			// Same rule as in OnSelectEQItem: a disabled part or a job mismatch removes the equip
			// button, except for owner job IS_JOB_JOB_10.
			if (mItemInventory.IsDisablePart(item.partstype) || (int)item.ownerjob != petData.Style)
			{
				Debug.Log(
					mItemInventory.IsDisablePart(item.partstype) + " || " + !((int)item.ownerjob == petData.Style));

				if (item.ownerjob != gamemanager.Job_Type.IS_JOB_JOB_10)
				{
					itemUI.InitItem(invenItem, null, string.Empty);
				}
				else
				{
					itemUI.InitItem(invenItem, new ItemDetailUI.ButtonInfo[]
														{
															new ItemDetailUI.ButtonInfo(BiLocalization.Get(100309), SetItemEq),
														}
						);
				}
			}
			else
			{
				itemUI.InitItem(invenItem, new ItemDetailUI.ButtonInfo[]
														{
																new ItemDetailUI.ButtonInfo(BiLocalization.Get(100309), SetItemEq),
																}
					);
			}
		}
		else
		{
			itemUI.InitItem(invenItem, null, string.Empty);
		}
		itemUI.onClose += OnCloseInvenItemDetailUI;

		// Only an equipped item of exactly the same part triggers the comparison. The break stops
		// after the first match, so at most one left popup is opened from here.
		for (int i = 0; i < NetDataManager.Instance.partnerItemList.Count; i++)
		{
			Item eqItem = gamemanager.Instance.itemlist[NetDataManager.Instance.partnerItemList[i].code];
			if (eqItem.partstype == item.partstype)
			{
				int index = 0;

				// Turns the part into the slot index OnSelectEQItem expects. Either hand maps to
				// 1, and any unlisted part falls back to 0.
				switch (eqItem.partstype)
				{
					case Item.Parts.UPPER: index = 0; break;
					case Item.Parts.LEFTHANDWEAPON:
					case Item.Parts.RIGHTHANDWEAPON: index = 1; break;
					case Item.Parts.NECK: index = 2; break;
					case Item.Parts.RING: index = 3; break;
				}
				OnSelectEQItem(index);

				break;
			}
		}
	}

	/// <summary>
	/// Checks grade limits before the confirm dialog. A pet of grade 4 or less cannot take items
	/// above grade 4, and a pet of grade 5 or less cannot take items above grade 5. For example,
	/// pet 4 with item 5 hits the first message, and pet 5 with item 6 hits the second. If either
	/// data lookup fails, both checks are skipped.
	/// </summary>
	private void SetItemEq(string buttonName, Net.InventoryItem invenItem)
	{
		int selectPartnerIndex = mSelectPartnerSlotIndex;
        PetData petData = DataLoader.m_PetDataList.GetData(NetDataManager.Instance.myTotalPartner[selectPartnerIndex].Code);
        Item itemData = null;
        gamemanager.Instance.itemlist.TryGetValue(invenItem.code, out itemData);
        if ((petData != null) && (itemData != null))
        {
            if ((petData.Grade <= 4) && (itemData.grade > 4))
            {
                BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201124), null);
                return;
            }
            if ((petData.Grade <= 5) && (itemData.grade > 5))
            {
                BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201125), null);
                return;
            }
        }

		BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100385), OkCanclePartnerItemEquip);
	}

	/// <summary>
	/// Only OK continues: the item last shown on the right becomes mSelectItem and the move is
	/// requested. Cancel leaves all state unchanged.
	/// </summary>
	private void OkCanclePartnerItemEquip(OkPopupUI.Button button)
	{
		if (button == OkPopupUI.Button.OK)
		{
			mSelectItem = mTempSelectItem;
			RequsetItemMove();
		}
	}

	/// <summary>
	/// Refuses when the partner's AbilityLV is below the item's limitlevel. Otherwise it sends the
	/// partner, the item id and a part byte. For a non-equipment item the part byte keeps its
	/// starting value, maxInvenCount.
	/// </summary>
	void RequsetItemMove()
	{
		Item selectItem = gamemanager.Instance.itemlist[mSelectItem.code];

		if (NetDataManager.Instance.myTotalPartner[mSelectPartnerSlotIndex].AbilityLV < selectItem.limitlevel)
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100100), null);
			return;
		}

		int ownerJob = 0;
		byte parts = maxInvenCount;
		switch (selectItem.type)
		{
			case Item.ItemType.Equi:
				{
					parts = (byte)selectItem.partstype;
					ownerJob = (int)selectItem.ownerjob;
				}
				break;
		}
		// A part value of 6 is sent as 7, so both of these values reach the server as the same
		// part.
		if (parts == 6)
			parts = 7;

		Net.PacketPartnerItemEQReq reqMsg = new Net.PacketPartnerItemEQReq();
		reqMsg.PartnerIDX = NetDataManager.Instance.myTotalPartner[mSelectPartnerSlotIndex].IDX;
		reqMsg.Eqpart = parts;
		reqMsg.EQItemIDX = mSelectItem.id;

		Networker.Instance.mIOCPClient.send(reqMsg);
	}

	#region UI_Manage

	/// <summary>
	/// Deletes the render model before the base close.
	/// </summary>
	public override void Close()
	{
		ResetModel();
		base.Close();
	}

	/// <summary>
	/// Unblocks clicks, opens the first inventory tab and re-selects the current slot. That
	/// selection requests the equipment list and redraws the slots, the model and the filters.
	/// </summary>
	public override void Reset()
	{
		mRecivePacket = false;
		SetActionInventory(null);

		SelectPartnerSlot(mSelectPartnerSlotIndex);
	}

	public enum E_REQUEST
	{
		ET_PARTNER,
		ET_ITEM,		
	}

	/// <summary>
	/// Redraws the four visible slots for one corps in two passes. The first pass writes the name,
	/// grade sprite, level tag and icon. If the selected slot holds a partner, the second pass
	/// copies the corps's partners into myEQPartner and redraws the icons and level tags. Finally
	/// it builds the model and fires GAME_ResetPartnerList.
	/// </summary>
	public void ResetSlotInfo(E_PETCORPS corps)
	{
		GameObject model = transform.FindChild("Itembox1/ModelStatus").gameObject;

		// Any value other than EP_CORPS1 uses the second range, 4 to 7.
		int index = 0;
		if(corps == E_PETCORPS.EP_CORPS1)
		{
			index = 0;
		}
		else
		{
			index = 4;
		}

		int repeatIndex = index + 4;
		for (int i = index; i < repeatIndex; i++)
		{
			GameObject model1 = mPartnerSlot[i - index];
			UITexture icon = model1.transform.FindChild("Texture").GetComponent<UITexture>();
			UILabel level = model1.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>();
			model1.transform.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = string.Empty;
			model1.transform.FindChild("Grade").GetComponent<UISprite>().gameObject.SetActive(false);
			icon.mainTexture = LoadTexture("Icon/NoneIcon");
			level.text = string.Empty;

			// A slot past the end of myTotalPartner stays blank, with no icon, name or level.
			if (NetDataManager.Instance.myTotalPartner.Length <= i)
			{
				continue;
			}

			if (NetDataManager.Instance.myTotalPartner[i] == null)
			{
				continue;
			}

			PetData petData = DataLoader.m_PetDataList.GetData(NetDataManager.Instance.myTotalPartner[i].Code);
			Net.PartnerInfo infoData = NetDataManager.Instance.myTotalPartner[i];
			if (petData == null)
			{
				continue;
			}

			// The slot name is the partner's AbilityLV, a period and space, then its localized
			// name, for example "12. " followed by the name.
			string lev = NetDataManager.Instance.myTotalPartner[i].AbilityLV + ". " + BiSingleton<UIMgr>.Instance.PartnerName(petData.Name);
			model1.transform.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = lev;

			string grade = string.Empty;
			grade = gamemanager.Instance.GetSpriteNameByGrade(petData.Grade);
			
			model1.transform.FindChild("Grade").GetComponent<UISprite>().gameObject.SetActive(true);
			model1.transform.FindChild("Grade").GetComponent<UISprite>().spriteName = grade;
			short partnerLevel = infoData.LV;
			// Level tag: LV 0 shows nothing, LV below maxLevel shows "+LV", LV equal to it shows
			// "+Max", and LV above it shows "+Max" plus the excess. With maxLevel 10 and LV 12 the
			// tag is "+Max2".
			if (partnerLevel != 0)
			{
				if (petData.maxLevel > infoData.LV)
				{
					model1.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = "+" + infoData.LV.ToString();
				}
				else if (petData.maxLevel == infoData.LV)
				{
					model1.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = "+Max";
				}
				else if (petData.maxLevel < infoData.LV)
				{
					short marLevel = (short)(infoData.LV - petData.maxLevel);
					model1.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = new System.Text.StringBuilder().AppendFormat("+Max{0}", marLevel.ToString()).ToString();
				}
			}
			else
			{
				model1.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = string.Empty;
			}
			icon.mainTexture = LoadTexture("Icon/" + petData.iconFileName);
		}

		// An empty selected slot hides the status panel, the grade and the progress bar. This
		// early return also skips the myEQPartner copy, the second drawing pass and
		// CreatePartnerOBJ.
		if (NetDataManager.Instance.myTotalPartner[mSelectPartnerSlotIndex] == null)
		{
			model.SetActive(false);
			SetOnGrade(false);
			transform.FindChild("Itembox1/ProgressBar").gameObject.SetActive(false);
			return;
		}
		else
		{
			SetOnGrade(true);
			model.SetActive(true);
			SetOnGrade(true);
			transform.FindChild("Itembox1/ProgressBar").gameObject.SetActive(true);
		}

		Net.PartnerInfo partnerInfo = NetDataManager.Instance.myTotalPartner[mSelectPartnerSlotIndex];

		for (int i = index; i < repeatIndex; i++)
		{
			GameObject model1 = mPartnerSlot[i - index];
				UITexture icon = model1.transform.FindChild("Texture").GetComponent<UITexture>();
			UILabel level = model1.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>();

			icon.mainTexture = LoadTexture("Icon/NoneIcon");
			level.text = string.Empty;

			// myEQPartner always receives the shown corps in positions 0 to 3. For example, Corps2
			// partner 6 lands in myEQPartner[2], and empty slots copy null.
			if (index == 0)
			{
				NetDataManager.Instance.myEQPartner[i] = NetDataManager.Instance.myTotalPartner[i];
			}
			else 
			{
                NetDataManager.Instance.myEQPartner[i - 4] = NetDataManager.Instance.myTotalPartner[i];
            }

            if (NetDataManager.Instance.myTotalPartner[i] == null)
                continue;

			PetData petData = DataLoader.m_PetDataList.GetData(NetDataManager.Instance.myTotalPartner[i].Code);
			Net.PartnerInfo infoData = NetDataManager.Instance.myTotalPartner[i];
			if (petData == null)
				continue;

			string grade = string.Empty;
			switch (petData.Grade)
			{
				case 1: grade = "Bg_ClassD"; break;
				case 2: grade = "Bg_ClassC"; break;
				case 3: grade = "Bg_ClassB"; break;
				case 4: grade = "Bg_ClassA"; break;
				case 5: grade = "Bg_ClassS"; break;
				case 6: grade = "Bg_ClassSS"; break;
			}
			short partnerLevel = infoData.LV;
			if (partnerLevel != 0)
			{
				if (petData.maxLevel > infoData.LV)
				{
					model1.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = "+" + infoData.LV.ToString();
				}
				else if (petData.maxLevel == infoData.LV)
				{
					model1.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = "+Max";
				}
				else if (petData.maxLevel < infoData.LV)
				{
					short marLevel = (short)(infoData.LV - petData.maxLevel);
					model1.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = new System.Text.StringBuilder().AppendFormat("+Max{0}", marLevel.ToString()).ToString();
				}
			}
			else
			{
				model1.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = string.Empty;
			}
			icon.mainTexture = LoadTexture("Icon/" + petData.iconFileName);
		}

		// Builds the model and status labels for the selected partner, then sends
		// GAME_ResetPartnerList through UIMgr.
		CreatePartnerOBJ(partnerInfo);
		BiSingleton<UIMgr>.Instance.SendEvent("GAME_ResetPartnerList");
	}
	#endregion

	/// <summary>
	/// Draws the selected partner's status area. The name gets the same level suffix rules as the
	/// slot tags, the progress bar shows AbilityExp against the need for its AbilityLV, and the
	/// grade sprite is set. A null partner does nothing.
	/// </summary>
	void ResetLabel(Net.PartnerInfo infoData)
	{
		if (infoData == null)
		{
			return;
		}

		PetData petData = DataLoader.m_PetDataList.GetData(infoData.Code);
		System.Text.StringBuilder petName = new System.Text.StringBuilder();
		petName.Append(petData.Name);
		short level = infoData.LV;
		if (level != 0)
		{
			if (petData.maxLevel > infoData.LV)
			{
				petName.Append(new System.Text.StringBuilder().AppendFormat("+{0}", level.ToString()));
			}
			else if (petData.maxLevel == infoData.LV)
			{
				petName.Append("+Max");
			}
			else if (petData.maxLevel < infoData.LV)
			{
				petName.Append(new System.Text.StringBuilder().AppendFormat("+Max{0}", (infoData.LV - petData.maxLevel)).ToString());
			}
		}

		transform.FindChild("Itembox1/ModelStatus/Label").GetComponent<UILabel>().text = petName.ToString();

		long exp = infoData.AbilityExp;
		// The bar fraction is exp / need as float: 150 of 600 gives 0.25. Because this is float
		// division, a need of 0 gives infinity, or NaN when exp is also 0.
		long needExp = DataLoader.m_UserLevelList.GetData(infoData.AbilityLV).need;
		transform.FindChild("Itembox1/ProgressBar/Label").GetComponent<UILabel>().text = exp.ToString() + "/" + needExp.ToString();

		float value = exp / (float)needExp;

		transform.FindChild("Itembox1/ProgressBar/Bar").GetComponent<UISlider>().value = value;

		string gradeLev = string.Empty;
		// Grades 1 to 6 map to the letters D, C, B, A, S and SS. Any other grade leaves the suffix
		// empty, so the sprite name is just "Bg_Class".
		switch (petData.Grade)
		{
			case 1: gradeLev = "D"; break;
			case 2: gradeLev = "C"; break;
			case 3: gradeLev = "B"; break;
			case 4: gradeLev = "A"; break;
			case 5: gradeLev = "S"; break;
			case 6: gradeLev = "SS"; break;
		}
		string GVTexture = "Bg_Class" + gradeLev;
		SetOnGrade(true); 
		mGrade.spriteName = GVTexture;
	}

	/// <summary>
	/// Always drops the old model first, so a null partner or missing pet data leaves no model
	/// shown. Otherwise it creates the model on the Model texture if needed, plays idle01 for the
	/// pet and redraws the labels.
	/// </summary>
	public void CreatePartnerOBJ(Net.PartnerInfo partnerInfo)
	{
		ResetModel();
		if (partnerInfo == null)
		{
			return;
		}

		PetData petData = DataLoader.m_PetDataList.GetData(partnerInfo.Code);
		if (petData == null)
		{
			return;
		}

		string petEngName = petData.EngName;
		if (mUIModel == null)
		{
			Transform modelTransform = transform.FindChild("Itembox1/Model");
			mUIModel = UIModel.Create();
			mUIModel.Init(modelTransform.gameObject.GetComponent<UITexture>());
		}

		mUIModel.MakePetMode(petEngName, "idle01", partnerInfo);
		ResetLabel(partnerInfo);
	}

	/// <summary>
	/// Loading gate with two stages. It first requests the partner list if none is loaded, then
	/// inventory type 1 if that is missing, and returns true only when both are present.
	/// OnRecivePacket calls it again on each answer, so the first answer triggers the second
	/// request and the second answer leads to Reset.
	/// </summary>
	bool RequestPartner()
	{
		if (NetDataManager.Instance.PartnerData == null)
		{
			Net.PacketPartnerGetListReq reqMsg = new Net.PacketPartnerGetListReq();
			reqMsg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			Networker.Instance.mIOCPClient.send(reqMsg);
			return false;
		}
		else if (NetDataManager.Instance.item.ContainsKey(1) == false)
		{
			Net.PacketInventoryItemListReq reqMsg = new Net.PacketInventoryItemListReq();
			reqMsg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			reqMsg.type = 1;
			Networker.Instance.mIOCPClient.send(reqMsg);
			return false;
		}
		else
		{
			return true;
		}
	}

	/// <summary>
	/// Blanks all four equipment slots, then draws each item in partnerItemList into a slot chosen
	/// by its numeric part value. It also records each item and its level in the item inventory's
	/// targetparts for recommendations, then rebuilds that inventory.
	/// </summary>
	void PartnerEQItemSet()
	{
		for (int i = 0; i < 4; i++)
		{
			GameObject eqTemp = mEQSlot[i];
			UISprite slotSprite = eqTemp.transform.FindChild("Sprite").GetComponent<UISprite>();
			UITexture icon = eqTemp.transform.FindChild("Texture").GetComponent<UITexture>();
			UISprite grade = eqTemp.transform.FindChild("Grade").GetComponent<UISprite>();
			grade.gameObject.SetActive(false);
			
			UILabel limitLevelLabel = eqTemp.transform.FindChild("Lab_Bottom/Bot2").GetComponent<UILabel>();
			UILabel level = eqTemp.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>();

			eqTemp.transform.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = string.Empty;
			icon.mainTexture = LoadTexture("Icon/NoneIcon");
			limitLevelLabel.text = string.Empty;
			level.text = string.Empty;
			slotSprite.gameObject.SetActive(true);
		}

		// An empty selected slot stops after blanking, so the item inventory's targetparts and
		// recommendation state are left unchanged.
		if (NetDataManager.Instance.myTotalPartner[mSelectPartnerSlotIndex] == null)
		{
			return;
		}

		for (int i = 0; i < NetDataManager.Instance.partnerItemList.Count; i ++)
		{
			int partType = 0;
			int ownerJob2 = 0;
			if (NetDataManager.Instance.partnerItemList[i] != null)
			{
				Item eqItem = gamemanager.Instance.itemlist[NetDataManager.Instance.partnerItemList[i].code];
				partType = (int)eqItem.partstype;
				ownerJob2 = (int)eqItem.ownerjob;

				string GradeName = string.Empty;
				GradeName = gamemanager.Instance.GetSpriteNameByGrade(eqItem.grade);

				// Part value 5 fills slot 0, 6 or 7 fill slot 1, 8 fills slot 2 and 9 fills slot
				// 3. Any other value draws nothing but is still recorded in targetparts below.
				if (partType == 5)
				{
					GameObject eq0 = mEQSlot[0];
					UISprite slotSprite0 = eq0.transform.FindChild("Sprite").GetComponent<UISprite>();
					slotSprite0.gameObject.SetActive(false);

					eq0.transform.FindChild("Grade").GetComponent<UISprite>().gameObject.SetActive(true);
					eq0.transform.FindChild("Grade").GetComponent<UISprite>().spriteName = GradeName;

					UITexture icon0 = eq0.transform.FindChild("Texture").GetComponent<UITexture>();
					icon0.mainTexture = LoadTexture("Icon/" + eqItem.iconfilename);

					UILabel name = eq0.transform.FindChild("Lab_Top/Name").GetComponent<UILabel>();
					name.text = eqItem.name.ToString();

					UILabel limitLevel = eq0.transform.FindChild("Lab_Bottom/Bot2").GetComponent<UILabel>();
					limitLevel.text			= eqItem.limitlevel.ToString();
                    limitLevel.color = Color.green;

					// Same level tag rules as the partner slots: ItemLV 0 shows nothing, below
					// maxLevel shows "+ItemLV", equal shows "+Max", and above shows "+Max" plus
					// the excess.
					if (NetDataManager.Instance.partnerItemList[i].ItemLV != 0)
					{
						if (eqItem.maxLevel > NetDataManager.Instance.partnerItemList[i].ItemLV)
						{
							eq0.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = "+" + NetDataManager.Instance.partnerItemList[i].ItemLV.ToString();
						}
						else if (eqItem.maxLevel == NetDataManager.Instance.partnerItemList[i].ItemLV)
						{
							eq0.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = "+Max";
						}
						else if (eqItem.maxLevel < NetDataManager.Instance.partnerItemList[i].ItemLV)
						{
							int marLevel = NetDataManager.Instance.partnerItemList[i].ItemLV - eqItem.maxLevel;
							eq0.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = new System.Text.StringBuilder().AppendFormat("+Max{0}", marLevel.ToString()).ToString();
						}
					}
					else
					{
						eq0.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = string.Empty;
					}
				}
				else if (partType == 6 || partType == 7)
				{
					GameObject eq1 = mEQSlot[1];
					UISprite slotSprite1 = eq1.transform.FindChild("Sprite").GetComponent<UISprite>();
					slotSprite1.gameObject.SetActive(false);

					eq1.transform.FindChild("Grade").GetComponent<UISprite>().gameObject.SetActive(true);
					eq1.transform.FindChild("Grade").GetComponent<UISprite>().spriteName = GradeName;

					UITexture icon1 = eq1.transform.FindChild("Texture").GetComponent<UITexture>();
					icon1.mainTexture = LoadTexture("Icon/" + eqItem.iconfilename);

					UILabel name = eq1.transform.FindChild("Lab_Top/Name").GetComponent<UILabel>();
					name.text = eqItem.name.ToString();

					UILabel limitLevel = eq1.transform.FindChild("Lab_Bottom/Bot2").GetComponent<UILabel>();
					limitLevel.text			= eqItem.limitlevel.ToString();
                    limitLevel.color = Color.green;

					if (NetDataManager.Instance.partnerItemList[i].ItemLV != 0)
					{
						if (eqItem.maxLevel > NetDataManager.Instance.partnerItemList[i].ItemLV)
						{
							eq1.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = "+" + NetDataManager.Instance.partnerItemList[i].ItemLV.ToString();
						}
						else if (eqItem.maxLevel == NetDataManager.Instance.partnerItemList[i].ItemLV)
						{
							eq1.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = "+Max";
						}
						else if (eqItem.maxLevel < NetDataManager.Instance.partnerItemList[i].ItemLV)
						{
							int marLevel = NetDataManager.Instance.partnerItemList[i].ItemLV - eqItem.maxLevel;
							eq1.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = new System.Text.StringBuilder().AppendFormat("+Max{0}", marLevel.ToString()).ToString();
						}
					}
					else
					{
						eq1.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = string.Empty;
					}
				}
				else if (partType == 8)
				{
					GameObject eq2 = mEQSlot[2];
					UISprite slotSprite2 = eq2.transform.FindChild("Sprite").GetComponent<UISprite>();
					slotSprite2.gameObject.SetActive(false);

					eq2.transform.FindChild("Grade").GetComponent<UISprite>().gameObject.SetActive(true);
					eq2.transform.FindChild("Grade").GetComponent<UISprite>().spriteName = GradeName;

					UITexture icon2 = eq2.transform.FindChild("Texture").GetComponent<UITexture>();
					icon2.mainTexture = LoadTexture("Icon/" + eqItem.iconfilename);

					UILabel name = eq2.transform.FindChild("Lab_Top/Name").GetComponent<UILabel>();
					name.text = eqItem.name.ToString();

					UILabel limitLevel = eq2.transform.FindChild("Lab_Bottom/Bot2").GetComponent<UILabel>();
					limitLevel.text			= eqItem.limitlevel.ToString();
                    limitLevel.color = Color.green;

					if (NetDataManager.Instance.partnerItemList[i].ItemLV != 0)
					{
						if (eqItem.maxLevel > NetDataManager.Instance.partnerItemList[i].ItemLV)
						{
							eq2.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = "+" + NetDataManager.Instance.partnerItemList[i].ItemLV.ToString();
						}
						else if (eqItem.maxLevel == NetDataManager.Instance.partnerItemList[i].ItemLV)
						{
							eq2.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = "+Max";
						}
						else if (eqItem.maxLevel < NetDataManager.Instance.partnerItemList[i].ItemLV)
						{
							int marLevel = NetDataManager.Instance.partnerItemList[i].ItemLV - eqItem.maxLevel;
							eq2.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = new System.Text.StringBuilder().AppendFormat("+Max{0}", marLevel.ToString()).ToString();
						}
					}
					else
					{
						eq2.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = string.Empty;
					}
				}
				else if (partType == 9)
				{
					GameObject eq3 = mEQSlot[3];
					UISprite slotSprite3 = eq3.transform.FindChild("Sprite").GetComponent<UISprite>();
					slotSprite3.gameObject.SetActive(false);

					eq3.transform.FindChild("Grade").GetComponent<UISprite>().gameObject.SetActive(true);
					eq3.transform.FindChild("Grade").GetComponent<UISprite>().spriteName = GradeName;

					UITexture icon3 = eq3.transform.FindChild("Texture").GetComponent<UITexture>();
					icon3.mainTexture = LoadTexture("Icon/" + eqItem.iconfilename);

					UILabel name = eq3.transform.FindChild("Lab_Top/Name").GetComponent<UILabel>();
					name.text = eqItem.name.ToString();

					UILabel limitLevel = eq3.transform.FindChild("Lab_Bottom/Bot2").GetComponent<UILabel>();
					limitLevel.text			= eqItem.limitlevel.ToString();
                    limitLevel.color = Color.green;

					// Slot 3's tag has only two cases. Any level at or above maxLevel shows plain
					// "+Max", so with max 10 and level 12 it reads "+Max" where slots 0 to 2 read
					// "+Max2".
					if (NetDataManager.Instance.partnerItemList[i].ItemLV != 0)
					{
						if (eqItem.maxLevel > NetDataManager.Instance.partnerItemList[i].ItemLV)
						{
							eq3.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = "+" + NetDataManager.Instance.partnerItemList[i].ItemLV.ToString();
						}
						else
						{
							eq3.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = "+Max";
						}
					}
					else
					{
						eq3.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = string.Empty;
					}
				}

				if (mItemInventory != null)
				{
					// targetparts and targetpartsLevel are indexed by the raw part value of the
					// item.
					mItemInventory.targetparts[partType] = eqItem;
					mItemInventory.targetpartsLevel[partType] = NetDataManager.Instance.partnerItemList[i].ItemLV;
				}
			}
			else
			{
				if (mItemInventory != null)
				{
					// For a null entry partType is still 0, so index 0 is the entry that gets
					// cleared.
					mItemInventory.targetparts[partType] = null;
					mItemInventory.targetpartsLevel[partType] = 0;
				}
			}

		}

		if (mItemInventory != null)
		{
			// Turns on recommendations, then resets the inventory so its list is rebuilt with the
			// new targetparts.
			mItemInventory.bRecommands = true;
			mItemInventory.Reset();
		}
	}

	/// <summary>
	/// Unequips the partner in the current position by sending partner code 0. The local array
	/// entry is cleared right away, without waiting for the answer, and clicks are blocked until
	/// the list reload resets the popup. The four equipment slots are blanked here; the model and
	/// status labels are not touched.
	/// </summary>
	void OnButtonEventEnEquip(string buttonName)
	{
		Net.PacketPartnerEquipReq reqMsg = new Net.PacketPartnerEquipReq();
		reqMsg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
		reqMsg.EQPosition = (byte)(mSelectPartnerSlotIndex + 1);
		reqMsg.EquipPartnerCode = 0;

		Networker.Instance.mIOCPClient.send(reqMsg);


		NetDataManager.Instance.myTotalPartner[mSelectPartnerSlotIndex] = null;
		mRecivePacket = true;

		for (int i = 0; i < 4; i++)
		{
			GameObject model = transform.FindChild("Itembox1/Equip" + i).gameObject;
			UITexture icon = model.transform.FindChild("Texture").GetComponent<UITexture>();
			UISprite grade = model.transform.FindChild("Grade").GetComponent<UISprite>();
			UILabel level = model.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>();
			UILabel limitLevelLabel = model.transform.FindChild("Lab_Bottom/Bot2").GetComponent<UILabel>();
			UILabel name = model.transform.FindChild("Lab_Top/Name").GetComponent<UILabel>();

			icon.mainTexture = LoadTexture("Icon/NoneIcon");
			grade.gameObject.SetActive(false);
			level.text = string.Empty;
			limitLevelLabel.text = string.Empty;
			name.text = string.Empty;
		}
	}

	void ShowEqInfo()
	{
		// Guards both bounds of the index and an empty slot before the detail popup is opened.
		if (mSelectPartnerSlotIndex < 0 || mSelectPartnerSlotIndex >= NetDataManager.Instance.myTotalPartner.Length)
		{
			return;
		}

		if (NetDataManager.Instance.myTotalPartner[mSelectPartnerSlotIndex] == null)
		{
			return;
		}

		PartnerDetailUI partnerUI = BiSingleton<UIMgr>.Instance.OpenPopupPopup("PartnerDetailUI") as PartnerDetailUI;
		// Only the third button is filled, and it leads to OnButtonEventEnEquip. The first two
		// stay null.
		partnerUI.InitItem(NetDataManager.Instance.myTotalPartner[mSelectPartnerSlotIndex], new PartnerDetailUI.ButtonInfo[]
																															{
																																	null,
																																	null,
																																	new PartnerDetailUI.ButtonInfo(BiLocalization.Get(100218), OnButtonEventEnEquip), 
																															}, string.Empty);
	}

	void Update()
	{
		// Space only clears the mPartnerUI field without closing any popup, so
		// PacketPartnerEQListAns answers redraw the slots again.
		if (Input.GetKeyDown(KeyCode.Space))
		{
			OnPartnerUIClose();
		}
	}

	public override void OnClick(GameObject go)
	{
		// Returns before base.OnClick, so while a partner request is pending every click,
		// including the base handling, is ignored.
		if (mRecivePacket)
		{
			return;
		}
		
		// For the Model and Equip buttons, the listener's Count is used as the slot number.
		int count = UIEventListenerSM.Get(go).Count;
		switch (go.name)
		{
			case "Btn_Detailinfo":
				{
					ShowEqInfo();
				}
				break;
			case "View2":
			case "View1":
				{
					SetActionInventory(go);
				}
				break;
			case "Model0":
			case "Model1":
			case "Model2":
			case "Model3":
				{
					int corps = BiUtil.GetInt("PartnerCorps", 0);
					// With corps 1 and a count of 2 the index becomes 6.
					mSelectPartnerSlotIndex = corps * 4 + count;

					Debug.Log("Partner SELECT : " + mSelectPartnerSlotIndex);

					SelectPartnerSlot(mSelectPartnerSlotIndex);
				}
				break;
			case "Equip0":
			case "Equip1":
			case "Equip2":
			case "Equip3":
				{
					OnSelectEQItem(count);
				}
				break;
			// Switches the active corps. ResetSlotInfo first runs with the old index, and then
			// SelectPartnerSlot(0) redraws again with the new one.
			case "Corps1":
				{
					transform.FindChild("Itembox1/Corps/Corps1").GetComponent<Collider>().enabled = false;
					transform.FindChild("Itembox1/Corps/Corps1/Corps1/Label").GetComponent<UILabel>().gradientBottom = new Color(250.0f / 255.0f, 1.0f, 163.0f / 255.0f);
					transform.FindChild("Itembox1/Corps/Corps2").GetComponent<UIToggle>().value = false;
					transform.FindChild("Itembox1/Corps/Corps2").GetComponent<Collider>().enabled = true;
					transform.FindChild("Itembox1/Corps/Corps2/Corps2/Label").GetComponent<UILabel>().gradientBottom = new Color(1.0f / 255.0f * 184.0f, 1.0f / 255.0f * 184.0f, 1.0f / 255.0f * 184.0f);
					ResetSlotInfo(E_PETCORPS.EP_CORPS1);

					if(TestManager.Instance.m_RepresentPartner && transform.FindChild("Itembox1/RepresentLabel") != null)
					{
						GameObject representLabel = transform.FindChild("Itembox1/RepresentLabel").gameObject;
						representLabel.SetActive(true);
					}

					// Saved through BiUtil under the same key Init reads, then flushed with
					// PlayerPrefs.Save, so the next open starts in this corps.
					BiUtil.SetInt("PartnerCorps", 0);
					PlayerPrefs.Save();

					mSelectPartnerSlotIndex = 0;
					SelectPartnerSlot(0);
				}
				break;
			// Mirror of Corps1: highlights Corps2, hides RepresentLabel, saves 1 and selects index
			// 4.
			case "Corps2":
				{
					transform.FindChild("Itembox1/Corps/Corps1").GetComponent<UIToggle>().value = false;
					transform.FindChild("Itembox1/Corps/Corps1").GetComponent<Collider>().enabled = true;
					transform.FindChild("Itembox1/Corps/Corps1/Corps1/Label").GetComponent<UILabel>().gradientBottom = new Color(1.0f / 255.0f * 184.0f, 1.0f / 255.0f * 184.0f, 1.0f / 255.0f * 184.0f);
					transform.FindChild("Itembox1/Corps/Corps2").GetComponent<Collider>().enabled = false;
					transform.FindChild("Itembox1/Corps/Corps2/Corps2/Label").GetComponent<UILabel>().gradientBottom = new Color(250.0f / 255.0f, 1.0f, 163.0f / 255.0f);
					ResetSlotInfo(E_PETCORPS.EP_CORPS2);

					if(TestManager.Instance.m_RepresentPartner && transform.FindChild("Itembox1/RepresentLabel") != null)
					{
						GameObject representLabel = transform.FindChild("Itembox1/RepresentLabel").gameObject;
						representLabel.SetActive(false);
					}

					BiUtil.SetInt("PartnerCorps", 1);
					PlayerPrefs.Save();

					mSelectPartnerSlotIndex = 4;
					SelectPartnerSlot(4);
				}
				break;
		}
		base.OnClick(go);
	}

	public override void OnRecivePacket(int packet)
	{
		// The partner list, deck info and inventory answers all re-run the loading gate. Only when
		// both partner and inventory data exist does the popup reset.
		if (Net.PacketPartnerGetListAns.getid() == packet)
		{
			if (RequestPartner() == true)
			{
				Reset();
			}
		}
		else if (Net.PacketPartnerDeckInfoAns.getid() == packet)
		{
			if (RequestPartner() == true)
			{
				Reset();
			}
		}
		else if (Net.PacketInventoryItemListAns.getid() == packet)
		{
			if (RequestPartner() == true)
			{
				Reset();
			}
		}
		else if (Net.PacketPartnerDelAns.getid() == packet)
		{
			if (bGradeTrade == false)
			{
				Net.PacketPartnerGetListReq req = new Net.PacketPartnerGetListReq();
				req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
				Networker.Instance.mIOCPClient.send(req);
			}
			else
			{

				StartCoroutine("WaitGradeTrade");
			}
		}
		else if (Net.PacketItemGradeDelAns.getid() == packet)
		{
			Net.PacketPartnerGetListReq req = new Net.PacketPartnerGetListReq();
			req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			Networker.Instance.mIOCPClient.send(req);
		}
		else if (Net.PacketPartnerEQListAns.getid() == packet)
		{
			if (mPartnerUI == null)
				PartnerEQItemSet();
		}
		else if (Net.PacketPartnerEquipAns.getid() == packet)
		{
			// After equipping, it requests the partner list, whose answer leads to Reset and
			// unblocks clicks, and redraws the slots right away from the current data.
			Net.PacketPartnerGetListReq req = new Net.PacketPartnerGetListReq();
			req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			Networker.Instance.mIOCPClient.send(req);

			PartnerEQItemSet();
		}
		else if (Net.PacketItemInChantAns.getid() == packet)
		{
			Net.PacketPartnerGetListReq req = new Net.PacketPartnerGetListReq();
			req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			Networker.Instance.mIOCPClient.send(req);
		}
		else if (Net.PacketPartnerItemEQAns.getid() == packet)
		{
			int eqItemCode = 0;
			eqItemCode = mSelectItem.code;
			for (int i = 0; i < NetDataManager.Instance.item[(int)E_INVEN_REG_TYPE.Inven].items.Count; i++)
			{
				long idx = NetDataManager.Instance.item[(int)E_INVEN_REG_TYPE.Inven].items[i].id;
				if (idx == mSelectItem.id)
				{
					NetDataManager.Instance.item[(int)E_INVEN_REG_TYPE.Inven].items.RemoveAt(i);
				}
			}

			SetActionInventory(transform.FindChild("Asset/View/View2").gameObject);
			Net.PacketPartnerEQListReq req = new Net.PacketPartnerEQListReq();
			req.PartnerIDX = NetDataManager.Instance.myTotalPartner[mSelectPartnerSlotIndex].IDX;
			Networker.Instance.mIOCPClient.send(req);
			NetDataManager.Instance.processPartnerInfoIDX = NetDataManager.Instance.myTotalPartner[mSelectPartnerSlotIndex].IDX;

			Net.PacketPartnerInfoReq infoReq = new Net.PacketPartnerInfoReq();
			infoReq.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			infoReq.PartnerIDX = NetDataManager.Instance.myTotalPartner[mSelectPartnerSlotIndex].IDX;
			Networker.Instance.mIOCPClient.send(infoReq);
		}

		base.OnRecivePacket(packet);
	}

	/// <summary>
	/// Pets below grade 4 get a sell confirm whose other button offers a grade trade through
	/// SellOKgradetrade. Pets of grade 4 and above get a plain sell confirm.
	/// </summary>
	public void PetShopTrade()
	{
		Net.PartnerInfo[] partnerData = NetDataManager.Instance.PartnerData;
		PetData petData = DataLoader.m_PetDataList.GetData(mSelectPartner.Code);
		if (petData.Grade < 4)
		{
			string formString = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(100239), petData.Name, petData.Price).ToString();
			BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(formString, BiLocalization.Get(100240), BiLocalization.Get(201152), SellOKgradetrade);
			return;
		}

		string priceDesc = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(100242), petData.Price).ToString();
		BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(priceDesc, BiLocalization.Get(100240), BiLocalization.Get(100068), SellTradePartner);
	}

	/// <summary>
	/// OK sends the delete. Because bGradeTrade is false, the answer reloads the partner list.
	/// </summary>
	private void SellTradePartner(OkPopupUI.Button button)
	{
		if (button == OkPopupUI.Button.OK)
		{
			Net.PacketPartnerDelReq reqMsg = new Net.PacketPartnerDelReq();
			reqMsg.PartnerIDX = mSelectPartner.IDX;
			Networker.Instance.mIOCPClient.send(reqMsg);
		}
	}


	/// <summary>
	/// OK sells the partner. The Cancle button opens a second confirm that leads to
	/// Submit_GradeTrade.
	/// </summary>
	private void SellOKgradetrade(OkPopupUI.Button button)
	{
		if (button == OkPopupUI.Button.OK)
		{
			Net.PacketPartnerDelReq reqMsg = new Net.PacketPartnerDelReq();
			reqMsg.PartnerIDX = mSelectPartner.IDX;
			Networker.Instance.mIOCPClient.send(reqMsg);
		}
		else if (button == OkPopupUI.Button.Cancle)
		{
			BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(201129), Submit_GradeTrade);
		}
	}

	/// <summary>
	/// Deletes the chosen partner first and sets bGradeTrade, so its delete answer starts
	/// WaitGradeTrade. It then queues every other listed partner whose grade is at most the chosen
	/// one's.
	/// </summary>
	private void Submit_GradeTrade(OkPopupUI.Button button)
	{
		if (button == OkPopupUI.Button.OK)
		{
			PetData petData = DataLoader.m_PetDataList.GetData(mSelectPartner.Code);

			GradeTradeDoing(mSelectPartner);
			bGradeTrade = true;

			gt_grade = (byte)petData.Grade;

			List<Net.PartnerInfo> partnerList = mPartnerInventory.CurrentPartnerList();
			for (int i = 0; i < partnerList.Count; i++)
			{
				if (partnerList[i].IDX != mSelectPartner.IDX)
				{
					PetData data = DataLoader.m_PetDataList.GetData(partnerList[i].Code);
					if (gt_grade >= (byte)data.Grade)
					{
						gt_idList.Add(partnerList[i].IDX);
					}
				}
			}

			// The total counts the chosen partner plus the queue. With grade 3 chosen and others
			// of grades 1, 3 and 5, the queue holds two and the total is 3.
			gt_listTotalCount = gt_idList.Count + 1;
		}
	}
	

	private void GradeTradeDoing(Net.PartnerInfo partnerInfo)
	{
		Net.PacketPartnerDelReq reqMsg = new Net.PacketPartnerDelReq();
		reqMsg.PartnerIDX = partnerInfo.IDX;
		Networker.Instance.mIOCPClient.send(reqMsg);
	}

	/// <summary>
	/// Grade trade state: the flag routes PartnerDelAns, gt_grade is the grade limit, gt_name is
	/// the name shown in the progress text, m_DelayPopup is the progress popup and gt_idList holds
	/// the partner IDs still to delete.
	/// </summary>
	bool bGradeTrade = false;
	byte gt_grade = 0;
	string gt_name;
	UIContainer m_DelayPopup;
	List<long> gt_idList = new List<long>();

	/// <summary>
	/// Runs after each delete answer during a grade trade. Once 0.3 seconds have passed it sends
	/// the next delete. When none remain it ends the trade, reloads the list and closes the
	/// progress popup.
	/// </summary>
	private IEnumerator WaitGradeTrade()
	{
		yield return new WaitForSeconds(0.3f);
		if (SendGradeTrade(gt_grade) == false)
		{
			bGradeTrade = false;
			Net.PacketPartnerGetListReq reqmsg = new Net.PacketPartnerGetListReq();
			reqmsg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			Networker.Instance.mIOCPClient.send(reqmsg);

			if (m_DelayPopup != null)
			{
				BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(m_DelayPopup.name);
			}
			m_DelayPopup = null;
		}
		else
		{
			// Shows how many deletions have been sent so far. With a total of 3 and 1 left the
			// text is "[2/3] ", and the 99999 second delay keeps the popup open until this
			// coroutine closes it.
			string listCount = "[" + (gt_listTotalCount - gt_idList.Count) + "/" + gt_listTotalCount + "] ";
			if (m_DelayPopup != null)
			{
				m_DelayPopup.transform.FindChild("LabelPanel/Text").GetComponent<UILabel>().text = listCount + gt_name + BiLocalization.Get(100245);
				m_DelayPopup.GetComponent<DelayPopupUI>().delay = 99999f;
			}
			else
			{
				m_DelayPopup = BiSingleton<UIMgr>.Instance.OpenDelayPopup(listCount + gt_name + BiLocalization.Get(100245), 99999f);
			}
		}
	}

	int gt_listTotalCount = 0;
	/// <summary>
	/// Sends a delete for the first queued ID that is still in the current partner list, records
	/// its name and removes it from the queue. IDs not found are skipped and kept, and false is
	/// returned only when no queued ID is still present.
	/// </summary>
	private bool SendGradeTrade(byte grade)
	{
		List<Net.PartnerInfo> partnerList = mPartnerInventory.CurrentPartnerList();
		for (int i = 0; i < gt_idList.Count; i++)
		{
			for (int j = 0; j < partnerList.Count; j++)
			{
				if (gt_idList[i] == partnerList[j].IDX)
				{
					PetData data = DataLoader.m_PetDataList.GetData(partnerList[j].Code);
					gt_name = data.Name;
					GradeTradeDoing(partnerList[j]);
					gt_idList.RemoveAt(i);
					return true;
				}
			}
		}
		return false;
	}
}
