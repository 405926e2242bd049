using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using GameObject = UnityEngine.GameObject;
using Engine = UnityEngine.Player;

/// <summary>
/// The forge's bench: the game's own screens (HeroUI, the forge screens, skills, training) opened
/// through UIMgr in a town-like setup, talking over TCP to the server stand-in run in this process
/// (its own ports), with the game's own IOCPClient. Until the start reaches the Lobby this stands
/// in for the login: the account is made in the server's World, the client gets the account
/// record and hero list that the login answers would give, both from the server's own writers.
/// QuestBench and PartnerBench are built of the same pieces (Start, NewAccount, Load, SignIn, InTown, Pump, Do).
/// </summary>
public static class ForgeHarness
{
	public static int GamePort;
	public static GameServer.Account Acc;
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

	// A free port below 32768: the game carries server ports as shorts (the world list's game port, the chat port), and other
	// benches reuse the server started here.
	static int FreePort()
	{
		Random rng = new Random();
		for (int i = 0; i < 200; i++)
		{
			int p = rng.Next(20000, 32000);
			try { System.Net.Sockets.TcpListener l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, p); l.Start(); l.Stop(); return p; }
			catch (System.Net.Sockets.SocketException) { }
		}
		throw new InvalidOperationException("no free port below 32768");
	}

	/// <summary>A fresh account and the client set up as after the login: tables, the managers, the hero, the connection.</summary>
	public static void Boot()
	{
		// The previous test's popups are closed (UIMgr and the other singletons live on, as in the game).
		UIMgr ui = UnityEngine.Object.FindObjectOfType(typeof(UIMgr)) as UIMgr;
		if (ui != null) ui.CloseAllPopup();
		Start("ForgeBench", Path.Combine(Path.GetTempPath(), "forgebench-data"), Log);
		Acc = NewAccount("forge", "Smith");
		Load("ForgeBench");
		SignIn(Acc);
		InTown(false);
	}

	/// <summary>The bench's device: the engine's folders (scene 0 as SCENE, without the version check and with no first
	/// screen, next to the other scenes; DATA as the device's folder) and log, and the server.</summary>
	internal static void Start(string scene, string data, TextWriter log)
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		string repo = Repo;
		Engine.ResourcesPath = Path.Combine(repo, "src", "Resources");
		string scenes = Path.Combine(Path.GetTempPath(), scene.ToLowerInvariant() + "-scenes-" + Environment.ProcessId);
		Directory.CreateDirectory(scenes);
		foreach (string f in Directory.GetFiles(Path.Combine(repo, "src", "Scenes"))) File.Copy(f, Path.Combine(scenes, Path.GetFileName(f)), true);
		File.WriteAllLines(Path.Combine(scenes, scene + ".scene"), File.ReadAllLines(Path.Combine(repo, "src", "Scenes", "Start.scene"))
			.Select(l => l.StartsWith("PackageBuildMgr ") && l.Contains(" : ") ? "PackageBuildMgr : PackageBuildMgr" : l)
			.Select(l => l.StartsWith("UIMgr UIMgr.startUI") ? "UIMgr UIMgr.startUI = \"\"" : l));
		Engine.ScenesPath = scenes;
		Engine.DataPath = data;
		Engine.Out = log;

		// One server per test process: started here unless another test started it already (then its ports are used).
		if (GameServer.Server.Handlers.Count == 0)
		{
			GameServer.Server.GatewayPort = FreePort(); GameServer.Server.GamePort = FreePort();
			GameServer.Server.ChatPort = FreePort(); GameServer.Server.HttpPort = FreePort();
			GameServer.World.LoadTables(Path.Combine(repo, "src", "Resources", "Data"));
			if (GameServer.Server.FilesDir == null) GameServer.Server.FilesDir = Path.Combine(repo, "patch");
			GameServer.Server.Start();
		}
		GamePort = GameServer.Server.GamePort;
	}

	/// <summary>A new guest account in the server's World (its new-account state), named NICK.</summary>
	internal static GameServer.Account NewAccount(string login, string nick)
	{
		GameServer.Account acc;
		lock (GameServer.World.Sync)
			acc = GameServer.World.Create("7:" + login + Guid.NewGuid().ToString("N").Substring(0, 8), login, "", 7);
		acc.Nick = nick;
		return acc;
	}

	/// <summary>The bench's scene loaded, then the tables.</summary>
	internal static void Load(string scene)
	{
		Engine.LoadScene(scene);
		Engine.Step(2);
		DataLoader.LoadAll();
		Engine.Step(1);
	}

	/// <summary>What the login answers give ACC, and the game's own client connected to the game server as ACC.</summary>
	internal static void SignIn(GameServer.Account acc)
	{
		// What the login answers give (OnProtocol.ResponseWorldLogin / ResponseCharacterList), from the server's writers.
		NetDataManager nd = NetDataManager.Instance;
		nd.item.Clear();
		nd.characterStatus.Clear();
		nd.PartnerData = null;
		Net.PacketWorldLoginAns user = new Net.PacketWorldLoginAns();
		user.deserialize(GameServer.Gateway.WorldLoginAns(new GameServer.Ans(3001), acc).Fields());
		nd.userData = user;
		nd.AccountIDX = acc.Idx;
		nd.characterList.Clear();
		foreach (GameServer.Hero h in acc.Heroes)
		{
			int[] w = GameServer.World.Worn(acc, h);
			nd.characterList.Add(new Net.CharacterListCharacterInfo
			{
				CharacterIDX = h.Idx, Slot = h.Slot, Job = h.Job, LV = h.LV, EXP = h.Exp,
				GloveItemCode = w[0], HeadItemCode = w[1], ShoesItemCode = w[2], ShoulderItemCode = w[3],
				LowerItemCode = w[4], UpperItemCode = w[5], LeftWeaponItemCode = w[6], RightWeaponCode = w[7],
			});
		}
		nd.playCharacter = nd.characterList[0];

		// The game's own client connected to the game server; the server session is this account's.
		Networker.Instance.StartIOCPClient();
		if (!Networker.Instance.mIOCPClient.Connect("127.0.0.1", (ushort)GamePort, Networker.Instance)) throw new InvalidOperationException("no game server");
		// As the game's own reconnect does (IOCPClient.ReConnect): a request still waiting on the previous test's connection
		// (a keep-alive) is not waited for on this one.
		Networker.Instance.mIOCPClient.PacketListClear();
		for (int i = 0; i < 200; i++)
		{
			lock (GameServer.Server.Sessions)
			{
				GameServer.Session s = GameServer.Server.Sessions.LastOrDefault(x => x.Port == GamePort && x.Acc == null);
				if (s != null) { s.Acc = acc; break; }
			}
			Thread.Sleep(10);
		}
		nd.m_ConnectServer = SERVER.Game;
		nd.m_IsLogin = true;
	}

	/// <summary>The hero standing in town (VillageMode spawns it in the Lobby), and a main screen under the popups.</summary>
	internal static void InTown(bool keepAlive)
	{
		gamemanager.Instance.currentscene = "Lobby";
		GameObject hero = (GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Data/Pc/Guardian_Lobby"));
		gamemanager.Instance.localplayer = hero.GetComponent<Player>();
		// IOCPClient.send asks the current screen whether it may reconnect. The town screen GameUI is the start's
		// and opens the Lobby's whole round of requests and popups, so a bare screen stands in for it here; its Btn_Hero /
		// Btn_Forge do exactly OpenPopUp("HeroUI" / "ForgeUI", true).
		BiSingleton<UIMgr>.Instance.Open("CI");
		Pump(5f, keepAlive);
	}

	/// <summary>Runs frames until the client has no request waiting for its answer (and a few more). KEEPALIVE: without the
	/// town screen's periodic requests (event list, town status), which keep the answers coming and so IOCPClient's 10 s
	/// silence timer from closing the socket, the bench resets that timer.</summary>
	public static void Pump(float maxSeconds = 5f, bool keepAlive = false)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(maxSeconds);
		int quiet = 0;
		while (DateTime.UtcNow < end && quiet < 6)
		{
			if (keepAlive) Networker.Instance.mIOCPClient.TimeOut = 10f;
			Engine.Step(1);
			Thread.Sleep(15);
			bool waiting = Networker.Instance.mIOCPClient != null && Networker.Instance.mIOCPClient.mSendPacketList.Count > 0;
			quiet = waiting ? 0 : quiet + 1;
		}
	}

	/// <summary>A console command as the player types it (tap PATH, screen, ...), then the answers it starts.</summary>
	public static string Do(string line) { return Do(Log, line, false); }

	/// <summary>Do, for a bench with its own LOG.</summary>
	internal static string Do(StringWriter log, string line, bool keepAlive)
	{
		int mark = log.GetStringBuilder().Length;
		// `wait SECONDS`: game time passes (frames run), a second at a time.
		for (float wait = Engine.Execute(line); wait > 0; wait -= 1f)
		{
			if (keepAlive) Networker.Instance.mIOCPClient.TimeOut = 10f;
			Engine.RunFor(Math.Min(1f, wait));
		}
		Pump(5f, keepAlive);
		return log.GetStringBuilder().ToString(mark, log.GetStringBuilder().Length - mark);
	}

	/// <summary>What GameUI's menu button does (Btn_Hero: OpenPopUp("HeroUI", true); Btn_Forge: ForgeUI), then the answers.</summary>
	public static UIContainer OpenPopUp(string name)
	{
		UIContainer c = BiSingleton<UIMgr>.Instance.OpenPopUp(name, true);
		Pump();
		return c;
	}

	public static string Top { get { UIContainer c = BiSingleton<UIMgr>.Instance.currentPopup; return c == null ? null : c.GetType().Name; } }
}
