using System;
using System.IO;
using Engine = UnityEngine.Player;

/// <summary>
/// The partners' bench (ForgeHarness's pieces): the town screen opened through UIMgr as the Lobby opens it,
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

	/// <summary>A fresh account (the server's new-account state) and the town screen with its tables.</summary>
	public static void Boot(Action<GameServer.Account> setup = null)
	{
		Log = new StringWriter();
		ForgeHarness.Start("PartnerBench", Path.Combine(Path.GetTempPath(), "partnerbench-data-" + Environment.ProcessId), Log);
		if (Directory.Exists(Engine.DataPath)) Directory.Delete(Engine.DataPath, true);
		UnityEngine.PlayerPrefs.DeleteAll();   // a fresh device
		s_Boots++;
		Acc = ForgeHarness.NewAccount("partner", "Tamer");
		// What the account has earned before this run (clan level, partners from the shop), as its server state.
		if (setup != null) lock (GameServer.World.Sync) setup(Acc);
		ForgeHarness.Load("PartnerBench");
		ForgeHarness.SignIn(Acc);
		// Town() does what GameUI's Btn_Partner / Btn_Illust / Btn_Shop do: OpenPopUp("PartnerUI" / "PartnerCollectionUI" / "ShopUI", true).
		ForgeHarness.InTown(true);
	}

	/// <summary>GameUI's OnClick for Btn_Partner, Btn_Illust and Btn_Shop (outside the tutorial): the popup it opens.</summary>
	public static void Town(string button)
	{
		Log.WriteLine("> (town) tap " + button);
		BiSingleton<UIMgr>.Instance.OpenPopUp(button == "Btn_Illust" ? "PartnerCollectionUI" : button == "Btn_Shop" ? "ShopUI" : "PartnerUI", true);
		Pump();
	}

	/// <summary>Runs frames until the client has no request waiting for its answer (and a few more), the socket kept open.</summary>
	public static void Pump(float maxSeconds = 5f) { ForgeHarness.Pump(maxSeconds, true); }

	/// <summary>A console command as the player types it (tap PATH, screen, ...), then the answers it starts.</summary>
	public static string Do(string line)
	{
		string s = ForgeHarness.Do(Log, line, true);
		if (s_LogDir != null) File.WriteAllText(Path.Combine(s_LogDir, "partner-" + s_Boots + ".txt"), Log.ToString());
		return s;
	}
}
