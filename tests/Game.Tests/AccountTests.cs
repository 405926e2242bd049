using System;
using Xunit;
using static FirstRunTests;
using static HeroTests;
using Device = UnityEngine.Player;

/// <summary>
/// Sign in with an ID and password (docs/account-run.txt), against the server stand-in run in this
/// process: a device that saved AccountType 1 shows LoginUI's ID panel on the title's touch; an unknown id is
/// refused by the gateway, MakeID keeps the game's 6-12 character password rule, and a good one makes the account
/// (RegidReq), saves AccountType 1 and signs in, so the game asks for the nickname. The world is reset before
/// and after (HeroTests.Boot and Leave).
/// </summary>
[Collection("Engine")]
public class AccountTests
{
	// RunUntil is FirstRunTests'; Boot, ToLobby, Leave, AccountOf, Do, At, Text, Popup and LogTail are HeroTests' (using static).

	// A new guest in the lobby as NICK, the test, then AFTER (what the test set put back) and the world left as a new process
	// finds it.
	static void InLobby(string nick, Action test, Action after = null)
	{
		try
		{
			ToLobby(nick);
			test();
		}
		finally
		{
			if (after != null)
				after();
			Leave();
		}
	}

	[Fact]
	public void AnIdAccountNeedsASixToTwelveCharacterPasswordThenSignsIn()
	{
		string id = "id" + Guid.NewGuid().ToString("N").Substring(0, 8);
		Boot();
		try
		{
			IdPanel();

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
			Leave();
		}
	}

	// This device once signed in with an ID account (logo.cs reads the saved AccountType on the touch): the title's touch
	// shows LoginUI's ID panel.
	static void IdPanel()
	{
		UnityEngine.PlayerPrefs.SetInt("AccountType", 1);
		UnityEngine.PlayerPrefs.Save();
		Device.LoadScene(Program.FirstScene);
		Assert.True(RunUntil(() => At("logo/TapPlz") != null, 30), "the title did not come up" + LogTail());
		Do("mouse down");
		Do("mouse up");
		Assert.True(RunUntil(() => At("LoginUI/UserInfoPanel/BtnPanel/Login") != null, 5), "no ID panel after the touch" + LogTail());
	}

	// Find password (FindPass: FindSecretNumUI, its OK and the confirmation send MailSendReq to the gateway): an id with an
	// account is answered plainly (the game has no handler for it: nothing more shows); one with none gets the sign-in's
	// unknown-id message (IS_GE_LOGIN_UNREG).
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void FindPasswordRefusesAnIdWithNoAccount(bool known)
	{
		string id = "id" + Guid.NewGuid().ToString("N").Substring(0, 8);
		Boot();
		try
		{
			if (known) GameServer.World.Create("1:" + id, id, "secret1", 1);
			IdPanel();
			Do("tap LoginUI/UserInfoPanel/BtnPanel/FindPass");
			Do("type FindSecretNumUI/Input " + id);
			Do("tap FindSecretNumUI/BtnPanel/OK");
			Do("tap OkPopupUI/BtnPanel/OK");
			Assert.Equal(!known, RunUntil(() => At("OkPopupUI") != null, 3));
			if (!known) Assert.Equal(BiLocalization.Get(100074), Popup());
		}
		finally
		{
			Leave();
		}
	}

	// The update popup (docs/update-run.txt): the server's version file asks for a higher version than the client's
	// (PackageBuildMgr.currentversion 1 in scene Start), so DownLoadApk shows the update popup instead of loading
	// newAppStart, and its OK goes to the market address of the version file through Application.OpenURL.
	[Fact]
	public void AnOlderClientGetsTheUpdatePopupAndTheMarketLink()
	{
		GameServer.Server.RequiredVersion = 2;
		Boot();
		try
		{
			Device.LoadScene(Program.FirstScene);
			Assert.True(RunUntil(() => At("OkPopupUI/LabelPanel/Text") != null, 20), "no update popup" + LogTail());
			Assert.Equal(BiLocalization.Get(201378), Text("OkPopupUI/LabelPanel/Text"));
			Do("tap OkPopupUI/BtnPanel/OK");
			Assert.Contains("OpenURL http://127.0.0.1:" + GameServer.Server.HttpPort + "/market", s_Log.ToString());
			Assert.True(At("logo") == null, "the game went on to the title" + LogTail());
		}
		finally
		{
			GameServer.Server.RequiredVersion = 0;
			Leave();
		}
	}

	// ---- options, season, channel, language (docs/options-run.txt, docs/channel-run.txt) ----

	// Opens the options from the lobby or the village (GameUI Btn_Setting), and one of its buttons when given.
	static void Options(string button)
	{
		string ui = At("GameUI") != null ? "GameUI" : "LobbyUI";
		Assert.True(RunUntil(() => { if (At("OptionUI") == null) Device.Execute("tap " + ui + "/Top_Right/Ani_0/Btn_Setting"); return At("OptionUI/Btn_Setting") != null; }, 10), "no OptionUI" + LogTail());
		if (button != null)
			Do("tap OptionUI/Btn_Setting/" + button);
	}

	[Fact]
	public void OptionsAreSavedReadBackAndAFailedGuestLinkChangesNothing()
	{
		InLobby("Opt1", () =>
		{
			Options(null);
			Do("tap OptionUI/Btn_Check/BGMSound");
			Do("tap OptionUI/Btn_Check/NoneLight");
			Assert.Equal(0, UnityEngine.PlayerPrefs.GetInt("BGMSound"));
			Assert.False(BiSingleton<SoundManager>.Instance.bBGSound);
			Assert.Equal(2, gamemanager.Instance.shadowoption);
			// The link to Google: the sign-in stand-in answers "not signed in", the game unlocks and stays a guest.
			Do("tap OptionUI/Btn_Setting/Google");
			Assert.True(RunUntil(() => LogTail().Contains("OnIDChangeResult : Fail"), 10), "no link answer" + LogTail());
			Assert.Equal(7, NetDataManager.Instance.AccountType);
			Do("tap OptionUI/Btn_Back");
			// Opened again, the toggles show what was saved.
			Options(null);
			Assert.False(At("OptionUI/Btn_Check/BGMSound").GetComponent<UIToggle>().value);
			Assert.True(At("OptionUI/Btn_Check/NoneLight").GetComponent<UIToggle>().value);
		});
	}

	[Fact]
	public void ASeasonChangeRestartsIntoTheChosenSeason()
	{
		// ServerSelectUI keeps the current season only while it is below the number of channels in the world list.
		GameServer.Gateway.Channels = 4;
		InLobby("Season1", () =>
		{
			Options("ServerChange");
			Assert.True(RunUntil(() => At("ServerSelectUI/CurrentServer/Lab_Season") != null && At("ServerSelectUI/ChannelClipingPanel/ListPanel/SeasonList") != null, 10), "no season list" + LogTail());
			// Sorted by clan level, then season: Season 1 (played), Season 3, Season 2.
			Do("tap UIMgr/UI Root/ServerSelectUI/ChannelClipingPanel/ListPanel/SeasonList#2");
			Do("tap ServerSelectUI/Btn_Entrance");
			Assert.True(RunUntil(() => NetDataManager.Instance.currentSeason == 2 && At("LobbyUI/Top/Ani_0/Gold/Label") != null, 30), "not back in the lobby on season 2" + LogTail());
			Assert.Equal(2, AccountOf("Season1").Season);
		}, () => { GameServer.Gateway.Channels = 1; gamemanager.Instance.isChangeSeason = false; });
	}

	[Fact]
	public void AChannelChangeReconnectsToTheChosenChannelInTown()
	{
		GameServer.Gateway.Channels = 2;
		InLobby("Mover1", () =>
		{
			Assert.True(RunUntil(() => { if (At("GameUI") == null && At("LobbyUI") != null) Device.Execute("tap LobbyUI/Bot_Left/Ani_2/Btn_Town"); return At("GameUI/Top_Right/Ani_0/Btn_Chat") != null && gamemanager.Instance.currentscene == "Village00"; }, 30), "not in town" + LogTail());
			Assert.True(RunUntil(() => { if (At("ChattingUI") == null) Device.Execute("tap GameUI/Top_Right/Ani_0/Btn_Chat"); return At("ChattingUI/Btn_Channel") != null; }, 10), "no chat" + LogTail());
			Do("tap ChattingUI/Btn_Channel");
			Assert.True(RunUntil(() => At("UIMgr/UI Root/ChannelSelectUI/ChannelClipingPanel/ListPanel/ChannelList#1") != null, 10), "no channel list" + LogTail());
			// Enter with no channel chosen: the game's message.
			RunUntil(() => { if (At("OkPopupUI") == null) Device.Execute("tap ChannelSelectUI/Btn_Entrance"); return At("OkPopupUI") != null; }, 10);
			Assert.Equal(BiLocalization.Get(201312), Popup());
			// A tap made while a request is still out is ignored: choose channel 2 until its row lights, then enter until the
			// switch begins (the new connection opened, the channel's name set).
			string row = "UIMgr/UI Root/ChannelSelectUI/ChannelClipingPanel/ListPanel/ChannelList#1";
			Assert.True(RunUntil(() => { Do("tap " + row); return At(row + "/BackgroundOn") != null; }, 5), "channel 2 not chosen" + LogTail());
			Assert.True(RunUntil(() => { if (At("ChannelSelectUI/Btn_Entrance") != null) Do("tap ChannelSelectUI/Btn_Entrance"); return NetDataManager.Instance.selectChannelName == BiLocalization.Get(100634) + " 2"; }, 5), "no switch" + LogTail());
			// WorldLogout, reconnect, WorldLogin, CharacterSelect, TownInit: back in the town.
			Assert.True(RunUntil(() => !Networker.Instance.onReChannelConnect && AccountOf("Mover1").SelectedHero != 0 && System.Linq.Enumerable.Any(GameServer.Server.Others(null), o => o.InTown && o.Acc.Nick == "Mover1"), 15), "no reconnect" + LogTail());
		}, () => { GameServer.Gateway.Channels = 1; });
	}

	[Fact]
	public void ChangingTheLanguageReloadsTheTextAndSignsOutToTheTitle()
	{
		InLobby("Lang1", () =>
		{
			Options("Language");
			Assert.True(RunUntil(() => At("LanguageUI/Confirm") != null, 10), "no LanguageUI" + LogTail());
			Do("tap LanguageUI/Bg/Country/DE");
			Do("tap LanguageUI/Confirm");
			Assert.True(RunUntil(() => At("logo/TapPlz") != null && At("LoginUI/BGPanel/TitleImage/TapPlz/Lab_Touch") != null, 30), "not back at the title" + LogTail());
			Assert.Equal((int)BiLocalizationLanguage.DE, UnityEngine.PlayerPrefs.GetInt("Language"));
			Assert.Equal("Bildschirm berühren", Text("LoginUI/BGPanel/TitleImage/TapPlz/Lab_Touch"));
			Assert.False(NetDataManager.Instance.m_IsLogin);
		}, () => { PackageBuildMgr.sLocalizationLanguage = BiLocalizationLanguage.US; BiLocalization.FirstLoad(); });
	}
}
