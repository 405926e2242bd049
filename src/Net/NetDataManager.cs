/*
 * Holds the client's session state in one eagerly created singleton: account and server data, the
 * playing character, inventory, quests, partners, mail, shop lists and many stored server answers,
 * all in public fields. A few helpers read and update that state: a per-character status cache, a
 * partner lookup across two arrays, equipment codes mapped by part index 0 to 7, and a quest
 * lookup. InfoClear resets the session, but keeps inventory, quest, skill and partner data when
 * gamemanager's lobby-change flag is set. The playCharacter setter sends a tracking call when a
 * character goes from level 1 to 2. The Net namespace defines packet classes in request/answer
 * pairs that share a protocol id; serialize writes that id and then the fields, and deserialize
 * reads the fields back in the same order.
 */
using LitJson;
using UnityEngine;
using System.Collections.Generic;
using System;
using SimpleJSON;

public class NetDataManager
{
    /// <summary>
    /// Charge kinds numbered from 1, so 0 matches none of them.
    /// </summary>
    public enum E_CHARGE_TYPE
    {
        Ap = 1,
        Bp = 2,
        Sp = 3,
        Gold = 4,
    }

    public delegate void ResetUserInfo();
    /// <summary>
    /// Created by the static initializer, so every caller of Instance gets this same object from
    /// first use onward.
    /// </summary>
    private static NetDataManager instance = new NetDataManager();
    public static NetDataManager Instance
    {
        get
        {
            return instance;
        }
    }

    public Net.QuestPeerUserList selectPeerList;

    // 금주 데이터
    public const int TOTAL_JACKPOT_CNT = 10;

    //나의 AccountID (처음로는 난수를 만들었었는데 지금은 facebookid로 바꾸어 주었습니다)
    //특별히 바꾸어줄 이유는 없습니다. 단지 AccountID를 내 facebookid로 바꾸어주었을 뿐.)
    public string AccountID;
    //아직 쓰이지 않는 코드 ( 다른 게이트웨이까지 가게될때 다른 게이트웨이임을 체크하는 코드 )
    public int GateWayIDX;
    //account idx
    public int AccountIDX;
    /// <summary>
    /// Starts at 1 until login code changes it.
    /// </summary>
    public int AccountType = 1;
    //마지막 요청(요청을 보낸다고 무조건 요청에 대한 결과값이 오지 않기 때문에 그것을 대처하기 위해 만든 일종의 조치 형식.)
    public int LastRquest_CharacterIDX;
    //나의 클랜 이름
    public string ClanName;
    //나의 아이디
    public string userName;
    //나의 비밀번호 (안쓰이는것 같다) 확인요망
    public string userPass;
    //닉네임 (셋팅되어있는부분)
    public string NicName;
    //Ip
    public string ip;
    //port
    public short port;
    public string chatIp;
    public short chatPort;
    //서버정보 ( 몇시 입장 가능인지를 판단할수 있는 데이터)
    public Net.ServerInfo[] serverInfo;
    //머리를 초기화 시켜주기로 한 지나간 시즌 정보 데이터
    public Net.SeasonInfo[] seasonInfo;
    //현재 시즌 Net.SeasonInfo.SeasonID 값 ( serverInfo[].seasonID,seasonInfo[].SeasonID 모두 같은 값을 참조 합니다 )
    public short currentSeason;
    //채널명
    public string selectChannelName;
    //마지막으로 접속한 서버의 정보.
    public SERVER m_ConnectServer;
    /// <summary>
    /// Backing field for BeforeCharLv. A value of 0 means no level has been recorded yet.
    /// </summary>
    private int m_BeforeCharLv; //< 캐릭터 마지막 레벨

    //내케릭터?
    public Net.CharacterListCharacterInfo m_playCharacter;
    /// <summary>
    /// Plain field with no setter logic, so assigning it never triggers the level-up tracking in
    /// playCharacter.
    /// </summary>
    public Net.CharacterListCharacterInfo BackupplayCharacter;

    /// <summary>
    /// Every assignment, except null, records the new level in BeforeCharLv, so the next assignment
    /// can compare against it.
    /// </summary>
    public Net.CharacterListCharacterInfo playCharacter
    {
        get { return m_playCharacter; }
        set
        {
            m_playCharacter = value;

            // Clearing with null returns before BeforeCharLv is touched, so the last known level
            // survives InfoClear.
            if (m_playCharacter == null)
            {
                return;
            }

            // When nothing was recorded yet (0), the first assignment only stores the level and
            // fires no event.
            if(BeforeCharLv != 0)
            {
                // Fires only for the 1 to 2 step. For example, a stored 1 followed by a character
                // at LV 2 calls CharacterLVUp(2, name). A stored 1 followed by LV 3 sends nothing,
                // and so does a stored 2 followed by LV 3.
                if (BeforeCharLv == 1 && m_playCharacter.LV == 2)
                {
                    // Job indexes gamemanager's jobname array directly, so Job must be a valid
                    // index into it.
                    string JobName = gamemanager.Instance.jobname[m_playCharacter.Job];

					// Job 4 is always reported under the fixed name below instead of its jobname
					// entry.
					if (m_playCharacter.Job == 4) {
						JobName = "Hawkeye";
            }

                    Tracking.CharacterLVUp(m_playCharacter.LV, JobName);
                }
            }

            BeforeCharLv = m_playCharacter.LV;
        }
    }

    /// <summary>
    /// Plain pass-through property. playCharacter writes it, and other code may reset it to 0 so
    /// the next assignment only records a level.
    /// </summary>
    public int BeforeCharLv
    {
        get { return m_BeforeCharLv; }
        set { m_BeforeCharLv = value; }
    }

    //같이 다니는 플레이어 1명
    public List<GameObject> playerdummy;
    //캐릭터 2번째 슬롯 가격
    public int slot2Price;
    //캐릭터 3번째 슬롯 슬롯가격
    public int slot3Price;
    //캐릭터 4번째 슬롯 가격
    public int slot4Price;

	public bool withPartner = true; // 초대

	public List<Net.CharacterListCharacterInfo> characterList = new List<Net.CharacterListCharacterInfo> ();
	public int characterStatusID;

	public int mTempCash;

	/// <summary>
	/// Keyed by character id. InfoClear sets it to null, so read and write it through
	/// AddCharacterState and GetCharacterState, which rebuild it when it is missing.
	/// </summary>
	public Dictionary<int, Net.PacketCharacterStatusAns> characterStatus = new Dictionary<int, Net.PacketCharacterStatusAns>();
    public Net.PacketItemStatusAns ItemStatus;
    public List<Net.Quest> questList = new List<Net.Quest>();
    /// <summary>
    /// Quest lists grouped under an int key, apart from the flat questList that findquest searches.
    /// </summary>
    public Dictionary<int, List<Net.Quest>> m_DicModeQuestList = new Dictionary<int, List<Net.Quest>>();
    public Dictionary<int, List<Net.Quest>> questReList = new Dictionary<int, List<Net.Quest>>();
    public int questCurrent;
    public int iQuestNum;
    public List<Net.RaidBossBossList> radbossList = new List<Net.RaidBossBossList>();
    public Net.PacketWorldBossGetListAns worldbossdata;
	/// <summary>
	/// Inventory lists keyed by an int type. GetItemEQCode reads key 2 as the equipped-item list.
	/// </summary>
	public Dictionary<int, InventoryItemList> item = new Dictionary<int, InventoryItemList>();
	public Net.PacketRewardAns packetRewardAns;
    public Net.PacketSkillLearnAns buySkill;
    /// <summary>
    /// InfoClear replaces this and the passive list with new empty lists unless a lobby change is
    /// in progress.
    /// </summary>
    public List<Net.BuySkillList> skillActiveBuyList = new List<Net.BuySkillList>();
    public List<Net.BuySkillList> skillPasiveBuyList = new List<Net.BuySkillList>();

    //친구정보(Character스트링을 가져옴에 주의한다.)
	public QuestFriendData questFriendData;
    public PlayerBinaryData frienddata;
    public WeekBinaryInfo weekAchieveData;
    public AchieveBinaryInfo AchieveData;

    public List<Net.QuestPeerUserList> questPeerUserList = new List<Net.QuestPeerUserList>();
    public List<Net.QuestPeerFriendList> questPeerFriendList = new List<Net.QuestPeerFriendList>();

    public List<Net.MoncardGetUserList> moncardGetUserList = new List<Net.MoncardGetUserList>();
	public int iMoncardMax;
    public List<Net.MoncardEQList> moncardEQList = new List<Net.MoncardEQList>();
    public int rewardItemCode;
    public int rewardGold;
    public Net.PacketMoncardGetRewardAns HallowRewardInfo;
    public int iLastCheck_CashEventList_ItemID;
    public List<Net.GachaGetItem> gachaItemList = new List<Net.GachaGetItem>();

	public int iPastDay;
	public byte bDailyReward;
	public byte bLastGetDay;
	public byte bDoubleCubic;
	public int iSaveNowDay;

	public int iPastGoldDay;
	public byte bDailyGoldReward;
	public byte bLastGoldGetDay;
    public int iSaveGoldNowDay;
    public int iCalcBaseGold;

	public int iPastMoreDay;
	public byte bDailyMoreReward;
	public byte bLastMoreGetDay;
    public int iSaveMoreNowDay;
    public int curItemID;
    //해야하는 스텝이다. TurotialWindow.cs참조
    public int HavetoDo_TurorialStep;
    public Net.PacketEventCheckAns EventChk;

	//서버로 부터 받아온 파트너 데이터.
	public Net.PartnerInfo[] PartnerData;
	//파트너 정보
	public Net.PartnerInfo[] myEQPartner = new Net.PartnerInfo[4];
	/// <summary>
	/// Eight slots. Empty slots may hold null, and FinePartner skips them.
	/// </summary>
	public Net.PartnerInfo[] myTotalPartner = new Net.PartnerInfo[8];
	/// <summary>
	/// Not reset by InfoClear, unlike myEQPartner.
	/// </summary>
	public Net.PartnerInfo[] myDungeonEQPartner = new Net.PartnerInfo[4];
	public List<Net.PartnerEQList> partnerItemList = new List<Net.PartnerEQList>();
	public int addPPoint;
	public Net.ServerInfo currrentServer;
	public List<Net.RecommendList> recommendList = new List<Net.RecommendList>();
	// 메일 리스트
	public List<Net.MailList> mailList = new List<Net.MailList>();
	// 파트너가 가지고 있는 고유번호
	public long processPartnerInfoIDX;
	//파트너 표지판의 서버로부터 가지온 데이터
	public Dictionary<long, Net.PacketPartnerInfoAns> partnerInfo = new Dictionary<long, Net.PacketPartnerInfoAns>();
	//친구 요청목록
	public Net.FriendsReqList[] friendREQlist;
	//친구 목록 (큰 의미는 없고 계속 내 친구인지 다른사람의 친구 목록인지 구분하기 위해 사용하였다(사실 이건 친구 목록이 맞다.))
	public Net.FriendList[] gameFriendList;
	//다른유저 찾기등등 에서 찾게된 다른 친구들의 목록 (아마도 친구목록을 담기 위해 쓴것으로 추측되지만 일단 이렇게 본다.)
	public Net.OtherUserList[] otherUserList;

	/// <summary>
	/// InfoClear always replaces this and jipsySaleList, even during a lobby change.
	/// </summary>
	public Dictionary<int, SaleItemList> saleList = new Dictionary<int, SaleItemList>();
	//요구사항(무슨 찾기 임으요?) 횟수
	public int jipsyRefreshCount;
	//요구사항 타입
	public int jipsyRefreshShopType;
	public Dictionary<int, JipsySaleItemList> jipsySaleList = new Dictionary<int, JipsySaleItemList>();
    public int InvenType;
    public BattleData battleData;
    public Net.PacketCH_UserBattleAns CH_UserBattleInfo;
    public Net.PacketBattleInfoAns battleInfo;
    public BattleResult battleResult;

    //충전 유형
    public byte ChargeType;

    /// 급습 캐쉬 보상 credit
    public int raidCashRewardItem;

    public int MailreadType;
    public int MailAttachValue;

    public bool isSuccess;
    public short InchantMainItemLV;
    public short ItemSuccessRate;

    public Net.PacketAccounGetBINAns BinaryData;
    public AchievementData.Achievement ClearAchieveInfo;
    public int iAchieve_StartIndex;
    public int iAchieve_MaxIndex;

    public Net.PacketAchieveRewardListAns AchieveRewardList;

    /// <summary>
    /// 유저 login 정보
    /// </summary>
    public Net.PacketWorldLoginAns userData;

	public DateTime APRefreshTime;

	public DateTime BPRefreshTime;

    /// <summary>
    /// 주문서 데이터
    /// </summary>
    public Net.PacketPaymentRecvAns maketSuccess;

    /// <summary>
    /// 주문서를 사용하는지 판단하기 위한것
    /// </summary>
    public byte useSP;

	/// <summary>
	/// 승급에 필요한 아템 코드
	/// </summary>
	public int rankUpItemCode;

    public bool onLogout;
    public bool onCreatCharacter;
    public ResetUserInfo resetUserInfo;
    public Net.PacketCH_UserInfoAns ch_UserInfo;
    public Net.PacketCH_UserPetInfoAns ch_PetInfo;
    public Net.PacketRaidBossGetDamageAns m_PacketRaidBossGetDamageAns;
    /// <summary>
    /// Flag for the raid boss reward request. Its name suggests it guards against sending that
    /// request twice.
    /// </summary>
    public bool m_RaidBossGetRewardReqOnce;
    public bool m_IsLogin;
    private bool m_bChangeItemStatus;
	//미네르바 가루
    public int ItemTicket;
	//파트너 가루
	public int PartnerTicket;
    public int mKakaoTotalInviteCnt;
    public int mKakaoDailyInviteCnt;


    public Net.PackeOneDayUserDataAns m_PackeOneDayUserData;

	public int m_JackPotCnt;
	public int m_JackPotScore;
    /// <summary>
    /// Sized by TOTAL_JACKPOT_CNT, so it holds 10 slots, each null until filled.
    /// </summary>
    public NetJackPotData[] m_JackPotData = new NetJackPotData[TOTAL_JACKPOT_CNT];

	public int m_PlayingOtherCount;		// 지금 다른유저 플레이 허용 카운트
	
	public int m_PlayingFriendCount;	// 지금 친구카운트

	public int m_ChallengerChance;		// 요정이 남은 도전 기회
	public int m_ChallengerCharType;
	private short m_DailyQuestRunCount;
	private byte m_DailyCharType;			// 데일리 퀘스트 클리어시 출현한 요정 타입

	/// <summary>
	/// Plain pass-through properties over the private daily-quest fields.
	/// </summary>
	public short DailyQuestRunCount	{ get { return m_DailyQuestRunCount; }	set { m_DailyQuestRunCount = value; } }
	public byte DailyCharType		{ get { return m_DailyCharType; }		set { m_DailyCharType = value; } }

    public bool bChangeItemStatus
    {
        get { return m_bChangeItemStatus; }
        set { m_bChangeItemStatus = value; }
    }

    public Net.UnderDungeonFloorList[] underDungeonFloorList;
    public int CanunderDungeonRefresh;
    /// <summary>
    /// The selected and current dungeon floors both start at 1.
    /// </summary>
    public int SelectDungeonFloor = 1;
    public int CurrentDungeonFloor = 1;
    public Net.UnderDungeonPartnerList[] underDungeonPartnerList;
    public Net.UnderDungeonPlayerList[] underDungeonPlayerList;
	
	public Net.PacketPrisonResultAns packetPrisonResultAns;

    public List<WebViewControler> enableWebViewControler = new List<WebViewControler>();
    public List<int> m_PackageProductList = new List<int>();
    public List<Net.PackeQuestAutoClearAns> m_PackeQuestAutoClearReq = new List<Net.PackeQuestAutoClearAns>();

    /// <summary>
    /// Stores the newest status for a character. A second call with the same id replaces the
    /// earlier entry instead of throwing.
    /// </summary>
    public void AddCharacterState(int characterID, Net.PacketCharacterStatusAns data)
    {
        // Needed because InfoClear leaves this dictionary null.
        if (characterStatus == null)
        {
            characterStatus = new Dictionary<int, Net.PacketCharacterStatusAns>();
        }

        if (characterStatus.ContainsKey(characterID))
        {
            characterStatus[characterID] = data;
        }
        else
        {
            characterStatus.Add(characterID, data);
        }
    }

    /// <summary>
    /// Returns null both for an unknown id and for an entry stored as null. Like AddCharacterState,
    /// it recreates the dictionary first if InfoClear left it null.
    /// </summary>
    public Net.PacketCharacterStatusAns GetCharacterState(int characterID)
    {
        if (characterStatus == null)
        {
            characterStatus = new Dictionary<int, Net.PacketCharacterStatusAns>();
        }

        Net.PacketCharacterStatusAns status = null;
        if (characterStatus.TryGetValue(characterID, out status))
        {
            return status;
        }

        return null;
    }

    //파트너 정보를 가지고 있는 uidx를 리턴한다.
    public Net.PartnerInfo FinePartner(long partnerID)
    {
        if (PartnerData != null)
        {
            for (int i = 0; i < PartnerData.Length; i++)
            {
                if (PartnerData[i].IDX == partnerID)
                {
                    return PartnerData[i];
                }
            }
        }
        // myTotalPartner is created with 8 slots and may hold nulls, so empty slots are skipped.
        for (int i = 0; i < myTotalPartner.Length;i++ )
        {
            if (myTotalPartner[i] == null)
            {
                continue;
            }

            if (myTotalPartner[i].IDX == partnerID)
            {
                return myTotalPartner[i];
            }
        }

        return null;
    }

    /// <summary>
    /// 현재 장착중인 코드가 있는지 확인 한다.
    /// </summary>
    public bool HaveEQCheck()
    {
        for(int i=0;i<8;i++)
        {
            int EQCode = GetEQCode(i);
            if(EQCode != 0)
            {
                return true;
            }
        }
        return false;
    }

	//장착한 장비의 아이템 코드를 받아온다.
	public int GetItemEQCode(int part)
	{
		int EQcode = 0;
		for (int i = 0; i < Instance.item[2].items.Count; i++) {
			if (part == Instance.item[2].items[i].EqPos) {
				EQcode = Instance.item[2].items[i].code;
			}
		}
		return EQcode;
	}

	//장착한 장비코드의 구분자를 가지고 온다.
	public int GetEQCode(int part)
	{
		int EQcode = 0;
		switch (part)
		{
			case 0: EQcode = playCharacter.GloveItemCode; break;
			case 1: EQcode = playCharacter.HeadItemCode; break;
			case 2: EQcode = playCharacter.ShoesItemCode; break;
			case 3: EQcode = playCharacter.ShoulderItemCode; break;
			case 4: EQcode = playCharacter.LowerItemCode; break;
			case 5: EQcode = playCharacter.UpperItemCode; break;
			case 6: EQcode = playCharacter.LeftWeaponItemCode; break;
			case 7: EQcode = playCharacter.RightWeaponCode; break;
		}
		return EQcode;
	}

	//장비 수정하는 부분
	public void SetEQCode(int part, int code)
	{
		switch (part) {
		case 0: 
			playCharacter.GloveItemCode = code;  
			break;
		case 1:
			playCharacter.HeadItemCode = code; 
			break;
		case 2: 
			playCharacter.ShoesItemCode = code; 
			break;
		case 3:
			playCharacter.ShoulderItemCode = code;
			break;
		case 4: 
			playCharacter.LowerItemCode = code; 
			break;
		case 5:
			playCharacter.UpperItemCode = code;
			break;
		case 6: 
			playCharacter.LeftWeaponItemCode = code; 
			break;
		case 7: playCharacter.RightWeaponCode = code;
			break;
		}
	}

    /// <summary>
    /// Linear search of questList by QuestCode. Returns the first match, or null when none is
    /// found.
    /// </summary>
    public Net.Quest findquest(int id)
    {
        foreach (Net.Quest quest in questList)
        {
            if (quest.QuestCode == id)
            {
                return quest;
            }
        }

        return null;
    }

	/// <summary>
	/// Resets per-character state. It goes through the playCharacter property, whose null branch
	/// leaves BeforeCharLv as it was.
	/// </summary>
	public void InfoClear()
	{
		playCharacter = null;
		playerdummy = null;

		// Set to null rather than emptied. AddCharacterState and GetCharacterState rebuild it on
		// next use.
		characterStatus = null;

		// During a lobby change, inventory, quests, rewards, learned skills, gacha items and
		// partner data are kept. Otherwise they are replaced with empty containers.
		if (!gamemanager.Instance.bLobbyChange)
		{
			ItemStatus = null;
			questList = new List<Net.Quest>();

			packetRewardAns = null;

			item = new Dictionary<int, InventoryItemList>();

			skillActiveBuyList = new List<Net.BuySkillList>();
			skillPasiveBuyList = new List<Net.BuySkillList>();
			buySkill = null;
			
			// Cleared in place rather than replaced, so anyone holding a reference to these
			// dictionaries sees them emptied.
			myActiveSkillCode.Clear();
			myPasiveSkillCode.Clear();

			gachaItemList = new List<Net.GachaGetItem>();
			PartnerData = new Net.PartnerInfo[0];
			PartnerData = null;
			// Only the equipped-partner array is reset to 4 empty slots. myTotalPartner and
			// myDungeonEQPartner keep their contents.
			myEQPartner = new Net.PartnerInfo[4];
		}
		
		saleList = new Dictionary<int, SaleItemList>();
		jipsySaleList = new Dictionary<int, JipsySaleItemList>();
		
		// Zeroes every entry of gamemanager's local player parts array while keeping its length.
		for (int i = 0; i < gamemanager.Instance.localplayerparts.Length; i++)
		{
			gamemanager.Instance.localplayerparts[i] = 0;
		}
	}

    /// <summary>
    /// Skill codes per job type. InfoClear empties this and the passive dictionary, but not the
    /// level dictionaries or the battle dictionaries below.
    /// </summary>
    public Dictionary<gamemanager.Job_Type, List<int>> myActiveSkillCode = new Dictionary<gamemanager.Job_Type, List<int>>();
    public Dictionary<gamemanager.Job_Type, List<int>> myPasiveSkillCode = new Dictionary<gamemanager.Job_Type, List<int>>();

    public Dictionary<gamemanager.Job_Type, List<int>> myActiveSkillLevel = new Dictionary<gamemanager.Job_Type, List<int>>();
    public Dictionary<gamemanager.Job_Type, List<int>> myPasiveSkillLevel = new Dictionary<gamemanager.Job_Type, List<int>>();

	public Dictionary<gamemanager.Job_Type, List<int>> BattleActiveSkillCode = new Dictionary<gamemanager.Job_Type, List<int>>();
	public Dictionary<gamemanager.Job_Type, List<int>> BattlePasiveSkillCode = new Dictionary<gamemanager.Job_Type, List<int>>();

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}

/// <summary>
/// Result values copied from a battle answer packet.
/// </summary>
public class BattleResult
{
    public int BattleScore;
    public int RankingPoint;
    public short WinStreak;
    public int StreakBonus;
    public int Apoint;
}

/// <summary>
/// Opponent data for a battle, holding its player and partner data objects.
/// </summary>
public class BattleData
{
    public int CIDX;
    public string CName;
    public short AccountLV;
    public PlayerBinaryData user;
    public PartnerBinaryData partnerData;

    public int BP;
    public byte RankNo;
}

/// <summary>
/// Its three sub-objects are created with the instance, so the fields start non-null until
/// replaced.
/// </summary>
public class QuestFriendData
{
    public Net.CharacterListCharacterInfo chaData = new Net.CharacterListCharacterInfo();
    public Net.PacketItemStatusAns ItemStatus = new Net.PacketItemStatusAns();
    public Net.PacketCharacterStatusAns characterStatus = new Net.PacketCharacterStatusAns();

    public string nickName;
}

namespace Net
{
    /// <summary>
    /// A user entry from a search result. The reader constructor and serialize must keep the same
    /// six-field order and the same widths.
    /// </summary>
    public class OtherUserList
    {
        public int AccountIDX;
        public string NickName;
        public short AccLV;
        public int CharacterIDX;
        public byte CharacterJob;
        public short CharacterLV;

        public OtherUserList() { }
        /// <summary>
        /// Reads int, string, short, int, byte, short in that order. A different width anywhere
        /// shifts every later field.
        /// </summary>
        public OtherUserList(PacketReader r)
        {
            r.Read(out AccountIDX);
            r.Read(out NickName);
            r.Read(out AccLV);
            r.Read(out CharacterIDX);
            r.Read(out CharacterJob);
            r.Read(out CharacterLV);
        }

        public void serialize(PacketWriter w)
        {
            w.Write(AccountIDX);
            w.Write(NickName);
            w.Write(AccLV);
            w.Write(CharacterIDX);
            w.Write(CharacterJob);
            w.Write(CharacterLV);
        }
    }


    /// <summary>
    /// One charge-cost row: a byte type followed by three ints, read in order from a shared reader.
    /// </summary>
    public class ChargeCost
    {
        public byte Type;
        public int FillCount;
        public int Consume;
        public int Charge;

        public ChargeCost()
        {
        }

        /// <summary>
        /// Reads from the caller's reader, so the reader moves forward and the next row starts
        /// right after this one.
        /// </summary>
        public ChargeCost(PacketReader r)
        {
            r.Read(out Type);
            r.Read(out FillCount);
            r.Read(out Consume);
            r.Read(out Charge);
        }
    }

	/// <summary>
	/// Answer for protocol 3111, carrying a count-prefixed list of charge costs.
	/// </summary>
	public class PackeChargeCostListAns : CProtocol
	{
		public ChargeCost[] chargecosts;

		public PackeChargeCostListAns()
		{
		}

		public static short getid()
		{
			return 3111;
		}

		public override byte[] serialize(out int length)
		{
			PacketWriter w = new PacketWriter();
			w.writeProtocol(getid());
			
			return w.getFlushedBuffer(out length);
		}
		
		/// <summary>
		/// A short count comes first, then that many rows. For example, a count of 3 reads 3 × (1 +
		/// 4 + 4 + 4) = 39 bytes of rows. A count of 0 gives an empty array, and a negative count
		/// makes the array allocation throw.
		/// </summary>
		public override void deserialize(byte[] buff)
		{
			PacketReader r = new PacketReader(buff);
			short count;
			r.Read(out count);

			chargecosts = new ChargeCost[count];

			for (int i = 0; i < count; i++)
			{
				chargecosts[i] = new ChargeCost(r);
			}
		}
	}
	
	/// <summary>
	/// Request for 3111. It carries only the protocol id, with no body.
	/// </summary>
	public class PackeChargeCostListReq : CProtocol
	{
		public PackeChargeCostListReq() : base(getid())
		{
		}

		public static short getid()
		{
			return 3111;
		}

		public override byte[] serialize(out int length)
		{
			PacketWriter w = new PacketWriter();
			w.writeProtocol(getid());
			
			return w.getFlushedBuffer(out length);
		}
		
		public override void deserialize(byte[] buff)
		{
			PacketReader r = new PacketReader(buff);
		}
	}

	/// <summary>
	/// Answer to an elite quest refill, holding the resulting TotalCubic.
	/// </summary>
	public class PackeEliteQuestRefillAns : CProtocol
	{
		public int TotalCubic;
		
		public PackeEliteQuestRefillAns()
		{
		}
		
		public static short getid()
		{
			return 3104;
		}
		
		public override byte[] serialize(out int length)
		{
			PacketWriter w = new PacketWriter();
			w.writeProtocol(getid());
			
			return w.getFlushedBuffer(out length);
		}
		
		public override void deserialize(byte[] buff)
		{
			PacketReader r = new PacketReader(buff);
			
			r.Read(out TotalCubic);
		}
	}
	
	/// <summary>
	/// Refill request for 3104. The body is the single QuestCode int.
	/// </summary>
	public class PackeEliteQuestRefillReq : CProtocol
	{
	public int QuestCode;
		
		public PackeEliteQuestRefillReq() : base(getid())
		{
		}
		
		public static short getid()
		{
			return 3104;
		}
		
		public override byte[] serialize(out int length)
		{
			PacketWriter w = new PacketWriter();
			w.writeProtocol(getid());
			
			w.Write(QuestCode);
			return w.getFlushedBuffer(out length);
		}
		
		public override void deserialize(byte[] buff)
		{
			PacketReader r = new PacketReader(buff);
			r.Read(out QuestCode);
		}
	}


    /// <summary>
    /// Daily counters for AP, BP, SP and Gold, in the same order as E_CHARGE_TYPE. Each is a short
    /// count paired with an int cost, followed by the total jackpot score.
    /// </summary>
    public class PackeOneDayUserDataAns : CProtocol
    {
        public short APCnt;
        public int APCostCublic;
        public short BPCnt;
        public int BPCostCublic;
        public short SPCnt;
        public int SPCostCublic;
        public short GoldCnt;
        public int GoldCostCublic;
        public int TotalJackPotScore;

        public PackeOneDayUserDataAns()
        {
        }

        public static short getid()
        {
            return 3098;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();
            w.writeProtocol(getid());

            return w.getFlushedBuffer(out length);
        }

        /// <summary>
        /// The widths alternate short and int. For example, the body before TotalJackPotScore is 4
        /// × (2 + 4) = 24 bytes, and reading any pair with the wrong width misaligns everything
        /// after it.
        /// </summary>
        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

            r.Read(out APCnt);
            r.Read(out APCostCublic);
            r.Read(out BPCnt);
            r.Read(out BPCostCublic);
            r.Read(out SPCnt);
            r.Read(out SPCostCublic);
            r.Read(out GoldCnt);
            r.Read(out GoldCostCublic);
            r.Read(out TotalJackPotScore);
        }
    }

    /// <summary>
    /// Request for 3098 with an empty body.
    /// </summary>
    public class PackeOneDayUserDataReq : CProtocol
    {
        public PackeOneDayUserDataReq() : base(getid())
        {
        }

        public static short getid()
        {
            return 3098;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();
            w.writeProtocol(getid());

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);
        }

    }

	/// <summary>
	/// Auto-clear result: clan level and experience, gold, AP values, a fixed six item codes and a
	/// potion count.
	/// </summary>
	public class PackeQuestAutoClearAns : CProtocol
	{
		public short ClanLV;
		public int ClanExp;
		public int Gold;
		public int AP;
		public int MaxAP;
		public int APTime;
		public int[] itemCode = new int[6];
		public byte expPosionCnt;

		public PackeQuestAutoClearAns()
		{
		}

		public static short getid()
		{
			return 3101;
		}

		public override byte[] serialize(out int length)
		{
			PacketWriter w = new PacketWriter();
			w.writeProtocol(getid());

			return w.getFlushedBuffer(out length);
		}

		public override void deserialize(byte[] buff)
		{
			PacketReader r = new PacketReader(buff);

			r.Read(out ClanLV);
			r.Read(out ClanExp);
			r.Read(out Gold);
			r.Read(out AP);
			r.Read(out MaxAP);
			r.Read(out APTime);

			// No count prefix is used. Exactly six ints are always read, filling the array created
			// with six slots.
			for(int i = 0; i < 6; ++i) {
				r.Read (out itemCode [i]);
			}
			
			r.Read(out expPosionCnt);
		}

	}

	/// <summary>
	/// Auto-clear request for 3101. The body is the quest code followed by a one-byte run count, so
	/// values above 255 cannot be sent.
	/// </summary>
	public class PackeQuestAutoClearReq : CProtocol
	{
		public int QuestCode;
		public byte byRunCnt;

		public PackeQuestAutoClearReq() : base(getid())
		{
		}

		public static short getid()
		{
			return 3101;
		}

		public override byte[] serialize(out int length)
		{
			PacketWriter w = new PacketWriter();
			w.writeProtocol(getid());

			w.Write(QuestCode);
			w.Write(byRunCnt);
			return w.getFlushedBuffer(out length);
		}

		public override void deserialize(byte[] buff)
		{
			PacketReader r = new PacketReader(buff);
			r.Read(out QuestCode);
			r.Read(out byRunCnt);
		}
	}
    /// <summary>
    /// Account binary answer for 3053: a nickname, a character index, then a fixed 150-byte block.
    /// </summary>
    public class PacketAccounGetBINAns : CProtocol
    {
        public string Nickname;
        public int Cidx;

        public byte[] buffer = new byte[150];
        public PacketAccounGetBINAns()
        {
        }

        public static short getid()
        {
            return 3053;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();
            w.writeProtocol(getid());

            w.Write(Nickname);
            w.Write(Cidx);
            w.Write(buffer);

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

            r.Read(out Nickname);
            r.Read(out Cidx);
            // Reads exactly 150 bytes, regardless of how large the initial buffer array was.
            buffer = r.ReadBytes(150);
        }
    }
    /// <summary>
    /// Requests the 3053 binary data for the account index in Aidx.
    /// </summary>
    public class PacketAccounGetBINReq : CProtocol
    {
        public int Aidx;
        public PacketAccounGetBINReq() : base(getid())
        {
        }

        public static short getid()
        {
            return 3053;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();
            w.writeProtocol(getid());

            w.Write(Aidx);
            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);
            r.Read(out Aidx);
        }
    }
    /// <summary>
    /// Answer for 3052, carrying back the 150-byte block.
    /// </summary>
    public class PacketAccounSetBINAns : CProtocol
    {
        public byte[] buffer = new byte[150];

        public PacketAccounSetBINAns()
        { 
        }

        public static short getid()
        {
            return 3052;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();
            w.writeProtocol(getid());

            w.Write(buffer);

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);
            
            buffer = r.ReadBytes(150);
        }
    }

    /// <summary>
    /// Save request for 3052: a type byte, a 150-byte buffer, then a 500-byte partner buffer.
    /// </summary>
    public class PacketAccounSetBINReq : CProtocol
    {
        public byte Type;
        public byte[] buffer = new byte[150];

        public byte[] partnerBuffer = new byte[500];



        public PacketAccounSetBINReq()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3052;
        }

        public override byte[] serialize(out int length)
        {

            PacketWriter w = new PacketWriter();
            w.writeProtocol(getid());

            w.Write(Type);
            w.Write(buffer);
            w.Write(partnerBuffer);

            return w.getFlushedBuffer(out length);
        }

        /// <summary>
        /// Reads the two blocks with the fixed sizes 150 and 500, in the same order that serialize
        /// writes them.
        /// </summary>
        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

            r.Read(out Type);

            buffer = r.ReadBytes(150);
            partnerBuffer = r.ReadBytes(500);
            
        }
    }


	/// <summary>
	/// Answer for 3116 with an empty body.
	/// </summary>
	public class PacketAccountGuestChangeAns : CProtocol
    {
        public PacketAccountGuestChangeAns()
        {
        }

        public static short getid()
        {
            return 3116;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();
            w.writeProtocol(getid());

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);
        }
    }

	    /// <summary>
	    /// Request for 3116: a byte account type followed by the user id string.
	    /// </summary>
	    public class PacketAccountGuestChangeReq : CProtocol
    {
        public byte AccountType;
        public string UserID;

        public PacketAccountGuestChangeReq() : base(getid())
        {
        }

        public static short getid()
        {
            return 3116;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();
            w.writeProtocol(getid());

            w.Write(AccountType);
            w.Write(UserID);

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);
            r.Read(out AccountType);
            r.Read(out UserID);
        }
    }
    /// <summary>
    /// Answer for 3051, carrying the gold value after a slot is opened.
    /// </summary>
    public class PacketAccountOpenSlotAns : CProtocol
	{
		public int Gold;

		public PacketAccountOpenSlotAns()
			: base(getid())
		{
		}

		public static short getid()
		{
			return 3051;
		}

		public override byte[] serialize(out int length)
		{
			PacketWriter w = new PacketWriter();
			w.writeProtocol(getid());
			w.Write(Gold);
			return w.getFlushedBuffer(out length);
		}

		public override void deserialize(byte[] buff)
		{
			PacketReader r = new PacketReader(buff);
			r.Read(out Gold);
		}
	}

	/// <summary>
	/// Request for 3051 with an empty body.
	/// </summary>
	public class PacketAccountOpenSlotReq : CProtocol
	{
		public PacketAccountOpenSlotReq()
			: base(getid())
		{
		}

		public static short getid()
		{
			return 3051;
		}

		public override byte[] serialize(out int length)
		{
			PacketWriter w = new PacketWriter();
			w.writeProtocol(getid());
			return w.getFlushedBuffer(out length);
		}

		public override void deserialize(byte[] buff)
		{
			PacketReader r = new PacketReader(buff);
		}
	}

	/// <summary>
	/// Answer for 3081, carrying the Cubic value after revival.
	/// </summary>
	public class PacketAccountRevivalAns : CProtocol
	{
        public int Cubic;

		public PacketAccountRevivalAns()
			: base(getid())
		{
		}

		public static short getid()
		{
			return 3081;
		}

		public override byte[] serialize(out int length)
		{
			PacketWriter w = new PacketWriter();
			w.writeProtocol(getid());
            w.Write(Cubic);
			return w.getFlushedBuffer(out length);
		}

		public override void deserialize(byte[] buff)
		{
			PacketReader r = new PacketReader(buff);
			r.Read(out Cubic);
		}
	}

	/// <summary>
	/// Request for 3081 with an empty body.
	/// </summary>
	public class PacketAccountRevivalReq : CProtocol
	{
		public PacketAccountRevivalReq()
			: base(getid())
		{
        }

		public static short getid()
		{
			return 3081;
		}

		public override byte[] serialize(out int length)
		{
			PacketWriter w = new PacketWriter();
			w.writeProtocol(getid());

			return w.getFlushedBuffer(out length);
		}

		public override void deserialize(byte[] buff)
		{
			PacketReader r = new PacketReader(buff);
		}

	}

    /// <summary>
    /// Achievement list for 3080, prefixed with a short count.
    /// </summary>
    public class PacketAchieveGetBINAns : CProtocol
    {
        public AchieveBuff[] achievebuff;

        public PacketAchieveGetBINAns()
        {
        }

        public static short getid()
        {
            return 3080;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();
            w.writeProtocol(getid());
            // The length is written as a short, so the array must hold at most 32767 entries to
            // survive the round trip. It must also be non-null before serialize is called.
            w.Write((short)achievebuff.Length);

            foreach (AchieveBuff element in achievebuff)
            {
                element.serialize(w);
            }

            return w.getFlushedBuffer(out length);
        }

        /// <summary>
        /// Reads the short count, then builds each AchieveBuff from the shared reader in order.
        /// </summary>
        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);
            short Length;
            r.Read(out Length);
            achievebuff = new AchieveBuff[Length];
            for (int i = 0; i < Length; i++)
            {
                achievebuff[i] = new AchieveBuff(r);
            }
        }

    }

    /// <summary>
    /// Request for 3080 with an empty body.
    /// </summary>
    public class PacketAchieveGetBINReq : CProtocol
    {
        public PacketAchieveGetBINReq()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3080;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();
            w.writeProtocol(getid());
            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

        }
    }

    /// <summary>
    /// Answer for 3078 with an empty body.
    /// </summary>
    public class PacketAchieveGetRewardAns : CProtocol
    {
        public PacketAchieveGetRewardAns()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3078;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();
            w.writeProtocol(getid());

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);
        }
    }
    /// <summary>
    /// Reward request for 3078. The body is the int RewardCode.
    /// </summary>
    public class PacketAchieveGetRewardReq : CProtocol
    {
        public int RewardCode;
        public PacketAchieveGetRewardReq()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3078;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();
            w.writeProtocol(getid());
            w.Write(RewardCode);

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);
            r.Read(out RewardCode);
        }
    }

}
