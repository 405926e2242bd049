using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using GameObject = UnityEngine.GameObject;
using Engine = UnityEngine.Player;

/// <summary>
/// Issue 19's copy of issue 17's bench (ForgeHarness), with folders of its own (per process), so runs of the two
/// benches never share a scene or data folder. Issue 17's bench: the game's own screens (HeroUI, the forge screens, skills, training) opened
/// through UIMgr in a town-like setup, talking over TCP to the server stand-in run in this process
/// (its own ports), with the game's own IOCPClient. Until the start reaches the Lobby this stands
/// in for the login: the account is made in the server's World, the client gets the account
/// record and hero list that the login answers would give, both from the server's own writers.
/// </summary>
public static class ShopHarness
{
	// Free ports, asked of the system (several test runs may share the machine).
	public static int GamePort;
	static bool s_serverUp;
	public static GameServer.Account Acc;
	public static StringWriter Log = new StringWriter();

	public static string Repo
	{
		get
		{
			string d = Here();
			for (int i = 0; i < 10 && d != null; i++)
			{
				if (File.Exists(Path.Combine(d, "Game.sln"))) return d;
				d = Path.GetDirectoryName(d.TrimEnd(Path.DirectorySeparatorChar));
			}
			throw new InvalidOperationException("repo not found");
		}
	}

	static int FreePort()
	{
		System.Net.Sockets.TcpListener l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		l.Start();
		int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	static string Here([System.Runtime.CompilerServices.CallerFilePath] string file = "") { return Path.GetDirectoryName(file); }

	/// <summary>A fresh account and a client screen set: the tables, the town objects, UIMgr with GameUI open.</summary>
	static string s_Resources, s_Scenes, s_Data;
	static TextWriter s_Out;
	static bool s_Saved;

	/// <summary>Puts the engine's folders and console back as they were before Boot (tests leave no state behind).</summary>
	public static void Restore()
	{
		if (!s_Saved) return;
		Engine.ResourcesPath = s_Resources; Engine.ScenesPath = s_Scenes; Engine.DataPath = s_Data; Engine.Out = s_Out;
		s_Saved = false;
	}

	public static void Boot()
	{
		if (!s_Saved)
		{
			s_Resources = Engine.ResourcesPath; s_Scenes = Engine.ScenesPath; s_Data = Engine.DataPath; s_Out = Engine.Out;
			s_Saved = true;
		}
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		string repo = Repo;
		Engine.ResourcesPath = Path.Combine(repo, "src", "Resources");
		string scenes = Path.Combine(Path.GetTempPath(), "p19-scenes-" + System.Diagnostics.Process.GetCurrentProcess().Id + "");
		Directory.CreateDirectory(scenes);
		foreach (string f in Directory.GetFiles(Path.Combine(repo, "src", "Scenes"))) File.Copy(f, Path.Combine(scenes, Path.GetFileName(f)), true);
		// Scene 0 without the version check, and with no first screen (the town screen is opened below).
		File.WriteAllLines(Path.Combine(scenes, "Shop19.scene"), File.ReadAllLines(Path.Combine(repo, "src", "Scenes", "Start.scene"))
			.Select(l => l.StartsWith("PackageBuildMgr ") && l.Contains(" : ") ? "PackageBuildMgr : PackageBuildMgr" : l)
			.Select(l => l.StartsWith("UIMgr UIMgr.startUI") ? "UIMgr UIMgr.startUI = \"\"" : l)
			// Issue 19: NGUI's UI cameras are orthographic; with the stand-in's UI Root at scale 1 that is one pixel a unit
			// (half the 720-pixel screen height), so a finger's screen point lands where the widget is (HallowUI's drag).
			.Concat(new[] { "MainCamera", "PopupCamera", "PopupPopupCamera", "EffectCamera" }.SelectMany(c => new[] {
				"UIMgr/UI Root/Camera/" + c + " Camera.orthographic = true", "UIMgr/UI Root/Camera/" + c + " Camera.orthographicSize = 360" })));
		Engine.ScenesPath = scenes;
		Engine.DataPath = Path.Combine(Path.GetTempPath(), "p19-data-" + System.Diagnostics.Process.GetCurrentProcess().Id + "");
		Engine.Out = Log;

		// One server per test process: started here unless another test started it already (then its ports are used).
		if (!s_serverUp && GameServer.Server.Handlers.Count == 0)
		{
			GameServer.Server.GatewayPort = FreePort(); GameServer.Server.GamePort = FreePort();
			GameServer.Server.ChatPort = FreePort(); GameServer.Server.HttpPort = FreePort();
			GameServer.World.LoadTables(Path.Combine(repo, "src", "Resources", "Data"));
			GameServer.Server.Start();
		}
		s_serverUp = true;
		GamePort = GameServer.Server.GamePort;
		lock (GameServer.World.Sync)
			Acc = GameServer.World.Create("7:shop" + Guid.NewGuid().ToString("N").Substring(0, 8), "shop", "", 7);
		Acc.Nick = "Buyer";

		Engine.LoadScene("Shop19");
		Engine.Step(2);
		DataLoader.LoadAll();
		Engine.Step(1);

		// What the login answers give (OnProtocol.ResponseWorldLogin / ResponseCharacterList), from the server's writers.
		NetDataManager nd = NetDataManager.Instance;
		nd.item.Clear();
		nd.characterStatus.Clear();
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

		// The hero standing in town (VillageMode spawns it in the Lobby).
		gamemanager.Instance.currentscene = "Lobby";
		GameObject hero = (GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Data/Pc/Guardian_Lobby"));
		gamemanager.Instance.localplayer = hero.GetComponent<Player>();

		// The game's own client connected to the game server; the server session is this account's.
		Networker.Instance.StartIOCPClient();
		int before;
		lock (GameServer.Server.Sessions) before = GameServer.Server.Sessions.Count;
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
		nd.m_ConnectServer = SERVER.Game;
		nd.m_IsLogin = true;

		// A main screen under the popups (IOCPClient.send asks the current screen whether it may reconnect). The town
		// screen GameUI is the start's (issue 12) and opens the Lobby's whole round of requests and popups, so a bare
		// screen stands in for it here; its Btn_Hero / Btn_Forge do exactly OpenPopUp("HeroUI" / "ForgeUI", true).
		BiSingleton<UIMgr>.Instance.Open("CI");
		Pump();
		Pump();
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

	/// <summary>A console command as the player types it (tap PATH, screen, ...), then the answers it starts.</summary>
	public static string Do(string line)
	{
		int mark = Log.GetStringBuilder().Length;
		Engine.Execute(line);
		Pump();
		return Log.GetStringBuilder().ToString(mark, Log.GetStringBuilder().Length - mark);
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
