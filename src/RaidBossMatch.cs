/*
 * Runs the raid-boss lobby: it shows the local player and up to three partner cards, lets the
 * player invite friends over chat, and starts solo or party matchmaking with the server. Party
 * state lives in one comma-separated string (mRiadParty) and its split copy (mPartyMemArr). Chat
 * callbacks and packet answers rewrite both of them and then re-broadcast them to the partners.
 * Packet answers arrive through OnResivePacket, which is subscribed in OnEnable, and drive the
 * waiting popups, the polling coroutines and finally RaidStart, which loads the dungeon scene.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Net;

public class RaidBossMatch : MonoBehaviour
{
    /// <summary>
    /// Slot number (1-3) that InviteFriend writes the invited friend into; no line shown here
    /// assigns it.
    /// </summary>
    private int m_iSelectCardNum;
    private int m_iSelectFriend;
    private GameObject FriendPopup;
    /// <summary>
    /// Friend row objects; index i matches m_FriendList[i] and the Count given to that row's
    /// listeners.
    /// </summary>
    private List<GameObject> m_FriendOBJList = new List<GameObject>();
    private List<Net.FriendList> m_FriendList = new List<Net.FriendList>();
    /// <summary>
    /// Keeps the WaitMatch and WaitPartyMatch loops running; clearing it ends them at their next
    /// pass.
    /// </summary>
    public bool m_bIngWaitMatch;
    public string[] mPartyMemArr;
    /// <summary>
    /// Holds 13 comma-separated fields: quest code, own nickname, gateway index, then three slots
    /// of (account index, nickname, level) at 3-5, 6-8 and 9-11, then own level at 12. A "없" field
    /// marks an empty slot.
    /// </summary>
    public string mRiadParty;
    public string mRaidCustomInfo;
    private string[] partsinfo = new string[8];
    private GameObject rotateParantOBJ;
    /// <summary>
    /// Card slot that the next PacketAccounGetBINAns answer is drawn into; RecieveOption sets it
    /// before SetCard requests the binary.
    /// </summary>
    private int binCardNum;
    public OkPopupUI partyWait;
    private UILabel popupText;
    private string anitex = string.Empty;
    /// <summary>
    /// Index 0 is the local player's card model; 1-3 are the partner cards.
    /// </summary>
    private UIModel[] mUIModel = new UIModel[4];
    /// <summary>
    /// Friend row last used in InviteFriend; SetCard toggles that row's RaidInvite button.
    /// </summary>
    private int mSelectFriendNum;

    void Start()
    {
        // Builds the initial party string with all nine slot fields set to "없", so index 12 holds
        // the player's level.
        mRiadParty = gamemanager.Instance.raidBossInfo.questCode.ToString() + ","+ NetDataManager.Instance.userData.NickName + "," + NetDataManager.Instance.GateWayIDX.ToString() +
            ",없,없,없,없,없,없,없,없,없,"+NetDataManager.Instance.playCharacter.LV.ToString();
        mPartyMemArr = mRiadParty.Split(',');
        // Finds the Popup child before BtnSet runs, because BtnSet wires its buttons.
        FriendPopup = transform.FindChild("Popup").gameObject;
        BtnSet();
        LabelSet();
    }

    void OnEnable()
    {
        // Subscribed here and removed in OnDisable so that a hidden lobby stops reacting to
        // packets.
        Networker.Instance.onResivePacket += OnResivePacket;
        Networker.Instance.onErrorPacket += OnErrorPacket;
    }

    public void OnErrorPacket(short id, short errorDetail)
    {
        // Ends whichever polling coroutine is running, so no further match requests are sent after
        // a server error.
        StopAllCoroutines();
        if (partyWait != null)
        {
            BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(partyWait);
        }
    }

    void OnDisable()
    {
        // Frees the four card models; the indices match the mUIModel layout.
        for (int i = 0; i < 4; i++)
        {
            if (mUIModel[i] != null)
            {
                UIModel.Delete(mUIModel[i]);
            }
        }
        m_bIngWaitMatch = false;
        Networker.Instance.onErrorPacket -= OnErrorPacket;
        Networker.Instance.onResivePacket -= OnResivePacket;
    }

    public void FailMatch(int error)
    {
        // Only code -2968 shows a popup; any other code is ignored.
        switch (error)
        {
            case -2968: //상급의뢰서가 부족합니다
                BiSingleton<UIMgr>.Instance.OpenOKPopup("상급의뢰서가 부족하여 게임을 시작할수없습니다", null);
                break;
        }
    }

    void OnResivePacket(int packet)
    {
        // Each branch compares the packet id against a known answer type; an unmatched id does
        // nothing.
        if (Net.PacketFriendListAns.getid() == packet)
        {
            FriendListSet();
        }
        else if (packet == 6511027)
        {
            m_bIngWaitMatch = false;
            StopAllCoroutines();
            RaidStart();
        }
        else if (Net.PacketMoncardSetMatchAns.getid() == packet)
        {
            // The solo match request was accepted, so this opens a waiting popup whose buttons
            // cancel the match. It then animates the popup label while polling once per second.
            partyWait = BiSingleton<UIMgr>.Instance.OpenOKStrPopup(BiLocalization.Get(100516), BiLocalization.Get(100515), new OkPopupUI.OkPopUpClickOn(RaidCanclePopup));
            popupText = partyWait.gameObject.transform.FindChild("LabelPanel/Text").GetComponent<UILabel>();
            StartCoroutine("WaitMatch", BiLocalization.Get(100517));
        }
        else if (Net.PacketRaidBossSetmatchFriendsAns.getid() == packet)
        {
            // Tells the partners the party is fixed, then asks the server for the party match
            // info; that answer leads to RaidStart.
            SendRePacket((byte)SendType.PARTYSET);
            PacketRaidBossMatchInfoFriendsReq matchFriendspacket = new PacketRaidBossMatchInfoFriendsReq();
            matchFriendspacket.BossCode = gamemanager.Instance.raidBossInfo.bossCode;
            Networker.Instance.mIOCPClient.send(matchFriendspacket);
        }
        else if (Net.PacketRaidBossMatchInfoFriendsAns.getid() == packet)
        {
            m_bIngWaitMatch = false;
            RaidStart();
        }
        else if (Net.PacketAccounGetBINAns.getid() == packet)
        {
            // Decodes the shared binary buffer the server just filled and draws it into the card
            // chosen by binCardNum.
            PlayerBinaryData binary = new PlayerBinaryData();
            binary.deserialize(NetDataManager.Instance.BinaryData.buffer);
            createplayerobject(binary, binCardNum);
        }
    }

    public void AloneRaidCancle()
    {
        // Sends the exit request only while a match is pending, so repeated clicks send it at most
        // once per wait.
        if (m_bIngWaitMatch)
        {
            // Cleared before sending so that WaitMatch stops polling at its next loop.
            m_bIngWaitMatch = false;
            PacketRaidBossExitReq reqMsg = new PacketRaidBossExitReq();
            Networker.Instance.mIOCPClient.send(reqMsg);
        }
    }

    void RaidCanclePopup(OkPopupUI.Button button)
    {
        // Resets the dot animation so the next waiting popup starts from one dot.
        anitex = string.Empty;
        // OK and NO both cancel the solo match.
        if (button == OkPopupUI.Button.OK)
        {
            AloneRaidCancle();
        }
        else if (button == OkPopupUI.Button.NO)
        {
            AloneRaidCancle();
        }
    }

    void PartyCanclePopup(OkPopupUI.Button button)
    {
        anitex = string.Empty;
        if (button == OkPopupUI.Button.OK)
        {
            // Either button only stops WaitPartyMatch; no packet is sent.
            m_bIngWaitMatch = false;
        }
        else if (button == OkPopupUI.Button.NO)
        {
            m_bIngWaitMatch = false;
        }
    }

    public void DoingClick(GameObject go)
    {
        // Count is the value set when the listener was wired: the slot number for Invite buttons
        // and the list index for friend rows and their RaidInvite buttons.
        int count = UIEventListenerSM.Get(go).Count;
        UILabel Invitenm1 = transform.FindChild("InvitePanel/FriendSelectPanel/CardPanel/Card1/LabelPanel/Label").GetComponent<UILabel>();
        UILabel Invitenm2 = transform.FindChild("InvitePanel/FriendSelectPanel/CardPanel/Card2/LabelPanel/Label").GetComponent<UILabel>();
        UILabel Invitenm3 = transform.FindChild("InvitePanel/FriendSelectPanel/CardPanel/Card3/LabelPanel/Label").GetComponent<UILabel>();
        if (go.name == "Close")
        {
            // Informs every partner in the party string before cancelling any pending solo match.
            SendRePacket((byte)SendType.ACCEPT);
            AloneRaidCancle();
        }
        else if (go.name == "PopupClose")
        {
            FriendPopup.SetActive(false);
        }
        else if (go.name == "Invite1" || go.name == "Invite2" || go.name == "Invite3")
        {
            // Invite buttons only show a notice and return; the friend popup is not opened from
            // here.
            BiSingleton<UIMgr>.Instance.OpenOKPopup("바론퀘스트 친구초대는 업데이트 준비중입니다.", null);
            return;
        }
        else if (go.name == "RaidInvite")
        {
            InviteFriend(count);
        }
        else if (go.name == "FriendList")
        {
            m_iSelectFriend = count;
            SetCheckImage(m_iSelectFriend);
        }
        else if (go.name == "Start")
        {
            // Refuses to start while any card still shows the pending-invite text that
            // InviteFriend writes.
            if (Invitenm1.text == "수락 대기중..." || Invitenm2.text == "수락 대기중..." || Invitenm3.text == "수락 대기중...")
            {
                BiSingleton<UIMgr>.Instance.OpenDelayPopup("초대 중인 유저가 있습니다. 완료 후 시작해주세요.", 1f);
            }
            else
            {
                SetStartPacket();
            }
        }
    }

    void RaidStart()
    {
        int questcode = gamemanager.Instance.raidBossInfo.questCode;
        QuestData quest = DataLoader.m_QuestDataList.GetData(questcode);

        // Does nothing outside town unless in tutorial mode.
        if (gamemanager.Instance.IsTown() || TutorialManager.Instance.bTutorialMode)
        {
            gamemanager.Instance.SavePlayerPos();
            gamemanager.Instance.currentQuest = quest;

            // Records the level and experience values before the dungeon starts.
            UserLevel ul = DataLoader.m_UserLevelList.GetData(NetDataManager.Instance.playCharacter.LV);
            DungeonPlayInfo.m_CharLevel = NetDataManager.Instance.playCharacter.LV;
            DungeonPlayInfo.m_BaseCharExp = NetDataManager.Instance.playCharacter.EXP;
            DungeonPlayInfo.m_MaxCharExp = ul.need;

            // Saved before currentscene is overwritten below, so the previous scene can be
            // restored later.
            gamemanager.Instance.prevscene = gamemanager.Instance.currentscene;
            gamemanager.Instance.m_playquestid = questcode;

            string path = "MapData/" + DataLoader.m_QuestDataList.GetData(questcode).m_file;
            BiSingleton<DungeonMap>.Instance.OpenMap(path);

            gamemanager.Instance.currentscene = DataLoader.m_QuestDataList.GetData(questcode).m_map;

            gamemanager.Instance.addscene = "DungeonMode";
            gamemanager.Instance.m_eGameMode = E_GAME_MODE.RAIDBOSS;
            gamemanager.Instance.bSetraidbossHp = false;

            // The tutorial gets no time-out; normal play waits 5 seconds.
            if (TutorialManager.Instance.bTutorialMode)
                gamemanager.Instance.timeOut = 0f;
            else
                gamemanager.Instance.timeOut = 5f;

            loadingscene.StartLoad();
        }
    }

    void OkPopUpAP(OkPopupUI.Button state)
    {
        // Only OK opens the cash shop; other buttons just close.
        if (state == OkPopupUI.Button.OK)
        {
            BiSingleton<UIMgr>.Instance.OpenPopUp("CashShopUI", true);
        }
    }

    void SetStartPacket()
    {
        // 튜토리얼 강제 패스
        if (TutorialManager.Instance.bTutorialMode)
        {
            // Step 13 reports the tutorial step as finished before skipping matchmaking.
            if (TutorialManager.Instance.Step == 13)
                TutorialManager.Instance.SendFINISHED_thisState();

            RaidStart();
            return;
        }

        gamemanager.Instance.SendPlayerBinoryInfo();
        // Re-split from mRiadParty so the choice below uses the latest committed party.
        mPartyMemArr = mRiadParty.Split(',');
        // All three slots empty means solo play: a single match request whose answer opens the
        // waiting popup.
        if (mPartyMemArr[3] == "없" && mPartyMemArr[6] == "없" && mPartyMemArr[9] == "없")
        {
            gamemanager.Instance.m_RaidBossHitDamage = 0;
            PacketMoncardSetMatchReq mathcReq = new PacketMoncardSetMatchReq();
            mathcReq.BossCode = gamemanager.Instance.raidBossInfo.bossCode;
            Networker.Instance.mIOCPClient.send(mathcReq);
            // Resets boss state before the match starts; the current HP is set to 1 and the boss
            // id is copied from raidBossInfo.
            gamemanager.Instance.raidbossCurHp = 1;
            gamemanager.Instance.raidbossid = gamemanager.Instance.raidBossInfo.bossCode;
            m_bIngWaitMatch = true;

        }
        else
        {
            PacketRaidBossSetmatchFriendsReq friendPacket = new PacketRaidBossSetmatchFriendsReq();
            // Filled slots must hold numeric account index and level fields, or int.Parse and
            // short.Parse throw; setAddInfo only merges slots that pass this check. Empty slots
            // are sent as 0 with an empty nickname.
            if (mPartyMemArr[3] != "없")
            {
                friendPacket.FAidx1 = int.Parse(mPartyMemArr[3]);
                friendPacket.FNickname1 = mPartyMemArr[4];
                friendPacket.FCharcterLv1 = short.Parse(mPartyMemArr[5]);
            }
            else
            {
                friendPacket.FAidx1 = 0;
                friendPacket.FNickname1 = string.Empty;
                friendPacket.FCharcterLv1 = 0;
            }

            if (mPartyMemArr[6] != "없")
            {
                friendPacket.FAidx2 = int.Parse(mPartyMemArr[6]);
                friendPacket.FNickname2 = mPartyMemArr[7];
                friendPacket.FCharcterLv2 = short.Parse(mPartyMemArr[8]);
            }
            else
            {
                friendPacket.FAidx2 = 0;
                friendPacket.FNickname2 = string.Empty;
                friendPacket.FCharcterLv2 = 0;
            }
            if (mPartyMemArr[9] != "없")
            {
                friendPacket.FAidx3 = int.Parse(mPartyMemArr[9]);
                friendPacket.FNickname3 = mPartyMemArr[10];
                friendPacket.FCharcterLv3 = short.Parse(mPartyMemArr[11]);
            }
            else
            {
                friendPacket.FAidx3 = 0;
                friendPacket.FNickname3 = string.Empty;
                friendPacket.FCharcterLv3 = 0;
            }
            gamemanager.Instance.m_RaidBossHitDamage = 0;
            gamemanager.Instance.raidbossCurHp = 1;
            gamemanager.Instance.raidbossid = gamemanager.Instance.raidBossInfo.bossCode;
            // Boss code for the party request comes from raidBossInfo.bossCode, as on the solo
            // path.
            friendPacket.BossCode = gamemanager.Instance.raidBossInfo.bossCode;
            Networker.Instance.mIOCPClient.send(friendPacket);
        }

    }

    public void FailRaidParyMatch()
    {
        // Guarded by partyWait so that repeated failures do not stack popups or start extra
        // coroutines.
        if (partyWait == null)
        {
            // Notifies the partners with the LEAVE10 type before retrying alone.
            SendRePacket((byte)SendType.LEAVE10);
            partyWait = BiSingleton<UIMgr>.Instance.OpenOKStrPopup(BiLocalization.Get(201363), BiLocalization.Get(100515), new OkPopupUI.OkPopUpClickOn(PartyCanclePopup));
            popupText = partyWait.gameObject.transform.FindChild("LabelPanel/Text").GetComponent<UILabel>();
            m_bIngWaitMatch = true;
            // Retries SetStartPacket every 5 seconds until a popup button clears m_bIngWaitMatch.
            StartCoroutine("WaitPartyMatch", BiLocalization.Get(201364));
        }
    }

    IEnumerator WaitMatch(string tex)
    {
        while (m_bIngWaitMatch)
        {
            // Cycles the suffix from " ." up to " . . . . ." (five dots) and then back to one dot,
            // so the label shows one to five dots.
            if (anitex != " . . . . .")
            {
                anitex += " .";
                popupText.text = tex + anitex;
            }
            else
            {
                anitex = " .";
                popupText.text = tex + anitex;
            }
            // Polls the server for match status once per second.
            PacketRaidBossMatchInfoReq reqMsg = new PacketRaidBossMatchInfoReq();
            Networker.Instance.mIOCPClient.send(reqMsg);
            yield return new WaitForSeconds(1f);
        }
    }

    IEnumerator WaitPartyMatch(string tex)
    {
        while (m_bIngWaitMatch)
        {
            if (anitex != " . . . . .")
            {
                anitex += " .";
                popupText.text = tex + anitex;
            }
            else
            {
                anitex = " .";
                popupText.text = tex + anitex;
            }
            // Resends the full start request on every pass; on the party path this repeats the
            // friend match packet.
            SetStartPacket();
            yield return new WaitForSeconds(5f);
        }
    }

    void InviteFriend(int count)
    {
        QuestData quest = DataLoader.m_QuestDataList.GetData(gamemanager.Instance.raidBossInfo.questCode);
        // Blocks friends whose character level is below the quest grade. For example, a grade of
        // 30 rejects a level-25 friend.
        if (quest.questGrade > m_FriendList[count].CharacterLV)
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup("선택하신 친구의 캐릭터 레벨이 바론퀘스트의 제한레벨 " + quest.questGrade + "보다 낮아 초대할 수 없습니다.", null);
            return;
        }
        else
        {
            FriendPopup.SetActive(false);
            mSelectFriendNum = count;
            // Marks the chosen card as pending; aidx 0 also removes any model on it.
            SetCard(m_iSelectCardNum, 0, string.Empty, string.Empty, "수락 대기중...", false);
            GameObject InviteBtn = transform.FindChild("InvitePanel/FriendSelectPanel/BtnPanel/Invite" + m_iSelectCardNum).gameObject;
            InviteBtn.SetActive(false);
        }

        int aIdx = m_FriendList[count].AccountIDX;
        string NickName = m_FriendList[count].NickName;
        short lv = m_FriendList[count].CharacterLV;

        // Works on a copy, so mRiadParty is unchanged until the friend accepts and setAddInfo
        // merges the returned string.
        string NewParty = mRiadParty;
        string[] Newinfo = NewParty.Split(',');
        Newinfo[0] = gamemanager.Instance.raidBossInfo.questCode.ToString();
        Newinfo[1] = NetDataManager.Instance.userData.NickName;
        Newinfo[2] = NetDataManager.Instance.GateWayIDX.ToString();
        // Values 1-3 pick the slot; any other value leaves the slot fields as they were.
        switch (m_iSelectCardNum)
        {
            case 1:
                Newinfo[3] = aIdx.ToString();
                Newinfo[4] = NickName;
                Newinfo[5] = lv.ToString();
                break;
            case 2:
                Newinfo[6] = aIdx.ToString();
                Newinfo[7] = NickName;
                Newinfo[8] = lv.ToString();
                break;
            case 3:
                Newinfo[9] = aIdx.ToString();
                Newinfo[10] = NickName;
                Newinfo[11] = lv.ToString();
                break;
        }

        NewParty = string.Join(",", Newinfo);

        // The invitation carries the proposed party string, addressed to the friend by nickname.
        BiSingleton<NetWorkChat>.Instance.SendRaidBossMatch((byte)SendType.INVITE, NickName, NewParty);
    }

    public void RecieveOption(int opt, string name, string raidinfo)
    {
        // An accept merges the returned party, re-broadcasts it, and draws the accepted member's
        // card into the slot whose nickname matches.
        if (opt == (int)NetWorkChat.NetChat.RaidBossPartyState.ACCEPT)
        {
            setAddInfo(raidinfo);
            SendRePacket((byte)SendType.PARTYSETCHECK);
            if (mPartyMemArr[4] == name)
            {
                // Set before SetCard sends the binary request, so the answer is drawn into this
                // card.
                binCardNum = 1;
                SetCard(1, int.Parse(mPartyMemArr[3]), "Lv " + mPartyMemArr[5], name, string.Empty, true);
                
            }
            else if (mPartyMemArr[7] == name)
            {
                binCardNum = 2;
                SetCard(2, int.Parse(mPartyMemArr[6]), "Lv " + mPartyMemArr[8], name, string.Empty, true);
            }
            else if (mPartyMemArr[10] == name)
            {
                binCardNum = 3;
                SetCard(3, int.Parse(mPartyMemArr[9]), "Lv " + mPartyMemArr[11], name, string.Empty, true);
            }
        }
        else if (opt == (int)NetWorkChat.NetChat.RaidBossPartyState.REJECT || opt == (int)NetWorkChat.NetChat.RaidBossPartyState.ERROR)
        {
            // Short strings skip the card reset but still remove the member by name below.
            string[] newinfo = raidinfo.Split(',');
            if (newinfo.Length >= 12)
            {
                if (newinfo[4] == name)
                {
                    SetCard(1, 0, string.Empty, string.Empty, "자동으로 동료를 찾습니다", false);
                }
                else if (newinfo[7] == name)
                {
                    SetCard(2, 0, string.Empty, string.Empty, "자동으로 동료를 찾습니다", false);
                }
                else if (newinfo[10] == name)
                {
                    SetCard(3, 0, string.Empty, string.Empty, "자동으로 동료를 찾습니다", false);
                }
            }
            setDelInfo(name);
            // Only a rejection informs the remaining partners; an error does not.
            if (opt == (int)NetWorkChat.NetChat.RaidBossPartyState.REJECT)
            {
                SendRePacket((byte)SendType.PARTYSETCHECK);
            }
        }
    }

    public void NoConnect() {
        // Resets every empty slot's card to the auto-search text; filled slots keep their cards.
        if (mPartyMemArr[3] == "없")
        {
            SetCard(1, 0, string.Empty, string.Empty, "자동으로 동료를 찾습니다", false);
        }
        if (mPartyMemArr[6] == "없")
        {
            SetCard(2, 0, string.Empty, string.Empty, "자동으로 동료를 찾습니다", false);
        }
        if (mPartyMemArr[9] == "없")
        {
            SetCard(3, 0, string.Empty, string.Empty, "자동으로 동료를 찾습니다", false);
        }
    }

    void setAddInfo(string raidinfo)
    {
        // Starts from the committed party string, which drops any edits made to mPartyMemArr since
        // the last join.
        mPartyMemArr = mRiadParty.Split(',');
        string[] new_partinfo = raidinfo.Split(',');
        // Fewer than 12 fields cannot hold all three slots, so the merge is skipped.
        if (new_partinfo.Length < 12)
        {
            return;
        }
        // Copies a slot only when it is filled, has a different account index and has numeric
        // index and level. For example, a local slot 2 of "없" and an incoming "1234,X,35" copies
        // all three fields.
        if (new_partinfo[3] != "없" && mPartyMemArr[3] != new_partinfo[3] && IsPartySlotValid(new_partinfo, 3))
        {
            for (int i = 3; i < 6; i++)
            {
                mPartyMemArr[i] = new_partinfo[i];
            }
        }
        if (new_partinfo[6] != "없" && mPartyMemArr[6] != new_partinfo[6] && IsPartySlotValid(new_partinfo, 6))
        {
            for (int i = 6; i < 9; i++)
            {
                mPartyMemArr[i] = new_partinfo[i];
            }
        }
        if (new_partinfo[9] != "없" && mPartyMemArr[9] != new_partinfo[9] && IsPartySlotValid(new_partinfo, 9))
        {
            for (int i = 9; i < 12; i++)
            {
                mPartyMemArr[i] = new_partinfo[i];
            }
        }
        // Commits the merged array back to the string that is sent to the partners.
        mRiadParty = string.Join(",", mPartyMemArr);
    }

    private bool IsPartySlotValid(string[] info, int start)
    {
        int aidx;
        short lv;
        // Checks the account index at start and the level at start+2; the nickname at start+1 is
        // not checked.
        return int.TryParse(info[start], out aidx) && short.TryParse(info[start + 2], out lv);
    }

    void setDelInfo(string name)
    {
        // Only the first slot with a matching nickname is cleared.
        if (mPartyMemArr[4] == name)
        {
            for (int i = 3; i < 6; i++)
            {
                mPartyMemArr[i] = "없";
            }
        }
        else if (mPartyMemArr[7] == name)
        {
            for (int i = 6; i < 9; i++)
            {
                mPartyMemArr[i] = "없";
            }
        }
        else if (mPartyMemArr[10] == name)
        {
            for (int i = 9; i < 12; i++)
            {
                mPartyMemArr[i] = "없";
            }
        }
        mRiadParty = string.Join(",", mPartyMemArr);
    }

    void SendRePacket(byte type)
    {
        // Sends the whole party string to each filled slot's nickname, so each partner receives
        // the same snapshot.
        if (mPartyMemArr[3] != "없")
        {
            BiSingleton<NetWorkChat>.Instance.SendRaidBossMatch(type, mPartyMemArr[4], mRiadParty);
        }
        if (mPartyMemArr[6] != "없")
        {
            BiSingleton<NetWorkChat>.Instance.SendRaidBossMatch(type, mPartyMemArr[7], mRiadParty);
        }
        if (mPartyMemArr[9] != "없")
        {
            BiSingleton<NetWorkChat>.Instance.SendRaidBossMatch(type, mPartyMemArr[10], mRiadParty);
        }
    }

    void SetCard(int count, int aidx, string lv, string name, string msg, bool bg)
    {
        GameObject Card = transform.FindChild("InvitePanel/FriendSelectPanel/CardPanel/Card" + count).gameObject;
        GameObject Button = transform.FindChild("InvitePanel/FriendSelectPanel/BtnPanel/Invite" + count).gameObject;
        // aidx 0 clears the card's model; any other value requests that account's binary, whose
        // answer OnResivePacket draws at binCardNum.
        if (aidx == 0)
        {
            if (mUIModel[count] != null)
            {
                UIModel.Delete(mUIModel[count]);
            }
        }
        else
        {
            PacketAccounGetBINReq packet = new PacketAccounGetBINReq();
            packet.Aidx = aidx;
            Networker.Instance.mIOCPClient.send(packet);
        }
        UILabel Inameobj = Card.transform.FindChild("LabelPanel/Label").GetComponent<UILabel>();
        Inameobj.text = msg;

        // bg true shows a filled card and hides its invite controls; false restores the empty look
        // and re-enables inviting.
        if (bg)
        {
            Button.SetActive(false);
            m_FriendOBJList[mSelectFriendNum].transform.FindChild("BtnPanel/RaidInvite").gameObject.SetActive(false);
            Card.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "imgCard";
        }
        else
        {
            m_FriendOBJList[mSelectFriendNum].transform.FindChild("BtnPanel/RaidInvite").gameObject.SetActive(true);
            Button.SetActive(true);
            Card.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "imgCard1";
        }
        UILabel Levelobj = Card.transform.FindChild("LabelPanel/Level").GetComponent<UILabel>();
        Levelobj.text = lv;
        UILabel Nameobj = Card.transform.FindChild("LabelPanel/Name").GetComponent<UILabel>();
        Nameobj.text = name;
    }

    void LabelSet()
    {
        string tempsort = NetDataManager.Instance.playCharacter.GloveItemCode.ToString() + "," + NetDataManager.Instance.playCharacter.HeadItemCode.ToString() + "," +
            NetDataManager.Instance.playCharacter.ShoesItemCode.ToString() + "," + NetDataManager.Instance.playCharacter.ShoulderItemCode.ToString() + "," +
            NetDataManager.Instance.playCharacter.LowerItemCode.ToString() + "," + NetDataManager.Instance.playCharacter.UpperItemCode.ToString() + "," +
            NetDataManager.Instance.playCharacter.LeftWeaponItemCode.ToString() + "," + NetDataManager.Instance.playCharacter.RightWeaponCode.ToString();
        // binCardNum still holds its default 0 here on Start, so the local player's model goes
        // into Card0.
        createplayerobject(NetDataManager.Instance.playCharacter.Job, binCardNum, tempsort);
        GameObject LabelP = transform.FindChild("InvitePanel/FriendSelectPanel/CardPanel/Card0/LabelPanel").gameObject;
        UILabel Levelobj = LabelP.transform.FindChild("Level").GetComponent<UILabel>();
        UILabel Nameobj = LabelP.transform.FindChild("Name").GetComponent<UILabel>();
        Levelobj.text = "Lv " + NetDataManager.Instance.playCharacter.LV.ToString();
        Nameobj.text = NetDataManager.Instance.userName;

        UILabel QuestNameObj = transform.FindChild("InvitePanel/FriendSelectPanel/LabelPanel/QuestName").GetComponent<UILabel>();
        QuestNameObj.text = gamemanager.Instance.raidBossInfo.questName;
    }

    void BtnSet()
    {
        GameObject BtnP = transform.FindChild("BtnPanel").gameObject;
        SetChildBtn(BtnP);
        GameObject FriendBtnP = FriendPopup.transform.FindChild("BtnPanel").gameObject;
        SetChildBtn(FriendBtnP);
        GameObject InviteBtnP = transform.FindChild("InvitePanel/FriendSelectPanel/BtnPanel").gameObject;
        // Invite buttons are numbered from 1, and missing names are skipped; each gets its slot
        // number as Count.
        for (int i = 1; i < InviteBtnP.transform.childCount+1; i++)
        {
            if (InviteBtnP.transform.FindChild("Invite" + i) != null)
            {
                GameObject IBtn = InviteBtnP.transform.FindChild("Invite" + i).gameObject;
                IBtn.name = "Invite" + i;
                UIEventListenerSM.Get(IBtn).onClick += DoingClick;
                UIEventListenerSM.Get(IBtn).Count = i;
            }
        }
    }

    void SetChildBtn(GameObject Parant)
    {
        // Every direct child routes its clicks to DoingClick, which branches on the child's name.
        for (int i = 0; i < Parant.transform.GetChildCount(); i++)
        {
            GameObject obj = Parant.transform.GetChild(i).gameObject;
            UIEventListenerSM.Get(obj.gameObject).onClick += DoingClick;
        }
    }

    void FriendListSet()
    {
        m_FriendList.Clear();

        for (int i = 0; i < NetDataManager.Instance.gameFriendList.Length; i++)
        {
            m_FriendList.Add(NetDataManager.Instance.gameFriendList[i]);
        }

        // Only creates rows for friends beyond the existing ones; earlier rows are reused and
        // relabeled.
        if (m_FriendOBJList.Count < m_FriendList.Count)
        {
            GameObject ListPanel = transform.FindChild("Popup/ClipingPanel/ListPanel").gameObject;
            for (int i = m_FriendOBJList.Count; i < m_FriendList.Count; i++)
            {
                GameObject FriendObj = (GameObject)Instantiate(Resources.Load("Prefabs/MainMenu/Quest/RaidFriendList"));
                FriendObj.transform.parent = ListPanel.transform;
                // Rows sit 55 units apart downward, so row 3 is at y = -165.
                FriendObj.transform.localPosition = new Vector3(0, i * -55, 0);
                FriendObj.transform.localScale = Vector3.one;

                BiUtil.LayerChange(FriendObj.transform, LayerMask.LayerToName(gameObject.layer));

                FriendObj.name = "FriendList";
                GameObject btn = FriendObj.transform.FindChild("BtnPanel/RaidInvite").gameObject;
                UIEventListenerSM.Get(btn).onClick += DoingClick;
                UIEventListenerSM.Get(btn).Count = i;
                UIEventListenerSM.Get(FriendObj).onClick += DoingClick;
                // Count is the friend index, so both the row and its invite button map back to
                // m_FriendList.
                UIEventListenerSM.Get(FriendObj).Count = i;
                m_FriendOBJList.Add(FriendObj);
            }
        }

        for (int i = 0; i < m_FriendList.Count; i++)
        {
            m_FriendOBJList[i].transform.FindChild("LabelPanel/Name").GetComponent<UILabel>().text = m_FriendList[i].NickName;
            m_FriendOBJList[i].transform.FindChild("LabelPanel/Lv").GetComponent<UILabel>().text = "Lv " + m_FriendList[i].CharacterLV.ToString();
            string jobresult = string.Empty;
            // Jobs 1-4 map to icons 0-3; any other job leaves the sprite name empty.
            switch (m_FriendList[i].CharacterJob)
            {
                case 1:
                    jobresult = "select_iconCharacterIcon0";
                    break;
                case 2:
                    jobresult = "select_iconCharacterIcon1";
                    break;
                case 3:
                    jobresult = "select_iconCharacterIcon2";
                    break;
                case 4:
                    jobresult = "select_iconCharacterIcon3";
                    break;
            }
            m_FriendOBJList[i].transform.FindChild("BGPanel/Icon").GetComponent<UISprite>().spriteName = jobresult;
        }
        FriendPopup.SetActive(true);
    }

    void SetCheckImage(int count)
    {
        Vector3 tempPos = m_FriendOBJList[count].transform.localPosition;
        GameObject CheckObj = transform.FindChild("Popup/ClipingPanel/Check").gameObject;
        // Places the check mark 167 units above the row. For example, row 2 at y -110 puts the
        // mark at 57.
        CheckObj.transform.localPosition = new Vector2(tempPos.x, tempPos.y + 167);
        CheckObj.SetActive(true);
    }

    /// <summary>
    /// Replaces the card's model with one built from the job's dummy name and a comma list of part
    /// codes. In LabelSet the parts are ordered glove, head, shoes, shoulder, lower, upper, left
    /// weapon and right weapon.
    /// </summary>
    public void createplayerobject(byte job, int cardNum, string parts)
    {
        if (mUIModel[cardNum] != null)
        {
            UIModel.Delete(mUIModel[cardNum]);
        }
        GameObject monmodel = transform.FindChild("InvitePanel/FriendSelectPanel/CardPanel/Card" + cardNum + "/ModelPanel").gameObject;
        mUIModel[cardNum] = UIModel.Create();
        mUIModel[cardNum].Init(monmodel.GetComponent<UITexture>());
        mUIModel[cardNum].MakeUserChar(gamemanager.Instance.jobname[job] + "Dummy", "freecycle01", parts);
    }

    /// <summary>
    /// Same as the public overload, except that the job and parts come from a decoded binary
    /// received from the server.
    /// </summary>
    private void createplayerobject(PlayerBinaryData _binary, int cardNum)
    {
        if (mUIModel[cardNum] != null)
        {
            UIModel.Delete(mUIModel[cardNum]);
        }
        GameObject monmodel = transform.FindChild("InvitePanel/FriendSelectPanel/CardPanel/Card"+cardNum+"/ModelPanel").gameObject;
        mUIModel[cardNum] = UIModel.Create();
        mUIModel[cardNum].Init(monmodel.GetComponent<UITexture>());
        mUIModel[cardNum].MakeUserChar(gamemanager.Instance.jobname[_binary.job] + "Dummy", "freecycle01", _binary);
    }
}
