using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;
using Engine = UnityEngine.Player;

/// <summary>
/// Brings the game to a running dungeon the way the start and the quest screens do, without the
/// servers: the Start scene's lasting objects, the tables (DataLoader), the map bundle under
/// persistentDataPath (as the patch step leaves it, built from patch/), the account data the
/// sign-in leaves in NetDataManager, then what UserSelectPopupUI does on accept (OpenMap,
/// currentscene, addscene "DungeonMode", loadingscene.StartLoad).
/// </summary>
static class Dungeon
{
	static string RepoRoot([CallerFilePath] string file = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
	}

	/// <summary>
	/// The lasting objects, the tables, the map bundle and the connection; each part only if it is not there (other
	/// tests may have left their own start behind, which serves as well).
	/// </summary>
	public static void Boot()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.FrameTime = 1f / 30f;
		// BiSingleton stops answering for good once any copy of a manager was destroyed (isQuit), which earlier
		// tests that loaded their own start may have done; a test process is not quitting, so let them answer again.
		BiSingleton<SoundManager>.isQuit = false;
		BiSingleton<ZoneMng>.isQuit = false;
		BiSingleton<DungeonMap>.isQuit = false;
		BiSingleton<EffectMgr>.isQuit = false;
		BiSingleton<CameraMgr>.isQuit = false;
		BiSingleton<UIMgr>.isQuit = false;
		if (gamemanager.Instance == null || BiSingleton<UIMgr>.Instance == null || Networker.Instance == null)
		{
			Engine.LoadScene("Start");
			// No version check or patch step here: the start's own scene objects, without DownLoadApk's network part.
			DownLoadApk apk = Object.FindObjectOfType<DownLoadApk>();
			if (apk != null)
				apk.enabled = false;
			Engine.Step(1);
		}
		if (BiLocalization.isCanUse == false)
			new GameObject("BiLocalization").AddComponent<BiLocalization>();
		if (!DataLoader.isLoaded)
			DataLoader.LoadAll();
		TutorialManager.Instance.bTutorialMode = false;

		// The map bundle as PatchMgr saves it: persistentDataPath/Table/MapData.unity3d, a zip of the map files.
		string table = Path.Combine(Application.persistentDataPath, "Table");
		Directory.CreateDirectory(table);
		string bundle = Path.Combine(table, "MapData.unity3d");
		// Made afresh each time: another test's device may have left a bundle of its own there.
		if (File.Exists(bundle))
			File.Delete(bundle);
		ZipFile.CreateFromDirectory(Path.Combine(RepoRoot(), "patch", "Data", "Release", "Android", "Table", "1", "MapData.unity3d"), bundle);
		Run(BiSingleton<DungeonMap>.Instance.Load());

		if (!Connected())
			Connect();
	}

	static bool Connected()
	{
		try { return Networker.Instance.mIOCPClient != null && Networker.Instance.mIOCPClient.OnConnected(); }
		catch (NullReferenceException) { return false; }   // never connected: IOCPClient has no TcpClient yet
	}

	static System.Net.Sockets.TcpListener s_Sink;

	/// <summary>
	/// The game's connection (Networker/IOCPClient) to a local socket that takes what the game sends and answers
	/// nothing: the fight is local, and the few requests it makes (potion, achievement upload) go out as in a game.
	/// </summary>
	static void Connect()
	{
		if (s_Sink == null)
		{
			s_Sink = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			s_Sink.Start();
			new System.Threading.Thread(() =>
			{
				while (true)
				{
					System.Net.Sockets.TcpClient c = s_Sink.AcceptTcpClient();
					new System.Threading.Thread(() => { try { c.GetStream().CopyTo(Stream.Null); } catch (Exception) { } }) { IsBackground = true }.Start();
				}
			}) { IsBackground = true }.Start();
		}
		Networker.Instance.StartIOCPClient();
		Networker.Instance.mIOCPClient.Connect("127.0.0.1", (ushort)((System.Net.IPEndPoint)s_Sink.LocalEndpoint).Port, Networker.Instance);
	}

	/// <summary>Runs a coroutine of the game on gamemanager until it ends.</summary>
	public static void Run(IEnumerator routine)
	{
		bool done = false;
		gamemanager.Instance.StartCoroutine(Wrap(routine, () => done = true));
		for (int i = 0; i < 600 && !done; i++)
			Engine.Step(1);
		if (!done)
			throw new TimeoutException("coroutine did not end");
	}

	static IEnumerator Wrap(IEnumerator routine, Action then)
	{
		yield return gamemanager.Instance.StartCoroutine(routine);
		then();
	}

	/// <summary>The account data the sign-in and hero select leave behind (as the server stand-in sends them).</summary>
	static void Account(int job)
	{
		NetDataManager net = NetDataManager.Instance;
		net.characterList.Clear();
		// Each hero wears its start set (gamemanager.m_createcharactercustomlists), as the server stand-in gives it.
		int[] set = gamemanager.Instance.m_createcharactercustomlists;
		for (int j = 1; j <= 4; j++)
		{
			int b = (j - 1) * 8;
			net.characterList.Add(new Net.CharacterListCharacterInfo { CharacterIDX = 100 + j, Slot = (byte)j, Job = (byte)j, LV = 5,
				GloveItemCode = set[b], HeadItemCode = set[b + 1], ShoesItemCode = set[b + 2], ShoulderItemCode = set[b + 3],
				LowerItemCode = set[b + 4], UpperItemCode = set[b + 5], LeftWeaponItemCode = set[b + 6], RightWeaponCode = set[b + 7] });
		}
		net.playCharacter = net.characterList[job - 1];
		// CharacterStatusAns carries hundredths (Player.CalcAbility divides by 100).
		net.AddCharacterState(100 + job, new Net.PacketCharacterStatusAns { Atk = 7500, Def = 1500, Str = 1000, Dex = 1000, Vit = 1000, Int = 1000, HP = 10000, KnocP = 500 });
		for (int i = 0; i < net.myEQPartner.Length; i++)
			net.myEQPartner[i] = null;
		net.frienddata = null;
		// No helper picked (UserSelectPopupUI's choice): solo, so no invite popup after the clear.
		net.selectPeerList = null;
		DropItemInfo.m_RewardPartnerCode = 0;
		if (net.userData == null)
			net.userData = new Net.PacketWorldLoginAns { NickName = "Tester", ClanLV = 1 };
		// As OnProtocol.onSkillOwnList: two of the hero's skills in the battle slots, no passives.
		gamemanager.Job_Type type = (gamemanager.Job_Type)job;
		net.myActiveSkillCode[type] = new System.Collections.Generic.List<int> { job * 10000 + 100, job * 10000 + 200, 0, 0 };
		net.myActiveSkillLevel[type] = new System.Collections.Generic.List<int> { 1, 1, 0, 0 };
		net.BattleActiveSkillCode[type] = net.myActiveSkillCode[type];
		net.BattlePasiveSkillCode[type] = new System.Collections.Generic.List<int> { 0, 0, 0, 0, 0 };
		gamemanager.Instance.m_selectedcharacter = job;
	}

	/// <summary>Accepts quest `quest` with hero `job` (1-4), and partner `partner` (a PartnerData code) in the deck's
	/// first slot and skill `skill` (a CharacterSkill code) in the third battle slot if not 0, and runs frames until the
	/// dungeon is under way (Ing). With `skillAlone`, `skill` is the only battle skill (slot 1; the others empty).</summary>
	public static Player Enter(int job, int quest, int partner = 0, int skill = 0, bool skillAlone = false)
	{
		Boot();
		// A run before this one: DungeonManager's own clean-up of a run (as its End state does before the town loads).
		if (DungeonManager.m_eGameState != E_GAME_STATE.None)
		{
			DungeonManager.Reset();
			DungeonManager.m_eGameState = E_GAME_STATE.None;
			DungeonManager.m_eGameClearState = E_GAME_CLEAR_STATE.None;
		}
		Account(job);
		if (partner != 0)
			NetDataManager.Instance.myEQPartner[0] = new Net.PartnerInfo { IDX = 1, Code = partner, AbilityLV = 1, SkillLV = new short[] { 1, 1, 1 } };
		if (skill != 0 && skillAlone)
		{
			System.Collections.Generic.List<int> codes = NetDataManager.Instance.myActiveSkillCode[(gamemanager.Job_Type)job];
			codes[0] = skill;
			codes[1] = codes[2] = codes[3] = 0;
		}
		else if (skill != 0)
		{
			NetDataManager.Instance.myActiveSkillCode[(gamemanager.Job_Type)job][2] = skill;
			NetDataManager.Instance.myActiveSkillLevel[(gamemanager.Job_Type)job][2] = 1;
		}
		gamemanager gm = gamemanager.Instance;
		gm.m_eGameMode = E_GAME_MODE.DUNGEON;
		gm.prevscene = "Lobby";
		gm.currentscene = "Lobby";
		gm.m_playquestid = quest;
		gm.currentQuest = DataLoader.m_QuestDataList.GetData(quest);
		// As UserSelectPopupUI.onQuestAccept: the map first, then the scene and the mode component.
		BiSingleton<DungeonMap>.Instance.OpenMap("MapData/" + DataLoader.m_QuestDataList.GetData(quest).m_file);
		gm.currentscene = DataLoader.m_QuestDataList.GetData(quest).m_map;
		gm.addscene = "DungeonMode";
		gm.continueCount = 0;
		// The engine's log of the load goes into the failure message, if it fails.
		StringWriter log = new StringWriter();
		TextWriter was = Engine.Out;
		Engine.Out = log;
		try
		{
			loadingscene.StartLoad();
			for (int i = 0; i < 900 && DungeonManager.m_eGameState != E_GAME_STATE.Ing; i++)
			{
				Engine.Step(1);
				// The scene change may destroy a second SoundManager an earlier test's start left (see Boot).
				BiSingleton<SoundManager>.isQuit = false;
			}
		}
		finally
		{
			Engine.Out = was;
		}
		if (DungeonManager.m_eGameState != E_GAME_STATE.Ing)
		{
			string text = log.ToString();
			throw new InvalidOperationException("the dungeon did not start: " + DungeonManager.m_eGameState + "\n" + (text.Length > 4000 ? text.Substring(text.Length - 4000) : text));
		}
		return gm.localplayer;
	}

	public const string UI = "UIMgr/UI Root/DungeonUI/";
	public const string Pad = UI + "Bot_Left/Ani_2/PadController";
	public const string Attack = UI + "Bot_Right/Ani_3/Btn0";
	public const string Auto = UI + "Bottom/Ani_4/Box_Bot3";

	/// <summary>A console command, as the user types it (tap, press, drag, release, wait ...).</summary>
	public static void Do(string line)
	{
		float wait = Engine.Execute(line);
		if (wait > 0)
			Engine.RunFor(wait);
	}

	/// <summary>Holds the pad pushed up (away from the camera) for `seconds`.</summary>
	public static void Walk(float seconds)
	{
		Do("press " + Pad);
		Do("drag " + Pad + " 0 100");
		Engine.RunFor(seconds);
		Do("release " + Pad);
	}

	/// <summary>Runs frames until `done` holds or `seconds` of game time have passed; tells whether it held.</summary>
	public static bool RunUntil(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds; t += Engine.FrameTime)
		{
			if (done())
				return true;
			Engine.Step(1);
		}
		return done();
	}

	/// <summary>The monsters of a zone (as ZoneMng keeps them).</summary>
	public static System.Collections.Generic.List<Enemy> Monsters(int zone)
	{
		var list = new System.Collections.Generic.List<Enemy>();
		var objs = BiSingleton<ZoneMng>.Instance.GetObjectList(zone, eObjectType.Monster);
		if (objs != null)
			foreach (GameObject o in objs)
				list.Add(o.GetComponent<Enemy>());
		return list;
	}
}
