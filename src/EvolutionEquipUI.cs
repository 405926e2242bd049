/*
 * Runs a popup where the player puts an equipment item and an evolution gem into two card slots,
 * sees a gold cost, and asks the server to rank the equipment up. Init builds the slots, adds an
 * equipment inventory and a gem inventory component, and routes every button to OnClick. Open
 * first makes sure the inventory lists keyed 1 and 3 are cached; if they are not, it requests them
 * and OnRecivePacket finishes the Reset once the answers arrive. Picks from the inventories fill
 * mSelectEQ and mSelectGem, Btn_Str asks for confirmation, and the rank-up answer plays an effect
 * and then, through a delayed coroutine, clears the slots and shows the result. While the effect
 * plays, waitForEffect blocks clicks, selections and closing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

internal class EvolutionEquipUI : GamePopupUI
{
	/// <summary>
	/// Values index both mInventory and mButton: ET_EQUIP is 0 and ET_GEM is 1. ET_MAX equals 2,
	/// the length of both arrays, though the loops use the literal 2.
	/// </summary>
	public enum E_TOGGLE
	{
		ET_EQUIP,
		ET_GEM,
		ET_MAX
	}

	/// <summary>
	/// Set to true in EQItemRankUp and set back to false 1.5 seconds later by OpenPopup or
	/// TutorialOpenPopup. While it is true, IsCloseEnable returns false and OnClick, SelectedItem
	/// and SelectedGem return at once.
	/// </summary>
	private bool waitForEffect;

	/// <summary>
	/// Tab that was last shown. Reset applies it again, so reopening the popup returns to that tab;
	/// it starts as ET_EQUIP.
	/// </summary>
	private EvolutionEquipUI.E_TOGGLE mToggle;

	private GameObject mEquipSlotOBJ;

	private GameObject mGemSlotOBJ;

	/// <summary>
	/// Card3 slot, which shows the ranked-up item after a successful answer.
	/// </summary>
	private GameObject mResoultSlotOBJ;

	/// <summary>
	/// Equipment placed in Card1, or null when the slot is empty. A rank-up request is sent only
	/// when both this and mSelectGem are non-null.
	/// </summary>
	private Net.InventoryItem mSelectEQ;

	private Net.InventoryItem mSelectGem;

	/// <summary>
	/// Item whose detail popup is open. EquipAttach reads its code and level from here, but draws
	/// the slot from its own invenItem argument.
	/// </summary>
	private Net.InventoryItem mTempSelect;

	/// <summary>
	/// Cost label on Btn_Str. DetachSocket empties it whenever mSelectGem is null, so it stays
	/// blank while no gem is placed.
	/// </summary>
	private UILabel mLabelEvoCost;

	private GameObject mEvoItemPanel;

	private GameObject mTargetItemPanel;

	private static Dictionary<string, int> td;

	/// <summary>
	/// Index 0 holds the ItemInventory on Itembox2 and index 1 holds the JewelyItemInventory on
	/// Itembox3. Both are added in InitInventory.
	/// </summary>
	private BaseInventory[] mInventory = new BaseInventory[2];

	/// <summary>
	/// Tab objects View1 and View2. Each has a CheckImage child that SetActionInventory turns on
	/// only for the active tab.
	/// </summary>
	private GameObject[] mButton = new GameObject[2];

	public override bool IsCloseEnable()
	{
		return !this.waitForEffect;
	}

	/// <summary>
	/// InitSlotPanel and SetBtn fill the slot objects, the cost label and mButton, and
	/// InitInventory fills mInventory. SetActionInventory needs all of them, so Reset must not run
	/// before Init.
	/// </summary>
	public override void Init()
	{
		this.InitSlotPanel();
		this.InitInventory();
		this.SetBtn();
		base.Init();
	}

	public override void OnTranslation()
	{
		// The title label may be missing and is checked first. Every other path below is expected
		// to exist.
		if (base.transform.FindChild("Title/Label") != null)
		{
			base.transform.FindChild("Title/Label").GetComponent<UILabel>().text = BiLocalization.Get(100863);
		}
		base.transform.FindChild("Asset/Dialbox/Label").GetComponent<UILabel>().text = BiLocalization.Get(100889);
		base.transform.FindChild("Asset/View/View1/Label").GetComponent<UILabel>().text = BiLocalization.Get(100867);
		base.transform.FindChild("Asset/View/View2/Label").GetComponent<UILabel>().text = BiLocalization.Get(100866);
		base.transform.FindChild("Asset/P_MessageBox/Message").GetComponent<UILabel>().text = BiLocalization.Get(201135);
		base.transform.FindChild("Itembox1/Suc1").GetComponent<UILabel>().text = BiLocalization.Get(201168);
		base.transform.FindChild("Itembox1/Card/Card1/Sub_Name").GetComponent<UILabel>().text = BiLocalization.Get(201134);
		base.transform.FindChild("Itembox1/Card/Card2/Sub_Name").GetComponent<UILabel>().text = BiLocalization.Get(100360);
		base.transform.FindChild("Itembox1/Card/Card3/Sub_Name").GetComponent<UILabel>().text = BiLocalization.Get(100864);
		base.transform.FindChild("Itembox1/Btn_Str/Str").GetComponent<UILabel>().text = BiLocalization.Get(100383);
		base.transform.FindChild("Itembox2/P_MessageBox/Message").GetComponent<UILabel>().text = BiLocalization.Get(201135);
	}

	/// <summary>
	/// Finds the three card slots and the cost label, then empties all slots. mSelectGem is set to
	/// null before its slot is detached, so DetachSocket also clears the cost label.
	/// </summary>
	private void InitSlotPanel()
	{
		Transform cardPanel = base.transform.FindChild("Itembox1/Card");
		this.mEquipSlotOBJ = cardPanel.FindChild("Card1").gameObject;
		this.mGemSlotOBJ = cardPanel.FindChild("Card2").gameObject;
		this.mResoultSlotOBJ = cardPanel.FindChild("Card3").gameObject;
		this.mLabelEvoCost = base.transform.FindChild("Itembox1/Btn_Str/Label_Number").GetComponent<UILabel>();
		this.mLabelEvoCost.text = string.Empty;
		this.mSelectEQ = null;
		this.DetachSocket(this.mEquipSlotOBJ);
		this.mSelectGem = null;
		this.DetachSocket(this.mGemSlotOBJ);
		this.DetachSocket(this.mResoultSlotOBJ);
	}

	/// <summary>
	/// All wired objects go to the same OnClick, which dispatches on GameObject.name. Renaming
	/// Card1, Card2, View1, View2 or Btn_Str in the hierarchy stops their handling. Card1 is the
	/// equipment slot and Card2 is the gem slot.
	/// </summary>
	private void SetBtn()
	{
		Transform assetPanel = base.transform.FindChild("Asset");
		this.SetChildBtn(assetPanel.gameObject);
		Transform startButton = base.transform.FindChild("Itembox1/Btn_Str");
		UIEventListenerSM.Get(startButton.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClick);
		GameObject gemButton = base.transform.FindChild("Asset/Gem/GemButton").gameObject;
		GameObject goldButton = base.transform.FindChild("Asset/Gold/GoldButton").gameObject;
		UIEventListenerSM.Get(gemButton).onClick = new UIEventListener.VoidDelegate(this.OnClick);
		UIEventListenerSM.Get(goldButton).onClick = new UIEventListener.VoidDelegate(this.OnClick);
		GameObject evoCard = base.transform.FindChild("Itembox1/Card/Card2").gameObject;
		GameObject targetCard = base.transform.FindChild("Itembox1/Card/Card1").gameObject;
		UIEventListenerSM.Get(evoCard).onClick = new UIEventListener.VoidDelegate(this.OnClick);
		UIEventListenerSM.Get(targetCard).onClick = new UIEventListener.VoidDelegate(this.OnClick);
		this.mEvoItemPanel = base.transform.FindChild("Itembox1/Card/Card2/Item1").gameObject;
		this.mTargetItemPanel = base.transform.FindChild("Itembox1/Card/Card1/Item1").gameObject;
		this.mButton[0] = base.transform.FindChild("Asset/View/View1").gameObject;
		UIEventListenerSM.Get(this.mButton[0]).onClick = new UIEventListener.VoidDelegate(this.OnClick);
		this.mButton[1] = base.transform.FindChild("Asset/View/View2").gameObject;
		UIEventListenerSM.Get(this.mButton[1]).onClick = new UIEventListener.VoidDelegate(this.OnClick);
	}

	/// <summary>
	/// When both lists are cached, Reset runs now. Otherwise a request was just sent, and Reset
	/// runs later from OnRecivePacket. base.Open runs in both cases.
	/// </summary>
	public override void Open()
	{
		if (this.RequstItemList())
		{
			this.Reset();
		}
		base.Open();
	}

	public override void Reset()
	{
		this.SetActionInventory(this.mToggle);
		base.Reset();
	}

	/// <summary>
	/// cullingLV is taken from the character's level once, at Init time. Only the equipment
	/// inventory gets bEvolutions and the Inven register type.
	/// </summary>
	private void InitInventory()
	{
		Transform inventoryBox = base.transform.FindChild("Itembox2");
		Transform gemBox = base.transform.FindChild("Itembox3");
		ItemInventory itemInventory = inventoryBox.gameObject.AddComponent<ItemInventory>();
		this.mInventory[0] = itemInventory;
		JewelyItemInventory jewelyItemInventory = gemBox.gameObject.AddComponent<JewelyItemInventory>();
		this.mInventory[1] = jewelyItemInventory;
		itemInventory.cullingLV = NetDataManager.Instance.playCharacter.LV;
		itemInventory.onSelectedItem = new ItemInventory.delegateOnSelectItem(this.SelectedItem);
		itemInventory.bEvolutions = true;
		itemInventory.AddItemType(E_INVEN_REG_TYPE.Inven);
		jewelyItemInventory.onSelectedItem = new JewelyItemInventory.delegateOnSelectItem(this.SelectedGem);
	}

	/// <summary>
	/// Opens the item detail popup with one button wired to EquipAttach. The item is kept in
	/// mTempSelect so that EquipAttach can check it after the button is pressed. In tutorial step
	/// 10, this selection also advances the tutorial.
	/// </summary>
	private void SelectedItem(Net.InventoryItem item)
	{
		if (this.waitForEffect)
		{
			return;
		}
		ItemDetailUI itemDetailUI = BiSingleton<UIMgr>.Instance.OpenPopupPopup("ItemDetailUI", Vector3.zero) as ItemDetailUI;
		this.mTempSelect = item;
		itemDetailUI.mCullLev = NetDataManager.Instance.playCharacter.LV;
		itemDetailUI.InitItem(item, new ItemDetailUI.ButtonInfo[]
		{
			new ItemDetailUI.ButtonInfo(BiLocalization.Get(100309), new ItemDetailUI.onButtonEvent(this.EquipAttach), true)
		}, string.Empty);
		if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 10)
		{
			TutorialManager.Instance.SendFINISHED_thisState();
		}
	}

	/// <summary>
	/// Places the gem in Card2 right away, with no confirmation, then sets the cost label.
	/// </summary>
	private void SelectedGem(Net.InventoryItem item)
	{
		if (this.waitForEffect)
		{
			return;
		}
		Item gemData = gamemanager.Instance.itemlist[item.code];
		this.mSelectGem = item;
		this.AttachSocket(this.mGemSlotOBJ, gemData);
		// In tutorial mode the cost always shows "0".
		if (TutorialManager.Instance.bTutorialMode)
		{
			this.mLabelEvoCost.text = "0";
		}
		else
		{
			// The cost comes from a fixed list of gem codes. For example, code 300021 gives
			// "15000", and any code not in the list leaves evoCost at 0 and shows "0".
			int evoCost = 0;
			if (this.mSelectGem.code == 300017)
			{
				evoCost = 5000;
			}
			else if (this.mSelectGem.code == 300018)
			{
				evoCost = 7500;
			}
			else if (this.mSelectGem.code == 300019)
			{
				evoCost = 10000;
			}
			else if (this.mSelectGem.code == 300020)
			{
				evoCost = 10000;
			}
			else if (this.mSelectGem.code == 300021)
			{
				evoCost = 15000;
			}
			else if (this.mSelectGem.code == 300022)
			{
				evoCost = 20000;
			}
			else if (this.mSelectGem.code == 300023)
			{
				evoCost = 20000;
			}
			else if (this.mSelectGem.code == 300024)
			{
				evoCost = 30000;
			}
			else if (this.mSelectGem.code == 300025)
			{
				evoCost = 40000;
			}
			else if (this.mSelectGem.code == 300026)
			{
				evoCost = 100000;
			}
			else if (this.mSelectGem.code == 300027)
			{
				evoCost = 120000;
			}
			else if (this.mSelectGem.code == 300028)
			{
				evoCost = 140000;
			}
			else if (this.mSelectGem.code == 300029)
			{
				evoCost = 1000000;
			}
			else if (this.mSelectGem.code == 300030)
			{
				evoCost = 1200000;
			}
			else if (this.mSelectGem.code == 300031)
			{
				evoCost = 1500000;
			}
			this.mLabelEvoCost.text = evoCost.ToString();
		}
		if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 10)
		{
			TutorialManager.Instance.SendFINISHED_thisState();
		}
	}

	/// <summary>
	/// Accepts the item only when its level has reached maxLevel and its grade is from 1 to 5. For
	/// example, maxLevel 40 with ItemLV 40 and grade 3 is accepted. ItemLV 39 gets popup 100310.
	/// Level 40 with grade 6 or grade 0 gets popup 100311.
	/// </summary>
	private void EquipAttach(string buttonName, Net.InventoryItem invenItem)
	{
		Item item = gamemanager.Instance.itemlist[this.mTempSelect.code];
		if (item.maxLevel <= this.mTempSelect.ItemLV && item.grade < 6 && item.grade > 0)
		{
			(this.mInventory[1] as JewelyItemInventory).sortGrade = item.grade;
			// Any earlier gem is dropped, and because mSelectGem is nulled first, the cost label
			// clears too. The result slot is emptied as well.
			this.mSelectGem = null;
			this.DetachSocket(this.mGemSlotOBJ);
			this.mSelectEQ = this.mTempSelect;
			this.AttachSocket(this.mEquipSlotOBJ, item, invenItem);
			this.DetachSocket(this.mResoultSlotOBJ);
			if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 10)
			{
				TutorialManager.Instance.SendFINISHED_thisState();
			}
		}
		else if (item.maxLevel > this.mTempSelect.ItemLV)
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100310), null);
		}
		else
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100311), null);
		}
	}

	/// <summary>
	/// Turns on the CheckImage and the inventory for the chosen tab, turns off the others, and
	/// resets the chosen inventory.
	/// </summary>
	private void SetActionInventory(EvolutionEquipUI.E_TOGGLE eType)
	{
		for (int i = 0; i < 2; i++)
		{
			if (i == (int)eType)
			{
				GameObject checkImage = this.mButton[i].transform.FindChild("CheckImage").gameObject;
				checkImage.SetActive(true);
			}
			else
			{
				GameObject checkImage = this.mButton[i].transform.FindChild("CheckImage").gameObject;
				checkImage.SetActive(false);
			}
		}
		for (int j = 0; j < 2; j++)
		{
			if (j == (int)eType)
			{
				this.mInventory[j].gameObject.SetActive(true);
			}
			else
			{
				this.mInventory[j].gameObject.SetActive(false);
			}
		}
		Transform messageBox = base.transform.FindChild("Asset/P_MessageBox");
		messageBox.gameObject.SetActive(false);
		this.mInventory[(int)eType].Reset();
		// itemCount is read after Reset. The gem tab shows the message box instead of the list
		// when no equipment is placed or the list is empty.
		if (eType == EvolutionEquipUI.E_TOGGLE.ET_GEM && (this.mSelectEQ == null || this.mInventory[(int)eType].itemCount == 0))
		{
			this.mInventory[(int)eType].gameObject.SetActive(false);
			messageBox.gameObject.SetActive(true);
		}
		this.mToggle = eType;
	}

	/// <summary>
	/// Checks list 1, then list 3, and sends at most one request per call. It returns true only
	/// when both are cached. For example, with neither cached, the first call requests 1. That
	/// answer calls this again, which requests 3, and the second answer returns true and triggers
	/// Reset.
	/// </summary>
	private bool RequstItemList()
	{
		if (!NetDataManager.Instance.item.ContainsKey(1))
		{
			Net.PacketInventoryItemListReq packetInventoryItemListReq = new Net.PacketInventoryItemListReq();
			packetInventoryItemListReq.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			packetInventoryItemListReq.type = 1;
			Networker.Instance.mIOCPClient.send(packetInventoryItemListReq, false);
			return false;
		}
		if (!NetDataManager.Instance.item.ContainsKey(3))
		{
			Net.PacketInventoryItemListReq packetInventoryItemListReq2 = new Net.PacketInventoryItemListReq();
			packetInventoryItemListReq2.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			packetInventoryItemListReq2.type = 3;
			Networker.Instance.mIOCPClient.send(packetInventoryItemListReq2, false);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Only the OK button continues, and both slots must still be filled.
	/// </summary>
	private void OnClickEnchentStart(OkPopupUI.Button button)
	{
		if (button != OkPopupUI.Button.OK)
		{
			return;
		}
		if (TutorialManager.Instance.bTutorialMode)
		{
			if (this.mSelectEQ == null || this.mSelectGem == null)
			{
				return;
			}
			// In tutorial mode no request is sent. The rank-up answer id is passed straight to
			// OnRecivePacket, so EQItemRankUp runs locally.
			this.OnRecivePacket(Net.PacketItemRankUpAns.getid());
		}
		else
		{
			if (this.mSelectEQ == null || this.mSelectGem == null)
			{
				return;
			}
			List<Net.InventoryItem> items = NetDataManager.Instance.item[3].items;
			Net.PacketItemRankUpReq packetItemRankUpReq = new Net.PacketItemRankUpReq();
			// Sends Type 1 with the equipment's id and code and the gem's id. The server's answer
			// comes back through OnRecivePacket.
			packetItemRankUpReq.Type = 1;
			packetItemRankUpReq.MainIDX = this.mSelectEQ.id;
			packetItemRankUpReq.Code = this.mSelectEQ.code;
			packetItemRankUpReq.evoGemIDX = this.mSelectGem.id;
			Networker.Instance.mIOCPClient.send(packetItemRankUpReq, false);
		}
	}

	/// <summary>
	/// When waitForEffect is set, the method returns before base.OnClick. Otherwise base.OnClick
	/// runs for every name, including names not listed here.
	/// </summary>
	public override void OnClick(GameObject go)
	{
		if (this.waitForEffect)
		{
			return;
		}
		string name = go.name;
		switch (name)
		{
		// Clearing the equipment slot also clears the gem slot. Card2 clears only the gem.
		case "Card1":
			this.mSelectEQ = null;
			this.DetachSocket(this.mEquipSlotOBJ);
			this.mSelectGem = null;
			this.DetachSocket(this.mGemSlotOBJ);
			break;
		case "Card2":
			this.mSelectGem = null;
			this.DetachSocket(this.mGemSlotOBJ);
			break;
		case "View2":
			if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 10)
			{
				TutorialManager.Instance.SendFINISHED_thisState();
			}
			this.SetActionInventory(EvolutionEquipUI.E_TOGGLE.ET_GEM);
			break;
		case "View1":
			this.SetActionInventory(EvolutionEquipUI.E_TOGGLE.ET_EQUIP);
			break;
		// Checks the equipment first and the gem second, each with its own popup. If the equipment
		// code is not found in itemlist, no confirmation opens and nothing is sent.
		case "Btn_Str":
			if (this.mSelectEQ == null)
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100312), null);
			}
			else if (this.mSelectGem == null)
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100313), null);
			}
			else
			{
				if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 10)
				{
					TutorialManager.Instance.SendFINISHED_thisState();
				}
				Item item = null;
				gamemanager.Instance.itemlist.TryGetValue(this.mSelectEQ.code, out item);
				if (item != null)
				{
					string message = new StringBuilder().AppendFormat(BiLocalization.Get(201136), item.name).ToString();
					BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(message, new OkPopupUI.OkPopUpClickOn(this.OnClickEnchentStart));
				}
			}
			break;
		}
		base.OnClick(go);
	}

	/// <summary>
	/// Waits until the end of the current frame, then resets the gem inventory.
	/// </summary>
	private IEnumerator ResetGemPos()
	{
		yield return new WaitForEndOfFrame();
		this.mInventory[1].Reset();
		yield break;
	}

	/// <summary>
	/// Returns without changes when item is null. Names longer than 6 characters are cut to 6 and
	/// given "..", so "Dragonblade" shows "Dragon..".
	/// </summary>
	private void AttachSocket(GameObject socket, Item item, Net.InventoryItem invenitem)
	{
		UISprite gradeSprite = socket.transform.FindChild("Item1/Grade").GetComponent<UISprite>();
		UITexture iconTexture = socket.transform.FindChild("Item1/Texture").GetComponent<UITexture>();
		UILabel nameLabel = socket.transform.FindChild("Item1/Lab_Top/Name").GetComponent<UILabel>();
		UILabel levelLabel = socket.transform.FindChild("Item1/Lab_Top/Level").GetComponent<UILabel>();
		if (item != null)
		{
			gradeSprite.gameObject.SetActive(true);
			gradeSprite.spriteName = gamemanager.Instance.GetSpriteNameByGrade(item.grade);
			iconTexture.mainTexture = LoadTexture("Icon/" + item.iconfilename);
			string str = string.Empty;
			str = item.name;
			if (str.Length > 6)
			{
				nameLabel.text = str.Substring(0, 6) + "..";
			}
			else
			{
				nameLabel.text = str;
			}
			levelLabel.text = string.Empty;
			// The level label shows the plain level below maxLevel, "+Max" at maxLevel, and "+Max"
			// plus the excess above it. For example, maxLevel 40 with ItemLV 43 gives "+Max3".
			if (item.maxLevel > invenitem.ItemLV)
			{
				levelLabel.text = invenitem.ItemLV.ToString();
			}
			else if (item.maxLevel == invenitem.ItemLV)
			{
				levelLabel.text = "+Max";
			}
			else
			{
				int overLevel = invenitem.ItemLV - item.maxLevel;
				levelLabel.text = new StringBuilder().AppendFormat("+Max{0}", overLevel).ToString();
			}
		}
	}

	/// <summary>
	/// Same drawing as the overload above but without a level, so the level label is emptied. It is
	/// used for the gem and result slots.
	/// </summary>
	private void AttachSocket(GameObject socket, Item item)
	{
		UISprite gradeSprite = socket.transform.FindChild("Item1/Grade").GetComponent<UISprite>();
		UITexture iconTexture = socket.transform.FindChild("Item1/Texture").GetComponent<UITexture>();
		UILabel nameLabel = socket.transform.FindChild("Item1/Lab_Top/Name").GetComponent<UILabel>();
		UILabel levelLabel = socket.transform.FindChild("Item1/Lab_Top/Level").GetComponent<UILabel>();
		if (item != null)
		{
			gradeSprite.gameObject.SetActive(true);
			gradeSprite.spriteName = gamemanager.Instance.GetSpriteNameByGrade(item.grade);
			iconTexture.mainTexture = LoadTexture("Icon/" + item.iconfilename);
			string str = string.Empty;
			str = item.name;
			if (str.Length > 6)
			{
				nameLabel.text = str.Substring(0, 6) + "..";
			}
			else
			{
				nameLabel.text = str;
			}
			levelLabel.text = string.Empty;
		}
	}

	/// <summary>
	/// Hides the grade sprite and blanks the icon, name and level.
	/// </summary>
	private void DetachSocket(GameObject socket)
	{
		UISprite gradeSprite = socket.transform.FindChild("Item1/Grade").GetComponent<UISprite>();
		UITexture iconTexture = socket.transform.FindChild("Item1/Texture").GetComponent<UITexture>();
		UILabel nameLabel = socket.transform.FindChild("Item1/Lab_Top/Name").GetComponent<UILabel>();
		UILabel levelLabel = socket.transform.FindChild("Item1/Lab_Top/Level").GetComponent<UILabel>();
		gradeSprite.gameObject.SetActive(false);
		iconTexture.mainTexture = null;
		nameLabel.text = string.Empty;
		levelLabel.text = string.Empty;
		// The cost label clears only when no gem is selected at this point. Callers null
		// mSelectGem before detaching the gem slot. Detaching only the equipment slot keeps the
		// cost.
		if (this.mSelectGem == null)
		{
			this.mLabelEvoCost.text = string.Empty;
		}
	}

	/// <summary>
	/// Drops the cached lists 1 and 3 and requests list 1. OnRecivePacket then chains the request
	/// for list 3 and the final Reset.
	/// </summary>
	private void ResetEvoItem()
	{
		NetDataManager.Instance.item.Remove(1);
		NetDataManager.Instance.item.Remove(3);
		this.RequstItemList();
	}

	/// <summary>
	/// After 1.5 seconds, input is unlocked, the lists are refreshed, both input slots are cleared,
	/// and the result slot shows the item from NetDataManager.rankUpItemCode. Two seconds later,
	/// the tutorial advances if it is still at step 10.
	/// </summary>
	private IEnumerator TutorialOpenPopup(int code)
	{
		yield return new WaitForSeconds(1.5f);
		this.waitForEffect = false;
		this.ResetEvoItem();
		Item item = gamemanager.Instance.itemlist[NetDataManager.Instance.rankUpItemCode];
		this.mSelectGem = null;
		this.mSelectEQ = null;
		this.DetachSocket(this.mEquipSlotOBJ);
		this.DetachSocket(this.mGemSlotOBJ);
		this.AttachSocket(this.mResoultSlotOBJ, item);
		yield return new WaitForSeconds(2f);
		if (TutorialManager.Instance.Step == 10)
		{
			TutorialManager.Instance.SendFINISHED_thisState();
		}
		yield break;
	}

	/// <summary>
	/// Waits 1.5 seconds, then unlocks input. A code of 0 shows popup 100315, re-requests only list
	/// 3, and clears the gem and result slots, but the equipment stays placed.
	/// </summary>
	private IEnumerator OpenPopup(int code)
	{
		yield return new WaitForSeconds(1.5f);
		this.waitForEffect = false;
		if (code == 0)
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100315), null);
			Net.PacketInventoryItemListReq reqmsg = new Net.PacketInventoryItemListReq();
			reqmsg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			reqmsg.type = 3;
			Networker.Instance.mIOCPClient.send(reqmsg, false);
			this.mSelectGem = null;
			this.DetachSocket(this.mGemSlotOBJ);
			this.DetachSocket(this.mResoultSlotOBJ);
		}
		else
		{
			// For a nonzero code, both lists are refreshed and the result item is read from
			// rankUpItemCode.
			this.ResetEvoItem();
			Item item = gamemanager.Instance.itemlist[NetDataManager.Instance.rankUpItemCode];
			BiUtil.SetInt("MainMenu_bClicked_Btn_Hero", 1);
			// Grade 5 and grade 6 each update their own achievement data, and grade 6 also updates
			// the weekly data. Any grade of 5 or more sends a system chat message, colour tag,
			// grade text, space and name, closed by "[-]". For example, grade 6 gives "[aa0000]"
			// plus the grade text plus " name[-]". Grades above 6 send empty grade text with the
			// "[-]" colour.
			if (item.grade >= 5)
			{
				string system_grade = string.Empty;
				string system_gradeColor = "[-]";
				if (item.grade == 5)
				{
					system_grade = BiLocalization.Get(100982);
					system_gradeColor = "[aa7200]";
					AchieveInfo achieveInfo = AchivementManager.Instance.LoadAchieveData();
					achieveInfo.SItemCollect = AchivementManager.Instance.CheckGroupComplete(104, achieveInfo.SItemCollect, 0);
					AchivementManager.Instance.SaveAchieveData(achieveInfo, true);
				}
				else if (item.grade == 6)
				{
					system_grade = BiLocalization.Get(100983);
					system_gradeColor = "[aa0000]";
					AchieveInfo achieveInfo2 = AchivementManager.Instance.LoadAchieveData();
					achieveInfo2.SSItemCollect = AchivementManager.Instance.CheckGroupComplete(109, achieveInfo2.SSItemCollect, 0);
					AchivementManager.Instance.SaveAchieveData(achieveInfo2, true);
					weekInfo info = AchivementManager.Instance.LoadWeekData();
					info.SSItemGet = AchivementManager.Instance.CheckAchieveComplete(8, info.SSItemGet, 0);
					AchivementManager.Instance.SaveWeekData(info, true);
				}
				BiSingleton<NetWorkChat>.Instance.SendSetSystemMessage(string.Concat(new string[]
				{
					system_gradeColor,
					system_grade,
					" ",
					item.name,
					"[-]"
				}));
			}
			// Both selections are nulled before detaching, so the cost label clears. The result
			// slot then shows the new item.
			this.mSelectGem = null;
			this.mSelectEQ = null;
			this.DetachSocket(this.mEquipSlotOBJ);
			this.DetachSocket(this.mGemSlotOBJ);
			this.AttachSocket(this.mResoultSlotOBJ, item);
		}
		yield break;
	}

	/// <summary>
	/// Plays the evolution effect and locks input until the delayed coroutine runs.
	/// </summary>
	private void EQItemRankUp()
	{
		// In tutorial mode there is no server answer, so the result code is set here from the
		// character's Job. Jobs 1 to 4 each have a code, and any other job uses the same code as
		// job 1.
		if (TutorialManager.Instance.bTutorialMode)
		{
			if (NetDataManager.Instance.playCharacter.Job == 1)
			{
				NetDataManager.Instance.rankUpItemCode = 117140;
			}
			else if (NetDataManager.Instance.playCharacter.Job == 2)
			{
				NetDataManager.Instance.rankUpItemCode = 127140;
			}
			else if (NetDataManager.Instance.playCharacter.Job == 3)
			{
				NetDataManager.Instance.rankUpItemCode = 137140;
			}
			else if (NetDataManager.Instance.playCharacter.Job == 4)
			{
				NetDataManager.Instance.rankUpItemCode = 147140;
			}
			else
			{
				NetDataManager.Instance.rankUpItemCode = 117140;
			}
		}
		// A rankUpItemCode of 0 picks the second effect, and any other value picks the first.
		string effectName = (NetDataManager.Instance.rankUpItemCode == 0) ? "BG_common_UI_Evolution_ready_02" : "BG_common_UI_Evolution_ready_01";
		Transform effectPos = base.transform.FindChild("EffectPanel/InChenEffectPos");
		GameObject effect = BiSingleton<EffectMgr>.Instance.GetEffect(effectName, false);
		if (effect != null)
		{
			// The effect copy is parented under InChenEffectPos at local zero with unit scale and
			// moved to the UIEffect layer.
			GameObject effectObj = UnityEngine.Object.Instantiate(effect) as GameObject;
			effectObj.transform.parent = effectPos;
			effectObj.transform.localPosition = Vector3.zero;
			effectObj.transform.localScale = Vector3.one;
			BiUtil.LayerChange(effectObj.transform, "UIEffect");
		}
		this.waitForEffect = true;
		if (TutorialManager.Instance.bTutorialMode)
		{
			if (TutorialManager.Instance.Step == 10)
			{
				TutorialManager.Instance.SendFINISHED_thisState();
			}
			base.StartCoroutine(this.TutorialOpenPopup(NetDataManager.Instance.rankUpItemCode));
		}
		else
		{
			base.StartCoroutine(this.OpenPopup(NetDataManager.Instance.rankUpItemCode));
		}
	}

	/// <summary>
	/// A list answer runs RequstItemList again, continuing the chain until both lists are cached,
	/// and then calls Reset. An InChant answer clears every cached list and requests list 1. An
	/// InSocket answer does nothing here. A rank-up answer starts EQItemRankUp. base.OnRecivePacket
	/// runs for every packet.
	/// </summary>
	public override void OnRecivePacket(int packet)
	{
		if (Net.PacketInventoryItemListAns.getid() != packet)
		{
			if (Net.PacketItemInChantAns.getid() != packet)
			{
				if (Net.PacketInSocketAns.getid() != packet)
				{
					if (Net.PacketItemRankUpAns.getid() == packet)
					{
						this.EQItemRankUp();
					}
				}
			}
			else
			{
				NetDataManager.Instance.item.Clear();
				Net.PacketInventoryItemListReq packetInventoryItemListReq = new Net.PacketInventoryItemListReq();
				packetInventoryItemListReq.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
				packetInventoryItemListReq.type = 1;
				Networker.Instance.mIOCPClient.send(packetInventoryItemListReq, false);
			}
		}
		else if (this.RequstItemList())
		{
			this.Reset();
		}
		base.OnRecivePacket(packet);
	}
}
