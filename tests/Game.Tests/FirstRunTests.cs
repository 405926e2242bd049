using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;
using static HeroTests;
using GameObject = UnityEngine.GameObject;
using Device = UnityEngine.Player;

/// <summary>
/// The first run of a new player, as docs/first-run.txt types it, against the server stand-in run in
/// this process: scene 0 checks the version and loads the patch scene, the tables load, the title
/// takes a touch, the guest signs in, an empty, a too-long and a filtered nickname come back with
/// the game's own messages, a good one is taken, and the lobby opens with the four heroes and the account's
/// gold, cubic and AP from the server on LobbyUI.
/// </summary>
[Collection("Engine")]
public class FirstRunTests
{
	static readonly Random s_Ports = new Random();

	// A free port below 32768: the world list carries the chat port as a short.
	internal static int FreePort()
	{
		for (int i = 0; i < 200; i++)
		{
			int port = s_Ports.Next(20000, 32000);
			try
			{
				TcpListener l = new TcpListener(IPAddress.Loopback, port);
				l.Start();
				l.Stop();
				return port;
			}
			catch (SocketException)
			{
			}
		}
		throw new InvalidOperationException("no free port");
	}

	// As a new process would start: no objects left by other tests, every singleton of the game and
	// the SDKs (BiSingleton, MonoSingleton, NetDataManager) unclaimed, and the tables not yet loaded.
	internal static void FreshWorld()
	{
		foreach (UnityEngine.Transform t in UnityEngine.Object.FindObjectsOfType<UnityEngine.Transform>())
			if (t != null && t.parent == null)
				UnityEngine.Object.DestroyImmediate(t.gameObject);

		foreach (System.Reflection.Assembly asm in new[] { typeof(UIMgr).Assembly, typeof(Analytics.Flurry).Assembly })
			foreach (Type type in asm.GetTypes())
				for (Type b = type.BaseType; b != null; b = b.BaseType)
				{
					if (!b.IsGenericType || b.ContainsGenericParameters)
						continue;
					Type def = b.GetGenericTypeDefinition();
					if (def != typeof(BiSingleton<>) && def.Name != "MonoSingleton`1")
						continue;
					foreach (System.Reflection.FieldInfo f in b.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
					{
						if (f.FieldType == typeof(bool) && f.Name == "isQuit")
							f.SetValue(null, false);
						else if (f.FieldType == b.GetGenericArguments()[0])
							f.SetValue(null, null);
					}
				}

		// The tables fill the gamemanager alive when they load (item and push tables), so a new one needs them loaded again.
		DataLoader.isLoaded = false;
		typeof(NetDataManager).GetField("instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
			.SetValue(null, Activator.CreateInstance(typeof(NetDataManager), true));
		Device.Step(1);
	}

	// Frames run with a short real pause between them, so the sockets and the web requests of the
	// game's own threads keep up with game time.
	internal static bool RunUntil(Func<bool> done, double realSeconds)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (clock.Elapsed.TotalSeconds < realSeconds)
		{
			Device.Step(1);
			if (done())
				return true;
			Thread.Sleep(5);
		}
		return done();
	}

	// Submits a nickname and returns the text of the popup the game answers with, then closes it.
	static string RefusedNickname(string nick)
	{
		Do("type LoginUI/NickName/Input " + nick);
		Do("tap LoginUI/NickName/BtnPanel/OK");
		return Popup();
	}

	[Fact]
	public void ANewGuestReachesTheLobbyWithTheServersGoldCubicAndAp()
	{
		// The start's options point the game at the server stand-in with a fresh device folder (HeroTests.Boot).
		Boot();
		try
		{
			Assert.Equal("127.0.0.1", BiDefine.IP);
			Assert.Equal("http://127.0.0.1:" + GameServer.Server.HttpPort, DqGlobal.FtpRoot);
			Device.LoadScene(Program.FirstScene);

			// Version check, patch step, tables, title.
			Assert.True(RunUntil(() => At("logo/TapPlz") != null, 30), "the title did not come up" + LogTail());
			Assert.True(DataLoader.isLoaded);
			Assert.Equal("LoginUI", BiSingleton<UIMgr>.Instance.currentUI.GetType().Name);

			// Touch the title: with no saved account type LoginUI offers the account choice.
			Do("mouse down");
			Do("mouse up");
			Assert.True(RunUntil(() => At("LoginUI/Account_Eng/Btn0") != null, 5), "no account choice after the touch" + LogTail());

			// Play as a guest: the gateway signs in a new account with no nickname, so the game asks for one.
			Do("tap LoginUI/Account_Eng/Btn0");
			Assert.True(RunUntil(() => At("LoginUI/NickName/Input") != null, 10), "no nickname panel after the guest sign-in" + LogTail());
			Assert.True(NetDataManager.Instance.m_IsLogin);
			Assert.Equal(7, NetDataManager.Instance.AccountType);

			// The length rule, with the game's own messages.
			Assert.Equal(BiLocalization.Get(100607), RefusedNickname(""));
			Assert.Equal(BiLocalization.Get(100608), RefusedNickname("Adventurer9"));
			Assert.NotEqual("100607", BiLocalization.Get(100607));
			// The bad-word filter: LoginUI adds "GM" to the ChatFilter table's words.
			Assert.Equal(BiLocalization.Get(100078), RefusedNickname("GM1"));

			// A good nickname: the server takes it, the game enters the world and loads the lobby.
			Do("type LoginUI/NickName/Input Hero1");
			Do("tap LoginUI/NickName/BtnPanel/OK");
			Assert.True(RunUntil(() => At("Rotation_Pivot") != null && At("LobbyUI/Top/Ani_0/Gold/Label") != null, 30), "the lobby did not open" + LogTail());
			Frames(10);

			// What the server sent, as NetDataManager holds it.
			GameServer.Account account = AccountOf("Hero1");
			Assert.NotNull(account);
			NetDataManager net = NetDataManager.Instance;
			Assert.Equal("Hero1", net.NicName);
			Assert.Equal("Hero1", net.userData.NickName);
			Assert.Equal(account.Gold, net.userData.Gold);
			Assert.Equal(account.Cash, net.userData.Cash);
			Assert.Equal(account.AP, net.userData.ap);
			Assert.Equal(4, net.characterList.Count);
			for (int job = 1; job <= 4; job++)
				Assert.Equal(job, net.characterList[job - 1].Job);

			// The lobby: four heroes on their pivots, and LobbyUI showing the account's values.
			Assert.Equal("Lobby", gamemanager.Instance.currentscene);
			Assert.Equal("LobbyUI", BiSingleton<UIMgr>.Instance.currentUI.GetType().Name);
			string[] jobs = { "Guardian", "Mage", "Berserker", "Hunter" };
			foreach (string job in jobs)
			{
				GameObject hero = At(job + "_Lobby");
				Assert.True(hero != null, job + " is not in the lobby");
				// LobbyRotation (added by VillageMode) stands each hero on its pivot, the selected one (Guardian) first.
				Assert.Equal(At("Rotation_Pivot/" + job + "_battle").transform.position, hero.transform.position);
			}
			for (int i = 0; i < 4; i++)
				Assert.Equal(i + 1, (int)gamemanager.Instance.lobbyplayer[i].player);
			Assert.Equal(account.Gold.ToString(), Text("LobbyUI/Top/Ani_0/Gold/Label"));
			Assert.Equal(account.Cash.ToString(), Text("LobbyUI/Top/Ani_0/Gem/Label"));
			Assert.Equal(account.AP + "/" + account.MaxAP, Text("LobbyUI/Bot_Right/Ani_2/Btn_Request/Lab_Number"));
			Assert.Equal("Hero1", Text("LobbyUI/Top_Left/Ani_0/Model/Label/Lab_Name"));
		}
		finally
		{
			// Leave the world as a new process would find it, for the tests that follow.
			Leave();
		}
	}

	[Fact]
	public void AVersionCheckThatFailsShowsItsClosingPopupAndGoesNoFurther()
	{
		Boot();
		try
		{
			// Nothing listens at the web root: scene 0 cannot read the version file.
			DqGlobal.FtpRoot = "http://127.0.0.1:" + FreePort();
			Device.LoadScene(Program.FirstScene);
			Assert.True(RunUntil(() => At("OkPopupUI/LabelPanel/Text") != null, 30), "no popup" + LogTail());
			Assert.Equal(BiLocalization.Get(201377), Text("OkPopupUI/LabelPanel/Text"));
			Frames(30);
			Assert.True(At("AppStart") == null, "the patch scene loaded after the version check failed");
		}
		finally
		{
			Leave();
		}
	}

	[Fact]
	public void ALostConnectionIsTriedThreeTimesThenTheReconnectPopupShows()
	{
		try
		{
			ToLobby("Lost1");
			// The server goes: it answers no more (its world held) and nothing listens at its address. The game's socket
			// times out and is closed under the receive thread; IOCPClient.UpdateTryReconnect tries again three times, 3 s
			// apart, then opens the game's reconnect popup.
			NetDataManager.Instance.port = (short)FreePort();
			lock (GameServer.World.Sync)
			{
				Assert.True(RunUntil(() => !Networker.Instance.mIOCPClient.OnConnected(), 60), "the socket did not time out" + LogTail());
				float lost = UnityEngine.Time.time;
				Assert.True(RunUntil(() => At("OkPopupUI/LabelPanel/Text") != null, 60), "no reconnect popup" + LogTail());
				Assert.True(UnityEngine.Time.time - lost >= 9f, "the popup came before three tries");
			}
			Assert.Equal(BiLocalization.Get(100060), Text("OkPopupUI/LabelPanel/Text"));
		}
		finally
		{
			Leave();
		}
	}
}
