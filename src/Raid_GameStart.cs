/*
 * Runs a raid and quest start panel. Start finds the child UI and registers the buttons, then
 * restores the main tab from the last played quest. OnEnable refreshes the BP labels and
 * subscribes to network packets, and OnDisable unsubscribes. A caller hands in the quest list
 * through QuestListSet, which resets the selection and the scroll. DoingClick routes each clicked
 * object's name to one of several actions: quest selection, sub tab switching, the solo invite
 * popup, or a quest-accept request. When the packet with id 6511027 arrives, QuestStart fills
 * gamemanager with the dungeon state and starts scene loading, while the static flags
 * questStartRequst and m_bIngWaitMatch guard against duplicate requests and control the match
 * polling loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Net;
public class Raid_GameStart : BaseController
{
    /// <summary>
    /// Index of the checked main tab. ReGameCheck sets it from questGrade - 1, and DoingClick sets
    /// it from the tab's listener Count, except that Count 2 is refused.
    /// </summary>
    public int mainTabState = 0;
    /// <summary>
    /// 0 shows the quest description and 1 shows the rewards; SubTabInfoReset draws nothing for any
    /// other value.
    /// </summary>
    public int subTabState = 0;
    /// <summary>
    /// Index into questList. SubTabInfoReset clamps it down to Count - 1, and the solo start branch
    /// refuses to start when it is -1.
    /// </summary>
    public int questSelectState = 0;
    /// <summary>
    /// Written from the selected peer's AccountIDX in ResetUserSeletInfo.
    /// </summary>
    int userSelectChaID = 0;
    /// <summary>
    /// The 3D preview model. createplayerobject destroys it before building a replacement, and
    /// QuestStart destroys it before leaving.
    /// </summary>
    private GameObject m_playerobject;
    private GameObject rotateParantOBJ;
    public Vector3 CharacterSize;
    /// <summary>
    /// A single highlight object shared by the quest list (SelectImagePosSet/Reset) and the user
    /// list (UserSelect).
    /// </summary>
    GameObject SelectImage = null;

    /// <summary>
    /// Assigned in Start, so each instance's Start overwrites these statics; ResetAP looks the
    /// labels up itself instead of using them.
    /// </summary>
    public static UILabel m_ApNow;
    public static UILabel m_ApMax;
    public static UILabel m_ApTime;
	
	// 레이드 대기 플래그 여기다 박장
	public static bool m_bIngWaitMatch = false;

    /// <summary>
    /// The last quest row clicked, kept so SelectImagePosReset can move the highlight back onto it
    /// after the list scrolls.
    /// </summary>
    GameObject selecttargetObj;

    private List<GameObject> QuestListObj = new List<GameObject>();
    /// <summary>
    /// Filled by BtnSet and read by ReGameCheck, which is why Start calls BtnSet first.
    /// </summary>
    private List<GameObject> mainTabOBJ = new List<GameObject>();
    /// <summary>
    /// NonSerialized keeps Unity from serializing this public list, so its contents come only from
    /// QuestListSet at runtime.
    /// </summary>
    [NonSerialized]
    public List<Net.Quest> questList = new List<Net.Quest>();
    List<GameObject> userListObj = new List<GameObject>();
    /// <summary>
    /// -1 means no peer is selected; in that case UserSelect hides the highlight instead of
    /// indexing userListObj.
    /// </summary>
    int userSelectState = -1;

    /// <summary>
    /// The order matters: ReGameCheck checks toggles in mainTabOBJ, so BtnSet must fill that list
    /// first.
    /// </summary>
    void Start()
    {
        SelectImage = transform.FindChild("QuestClipingPanel/SelectImage").gameObject;
        SelectImage.SetActive(true);

        BtnSet();

        ReGameCheck();
        m_ApMax = transform.FindChild("LabelPanel/Max").GetComponent<UILabel>();
        m_ApNow = transform.FindChild("LabelPanel/Now").GetComponent<UILabel>();
        m_ApTime = transform.FindChild("LabelPanel/Time").GetComponent<UILabel>();
    }
    public override void PopupReset() { }

    /// <summary>
    /// Set when a quest accept or match request is sent and cleared only in OnEnable, so repeated
    /// clicks send nothing until the panel is re-enabled.
    /// </summary>
    public static bool questStartRequst = false;

    /// <summary>
    /// Unity runs OnEnable before Start on first activation, so this runs before the static labels
    /// are assigned.
    /// </summary>
    void OnEnable()
    {
        ResetAP();

		questStartRequst = false;

		// Paired with the removal in OnDisable so that handlers do not pile up across enable
		// cycles.
		Networker.Instance.onResivePacket += OnResivePacket;
		m_bIngWaitMatch = false;
    }

    /// <summary>
    /// Resets the selection to the first quest, so the next opening starts from index 0.
    /// </summary>
    void OnDisable()
    {
        questSelectState = 0;
        SelectImage.SetActive(true);

		Networker.Instance.onResivePacket -= this.OnResivePacket;
    }

    /// <summary>
    /// Only the 6511027 branch acts; the other branches are empty.
    /// </summary>
    void OnResivePacket(int packet)
    {
        if (Net.PacketAccounGetBINAns.getid() == packet)//RequstInfo 에서 넘어온 상태
        {

        }
        else if (packet == 6511027)
        {
            // Stops this component's coroutines, including the WaitMatch polling loop, before
            // leaving for the dungeon; m_bIngWaitMatch itself is left unchanged.
            this.StopAllCoroutines();
			QuestStart();
        }
        else if (Net.PacketFriendListAns.getid() == packet || Net.PacketAccounGetBINAns.getid() == packet || Net.PacketPartnerGetListAns.getid() == packet)
        {
        }
    }

    /// <summary>
    /// Registers click handlers for the buttons under three panels. SetChildBtnList returns the
    /// MainTab objects, which are kept for ReGameCheck.
    /// </summary>
    void BtnSet()
    {
        GameObject obj = (transform.FindChild("BtnPanel")).gameObject;
        SetChildBtn(obj);

        GameObject tabObj = (transform.FindChild("BtnPanel/MainTab")).gameObject;
        mainTabOBJ = SetChildBtnList(tabObj, "MainTab");

        GameObject popObj = (transform.FindChild("UserSelectPopup/AniPanel/BtnPanel")).gameObject;
        SetChildBtn(popObj);
    }


    /// <summary>
    /// Fetches missing data one piece per call. Each branch sends a single request and returns, so
    /// the quest list request goes out only once character status, partner list and inventory types
    /// 1, 2 and 3 are all present.
    /// </summary>
    void RequstInfo()
    {
        //캐릭터의 상태를 불러온다
        if (NetDataManager.Instance.GetCharacterState(NetDataManager.Instance.playCharacter.CharacterIDX) == null)
        {
            NetDataManager.Instance.characterStatusID = NetDataManager.Instance.playCharacter.CharacterIDX;
            PacketCharacterStatusReq sendPacket = new PacketCharacterStatusReq();
            sendPacket.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            Networker.Instance.mIOCPClient.send(sendPacket, false);
            return;
        }


        if (NetDataManager.Instance.ItemStatus == null)
        {
        }

        if (NetDataManager.Instance.PartnerData == null)
        {
            PacketPartnerGetListReq sendPacket = new PacketPartnerGetListReq();
            sendPacket.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            Networker.Instance.mIOCPClient.send(sendPacket, false);
            return;
        }

        if (!NetDataManager.Instance.item.ContainsKey(1))
        {
            PacketInventoryItemListReq sendPacket = new PacketInventoryItemListReq();
            sendPacket.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            sendPacket.type = 1;
            Networker.Instance.mIOCPClient.send(sendPacket, false);
            return;
        }

        if (!NetDataManager.Instance.item.ContainsKey(2))
        {
            PacketInventoryItemListReq sendPacket = new PacketInventoryItemListReq();
			
			// When CheckNotHaveWeapon returns true, no type-2 request is sent and the call falls
			// through to the type-3 check.
			if(BaseController.CheckNotHaveWeapon() == false)
			{
				sendPacket.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
				sendPacket.type = 2;
				Networker.Instance.mIOCPClient.send(sendPacket, false);
				return;
			}
        }

        if (!NetDataManager.Instance.item.ContainsKey(3))
        {
            PacketInventoryItemListReq sendPacket = new PacketInventoryItemListReq();
            sendPacket.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            sendPacket.type = 3;
            Networker.Instance.mIOCPClient.send(sendPacket, false);
            return;
        }

        // Reached only when every earlier check found its data present.
        PacketQuestListReq sendPacketQ = new PacketQuestListReq();
        Networker.Instance.mIOCPClient.send(sendPacketQ, false);
    }

    /// <summary>
    /// m_playquestid is set by QuestStart, so a nonzero value means the player came back from a
    /// quest. For example, questGrade 3 selects main tab index 2.
    /// </summary>
    void ReGameCheck()
    {
        if (gamemanager.Instance.m_playquestid != 0)
        {
            QuestData data = DataLoader.m_QuestDataList.GetData(gamemanager.Instance.m_playquestid);
            if (data != null)
            {
                mainTabState = data.questGrade - 1;
                for (int i = 0; i < mainTabOBJ.Count; i++)
                {
                    mainTabOBJ[i].GetComponent<UIToggle>().isChecked = (i == mainTabState);
                }
            }
            // Cleared even when the quest table has no entry, so the tab restore is tried only
            // once.
            gamemanager.Instance.m_playquestid = 0;
        }
    }

	/// <summary>
	/// count is the Count stored on the clicked object's listener; it serves as the quest, tab or
	/// row index, depending on the branch.
	/// </summary>
	public override void DoingClick(GameObject go)
	{
		int count = UIEventListenerSM.Get(go).Count;
		string rName = go.name;

		// Quest rows are named "item0" up to "item" + (questList.Count - 1). With 5 quests,
		// "item3" matches at i = 3 and goes to the quest list branch, while "item7" keeps its own
		// name.
		for(int i = 0 ; i < questList.Count ; i++)
		{
			string name = "item"+i;
			
			if(go.name == name)
			{
				rName = "QuesetList";
				break;
			}
		}
		
		if(rName == "Close")
		{
			this.gameObject.SetActive(false);
		}
		else if(rName == "QuesetList") // 퀘스트 리스트
		{
			// Uses the row's listener Count as the index into questList, then redraws the detail
			// tab and moves the highlight onto the row.
			questSelectState = count;
			SubTabInfoReset();
			SelectImagePosSet(go);
		}
		else if(rName == "TabBtn0") // 서브탭0
		{
			subTabState = 0;
			SubTabInfoReset();
		}
		else if(rName == "TabBtn1") // 서브탭1
		{
			subTabState = 1;
			SubTabInfoReset();
		}
		else if(rName == "QuestStartAlone") // 퀘스트 시작
		{
			// -1 means no quest is selected, so popup text 100531 is shown and nothing starts.
			if(questSelectState == -1)
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100531),null);
				return;
			}

			// A solo start clears the peer list and marks the session as solo play before the
			// invite popup opens.
			NetDataManager.Instance.selectPeerList = null;
			gamemanager.Instance.bSoloPlay = true;

			// Looks up the quest table entry for the selected quest; it supplies the boss id and
			// name that are written into raidBossInfo below.
			QuestData data = DataLoader.m_QuestDataList.GetData(questList[questSelectState].QuestCode);


         if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == (int)TutorialEnum.ClickQuestStart) //퀘스트 시작 연출 스크립트 main_ui 쪽에 존재
            {
                TutorialManager.Instance.SendFINISHED_thisState();
            }


			UIContainer ui = BiSingleton<UIMgr>.Instance.OpenPopUp("QuestInviteUI");				
			gamemanager.Instance.raidBossInfo.bossCode = data.boossid;
			gamemanager.Instance.raidBossInfo.questCode = questList[questSelectState].QuestCode;
			gamemanager.Instance.raidBossInfo.questName = data.m_name;
		}
		else if(rName == "MainTab") // 퀘스트타입 탭
		{
			// Main tab index 2 only shows the NotReady warning and keeps the current tab.
			if(count == 2)
			{
				BiSingleton<UIMgr>.Instance.OpenWarningPopup(warningText.NotReady);
				return;
			}
			mainTabState = count;
			MainTabInfoReset();
		}
		else if(rName == "ChaSelectOn") // 멤버 초대
		{
			// Order of checks: weapon check, then the duplicate-request guard, then the accept
			// request for the selected quest's code.
			if(CheckNotHaveWeapon())
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100196),null);
				return;
			}
			
			if(questStartRequst)
				return;
			questStartRequst = true;

			Net.Quest quest = questList[questSelectState];

			int code = questList[questSelectState].QuestCode;
			Net.PacketQuestAcceptReq sendPacket = new Net.PacketQuestAcceptReq();
			sendPacket.QuestCode = code;
			Networker.Instance.mIOCPClient.send(sendPacket,false);
		}
	}

    /// <summary>
    /// Selects the first quest, redraws the detail tab, and starts the two-frame scroll reset.
    /// </summary>
    void QuestListReset()
    {
        questSelectState = 0;

        SubTabInfoReset();
        StartCoroutine(scroll_reset());
    }

    /// <summary>
    /// Each move of the list is followed by SelectImagePosReset, because the highlight sits under
    /// QuestClipingPanel rather than ListPanel and is placed by world position, so it does not
    /// follow the list.
    /// </summary>
    IEnumerator scroll_reset()
    {
        yield return null;

        Vector3 lastPosition = transform.FindChild("QuestClipingPanel/ListPanel").localPosition;
        // Sets the list's local y to 800 and keeps x and z.
        transform.FindChild("QuestClipingPanel/ListPanel").localPosition = new Vector3(lastPosition.x, 800, lastPosition.z);
        SelectImagePosReset();

        yield return null;

        // After a second frame, UIScrollView.ResetPosition moves the list again, so the highlight
        // is re-placed a second time.
        transform.FindChild("QuestClipingPanel").gameObject.GetComponent<UIScrollView>().ResetPosition();
        SelectImagePosReset();
    }

    /// <summary>
    /// Fills one quest row. The cost label is always "2" with the "BP" caption; the icon and type
    /// text depend on questType.
    /// </summary>
    public void QuestOBJInfoSet(GameObject obj, QuestData questData, Net.Quest serverData)
    {
        (obj.transform.FindChild("LabelPanel/Recommend")).GetComponent<UILabel>().text = "권장레벨 " + questData.MobLevel;
        (obj.transform.FindChild("LabelPanel/Name")).GetComponent<UILabel>().text = questData.m_name;
        (obj.transform.FindChild("LabelPanel/APValue")).GetComponent<UILabel>().text = "2";
		(obj.transform.FindChild("LabelPanel/Label")).GetComponent<UILabel>().text = "BP";

        // Non-boss quests use the "questListLv" icon, and Path quests also show the MobiusImage. A
        // type outside the four switch cases gets an empty type label.
        if(questData.questType != (int)QuestType.Boss)
        {
            if (questData.questType == (int)QuestType.Path)
            {
                (obj.transform.FindChild("BGPanel/MobiusImage")).gameObject.SetActive(true);
            }

            UISprite sprite = (obj.transform.FindChild("BGPanel/IconImage")).GetComponent<UISprite>();
            sprite.spriteName = "questListLv";

            string str = string.Empty;
            switch (questData.questType)
            {
                case (int)QuestType.Path: str = "바론 퀘스트"; break;
                case (int)QuestType.Normal: str = "일반 퀘스트"; break;
                case (int)QuestType.Collect: str = "수집 퀘스트"; break;
                case (int)QuestType.Defense: str = "방어 퀘스트"; break;
            }

            (obj.transform.FindChild("LabelPanel/Type")).GetComponent<UILabel>().text = str;
        }
        else if (questData.questType == (int)QuestType.Boss)
        {
            UISprite sprite = (obj.transform.FindChild("BGPanel/IconImage")).GetComponent<UISprite>();
            sprite.spriteName = "questListLv2";

            (obj.transform.FindChild("LabelPanel/Type")).GetComponent<UILabel>().text = "보스 퀘스트";
        }
    }

    /// <summary>
    /// Resets the selection and the scroll through QuestListReset; mainTabState is not read here.
    /// </summary>
    void MainTabInfoReset()
    {
        QuestListReset();
    }

    /// <summary>
    /// Returns without drawing when the list is empty, the index is negative, or the quest has no
    /// table entry. An index past the end is clamped: with 3 quests, an index of 5 becomes 2.
    /// </summary>
    void SubTabInfoReset()
    {
        if (questList.Count == 0)
        {
            return;
        }
        if (questSelectState >= questList.Count)
        {
            questSelectState = questList.Count - 1;
        }
        if (questSelectState < 0)
        {
            return;
        }

        GameObject discriptObj = (base.gameObject.transform.FindChild("TabPanel/DiscripClipingPanel")).gameObject;
        GameObject resultObj = (base.gameObject.transform.FindChild("TabPanel/ResultCipingPanel")).gameObject;

        QuestData questData = DataLoader.m_QuestDataList.GetData(questList[questSelectState].QuestCode);
        if (questData == null)
        {
            return;
        }
        if (subTabState == 0) //퀘스트 설명
        {
            // NGUI color tags: entry 2 of m_VillageQoal_string is shown in red above the intro,
            // and the loop then adds entries 0 and 1 in yellow, so the array needs at least 3
            // entries.
            string discript = "[ff0000]" + questData.m_VillageQoal_string[2] + "[-]\n\n" + questData.m_questintro + "\n";
          
            for (int i = 1; i < 3; i++)
            {
                discript += "\n[fff400]" + questData.m_VillageQoal_string[i-1] + "[-]";
            }

            (discriptObj.transform.FindChild("LabelPanel/Discrip")).GetComponent<UILabel>().text = discript;

            discriptObj.SetActive(true);
            resultObj.SetActive(false);

            discriptObj.GetComponent<UIScrollView>().ResetPosition();
        }
        else if (subTabState == 1) //보상정보
        {
            GameObject itemPanel = (resultObj.transform.FindChild("ItemPanel")).gameObject;
            // Always four slots, Item0 to Item3. Slot i shows an item only if m_reward has index i
            // and a nonzero value: with m_reward = {501, 0}, Item0 shows item 501 and the other
            // three slots are cleared.
            for (int i = 0; i < 4; i++)
            {
                string str = "Item" + i;
                Item item = null;
                if (questData.m_reward.Length > i)
                {
                    if (questData.m_reward[i] != 0)
                    {
                        item = gamemanager.Instance.itemlist[questData.m_reward[i]];
                    }
                }
                ResetRewartItem((itemPanel.transform.FindChild(str)).gameObject, item);
            }
            
            (resultObj.transform.FindChild("LabelPanel/Exp")).GetComponent<UILabel>().text = questData.m_rewardexp.ToString();
            (resultObj.transform.FindChild("LabelPanel/Gold")).GetComponent<UILabel>().text = questData.m_rewardgold.ToString();

            discriptObj.SetActive(false);
            resultObj.SetActive(true);

            resultObj.GetComponent<UIScrollView>().ResetPosition();
        }
    }

    /// <summary>
    /// A null item shows the "NoneIcon" texture and an empty name. Otherwise the icon is loaded
    /// from "Icon/" plus the lowercased iconfilename.
    /// </summary>
    void ResetRewartItem(GameObject obj, Item item)
    {
        if (obj == null)
        {
            return;
        }
        UITexture iconImg = (obj.transform.FindChild("IconImage")).GetComponent<UITexture>();
        UILabel nameLable = (obj.transform.FindChild("Name")).GetComponent<UILabel>();

        string iconName = "NoneIcon";
        string itemName = string.Empty;

        if (item != null)
        {
            iconName = item.iconfilename.ToLower();
            itemName = item.name;
        }

        iconImg.mainTexture = LoadTexture("Icon/" + iconName);
        nameLable.text = itemName;
    }

    /// <summary>
    /// The target is stored before the guards, so SelectImagePosReset can use it later even if this
    /// call returns early.
    /// </summary>
    public void SelectImagePosSet(GameObject targetobj) // 피킹 퀘스트 누르면
    {
        if (targetobj == null)
        {
            return;
        }
        selecttargetObj = targetobj;

        if (SelectImage == null)
        {
            return;
        }
        if (questList.Count == 0)
        {
            return;
        }
        if (questSelectState < 0)
        {
            return;
        }

        // Copies the world position, which works even though the highlight and the row have
        // different parents.
        SelectImage.transform.position = targetobj.transform.position;

        QuestData data = DataLoader.m_QuestDataList.GetData(questList[questSelectState].QuestCode);
        // The Mobius sticker is shown only for Path quests, and boss quests get the "Up" sprite
        // pair that differs from the normal pair.
        bool isMobiusSticker = data.questType == (int)QuestType.Path;
        (SelectImage.transform.FindChild("MobiusImage")).gameObject.SetActive(isMobiusSticker);
        if (data.questType == (int)QuestType.Boss)
        {
            (SelectImage.transform.FindChild("TypeBG")).GetComponent<UISprite>().spriteName = "questListBtnDecoUp";
            (SelectImage.transform.FindChild("IconImage")).GetComponent<UISprite>().spriteName = "questListLv2Up";
        }
        else
        {
            (SelectImage.transform.FindChild("TypeBG")).GetComponent<UISprite>().spriteName = "questListBtnUpDeco";
            (SelectImage.transform.FindChild("IconImage")).GetComponent<UISprite>().spriteName = "questListLvUp";
        }
        SelectImage.SetActive(true);
    }

    /// <summary>
    /// Same drawing as SelectImagePosSet, but for the stored target; scroll_reset calls it after
    /// each list move.
    /// </summary>
    public void SelectImagePosReset() // 이미지 위치값 셋 (위치보정 + 회전문제)
    {
        if (selecttargetObj == null)
        {
            return;
        }
        if (SelectImage == null)
        {
            return;
        }
        if (questList.Count == 0)
        {
            return;
        }
        if (questSelectState < 0)
        {
            return;
        }

        SelectImage.transform.position = selecttargetObj.transform.position;

        QuestData data = DataLoader.m_QuestDataList.GetData(questList[questSelectState].QuestCode);
        bool isMobiusSticker = data.questType == (int)QuestType.Path;
        (SelectImage.transform.FindChild("MobiusImage")).gameObject.SetActive(isMobiusSticker);
        if (data.questType == (int)QuestType.Boss)
        {
            (SelectImage.transform.FindChild("TypeBG")).GetComponent<UISprite>().spriteName = "questListBtnDecoUp";
            (SelectImage.transform.FindChild("IconImage")).GetComponent<UISprite>().spriteName = "questListLv2Up";
        }
        else
        {
            (SelectImage.transform.FindChild("TypeBG")).GetComponent<UISprite>().spriteName = "questListBtnUpDeco";
            (SelectImage.transform.FindChild("IconImage")).GetComponent<UISprite>().spriteName = "questListLvUp";
        }
        SelectImage.SetActive(true);
    }

    /// <summary>
    /// Rows are built only when userListObj is empty, and the first peer is then selected. Later
    /// openings keep the previous rows and selection.
    /// </summary>
    void UserSelectPopupOpen(bool open)
    {
        (transform.FindChild("UserSelectPopup")).gameObject.SetActive(open);

        if (open && userListObj.Count == 0)
        {
            UserListObjReset();

            if (userListObj.Count != 0)
            {
                userSelectState = 0;
                UserSelect();
            }
        }
    }

    /// <summary>
    /// Reuses the quest-list highlight, moving it onto the selected peer row.
    /// </summary>
    void UserSelect()
    {
        if (userSelectState == -1)
        {
            SelectImage.SetActive(false);
            return;
        }
        SelectImage.transform.position = userListObj[userSelectState].transform.position;
        SelectImage.SetActive(true);
        ResetUserSeletInfo();
    }

    /// <summary>
    /// userSelectState indexes questPeerUserList and userListObj alike, because UserListObjReset
    /// builds row i for peer i. Friends show "+20" and others "+10".
    /// </summary>
    void ResetUserSeletInfo()
    {
        GameObject obj = (transform.FindChild("UserSelectPopup/AniPanel/LabelPanel/ChaInfo")).gameObject;

        Net.QuestPeerUserList userData = NetDataManager.Instance.questPeerUserList[userSelectState];

        if (userData.bFriend)
        {
            (obj.transform.FindChild("FriendPoint")).GetComponent<UILabel>().text = "+20";
        }
        else
        {
            (obj.transform.FindChild("FriendPoint")).GetComponent<UILabel>().text = "+10";
        }

        userSelectChaID = userData.AccountIDX;
    }

    /// <summary>
    /// Replaces any previous preview with a model prefab chosen by the job name plus "Dummy", then
    /// applies the costume slots.
    /// </summary>
    public void createplayerobject(PlayerBinaryData _PlayerBinaryInfo)
    {
        if (_PlayerBinaryInfo == null)
        {
            return;
        }
        GameObject roateObj = (transform.FindChild("UserSelectPopup/AniPanel/ModelPanel")).gameObject;

        rotateParantOBJ = (transform.FindChild("UserSelectPopup/AniPanel/ModelPanel/RotateParantOBJ")).gameObject;

        if (m_playerobject != null)
        {
            Destroy(m_playerobject);
        }
        GameObject plyaerprefab = BiSingleton<LoadingMgr>.Instance.LoadResourceDirectAB("04.Models/", "Pc/" + gamemanager.Instance.jobname[_PlayerBinaryInfo.job] + "Dummy", false) as GameObject;

        // Spawns at ModelPanel's world position, using that panel's local rotation as the world
        // rotation.
        m_playerobject = Instantiate(plyaerprefab, roateObj.transform.position, roateObj.transform.localRotation) as GameObject;

        // The model keeps its world position when it is parented; the scale of 125 is then set
        // against the UI parent, which makes the 3D model fit the UI's pixel-sized layout.
        m_playerobject.transform.parent = rotateParantOBJ.transform;
        m_playerobject.transform.localScale = new Vector3(125f, 125f, 125f);

        // AlwaysAnimate keeps the idle loop running even when the renderer is culled; time 0
        // restarts the clip from its start.
        m_playerobject.animation.cullingType = AnimationCullingType.AlwaysAnimate;
        m_playerobject.animation["freecycle01"].time = 0f;
        m_playerobject.animation.Play("freecycle01");

        // Only the root object's layer is changed to match the UI parent.
        m_playerobject.transform.gameObject.layer = rotateParantOBJ.layer;

        // All eight costume slots, 0 to 7, are copied before Load(false) builds the parts.
        m_playerobject.GetComponent<Playerdummy>().changepartsarray[0] = _PlayerBinaryInfo.custume[0];
        m_playerobject.GetComponent<Playerdummy>().changepartsarray[1] = _PlayerBinaryInfo.custume[1];
        m_playerobject.GetComponent<Playerdummy>().changepartsarray[4] = _PlayerBinaryInfo.custume[4];
        m_playerobject.GetComponent<Playerdummy>().changepartsarray[6] = _PlayerBinaryInfo.custume[6];
        m_playerobject.GetComponent<Playerdummy>().changepartsarray[7] = _PlayerBinaryInfo.custume[7];
        m_playerobject.GetComponent<Playerdummy>().changepartsarray[3] = _PlayerBinaryInfo.custume[3];
        m_playerobject.GetComponent<Playerdummy>().changepartsarray[5] = _PlayerBinaryInfo.custume[5];
        m_playerobject.GetComponent<Playerdummy>().changepartsarray[2] = _PlayerBinaryInfo.custume[2];

        m_playerobject.GetComponent<Playerdummy>().Load(false);
    }

    /// <summary>
    /// Creates only the missing rows, from the current row count up to the peer count. Row i is
    /// placed at y = -66 * i, so row 3 sits at -198. Each row's listener Count is set to i.
    /// </summary>
    void UserListObjReset()
    {
        if (userListObj.Count < NetDataManager.Instance.questPeerUserList.Count)
        {
            GameObject parentObj = (transform.FindChild("UserSelectPopup/AniPanel/ClipingPanel/ListPanel")).gameObject;

            for (int i = userListObj.Count; i < NetDataManager.Instance.questPeerUserList.Count; i++)
            {
                GameObject listObj = (GameObject)(GameObject.Instantiate(Resources.Load("Prefabs/MainMenu/Quest/UserList")));
                listObj.transform.parent = parentObj.transform;
                listObj.transform.localPosition = new Vector3(0, i * -66, 0);
                listObj.transform.localScale = Vector3.one;

                BiUtil.LayerChange(listObj.transform, LayerMask.LayerToName(base.gameObject.layer));

                listObj.name = "UserList";

                UIEventListenerSM.Get(listObj).onClick += DoingClick;
                UIEventListenerSM.Get(listObj).Count = i;

                userListObj.Add(listObj);
            }
        }

        // Refreshes the first questPeerUserList.Count rows with icon, name and levels.
        for (int i = 0; i < NetDataManager.Instance.questPeerUserList.Count; i++)
        {
            UISprite sprite = (userListObj[i].transform.FindChild("BGPanel/TypeImage")).GetComponent<UISprite>();

            string str = string.Empty;
            // Jobs 1 to 4 map to their own sprites; any other job leaves the sprite name empty.
            switch (NetDataManager.Instance.questPeerUserList[i].CharacterJob)
            {
                case 1: str = "select_iconCharacter0"; break;
                case 2: str = "select_iconCharacterIcon1"; break;
                case 3: str = "select_iconCharacterIcon2"; break;
                case 4: str = "select_iconCharacterIcon3"; break;
            }



            sprite.spriteName = str;

            string nickname = NetDataManager.Instance.questPeerUserList[i].NickName;
            // Everything from the first "@weldato" onward is removed from the shown nickname.
            int index = nickname.IndexOf("@weldato");

            if (index != -1)
            {
                nickname = nickname.Remove(index);
            }
            (userListObj[i].transform.FindChild("LabelPanel/UserName")).GetComponent<UILabel>().text = nickname;
            (userListObj[i].transform.FindChild("LabelPanel/UserLevel")).GetComponent<UILabel>().text = "Lv " + NetDataManager.Instance.questPeerUserList[i].AccLV.ToString();
            (userListObj[i].transform.FindChild("LabelPanel/ChaLevel")).GetComponent<UILabel>().text = "Lv " + NetDataManager.Instance.questPeerUserList[i].CharacterLV.ToString();
        }
    }

	/// <summary>
	/// While m_bIngWaitMatch is true, sends a match info request and then waits one second. The
	/// loop ends when the flag is cleared, when the 6511027 packet stops all coroutines, or when
	/// the object is deactivated.
	/// </summary>
	IEnumerator WaitMatch()
	{	// 매칭기간동안 루프
		while(m_bIngWaitMatch)
		{	// 1초 누적
			Net.PacketRaidBossMatchInfoReq reqMsg = new PacketRaidBossMatchInfoReq() ;
			Networker.Instance.mIOCPClient.send(reqMsg ,false);	
			yield return new WaitForSeconds(1.0f);
		}
	}

	/// <summary>
	/// Uses the same weapon check and duplicate guard as ChaSelectOn, then asks for a raid match on
	/// the selected quest's boss and resets the boss damage and HP values before polling begins.
	/// </summary>
	void QuestRequst()
	{
		if(CheckNotHaveWeapon())
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100196),null);
			return;
		}

		if(questStartRequst)
			return;

		Net.Quest quest = questList[questSelectState];

		questStartRequst = true;

		int code = questList[questSelectState].QuestCode;
		
		// 레이드매칭 요청보냄
		Net.PacketMoncardSetMatchReq sendPacket = new Net.PacketMoncardSetMatchReq() ;
		sendPacket.BossCode = DataLoader.m_QuestDataList.GetData(code).boossid;
		Networker.Instance.mIOCPClient.send(sendPacket, false);

		gamemanager.Instance.m_RaidBossHitDamage = 0;
		// HP starts at 1 and the damage total at 0 for the new raid.
		gamemanager.Instance.raidbossCurHp = 1;
		gamemanager.Instance.raidbossid = DataLoader.m_QuestDataList.GetData(code).boossid;
		// 매칭신호기 ON
		m_bIngWaitMatch = true ;
		// 매칭중 
		StartCoroutine(WaitMatch()) ;
		
	}
	
	/// <summary>
	/// Destroys the preview model, saves the player position and sends the town-leave packet before
	/// checking the scene. Outside town and outside tutorial mode, nothing else happens.
	/// </summary>
	void QuestStart()
	{
		if(m_playerobject)
			Destroy(m_playerobject);
			
		gamemanager.Instance.SavePlayerPos();
		CharacterTownOut();

		QuestData data = DataLoader.m_QuestDataList.GetData(questList[questSelectState].QuestCode);
		int code = questList[questSelectState].QuestCode;

		if((gamemanager.Instance.IsTown() || TutorialManager.Instance.bTutorialMode))
		{
            gamemanager.Instance.currentQuest = data;
            // The level table entry for the current level supplies the experience needed, which is
            // stored as the maximum EXP for the dungeon result.
            UserLevel userLevelData = DataLoader.m_UserLevelList.GetData(NetDataManager.Instance.playCharacter.LV);
            DungeonPlayInfo.m_CharLevel = NetDataManager.Instance.playCharacter.LV;
            DungeonPlayInfo.m_BaseCharExp = NetDataManager.Instance.playCharacter.EXP;
            DungeonPlayInfo.m_MaxCharExp = userLevelData.need;
            gamemanager.Instance.prevscene = gamemanager.Instance.currentscene;
			
			// Read by ReGameCheck on the next Start to restore the main tab.
			gamemanager.Instance.m_playquestid = code;
			string mapname = "MapData/"+ DataLoader.m_QuestDataList.GetData(code).m_file;
            BiSingleton<DungeonMap>.Instance.OpenMap(mapname);
			gamemanager.Instance.currentscene = DataLoader.m_QuestDataList.GetData(code).m_map;
            gamemanager.Instance.addscene = "VillageMode";

			gamemanager.Instance.m_eGameMode = E_GAME_MODE.RAIDBOSS;

			GameObject panel = (transform.FindChild("QuestClipingPanel/ListPanel")).gameObject;
			// Looks up RaidBossPanel among the children of this panel's parent and hides it before
			// loading starts.
			GameObject parent = (transform.parent).transform.FindChild ("RaidBossPanel").gameObject;
			parent.SetActive(false);
			loadingscene.StartLoad();
		}
	}


    /// <summary>
    /// Sends a town init request with zone 100 and position 0,0.
    /// </summary>
    void CharacterTownOut()
    {
        PacketTownInitReq townInitPacket = new PacketTownInitReq();
        townInitPacket.TownZoneID = 100;
        townInitPacket.x = 0;
        townInitPacket.z = 0;
        Networker.Instance.mIOCPClient.send(townInitPacket, false);
    }

    /// <summary>
    /// Keeps the caller's list object itself, not a copy, so later changes the caller makes to it
    /// show up here.
    /// </summary>
    public void QuestListSet(List<Net.Quest> questList)
    {
        this.questList = questList;
        QuestListReset();
    }

    /// <summary>
    /// Looks the labels up by path instead of using the static fields, because OnEnable calls this
    /// before Start assigns them.
    /// </summary>
    void ResetAP()
    {
        (transform.FindChild("LabelPanel/Max")).GetComponent<UILabel>().text = NetDataManager.Instance.userData.Maxbp.ToString();
        (transform.FindChild("LabelPanel/Now")).GetComponent<UILabel>().text = NetDataManager.Instance.userData.bp.ToString();
    }

	void Update()
	{
		
	}
}
