using System;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

/// <summary>
/// The quests' jobs through the game's own screens and the server stand-in (QuestBench): the quest
/// type and stage lists, picking a helper and accepting a stage, the clear reward and its cap, fail
/// and revive, the sweep gate, buying AP, and the daily-class entry that only shows a message.
/// </summary>
[Collection("Engine")]
public class QuestTests : IDisposable
{
	readonly ITestOutputHelper o;
	public QuestTests(ITestOutputHelper o) { this.o = o; }

	public void Dispose() { QuestBench.Restore(); }

	const string Root = "UIMgr/UI Root/";
	const string Select = Root + "SelectQuestUI/";
	const string Normal = Root + "NormalQuestUI/";

	string Do(string line) { string r = QuestBench.Do(line); o.WriteLine(r); return r; }

	void Show(string line) { Do(line); }

	[Fact]
	public void QuestListsPageByGradeAndTheChallengeAsksForItsHero()
	{
		QuestBench.Boot();
		Do("tap " + Root + "GameUI/Bot_Right/Ani_2/Btn_Request");
		Assert.Equal("SelectQuestUI", QuestBench.Top);
		// The list came from the server: the first stage of each chain (normal 1001, elite 8001, challenge 9001).
		Assert.Equal(new[] { 1001, 8001, 9001 }, NetDataManager.Instance.questList.Select(q => q.QuestCode).ToArray());
		Assert.True(UnityEngine.Player.FindPath(Select + "Quest/Btn_Elite").GetComponent<UnityEngine.Collider>().enabled);
		Assert.Null(UnityEngine.Player.FindPath(Select + "Quest/Btn_Elite/Bg_Lock"));
		// The daily-class entry is locked (no mode 5) and only ever shows its message.
		Assert.NotNull(UnityEngine.Player.FindPath(Select + "Quest/Btn_Daily/Bg_Lock"));

		Show("tap " + Select + "Quest/Btn_Normal");
		Assert.Equal("NormalQuestUI", QuestBench.Top);
		Assert.Equal("1-1", QuestBench.Label(Normal + "Quest/Quest0/Lab_Stage"));
		Assert.Equal("Goblin Woods", QuestBench.Label(Normal + "Reward/Stage/Lab_StageName"));
		Assert.Equal("5", QuestBench.Label(Normal + "Reward/Btn2/Lab_Num"));
		Assert.Equal("Rank 1", QuestBench.Label(Normal + "Quest/Quest_Title/Box_QuestTitle"));
		// The second slot is still locked (1002 opens when 1001 is cleared).
		Assert.NotNull(UnityEngine.Player.FindPath(Normal + "Quest/Quest1/Bg_Lock"));
		Show("tap " + Normal + "Asset/Btn_Back");

		// Challenge: today's hero is the Mage (the server's ChallengerCharType 2); the Guardian is asked to switch.
		Assert.Equal(2, NetDataManager.Instance.m_ChallengerCharType);
		Show("tap " + Select + "Quest/Btn_Challenge");
		Assert.Equal("Today's challenge is for the Mage. Switch to the Mage?", QuestBench.Label(Root + "OkCanclePopupUI/LabelPanel/Text"));
		Show("tap " + Root + "OkCanclePopupUI/BtnPanel/OK");
		Assert.Equal("ChallegeQuestUI", QuestBench.Top);
		Assert.Equal(2, NetDataManager.Instance.playCharacter.Job);
		Assert.Equal(QuestBench.Acc.Idx * 10 + 2, QuestBench.Acc.SelectedHero);
	}

	[Fact]
	public void TheNextRankNamesItsOpeningClanLevel()
	{
		QuestBench.Boot();
		OpenList("Btn_Normal");
		Assert.Equal("NormalQuestUI", QuestBench.Top);
		Show("tap " + Normal + "Quest/Indicator/Btn_Right");
		Assert.Equal("Opens at clan level 10.", QuestBench.Label(Ok + "LabelPanel/Text"));
	}

	// ---- helpers ----

	const string Elite = Root + "EliteQuestUI/";
	const string Users = Root + "UserSelectPopupUI/";
	const string Success = Root + "QuestSuccessPopupUI/";
	const string Failed = Root + "QuestFailedPopupUI/";
	const string Raid = Root + "RaidSuccessPopupUI/";
	const string OkCancel = Root + "OkCanclePopupUI/";
	const string Ok = Root + "OkPopupUI/";

	void OpenList(string button)
	{
		Do("tap " + Root + "GameUI/Bot_Right/Ani_2/Btn_Request");
		Do("tap " + Select + "Quest/" + button);
	}

	static bool Active(string path) { return UnityEngine.Player.FindPath(path) != null; }

	[Fact]
	public void EliteTriesAreBoughtBackWithCubic()
	{
		QuestBench.Boot();
		// 8001 was cleared and its three tries were used (a first clear and three runs after it).
		QuestBench.Acc.QuestClears[8001] = 4;
		OpenList("Btn_Elite");
		Assert.Equal("EliteQuestUI", QuestBench.Top);
		Assert.Equal("Tries 0/3", QuestBench.Label(Elite + "Quest/Quest0/Lab_Chance"));
		Assert.False(Active(Elite + "Reward/Btn0"));
		Do("tap " + Elite + "Reward/Btn3");
		Assert.Equal("Buy 3 more tries for 10 cubic? (bought so far: 0)", QuestBench.Label(OkCancel + "LabelPanel/Text"));
		Do("tap " + OkCancel + "BtnPanel/OK");
		// Server: 10 cubic spent, one refill counted; client: three tries, the sweep buttons back.
		Assert.Equal(90, QuestBench.Acc.Cash);
		Assert.Equal(1, QuestBench.Acc.EliteCharges[8001]);
		Assert.Equal("Tries 3/3", QuestBench.Label(Elite + "Quest/Quest0/Lab_Chance"));
		Assert.True(Active(Elite + "Reward/Btn0"));
	}

	[Fact]
	public void PickingAHelperAcceptsTheStageSpendsApAndLoadsItsMap()
	{
		QuestBench.Boot();
		// A mistake first: the bag is full (the server refuses the stage; the town shows why).
		QuestBench.Acc.MaxInven = 1;
		OpenList("Btn_Normal");
		Do("tap " + Normal + "Reward/Btn2");
		Assert.Equal("UserSelectPopupUI", QuestBench.Top);
		string[] names = NetDataManager.Instance.questPeerUserList.Select(u => u.NickName).ToArray();
		Assert.Contains("Helper", names);
		int helper = Array.IndexOf(names, "Helper");
		Do("tap " + Users + "Friend/ListPanel/UserList#" + helper);
		Assert.Equal("Stranger +1", QuestBench.Label(Users + "Friend/ListPanel/UserList#" + helper + "/Vote/Lab_VoteFriend"));
		Do("tap " + Users + "Btn_Select");
		Assert.Equal("Your inventory is full.", QuestBench.Label(Ok + "LabelPanel/Text"));
		Assert.Equal(50, QuestBench.Acc.AP);
		Do("tap " + Ok + "BtnPanel/OK");

		// With room in the bag: PartnerInfo, MarketList, OneDayUserData, then QuestAccept.
		QuestBench.Acc.MaxInven = 50;
		Do("tap " + Users + "Btn_Select");
		Assert.Equal(45, QuestBench.Acc.AP);
		Assert.Equal(1001, QuestBench.Acc.CurrentQuest);
		Assert.Equal(45, NetDataManager.Instance.userData.ap);
		Assert.Equal("Helper", gamemanager.Instance.FriendName);
		Assert.Equal(new[] { 117101 }, DropItemInfo.m_QueItemCode.ToArray());
		Assert.Equal(200, DungeonPlayInfo.m_MaxTotalExp);
		Assert.Equal(400, DungeonPlayInfo.m_MaxTotalGold);
		Assert.Equal(1001, gamemanager.Instance.m_playquestid);
		Assert.Equal("Dungeon01", gamemanager.Instance.currentscene);
		// The stage's map data was read (DungeonMap.OpenMap of QuestData's m_file, Quest1001).
		Assert.NotEmpty(BiSingleton<DungeonMap>.Instance.m_cObjectList);
	}

	/// <summary>
	/// The helper list's weapon check (UserSelectPopupUI.CheckNotHaveWeapon, by Net.ClassType) passes a helper of each
	/// class in its start set (the Berserker's weapon in slot 7, the Hunter's in slot 6): the stage is accepted.
	/// </summary>
	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	public void AHelperOfEachClassPassesTheWeaponCheck(int job)
	{
		QuestBench.Boot();
		QuestBench.HelperPlays(job);
		OpenList("Btn_Normal");
		Do("tap " + Normal + "Reward/Btn2");
		int helper = Array.IndexOf(NetDataManager.Instance.questPeerUserList.Select(u => u.NickName).ToArray(), "Helper");
		Do("tap " + Users + "Friend/ListPanel/UserList#" + helper);
		Assert.Equal(job, NetDataManager.Instance.frienddata.job);
		Do("tap " + Users + "Btn_Select");
		Assert.Null(QuestBench.Label(Ok + "LabelPanel/Text"));
		Assert.Equal(1001, QuestBench.Acc.CurrentQuest);
		Assert.Equal("Helper", gamemanager.Instance.FriendName);
	}

	/// <summary>Accepts a stage with the game's own request (as the helper list does) and opens the clear screen as DungeonUI does on Success.</summary>
	void ClearStage(int quest, int gainedExp, int gainedGold, bool relicPicked = false)
	{
		Networker.Instance.mIOCPClient.send(new Net.PacketQuestAcceptReq { QuestCode = quest });
		QuestBench.Pump();
		if (relicPicked)   // the relic the accept named, dropped and picked up in the dungeon
		{
			FieldItem relic = new UnityEngine.GameObject("relic").AddComponent<FieldItem>();
			relic.IsRelic = true;
			relic.itemID = DropItemInfo.m_RelicCode;
			relic.PickUp();
		}
		gamemanager.Instance.m_eGameMode = E_GAME_MODE.DUNGEON;
		gamemanager.Instance.currentQuest = DataLoader.m_QuestDataList.GetData(quest);
		DungeonPlayInfo.m_TotalGainExp = gainedExp;
		DungeonPlayInfo.m_TotalGainGold = gainedGold;
		BiSingleton<UIMgr>.Instance.OpenPopUp("QuestSuccessPopupUI", true);
		QuestBench.Run(9f);
	}

	[Fact]
	public void ClearRewardIsCappedByTheAcceptsMaximumsAndOpensTheNextStage()
	{
		QuestBench.Boot();
		// The clan is 50 EXP short of level 2 (ClanLevel 1 needs 200): this clear raises it.
		QuestBench.Acc.ClanExp = 150;
		NetDataManager.Instance.userData.ClanExp = 150;
		int heroExp = QuestBench.Acc.Hero(QuestBench.Acc.SelectedHero).Exp;
		// The client claims far more than the stage gives; RequestReward caps it at the accept's MaxEXP / MaxGold.
		ClearStage(1001, 99999, 99999);
		o.WriteLine(QuestBench.Do("screen"));
		Assert.Equal(10400, QuestBench.Acc.Gold);
		Assert.Equal(10400, NetDataManager.Instance.userData.Gold);
		Assert.Equal("400", QuestBench.Label(Success + "AniPanel/Status/Lab_Count/Gold"));
		Assert.Equal("200", QuestBench.Label(Success + "AniPanel/Status/Lab_Count/AddExp"));
		GameServer.Hero h = QuestBench.Acc.Hero(QuestBench.Acc.SelectedHero);
		Assert.Equal(h.LV, NetDataManager.Instance.playCharacter.LV);
		Assert.Equal(h.Exp, NetDataManager.Instance.playCharacter.EXP);
		Assert.Equal(2, NetDataManager.Instance.userData.ClanLV);
		Assert.Equal(1, QuestBench.Acc.QuestClears[1001]);
		// The list came back with 1002 open: Next (Btn_Result2) shows its AP cost.
		Assert.Contains(NetDataManager.Instance.questList, q => q.QuestCode == 1002);
		Assert.True(Active(Success + "AniPanel/Btn_Result2"));
		Assert.Equal("6", QuestBench.Label(Success + "AniPanel/Mark1/Label"));
		Assert.Equal("ClanLevelUp", BiSingleton<UIMgr>.Instance.transform.FindChild("UI Root/ClanLevelUp") == null ? null : "ClanLevelUp");
		// Next: the helper list of the clear screen, then QuestAccept of 1002.
		Do("tap " + Success + "AniPanel/Btn_Result2");
		Assert.True(Active(Success + "AniPanel/UserSelectPopup"));
		Do("tap " + Success + "AniPanel/UserSelectPopup/AloneStart");
		Assert.Equal(1002, QuestBench.Acc.CurrentQuest);
		Assert.Equal(1002, gamemanager.Instance.m_playquestid);
	}

	/// <summary>The zombie lord's stage (1002): the accept names its boss's relic (QuestData BossId, MonsterData RelicID:
	/// the monster card 500115, which Enemy.DropObject drops from that boss); picked up, the clear popup lists it and
	/// RewardReq's IsGainRelic credits it to the Hollow's cards.</summary>
	[Fact]
	public void TheBossStagesRelicIsNamedOnAcceptAndCreditedWhenPickedUp()
	{
		QuestBench.Boot();
		ClearStage(1002, 0, 0, true);
		Assert.Equal(500115, DropItemInfo.m_RelicCode);
		Assert.NotNull(SocialTests.Row(Success + "AniPanel/Item", "Lab_Top/Name", "Goblin.."));
		Assert.Single(QuestBench.Acc.Cards, c => c.Code == 500115 && c.Count == 1);
	}

	[Fact]
	public void BefriendingAStrangerHelperAfterAClearSendsAFriendRequest()
	{
		QuestBench.Boot();
		Networker.Instance.mIOCPClient.send(new Net.PacketQuestGetPeerListReq());
		QuestBench.Pump();
		NetDataManager.Instance.selectPeerList = NetDataManager.Instance.questPeerUserList.First(u => u.NickName == "Helper");
		// DungeonManager opens it after a clear with a stranger as helper.
		BiSingleton<UIMgr>.Instance.OpenPopUp("DungeonInvitePopupUI", true);
		QuestBench.Pump();
		Assert.Equal("Helper", QuestBench.Label(Root + "DungeonInvitePopupUI/LabelPanel/name"));
		Assert.Equal("Add this helper as a friend?", QuestBench.Label(Root + "DungeonInvitePopupUI/LabelPanel/Text"));
		Do("tap " + Root + "DungeonInvitePopupUI/BtnPanel/OK");
		Assert.Contains(QuestBench.Acc.Idx, QuestBench.Helper.FriendReqs);
		Assert.False(Active(Root + "DungeonInvitePopupUI"));
	}

	[Fact]
	public void FallenHeroRevivesForCubic()
	{
		QuestBench.Boot();
		gamemanager.Instance.m_bInDungeon = true;
		gamemanager.Instance.currentQuest = DataLoader.m_QuestDataList.GetData(1001);
		gamemanager.Instance.tempLocalPlayer = new UnityEngine.GameObject("Guardian (fallen)").AddComponent<Player>();
		DungeonManager.mTimeOutTime = 60f;
		DungeonManager.mCubicContinueCnt = 0;
		BiSingleton<UIMgr>.Instance.OpenPopUp("QuestFailedPopupUI", true);
		QuestBench.Pump();
		Assert.True(Active(Failed + "Die/Btn_Result0"));
		Assert.False(Active(Failed + "TimeOut"));
		// A mistake first: not enough cubic (the server refuses).
		QuestBench.Acc.Cash = 5;
		Do("tap " + Failed + "Die/Btn_Result0");
		Assert.Equal("Revive here for 10 cubic?", QuestBench.Label(OkCancel + "LabelPanel/Text"));
		Do("tap " + OkCancel + "BtnPanel/OK");
		Assert.Equal(0, DungeonManager.mCubicContinueCnt);
		Assert.Equal(5, QuestBench.Acc.Cash);
		if (Active(Ok + "BtnPanel/OK")) Do("tap " + Ok + "BtnPanel/OK");

		QuestBench.Acc.Cash = 100;
		Do("tap " + Failed + "Die/Btn_Result0");
		Do("tap " + OkCancel + "BtnPanel/OK");
		Assert.Equal(90, QuestBench.Acc.Cash);
		Assert.Equal(90, NetDataManager.Instance.userData.Cash);
		Assert.Equal(1, DungeonManager.mCubicContinueCnt);
		// A second revive in the same stage is refused by the client.
		if (Active(Failed + "Die/Btn_Result0"))
		{
			Do("tap " + Failed + "Die/Btn_Result0");
			Assert.Equal("You have already revived in this stage.", QuestBench.Label(Ok + "LabelPanel/Text"));
		}
	}

	[Fact]
	public void SweepOpensOnceNormalTenIsClearedAndSendsOneRequestPerRun()
	{
		QuestBench.Boot();
		// Only the first stage is cleared: the sweep buttons show on it, but the gate refuses.
		QuestBench.Acc.QuestClears[1001] = 1;
		OpenList("Btn_Normal");
		Do("tap " + Normal + "Quest/Quest0");
		Assert.True(Active(Normal + "Reward/Btn0"));
		Do("tap " + Normal + "Reward/Btn0");
		Assert.Equal("Sweeping opens once Normal stage 1-10 is cleared.", QuestBench.Label(Ok + "LabelPanel/Text"));
		Do("tap " + Ok + "BtnPanel/OK");
		Do("tap " + Normal + "Asset/Btn_Back");
		Do("tap " + Select + "Asset/Btn_Back");

		// All ten cleared (the list is asked again, as after a level-up): x10 on 1-10 runs ten sweeps.
		for (int q = 1001; q <= 1010; q++) QuestBench.Acc.QuestClears[q] = 1;
		NetDataManager.Instance.questList.Clear();
		OpenList("Btn_Normal");
		Assert.Equal("1-10", QuestBench.Label(Normal + "Quest/Quest9/Lab_Stage"));
		// The client's own check first: ten runs need 20 free bag slots; with a bag of 10 it offers the shop instead.
		short bag = NetDataManager.Instance.userData.MaxInven;
		NetDataManager.Instance.userData.MaxInven = 10;
		Do("tap " + Normal + "Reward/Btn1");
		Assert.Equal("You need 20 free inventory slots. Go to the equipment shop?", QuestBench.Label(OkCancel + "LabelPanel/Text"));
		Do("tap " + OkCancel + "BtnPanel/Cancle");
		Assert.Equal(50, QuestBench.Acc.AP);
		NetDataManager.Instance.userData.MaxInven = bag;
		Do("tap " + Normal + "Reward/Btn1");
		Assert.Equal("RaidSuccessPopupUI", QuestBench.Top);
		QuestBench.Run(20f);
		Assert.Equal(10, NetDataManager.Instance.m_PackeQuestAutoClearReq.Count);
		Assert.Equal(11, QuestBench.Acc.QuestClears[1010]);
		Assert.Equal(0, QuestBench.Acc.AP);
		Assert.True(Active(Raid + "AniPanel/Btn_Result"));
		Assert.Equal("360", QuestBench.Label(Raid + "AniPanel/Status/Lab_Count/Gold"));
		Do("tap " + Raid + "AniPanel/Btn_Result");
		Assert.Equal(0, NetDataManager.Instance.userData.ap);
	}

	[Fact]
	public void ShortApOffersAPurchaseAndTheTownTimerCountsDown()
	{
		QuestBench.Boot();
		// The town's timers: AP below its maximum counts down to the next point.
		QuestBench.Acc.AP = 40;
		NetDataManager.Instance.userData.ap = 40;
		NetDataManager.Instance.APRefreshTime = DateTime.Now.AddSeconds(125);
		QuestBench.Run(0.5f);
		Assert.Matches(@"^0?2:0[0-5]$", QuestBench.Label(Root + "GameUI/Bot_Right/Ani_2/Btn_Request/Lab_Count"));

		// BP: Networker's offer on a BP shortage (answered to the arena or the world boss), bought with type 2;
		// the price needs the day's purchase counts, which the quest list loads (QuestUI.RequstInfo).
		OpenList("Btn_Normal");
		Do("tap " + Normal + "Asset/Btn_Back");
		Do("tap " + Select + "Asset/Btn_Back");
		QuestBench.Acc.BP = 0;
		NetDataManager.Instance.userData.bp = 0;
		Networker.Instance.OnErrorDetail(-3059, (short)Networker.ErrorType.IS_CE_BP_LACK);
		QuestBench.Pump();
		Assert.Equal("Not enough BP. Buy BP for 10 cubic?", QuestBench.Label(OkCancel + "LabelPanel/Text"));
		Do("tap " + OkCancel + "BtnPanel/OK");
		Assert.Equal(10, QuestBench.Acc.BP);
		Assert.Equal(10, NetDataManager.Instance.userData.bp);
		Assert.Equal(90, QuestBench.Acc.Cash);

		// AP short for a stage: the server refuses it and Networker offers AP at the next price (ChargeCostList:
		// the second purchase of the day costs 10 too); after the purchase the helper list's chain goes on
		// (its OneDayUserData answer asks QuestAccept again) and the stage starts.
		QuestBench.Acc.AP = 2;
		NetDataManager.Instance.userData.ap = 2;
		OpenList("Btn_Normal");
		Do("tap " + Normal + "Reward/Btn2");
		Do("tap " + Users + "Btn_Select");
		Assert.Equal("Not enough AP. Buy AP for 10 cubic? (bought today: 0)", QuestBench.Label(OkCancel + "LabelPanel/Text"));
		Assert.Equal(2, QuestBench.Acc.AP);
		Do("tap " + OkCancel + "BtnPanel/OK");
		Assert.Equal(80, QuestBench.Acc.Cash);
		Assert.Equal(80, NetDataManager.Instance.userData.Cash);
		Assert.Equal(2 + 50 - 5, QuestBench.Acc.AP);
		Assert.Equal(47, NetDataManager.Instance.userData.ap);
		Assert.Equal(1001, gamemanager.Instance.m_playquestid);
	}

	[Fact]
	public void DailyClassEntryStaysLockedAndOnlyShowsItsMessage()
	{
		QuestBench.Boot();
		Do("tap " + Root + "GameUI/Bot_Right/Ani_2/Btn_Request");
		Assert.True(Active(Select + "Quest/Btn_Daily/Bg_Lock"));
		Assert.Equal("Not open yet.", QuestBench.Label(Select + "Quest/Btn_Daily/Lab_Open"));
		// The click the button would give (its collider is off while locked): only message 100513, no request.
		UIContainer ui = BiSingleton<UIMgr>.Instance.currentPopup;
		ui.OnClick(UnityEngine.Player.FindPath(Select + "Quest/Btn_Daily"));
		QuestBench.Pump();
		Assert.Equal("The daily class quest is not open yet.", QuestBench.Label(Ok + "LabelPanel/Text"));
		Assert.False(NetDataManager.Instance.m_DicModeQuestList.ContainsKey(5));
		Assert.NotEqual(E_GAME_MODE.TODADYDUNGEON, gamemanager.Instance.m_eGameMode);
	}
}
