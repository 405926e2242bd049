using System;
using Xunit;
using GameObject = UnityEngine.GameObject;

/// <summary>
/// The menu, achievement and purchase rules other jobs rest on, through the game's own code: an
/// item's and a partner's stat by level (UIBehaviour), the achievement records' binary round trip
/// and code layout (AchieveBinaryInfo, DayBinaryInfo, WeekBinaryInfo, the code enums), the order of
/// the dungeon states, and a store purchase that is never paid leaving the cubic alone (InApp).
/// </summary>
[Collection("Engine")]
public class UiAccountTests
{
	// ---- UIBehaviour ----

	[Fact]
	public void SetStatusGrowsAnEquipmentStatByATenthOfItsBasePerEnchantLevel()
	{
		// A new item (level 0, as ItemMixUI shows a craft result) keeps the table value.
		Assert.Equal(20f, UIBehaviour.SetStatus(20f, 0));
		Assert.Equal(26f, UIBehaviour.SetStatus(20f, 3));
		Assert.Equal(40f, UIBehaviour.SetStatus(20f, 10));
		// Option values are hundredths of a percent times 0.01: 1.25 at +2 is 1.5.
		Assert.Equal(1.5f, UIBehaviour.SetStatus(125 * 0.01, 2));
		// The gain of the next level (EnchentEquipUI's "+" column).
		Assert.Equal(2f, UIBehaviour.SetStatus(20f, 3, true));
		Assert.Equal(UIBehaviour.SetStatus(20f, 4) - UIBehaviour.SetStatus(20f, 3), UIBehaviour.SetStatus(20f, 3, true));
		// A higher level never shows less (ItemInventory's recommendation compares them).
		Assert.True(UIBehaviour.SetStatus(10f, 5) > UIBehaviour.SetStatus(10f, 4));
	}

	[Fact]
	public void CellingRoundsUpToTheGivenDecimals()
	{
		Assert.Equal(3.5f, UIBehaviour.Celling(350 * 0.01, 1));
		Assert.Equal(0.2f, UIBehaviour.Celling(0.123, 1));
		Assert.Equal(1f, UIBehaviour.Celling(0.01, 0));
	}

	[Fact]
	public void PartnerStatusGrowsThePetTableByLevelLikeThePetItself()
	{
		PetData pet = new PetData();
		pet.eMainStats = PetData.E_MAIN_STAT.Strong;
		pet.Str = 10; pet.UpStr = 2f;
		pet.Vit = 30; pet.UpVit = 0f;
		pet.Atk = 100; pet.UpAtk = 5f;
		pet.Life = 200f;
		pet.Dex = 44; pet.Dod = 3;

		// Pet.cs: Str 10, UpStr 2, level 5 gives 18.
		Assert.Equal(18, UIBehaviour.PartnerStatus(pet, 5, E_PARTNERINFO.Str));
		Assert.Equal(120, UIBehaviour.PartnerStatus(pet, 5, E_PARTNERINFO.Atk));
		// Pet.cs: a Str-main pet at level 10 with Vit 30 and base 200 gets 220 + 750 + 200 = 1170 hp.
		Assert.Equal(1170, UIBehaviour.PartnerStatus(pet, 10, E_PARTNERINFO.Life));
		// One dodge point per 22 Dex.
		Assert.Equal(5, UIBehaviour.PartnerStatus(pet, 1, E_PARTNERINFO.Dod));
		// The table partner is level 1.
		Assert.Equal(10, UIBehaviour.PartnerStatus(pet, E_PARTNERINFO.Str));
	}

	[Fact]
	public void JobHelpersNameTheFourHeroes()
	{
		Assert.Equal("Mage", UIBehaviour.SetCharName((byte)gamemanager.Job_Type.IS_JOB_MAGE));
		Assert.Equal("iconHunter", UIBehaviour.SetCharSpriteIcon((int)gamemanager.Job_Type.IS_JOB_HUNTER));
		Assert.Equal(string.Empty, UIBehaviour.SetCharName(99));
		Assert.Equal(12, UIBehaviour.maxInvenCount);
	}

	// ---- achievements ----

	static AchieveInfo SampleAchieve()
	{
		AchieveInfo info = new AchieveInfo();
		info.ver = 1;
		info.GuardianLv = 70;
		info.FacePartner = 3;
		info.SummonPiece = 5;
		info.BossZombieClear = 1;
		info.ViperClear = 2;
		info.Arena300Win = 300;
		info.RpGetS = 9;
		info.RewardGoldCollect = 123456;
		return info;
	}

	[Fact]
	public void AchieveBinaryInfoRoundTripsEveryCounterInThe300ByteRecord()
	{
		AchieveBinaryInfo bin = new AchieveBinaryInfo();
		bin.achieve = SampleAchieve();
		byte[] data = bin.serialize();

		// PacketAchieveSetBINReq and PacketWorldLoginAns carry the record as 300 bytes.
		Assert.Equal(300, data.Length);
		Assert.Equal(new Net.PacketAchieveSetBINReq().Achievebuffer.Length, data.Length);

		AchieveBinaryInfo back = new AchieveBinaryInfo();
		back.deserialize(data);
		Assert.Equal(bin.achieve, back.achieve);
		Assert.Equal(1, BitConverter.ToInt32(data, 0));

		// A record from the server (a zero-filled buffer) reads as all zero.
		Assert.Equal(new AchieveInfo(), new AchieveBinaryInfo(new byte[300]).achieve);
	}

	[Fact]
	public void DayAndWeekRecordsRoundTripInTheir100ByteLayouts()
	{
		DayBinaryInfo day = new DayBinaryInfo();
		day.day.ver = 1;
		day.day.ChallengeClear = 2;
		day.day.ReChargeGold = 9;
		day.day.SummonEquip = 4;
		byte[] dayData = day.serialize();
		Assert.Equal(100, dayData.Length);
		DayBinaryInfo dayBack = new DayBinaryInfo();
		dayBack.deserialize(dayData);
		Assert.Equal(day.day, dayBack.day);
		// ReChargeGold is the fifth int.
		Assert.Equal(9, BitConverter.ToInt32(dayData, 16));

		WeekBinaryInfo week = new WeekBinaryInfo();
		week.week.ver = 1;
		week.week.BattleWin = 3;
		week.week.SSItemGet = 7;
		byte[] weekData = week.serialize();
		Assert.Equal(100, weekData.Length);
		WeekBinaryInfo weekBack = new WeekBinaryInfo();
		weekBack.deserialize(weekData);
		Assert.Equal(week.week, weekBack.week);
	}

	[Fact]
	public void AchievementCodesFollowTheTableLayoutAchivementManagerReads()
	{
		// Week missions 1..8, hero groups of five from 9, secret 154..173, day missions from 174.
		Assert.Equal(1, (int)eWeek.eW_BattleWin);
		Assert.Equal(8, (int)AchievementList.Week_SSItemGet);
		Assert.Equal(9, (int)eAchievment.eA_GuardianLv);
		Assert.Equal(153, (int)ACHIEVE_CODE.FacePartner_Clickfive);
		Assert.Equal(154, (int)eAchievment.eA_AllCharLv);
		Assert.Equal(173, (int)eAchievment.eA_RpGetS);
		Assert.Equal(174, (int)DAY_ACHIEVE_CODE.CHALLENGECLEAR);
		// ExChangeUI's jackpot code names its index: the day mission ReChargeGold.
		Assert.Equal(177, (int)Defines.E_COMPLETE_TYPE.ACHIEVE_TYPE_177_JACKPOT);
		Assert.Equal((int)eDay.eD_ReChargeGold, (int)Defines.E_COMPLETE_TYPE.ACHIEVE_TYPE_177_JACKPOT);
		Assert.Equal((int)eAchievment.eA_ItemEnchentSuccess, EGroupKey.ItemEnchentSuccess);
	}

	// ---- modes and states ----

	[Fact]
	public void DungeonStatesKeepTheOrderTheCodeComparesWith()
	{
		// Play states come before Option; DungeonUI reconnects only past it, a pet takes no damage
		// past Clear, a monster none from End on.
		Assert.True(E_GAME_STATE.Ing < E_GAME_STATE.Option);
		Assert.True(E_GAME_STATE.Die < E_GAME_STATE.Option);
		Assert.True(E_GAME_STATE.Option < E_GAME_STATE.Clear);
		Assert.True(E_GAME_STATE.Clear < E_GAME_STATE.End);
		Assert.True(E_GAME_STATE.End < E_GAME_STATE.Success_Result);
		Assert.Equal(E_GAME_STATE.Ing, EGameState.INGAME);
		Assert.Equal(E_GAME_STATE.Ing, E_DUNGEON_GAME_STATE.SPAWN_READY);
	}

	[Fact]
	public void TheInventoryKindsAreTheServersTypeBytes()
	{
		// OnProtocol.ResponseInventoryItemList: 1 equipment, 2 hero (worn), 3 general.
		Assert.Equal(1, (int)E_INVEN_REG_TYPE.Inven);
		Assert.Equal(2, (int)E_INVEN_REG_TYPE.Equip);
		Assert.Equal(E_INVEN_REG_TYPE.Equip, E_INVEN_REG_TYPE.WORK);
		Assert.Equal(3, (int)E_INVEN_REG_TYPE.General);
		Assert.Equal((int)E_INVEN_REG_TYPE.Inven, (int)ItemType.HOUSE);
		Assert.Equal((int)E_INVEN_REG_TYPE.Inven, (int)Item.ItemTab.Warehouse);
		Assert.Equal(3, Constants.GOOGLE);
	}

	// ---- purchases ----

	static void ResetPurchaseState()
	{
		GlobalInApp.m_IsRunningInapp = false;
		GlobalInApp.m_IsUsingInapp = false;
	}

	[Fact]
	public void BuyingThroughAStoreThatNeverPaysLeavesTheCubicUnchanged()
	{
		ResetPurchaseState();
		Net.PacketWorldLoginAns user = new Net.PacketWorldLoginAns();
		user.Cash = 500;
		NetDataManager.Instance.userData = user;

		InApp inApp = BiSingleton<InApp>.Instance;
		inApp.BuyItemEA = 100;
		inApp.BuyItemPrice = 1100;

		E_STORE_TYPE saved = GlobalInApp.m_eStoreType;
		try
		{
			// The build's store and a build with none have no bridge: the purchase is cancelled at
			// once, the UI is free, nothing was added.
			foreach (E_STORE_TYPE store in new E_STORE_TYPE[] { E_STORE_TYPE.Googleplay, E_STORE_TYPE.None })
			{
				GlobalInApp.m_eStoreType = store;
				inApp.Buy(4001, 2);

				Assert.Equal(500, NetDataManager.Instance.userData.Cash);
				Assert.False(GlobalInApp.m_IsRunningInapp);
				Assert.Equal(4001, GlobalInApp.m_MarketCode);
				Assert.Equal(100, GlobalInApp.m_cubic[2]);
			}

			// The KT store takes the request and runs until it answers; a second Buy meanwhile is
			// refused. Its error answer ends the purchase with nothing added.
			GlobalInApp.m_eStoreType = E_STORE_TYPE.Kt;
			inApp.Buy(4002, 1);
			Assert.True(GlobalInApp.m_IsRunningInapp);
			inApp.Buy(4003, 0);
			Assert.Equal(4002, GlobalInApp.m_MarketCode);
			KTInAppManager.Instance.OnError("canceled by user");
			Assert.False(GlobalInApp.m_IsRunningInapp);
			Assert.Equal(500, NetDataManager.Instance.userData.Cash);

			// A delivery answer the server refused credits nothing either.
			Net.PacketPaymentRecvAns refused = new Net.PacketPaymentRecvAns();
			refused.Ret = -1;
			refused.Cubic = 600;
			inApp.OnPaymentRecv(refused);
			Assert.Equal(500, NetDataManager.Instance.userData.Cash);
		}
		finally
		{
			GlobalInApp.m_eStoreType = saved;
			ResetPurchaseState();
		}
	}

	[Fact]
	public void OnlyTheServersPaidAnswerSetsTheCubic()
	{
		ResetPurchaseState();
		Net.PacketWorldLoginAns user = new Net.PacketWorldLoginAns();
		user.Cash = 500;
		NetDataManager.Instance.userData = user;
		InApp inApp = BiSingleton<InApp>.Instance;

		// The store's receipt alone does nothing: with no purchase running it is ignored.
		inApp.BuyComplete("order", "{}", "{}", default(PurchaseItem));
		Assert.Equal(500, NetDataManager.Instance.userData.Cash);

		Net.PacketPaymentRecvAns paid = new Net.PacketPaymentRecvAns();
		paid.Ret = InApp.PAYMENT_OK;
		paid.Cubic = 600;
		inApp.OnPaymentRecv(paid);
		Assert.Equal(600, NetDataManager.Instance.userData.Cash);
		Assert.False(GlobalInApp.m_IsRunningInapp);
	}

	// ---- achievement codes through AchivementManager ----

	[Fact]
	public void AGroupCodeIsItsLowestTierAndTheTopTierCapsTheCount()
	{
		AchievementData saved = DataLoader.m_Achievement;
		Net.PacketWorldLoginAns savedUser = NetDataManager.Instance.userData;
		Net.PacketAchieveRewardListAns savedRewards = NetDataManager.Instance.AchieveRewardList;
		try
		{
			// The five GuardianLv tiers, indices 9..13, as the achievement table lists them.
			StringBuilderRows rows = new StringBuilderRows("Index,Code,Type,Name,Txt,Value,Reward,RewardType,GoogleId,GlobalId,ClanExp,OpenClanLv,CountType");
			int[] targets = { 10, 20, 30, 40, 50 };
			for (int i = 0; i < targets.Length; i++)
				rows.Add(string.Format("{0},{0},2,a,b,{1},100,2,g,g,0,0,0", 9 + i, targets[i]));
			AchievementData table = new AchievementData("test");
			table.Load(System.Text.Encoding.UTF8.GetBytes(rows.ToString()));
			DataLoader.m_Achievement = table;
			NetDataManager.Instance.userData = new Net.PacketWorldLoginAns();
			NetDataManager.Instance.AchieveRewardList = null;

			AchivementManager manager = AchivementManager.Instance;
			// OnProtocol sets the hero's level: below the top tier the count is the level itself.
			Assert.Equal(25, manager.CheckGroupComplete((int)eAchievment.eA_GuardianLv, 0, 25));
			Assert.Equal(50, manager.CheckGroupComplete((int)eAchievment.eA_GuardianLv, 0, 70));
			// setValue 0 adds one.
			Assert.Equal(11, manager.CheckGroupComplete((int)eAchievment.eA_GuardianLv, 10));
		}
		finally
		{
			DataLoader.m_Achievement = saved;
			NetDataManager.Instance.userData = savedUser;
			NetDataManager.Instance.AchieveRewardList = savedRewards;
		}
	}

	class StringBuilderRows
	{
		readonly System.Text.StringBuilder mText = new System.Text.StringBuilder();
		public StringBuilderRows(string header) { mText.Append(header).Append('\n'); }
		public void Add(string row) { mText.Append(row).Append('\n'); }
		public override string ToString() { return mText.ToString(); }
	}

	// ---- the old player binary ----

	[Fact]
	public void AnOldPlayerBinaryMigratesThroughPlayerBinaryData()
	{
		PlayerBinaryInfo old = new PlayerBinaryInfo();
		old.ver = 5;
		old.job = 3;
		old.lv = 27;
		old.atk = 1.25f;
		old.def = 2f;
		old.hp = 3.5f;
		for (int i = 0; i < 8; i++)
			old.custume[i] = 130000 + i;
		old.activeskills[0] = 13001;

		PlayerBinaryData data = new PlayerBinaryData();
		data.deserialize(old.serialize());

		Assert.Equal(5, data.ver);
		Assert.Equal(3, data.job);
		Assert.Equal(27, data.lv);
		Assert.Equal(130007, data.custume[7]);
		Assert.Equal(13001, data.activeskills[0]);
		// Convert keeps the old fractions x100.
		Assert.Equal(125, data.userData.Atk);
		Assert.Equal(350, (int)data.userData.HP);
	}

	// ---- day roll-over ----

	[Fact]
	public void TimeControllerTellsTheScreensOnceWhenTheDateChanges()
	{
		TimeController controller = TimeController.Inst();
		int calls = 0;
		TimeController.OnTimeComplete handler = delegate { calls++; };
		controller.onTimeComplete += handler;
		try
		{
			DateTime tomorrow = DateTime.Now.Date.AddDays(1).AddMinutes(1);
			controller.CheckDay(tomorrow);
			controller.CheckDay(tomorrow.AddHours(2));
			Assert.Equal(1, calls);
		}
		finally
		{
			controller.onTimeComplete -= handler;
		}
	}

	// ---- partner book ----

	[Fact]
	public void ANewPartnerIsMarkedInThe400ByteBookAtItsTablePosition()
	{
		PetDataList saved = DataLoader.m_PetDataList;
		try
		{
			PetDataList pets = new PetDataList("test");
			foreach (int code in new int[] { 1011001, 1021001, 1031001 })
			{
				PetData pet = new PetData();
				pet.ID = code;
				pets._DataMap.Add(code, pet);
			}
			DataLoader.m_PetDataList = pets;
			BiUtil.SetString(CollectionManager.PREFS_KEY, Convert.ToBase64String(new byte[400]));

			CollectionManager book = BiSingleton<CollectionManager>.Instance;
			book.Load();
			Assert.False(book.IsCollected(1021001));
			book.NewPetCollection(1021001);
			book.NewPetCollection(9999999);
			Assert.True(book.IsCollected(1021001));

			byte[] buffer = book.Load();
			Assert.Equal(400, buffer.Length);
			Assert.Equal(new byte[] { 0, 1, 0 }, new byte[] { buffer[0], buffer[1], buffer[2] });
			Assert.True(book.IsLocalPetCollection());
		}
		finally
		{
			DataLoader.m_PetDataList = saved;
		}
	}

	// ---- menu models ----

	[Fact]
	public void AMenuModelSitsUnderItsTextureAndTurnsWithADrag()
	{
		GameObject panel = new GameObject("ModelPanel");
		panel.layer = 5;
		UITexture texture = panel.AddComponent<UITexture>();

		UIModel model = UIModel.Create();
		model.Init(texture);
		object completed = null;
		model.param = "Guardian";
		model.onComplete = delegate (object param) { completed = param; };
		// Any prefab of the game's Resources will do: MakeDefault loads "Data/" + path, then path.
		model.MakeDefault("Effect/Circle", "idle01", new UnityEngine.Vector3(0.4f, 0.4f, 0.4f));

		Assert.NotNull(model.model);
		// The model is a child of the texture's object, on the texture's layer, at the given scale.
		Assert.Same(panel.transform, model.transform.parent);
		Assert.Same(model.transform, model.model.transform.parent);
		Assert.Equal(5, model.model.layer);
		Assert.Equal(0.4f, model.model.transform.localScale.x, 3);
		Assert.Equal("Guardian", completed);

		UnityEngine.Quaternion before = model.model.transform.localRotation;
		model.Rotate(-30f);
		Assert.NotEqual(before, model.model.transform.localRotation);

		// A model whose art is not there is the engine's blank stand-in of that name, placed the
		// same way; the previous model goes.
		model.MakeDefault("Enemy/Test_NoSuchMonster_", "idle01", UnityEngine.Vector3.one);
		Assert.Equal("Test_NoSuchMonster_", model.model.name);
		UnityEngine.Player.Step(1);
		Assert.Equal(1, model.transform.childCount);

		UIModel.Delete(model);
		UnityEngine.Player.Step(1);
		Assert.Equal(0, panel.transform.childCount);
	}
}
