/*
 * Coordinates the game client's network traffic through one persistent Networker. It creates the
 * IOCP socket client and a table that maps packet ids to OnProtocol response handlers, then sends
 * login, keep-alive, position and logout packets. Awake stores the first instance in a static
 * field and keeps it across scene loads. StartIOCPClient must run before GateWayConnect or any
 * send, because every send goes through mIOCPClient. After a gateway login, a coroutine sends a
 * live packet every five seconds, and Update sends the local player's town position every 1.5
 * seconds. Server error codes reach OnErrorDetail, which turns them into localized popups; popups
 * raised while the loading screen is up are hidden and queued until OpenErrPopup shows them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Networker : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake only, so a second Networker component never replaces it; read through
    /// the Instance property.
    /// </summary>
    private static Networker instance;

    public IOCPClient mIOCPClient;
    public ChatClient mChatClient;
    /// <summary>
    /// Created in Start, so it stays null for any code that reads it before this component's first
    /// Start.
    /// </summary>
    public Queue<Net.PacketInventoryItemListAns> m_recevieitem;
    /// <summary>
    /// While this flag or onReConnect is set, processIocp skips the periodic status send.
    /// </summary>
    public bool onReChannelConnect;
    public bool onReConnect;
    public CProtocol msg;
    /// <summary>
    /// Maps each packet's getid() to its handler. StartIOCPClient builds it once, and each id may
    /// appear only once because Dictionary.Add throws on a duplicate key.
    /// </summary>
    public Dictionary<short, OnProtocol.onRecive> functors;
    public double previnterpolationtime;
    /// <summary>
    /// interpolationtime adds up the real-time gaps between processIocp ticks;
    /// previnterpolationtime keeps the value from before the latest tick so the difference gives
    /// deltatime.
    /// </summary>
    public double interpolationtime;
    /// <summary>
    /// The last Time.realtimeSinceStartup read by processIocp; it starts at 0, so the first tick's
    /// gap is the whole time since startup.
    /// </summary>
    private float _interprevtime;
    /// <summary>
    /// The time of the last status send. Start seeds it from Time.time, and processIocp later
    /// stores Time.realtimeSinceStartup in it.
    /// </summary>
    public float _prevtime;
    /// <summary>
    /// The last positive gap between two processIocp ticks; a zero or negative gap leaves the old
    /// value in place.
    /// </summary>
    public float deltatime;
    private bool sendflag;
    public delegate void OnResivePacket(int type);
    public OnResivePacket onResivePacket;
    /// <summary>
    /// Has the same parameters as the two-argument OnErrorDetail, so that method can be assigned to
    /// it.
    /// </summary>
    public delegate void OnErrorPacket(short id, short errorDetail);
    public OnErrorPacket onErrorPacket;

    public Dictionary<int, OtherPlayer> players = new Dictionary<int,OtherPlayer>();
    /// <summary>
    /// Gates processIocp: Awake clears it, and no status packet goes out until other code sets it
    /// to true.
    /// </summary>
    public bool sendinitposition;

    /// <summary>
    /// Default gateway endpoint; GateWayConnect overwrites both fields from BiDefine before every
    /// connect.
    /// </summary>
    public string mGateWayIP = "203.0.113.23";
    public ushort mGateWayPort = 12001;

    /// <summary>
    /// True while the LivePacket coroutine has been started through LivePacketStart; it prevents a
    /// second copy from starting and is cleared by LivePacketStop and by the duplicate-login error.
    /// </summary>
    private bool mThreading = false;
    /// <summary>
    /// SendChannelLogin sets this to true and m_CompleteLoginTimeout to 5 seconds after sending the
    /// gateway login.
    /// </summary>
    public bool m_CheckCompleteLogin = false;
    public float m_CompleteLoginTimeout = 0f;

    /// <summary>
    /// The last errorDetail received by the two-argument OnErrorDetail; the AP and BP popup
    /// callbacks pass it to RaidBossMatch.FailMatch when the player does not confirm.
    /// </summary>
    private int mErrorDetail = 0;
    private static OkPopupUI.OkPopUpClickOn sPopupCallback;
    /// <summary>
    /// Errors held back while the loading screen is active; AddErrPopup fills it and OpenErrPopup
    /// drains it.
    /// </summary>
    List<ErrMsgInfo> mErrMsg = new List<ErrMsgInfo>();

    /// <summary>
    /// A copy of an already opened OK popup's name, text and button callback, so the popup can be
    /// rebuilt later; OpenErrPopup uses only the text and the callback.
    /// </summary>
    public class ErrMsgInfo
    {
        public ErrMsgInfo(string container, string text, OkPopupUI.OkPopUpClickOn connectFunc)
        {
            this.container = container;
            this.text = text;
            this.connectFunc = connectFunc;
        }
        public string container;
        public string text;
        public OkPopupUI.OkPopUpClickOn connectFunc;
    }

    /// <summary>
    /// Error detail codes sent by the server. Each value fits in a short and is cast with (short)
    /// before it is compared with errorDetail. They fall into one band counting up from -1000, one
    /// counting up from -3000, and the separate values -2001, -2000 and -4000.
    /// </summary>
    public enum ErrorType : int
    {
        IS_GE_ERROR = -1,
        IS_GE_REGID_OVERLAP = -1000,
        IS_GE_LOGIN_UNREG = -999,
        IS_GE_LOGIN_PASSERROR = -998,
        IS_GE_LOGIN_VERSION = -997,
        IS_GE_LOGIN_BLOCK = -996,
        IS_GE_IDX_ERROR = -995,
        IS_GE_NICK_FILTER = -944,
        IS_GE_SERVER_TESTING = -988,
        IS_GE_SERVER_JOIN_LIMIT = -987,
        IS_CE_ADDCHARACTER_INPUT = -3000,
        IS_CE_ADDCHARACTER_NAME = -2999,
        IS_CE_ADDCHARACTER_SLOT = -2998,
        IS_CE_INVEN_FULL = -2997,
        IS_CE_STORAGE_FULL = -2996,
        IS_CE_GOLD_LACK = -2995,
        IS_CE_ITEM_IDXERROR = -2994,
        IS_CE_PARTY_EXIST = -2993,
        IS_CE_PARTY_FULL = -2992,
        IS_CE_PARTY_NOTEXIST = -2991,
        IS_CE_CHARACTER_NOTFOUND = -2990,
        IS_CE_ITEM_CNTERROR = -2989,
        IS_CE_MATCH_NOTLEADER = -2988,
        IS_CE_MATCH_MATCHING = -2987,
        IS_CE_CHARACTERSEL_SKILL = -2986,
        IS_CE_CHARACTERSEL_COS = -2985,
        IS_CE_INCHANT_EQ = -2984,
        IS_CE_CRAFT_MATE_LACK = -2983,
        IS_CE_CHARACTER_LV_LACK = -2982,
        IS_CE_ITEM_CLOSESOCKET = -2981,
        IS_CE_CHARACTER_IDXERROR = -2980,
        IS_CE_PROINT_SENT = -2979,
        IS_CE_FRIEND_ALREADY = -2978,
        IS_CE_FRIEND_FULL = -2977,
        IS_CE_BATTLE_MATCH_SQL1 = -2976,
        IS_CE_BATTLE_MATCH_SQL2 = -2975,
        IS_CE_BATTLE_MATCH_CSTAT = -2974,
        IS_CE_BATTLE_MATCH_PSTAT = -2973,
        IS_CE_BATTLE_MATCH_ICODE = -2972,
        IS_CE_QUEST_CODE_ERR = -2971,
        IS_CE_CASH_LACK = -2970,
        IS_CE_AP_LACK = -2969,
        IS_CE_BP_LACK = -2968,
        IS_CE_KP_LACK = -2967,
        IS_CE_MARKET_CODE_ERR = -2966,
        IS_CE_MARKET_COUNT_ERR = -2965,
        IS_CE_CODE_ERROR = -2964,
        IS_CE_GETREF_CHARACTER = -2963,
        IS_CE_LV_LACK = -2962,
        IS_CE_LIMIT_MAX = -2961,
        IS_CE_JOB_ERROR = -2960,
        IS_CE_EQPOS_ERROR = -2959,
        IS_CE_IDX_ERROR = -2958,
        IS_CE_MONCARD_TIME = -2957,
        IS_CE_FIELDDROP_GETITEM = -2956,
        IS_CE_CNT_ERROR = -2955,
        IS_CE_TYPE_ERROR = -2954,
        IS_CE_LEARN_OWNSKILL = -2953,
        IS_CE_RAID_REWARD_IDXERR = -2952,
        IS_CE_RAID_REWARD_NODIE = -2951,
        IS_CE_MONCARD_EQ_OVER = -2950,
        IS_CE_BATTLE_RANKP_ERROR = -2949,
        IS_CE_SOCKOPT_ERROR = -2948,
        IS_CE_FRIEND_GETERROR = -2947,
        IS_CE_PARTNER_GETERROR = -2946,
        IS_CE_PARTNER_FULL = -2945,
        IS_CE_ACC_NICKERROR = -2944,
        IS_CE_TIME_OVER = -2943,
        IS_CE_TUTO_ERROR = -2942,
        IS_CE_FRIEND_INVITEEXIST = -2940,
        IS_CE_BATTLE_NOTFOUND = -2939,
        IS_CE_RPOINT_LACK = -2938,
        IS_CE_INCHANT_MAXLV = -2937,
        IS_CE_RAID_NOT_REGIST = -2936,
        IS_CE_RAID_REG_EXIST = -2935,
        IS_CE_RAID_GET_ITEM = -2934,
        IS_CE_RAID_DIE = -2933,
        IS_CE_FRIEND_REQLIST_NOT_MATCH = -2932,
        IS_CE_LEADER_CIDX = -2931,
        IS_CE_FRIEND_REQLIST_FULL = -2930,
        IS_CE_FRIEND_REQ_NAME_NULL = -2929,
        IS_CE_FRIEND_REQ_ACCEPT_FRFULL = -2928,
        IS_CE_INVALID_PARAMETER = -2927,
        IS_CE_RAID_PEOPLE_LACK = -2926,
        IS_CE_EQUIP_PETLEV_LACK = -2903,
        IS_CE_ENTERCHANNEL_REJECT = -2001,
        IS_CE_JOINUSER_SAME = -2000,
        IS_CE_ERROR_BLOCK = -4000,
    }

    /// <summary>
    /// Replays the queued errors. If the current popup is SaleEventUI it is closed first. Each
    /// queued message then opens as a new OK popup with its stored callback, in the order it was
    /// queued. With an empty queue only the SaleEventUI check runs.
    /// </summary>
    public void OpenErrPopup()
    {
        // currentPopup is null when no popup is open, so it is checked before its name is read.
        if(BiSingleton<UIMgr>.Instance.currentPopup != null)
        {
            if (BiSingleton<UIMgr>.Instance.currentPopup.name == "SaleEventUI")
            {
                BiSingleton<UIMgr>.Instance.ClosePopUp(BiSingleton<UIMgr>.Instance.currentPopup);
            }            
        }

        for (int i = 0; i < mErrMsg.Count; i++)
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(mErrMsg[i].text, mErrMsg[i].connectFunc);
        }
        
        // Clearing after the loop means each queued message is shown exactly once.
        mErrMsg.Clear();
    }

    /// <summary>
    /// Acts only while the loading UI exists and is active in the hierarchy; in any other case the
    /// popup stays on screen as opened and nothing is queued.
    /// </summary>
    public void AddErrPopup(OkPopupUI container)
    {
        if(BiSingleton<UIMgr>.Instance.uiLoading == null || BiSingleton<UIMgr>.Instance.uiLoading.gameObject.activeInHierarchy == false) { return; }

        // Copies what OpenErrPopup needs to rebuild the popup, because the popup object itself is
        // hidden next.
        ErrMsgInfo info = new ErrMsgInfo(container.name, container.text, container.okPopUpClickOn);
        mErrMsg.Add(info);
        // From here on the message exists only in mErrMsg until OpenErrPopup opens a new popup
        // from it.
        container.gameObject.SetActive(false);
    }

    /// <summary>
    /// Null until the first Networker's Awake has run; every other method here that sends goes
    /// through Instance.mIOCPClient.
    /// </summary>
    public static Networker Instance
    {
        get
        {
            return instance;
        }
    }

    public bool isThreading
    {
        get { return mThreading; }
    }

    /// <summary>
    /// The first Networker to wake becomes the instance. Later ones keep running as ordinary
    /// components but are never stored and are not destroyed.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {            
            // Position sending stays off until other code turns it on, even if the instance is
            // replaced after a scene reload.
            sendinitposition = false;
            instance = this;
            // Keeps this GameObject, and with it the registered handlers and the coroutine, alive
            // across scene loads.
            DontDestroyOnLoad(this.gameObject);
        }
    }

    /// <summary>
    /// On quit, sends the collection data and a world logout, then closes the socket. Both sends
    /// come before closeSocket so that they are queued on an open connection. Nothing is sent if
    /// there is no instance or the socket client was never created.
    /// </summary>
    void OnApplicationQuit()
    {
        if (Instance == null || Instance.mIOCPClient == null)
        {
            return;
        }
        
        // The collection buffer comes from CollectionManager.Load and goes out unchanged as the
        // request's Collectbuffer, with Type set to 1.
        byte[] buff = BiSingleton<CollectionManager>.Instance.Load();

        Net.PacketCollectSetReq collectData = new Net.PacketCollectSetReq();
        collectData.Type = 1;
        collectData.Collectbuffer = buff;

        Instance.mIOCPClient.send(collectData, true);


        Net.PacketWorldLogoutReq packet = new Net.PacketWorldLogoutReq();
        Instance.mIOCPClient.send(packet, true);

        mIOCPClient.closeSocket();
    }

    public void Start()
    {
        // Creates the item queue and seeds the timer used by the 1.5-second status throttle in
        // processIocp.
        m_recevieitem = new Queue<Net.PacketInventoryItemListAns>();
        sendflag = true;
        _prevtime = Time.time;
    }

    /// <summary>
    /// Runs each frame from Update while in town. It first requires sendinitposition, a village
    /// scene and a local player. It then updates the interpolation clock, and at most every 1.5
    /// real seconds sends the player's position, facing and action.
    /// </summary>
    void processIocp()
    {
        if (Instance.sendinitposition == false)
        {
            return;
        }

        if (gamemanager.Instance.IsVillage() == false || gamemanager.Instance.localplayer == null)
        {
            return;
        }

        // Saves the old total before adding the new gap; this lets deltatime be taken as the
        // difference. Example: a previous tick at 10.00 s and now at 10.02 s gives
        // interpolationtime plus 0.02 and deltatime 0.02.
        previnterpolationtime = interpolationtime;

        float now = Time.realtimeSinceStartup;
        interpolationtime += (now - _interprevtime);
        _interprevtime = now;

        // Only a positive gap updates deltatime, so a tick where the real-time clock has not moved
        // keeps the previous delta.
        if (0 < (float)(interpolationtime - previnterpolationtime))
            deltatime = (float)(interpolationtime - previnterpolationtime);

        // Throttles the status send to one every 1.5 real seconds, measured against _prevtime.
        if (Time.realtimeSinceStartup - _prevtime >= 1.5f)
        {
            // Returns before _prevtime is reset, so the first tick after both reconnect flags
            // clear sends at once.
            if (Instance.onReConnect || Instance.onReChannelConnect)
            {
                return;
            }

            Net.PacketTownGetStatusReq tempMsg = new Net.PacketTownGetStatusReq();
            // Position is sent in hundredths of a unit and the cast truncates. For example, x =
            // 12.345 becomes 1234 and x = -0.019 becomes -1. Coordinates beyond about ±327.67
            // units do not fit in a short.
            tempMsg.x = (short)(gamemanager.Instance.localplayer.transform.position.x * 100);
            tempMsg.z = (short)(gamemanager.Instance.localplayer.transform.position.z * 100);
            // Only the yaw is sent, as Unity's euler angle in degrees from 0 up to 360.
            tempMsg.angles = gamemanager.Instance.localplayer.transform.rotation.eulerAngles.y;
            // Reads the action from the Player component on every send; this fails if the local
            // player has no Player component.
            tempMsg.action = (byte)gamemanager.Instance.localplayer.GetComponent<Player>().m_action;
            Instance.mIOCPClient.send(tempMsg, false);

            // Reset only after a send, so the 1.5-second interval counts from the last packet
            // actually sent.
            _prevtime = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// Sends the gateway login built from the account id and password stored in NetDataManager. It
    /// then arms the 5-second login check, starts the keep-alive coroutine and marks the gateway as
    /// the current server. Calling it twice does not start a second coroutine, because
    /// LivePacketStart returns early.
    /// </summary>
    public void SendChannelLogin(int loginType)
    {
        Net.PacketLoginReq reqmsg = new Net.PacketLoginReq();
        reqmsg.Name = NetDataManager.Instance.AccountID;
        reqmsg.Pass = NetDataManager.Instance.userPass;
        reqmsg.Version = "2.0.4";
        // The cast keeps only the low 8 bits, so loginType must be between 0 and 255 to arrive
        // unchanged.
        reqmsg.type = (byte)loginType;
        // Each call generates a new UUID for the request.
        reqmsg.BicoreCode = SystemPlugin.CreateUUID();
        reqmsg.Plaform = BiDefine.GetPlaformID();

        //수시 계절 변경.
        if (gamemanager.Instance.isChangeSeason)
        {
            // A season chosen in the game manager is sent only when isChangeSeason is set;
            // otherwise 0 is sent.
            reqmsg.SeasonNum = (byte)gamemanager.Instance.selectSeason;
        }
        else
        {
            reqmsg.SeasonNum = 0;
        }


        Instance.mIOCPClient.send(reqmsg);

        // 최초 로그인 후 5초 안에 완료 되었는지 체크.
        m_CheckCompleteLogin = true;
        m_CompleteLoginTimeout = 5f;

        // The coroutine's first check happens five seconds later, so it already sees
        // m_ConnectServer set to GateWay by the next line and sends the gateway live packet.
        LivePacketStart();
        NetDataManager.Instance.m_ConnectServer = SERVER.GateWay;
    }

    /// <summary>
    /// Sends the world login. In battle mode the reconnected flag goes into BattleReConnect; in any
    /// other mode it goes into BReConnect. A stored "BattleStart" entry can override
    /// BattleReConnect to 2 and trigger a web request. The current server becomes Game afterwards,
    /// which switches LivePacket to the event-check packet.
    /// </summary>
    public void SendWorldLogin(bool reconnected)
    {
        string userId = EncryptedPlayerPrefs.GetString("UserID");

        Net.PacketWorldLoginReq reqmsg = new Net.PacketWorldLoginReq();
        reqmsg.AccountIDX = NetDataManager.Instance.GateWayIDX;
        reqmsg.Version = "2.0.4";
        if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE)
        {
            // The two reconnect fields are exclusive: the one not used for this mode is forced to
            // 0.
            reqmsg.BattleReConnect = reconnected == true ? (byte)1 : (byte)0;
            reqmsg.BReConnect = 0;
        }
        else
        {
            reqmsg.BReConnect = reconnected == true ? (byte)1 : (byte)0;
            reqmsg.BattleReConnect = 0;

            // 배틀시작
            if (BiUtil.HasKey("BattleStart"))
            {
                // The stored value is read as "enemy,level". Each part is parsed separately and
                // falls back to 1 on failure. For example, "7,3" gives 7 and 3, "7" gives 7 and 1
                // because index 1 is out of range, and "x,3" gives 1 and 3.
                string arena = BiUtil.GetString("BattleStart");
                string[] strArence = arena.Split(',');

                int enemycidx = 1;
                try
                {
                    enemycidx = int.Parse(strArence[0]);
                }
                catch (System.Exception)
                {
                    enemycidx = 1;
                }

                int lvIdx = 1;
                try
                {
                    lvIdx = int.Parse(strArence[1]);
                }
                catch (System.Exception)
                {
                    lvIdx = 1;
                }

                // The entry is deleted as soon as it is read, so the battle start is reported only
                // on this login.
                BiUtil.DeleteKey("BattleStart");

                // The value 2 set here replaces the 0 assigned above for the non-battle branch.
                reqmsg.BattleReConnect = 2;

                string gidx = "gidx=" + NetDataManager.Instance.GateWayIDX.ToString();
                string gname = "gname=" + NetDataManager.Instance.userName;
                string lv = "lv=" + lvIdx.ToString();
                string j = "j=" + enemycidx;
                string j1 = "j1=";
                // Builds "j1=0,0,0,0": four codes, every one 0, separated by commas, with no comma
                // before the first.
                for (int i = 0; i < 4; i++)
                {
                    int chsCode = 0;

                    if (i == 0)
                    {
                        j1 += chsCode;
                        continue;
                    }

                    j1 += "," + chsCode;
                }
                string r = "r=0";
                string wp = "wp=0";
                string s = "s=" + NetDataManager.Instance.currentSeason.ToString();
                string lang = "lang=" + ((int)PackageBuildMgr.sLocalizationLanguage).ToString();
                // Joins the fields as key=value pairs separated by "&", in this order: gidx,
                // gname, r, lv, j, j1, wp, s, lang. For example:
                // gidx=42&gname=Name&r=0&lv=3&j=7&j1=0,0,0,0&wp=0&s=2&lang=1.
                string param = gidx + "&" + gname + "&" + r + "&" + lv + "&" + j + "&" + j1 + "&" + wp + "&" + s + "&" + lang;

                // 웹 송부
                string url = "http://pvp.example/bs_test/pvp/pvpdata.asp";
                WebViewControler.Try_HttpWebRequest(BiUtil.GetWebURL(url, false), param);
            }
        }

        UnityEngine.Debug.Log("SendWorldLogin");

        reqmsg.BicoreCode = SystemPlugin.CreateUUID();
        reqmsg.Plaform = BiDefine.GetPlaformID();
        reqmsg.UserID = userId;
        reqmsg.Country = "Kor";
        Instance.mIOCPClient.send(reqmsg);

        // Set after the send; from now on LivePacket sends PacketEventCheckReq instead of
        // PacketGPTLiveReq.
        NetDataManager.Instance.m_ConnectServer = SERVER.Game;
    }

    /// <summary>
    /// Drives processIocp. Nothing runs until gamemanager exists, and position sending needs a
    /// non-empty current scene that IsTown accepts.
    /// </summary>
    public void Update()
    {
        if(gamemanager.Instance == null)
        {
            return;
        }
        if (!string.IsNullOrEmpty(gamemanager.Instance.currentscene) && gamemanager.Instance.IsTown())
        {
            processIocp();
        }
    }

    /// <summary>
    /// Runs only while mIOCPClient is null. It builds the handler table and creates a persistent
    /// GameObject carrying the IOCPClient component. Later calls keep both the table and the
    /// client, and the method returns true in every case.
    /// </summary>
    public bool StartIOCPClient()
    {
        if (mIOCPClient == null)
        {
            // Each entry keys a handler by the packet type's getid(). Adding an id that is already
            // present throws, which would stop the client from being created.
            functors = new Dictionary<short, OnProtocol.onRecive>();
            functors.Add(Net.PacketLoginAns.getid(), OnProtocol.ResponseGateWayLogin);
            functors.Add(Net.PacketWorldListAns.getid(), OnProtocol.ResponseWorldList);
            functors.Add(Net.PacketWorldLoginAns.getid(), OnProtocol.ResponseWorldLogin);
            functors.Add(Net.PacketWorldLogoutReq.getid(), OnProtocol.ResponseWorldLogOut);
            functors.Add(Net.PacketChannelListAns.getid(), OnProtocol.ResponseChannelList);

            functors.Add(Net.PacketSetNickAns.getid(), OnProtocol.ResponseSetNick);
            functors.Add(Net.PakcetAchieveCompleteAns.getid(), OnProtocol.ResponseAchieveComplete);
            functors.Add(Net.PacketAchieveRewardListAns.getid(), OnProtocol.ResponseAchieveRewardList);

            functors.Add(Net.PacketCharacterListAns.getid(), OnProtocol.ResponseCharacterList);
            functors.Add(Net.PacketCharacterAddAns.getid(), OnProtocol.ResponseCharacterAdd);
            functors.Add(Net.PacketCharacterRemoveAns.getid(), OnProtocol.ResponseCharacterRemove);
            functors.Add(Net.PacketCharacterSelectAns.getid(), OnProtocol.ResponseCharacterSelect);

            functors.Add(Net.PacketCharacterStatusAns.getid(), OnProtocol.ResponseCharacterStatus);
            functors.Add(Net.PacketItemStatusAns.getid(), OnProtocol.ResponseItemStatus);
            functors.Add(Net.PacketAccountOpenSlotReq.getid(), OnProtocol.ResponseAccountOpenSlot);

            functors.Add(Net.PacketChargeStaminaAns.getid(), OnProtocol.ResponseChargeStamina);

            functors.Add(Net.PacketPartnerEQListAns.getid(), OnProtocol.ResponsePartnerItemList);
            functors.Add(Net.PacketPartnerItemEQAns.getid(), OnProtocol.ResponsePartnerItemEquip);

            functors.Add(Net.PacketInventoryItemListAns.getid(), OnProtocol.ResponseInventoryItemList);
             
            functors.Add(Net.PacketItemGachaAns.getid(), OnProtocol.ResponseGacha);
            functors.Add(Net.PacketQuestListAns.getid(), OnProtocol.onQuestList);
            functors.Add(Net.PacketQuestAcceptAns.getid(), OnProtocol.onQuestAcceptAns);
            
            functors.Add(Net.PacketItemMoveAns.getid(), OnProtocol.onItemMove);
            functors.Add(Net.PacketItemInChantAns.getid(), OnProtocol.onItemInchant);
            functors.Add(Net.PacketInSocketAns.getid(), OnProtocol.onItemInSocket);
            functors.Add(Net.PacketCraftAns.getid(), OnProtocol.onItemCraft);
            functors.Add(Net.PacketRewardAns.getid(), OnProtocol.onReward);
            functors.Add(Net.PacketSkillBuyListAns.getid(), OnProtocol.onSkillBuyList);
            functors.Add(Net.PacketSkillOwnListAns.getid(), OnProtocol.onSkillOwnList);
            functors.Add(Net.PacketSkillLearnAns.getid(), OnProtocol.onSkillLearn);

  
            functors.Add(Net.PacketPartnerGetListAns.getid(), OnProtocol.onPartnerGetList);
            functors.Add(Net.PacketPartnerEquipAns.getid(), OnProtocol.onPartnerEquip);

            functors.Add(Net.PacketPartnerDelAns.getid(), OnProtocol.onPartnerDel);
            functors.Add(Net.PacketPartnerInfoAns.getid(), OnProtocol.onPartnerInfo);

            functors.Add(Net.PacketTownInitAns.getid(), OnProtocol.onTownInit);
            functors.Add(Net.PacketTownGetStatusAns.getid(), OnProtocol.onTownStatus);

            functors.Add(Net.PacketItemGradeDelAns.getid(), OnProtocol.ResponseItemGradeDEL);

            functors.Add(Net.PacketMarketListAns.getid(), OnProtocol.ResponseMarketList);
            functors.Add(Net.PacketMarketBuyItemAns.getid(), OnProtocol.ResponseMarketBuyItem);
            functors.Add(Net.PacketInventoryItemRemoveAns.getid(), OnProtocol.ResponseMarketSaleItem);

            functors.Add(Net.PacketJipsyMarketListAns.getid(), OnProtocol.ResponseJipsyMarketList);
            functors.Add(Net.PacketJipsyMarketRefreshAns.getid(), OnProtocol.ResponseJipsyMarketRefresh);
            functors.Add(Net.PacketJipsyMarketBuyItemAns.getid(), OnProtocol.ResponseJipsyMarketBuyItem);

            functors.Add(Net.PacketExtendInvenAns.getid(), OnProtocol.ResponseExtendInven);

            functors.Add(Net.PacketTutorialGetStepAns.getid(), OnProtocol.ResponseTutorialGetStep);
            functors.Add(Net.PacketTutorialClearAns.getid(), OnProtocol.ResponseTutorialClearAns);
            functors.Add(Net.PacketFriendListAns.getid(), OnProtocol.ResponseFriendList);
            functors.Add(Net.PacketOtherUserListAns.getid(), OnProtocol.ResponseOtherUserList);

            functors.Add(Net.PacketMassangerDelAns.getid(), OnProtocol.ResponseFriendDel);
            functors.Add(Net.PacketFreindsREQAns.getid(), OnProtocol.ResponseFriendREQ);
            functors.Add(Net.PacketFreindsREQAcceptAns.getid(), OnProtocol.ResponseFriendREQAccept);
            functors.Add(Net.PacketFreindsREQListAns.getid(), OnProtocol.ResponseFriendREQList);
            
            functors.Add(Net.PacketSendStaminaAns.getid(), OnProtocol.ResponseStamina);
            functors.Add(Net.PacketSendInviteAns.getid(), OnProtocol.ResponseSendInvite);

            functors.Add(Net.PacketMailListAns.getid(), OnProtocol.ResponseMailList);
            functors.Add(Net.PacketReadMailAns.getid(), OnProtocol.ResponseReadMail);

            functors.Add(Net.PacketBattleGetMatchAns.getid(), OnProtocol.ResponseBattleData);
            functors.Add(Net.PacketQuestGetPeerListAns.getid(), OnProtocol.ResponseQuestGetPeerList);

            functors.Add(Net.PacketCharacterGetCosAns.getid(), OnProtocol.ResponseCharacterGetCos);
            functors.Add(Net.PacketItemRankUpAns.getid(), OnProtocol.ResponseItemRankUp);

            functors.Add(Net.PacketWorldBossGetListAns.getid(), OnProtocol.OnWorldBossListAns);

            functors.Add(Net.PacketMoncardGetListAns.getid(), OnProtocol.ResponseMoncardGetList);
            functors.Add(Net.PacketMoncardEQListAns.getid(), OnProtocol.ResponseMoncardEQList);
            functors.Add(Net.PacketMoncardEQUIPtAns.getid(), OnProtocol.ResponseMoncardEQUIP);
            functors.Add(Net.PacketMoncardGetRewardAns.getid(), OnProtocol.ResponseMoncardGetReward);
            functors.Add(Net.PacketRegidAns.getid(), OnProtocol.ResponseRegid);
            functors.Add(Net.PacketRaidBossBossListAns.getid(), OnProtocol.onRaidBossList);
            functors.Add(Net.PacketAccounGetBINAns.getid(), OnProtocol.onAccountGetBin);

            functors.Add(Net.PacketRaidBossSetmatchFriendsAns.getid(), OnProtocol.onRaidBossSetFriendMatch);
            functors.Add(Net.PacketRaidBossMatchInfoFriendsAns.getid(), OnProtocol.onRaidBossGetFriendMatch);
            functors.Add(Net.PacketRaidBossMatchInfoAns.getid(), OnProtocol.onRaidBossMatch);
            functors.Add(Net.PacketRaidBossGetDamageAns.getid(), OnProtocol.onRaidBossGetDamage);
            functors.Add(Net.PacketRaidBossGetRewardAns.getid(), OnProtocol.onRaidBossGetReward);
            functors.Add(Net.PacketRaidBossCashRewardAns.getid(), OnProtocol.onRaidBossCashReward);

            functors.Add(Net.PacketBattleGetResultAns.getid(), OnProtocol.onBattleResult);
            functors.Add(Net.PacketPaymentAns.getid(), OnProtocol.onPacketPaymentAns);
            functors.Add(Net.PacketPaymentRecvAns.getid(), OnProtocol.onPacketPaymentRecvAns);

            functors.Add(Net.PacketGPTLiveAns.getid(), OnProtocol.onGPTLive);
            functors.Add(Net.PacketAccountRevivalAns.getid(), OnProtocol.onAccountRevival);

            functors.Add(Net.PacketRecommendAddAns.getid(), OnProtocol.onRecommentAdd);
            functors.Add(Net.PacketRecommendListAns.getid(), OnProtocol.onRecommentList);
            functors.Add(Net.PacketRecommendRewardAns.getid(), OnProtocol.onRecommentRewardAns);
            functors.Add(Net.PacketBattleInfoAns.getid(), OnProtocol.onBattleInfoAns);

            functors.Add(Net.PacketCH_UserInfoAns.getid(), OnProtocol.ResponseCH_UserInfoAns);
            functors.Add(Net.PacketCH_UserPetInfoAns.getid(), OnProtocol.ResponseCH_PetInfoAns);
            functors.Add(Net.PacketCH_UserBattleAns.getid(), OnProtocol.ResponseCh_UserBattle);

            functors.Add(Net.PacketCommnetRewardAns.getid(), OnProtocol.ResponseCommentReward);
            functors.Add(Net.PacketMoncardSetMatchAns.getid(), OnProtocol.PacketMoncardSetMatchAns);
            functors.Add(Net.PacketRaidBossExitAns.getid(), OnProtocol.PacketPacketRaidBossExitAns);
            functors.Add(Net.PacketCashEventAns.getid(), OnProtocol.onPacketCashEventAns);

            functors.Add(Net.PacketWorldBossStartAns.getid(), OnProtocol.onPacketWordBossStart);
            functors.Add(Net.PacketWorldBossResultAns.getid(), OnProtocol.onPacketWordBossResult);
            functors.Add(Net.PacketWorldBossGetRewardAns.getid(), OnProtocol.onPacketWorldBossGetRewardAns);
            functors.Add(Net.PacketDailyCubicRewardAns.getid(), OnProtocol.onPacketDailyReward);

            functors.Add(Net.PacketCollectGetAns.getid(), OnProtocol.ResponseCollectGet);
            functors.Add(Net.PacketEventCheckAns.getid(), OnProtocol.ResponseLive);

            functors.Add(Net.PacketFriendSendApForKakaoAns.getid(), OnProtocol.onPacketFriendSendApForKakaoAns);
            functors.Add(Net.PacketFriendsReqForKakaoAns.getid(), OnProtocol.onPacketFriendsReqForKakaoAns);
            functors.Add(Net.PacketKakaoFriendInviteRewardAns.getid(), OnProtocol.onPacketKakaoFriendInviteRewardAns);
            functors.Add(Net.PacketKakaoFriendInviteCntAns.getid(), OnProtocol.onPacketKakaoFriendInviteCntAns);

            functors.Add(Net.PacketKakaoRemoveAccountReq.getid(), OnProtocol.onPacketKakaoRemoveAccountAns);
            functors.Add(Net.PacketBattleGetRewardReq.getid(), OnProtocol.onPacketBattleGetRewardReq);
            functors.Add(Net.PackeOneDayUserDataReq.getid(), OnProtocol.onPackeOneDayUserDataAns);
            functors.Add(Net.PacketItemOverInchantAns.getid(), OnProtocol.onItemOverInchant);
            functors.Add(Net.PacketItemOverRankUpAns.getid(), OnProtocol.ResponseItemOverRankUp);


            functors.Add(Net.PackeQuestAutoClearAns.getid(), OnProtocol.onQuestAutoClearAns);


            functors.Add(Net.PacketGetSeasonListReq.getid(), OnProtocol.onGetSeasonListAns);

            functors.Add(Net.PacketPrisonRefreshAns.getid(), OnProtocol.onPrisonRefreshAns);

            functors.Add(Net.PacketPrisonGetListAns.getid(), OnProtocol.onPrisonGetListAns);
            functors.Add(Net.PacketPrisonPartnerGetListAns.getid(), OnProtocol.onPrisonPartnerGetListAns);
            functors.Add(Net.PacketPrisonPlayerInfoAns.getid(), OnProtocol.onPrisonPlayerInfoAns);
            functors.Add(Net.PacketPrisonResultAns.getid(), OnProtocol.onPrisonResultAns);


            functors.Add(Net.PacketItemUseAns.getid(), OnProtocol.onPacketItemUse);
            functors.Add(Net.PackeEliteQuestRefillAns.getid(), OnProtocol.onPackeEliteQuestRefillAns);
            functors.Add(Net.PackeChargeCostListAns.getid(), OnProtocol.onPackeChargeCostListAns);
            functors.Add(Net.PacketPartnerSkillLvUpAns.getid(), OnProtocol.PacketPartnerSkillLvUpAns);
            functors.Add(Net.PacketGiveMeCubicAns.getid(), OnProtocol.PacketGiveMeCubicAns);
            functors.Add(Net.PacketAccountGuestChangeReq.getid(), OnProtocol.PacketAccountGuestChangeAns);

            functors.Add(Net.PacketDaliyQuestListReq.getid(), OnProtocol.PacketDaliyQuestListAns);
            functors.Add(Net.PacketDaliyQuestAcceptReq.getid(), OnProtocol.PacketDaliyQuestAcceptAns);
            functors.Add(Net.PacketDaliyQuestRewardReq.getid(), OnProtocol.PacketDaliyQuestRewardAns);

            // The socket client gets its own GameObject marked DontDestroyOnLoad, so the
            // connection survives scene loads together with this component.
            GameObject iocpclient = new GameObject();
            iocpclient.name = "IOCPClient";
            DontDestroyOnLoad(iocpclient);
            iocpclient.AddComponent<IOCPClient>();

            mIOCPClient = iocpclient.GetComponent<IOCPClient>();
        }
        return true;
    }

    public void GotoErrorState(string text)
    {
    }

    public void GotoIOCPState()
    {
    }

    /// <summary>
    /// Always takes the endpoint from BiDefine, so the field defaults are never used to connect. It
    /// passes this Networker to Connect and returns Connect's result. StartIOCPClient must have run
    /// first, or mIOCPClient is null.
    /// </summary>
    public bool GateWayConnect()
    {
        mGateWayIP = BiDefine.IP;
        mGateWayPort = BiDefine.PORT;

        return mIOCPClient.Connect(mGateWayIP, mGateWayPort, this);
    }


    /// <summary>
    /// Starts the keep-alive coroutine at most once while mThreading is true.
    /// </summary>
    public void LivePacketStart()
    {
        if (mThreading == true)
        {
            return;
        }

        mThreading = true;

        // Started by name so that LivePacketStop can stop it with the string overload of
        // StopCoroutine, which stops only coroutines started by name.
        StartCoroutine("LivePacket");

    }

    /// <summary>
    /// Clears the guard and stops the coroutine, so a later LivePacketStart can start a fresh one.
    /// </summary>
    public  void LivePacketStop()
    {
        mThreading = false;
        StopCoroutine("LivePacket");
    }

    /// <summary>
    /// Every frame adds RealTime.deltaTime to a timer. Once it reaches 5 seconds the timer resets,
    /// and a live packet is sent if the client exists and m_bCompleteReConect is true. The packet
    /// is PacketGPTLiveReq while the current server is GateWay and PacketEventCheckReq otherwise.
    /// </summary>
    public IEnumerator LivePacket()
    {
        float time = 0f;
        while (true)
        {
            yield return null;
            time += RealTime.deltaTime;
            if (time < 5.0f)
            {
                continue;
            }
            // The timer resets before the checks below, so a skipped send waits a full 5 seconds
            // before the next try.
            time = 0f;

            if (mIOCPClient == null)
            {
                continue;
            }

            if (mIOCPClient.m_bCompleteReConect == false)
            {
                continue;
            }


            if (NetDataManager.Instance.m_ConnectServer == SERVER.GateWay)
            {
                Net.PacketGPTLiveReq reqmsg = new Net.PacketGPTLiveReq();
                Instance.mIOCPClient.send(reqmsg, false);
            }
            else
            {
                Net.PacketEventCheckReq reqmsg = new Net.PacketEventCheckReq();
                Instance.mIOCPClient.send(reqmsg, false);
            }
        }        
    }

    /// <summary>
    /// Callback for the error -2909 popup: OK asks for the market list again using the shop type
    /// stored in NetDataManager, and any other button does nothing.
    /// </summary>
    void OkPopUpMarketList(OkPopupUI.Button state)
    {
        if (state == OkPopupUI.Button.OK)
        {
            Net.PacketJipsyMarketListReq jipsyRefreshMsg = new Net.PacketJipsyMarketListReq();
            jipsyRefreshMsg.Type = (byte)NetDataManager.Instance.jipsyRefreshShopType;
            Instance.mIOCPClient.send(jipsyRefreshMsg, false);
        }
    }

    /// <summary>
    /// Callback for the AP purchase offer. On OK it prices the next purchase from the charge table.
    /// If cash is short, a localized notice opens and no request is sent; otherwise charge type 1
    /// is recorded and requested. Any other button makes an open QuestInviteUI fail its match with
    /// the last error detail.
    /// </summary>
    void OkPopUpAP(OkPopupUI.Button state)
    {
        if (state == OkPopupUI.Button.OK)
        {
            int nowBuyAp = NetDataManager.Instance.m_PackeOneDayUserData.APCnt;
            // The row is the number of purchases already made today plus one. For example, an
            // APCnt of 2 reads the cost for the third purchase.
            int consume = ChargeCostTable.GetChargeCost(E_CHARGE_COST_TYPE.Ap, nowBuyAp + 1).Consume;

            if (NetDataManager.Instance.userData.Cash < consume)
            {
                BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100062), null);
                return;
            }

            // Stores the same charge type that is sent in the request below.
            NetDataManager.Instance.ChargeType = 1;

            Net.PacketChargeStaminaReq chargeMsg = new Net.PacketChargeStaminaReq();
            chargeMsg.ChargeType = 1;
            Instance.mIOCPClient.send(chargeMsg, false);
        }
		else
		{
			// GameObject.Find returns only an active object with this name; when none exists,
			// nothing happens.
			GameObject uip = GameObject.Find("QuestInviteUI");
			if (uip != null)
			{
				RaidBossMatch rdb = uip.GetComponent<RaidBossMatch>();
				rdb.FailMatch ( mErrorDetail);
			}
		}
    }

    /// <summary>
    /// Same flow as OkPopUpAP, but for BP: it uses BPCnt, the Bp cost table and charge type 2.
    /// </summary>
    void OkPopUpBP(OkPopupUI.Button state)
    {
        if (state == OkPopupUI.Button.OK)
        {
            int nowBuyBp = NetDataManager.Instance.m_PackeOneDayUserData.BPCnt;
            int consume = ChargeCostTable.GetChargeCost(E_CHARGE_COST_TYPE.Bp, nowBuyBp + 1).Consume;
            if (NetDataManager.Instance.userData.Cash < consume)
            {
                BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100062), null);
                return;
            }

            NetDataManager.Instance.ChargeType = 2;

            Net.PacketChargeStaminaReq chargeMsg = new Net.PacketChargeStaminaReq();
            chargeMsg.ChargeType = 2;
            Instance.mIOCPClient.send(chargeMsg, false);
        }
		else
		{
			GameObject uip = GameObject.Find("QuestInviteUI");
			if (uip != null)
			{
				RaidBossMatch rdb = uip.GetComponent<RaidBossMatch>();
				rdb.FailMatch ( mErrorDetail);
			}
		}
    }

    /// <summary>
    /// OK ends the dungeon game state, Cancle opens EquipUI as a popup inside a popup, and any
    /// other button does nothing.
    /// </summary>
    void PopUpEquipCheck(OkPopupUI.Button state)
    {
        if (state == OkPopupUI.Button.OK)
        {
            DungeonManager.SetGameState(E_GAME_STATE.End);
        }
        else if (state == OkPopupUI.Button.Cancle)
        {
            GamePopupUI popup = BiSingleton<UIMgr>.Instance.OpenPopupPopup("EquipUI") as GamePopupUI;
            popup.SetPopupPopup(true);
        }
    }

    /// <summary>
    /// Same button handling as PopUpEquipCheck, but Cancle opens ConsumableShopUI.
    /// </summary>
    void PopUpConsumableCheck(OkPopupUI.Button state)
    {
        if (state == OkPopupUI.Button.OK)
        {
            DungeonManager.SetGameState(E_GAME_STATE.End);
        }
        else if (state == OkPopupUI.Button.Cancle)
        {
            GamePopupUI popup = BiSingleton<UIMgr>.Instance.OpenPopupPopup("ConsumableShopUI") as GamePopupUI;
            popup.SetPopupPopup(true);
        }
    }

    /// <summary>
    /// Same button handling as PopUpEquipCheck, but Cancle opens PartnerShopUI.
    /// </summary>
    void PopUpPartnerCheck(OkPopupUI.Button state)
    {
        if (state == OkPopupUI.Button.OK)
        {
            DungeonManager.SetGameState(E_GAME_STATE.End);
        }
        else if (state == OkPopupUI.Button.Cancle)
        {
            GamePopupUI popup = BiSingleton<UIMgr>.Instance.OpenPopupPopup("PartnerShopUI") as GamePopupUI;
            popup.SetPopupPopup(true);
        }
    }

    /// <summary>
    /// Shows the given text in a plain OK popup; id and errorDetail are ignored, and no queuing
    /// happens for the loading screen.
    /// </summary>
    public void OnErrorDetail(short id, short errorDetail, string text)
    {
        BiSingleton<UIMgr>.Instance.OpenOKPopup(text, null);
    }

    /// <summary>
    /// Turns a server error into a popup. The id is a negated packet id, since it is compared as
    /// -id against getid(). The checks run in a fixed order, and each earlier match returns before
    /// the switch. Special codes get their own popups or are dropped. All other codes choose a
    /// localized text in the switch, fall back to the raw code, and go through AddErrPopup.
    /// </summary>
    public void OnErrorDetail(short id, short errorDetail)
    {
        UnityEngine.Debug.Log("id   =   " + -id + "   errorDetail   =  " + errorDetail);
        // Stored before any early return, so the AP and BP cancel paths always see the detail of
        // the latest error.
        mErrorDetail = errorDetail;

        if (-id == Net.PackeQuestAutoClearAns.getid())
        {
            return;
        }

        if(-id == Net.PacketAccountGuestChangeAns.getid())
        {
            return;
        }

        // For this id the quest list is cleared, except when the detail is -2969, which equals
        // IS_CE_AP_LACK.
        if (id == -3020 && errorDetail != -2969)
        {
            NetDataManager.Instance.questList.Clear();
        }

        // A version error gets a popup whose callback runs on any button, so the player cannot
        // dismiss it and stay in the game.
        if (errorDetail == (short)ErrorType.IS_GE_LOGIN_VERSION)
        {
            // The popup's button sends the player to the market on the Cyronex publish type and
            // quits the app on every other type.
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100003), delegate(OkPopupUI.Button button)
            {
                if (DqGlobal.ePublishType == E_PUBLISH_TYPE.Cyronex)
                {
                    BiUtil.LinkMarket();
                }
                else
                {
                    Application.Quit();
                }
            });
            return;
        }

        // PopupResultGoCafe opens a web page only when the OK button is pressed.
        if (errorDetail == (short)ErrorType.IS_GE_SERVER_TESTING)
        {
            BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100063), PopupResultGoCafe);
            return;
        }

        if (errorDetail == (short)ErrorType.IS_GE_SERVER_JOIN_LIMIT)
        {
            BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100064), null);
            return;
        }

        // Outside a dungeon this offers to buy AP. The text is formatted with the next purchase's
        // cost and today's count; for example, an APCnt of 2 shows the row-3 cost and 2. Inside a
        // dungeon no popup opens, but the method still returns.
        if (errorDetail == (short)ErrorType.IS_CE_AP_LACK)
        {
            if (gamemanager.Instance.m_bInDungeon == false)
            {
                // 팝업띄워서  처리하는걸로 
                int nowBuyAp = NetDataManager.Instance.m_PackeOneDayUserData.APCnt;
                int consume = ChargeCostTable.GetChargeCost(E_CHARGE_COST_TYPE.Ap, nowBuyAp + 1).Consume;
                string text = new StringBuilder().AppendFormat(BiLocalization.Get(201254), consume.ToString(), nowBuyAp).ToString();
                BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(text, BiLocalization.Get(100067), BiLocalization.Get(100068), OkPopUpAP);
            }

            return;
        }

        // Unlike AP, the BP offer opens whether or not the player is in a dungeon, and its text is
        // formatted with the cost only.
        if (errorDetail == (short)ErrorType.IS_CE_BP_LACK)
        {
            int nowBuyBp = NetDataManager.Instance.m_PackeOneDayUserData.BPCnt;
            int consume = ChargeCostTable.GetChargeCost(E_CHARGE_COST_TYPE.Bp, nowBuyBp + 1).Consume;
            string text = new StringBuilder().AppendFormat(BiLocalization.Get(201127), consume.ToString()).ToString();
            BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(text, BiLocalization.Get(100067), BiLocalization.Get(100068), OkPopUpBP);
            return;
        }

        // These id and detail values are dropped without any popup.
        if (id == -3358)
        {
            return;
        }

        if (errorDetail == -2003)
        {
            return;
        }

        if (id == -3920)
        {
            return;
        }

        if (errorDetail == -2909)
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100070), OkPopUpMarketList);
            return;
        }

        // Stays null for every code except IS_CE_JOINUSER_SAME, so most error popups close with no
        // callback.
        OkPopupUI.OkPopUpClickOn connectFunc = null;
        string errorMessage = string.Empty;
        // Each case chooses localized text. Some cases return with no popup at all: inventory,
        // storage or partner full while in a dungeon, -2013, IS_CE_RAID_DIE, and a tutorial error
        // while the tutorial test flag is set.
        switch (errorDetail)
        {
            // A positive detail of 2 uses generic text. For tutorial-clear errors it switches to a
            // tutorial-specific text, or shows nothing while TestManager's tutorial test is on.
            case 2:
                errorMessage = BiLocalization.Get(100071);
                if (id == -Net.PacketTutorialClearAns.getid())
                {
                    if (TestManager.Instance.m_IsTutorialTest == true)
                        return;
                    errorMessage = BiLocalization.Get(100072);
                }
                break;
            case (short)ErrorType.IS_GE_ERROR:
                errorMessage = BiLocalization.Get(100071);
                break;
            case (short)ErrorType.IS_GE_REGID_OVERLAP:  // 아이디 중복
                errorMessage = BiLocalization.Get(100073);
                break;
            case (short)ErrorType.IS_GE_LOGIN_UNREG:
                errorMessage = BiLocalization.Get(100074);
                break;
            case (short)ErrorType.IS_GE_LOGIN_PASSERROR:
                errorMessage = BiLocalization.Get(100075);
                break;
            case (short)ErrorType.IS_GE_LOGIN_BLOCK:    // 블럭당한 아이디
                errorMessage = BiLocalization.Get(100076);
                break;
            case (short)ErrorType.IS_GE_IDX_ERROR:      // Idx를 찾지 못함
                errorMessage = BiLocalization.Get(100077);
                break;
            case -994:
                errorMessage = BiLocalization.Get(100078);
                break;
            case (short)ErrorType.IS_GE_NICK_FILTER:
                errorMessage = BiLocalization.Get(100079);
                break;
            case (short)ErrorType.IS_GE_SERVER_TESTING:   // 준비중
                errorMessage = BiLocalization.Get(100080);
                break;
            case -984:
                errorMessage = BiLocalization.Get(100081);
                break;
            case (short)ErrorType.IS_CE_ADDCHARACTER_INPUT:
                errorMessage = BiLocalization.Get(100082);
                break;
            case (short)ErrorType.IS_CE_ADDCHARACTER_NAME:
                errorMessage = BiLocalization.Get(100083);
                break;
            case (short)ErrorType.IS_CE_ADDCHARACTER_SLOT:
                errorMessage = BiLocalization.Get(100084);
                break;
            case (short)ErrorType.IS_CE_INVEN_FULL:
                if (gamemanager.Instance.m_bInDungeon == false)
                {
                    errorMessage = BiLocalization.Get(100085);
                }
                else
                    return;
                break;
            case (short)ErrorType.IS_CE_STORAGE_FULL:
                if (gamemanager.Instance.m_bInDungeon == false)
                {
                    errorMessage = BiLocalization.Get(100086);
                }
                else
                    return;
                break;
            case (short)ErrorType.IS_CE_GOLD_LACK:
                errorMessage = BiLocalization.Get(100087);
                break;
            case (short)ErrorType.IS_CE_ITEM_IDXERROR:
                errorMessage = BiLocalization.Get(100088);
                break;
            case (short)ErrorType.IS_CE_PARTY_EXIST:
                errorMessage = BiLocalization.Get(100089);
                break;
            case (short)ErrorType.IS_CE_PARTY_FULL:
                errorMessage = BiLocalization.Get(100090);
                break;
            case (short)ErrorType.IS_CE_PARTY_NOTEXIST:
                errorMessage = BiLocalization.Get(100091);
                break;
            case (short)ErrorType.IS_CE_CHARACTER_NOTFOUND:
                errorMessage = BiLocalization.Get(100092);
                break;
            case (short)ErrorType.IS_CE_ITEM_CNTERROR:
                errorMessage = BiLocalization.Get(100093);
                break;
            case (short)ErrorType.IS_CE_MATCH_NOTLEADER:
                errorMessage = BiLocalization.Get(100094);
                break;
            case (short)ErrorType.IS_CE_MATCH_MATCHING:
                errorMessage = BiLocalization.Get(100095);
                break;
            case (short)ErrorType.IS_CE_CHARACTERSEL_SKILL:
                errorMessage = BiLocalization.Get(100096);
                break;
            case (short)ErrorType.IS_CE_CHARACTERSEL_COS:
                errorMessage = BiLocalization.Get(100097);
                break;
            case (short)ErrorType.IS_CE_INCHANT_EQ:
                errorMessage = BiLocalization.Get(100098);
                break;
            case (short)ErrorType.IS_CE_CRAFT_MATE_LACK:
                errorMessage = BiLocalization.Get(100099);
                break;
            case (short)ErrorType.IS_CE_CHARACTER_LV_LACK:
                errorMessage = BiLocalization.Get(100100);
                break;
            case (short)ErrorType.IS_CE_ITEM_CLOSESOCKET:
                errorMessage = BiLocalization.Get(100101);
                break;
            case (short)ErrorType.IS_CE_CHARACTER_IDXERROR:
                errorMessage = BiLocalization.Get(100102);
                break;
            case (short)ErrorType.IS_CE_PROINT_SENT:
                errorMessage = BiLocalization.Get(100103);
                break;
            case (short)ErrorType.IS_CE_FRIEND_ALREADY:
                errorMessage = BiLocalization.Get(100104);
                break;
            case (short)ErrorType.IS_CE_FRIEND_FULL:
                errorMessage = BiLocalization.Get(100105);
                break;
            case (short)ErrorType.IS_CE_BATTLE_MATCH_SQL1:
                errorMessage = BiLocalization.Get(100106);
                break;
            case (short)ErrorType.IS_CE_BATTLE_MATCH_SQL2:
                errorMessage = BiLocalization.Get(100107);
                break;
            case (short)ErrorType.IS_CE_BATTLE_MATCH_CSTAT:
                errorMessage = BiLocalization.Get(100108);
                break;
            case (short)ErrorType.IS_CE_BATTLE_MATCH_PSTAT:
                errorMessage = BiLocalization.Get(100108);
                break;
            case (short)ErrorType.IS_CE_BATTLE_MATCH_ICODE:
                errorMessage = BiLocalization.Get(100108);
                break;
            case (short)ErrorType.IS_CE_QUEST_CODE_ERR:
                errorMessage = BiLocalization.Get(100109);
                break;
            case (short)ErrorType.IS_CE_CASH_LACK:
                errorMessage = BiLocalization.Get(100110);
                break;
            case (short)ErrorType.IS_CE_AP_LACK:
                errorMessage = BiLocalization.Get(100111);
                break;
            case (short)ErrorType.IS_CE_BP_LACK:
                errorMessage = BiLocalization.Get(100112);
                break;
            case (short)ErrorType.IS_CE_KP_LACK:
                errorMessage = BiLocalization.Get(100113);
                break;
            case (short)ErrorType.IS_CE_MARKET_CODE_ERR:
                errorMessage = BiLocalization.Get(100114);
                break;
            case (short)ErrorType.IS_CE_MARKET_COUNT_ERR:
                errorMessage = BiLocalization.Get(100115);
                break;
            case (short)ErrorType.IS_CE_CODE_ERROR:
                errorMessage = BiLocalization.Get(100116);
                break;
            case (short)ErrorType.IS_CE_GETREF_CHARACTER:
                errorMessage = BiLocalization.Get(100117);
                break;
            case (short)ErrorType.IS_CE_LV_LACK:
                // The same code chooses different text depending on whether the player is in a
                // dungeon.
                if (gamemanager.Instance.m_bInDungeon == true)
                {
                    errorMessage = BiLocalization.Get(201131);
                }
                else
                {
                    errorMessage = BiLocalization.Get(201132);
                }
                break;
            case (short)ErrorType.IS_CE_LIMIT_MAX:
                errorMessage = BiLocalization.Get(100118);
                break;
            case (short)ErrorType.IS_CE_JOB_ERROR:
                errorMessage = BiLocalization.Get(100119);
                break;
            case (short)ErrorType.IS_CE_EQPOS_ERROR:
                errorMessage = BiLocalization.Get(100120);
                break;
            case (short)ErrorType.IS_CE_IDX_ERROR:
                errorMessage = BiLocalization.Get(100121);
                break;
            case (short)ErrorType.IS_CE_MONCARD_TIME:
                errorMessage = BiLocalization.Get(100122);
                break;
            case (short)ErrorType.IS_CE_FIELDDROP_GETITEM:
                errorMessage = BiLocalization.Get(100123);
                break;
            case (short)ErrorType.IS_CE_CNT_ERROR:
                errorMessage = BiLocalization.Get(100124);
                break;
            case (short)ErrorType.IS_CE_TYPE_ERROR:
                errorMessage = BiLocalization.Get(100125);
                break;
            case (short)ErrorType.IS_CE_LEARN_OWNSKILL:
                errorMessage = BiLocalization.Get(100126);
                break;
            case (short)ErrorType.IS_CE_RAID_REWARD_IDXERR:
                errorMessage = BiLocalization.Get(100127);
                break;
            case (short)ErrorType.IS_CE_RAID_REWARD_NODIE:
                errorMessage = BiLocalization.Get(100128);
                break;
            case (short)ErrorType.IS_CE_MONCARD_EQ_OVER:
                errorMessage = BiLocalization.Get(100129);
                break;
            case (short)ErrorType.IS_CE_BATTLE_RANKP_ERROR:
                errorMessage = BiLocalization.Get(100130);
                break;
            case (short)ErrorType.IS_CE_SOCKOPT_ERROR:
                errorMessage = BiLocalization.Get(100131);
                break;
            case (short)ErrorType.IS_CE_FRIEND_GETERROR:
                errorMessage = BiLocalization.Get(100132);
                break;
            case (short)ErrorType.IS_CE_PARTNER_GETERROR:
                errorMessage = BiLocalization.Get(100133);
                break;
            case (short)ErrorType.IS_CE_PARTNER_FULL:
                if (gamemanager.Instance.m_bInDungeon == false)
                {
                    errorMessage = BiLocalization.Get(100134);
                }
                else
                {
                    return;
                }
                break;
            case (short)ErrorType.IS_CE_ACC_NICKERROR:
                errorMessage = BiLocalization.Get(100135);
                break;
            case (short)ErrorType.IS_CE_TIME_OVER:
                errorMessage = BiLocalization.Get(100136);
                break;
            case (short)ErrorType.IS_CE_TUTO_ERROR:
                errorMessage = BiLocalization.Get(100137);
                break;
            case (short)ErrorType.IS_CE_FRIEND_INVITEEXIST:
                errorMessage = BiLocalization.Get(100138);
                break;
            case -2922:
                errorMessage = BiLocalization.Get(100139);
                break;
            case -2923:
                errorMessage = BiLocalization.Get(100140);
                break;
            case (short)ErrorType.IS_CE_BATTLE_NOTFOUND:
                errorMessage = BiLocalization.Get(100141);
                break;
            case (short)ErrorType.IS_CE_RPOINT_LACK:
                errorMessage = BiLocalization.Get(100142);
                break;
            case (short)ErrorType.IS_CE_INCHANT_MAXLV:
                errorMessage = BiLocalization.Get(100143);
                break;
            case (short)ErrorType.IS_CE_RAID_NOT_REGIST:
                errorMessage = BiLocalization.Get(100144);
                break;
            case (short)ErrorType.IS_CE_RAID_REG_EXIST:
                errorMessage = BiLocalization.Get(100145);
                break;
            case (short)ErrorType.IS_CE_RAID_GET_ITEM:
                errorMessage = BiLocalization.Get(100146);
                break;
            case (short)ErrorType.IS_CE_RAID_DIE:
                errorMessage = BiLocalization.Get(100147);
                return;
            case (short)ErrorType.IS_CE_FRIEND_REQLIST_NOT_MATCH:
                errorMessage = BiLocalization.Get(100148);
                break;
            case (short)ErrorType.IS_CE_LEADER_CIDX:
                errorMessage = BiLocalization.Get(100149);
                break;
            case (short)ErrorType.IS_CE_FRIEND_REQLIST_FULL:
                errorMessage = BiLocalization.Get(100150);
                break;
            case (short)ErrorType.IS_CE_FRIEND_REQ_NAME_NULL:
                errorMessage = BiLocalization.Get(100151);
                break;
            case (short)ErrorType.IS_CE_FRIEND_REQ_ACCEPT_FRFULL:
                errorMessage = BiLocalization.Get(100152);
                break;
            case (short)ErrorType.IS_CE_INVALID_PARAMETER:
                errorMessage = BiLocalization.Get(100153);
                break;
            case (short)ErrorType.IS_CE_RAID_PEOPLE_LACK:
                errorMessage = BiLocalization.Get(100154);
                break;
            case -2924:
                errorMessage = BiLocalization.Get(100155);
                break;
            case -2921:
                errorMessage = BiLocalization.Get(100156);
                break;
            case -2920:
                errorMessage = BiLocalization.Get(100157);
                break;
            case -2918:
                errorMessage = BiLocalization.Get(100158);
                break;
            case -2919:
                errorMessage = BiLocalization.Get(100159);
                break;
            case -2900:
                errorMessage = BiLocalization.Get(100160);
                break;
            case -2909:
                errorMessage = BiLocalization.Get(100161);
                break;
            case -2018:
                errorMessage = BiLocalization.Get(100162);
                break;
            case -2017:
                errorMessage = BiLocalization.Get(100163);
                break;
            case -2016:
                errorMessage = BiLocalization.Get(201349);
                break;
            case -2012:
                errorMessage = BiLocalization.Get(100164);
                break;
            case -2013:
                return;
            case -2015:
                errorMessage = BiLocalization.Get(100166);
                break;
            case -2008:
                errorMessage = BiLocalization.Get(100167);
                break;
            case -2005:
                errorMessage = BiLocalization.Get(100168);
                break;
            case -2904:
                errorMessage = BiLocalization.Get(100169);
                break;
            case -2905:
                errorMessage = BiLocalization.Get(100170);
                break;
            case -2906:
                errorMessage = BiLocalization.Get(100171);
                break;
            case -2907:
                errorMessage = BiLocalization.Get(100172);
                break;
            case -2908:
                errorMessage = BiLocalization.Get(100173);
                break;
            case -2910:
                errorMessage = BiLocalization.Get(100174);
                break;
            case -2912:
                errorMessage = BiLocalization.Get(100175);
                break;
            case -2913:
                errorMessage = BiLocalization.Get(100176);
                break;
            case -2914:
                errorMessage = BiLocalization.Get(100177);
                break;
            case (short)ErrorType.IS_CE_EQUIP_PETLEV_LACK:
                errorMessage = BiLocalization.Get(201129);
                break;
            case (short)ErrorType.IS_CE_ERROR_BLOCK:
                errorMessage = BiLocalization.Get(201139);
                break;
            // Duplicate login: sets notReconnect and closes the game socket. It then sends the
            // chat logout before closing the chat socket, since the logout could not be sent after
            // the close. The popup's PopupResult callback quits on OK.
            case (short)ErrorType.IS_CE_JOINUSER_SAME:
                errorMessage = BiLocalization.Get(100178);
                connectFunc = PopupResult;
                // Clearing the guard lets a later LivePacketStart run its body again.
                mThreading = false;
                Instance.mIOCPClient.notReconnect = true;
                Instance.mIOCPClient.closeSocket();

                // 채팅 서버의 로그 아웃 한 후 채팅 소켓 끊음
                BiSingleton<NetWorkChat>.Instance.SendChatLogout();
                BiSingleton<NetWorkChat>.Instance.SocketClose();
                break;
            case (short)ErrorType.IS_CE_ENTERCHANNEL_REJECT:
                errorMessage = BiLocalization.Get(100179);
                break;
            case -2: // -2  계정인증 코드의 만료
                errorMessage = BiLocalization.Get(201140);
                break;
            case -3:
                errorMessage = BiLocalization.Get(100181);
                break;
            case -4:
                errorMessage = BiLocalization.Get(100182);
                break;
            case -5:
                errorMessage = BiLocalization.Get(100183);
                break;
            case -6:
                errorMessage = BiLocalization.Get(100184);
                break;
            case -7:
                errorMessage = BiLocalization.Get(100185);
                break;
            case -8:
                errorMessage = BiLocalization.Get(201143);
                break;
            case -9:
                errorMessage = BiLocalization.Get(201144);
                break;
            case -10:
                errorMessage = BiLocalization.Get(201145);
                break;
        }
        // A code with no case keeps the empty text and falls back to the raw number; for example,
        // detail 7 shows "error = 7".
        if (errorMessage == string.Empty || errorMessage.Length == 0)
        {
            errorMessage = new StringBuilder().AppendFormat("error = {0}", errorDetail).ToString();
        }

        // For this id the text is replaced after the switch, including the fallback, while any
        // callback chosen above is kept.
        if (id == -3084)
        {
            errorMessage = BiLocalization.Get(201146);
        }
        // The popup opens first; AddErrPopup then hides and queues it only if the loading screen
        // is active.
        OkPopupUI container = BiSingleton<UIMgr>.Instance.OpenOKPopup(errorMessage, connectFunc);

        /// 꺼진다음 에러메시지를 준비중입니다일때 열림.
        AddErrPopup(container);
    }

    /// <summary>
    /// Quits the application when the button equals OK or the value 0; any other button leaves the
    /// popup's effect at closing.
    /// </summary>
    void PopupResult(OkPopupUI.Button button)
    { 
        if (button == OkPopupUI.Button.OK || button == 0)
        {
            Application.Quit();
            return;
        }
    }

    /// <summary>
    /// Opens the community web page when the button equals OK or the value 0; other buttons do
    /// nothing.
    /// </summary>
    void PopupResultGoCafe(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK || button == 0)
        {
            Application.OpenURL("http://community.example/game");
            return;
        }
    }
}
