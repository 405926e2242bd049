/*
 * Drives the quest selection popup: it lists the quests of one rank, or of the elite or challenge
 * sets, shows the chosen quest's details or rewards, and starts that quest alone, with a chosen
 * peer, or as a batch of auto-clear runs. Open reads shared NetDataManager and gamemanager state,
 * picks the game mode from currentLevel, fills the list, then calls RequstInfo, which sends one
 * data request per call. OnRecivePacket routes each matching reply back into RequstInfo or
 * RequestPartnerInfo until nothing is missing. At the end of the start chain, the accept answer
 * calls QuestStart, which loads the dungeon map. The static questStartRequst flag stops a second
 * start chain while one is pending, and questSelectState indexes questList for every detail, raid
 * and start step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class QuestDetailUI : GamePopupUI
{
	/// <summary>
	/// Panel whose drag rotates the peer preview model; BtnSet adds OnDrag to its drag event, and
	/// OnDrag only acts when the dragged object is named ModelPanel.
	/// </summary>
	public GameObject modelpanel;

	/// <summary>
	/// Starts at -1, meaning no list has been assigned yet. 98 selects challenge mode and 97 elite
	/// mode in Open and QuestStart. Any other value is a rank index into questReList, and the title
	/// shows that index plus one.
	/// </summary>
	private int currentLevel = -1;

	/// <summary>
	/// Toggle buttons of the main tab row, returned by SetChildBtnList in BtnSet; ReGameCheck sets
	/// their values, so BtnSet must run first.
	/// </summary>
	private List<GameObject> mainTabOBJ = new List<GameObject>();

	[NonSerialized]
	public List<Net.Quest> questList = new List<Net.Quest>();

	/// <summary>
	/// Set true by QuestListSet when a list for the next rank exists and never set back to false
	/// here; while false, SubTabInfoReset may show the "new" marker on the first quest.
	/// </summary>
	public bool isNextStage;

	/// <summary>
	/// Highlight that marks the selected quest row; Init finds it once, and SelectImagePosSet and
	/// SelectImagePosReset move it onto the chosen row.
	/// </summary>
	private GameObject SelectImage;

	/// <summary>
	/// Index of the selected quest in questList; -1 means none, and both start buttons then show a
	/// "select a quest" popup. Close and QuestListReset set it to 0.
	/// </summary>
	public int questSelectState = -1;

	public int mainTabState;

	public int subTabState;

	/// <summary>
	/// Static guard set when a start chain begins so repeated taps send nothing more; Open and
	/// OnErrorPacket clear it so the player can try again.
	/// </summary>
	public static bool questStartRequst;

	/// <summary>
	/// Index of the chosen peer, shared by questPeerUserList and userListObj because both use the
	/// same order.
	/// </summary>
	private int userSelectState;

	/// <summary>
	/// Rows of the peer list, created on demand by UserListObjReset and only grown, never removed,
	/// in this class.
	/// </summary>
	private List<GameObject> userListObj = new List<GameObject>();

	/// <summary>
	/// Static so other code can reach the AP labels; Open looks them up again on every open.
	/// </summary>
	public static UILabel m_ApNow;

	public static UILabel m_ApMax;

	public static UILabel m_ApTime;

	private UIToggle mContinueToggle;

	/// <summary>
	/// True for a multi-run raid and false for a single run; SetCtrlEndEliteQuest reads it to
	/// decide how many elite chances to take off.
	/// </summary>
	private bool m_bAllAutoClear;

	/// <summary>
	/// Server quest code of the quest last shown by SubTabInfoReset; refill, chance checks and the
	/// elite end handler look the quest up with it.
	/// </summary>
	public int m_SelQuestID;

	/// <summary>
	/// Account index of the chosen peer, or 0 when playing alone; RequestPartnerInfo only fills
	/// LFriendAIdx when it is nonzero.
	/// </summary>
	private int userSelectChaID;

	/// <summary>
	/// Row object the highlight was last placed on, kept so SelectImagePosReset can move the
	/// highlight back after the list scrolls.
	/// </summary>
	private GameObject selecttargetObj;

	private GameObject m_playerobject;

	/// <summary>
	/// Static preview model of the chosen peer; createplayerobject and Close delete the old one, so
	/// at most one exists through this field.
	/// </summary>
	public static UIModel mUIModel;

	public Vector3 CharacterSize;

	private GameObject rotateParantOBJ;

	/// <summary>
	/// Looks up the highlight once, before base initialisation, because Close and the highlight
	/// helpers use the field without finding it again.
	/// </summary>
	public override void Init()
	{
		this.SelectImage = base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel/SelectImage").gameObject;
		this.SelectImage.SetActive(true);
		base.Init();
	}

	/// <summary>
	/// On disconnect the popup closes itself through UIMgr before the base handler runs.
	/// </summary>
	public override void Diconnected()
	{
		BiSingleton<UIMgr>.Instance.ClosePopUp(this);
		base.Diconnected();
	}

	public override void Open()
	{
		// Negative sp values are shown as 0, so the label never shows a minus sign.
		if (NetDataManager.Instance.userData.sp >= 0)
		{
			base.transform.FindChild("PopupPanel/QuestDetailPanel/KP/KP").GetComponent<UILabel>().text = NetDataManager.Instance.userData.sp.ToString();
		}
		else
		{
			base.transform.FindChild("PopupPanel/QuestDetailPanel/KP/KP").GetComponent<UILabel>().text = "0";
		}
		// Button hookup must come before ReGameCheck, which reads the toggles that BtnSet stores
		// in mainTabOBJ.
		this.BtnSet();
		// On the first open the list comes straight from the current rank and the game mode is
		// left as it is. On later opens the currentLevel left by the previous QuestListSet call
		// decides the mode: 98 challenge, 97 elite, else dungeon.
		if (this.currentLevel == -1)
		{
			this.questList = NetDataManager.Instance.questReList[NetDataManager.Instance.questCurrent];
			this.currentLevel = NetDataManager.Instance.questCurrent;
			this.QuestListReset();
		}
		else if (this.currentLevel == 98)
		{
			gamemanager.Instance.m_eGameMode = E_GAME_MODE.CHALLENGE;
			// Challenge mode hides the KP display and the play-together button.
			base.transform.FindChild("PopupPanel/QuestDetailPanel/KP").gameObject.SetActive(false);
			base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/QuestStartTogether").gameObject.SetActive(false);
		}
		else if (this.currentLevel == 97)
		{
			gamemanager.Instance.m_eGameMode = E_GAME_MODE.ELITE;
		}
		else
		{
			gamemanager.Instance.m_eGameMode = E_GAME_MODE.DUNGEON;
		}
		// Applied before the list is filled again, so a quest just played can reselect its main
		// tab.
		this.ReGameCheck();
		QuestDetailUI.m_ApMax = base.transform.FindChild("PopupPanel/QuestDetailPanel/LabelPanel/Max").GetComponent<UILabel>();
		QuestDetailUI.m_ApNow = base.transform.FindChild("PopupPanel/QuestDetailPanel/LabelPanel/Now").GetComponent<UILabel>();
		QuestDetailUI.m_ApTime = base.transform.FindChild("PopupPanel/QuestDetailPanel/LabelPanel/Time").GetComponent<UILabel>();
		// The direct variant selects the quest given by m_DirectQuestID and scrolls to it; the
		// normal variant selects the first quest and resets the scroll.
		if (gamemanager.Instance.m_IsDirectQuestPopup)
		{
			this.QuestListSet_Twice(NetDataManager.Instance.questReList, NetDataManager.Instance.questCurrent);
		}
		else
		{
			this.QuestListSet(NetDataManager.Instance.questReList, NetDataManager.Instance.questCurrent);
		}
		if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.ELITE)
		{
			base.transform.FindChild("LabelPanel/Title").GetComponent<UILabel>().text = "엘리트퀘스트";
		}
		else if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.CHALLENGE)
		{
			base.transform.FindChild("LabelPanel/Title").GetComponent<UILabel>().text = "영웅퀘스트";
		}
		else
		{
			// For example, questCurrent 2 gives the title "3" followed by the rank word.
			int rank = NetDataManager.Instance.questCurrent + 1;
			base.transform.FindChild("LabelPanel/Title").GetComponent<UILabel>().text = rank + "랭크";
		}
		// Clearing the start guard here drops any start chain left pending from an earlier open.
		// RequstInfo then begins fetching whatever player data is still missing.
		this.ResetAP();
		QuestDetailUI.questStartRequst = false;
		this.RequstInfo();
	}

	public override void Close()
	{
		// Frees the static preview model so it does not outlive the popup; the next peer selection
		// builds a new one.
		if (QuestDetailUI.mUIModel != null)
		{
			UIModel.Delete(QuestDetailUI.mUIModel);
		}
		// Selection goes back to the first row rather than to -1, so a reopened popup already has
		// a quest selected.
		this.questSelectState = 0;
		this.SelectImage.SetActive(true);
		base.Close();
	}

	public override void OnRecivePacket(int packet)
	{
		// After an auto clear the server has changed AP, so only the AP labels are redrawn.
		if (Net.PackeQuestAutoClearAns.getid() == packet)
		{
			this.ResetAP();
		}
		else if (Net.PackeEliteQuestRefillAns.getid() == packet)
		{
			// An elite refill gives three chances: the local copy is set to 3 and one more
			// purchase is counted, matching the amount offered in BuyRaidCost, before the list and
			// buttons are redrawn.
			Net.Quest quest = NetDataManager.Instance.findquest(this.m_SelQuestID);
			if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.ELITE)
			{
				quest.ClearCnt = 3;
				quest.ChargeCnt++;
			}
			this.QuestListReset();
		}
		else if (Net.PacketQuestAcceptAns.getid() == packet)
		{
			// On accept, the chosen peer's nickname is copied into the friend data before
			// QuestStart loads the dungeon.
			if (NetDataManager.Instance.questFriendData != null)
			{
				NetDataManager.Instance.questFriendData.nickName = NetDataManager.Instance.questPeerUserList[this.userSelectState].NickName;
			}
			this.QuestStart();
		}
		else if (Net.PacketAccounGetBINAns.getid() != packet)
		{
			// Replies to the RequstInfo chain call RequstInfo again, which sends the next missing
			// request or nothing once all data is present.
			if (Net.PacketSkillOwnListReq.getid() == packet || Net.PacketCharacterStatusReq.getid() == packet || Net.PacketPartnerGetListReq.getid() == packet || Net.PacketInventoryItemListAns.getid() == packet)
			{
				this.RequstInfo();
			}
			else if (Net.PacketQuestGetPeerListAns.getid() == packet)
			{
				// With no playing friends and no other players, a new object named QuestStartAlone
				// is passed to OnClick. Because OnClick dispatches on the name, this follows the
				// solo start path.
				if (NetDataManager.Instance.m_PlayingFriendCount == 0 && NetDataManager.Instance.m_PlayingOtherCount == 0)
				{
					this.OnClick(new GameObject("QuestStartAlone"));
				}
				else
				{
					this.UserSelectPopupOpen(true);
				}
			}
			else if (Net.PacketFriendListAns.getid() != packet)
			{
				if (Net.PacketAccounGetBINAns.getid() != packet)
				{
					// Replies in the start chain continue RequestPartnerInfo, which ends by
					// sending the quest accept request.
					if (Net.PacketMarketListAns.getid() == packet || Net.PackeOneDayUserDataAns.getid() == packet || Net.PacketPartnerInfoAns.getid() == packet)
					{
						this.RequestPartnerInfo();
					}
				}
			}
		}
	}

	/// <summary>
	/// Registers click handlers on the children of the quest button panel, the peer popup buttons
	/// and the root button panel. It keeps the main tab toggles in mainTabOBJ and subscribes OnDrag
	/// to the model panel.
	/// </summary>
	private void BtnSet()
	{
		GameObject btnPanel = base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel").gameObject;
		base.SetChildBtn(btnPanel);
		GameObject mainTab = base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/MainTab").gameObject;
		this.mainTabOBJ = base.SetChildBtnList(mainTab, "MainTab");
		GameObject userSelectBtnPanel = base.transform.FindChild("PopupPanel/QuestDetailPanel/UserSelectPopup/AniPanel/BtnPanel").gameObject;
		base.SetChildBtn(userSelectBtnPanel);
		GameObject continueEnable = btnPanel.transform.FindChild("ContinueEnable").gameObject;
		Transform rootBtnPanel = base.transform.FindChild("BtnPanel");
		base.SetChildBtn(rootBtnPanel.gameObject);
		UIEventListenerSM.Get(this.modelpanel).onDrag += new UIEventListener.VectorDelegate(this.OnDrag);
	}

	/// <summary>
	/// Drag rotates the preview model opposite to horizontal finger movement; the base handler
	/// still runs for every drag.
	/// </summary>
	public override void OnDrag(GameObject go, Vector2 delta)
	{
		string name = go.name;
		if (name == "ModelPanel")
		{
			if (QuestDetailUI.mUIModel != null)
			{
				QuestDetailUI.mUIModel.Rotate(-delta.x);
			}
		}
		base.OnDrag(go, delta);
	}

	/// <summary>
	/// Sends at most one request per call, in a fixed order: skill list, character status, partner
	/// list, inventory type 1, equipment (type 2), then inventory type 3. Each reply comes back
	/// through OnRecivePacket and calls this again. For example, with skills and status cached but
	/// no partner data, one call sends only the partner request, and the next call moves on to the
	/// inventory. When everything is cached, nothing is sent.
	/// </summary>
	public void RequstInfo()
	{
		if (!NetDataManager.Instance.myActiveSkillCode.ContainsKey(gamemanager.Instance.localplayer.player))
		{
			Net.PacketSkillOwnListReq packet = new Net.PacketSkillOwnListReq();
			packet.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			packet.Readtype = 1;
			Networker.Instance.mIOCPClient.send(packet, false);
		}
		else if (NetDataManager.Instance.GetCharacterState(NetDataManager.Instance.playCharacter.CharacterIDX) == null)
		{
			NetDataManager.Instance.characterStatusID = NetDataManager.Instance.playCharacter.CharacterIDX;
			Net.PacketCharacterStatusReq packet2 = new Net.PacketCharacterStatusReq();
			packet2.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			Networker.Instance.mIOCPClient.send(packet2, false);
		}
		else if (NetDataManager.Instance.PartnerData == null)
		{
			Net.PacketPartnerGetListReq packet3 = new Net.PacketPartnerGetListReq();
			packet3.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			Networker.Instance.mIOCPClient.send(packet3, false);
		}
		else if (!NetDataManager.Instance.item.ContainsKey(1))
		{
			Net.PacketInventoryItemListReq packet4 = new Net.PacketInventoryItemListReq();
			packet4.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			packet4.type = 1;
			Networker.Instance.mIOCPClient.send(packet4, false);
		}
		else if (!NetDataManager.Instance.item.ContainsKey((int)E_INVEN_REG_TYPE.Equip) && !BaseController.CheckNotHaveWeapon())
		{
			Net.PacketInventoryItemListReq packet5 = new Net.PacketInventoryItemListReq();
			packet5.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			packet5.type = 2;
			Networker.Instance.mIOCPClient.send(packet5, false);
		}
		else if (!NetDataManager.Instance.item.ContainsKey(3))
		{
			Net.PacketInventoryItemListReq packet6 = new Net.PacketInventoryItemListReq();
			packet6.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			packet6.type = 3;
			Networker.Instance.mIOCPClient.send(packet6, false);
		}
	}

	/// <summary>
	/// Confirm handler for the challenge entry popup: OK starts the quest alone and records the
	/// start time; Cancel does nothing.
	/// </summary>
	private void OkPopUpClickOn(OkPopupUI.Button state)
	{
		if (state == OkPopupUI.Button.OK)
		{
			NetDataManager.Instance.selectPeerList = null;
			gamemanager.Instance.bSoloPlay = true;
			gamemanager.Instance.m_fStartTime = Time.realtimeSinceStartup;
			this.QuestRequst();
		}
	}

	/// <summary>
	/// Runs when m_playquestid holds the quest just played, which QuestStart sets. It selects main
	/// tab questGrade - 1, so grade 3 selects tab 2. It then clears the id so this happens only
	/// once after returning.
	/// </summary>
	private void ReGameCheck()
	{
		if (gamemanager.Instance.m_playquestid != 0)
		{
			QuestData data = DataLoader.m_QuestDataList.GetData(gamemanager.Instance.m_playquestid);
			if (data != null)
			{
				this.mainTabState = data.questGrade - 1;
				for (int i = 0; i < this.mainTabOBJ.Count; i++)
				{
					this.mainTabOBJ[i].GetComponent<UIToggle>().value = (i == this.mainTabState);
				}
				this.QuestListReset();
			}
			gamemanager.Instance.m_playquestid = 0;
		}
	}

	public override void OnClick(GameObject go)
	{
		// Count is the index stored on the clicked object's listener, such as a tab index or a
		// peer row index, and each branch reads it as that.
		int count = UIEventListenerSM.Get(go).Count;
		string name = go.name;
		// Quest rows are named "item0" to "itemN", where N is the list count minus one; any match
		// is handled as a list click with Count as the selected index.
		for (int i = 0; i < this.questList.Count; i++)
		{
			string b = "item" + i;
			if (go.name == b)
			{
				name = "QuesetList";
				break;
			}
		}
		if (name == "QuesetList")
		{
			this.questSelectState = count;
			this.SubTabInfoReset();
			this.SelectImagePosSet(go);
			// In the tutorial's list-select state, choosing a quest moves the tutorial state
			// machine on.
			if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.m_PlayMakerFsm.ActiveStateName == "QuestListSelect")
			{
				TutorialManager.Instance.m_PlayMakerFsm.SendEvent("NEXT");
			}
		}
		else if (name == "TabBtn0")
		{
			this.subTabState = 0;
			this.SubTabInfoReset();
		}
		else if (name == "TabBtn1")
		{
			this.subTabState = 1;
			this.SubTabInfoReset();
		}
		else if (name == "QuestStartAlone")
		{
			// Tutorial step 3 is finished by either start button, before the selection check runs.
			if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 3)
			{
				TutorialManager.Instance.SendFINISHED_thisState();
			}
			if (this.questSelectState == -1)
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup("퀘스트를 선택해주세요.", null);
				return;
			}
			// Challenge entries are capped at 5 a day by m_ChallengerChance. Below the cap a
			// confirm popup opens, and OkPopUpClickOn starts the quest only on OK.
			if (this.currentLevel == 98)
			{
				if (NetDataManager.Instance.m_ChallengerChance >= 5)
				{
					BiSingleton<UIMgr>.Instance.OpenOKPopup("모든 도전기회를 사용했습니다 \n 내일 다시 도전하세요", null);
					return;
				}
				BiSingleton<UIMgr>.Instance.OpenOKCancelPopup("영웅 퀘스트는 심복과 자동전투가 적용되지 않습니다. 입장하시겠습니까?", new OkPopupUI.OkPopUpClickOn(this.OkPopUpClickOn));
				gamemanager.Instance.m_eGameMode = E_GAME_MODE.CHALLENGE;
				return;
			}
			// Solo play clears any chosen peer and peer account id, so RequestPartnerInfo sends no
			// friend id.
			NetDataManager.Instance.selectPeerList = null;
			gamemanager.Instance.bSoloPlay = true;
			this.userSelectChaID = 0;
			// The tutorial starts at once without the server accept request and turns off the
			// button's collider, so a second tap cannot start it again.
			if (TutorialManager.Instance.bTutorialMode)
			{
				TutorialManager.Instance.m_bReturnVillage = false;
				this.QuestStart();
				go.GetComponent<BoxCollider>().enabled = false;
			}
			else
			{
				gamemanager.Instance.m_fStartTime = Time.realtimeSinceStartup;
				this.QuestRequst();
			}
		}
		else if (name == "QuestStartTogether")
		{
			if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 3)
			{
				TutorialManager.Instance.SendFINISHED_thisState();
			}
			if (this.questSelectState == -1)
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup("퀘스트를 선택해주세요.", null);
				return;
			}
			// In challenge mode, group play is refused once the selected quest's ChargeCnt reaches
			// 5.
			if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.CHALLENGE)
			{
				Net.Quest quest = NetDataManager.Instance.findquest(this.m_SelQuestID);
				string text = "모든 도전기회를 사용했습니다.\n 내일 다시 도전하세요.";
				if (quest.ChargeCnt >= 5)
				{
					BiSingleton<UIMgr>.Instance.OpenOKPopup(text, null);
					return;
				}
			}
			gamemanager.Instance.bSoloPlay = false;
			if (TutorialManager.Instance.bTutorialMode)
			{
				this.QuestStart();
			}
			else if (NetDataManager.Instance.questPeerUserList.Count == 0)
			{
				Net.PacketQuestGetPeerListReq packet = new Net.PacketQuestGetPeerListReq();
				Networker.Instance.mIOCPClient.send(packet, false);
			}
			else
			{
				this.OnRecivePacket(Net.PacketQuestGetPeerListAns.getid());
			}
		}
		else if (name == "MainTab")
		{
			// Main tab index 2 only shows a warning popup and leaves the current tab unchanged.
			if (count == 2)
			{
				BiSingleton<UIMgr>.Instance.OpenWarningPopup(warningText.NotReady);
				return;
			}
			this.mainTabState = count;
			this.QuestListReset();
		}
		else if (name == "ChaSelectOn")
		{
			// Both the player and the chosen peer must have the weapons their job needs; each case
			// shows its own localized message.
			if (BaseController.CheckNotHaveWeapon())
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100196), null);
				return;
			}
			if (this.CheckNotHaveWeapon(NetDataManager.Instance.frienddata))
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100246), null);
				return;
			}
			if (QuestDetailUI.questStartRequst)
			{
				return;
			}
			// Marks the start chain as pending, records the chosen peer for QuestStart, then asks
			// RequestPartnerInfo for any missing data.
			QuestDetailUI.questStartRequst = true;
			NetDataManager.Instance.selectPeerList = NetDataManager.Instance.questPeerUserList[this.userSelectState];
			this.RequestPartnerInfo();
		}
		else if (name == "UserSelectPopupClose")
		{
			this.UserSelectPopupOpen(false);
		}
		else if (name == "UserList")
		{
			// Count of a peer row is its list index, as set in UserListObjReset.
			this.userSelectState = count;
			this.UserSelect();
		}
		else if (name == "Raid0")
		{
			// Single run of the selected quest.
			this.m_bAllAutoClear = false;
			this.RaidStart(1);
		}
		else if (name == "Raid1")
		{
			this.m_bAllAutoClear = true;
			// Elite raids use every remaining chance, dungeon raids a fixed 10 runs; in other
			// modes nothing starts.
			if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.ELITE)
			{
				Net.Quest quest2 = NetDataManager.Instance.findquest(this.m_SelQuestID);
				this.RaidStart(quest2.ClearCnt);
			}
			else if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.DUNGEON)
			{
				this.RaidStart(10);
			}
		}
		else if (name == "BuyRaidCost")
		{
			this.BuyRaidCost();
		}
		// Only reached by branches that did not return early.
		base.OnClick(go);
	}

	/// <summary>
	/// Offers to buy elite chances for the selected quest. The price is the cost table row for the
	/// next purchase, ChargeCnt + 1, and is 0 if no row exists. For example, ChargeCnt 2 uses row
	/// 3. From 10 purchases on, only the "no more chances" popup opens.
	/// </summary>
	private void BuyRaidCost()
	{
		Net.Quest quest = NetDataManager.Instance.findquest(this.m_SelQuestID);
		if (quest != null)
		{
			ChargeCostData chargeCost = ChargeCostTable.GetChargeCost(E_CHARGE_COST_TYPE.InitElite, quest.ChargeCnt + 1);
			int cubicCost = 0;
			if (chargeCost != null)
			{
				cubicCost = chargeCost.Consume;
			}
			if (quest.ChargeCnt >= 10)
			{
				string text = "모든 도전기회를 사용했습니다.\n 내일 다시 도전하세요.";
				BiSingleton<UIMgr>.Instance.OpenOKPopup(text, null);
			}
			else
			{
				string text = string.Format("{0} 큐빅을 사용하여 도전기회를 {1} 구입합니다 \n ({2}회 사용)", new object[]
				{
					cubicCost,
					3,
					quest.ChargeCnt
				});
				BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(text, new OkPopupUI.OkPopUpClickOn(this.OkCancelPopUpBuyRaidCost));
			}
		}
	}

	/// <summary>
	/// On OK, sends the refill request; OnRecivePacket applies the result when the answer arrives.
	/// </summary>
	private void OkCancelPopUpBuyRaidCost(OkPopupUI.Button state)
	{
		if (state == OkPopupUI.Button.OK)
		{
			this.SendEliteQuestRefill(this.m_SelQuestID);
		}
	}

	/// <summary>
	/// Runs only if IsEnableRaidPlay finds enough bag space, partner space and AP. It sets the
	/// current quest and sets the run count and quest id on RaidSuccessPopupUI before opening it.
	/// It then adds raidCount to the rank, daily and weekly clear achievement counters.
	/// </summary>
	private void RaidStart(int raidCount)
	{
		if (this.IsEnableRaidPlay(raidCount))
		{
			gamemanager.Instance.currentQuest = DataLoader.m_QuestDataList.GetData(this.questList[this.questSelectState].QuestCode);
			RaidSuccessPopupUI.m_MaxRunCnt = raidCount;
			RaidSuccessPopupUI.m_QuestID = gamemanager.Instance.currentQuest.m_questID;
			RaidSuccessPopupUI raidSuccessPopupUI = BiSingleton<UIMgr>.Instance.OpenPopupPopup("RaidSuccessPopupUI") as RaidSuccessPopupUI;
			QuestData data = DataLoader.m_QuestDataList.GetData(gamemanager.Instance.currentQuest.m_questID);
			// Grades that differ by 6 share one rank counter, for example 1, 7 and 13. Each
			// counter is raised by raidCount through CheckGroupComplete with its old and new
			// values.
			switch (data.questGrade)
			{
			case 1:
			case 7:
			case 13:
			{
				AchieveInfo rankInfo = AchivementManager.Instance.LoadAchieveData();
				rankInfo.one_RankClear = AchivementManager.Instance.CheckGroupComplete(34, rankInfo.one_RankClear, rankInfo.one_RankClear + raidCount);
				AchivementManager.Instance.SaveAchieveData(rankInfo, true);
				break;
			}
			case 2:
			case 8:
			case 14:
			{
				AchieveInfo rankInfo = AchivementManager.Instance.LoadAchieveData();
				rankInfo.two_RankClear = AchivementManager.Instance.CheckGroupComplete(39, rankInfo.two_RankClear, rankInfo.two_RankClear + raidCount);
				AchivementManager.Instance.SaveAchieveData(rankInfo, true);
				break;
			}
			case 3:
			case 9:
			case 15:
			{
				AchieveInfo rankInfo = AchivementManager.Instance.LoadAchieveData();
				rankInfo.three_RankClear = AchivementManager.Instance.CheckGroupComplete(44, rankInfo.three_RankClear, rankInfo.three_RankClear + raidCount);
				AchivementManager.Instance.SaveAchieveData(rankInfo, true);
				break;
			}
			case 4:
			case 10:
			case 16:
			{
				AchieveInfo rankInfo = AchivementManager.Instance.LoadAchieveData();
				rankInfo.four_RankClear = AchivementManager.Instance.CheckGroupComplete(49, rankInfo.four_RankClear, rankInfo.four_RankClear + raidCount);
				AchivementManager.Instance.SaveAchieveData(rankInfo, true);
				break;
			}
			case 5:
			case 11:
			case 17:
			{
				AchieveInfo rankInfo = AchivementManager.Instance.LoadAchieveData();
				rankInfo.five_RankClear = AchivementManager.Instance.CheckGroupComplete(54, rankInfo.five_RankClear, rankInfo.five_RankClear + raidCount);
				AchivementManager.Instance.SaveAchieveData(rankInfo, true);
				break;
			}
			case 6:
			case 12:
			case 18:
			{
				AchieveInfo rankInfo = AchivementManager.Instance.LoadAchieveData();
				rankInfo.six_RankClear = AchivementManager.Instance.CheckGroupComplete(59, rankInfo.six_RankClear, rankInfo.six_RankClear + raidCount);
				AchivementManager.Instance.SaveAchieveData(rankInfo, true);
				break;
			}
			}
			// Grades 7 to 12 count as Hard and 13 to 18 as Hell; all other grades, including 19
			// and above, are Normal.
			E_QUEST_LEVEL_DIFFICULTY e_QUEST_LEVEL_DIFFICULTY = E_QUEST_LEVEL_DIFFICULTY.Normal;
			if (data.questGrade >= 7 && data.questGrade < 13)
			{
				e_QUEST_LEVEL_DIFFICULTY = E_QUEST_LEVEL_DIFFICULTY.Hard;
			}
			else if (data.questGrade >= 13 && data.questGrade < 19)
			{
				e_QUEST_LEVEL_DIFFICULTY = E_QUEST_LEVEL_DIFFICULTY.Hell;
			}
			switch (e_QUEST_LEVEL_DIFFICULTY)
			{
			case E_QUEST_LEVEL_DIFFICULTY.Normal:
			{
				dayInfo dayInfo = AchivementManager.Instance.LoadDayData();
				// Every difficulty adds raidCount to the daily dungeon clear counter; only Normal
				// also updates the two chained achievements below.
				dayInfo.DungeonClear = AchivementManager.Instance.CheckAchieveComplete(168, dayInfo.DungeonClear, dayInfo.DungeonClear + raidCount);
				AchivementManager.Instance.SaveDayData(dayInfo, true);
				// A five-step chain: each listed quest moves SummonPiece from one step to the
				// next. Apart from the first step, a step advances only if the reward for the
				// previous step has been received. For example, with SummonPiece 1, clearing 1216
				// looks up reward code 2136 and sets the step to 2 if it was received.
				if (data.m_questID == 1111 || data.m_questID == 1216 || data.m_questID == 1308 || data.m_questID == 1323 || data.m_questID == 1408)
				{
					AchieveInfo achieveInfo = AchivementManager.Instance.LoadAchieveData();
					if (achieveInfo.SummonPiece == 0 && data.m_questID == 1111)
					{
						achieveInfo.SummonPiece = AchivementManager.Instance.CheckGroupComplete(144, achieveInfo.SummonPiece, 1);
					}
					else if (achieveInfo.SummonPiece == 1 && data.m_questID == 1216)
					{
						for (int i = 0; i < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; i++)
						{
							if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].Code == 2136)
							{
								if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].AlreadyRecive >= 1uL)
								{
									achieveInfo.SummonPiece = AchivementManager.Instance.CheckGroupComplete(144, achieveInfo.SummonPiece, 2);
								}
								break;
							}
						}
					}
					else if (achieveInfo.SummonPiece == 2 && data.m_questID == 1308)
					{
						for (int j = 0; j < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; j++)
						{
							if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[j].Code == 2137)
							{
								if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[j].AlreadyRecive >= 1uL)
								{
									achieveInfo.SummonPiece = AchivementManager.Instance.CheckGroupComplete(144, achieveInfo.SummonPiece, 3);
								}
								break;
							}
						}
					}
					else if (achieveInfo.SummonPiece == 3 && data.m_questID == 1323)
					{
						for (int k = 0; k < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; k++)
						{
							if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[k].Code == 2138)
							{
								if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[k].AlreadyRecive >= 1uL)
								{
									achieveInfo.SummonPiece = AchivementManager.Instance.CheckGroupComplete(144, achieveInfo.SummonPiece, 4);
								}
								break;
							}
						}
					}
					else if (achieveInfo.SummonPiece == 4 && data.m_questID == 1408)
					{
						for (int l = 0; l < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; l++)
						{
							if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[l].Code == 2139)
							{
								if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[l].AlreadyRecive >= 1uL)
								{
									achieveInfo.SummonPiece = AchivementManager.Instance.CheckGroupComplete(144, achieveInfo.SummonPiece, 5);
								}
								break;
							}
						}
					}
					AchivementManager.Instance.SaveAchieveData(achieveInfo, true);
				}
				// The same five-step chain pattern for FacePartner, with its own quest ids and
				// reward codes.
				if (data.m_questID == 1428 || data.m_questID == 1510 || data.m_questID == 1534 || data.m_questID == 1615 || data.m_questID == 1635)
				{
					AchieveInfo achieveInfo2 = AchivementManager.Instance.LoadAchieveData();
					if (achieveInfo2.FacePartner == 0 && data.m_questID == 1428)
					{
						achieveInfo2.FacePartner = AchivementManager.Instance.CheckGroupComplete(149, achieveInfo2.FacePartner, 1);
					}
					else if (achieveInfo2.FacePartner == 1 && data.m_questID == 1510)
					{
						for (int m = 0; m < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; m++)
						{
							if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[m].Code == 2141)
							{
								if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[m].AlreadyRecive >= 1uL)
								{
									achieveInfo2.FacePartner = AchivementManager.Instance.CheckGroupComplete(149, achieveInfo2.FacePartner, 2);
								}
								break;
							}
						}
					}
					else if (achieveInfo2.FacePartner == 2 && data.m_questID == 1534)
					{
						for (int n = 0; n < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; n++)
						{
							if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[n].Code == 2142)
							{
								if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[n].AlreadyRecive >= 1uL)
								{
									achieveInfo2.FacePartner = AchivementManager.Instance.CheckGroupComplete(149, achieveInfo2.FacePartner, 3);
								}
								break;
							}
						}
					}
					else if (achieveInfo2.FacePartner == 3 && data.m_questID == 1615)
					{
						for (int i = 0; i < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; i++)
						{
							if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].Code == 2143)
							{
								if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].AlreadyRecive >= 1uL)
								{
									achieveInfo2.FacePartner = AchivementManager.Instance.CheckGroupComplete(149, achieveInfo2.FacePartner, 4);
								}
								break;
							}
						}
					}
					else if (achieveInfo2.FacePartner == 4 && data.m_questID == 1635)
					{
						for (int i = 0; i < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; i++)
						{
							if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].Code == 2144)
							{
								if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].AlreadyRecive >= 1uL)
								{
									achieveInfo2.FacePartner = AchivementManager.Instance.CheckGroupComplete(149, achieveInfo2.FacePartner, 5);
								}
								break;
							}
						}
					}
					AchivementManager.Instance.SaveAchieveData(achieveInfo2, true);
				}
				break;
			}
			case E_QUEST_LEVEL_DIFFICULTY.Hard:
			{
				dayInfo dayInfo2 = AchivementManager.Instance.LoadDayData();
				dayInfo2.DungeonClear = AchivementManager.Instance.CheckAchieveComplete(168, dayInfo2.DungeonClear, dayInfo2.DungeonClear + raidCount);
				AchivementManager.Instance.SaveDayData(dayInfo2, true);
				break;
			}
			case E_QUEST_LEVEL_DIFFICULTY.Hell:
			{
				dayInfo dayInfo3 = AchivementManager.Instance.LoadDayData();
				dayInfo3.DungeonClear = AchivementManager.Instance.CheckAchieveComplete(168, dayInfo3.DungeonClear, dayInfo3.DungeonClear + raidCount);
				AchivementManager.Instance.SaveDayData(dayInfo3, true);
				break;
			}
			}
			// The weekly dungeon clear counter grows by raidCount for every raid, whatever its
			// difficulty.
			weekInfo weekInfo = AchivementManager.Instance.LoadWeekData();
			weekInfo.DungeonClear = AchivementManager.Instance.CheckAchieveComplete(2, weekInfo.DungeonClear, weekInfo.DungeonClear + raidCount);
			AchivementManager.Instance.SaveWeekData(weekInfo, true);
		}
	}

	/// <summary>
	/// Costume slots 6 and 7 are the left and right weapons, as mapped in createplayerobject. A
	/// guardian needs both, a mage or hunter needs slot 6, and a berserker needs slot 7. Any other
	/// job is always reported as having no weapon.
	/// </summary>
	private bool CheckNotHaveWeapon(PlayerBinaryData _binary)
	{
		bool result = true;
		if (_binary.job == (int)gamemanager.Job_Type.IS_JOB_GUARDIAN)
		{
			if (_binary.custume[6] != 0 && _binary.custume[7] != 0)
			{
				result = false;
			}
		}
		else if (_binary.job == (int)gamemanager.Job_Type.IS_JOB_MAGE)
		{
			if (_binary.custume[6] != 0)
			{
				result = false;
			}
		}
		else if (_binary.job == (int)gamemanager.Job_Type.IS_JOB_BERSERKER)
		{
			if (_binary.custume[7] != 0)
			{
				result = false;
			}
		}
		else if (_binary.job == (int)gamemanager.Job_Type.IS_JOB_HUNTER && _binary.custume[6] != 0)
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// In direct mode the last row whose QuestCode equals m_DirectQuestID is selected, and the
	/// selection stays unchanged if none matches. Otherwise the first row is selected. Details are
	/// then redrawn and the scroll is reset over the next frames.
	/// </summary>
	private void QuestListReset()
	{
		if (gamemanager.Instance.m_IsDirectQuestPopup)
		{
			for (int i = 0; i < this.questList.Count; i++)
			{
				if (this.questList[i].QuestCode == gamemanager.Instance.m_DirectQuestID)
				{
					this.questSelectState = i;
				}
			}
		}
		else
		{
			this.questSelectState = 0;
		}
		this.SubTabInfoReset();
		base.StartCoroutine(this.scroll_reset());
	}

	/// <summary>
	/// Same selection rule as QuestListReset, but it scrolls the list to the matching row instead
	/// of resetting the scroll to the top.
	/// </summary>
	private void QuestListReset_Twice()
	{
		if (gamemanager.Instance.m_IsDirectQuestPopup)
		{
			for (int i = 0; i < this.questList.Count; i++)
			{
				if (this.questList[i].QuestCode == gamemanager.Instance.m_DirectQuestID)
				{
					this.questSelectState = i;
					this.ScrollToCurrent();
				}
			}
		}
		else
		{
			this.questSelectState = 0;
		}
		this.SubTabInfoReset();
	}

	/// <summary>
	/// In a list of more than six quests, a selection past index 6 starts the view six rows earlier
	/// and pins it to the bottom. For example, 10 quests with selection 8 start at row 2. In
	/// shorter lists any selection past the first row also uses the bottom layout.
	/// </summary>
	public void ScrollToCurrent()
	{
		int startIndex = this.questSelectState;
		bool pinToBottom = false;
		if (this.questList.Count > 6)
		{
			if (this.questSelectState > 6)
			{
				startIndex = this.questSelectState - 6;
				pinToBottom = true;
			}
			else
			{
				pinToBottom = false;
			}
		}
		else if (this.questSelectState > 0)
		{
			startIndex = this.questSelectState - 6;
			pinToBottom = true;
		}
		else
		{
			pinToBottom = false;
		}
		// The buffer is set before the start index and the refresh, so the rebuilt rows include
		// it.
		base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel").GetComponent<InfiniteListPopulator>().PextraBuffer = 3;
		base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel").GetComponent<InfiniteListPopulator>().SetStartIndex(startIndex);
		base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel").GetComponent<InfiniteListPopulator>().RefreshTableView();
		if (pinToBottom)
		{
			base.StartCoroutine(this.scroll_lastone());
		}
		else
		{
			base.StartCoroutine(this.scroll_topone());
		}
	}

	/// <summary>
	/// Waits one frame so the list has been built, moves the list panel to y 0 and moves the
	/// highlight there. It waits another frame, resets the scroll view, and moves the highlight
	/// again so it follows the final row position.
	/// </summary>
	private IEnumerator scroll_reset()
	{
		yield return null;
		Vector3 lastPos = base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel/ListPanel").localPosition;
		base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel/ListPanel").localPosition = new Vector3(lastPos.x, 0f, lastPos.z);
		this.SelectImagePosReset();
		yield return null;
		base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel").gameObject.GetComponent<UIScrollView>().ResetPosition();
		this.SelectImagePosReset();
		yield break;
	}

	/// <summary>
	/// Places the clipping panel at y 670 with clip offset -700 and the list panel at y 320. It
	/// repeats the same placement one frame later. With fewer than 7 quests the scroll view is
	/// reset each time.
	/// </summary>
	private IEnumerator scroll_lastone()
	{
		yield return null;
		Vector3 lastPos = base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel").localPosition;
		base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel").localPosition = new Vector3(lastPos.x, 670f, lastPos.z);
		base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel").GetComponent<UIPanel>().clipOffset = new Vector2(0f, -700f);
		lastPos = base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel/ListPanel").localPosition;
		base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel/ListPanel").localPosition = new Vector3(lastPos.x, 320f, lastPos.z);
		this.SelectImagePosReset();
		if (this.questList.Count < 7)
		{
			base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel").GetComponent<UIScrollView>().ResetPosition();
		}
		yield return null;
		lastPos = base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel").localPosition;
		base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel").localPosition = new Vector3(lastPos.x, 670f, lastPos.z);
		base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel").GetComponent<UIPanel>().clipOffset = new Vector2(0f, -700f);
		lastPos = base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel/ListPanel").localPosition;
		base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel/ListPanel").localPosition = new Vector3(lastPos.x, 320f, lastPos.z);
		this.SelectImagePosReset();
		if (this.questList.Count < 7)
		{
			base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel").GetComponent<UIScrollView>().ResetPosition();
		}
		yield break;
	}

	/// <summary>
	/// Same two-frame placement as scroll_lastone, but with the list panel at y 70, which shows the
	/// top of the list.
	/// </summary>
	private IEnumerator scroll_topone()
	{
		yield return null;
		Vector3 lastPos = base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel").localPosition;
		base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel").localPosition = new Vector3(lastPos.x, 670f, lastPos.z);
		base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel").GetComponent<UIPanel>().clipOffset = new Vector2(0f, -700f);
		lastPos = base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel/ListPanel").localPosition;
		base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel/ListPanel").localPosition = new Vector3(lastPos.x, 70f, lastPos.z);
		this.SelectImagePosReset();
		if (this.questList.Count < 7)
		{
			base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel").GetComponent<UIScrollView>().ResetPosition();
		}
		yield return null;
		lastPos = base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel").localPosition;
		base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel").localPosition = new Vector3(lastPos.x, 670f, lastPos.z);
		base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel").GetComponent<UIPanel>().clipOffset = new Vector2(0f, -700f);
		lastPos = base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel/ListPanel").localPosition;
		base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel/ListPanel").localPosition = new Vector3(lastPos.x, 70f, lastPos.z);
		this.SelectImagePosReset();
		if (this.questList.Count < 7)
		{
			base.transform.FindChild("PopupPanel/QuestDetailPanel/QuestClipingPanel").GetComponent<UIScrollView>().ResetPosition();
		}
		yield break;
	}

	/// <summary>
	/// Fills one quest row from table data and server data. Grade 99 names are plain white. In
	/// direct mode the name colour follows the directed quest's grade, where only exactly 7 counts
	/// as Hard and exactly 13 as Hell. Otherwise the saved QuestDifficulty value 0, 1 or 2 picks
	/// the colour, and the colour is left as it is if the key is missing.
	/// </summary>
	public void QuestOBJInfoSet(GameObject obj, QuestData questData, Net.Quest serverData)
	{
		UILabel nameLabel = obj.transform.FindChild("LabelPanel/Name").GetComponent<UILabel>();
		if (questData.questGrade == 99)
		{
			nameLabel.color = Color.white;
		}
		else if (gamemanager.Instance.m_IsDirectQuestPopup)
		{
			QuestData data = DataLoader.m_QuestDataList.GetData(gamemanager.Instance.m_DirectQuestID);
			E_QUEST_LEVEL_DIFFICULTY e_QUEST_LEVEL_DIFFICULTY = E_QUEST_LEVEL_DIFFICULTY.Normal;
			if (data.questGrade == 7)
			{
				e_QUEST_LEVEL_DIFFICULTY = E_QUEST_LEVEL_DIFFICULTY.Hard;
			}
			if (data.questGrade == 13)
			{
				e_QUEST_LEVEL_DIFFICULTY = E_QUEST_LEVEL_DIFFICULTY.Hell;
			}
			switch (e_QUEST_LEVEL_DIFFICULTY)
			{
			case E_QUEST_LEVEL_DIFFICULTY.Normal:
				nameLabel.color = Color.white;
				nameLabel.applyGradient = false;
				break;
			case E_QUEST_LEVEL_DIFFICULTY.Hard:
				nameLabel.color = Color.white;
				nameLabel.gradientTop = Color.white;
				nameLabel.gradientBottom = new Color(0.6627451f, 0.46666667f, 0.28627452f);
				nameLabel.applyGradient = true;
				break;
			case E_QUEST_LEVEL_DIFFICULTY.Hell:
				nameLabel.color = Color.white;
				nameLabel.gradientTop = new Color(1f, 0.6f, 0f);
				nameLabel.gradientBottom = new Color(0.6392157f, 0.11764706f, 0.4509804f);
				nameLabel.applyGradient = true;
				break;
			}
		}
		else if (BiUtil.HasKey("QuestDifficulty"))
		{
			switch (BiUtil.GetInt("QuestDifficulty"))
			{
			case 0:
				nameLabel.color = Color.white;
				nameLabel.applyGradient = false;
				break;
			case 1:
				nameLabel.color = Color.white;
				nameLabel.gradientTop = Color.white;
				nameLabel.gradientBottom = new Color(0.6627451f, 0.46666667f, 0.28627452f);
				nameLabel.applyGradient = true;
				break;
			case 2:
				nameLabel.color = Color.white;
				nameLabel.gradientTop = new Color(1f, 0.6f, 0f);
				nameLabel.gradientBottom = new Color(0.6392157f, 0.11764706f, 0.4509804f);
				nameLabel.applyGradient = true;
				break;
			}
		}
		obj.transform.FindChild("LabelPanel/Recommend").GetComponent<UILabel>().text = "등장몬스터 레벨 " + questData.MobLevel;
		obj.transform.FindChild("LabelPanel/Name").GetComponent<UILabel>().text = questData.m_name;
		obj.transform.FindChild("LabelPanel/APValue").GetComponent<UILabel>().text = serverData.APCost.ToString();
		// Non-boss rows use the normal icon plus a type label, and Path quests also show the extra
		// Mobius image; boss rows use the second icon.
		if (questData.questType != (int)QuestType.Boss)
		{
			if (questData.questType == (int)QuestType.Path)
			{
				obj.transform.FindChild("BGPanel/MobiusImage").gameObject.SetActive(true);
			}
			UISprite iconSprite = obj.transform.FindChild("BGPanel/IconImage").GetComponent<UISprite>();
			iconSprite.spriteName = "questListLv";
			string typeName = string.Empty;
			switch (questData.questType)
			{
			case (int)QuestType.Path:
				typeName = "바론 퀘스트";
				break;
			case (int)QuestType.Normal:
				typeName = "일반 퀘스트";
				break;
			case (int)QuestType.Collect:
				typeName = "수집 퀘스트";
				break;
			case (int)QuestType.Defense:
				typeName = "방어 퀘스트";
				break;
			case (int)QuestType.Boss:
				typeName = "보스 퀘스트";
				break;
			case (int)QuestType.Challenge:
				typeName = "도전 퀘스트";
				break;
			case (int)QuestType.Elite:
				typeName = "엘리트 퀘스트";
				break;
			}
			obj.transform.FindChild("LabelPanel/Type").GetComponent<UILabel>().text = typeName;
		}
		else if (questData.questType == (int)QuestType.Boss)
		{
			UISprite iconSprite = obj.transform.FindChild("BGPanel/IconImage").GetComponent<UISprite>();
			iconSprite.spriteName = "questListLv2";
			obj.transform.FindChild("LabelPanel/Type").GetComponent<UILabel>().text = "보스 퀘스트";
		}
		if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.ELITE)
		{
			obj.transform.FindChild("LabelPanel/Count").gameObject.SetActive(true);
			// Elite rows show at most 3 chances: a ClearCnt of 5 shows "3 / 3".
			obj.transform.FindChild("LabelPanel/Count").GetComponent<UILabel>().text = string.Format("남아있는 기회 {0} / 3", Mathf.Min(3, serverData.ClearCnt));
		}
		else
		{
			obj.transform.FindChild("LabelPanel/Count").gameObject.SetActive(false);
			obj.transform.FindChild("LabelPanel/Count").GetComponent<UILabel>().text = string.Empty;
		}
	}

	/// <summary>
	/// Redraws the detail area and the buttons for the selected quest. An index past the end is
	/// clamped to the last row, so selection 6 in a 4-quest list becomes 3. An empty list, a
	/// negative index or a missing table entry ends the redraw early and leaves m_SelQuestID as it
	/// was.
	/// </summary>
	private void SubTabInfoReset()
	{
		if (this.questList.Count == 0)
		{
			return;
		}
		if (this.questSelectState >= this.questList.Count)
		{
			this.questSelectState = this.questList.Count - 1;
		}
		if (this.questSelectState < 0)
		{
			return;
		}
		GameObject discripPanel = base.transform.FindChild("PopupPanel/QuestDetailPanel/TabPanel/DiscripClipingPanel").gameObject;
		GameObject resultPanel = base.transform.FindChild("PopupPanel/QuestDetailPanel/TabPanel/ResultCipingPanel").gameObject;
		QuestData data = DataLoader.m_QuestDataList.GetData(this.questList[this.questSelectState].QuestCode);
		if (data == null)
		{
			return;
		}
		Net.Quest quest = NetDataManager.Instance.findquest(data.m_questID);
		// Raid1's count label defaults to X10, and the challenge chance label is hidden; the mode
		// branches below override these.
		base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/Raid1/Count").GetComponent<UILabel>().text = "X10";
		base.transform.FindChild("PopupPanel/QuestDetailPanel/LabelPanel/ChallengerChance").gameObject.SetActive(false);
		if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.CHALLENGE)
		{
			base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/Raid0").gameObject.SetActive(false);
			base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/Raid1").gameObject.SetActive(false);
			base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/QuestStartAlone").gameObject.SetActive(true);
			base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/QuestStartAlone/Label").GetComponent<UILabel>().text = "도전";
			base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/QuestStartTogether").gameObject.SetActive(false);
			base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/BuyRaidCost").gameObject.SetActive(false);
			base.transform.FindChild("PopupPanel/QuestDetailPanel/LabelPanel/ChallengerChance").gameObject.SetActive(true);
			// Remaining challenge chances are 5 minus those used, never below 0; for example, 3
			// used shows 2.
			base.transform.FindChild("PopupPanel/QuestDetailPanel/LabelPanel/ChallengerChance").GetComponent<UILabel>().text = "도전기회 " + Mathf.Max(0, 5 - NetDataManager.Instance.m_ChallengerChance).ToString();
		}
		else if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.DUNGEON)
		{
			base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/Raid0").gameObject.SetActive(true);
			base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/Raid1").gameObject.SetActive(true);
			base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/QuestStartAlone").gameObject.SetActive(false);
			base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/QuestStartAlone/Label").GetComponent<UILabel>().text = "전투";
			base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/BuyRaidCost").gameObject.SetActive(false);
			// In dungeon mode both raid buttons are disabled, with their colliders off, when
			// ClearCnt is 0.
			if (quest.ClearCnt == 0)
			{
				base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/Raid0").GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
				base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/Raid0").GetComponent<BoxCollider>().enabled = false;
				base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/Raid1").GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
				base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/Raid1").GetComponent<BoxCollider>().enabled = false;
			}
			else
			{
				base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/Raid0").GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
				base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/Raid0").GetComponent<BoxCollider>().enabled = true;
				base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/Raid1").GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
				base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/Raid1").GetComponent<BoxCollider>().enabled = true;
			}
		}
		else if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.ELITE)
		{
			base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/Raid0").gameObject.SetActive(true);
			base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/Raid1").gameObject.SetActive(true);
			base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/QuestStartAlone").gameObject.SetActive(false);
			base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/QuestStartAlone/Label").GetComponent<UILabel>().text = "전투";
			base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/BuyRaidCost").gameObject.SetActive(false);
			base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/QuestStartTogether").gameObject.SetActive(true);
			// Elite buttons: ClearCnt of 4 or more disables both raid buttons, 1 to 3 enables
			// them, and 0 hides them and the group button and shows the buy button instead.
			if (quest.ClearCnt >= 4)
			{
				base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/Raid0").GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
				base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/Raid0").GetComponent<BoxCollider>().enabled = false;
				base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/Raid1").GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
				base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/Raid1").GetComponent<BoxCollider>().enabled = false;
			}
			else if (quest.ClearCnt > 0 && quest.ClearCnt < 4)
			{
				base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/Raid0").GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
				base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/Raid0").GetComponent<BoxCollider>().enabled = true;
				base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/Raid1").GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
				base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/Raid1").GetComponent<BoxCollider>().enabled = true;
			}
			else
			{
				base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/Raid0").gameObject.SetActive(false);
				base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/Raid1").gameObject.SetActive(false);
				base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/BuyRaidCost").gameObject.SetActive(true);
				base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/QuestStartTogether").gameObject.SetActive(false);
			}
			base.transform.FindChild("PopupPanel/QuestDetailPanel/BtnPanel/Raid1/Count").GetComponent<UILabel>().text = "X" + Mathf.Min(3, quest.ClearCnt);
		}
		if (this.subTabState == 0)
		{
			discripPanel.transform.FindChild("LabelPanel/Sprite/new").GetComponent<UISprite>().alpha = 0f;
			// The "new" marker appears only when there is no next rank, the first quest is
			// selected, and its id is above the saved LastSuccess_QuestID, which defaults to 1000.
			if (!this.isNextStage && this.questSelectState == 0)
			{
				int lastSuccessQuestId = BiUtil.GetInt("LastSuccess_QuestID", 1000);
				if (data.m_questID > lastSuccessQuestId)
				{
					discripPanel.transform.FindChild("LabelPanel/Sprite/new").GetComponent<UISprite>().alpha = 1f;
				}
			}
			discripPanel.transform.FindChild("LabelPanel/Recommend").GetComponent<UILabel>().text = "등장몬스터 레벨 " + data.MobLevel;
			discripPanel.transform.FindChild("LabelPanel/Name").GetComponent<UILabel>().text = data.m_name;
			discripPanel.transform.FindChild("LabelPanel/APValue").GetComponent<UILabel>().text = quest.APCost.ToString();
			if (data.questType != (int)QuestType.Boss)
			{
				UISprite iconSprite = discripPanel.transform.FindChild("LabelPanel/Sprite/IconImage").GetComponent<UISprite>();
				iconSprite.spriteName = "questListLv";
				string typeName = string.Empty;
				switch (data.questType)
				{
				case (int)QuestType.Path:
					typeName = "바론 퀘스트";
					break;
				case (int)QuestType.Normal:
					typeName = "일반 퀘스트";
					break;
				case (int)QuestType.Collect:
					typeName = "수집 퀘스트";
					break;
				case (int)QuestType.Defense:
					typeName = "방어 퀘스트";
					break;
				case (int)QuestType.Boss:
					typeName = "보스 퀘스트";
					break;
				case (int)QuestType.Challenge:
					typeName = "도전 퀘스트";
					break;
				}
				discripPanel.transform.FindChild("LabelPanel/Type").GetComponent<UILabel>().text = typeName;
			}
			else if (data.questType == (int)QuestType.Boss)
			{
				UISprite iconSprite = discripPanel.transform.FindChild("LabelPanel/Sprite/IconImage").GetComponent<UISprite>();
				iconSprite.spriteName = "questListLv2";
				discripPanel.transform.FindChild("LabelPanel/Type").GetComponent<UILabel>().text = "보스 퀘스트";
			}
			string description = data.m_questintro + "\n";
			// Appends the first two village goal strings, each on its own line and wrapped in an
			// NGUI colour tag.
			for (int i = 1; i < 3; i++)
			{
				description = string.Concat(new string[]
				{
					description,
					"\n[ff7900]",
					data.m_VillageQoal_string[i - 1],
					"[-]"
				});
			}
			discripPanel.transform.FindChild("LabelPanel/Discrip").GetComponent<UILabel>().text = description;
			if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.ELITE)
			{
				discripPanel.transform.FindChild("LabelPanel/Count").gameObject.SetActive(true);
				discripPanel.transform.FindChild("LabelPanel/Count").GetComponent<UILabel>().text = string.Format("남아있는 기회 {0} / 3", Mathf.Min(3, quest.ClearCnt));
			}
			else
			{
				discripPanel.transform.FindChild("LabelPanel/Count").gameObject.SetActive(false);
				discripPanel.transform.FindChild("LabelPanel/Count").GetComponent<UILabel>().text = string.Empty;
			}
			discripPanel.SetActive(true);
			resultPanel.SetActive(false);
			discripPanel.GetComponent<UIScrollView>().ResetPosition();
		}
		else if (this.subTabState == 1)
		{
			GameObject itemPanel = resultPanel.transform.FindChild("ItemPanel").gameObject;
			// Four reward slots; a slot with no entry or with item code 0 shows the empty icon.
			for (int j = 0; j < 4; j++)
			{
				string name = "Item" + j;
				Item item = null;
				if (data.m_reward.Length > j && data.m_reward[j] != 0)
				{
					item = gamemanager.Instance.itemlist[data.m_reward[j]];
				}
				this.ResetRewartItem(itemPanel.transform.FindChild(name).gameObject, item);
			}
			resultPanel.transform.FindChild("LabelPanel/Exp").GetComponent<UILabel>().text = data.m_rewardexp.ToString() + "EXP";
			resultPanel.transform.FindChild("LabelPanel/Gold").GetComponent<UILabel>().text = data.m_rewardgold.ToString() + "GOLD";
			discripPanel.SetActive(false);
			resultPanel.SetActive(true);
			resultPanel.GetComponent<UIScrollView>().ResetPosition();
		}
		// Set last, so it only changes when the redraw reached this point.
		this.m_SelQuestID = quest.QuestCode;
	}

	/// <summary>
	/// A null item shows the NoneIcon texture with an empty name; a null slot object is skipped.
	/// </summary>
	private void ResetRewartItem(GameObject obj, Item item)
	{
		if (obj == null)
		{
			return;
		}
		UITexture iconTexture = obj.transform.FindChild("IconImage").GetComponent<UITexture>();
		UILabel nameLabel = obj.transform.FindChild("Name").GetComponent<UILabel>();
		string fileName = "NoneIcon";
		string itemName = string.Empty;
		if (item != null)
		{
			fileName = item.iconfilename;
			itemName = item.name;
		}
		iconTexture.mainTexture = this.LoadTexture("Icon/" + fileName);
		nameLabel.text = itemName;
	}

	/// <summary>
	/// Stores the target before the other checks so SelectImagePosReset can reuse it even if this
	/// call returns early. The highlight then takes the row position. Path quests show the Mobius
	/// image, and boss quests use the second set of sprites.
	/// </summary>
	public void SelectImagePosSet(GameObject targetobj)
	{
		if (targetobj == null)
		{
			return;
		}
		this.selecttargetObj = targetobj;
		if (this.SelectImage == null)
		{
			return;
		}
		if (this.questList.Count == 0)
		{
			return;
		}
		if (this.questSelectState < 0)
		{
			return;
		}
		this.SelectImage.transform.position = targetobj.transform.position;
		QuestData data = DataLoader.m_QuestDataList.GetData(this.questList[this.questSelectState].QuestCode);
		bool active = (data.questType != (int)QuestType.Path) ? false : true;
		this.SelectImage.transform.FindChild("MobiusImage").gameObject.SetActive(active);
		if (data.questType == (int)QuestType.Boss)
		{
			this.SelectImage.transform.FindChild("TypeBG").GetComponent<UISprite>().spriteName = "questListBtnDecoUp";
			this.SelectImage.transform.FindChild("IconImage").GetComponent<UISprite>().spriteName = "questListLv2Up";
		}
		else
		{
			this.SelectImage.transform.FindChild("TypeBG").GetComponent<UISprite>().spriteName = "questListBtnUpDeco";
			this.SelectImage.transform.FindChild("IconImage").GetComponent<UISprite>().spriteName = "questListLvUp";
		}
		this.SelectImage.SetActive(true);
	}

	/// <summary>
	/// Repeats SelectImagePosSet with the stored row, so the highlight follows that row after the
	/// scroll coroutines move the list.
	/// </summary>
	public void SelectImagePosReset()
	{
		if (this.selecttargetObj == null)
		{
			return;
		}
		if (this.SelectImage == null)
		{
			return;
		}
		if (this.questList.Count == 0)
		{
			return;
		}
		if (this.questSelectState < 0)
		{
			return;
		}
		this.SelectImage.transform.position = this.selecttargetObj.transform.position;
		QuestData data = DataLoader.m_QuestDataList.GetData(this.questList[this.questSelectState].QuestCode);
		bool active = (data.questType != (int)QuestType.Path) ? false : true;
		this.SelectImage.transform.FindChild("MobiusImage").gameObject.SetActive(active);
		if (data.questType == (int)QuestType.Boss)
		{
			this.SelectImage.transform.FindChild("TypeBG").GetComponent<UISprite>().spriteName = "questListBtnDecoUp";
			this.SelectImage.transform.FindChild("IconImage").GetComponent<UISprite>().spriteName = "questListLv2Up";
		}
		else
		{
			this.SelectImage.transform.FindChild("TypeBG").GetComponent<UISprite>().spriteName = "questListBtnUpDeco";
			this.SelectImage.transform.FindChild("IconImage").GetComponent<UISprite>().spriteName = "questListLvUp";
		}
		this.SelectImage.SetActive(true);
	}

	/// <summary>
	/// Rows are built only while none exist, and the first peer is then selected; once rows exist,
	/// reopening shows them as they are.
	/// </summary>
	private void UserSelectPopupOpen(bool open)
	{
		base.transform.FindChild("PopupPanel/QuestDetailPanel/UserSelectPopup").gameObject.SetActive(open);
		if (open && this.userListObj.Count == 0)
		{
			this.UserListObjReset();
			if (this.userListObj.Count != 0)
			{
				this.userSelectState = 0;
				this.UserSelect();
			}
		}
	}

	/// <summary>
	/// An index of -1 hides the peer highlight; any other index moves it onto that row and loads
	/// that peer's details.
	/// </summary>
	private void UserSelect()
	{
		GameObject selectImage = base.transform.FindChild("PopupPanel/QuestDetailPanel/UserSelectPopup/AniPanel/ClipingPanel/ListPanel/SelectImage").gameObject;
		if (this.userSelectState == -1)
		{
			selectImage.SetActive(false);
			return;
		}
		selectImage.transform.position = this.userListObj[this.userSelectState].transform.position;
		selectImage.SetActive(true);
		this.ResetUserSeletInfo();
	}

	/// <summary>
	/// Shows the friend-point label (+2 for friends, +1 for others), stores the peer's account
	/// index, and decodes the peer's binary data. It builds the preview model from that data,
	/// publishes it as frienddata, and fills one skill icon per active skill slot.
	/// </summary>
	private void ResetUserSeletInfo()
	{
		GameObject chaInfo = base.transform.FindChild("PopupPanel/QuestDetailPanel/UserSelectPopup/AniPanel/LabelPanel/ChaInfo").gameObject;
		Net.QuestPeerUserList questPeerUserList = NetDataManager.Instance.questPeerUserList[this.userSelectState];
		if (questPeerUserList.bFriend)
		{
			chaInfo.transform.FindChild("FriendPoint").GetComponent<UILabel>().text = "+2";
		}
		else
		{
			chaInfo.transform.FindChild("FriendPoint").GetComponent<UILabel>().text = "+1";
		}
		this.userSelectChaID = questPeerUserList.AccountIDX;
		PlayerBinaryData playerBinaryData = new PlayerBinaryData();
		playerBinaryData.deserialize(NetDataManager.Instance.questPeerUserList[this.userSelectState].buff);
		// Only when the peer already has its weapons, fixed weapon codes are written into the
		// weapon slots. Berserker, hunter and mage slots are overwritten; a guardian's slots are
		// filled only where empty.
		if (!this.CheckNotHaveWeapon(playerBinaryData))
		{
			switch ((gamemanager.Job_Type)playerBinaryData.job)
			{
			case gamemanager.Job_Type.IS_JOB_GUARDIAN:
				if (playerBinaryData.custume[7] == 0)
				{
					playerBinaryData.custume[7] = 117101;
				}
				if (playerBinaryData.custume[6] == 0)
				{
					playerBinaryData.custume[6] = 118101;
				}
				break;
			case gamemanager.Job_Type.IS_JOB_BERSERKER:
				playerBinaryData.custume[7] = 137101;
				break;
			case gamemanager.Job_Type.IS_JOB_HUNTER:
				playerBinaryData.custume[6] = 147101;
				break;
			case gamemanager.Job_Type.IS_JOB_MAGE:
				playerBinaryData.custume[6] = 127101;
				break;
			}
		}
		if (playerBinaryData != null)
		{
			this.createplayerobject(playerBinaryData);
		}
		NetDataManager.Instance.frienddata = playerBinaryData;
		// Slot i fills the texture named skill(i+1); a zero code or a missing skill shows
		// NoneIcon.
		for (int i = 0; i < NetDataManager.Instance.frienddata.activeskills.Length; i++)
		{
			if (NetDataManager.Instance.frienddata.activeskills[i] != 0)
			{
				int skillCode = NetDataManager.Instance.frienddata.activeskills[i];
				skillinfo skillInfo = DataLoader.m_CharacterSkill.GetSkillInfo((gamemanager.Job_Type)NetDataManager.Instance.frienddata.job, skillCode);
				if (skillInfo != null)
				{
					base.transform.FindChild("PopupPanel/QuestDetailPanel/UserSelectPopup/AniPanel/BGPanel/skill" + (i + 1)).GetComponent<UITexture>().mainTexture = this.LoadTexture("Icon/" + skillInfo.iconname);
				}
				else
				{
					base.transform.FindChild("PopupPanel/QuestDetailPanel/UserSelectPopup/AniPanel/BGPanel/skill" + (i + 1)).GetComponent<UITexture>().mainTexture = this.LoadTexture("Icon/NoneIcon");
				}
			}
			else
			{
				base.transform.FindChild("PopupPanel/QuestDetailPanel/UserSelectPopup/AniPanel/BGPanel/skill" + (i + 1)).GetComponent<UITexture>().mainTexture = this.LoadTexture("Icon/NoneIcon");
			}
		}
	}

	/// <summary>
	/// Deletes any previous preview model, copies costume slots 0 to 7 into a character record
	/// (glove, head, shoes, shoulder, lower, upper, left weapon, right weapon) and creates the
	/// model on the preview panel's texture.
	/// </summary>
	public void createplayerobject(PlayerBinaryData _PlayerBinaryInfo)
	{
		if (_PlayerBinaryInfo == null)
		{
			return;
		}
		GameObject previewPanel = base.transform.FindChild("PopupPanel/QuestDetailPanel/UserSelectPopup/AniPanel/ModelPanel").gameObject;
		if (QuestDetailUI.mUIModel != null)
		{
			UIModel.Delete(QuestDetailUI.mUIModel);
		}
		Net.CharacterListCharacterInfo characterListCharacterInfo = new Net.CharacterListCharacterInfo();
		characterListCharacterInfo.GloveItemCode = _PlayerBinaryInfo.custume[0];
		characterListCharacterInfo.HeadItemCode = _PlayerBinaryInfo.custume[1];
		characterListCharacterInfo.LowerItemCode = _PlayerBinaryInfo.custume[4];
		characterListCharacterInfo.ShoesItemCode = _PlayerBinaryInfo.custume[2];
		characterListCharacterInfo.LeftWeaponItemCode = _PlayerBinaryInfo.custume[6];
		characterListCharacterInfo.RightWeaponCode = _PlayerBinaryInfo.custume[7];
		characterListCharacterInfo.ShoulderItemCode = _PlayerBinaryInfo.custume[3];
		characterListCharacterInfo.UpperItemCode = _PlayerBinaryInfo.custume[5];
		QuestDetailUI.mUIModel = UIModel.Create();
		QuestDetailUI.mUIModel.Init(previewPanel.GetComponent<UITexture>());
		QuestDetailUI.mUIModel.MakeUserChar(gamemanager.Instance.jobname[_PlayerBinaryInfo.job] + "Dummy", "freecycle01", characterListCharacterInfo);
	}

	/// <summary>
	/// Orders peers by ascending CoolTime, so 30 comes before 120.
	/// </summary>
	private int Sort(Net.QuestPeerFriendList lhs, Net.QuestPeerFriendList rhs)
	{
		return lhs.CoolTime.CompareTo(rhs.CoolTime);
	}

	/// <summary>
	/// Creates only the rows that are missing, 66 units apart, so row 3 sits at y -198. Each row
	/// gets the popup's layer and an OnClick handler, and its listener Count is set to its index.
	/// It then writes every peer's job icon, name, levels, cooldown and relation into the row with
	/// the same index.
	/// </summary>
	private void UserListObjReset()
	{
		if (this.userListObj.Count < NetDataManager.Instance.questPeerUserList.Count)
		{
			GameObject userListPanel = base.transform.FindChild("PopupPanel/QuestDetailPanel/UserSelectPopup/AniPanel/ClipingPanel/ListPanel").gameObject;
			for (int i = this.userListObj.Count; i < NetDataManager.Instance.questPeerUserList.Count; i++)
			{
				GameObject userRow = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/MainMenu/Quest/UserList"));
				userRow.transform.parent = userListPanel.transform;
				userRow.transform.localPosition = new Vector3(0f, i * -66, 0f);
				userRow.transform.localScale = Vector3.one;
				BiUtil.LayerChange(userRow.transform, LayerMask.LayerToName(base.gameObject.layer));
				userRow.name = "UserList";
				UIEventListenerSM.Get(userRow).onClick += new UIEventListener.VoidDelegate(this.OnClick);
				UIEventListenerSM.Get(userRow).Count = i;
				this.userListObj.Add(userRow);
			}
		}
		for (int j = 0; j < NetDataManager.Instance.questPeerUserList.Count; j++)
		{
			UISprite jobIcon = this.userListObj[j].transform.FindChild("BGPanel/TypeImage").GetComponent<UISprite>();
			string spriteName = string.Empty;
			// Jobs 1 to 4 map to icons 0 to 3; any other job gets an empty sprite name.
			switch (NetDataManager.Instance.questPeerUserList[j].CharacterJob)
			{
			case 1:
				spriteName = "select_iconCharacterIcon0";
				break;
			case 2:
				spriteName = "select_iconCharacterIcon1";
				break;
			case 3:
				spriteName = "select_iconCharacterIcon2";
				break;
			case 4:
				spriteName = "select_iconCharacterIcon3";
				break;
			}
			jobIcon.spriteName = spriteName;
			string nickName = NetDataManager.Instance.questPeerUserList[j].NickName;
			// Everything from the first occurrence of the fixed suffix onward is removed; names
			// longer than 8 characters are cut to 8 and followed by "..".
			int suffixIndex = nickName.IndexOf("@weldato");
			if (suffixIndex != -1)
			{
				nickName = nickName.Remove(suffixIndex);
			}
			string shownName = string.Empty;
			shownName += nickName.ToString();
			if (shownName.Length > 8)
			{
				string shortName = shownName.Substring(0, 8) + "..";
				this.userListObj[j].transform.FindChild("LabelPanel/UserName").GetComponent<UILabel>().text = shortName;
			}
			else
			{
				this.userListObj[j].transform.FindChild("LabelPanel/UserName").GetComponent<UILabel>().text = shownName;
			}
			this.userListObj[j].transform.FindChild("LabelPanel/UserLevel").GetComponent<UILabel>().text = "ClanLv " + NetDataManager.Instance.questPeerUserList[j].AccLV.ToString();
			this.userListObj[j].transform.FindChild("LabelPanel/ChaLevel").GetComponent<UILabel>().text = "Lv " + NetDataManager.Instance.questPeerUserList[j].CharacterLV.ToString();
			// Only entries whose type is exactly the friend type have a cooldown. 125 seconds
			// shows as "2:5" because the seconds are not zero-padded; zero or less shows as
			// selectable.
			if (NetDataManager.Instance.questPeerUserList[j].GetType() == typeof(Net.QuestPeerFriendList))
			{
				Net.QuestPeerFriendList questPeerFriendList = (Net.QuestPeerFriendList)NetDataManager.Instance.questPeerUserList[j];
				if (questPeerFriendList.CoolTime <= 0)
				{
					this.userListObj[j].transform.FindChild("LabelPanel/Cooltime").GetComponent<UILabel>().text = "선택가능";
				}
				else
				{
					int coolMinutes = questPeerFriendList.CoolTime / 60;
					int coolSeconds = questPeerFriendList.CoolTime % 60;
					this.userListObj[j].transform.FindChild("LabelPanel/Cooltime").GetComponent<UILabel>().text = "대기시간 " + coolMinutes.ToString() + ":" + coolSeconds.ToString();
				}
			}
			else
			{
				this.userListObj[j].transform.FindChild("LabelPanel/Cooltime").GetComponent<UILabel>().text = "선택가능";
			}
			Net.QuestPeerUserList questPeerUserList = NetDataManager.Instance.questPeerUserList[j];
			if (questPeerUserList.bFriend)
			{
				this.userListObj[j].transform.FindChild("LabelPanel/ChaName").GetComponent<UILabel>().text = "친구";
			}
			else
			{
				this.userListObj[j].transform.FindChild("LabelPanel/ChaName").GetComponent<UILabel>().text = "추천친구";
			}
		}
	}

	/// <summary>
	/// Sends at most one request per call and relies on the reply coming back through
	/// OnRecivePacket. First, the earliest equipped partner without cached info is requested. Next
	/// come market list type 3 and the one-day user data. When all are present, the accept request
	/// for the selected quest goes out, except in the tutorial.
	/// </summary>
	private void RequestPartnerInfo()
	{
		for (int i = 0; i < NetDataManager.Instance.myEQPartner.Length; i++)
		{
			if (NetDataManager.Instance.myEQPartner[i] != null)
			{
				if (!NetDataManager.Instance.partnerInfo.ContainsKey(NetDataManager.Instance.myEQPartner[i].IDX))
				{
					NetDataManager.Instance.processPartnerInfoIDX = NetDataManager.Instance.myEQPartner[i].IDX;
					Net.PacketPartnerInfoReq packet = new Net.PacketPartnerInfoReq();
					packet.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
					packet.PartnerIDX = NetDataManager.Instance.myEQPartner[i].IDX;
					Networker.Instance.mIOCPClient.send(packet, false);
					return;
				}
			}
		}
		if (!NetDataManager.Instance.saleList.ContainsKey(3))
		{
			Net.PacketMarketListReq packet2 = new Net.PacketMarketListReq();
			packet2.Type = 3;
			Networker.Instance.mIOCPClient.send(packet2, false);
		}
		else if (NetDataManager.Instance.m_PackeOneDayUserData == null)
		{
			Net.PackeOneDayUserDataReq packet3 = new Net.PackeOneDayUserDataReq();
			Networker.Instance.mIOCPClient.send(packet3, false);
		}
		else
		{
			int questCode = this.questList[this.questSelectState].QuestCode;
			if (!TutorialManager.Instance.bTutorialMode)
			{
				Net.PacketQuestAcceptReq packet4 = new Net.PacketQuestAcceptReq();
				packet4.QuestCode = questCode;
				if (this.userSelectChaID != 0)
				{
					packet4.LFriendAIdx = this.userSelectChaID;
				}
				Networker.Instance.mIOCPClient.send(packet4, false);
			}
		}
	}

	/// <summary>
	/// Refuses to start without a weapon; otherwise starts the RequestPartnerInfo chain unless one
	/// is already pending.
	/// </summary>
	private void QuestRequst()
	{
		if (BaseController.CheckNotHaveWeapon())
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100196), null);
		}
		else if (!QuestDetailUI.questStartRequst)
		{
			QuestDetailUI.questStartRequst = true;
			this.RequestPartnerInfo();
		}
	}

	/// <summary>
	/// Destroys any player object and saves the player's position, but only loads the dungeon from
	/// town or in the tutorial. It records level and EXP data for the results screen and sets the
	/// mode from currentLevel. It closes every popup, stores the quest id for ReGameCheck, opens
	/// the map and starts scene loading.
	/// </summary>
	private void QuestStart()
	{
		if (this.m_playerobject)
		{
			UnityEngine.Object.Destroy(this.m_playerobject);
		}
		gamemanager.Instance.SavePlayerPos();
		QuestData data = DataLoader.m_QuestDataList.GetData(this.questList[this.questSelectState].QuestCode);
		int questCode = this.questList[this.questSelectState].QuestCode;
		if (gamemanager.Instance.IsTown() || TutorialManager.Instance.bTutorialMode)
		{
			if (NetDataManager.Instance.selectPeerList != null)
			{
				gamemanager.Instance.FriendName = NetDataManager.Instance.selectPeerList.NickName;
			}
			gamemanager.Instance.currentQuest = data;
			Networker.Instance.sendinitposition = false;
			UserLevel data2 = DataLoader.m_UserLevelList.GetData(NetDataManager.Instance.playCharacter.LV);
			DungeonPlayInfo.m_CharLevel = NetDataManager.Instance.playCharacter.LV;
			DungeonPlayInfo.m_BaseCharExp = NetDataManager.Instance.playCharacter.EXP;
			DungeonPlayInfo.m_MaxCharExp = data2.need;
			// Challenge runs always use quest number 0 and a timeout of 5; the other modes use the
			// selected row index.
			if (this.currentLevel == 98)
			{
				gamemanager.Instance.m_eGameMode = E_GAME_MODE.CHALLENGE;
				NetDataManager.Instance.iQuestNum = 0;
				gamemanager.Instance.timeOut = 5f;
			}
			else if (this.currentLevel == 97)
			{
				gamemanager.Instance.m_eGameMode = E_GAME_MODE.ELITE;
				NetDataManager.Instance.iQuestNum = this.questSelectState;
			}
			else
			{
				gamemanager.Instance.m_eGameMode = E_GAME_MODE.DUNGEON;
				NetDataManager.Instance.iQuestNum = this.questSelectState;
			}
			BiSingleton<UIMgr>.Instance.CloseAllPopup();
			gamemanager.Instance.prevscene = gamemanager.Instance.currentscene;
			gamemanager.Instance.m_playquestid = questCode;
			string mapFolderName = "MapData/" + DataLoader.m_QuestDataList.GetData(questCode).m_file;
			BiSingleton<DungeonMap>.Instance.OpenMap(mapFolderName);
			gamemanager.Instance.currentscene = DataLoader.m_QuestDataList.GetData(questCode).m_map;
			gamemanager.Instance.addscene = "DungeonMode";
			// With the continue toggle on, the repeat count is current AP divided by the quest's
			// AP cost using integer division, so 55 AP at cost 10 gives 5.
			if (this.mContinueToggle != null && this.mContinueToggle.value)
			{
				gamemanager.Instance.continueCount = NetDataManager.Instance.userData.ap / data.apCost;
			}
			else
			{
				gamemanager.Instance.continueCount = 0;
			}
			loadingscene.StartLoad();
		}
	}

	/// <summary>
	/// currentLevel must be a key of questList, since the dictionary indexer is used. isNextStage
	/// is only ever raised here, never cleared.
	/// </summary>
	public void QuestListSet(Dictionary<int, List<Net.Quest>> questList, int currentLevel)
	{
		this.questList = questList[currentLevel];
		this.currentLevel = currentLevel;
		if (questList.ContainsKey(currentLevel + 1))
		{
			this.isNextStage = true;
		}
		this.QuestListReset();
	}

	/// <summary>
	/// Same as QuestListSet, but selects and scrolls to the directed quest through
	/// QuestListReset_Twice.
	/// </summary>
	public void QuestListSet_Twice(Dictionary<int, List<Net.Quest>> questList, int currentLevel)
	{
		this.questList = questList[currentLevel];
		this.currentLevel = currentLevel;
		if (questList.ContainsKey(currentLevel + 1))
		{
			this.isNextStage = true;
		}
		this.QuestListReset_Twice();
	}

	private void ResetAP()
	{
		base.transform.FindChild("PopupPanel/QuestDetailPanel/LabelPanel/Max").GetComponent<UILabel>().text = NetDataManager.Instance.userData.Maxap.ToString();
		base.transform.FindChild("PopupPanel/QuestDetailPanel/LabelPanel/Now").GetComponent<UILabel>().text = NetDataManager.Instance.userData.ap.ToString();
	}

	/// <summary>
	/// Each run needs 2 free bag slots, 1 free partner slot and the quest's AP cost, preferring the
	/// server cost over the table cost. For example, 10 runs at cost 6 need 20 bag slots, 10
	/// partner slots and 60 AP. Checks run in that order, and the first failure opens a popup
	/// offering the matching shop and returns false.
	/// </summary>
	private bool IsEnableRaidPlay(int raidCount)
	{
		QuestData data = DataLoader.m_QuestDataList.GetData(this.questList[this.questSelectState].QuestCode);
		Net.Quest quest = NetDataManager.Instance.findquest(this.questList[this.questSelectState].QuestCode);
		int needBagSlots = raidCount * 2;
		int needPartnerSlots = raidCount * 1;
		int needAp = raidCount * data.apCost;
		if (quest != null)
		{
			needAp = raidCount * quest.APCost;
		}
		int freeBagSlots = NetDataManager.Instance.userData.MaxInven - NetDataManager.Instance.item[(int)E_INVEN_REG_TYPE.Inven].items.Count;
		int freePartnerSlots = NetDataManager.Instance.userData.MaxPartner - NetDataManager.Instance.PartnerData.Length;
		int ap = NetDataManager.Instance.userData.ap;
		if (freeBagSlots < needBagSlots)
		{
			StringBuilder stringBuilder = new StringBuilder().AppendFormat("장비 가방의 여유공간이 부족하여\n레이드를 실행할 수 없습니다.\n 최소 {0}칸의 여유공간이 필요합니다.\n확인버튼을 누르면 장비상점으로 연결합니다", needBagSlots);
			BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(stringBuilder.ToString(), delegate(OkPopupUI.Button button)
			{
				if (button == OkPopupUI.Button.OK)
				{
					BiSingleton<UIMgr>.Instance.OpenPopUp("EquipShopUI", true);
				}
			});
			return false;
		}
		if (freePartnerSlots < needPartnerSlots)
		{
			StringBuilder stringBuilder2 = new StringBuilder().AppendFormat("심복 가방의 여유공간이 부족하여\n레이드를 실행할 수 없습니다.\n 최소 {0}칸의 여유공간이 필요합니다.\n확인버튼을 누르면 심복상점으로 연결합니다", needPartnerSlots);
			BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(stringBuilder2.ToString(), delegate(OkPopupUI.Button button)
			{
				if (button == OkPopupUI.Button.OK)
				{
					BiSingleton<UIMgr>.Instance.OpenPopUp("PartnerShopUI", true);
				}
			});
			return false;
		}
		if (ap < needAp)
		{
			StringBuilder stringBuilder3 = new StringBuilder().AppendFormat("스테미너가 부족하여 레이드를 할수없습니다.\n{0}의 스테미너가 필요합니다.\n확인버튼을 누르면 캐쉬상점으로 연결합니다", needAp);
			BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(stringBuilder3.ToString(), delegate(OkPopupUI.Button button)
			{
				if (button == OkPopupUI.Button.OK)
				{
					BiSingleton<UIMgr>.Instance.OpenPopUp("CashShopUI", true);
				}
			});
			return false;
		}
		return true;
	}

	/// <summary>
	/// Updates the local elite chance count after a raid: a multi-run raid uses them all, and a
	/// single run takes one, never going below 0, so 2 becomes 1. The list is then redrawn and
	/// player data refetched.
	/// </summary>
	public void SetCtrlEndEliteQuest()
	{
		Net.Quest quest = NetDataManager.Instance.findquest(this.m_SelQuestID);
		if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.ELITE)
		{
			if (this.m_bAllAutoClear)
			{
				quest.ClearCnt = 0;
			}
			else
			{
				quest.ClearCnt -= 1;
			}
			if (quest.ClearCnt < 0)
			{
				quest.ClearCnt = 0;
			}
			this.QuestListReset();
		}
		this.RequstInfo();
	}

	/// <summary>
	/// Only sends the request; the chance count changes when the answer reaches OnRecivePacket.
	/// </summary>
	private void SendEliteQuestRefill(int QuestID)
	{
		Net.PackeEliteQuestRefillReq packet = new Net.PackeEliteQuestRefillReq();
		packet.QuestCode = QuestID;
		Networker.Instance.mIOCPClient.send(packet, false);
	}

	/// <summary>
	/// Any error packet clears the start guard so another start can be attempted.
	/// </summary>
	public override void OnErrorPacket(short id, short errorDetail)
	{
		QuestDetailUI.questStartRequst = false;
	}

	private void Update()
	{
	}
}
