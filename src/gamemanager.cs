/*
 * Persistent singleton that carries game state across scenes: the chosen character and costumes,
 * the current scene and game mode, skill cooldowns, raid boss damage reports, arena buffs and
 * per-battle damage stats. Awake registers the first instance and keeps it across scene loads.
 * Start then fills the lookup tables (job names, default costumes, buff effect names, key states)
 * and reads the event list. Once currentscene is set, Update ticks the cooldowns in mCoolTime
 * every frame; InitCoolTime builds those from skillinfoList, so BattleSkillSet has to run before
 * it. Other methods snapshot the character and partners for the server, stream nearby players in
 * and out, and add up damage into statsList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
public class gamemanager : MonoBehaviour
{
	/// <summary>
	/// Numbering starts at 1 so a value indexes jobname directly: IS_JOB_MAGE is 2 and jobname[2]
	/// is "Mage". A job byte of 0 means no job, and CreatePlayer returns null for it.
	/// </summary>
	public enum Job_Type
	{
		IS_JOB_GUARDIAN = 1,
		IS_JOB_MAGE,
		IS_JOB_BERSERKER,
		IS_JOB_HUNTER,
		IS_JOB_BULKAN,
		IS_JOB_BORIS,
		IS_JOB_TAO,
		IS_JOB_IKAILE,
		IS_JOB_ANGELICA,
		IS_JOB_ANI,
		IS_JOB_EORR,
		IS_JOB_FRANCIS,
		IS_JOB_MASHA,
		IS_JOB_MONLO,
		IS_JOB_PARKON,
		IS_JOB_ROLIN,
		IS_JOB_JOB_10
	};

	/// <summary>
	/// A costume slot, the index of Player.changepartsarray: the same order as Item.Parts (the player
	/// binary's custume[] is glove, head, shoes, shoulder, lower, upper, left and right weapon).
	/// </summary>
	public enum charactervisualenum
	{
		glove = (int)Item.Parts.ARM,
		hat = (int)Item.Parts.HEAD,
		shoes = (int)Item.Parts.LEG,
		shoulder = (int)Item.Parts.SHOULDER,
		lower = (int)Item.Parts.LOWER,
		upper = (int)Item.Parts.UPPER,
		lweapon = (int)Item.Parts.LEFTHANDWEAPON,
		rweapon = (int)Item.Parts.RIGHTHANDWEAPON,
	}

	/// <summary>StatusUI's spellings of the worn-items inventory (E_INVEN_REG_TYPE.Equip).</summary>
	public enum E_ItemEquipSlot { EIES_WEAPON = E_INVEN_REG_TYPE.Equip }
	public enum E_INVENTORY_TYPE { EIT_EQUIP = E_INVEN_REG_TYPE.Equip }

	/// <summary>
	/// Per-button state held by name in keystatus and petSkillstatus. Start puts every entry at
	/// NonPress.
	/// </summary>
	public enum keyStatus
	{
		NonPress,
		Press,
		Pressing,
		Release
	}

	/// <summary>
	/// Placement record for a named enemy: where it goes, how it faces, and whether it has been
	/// loaded.
	/// </summary>
	public class EnemyBatch
	{
		public Vector3 position;

		public Quaternion rotate;

		public string name;

		public bool loadflag;
	}

	/// <summary>
	/// Start sets this back to 1, and raidbossMaxHp back to 99999, whatever the inspector holds.
	/// </summary>
	public int raidbossCurHp = 1;

	public int raidbossMaxHp = 99999;

	public int raidbossid;

	public bool bSetraidbossHp;

	public short selectSeason = -1;

	public bool isStartPoint;

	public bool isChangeSeason;

	/// <summary>
	/// Backing field for StartRotation. Only the property setter also writes the value to BiUtil
	/// storage.
	/// </summary>
	private Quaternion _StartRotation;

	private Vector3 _StartPosition;

	public bool m_IsDungeonSuccess;

	public List<int> rejectEvolItem = new List<int>
	{ 111179, 121179, 131179, 141179, 112179, 122179, 132179, 142179, 113179, 123179,
	  133179, 143179, 114179, 124179, 134179, 144179, 115179, 125179, 135179, 145179,
	  116179, 126179, 136179, 146179, 117215, 127215, 137215, 147215, 118215 };

	public Dictionary<string, GameObject> m_MeshPool;

	public GameObject[] itemRes;

	public List<string> downloadlist;

	public GameObject m_LoadingModel;

	public int m_PetIndex;

	public bool isBossMap;

	public float timeOut;

	public string[] settingskills;

	public float skilllasttime;

	public float refreshskilltime;

	/// <summary>
	/// After Start the keys are "shot", "dodge" and "skill01" to "skill08". Reading any other key
	/// through the indexer throws KeyNotFoundException.
	/// </summary>
	public Dictionary<string, keyStatus> keystatus;

	public Dictionary<string, keyStatus> petSkillstatus;

	public string playerclassname;

	public string playername;

	public Player tempLocalPlayer;

	public Player localplayer;

	public bool bLobbyInit;

	public bool bLobbyChange;

	public bool bHeroChange;

	/// <summary>
	/// Four slots, indexed in step with NetDataManager.characterList by LobbyPlayerPartsReset and
	/// ChangeCharacter. Both assume an entry exists at each index they touch.
	/// </summary>
	public Player[] lobbyplayer = new Player[4];

	public GameObject[] lobbyGameObject = new GameObject[4];

	public Player battlePlayer;

	public Queue<string> chatlist;

	public GameObject sumonEffect;

	public GameObject[] HitEffects;

	public GameObject[] SkillTypeHitEffects;

	public EnemyBatch[] enemys;

	public Dictionary<Item.Parts, List<Item>> custumelist;

	public Dictionary<int, Item> itemlist = new Dictionary<int, Item>();

	/// <summary>
	/// Eight item codes in costume slot order. CharacterPartsReset fills them and ChangeCharacter
	/// copies them into a freshly loaded Player.
	/// </summary>
	public int[] localplayerparts;

	public int partyindex;

	public GameObject putnumobj;

	public int m_PrevSelectedcharacter;

	public string introScene;

	public string currentscene;

	public string prevscene;

	public string addscene;

	/// <summary>
	/// Last player snapshot sent to the server. SendPlayerBinoryInfo compares each new snapshot
	/// with it and replaces it only after sending; petbindata plays the same role for partners.
	/// </summary>
	public PlayerBinaryData playerbindata;

	public PartnerBinaryData petbindata;

	public int m_playquestid;

	public int m_playquestLv;

	public string currenteventscript;

	public int continueCount;

	public Dictionary<Job_Type, int[]> petcustume;

	public E_GAME_MODE m_PrevGameMode;

	/// <summary>
	/// Written only through m_eGameMode, which also moves the old value into m_PrevGameMode.
	/// </summary>
	private E_GAME_MODE m_GameMode;

	public BUFF_STATUS mPlayerBuff;

	public BUFF_STATUS mPetBuff;

	private GameObject m_EffStunRes;

	private GameObject m_EffFreezingRes;

	private GameObject m_EffMobComing;

	public RaidBossInfo raidBossInfo = new RaidBossInfo();

	public GameObject[] m_TeamCircle = new GameObject[2];

	public QuestData currentQuest;

	public bool m_bInDungeon;

	public Net.UnderDungeonFloorList SelectUnderDungeonFloorInfo;

	public Net.UnderDungeonPlayerList SelectUnderDungeonPlayerList;

	public List<StatsData> statsList = new List<StatsData>();

	public int m_selectedcharacter = 1;

	public BattleOtherInfo m_BattleOtherInfo = new BattleOtherInfo();

	private bool m_bSoloPlay = true;

	private Dictionary<string, int> m_DicAssetVer = new Dictionary<string, int>();

	private bool m_bViewEventWindowCaseLogin;

	private int m_FtpServerTableVersion;

	private int m_ClientTableVersion;

	private int m_ClientMapDataVersion;

	private int m_FtpServerMapDataVersion;

	private int m_ClientSoundDataVersion;

	private int m_FtpServerSoundDataVersion;

	private bool m_bChangeAssetBundle;

	public bool m_IsDirectQuestPopup;

	public int m_DirectQuestID;

	public int m_DirectQuestGrade;

	private Player m_LocalFriendPlayer;

	private string m_FriendName;

	private int m_BeforeClanLv;

	public CrusaderData m_CrusaderData = new CrusaderData();

	private bool m_bEnjoyBattle;

	public float gameSpeed = 1f;

	private bool mIsAuto;

	public List<string> m_DefaultEffect = new List<string>();

	public List<string> m_UIEffect = new List<string>();

	/// <summary>
	/// Spawned effect objects keyed by the same buff type ids as m_DicBuffName.
	/// </summary>
	public Dictionary<int, GameObject> m_DicBuffEffect = new Dictionary<int, GameObject>();

	public Dictionary<int, GameObject> m_DicDeBuffEffect = new Dictionary<int, GameObject>();

	/// <summary>
	/// Buff type id to effect name, filled in Start. An empty string is a present key with no
	/// effect name, which is not the same as a missing key.
	/// </summary>
	public Dictionary<int, string> m_DicBuffName = new Dictionary<int, string>();

	public Dictionary<int, string> m_DicDeBuffName = new Dictionary<int, string>();

	public List<skillinfo> skillinfoList = new List<skillinfo>();

	/// <summary>
	/// Keyed by "Dodge", "Friend" and each battle skill's engname. LogicUpdate counts these down
	/// each frame, but only while a local player exists and the map is not empty.
	/// </summary>
	public Dictionary<string, CoolTime> mCoolTime = new Dictionary<string, CoolTime>();

	[NonSerialized]
	public float TutorialBossHP = 10000f;

	public string[] jobname;

	public string[] partsnames;

	public List<Net.PartnerInfo> underDungeonUnEquipPartner = new List<Net.PartnerInfo>();

	public GameObject loader;

	public int[] m_defaultcustomlists;

	public int[] m_createcharactercustomlists;

	public GameObject[] m_otherplayer;

	public Dictionary<int, eventscriptlisttoken> eventlist;

	public GameObject[] CharRes;

	public bool isPassSelectCharactorUI;

	private int m_bRealShadow;

	public float worldbossDamage;

	/// <summary>
	/// Job to action name to push data, rebuilt by loadcharacterpushtype.
	/// </summary>
	public Dictionary<Job_Type, Dictionary<string, CharacterPushType>> m_characterpushtype;

	public Vector2 padaxis;

	/// <summary>
	/// Set only by the first Awake. Instance returns it, and most methods go through Instance
	/// rather than this.
	/// </summary>
	private static gamemanager msInstance = null;

	public GUIText m_NetState;

	public GameObject m_TempTarget;

	public GameObject m_ResLevelUp;

	public GameObject m_ResEnemyAi;

	public bool m_HideUI;

	public float m_fStartTime;

	public bool m_bPrevLoadPopupEnd;

	/// <summary>
	/// Collects hit damage between reports. SendRaidBossHitDamage sends or subtracts it and then
	/// zeroes it.
	/// </summary>
	public int m_RaidBossHitDamage;

	public int m_WorldBossAttDamage;

	public bool trybutfail_PassiveSkillSet;

	/// <summary>
	/// The setter writes each quaternion component under its own BiUtil key before storing the
	/// field. The getter reads only the field.
	/// </summary>
	public Quaternion StartRotation
	{
		get
		{
			return _StartRotation;
		}
		set
		{
			BiUtil.SetFloat("Start_Rot X", value.x);
			BiUtil.SetFloat("Start_Rot Y", value.y);
			BiUtil.SetFloat("Start_Rot Z", value.z);
			BiUtil.SetFloat("Start_Rot W", value.w);
			_StartRotation = value;
		}
	}

	/// <summary>
	/// The setter writes x, y and z to BiUtil under "Start X", "Start Y" and "Start Z" as well as
	/// storing the field.
	/// </summary>
	public Vector3 StartPosition
	{
		get
		{
			return _StartPosition;
		}
		set
		{
			BiUtil.SetFloat("Start X", value.x);
			BiUtil.SetFloat("Start Y", value.y);
			BiUtil.SetFloat("Start Z", value.z);
			_StartPosition = value;
		}
	}

	public static gamemanager Instance
	{
		get
		{
			return msInstance;
		}
	}

	/// <summary>
	/// Assigning the current mode changes nothing. Going DUNGEON to VILLAGE to VILLAGE therefore
	/// leaves m_PrevGameMode at DUNGEON.
	/// </summary>
	public E_GAME_MODE m_eGameMode
	{
		get
		{
			return m_GameMode;
		}
		set
		{
			if (m_GameMode != value)
			{
				m_PrevGameMode = m_GameMode;
				m_GameMode = value;
			}
		}
	}

	public GameObject EffStunRes
	{
		get
		{
			return m_EffStunRes;
		}
		set
		{
			m_EffStunRes = value;
		}
	}

	public GameObject EffFreezingRes
	{
		get
		{
			return m_EffFreezingRes;
		}
		set
		{
			m_EffFreezingRes = value;
		}
	}

	public GameObject EffMobComing
	{
		get
		{
			return m_EffMobComing;
		}
		set
		{
			m_EffMobComing = value;
		}
	}

	public bool bInDungeon
	{
		get
		{
			return m_bInDungeon;
		}
		set
		{
			m_bInDungeon = value;
		}
	}

	public bool bSoloPlay
	{
		get
		{
			return m_bSoloPlay;
		}
		set
		{
			m_bSoloPlay = value;
		}
	}

	public Dictionary<string, int> DicAssetVer
	{
		get
		{
			return m_DicAssetVer;
		}
		set
		{
			m_DicAssetVer = value;
		}
	}

	public bool bOnceViewEventWindowCaseLogin
	{
		get
		{
			return m_bViewEventWindowCaseLogin;
		}
		set
		{
			m_bViewEventWindowCaseLogin = value;
		}
	}

	public int FtpServerTableVersion
	{
		get
		{
			return m_FtpServerTableVersion;
		}
		set
		{
			m_FtpServerTableVersion = value;
		}
	}

	public int ClientTableVersion
	{
		get
		{
			return m_ClientTableVersion;
		}
		set
		{
			m_ClientTableVersion = value;
		}
	}

	public int ClientMapDataVersion
	{
		get
		{
			return m_ClientMapDataVersion;
		}
		set
		{
			m_ClientMapDataVersion = value;
		}
	}

	public int FtpServerMapDataVersion
	{
		get
		{
			return m_FtpServerMapDataVersion;
		}
		set
		{
			m_FtpServerMapDataVersion = value;
		}
	}

	public int ClientSoundDataVersion
	{
		get
		{
			return m_ClientSoundDataVersion;
		}
		set
		{
			m_ClientSoundDataVersion = value;
		}
	}

	public int FtpServerSoundDataVersion
	{
		get
		{
			return m_FtpServerSoundDataVersion;
		}
		set
		{
			m_FtpServerSoundDataVersion = value;
		}
	}

	public bool bChangeAssetBundle
	{
		get
		{
			return m_bChangeAssetBundle;
		}
		set
		{
			m_bChangeAssetBundle = value;
		}
	}

	public Player LocalFriendPlayer
	{
		get
		{
			return m_LocalFriendPlayer;
		}
		set
		{
			m_LocalFriendPlayer = value;
		}
	}

	public string FriendName
	{
		get
		{
			return m_FriendName;
		}
		set
		{
			m_FriendName = value;
		}
	}

	public int BeforeClanLv
	{
		get
		{
			return m_BeforeClanLv;
		}
		set
		{
			m_BeforeClanLv = value;
		}
	}

	public bool bEnjoyBattle
	{
		get
		{
			return m_bEnjoyBattle;
		}
		set
		{
			m_bEnjoyBattle = value;
		}
	}

	public bool isAuto => mIsAuto;

	/// <summary>
	/// Switches the local player's AutoPlay component, if there is one, and resets the time scale
	/// to 1 (times gameSpeed inside a dungeon). Any earlier speed change is dropped whenever auto
	/// is toggled.
	/// </summary>
	public void SetAuto(bool auto)
	{
		if (Instance.localplayer != null && Instance.localplayer.GetComponent<AutoPlay>() != null)
		{
			Instance.localplayer.GetComponent<AutoPlay>().isActive = auto;
		}
		OnTimeScale(1f, Instance.bInDungeon);
		mIsAuto = auto;
	}

	/// <summary>
	/// gameSpeed only multiplies the scale inside dungeons. TestManager can disable all changes.
	/// </summary>
	/// <summary>The time scale for where the player is now (a dungeon applies gameSpeed).</summary>
	public void OnTimeScale(float timeScale)
	{
		OnTimeScale(timeScale, bInDungeon);
	}

	/// <summary>
	/// Example: with gameSpeed 2 and timeScale 1, Time.timeScale becomes 2 inside a dungeon and 1
	/// outside.
	/// </summary>
	public void OnTimeScale(float timeScale, bool inDungeon)
	{
		if (TestManager.Instance.ignoreTimeScale)
		{
			return;
		}
		if (inDungeon)
		{
			Time.timeScale = timeScale * gameSpeed;
		}
		else
		{
			Time.timeScale = timeScale;
		}
	}

	/// <summary>
	/// Tears the session down in order. notReconnect is raised before the socket closes, the same
	/// order NetworkPause uses. The logout packet goes out before the close. The client object is
	/// destroyed and cleared, chat logs out if it exists, login flags and quests are reset, and the
	/// camera manager is destroyed. Then a login UI opens and the main menu scene loads.
	/// </summary>
	public void ReStart()
	{
		Networker.Instance.mIOCPClient.notReconnect = true;
		Net.PacketWorldLogoutReq packetWorldLogoutReq = new Net.PacketWorldLogoutReq();
		Networker.Instance.mIOCPClient.send(packetWorldLogoutReq, true);
		Networker.Instance.mIOCPClient.closeSocket();
		UnityEngine.Object.Destroy(Networker.Instance.mIOCPClient.gameObject);
		Networker.Instance.mIOCPClient = null;
		Networker.Instance.LivePacketStop();
		if (BiSingleton<NetWorkChat>.Instance != null)
		{
			BiSingleton<NetWorkChat>.Instance.SendChatLogout();
			BiSingleton<NetWorkChat>.Instance.SocketClose();
			UnityEngine.Object.Destroy(BiSingleton<NetWorkChat>.Instance.gameObject);
		}
		NetDataManager.Instance.m_IsLogin = false;
		NetDataManager.Instance.m_ConnectServer = SERVER.NotConnect;
		NetDataManager.Instance.questList.Clear();
		UnityEngine.Object.Destroy(BiSingleton<CameraMgr>.Instance.gameObject);
		// Which login UI opens depends on DqGlobal.ePublishType.
		if (DqGlobal.ePublishType == E_PUBLISH_TYPE.Cyronex)
		{
			BiSingleton<UIMgr>.Instance.Open("LoginUIKaKao");
		}
		else
		{
			BiSingleton<UIMgr>.Instance.Open("LoginUI");
		}
		Application.LoadLevel("newmainManu");
	}

	/// <summary>
	/// The first instance wins and survives scene loads. A later instance leaves msInstance alone
	/// and is not destroyed here.
	/// </summary>
	private void Awake()
	{
		if (msInstance == null)
		{
			msInstance = this;
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		}
	}

	/// <summary>
	/// GetComponentsInChildren includes Body itself, so the root can match too. Returns the first
	/// Transform with that exact name, or null.
	/// </summary>
	private Transform getchild(GameObject Body, string name)
	{
		Transform[] componentsInChildren = Body.GetComponentsInChildren<Transform>();
		foreach (Transform child in componentsInChildren)
		{
			if (child.name == name)
			{
				return child;
			}
		}
		return null;
	}

	public void LoadLoadingUIModel()
	{
	}

	/// <summary>
	/// Reads the "eventlist" text asset, skips its header line, and maps each non-empty
	/// "id,number,name" line to a token. The line "5,2,intro" would give eventlist[5] = token(2,
	/// "intro"). If the asset is missing, the dictionary stays empty. A repeated id makes Add
	/// throw, and a non-numeric field makes int.Parse throw.
	/// </summary>
	public void loadeventlist()
	{
		eventlist = new Dictionary<int, eventscriptlisttoken>();
		TextAsset textAsset = Resources.Load("eventlist", typeof(TextAsset)) as TextAsset;
		if (textAsset == null)
		{
			return;
		}
		StringReader stringReader = new StringReader(textAsset.text);
		stringReader.ReadLine();
		char[] separator = new char[1] { ',' };
		while (true)
		{
			string line = stringReader.ReadLine();
			if (line == null)
			{
				break;
			}
			if (line.Length != 0)
			{
				// A plain split, so a comma inside the third field cuts it short, and fields after
				// the third are ignored.
				string[] fields = line.Split(separator);
				eventlist.Add(int.Parse(fields[0]), new eventscriptlisttoken(int.Parse(fields[1]), fields[2]));
			}
		}
		stringReader.Close();
	}

	/// <summary>
	/// Searches only the eight slots Start allocates and returns -1 when the name is in none of
	/// them.
	/// </summary>
	public int getskillindex(string skillname)
	{
		for (int i = 0; i < 8; i++)
		{
			if (skillname == settingskills[i])
			{
				return i;
			}
		}
		return -1;
	}

	public void insertinventory(int itemid)
	{
		for (int i = 0; i < 200; i++)
		{
		}
	}
	public void ResetFrameRate()
	{
		Application.targetFrameRate = 30;
	}

	/// <summary>
	/// Goes through the property setters so the position and rotation also reach BiUtil.
	/// isStartPoint marks the stored pose as valid. localplayer must exist.
	/// </summary>
	public void SavePlayerPos()
	{
		Instance.isStartPoint = true;
		Instance.StartPosition = Instance.localplayer.transform.position;
		Instance.StartRotation = Instance.localplayer.transform.rotation;
	}

	/// <summary>
	/// Saves the pose only when a local player exists and the scene name contains "Village".
	/// </summary>
	private void OnApplicationQuit()
	{
		if (!(localplayer == null) && !(currentscene == null) && currentscene.Contains("Village"))
		{
			StartPosition = localplayer.transform.position;
			StartRotation = localplayer.transform.rotation;
		}
	}

	/// <summary>
	/// Pausing returns early if the game socket is already down. Otherwise it saves the village
	/// position, or asks the UI for the go-town popup outside the lobby, then stops live packets
	/// and closes. Resuming returns early if still connected; otherwise it restarts live packets,
	/// reconnects and connects chat. Either early return skips the chat section at the end. When
	/// Networker or its client is null, only that chat section runs.
	/// </summary>
	public void NetworkPause(bool pause)
	{
		if (Networker.Instance != null && Networker.Instance.mIOCPClient != null)
		{
			if (pause)
			{
				if (!Networker.Instance.mIOCPClient.OnConnected())
				{
					return;
				}
				if (Instance.IsVillage())
				{
					StartPosition = localplayer.transform.position;
				}
				else if (!Instance.IsLobby())
				{
					BiSingleton<UIMgr>.Instance.SendEvent("INGAME_ShowGoTownPopup");
				}
				Networker.Instance.mIOCPClient.notReconnect = true;
				Networker.Instance.LivePacketStop();
				Networker.Instance.mIOCPClient.closeSocket();
			}
			else
			{
				if (Networker.Instance.mIOCPClient.OnConnected())
				{
					return;
				}
				Networker.Instance.LivePacketStart();
				Networker.Instance.mIOCPClient.ReConnect();
				if (BiSingleton<NetWorkChat>.Instance != null)
				{
					BiSingleton<NetWorkChat>.Instance.ConnetChatServer();
				}
			}
		}
		if (!(BiSingleton<NetWorkChat>.Instance != null))
		{
			return;
		}
		if (pause)
		{
			BiSingleton<NetWorkChat>.Instance.DisConnect();
		}
		else
		{
			BiSingleton<NetWorkChat>.Instance.ConnetChatServer();
		}
	}

	/// <summary>
	/// Nothing is paused or resumed while GlobalInApp.m_IsUsingInapp is set.
	/// </summary>
	public void OnApplicationPause(bool pauseStatus)
	{
		if (GlobalInApp.m_IsUsingInapp)
		{
			return;
		}
		NetworkPause(pauseStatus);
	}

	/// <summary>
	/// Every assignment first turns off shadows on all lights and resets culling; the light named
	/// "UILight" renders only the UIModel layer. Then 1 gives hard shadows on the other lights and
	/// hides the simple and shadow_manager shadows. 0 shows the simple shadows. 2 turns every
	/// shadow off. Any other value leaves only the light reset. Start loads the value from the
	/// saved "Shadow" setting.
	/// </summary>
	public int shadowoption
	{
		get
		{
			return m_bRealShadow;
		}
		set
		{
			Light[] lights = (Light[])UnityEngine.Object.FindObjectsOfType(typeof(Light));
			foreach (Light light in lights)
			{
				light.cullingMask = 0;
				if (light.name == "UILight")
				{
					light.shadows = LightShadows.None;
					light.cullingMask = 1 << LayerMask.NameToLayer("UIModel");
				}
				else
				{
					light.shadows = LightShadows.None;
					light.cullingMask = LayerMask.NameToLayer("Everything");
					// Clears the UIModel bit from the mask. The & 0x1F keeps the shift count in 0
					// to 31; a missing layer gives -1, which becomes 31.
					light.cullingMask &= ~(1 << (LayerMask.NameToLayer("UIModel") & 0x1F));
				}
			}
			if (value == 1)
			{
				foreach (Light light in lights)
				{
					if (light.name != "UILight")
					{
						light.shadows = LightShadows.Hard;
					}
				}
				Actor[] actors = UnityEngine.Object.FindObjectsOfType<Actor>();
				foreach (Actor actor in actors)
				{
					actor.SimpleShadowSet(false);
				}
				GameObject shadowManager = GameObject.Find("shadow_manager");
				if (shadowManager != null)
				{
					for (int k = 0; k < shadowManager.transform.childCount; k++)
					{
						shadowManager.transform.GetChild(k).gameObject.SetActive(false);
					}
				}
			}
			else if (value == 0)
			{
				Actor[] actors = UnityEngine.Object.FindObjectsOfType<Actor>();
				foreach (Actor actor in actors)
				{
					actor.SimpleShadowSet(true);
				}
				GameObject shadowManager = GameObject.Find("shadow_manager");
				if (shadowManager != null)
				{
					for (int l = 0; l < shadowManager.transform.childCount; l++)
					{
						shadowManager.transform.GetChild(l).gameObject.SetActive(true);
					}
				}
			}
			else if (value == 2)
			{
				Actor[] actors = UnityEngine.Object.FindObjectsOfType<Actor>();
				foreach (Actor actor in actors)
				{
					actor.SimpleShadowSet(false);
				}
				GameObject shadowManager = GameObject.Find("shadow_manager");
				if (shadowManager != null)
				{
					for (int m = 0; m < shadowManager.transform.childCount; m++)
					{
						shadowManager.transform.GetChild(m).gameObject.SetActive(false);
					}
				}
			}
			m_bRealShadow = value;
		}
	}

	/// <summary>
	/// Runs once before the first Update. Screen.sleepTimeout -1 is SleepTimeout.NeverSleep, so the
	/// screen stays on while the game runs.
	/// </summary>
	private void Start()
	{
		raidbossCurHp = 1;
		raidbossMaxHp = 99999;
		shadowoption = BiUtil.GetInt("Shadow");
		isStartPoint = false;
		Screen.sleepTimeout = -1;
		chatlist = new Queue<string>();
		petcustume = new Dictionary<Job_Type, int[]>();
		ResetFrameRate();
		settingskills = new string[8];
		m_defaultcustomlists = new int[64]
		{
			115000, 111000, 116000, 0, 114000, 113000, 0, 0,
			125000, 121000, 126000, 0, 124000, 123000, 0, 0,
			135000, 131000, 136000, 0, 134000, 133000, 0, 0,
			145000, 141000, 146000, 0, 144000, 143000, 0, 0,
			990603, 990613, 990605, 990611, 990609, 990607, 990602, 990601,
			990503, 990513, 990505, 990511, 990509, 990507, 990501, 990502,
			991103, 99113, 991105, 991111, 991109, 991107, 991101, 991102,
			990503, 990513, 990505, 990511, 990509, 990507, 990501, 990502
		};
		m_createcharactercustomlists = new int[32]
		{
			115015, 111015, 116015, 112015, 114015, 113015, 118017, 117017,
			125015, 121015, 126015, 122015, 124015, 123015, 127017, 0,
			135015, 131015, 136015, 132015, 134015, 133015, 0, 137017,
			145015, 141015, 146015, 142015, 144015, 143015, 147017, 0
		};
		m_selectedcharacter = 1;
		// Index 0 is empty so that jobname[job] lines up with Job_Type. CreatePlayer builds the
		// model path "Pc/Mage-" from job 2.
		jobname = new string[17]
		{
			string.Empty,
			"Guardian",
			"Mage",
			"Berserker",
			"Hunter",
			"Bulkan",
			"Boris",
			"Tao",
			"Ikaile",
			"Angelica",
			"Ani",
			"Eorr",
			"Francis",
			"Masha",
			"Monlo",
			"Parkon",
			"Rolin"
		};
		// Same order as the costume slots: arm, head, leg, shoulder, lower, upper, left weapon,
		// right weapon.
		partsnames = new string[8] { "arm", "head", "leg", "shoulder", "lower", "upper", "lefthandweapon", "righthandweapon" };
		// One key per settingskills slot, plus shot and dodge.
		keystatus = new Dictionary<string, keyStatus>();
		keystatus["shot"] = keyStatus.NonPress;
		keystatus["dodge"] = keyStatus.NonPress;
		keystatus["skill01"] = keyStatus.NonPress;
		keystatus["skill02"] = keyStatus.NonPress;
		keystatus["skill03"] = keyStatus.NonPress;
		keystatus["skill04"] = keyStatus.NonPress;
		keystatus["skill05"] = keyStatus.NonPress;
		keystatus["skill06"] = keyStatus.NonPress;
		keystatus["skill07"] = keyStatus.NonPress;
		keystatus["skill08"] = keyStatus.NonPress;
		petSkillstatus = new Dictionary<string, keyStatus>();
		petSkillstatus["petSkill0"] = keyStatus.NonPress;
		petSkillstatus["petSkill1"] = keyStatus.NonPress;
		currenteventscript = null;
		loadeventlist();
		localplayerparts = new int[8];
		// Overrides the 1 set earlier. Start leaves m_selectedcharacter at 0 until ChangeCharacter
		// sets it from the job being played.
		m_selectedcharacter = 0;
		itemRes = new GameObject[2];
		TestManager.Instance.Init();
		// These layer collision settings are global to the physics engine, so they stay in force
		// for the rest of the session. Pets pass through players, other pets, zone blocks and
		// enemies. IgnorePlayer objects pass through players and enemies.
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Pet"), LayerMask.NameToLayer("Player"), true);
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Pet"), LayerMask.NameToLayer("Pet"), true);
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Pet"), LayerMask.NameToLayer("ZoneBlock"), true);
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Pet"), LayerMask.NameToLayer("Enemy"), true);
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("IgnorePlayer"), LayerMask.NameToLayer("Player"), true);
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("IgnorePlayer"), LayerMask.NameToLayer("Enemy"), true);
		// Several ids share one effect; 3 through 9 all map to Buff_Att_Up01. Dictionary.Add
		// throws on a repeated key, so each id appears once.
		m_DicBuffName.Add(3, "Buff_Att_Up01");
		m_DicBuffName.Add(4, "Buff_Att_Up01");
		m_DicBuffName.Add(5, "Buff_Att_Up01");
		m_DicBuffName.Add(6, "Buff_Att_Up01");
		m_DicBuffName.Add(7, "Buff_Att_Up01");
		m_DicBuffName.Add(8, "Buff_Att_Up01");
		m_DicBuffName.Add(10, "Buff_Def_Up01");
		m_DicBuffName.Add(11, "Buff_Def_Up01");
		m_DicBuffName.Add(12, "Buff_StatUp_Vital01");
		m_DicBuffName.Add(15, "Buff_StatUp_Vital01");
		m_DicBuffName.Add(16, "Buff_Def_Up01");
		m_DicBuffName.Add(17, string.Empty);
		m_DicBuffName.Add(18, string.Empty);
		m_DicBuffName.Add(20, "Buff_Attribute_Fire01");
		m_DicBuffName.Add(21, "Buff_Attribute_Ice01");
		m_DicBuffName.Add(22, "Buff_Attribute_Lightning01");
		m_DicBuffName.Add(23, "Buff_Attribute_Nature01");
		m_DicBuffName.Add(24, "Buff_Attribute_Holy01");
		m_DicBuffName.Add(25, "Buff_Attribute_Dark01");
		m_DicBuffName.Add(26, string.Empty);
		m_DicBuffName.Add(30, "Buff_StatUp_Stranth01");
		m_DicBuffName.Add(31, "Buff_StatUp_Dex01");
		m_DicBuffName.Add(32, "Buff_StatUp_Energy01");
		m_DicBuffName.Add(33, "Buff_StatUp_Vital01");
		m_DicBuffName.Add(40, string.Empty);
		m_DicBuffName.Add(41, string.Empty);
		m_DicBuffName.Add(42, string.Empty);
		m_DicBuffName.Add(51, string.Empty);
		m_DicBuffName.Add(52, string.Empty);
		m_DicBuffName.Add(130, string.Empty);
		m_DicBuffName.Add(150, string.Empty);
		m_DicBuffName.Add(9, "Buff_Att_Up01");
		// Mirrors the buff table. Here 17 has a name, 42 is absent, and 153 and 155 exist only in
		// this table.
		m_DicDeBuffName.Add(3, "Debuff_Att_Down01");
		m_DicDeBuffName.Add(4, "Debuff_Att_Down01");
		m_DicDeBuffName.Add(5, "Debuff_Att_Down01");
		m_DicDeBuffName.Add(6, "Debuff_Att_Down01");
		m_DicDeBuffName.Add(7, "Debuff_Att_Down01");
		m_DicDeBuffName.Add(8, "Debuff_Att_Down01");
		m_DicDeBuffName.Add(10, "Debuff_Def_Up01");
		m_DicDeBuffName.Add(11, "Debuff_Def_Up01");
		m_DicDeBuffName.Add(12, "Debuff_StatUp_Vital01");
		m_DicDeBuffName.Add(15, "Debuff_StatUp_Vital01");
		m_DicDeBuffName.Add(16, "Debuff_Def_Up01");
		m_DicDeBuffName.Add(17, "Debuff_Move_Up01");
		m_DicDeBuffName.Add(18, string.Empty);
		m_DicDeBuffName.Add(20, "Debuff_Attribute_Fire01");
		m_DicDeBuffName.Add(21, "Debuff_Attribute_Ice01");
		m_DicDeBuffName.Add(22, "Debuff_Attribute_Lightning01");
		m_DicDeBuffName.Add(23, "Debuff_Attribute_Nature01");
		m_DicDeBuffName.Add(24, "Debuff_Attribute_Holy01");
		m_DicDeBuffName.Add(25, "Debuff_Attribute_Dark01");
		m_DicDeBuffName.Add(26, string.Empty);
		m_DicDeBuffName.Add(30, "Debuff_StatUp_Stranth01");
		m_DicDeBuffName.Add(31, "Debuff_StatUp_Dex01");
		m_DicDeBuffName.Add(32, "Debuff_StatUp_Energy01");
		m_DicDeBuffName.Add(33, "Debuff_StatUp_Vital01");
		m_DicDeBuffName.Add(40, string.Empty);
		m_DicDeBuffName.Add(41, string.Empty);
		m_DicDeBuffName.Add(51, string.Empty);
		m_DicDeBuffName.Add(52, string.Empty);
		m_DicDeBuffName.Add(130, string.Empty);
		m_DicDeBuffName.Add(150, string.Empty);
		m_DicDeBuffName.Add(153, "Common_Buff_silence_ready_01");
		m_DicDeBuffName.Add(155, string.Empty);
		m_DicDeBuffName.Add(9, "Debuff_Att_Down01");
		m_DefaultEffect.Add("FireBall");
		m_DefaultEffect.Add("Arrow");
		m_DefaultEffect.Add("Grafell_Attack01");
		m_DefaultEffect.Add("HereticFire_Projectile");
		m_DefaultEffect.Add("Goblin_dagger");
		m_DefaultEffect.Add("Wraith_Projectile");
		m_DefaultEffect.Add("CorpseCleaner_Niddles01");
		m_DefaultEffect.Add("Angelica_Skill01");
		m_DefaultEffect.Add("UI_CombineRaidItem01");
		m_UIEffect.Add("BG_common_UI_Evolution_ready_01");
		m_UIEffect.Add("BG_common_UI_Evolution_ready_02");
		m_UIEffect.Add("BG_common_UI_Inchant_ready_01");
		m_UIEffect.Add("BG_common_UI_Inchant_ready_02");
		m_UIEffect.Add("BG_common_UI_LevelTraining_ready_01");
		m_UIEffect.Add("Particle_RayR");
		m_UIEffect.Add("P_Treasure_Man01");
		m_UIEffect.Add("P_Treasure_Snake_ex01");
		m_UIEffect.Add("P_Treasure_Sword01");
		m_UIEffect.Add("P_Treasure_Sword02");
		m_UIEffect.Add("P_Treasure_Women01");
		m_UIEffect.Add("UIHit_FX01");
		// Loaded once here; it is null if the resource is missing.
		m_ResEnemyAi = (GameObject)Resources.Load("EnemyAi");
	}

	/// <summary>
	/// Compares job with the enum names of values 0 to 16, case-sensitively. Value 0 has no name,
	/// so its ToString is "0". "IS_JOB_MAGE" returns 2, and any unmatched string falls back to
	/// IS_JOB_JOB_10.
	/// </summary>
	private Job_Type stringtojobtype(string job)
	{
		Job_Type result = Job_Type.IS_JOB_JOB_10;
		for (int i = 0; i < 17; i++)
		{
			if (((Job_Type)i).ToString() == job)
			{
				return (Job_Type)i;
			}
		}
		return result;
	}

	/// <summary>
	/// Only ItemType values 0 to 2 are compared by name; anything else returns Etc.
	/// </summary>
	private Item.ItemType stringtoitemtype(string item)
	{
		Item.ItemType result = Item.ItemType.Etc;
		for (int i = 0; i < 3; i++)
		{
			if (((Item.ItemType)i).ToString() == item)
			{
				return (Item.ItemType)i;
			}
		}
		return result;
	}

	/// <summary>
	/// Removes the type name and one separator character. With type "speed", "speed:3" gives "3",
	/// while "speed:" and "speed: " both give "0". A param shorter than type plus one character
	/// makes Remove throw.
	/// </summary>
	public string getparam(string type, string param)
	{
		string value = param.Remove(0, type.Length + 1);
		if (value.Length == 0)
		{
			return "0";
		}
		if (value == " ")
		{
			return "0";
		}
		return value;
	}
	/// <summary>
	/// Returns null when either the job or the action is unknown. loadcharacterpushtype must have
	/// run first, or the dictionary is still null.
	/// </summary>
	public CharacterPushType getpushdata(Job_Type job, string action)
	{
		Dictionary<string, CharacterPushType> pushTypes;
		if (m_characterpushtype.TryGetValue(job, out pushTypes))
		{
			CharacterPushType pushType;
			if (pushTypes.TryGetValue(action, out pushType))
			{
				return pushType;
			}
			return null;
		}
		return null;
	}

	/// <summary>
	/// Skips three header lines and hands every other line, blank ones included, to
	/// CharacterPushType.read. Rows are grouped by job, then by action. A repeated action within
	/// one job makes Add throw. Each call replaces the whole table.
	/// </summary>
	public void loadcharacterpushtype(byte[] table)
	{
		m_characterpushtype = new Dictionary<Job_Type, Dictionary<string, CharacterPushType>>();
		MemoryStream stream = new MemoryStream(table);
		StreamReader streamReader = new StreamReader(stream);
		streamReader.ReadLine();
		streamReader.ReadLine();
		streamReader.ReadLine();
		while (true)
		{
			string line = streamReader.ReadLine();
			if (line == null)
			{
				break;
			}
			CharacterPushType characterPushType = new CharacterPushType();
			characterPushType.read(line);
			if (m_characterpushtype.ContainsKey(characterPushType.job))
			{
				m_characterpushtype[characterPushType.job].Add(characterPushType.Action, characterPushType);
				continue;
			}
			Dictionary<string, CharacterPushType> dictionary = new Dictionary<string, CharacterPushType>();
			dictionary.Add(characterPushType.Action, characterPushType);
			m_characterpushtype.Add(characterPushType.job, dictionary);
		}
		stream.Close();
		streamReader.Close();
	}

	/// <summary>
	/// Same table layout as loadcharacterpushtype, keyed by item id. A repeated id throws, and any
	/// earlier itemlist is discarded.
	/// </summary>
	public void loaditem(byte[] table)
	{
		itemlist = new Dictionary<int, Item>();
		MemoryStream stream = new MemoryStream(table);
		StreamReader streamReader = new StreamReader(stream);
		streamReader.ReadLine();
		streamReader.ReadLine();
		streamReader.ReadLine();
		while (true)
		{
			string line = streamReader.ReadLine();
			if (line == null)
			{
				break;
			}
			Item item = new Item();
			item.read(line);
			itemlist.Add(item.id, item);
		}
		stream.Close();
		streamReader.Close();
	}

	/// <summary>
	/// Linear scan of the list for that part; returns null when the id is absent. custumelist must
	/// contain the part as a key.
	/// </summary>
	public Item findpartsitem(Item.Parts partstype, int customid)
	{
		foreach (Item item in custumelist[partstype])
		{
			if (item.id == customid)
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Compares horizontal distance from the local player, ignoring height, so Sort puts the
	/// nearest first.
	/// </summary>
	private int SortOhterPlayer(OtherPlayer lhs, OtherPlayer rhs)
	{
		Vector3 playerPosition = new Vector3(localplayer.transform.position.x, 0f, localplayer.transform.position.z);
		return Vector3.Distance(playerPosition, new Vector3(lhs.position.x, 0f, lhs.position.z)).CompareTo(Vector3.Distance(playerPosition, new Vector3(rhs.position.x, 0f, rhs.position.z)));
	}

	/// <summary>
	/// Endless coroutine that keeps nearby players visible. Each pass destroys the object of anyone
	/// more than 10 units away horizontally. It then sorts the rest nearest first, creates missing
	/// objects for the nearest 20 and destroys any beyond that. Example: with 25 players in range,
	/// ranks 21 to 25 lose their objects.
	/// </summary>
	public IEnumerator CreateOtherUser()
	{
		while (true)
		{
			Vector3 p = new Vector3(localplayer.transform.position.x, 0f, localplayer.transform.position.z);
			List<OtherPlayer> nearUser = new List<OtherPlayer> { };
			for (int i = 0; i < Networker.Instance.players.Count; i++)
			{
				KeyValuePair<int, OtherPlayer> item = Networker.Instance.players.ElementAt(i);
				float distance = Vector3.Distance(p, new Vector3(item.Value.position.x, 0f, item.Value.position.z));
				if (distance > 10f)
				{
					if (item.Value.gameObject != null)
					{
						UnityEngine.Object.Destroy(item.Value.gameObject);
						item.Value.gameObject = null;
					}
				}
				else
				{
					nearUser.Add(item.Value);
				}
			}
			nearUser.Sort(SortOhterPlayer);
			for (int j = 0; j < nearUser.Count; j++)
			{
				if (j < 20)
				{
					if (nearUser[j].gameObject != null)
					{
						continue;
					}
					Player script = CreatePlayer(nearUser[j].job, nearUser[j].id, nearUser[j].custume, nearUser[j].position, nearUser[j].nick, nearUser[j].rot);
					if (script != null && !script.bPartLoadEnd)
					{
						// Waits a frame only when the new player's parts are still loading. The
						// loop then carries on with the same nearUser list on the next frame.
						yield return null;
					}
				}
				else if (nearUser[j].gameObject != null)
				{
					UnityEngine.Object.Destroy(nearUser[j].gameObject);
					nearUser[j].gameObject = null;
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Skipped until a scene name is set, and while UIMgr is taking a screenshot.
	/// </summary>
	private void Update()
	{
		if (string.IsNullOrEmpty(currentscene) || BiSingleton<UIMgr>.Instance.isScreenShot)
		{
			return;
		}
		LogicUpdate();
	}

	/// <summary>
	/// Builds a remote player that the user does not control. It loads the job's model, adds a
	/// trigger capsule spanning 0 to 2 units above the feet and a Spline, applies eight costume
	/// codes, and adds a name tag under the UI name root. Returns null for job 0 or when the model
	/// fails to load. custume must hold at least eight codes.
	/// </summary>
	public Player CreatePlayer(byte job, int id, int[] custume, Vector3 pos, string nick, float rot)
	{
		if (job == 0)
		{
			return null;
		}
		GameObject playerObject = BiSingleton<LoadingMgr>.Instance.LoadResource("04.Models/", "Pc/" + jobname[job] + "-", true, false) as GameObject;
		if (playerObject == null)
		{
			return null;
		}
		playerObject.GetComponent<Player>().m_IsCalcAbility = false;
		playerObject.GetComponent<Player>().characterIDX = id;
		playerObject.GetComponent<Player>().m_enablecontrol = false;
		playerObject.transform.position = pos;
		playerObject.transform.eulerAngles = new Vector3(0f, rot, 0f);
		playerObject.GetComponent<Player>().username = nick;
		playerObject.AddComponent<CapsuleCollider>();
		playerObject.GetComponent<CapsuleCollider>().isTrigger = true;
		playerObject.GetComponent<CapsuleCollider>().radius = 0.5f;
		playerObject.GetComponent<CapsuleCollider>().height = 2f;
		playerObject.GetComponent<CapsuleCollider>().center = new Vector3(0f, 1f, 0f);
		playerObject.AddComponent<Spline>();
		playerObject.GetComponent<Spline>().tangentMode = Spline.TangentMode.UseNormalizedTangents;
		for (int i = 0; i < 8; i++)
		{
			playerObject.GetComponent<Player>().changepartsarray[i] = custume[i];
		}
		playerObject.GetComponent<Player>().Load(false);
		GameObject original = Resources.Load("UIItem/UserName") as GameObject;
		playerObject.GetComponent<Player>().NameObject = (UnityEngine.Object.Instantiate(original) as GameObject);
		playerObject.GetComponent<Player>().NameObject.GetComponent<UILabel>().text = nick;
		playerObject.GetComponent<Player>().NameObject.GetComponent<nameTag>().putpos = playerObject.transform.FindChild("HUD");
		playerObject.GetComponent<Player>().NameObject.layer = LayerMask.NameToLayer("UI");
		// Scales screen pixels to a 720-pixel-tall UI space. On a 1080-pixel-tall screen uiScale is
		// 0.667, so a point 540 px above the centre is placed 360 units up.
		float uiScale = 720f / Screen.height;
		Vector3 namePosition = BiSingleton<CameraMgr>.Instance.WorldToScreenPoint(playerObject.transform.position);
		// Moves the screen point so the centre is the origin, then scales it into UI units, with z
		// fixed at 10 before scaling.
		namePosition = new Vector3(namePosition.x - Screen.width * 0.5f, namePosition.y - Screen.height * 0.5f, 10f) * uiScale;
		playerObject.GetComponent<Player>().NameObject.transform.parent = BiSingleton<UIMgr>.Instance.nameRoot;
		playerObject.GetComponent<Player>().NameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		playerObject.GetComponent<Player>().NameObject.transform.localPosition = namePosition;
		original.GetComponent<UIWidget>().depth = -1;
		// Linking the object to its record makes CreateOtherUser see a non-null gameObject, so the
		// player is not created twice.
		if (Networker.Instance.players.ContainsKey(id))
		{
			Networker.Instance.players[id].gameObject = playerObject;
		}
		return playerObject.GetComponent<Player>();
	}

	/// <summary>
	/// Started by name so StopSendRaidBossHitDamage can stop it by the same name;
	/// StopCoroutine(string) only stops coroutines started with a string.
	/// </summary>
	public void StartSendRaidBossHItDamage()
	{
		StartCoroutine("SendRaidBossHitDamage");
	}

	public void StopSendRaidBossHitDamage()
	{
		StopCoroutine("SendRaidBossHitDamage");
	}
	/// <summary>
	/// Runs while the dungeon state is Start, Ing or Die, and ends by itself once the state leaves
	/// those. In tutorial mode it sends nothing to the server; it posts a made-up damage answer
	/// holding TutorialBossHP to the UI about once a second. Otherwise, every ten seconds, it sends
	/// the collected damage with an alive flag, asks for the boss's damage list, and clears the
	/// total.
	/// </summary>
	private IEnumerator SendRaidBossHitDamage()
	{
		while (DungeonManager.m_eGameState == E_GAME_STATE.Start || DungeonManager.m_eGameState == E_GAME_STATE.Ing || DungeonManager.m_eGameState == E_GAME_STATE.Die)
		{
			if (TutorialManager.Instance.bTutorialMode)
			{
				if (DungeonManager.m_eGameState == E_GAME_STATE.Start)
				{
					TutorialBossHP = 10000f;
					Net.PacketRaidBossGetDamageAns _packetRaidBossGetDamageData = new Net.PacketRaidBossGetDamageAns();
					Net.RaidBossGetDamage _raidBossGetDamage = new Net.RaidBossGetDamage();
					_raidBossGetDamage.AIDX = 0;
					_raidBossGetDamage.CharLV = 1;
					_raidBossGetDamage.Damage = 2;
					_raidBossGetDamage.Nick = NetDataManager.Instance.userData.NickName;
					_raidBossGetDamage.bLive = 1;
					_packetRaidBossGetDamageData.RBgetDamge = new Net.RaidBossGetDamage[1];
					_packetRaidBossGetDamageData.RBgetDamge[0] = _raidBossGetDamage;
					_packetRaidBossGetDamageData.BossHP = (int)TutorialBossHP;
					BiSingleton<UIMgr>.Instance.SendEvent("INGAME_onRaidBossGetDamage", _packetRaidBossGetDamageData);
				}
				else
				{
					// The faked HP falls by the real accumulated hits, and m_RaidBossHitDamage is
					// cleared afterwards, so each second only the new hits are subtracted.
					TutorialBossHP -= m_RaidBossHitDamage;
					m_RaidBossHitDamage = 0;
					Net.PacketRaidBossGetDamageAns _packetRaidBossGetDamageData = new Net.PacketRaidBossGetDamageAns();
					Net.RaidBossGetDamage _raidBossGetDamage = new Net.RaidBossGetDamage();
					_raidBossGetDamage.AIDX = 0;
					_raidBossGetDamage.CharLV = 1;
					_raidBossGetDamage.Damage = 2;
					_raidBossGetDamage.Nick = NetDataManager.Instance.userData.NickName;
					_raidBossGetDamage.bLive = 1;
					_packetRaidBossGetDamageData.RBgetDamge = new Net.RaidBossGetDamage[1];
					_packetRaidBossGetDamageData.RBgetDamge[0] = _raidBossGetDamage;
					_packetRaidBossGetDamageData.BossHP = (int)TutorialBossHP;
					BiSingleton<UIMgr>.Instance.SendEvent("INGAME_onRaidBossGetDamage", _packetRaidBossGetDamageData);
				}
				// WaitForSeconds runs on scaled time, so multiplying by timeScale keeps the real
				// interval fixed. At timeScale 2 it waits 2 scaled seconds, which is 1 real
				// second.
				yield return new WaitForSeconds(1f * Time.timeScale);
				continue;
			}
			Net.PacketRaidBossSetDamageReq reqmsg = new Net.PacketRaidBossSetDamageReq();
			reqmsg.Damage = m_RaidBossHitDamage;
			// localplayer must exist here. A dead player still reports damage, with bLive 0.
			if (Instance.localplayer.IsActorState(E_ACTOR_STATE.Death))
			{
				reqmsg.bLive = 0;
			}
			else
			{
				reqmsg.bLive = 1;
			}
			Networker.Instance.mIOCPClient.send(reqmsg);
			Net.PacketRaidBossGetDamageReq req = new Net.PacketRaidBossGetDamageReq();
			Networker.Instance.mIOCPClient.send(req);
			m_RaidBossHitDamage = 0;
			yield return new WaitForSeconds(10f * Time.timeScale);
		}
	}

	public void showAlertErrorMessage(string code, string message)
	{
	}

	/// <summary>
	/// Only the OK button quits; any other button leaves the app running.
	/// </summary>
	private void NewOkPopUpKillApp(OkPopupUI.Button button)
	{
		if (button == OkPopupUI.Button.OK)
		{
			Application.Quit();
		}
	}

	/// <summary>
	/// Builds the version-13 snapshot for one job from cached server data. It uses the last
	/// characterList entry with that job, or returns null if there is none. Costume codes go into
	/// slot order; active skills get their owned codes and levels; passive codes are copied; the
	/// character status is attached.
	/// </summary>
	public PlayerBinaryData MakeBinaryInfo(Job_Type type)
	{
		PlayerBinaryData playerBinaryData = new PlayerBinaryData();
		Net.CharacterListCharacterInfo characterListCharacterInfo = null;
		for (int i = 0; i < NetDataManager.Instance.characterList.Count; i++)
		{
			if (NetDataManager.Instance.characterList[i].Job == (byte)type)
			{
				characterListCharacterInfo = NetDataManager.Instance.characterList[i];
			}
		}
		if (characterListCharacterInfo == null)
		{
			return null;
		}
		playerBinaryData.ver = 13;
		playerBinaryData.job = (byte)type;
		playerBinaryData.lv = characterListCharacterInfo.LV;
		playerBinaryData.custume[0] = characterListCharacterInfo.GloveItemCode;
		playerBinaryData.custume[1] = characterListCharacterInfo.HeadItemCode;
		playerBinaryData.custume[4] = characterListCharacterInfo.LowerItemCode;
		playerBinaryData.custume[2] = characterListCharacterInfo.ShoesItemCode;
		playerBinaryData.custume[6] = characterListCharacterInfo.LeftWeaponItemCode;
		playerBinaryData.custume[7] = characterListCharacterInfo.RightWeaponCode;
		playerBinaryData.custume[3] = characterListCharacterInfo.ShoulderItemCode;
		playerBinaryData.custume[5] = characterListCharacterInfo.UpperItemCode;
		List<int> activeCodes = new List<int>();
		if (NetDataManager.Instance.myActiveSkillCode.ContainsKey(type))
		{
			for (int j = 0; j < NetDataManager.Instance.myActiveSkillCode[type].Count; j++)
			{
				activeCodes.Add(NetDataManager.Instance.myActiveSkillCode[type][j]);
			}
		}
		else
		{
			// Without owned skill data, four zero codes stand in, and the loop below skips every
			// one of them.
			for (int k = 0; k < 4; k++)
			{
				activeCodes.Add(0);
			}
		}
		// Active slots are cleared first, so a slot whose code is 0 stays 0.
		for (int l = 0; l < 4; l++)
		{
			playerBinaryData.activeskills[l] = 0;
		}
		for (int m = 0; m < activeCodes.Count; m++)
		{
			if (activeCodes[m] == 0)
			{
				continue;
			}
			skillinfo skill = DataLoader.m_CharacterSkill.GetCharacterSkill().GetSkill(activeCodes[m]);
			int skillLevel = 1;
			if (skill != null)
			{
				// Reached only for a non-zero code, which can come only from myActiveSkillCode, so
				// the entry for this job exists. The level comes from the same index in
				// myActiveSkillLevel; if the skill is not in the table, the level stays 1.
				for (int n = 0; n < NetDataManager.Instance.myActiveSkillCode[type].Count; n++)
				{
					if (skill.id == NetDataManager.Instance.myActiveSkillCode[type][n])
					{
						skillLevel = NetDataManager.Instance.myActiveSkillLevel[type][n];
						break;
					}
				}
			}
			playerBinaryData.activeskills[m] = (short)activeCodes[m];
			playerBinaryData.activeskillsLevel[m] = (byte)skillLevel;
		}
		List<int> passiveCodes = new List<int>();
		if (NetDataManager.Instance.myPasiveSkillCode.ContainsKey(type))
		{
			for (int i = 0; i < NetDataManager.Instance.myPasiveSkillCode[type].Count; i++)
			{
				passiveCodes.Add(NetDataManager.Instance.myPasiveSkillCode[type][i]);
			}
		}
		for (int i = 0; i < passiveCodes.Count; i++)
		{
			playerBinaryData.passiveskills[i] = (short)passiveCodes[i];
		}
		Net.PacketCharacterStatusAns characterState = NetDataManager.Instance.GetCharacterState(characterListCharacterInfo.CharacterIDX);
		playerBinaryData.userData = new Net.CharacterBinaryData(characterState);
		return playerBinaryData;
	}

	/// <summary>
	/// Builds the version-3 partner snapshot for four equip slots. An empty slot gets code 0, level
	/// 0 and a blank PetBinaryData. A filled slot gets its code, ability level, cached partner info
	/// (null if not cached), and the first three skill levels from the equip record.
	/// </summary>
	public PartnerBinaryData MakeBinaryInfoPet()
	{
		PartnerBinaryData partnerBinaryData = new PartnerBinaryData();
		partnerBinaryData.ver = 3;
		for (int i = 0; i < 4; i++)
		{
			if (NetDataManager.Instance.myEQPartner[i] == null)
			{
				partnerBinaryData.pCode[i] = 0;
				partnerBinaryData.pLv[i] = 0;
				partnerBinaryData.petData[i] = new Net.PetBinaryData();
				continue;
			}
			partnerBinaryData.pCode[i] = NetDataManager.Instance.myEQPartner[i].Code;
			partnerBinaryData.pLv[i] = NetDataManager.Instance.myEQPartner[i].AbilityLV;
			Net.PacketPartnerInfoAns value = null;
			NetDataManager.Instance.partnerInfo.TryGetValue(NetDataManager.Instance.myEQPartner[i].IDX, out value);
			partnerBinaryData.petData[i] = new Net.PetBinaryData(value);
			partnerBinaryData.petData[i].SkillLV[0] = NetDataManager.Instance.myEQPartner[i].SkillLV[0];
			partnerBinaryData.petData[i].SkillLV[1] = NetDataManager.Instance.myEQPartner[i].SkillLV[1];
			partnerBinaryData.petData[i].SkillLV[2] = NetDataManager.Instance.myEQPartner[i].SkillLV[2];
		}
		return partnerBinaryData;
	}

	/// <summary>
	/// Sends nothing until the tutorial step is past 4, the clan level is at least 1 and a local
	/// player exists. It rebuilds both snapshots and sends them together with Type 3 only when
	/// either differs from the last sent copy. It then keeps the new copies, so the same data is
	/// not sent twice.
	/// </summary>
	public void SendPlayerBinoryInfo()
	{
		if (NetDataManager.Instance.HavetoDo_TurorialStep <= 4)
		{
			return;
		}
		if (NetDataManager.Instance.userData.ClanLV < 1)
		{
			return;
		}
		if (Instance.localplayer == null)
		{
			return;
		}
		PlayerBinaryData playerData = MakeBinaryInfo(Instance.localplayer.player);
		PartnerBinaryData partnerData = MakeBinaryInfoPet();
		byte b = 0;
		if (playerData.IsDiff(Instance.playerbindata) || partnerData.IsDiff(Instance.petbindata))
		{
			b = 3;
		}
		if (b != 0)
		{
			Net.PacketAccounSetBINReq packetAccounSetBINReq = new Net.PacketAccounSetBINReq();
			packetAccounSetBINReq.Type = b;
			byte[] playerBuffer = playerData.serialize();
			byte[] partnerBuffer = partnerData.serialize();
			// BlockCopy throws if a serialized snapshot is longer than the packet's buffer.
			Buffer.BlockCopy(playerBuffer, 0, packetAccounSetBINReq.buffer, 0, playerBuffer.Length);
			Buffer.BlockCopy(partnerBuffer, 0, packetAccounSetBINReq.partnerBuffer, 0, partnerBuffer.Length);
			Networker.Instance.mIOCPClient.send(packetAccounSetBINReq);
			Instance.playerbindata = playerData;
			Instance.petbindata = partnerData;
		}
	}

	/// <summary>
	/// Setting Success_Result at once also ends SendRaidBossHitDamage, whose loop accepts only
	/// Start, Ing and Die. After one scaled second it advances the tutorial if it is at step 13,
	/// then opens the success popup with the answer.
	/// </summary>
	public IEnumerator DelayPacketRaidBossGetRewardReq(Net.PacketRaidBossGetRewardAns ansMsg)
	{
		DungeonManager.SetGameState(E_GAME_STATE.Success_Result);
		yield return new WaitForSeconds(1f);
		if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 13)
		{
			TutorialManager.Instance.SendNEXT_thisState();
		}
		RaidBossSuccessPopup raidBossSucessUI = BiSingleton<UIMgr>.Instance.OpenPopUp("RaidBossSuccessPopup", true) as RaidBossSuccessPopup;
		raidBossSucessUI.SetData(ansMsg);
	}

	/// <summary>
	/// Acts only for AccountType 3. An index missing from the achievement table is logged instead
	/// of sent.
	/// </summary>
	public void UnlockGoogleAchievement(int achIndex)
	{
		if (NetDataManager.Instance.AccountType == 3)
		{
			AchievementData.Achievement data = DataLoader.m_Achievement.GetData(achIndex);
			if (data != null)
			{
				GoogleManager.Instance.UnlockAchievement(data.GlobalGoogleId);
			}
			else
			{
				Debug.LogError(">>>>> Not Exist Achievement Index :" + achIndex);
			}
		}
	}

	/// <summary>
	/// SkillNotUseCheck runs before SkillDelayCheck in each frame.
	/// </summary>
	private void LogicUpdate()
	{
		if (!(Instance.localplayer == null) && mCoolTime.Count != 0)
		{
			SkillNotUseCheck();
			SkillDelayCheck();
		}
	}

	/// <summary>
	/// Positions captured by InitUserPosition, keyed by Player; pets are keyed by their script.
	/// </summary>
	private Dictionary<Player, Vector3> dicUserPosition = new Dictionary<Player, Vector3>();

	/// <summary>
	/// Clears the map, then records the local player and its pets, then the battle player and its
	/// pets. Null pets are skipped. Add throws if the same Player appears twice.
	/// </summary>
	public void InitUserPosition()
	{
		dicUserPosition.Clear();
		if (localplayer != null)
		{
			dicUserPosition.Add(localplayer, localplayer.transform.position);
			for (int i = 0; i < localplayer.m_lstPet.Count; i++)
			{
				if (localplayer.m_lstPet[i] != null && !(localplayer.m_lstPet[i].script == null))
				{
					dicUserPosition.Add(localplayer.m_lstPet[i].script, localplayer.m_lstPet[i].script.transform.position);
				}
			}
		}
		if (!(battlePlayer != null))
		{
			return;
		}
		dicUserPosition.Add(battlePlayer, battlePlayer.transform.position);
		for (int j = 0; j < battlePlayer.m_lstPet.Count; j++)
		{
			if (battlePlayer.m_lstPet[j] != null && !(battlePlayer.m_lstPet[j].script == null))
			{
				dicUserPosition.Add(battlePlayer.m_lstPet[j].script, battlePlayer.m_lstPet[j].script.transform.position);
			}
		}
	}

	/// <summary>
	/// On a miss TryGetValue sets the out value to its default, so an unknown user gets
	/// Vector3.zero.
	/// </summary>
	public Vector3 GetUserPopsition(Player user)
	{
		Vector3 value = Vector3.zero;
		dicUserPosition.TryGetValue(user, out value);
		return value;
	}

	/// <summary>
	/// Rebuilds skillinfoList from the current job's battle skill codes. Zero codes and codes
	/// missing from the table are dropped, so the list holds no nulls and can be shorter than the
	/// code list. In DUNGEON mode it also creates one object per skill, named
	/// "_TestUserSlotSkillInfo_0", "_1" and so on. Call it before InitCoolTime, which reads this
	/// list.
	/// </summary>
	public void BattleSkillSet()
	{
		Instance.localplayer.m_DicSkillSlotID.Clear();
		Instance.localplayer.m_DicSkillSlotLevel.Clear();
		Instance.skillinfoList.Clear();
		for (int i = 0; i < NetDataManager.Instance.BattleActiveSkillCode[Instance.localplayer.player].Count; i++)
		{
			int key = NetDataManager.Instance.BattleActiveSkillCode[Instance.localplayer.player][i];
			skillinfo skillinfo = null;
			if (key != 0)
			{
				skillinfo = DataLoader.m_CharacterSkill.GetCharacterSkill().GetSkill(key);
			}
			if (skillinfo != null)
			{
				Instance.skillinfoList.Add(skillinfo);
			}
		}
		if (Instance.m_eGameMode == E_GAME_MODE.DUNGEON)
		{
			for (int j = 0; j < Instance.skillinfoList.Count; j++)
			{
				if (Instance.skillinfoList[j] != null)
				{
					GameObject slotInfoObject = new GameObject();
					slotInfoObject.AddComponent<TestUserSlotSkillInfo>();
					slotInfoObject.GetComponent<TestUserSlotSkillInfo>().SetData(Instance.skillinfoList[j]);
					slotInfoObject.name = new StringBuilder().AppendFormat("_TestUserSlotSkillInfo_{0}", j).ToString();
				}
			}
		}
	}

	/// <summary>
	/// Copies the code list so later edits to NetDataManager's list do not reach the player. If no
	/// list exists for the job, it sets trybutfail_PassiveSkillSet and asks the server for the
	/// owned skills, but only when LastRquest_CharacterIDX is 0.
	/// </summary>
	public void PassiveSkillSet()
	{
		if (NetDataManager.Instance.BattlePasiveSkillCode.ContainsKey(Instance.localplayer.player))
		{
			trybutfail_PassiveSkillSet = false;
			Instance.localplayer.m_PassiveSkill = new List<int>(NetDataManager.Instance.BattlePasiveSkillCode[Instance.localplayer.player]);
		}
		else
		{
			trybutfail_PassiveSkillSet = true;
			if (NetDataManager.Instance.LastRquest_CharacterIDX == 0)
			{
				Net.PacketSkillOwnListReq packetSkillOwnListReq = new Net.PacketSkillOwnListReq();
				packetSkillOwnListReq.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
				packetSkillOwnListReq.Readtype = 1;
				Networker.Instance.mIOCPClient.send(packetSkillOwnListReq);
			}
		}
	}

	/// <summary>
	/// Restarts a cooldown at its full length; an unknown name is ignored.
	/// </summary>
	public void CoolTimeStart(string skillName)
	{
		CoolTime value;
		if (mCoolTime.TryGetValue(skillName, out value))
		{
			mCoolTime[skillName].currentCoolTime = mCoolTime[skillName].maxCoolTime;
		}
	}

	/// <summary>
	/// Dodge gets 1 second, and Friend gets 120 seconds only when a friend player exists. Each
	/// skill's cooldown is cut by m_fDecCoolDown percent: a 10-second skill with 20 gives 10 - 2 =
	/// 8. The flag passed is true only for the skill entries. Two skills with the same engname make
	/// Add throw.
	/// </summary>
	public void InitCoolTime()
	{
		mCoolTime.Clear();
		mCoolTime.Add("Dodge", new CoolTime(1f, false));
		if (Instance.LocalFriendPlayer != null)
		{
			mCoolTime.Add("Friend", new CoolTime(120f, false));
		}
		for (int i = 0; i < Instance.skillinfoList.Count; i++)
		{
			if (Instance.skillinfoList[i] != null)
			{
				float decRate = Instance.localplayer.m_fDecCoolDown * 0.01f;
				float skillCoolTime = Instance.skillinfoList[i].Cooltime - Instance.skillinfoList[i].Cooltime * decRate;
				mCoolTime.Add(Instance.skillinfoList[i].engname, new CoolTime(skillCoolTime, true));
			}
		}
	}

	/// <summary>
	/// Affects only entries marked isSkill. A time of 0 sets the remaining time to -1, below the
	/// ready threshold. Any other time is subtracted with no lower bound: 5 seconds left minus 2
	/// leaves 3.
	/// </summary>
	public void AllSkillDelayClear(string notClearEngname, float time)
	{
		foreach (KeyValuePair<string, CoolTime> item in mCoolTime)
		{
			if (!item.Value.isSkill)
			{
				continue;
			}
			if (time == 0f)
			{
				item.Value.currentCoolTime = -1f;
			}
			else
			{
				item.Value.currentCoolTime -= time;
			}
		}
	}

	/// <summary>
	/// Clamps at zero, so 1.5 seconds left minus 3 leaves 0.
	/// </summary>
	public void SkillDelayShortening(string engname, float time)
	{
		CoolTime value;
		if (mCoolTime.TryGetValue(engname, out value))
		{
			mCoolTime[engname].currentCoolTime -= time;
			if (mCoolTime[engname].currentCoolTime < 0f)
			{
				mCoolTime[engname].currentCoolTime = 0f;
			}
		}
	}
	/// <summary>
	/// Counts down each active entry by the frame's deltaTime and clamps it at zero. When a skill
	/// finishes, isEffectShow is cleared so its button replays the cooldown-done animation. Friend
	/// and Dodge are not cleared here. For entries bound to a button, the icon fill is remaining
	/// over maximum: 3 of 8 seconds gives 0.375.
	/// </summary>
	private void SkillDelayCheck()
	{
		foreach (KeyValuePair<string, CoolTime> item in mCoolTime)
		{
			if (!item.Value.isNotUpdate && item.Value.currentCoolTime > 0f)
			{
				item.Value.currentCoolTime -= Time.deltaTime;
				if (item.Value.currentCoolTime <= 0f)
				{
					item.Value.currentCoolTime = 0f;
					if (item.Key != "Friend" && item.Key != "Dodge")
					{
						item.Value.isEffectShow = false;
					}
				}
			}
			if (item.Value.button == null)
			{
				continue;
			}
			Transform buttonTransform = item.Value.button.transform;
			if (buttonTransform.FindChild("CoolTimeIconImage") != null)
			{
				UISprite coolTimeIcon = buttonTransform.FindChild("CoolTimeIconImage").GetComponent<UISprite>();
				float fillAmount = item.Value.currentCoolTime / item.Value.maxCoolTime;
				coolTimeIcon.fillAmount = fillAmount;
			}
			Transform screenEffect = buttonTransform.FindChild("Screen");
			if (screenEffect != null && !item.Value.isEffectShow)
			{
				item.Value.isEffectShow = true;
				// The clip restarts from time 0 if it is already playing, so a quick second finish
				// still shows the full animation.
				if (screenEffect.animation != null && screenEffect.animation.GetClip("skill1_cooldowndone") != null)
				{
					if (screenEffect.animation.IsPlaying("skill1_cooldowndone"))
					{
						screenEffect.animation["skill1_cooldowndone"].time = 0f;
						screenEffect.animation.Play("skill1_cooldowndone");
					}
					else
					{
						screenEffect.animation.Play("skill1_cooldowndone");
					}
				}
			}
		}
	}

	/// <summary>
	/// True means the entry exists and has no time left. A name that is still cooling down, or is
	/// unknown, gives false.
	/// </summary>
	public bool IsCoolTime(string name)
	{
		CoolTime value;
		if (mCoolTime.TryGetValue(name, out value) && mCoolTime[name].currentCoolTime <= 0f)
		{
			return true;
		}
		return false;
	}

	private void SkillNotUseCheck()
	{
		Color color = default(Color);
		foreach (KeyValuePair<string, CoolTime> item in mCoolTime)
		{
			if (!item.Value.isSkill)
			{
				continue;
			}
			if (!Instance.localplayer.IsCanSkill())
			{
				color = new Color(1f, 0.23f, 0.23f);
				continue;
			}
			if (item.Value.currentCoolTime > 0f)
			{
				color = new Color(0.35f, 0.35f, 0.35f);
				continue;
			}
			skillinfo skillinfo = FindSkillInfo(item.Key);
			if (skillinfo != null)
			{
				if (skillinfo.ConsumeValue[0] < 0 && Instance.localplayer.m_mp < Math.Abs(skillinfo.ConsumeValue[0]))
				{
					color = new Color(1f, 0.23f, 0.23f);
				}
				else
				{
					color = new Color(1f, 1f, 1f);
				}
			}
			else
			{
				color = new Color(1f, 1f, 1f);
			}
		}
	}

	/// <summary>
	/// Returns the first battle skill whose engname matches, or null.
	/// </summary>
	private skillinfo FindSkillInfo(string name)
	{
		for (int i = 0; i < Instance.skillinfoList.Count; i++)
		{
			if (Instance.skillinfoList[i] != null && Instance.skillinfoList[i].engname == name)
			{
				return Instance.skillinfoList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// For each of the four lobby characters: copies its costume codes into slot order, reloads the
	/// model, attaches its status and the shared item status, then recalculates abilities.
	/// characterList and lobbyplayer must both have four entries.
	/// </summary>
	public void LobbyPlayerPartsReset()
	{
		for (int i = 0; i < 4; i++)
		{
			Instance.lobbyplayer[i].changepartsarray[0] = NetDataManager.Instance.characterList[i].GloveItemCode;
			Instance.lobbyplayer[i].changepartsarray[1] = NetDataManager.Instance.characterList[i].HeadItemCode;
			Instance.lobbyplayer[i].changepartsarray[4] = NetDataManager.Instance.characterList[i].LowerItemCode;
			Instance.lobbyplayer[i].changepartsarray[2] = NetDataManager.Instance.characterList[i].ShoesItemCode;
			Instance.lobbyplayer[i].changepartsarray[6] = NetDataManager.Instance.characterList[i].LeftWeaponItemCode;
			Instance.lobbyplayer[i].changepartsarray[7] = NetDataManager.Instance.characterList[i].RightWeaponCode;
			Instance.lobbyplayer[i].changepartsarray[3] = NetDataManager.Instance.characterList[i].ShoulderItemCode;
			Instance.lobbyplayer[i].changepartsarray[5] = NetDataManager.Instance.characterList[i].UpperItemCode;
			Instance.lobbyplayer[i].Load(false);
			Instance.lobbyplayer[i].m_CharacterStatus = NetDataManager.Instance.GetCharacterState(NetDataManager.Instance.characterList[i].CharacterIDX);
			Instance.lobbyplayer[i].m_ItemStatus = NetDataManager.Instance.ItemStatus;
			Instance.lobbyplayer[i].CalcAbility();
		}
	}

	/// <summary>
	/// Slot order: 0 glove, 1 head, 2 shoes, 3 shoulder, 4 lower, 5 upper, 6 left weapon, 7 right
	/// weapon.
	/// </summary>
	public void CharacterPartsReset(int index)
	{
		Instance.localplayerparts[0] = NetDataManager.Instance.playCharacter.GloveItemCode;
		Instance.localplayerparts[1] = NetDataManager.Instance.playCharacter.HeadItemCode;
		Instance.localplayerparts[4] = NetDataManager.Instance.playCharacter.LowerItemCode;
		Instance.localplayerparts[2] = NetDataManager.Instance.playCharacter.ShoesItemCode;
		Instance.localplayerparts[6] = NetDataManager.Instance.playCharacter.LeftWeaponItemCode;
		Instance.localplayerparts[7] = NetDataManager.Instance.playCharacter.RightWeaponCode;
		Instance.localplayerparts[3] = NetDataManager.Instance.playCharacter.ShoulderItemCode;
		Instance.localplayerparts[5] = NetDataManager.Instance.playCharacter.UpperItemCode;
	}

	/// <summary>
	/// Makes characterList[index] the played character. Outside the lobby it replaces the live
	/// player object and keeps its position and rotation. In a lobby change it reuses the prebuilt
	/// lobby player after clearing the previous job's skill caches. Both paths then set control,
	/// level and passives, reset input and UI, and save the index under "SelectCharacter".
	/// </summary>
	public void ChangeCharacter(int index, bool lobbyChange = false)
	{
		NetDataManager.Instance.playCharacter = NetDataManager.Instance.characterList[index];
		Instance.m_selectedcharacter = NetDataManager.Instance.playCharacter.Job;
		if (!lobbyChange)
		{
			NetDataManager.Instance.item.Remove(2);
			Vector3 position = Instance.localplayer.transform.position;
			Quaternion rotation = Instance.localplayer.transform.rotation;
			// The old object is destroyed before the new model loads. The saved position and
			// rotation are put back afterwards.
			UnityEngine.Object.Destroy(Instance.localplayer.gameObject);
			Instance.localplayer = null;
			Instance.CharacterPartsReset(index);
			GameObject playerObject = BiSingleton<LoadingMgr>.Instance.LoadResourceDirectAB("04.Models/", "Pc/" + Instance.jobname[Instance.m_selectedcharacter] + "-", true, false) as GameObject;
			Player player = playerObject.GetComponent<Player>();
			CharacterController characterController = playerObject.AddComponent<CharacterController>();
			characterController.center = new Vector3(0f, 1f, 0f);
			characterController.radius = 0.5f;
			characterController.height = 2f;
			for (int i = 0; i < 8; i++)
			{
				player.changepartsarray[i] = Instance.localplayerparts[i];
			}
			player.Load(false);
			Instance.localplayer = player;
			Instance.localplayer.transform.position = position;
			Instance.localplayer.transform.rotation = rotation;
		}
		else
		{
			NetDataManager.Instance.item.Remove(2);
			NetDataManager.Instance.skillActiveBuyList.Clear();
			// These removals run before localplayer is switched, so player still names the
			// previous job.
			NetDataManager.Instance.myActiveSkillCode.Remove(Instance.localplayer.player);
			NetDataManager.Instance.myPasiveSkillCode.Remove(Instance.localplayer.player);
			Instance.localplayer = Instance.lobbyplayer[index];
			Instance.CharacterPartsReset(index);
		}
		if (Instance.IsLobby())
		{
			Instance.localplayer.enableControl(false);
		}
		else
		{
			Instance.localplayer.enableControl(true);
		}
		BiSingleton<UIMgr>.Instance.SendEvent("GAME_Reset");
		Instance.localplayer.m_Level = NetDataManager.Instance.playCharacter.LV;
		// PassiveSkillSet reads localplayer.player, so it must come after the new player is in
		// place.
		Instance.PassiveSkillSet();
		Instance.padaxis = Vector2.zero;
		Instance.m_IsDungeonSuccess = false;
		Networker.Instance.OpenErrPopup();
		if (!Instance.IsLobby())
		{
			BiSingleton<CameraMgr>.Instance.GameStart();
		}
		BiUtil.SetInt("SelectCharacter", index);
	}

	/// <summary>
	/// A substring match on the scene name. currentscene must not be null; unlike Update, these
	/// checks have no guard.
	/// </summary>
	public bool IsVillage()
	{
		if (Instance.currentscene.Contains("Village"))
		{
			return true;
		}
		return false;
	}

	public bool IsTown()
	{
		if (Instance.currentscene.Contains("Village") || Instance.currentscene.Contains("Lobby"))
		{
			return true;
		}
		return false;
	}

	public bool IsLobby()
	{
		if (Instance.currentscene.Contains("Lobby"))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Types 1 to 6 have a sprite; any other value gives an empty string.
	/// </summary>
	public string GetSpriteNameByBuyType(int type)
	{
		string result = string.Empty;
		switch (type)
		{
		case 1:
			result = "Bg_Gold1";
			break;
		case 2:
			result = "Bg_Gem1";
			break;
		case 3:
			result = "Bg_Medal1";
			break;
		case 4:
			result = "Arena-coin";
			break;
		case 5:
			result = "Priosn-coin";
			break;
		case 6:
			result = "World-coin";
			break;
		}
		return result;
	}

	public string GetSpriteNameByGrade(int type)
	{
		string result = string.Empty;
		switch (type)
		{
		case 0:
			result = string.Empty;
			break;
		case 1:
			result = "Box-Dclass";
			break;
		case 2:
			result = "Box-Cclass";
			break;
		case 3:
			result = "Box-Bclass";
			break;
		case 4:
			result = "Box-Aclass";
			break;
		case 5:
			result = "Box-Sclass";
			break;
		case 6:
			result = "Box-SSclass";
			break;
		}
		return result;
	}

	/// <summary>
	/// Jobs 1 to 16 map to localization key 100011 + job, so job 2 reads key 100013. Any other
	/// value gives an empty string.
	/// </summary>
	public string GetJobInfoByJob(int type)
	{
		string result = string.Empty;
		switch (type)
		{
		case 1:
			result = BiLocalization.Get(100012);
			break;
		case 2:
			result = BiLocalization.Get(100013);
			break;
		case 3:
			result = BiLocalization.Get(100014);
			break;
		case 4:
			result = BiLocalization.Get(100015);
			break;
		case 5:
			result = BiLocalization.Get(100016);
			break;
		case 6:
			result = BiLocalization.Get(100017);
			break;
		case 7:
			result = BiLocalization.Get(100018);
			break;
		case 8:
			result = BiLocalization.Get(100019);
			break;
		case 9:
			result = BiLocalization.Get(100020);
			break;
		case 10:
			result = BiLocalization.Get(100021);
			break;
		case 11:
			result = BiLocalization.Get(100022);
			break;
		case 12:
			result = BiLocalization.Get(100023);
			break;
		case 13:
			result = BiLocalization.Get(100024);
			break;
		case 14:
			result = BiLocalization.Get(100025);
			break;
		case 15:
			result = BiLocalization.Get(100026);
			break;
		case 16:
			result = BiLocalization.Get(100027);
			break;
		}
		return result;
	}

	/// <summary>
	/// Only jobs 1 to 4 have an icon; any other job gives an empty string.
	/// </summary>
	public string GetCharIconByJob(int type)
	{
		string result = string.Empty;
		switch (type)
		{
		case 1:
			result = "iconGuardianCir";
			break;
		case 2:
			result = "iconMageCir";
			break;
		case 3:
			result = "iconBerserkerCir";
			break;
		case 4:
			result = "iconHunterCir";
			break;
		}
		return result;
	}

	public string GetCharIcon2ByJob(int type)
	{
		string result = string.Empty;
		switch (type)
		{
		case 1:
			result = "iconGuardian";
			break;
		case 2:
			result = "iconMage";
			break;
		case 3:
			result = "iconBerserker";
			break;
		case 4:
			result = "iconHunter";
			break;
		}
		return result;
	}

	/// <summary>
	/// Looks up the charge for the next refresh. After two refreshes it reads entry 3. Returns 0
	/// when the table has no entry.
	/// </summary>
	public int GetRefreshNeedCubic()
	{
		int result = 0;
		int refreshCnt = NetDataManager.Instance.jipsyRefreshCount;
		ChargeCostData chargeCost = ChargeCostTable.GetChargeCost(E_CHARGE_COST_TYPE.InitShop, refreshCnt + 1);
		if (chargeCost != null)
		{
			result = chargeCost.Consume;
		}
		return result;
	}

	/// <summary>
	/// Integer division keeps the digits above the fifth, so 250001 gives 2.
	/// </summary>
	public int GetItemTypeByCode(int code)
	{
		return code / 100000;
	}

	/// <summary>
	/// TestManager.AITest chooses PetAI2 or PetAI. The component is added once and then reused, and
	/// parent is set in both cases (null is allowed). The other pet helpers look up the component
	/// under the same flag, so it must not change between calls.
	/// </summary>
	public void AddPetAI(GameObject gameObject, GameObject parent = null)
	{
		if (!gameObject)
		{
			return;
		}
		if (TestManager.Instance.AITest)
		{
			if (gameObject.GetComponent<PetAI2>() == null)
			{
				gameObject.AddComponent<PetAI2>();
			}
			gameObject.GetComponent<PetAI2>().parent = parent;
		}
		else
		{
			if (gameObject.GetComponent<PetAI>() == null)
			{
				gameObject.AddComponent<PetAI>();
			}
			gameObject.GetComponent<PetAI>().parent = parent;
		}
	}

	/// <summary>
	/// Needs the AI component that AddPetAI added under the same AITest setting; nothing here
	/// checks that it exists.
	/// </summary>
	public void InitPetSkill(GameObject gameObject, int[] skillId, int[] skillLv)
	{
		if ((bool)gameObject)
		{
			if (TestManager.Instance.AITest)
			{
				gameObject.GetComponent<PetAI2>().initskill(skillId, skillLv);
			}
			else
			{
				gameObject.GetComponent<PetAI>().initskill(skillId, skillLv);
			}
		}
	}

	/// <summary>
	/// Returns null unless the object has a Pet. index must be within the AI's skill list.
	/// </summary>
	public AiSkillInfo GetPetSkill(GameObject gameObject, int index)
	{
		if ((bool)gameObject)
		{
			Pet pet = gameObject.GetComponent<Pet>();
			if ((bool)pet)
			{
				if (TestManager.Instance.AITest)
				{
					return pet.GetComponent<PetAI2>().skillList[index];
				}
				return pet.GetComponent<PetAI>().skillList[index];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns null when the object has no AI of the type chosen by AITest.
	/// </summary>
	public List<AiSkillInfo> GetPetSkillList(GameObject gameObject)
	{
		if (TestManager.Instance.AITest)
		{
			PetAI2 ai = gameObject.GetComponent<PetAI2>();
			if (ai != null)
			{
				return ai.skillList;
			}
		}
		else
		{
			PetAI ai = gameObject.GetComponent<PetAI>();
			if (ai != null)
			{
				return ai.skillList;
			}
		}
		return null;
	}

	public GameObject GetPetTarget(GameObject gameObject)
	{
		if ((bool)gameObject)
		{
			if (TestManager.Instance.AITest)
			{
				return gameObject.GetComponent<PetAI2>().m_target;
			}
			return gameObject.GetComponent<PetAI>().m_target;
		}
		return null;
	}

	/// <summary>
	/// Same pattern as AddPetAI, using PlayerAI2 or PlayerAi for a friend player.
	/// </summary>
	public void AddFriendAI(GameObject gameObject, GameObject parent)
	{
		if (!gameObject)
		{
			return;
		}
		if (TestManager.Instance.AITest)
		{
			if (gameObject.GetComponent<PlayerAI2>() == null)
			{
				gameObject.AddComponent<PlayerAI2>();
			}
			gameObject.GetComponent<PlayerAI2>().parent = parent;
		}
		else
		{
			if (gameObject.GetComponent<PlayerAi>() == null)
			{
				gameObject.AddComponent<PlayerAi>();
			}
			gameObject.GetComponent<PlayerAi>().parent = parent;
		}
	}

	public void InitFriendSkill(GameObject gameObject, string skillName)
	{
		if ((bool)gameObject)
		{
			if (TestManager.Instance.AITest)
			{
				PlayerAI2 ai = gameObject.GetComponent<PlayerAI2>();
				if (ai != null)
				{
					ai.addskill(skillName);
				}
			}
			else
			{
				PlayerAi ai = gameObject.GetComponent<PlayerAi>();
				if (ai != null)
				{
					ai.addskill(skillName);
				}
			}
		}
	}

	public void SortFriendSkill(GameObject gameObject)
	{
		if ((bool)gameObject)
		{
			if (TestManager.Instance.AITest)
			{
				PlayerAI2 ai = gameObject.GetComponent<PlayerAI2>();
				if (ai != null)
				{
					ai.sortskill();
				}
			}
			else
			{
				PlayerAi ai = gameObject.GetComponent<PlayerAi>();
				if (ai != null)
				{
					ai.sortskill();
				}
			}
		}
	}

	public Dictionary<string, AiSkillInfo> GetFriendSkillList(GameObject gameObject)
	{
		if ((bool)gameObject)
		{
			if (TestManager.Instance.AITest)
			{
				PlayerAI2 ai = gameObject.GetComponent<PlayerAI2>();
				if (ai != null)
				{
					return ai.skills;
				}
			}
			else
			{
				PlayerAi ai = gameObject.GetComponent<PlayerAi>();
				if (ai != null)
				{
					return ai.skills;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Checks for both AI types, whatever AITest is set to.
	/// </summary>
	public bool IsFriend(GameObject gameObject)
	{
		if (gameObject.GetComponent<PlayerAI2>() != null)
		{
			return true;
		}
		if (gameObject.GetComponent<PlayerAi>() != null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns false when the object is missing or has no AI of the selected type.
	/// </summary>
	public bool IsPossibleAttack(GameObject gameObject)
	{
		if ((bool)gameObject)
		{
			if (TestManager.Instance.AITest)
			{
				PlayerAI2 ai = gameObject.GetComponent<PlayerAI2>();
				if (ai != null)
				{
					return ai.checkvisibleattack();
				}
			}
			else
			{
				PlayerAi ai = gameObject.GetComponent<PlayerAi>();
				if (ai != null)
				{
					return ai.checkvisibleattack();
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Rotates tarVec about orgVec in the XZ plane by angle degrees, keeping tarVec's height. From
	/// origin (0,0,0), target (1,0,0) at 90 degrees becomes (0,0,1): x = 1·cos90 - 0 = 0, z =
	/// 1·sin90 + 0 = 1.
	/// </summary>
	public Vector3 RotatePosition(Vector3 orgVec, Vector3 tarVec, float angle)
	{
		Vector3 result = default(Vector3);
		float radian = angle * (float)Math.PI / 180f;
		float x = (tarVec.x - orgVec.x) * Mathf.Cos(radian) - (tarVec.z - orgVec.z) * Mathf.Sin(radian) + orgVec.x;
		float z = (tarVec.x - orgVec.x) * Mathf.Sin(radian) + (tarVec.z - orgVec.z) * Mathf.Cos(radian) + orgVec.z;
		result = new Vector3(x, tarVec.y, z);
		return result;
	}

	/// <summary>
	/// Looks up only a PlayerAI2 component, whatever AITest is set to. A friend using PlayerAi is
	/// left unchanged.
	/// </summary>
	public void ChangeFriendParent(GameObject parent)
	{
		if (Instance.LocalFriendPlayer != null)
		{
			PlayerAI2 ai = Instance.LocalFriendPlayer.GetComponent<PlayerAI2>();
			if (ai != null)
			{
				ai.parent = parent;
			}
		}
	}

	/// <summary>
	/// Any failure to find the label is logged and swallowed, so a missing child does not stop UI
	/// setup.
	/// </summary>
	/// <summary>
	/// The longer form BattleUI calls: the label settings after the key are the view's own, so only
	/// the text is set.
	/// </summary>
	public void LocalizeTextSet(Transform trans, string objname, int key, int spacing, bool shrink, int fontSize, bool bold, string format)
	{
		LocalizeTextSet(trans, objname, key);
	}

	public void LocalizeTextSet(Transform trans, string objname, int key)
	{
		try
		{
			UILabel label = trans.FindChild(objname).GetComponent<UILabel>();
			label.text = BiLocalization.Get(key);
			// ShrinkContent scales long text down to fit the label's box instead of overflowing.
			label.overflowMethod = UILabel.Overflow.ShrinkContent;
		}
		catch (Exception)
		{
			Debug.LogError("LocalizeTextSet fail");
		}
	}

	/// <summary>
	/// Uses the first event of the requested type. Discount types are stored as percentages, so 30
	/// becomes 0.3; the other types return EventValue as it is. Returns 1 when no matching event is
	/// active.
	/// </summary>
	public float GetRatioServerEventValue(ServerEventType _eventType)
	{
		float result = 1f;
		if (NetDataManager.Instance.EventChk != null && NetDataManager.Instance.EventChk.eventList != null)
		{
			for (int i = 0; i < NetDataManager.Instance.EventChk.eventList.Length; i++)
			{
				if (NetDataManager.Instance.EventChk.eventList[i].EventType != _eventType)
				{
					continue;
				}
				switch (_eventType)
				{
				case ServerEventType.ClanExpADD:
					result = NetDataManager.Instance.EventChk.eventList[i].EventValue;
					break;
				case ServerEventType.EliteDropTwice:
					result = NetDataManager.Instance.EventChk.eventList[i].EventValue;
					break;
				case ServerEventType.NormalDropTwice:
					result = NetDataManager.Instance.EventChk.eventList[i].EventValue;
					break;
				case ServerEventType.EnchentDiscount:
					result = NetDataManager.Instance.EventChk.eventList[i].EventValue / 100f;
					break;
				case ServerEventType.EquipShopDiscount:
					result = NetDataManager.Instance.EventChk.eventList[i].EventValue / 100f;
					break;
				case ServerEventType.BattleRewardTwice:
					result = NetDataManager.Instance.EventChk.eventList[i].EventValue;
					break;
				case ServerEventType.UnderdungeonRewardTwice:
					result = NetDataManager.Instance.EventChk.eventList[i].EventValue;
					break;
				}
				// Leaves the loop after the first match, so a later event of the same type is
				// ignored.
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// True when any active event has the given type.
	/// </summary>
	public bool EnableServerEvent(ServerEventType _eventType)
	{
		bool result = false;
		if (NetDataManager.Instance.EventChk != null && NetDataManager.Instance.EventChk.eventList != null)
		{
			for (int i = 0; i < NetDataManager.Instance.EventChk.eventList.Length; i++)
			{
				if (NetDataManager.Instance.EventChk.eventList[i].EventType == _eventType)
				{
					result = true;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Types without a listed icon give an empty string.
	/// </summary>
	public string GetServerEventIcon(ServerEventType _eventType)
	{
		string result = string.Empty;
		switch (_eventType)
		{
		case ServerEventType.ClanExpADD:
			result = "Bg_Event6";
			break;
		case ServerEventType.EliteDropTwice:
			result = "Bg_Event0";
			break;
		case ServerEventType.NormalDropTwice:
			result = "Bg_Event1";
			break;
		case ServerEventType.EnchentDiscount:
			result = "Bg_Event4";
			break;
		case ServerEventType.EquipShopDiscount:
			result = "Bg_Event5";
			break;
		case ServerEventType.BattleRewardTwice:
			result = "Bg_Event3";
			break;
		case ServerEventType.UnderdungeonRewardTwice:
			result = "Bg_Event2";
			break;
		}
		return result;
	}

	/// <summary>
	/// Builds the player buff from monster skill 9999 and the pet buff from 9998. Either one is
	/// null if its skill or effect is missing.
	/// </summary>
	public void ArenaBuffInit()
	{
		mPlayerBuff = setArenaBuff(9999);
		mPetBuff = setArenaBuff(9998);
	}

	/// <summary>
	/// Takes the first effect slot whose type is 4 and builds a buff from its lifetime, value and
	/// tick. A tick of 0 or less becomes 1 second, and the base lifetime starts equal to the
	/// lifetime. Returns a clone, or null when the skill or such a slot is missing.
	/// </summary>
	public BUFF_STATUS setArenaBuff(int skillid)
	{
		MobSkillData data = DataLoader.m_MonsterSkillDataList.GetData(skillid);
		if (data == null)
		{
			return null;
		}
		BUFF_STATUS bUFF_STATUS = null;
		for (int i = 0; i < skillinfo.MAX_SKILL_EFFECT; i++)
		{
			if (data.effecttype[i] == 4)
			{
				BUFF_STATUS bUFF_STATUS2 = new BUFF_STATUS();
				bUFF_STATUS2.nSkillID = skillid;
				bUFF_STATUS2.fLifeTime = data.effectlifetime[i];
				bUFF_STATUS2.fSkillVal = data.effectvalue[i];
				bUFF_STATUS2.goAttacker = null;
				if (data.effecttic[i] > 0f)
				{
					bUFF_STATUS2.fGapTime = data.effecttic[i];
				}
				else
				{
					bUFF_STATUS2.fGapTime = 1f;
				}
				bUFF_STATUS2.fBaseLifeTime = bUFF_STATUS2.fLifeTime;
				bUFF_STATUS2.eType = (E_BUFF_TYPE)data.effecttype[i];
				bUFF_STATUS = bUFF_STATUS2.Clone();
				break;
			}
		}
		return bUFF_STATUS;
	}

	public void SetArenaBuffUpdateAll(int multi)
	{
		if (mPlayerBuff != null)
		{
			SetArenaBuffUpdate(ref mPlayerBuff, multi);
		}
		if (mPetBuff != null)
		{
			SetArenaBuffUpdate(ref mPetBuff, multi);
		}
	}

	/// <summary>
	/// Sets the value from the first slot whose type is 3: slot 0's value plus that slot's value
	/// times multi. With 10 and 5 and multi 3, the value is 10 + 15 = 25.
	/// </summary>
	public void SetArenaBuffUpdate(ref BUFF_STATUS _buff, int multi)
	{
		MobSkillData data = DataLoader.m_MonsterSkillDataList.GetData(_buff.nSkillID);
		if (data == null)
		{
			return;
		}
		for (int i = 0; i < skillinfo.MAX_SKILL_EFFECT; i++)
		{
			if (data.effecttype[i] == 3)
			{
				_buff.fSkillVal = data.effectvalue[0] + data.effectvalue[i] * multi;
				break;
			}
		}
	}

	public void ArenaBuffEnd()
	{
		mPlayerBuff = null;
		mPetBuff = null;
	}

	/// <summary>
	/// If the user already has a WeaponDamagePecent buff from this skill, its value and base are
	/// overwritten and abilities recalculated. Otherwise a clone of the buff is added. _gameBuff
	/// must not be null.
	/// </summary>
	private void UpdateBuff(Player user, BUFF_STATUS _gameBuff)
	{
		if (user == null)
		{
			return;
		}
		BUFF_STATUS buffID = user.GetBuffID(E_BUFF_TYPE.WeaponDamagePecent, _gameBuff.nSkillID);
		if (buffID != null)
		{
			buffID.fSkillVal = _gameBuff.fSkillVal;
			buffID.fSkillValBase = buffID.fSkillVal;
			user.CalcAbility();
		}
		else
		{
			user.SetBuffStatus(_gameBuff.Clone(), null, E_BUFF_POS.None);
		}
	}

	/// <summary>
	/// Applies the player buff to both fighters and the pet buff to each of their pets.
	/// battlePlayer must exist, because its pet list is read.
	/// </summary>
	public void ArenaBuffApply()
	{
		UpdateBuff(Instance.localplayer, mPlayerBuff);
		for (int i = 0; i < Instance.localplayer.m_lstPet.Count; i++)
		{
			if (!(Instance.localplayer.m_lstPet[i] == null) && !(Instance.localplayer.m_lstPet[i].script == null))
			{
				UpdateBuff(Instance.localplayer.m_lstPet[i].script, mPetBuff);
			}
		}
		UpdateBuff(Instance.battlePlayer, mPlayerBuff);
		for (int j = 0; j < Instance.battlePlayer.m_lstPet.Count; j++)
		{
			if (!(Instance.battlePlayer.m_lstPet[j] == null) && !(Instance.battlePlayer.m_lstPet[j].script == null))
			{
				UpdateBuff(Instance.battlePlayer.m_lstPet[j].script, mPetBuff);
			}
		}
	}

	/// <summary>
	/// Appends rows for this battle: the local player and pets on Blue, the friend in world boss
	/// mode, and the opponent and pets in BATTLE mode or the crusader enemies on Red, all on Red.
	/// Nothing is added in the village or the tutorial. The list is not cleared here.
	/// </summary>
	public void SetStatsData()
	{
		if (Instance.m_eGameMode == E_GAME_MODE.VILLAGE || TutorialManager.Instance.bTutorialMode)
		{
			return;
		}
		AddStatsData(E_TEAM.Blue, Instance.localplayer, Instance.localplayer.m_Level);
		for (int i = 0; i < Instance.localplayer.m_lstPet.Count; i++)
		{
			if (Instance.localplayer.m_lstPet[i] != null)
			{
				PetData data = DataLoader.m_PetDataList.GetData(Instance.localplayer.m_lstPet[i].code);
				if (data != null)
				{
					int lv = Instance.localplayer.m_lstPet[i].Lv;
					AddStatsData(E_TEAM.Blue, data, lv);
				}
			}
		}
		if (Instance.m_eGameMode == E_GAME_MODE.WORLDBOSS && Instance.LocalFriendPlayer != null)
		{
			AddStatsData(E_TEAM.Blue, Instance.LocalFriendPlayer, Instance.LocalFriendPlayer.m_Level);
		}
		if (Instance.m_eGameMode == E_GAME_MODE.BATTLE)
		{
			AddStatsData(E_TEAM.Red, Instance.battlePlayer, Instance.battlePlayer.m_Level);
			for (int j = 0; j < Instance.battlePlayer.m_lstPet.Count; j++)
			{
				if (Instance.battlePlayer.m_lstPet[j] != null)
				{
					PetData data = DataLoader.m_PetDataList.GetData(Instance.battlePlayer.m_lstPet[j].code);
					int lv = Instance.battlePlayer.m_lstPet[j].Lv;
					// data is passed without a null check; a pet code missing from the table
					// reaches AddStatsData as null.
					AddStatsData(E_TEAM.Red, data, lv);
				}
			}
		}
		else if (Instance.m_eGameMode == E_GAME_MODE.CRUSADER)
		{
			for (int k = 0; k < Instance.m_CrusaderData.enemyCode.Length; k++)
			{
				PetData data = DataLoader.m_PetDataList.GetData(Instance.m_CrusaderData.enemyCode[k]);
				if (data != null)
				{
					int enemyLV = Instance.m_CrusaderData.enemyLV;
					AddStatsData(E_TEAM.Red, data, enemyLV);
				}
			}
		}
	}

	/// <summary>
	/// Only the first four jobs get an icon. instanceID stays 0 so the first attacker that matches
	/// can claim the row.
	/// </summary>
	private void AddStatsData(E_TEAM team, Player player, int level)
	{
		StatsData statsData = new StatsData();
		switch (player.player)
		{
		case Job_Type.IS_JOB_GUARDIAN:
			statsData.iconname = "iconGuardian";
			break;
		case Job_Type.IS_JOB_MAGE:
			statsData.iconname = "iconMage";
			break;
		case Job_Type.IS_JOB_BERSERKER:
			statsData.iconname = "iconBerserker";
			break;
		case Job_Type.IS_JOB_HUNTER:
			statsData.iconname = "iconHunter";
			break;
		default:
			statsData.iconname = string.Empty;
			break;
		}
		statsData.team = team;
		statsData.job = player.player;
		statsData.petcode = 0;
		statsData.level = level;
		statsData.name = UIBehaviour.SetCharName((byte)player.player).ToString();
		statsData.grade = 0;
		statsData.damage = 0.0;
		Instance.statsList.Add(statsData);
	}

	/// <summary>
	/// job is left at 0, which no player row uses, so the job lookup never returns a pet row.
	/// </summary>
	private void AddStatsData(E_TEAM team, PetData petData, int level)
	{
		StatsData statsData = new StatsData();
		statsData.team = team;
		statsData.job = default(Job_Type);
		statsData.petcode = petData.ID;
		statsData.level = level;
		statsData.name = petData.Name;
		statsData.iconname = petData.iconFileName;
		statsData.grade = petData.Grade;
		statsData.damage = 0.0;
		Instance.statsList.Add(statsData);
	}

	/// <summary>
	/// Pets are checked before players. Pet damage goes to its own row by pet id, team and
	/// instance. If the pet has no row but has a summoner id, the damage goes to the first row with
	/// that pet code and team. Player damage goes to the row for its job and team.
	/// </summary>
	public void UpdateStatsData(float damage, GameObject attacker)
	{
		if (!(attacker == null) && Instance.statsList.Count != 0)
		{
			Player attackerPlayer = attacker.GetComponent<Player>();
			Pet attackerPet = attacker.GetComponent<Pet>();
			int instanceID = attacker.GetInstanceID();
			if (attackerPet != null)
			{
				StatsData statsData = GetStatsData(attackerPet.m_Data.ID, attackerPet.m_eTeam, instanceID);
				if (statsData != null)
				{
					statsData.damage += Convert.ToDouble(damage);
				}
				else if (attackerPet.m_SummonerId != 0)
				{
					StatsData summonerStats = FindStatsDataByPetCode(attackerPet.m_SummonerId, attackerPet.m_eTeam);
					if (summonerStats != null)
					{
						summonerStats.damage += Convert.ToDouble(damage);
					}
				}
			}
			else if ((bool)attackerPlayer)
			{
				StatsData statsData = GetStatsData(attackerPlayer.player, attackerPlayer.m_eTeam, instanceID);
				if (statsData != null)
				{
					statsData.damage += Convert.ToDouble(damage);
				}
			}
		}
	}

	/// <summary>
	/// Ignores instanceID and returns the first row with this pet code and team.
	/// </summary>
	private StatsData FindStatsDataByPetCode(int code, E_TEAM team)
	{
		for (int i = 0; i < Instance.statsList.Count; i++)
		{
			StatsData statsData = Instance.statsList[i];
			if (statsData.petcode == code && statsData.team == team)
			{
				return statsData;
			}
		}
		return null;
	}

	/// <summary>
	/// Rows bind to an attacker lazily. An unclaimed row (instanceID 0) is claimed by the first
	/// matching attacker; after that only that instance matches. With two blue Mage rows, instance
	/// 500 claims the first and instance 600 skips it and claims the second.
	/// </summary>
	private StatsData GetStatsData(Job_Type job, E_TEAM team, int instanceID)
	{
		for (int i = 0; i < Instance.statsList.Count; i++)
		{
			StatsData statsData = Instance.statsList[i];
			if (statsData.instanceID != 0 && statsData.instanceID != instanceID)
			{
				continue;
			}
			if (statsData.job == job && statsData.team == team)
			{
				if (statsData.instanceID == 0)
				{
					statsData.instanceID = instanceID;
				}
				return Instance.statsList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Same lazy binding as the job lookup, matched on pet code and team.
	/// </summary>
	private StatsData GetStatsData(int code, E_TEAM team, int instanceID)
	{
		for (int i = 0; i < Instance.statsList.Count; i++)
		{
			StatsData statsData = Instance.statsList[i];
			if (statsData.instanceID != 0 && statsData.instanceID != instanceID)
			{
				continue;
			}
			if (statsData.petcode == code && statsData.team == team)
			{
				if (statsData.instanceID == 0)
				{
					statsData.instanceID = instanceID;
				}
				return Instance.statsList[i];
			}
		}
		return null;
	}
}
