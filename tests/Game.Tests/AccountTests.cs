using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;
using static FirstRunTests;
using GameObject = UnityEngine.GameObject;
using Device = UnityEngine.Player;

/// <summary>
/// Issue 13, sign in with an ID and password (docs/account-run.txt), against the server stand-in run in this
/// process: a device that saved AccountType 1 shows LoginUI's ID panel on the title's touch; an unknown id is
/// refused by the gateway, MakeID keeps the game's 6-12 character password rule, and a good one makes the account
/// (RegidReq), saves AccountType 1 and signs in, so the game asks for the nickname. The world is reset before
/// and after as FirstRunTests does.
/// </summary>
[Collection("Engine")]
public class AccountTests
{
	// FreePort, FreshWorld and RunUntil are FirstRunTests' (using static).

	static void Do(string command)
	{
		Device.Execute(command);
		for (int i = 0; i < 2; i++)
		{
			Device.Step(1);
			Thread.Sleep(5);
		}
	}

	static StringWriter s_Log;

	static string LogTail()
	{
		string text = s_Log == null ? "" : s_Log.ToString();
		return "\n--- log ---\n" + (text.Length > 4000 ? text.Substring(text.Length - 4000) : text);
	}

	static GameObject At(string path)
	{
		return Device.FindPath(path);
	}

	// Waits for the game's popup, returns its text and closes it.
	static string Popup()
	{
		Assert.True(RunUntil(() => At("OkPopupUI/LabelPanel/Text") != null, 10), "no popup" + LogTail());
		string text = At("OkPopupUI/LabelPanel/Text").GetComponent<UILabel>().text;
		Do("tap OkPopupUI/BtnPanel/OK");
		Assert.True(RunUntil(() => At("OkPopupUI") == null, 5), "the popup did not close" + LogTail());
		return text;
	}

	[Fact]
	public void AnIdAccountNeedsASixToTwelveCharacterPasswordThenSignsIn()
	{
		FreshWorld();
		GameServer.Server.GatewayPort = FreePort();
		GameServer.Server.GamePort = FreePort();
		GameServer.Server.ChatPort = FreePort();
		GameServer.Server.HttpPort = FreePort();
		GameServer.World.LoadTables(Path.Combine(AppContext.BaseDirectory, "Resources", "Data"));
		GameServer.Server.Start();

		string dataPath = Device.DataPath, ip = BiDefine.IP, ftpRoot = DqGlobal.FtpRoot;
		ushort port = BiDefine.PORT;
		string data = Path.Combine(Path.GetTempPath(), "account-" + Guid.NewGuid().ToString("N"));
		string id = "id" + Guid.NewGuid().ToString("N").Substring(0, 8);
		Program.Settings settings;
		Assert.Null(Program.Settings.Parse(new[] {
			"--server", "127.0.0.1",
			"--port", GameServer.Server.GatewayPort.ToString(),
			"--http", GameServer.Server.HttpPort.ToString(),
			"--data", data }, out settings));
		Program.Apply(settings);

		TextWriter console = Device.Out;
		s_Log = new StringWriter();
		Device.Out = s_Log;
		try
		{
			// This device once signed in with an ID account (logo.cs reads the saved AccountType on the touch).
			UnityEngine.PlayerPrefs.SetInt("AccountType", 1);
			UnityEngine.PlayerPrefs.Save();
			Device.LoadScene(Program.FirstScene);
			Assert.True(RunUntil(() => At("logo/TapPlz") != null, 30), "the title did not come up" + LogTail());
			Do("mouse down");
			Do("mouse up");
			Assert.True(RunUntil(() => At("LoginUI/UserInfoPanel/BtnPanel/Login") != null, 5), "no ID panel after the touch" + LogTail());

			// An id the server does not know: IS_GE_LOGIN_UNREG, with Networker's message.
			Do("type LoginUI/UserInfoPanel/LabelPanel/ID " + id);
			Do("type LoginUI/UserInfoPanel/LabelPanel/Pass secret1");
			Do("tap LoginUI/UserInfoPanel/BtnPanel/Login");
			Assert.Equal(BiLocalization.Get(100074), Popup());

			// MakeID: the password rule (6-12 characters) and the confirmation.
			Do("tap LoginUI/UserInfoPanel/BtnPanel/MakeID");
			Assert.True(RunUntil(() => At("LoginUI/UserMakePanel/BtnPanel/MakeIDOK") != null, 5), "no MakeID panel" + LogTail());
			Do("type LoginUI/UserMakePanel/LabelPanel/ID " + id);
			foreach (string bad in new[] { "abc12", "abcdefghijk13" })
			{
				Do("type LoginUI/UserMakePanel/LabelPanel/Pass " + bad);
				Do("type LoginUI/UserMakePanel/LabelPanel/PassConfirm " + bad);
				Do("tap LoginUI/UserMakePanel/BtnPanel/MakeIDOK");
				Assert.Equal(BiLocalization.Get(100605), Popup());
			}
			Assert.Null(GameServer.World.Find("1:" + id));

			// A good one: the server makes the account, the game saves AccountType 1 and signs in with it.
			Do("type LoginUI/UserMakePanel/LabelPanel/Pass secret1");
			Do("type LoginUI/UserMakePanel/LabelPanel/PassConfirm secret1");
			Do("tap LoginUI/UserMakePanel/BtnPanel/MakeIDOK");
			Assert.Equal(BiLocalization.Get(100609), Popup());
			Assert.True(RunUntil(() => At("LoginUI/NickName/Input") != null, 10), "no nickname panel after the new account" + LogTail());
			Assert.NotNull(GameServer.World.Find("1:" + id));
			Assert.True(NetDataManager.Instance.m_IsLogin);
			Assert.Equal(1, NetDataManager.Instance.AccountType);
			Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("AccountType"));
			Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("AutoLogin"));
		}
		finally
		{
			Device.Out = console;
			if (Networker.Instance != null && Networker.Instance.mIOCPClient != null)
				Networker.Instance.mIOCPClient.closeSocket();
			FreshWorld();
			Device.DataPath = dataPath;
			BiDefine.IP = ip;
			BiDefine.PORT = port;
			DqGlobal.FtpRoot = ftpRoot;
			try { Directory.Delete(data, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
		}
	}

	// Issue 13, job 1 (docs/update-run.txt): the server's version file asks for a higher version than the client's
	// (PackageBuildMgr.currentversion 1 in scene Start), so DownLoadApk shows the update popup instead of loading
	// newAppStart, and its OK goes to the market address of the version file through Application.OpenURL.
	[Fact]
	public void AnOlderClientGetsTheUpdatePopupAndTheMarketLink()
	{
		FreshWorld();
		GameServer.Server.GatewayPort = FreePort();
		GameServer.Server.GamePort = FreePort();
		GameServer.Server.ChatPort = FreePort();
		GameServer.Server.HttpPort = FreePort();
		GameServer.Server.RequiredVersion = 2;
		GameServer.World.LoadTables(Path.Combine(AppContext.BaseDirectory, "Resources", "Data"));
		GameServer.Server.Start();

		string dataPath = Device.DataPath, ip = BiDefine.IP, ftpRoot = DqGlobal.FtpRoot;
		ushort port = BiDefine.PORT;
		string data = Path.Combine(Path.GetTempPath(), "update-" + Guid.NewGuid().ToString("N"));
		Program.Settings settings;
		Assert.Null(Program.Settings.Parse(new[] {
			"--server", "127.0.0.1",
			"--port", GameServer.Server.GatewayPort.ToString(),
			"--http", GameServer.Server.HttpPort.ToString(),
			"--data", data }, out settings));
		Program.Apply(settings);

		TextWriter console = Device.Out;
		s_Log = new StringWriter();
		Device.Out = s_Log;
		try
		{
			Device.LoadScene(Program.FirstScene);
			Assert.True(RunUntil(() => At("OkPopupUI/LabelPanel/Text") != null, 20), "no update popup" + LogTail());
			Assert.Equal(BiLocalization.Get(201378), At("OkPopupUI/LabelPanel/Text").GetComponent<UILabel>().text);
			Do("tap OkPopupUI/BtnPanel/OK");
			Assert.Contains("OpenURL http://127.0.0.1:" + GameServer.Server.HttpPort + "/market", s_Log.ToString());
			Assert.True(At("logo") == null, "the game went on to the title" + LogTail());
		}
		finally
		{
			GameServer.Server.RequiredVersion = 0;
			Device.Out = console;
			FreshWorld();
			Device.DataPath = dataPath;
			BiDefine.IP = ip;
			BiDefine.PORT = port;
			DqGlobal.FtpRoot = ftpRoot;
			try { Directory.Delete(data, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
		}
	}
}
