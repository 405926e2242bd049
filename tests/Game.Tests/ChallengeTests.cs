using System;
using System.Linq;
using Xunit;
using Xunit.Abstractions;
using Engine = UnityEngine.Player;

/// <summary>
/// The jobs of the challenge hub (ReQuestChallengeUI, GameUI Btn_Challenge): the arena, the raid boss, the
/// world boss and the under-dungeon, through the game's own screens and modes against the server stand-in run in
/// this process (ForgeHarness: a fresh account, the game's own IOCPClient).
/// </summary>
[Collection("Engine")]
public class ChallengeTests
{
	readonly ITestOutputHelper o;
	public ChallengeTests(ITestOutputHelper o) { this.o = o; }

	const string Hub = "UIMgr/UI Root/ReQuestChallengeUI";

	/// <summary>As a new process starts (FirstRunTests.FreshWorld), after the last client's socket is closed: its receive
	/// thread reads Networker.Instance while the socket is open, so it never meets the next test's Networker half made.</summary>
	static void Fresh()
	{
		foreach (IOCPClient c in UnityEngine.Object.FindObjectsOfType<IOCPClient>())
			c.closeSocket();
		FirstRunTests.FreshWorld();
	}

	/// <summary>A fresh account at the given clan level with the hub open (what GameUI's Btn_Challenge does).</summary>
	static void OpenHub(short clanLv)
	{
		Fresh();
		ForgeHarness.Boot();
		// The bench keeps the client objects between tests: the last account's partners and lists go (a fresh sign-in).
		NetDataManager nd = NetDataManager.Instance;
		nd.PartnerData = null;
		nd.partnerInfo.Clear();
		for (int i = 0; i < nd.myEQPartner.Length; i++) nd.myEQPartner[i] = null;
		nd.battleInfo = null;
		nd.radbossList.Clear();
		ForgeHarness.Acc.ClanLV = clanLv;
		NetDataManager.Instance.userData.ClanLV = clanLv;
		// What the sign-in does (LoginUI: m_selectedcharacter = playCharacter.Job); the bench skips it.
		gamemanager.Instance.m_selectedcharacter = NetDataManager.Instance.playCharacter.Job;
		// What the Lobby's GameUI does once its data is in (tutorial done): the hero's record for other players' arena.
		NetDataManager.Instance.HavetoDo_TurorialStep = ForgeHarness.Acc.TutorialStep;
		gamemanager.Instance.SendPlayerBinoryInfo();
		ForgeHarness.OpenPopUp("ReQuestChallengeUI");
	}

	/// <summary>The map bundle as the patch step leaves it (persistentDataPath/Table/MapData.unity3d, a zip of patch/'s map
	/// files) and DungeonMap.Load, for the modes that open a map (the under-dungeon's Prison01).</summary>
	static void MapData()
	{
		string table = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "Table");
		System.IO.Directory.CreateDirectory(table);
		string bundle = System.IO.Path.Combine(table, "MapData.unity3d");
		if (System.IO.File.Exists(bundle)) System.IO.File.Delete(bundle);
		System.IO.Compression.ZipFile.CreateFromDirectory(System.IO.Path.Combine(ForgeHarness.Repo, "patch", "Data", "Release", "Android", "Table", "1", "MapData.unity3d"), bundle);
		Dungeon.Run(BiSingleton<DungeonMap>.Instance.Load());
	}

	/// <summary>Game seconds of frames, with the network answers between them; at most until the game reaches a state.</summary>
	static void Frames(float seconds, Func<bool> until = null)
	{
		int n = (int)(seconds / Engine.FrameTime), skipUntil = 0;
		for (int i = 0; i < n && (until == null || !until()); i++)
		{
			Engine.Step(1);
			if (i % 10 == 0) System.Threading.Thread.Sleep(5);
			// A request in flight gets its answer before game time runs on (the game opens its reconnect popup
			// 15 game seconds after a tracked request that has no answer yet).
			if (i < skipUntil) continue;
			int w = 0;
			for (; w < 50 && Networker.Instance != null && Networker.Instance.mIOCPClient != null && Networker.Instance.mIOCPClient.mSendPacketList.Count > 0; w++)
				System.Threading.Thread.Sleep(2);
			if (w == 50) skipUntil = i + 60;   // one the server never answers (a request the game does not track right): let it be
		}
		ForgeHarness.Pump();   // the state reached: the answers it sent for go on
	}

	/// <summary>The states the fights and the way back wait on: the mode's fight running, the town loaded.</summary>
	static Func<bool> Fighting(string ui) { return () => Active("UIMgr/UI Root/" + ui) && DungeonManager.m_eGameState == E_GAME_STATE.Ing; }
	static bool InTown() { return gamemanager.Instance.currentscene == "Lobby"; }

	static string Label(string path) { return Engine.FindPath(path).GetComponent<UILabel>().text; }
	static bool Active(string path) { return Engine.FindPath(path) != null; }

	/// <summary>
	/// The arena: at clan level 10 the hub keeps Rhm1 locked (Bg_Lock, Lab_Open "20"); at 40 with no BP left the
	/// server refuses the match (BattleGetMatchReq -> -3039 IS_CE_BP_LACK) and the game says so.
	/// </summary>
	[Fact]
	public void ArenaLockedBelowClanLevel20AndRefusedWithoutBP()
	{
		OpenHub(10);
		Assert.True(Active(Hub + "/Btn_Rhm-Kind/Rhm1/Bg_Lock"));
		Assert.Contains("20", Label(Hub + "/Btn_Rhm-Kind/Rhm1/Lab_Open"));
		o.WriteLine(ForgeHarness.Do("tap " + Hub + "/Btn_Rhm-Kind/Rhm1"));
		Assert.Equal("ReQuestChallengeUI", ForgeHarness.Top);

		OpenHub(40);
		GameServer.Account acc0 = ForgeHarness.Acc;
		acc0.BP = 0;
		Assert.False(Active(Hub + "/Btn_Rhm-Kind/Rhm1/Bg_Lock"));
		ForgeHarness.Do("tap " + Hub + "/Btn_Rhm-Kind/Rhm1");
		Assert.Equal("BattleUI", ForgeHarness.Top);
		string log = ForgeHarness.Do("tap UIMgr/UI Root/BattleUI/Status/Btn_Start");
		o.WriteLine(log);
		o.WriteLine(ForgeHarness.Do("screen"));
		Assert.Contains("Not enough BP", Label("UIMgr/UI Root/OkCanclePopupUI/LabelPanel/Text"));
		Assert.Equal("Lobby", gamemanager.Instance.currentscene);
		Assert.Equal(0, acc0.Win + acc0.Lose);
	}

	/// <summary>
	/// The arena from the hub: BattleUI (BattleInfoReq, the record and BP), Btn_Start (BattleGetMatchReq: the
	/// opponent's saved record), Arena00 with both sides run by PlayerAI2, the result the game decides (a side down,
	/// or the 5 min time-out by HP) sent with BattleGetResultReq, the result popup, its stats page, back to town.
	/// </summary>
	[Fact]
	public void ArenaFightIsDecidedByTheGameAndReported()
	{
		OpenHub(40);
		GameServer.Account acc = ForgeHarness.Acc;
		ForgeHarness.Do("tap " + Hub + "/Btn_Rhm-Kind/Rhm1");
		Assert.Equal("10", Label("UIMgr/UI Root/BattleUI/Status/Label/Lab_Token/Num0"));
		o.WriteLine(ForgeHarness.Do("tap UIMgr/UI Root/BattleUI/Status/Btn_Start"));
		Frames(30, () => gamemanager.Instance.battlePlayer != null && gamemanager.Instance.battlePlayer.GetComponent<PlayerAI2>() != null);
		Assert.Equal("Arena00", gamemanager.Instance.currentscene);
		Assert.Equal(E_GAME_MODE.BATTLE, gamemanager.Instance.m_eGameMode);
		Assert.Equal(9, acc.BP);
		Assert.NotNull(gamemanager.Instance.battlePlayer.GetComponent<PlayerAI2>());
		Assert.NotNull(gamemanager.Instance.localplayer.GetComponent<PlayerAI2>());
		Frames(330, () => Active("UIMgr/UI Root/BattleWinUI") || Active("UIMgr/UI Root/BattleDefeatUI"));
		o.WriteLine(ForgeHarness.Do("screen"));
		// The server took the game's verdict: one fight on the record, ranking points moved by its answer.
		// (When a side falls just as the 5 min run out, BattleGameUI reports both the fall and the time-out: two results.)
		Assert.InRange(acc.Win + acc.Lose, 1, 2);
		string popup = Active("UIMgr/UI Root/BattleWinUI") ? "BattleWinUI" : "BattleDefeatUI";
		Assert.StartsWith(acc.RankingPoint + "  (", Label("UIMgr/UI Root/" + popup + "/Status/Count/Lab_Count2"));
		ForgeHarness.Do("tap UIMgr/UI Root/" + popup + "/Btn_Status");
		Assert.StartsWith("Lv 1 ", Label("UIMgr/UI Root/Stats/Status_Prison/Status0/Lab_name"));
		ForgeHarness.Do("tap UIMgr/UI Root/Stats/Btn_Back");
		ForgeHarness.Do("tap UIMgr/UI Root/" + popup + "/Btn_Result2");
		Frames(30, InTown);
		Assert.Equal("Lobby", gamemanager.Instance.currentscene);
	}

	const string Under = "UIMgr/UI Root/UnderDungeonUI";

	/// <summary>
	/// The under-dungeon's floors: locked below clan level 30; at 40 the list (PrisonGetListReq) shows floor 1's enemy
	/// team and buffs; a refresh is free once, then 100 cubic (the account's 100 go), then refused without cubic.
	/// </summary>
	[Fact]
	public void UnderDungeonRefreshIsFreeThenPaidThenRefusedWithoutCubic()
	{
		OpenHub(20);
		Assert.True(Active(Hub + "/Btn_Rhm-Kind/Rhm4/Bg_Lock"));
		Assert.Equal("Opens at clan level 30.", Label(Hub + "/Btn_Rhm-Kind/Rhm4/Lab_Open"));
		ForgeHarness.Do("tap " + Hub + "/Btn_Rhm-Kind/Rhm4");
		Assert.Equal("ReQuestChallengeUI", ForgeHarness.Top);

		OpenHub(40);
		GameServer.Account acc = ForgeHarness.Acc;
		ForgeHarness.Do("tap " + Hub + "/Btn_Rhm-Kind/Rhm4");
		Assert.Equal("UnderDungeonUI", ForgeHarness.Top);
		Assert.Equal("Prison Guards", Label(Under + "/Status/Label/Lab_Rank"));
		Assert.Equal("Krig", Label(Under + "/Status/Card/Card0/Lab_Name"));
		Assert.Contains("Iron Wall", Label(Under + "/Status/Label/Lab_Status"));
		ForgeHarness.Do("tap " + Under + "/Status/Btn_Refresh");
		Assert.Equal("Refresh the floors for free?", Label("UIMgr/UI Root/OkCanclePopupUI/LabelPanel/Text"));
		ForgeHarness.Do("tap UIMgr/UI Root/OkCanclePopupUI/BtnPanel/OK");
		Assert.Equal(100, acc.Cash);
		ForgeHarness.Do("tap " + Under + "/Status/Btn_Refresh");
		Assert.Equal("Refresh the floors for 100 cubic?", Label("UIMgr/UI Root/OkCanclePopupUI/LabelPanel/Text"));
		ForgeHarness.Do("tap UIMgr/UI Root/OkCanclePopupUI/BtnPanel/OK");
		Assert.Equal(0, acc.Cash);
		Assert.Equal("0", Label(Under + "/Asset/Gem/Label"));
		ForgeHarness.Do("tap " + Under + "/Status/Btn_Refresh");
		o.WriteLine(ForgeHarness.Do("tap UIMgr/UI Root/OkCanclePopupUI/BtnPanel/OK"));
		Assert.Equal("Not enough cubic.", Label("UIMgr/UI Root/OkPopupUI/LabelPanel/Text"));
	}

	[Fact]
	public void UnderDungeonWithEveryFloorClearedSelectsTheLastFloor()
	{
		OpenHub(40);
		object prison = typeof(GameServer.Battles).GetMethod("P", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, new object[] { ForgeHarness.Acc });
		byte[] cleared = (byte[])prison.GetType().GetField("Cleared").GetValue(prison);
		for (int f = 0; f < cleared.Length; f++) cleared[f] = 1;
		ForgeHarness.Do("tap " + Hub + "/Btn_Rhm-Kind/Rhm4");
		Assert.Equal(10, NetDataManager.Instance.SelectDungeonFloor);
		ForgeHarness.Do("tap " + Under + "/Status/Btn_Start");
		Assert.Equal("That floor is already cleared.", Label("UIMgr/UI Root/OkPopupUI/LabelPanel/Text"));
	}

	/// <summary>
	/// A floor of the under-dungeon: the team screen (UnderDgFormUI: PrisonPartnerGetListReq, PrisonPlayerInfoReq with
	/// the saved HP), one partner put in, CRUSADER mode on map Prison01 with the five enemy partners (CrusadeMode: saved
	/// HP ratios, team buffs), auto-play, the 2 min limit; the game's outcome and the HP ratios go out with
	/// PrisonResultReq and the server keeps them; the result popup, back to town.
	/// </summary>
	[Fact]
	public void UnderDungeonFloorFightReportsTheSavedHP()
	{
		OpenHub(40);
		MapData();
		GameServer.Account acc = ForgeHarness.Acc;
		ForgeHarness.Do("tap " + Hub + "/Btn_Rhm-Kind/Rhm4");
		ForgeHarness.Do("tap " + Under + "/Status/Btn_Start");
		Assert.Equal("UnderDgFormUI", ForgeHarness.Top);
		ForgeHarness.Do("press UIMgr/UI Root/UnderDgFormUI/Itembox2/Item#0");
		ForgeHarness.Do("release UIMgr/UI Root/UnderDgFormUI/Itembox2/Item#0");
		Assert.Equal("1. Krig", Label("UIMgr/UI Root/UnderDgFormUI/Itembox1/ModelParant/Model0/Lab_Top/Name"));
		ForgeHarness.Do("tap UIMgr/UI Root/UnderDgFormUI/Itembox2/Status/Btn_Start");
		Frames(30, Fighting("CrusadeDungeonUI"));
		Assert.Equal(E_GAME_MODE.CRUSADER, gamemanager.Instance.m_eGameMode);
		Assert.Equal(5, BiSingleton<ZoneMng>.Instance.GetAllZoneMonster().Count);
		ForgeHarness.Do("tap UIMgr/UI Root/CrusadeDungeonUI/Bottom/Ani_4/Box_Bot3");
		Frames(135, () => Active("UIMgr/UI Root/UnderDungeonSuccessPopupUI/AniPanel/Btn_Result") || Active("UIMgr/UI Root/UnderDungeonFailedPopupUI/AniPanel/Btn_Result"));
		o.WriteLine(ForgeHarness.Do("screen"));
		bool won = Active("UIMgr/UI Root/UnderDungeonSuccessPopupUI");
		Assert.True(won || Active("UIMgr/UI Root/UnderDungeonFailedPopupUI"));
		// The server kept what the game sent: floor 1's enemy HP in percent, the hero's and the partner's.
		object prison = ((System.Collections.IDictionary)typeof(GameServer.Battles).GetField("s_prisons", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null))[acc.Idx];
		byte[][] enemyHP = (byte[][])prison.GetType().GetField("EnemyHP").GetValue(prison);
		o.WriteLine("floor 1 enemy HP: " + string.Join(",", enemyHP[0]));
		Assert.Equal(won ? 0 : 1, won ? enemyHP[0].Sum(b => b) : (enemyHP[0].Any(b => b < 100) ? 1 : 0));
		ForgeHarness.Do("tap UIMgr/UI Root/" + (won ? "UnderDungeonSuccessPopupUI" : "UnderDungeonFailedPopupUI") + "/AniPanel/Btn_Result");
		Frames(30, InTown);
		Assert.Equal("Lobby", gamemanager.Instance.currentscene);
	}

	const string World = "UIMgr/UI Root/WorldBossUI";

	/// <summary>
	/// The world boss: locked below clan level 35 (Rhm3). At 40: WorldBossGetListReq gives the boss (MonsterData 109101),
	/// five tries; Btn_Start asks, WorldBossStartReq takes a BP, WORLDBOSS mode on the boss's map (QuestData 99001,
	/// WorldBoss01) with the unkillable boss; when the fight ends (the hero down or the time limit) WorldDungeonUI sends the damage (WorldBossResultReq), the
	/// server adds it to the account's total, WorldBossResultUI shows it; back to town.
	/// </summary>
	[Fact]
	public void WorldBossLockedBelow35ThenFoughtToTheTimeLimitAndScored()
	{
		OpenHub(34);
		Assert.True(Active(Hub + "/Btn_Rhm-Kind/Rhm3/Bg_Lock"));
		Assert.Equal("Opens at clan level 35.", Label(Hub + "/Btn_Rhm-Kind/Rhm3/Lab_Open"));
		ForgeHarness.Do("tap " + Hub + "/Btn_Rhm-Kind/Rhm3");
		Assert.Equal("ReQuestChallengeUI", ForgeHarness.Top);

		OpenHub(40);
		MapData();
		GameServer.Account acc = ForgeHarness.Acc;
		ForgeHarness.Do("tap " + Hub + "/Btn_Rhm-Kind/Rhm3");
		Assert.Equal("Zombie Lord (World Boss)", Label(World + "/Status/Label/Lab_Name"));
		Assert.Equal("5/5", Label(World + "/Status/Lab_RemainTotal"));
		ForgeHarness.Do("tap " + World + "/Status/Btn_Start");
		ForgeHarness.Do("tap UIMgr/UI Root/OkCanclePopupUI/BtnPanel/OK");
		Frames(30, Fighting("WorldDungeonUI"));
		Assert.Equal(E_GAME_MODE.WORLDBOSS, gamemanager.Instance.m_eGameMode);
		Assert.Equal(9, acc.BP);
		ForgeHarness.Do("tap UIMgr/UI Root/WorldDungeonUI/Bottom/Ani_4/Box_Bot3");
		Frames(310, () => Active("UIMgr/UI Root/WorldBossResultUI/Btn_Result"));
		o.WriteLine(ForgeHarness.Do("screen"));
		string score = Label("UIMgr/UI Root/WorldBossResultUI/Status/Score0/Score");
		int[] total = (int[])((System.Collections.IDictionary)typeof(GameServer.Battles).GetField("s_worldBoss", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null))[acc.Idx];
		Assert.Equal(int.Parse(score), total[0]);
		Assert.Equal(1, total[1]);
		ForgeHarness.Do("tap UIMgr/UI Root/WorldBossResultUI/Btn_Result");
		Frames(30, InTown);
		Assert.Equal("Lobby", gamemanager.Instance.currentscene);
	}

	/// <summary>
	/// The world boss's first attack plays its quest's intro scene (11 s) before the map loads; a load begun while the
	/// game stands paused (time scale 0) puts the time scale back first, so the intro runs out and the fight starts.
	/// </summary>
	[Fact]
	public void WorldBossIntroRunsOutWhenTheLoadStartsPaused()
	{
		OpenHub(40);
		MapData();
		QuestData quest = DataLoader.m_QuestDataList.GetData(99001);
		try
		{
			quest.Intro = "WorldBoss01Intro";
			ForgeHarness.Do("tap " + Hub + "/Btn_Rhm-Kind/Rhm3");
			ForgeHarness.Do("tap " + World + "/Status/Btn_Start");
			UnityEngine.Time.timeScale = 0f;
			ForgeHarness.Do("tap UIMgr/UI Root/OkCanclePopupUI/BtnPanel/OK");
			Frames(30, Fighting("WorldDungeonUI"));
			Assert.True(Fighting("WorldDungeonUI")());
			Assert.Equal(string.Empty, gamemanager.Instance.introScene);
		}
		finally { quest.Intro = string.Empty; UnityEngine.Time.timeScale = 1f; }
	}

	/// <summary>
	/// The world boss event is on (the event check's WorldBossChk) when the town screen opens: its world boss button
	/// shows the event art (Label1, WorldBoss1) at once, not the plain one.
	/// </summary>
	[Fact]
	public void TownScreenOpensWithTheWorldBossArtWhileItsEventIsOn()
	{
		Fresh();
		SocialTests.Boot();
		BiSingleton<UIMgr>.Instance.Open("CI");
		ForgeHarness.Pump();
		NetDataManager.Instance.EventChk = new Net.PacketEventCheckAns { WorldBossChk = 1, eventList = new Net.EventList[0] };
		BiSingleton<UIMgr>.Instance.Open("GameUI");
		string boss = "UIMgr/UI Root/GameUI/Right/Ani_0/Btn_WorldBoss";
		Assert.True(Active(boss + "/WorldBoss1"));
		Assert.False(Active(boss + "/WorldBoss0"));
		ForgeHarness.Pump();
	}

	/// <summary>
	/// The raid start screen's user-select popup (Raid_GameStart.createplayerobject) shows the picked player's model in
	/// its panel under the UI's small scale: the model's scale of 125 is the panel's own, not 125 in the world.
	/// </summary>
	[Fact]
	public void RaidUserSelectModelIsScaledInItsPanel()
	{
		Fresh();
		ForgeHarness.Boot();
		UnityEngine.GameObject screen = new UnityEngine.GameObject("Raid_GameStart");
		screen.SetActive(false);
		UnityEngine.Transform parent = screen.transform;
		foreach (string name in new[] { "UserSelectPopup", "AniPanel", "ModelPanel", "RotateParantOBJ" })
		{
			UnityEngine.Transform child = new UnityEngine.GameObject(name).transform;
			child.parent = parent;
			parent = child;
		}
		screen.transform.localScale = new UnityEngine.Vector3(0.0025f, 0.0025f, 0.0025f);   // the UI root's, 800 pixels high
		screen.AddComponent<Raid_GameStart>().createplayerobject(new PlayerBinaryData { job = 1 });
		Assert.Equal(new UnityEngine.Vector3(125f, 125f, 125f), parent.GetChild(0).localScale);
	}

	/// <summary>
	/// The raid boss: locked below clan level 16 (Rhm2). At 40 the hub's RaidBossBossListReq gave the boss; BaronQuestUI
	/// lists it (its quest: QuestData with that BossId), Btn2 sends MoncardSetMatchReq, Popup_Baron polls
	/// RaidBossMatchInfoReq until the server's match, RAIDBOSS mode starts (RaidDungeonUI); every 10 s the game sends
	/// RaidBossSetDamageReq + GetDamageReq and shows the shared ranking ("nick:damage"). The time limit runs out
	/// (the hero alone): RaidBossFailPopup with the ranking; Btn_Result, OK: RaidBossExitReq, back to town.
	/// </summary>
	[Fact]
	public void RaidBossMatchedFoughtAndLeft()
	{
		OpenHub(15);
		Assert.True(Active(Hub + "/Btn_Rhm-Kind/Rhm2/Bg_Lock"));
		Assert.Equal("Opens at clan level 16.", Label(Hub + "/Btn_Rhm-Kind/Rhm2/Lab_Open"));

		OpenHub(40);
		MapData();
		GameServer.Account acc = ForgeHarness.Acc;
		ForgeHarness.Do("tap " + Hub + "/Btn_Rhm-Kind/Rhm2");
		Assert.Equal("BaronQuestUI", ForgeHarness.Top);
		Assert.Equal("Zombie Lord", Label("UIMgr/UI Root/BaronQuestUI/Reward/Stage/Lab_StageName"));
		o.WriteLine(ForgeHarness.Do("tap UIMgr/UI Root/BaronQuestUI/Reward/Btn2"));
		Frames(30, Fighting("RaidDungeonUI"));
		Assert.Equal(E_GAME_MODE.RAIDBOSS, gamemanager.Instance.m_eGameMode);
		Assert.True(Active("UIMgr/UI Root/RaidDungeonUI"));
		Assert.Equal("Smith:0", Label("UIMgr/UI Root/RaidDungeonUI/Top_Right/Ani_1/EffectPanel/User0"));
		ForgeHarness.Do("tap UIMgr/UI Root/RaidDungeonUI/Bottom/Ani_4/Box_Bot3");
		Frames(250, () => Active("UIMgr/UI Root/RaidBossFailPopup"));
		o.WriteLine(ForgeHarness.Do("screen"));
		Assert.Equal("Smith", Label("UIMgr/UI Root/RaidBossFailPopup/Status/Rank0/Id"));
		System.Collections.IDictionary raids = (System.Collections.IDictionary)typeof(GameServer.Battles).GetField("s_raids", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
		Assert.True(raids.Contains(acc.Idx));
		ForgeHarness.Do("tap UIMgr/UI Root/RaidBossFailPopup/Btn_Result");
		ForgeHarness.Do("tap UIMgr/UI Root/OkCanclePopupUI/BtnPanel/OK");
		Frames(30, InTown);
		Assert.False(raids.Contains(acc.Idx));
		Assert.Equal("Lobby", gamemanager.Instance.currentscene);
	}
	/// <summary>A reward button tapped twice: the texts of the two popups the answers open.</summary>
	static string[] TapTwice(string button)
	{
		ForgeHarness.Do("tap " + button);
		string first = Label("UIMgr/UI Root/OkPopupUI/LabelPanel/Text");
		ForgeHarness.Do("tap UIMgr/UI Root/OkPopupUI/BtnPanel/OK");
		ForgeHarness.Do("tap " + button);
		return new[] { first, Label("UIMgr/UI Root/OkPopupUI/LabelPanel/Text") };
	}

	/// <summary>
	/// The arena season over (the server's state, --season-over): BattleInfoAns flag 3, Btn_Start is the reward button;
	/// BattleGetRewardReq takes it ("Season reward received."), a second tap is refused (IS_CE_LIMIT_MAX); no fight, no BP.
	/// </summary>
	[Fact]
	public void ArenaSeasonRewardTakenOnceAfterTheSeasonEnds()
	{
		GameServer.Battles.SeasonOver = true;
		try
		{
			OpenHub(40);
			ForgeHarness.Do("tap " + Hub + "/Btn_Rhm-Kind/Rhm1");
			Assert.Equal("Receive reward", Label("UIMgr/UI Root/BattleUI/Status/Btn_Start/Lab_Reward"));
			Assert.Equal(new[] { "Season reward received.", "The limit has been reached." }, TapTwice("UIMgr/UI Root/BattleUI/Status/Btn_Start"));
			Assert.Equal(10, ForgeHarness.Acc.BP);
			Assert.Equal("Lobby", gamemanager.Instance.currentscene);
		}
		finally { GameServer.Battles.SeasonOver = false; }
	}

	/// <summary>
	/// The world boss's time over (--world-boss-over): WorldBossGetListAns has no boss up, the screen says so and its
	/// button becomes ReciveCheese; WorldBossGetRewardReq takes the last boss's reward (a mail), a second is refused.
	/// </summary>
	[Fact]
	public void WorldBossRewardTakenOnceWhenNoBossIsUp()
	{
		GameServer.Battles.WorldBossOver = true;
		try
		{
			OpenHub(40);
			ForgeHarness.Do("tap " + Hub + "/Btn_Rhm-Kind/Rhm3");
			Assert.Equal("No world boss now.", Label(World + "/Status/Label/Lab_Name"));
			Assert.Equal(new[] { "World boss reward received. See your mail.", "The limit has been reached." }, TapTwice(World + "/Status/ReciveCheese"));
			Assert.Single(ForgeHarness.Acc.Mails, m => m.Msg == "World boss reward");
		}
		finally { GameServer.Battles.WorldBossOver = false; }
	}
	/// <summary>
	/// The raid boss brought down: its shared HP is the server's (--raid-boss-hp 300); the damage the game reports with
	/// RaidBossSetDamageReq takes it to 0, GetDamageAns says so, the game sends RaidBossGetRewardReq and opens
	/// RaidBossSuccessPopup with the ranking; Btn_Result0 (again) opens RaidMatchingPopup, which is matched anew and
	/// starts the raid again.
	/// </summary>
	[Fact]
	public void RaidBossBroughtDownByTheSharedDamageThenRematched()
	{
		GameServer.Battles.RaidBossHP = 300;
		try
		{
			OpenHub(40);
			MapData();
			GameServer.Account acc = ForgeHarness.Acc;
			ForgeHarness.Do("tap " + Hub + "/Btn_Rhm-Kind/Rhm2");
			ForgeHarness.Do("tap UIMgr/UI Root/BaronQuestUI/Reward/Btn2");
			Frames(30, Fighting("RaidDungeonUI"));
			ForgeHarness.Do("tap UIMgr/UI Root/RaidDungeonUI/Bottom/Ani_4/Box_Bot3");
			Frames(240, () => Active("UIMgr/UI Root/RaidBossSuccessPopup"));
			o.WriteLine(ForgeHarness.Do("screen"));
			Assert.Equal("Smith", Label("UIMgr/UI Root/RaidBossSuccessPopup/Status/Rank0/Id"));
			Assert.Equal(10, acc.PPoint);
			System.Collections.IDictionary raids = (System.Collections.IDictionary)typeof(GameServer.Battles).GetField("s_raids", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
			Assert.False(raids.Contains(acc.Idx));
			int gold = acc.Gold;
			ForgeHarness.Do("tap UIMgr/UI Root/RaidBossSuccessPopup/Btn_Result0");
			Assert.True(raids.Contains(acc.Idx));
			Frames(30, Fighting("RaidDungeonUI"));
			Assert.Equal(E_GAME_MODE.RAIDBOSS, gamemanager.Instance.m_eGameMode);
			Assert.True(Active("UIMgr/UI Root/RaidDungeonUI"));
			// The 5000 gold comes as a mail (the reward answer has no gold field): the mailbox shows it, OK credits it.
			ForgeHarness.OpenPopUp("MailUI");
			UnityEngine.GameObject row = SocialTests.Row("UIMgr/UI Root/MailUI/ClipingPanel/ListPanel", "Lab_RewardName", "Raid boss reward");
			Assert.Equal("5000 gold", row.transform.FindChild("Lab_Reward").GetComponent<UILabel>().text);
			SocialTests.Tap(row);
			ForgeHarness.Do("tap UIMgr/UI Root/MailUI/Popup/OK");
			Assert.Equal(gold + 5000, acc.Gold);
			Assert.Equal(acc.Gold, NetDataManager.Instance.userData.Gold);
		}
		finally { GameServer.Battles.RaidBossHP = 100000; }
	}

	/// <summary>
	/// The challenge stage (SelectQuestUI's Challenge, today's hero the Mage): the switch, "Start the challenge alone?",
	/// QuestAccept 9001, CHALLENGE mode on Dungeon01 with ChallengeDungeonUI; the stage runs to its end popup (the new
	/// Mage falls: QuestFailedPopupUI's Die, or the clear), back to town.
	/// </summary>
	[Fact]
	public void ChallengeStagePlaysToItsEndAndBackToTown()
	{
		Fresh();
		QuestBench.Boot();
		const string Root = "UIMgr/UI Root/";
		QuestBench.Do("tap " + Root + "GameUI/Bot_Right/Ani_2/Btn_Request");
		QuestBench.Do("tap " + Root + "SelectQuestUI/Quest/Btn_Challenge");
		QuestBench.Do("tap " + Root + "OkCanclePopupUI/BtnPanel/OK");
		QuestBench.Do("tap " + Root + "ChallegeQuestUI/Reward/Btn2");
		Assert.Equal("Start the challenge alone?", Label(Root + "OkCanclePopupUI/LabelPanel/Text"));
		QuestBench.Do("tap " + Root + "OkCanclePopupUI/BtnPanel/OK");
		Frames(30, Fighting("ChallengeDungeonUI"));
		Assert.Equal(E_GAME_MODE.CHALLENGE, gamemanager.Instance.m_eGameMode);
		Assert.Equal(9001, QuestBench.Acc.CurrentQuest);
		Assert.True(Active(Root + "ChallengeDungeonUI/Bot_Right/Ani_3/Btn0"));
		string[] ends = { Root + "QuestFailedPopupUI/Die/Btn_Result1", Root + "QuestFailedPopupUI/TimeOut/Btn_Result1", Root + "QuestSuccessPopupUI/AniPanel/Btn_Result1" };
		Frames(300, () => ends.Any(Active));
		o.WriteLine(QuestBench.Do("screen"));
		QuestBench.Do("tap " + ends.First(Active));
		if (Active(Root + "OkCanclePopupUI/BtnPanel/OK")) QuestBench.Do("tap " + Root + "OkCanclePopupUI/BtnPanel/OK");
		Frames(30, InTown);
		Assert.Equal("Lobby", gamemanager.Instance.currentscene);
	}

	/// <summary>
	/// The arena season's and the world boss's rewards come as mails of the mode's own token (the arena's points, kind
	/// 14; the world boss's world tokens, kind 4): MailUI names the amount on the row, and OK credits it.
	/// </summary>
	[Theory]
	[InlineData(true, "Arena season reward", "100 arena points")]
	[InlineData(false, "World boss reward", "100 world tokens")]
	public void SeasonAndWorldBossRewardsAreTokenMailsTheMailboxCredits(bool arena, string msg, string reward)
	{
		GameServer.Battles.SeasonOver = arena;
		GameServer.Battles.WorldBossOver = !arena;
		try
		{
			OpenHub(40);
			ForgeHarness.Do("tap " + Hub + "/Btn_Rhm-Kind/Rhm" + (arena ? 1 : 3));
			ForgeHarness.Do("tap " + (arena ? "UIMgr/UI Root/BattleUI/Status/Btn_Start" : World + "/Status/ReciveCheese"));
			BiSingleton<UIMgr>.Instance.CloseAllPopup();
			ForgeHarness.OpenPopUp("MailUI");   // GameUI's Btn_Mail
			UnityEngine.GameObject row = SocialTests.Row("UIMgr/UI Root/MailUI/ClipingPanel/ListPanel", "Lab_RewardName", msg);
			Assert.Equal(reward, row.transform.FindChild("Lab_Reward").GetComponent<UILabel>().text);
			SocialTests.Tap(row);
			ForgeHarness.Do("tap UIMgr/UI Root/MailUI/Popup/OK");
			Assert.Equal(100, arena ? NetDataManager.Instance.userData.Apoint : NetDataManager.Instance.userData.Ppoint);
			Assert.Equal(100, arena ? ForgeHarness.Acc.APoint : ForgeHarness.Acc.PPoint);
		}
		finally { GameServer.Battles.SeasonOver = GameServer.Battles.WorldBossOver = false; }
	}

	/// <summary>The challenge list's tries left (5 less ChallengerChance, the day's challenge plays): a play counts one down.</summary>
	[Fact]
	public void ChallengesLeftCountDownWithTheDaysPlays()
	{
		Func<string> open = () =>
		{
			QuestBench.Do("tap UIMgr/UI Root/GameUI/Bot_Right/Ani_2/Btn_Request");
			QuestBench.Do("tap UIMgr/UI Root/SelectQuestUI/Quest/Btn_Challenge");
			if (Active("UIMgr/UI Root/OkCanclePopupUI")) QuestBench.Do("tap UIMgr/UI Root/OkCanclePopupUI/BtnPanel/OK");   // today's hero
			string n = Label("UIMgr/UI Root/ChallegeQuestUI/Quest/Chance/Lab_ChanceNum");
			BiSingleton<UIMgr>.Instance.CloseAllPopup();
			return n;
		};
		try
		{
			QuestBench.Boot();
			Assert.Equal("5", open());
			// A play: the stage accepted, then the list the clear screen asks for (QuestSuccessPopupUI).
			Networker.Instance.mIOCPClient.send(new Net.PacketQuestAcceptReq { QuestCode = 9001 });
			Networker.Instance.mIOCPClient.send(new Net.PacketQuestListReq());
			QuestBench.Pump();
			Assert.Equal("4", open());
		}
		finally { QuestBench.Restore(); }
	}
}
