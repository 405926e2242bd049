using System;
using System.IO;
using System.Linq;
using System.Threading;
using GameObject = UnityEngine.GameObject;
using Engine = UnityEngine.Player;

/// <summary>
/// The quests' bench: the game's own quest screens opened from the town screen (GameUI
/// Btn_Request) in the Lobby, talking over TCP to the server stand-in run in this process (its own
/// ports) with the game's own IOCPClient. Until the start reaches the Lobby this stands in for the
/// login: a fresh account is made in the server's World and the client gets the account record and
/// hero list from the server's own writers, as the login answers would give them (ForgeHarness's pieces).
/// A second account ("Helper") is the stranger the helper list offers.
/// </summary>
public static class QuestBench
{
	public static GameServer.Account Acc, Helper;
	public static StringWriter Log = new StringWriter();

	static string s_res, s_scenes, s_data;
	static TextWriter s_out;

	/// <summary>Gives the engine back the folders and log it had before Boot (other tests' benches read them).</summary>
	public static void Restore()
	{
		if (s_res == null) return;
		Engine.ResourcesPath = s_res; Engine.ScenesPath = s_scenes; Engine.DataPath = s_data; Engine.Out = s_out;
		s_res = null;
	}

	/// <summary>A fresh account in the Lobby with the town screen (GameUI) open.</summary>
	public static void Boot()
	{
		if (s_res == null) { s_res = Engine.ResourcesPath; s_scenes = Engine.ScenesPath; s_data = Engine.DataPath; s_out = Engine.Out; }
		ForgeHarness.Start("QuestBench", Path.Combine(Path.GetTempPath(), "questbench-data-" + Guid.NewGuid().ToString("N").Substring(0, 6)), Log);
		lock (GameServer.World.Sync)
		{
			if (Helper == null)
			{
				Helper = GameServer.World.Create("7:quest-helper", "helper", "", 7);
				Helper.Nick = "Helper";
			}
		}
		HelperPlays(1);
		Acc = ForgeHarness.NewAccount("quest", "Runner");

		// What an earlier run left loading (a stage: loadingscene's coroutines on gamemanager and its own object) stops.
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(loadingscene)))
			UnityEngine.Object.DestroyImmediate(((loadingscene)o).gameObject);
		if (gamemanager.Instance != null) gamemanager.Instance.StopAllCoroutines();
		UnityEngine.Time.timeScale = 1f;
		ForgeHarness.Load("QuestBench");

		// The patch step's part (AppStart): the map data from the web server into persistentDataPath/Table, then
		// DungeonMap.Load opens it.
		string table = Path.Combine(UnityEngine.Application.persistentDataPath, "Table");
		Directory.CreateDirectory(table);
		using (System.Net.Http.HttpClient http = new System.Net.Http.HttpClient())
			File.WriteAllBytes(Path.Combine(table, "MapData.unity3d"),
				http.GetByteArrayAsync("http://127.0.0.1:" + GameServer.Server.HttpPort + "/Data/Release/Android/Table/1/MapData.unity3d").Result);
		bool loaded = false;
		gamemanager.Instance.StartCoroutine(LoadMaps(() => loaded = true));
		for (int i = 0; i < 200 && !loaded; i++) { Engine.Step(1); Thread.Sleep(5); }

		ForgeHarness.SignIn(Acc);
		Networker.Instance.mIOCPClient.mSendPacketList.Clear();
		NetDataManager nd = NetDataManager.Instance;
		nd.questList.Clear();
		nd.m_DicModeQuestList.Clear();
		nd.questPeerUserList.Clear();
		nd.m_PackeOneDayUserData = null;
		ChargeCostTable._DataMap.Clear();
		gamemanager.Instance.m_selectedcharacter = nd.playCharacter.Job;   // as LoginUI does after CharacterSelect

		// The four heroes standing in the Lobby (VillageMode loads them; switching hero picks one of them), the
		// Guardian in front.
		string[] jobs = { "Guardian", "Mage", "Berserker", "Hunter" };
		for (int j = 0; j < 4; j++)
		{
			Player p = new GameObject(jobs[j]).AddComponent<Player>();
			p.player = (gamemanager.Job_Type)(j + 1);
			gamemanager.Instance.lobbyplayer[j] = p;
		}
		gamemanager.Instance.localplayer = gamemanager.Instance.lobbyplayer[0];
		gamemanager.Instance.currentscene = "Lobby";
		gamemanager.Instance.m_bInDungeon = false;

		// The login's answers the town screen reads, from the server's handlers: the achievement reward list (3076)
		// and the tutorial step (3031: done, so no tutorial mode).
		GameServer.Session login = new GameServer.Session { Acc = Acc };
		OnProtocol.ResponseAchieveRewardList(GameServer.Server.Handlers[3076](login, 3076, new byte[0]).Fields());
		OnProtocol.ResponseTutorialGetStep(GameServer.Server.Handlers[3031](login, 3031, new byte[0]).Fields());
		// The screen the Lobby loads under (loadingscene.StartLoad opens LoadingUI before the level).
		BiSingleton<UIMgr>.Instance.Open("LoadingUI");
		Pump();

		BiSingleton<UIMgr>.Instance.Open("GameUI");
		Pump();
		// The login bonus and event screens GameUI opens on the first visit of the day (one after the other):
		// dismissed, as the player would.
		for (int i = 0; i < 5 && Top != null; i++)
		{
			BiSingleton<UIMgr>.Instance.CloseAllPopup();
			Pump();
		}
	}

	/// <summary>The hero record the helper's own client saved (AccounSetBINReq): its hero of JOB (1-4) in its start set.</summary>
	public static void HelperPlays(int job)
	{
		lock (GameServer.World.Sync)
		{
			GameServer.Hero hh = Helper.Heroes.First(h => h.Job == job);
			Helper.SelectedHero = hh.Idx;
			PlayerBinaryData bin = new PlayerBinaryData();
			bin.ver = 13;   // as gamemanager writes it
			bin.job = hh.Job;
			bin.lv = hh.LV;
			bin.userData = new Net.CharacterBinaryData(hh.Job, hh.LV);
			bin.custume = GameServer.World.Worn(Helper, hh);
			Helper.PlayerBin = bin.serialize();
		}
	}

	static System.Collections.IEnumerator LoadMaps(Action done)
	{
		yield return gamemanager.Instance.StartCoroutine(BiSingleton<DungeonMap>.Instance.Load());
		done();
	}

	/// <summary>Runs frames until the client has no request waiting for its answer (and a few more).</summary>
	public static void Pump() { ForgeHarness.Pump(); }

	/// <summary>Game seconds of frames (the clear screen's effects wait on WaitForSeconds), answering requests as they go.</summary>
	public static void Run(float seconds)
	{
		int frames = (int)(seconds / Engine.FrameTime) + 1;
		for (int i = 0; i < frames; i++)
		{
			Engine.Step(1);
			if (Networker.Instance.mIOCPClient != null && Networker.Instance.mIOCPClient.mSendPacketList.Count > 0) Thread.Sleep(5);
		}
		Pump();
	}

	/// <summary>A console command as the player types it (tap PATH, screen, ...), then the answers it starts.</summary>
	public static string Do(string line) { return ForgeHarness.Do(Log, line, false); }

	/// <summary>The text of the label at a console path, or null when nothing active is there.</summary>
	public static string Label(string path)
	{
		GameObject go = Engine.FindPath(path);
		return go == null ? null : go.GetComponent<UILabel>().text;
	}

	/// <summary>The name of the popup on top (a popup of a popup first).</summary>
	public static string Top
	{
		get
		{
			UIMgr m = BiSingleton<UIMgr>.Instance;
			UIContainer c = m.mOpenPopupPopupList.Count > 0 ? m.mOpenPopupPopupList[m.mOpenPopupPopupList.Count - 1] : m.currentPopup;
			return c == null ? null : c.name;
		}
	}
}
