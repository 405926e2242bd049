using System;
using Xunit;
using static FirstRunTests;
using Device = UnityEngine.Player;

/// <summary>
/// As docs/tutorial-run.txt types it: a new guest whose server step is 0 gets the Opening scene, skips it
/// (CsSkipPro), and the lobby's guide walks steps 1 (the menu) and 2 (equip in HeroUI) through the step graphs,
/// TutorialClearRequest keeping steps below 5 on the device, each clear showing its reward.
/// </summary>
[Collection("Engine")]
public class TutorialTests
{
	// A tap while a request is out is ignored (the game's UI lock), so tap again, as a user would, until done
	// (by default: until the object is gone).
	static bool Tap(string path, Func<bool> done = null)
	{
		done = done ?? (() => Device.FindPath(path) == null);
		return RunUntil(() => { if (Device.FindPath(path) != null) Device.Execute("tap " + path); RunUntil(() => false, 0.2); return done(); }, 10);
	}

	static void Touch()
	{
		Device.Execute("mouse down");
		RunUntil(() => false, 0.1);
		Device.Execute("mouse up");
		RunUntil(() => false, 0.1);
	}

	// A new guest from the title (a fresh world and server: HeroTests.Start), its nickname given.
	static void SignIn(string nick)
	{
		HeroTests.Start();
		Touch();
		Assert.True(Tap("LoginUI/Account_Eng/Btn0"));
		Assert.True(RunUntil(() => Device.FindPath("LoginUI/NickName/Input") != null, 10));
		Device.Execute("type LoginUI/NickName/Input " + nick);
		Device.Execute("tap LoginUI/NickName/BtnPanel/OK");
	}

	// The day's calendar and notices closed, then the lobby's guide for STEP: its line (a touch shows it all, the next ends it).
	static void Guide(int step)
	{
		Assert.True(RunUntil(() => Device.FindPath("LoginEventUI/Btn_Back") != null, 30));
		Assert.True(Tap("LoginEventUI/Btn_Back"));
		Assert.True(Tap("EventUI/Btn_Back"));
		Assert.True(RunUntil(() => Device.FindPath("_TutorialManager/TutorialNEW_" + step) != null, 5));
		Touch();
		Touch();
	}

	static bool Reward(string gold)
	{
		string path = "TutorialSuccessPopup(Clone)/AniPanel/LabelPanel/RewardGold";
		return RunUntil(() => Device.FindPath(path) != null, 5) && Device.FindPath(path).GetComponent<UILabel>().text == gold
			&& Tap("TutorialSuccessPopup(Clone)/AniPanel/BtnPanel/Complete");
	}

	[Fact]
	public void ANewGuestSkipsTheOpeningAndClearsTheMenuAndEquipSteps()
	{
		try
		{
			ForgetAccounts();
			GameServer.World.DefaultTutorialStep = 0;
			SignIn("Pupil1");

			// TutorialGetStepAns 0 with no step on the device: the Opening, whose Skip goes to the lobby at step 1.
			Assert.True(RunUntil(() => Device.FindPath("Opening/Btn_Skip") != null, 20));
			Assert.True(TutorialManager.Instance.bTutorialMode);
			Assert.True(Tap("Opening/Btn_Skip"));
			// Step 1: the guide's line, then the menu button sends NEXT.
			Guide(1);
			Assert.True(Tap("LobbyUI/Bot_Right/Ani_2/Btn_Menu", () => TutorialManager.Instance.Step == 2));
			Assert.True(Reward("120"));
			Assert.Equal(2, BiUtil.GetInt("HavetoDo_TurorialStep", 0));

			// Step 2: the hero screen with the demo bag, equip the weapon, back: step 3 and its reward.
			Touch();
			Touch();
			Assert.True(Tap("LobbyUI/Bot_Right/Ani_2/Btn_Hero", () => Device.FindPath("HeroUI/Itembox2/Item#0") != null));
			// The hero screen's own request may still be out: press again until the item's detail opens.
			Assert.True(RunUntil(() =>
			{
				Device.Execute("press HeroUI/Itembox2/Item#0");
				Device.Execute("release HeroUI/Itembox2/Item#0");
				RunUntil(() => false, 0.2);
				return Device.FindPath("ItemDetailUI/Btn_Kind/Button#0") != null;
			}, 10));
			Assert.True(Tap("ItemDetailUI/Btn_Kind/Button#0"));
			Assert.True(Tap("HeroUI/Asset/Btn_Back"));
			Assert.True(Reward("180"));
			Assert.Equal(3, TutorialManager.Instance.Step);
			Assert.Equal(3, NetDataManager.Instance.HavetoDo_TurorialStep);
			foreach (GameServer.Account a in GameServer.World.ByIdx.Values)
				Assert.Equal(0, a.TutorialStep);
		}
		finally
		{
			GameServer.World.DefaultTutorialStep = 14;
			HeroTests.Leave();
			ForgetAccounts();
		}
	}

	/// <summary>
	/// A later step, as docs/tutorial-step5-run.txt types it: an account at step 5 and clan level 2 gets the skill guide
	/// (TutorialNEW_5) in the lobby; the hero screen, Skills, a tree, Learn and OK clear it: TutorialClearReq takes step 6
	/// to the server and the reward popup shows TutorialManager's fifth reward.
	/// </summary>
	[Fact]
	public void AnAccountAtClanLevel2ClearsTheSkillStep()
	{
		try
		{
			ForgetAccounts();
			GameServer.World.DefaultTutorialStep = 5;
			GameServer.World.DefaultClanLevel = 2;
			SignIn("Pupil5");
			Guide(5);
			Assert.True(Tap("LobbyUI/Bot_Right/Ani_2/Btn_Hero", () => Device.FindPath("HeroUI/Itembox1/Model_Status/Btn_Skillinfo") != null));
			Assert.True(Tap("HeroUI/Itembox1/Model_Status/Btn_Skillinfo", () => Device.FindPath("SkillInfoUI/Itembox3/SkillBox/SkillList#0") != null));
			// A tap taken moves the guide on to Learn; one made while the hero screen's request is out is ignored.
			Assert.True(Tap("SkillInfoUI/Itembox3/SkillBox/SkillList#0", () => TutorialManager.Instance.m_PlayMakerFsm.ActiveStateName == "Learn"));
			Assert.True(Tap("SkillInfoUI/Itembox3/Btn_Learn", () => Device.FindPath("OkCanclePopupUI/BtnPanel/OK") != null));
			Assert.True(Tap("OkCanclePopupUI/BtnPanel/OK"));
			Assert.Equal(6, TutorialManager.Instance.Step);
			Assert.True(RunUntil(() => { foreach (GameServer.Account a in GameServer.World.ByIdx.Values) return a.TutorialStep == 6; return false; }, 5));
			Assert.True(Tap("SkillInfoUI/Asset/Btn_back"));
			Assert.True(Tap("HeroUI/Asset/Btn_Back"));
			Assert.True(Reward("300"));
			Assert.Null(Device.FindPath("_TutorialManager/TutorialNEW_5"));
		}
		finally
		{
			GameServer.World.DefaultTutorialStep = 14;
			GameServer.World.DefaultClanLevel = 1;
			HeroTests.Leave();
			ForgetAccounts();
		}
	}

	/// <summary>
	/// Step 13's raid counts the boss's HP on the device (gamemanager.SendRaidBossHitDamage, every second): 300 of hits
	/// take 300 off it once, not again each second after.
	/// </summary>
	[Fact]
	public void TheTutorialRaidBossLosesEachHitOnce()
	{
		Dungeon.Boot();
		gamemanager gm = gamemanager.Instance;
		if (NetDataManager.Instance.userData == null)
			NetDataManager.Instance.userData = new Net.PacketWorldLoginAns { NickName = "Tester", ClanLV = 1 };
		TutorialManager.Instance.bTutorialMode = true;
		DungeonManager.m_eGameState = E_GAME_STATE.Ing;
		try
		{
			gm.TutorialBossHP = 10000f;
			gm.m_RaidBossHitDamage = 300;
			gm.StartSendRaidBossHItDamage();
			Dungeon.RunUntil(() => false, 3.5f);
			Assert.Equal(9700f, gm.TutorialBossHP);
		}
		finally
		{
			gm.StopSendRaidBossHitDamage();
			gm.m_RaidBossHitDamage = 0;
			DungeonManager.m_eGameState = E_GAME_STATE.None;
			TutorialManager.Instance.bTutorialMode = false;
		}
	}

	/// <summary>
	/// A step's clear (the graphs' TutorialClearRequest) credits each step passed its own reward, the one the popup shows
	/// (TutorialManager's six): steps 1-3 clear on the device alone, so step 4's clear brings their rewards with its own
	/// (120 + 180 + 200 + 250 gold, 11 + 15 + 20 + 25 EXP); a step past the six gets none.
	/// </summary>
	[Theory]
	[InlineData(0, 4, 750, 71)]
	[InlineData(5, 5, 300, 25)]
	[InlineData(7, 7, 0, 0)]
	public void EachStepPassedIsCreditedItsOwnReward(int serverStep, int cleared, int gold, int exp)
	{
		ForgeHarness.Boot();
		if (MATManager.instance == null) Tracking.Init();   // the start's trackers (step 4 reports the tutorial done)
		ForgeHarness.Acc.TutorialStep = (byte)serverStep;
		int gold0 = ForgeHarness.Acc.Gold;
		new HutongGames.PlayMaker.Actions.TutorialClearRequest { Step = new HutongGames.PlayMaker.FsmInt { Value = cleared } }.OnEnter();
		ForgeHarness.Pump();
		Assert.Equal(gold0 + gold, NetDataManager.Instance.userData.Gold);
		Assert.Equal(exp, NetDataManager.Instance.userData.ClanExp);
		Assert.Equal(exp, NetDataManager.Instance.playCharacter.EXP);
	}

	// The guest id is this machine's: the account the other test made would be signed in again, so each test here
	// starts the server's accounts empty, as a fresh server has them.
	static void ForgetAccounts()
	{
		lock (GameServer.World.Sync)
		{
			GameServer.World.ByLogin.Clear();
			GameServer.World.ByIdx.Clear();
		}
	}
}
