using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using GameObject = UnityEngine.GameObject;
using Engine = UnityEngine.Player;

/// <summary>
/// Issue 18's bench (after issue 17's ForgeHarness): the town screen opened through UIMgr as the Lobby opens it,
/// the game's own IOCPClient connected over TCP to the server stand-in run in this process. Until the start
/// reaches the Lobby this stands in for the login: the account is made in the server's World and the client
/// gets the account record and hero list the login answers would give, from the server's own writers.
/// </summary>
public static class PartnerBench
{
	public static GameServer.Account Acc;
	public static StringWriter Log = new StringWriter();
	// PARTNER_LOG_DIR=DIR keeps each boot's log (engine, console, screens) as DIR/partner-N.txt.
	static readonly string s_LogDir = Environment.GetEnvironmentVariable("PARTNER_LOG_DIR");
	static int s_Boots;

	static string Repo([System.Runtime.CompilerServices.CallerFilePath] string file = "")
	{
		string d = Path.GetDirectoryName(file);
		for (int i = 0; i < 10 && d != null; i++)
		{
			if (File.Exists(Path.Combine(d, "Game.sln"))) return d;
			d = Path.GetDirectoryName(d);
		}
		throw new InvalidOperationException("repo not found");
	}

	static int FreePort()
	{
		System.Net.Sockets.TcpListener l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		l.Start();
		int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>A fresh account (the server's new-account state) and the town screen with its tables.</summary>
	public static void Boot(Action<GameServer.Account> setup = null)
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		string repo = Repo();
		Engine.ResourcesPath = Path.Combine(repo, "src", "Resources");
		string scenes = Path.Combine(Path.GetTempPath(), "partner18-scenes-" + Environment.ProcessId);
		Directory.CreateDirectory(scenes);
		// Scene 0 without the version check and with no first screen (the town screen is opened below).
		File.WriteAllLines(Path.Combine(scenes, "Partner18.scene"), File.ReadAllLines(Path.Combine(repo, "src", "Scenes", "Start.scene"))
			.Select(l => l.StartsWith("PackageBuildMgr ") && l.Contains(" : ") ? "PackageBuildMgr : PackageBuildMgr" : l)
			.Select(l => l.StartsWith("UIMgr UIMgr.startUI") ? "UIMgr UIMgr.startUI = \"\"" : l));
		Engine.ScenesPath = scenes;
		Engine.DataPath = Path.Combine(Path.GetTempPath(), "partner18-data-" + Environment.ProcessId);
		if (Directory.Exists(Engine.DataPath)) Directory.Delete(Engine.DataPath, true);
		UnityEngine.PlayerPrefs.DeleteAll();   // a fresh device
		Log = new StringWriter();
		Engine.Out = Log;
		s_Boots++;

		if (GameServer.Server.Handlers.Count == 0)
		{
			GameServer.Server.GatewayPort = FreePort(); GameServer.Server.GamePort = FreePort();
			GameServer.Server.ChatPort = FreePort(); GameServer.Server.HttpPort = FreePort();
			GameServer.World.LoadTables(Path.Combine(repo, "src", "Resources", "Data"));
			GameServer.Server.Start();
		}
		lock (GameServer.World.Sync)
			Acc = GameServer.World.Create("7:partner" + Guid.NewGuid().ToString("N").Substring(0, 8), "partner", "", 7);
		Acc.Nick = "Tamer";
		// What the account has earned before this run (clan level, partners from the shop), as its server state.
		if (setup != null) lock (GameServer.World.Sync) setup(Acc);

		Engine.LoadScene("Partner18");
		Engine.Step(2);
		DataLoader.LoadAll();
		Engine.Step(1);

		// What the login answers give (OnProtocol.ResponseWorldLogin / ResponseCharacterList), from the server's writers.
		NetDataManager nd = NetDataManager.Instance;
		nd.item.Clear();
		nd.PartnerData = null;
		Net.PacketWorldLoginAns user = new Net.PacketWorldLoginAns();
		user.deserialize(GameServer.Gateway.WorldLoginAns(new GameServer.Ans(3001), Acc).Fields());
		nd.userData = user;
		nd.AccountIDX = Acc.Idx;
		nd.characterList.Clear();
		foreach (GameServer.Hero h in Acc.Heroes)
			nd.characterList.Add(new Net.CharacterListCharacterInfo { CharacterIDX = h.Idx, Slot = h.Slot, Job = h.Job, LV = h.LV, EXP = h.Exp });
		nd.playCharacter = nd.characterList[0];
		gamemanager.Instance.currentscene = "Lobby";
		GameObject hero = (GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Data/Pc/Guardian_Lobby"));
		gamemanager.Instance.localplayer = hero.GetComponent<Player>();

		// The game's own client connected to the game server; the server session is this account's.
		Networker.Instance.StartIOCPClient();
		if (!Networker.Instance.mIOCPClient.Connect("127.0.0.1", (ushort)GameServer.Server.GamePort, Networker.Instance)) throw new InvalidOperationException("no game server");
		for (int i = 0; i < 200; i++)
		{
			lock (GameServer.Server.Sessions)
			{
				GameServer.Session s = GameServer.Server.Sessions.LastOrDefault(x => x.Port == GameServer.Server.GamePort && x.Acc == null);
				if (s != null) { s.Acc = Acc; break; }
			}
			Thread.Sleep(10);
		}
		nd.m_ConnectServer = SERVER.Game;
		nd.m_IsLogin = true;

		// A main screen under the popups (IOCPClient.send asks the current screen whether it may reconnect). The town
		// screen GameUI is the start's (issue 12) and still throws in its Init here, so a bare screen stands in for it;
		// Town() does what its Btn_Partner / Btn_Illust / Btn_Shop do: OpenPopUp("PartnerUI" / "PartnerCollectionUI" / "ShopUI", true).
		BiSingleton<UIMgr>.Instance.Open("CI");
		Pump();
	}

	/// <summary>GameUI's OnClick for Btn_Partner, Btn_Illust and Btn_Shop (outside the tutorial): the popup it opens.</summary>
	public static void Town(string button)
	{
		Log.WriteLine("> (town) tap " + button);
		BiSingleton<UIMgr>.Instance.OpenPopUp(button == "Btn_Illust" ? "PartnerCollectionUI" : button == "Btn_Shop" ? "ShopUI" : "PartnerUI", true);
		Pump();
	}

	/// <summary>Runs frames until the client has no request waiting for its answer (and a few more).</summary>
	public static void Pump(float maxSeconds = 5f)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(maxSeconds);
		int quiet = 0;
		while (DateTime.UtcNow < end && quiet < 6)
		{
			// The town screen's periodic requests (event list, town status) keep the answers coming, which keeps
			// IOCPClient's 10 s silence timer from closing the socket; without that screen the bench resets it.
			Networker.Instance.mIOCPClient.TimeOut = 10f;
			Engine.Step(1);
			Thread.Sleep(15);
			bool waiting = Networker.Instance.mIOCPClient != null && Networker.Instance.mIOCPClient.mSendPacketList.Count > 0;
			quiet = waiting ? 0 : quiet + 1;
		}
	}

	/// <summary>A console command as the player types it (tap PATH, screen, ...), then the answers it starts.</summary>
	public static string Do(string line)
	{
		int mark = Log.GetStringBuilder().Length;
		float wait = Engine.Execute(line);
		for (; wait > 0; wait -= 1f) { Networker.Instance.mIOCPClient.TimeOut = 10f; Engine.RunFor(Math.Min(1f, wait)); }
		Pump();
		if (s_LogDir != null) File.WriteAllText(Path.Combine(s_LogDir, "partner-" + s_Boots + ".txt"), Log.ToString());
		return Log.GetStringBuilder().ToString(mark, Log.GetStringBuilder().Length - mark);
	}
}
