/*
 * Drives the dungeon invite popup. It shows the selected peer's job icon, level and nickname, and
 * while enabled it turns network answers into actions: closing the popup and switching to the
 * success result state, or starting a quest. A quest start is a chain. QuestRequst or
 * ChaSelectOn_afterInvite sets up the request, and RequestPartnerInfo first asks for info on one
 * equipped partner missing from partnerInfo. Only when none are missing does it send the quest
 * accept request. The accept answer reaches OnResivePacket, which calls QuestStart to load the
 * map. userSelectState indexes questPeerUserList throughout.
 */
using UnityEngine;
using Net;

public class InvitePopup : MonoBehaviour
{
    /// <summary>
    /// Index into questPeerUserList of the chosen peer. -1 means none, which makes QuestRequst skip
    /// the cooldown check.
    /// </summary>
    [System.NonSerialized]
    public int userSelectState = -1;
    [System.NonSerialized]
    public int userSelectChaID;

    [System.NonSerialized]
    public bool questStartRequst;

    [System.NonSerialized]
    public QuestData selectQuest;

    [System.NonSerialized]
    public GameObject m_playerobject;

    void Start()
    {
        // selectPeerList is null after a solo start; the labels then keep their existing text.
        if (NetDataManager.Instance.selectPeerList != null)
        {
            gameObject.transform.FindChild("BGPanel/JobIcon").GetComponent<UISprite>().spriteName = UIBehaviour.SetCharSpriteIcon(NetDataManager.Instance.selectPeerList.CharacterJob);
            gameObject.transform.FindChild("LabelPanel/level1").GetComponent<UILabel>().text = NetDataManager.Instance.selectPeerList.AccLV.ToString();
            gameObject.transform.FindChild("LabelPanel/name").GetComponent<UILabel>().text = NetDataManager.Instance.selectPeerList.NickName.ToString();
        }
    }

    void OnEnable()
    {
        // Handlers are added on enable and removed on disable, so a hidden popup does not react to
        // packets.
        Networker.Instance.onResivePacket += OnResivePacket;
        Networker.Instance.onErrorPacket += OnErrorDetail;
    }
    void OnDisable()
    {
        Networker.Instance.onResivePacket -= OnResivePacket;
        Networker.Instance.onErrorPacket -= OnErrorDetail;
    }

    void OnResivePacket(int packet)
    {
        // Invite and friend-request answers both just close the popup and move the dungeon to
        // Success_Result.
        if (PacketSendInviteAns.getid() == packet)
        {
            Cancle();
        }
        if (PacketFreindsREQAns.getid() == packet)
        {
            Cancle();
        }
        if (PacketQuestAcceptAns.getid() == packet)
        {
            // This indexes questPeerUserList with userSelectState, so it needs a valid selection
            // whenever questFriendData exists.
            if (NetDataManager.Instance.questFriendData != null)
                NetDataManager.Instance.questFriendData.nickName = NetDataManager.Instance.questPeerUserList[userSelectState].NickName;
            QuestStart();
        }
    }

    void OnErrorDetail(short id, short errorDetail)
    {
        // Errors arrive with a negated id, so a friend-request failure is matched against the
        // negated answer id. Any other error is ignored.
        if (id == -PacketFreindsREQAns.getid())
        {
            Cancle();
            return;
        }
    }

    void OkPopUp(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
            Cancle();
    }

    void ShowQuestSuccessPopupUI() { DungeonManager.SetGameState(E_GAME_STATE.Success_Result); }

    /////--------------------------------버튼

    void OK()
    {
        // selectPeerList must be non-null here, since its nickname is read directly.
        PacketFreindsREQReq req = new PacketFreindsREQReq();
        req.NickName = NetDataManager.Instance.selectPeerList.NickName;
        Networker.Instance.mIOCPClient.send(req);
    }

    void Cancle()
    {
        // Needs a DungeonInvitePopupUI on this same GameObject. The popup is removed through
        // UIMgr, the game state is switched, and only then does the container's own Close run.
        DungeonInvitePopupUI ui = GetComponent<DungeonInvitePopupUI>();
        BiSingleton<UIMgr>.Instance.ClosePopUp(ui);
        ShowQuestSuccessPopupUI();
        ui.Close();
    }

    void AloneStart_afterInvite()
    {
        // Solo start: clears the selected peer, records the start time and goes through the normal
        // checks with no partner account.
        NetDataManager.Instance.selectPeerList = null;
        gamemanager.Instance.bSoloPlay = true;
        userSelectChaID = 0;
        gamemanager.Instance.m_fStartTime = Time.realtimeSinceStartup;
        QuestRequst();
    }

    void ChaSelectOn_afterInvite()
    {
        // Copies the friend's name and account index, then decodes the peer's buff bytes into
        // frienddata before partner info is requested. Unlike QuestRequst, this path skips the
        // weapon and cooldown checks and sets questStartRequst directly.
        gamemanager.Instance.FriendName = NetDataManager.Instance.questPeerUserList[userSelectState].NickName;
        gamemanager.Instance.bSoloPlay = false;
        questStartRequst = true;
        int selectID = NetDataManager.Instance.questPeerUserList[userSelectState].CharacterIDX;
        userSelectChaID = NetDataManager.Instance.questPeerUserList[userSelectState].AccountIDX;

        PlayerBinaryData buff = new PlayerBinaryData();
        buff.deserialize(NetDataManager.Instance.questPeerUserList[userSelectState].buff);
        NetDataManager.Instance.frienddata = buff;
        NetDataManager.Instance.selectPeerList = NetDataManager.Instance.questPeerUserList[userSelectState];
        RequestPartnerInfo();

    }

    #region QuestRequest
    ////시작 버튼. 중간에 서버에 요청을 보내면서 버튼 이펙트까지는 보장하지 못하고,
    void QuestRequst()
    {
        if (CheckNotHaveWeapon())
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100196), null);
            return;
        }
        //선택한 플레이어가 교우이면서 쿨타임중이였을 경우.
        if (userSelectState >= 0 && NetDataManager.Instance.questPeerUserList[userSelectState].GetType() == typeof(QuestPeerFriendList))
        {
            QuestPeerFriendList selectedFriendPeerList = (QuestPeerFriendList)NetDataManager.Instance.questPeerUserList[userSelectState];
            if (selectedFriendPeerList.CoolTime > 0)
            {
                BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100247), null);
                return;
            }
        }
        // The flag is set only after all checks pass, so a blocked attempt can be retried.
        if (questStartRequst) return;
        questStartRequst = true;
        RequestPartnerInfo();
    }

    #endregion


    bool CheckNotHaveWeapon()
    {
        // Starts true, and only the right weapons clear it. Job 1 needs both weapon codes
        // non-zero, jobs 2 and 4 the left one, job 3 the right one. Any other job value always
        // counts as unarmed and blocks the start.
        bool startNotHaveWeapon = true;
        if (NetDataManager.Instance.playCharacter.Job == 1)
        {
            if (NetDataManager.Instance.playCharacter.RightWeaponCode != 0 && NetDataManager.Instance.playCharacter.LeftWeaponItemCode != 0)
                startNotHaveWeapon = false;
        }
        else if (NetDataManager.Instance.playCharacter.Job == 2)
        {
            if (NetDataManager.Instance.playCharacter.LeftWeaponItemCode != 0)
                startNotHaveWeapon = false;
        }
        else if (NetDataManager.Instance.playCharacter.Job == 3)
        {
            if (NetDataManager.Instance.playCharacter.RightWeaponCode != 0)
                startNotHaveWeapon = false;
        }
        else if (NetDataManager.Instance.playCharacter.Job == 4)
        {
            if (NetDataManager.Instance.playCharacter.LeftWeaponItemCode != 0)
                startNotHaveWeapon = false;
        }
        return startNotHaveWeapon;
    }

    ////partner Info Request
    void RequestPartnerInfo()
    {
        // At most one partner request goes out per call, for the first non-null equipped partner
        // not yet in partnerInfo. processPartnerInfoIDX records which one is pending. The quest
        // accept below is reached only when all partners are cached.
        for (int i = 0; i < NetDataManager.Instance.myEQPartner.Length; i++)
        {
            if (NetDataManager.Instance.myEQPartner[i] == null)
                continue;
            else if (NetDataManager.Instance.partnerInfo.ContainsKey(NetDataManager.Instance.myEQPartner[i].IDX) == false)
            {
                NetDataManager.Instance.processPartnerInfoIDX = NetDataManager.Instance.myEQPartner[i].IDX;
                PacketPartnerInfoReq sendPack = new PacketPartnerInfoReq();
                sendPack.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
                sendPack.PartnerIDX = NetDataManager.Instance.myEQPartner[i].IDX;
                Networker.Instance.mIOCPClient.send(sendPack);
                return;
            }
        }

        // selectQuest must be set by this point; its m_questID becomes the QuestCode.
        int send = selectQuest.m_questID;

        PacketQuestAcceptReq sendPackage = new PacketQuestAcceptReq();

        sendPackage.QuestCode = send;

        if (userSelectChaID != 0)
        {
            sendPackage.LFriendAIdx = userSelectChaID;
        }

        Networker.Instance.mIOCPClient.send(sendPackage);
    }

    void QuestStart()
    {
        // Removes the player preview object before the dungeon loads.
        if (m_playerobject)
            Destroy(m_playerobject);

        int playid = selectQuest.m_questID;


        gamemanager.Instance.currentQuest = selectQuest;
        Networker.Instance.sendinitposition = false;


        // The level table entry for the current level supplies the exp cap, stored in
        // DungeonPlayInfo with the current level and exp.
        UserLevel _level = DataLoader.m_UserLevelList.GetData(NetDataManager.Instance.playCharacter.LV);

        DungeonPlayInfo.m_CharLevel = NetDataManager.Instance.playCharacter.LV;
        DungeonPlayInfo.m_BaseCharExp = NetDataManager.Instance.playCharacter.EXP;
        DungeonPlayInfo.m_MaxCharExp = _level.need;

        BiSingleton<UIMgr>.Instance.CloseAllPopup();

        // prevscene is saved before currentscene is overwritten with the quest's map. The map file
        // is loaded from MapData/ plus the quest's m_file, and StartLoad runs last, after all
        // scene fields are set.
        gamemanager.Instance.prevscene = gamemanager.Instance.currentscene;
        gamemanager.Instance.m_playquestid = playid;

        string MapName = "MapData/" + DataLoader.m_QuestDataList.GetData(playid).m_file;
        BiSingleton<DungeonMap>.Instance.OpenMap(MapName);
        
        gamemanager.Instance.currentscene = DataLoader.m_QuestDataList.GetData(playid).m_map;
        gamemanager.Instance.addscene = "VillageMode";

        loadingscene.StartLoad();
    }


}
