using System;
using System.IO;
using System.Threading;
using Xunit;
using static FirstRunTests;
using GameObject = UnityEngine.GameObject;
using Device = UnityEngine.Player;

/// <summary>
/// As docs/hero-run.txt types it, against the server stand-in in this process: a new guest reaches the
/// lobby, the world boss button stays locked with the game's message, HeroUI switches hero (CharacterSelectReq and
/// ChangeCharacter), and so does dragging the lobby model, Btn_Town takes the hero to Village00 (VillageMode, TownInitReq)
/// where the pad moves it, another player there opens OtherUserUI, and the world boss's panel picks the support hero.
/// </summary>
[Collection("Engine")]
public class HeroTests
{
	// FreePort, FreshWorld and RunUntil are FirstRunTests' (using static); the helpers below are FirstRunTests', AccountTests'
	// and TutorialTests' too.

	internal static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
		{
			Device.Step(1);
			Thread.Sleep(5);
		}
	}

	// The engine's log of this run (console commands, scene loads, the game's Debug.Log, exceptions).
	internal static StringWriter s_Log;

	internal static string LogTail()
	{
		string text = s_Log == null ? "" : s_Log.ToString();
		return "\n--- log ---\n" + (text.Length > 4000 ? text.Substring(text.Length - 4000) : text);
	}

	internal static GameObject At(string path)
	{
		return Device.FindPath(path);
	}

	internal static string Text(string path)
	{
		GameObject go = At(path);
		Assert.True(go != null, "nothing on screen at " + path);
		return go.GetComponent<UILabel>().text;
	}

	internal static void Do(string command)
	{
		Device.Execute(command);
		Frames(2);
	}

	// Waits for the game's popup, returns its text and closes it.
	internal static string Popup()
	{
		Assert.True(RunUntil(() => At("OkPopupUI/LabelPanel/Text") != null, 10), "no popup" + LogTail());
		string text = Text("OkPopupUI/LabelPanel/Text");
		// A tap made while a request is still out is ignored: tap again until the popup closes.
		Assert.True(RunUntil(() => { if (At("OkPopupUI") != null) Do("tap OkPopupUI/BtnPanel/OK"); return At("OkPopupUI") == null; }, 5), "the popup did not close" + LogTail());
		return text;
	}

	static string s_Data, s_DataPath, s_Ip, s_FtpRoot;
	static ushort s_Port;
	static TextWriter s_Console;

	// A fresh world and server, the game pointed at it with a fresh device folder, the log kept (Leave puts back what
	// this changes).
	internal static void Boot()
	{
		FreshWorld();
		GameServer.Server.GatewayPort = FreePort();
		GameServer.Server.GamePort = FreePort();
		GameServer.Server.ChatPort = FreePort();
		GameServer.Server.HttpPort = FreePort();
		GameServer.World.LoadTables(Path.Combine(AppContext.BaseDirectory, "Resources", "Data"));
		GameServer.Server.Start();
		s_DataPath = Device.DataPath; s_Ip = BiDefine.IP; s_FtpRoot = DqGlobal.FtpRoot; s_Port = BiDefine.PORT;
		s_Data = Path.Combine(Path.GetTempPath(), "hero-run-" + Guid.NewGuid().ToString("N"));
		Program.Settings settings;
		Assert.Null(Program.Settings.Parse(new[] {
			"--server", "127.0.0.1",
			"--port", GameServer.Server.GatewayPort.ToString(),
			"--http", GameServer.Server.HttpPort.ToString(),
			"--data", s_Data }, out settings));
		Program.Apply(settings);
		s_Console = Device.Out;
		s_Log = new StringWriter();
		Device.Out = s_Log;
	}

	// Boot, and scene 0 up to the title.
	internal static void Start()
	{
		Boot();
		Device.LoadScene(Program.FirstScene);
		Assert.True(RunUntil(() => At("logo/TapPlz") != null, 30), "the title did not come up" + LogTail());
	}

	// From scene 0 to the lobby as a new guest named nick, with a fresh world and server.
	internal static void ToLobby(string nick)
	{
		Start();
		Do("mouse down");
		Do("mouse up");
		Assert.True(RunUntil(() => At("LoginUI/Account_Eng/Btn0") != null, 5), "no account choice" + LogTail());
		Do("tap LoginUI/Account_Eng/Btn0");
		Assert.True(RunUntil(() => At("LoginUI/NickName/Input") != null, 10), "no nickname panel" + LogTail());
		Do("type LoginUI/NickName/Input " + nick);
		Do("tap LoginUI/NickName/BtnPanel/OK");
		Assert.True(RunUntil(() => At("Rotation_Pivot") != null && At("LobbyUI/Top/Ani_0/Gold/Label") != null, 30), "the lobby did not open" + LogTail());
		Frames(10);
		foreach (string popup in new[] { "LoginEventUI/Btn_Back", "EventUI/Btn_Back", "SaleEventUI/AniPanel/Btn_Back" })
		{
			// The day's calendar, the notices and the sale offer come one after another; close each.
			Assert.True(RunUntil(() => At(popup) != null, 10), "no " + popup + LogTail());
			// A tap while a request is out is ignored (the UI is locked), so tap again as a user would.
			Assert.True(RunUntil(() => { if (At(popup) != null) Device.Execute("tap " + popup); Frames(20); return At(popup) == null; }, 15), popup + " did not close" + LogTail());
		}
		Frames(30);
	}

	internal static void Leave()
	{
		Device.Out = s_Console;
		if (Networker.Instance != null && Networker.Instance.mIOCPClient != null)
			Networker.Instance.mIOCPClient.closeSocket();
		FreshWorld();
		Device.DataPath = s_DataPath;
		BiDefine.IP = s_Ip;
		BiDefine.PORT = s_Port;
		DqGlobal.FtpRoot = s_FtpRoot;
		try { Directory.Delete(s_Data, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
	}

	internal static GameServer.Account AccountOf(string nick)
	{
		foreach (GameServer.Account a in GameServer.World.ByIdx.Values)
			if (a.Nick == nick)
				return a;
		return null;
	}

	[Fact]
	public void HeroUiSwitchesHeroThroughCharacterSelect()
	{
		try
		{
			ToLobby("Switch1");
			Assert.Equal(1, (int)gamemanager.Instance.localplayer.player);
			Assert.True(RunUntil(() => { if (At("HeroUI") == null) Device.Execute("tap LobbyUI/Bot_Right/Ani_2/Btn_Hero"); Frames(20); return At("HeroUI/Itembox1/Btn_ChangeRight") != null; }, 15), "HeroUI did not open" + LogTail());
			Frames(60);
			// A tap while a request is out is ignored (UI lock): tap again until the hero changed, once.
			Assert.True(RunUntil(() => { if (NetDataManager.Instance.playCharacter.Job == 1) Device.Execute("tap HeroUI/Itembox1/Btn_ChangeRight"); Frames(20); return NetDataManager.Instance.playCharacter.Job == 2; }, 15), "the right button took no tap" + LogTail());
			Assert.True(RunUntil(() => Text("HeroUI/Itembox1/Model_Status/ModelName") == "Mage", 10), "no switch to the Mage" + LogTail());
			Assert.Equal(2, NetDataManager.Instance.playCharacter.Job);
			Assert.Equal(2, (int)gamemanager.Instance.localplayer.player);
			Assert.Equal(NetDataManager.Instance.playCharacter.CharacterIDX, AccountOf("Switch1").SelectedHero);
			Frames(60);
			Assert.True(RunUntil(() => { if (NetDataManager.Instance.playCharacter.Job == 2) Device.Execute("tap HeroUI/Itembox1/Btn_ChangeLeft"); Frames(20); return NetDataManager.Instance.playCharacter.Job == 1; }, 15), "the left button took no tap" + LogTail());
			Assert.True(RunUntil(() => Text("HeroUI/Itembox1/Model_Status/ModelName") == "Guardian", 10), "no switch back" + LogTail());
			Assert.True(RunUntil(() => AccountOf("Switch1").SelectedHero == NetDataManager.Instance.characterList[0].CharacterIDX, 5), "the server did not hear the switch back");
		}
		finally
		{
			Leave();
		}
	}

	[Fact]
	public void TownTakesTheHeroToTheVillageAndTheWorldBossStaysLocked()
	{
		try
		{
			ToLobby("Walker1");
			// Clan level 1: the world boss (35) answers with the game's message and opens nothing.
			Do("tap LobbyUI/Right/Ani_0/Btn_WorldBoss");
			Assert.True(RunUntil(() => At("OkPopupUI/LabelPanel/Text") != null, 5), "no message for the locked button" + LogTail());
			Assert.Equal(BiLocalization.Get(100274), Text("OkPopupUI/LabelPanel/Text"));
			Assert.Null(At("WorldBossUI"));
			Do("tap OkPopupUI/BtnPanel/OK");
			Frames(5);

			Assert.True(RunUntil(() => { if (At("LobbyUI/Bot_Left/Ani_2/Btn_Town") != null && At("LoadingUI") == null) Device.Execute("tap LobbyUI/Bot_Left/Ani_2/Btn_Town"); Frames(20); return gamemanager.Instance.currentscene == "Village00"; }, 30), "no village" + LogTail());
			Assert.True(RunUntil(() => gamemanager.Instance.currentscene == "Village00" && At("GameUI/Bot_Left/Ani_2/PadController") != null, 30), "the village did not open" + LogTail());
			Assert.True(RunUntil(() => AccountOf("Walker1") != null && gamemanager.Instance.localplayer != null, 5));
			Frames(30);
			UnityEngine.Vector3 before = gamemanager.Instance.localplayer.transform.position;
			// The thumb stays on the pad (press, drag, later release). A drag while GameUI.RequstInfo's requests are out is ignored (the UI is locked): drag again, as a user would.
			Assert.True(RunUntil(() => { Device.Execute("press GameUI/Bot_Left/Ani_2/PadController"); Device.Execute("drag GameUI/Bot_Left/Ani_2/PadController 0 60"); Frames(5); return gamemanager.Instance.padaxis != UnityEngine.Vector2.zero; }, 15), "the pad took no drag" + LogTail());
			Frames(30);
			Assert.True(before != gamemanager.Instance.localplayer.transform.position, "the hero did not walk: action " + gamemanager.Instance.localplayer.m_action + LogTail());
			Device.Execute("release GameUI/Bot_Left/Ani_2/PadController");
			Frames(2);
			Assert.NotEqual(before, gamemanager.Instance.localplayer.transform.position);

			// The village's TownGetStatusReq every 1.5 s locks the UI while it is out: tap again if the tap was ignored.
			Assert.True(RunUntil(() => { if (At("GameUI/Bot_Left/Ani_2/Btn_Town") != null && At("LoadingUI") == null) Device.Execute("tap GameUI/Bot_Left/Ani_2/Btn_Town"); Frames(20); return gamemanager.Instance.currentscene == "Lobby" && At("LobbyUI/Top/Ani_0/Gold/Label") != null; }, 40), "no way back to the lobby" + LogTail());
		}
		finally
		{
			Leave();
		}
	}

	[Fact]
	public void DraggingTheLobbyModelTurnsToTheNextHero()
	{
		try
		{
			ToLobby("Turner1");
			NetDataManager nd = NetDataManager.Instance;
			// GameUI.RequstInfo's chain, one request a round trip: partners, each partner's detail, status, skills, charge costs.
			Assert.NotNull(nd.PartnerData);
			foreach (Net.PartnerInfo p in nd.myTotalPartner)
				Assert.True(p == null || nd.partnerInfo.ContainsKey(p.IDX), "no detail of partner " + (p == null ? 0 : p.IDX));
			Assert.NotNull(nd.GetCharacterState(nd.playCharacter.CharacterIDX));
			Assert.True(nd.myActiveSkillCode.ContainsKey(gamemanager.Job_Type.IS_JOB_GUARDIAN));
			Assert.NotEmpty(ChargeCostTable._DataMap);

			// LobbyUI's RotatePanel drag turns LobbyRotation on Rotation_Pivot: CharacterSelectReq, and ChangeCharacter takes
			// the Mage's lobby model. A drag while a request is out is ignored (UI lock): drag again until the hero changed, once.
			Assert.True(RunUntil(() => { if (nd.playCharacter.Job == 1) Device.Execute("drag LobbyUI/RotatePanel/GameObject 60 0"); Frames(20); return nd.playCharacter.Job == 2; }, 15), "the drag turned nothing" + LogTail());
			Assert.Same(gamemanager.Instance.lobbyplayer[1], gamemanager.Instance.localplayer);
			Assert.True(RunUntil(() => AccountOf("Turner1").SelectedHero == nd.playCharacter.CharacterIDX, 5), "the server did not hear the switch");
			// The chain runs again for the Mage.
			Assert.True(RunUntil(() => nd.GetCharacterState(nd.playCharacter.CharacterIDX) != null && nd.myActiveSkillCode.ContainsKey(gamemanager.Job_Type.IS_JOB_MAGE), 10), "no status or skills of the Mage" + LogTail());
		}
		finally
		{
			Leave();
		}
	}

	[Fact]
	public void WorldBossSupportHeroIsPickedInItsCharacterChangePanel()
	{
		GameServer.World.DefaultClanLevel = 40;
		GameServer.World.DefaultTutorialStep = 99;
		try
		{
			ToLobby("Chooser1");
			const string Panel = "WorldBossUI/CharacterChangeUI/AniPanel/";
			Assert.True(RunUntil(() => { if (At("WorldBossUI") == null) Device.Execute("tap LobbyUI/Right/Ani_0/Btn_WorldBoss"); Frames(20); return At("WorldBossUI/Itembox1/Item1") != null; }, 15), "no WorldBossUI" + LogTail());
			Assert.True(RunUntil(() => { Device.Execute("tap WorldBossUI/Itembox1/Item1"); Frames(20); return At(Panel + "Btn_Select") != null; }, 10), "no hero chooser" + LogTail());
			// The hero in play cannot also be the support hero: the game's message.
			Do("tap " + Panel + "Character/CharacterList#0");
			Do("tap " + Panel + "Btn_Select");
			Assert.True(RunUntil(() => At("OkPopupUI/LabelPanel/Text") != null, 5), "no message" + LogTail());
			Assert.Equal(BiLocalization.Get(100616), Text("OkPopupUI/LabelPanel/Text"));
			Do("tap OkPopupUI/BtnPanel/OK");
			// The hero picked (once its skills came: SkillOwnListReq) is the one named: the Hunter, then the Mage.
			Func<string> named = () => At(Panel + "ModelStatus/ModelName").GetComponent<UISprite>().spriteName;
			Assert.True(RunUntil(() => { Device.Execute("tap " + Panel + "Character/CharacterList#3"); Frames(20); return named() == "nameHunter"; }, 10), "the Hunter not named: " + named() + LogTail());
			// The Mage (and the answers its pick asked for, which lock the screen until they come): kept as the support hero,
			// shown in the support slot.
			Assert.True(RunUntil(() => { Device.Execute("tap " + Panel + "Character/CharacterList#1"); Frames(20); return named() == "nameMage" && !BiSingleton<UIMgr>.Instance.isLock; }, 10), "the Mage not named: " + named() + LogTail());
			Do("tap " + Panel + "Btn_Select");
			Assert.Null(At(Panel + "Btn_Select"));
			Assert.Equal(2, BiUtil.GetInt("WorldBossSelectCharacter"));
			Assert.Equal("1. Mage", Text("WorldBossUI/Itembox1/Item1/Item1/Lab_Top/Name"));
		}
		finally
		{
			GameServer.World.DefaultClanLevel = 1;
			GameServer.World.DefaultTutorialStep = 14;
			Leave();
		}
	}

	[Fact]
	public void TappingAnotherPlayerInTownOpensOtherUserUi()
	{
		System.Threading.CancellationTokenSource visitor = null;
		try
		{
			ToLobby("Looker1");
			// The second player: the server stand-in's visitor stands in Village00 and reports every second.
			visitor = GameServer.SelfCheck.Visitor("Visitor1", 0, 0);
			Assert.True(RunUntil(() => { if (At("LobbyUI/Bot_Left/Ani_2/Btn_Town") != null && At("LoadingUI") == null) Device.Execute("tap LobbyUI/Bot_Left/Ani_2/Btn_Town"); Frames(20); return gamemanager.Instance.currentscene == "Village00"; }, 30), "no village" + LogTail());
			Assert.True(RunUntil(() => gamemanager.Instance.currentscene == "Village00" && At("GameUI/Bot_Left/Ani_2/PadController") != null, 30), "the village did not open" + LogTail());
			Player other = null;
			Assert.True(RunUntil(() =>
			{
				foreach (Player p in UnityEngine.Object.FindObjectsOfType<Player>())
					if (p != null && p.username == "Visitor1")
						other = p;
				return other != null;
			}, 15), "the other player did not come to town" + LogTail());
			Frames(30);

			// Touch it on the screen: UIMgr's raycast on layer Player opens OtherUserUI with its name.
			UnityEngine.Vector3 at = BiSingleton<CameraMgr>.Instance.gameCamera.WorldToScreenPoint(other.transform.position + new UnityEngine.Vector3(0, 1, 0));
			string xy = ((int)at.x) + " " + ((int)at.y);
			Assert.True(RunUntil(() => { Device.Execute("mouse down " + xy); Frames(2); Device.Execute("mouse up " + xy); Frames(2); return At("OtherUserUI/LabelPanel/Name") != null; }, 10),
				"no OtherUserUI after touching the other player at " + xy + LogTail());
			Assert.Equal("Visitor1", Text("OtherUserUI/LabelPanel/Name"));

			// Equip: SearchUserUI asks for the player's worn set (CH_UserInfoReq) and shows its name and level.
			Assert.True(RunUntil(() => { if (At("SearchUserUI") == null) Device.Execute("tap OtherUserUI/BtnPanel/Equip"); Frames(5); return At("SearchUserUI/LabelPanel/CharacterName") != null && Text("SearchUserUI/LabelPanel/CharacterName") == "Visitor1"; }, 10),
				"SearchUserUI did not show the other player" + LogTail());
			Assert.Equal("Lv1", Text("SearchUserUI/LabelPanel/CharacterLevel"));
			Do("tap SearchUserUI/BtnPanel/Btn_Back");

			// Pet: SearchPetUI asks for the player's placed partners (CH_UserPetInfoReq) and shows the first one's name.
			string pet = DataLoader.m_PetDataList.GetData(AccountOf("Visitor1").Partners[0].Code).Name;
			Assert.True(RunUntil(() => { if (At("SearchPetUI") == null) Device.Execute("tap OtherUserUI/BtnPanel/Pet"); Frames(5); return At("SearchPetUI/Itembox1/ModelStatus/Lab_Name") != null && Text("SearchPetUI/Itembox1/ModelStatus/Lab_Name") == pet; }, 10),
				"SearchPetUI did not show the partner " + pet + LogTail());
			// A tap while a request is out is ignored (the UI lock): tap again until the screen is gone.
			Assert.True(RunUntil(() => { if (At("SearchPetUI") != null) Device.Execute("tap SearchPetUI/BtnPanel/Btn_Back"); Frames(5); return At("SearchPetUI") == null; }, 10), "SearchPetUI did not close" + LogTail());

			// Battle: the game's message.
			Assert.True(RunUntil(() => { Device.Execute("tap OtherUserUI/BtnPanel/Battle"); Frames(5); return At("OkPopupUI/LabelPanel/Text") != null; }, 10), "no message for Battle" + LogTail());
			Assert.Equal(BiLocalization.Get(100470), Text("OkPopupUI/LabelPanel/Text"));
		}
		finally
		{
			if (visitor != null)
				visitor.Cancel();
			Leave();
		}
	}
}
