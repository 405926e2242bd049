/*
 * Drives the quest rank selection popup. On open it walks a chain of prerequisite server requests
 * one at a time. Once the quest list is loaded it groups quests by grade and locks or unlocks the
 * rank and difficulty buttons. RequestData sends at most one request per call and returns;
 * OnRecivePacket calls it again when an answer arrives, so data fills in step by step until
 * QuestListReset runs. The chosen difficulty is saved in preferences and shifts which quest groups
 * the rank buttons map to. Picking a rank stores the grouped quests and level on NetDataManager
 * and opens the detail popup.
 */
using Net;
using System.Collections.Generic;
using UnityEngine;

internal class RequestUI : GamePopupUI
{
    /// <summary>
    /// Quests grouped by grade minus one, so grade 1 is key 0. The dictionary is cleared and
    /// refilled from NetDataManager's list on each QuestListReset, and rank buttons and the detail
    /// popup read groups by this key.
    /// </summary>
    private Dictionary<int, List<Quest>> questList = new Dictionary<int, List<Quest>>();
    /// <summary>
    /// Rank buttons in the order SetChildBtnList returns them; the position in this list is the
    /// rank index used to pick a quest group.
    /// </summary>
    private List<GameObject> questListOBJ = new List<GameObject>();
    /// <summary>
    /// Set true when RequestData sends the quest list request.
    /// </summary>
    public bool m_bQuestListReqOnce;
    public GameObject QuestParent;

    /// <summary>
    /// Static, so it survives between popup instances. When true, the next quest list answer
    /// automatically reopens the rank saved in m_QuickCompletePlayModeRank, then the flag is
    /// cleared.
    /// </summary>
    public static bool m_QuickCompletePlayMode = false;

    /// <summary>
    /// Selected difficulty. Its integer value times six is added to a rank index to find the quest
    /// group, and it is persisted under the QuestDifficulty preference.
    /// </summary>
    private E_QUEST_LEVEL_DIFFICULTY m_eLevelDifficulty;

    public int questPopupState;

    public static int m_QuickCompletePlayModeRank = 0;

    public override void Init()
    {
        gamemanager.Instance.m_IsDirectQuestPopup = false;
        gamemanager.Instance.m_DirectQuestID = 0;

        // A negative sp is shown as 0.
        if (NetDataManager.Instance.userData.sp >= 0)
        {
            transform.FindChild("LabelPanel/KP/KP").GetComponent<UILabel>().text = NetDataManager.Instance.userData.sp.ToString();
        }
        else
        {
            transform.FindChild("LabelPanel/KP/KP").GetComponent<UILabel>().text = "0";
        }

        // On first run the preference is seeded with the field's default value, so the lookup
        // below has something to read.
        if (!BiUtil.HasKey("QuestDifficulty"))
        {
            BiUtil.SetInt("QuestDifficulty", (int)m_eLevelDifficulty);
            PlayerPrefs.Save();
        }

        if (BiUtil.HasKey("QuestDifficulty"))
        {
            // Tutorial step 3 forces Normal regardless of the saved choice, and the saved value is
            // left untouched.
            if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 3)
            {
                transform.FindChild("PopupPanel/RankSelectPanel/BtnPanel/LevelDifficultyPanel/Normal").GetComponent<UIToggle>().value = true;
                m_eLevelDifficulty = E_QUEST_LEVEL_DIFFICULTY.Normal;
                QuestListReset();
            }
            else
            {
                // A stored value that matches none of the three cases leaves the toggles and
                // m_eLevelDifficulty as they are and skips QuestListReset.
                switch (BiUtil.GetInt("QuestDifficulty"))
                {
                    case (int)E_QUEST_LEVEL_DIFFICULTY.Normal:
                        transform.FindChild("PopupPanel/RankSelectPanel/BtnPanel/LevelDifficultyPanel/Normal").GetComponent<UIToggle>().value = true;
                        m_eLevelDifficulty = E_QUEST_LEVEL_DIFFICULTY.Normal;
                        QuestListReset();
                        break;
                    case (int)E_QUEST_LEVEL_DIFFICULTY.Hard:
                        transform.FindChild("PopupPanel/RankSelectPanel/BtnPanel/LevelDifficultyPanel/Hard").GetComponent<UIToggle>().value = true;
                        m_eLevelDifficulty = E_QUEST_LEVEL_DIFFICULTY.Hard;
                        QuestListReset();
                        break;
                    case (int)E_QUEST_LEVEL_DIFFICULTY.Hell:
                        transform.FindChild("PopupPanel/RankSelectPanel/BtnPanel/LevelDifficultyPanel/Hell").GetComponent<UIToggle>().value = true;
                        m_eLevelDifficulty = E_QUEST_LEVEL_DIFFICULTY.Hell;
                        QuestListReset();
                        break;
                }
            }
        }
        // BtnSet fills questListOBJ only here, after the QuestListReset calls above. On the first
        // Init those calls therefore update just the Hard and Hell buttons, and the rank buttons
        // are refreshed by later QuestListReset calls.
        BtnSet();
        base.Init();
    }

    public override void Open()
    {
        // Removing the local player's skill entries means RequestData's skill check sends a fresh
        // skill list request each time the popup opens.
        NetDataManager.Instance.characterStatus.Clear();
        NetDataManager.Instance.myActiveSkillCode.Remove(gamemanager.Instance.localplayer.player);
        NetDataManager.Instance.myPasiveSkillCode.Remove(gamemanager.Instance.localplayer.player);

        RequestData();
        base.Open();
    }

    private void BtnSet()
    {
        var temp = transform.FindChild("PopupPanel/RankSelectPanel/BtnPanel/RankBtnPanel").gameObject;

        questListOBJ = SetChildBtnList(temp, "RankBtn");

        // Every rank button starts with its new marker hidden; QuestListReset decides which one to
        // show.
        for (int i = 0; i < questListOBJ.Count; i++)
        {
            if (questListOBJ[i].transform.FindChild("new") != null)
                questListOBJ[i].transform.FindChild("new").gameObject.SetActive(false);
        }

        temp = transform.FindChild("PopupPanel/RankSelectPanel/BtnPanel/LevelDifficultyPanel").gameObject;
        SetChildBtn(temp);

        temp = transform.FindChild("BtnPanel").gameObject;
        SetChildBtn(temp);
    }

    /// <summary>
    /// Checks prerequisites in a fixed order: equipped partners' info, skill lists, character
    /// status, partner list, armour, weapon and accessory inventories, the charge cost table, then
    /// the quest list. The first missing item gets one request and the method returns false.
    /// OnRecivePacket calls it again on the matching packet, so the chain proceeds one request at a
    /// time. It returns true and rebuilds the quest groups only once everything is present.
    /// </summary>
    private bool RequestData()
    {
        // Tutorial step 3 skips all server requests. Equipped partners are cleared and the quest
        // list is replaced by a single local quest with code 1000 and no gold or EXP, then the
        // packet handler is invoked directly.
        if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 3)
        {
            for (int i = 0; i < NetDataManager.Instance.myEQPartner.Length; i++)
            {
                NetDataManager.Instance.myEQPartner[i] = null;
            }

            Quest data = new Quest();
            data.QuestCode = 1000;
            data.Gold = 0;
            data.EXP = 0;

            NetDataManager.Instance.questList.Clear();
            NetDataManager.Instance.questList.Add(data);

            OnRecivePacket(PacketQuestListReq.getid());
            return true;
        }


        for (int i = 0; i < NetDataManager.Instance.myEQPartner.Length; i++)
        {
            // Only the first equipped partner lacking cached info is requested per call;
            // processPartnerInfoIDX records which one is outstanding.
            if (NetDataManager.Instance.myEQPartner[i] == null) continue;

            if (!NetDataManager.Instance.partnerInfo.ContainsKey(NetDataManager.Instance.myEQPartner[i].IDX))
            {
                NetDataManager.Instance.processPartnerInfoIDX = NetDataManager.Instance.myEQPartner[i].IDX;
                PacketPartnerInfoReq req = new PacketPartnerInfoReq();
                req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
                req.PartnerIDX = NetDataManager.Instance.myEQPartner[i].IDX;
                Networker.Instance.mIOCPClient.send(req);
                return false;
            }
        }

        if (!NetDataManager.Instance.myActiveSkillCode.ContainsKey(gamemanager.Instance.localplayer.player) || !NetDataManager.Instance.myPasiveSkillCode.ContainsKey(gamemanager.Instance.localplayer.player))
        {
            PacketSkillOwnListReq skillReq = new PacketSkillOwnListReq();
            skillReq.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            skillReq.Readtype = 1;
            Networker.Instance.mIOCPClient.send(skillReq);
            return false;
        }

        if (NetDataManager.Instance.GetCharacterState(NetDataManager.Instance.playCharacter.CharacterIDX) == null)
        {
            NetDataManager.Instance.characterStatusID = NetDataManager.Instance.playCharacter.CharacterIDX;
            PacketCharacterStatusReq req = new PacketCharacterStatusReq();
            req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            Networker.Instance.mIOCPClient.send(req);
            return false;
        }

        if (NetDataManager.Instance.PartnerData == null)
        {
            PacketPartnerGetListReq _listReq = new PacketPartnerGetListReq();
            _listReq.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            Networker.Instance.mIOCPClient.send(_listReq);
            return false;
        }

        if (!NetDataManager.Instance.item.ContainsKey(1/*ItemManager.ITEM_TYPE_ARMOR*/))
        {
            PacketInventoryItemListReq _invenReq = new PacketInventoryItemListReq();
            _invenReq.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            _invenReq.type = 1/*ItemManager.ITEM_TYPE_ARMOR*/;
            Networker.Instance.mIOCPClient.send(_invenReq);
            return false;
        }
        if (!NetDataManager.Instance.item.ContainsKey(2/*ItemManager.ITEM_TYPE_WEAPON*/))
        {
            PacketInventoryItemListReq _invenReq = new PacketInventoryItemListReq();
            // When BaseController.CheckNotHaveWeapon returns true, no weapon request is sent and
            // the chain moves on to accessories, so a missing weapon entry does not stall loading.
            if (!BaseController.CheckNotHaveWeapon())
            {
                _invenReq.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
                _invenReq.type = 2/*ItemManager.ITEM_TYPE_WEAPON*/;
                Networker.Instance.mIOCPClient.send(_invenReq);
                return false;
            }
        }
        if (!NetDataManager.Instance.item.ContainsKey(3/*ItemManager.ITEM_TYPE_ACCESSORY*/))
        {
            PacketInventoryItemListReq _invenReq = new PacketInventoryItemListReq();
            _invenReq.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            _invenReq.type = 3/*ItemManager.ITEM_TYPE_ACCESSORY*/;
            Networker.Instance.mIOCPClient.send(_invenReq);
            return false;
        }

        if (ChargeCostTable._DataMap.Count == 0)
        {
            PackeChargeCostListReq _req = new PackeChargeCostListReq();
            Networker.Instance.mIOCPClient.send(_req);
            return false;
        }


        if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 3)
        {
            return true;
        }

        // The quest list is fetched only while the cached list is empty; a non-empty cached list
        // is reused without asking the server.
        if (NetDataManager.Instance.questList.Count == 0)
        {
            PacketQuestListReq listReq = new PacketQuestListReq();
            Networker.Instance.mIOCPClient.send(listReq);
            m_bQuestListReqOnce = true;
            return false;
        }

        QuestListReset();
        return true;
    }

    /// <summary>
    /// Rebuilds questList from the cached quests. Hard is enabled only if some quest has grade 7,
    /// and Hell only if some quest has grade 13. It then locks, colours and marks the rank buttons
    /// for the current difficulty and updates the tutorial marker preferences.
    /// </summary>
    private void QuestListReset()
    {
        questList.Clear();

        var questData = NetDataManager.Instance.questList;

        bool isHard = false;
        bool isHell = false;

        for (int i = 0; i < questData.Count; i++)
        {
            // Quests whose code has no QuestData entry are ignored here and in the grouping loop
            // below.
            QuestData data = DataLoader.m_QuestDataList.GetData(NetDataManager.Instance.questList[i].QuestCode);
            if (data != null)
            {
                if (data.questGrade == 7)
                    isHard = true;
                if (data.questGrade == 13)
                    isHell = true;
            }
        }

        // hard btn
        Transform hard = transform.FindChild("PopupPanel/RankSelectPanel/BtnPanel/LevelDifficultyPanel/Hard");

        if (hard != null)
        {
            hard.gameObject.SetActive(true);

            // Unlocked buttons get a white background and clickable colliders. Locked ones are
            // greyed and all their child colliders are disabled, so they ignore clicks.
            if (isHard)
            {
                hard.FindChild("Background").GetComponent<UISprite>().color = Color.white;

                foreach (Collider _c in hard.GetComponentsInChildren<Collider>())
                {
                    _c.enabled = true;
                }
            }
            else
            {
                hard.FindChild("Background").GetComponent<UISprite>().color = new Color(0.25490198f, 0.25490198f, 0.25490198f);

                foreach (Collider _c in hard.GetComponentsInChildren<Collider>())
                {
                    _c.enabled = false;
                }
            }
        }

        // hell btn
        Transform hell = transform.FindChild("PopupPanel/RankSelectPanel/BtnPanel/LevelDifficultyPanel/Hell");

        if (hell != null)
        {
            hell.gameObject.SetActive(true);

            if (isHell)
            {
                hell.FindChild("Background").GetComponent<UISprite>().color = Color.white;

                foreach (Collider _c in hell.GetComponentsInChildren<Collider>())
                {
                    _c.enabled = true;
                }
            }
            else
            {
                hell.FindChild("Background").GetComponent<UISprite>().color = new Color(0.25490198f, 0.25490198f, 0.25490198f);

                foreach (Collider _c in hell.GetComponentsInChildren<Collider>())
                {
                    _c.enabled = false;
                }
            }
        }

        // Tracks the highest quest grade between 1 and 20 in the list, starting at 1. For example,
        // grades 1, 2 and 7 give keys 0, 1 and 6 and a tutorialContents of 7.
        int tutorialContents = 1;

        for (int i = 0; i < questData.Count; i++)
        {
            int questLevel = 0;

            QuestData data = DataLoader.m_QuestDataList.GetData(NetDataManager.Instance.questList[i].QuestCode);
            if (data == null)
            {
                continue;
            }
            // Grades outside 1 to 20 are still grouped; grade 98, for example, lands under key 97,
            // which the elite button uses.
            questLevel = data.questGrade - 1;

            if (!questList.ContainsKey(questLevel))
            {
                List<Quest> list = new List<Quest>();
                questList.Add(questLevel, list);
            }

            if (data.questGrade >= 1 && data.questGrade <= 20)
            {
                if (tutorialContents < data.questGrade)
                {
                    tutorialContents = data.questGrade;
                }
            }

            questList[questLevel].Add(questData[i]);
        }

        // tutorial bm
        bool showTutorialBM = true;

        // The group for the highest grade exists whenever some quest has a grade from 1 to 20,
        // since that grade raised tutorialContents. Its first quest always has QuestData, because
        // only such quests are grouped.
        if (questList.ContainsKey(tutorialContents - 1))
        {
            // Preference keys are prefixed with the publish type and gateway index so each keeps
            // its own value; 1000 is the default when nothing is saved.
            int tutorialMax = BiUtil.GetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_" + "LastSuccess_QuestID", 1000);

            if (tutorialContents <= 18)
            {
                QuestData data = DataLoader.m_QuestDataList.GetData(questList[tutorialContents - 1][0].QuestCode);
                int questId = data.m_questID;

                // The marker stays on for a highest grade up to 18, except grade 18 with more than
                // 35 quests, and is turned off above 18. The questId comparison only reassigns
                // true, so it does not change the result.
                if (tutorialContents == 18 && questList[tutorialContents - 1].Count > 35)
                {
                    showTutorialBM = false;
                }
                else if (questId > tutorialMax)
                {
                    showTutorialBM = true;
                }
            }
            else
            {
                showTutorialBM = false;
            }
        }

        bool isLock = false;

        for (int i = 0; i < questListOBJ.Count; i++)
        {
            // Buttons 0 to 5 map to key index plus difficulty times six; for a difficulty value of
            // 1, button 2 reads key 8, which holds grade 9 quests. Button 6 maps to the fixed key
            // 97, and button 7 is always unlocked.
            Color cc = new Color();

            if (i == 7)
            {
                cc = Color.white;
                isLock = false;
            }
            else if (i == 6)
            {
                if (!questList.ContainsKey(97))
                {
                    cc = new Color(0.3f, 0.3f, 0.3f);
                    isLock = true;
                }
                else
                {
                    cc = Color.white;
                    isLock = false;
                }
            }
            else if (!questList.ContainsKey(i + (int)m_eLevelDifficulty * 6))
            {
                cc = new Color(0.3f, 0.3f, 0.3f);
                isLock = true;
            }
            else
            {
                cc = Color.white;
                isLock = false;
            }

            // A locked button loses its box collider so it cannot be clicked, and shows its
            // LockPanel.
            questListOBJ[i].GetComponent<BoxCollider>().enabled = !isLock;

            questListOBJ[i].transform.FindChild("LockPanel").gameObject.SetActive(isLock);

            // bm button
            if (questListOBJ[i].transform.FindChild("new") != null)
            {
                // The new marker appears only on the button whose key is the highest-grade group,
                // and only while showTutorialBM holds.
                if (i + (int)m_eLevelDifficulty * 6 == (tutorialContents - 1) && showTutorialBM)
                {
                    questListOBJ[i].transform.FindChild("new").gameObject.SetActive(true);
                }
                else
                {
                    questListOBJ[i].transform.FindChild("new").gameObject.SetActive(false);
                }
            }



            questListOBJ[i].transform.FindChild("Background").GetComponent<UISprite>().color = cc;
            questListOBJ[i].transform.FindChild("Label").GetComponent<UILabel>().color = cc;
            questListOBJ[i].transform.FindChild("LabelRank").GetComponent<UILabel>().color = cc;

            questListOBJ[i].gameObject.SetActive(true);
        }

        // Turning the marker off also stores a fixed last-success quest id and sets the main menu
        // clicked flag to 1; keeping it on resets that flag to 0.
        if (showTutorialBM)
        {
            BiUtil.SetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_" + "MainMenu_bClicked_Btn_Request_Normal", 0);
        }
        else
        {
            BiUtil.SetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_" + "LastSuccess_QuestID", 3635);
            BiUtil.SetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_" + "MainMenu_bClicked_Btn_Request_Normal", 1);
        }
    }

    /// <summary>
    /// Moves QuestParent to z -700 when it is assigned.
    /// </summary>
    private void EndLoad()
    {
        if (QuestParent != null)
            QuestParent.transform.localPosition = new Vector3(0, 0, -700);
    }

    public override void OnClick(GameObject go)
    {
        // The listener's Count serves as the clicked button's index; for rank buttons it is the
        // rank passed to SelectRank.
        int eventCount = UIEventListenerSM.Get(go).Count;

        if (go.name == "Close")
        {
            gamemanager.Instance.m_IsDirectQuestPopup = false;
            gamemanager.Instance.m_DirectQuestID = 0;
        }
        else if (go.name == "RankBtn")
        {
            SelectRank(eventCount);
            m_QuickCompletePlayModeRank = eventCount;
        }
        else if (go.name == "Normal")
        {
            // Each difficulty button saves the choice immediately so Init restores it next time,
            // then rebuilds the button states for the new offset.
            m_eLevelDifficulty = E_QUEST_LEVEL_DIFFICULTY.Normal;
            BiUtil.SetInt("QuestDifficulty", (int)m_eLevelDifficulty);
            PlayerPrefs.Save();
            QuestListReset();
        }
        else if (go.name == "Hard")
        {
            m_eLevelDifficulty = E_QUEST_LEVEL_DIFFICULTY.Hard;
            BiUtil.SetInt("QuestDifficulty", (int)m_eLevelDifficulty);
            PlayerPrefs.Save();
            QuestListReset();
        }
        else if (go.name == "Hell")
        {
            m_eLevelDifficulty = E_QUEST_LEVEL_DIFFICULTY.Hell;
            BiUtil.SetInt("QuestDifficulty", (int)m_eLevelDifficulty);
            PlayerPrefs.Save();
            QuestListReset();
        }
        base.OnClick(go);
    }

    /// <summary>
    /// Maps a rank index to a game mode and quest group key. 6 is elite with key 97, 7 is challenge
    /// with key 98, and 0 to 5 are dungeon with key index plus difficulty times six. Rank 0 in
    /// tutorial step 3 also advances the tutorial.
    /// </summary>
    private void SelectRank(int eventCount)
    {
        gamemanager.Instance.m_eGameMode = E_GAME_MODE.DUNGEON;
        if (eventCount == 6)
        {
            gamemanager.Instance.m_eGameMode = E_GAME_MODE.ELITE;

            questDetailPopupSet(questList, 97);
        }
        else if (eventCount == 7)
        {
            gamemanager.Instance.m_eGameMode = E_GAME_MODE.CHALLENGE;

            questDetailPopupSet(questList, 98);
        }
        else
        {
            if (eventCount == 0)
            {
                if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 3)
                {
                    TutorialManager.Instance.SendFINISHED_thisState();
                }
            }

            int currentLevel = eventCount + ((int)m_eLevelDifficulty * 6);
            questDetailPopupSet(questList, currentLevel);
        }
    }

    public override void OnRecivePacket(int packet)
    {
        // Answers for the prerequisite requests re-enter RequestData, so the next missing item is
        // requested.
        if (PacketSkillOwnListReq.getid() == packet || PacketCharacterStatusReq.getid() == packet || PacketPartnerGetListReq.getid() == packet || PacketInventoryItemListAns.getid() == packet || PacketPartnerInfoReq.getid() == packet || PackeChargeCostListAns.getid() == packet)
        {
            RequestData();
        }
        else if (PacketQuestListAns.getid() == packet)
        {
            QuestListReset();
            // Quick-complete mode reopens the stored rank once after the list arrives, then clears
            // itself.
            if (m_QuickCompletePlayMode)
            {
                SelectRank(m_QuickCompletePlayModeRank);

                m_QuickCompletePlayMode = false;
            }
        }

        base.OnRecivePacket(packet);
    }

    /// <summary>
    /// NetDataManager receives a reference to the same dictionary, so a later QuestListReset on
    /// this popup clears and refills what the detail popup sees.
    /// </summary>
    public void questDetailPopupSet(Dictionary<int, List<Quest>> questList, int currentLevel)
    {
        NetDataManager.Instance.questReList = questList;
        NetDataManager.Instance.questCurrent = currentLevel;

        QuestDetailUI _ui = BiSingleton<UIMgr>.Instance.OpenPopUp("QuestDetailUI", true) as QuestDetailUI;
    }

    public void RaidDetailPanelPopupSet(List<Quest> questList)
    {
    }
}
