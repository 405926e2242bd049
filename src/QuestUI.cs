/*
 * Groups the player's quests of one list kind into pages by quest grade, shows up to ten quest
 * buttons per page and fills a detail panel for the selected quest. Init builds the pages, binds
 * the slot objects, picks a page and selection, then calls RequstInfo. The server answers to
 * RequstInfo return through OnRecivePacket, which calls it again, so missing player data is
 * fetched one request at a time. m_PageIndex and m_SelQuestIndex index both m_DcQuest and the slot
 * list and must stay in step. Play starts through StartGameBtn, or through RaidStart after a
 * resource check that may open shop or charge popups.
 */
using System.Collections.Generic;
using Net;
using UnityEngine;

public class QuestUI : GamePopupUI {
    public static Quest m_SelQuest;

    /// <summary>
    /// Number of quest slots per page. Slots are named Quest0 to Quest9, and both the entries drawn
    /// on a page and the selection index are capped by this value.
    /// </summary>
    protected int m_MaxCntQuestList = 10;

    /// <summary>
    /// Which list of NetDataManager.m_DicModeQuestList is paged, used there as an int key.
    /// IsEnableRaidPlay also adds an unlock gate when it is Normal.
    /// </summary>
    protected E_QUEST_LIST m_eQuestList = E_QUEST_LIST.Normal;

    /// <summary>
    /// Slot objects in slot order, filled by SetQuestListObj. Slot i shows the i-th quest of the
    /// current page, and the selection highlight is moved onto it.
    /// </summary>
    public List<GameObject> m_LstQuestObj = new List<GameObject>();

    /// <summary>
    /// Pages keyed by quest grade, each holding that grade's quests in server order with repeats
    /// skipped. Paging moves the key by one and stops at a missing key, so a gap in grades ends
    /// paging. SetQuestList creates each list together with its first quest, so the lists it builds
    /// are never empty.
    /// </summary>
    public Dictionary<int, List<Quest>> m_DcQuest = new Dictionary<int, List<Quest>>();
    /// <summary>
    /// Zero-based index of the selected quest in m_DcQuest[m_PageIndex]; it is reset to 0 on every
    /// page change.
    /// </summary>
    protected int m_SelQuestIndex;

    /// <summary>
    /// Current page, which is a grade key of m_DcQuest rather than a position.
    /// </summary>
    protected int m_PageIndex = 1;
    /// <summary>
    /// The selection held before the last SelectQuestBtn change.
    /// </summary>
    protected int m_PreSelQuestIndex;
    protected bool m_bAllAutoClear;
    /// <summary>
    /// Reward tooltip, found in Init if present; when it is absent DiscItem does nothing.
    /// </summary>
    private GameObject RewardDesc;
    /// <summary>
    /// Quest table row of the selected quest, set by SetSelectQuestInfo. The Item0 to Item3 clicks
    /// read their reward codes from it.
    /// </summary>
    private QuestData QuestDataClient;

    /// <summary>
    /// Highlight placed at the local position of the selected slot object.
    /// </summary>
    protected UITexture m_SelectTexture;
    /// <summary>
    /// Item whose name the tooltip currently shows, or null. DiscItem compares against it to toggle
    /// the tooltip.
    /// </summary>
    private Item SelectDiscItem;

    /// <summary>
    /// Order matters: SetQuestList must fill m_DcQuest before SetData chooses a page, and
    /// SetQuestListObj must fill the slot list before SetData moves the highlight onto a slot.
    /// RequstInfo runs once the panel is drawn, and DiscItem(null, null) starts with the tooltip
    /// hidden and nothing selected. A quest list answer calls Init again to redraw from fresh data.
    /// </summary>
    public override void Init() {
        // The tooltip is optional, so the lookup is checked before its object is kept.
        if (transform.FindChild("Reward/Reward/Desc") != null) RewardDesc = transform.FindChild("Reward/Reward/Desc").gameObject;

        SetQuestList(); // 퀘스트 리스트 -> 스크롤 리스트로 변환

        SetBtn(); // 버튼들 세팅

        SetQuestListObj(); // 퀘스트 리스트 오브젝트 셋팅

        SetData(); // 퀘스트 선택 정보세팅

        RequstInfo(); // 퀘스트 셋팅전 데이터 받아온다.

        DiscItem(null, null);

        base.Init();
    }

    /// <summary>
    /// AP and BP labels follow user data resets only while the popup is enabled; OnDisable removes
    /// the same two handlers.
    /// </summary>
    void OnEnable() {
        NetDataManager.Instance.resetUserInfo += ResetAP;
        NetDataManager.Instance.resetUserInfo += ResetBP;
    }

    void OnDisable() {
        NetDataManager.Instance.resetUserInfo -= ResetAP;
        NetDataManager.Instance.resetUserInfo -= ResetBP;
    }

    /// <summary>
    /// Dispatches server answers by packet id and passes every id on to the base handler at the
    /// end. The four prerequisite answers (skills, character status, partners, inventory) call
    /// RequstInfo again. That call sends the next missing request or finishes, so the answers form
    /// a chain of single requests.
    /// </summary>
    public override void OnRecivePacket(int packet) {
        if (PackeQuestAutoClearAns.getid() == packet) {
            // An auto clear answer changes AP, so only the AP labels are refreshed.
            ResetAP();
        }
        else if (PacketSkillOwnListAns.getid() == packet) {
            RequstInfo();
        }
        else if (PacketCharacterStatusAns.getid() == packet) {
            RequstInfo();
        }
        else if (PacketPartnerGetListAns.getid() == packet) {
            RequstInfo();
        }
        else if (PacketInventoryItemListAns.getid() == packet) {
            RequstInfo();
        }
        else if (PacketChargeStaminaAns.getid() == packet) {
            // After an AP charge, the purchase count and the next charge cost change, so both are
            // requested again. IsEnableRaidPlay reads them to price the next purchase.
            PackeOneDayUserDataReq oneDayUserDataReq = new PackeOneDayUserDataReq();
            Networker.Instance.mIOCPClient.send(oneDayUserDataReq, false);
            PackeChargeCostListReq chargeCostListReq = new PackeChargeCostListReq();
            Networker.Instance.mIOCPClient.send(chargeCostListReq, false);
        }
        else if (PacketQuestListAns.getid() == packet) {
            // A fresh quest list, for example one asked for by the right arrow, rebuilds the whole
            // popup.
            Init();
        }
        base.OnRecivePacket(packet);
    }

    /// <summary>
    /// Error answers are ignored here, and the base error handler is not called.
    /// </summary>
    public override void OnErrorPacket(short id, short errorDetail) {
        
    }

    public override void OnClick(GameObject go) // 클릭 이벤트.
    {
        // The listener's Count is used as the slot index for quest buttons.
        int Count = go.GetComponent<UIEventListenerSM>().Count;
        // Quest slot clicks are matched by the names Quest0 to Quest9. They are handled by
        // SelectQuestBtn and return early, so the switch below is skipped.
        for (int i = 0; i < m_MaxCntQuestList; ++i) // 퀘스트 리스트
            if (go.name == string.Format("Quest{0}", i)) {
                SelectQuestBtn(Count);
                base.OnClick(go);
                return;
            }
        switch (go.name) {
            case "Quest":
                break;
            case "Btn_Left": // 왼
                // The left arrow only moves when the grade key below the current page exists. The
                // new page opens with its first quest selected, which exists because SetQuestList
                // creates no empty page.
                if (!m_DcQuest.ContainsKey(m_PageIndex - 1))
                    return;
                m_PageIndex -= 1; // 왼쪽 인덱스는 선형적으로 1씩 줄어든다.
                m_SelQuestIndex = 0;
                SetQuestListObjData(m_PageIndex); // 동적으로 생성.
                Quest leftIndicatorQuest = m_DcQuest[m_PageIndex][m_SelQuestIndex];
                SetSelectQuestInfo(leftIndicatorQuest);
                // The highlight follows the reset selection to slot 0, then the arrows, rank title
                // and tooltip are refreshed for the new page.
                m_SelectTexture.transform.localPosition = m_LstQuestObj[m_SelQuestIndex].transform.localPosition;
                IndicatorRebuild();
                SetRankTitle();
                DiscItem(null, null);
                break;
            case "Btn_Right": // 오른
                // An empty quest list means no data has arrived yet, so the right arrow requests
                // it instead of paging. The answer reaches OnRecivePacket, which calls Init.
                if (NetDataManager.Instance.questList.Count == 0) {
                    PacketQuestListReq packet = new PacketQuestListReq();
                    Networker.Instance.mIOCPClient.send(packet, false); // 이곳으로 온다는건 퀘스트 정보가 없다는 거다. 셋데이터가 불렸을
                    // 때에 한다.
                    return;
                }
                // Otherwise the right arrow mirrors the left one, moving only when the next grade
                // key exists.
                if (!m_DcQuest.ContainsKey(m_PageIndex + 1))
                    return;

                m_PageIndex += 1;
                m_SelQuestIndex = 0;
                SetQuestListObjData(m_PageIndex);
                Quest rightIndicatorQuest = m_DcQuest[m_PageIndex][m_SelQuestIndex];
                SetSelectQuestInfo(rightIndicatorQuest);
                m_SelectTexture.transform.localPosition = m_LstQuestObj[m_SelQuestIndex].transform.localPosition;
                IndicatorRebuild();
                SetRankTitle();
                DiscItem(null, null);
                break;
            case "Btn2": // 시작
                StartGameBtn();
                break;
            case "Item0":
                // Reward slots Item0 to Item3 map to m_reward indexes 0 to 3 of the selected
                // quest. The item looked up by that code is passed to DiscItem to toggle its
                // tooltip.
                Item _item0 = gamemanager.Instance.itemlist[QuestDataClient.m_reward[0]];
                DiscItem(go, _item0);
                break;
            case "Item1":
                Item _item1 = gamemanager.Instance.itemlist[QuestDataClient.m_reward[1]];
                DiscItem(go, _item1);
                break;
            case "Item2":
                Item _item2 = gamemanager.Instance.itemlist[QuestDataClient.m_reward[2]];
                DiscItem(go, _item2);
                break;
            case "Item3":
                Item _item3 = gamemanager.Instance.itemlist[QuestDataClient.m_reward[3]];
                DiscItem(go, _item3);
                break;
        }

        base.OnClick(go);
    }

    /// <summary>
    /// Toggles the reward tooltip. Clicking the item already shown hides the tooltip and clears the
    /// selection, and clicking another item shows its name over the clicked object. A null item or
    /// object hides it. For example, Item1 then Item1 again shows and then hides the tooltip, while
    /// Item1 then Item2 moves it.
    /// </summary>
    public void DiscItem(GameObject _go, Item _item) {
        if (RewardDesc != null) {
            if (_item != null && SelectDiscItem == _item) {
                SelectDiscItem = null;
                RewardDesc.SetActive(false);
            }
            else {
                SelectDiscItem = _item;

                if (_item != null && _go != null) {
                    RewardDesc.SetActive(true);
                    RewardDesc.transform.FindChild("Label").GetComponent<UILabel>().text = _item.name;
                    // Only x and y come from the clicked object; the tooltip keeps its own z, so
                    // its depth does not change.
                    RewardDesc.transform.position = new Vector3(_go.transform.position.x, _go.transform.position.y, RewardDesc.transform.position.z);
                }
                else {
                    RewardDesc.SetActive(false);
                }
            }
        }
    }

    // 버튼 설정
    public virtual void SetBtn() {
        // 하단 버튼
        var go_Btn_Back = transform.FindChild("Asset/Btn_Back");
        // The back button goes through SetBtnOBJ; the question button is optional and wired only
        // if found.
        SetBtnOBJ(go_Btn_Back.gameObject, go_Btn_Back.name);

        // 오른쪽 질문버튼
        var go_Btn_Question = transform.FindChild("Asset/Btn_Question");
        if (go_Btn_Question != null)
            UIEventListenerSM.Get(go_Btn_Question.gameObject).onClick = OnClick;

        // The Gem path is stored in go_BtnGoldAdd and the Gold path in go_BtnGemAdd. Both are
        // wired to OnClick the same way.
        var go_BtnGoldAdd = transform.FindChild("Asset/Gem/GemButton");
        var go_BtnGemAdd = transform.FindChild("Asset/Gold/GoldButton");
        UIEventListenerSM.Get(go_BtnGoldAdd.gameObject).onClick = OnClick;
        UIEventListenerSM.Get(go_BtnGemAdd.gameObject).onClick = OnClick;
    }

    // 페이지 인디케이터 설정.
    public virtual void IndicatorRebuild() {
        // Shows the left arrow only when the grade key below the current page exists.
        var btnLeft = transform.FindChild("Quest/Indicator/Btn_Left");
        if (btnLeft != null) {
            if (!m_DcQuest.ContainsKey(m_PageIndex - 1)) // -1 페이지에 더 이상 할게 없으면
                btnLeft.gameObject.SetActive(false);
            else
                btnLeft.gameObject.SetActive(true);
        }

        var btnRight = transform.FindChild("Quest/Indicator/Btn_Right");
        if (btnRight != null) {
            // The right arrow looks at the last quest drawn on the page, with the index capped at
            // slot 9. For example, a page of 12 quests checks its tenth quest, index 9.
            int _iQuestIndex = m_DcQuest[m_PageIndex].Count - 1; // 배열에 마지막.
            if (_iQuestIndex >= m_MaxCntQuestList)
                _iQuestIndex = m_MaxCntQuestList - 1; // 만약 마지막 배열이 10번째 배열 이상이라면 페이지가 넘어 간 것임
            // => 10번째 배열로 고정시킴

            Quest _Quest = m_DcQuest[m_PageIndex][_iQuestIndex];
            // A null entry at that position skips the table lookups, and the decision rests on the
            // next grade key alone.
            if (_Quest != null) {
                var questData = DataLoader.m_QuestDataList.GetData(_Quest.QuestCode);
                // The right arrow is hidden when that quest's LastQuest is 0 or names no table
                // row. Otherwise it is shown only if the next grade key exists.
                var nextQuestData = DataLoader.m_QuestDataList.GetData(questData.LastQuest);

                if (nextQuestData == null || questData.LastQuest == 0)// 다음 페이지가 없는 경우
                    btnRight.gameObject.SetActive(false);
                else {
                    if (!m_DcQuest.ContainsKey(m_PageIndex + 1)) // +1 페이지에 더 이상 할게 없으면
                        btnRight.gameObject.SetActive(false);
                    else
                        btnRight.gameObject.SetActive(true);
                }
            }
            else {
                if (!m_DcQuest.ContainsKey(m_PageIndex + 1)) // +1 페이지에 더 이상 할게 없으면
                    btnRight.gameObject.SetActive(false);
                else
                    btnRight.gameObject.SetActive(true);
            }
        }
    }

    // 캐릭터 / 퀘스트 시작 전 준비되어 있는 데이터가 있는 지 확인
    public virtual bool RequstInfo() {
        // Checks prerequisite data in a fixed order: equipped skills, character status, partners,
        // then inventory types 1, 2 and 3. At the first gap it sends one request and returns
        // false. The answer comes back through OnRecivePacket, which calls this again, so gaps are
        // filled one per round trip. It returns true only when all of them are present.
        int character_IDX = NetDataManager.Instance.playCharacter.CharacterIDX;

        // The skill request is sent only while no skill codes are stored for the local player and
        // LastRquest_CharacterIDX is 0.
        if (!NetDataManager.Instance.myActiveSkillCode.ContainsKey(gamemanager.Instance.localplayer.player) &&
            NetDataManager.Instance.LastRquest_CharacterIDX == 0) {
            var packetSkillOwnListReq = new PacketSkillOwnListReq();
            packetSkillOwnListReq.CharacterIDX = character_IDX;
            packetSkillOwnListReq.Readtype = 1; // 장착 중인 스킬만 보낸다.
            Networker.Instance.mIOCPClient.send(packetSkillOwnListReq, false);
            return false;
        }
        if (NetDataManager.Instance.GetCharacterState(character_IDX) == null) {
            // characterStatusID is set before the status request is sent.
            NetDataManager.Instance.characterStatusID = character_IDX;
            var packetCharacterStatusReq = new PacketCharacterStatusReq();
            packetCharacterStatusReq.CharacterIDX = character_IDX;
            Networker.Instance.mIOCPClient.send(packetCharacterStatusReq, false);
            return false;
        }

        if (NetDataManager.Instance.PartnerData == null) {
            PacketPartnerGetListReq packet = new PacketPartnerGetListReq();
            packet.CharacterIDX = character_IDX;
            Networker.Instance.mIOCPClient.send(packet, false);
            return false;
        }

        if (!NetDataManager.Instance.item.ContainsKey(1)) {
            PacketInventoryItemListReq packet = new PacketInventoryItemListReq();
            packet.CharacterIDX = character_IDX;
            packet.type = 1; // 방어구
            Networker.Instance.mIOCPClient.send(packet, false);
            return false;
        }
        // The weapon check uses the key (int)E_INVEN_REG_TYPE.Equip, and it is skipped when
        // BaseController.CheckNotHaveWeapon() returns true.
        if (!NetDataManager.Instance.item.ContainsKey((int)E_INVEN_REG_TYPE.Equip) && !BaseController.CheckNotHaveWeapon()) {
            PacketInventoryItemListReq packet = new PacketInventoryItemListReq();
            packet.CharacterIDX = character_IDX;
            packet.type = 2; // 무기
            Networker.Instance.mIOCPClient.send(packet, false);
            return false;
        }
        if (!NetDataManager.Instance.item.ContainsKey(3)) {
            PacketInventoryItemListReq packet = new PacketInventoryItemListReq();
            packet.CharacterIDX = character_IDX;
            packet.type = 3; // 보조무기
            Networker.Instance.mIOCPClient.send(packet, false);
            return false;
        }

        // The one-day data and the charge cost table are requested without returning, so both may
        // be sent together and the result is still true. IsEnableRaidPlay needs them to price an
        // AP purchase.
        if (NetDataManager.Instance.m_PackeOneDayUserData == null) {
            PackeOneDayUserDataReq packet = new PackeOneDayUserDataReq();
            Networker.Instance.mIOCPClient.send(packet, false);
        }

        if (ChargeCostTable._DataMap.Count == 0) {
            PackeChargeCostListReq packet = new PackeChargeCostListReq();
            Networker.Instance.mIOCPClient.send(packet, false);
        }

        return true;
    }

    // Quest 배열을 페이지로 슬라이스
    public void SetQuestList() {
        // Rebuilds the pages from scratch. If the list kind has no entry in m_DicModeQuestList,
        // m_DcQuest stays empty, and SetData and StartGameBtn return early.
        m_DcQuest.Clear();
        if (!NetDataManager.Instance.m_DicModeQuestList.ContainsKey((int)m_eQuestList))
            return;

        // This is the server's list for the kind; its order sets the order within each page.
        List<Quest> vPoint = NetDataManager.Instance.m_DicModeQuestList[(int)m_eQuestList];

        for (int i = 0; i < vPoint.Count; ++i) {
            Quest quest = vPoint[i];

            QuestData questData = DataLoader.m_QuestDataList.GetData(quest.QuestCode);
            // Quests without a table row are left out of every page.
            if (questData == null)
                continue;

            // 퀘스트 그레이드 별로 0 ~ N 까지 key를 갖는다
            if (!m_DcQuest.ContainsKey(questData.questGrade)) {
                // A new grade key is created together with its first quest. For example, quests of
                // grades 1, 1 and 2 give {1: [first, second], 2: [third]}.
                m_DcQuest.Add(questData.questGrade, new List<Quest>());
                m_DcQuest[questData.questGrade].Add(quest);
            }
            else {
                // Repeats, as judged by List.Contains, are not added twice.
                if (!m_DcQuest[questData.questGrade].Contains(quest))
                    m_DcQuest[questData.questGrade].Add(quest);
            }
        }
    }

    // 퀘스트 리스트 오브젝트 셋팅
    public virtual void SetQuestListObj() {
        // Looks up the slot objects Quest/Quest0 to Quest/Quest9, registers each with SetBtnOBJ2
        // and its slot number, and appends it to m_LstQuestObj.
        for (int i = 0; i < m_MaxCntQuestList; ++i) {
            var questObjName = string.Format("Quest/Quest{0}", i);
            GameObject _LstQuestObj = transform.FindChild(questObjName).gameObject;
            SetBtnOBJ2(_LstQuestObj, i);
            m_LstQuestObj.Add(_LstQuestObj);
        }
    }

    /// <summary>
    /// Chooses the clear stamp texture by language: German uses Icon/Bg_Clear_DE and every other
    /// language uses Icon/Bg_Clear. Slots without a Clear child are skipped.
    /// </summary>
    public override void OnTranslation() {
        for (int i = 0; i < m_LstQuestObj.Count; ++i) {
            var clear = m_LstQuestObj[i].transform.FindChild("Clear");
            if (clear == null)
                continue;

            string strFile = "Bg_Clear";
            switch (PackageBuildMgr.sLocalizationLanguage) {
                case BiLocalizationLanguage.DE:
                    strFile += "_DE";
                    break;
            }
            // The texture is loaded by path and set on the slot's Clear stamp.
            clear.gameObject.GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + strFile);
        }

        base.OnTranslation();
    }

    //선택된 스테이지 테이블 N페이지 QUEST_CLEAR_MAX갯수만큼 비어있는 배열이 채워짐 퀘스트별로 데이터가 들어기게 동적으로 만들어줌
    //퀘스트 데이터 테이블에서 각각 맵 정보와 이미지 가져오는 정보가 다름 
    public virtual void SetQuestListObjData(int nPage) {
        // First resets every slot to locked, with an empty label and no clear stamp. Slots beyond
        // the page's quest count therefore stay locked and blank.
        for (int i = 0; i < m_LstQuestObj.Count; ++i) {
            m_LstQuestObj[i].SetActive(true);
            var clear = m_LstQuestObj[i].transform.FindChild("Clear");
            if (clear != null)
                clear.gameObject.SetActive(false);

            m_LstQuestObj[i].transform.FindChild("Lab_Stage").GetComponent<UILabel>().text = string.Empty;
            m_LstQuestObj[i].transform.FindChild("Bg_Lock").gameObject.SetActive(true);
            m_LstQuestObj[i].transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Quest1";
        }
        // Callers pass a page key that exists; indexing a missing key would throw.
        List<Quest> vPoint = m_DcQuest[nPage];

        for (int i = 0; i < vPoint.Count; ++i) {
            // Only the first ten quests of a page get a slot; the rest are skipped.
            if (i >= m_MaxCntQuestList) continue;

            QuestData data = DataLoader.m_QuestDataList.GetData(vPoint[i].QuestCode);
            m_LstQuestObj[i].SetActive(true);

            // 클리어 
            Transform clear = m_LstQuestObj[i].transform.FindChild("Clear");
            // Tutorial step 3 labels every filled slot 1-0 and hides the clear stamp.
            if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 3) {
                m_LstQuestObj[i].transform.FindChild("Lab_Stage").GetComponent<UILabel>().text = "1-0";
                if (clear != null)
                    clear.gameObject.SetActive(false);

                m_LstQuestObj[i].transform.FindChild("Bg_Lock").gameObject.SetActive(false);
                m_LstQuestObj[i].transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Quest1";
            }
            else {
                // Labels are the page, a dash and the one-based position, so the third quest of
                // page 2 shows 2-3. The clear stamp shows once ClearCnt is above 0.
                m_LstQuestObj[i].transform.FindChild("Lab_Stage").GetComponent<UILabel>().text = string.Format("{0}-{1}", nPage, i + 1);
                if (vPoint[i].ClearCnt > 0) {
                    if (clear != null)
                        clear.gameObject.SetActive(true);
                }
                else {
                    if (clear != null)
                        clear.gameObject.SetActive(false);
                }
                m_LstQuestObj[i].transform.FindChild("Bg_Lock").gameObject.SetActive(false);
                m_LstQuestObj[i].transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Quest1";
            }
        }
    }

    public virtual void SetSelectQuestInfo(Quest quest) {
        // Loads the table row for the quest and keeps it in QuestDataClient for the reward clicks.
        QuestDataClient = DataLoader.m_QuestDataList.GetData(quest.QuestCode);

        transform.FindChild("Reward/Stage/Lab_StageName").GetComponent<UILabel>().text = QuestDataClient.m_name; // 타이틀 
        transform.FindChild("Reward/Stage/Lab_StageWord").GetComponent<UILabel>().text = QuestDataClient.m_questintro; // 스테이지 소개글

        // The mob level line is the localized text for key 100532 followed by the level.
        string Level = string.Format("{0}{1}", BiLocalization.Get(100532), QuestDataClient.MobLevel.ToString());
        transform.FindChild("Reward/Stage/Lab_MobLevel").GetComponent<UILabel>().text = Level; // 몹 레벨


        // [ff9900] and [-] are label color markup around the localized caption. EXP and gold come
        // from the player's quest, not from the table row.
        transform.FindChild("Reward/RewardName/Lab_RewardName0").GetComponent<UILabel>().text = "[ff9900]" + BiLocalization.Get(201207) + "[-]" + quest.EXP.ToString();
        transform.FindChild("Reward/RewardName/Lab_RewardName1").GetComponent<UILabel>().text = "[ff9900]" + BiLocalization.Get(201208) + "[-]" + quest.Gold.ToString();//스테이지조회탭에 나오는 골드.
        transform.FindChild("Reward/RewardName/Lab_RewardName2").GetComponent<UILabel>().text = "[ff9900]" + BiLocalization.Get(201209);//기존에 멘트가 각각 3개가 다른멘트에 보상이었는데 이제 아이템으로완료로 합처짐
        // Btn1 and Btn0 are hidden first and shown again below only for a quest the player has
        // cleared at least once.
        var btnTransformMusic = transform.FindChild("Reward/Btn1");
        var btnTransformRaid = transform.FindChild("Reward/Btn0");
        if (btnTransformMusic != null)
            btnTransformMusic.gameObject.SetActive(false);

        if (btnTransformRaid != null)
            btnTransformRaid.gameObject.SetActive(false);

        // Reward slot i is hidden when its code is 0. Otherwise it is shown, wired to OnClick and
        // given the item's icon from Icon/ plus its iconfilename.
        for (int i = 0; i < QuestDataClient.m_reward.Length; ++i) {
            var str = string.Format("Reward/Reward/Item{0}", i);
            var childItem = transform.FindChild(str);
            if (QuestDataClient.m_reward.Length > i && QuestDataClient.m_reward[i] == 0) // 아이템 비우기
            {
                childItem.gameObject.SetActive(false);
            }
            else {
                childItem.gameObject.SetActive(true); // 아이템 보여주기.
                UIEventListenerSM.Get(childItem.gameObject).onClick = OnClick;
                // The item table is indexed by the reward code; the same lookup runs again when
                // the slot is clicked.
                Item _item = gamemanager.Instance.itemlist[QuestDataClient.m_reward[i]];
                childItem.FindChild("Texture").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + _item.iconfilename);
            }
        }

        // The AP cost comes from the player's own quest record, found by quest id. With no record,
        // the cost reads 0 and the two extra buttons stay hidden.
        Quest _quest = NetDataManager.Instance.findquest(QuestDataClient.m_questID);
        if (_quest != null) {
            transform.FindChild("Reward/Btn2/Lab_Num").GetComponent<UILabel>().text = _quest.APCost.ToString(); // 소모 AP -> 네트워크에서 요청! 스태미너

            if (_quest.ClearCnt > 0) {
                // 풀 클리어했을시 소탕 가능하도록
                if (btnTransformMusic != null)
                    btnTransformMusic.gameObject.SetActive(true);

                if (btnTransformRaid != null)
                    btnTransformRaid.gameObject.SetActive(true);
            }
        }
        else {
            transform.FindChild("Reward/Btn2/Lab_Num").GetComponent<UILabel>().text = "0"; // 소모 AP 0
            if (btnTransformMusic != null)
                btnTransformMusic.gameObject.SetActive(false);

            if (btnTransformRaid != null)
                btnTransformRaid.gameObject.SetActive(false);
        }
    }

    // 퀘스트 이용권 정보 셋팅
    public virtual void SetData() {
        //  퀘스트 정보가 없다!
        if (m_DcQuest.Count == 0) {
            return;
        }

        // With no pages nothing is drawn. A direct open uses m_DirectQuestGrade and
        // m_DirectQuestID to choose the page and quest; otherwise the highest grade page and its
        // last quest are chosen.
        if (gamemanager.Instance.m_IsDirectQuestPopup) {
            // This compares the key count with the grade number and also requires the grade key to
            // exist. With grades 1 to 3 present, grade 2 is used, while grade 3 falls back to the highest key.
            if (m_DcQuest.Count > gamemanager.Instance.m_DirectQuestGrade && m_DcQuest.ContainsKey(gamemanager.Instance.m_DirectQuestGrade)) {
                m_PageIndex = gamemanager.Instance.m_DirectQuestGrade;
            }
            else {
                // Fallback: the largest grade key, starting from 1.
                m_PageIndex = 1;
                foreach (var e in m_DcQuest.Keys) {
                    if (m_PageIndex < e)
                        m_PageIndex = e;
                }
            }
            // The quest number is the last two decimal digits of m_DirectQuestID. For example,
            // 1205 gives 5, and a page of 8 quests then selects index 4, the fifth quest. A page
            // of 5 or fewer quests selects its last quest.
            int nQuestIndex = gamemanager.Instance.m_DirectQuestID % 100;
            if (m_DcQuest[m_PageIndex].Count > nQuestIndex) {
                m_SelQuestIndex = nQuestIndex - 1;
            }
            else {
                m_SelQuestIndex = m_DcQuest[m_PageIndex].Count - 1;
            }
            // The selection is capped at slot 9 since only ten slots exist.
            if (m_SelQuestIndex >= m_MaxCntQuestList) {
                m_SelQuestIndex = m_MaxCntQuestList - 1;
            }
        }
        else {
            // Without a direct open, the highest grade page opens with its last drawn quest
            // selected. For example, a page of 4 quests selects index 3, and a page of 14 selects
            // index 9.
            m_PageIndex = 1;
            foreach (var e in m_DcQuest.Keys) {
                if (m_PageIndex < e)
                    m_PageIndex = e;
            }
            m_SelQuestIndex = m_DcQuest[m_PageIndex].Count - 1;
            if (m_SelQuestIndex >= m_MaxCntQuestList)
                m_SelQuestIndex = m_MaxCntQuestList - 1; // 마지막 배열이 10번째 배열 이상이라면 페이지가 넘어 간 것임
        }
        // 로비씬 버튼 데이터 처리 들어온 정보를 선언해주는 부분
        SetQuestListObjData(m_PageIndex);
        // After the page's slots are drawn, the selected quest's details, the highlight, the rank
        // title, the AP and BP labels and the arrows are refreshed in that order.
        Quest SelectedQuest = m_DcQuest[m_PageIndex][m_SelQuestIndex];
        SetSelectQuestInfo(SelectedQuest);

        m_SelectTexture.transform.localPosition = m_LstQuestObj[m_SelQuestIndex].transform.localPosition;

        SetRankTitle();

        ResetAP();
        ResetBP();

        IndicatorRebuild();
    }

    /// <summary>
    /// Does nothing here. It is called after each page change and is virtual, so derived popups can
    /// fill it.
    /// </summary>
    public virtual void SetRankTitle() {
    }

    // 퀘스트 바로하기 ※지우지마 *.* 나가둬
    private bool IsEnableRaidPlay(int raidCount) {
        // 예외처리
        if (m_eQuestList == E_QUEST_LIST.Normal) {
            // 일반 퀘스트 1단계 10스테이지(0-indexed) 클리어 했는지 검사합니다.
            if (!m_DcQuest.ContainsKey(1)) // Normal Tier
            {
                // For the Normal list, repeated runs unlock only when grade 1 has at least ten
                // quests and its tenth, index 9, has been cleared. Each failed check shows message
                // 201327 and returns false.
                BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201327),
                                                        null);
                return false;
            }
            if (m_DcQuest[1].Count < 10) // cleared stage count.
            {
                BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201327),
                                                        null);
                return false;
            }
            if (m_DcQuest[1][9].ClearCnt < 1) // cleared checking.
            {
                BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201327),
                                                        null);
                return false;
            }
        }

        // Each run needs two free inventory slots, one free partner slot and the quest's AP cost.
        // The AP cost comes from the player's quest record if present and from the table's apCost
        // otherwise. For example, 3 runs at 6 AP need 6 inventory slots, 3 partner slots and 18
        // AP. Inventory, partner and AP are checked in that order, and the first shortage opens a
        // popup and returns false.
        int questCode = m_DcQuest[m_PageIndex][m_SelQuestIndex].QuestCode;
        var questData = DataLoader.m_QuestDataList.GetData(questCode);

        var quest = NetDataManager.Instance.findquest(questCode);
        var needInventory = raidCount * 2;
        var needPartner = raidCount * 1;
        var needAP = raidCount * questData.apCost;
        if (quest != null)
            needAP = raidCount * quest.APCost;

        var totalInventoryMax = NetDataManager.Instance.userData.MaxInven;
        var currentInventory = NetDataManager.Instance.item[(int)E_INVEN_REG_TYPE.Inven].items.Count;
        // Free inventory is MaxInven minus the number of items in the Inven slot list.
        var currentInventory_over = totalInventoryMax - currentInventory;

        var totalPartnerMax = NetDataManager.Instance.userData.MaxPartner;
        var currentPartner = NetDataManager.Instance.PartnerData.Length;
        var currentPartner_over = totalPartnerMax - currentPartner;

        var currentAP = NetDataManager.Instance.userData.ap;

        if (currentInventory_over < needInventory) {
            // Choosing OK on the inventory shortage opens EquipShopUI; cancel just closes the
            // popup.
            var message = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(100525), needInventory);
            BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(message.ToString(),
                                                         delegate (OkPopupUI.Button button) {
                                                             if (button == OkPopupUI.Button.OK) {
                                                                 BiSingleton<UIMgr>.Instance.OpenPopUp("EquipShopUI", true); // 아이템 구매창으로 이동
                                                             } else {
                                                                 return;
                                                             }
                                                         });
            return false;
        }

        if(currentPartner_over < needPartner) {
            // A partner shortage works the same way but opens PartnerShopUI.
            var message = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(100526), needPartner);
            BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(message.ToString(),
                                                         delegate (OkPopupUI.Button button) {
                                                             if (button == OkPopupUI.Button.OK) {
                                                                 BiSingleton<UIMgr>.Instance.OpenPopUp("PartnerShopUI", true); // 파츠로 이동.
                                                             } else {
                                                                 return;
                                                             }
                                                         });
            return false;
        }

        if (currentAP < needAP) {
            // The price of the next AP purchase is the charge cost entry for today's purchase
            // count plus one, read from data that RequstInfo fetched.
            int _PurchaseAPCount = NetDataManager.Instance.m_PackeOneDayUserData.APCnt;
            int Gem = (ChargeCostTable.GetChargeCost(E_CHARGE_COST_TYPE.Ap, _PurchaseAPCount + 1)).Consume;

            var message = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(100527), Gem.ToString(), _PurchaseAPCount);
            BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(message.ToString(),
                                                         BiLocalization.Get(100067),
                                                         BiLocalization.Get(100068),
                                                         delegate (OkPopupUI.Button button) {
                                                             if (button == OkPopupUI.Button.OK) {
                                                                 // OK with too few gems shows message 100110. With
                                                                 // enough gems, ChargeType 1 is stored and the charge
                                                                 // is requested, and the answer refreshes the
                                                                 // purchase data in OnRecivePacket.
                                                                 if (NetDataManager.Instance.userData.Cash < Gem) // 보석
                                                                 // 부족
                                                                 {
                                                                     BiSingleton<UIMgr>.Instance.OpenOKPopup(
                                                                         BiLocalization.Get(100110),
                                                                         null);
                                                                     return;
                                                                 }
                                                                 NetDataManager.Instance.ChargeType = 1;
                                                                 PacketChargeStaminaReq packet = new PacketChargeStaminaReq();
                                                                 packet.ChargeType = 1; // 지우지마 보석이 충분해서 ap충전
                                                                 Networker.Instance.mIOCPClient.send(packet, false);
                                                             }
                                                             else
                                                                 return;
                                                         });
            // The run still does not start here; the player starts it again after the charge.
            return false;
        }
        return true;
    }

    /// <summary>
    /// Starts repeated runs of the selected quest once IsEnableRaidPlay passes. The run count and
    /// quest id are set on RaidSuccessPopupUI before the popup opens. Achievements are recorded
    /// once per run, and closing the popup calls onCloseRaidComplete.
    /// </summary>
    public void RaidStart(int raidCount) {
        if (!IsEnableRaidPlay(raidCount))
            return;

        int questCode = m_DcQuest[m_PageIndex][m_SelQuestIndex].QuestCode;
        // currentQuest is set from the selected slot, and its quest id is what the raid popup
        // receives.
        gamemanager.Instance.currentQuest = DataLoader.m_QuestDataList.GetData(questCode);

        RaidSuccessPopupUI.m_MaxRunCnt = raidCount;
        RaidSuccessPopupUI.m_QuestID = gamemanager.Instance.currentQuest.m_questID;

        RaidSuccessPopupUI rObj = BiSingleton<UIMgr>.Instance.OpenPopupPopup("RaidSuccessPopupUI") as RaidSuccessPopupUI;
        QuestData qData = DataLoader.m_QuestDataList.GetData(gamemanager.Instance.currentQuest.m_questID);
        CheckAchivement(qData, raidCount);
        rObj.onClose += onCloseRaidComplete;
    }

    /// <summary>
    /// Runs the prerequisite check again when the raid popup closes, requesting the first piece of
    /// data that is missing by then.
    /// </summary>
    public virtual void onCloseRaidComplete() {
        RequstInfo();
    }

    //시작 버튼
    public virtual void StartGameBtn() {
        // Does nothing without pages. UserSelectPopupUI.m_SelectQuest is set on both paths before
        // the next step runs, so that step can read the chosen quest. The tutorial starts at once
        // as solo play; otherwise the player picks in UserSelectPopupUI.
        if (m_DcQuest.Count == 0) //  퀘스트 정보가 없다!
            return;
        if (TutorialManager.Instance.bTutorialMode) {
            //start
            gamemanager.Instance.bSoloPlay = true;
            UserSelectPopupUI.m_SelectQuest = m_DcQuest[m_PageIndex][m_SelQuestIndex];
            QuestStart();
        }
        else {
            gamemanager.Instance.bSoloPlay = false;
            UserSelectPopupUI.m_SelectQuest = m_DcQuest[m_PageIndex][m_SelQuestIndex];
            BiSingleton<UIMgr>.Instance.OpenPopupPopup("UserSelectPopupUI"); 
        }
    }

    private void QuestStart() {
        // 여기부터 준비한다.
        gamemanager.Instance.SavePlayerPos();

        // The player's position is saved first. The map and scene are only loaded in town or in
        // tutorial mode; elsewhere nothing follows the save.
        var questData = DataLoader.m_QuestDataList.GetData(m_DcQuest[m_PageIndex][m_SelQuestIndex].QuestCode);

        int playquestID = m_DcQuest[m_PageIndex][m_SelQuestIndex].QuestCode;

        if (gamemanager.Instance.IsTown() || TutorialManager.Instance.bTutorialMode) {
            // The friend name is set only when a peer has been selected.
            if (NetDataManager.Instance.selectPeerList != null)
                gamemanager.Instance.FriendName = NetDataManager.Instance.selectPeerList.NickName;
            gamemanager.Instance.currentQuest = questData;

            Networker.Instance.sendinitposition = false;

            // The level, the current experience and the level table's need value are handed to
            // DungeonPlayInfo for the in-game experience display.
            var userLevel = DataLoader.m_UserLevelList.GetData(NetDataManager.Instance.playCharacter.LV);
            DungeonPlayInfo.m_CharLevel = NetDataManager.Instance.playCharacter.LV; // 인 게임 시작시 경험치 읽어오기
            DungeonPlayInfo.m_BaseCharExp = NetDataManager.Instance.playCharacter.EXP;
            DungeonPlayInfo.m_MaxCharExp = userLevel.need;

            BiSingleton<UIMgr>.Instance.CloseAllPopup();

            // prevscene must be taken before currentscene is replaced with the quest's map below.
            gamemanager.Instance.prevscene = gamemanager.Instance.currentscene;
            gamemanager.Instance.m_playquestid = playquestID;

            string file = "MapData/" + DataLoader.m_QuestDataList.GetData(playquestID).m_file;
            BiSingleton<DungeonMap>.Instance.OpenMap(file);

            gamemanager.Instance.currentscene = DataLoader.m_QuestDataList.GetData(playquestID).m_map;
            gamemanager.Instance.addscene = "DungeonMode";
            gamemanager.Instance.continueCount = 0;
            // Loading starts last, after the map file, scene names and continueCount are all set.
            loadingscene.StartLoad();
        }
    }

    public virtual void SelectQuestBtn(int EventIndex) {
        // Ignores clicks when the current page is missing or the slot list is shorter than the
        // selection. It also ignores clicks on slots past the page's quest count; for example, on
        // a page of 4 quests a click on Quest6 does nothing.
        if (!m_DcQuest.ContainsKey(m_PageIndex) || m_LstQuestObj.Count <= m_SelQuestIndex)
            return;

        if (m_DcQuest[m_PageIndex].Count <= EventIndex)
            return;

        // The tooltip is hidden before the new quest's details and highlight are shown.
        m_PreSelQuestIndex = m_SelQuestIndex;
        m_SelQuestIndex = EventIndex;

        DiscItem(null, null);

        Quest SelectedQuest = m_DcQuest[m_PageIndex][m_SelQuestIndex];
        SetSelectQuestInfo(SelectedQuest);

        m_SelectTexture.transform.localPosition = m_LstQuestObj[m_SelQuestIndex].transform.localPosition;
    }

    /// <summary>
    /// Updates the AP labels when the Mark group exists. For example, ap 35 and Maxap 60 show 35
    /// and /60.
    /// </summary>
    public virtual void ResetAP() {
        if (transform.FindChild("Reward/Mark") != null) {
            transform.FindChild("Reward/Mark/Lab_MarkNum1").GetComponent<UILabel>().text = new System.Text.StringBuilder().AppendFormat("/{0}", NetDataManager.Instance.userData.Maxap).ToString();
            transform.FindChild("Reward/Mark/Lab_MarkNum0").GetComponent<UILabel>().text = NetDataManager.Instance.userData.ap.ToString();
        }
    }

    public virtual void ResetBP() {
        // Works like ResetAP, but for BP under Reward/Mark1.
        if (transform.FindChild("Reward/Mark1") != null) {
            transform.FindChild("Reward/Mark1/Lab_MarkNum1").GetComponent<UILabel>().text = new System.Text.StringBuilder().AppendFormat("/{0}", NetDataManager.Instance.userData.Maxbp).ToString();
            transform.FindChild("Reward/Mark1/Lab_MarkNum0").GetComponent<UILabel>().text = NetDataManager.Instance.userData.bp.ToString();
        }
    }

    /// <summary>
    /// Records achievements once per run, so every update repeats raidCount times. The branch
    /// follows the global game mode. Dungeon mode adds the daily id 178, a group id by quest grade
    /// and the weekly id 2. Challenge and elite modes add daily 178 and weekly 2 plus their own
    /// daily id.
    /// </summary>
    void CheckAchivement(QuestData qData, int raidCount) {
        for (int i = 0; i < raidCount; i++) {
            if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.DUNGEON) {
                //업적 - 일일
                dayInfo dayData = AchivementManager.Instance.LoadDayData();
                dayData.DungeonClear = AchivementManager.Instance.CheckAchieveComplete(178, dayData.DungeonClear);
                AchivementManager.Instance.SaveDayData(dayData, false);

                // Grades 1 to 6 map to group ids 34, 39, 44, 49, 54 and 59; other grades add no
                // group progress.
                switch (qData.questGrade) {
                    case 1:
                        AchieveInfo achieveData = AchivementManager.Instance.LoadAchieveData();
                        achieveData.one_RankClear = AchivementManager.Instance.CheckGroupComplete(34, achieveData.one_RankClear);
                        AchivementManager.Instance.SaveAchieveData(achieveData, false);
                        break;
                    case 2:
                        AchieveInfo achieveData1 = AchivementManager.Instance.LoadAchieveData();
                        achieveData1.two_RankClear = AchivementManager.Instance.CheckGroupComplete(39, achieveData1.two_RankClear);
                        AchivementManager.Instance.SaveAchieveData(achieveData1, false);
                        break;
                    case 3:
                        AchieveInfo achieveData2 = AchivementManager.Instance.LoadAchieveData();
                        achieveData2.three_RankClear = AchivementManager.Instance.CheckGroupComplete(44, achieveData2.three_RankClear);
                        AchivementManager.Instance.SaveAchieveData(achieveData2, false);
                        break;
                    case 4:
                        AchieveInfo achieveData3 = AchivementManager.Instance.LoadAchieveData();
                        achieveData3.four_RankClear = AchivementManager.Instance.CheckGroupComplete(49, achieveData3.four_RankClear);
                        AchivementManager.Instance.SaveAchieveData(achieveData3, false);
                        break;
                    case 5:
                        AchieveInfo achieveData4 = AchivementManager.Instance.LoadAchieveData();
                        achieveData4.five_RankClear = AchivementManager.Instance.CheckGroupComplete(54, achieveData4.five_RankClear);
                        AchivementManager.Instance.SaveAchieveData(achieveData4, false);
                        break;
                    case 6:
                        AchieveInfo achieveData5 = AchivementManager.Instance.LoadAchieveData();
                        achieveData5.six_RankClear = AchivementManager.Instance.CheckGroupComplete(59, achieveData5.six_RankClear);
                        AchivementManager.Instance.SaveAchieveData(achieveData5, false);
                        break;
                    default:
                        break;
                }

                weekInfo weekData = AchivementManager.Instance.LoadWeekData();
                // Every dungeon-mode run also counts toward weekly id 2.
                weekData.DungeonClear = AchivementManager.Instance.CheckAchieveComplete(2, weekData.DungeonClear);
                AchivementManager.Instance.SaveWeekData(weekData, false);
            }
            else if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.CHALLENGE) {
                // Challenge mode adds daily 178 and 174, loading and saving the day data
                // separately for each.
                dayInfo dayData1 = AchivementManager.Instance.LoadDayData();
                dayData1.DungeonClear = AchivementManager.Instance.CheckAchieveComplete(178, dayData1.DungeonClear);
                AchivementManager.Instance.SaveDayData(dayData1, false);
                //업적 - 일일
                dayInfo dayData = AchivementManager.Instance.LoadDayData();
                dayData.ChallengeClear = AchivementManager.Instance.CheckAchieveComplete(174, dayData.ChallengeClear);
                AchivementManager.Instance.SaveDayData(dayData, false);

                weekInfo weekData = AchivementManager.Instance.LoadWeekData();
                weekData.DungeonClear = AchivementManager.Instance.CheckAchieveComplete(2, weekData.DungeonClear);
                AchivementManager.Instance.SaveWeekData(weekData, false);
            }
            else if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.ELITE) {
                // Elite mode first adds the daily ids 178 and 179.
                dayInfo dayData1 = AchivementManager.Instance.LoadDayData();
                dayData1.DungeonClear = AchivementManager.Instance.CheckAchieveComplete(178, dayData1.DungeonClear);
                AchivementManager.Instance.SaveDayData(dayData1, false);
                //업적 - 일일
                dayInfo dayData = AchivementManager.Instance.LoadDayData();
                dayData.EliteClear = AchivementManager.Instance.CheckAchieveComplete(179, dayData.EliteClear);
                AchivementManager.Instance.SaveDayData(dayData, false);
                //소환의 조각
                if (qData.m_questID == 8003 || qData.m_questID == 8006 || qData.m_questID == 8009 || qData.m_questID == 8012 || qData.m_questID == 8015) {
                    AchieveInfo achieveData = AchivementManager.Instance.LoadAchieveData();
                    if (achieveData.SummonPiece == 0 && qData.m_questID == 8003) {
                        achieveData.SummonPiece = AchivementManager.Instance.CheckGroupComplete(144, achieveData.SummonPiece, 1);
                    }
                    else if (achieveData.SummonPiece == 1 && qData.m_questID == 8006) {
                        // For example, at stage 1 on quest 8006 the list is searched for code
                        // 2136. If AlreadyRecive is at least 1 the stage becomes 2; if the entry
                        // is missing or not received, the value is kept. The search stops at the
                        // first matching code.
                        for (int j = 0; j < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; j++) {
                            if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[j].Code == 2136) {
                                if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[j].AlreadyRecive >= 1) {
                                    achieveData.SummonPiece = AchivementManager.Instance.CheckGroupComplete(144, achieveData.SummonPiece, 2);
                                }
                                break;
                            }
                        }
                    }
                    else if (achieveData.SummonPiece == 2 && qData.m_questID == 8009) {
                        for (int j = 0; j < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; j++) {
                            if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[j].Code == 2137) {
                                if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[j].AlreadyRecive >= 1) {
                                    achieveData.SummonPiece = AchivementManager.Instance.CheckGroupComplete(144, achieveData.SummonPiece, 3);
                                }
                                break;
                            }
                        }
                    }
                    else if (achieveData.SummonPiece == 3 && qData.m_questID == 8012) {
                        for (int j = 0; j < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; j++) {
                            if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[j].Code == 2138) {
                                if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[j].AlreadyRecive >= 1) {
                                    achieveData.SummonPiece = AchivementManager.Instance.CheckGroupComplete(144, achieveData.SummonPiece, 4);
                                }
                                break;
                            }
                        }
                    }
                    else if (achieveData.SummonPiece == 4 && qData.m_questID == 8015) {
                        for (int j = 0; j < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; j++) {
                            if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[j].Code == 2139) {
                                if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[j].AlreadyRecive >= 1) {
                                    achieveData.SummonPiece = AchivementManager.Instance.CheckGroupComplete(144, achieveData.SummonPiece, 5);
                                }
                                break;
                            }
                        }
                    }
                    // The achievement data is saved even when no stage changed.
                    AchivementManager.Instance.SaveAchieveData(achieveData, false);
                }
                //얼굴을 가진 동료
                if (qData.m_questID == 8018 || qData.m_questID == 8021 || qData.m_questID == 8024 || qData.m_questID == 8027 || qData.m_questID == 8030) {
                    AchieveInfo achieveData = AchivementManager.Instance.LoadAchieveData();
                    if (achieveData.FacePartner == 0 && qData.m_questID == 8018) {
                        achieveData.FacePartner = AchivementManager.Instance.CheckGroupComplete(149, achieveData.FacePartner, 1);
                    }
                    else if (achieveData.FacePartner == 1 && qData.m_questID == 8021) {
                        for (int j = 0; j < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; j++) {
                            if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[j].Code == 2141) {
                                if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[j].AlreadyRecive >= 1) {
                                    achieveData.FacePartner = AchivementManager.Instance.CheckGroupComplete(149, achieveData.FacePartner, 2);
                                }
                                break;
                            }
                        }
                    }
                    else if (achieveData.FacePartner == 2 && qData.m_questID == 8024) {
                        for (int j = 0; j < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; j++) {
                            if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[j].Code == 2142) {
                                if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[j].AlreadyRecive >= 1) {
                                    achieveData.FacePartner = AchivementManager.Instance.CheckGroupComplete(149, achieveData.FacePartner, 3);
                                }
                                break;
                            }
                        }
                    }
                    else if (achieveData.FacePartner == 3 && qData.m_questID == 8027) {
                        for (int j = 0; j < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; j++) {
                            if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[j].Code == 2143) {
                                if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[j].AlreadyRecive >= 1) {
                                    achieveData.FacePartner = AchivementManager.Instance.CheckGroupComplete(149, achieveData.FacePartner, 4);
                                }
                                break;
                            }
                        }
                    }
                    else if (achieveData.FacePartner == 4 && qData.m_questID == 8030) {
                        for (int j = 0; j < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; j++) {
                            if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[j].Code == 2144) {
                                if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[j].AlreadyRecive >= 1) {
                                    achieveData.FacePartner = AchivementManager.Instance.CheckGroupComplete(149, achieveData.FacePartner, 5);
                                }
                                break;
                            }
                        }
                    }
                    AchivementManager.Instance.SaveAchieveData(achieveData, false);
                }

                // Elite runs also count toward weekly id 2.
                weekInfo weekData = AchivementManager.Instance.LoadWeekData();
                weekData.DungeonClear = AchivementManager.Instance.CheckAchieveComplete(2, weekData.DungeonClear);
                AchivementManager.Instance.SaveWeekData(weekData, false);
            }
        }
    }
}
