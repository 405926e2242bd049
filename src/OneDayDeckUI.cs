/*
 * Runs the popup where the player fills four partner slots for the daily dungeon and then starts
 * it. Open restores the slots from PlayerPrefs under a key per DailyCharType, and Reset saves them
 * back before it rebuilds the static unequipped list, the slot widgets, the inventory panel and
 * the player model. Tapping an inventory partner fills the first empty slot, and tapping a slot
 * empties it; each change runs Reset again. Packet answers feed RequestData, which requests the
 * partner list, the character status and the inventory in that order, and Reset runs once all
 * three are loaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class OneDayDeckUI : GamePopupUI
{
	/// <summary>
	/// Preview model built lazily in PlayerSet; Close deletes it and sets it to null, so the next
	/// PlayerSet builds a fresh one.
	/// </summary>
	private UIModel mUIModel;

	/// <summary>
	/// Slot objects in the order BtnSet finds them; EQPartnerSlotSet pairs entry i with
	/// m_EquipPartner[i], so this list must not hold more than the four equip entries.
	/// </summary>
	private List<GameObject> mEQPartnerSlot = new List<GameObject>();

	private OneDayQuestPartnerInventory mOneDayQuestPartnerInventory;

	private Net.PartnerInfo mSelectPartner;

	/// <summary>
	/// Static, so it is shared by every instance. Reset refills it with partners that are not
	/// equipped and whose pet Style matches DailyCharType.
	/// </summary>
	public static List<Net.PartnerInfo> m_UnEquipPartner = new List<Net.PartnerInfo>();

	/// <summary>
	/// Static four-entry slot list in which null marks an empty slot. LoadEqSlot fills it and
	/// SaveEqSlot writes it out as comma-separated IDX values.
	/// </summary>
	public static List<Net.PartnerInfo> m_EquipPartner = new List<Net.PartnerInfo>();

    public override void Init()
	{
		// The inventory component is added once here; Reset later reassigns its selection
		// callback.
		this.mOneDayQuestPartnerInventory = base.transform.FindChild("Itembox2").gameObject.AddComponent<OneDayQuestPartnerInventory>();
		this.BtnSet();
		base.Init();
	}

	public override void Open()
	{
		this.mSelectPartner = null;
		// Slots must be loaded before Reset, because Reset starts with SaveEqSlot; in the other
		// order the old list would overwrite the stored slots.
		this.LoadEqSlot();
		this.Reset();
		base.Open();
	}

	public override void OnTranslation()
	{
		if (base.transform.FindChild("Title/Label") != null)
		{
			base.transform.FindChild("Title/Label").GetComponent<UILabel>().text = BiLocalization.Get(201389);
		}
		base.transform.FindChild("Asset/Dialbox/Label").GetComponent<UILabel>().text = BiLocalization.Get(100889);
		string jobName = string.Empty;
		// Values 1 to 4 pick a fixed job-name string; any other value leaves the name empty, so
		// the label shows only the localized suffix.
		switch (NetDataManager.Instance.DailyCharType)
		{
		case 1:
			jobName = "가디언";
			break;
		case 2:
			jobName = "메이지";
			break;
		case 3:
			jobName = "버서커";
			break;
		case 4:
			jobName = "호크아이";
			break;
		}
		base.transform.FindChild("Itembox2/Status/Label/Lab_Rank").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0} {1}", jobName, BiLocalization.Get(201421)).ToString();
		base.transform.FindChild("Itembox2/Status/Btn_Start/Lab_Challenge").GetComponent<UILabel>().text = BiLocalization.Get(100541);
	}

	private void PlayerSet()
	{
		Transform modelTransform = base.transform.FindChild("Itembox1/Model");
		if (this.mUIModel == null)
		{
			this.mUIModel = UIModel.Create();
			this.mUIModel.Init(modelTransform.GetComponent<UITexture>());
		}
		// The model is rebuilt on every call, which happens on every Reset, using the job name
		// plus "Dummy".
		this.mUIModel.MakeUserChar(gamemanager.Instance.jobname[NetDataManager.Instance.playCharacter.Job] + "Dummy", "freecycle01");
		if (base.transform.FindChild("Itembox1/Model_Status/ModelName/Sprite") != null && base.transform.FindChild("Itembox1/Model_Status/ModelName/Sprite").GetComponent<UISprite>() != null)
		{
			base.transform.FindChild("Itembox1/Model_Status/ModelName/Sprite").GetComponent<UISprite>().spriteName = UIBehaviour.SetCharSpriteName(NetDataManager.Instance.playCharacter.Job);
		}
		else if (base.transform.FindChild("Itembox1/Model_Status/ModelName").GetComponent<UILabel>() != null)
		{
			base.transform.FindChild("Itembox1/Model_Status/ModelName").GetComponent<UILabel>().text = UIBehaviour.SetCharName((byte)gamemanager.Instance.localplayer.player);
		}
		if (base.transform.FindChild("Itembox1/Model_Status/LV/Number") != null)
		{
			// The level is drawn as digit sprites: one digit in Lev1 with Lev2 hidden, or tens in
			// Lev1 and ones in Lev2. For LV 37, Lev1 shows 3 and Lev2 shows 7.
			if (NetDataManager.Instance.playCharacter.LV < 10)
			{
				if (base.transform.FindChild("Itembox1/Model_Status/LV/Number/Lev1") != null)
				{
					base.transform.FindChild("Itembox1/Model_Status/LV/Number/Lev1").GetComponent<UISprite>().spriteName = UIBehaviour.SetNumSpriteName(NetDataManager.Instance.playCharacter.LV);
				}
				if (base.transform.FindChild("Itembox1/Model_Status/LV/Number/Lev2") != null)
				{
					base.transform.FindChild("Itembox1/Model_Status/LV/Number/Lev2").gameObject.SetActive(false);
				}
			}
			else
			{
				int tensDigit = NetDataManager.Instance.playCharacter.LV / 10;
				int onesDigit = NetDataManager.Instance.playCharacter.LV % 10;
				if (base.transform.FindChild("Itembox1/Model_Status/LV/Number/Lev1") != null)
				{
					base.transform.FindChild("Itembox1/Model_Status/LV/Number/Lev1").GetComponent<UISprite>().spriteName = UIBehaviour.SetNumSpriteName(tensDigit);
				}
				if (base.transform.FindChild("Itembox1/Model_Status/LV/Number/Lev2") != null)
				{
					base.transform.FindChild("Itembox1/Model_Status/LV/Number/Lev2").gameObject.SetActive(true);
					base.transform.FindChild("Itembox1/Model_Status/LV/Number/Lev2").GetComponent<UISprite>().spriteName = UIBehaviour.SetNumSpriteName(onesDigit);
				}
			}
		}
		else if (base.transform.FindChild("Itembox1/Model_Status/LV").GetComponent<UILabel>() != null)
		{
			base.transform.FindChild("Itembox1/Model_Status/LV").GetComponent<UILabel>().text = "LV" + NetDataManager.Instance.playCharacter.LV.ToString();
		}
		if (base.transform.FindChild("Itembox1/ProgressBar/Bar") != null)
		{
			base.transform.FindChild("Itembox1/ProgressBar/Bar").GetComponent<UISlider>().value = 0f;
		}
	}

	/// <summary>
	/// Returns true only when partners, character status and the type-2 inventory are all loaded.
	/// Otherwise it sends one request for the first missing piece and returns false, so each answer
	/// in OnRecivePacket moves the chain one step.
	/// </summary>
	private bool RequestData()
	{
		if (NetDataManager.Instance.PartnerData == null)
		{
			Net.PacketPartnerGetListReq packet = new Net.PacketPartnerGetListReq();
			packet.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			Networker.Instance.mIOCPClient.send(packet);
			return false;
		}
		if (NetDataManager.Instance.GetCharacterState(NetDataManager.Instance.playCharacter.CharacterIDX) == null)
		{
			NetDataManager.Instance.characterStatusID = NetDataManager.Instance.playCharacter.CharacterIDX;
			Net.PacketCharacterStatusReq statusReq = new Net.PacketCharacterStatusReq();
			statusReq.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			Networker.Instance.mIOCPClient.send(statusReq);
			return false;
		}
		if (!NetDataManager.Instance.item.ContainsKey(2))
		{
			Net.PacketInventoryItemListReq itemListReq = new Net.PacketInventoryItemListReq();
			itemListReq.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			itemListReq.type = 2;
			Networker.Instance.mIOCPClient.send(itemListReq);
			return false;
		}
		return true;
	}

    public override void Reset()
	{
		// Each Reset writes the current slots to PlayerPrefs first, so every attach or detach is
		// persisted at once.
		this.SaveEqSlot();
		OneDayDeckUI.m_UnEquipPartner.Clear();
		// Equipped partners are matched by IDX, not Code, so a second copy of the same pet with a
		// different IDX still appears in the inventory.
		for (int i = 0; i < NetDataManager.Instance.PartnerData.Length; i++)
		{
			bool isEquipped = false;
			for (int j = 0; j < OneDayDeckUI.m_EquipPartner.Count; j++)
			{
				if (!(OneDayDeckUI.m_EquipPartner[j] == null))
				{
					if (NetDataManager.Instance.PartnerData[i].IDX == OneDayDeckUI.m_EquipPartner[j].IDX)
					{
						isEquipped = true;
						break;
					}
				}
			}
			if (!isEquipped)
			{
				Net.PartnerInfo partnerInfo = NetDataManager.Instance.PartnerData[i];
				PetData data = DataLoader.m_PetDataList.GetData(partnerInfo.Code);
				if (data != null && data.Style == NetDataManager.Instance.DailyCharType)
				{
					OneDayDeckUI.m_UnEquipPartner.Add(partnerInfo);
				}
			}
		}
		this.EQPartnerSlotSet();
		this.mOneDayQuestPartnerInventory.Reset();
		// Reassigned on every Reset. Plain assignment replaces the delegate, so handlers do not
		// pile up.
		this.mOneDayQuestPartnerInventory.onSelectedItem = new OneDayQuestPartnerInventory.delegateOnSelectItem(this.onSelectedItem);
		this.PlayerSet();
		this.ResetCharacterStatus();
		base.Reset();
	}

	private void ResetCharacterStatus()
	{
		// Copies the cached status and item status onto the local player before recalculating, so
		// the displayed abilities match the server data.
		gamemanager.Instance.localplayer.m_CharacterStatus = NetDataManager.Instance.GetCharacterState(NetDataManager.Instance.playCharacter.CharacterIDX);
		gamemanager.Instance.localplayer.m_ItemStatus = NetDataManager.Instance.ItemStatus;
		gamemanager.Instance.localplayer.CalcAbility();
	}

    /// <summary>
    /// All three answers use the same check: RequestData either asks for the next missing piece or,
    /// once complete, lets Reset rebuild the UI.
    /// </summary>
    public override void OnRecivePacket(int packet)
	{


		if (Net.PacketPartnerGetListAns.getid() == packet)
		{
			if (this.RequestData())
			{
				this.Reset();
			}
		}
		else if (Net.PacketCharacterStatusAns.getid() == packet)
		{
			if (this.RequestData())
			{
				this.Reset();
			}
		}
		else if (Net.PacketInventoryItemListAns.getid() == packet && this.RequestData())
		{
			this.Reset();
		}
		base.OnRecivePacket(packet);
	}

	private void BtnSet()
	{
		Transform assetTransform = base.transform.FindChild("Asset");
		this.SetChildBtn(assetTransform.gameObject);
		Transform statusTransform = base.transform.FindChild("Itembox2/Status");
		this.SetChildBtn(statusTransform.gameObject);
		GameObject btnLeft = base.transform.FindChild("Itembox2/Page Indicator/Btn_Left").gameObject;
		UIEventListenerSM.Get(btnLeft).onClick = new UIEventListener.VoidDelegate(this.OnClick);
		GameObject btnRight = base.transform.FindChild("Itembox2/Page Indicator/Btn_Right").gameObject;
		UIEventListenerSM.Get(btnRight).onClick = new UIEventListener.VoidDelegate(this.OnClick);
		Transform gemButton = base.transform.FindChild("Asset/Gem/GemButton");
		Transform goldButton = base.transform.FindChild("Asset/Gold/GoldButton");
		UIEventListenerSM.Get(gemButton.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClick);
		UIEventListenerSM.Get(goldButton.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClick);
		Transform modelParent = base.transform.FindChild("Itembox1/ModelParant");
		// Only children named Model0, Model1 and so on become slots. Count stores the child index
		// i and maps a tapped slot to m_EquipPartner[i].
		this.mEQPartnerSlot.Clear();
		for (int i = 0; i < modelParent.childCount; i++)
		{
			if (modelParent.FindChild("Model" + i) != null)
			{
				GameObject slotObject = modelParent.FindChild("Model" + i).gameObject;
				UIEventListenerSM.Get(slotObject).onClick += new UIEventListener.VoidDelegate(this.onSelectedEQItem);
				UIEventListenerSM.Get(slotObject).Count = i;
				this.mEQPartnerSlot.Add(slotObject);
			}
		}
		GameObject modelObject = base.transform.FindChild("Itembox1/Model").gameObject;
		UIEventListenerSM.Get(modelObject).onDrag += new UIEventListener.VectorDelegate(this.OnDrag);
	}

	private void EQPartnerSlotSet()
	{
		for (int i = 0; i < this.mEQPartnerSlot.Count; i++)
		{
			GameObject slotObject = this.mEQPartnerSlot[i];
			UITexture iconTexture = slotObject.transform.FindChild("Texture").GetComponent<UITexture>();
			UILabel levelLabel = slotObject.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>();
			slotObject.transform.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = string.Empty;
			slotObject.transform.FindChild("Grade").GetComponent<UISprite>().spriteName = string.Empty;
			// Every slot is first cleared to the empty icon and blank labels, so a slot whose
			// partner was removed or does not match Style is shown empty.
			iconTexture.mainTexture = this.LoadTexture("Icon/NoneIcon");
			if (slotObject.transform.FindChild("ProgressBar/Bar") != null)
			{
				slotObject.transform.FindChild("ProgressBar/Bar").gameObject.SetActive(false);
				slotObject.transform.FindChild("ProgressBar/Bar").GetComponent<UISlider>().value = 0f;
			}
			iconTexture.color = Color.white;
			levelLabel.text = string.Empty;
			if (OneDayDeckUI.m_EquipPartner[i] != null)
			{
				Net.PartnerInfo partnerInfo = OneDayDeckUI.m_EquipPartner[i];
				PetData data = DataLoader.m_PetDataList.GetData(partnerInfo.Code);
				if (data != null)
				{
					if (data.Style == NetDataManager.Instance.DailyCharType)
					{
						slotObject.transform.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = partnerInfo.AbilityLV.ToString() + ". " + BiSingleton<UIMgr>.Instance.PartnerName(data.Name);
						slotObject.transform.FindChild("Grade").GetComponent<UISprite>().spriteName = gamemanager.Instance.GetSpriteNameByGrade(data.Grade);
						short partnerLevel = partnerInfo.LV;
						// Level 0 shows nothing. A level below maxLevel shows "+LV", and reaching
						// the cap shows "+Max": with maxLevel 10, LV 5 gives "+5" and LV 10 gives
						// "+Max".
						if (partnerLevel != 0)
						{
							if (data.maxLevel>partnerInfo.LV)
							{
								levelLabel.text = "+" + partnerLevel.ToString();
							}
							else
							{
								levelLabel.text = "+Max";
							}
						}
						else
						{
							slotObject.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = string.Empty;
						}
						iconTexture.mainTexture = this.LoadTexture("Icon/" + data.iconFileName);

					}
				}
			}
		}
	}

	/// <summary>
	/// The slot index comes from the Count set in BtnSet. Tapping an occupied slot detaches its
	/// partner, and tapping an empty one does nothing.
	/// </summary>
	public void onSelectedEQItem(GameObject Obj)
	{
		int count = UIEventListenerSM.Get(Obj).Count;
		if (OneDayDeckUI.m_EquipPartner.Count > count)
		{
			if (OneDayDeckUI.m_EquipPartner[count] != null)
			{
				this.mSelectPartner = OneDayDeckUI.m_EquipPartner[count];
				this.PartnerDettachEQ(Obj);
			}
		}
	}

	/// <summary>
	/// A partner is refused with popup 100278 if any equipped partner has the same Code or counts
	/// as the same pet under IsSamePet, so no pet appears twice in the deck.
	/// </summary>
	public void onSelectedItem(Net.PartnerInfo _partnerinfo, GameObject selectobj)
	{
		for (int i = 0; i < OneDayDeckUI.m_EquipPartner.Count; i++)
		{
			if (!(OneDayDeckUI.m_EquipPartner[i] == null))
			{
				if (OneDayDeckUI.m_EquipPartner[i].Code == _partnerinfo.Code)
				{
					BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100278), null);
					return;
				}
				if (DataLoader.m_PetDataList.IsSamePet(OneDayDeckUI.m_EquipPartner[i].Code, _partnerinfo.Code))
				{
					BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100278), null);
					return;
				}
			}
		}
		this.mSelectPartner = _partnerinfo;
		this.PartnerAttachEQ(selectobj);
	}

	private void PartnerDettachEQ(GameObject Obj)
	{
		// The last slot holding the selected IDX wins; slotIndex stays -1 only if none does, and the
		// caller always passes an equipped partner.
		int slotIndex = -1;
		for (int i = 0; i < OneDayDeckUI.m_EquipPartner.Count; i++)
		{
			if (OneDayDeckUI.m_EquipPartner[i] != null)
			{
				if (OneDayDeckUI.m_EquipPartner[i].IDX == this.mSelectPartner.IDX)
				{
					slotIndex = i;
				}
			}
		}
		if (OneDayDeckUI.m_EquipPartner.Count > slotIndex)
		{
			OneDayDeckUI.m_EquipPartner[slotIndex] = null;
			this.Reset();
		}
	}

	/// <summary>
	/// Fills the first empty slot, checked in order 0 to 3, and relies on LoadEqSlot having created
	/// four entries. When all four are taken it shows popup 100279.
	/// </summary>
	private void PartnerAttachEQ(GameObject selectobj)
	{
		if (this.mSelectPartner != null)
		{
			if (OneDayDeckUI.m_EquipPartner[0] == null)
			{
				OneDayDeckUI.m_EquipPartner[0] = this.mSelectPartner;
				this.Reset();
			}
			else if (OneDayDeckUI.m_EquipPartner[1] == null)
			{
				OneDayDeckUI.m_EquipPartner[1] = this.mSelectPartner;
				this.Reset();
			}
			else if (OneDayDeckUI.m_EquipPartner[2] == null)
			{
				OneDayDeckUI.m_EquipPartner[2] = this.mSelectPartner;
				this.Reset();
			}
			else if (OneDayDeckUI.m_EquipPartner[3] == null)
			{
				OneDayDeckUI.m_EquipPartner[3] = this.mSelectPartner;
				this.Reset();
			}
			else
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100279), null);
			}
		}
	}


	/// <summary>
	/// Returns true unconditionally, so the start button goes straight to PrepareLoadStart.
	/// </summary>
	private bool CanStart()
	{


		return true;
	}

	/// <summary>
	/// Only the OK button starts loading; any other button closes without action.
	/// </summary>
	private void PopupSureEnter(OkPopupUI.Button button)
	{
		if (button == OkPopupUI.Button.OK)
		{
			this.PrepareLoadStart();
		}
	}

	public void OneDayDungeonStart()
	{
		if (this.CanStart())
		{
			this.PrepareLoadStart();
		}
	}

	/// <summary>
	/// m_playquestid is set by OneDayQuestUI.SetSelectQuestInfo. The mode and scene fields are set
	/// before the map opens and loading starts, so the load sees the daily dungeon settings.
	/// </summary>
	private void PrepareLoadStart()
	{
		gamemanager.Instance.timeOut = 2f;
		QuestData qd = DataLoader.m_QuestDataList.GetData(gamemanager.Instance.m_playquestid);
		gamemanager.Instance.m_eGameMode = E_GAME_MODE.TODADYDUNGEON;
		gamemanager.Instance.prevscene = gamemanager.Instance.currentscene;
		gamemanager.Instance.currentscene = qd.m_map;
		gamemanager.Instance.addscene = "DungeonMode";
		string mapFilePath = "MapData/" + qd.m_file;
		DungeonMap.Instance.OpenMap(mapFilePath);
		loadingscene.StartLoad();
	}

	public override void Loop()
	{
		base.Loop();
	}

    public override void OnClick(GameObject go)
	{
		string name = go.name;
		switch (name)
		{
		case "Btn_Token":
			break;
		case "Btn_Start":
			this.OneDayDungeonStart();
			break;
		}
		base.OnClick(go);
	}

    public override void OnDrag(GameObject go, Vector2 delta)
	{
		if (go.name == "Model" && this.mUIModel != null)
		{
			// Horizontal drag spins the model, with the sign flipped so the model follows the
			// finger.
			this.mUIModel.Rotate(-delta.x);
		}
	}

	public override void Close()
	{
		// Frees the preview model; PlayerSet creates a new one on the next Open.
		UIModel.Delete(this.mUIModel);
		this.mUIModel = null;
		base.Close();
	}

	public override void OnUserInfoReset()
	{


		base.OnUserInfoReset();
	}

	/// <summary>
	/// Always produces exactly four entries. Stored text such as "12,0,34,0" is split on commas; if
	/// it does not have exactly four non-empty parts, every IDX stays 0.
	/// </summary>
	private void LoadEqSlot()
	{
		OneDayDeckUI.m_EquipPartner.Clear();
		long[] savedIdx = new long[4];
		string key = "dailyslot_" + NetDataManager.Instance.DailyCharType;
		if (PlayerPrefs.HasKey(key))
		{
			string savedValue = PlayerPrefs.GetString(key);
			Debug.Log(">>>>>>>>> value:" + savedValue);
			string[] savedEntries = savedValue.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			if (savedEntries.Length == 4)
			{
				for (int i = 0; i < savedEntries.Length; i++)
				{
					// A part that fails to parse leaves its IDX at 0.
					long.TryParse(savedEntries[i], out savedIdx[i]);
				}
			}
		}
		for (int j = 0; j < savedIdx.Length; j++)
		{
			Net.PartnerInfo partnerInfo = NetDataManager.Instance.FinePartner(savedIdx[j]);
			if (partnerInfo != null)
			{
				PetData data = DataLoader.m_PetDataList.GetData(partnerInfo.Code);
				// A found partner whose pet data is missing or whose Style differs from the
				// current DailyCharType becomes an empty slot.
				if (data == null || data.Style != NetDataManager.Instance.DailyCharType)
				{
					OneDayDeckUI.m_EquipPartner.Add(null);
						continue;
				}
			}
			// If FinePartner finds nothing, partnerInfo is null here, so the slot is stored as
			// empty.
			OneDayDeckUI.m_EquipPartner.Add(partnerInfo);	
		}
	}

	/// <summary>
	/// Writes the slots in LoadEqSlot's format: empty slots as 0, the others as IDX, joined by
	/// commas. For example, [IDX 12, empty, IDX 34, empty] becomes "12,0,34,0".
	/// </summary>
	private void SaveEqSlot()
	{
		string key = "dailyslot_" + NetDataManager.Instance.DailyCharType;
		string savedValue = string.Empty;
		for (int i = 0; i < OneDayDeckUI.m_EquipPartner.Count; i++)
		{
			if (OneDayDeckUI.m_EquipPartner[i] == null)
			{
				savedValue += 0;
			}
			else
			{
				savedValue += OneDayDeckUI.m_EquipPartner[i].IDX;
			}
			if (i != OneDayDeckUI.m_EquipPartner.Count - 1)
			{
				savedValue += ",";
			}
		}
		Debug.Log(">>>>>>> key :" + key);
		Debug.Log(">>>>>>> data :" + savedValue);
		PlayerPrefs.SetString(key, savedValue);
		PlayerPrefs.Save();
	}
}
