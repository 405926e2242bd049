using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using GameObject = UnityEngine.GameObject;
using Engine = UnityEngine.Player;

/// <summary>
/// Issue 15's bench (quests): the game's own quest screens opened from the town screen (GameUI
/// Btn_Request) in the Lobby, talking over TCP to the server stand-in run in this process (its own
/// ports) with the game's own IOCPClient. Until the start reaches the Lobby this stands in for the
/// login: a fresh account is made in the server's World and the client gets the account record and
/// hero list from the server's own writers, as the login answers would give them. A second account
/// ("Helper") is the stranger the helper list offers.
/// </summary>
public static class QuestBench
{
	// Free ports picked at the first boot (other test runs may be using any fixed ones).
	public static int GatewayPort, GamePort, ChatPort, HttpPort;

	static int FreePort()
	{
		System.Net.Sockets.TcpListener l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		l.Start();
		int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}
	static bool s_serverUp;
	public static GameServer.Account Acc, Helper;
	public static StringWriter Log = new StringWriter();

	/// <summary>The repo: found up from the test binary, the current folder, or this source file (builds may sit outside it).</summary>
	public static string Repo
	{
		get
		{
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory(), Path.GetDirectoryName(SourceFile()) })
			{
				string d = start;
				for (int i = 0; i < 10 && !string.IsNullOrEmpty(d); i++)
				{
					if (File.Exists(Path.Combine(d, "Game.sln"))) return d;
					d = Path.GetDirectoryName(d.TrimEnd(Path.DirectorySeparatorChar));
				}
			}
			throw new InvalidOperationException("repo not found");
		}
	}

	static string SourceFile([System.Runtime.CompilerServices.CallerFilePath] string path = "") { return path; }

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
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		string repo = Repo;
		Engine.ResourcesPath = Path.Combine(repo, "src", "Resources");
		string scenes = Path.Combine(Path.GetTempPath(), "quest15-scenes");
		Directory.CreateDirectory(scenes);
		foreach (string f in Directory.GetFiles(Path.Combine(repo, "src", "Scenes"))) File.Copy(f, Path.Combine(scenes, Path.GetFileName(f)), true);
		// Scene 0 without the version check, and with no first screen (the town screen is opened below).
		File.WriteAllLines(Path.Combine(scenes, "Quest15.scene"), File.ReadAllLines(Path.Combine(repo, "src", "Scenes", "Start.scene"))
			.Select(l => l.StartsWith("PackageBuildMgr ") && l.Contains(" : ") ? "PackageBuildMgr : PackageBuildMgr" : l)
			.Select(l => l.StartsWith("UIMgr UIMgr.startUI") ? "UIMgr UIMgr.startUI = \"\"" : l));
		Engine.ScenesPath = scenes;
		Engine.DataPath = Path.Combine(Path.GetTempPath(), "quest15-data-" + Guid.NewGuid().ToString("N").Substring(0, 6));
		Engine.Out = Log;

		if (!s_serverUp)
		{
			GatewayPort = FreePort(); GamePort = FreePort(); ChatPort = FreePort(); HttpPort = FreePort();
			GameServer.Server.GatewayPort = GatewayPort; GameServer.Server.GamePort = GamePort;
			GameServer.Server.ChatPort = ChatPort; GameServer.Server.HttpPort = HttpPort;
			GameServer.World.LoadTables(Path.Combine(repo, "src", "Resources", "Data"));
			if (GameServer.Server.FilesDir == null) GameServer.Server.FilesDir = Path.Combine(repo, "patch");
			GameServer.Server.Start();
			s_serverUp = true;
		}
		lock (GameServer.World.Sync)
		{
			if (Helper == null)
			{
				Helper = GameServer.World.Create("7:quest-helper", "helper", "", 7);
				Helper.Nick = "Helper";
				// The hero record the helper's own client saved (AccounSetBINReq): its Guardian in its start set.
				GameServer.Hero hh = Helper.Hero(Helper.SelectedHero);
				PlayerBinaryData bin = new PlayerBinaryData();
				bin.job = hh.Job;
				bin.lv = hh.LV;
				bin.userData = new Net.CharacterBinaryData(hh.Job, hh.LV);
				bin.custume = GameServer.World.Worn(Helper, hh);
				Helper.PlayerBin = bin.serialize();
			}
			Acc = GameServer.World.Create("7:quest" + Guid.NewGuid().ToString("N").Substring(0, 8), "quest", "", 7);
			Acc.Nick = "Runner";
		}

		// What an earlier run left loading (a stage: loadingscene's coroutines on gamemanager and its own object) stops.
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(loadingscene)))
			UnityEngine.Object.DestroyImmediate(((loadingscene)o).gameObject);
		if (gamemanager.Instance != null) gamemanager.Instance.StopAllCoroutines();
		UnityEngine.Time.timeScale = 1f;
		Engine.LoadScene("Quest15");
		Engine.Step(2);
		DataLoader.LoadAll();
		Engine.Step(1);

		// The patch step's part (AppStart): the map data from the web server into persistentDataPath/Table, then
		// DungeonMap.Load opens it.
		string table = Path.Combine(UnityEngine.Application.persistentDataPath, "Table");
		Directory.CreateDirectory(table);
		using (System.Net.Http.HttpClient http = new System.Net.Http.HttpClient())
			File.WriteAllBytes(Path.Combine(table, "MapData.unity3d"),
				http.GetByteArrayAsync("http://127.0.0.1:" + HttpPort + "/Data/Release/Android/Table/1/MapData.unity3d").Result);
		bool loaded = false;
		gamemanager.Instance.StartCoroutine(LoadMaps(() => loaded = true));
		for (int i = 0; i < 200 && !loaded; i++) { Engine.Step(1); Thread.Sleep(5); }

		// What the login answers give (OnProtocol.ResponseWorldLogin / ResponseCharacterList), from the server's writers.
		NetDataManager nd = NetDataManager.Instance;
		nd.item.Clear();
		nd.characterStatus.Clear();
		nd.questList.Clear();
		nd.m_DicModeQuestList.Clear();
		nd.questPeerUserList.Clear();
		nd.m_PackeOneDayUserData = null;
		nd.PartnerData = null;
		ChargeCostTable._DataMap.Clear();
		Net.PacketWorldLoginAns user = new Net.PacketWorldLoginAns();
		user.deserialize(GameServer.Gateway.WorldLoginAns(new GameServer.Ans(3001), Acc).Fields());
		nd.userData = user;
		nd.AccountIDX = Acc.Idx;
		nd.characterList.Clear();
		foreach (GameServer.Hero h in Acc.Heroes)
		{
			int[] w = GameServer.World.Worn(Acc, h);
			nd.characterList.Add(new Net.CharacterListCharacterInfo
			{
				CharacterIDX = h.Idx, Slot = h.Slot, Job = h.Job, LV = h.LV, EXP = h.Exp,
				GloveItemCode = w[0], HeadItemCode = w[1], ShoesItemCode = w[2], ShoulderItemCode = w[3],
				LowerItemCode = w[4], UpperItemCode = w[5], LeftWeaponItemCode = w[6], RightWeaponCode = w[7],
			});
		}
		nd.playCharacter = nd.characterList[0];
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

		// The game's own client connected to the game server; the server session is this account's.
		Networker.Instance.StartIOCPClient();
		if (!Networker.Instance.mIOCPClient.Connect("127.0.0.1", (ushort)GamePort, Networker.Instance)) throw new InvalidOperationException("no game server");
		for (int i = 0; i < 200; i++)
		{
			lock (GameServer.Server.Sessions)
			{
				GameServer.Session s = GameServer.Server.Sessions.LastOrDefault(x => x.Port == GamePort && x.Acc == null);
				if (s != null) { s.Acc = Acc; break; }
			}
			Thread.Sleep(10);
		}
		Networker.Instance.mIOCPClient.mSendPacketList.Clear();
		nd.m_ConnectServer = SERVER.Game;
		nd.m_IsLogin = true;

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

	static System.Collections.IEnumerator LoadMaps(Action done)
	{
		yield return gamemanager.Instance.StartCoroutine(BiSingleton<DungeonMap>.Instance.Load());
		done();
	}

	/// <summary>Runs frames until the client has no request waiting for its answer (and a few more).</summary>
	public static void Pump(float maxSeconds = 5f)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(maxSeconds);
		int quiet = 0;
		while (DateTime.UtcNow < end && quiet < 6)
		{
			Engine.Step(1);
			Thread.Sleep(15);
			bool waiting = Networker.Instance.mIOCPClient != null && Networker.Instance.mIOCPClient.mSendPacketList.Count > 0;
			quiet = waiting ? 0 : quiet + 1;
		}
	}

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
	public static string Do(string line)
	{
		int mark = Log.GetStringBuilder().Length;
		Engine.Execute(line);
		Pump();
		return Log.GetStringBuilder().ToString(mark, Log.GetStringBuilder().Length - mark);
	}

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
