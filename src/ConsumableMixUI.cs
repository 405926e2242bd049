/*
 * Runs a crafting popup in which the player picks a target item from an inventory list limited to
 * one item type. For that target, it shows each recipe material slot with owned and required
 * counts, and sends a craft request once each known material is held in the required amount. Owned
 * counts live in mEtcItemList, which is rebuilt from the cached Etc inventory in Reset. Open and
 * the inventory reply call RequestData, which requests whatever is missing and returns true only
 * when both the inventory and the quest list are cached; Reset runs only then. Choosing a material
 * keeps a detail button visible, and the detail panel searches quest rewards for that material so
 * a later click can launch the matching quest.
 */
using System.Collections.Generic;
using UnityEngine;
using Net;

class ConsumableMixUI : GamePopupUI
{
	/// <summary>
	/// Created in BtnSet. Reset, Close and its selection event (wired to OnSelectItem) all depend
	/// on it existing.
	/// </summary>
	ItemMixInventory mInventory;

	UITexture mTargetItem;

	List<GameObject> mMixItemSlot = new List<GameObject>();
	/// <summary>
	/// Maps a material slot object to the item it shows. It is filled only in OnSelectItem, so
	/// OnClickMixSlot finds nothing for empty slots.
	/// </summary>
	Dictionary<GameObject, Item> mMixItemList = new Dictionary<GameObject, Item>();
	/// <summary>
	/// Item code to total count owned, summed over every stack of that code; for example, stacks of
	/// 3 and 4 of one code give 7.
	/// </summary>
	Dictionary<int, int> mEtcItemList = new Dictionary<int, int>();

	Item mSelectItem;

	/// <summary>
	/// Material shown by the detail panel; while it is null, OnClickDetailInfo does nothing.
	/// </summary>
	Item mSelectMatItem;

	UILabel mMixEtcItemName;
	UILabel mMixEtcItemInfo;

	/// <summary>
	/// Slot whose check mark is on; OnClickMixSlot turns that mark off before marking another slot.
	/// </summary>
	GameObject mSelectMixSlot;

	GameObject mDetailInfoBtn;

	// 재료 아이템 정보 UI
	GameObject mMatDetailUI;
	/// <summary>
	/// Quest found by OnClickDetailInfo; StartQuest returns early while it is null.
	/// </summary>
	QuestData mSelectQuestData;

	static Dictionary<string, int> wd;
	public ConsumableMixUI() : base() { }

	/// <summary>
	/// Requests the quest list up front so RequestData and OnClickDetailInfo can find it cached;
	/// BtnSet creates mInventory, which Reset and Close rely on.
	/// </summary>
	public override void Init()
	{
		Net.PacketQuestListReq req = new Net.PacketQuestListReq();
		Networker.Instance.mIOCPClient.send(req);

		mSelectMatItem = null;

		mMatDetailUI = transform.FindChild("ItemMatDetailUI").gameObject;
		mDetailInfoBtn = transform.FindChild("BtnPanel/DetailInfo").gameObject;
		BtnSet();


		base.Init();
	}

	public override void Open()
	{
		// When RequestData is false it has already sent a request, and the reply in OnRecivePacket
		// calls Reset instead.
		if (RequestData())
		{
			Reset();
		}

		base.Open();
	}

	public override void Reset()
	{
		mInventory.isconsumableMix = true;
		mInventory.Reset();
		mInventory.Sort(string.Empty);

		// Counts must be rebuilt before OnSelectItem, because the slot labels read mEtcItemList;
		// re-selecting the remembered target redraws its recipe with fresh counts, for example
		// after a craft.
		InitEtcItem();

		OnSelectItem(mSelectItem);
	}
	void BtnSet()
	{
		SetChildBtn(transform.FindChild("ItemMatDetailUI/BtnPanel").gameObject);      /*재료 상세 아이템 확인*/

		SetChildBtn(transform.FindChild("BtnPanel").gameObject);      /*나가기버튼*/

		Transform mixItemPanel = transform.FindChild("MixTabPanel/BtnPanel/MixItemPanel");
		mMixItemSlot = SetChildBtnList(mixItemPanel.gameObject, "MatItem");
		SetBtnOBJ(transform.FindChild("MixTabPanel/BtnPanel/MixItemPanel/TargetItem").gameObject, "TargetItem", 0);
		mTargetItem = mixItemPanel.FindChild("TargetItem/IconImage").GetComponent<UITexture>();

		Transform GemInventory = transform.FindChild("GemInventory");
		mInventory = GemInventory.gameObject.AddComponent<ItemMixInventory>();
		mInventory.AddItemType( Item.ItemType.Evo);

		mInventory.onSelectedItem += OnSelectItem;

		GameObject mixMenu = transform.FindChild("MixTabPanel/BtnPanel").gameObject;
		SetChildBtn(mixMenu.gameObject);

		Transform mixLabelPanel = transform.FindChild("MixTabPanel/LabelPanel/ItemInfo");
		mMixEtcItemName = mixLabelPanel.FindChild("Name").GetComponent<UILabel>();
		mMixEtcItemInfo = mixLabelPanel.FindChild("Desc").GetComponent<UILabel>();
	}

	/// <summary>
	/// Requires the Etc key in NetDataManager.item, which RequestData guarantees before Reset;
	/// codes missing from itemlist, or whose item is not of the Etc type, are skipped.
	/// </summary>
	void InitEtcItem()
	{
		mEtcItemList.Clear();

		List<Net.InventoryItem> items = NetDataManager.Instance.item[(int)Item.ItemType.Etc].items;

		//2015.05.13 리스트에 없는 항목 처리
		for (int i = 0; i < items.Count; i++)
		{
			if (gamemanager.Instance.itemlist.ContainsKey(items[i].code))
			{
				Item item = gamemanager.Instance.itemlist[items[i].code];

				if (item.type == Item.ItemType.Etc)
				{
					// The first stack of a code seeds 0 so the += below can accumulate across
					// stacks.
					if (mEtcItemList.ContainsKey(items[i].code) == false)
					{
						mEtcItemList.Add(items[i].code, 0);
					}
					mEtcItemList[items[i].code] += items[i].Count;
				}
			}
		}
	}

	/// <summary>
	/// Clears the material choice, hides the detail button and sets the target icon, then fills
	/// each slot from the recipe. A code of 0 leaves the slot blank; a known code shows its icon
	/// and an "owned/required" label, green when owned is at least the required count and white
	/// otherwise (own 3, need 5 gives a white "3/5"). The method ends by selecting the target slot,
	/// or by clearing the selection when the item is null.
	/// </summary>
	void OnSelectItem(Item item)
	{
		mSelectMatItem = null;
		if (mDetailInfoBtn.activeInHierarchy == true)
		{
			mDetailInfoBtn.SetActive(false);
		}

		mSelectItem = item;

		Transform mixItemPanel = transform.FindChild("MixTabPanel/BtnPanel/MixItemPanel");

		if (mSelectItem == null)
		{
			mTargetItem.mainTexture = LoadTexture("Icon/Icon/NoneIcon");
		}
		else
		{
			mTargetItem.mainTexture = LoadTexture("Icon/" + mSelectItem.iconfilename);
		}

		// Cleared so that slots keep no material from a previously selected recipe.
		mMixItemList.Clear();

		if (item == null)
		{
			for (int i = 0; i < mMixItemSlot.Count; ++i)
			{
				GameObject itemObject = mMixItemSlot[i].gameObject;

				UITexture itemIcon = itemObject.transform.FindChild("IconImage").GetComponent<UITexture>();
				UILabel CountLabel = itemObject.transform.FindChild("Count").GetComponent<UILabel>();

				itemIcon.mainTexture = LoadTexture("Icon/NoneIcon");
				CountLabel.text = string.Empty;
			}
		}
		else
		{
			// metCode and metCount are read by slot position, in step with mMixItemSlot.
			MixItemData mixData = DataLoader.m_MixItemDataListList.GetData(item.id);

			for (int i = 0; i < mMixItemSlot.Count; ++i)
			{
				GameObject itemObject = mMixItemSlot[i].gameObject;

				UITexture itemIcon = itemObject.transform.FindChild("IconImage").GetComponent<UITexture>();
				UILabel CountLabel = itemObject.transform.FindChild("Count").GetComponent<UILabel>();

				if (mixData.metCode[i] == 0)
				{
					itemIcon.mainTexture = LoadTexture("Icon/NoneIcon");
					CountLabel.text = string.Empty;
				}
				else
				{
					if (gamemanager.Instance.itemlist.ContainsKey(mixData.metCode[i]) == true)
					{
						Item mixItem = gamemanager.Instance.itemlist[mixData.metCode[i]];
						itemIcon.mainTexture = LoadTexture("Icon/" + mixItem.iconfilename);

						int mixItemCount = 0;

						if (mEtcItemList.ContainsKey(mixData.metCode[i]) == true)
						{
							mixItemCount = mEtcItemList[mixData.metCode[i]];
						}

						int requireCount = mixData.metCount[i];

						string count = mixItemCount + "/" + requireCount;

						CountLabel.text = count;

						if (mixItemCount >= requireCount)
						{
							CountLabel.color = Color.green;
						}
						else
						{
							CountLabel.color = Color.white;
						}

						mMixItemList.Add(mMixItemSlot[i], mixItem);
					}
				}
			}
		}

		GameObject TargetItem = transform.FindChild("MixTabPanel/BtnPanel/MixItemPanel/TargetItem").gameObject;

		// Selecting the target slot shows the target's name and description; passing null unchecks
		// the previous slot and clears the labels.
		if (mSelectItem != null)
		{
			OnClickMixSlot(TargetItem);
		}
		else
		{
			OnClickMixSlot(null);
		}
	}

	/// <summary>
	/// Checks the caches in order (Etc inventory first, then the quest list) and sends at most one
	/// request per call, returning false after sending it.
	/// </summary>
	bool RequestData()
	{
		if (NetDataManager.Instance.item.ContainsKey((int)Item.ItemType.Etc) == false)
		{
			Net.PacketInventoryItemListReq req = new Net.PacketInventoryItemListReq();
			req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			req.type = (int)Item.ItemType.Etc;
			Networker.Instance.mIOCPClient.send(req);

			return false;
		}
		if (NetDataManager.Instance.questList == null)
		{
			Net.PacketQuestListReq req = new Net.PacketQuestListReq();
			Networker.Instance.mIOCPClient.send(req);

			return false;
		}

		return true;
	}

	/// <summary>
	/// Moves the check mark to go and then fills the info labels: the target slot shows the
	/// selected target, and a registered material slot shows its item and stores it in
	/// mSelectMatItem. A null or unregistered slot clears both the labels and the material; with
	/// null, the previous slot is unchecked but mSelectMixSlot still refers to it.
	/// </summary>
	void OnClickMixSlot(GameObject go)
	{
		if (mSelectMixSlot != null)
		{
			mSelectMixSlot.transform.FindChild("CheckImage").gameObject.SetActive(false);
		}

		if (go != null)
		{
			go.transform.FindChild("CheckImage").gameObject.SetActive(true);
			mSelectMixSlot = go;
		}

		// The target slot is matched by name before the lookup because it is never a key in
		// mMixItemList; callers check that mSelectItem is set.
		if (go != null && go.name == "TargetItem")
		{
			mMixEtcItemName.text = mSelectItem.name;
			mMixEtcItemInfo.text = mSelectItem.introduce;
			return;
		}

		Item mixItem;

		if (go == null || mMixItemList.TryGetValue(go, out mixItem) == false)
		{
			mMixEtcItemName.text = string.Empty;
			mMixEtcItemInfo.text = string.Empty;
			mSelectMatItem = null;
			return;
		}

		mMixEtcItemName.text = mixItem.name;
		mMixEtcItemInfo.text = mixItem.introduce;
		mSelectMatItem = mixItem;
	}

	/// <summary>
	/// Entries with code 0 or a code missing from itemlist are skipped, so they never block; for
	/// example, needing 2 and 5 while owning 2 and 4 returns false.
	/// </summary>
	bool IsEnableMix()
	{
		if (mSelectItem == null) { return false; }

		MixItemData mixData = DataLoader.m_MixItemDataListList.GetData(mSelectItem.id);

		for (int i = 0; i < mixData.metCode.Length; ++i)
		{
			if (mixData.metCode[i] == 0) { continue; }

			Item mixItem;

			if (gamemanager.Instance.itemlist.TryGetValue(mixData.metCode[i], out mixItem) == false) { continue; }

			int mixItemCount = 0;

			if (mEtcItemList.ContainsKey(mixData.metCode[i]) == true)
			{
				mixItemCount = mEtcItemList[mixData.metCode[i]];
			}

			int requireCount = mixData.metCount[i];

			if (mixItemCount < requireCount)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Stops with a popup when no target is selected or materials are short; the craft reply is
	/// handled in OnRecivePacket.
	/// </summary>
	void OnClickMixStart()
	{
		if (mSelectItem == null)
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100325));
			return;
		}

		if (IsEnableMix() == false)
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100326));
			return;
		}

		MixItemData mixData = DataLoader.m_MixItemDataListList.GetData(mSelectItem.id);

		Item firstMixItem;
		gamemanager.Instance.itemlist.TryGetValue(mixData.metCode[0], out firstMixItem);

		// Stays 0 unless the first recipe material exists and its type is the enum's zero value;
		// in that case it becomes the instance id of the first Inven stack with that code.
		long mixItemIdx = 0;

		if (firstMixItem != null && firstMixItem.type == 0)
		{
			for (int i = 0; i < NetDataManager.Instance.item[(int)E_INVEN_REG_TYPE.Inven].items.Count; ++i)
			{
				if (NetDataManager.Instance.item[(int)E_INVEN_REG_TYPE.Inven].items[i].code == firstMixItem.id)
				{
					mixItemIdx = NetDataManager.Instance.item[(int)E_INVEN_REG_TYPE.Inven].items[i].id;
					break;
				}
			}
		}


		Net.PacketCraftReq req = new Net.PacketCraftReq();
		req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
		req.CraftCode = mSelectItem.id;
		req.EquipIDX = mixItemIdx;
		Networker.Instance.mIOCPClient.send(req);
	}

	/// <summary>
	/// Fills the panel with the chosen material and a default quest text, then scans the cached
	/// quests from last to first. Each quest that has data has four reward codes checked, and the
	/// first one equal to the material stops the scan: the panel shows a mode label and the quest
	/// name, and the quest is stored. If nothing matches, mSelectQuestData is cleared, so
	/// StartQuest does nothing.
	/// </summary>
	void OnClickDetailInfo()
	{
		if (mSelectMatItem == null)
		{
			return;
		}

		mMatDetailUI.SetActive(true);
		GameObject UIPanel = mMatDetailUI.transform.FindChild("LabelPanel").gameObject;
		mMatDetailUI.transform.FindChild("BGPanel/ItemIcon").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + mSelectMatItem.iconfilename);
		UIPanel.transform.FindChild("name").GetComponent<UILabel>().text = mSelectMatItem.name;
		UIPanel.transform.FindChild("ItemScript").GetComponent<UILabel>().text = mSelectMatItem.introduce;
		UIPanel.transform.FindChild("QuestScript").GetComponent<UILabel>().text /* "재료 획득방법" */ = BiLocalization.Get(100327);

		List<Net.Quest> questList = NetDataManager.Instance.questList;

		//역으로 찾아 가야 속도가 빠를거라 예상해서 역으로 순회
		for (int i = questList.Count - 1; i >= 0; --i)
		{
			QuestData quest = DataLoader.m_QuestDataList.GetData(NetDataManager.Instance.questList[i].QuestCode);

			if (quest != null)
			{
				for (int l = 0; l < 4; ++l)
				{
					Item item = null;

					if (quest.m_reward[l] != 0)
					{
						item = gamemanager.Instance.itemlist[quest.m_reward[l]];
						if (item.id == mSelectMatItem.id)
						{
							string mode = string.Empty;

							// Grade below 7 picks the first label, 7 to 12 the second, and 13 or
							// more the third; grade 10 gives the second.
							if (quest.questGrade < 7)
							{ mode = "노멀"; }
							else if (quest.questGrade < 13 && quest.questGrade < 19)
							{ mode = "하드"; }
							else
							{ mode = "헬"; }

							UIPanel.transform.FindChild("QuestScript").GetComponent<UILabel>().text = mode + " " + quest.m_name;
							mSelectQuestData = quest;

							return;
						}
					}
				}
			}
		}

		mSelectQuestData = null;
	}

	/// <summary>
	/// Groups the cached quests by grade minus one, skipping quests without data (grade 3 goes
	/// under key 2). It writes that grouping, the current grade index, dungeon mode and the
	/// direct-quest flag and id, and only then opens the quest detail popup.
	/// </summary>
	void StartQuest()
	{
		if (mSelectQuestData == null) { return; }

		Dictionary<int, List<Net.Quest>> questList = new Dictionary<int, List<Net.Quest>>();

		List<Net.Quest> netQuests = NetDataManager.Instance.questList;

		for (int i = 0; i < netQuests.Count; ++i)
		{
			int grade = 0;

			QuestData quest = DataLoader.m_QuestDataList.GetData(NetDataManager.Instance.questList[i].QuestCode);

			if (quest == null) { continue; }

			grade = quest.questGrade - 1;

			if (questList.ContainsKey(grade) == false)
			{
				List<Net.Quest> temp = new List<Net.Quest>();

				questList.Add(grade, temp);
			}

			questList[grade].Add(netQuests[i]);
		}

		gamemanager.Instance.m_eGameMode = E_GAME_MODE.DUNGEON;
		gamemanager.Instance.m_IsDirectQuestPopup = true;
		gamemanager.Instance.m_DirectQuestID = mSelectQuestData.m_questID;
		NetDataManager.Instance.questReList = questList;
		NetDataManager.Instance.questCurrent = mSelectQuestData.questGrade - 1;

		QuestDetailUI popup = BiSingleton<UIMgr>.Instance.OpenPopUp("QuestDetailUI", true) as QuestDetailUI;
	}

	public override void OnClick(GameObject go)
	{
		// These four names keep the detail button shown; any other click clears the chosen
		// material and hides the button, so detail info applies only to a material chosen last.
		if (go.name == "MatItem" ||
			go.name == "DetailInfo" ||
			go.name == "QuestStart" ||
			go.name == "UIClose")
		{
			if (mDetailInfoBtn.activeInHierarchy == false)
			{
				mDetailInfoBtn.SetActive(true);
			}
		}
		else
		{
			mSelectMatItem = null;

			if (mDetailInfoBtn.activeInHierarchy == true)
			{
				mDetailInfoBtn.SetActive(false);
			}
		}

		switch (go.name)
		{
			case "QuestStart":
				{
					StartQuest();
					break;
				}
			case "UIClose":
				{
					mMatDetailUI.SetActive(false);
					break;
				}
			case "DetailInfo":
				{
					OnClickDetailInfo();
					break;
				}
			case "TargetItem":
				{
					// Slot clicks are ignored until a target is selected.
					if (mSelectItem != null)
					{
						OnClickMixSlot(go);
					}
					break;
				}
			case "MatItem":
				{
					if (mSelectItem != null)
					{
						OnClickMixSlot(go);
					}
					break;
				}
			case "MixStart":
				{
					OnClickMixStart();
					break;
				}
		}
		base.OnClick(go);
	}

	public override void Close()
	{
		// Clears the inventory's remembered selection and unflags its item so a reopen starts with
		// nothing highlighted.
		if (mInventory.PrevSelectItem != null)
		{
			mInventory.PrevSelectItem.isSelected = false;
		}

		mInventory.PrevSelectObj = null;
		mInventory.PrevSelectItem = null;

		base.Close();
	}

	public override void OnRecivePacket(int packet)
	{
		// The inventory reply rechecks the caches and refreshes. The craft reply requests a fresh
		// Etc inventory, whose answer runs Reset with updated counts.
		if (PacketInventoryItemListAns.getid() == packet)
		{
			if (RequestData())
			{
				Reset();
			}
		}
		else if (PacketQuestListAns.getid() == packet)
		{
		}
		else if (PacketCraftAns.getid() == packet)
		{
			//삭제나 추가한 아이템 처리 패킷을 응답받으면 바로 이쪽에서 
			Net.PacketInventoryItemListReq req = new Net.PacketInventoryItemListReq();
			req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			req.type = (int)Item.ItemType.Etc;
			Networker.Instance.mIOCPClient.send(req);
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100544));
		}

		base.OnRecivePacket(packet);
	}
}
