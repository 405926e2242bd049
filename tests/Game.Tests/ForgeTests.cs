using System;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

/// <summary>
/// The hero screen's and the forge's jobs through the game's own screens and the server stand-in (ForgeHarness): equip and
/// stats, sell, enchant, evolve, mix, sockets, skills, level training, bag extension.
/// </summary>
[Collection("Engine")]
public class ForgeTests
{
	readonly ITestOutputHelper o;
	public ForgeTests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void HeroScreenShowsTheWornSetAndTheBag()
	{
		ForgeHarness.Boot();
		ForgeHarness.OpenPopUp("HeroUI");
		o.WriteLine(ForgeHarness.Log.ToString());
		Assert.Equal("HeroUI", ForgeHarness.Top);
		Assert.Equal("Novice Guardian Weapon", Label(Hero + "/Itembox1/Equip#7/Equip/Lab_Top/Name"));
		Assert.Equal("10000", Label(Hero + "/Asset/Gold/Label"));
		Assert.Equal("LV1", Label(Hero + "/Itembox1/Model_Status/LV"));

		// The stats popup: the hero's computed values (Player.CalcAbility with the worn set and the status answer).
		o.WriteLine(ForgeHarness.Do("tap " + Hero + "/Itembox1/Model_Status/Btn_Detailinfo"));
		Player hero = gamemanager.Instance.localplayer;
		Assert.Equal(((int)hero.m_fWeaponDamage).ToString(), Label(Root + "/CharacterInfoUI/Status/StatusCount/Count4"));
		Assert.Equal(((int)hero.m_fullhp).ToString(), Label(Root + "/CharacterInfoUI/Status/StatusCount/Count8"));
		Assert.Equal(hero.m_nStrengh.ToString(), Label(Root + "/CharacterInfoUI/Status/StatusCount/Count0"));
		o.WriteLine(ForgeHarness.Do("screen"));
		Assert.True(hero.m_fWeaponDamage > 0, "weapon damage " + hero.m_fWeaponDamage);
	}

	const string Hero = "UIMgr/UI Root/HeroUI";

	[Fact]
	public void EquipFromTheBagSwapsTheSlotAndUnequipEmptiesIt()
	{
		GameServer.Account acc = Boot();
		GameServer.ItemRec fine = acc.Items.Single(r => r.Code == 117101);
		GameServer.ItemRec novice = acc.Items.Single(r => r.Code == 117017 && r.HeroIdx == acc.SelectedHero);
		ForgeHarness.OpenPopUp("HeroUI");
		// The bag's first slot holds the Fine Guardian Weapon: pressing it opens the two detail popups
		// (worn weapon left, bag item right); the right one's first button is Equip.
		ForgeHarness.Do("press " + Hero + "/Itembox2/Item#0");
		ForgeHarness.Do("release " + Hero + "/Itembox2/Item#0");
		Assert.Equal("Fine Guardian Weapon", Label("UIMgr/UI Root/ItemDetailUI#1/Top/Name"));
		string log = ForgeHarness.Do("tap UIMgr/UI Root/ItemDetailUI#1/Btn_Kind/Button#0");
		o.WriteLine(log);
		// Server: the Fine weapon is worn in slot 7 (RIGHTHANDWEAPON), the Novice one went back to the bag.
		Assert.Equal(2, fine.Inv); Assert.Equal(7, fine.EqPos);
		Assert.Equal(1, novice.Inv);
		// Client: the slot, the cached lists, the hero's part and the status asked again.
		Assert.Equal("Fine Guardian Weapon", Label(Hero + "/Itembox1/Equip#7/Equip/Lab_Top/Name"));
		Assert.Contains(NetDataManager.Instance.item[2].items, i => i.code == 117101);
		Assert.Contains(NetDataManager.Instance.item[1].items, i => i.code == 117017);
		Assert.Equal(117101, gamemanager.Instance.localplayer.changepartsarray[7]);
		Assert.NotNull(NetDataManager.Instance.GetCharacterState(acc.SelectedHero));

		// Unequip: the worn slot's popup, first button.
		ForgeHarness.Do("tap " + Hero + "/Itembox1/Equip#7");
		o.WriteLine(ForgeHarness.Do("tap UIMgr/UI Root/ItemDetailUI/Btn_Kind/Button#0"));
		Assert.Equal(1, fine.Inv);
		Assert.DoesNotContain(NetDataManager.Instance.item[2].items, i => i.code == 117101);
		Assert.Contains(NetDataManager.Instance.item[1].items, i => i.code == 117101);
	}

	const string Root = "UIMgr/UI Root";

	/// <summary>The bench (ForgeHarness.Boot), its account at clan level LV on the server and in the client's record.</summary>
	static GameServer.Account Boot(short lv = 1)
	{
		ForgeHarness.Boot();
		ForgeHarness.Acc.ClanLV = lv;
		NetDataManager.Instance.userData.ClanLV = lv;
		return ForgeHarness.Acc;
	}

	static GameServer.ItemRec Grant(int code, int count = 1)
	{
		lock (GameServer.World.Sync) return GameServer.World.Grant(ForgeHarness.Acc, code, count);
	}

	/// <summary>The bag slot (1-based, first page) that shows the item with this code, as the screen orders them.</summary>
	static int SlotOf(string bag, int code)
	{
		ItemInventory inv = UnityEngine.Player.FindPath(bag).GetComponent<ItemInventory>();
		int i = inv.currentInvenItem.FindIndex(x => x.code == code);
		Assert.True(i >= 0, "no " + code + " in " + bag);
		return i + 1;
	}

	static int SlotOf(string bag, GameServer.ItemRec r)
	{
		ItemInventory inv = UnityEngine.Player.FindPath(bag).GetComponent<ItemInventory>();
		int i = inv.currentInvenItem.FindIndex(x => x.id == r.Id);
		Assert.True(i >= 0, "no item " + r.Id + " in " + bag);
		return i + 1;
	}

	static string PressItem(string bag, int n)
	{
		return ForgeHarness.Do("press " + bag + "/Item#" + (n - 1)) + ForgeHarness.Do("release " + bag + "/Item#" + (n - 1));
	}

	[Fact]
	public void SellAnEquipmentThenGradeSellTheRestOneRequestPerAnswer()
	{
		GameServer.Account acc = Boot();
		Grant(115015); Grant(111015);                 // two grade-1 pieces besides the grade-2 Fine weapon
		GameServer.ItemRec rare = Grant(117201);      // grade 3: stays
		int gold = acc.Gold;
		ForgeHarness.OpenPopUp("HeroUI");
		// The Fine Guardian Weapon (grade 2, 300 gold): Sell, then OK sells just it.
		o.WriteLine(PressItem(Hero + "/Itembox2", SlotOf(Hero + "/Itembox2", 117101)));
		Assert.Equal("Fine Guardian Weapon", Label(Root + "/ItemDetailUI#1/Top/Name"));
		ForgeHarness.Do("tap " + Root + "/ItemDetailUI#1/Btn_Kind/Button#3");
		o.WriteLine(ForgeHarness.Do("screen"));
		ForgeHarness.Do("tap " + Root + "/OkCanclePopupUI/BtnPanel/OK");
		Assert.DoesNotContain(acc.Items, r => r.Code == 117101);
		Assert.Equal(gold + 300, acc.Gold);
		Assert.Equal((gold + 300).ToString(), Label(Hero + "/Asset/Gold/Label"));

		// Grade sale from a grade-1 piece: Cancel offers it, OK sells every bag item of grade 1 or less, one request per answer.
		PressItem(Hero + "/Itembox2", SlotOf(Hero + "/Itembox2", 115015));
		string picked = Label(Root + "/ItemDetailUI#1/Top/Name");
		o.WriteLine("picked " + picked);
		ForgeHarness.Do("tap " + Root + "/ItemDetailUI#1/Btn_Kind/Button#3");
		ForgeHarness.Do("tap " + Root + "/OkCanclePopupUI/BtnPanel/Cancle");
		string log = ForgeHarness.Do("tap " + Root + "/OkCanclePopupUI/BtnPanel/OK");
		for (int i = 0; i < 10; i++) log += ForgeHarness.Do("wait 0.5");
		o.WriteLine(log);
		Assert.DoesNotContain(acc.Items, r => r.Inv == 1 && GameServer.World.GradeOf(r.Code) <= 1);
		Assert.Contains(acc.Items, r => r == rare);
		Assert.Equal(new[] { rare.Id }, NetDataManager.Instance.item[1].items.Select(x => x.id).ToArray());
	}

	[Fact]
	public void SellPartOfAStackWithTheSalePopup()
	{
		GameServer.Account acc = Boot();
		GameServer.ItemRec ore = Grant(400001, 5);
		int gold = acc.Gold;
		ForgeHarness.OpenPopUp("HeroUI");
		ForgeHarness.Do("tap " + Hero + "/Asset/View/View2");
		PressItem(Hero + "/Itembox3", 1);
		ForgeHarness.Do("tap " + Root + "/ItemDetailUI/Btn_Kind/Button#0");
		Assert.Equal("5/5", Label(Root + "/SalePopupUI/LabelPanel/Count"));
		ForgeHarness.Do("tap " + Root + "/SalePopupUI/BtnPanel/SalePopupBefore");
		ForgeHarness.Do("tap " + Root + "/SalePopupUI/BtnPanel/SalePopupBefore");
		Assert.Equal("3/5", Label(Root + "/SalePopupUI/LabelPanel/Count"));
		o.WriteLine(ForgeHarness.Do("tap " + Root + "/SalePopupUI/BtnPanel/OK"));
		Assert.Equal(2, ore.Count);
		Assert.Equal(gold + 3 * 20, acc.Gold);
		Assert.Equal(2, NetDataManager.Instance.item[3].items.Single(x => x.code == 400001).Count);
	}

	const string Enchant = Root + "/EnchentEquipUI";

	/// <summary>HeroUI: the bag item's detail popup (beside the worn one of its part), its Enchant button.</summary>
	static void OpenEnchantFor(int code)
	{
		ForgeHarness.OpenPopUp("HeroUI");
		PressItem(Hero + "/Itembox2", SlotOf(Hero + "/Itembox2", code));
		ForgeHarness.Do("tap " + Root + "/ItemDetailUI#1/Btn_Kind/Button#1");
		Assert.Equal("EnchentEquipUI", ForgeHarness.Top);
	}

	[Fact]
	public void EnchantCostsWhatTheScreenShowsAndTellsTheResult()
	{
		GameServer.Account acc = Boot();
		GameServer.ItemRec main = Grant(117201);     // grade 3
		GameServer.ItemRec mat = Grant(115015);      // grade 1: two grades below
		OpenEnchantFor(117201);
		Assert.Equal("Rare Guardian Weapon", Label(Enchant + "/Itembox1/Card/Card1/Item1/Lab_Top/Name"));
		// (3*3*100 + 50*3*(0+1) + 400) * (0+1) * 1.0 = 1450
		Assert.Equal("1450", Label(Enchant + "/Itembox1/Btn_Str/Label_Number"));
		// The enchant bag lists the worn pieces too (the worn Novice Gloves would be refused: 100291); the granted one:
		PressItem(Enchant + "/Itembox2", SlotOf(Enchant + "/Itembox2", mat));
		Assert.Equal("Novice Guardian Gloves", Label(Enchant + "/Itembox1/Card/Card2/Item1/Lab_Top/Name"));
		Assert.EndsWith(" 25%", Label(Enchant + "/Itembox1/Lab_Str/Suc2"));
		int gold = acc.Gold;
		ForgeHarness.Do("tap " + Enchant + "/Itembox1/Btn_Str");
		o.WriteLine(Label(Root + "/OkCanclePopupUI/LabelPanel/Text"));
		string log = ForgeHarness.Do("tap " + Root + "/OkCanclePopupUI/BtnPanel/OK");
		log += ForgeHarness.Do("wait 2");
		o.WriteLine(log);
		Assert.Equal(gold - 1450, acc.Gold);
		Assert.Equal(gold - 1450, NetDataManager.Instance.userData.Gold);
		Assert.DoesNotContain(acc.Items, r => r == mat);
		string said = Label(Root + "/OkPopupUI/LabelPanel/Text");
		o.WriteLine("server: LV " + main.LV + " rate " + main.Rate + "; popup: " + said);
		if (main.LV == 1) Assert.Equal(BiLocalization.Get(100302), said);
		else { Assert.Equal(1000, main.Rate); Assert.StartsWith(BiLocalization.Get(100303) + "10", said); }
	}

	[Fact]
	public void EnchantIsRefusedAtAGradeGapOfFiveAndWithoutTheGold()
	{
		GameServer.Account acc = Boot();
		Grant(117601);                               // grade 6
		GameServer.ItemRec gloves = Grant(115015);   // grade 1: five below
		GameServer.ItemRec helm = Grant(111015);     // grade 1 (for the gold check below)
		OpenEnchantFor(117601);
		// (36*100 + 50*6*1 + 400) * 1 = 4300
		Assert.Equal("4300", Label(Enchant + "/Itembox1/Btn_Str/Label_Number"));
		PressItem(Enchant + "/Itembox2", SlotOf(Enchant + "/Itembox2", gloves));
		Assert.EndsWith(" 0%", Label(Enchant + "/Itembox1/Lab_Str/Suc2"));
		int gold = acc.Gold;
		o.WriteLine(ForgeHarness.Do("tap " + Enchant + "/Itembox1/Btn_Str"));
		Assert.Equal(BiLocalization.Get(100294), Label(Root + "/OkPopupUI/LabelPanel/Text"));
		Assert.Null(UnityEngine.Player.FindPath(Root + "/OkCanclePopupUI"));
		ForgeHarness.Do("tap " + Root + "/OkPopupUI/BtnPanel/OK");

		// A grade-1 material under the grade-1 Novice Gloves' enchant would pass the gap; with 100 gold the cost does not.
		acc.Gold = 100; NetDataManager.Instance.userData.Gold = 100;
		ForgeHarness.Do("tap " + Enchant + "/Itembox1/Card/Card1");
		PressItem(Enchant + "/Itembox2", SlotOf(Enchant + "/Itembox2", gloves));
		ForgeHarness.Do("tap " + Root + "/ItemDetailUI/Btn_Kind/Button#0");
		PressItem(Enchant + "/Itembox2", SlotOf(Enchant + "/Itembox2", helm));
		Assert.EndsWith(" 100%", Label(Enchant + "/Itembox1/Lab_Str/Suc2"));
		ForgeHarness.Do("tap " + Enchant + "/Itembox1/Btn_Str");
		o.WriteLine(ForgeHarness.Do("tap " + Root + "/OkCanclePopupUI/BtnPanel/OK"));
		Assert.Equal(BiLocalization.Get(100297), Label(Root + "/OkPopupUI/LabelPanel/Text"));
		Assert.Equal(100, acc.Gold);
		Assert.Equal(4, acc.Items.Count(r => r.Inv == 1));   // 117101, 117601 and the two pieces: nothing used up
	}

	const string Evolve = Root + "/EvolutionEquipUI";

	[Fact]
	public void ForgeButtonsFollowTheClanLevelAndEvolveMakesTheNextGrade()
	{
		GameServer.Account acc = Boot();
		// Clan level 1: the forge's four buttons are locked (collider off, Lock shown); a tap does nothing.
		ForgeHarness.OpenPopUp("ForgeUI");
		Assert.False(UnityEngine.Player.FindPath(Root + "/ForgeUI/Btn_Rhm-Kind/Rhm4").GetComponent<UnityEngine.Collider>().enabled);
		o.WriteLine(ForgeHarness.Do("tap " + Root + "/ForgeUI/Btn_Rhm-Kind/Rhm4"));
		Assert.Equal("ForgeUI", ForgeHarness.Top);
		BiSingleton<UIMgr>.Instance.ClosePopUp(BiSingleton<UIMgr>.Instance.currentPopup);
		ForgeHarness.Pump();

		acc.ClanLV = 6; NetDataManager.Instance.userData.ClanLV = 6;
		GameServer.ItemRec fine = acc.Items.Single(r => r.Code == 117101);   // grade 2: max level 4
		GameServer.ItemRec stone = Grant(300018);                           // the grade-2 evolution stone
		GameServer.ItemRec low = Grant(117101);                             // another one, level 0
		lock (GameServer.World.Sync) fine.LV = 4;
		ForgeHarness.OpenPopUp("ForgeUI");
		ForgeHarness.Do("tap " + Root + "/ForgeUI/Btn_Rhm-Kind/Rhm4");
		Assert.Equal("EvolutionEquipUI", ForgeHarness.Top);

		// Not fully enchanted: refused (100310).
		PressItem(Evolve + "/Itembox2", SlotOf(Evolve + "/Itembox2", low));
		ForgeHarness.Do("tap " + Root + "/ItemDetailUI/Btn_Kind/Button#0");
		Assert.Equal(BiLocalization.Get(100310), Label(Root + "/OkPopupUI/LabelPanel/Text"));
		ForgeHarness.Do("tap " + Root + "/OkPopupUI/BtnPanel/OK");

		PressItem(Evolve + "/Itembox2", SlotOf(Evolve + "/Itembox2", fine));
		ForgeHarness.Do("tap " + Root + "/ItemDetailUI/Btn_Kind/Button#0");
		Assert.Equal("Fine G..", Label(Evolve + "/Itembox1/Card/Card1/Item1/Lab_Top/Name"));   // the card cuts long names
		ForgeHarness.Do("tap " + Evolve + "/Asset/View/View2");
		ForgeHarness.Do("press " + Evolve + "/Itembox3/Item#0");
		ForgeHarness.Do("release " + Evolve + "/Itembox3/Item#0");
		Assert.StartsWith("Evolut", Label(Evolve + "/Itembox1/Card/Card2/Item1/Lab_Top/Name"));
		Assert.Equal("7500", Label(Evolve + "/Itembox1/Btn_Str/Label_Number"));
		int gold = acc.Gold;
		ForgeHarness.Do("tap " + Evolve + "/Itembox1/Btn_Str");
		o.WriteLine(ForgeHarness.Do("tap " + Root + "/OkCanclePopupUI/BtnPanel/OK"));
		o.WriteLine(ForgeHarness.Do("wait 2"));
		Assert.Equal(117201, fine.Code);
		Assert.DoesNotContain(acc.Items, r => r == stone);
		Assert.Equal(gold - 7500, acc.Gold);
		Assert.Equal(117201, NetDataManager.Instance.rankUpItemCode);
		o.WriteLine(ForgeHarness.Do("screen"));
	}

	[Fact]
	public void AnotherItemPutToEvolveTakesOffTheStoneChosenForTheFirst()
	{
		GameServer.Account acc = Boot();
		acc.ClanLV = 6; NetDataManager.Instance.userData.ClanLV = 6;
		GameServer.ItemRec fine = acc.Items.Single(r => r.Code == 117101);   // grade 2
		GameServer.ItemRec gloves = Grant(115015);                           // grade 1: max level 3
		GameServer.ItemRec stone = Grant(300018);                            // the grade-2 evolution stone
		lock (GameServer.World.Sync) { fine.LV = 4; gloves.LV = 3; }
		ForgeHarness.OpenPopUp("ForgeUI");
		ForgeHarness.Do("tap " + Root + "/ForgeUI/Btn_Rhm-Kind/Rhm4");
		PressItem(Evolve + "/Itembox2", SlotOf(Evolve + "/Itembox2", fine));
		ForgeHarness.Do("tap " + Root + "/ItemDetailUI/Btn_Kind/Button#0");
		ForgeHarness.Do("tap " + Evolve + "/Asset/View/View2");
		ForgeHarness.Do("press " + Evolve + "/Itembox3/Item#0");
		ForgeHarness.Do("release " + Evolve + "/Itembox3/Item#0");

		// The grade-1 gloves in the weapon's place: the grade-2 stone goes with the weapon; Evolve asks for a stone, sends nothing.
		ForgeHarness.Do("tap " + Evolve + "/Asset/View/View1");
		PressItem(Evolve + "/Itembox2", SlotOf(Evolve + "/Itembox2", gloves));
		ForgeHarness.Do("tap " + Root + "/ItemDetailUI/Btn_Kind/Button#0");
		o.WriteLine(ForgeHarness.Do("tap " + Evolve + "/Itembox1/Btn_Str"));
		Assert.Equal(BiLocalization.Get(100313), Label(Root + "/OkPopupUI/LabelPanel/Text"));
		Assert.Contains(acc.Items, r => r == stone);
		Assert.Equal(115015, gloves.Code);
	}

	/// <summary>The socket and evolve screens are left by their back button (GamePopupUI's Btn_Back), to the forge.</summary>
	[Theory]
	[InlineData("Rhm3", "WorkEquipUI")]
	[InlineData("Rhm4", "EvolutionEquipUI")]
	public void TheForgeScreensBackButtonReturnsToTheForge(string tab, string screen)
	{
		Boot(6);
		ForgeHarness.OpenPopUp("ForgeUI");
		ForgeHarness.Do("tap " + Root + "/ForgeUI/Btn_Rhm-Kind/" + tab);
		Assert.Equal(screen, ForgeHarness.Top);
		ForgeHarness.Do("tap " + Root + "/" + screen + "/Asset/Btn_Back");
		Assert.Equal("ForgeUI", ForgeHarness.Top);
	}

	const string Work = Root + "/WorkEquipUI";

	[Fact]
	public void SocketsUnlockForGoldAndTakeAGem()
	{
		GameServer.Account acc = Boot(5);
		GameServer.ItemRec rare = Grant(117201);     // a new item: its three sockets locked
		GameServer.ItemRec ruby = Grant(200001, 2);
		ForgeHarness.OpenPopUp("ForgeUI");
		ForgeHarness.Do("tap " + Root + "/ForgeUI/Btn_Rhm-Kind/Rhm3");
		Assert.Equal("WorkEquipUI", ForgeHarness.Top);
		PressItem(Work + "/Itembox2", SlotOf(Work + "/Itembox2", rare));
		ForgeHarness.Do("tap " + Root + "/ItemDetailUI/Btn_Kind/Button#0");

		// The locked socket's card: unlock for 1000 gold (the server's price).
		int gold = acc.Gold;
		ForgeHarness.Do("tap " + Work + "/Itembox1/Card/Card0");
		o.WriteLine(Label(Root + "/OkCanclePopupUI/LabelPanel/Text"));
		o.WriteLine(ForgeHarness.Do("tap " + Root + "/OkCanclePopupUI/BtnPanel/OK"));
		Assert.Equal(0, rare.Sock[0]);
		Assert.Equal(gold - 1000, acc.Gold);

		// A gem goes into the first empty socket.
		ForgeHarness.Do("tap " + Work + "/Asset/View/View2");
		o.WriteLine(ForgeHarness.Do("press " + Work + "/Itembox3/Item#0") + ForgeHarness.Do("release " + Work + "/Itembox3/Item#0"));
		o.WriteLine(ForgeHarness.Do("screen"));
		Assert.Equal(200001, rare.Sock[0]);
		Assert.Equal(1, ruby.Count);
		Assert.Equal(200001, NetDataManager.Instance.item[1].items.Single(x => x.id == rare.Id).Socket1);
	}

	/// <summary>The hero's status as the battle screen builds it (PlayerStatInfo): a socketed gem's stats count once, on
	/// top of the hero's own.</summary>
	[Fact]
	public void ASocketedGemsStatsCountOnceOnTopOfTheHeros()
	{
		Boot();
		// An item table row for a gem with strength 2 and critical chance 1.5, socketed into the worn weapon.
		Item gem = new Item();
		gem.read("Onyx,Gem,200201,Item_200201,NONE,NONE,NONE,150,0,0,2,0,0,0,0,1.5,0,0,0,0,0,0,0,0,0,1,1,Onyx.,0,0,0");
		gamemanager.Instance.itemlist[gem.id] = gem;
		ForgeHarness.OpenPopUp("HeroUI");
		Net.PacketCharacterStatusAns bare = PlayerStatInfo.GetCharacterStatus();
		NetDataManager.Instance.item[(int)E_INVEN_REG_TYPE.Equip].items.Single(x => x.code == 117017).Socket1 = gem.id;
		Net.PacketCharacterStatusAns status = PlayerStatInfo.GetCharacterStatus();
		Assert.Equal(150, status.Cri);
		Assert.Equal(bare.Str + 200, status.Str);
	}

	/// <summary>Opened from the hero screen's Socket button with the item set, no slot is selected: a gem with no empty
	/// socket gets the game's message, not the offer to replace socket 1's gem.</summary>
	[Fact]
	public void AGemWithNoEmptySocketAndNoSlotSelectedIsRefused()
	{
		Boot(5);
		GameServer.ItemRec rare = Grant(117201);     // its three sockets locked: none empty
		GameServer.ItemRec ruby = Grant(200001, 2);
		ForgeHarness.OpenPopUp("HeroUI");
		PressItem(Hero + "/Itembox2", SlotOf(Hero + "/Itembox2", rare));
		ForgeHarness.Do("tap " + Root + "/ItemDetailUI#1/Btn_Kind/Button#2");
		Assert.Equal("WorkEquipUI", ForgeHarness.Top);
		ForgeHarness.Do("tap " + Work + "/Asset/View/View2");
		o.WriteLine(ForgeHarness.Do("press " + Work + "/Itembox3/Item#0") + ForgeHarness.Do("release " + Work + "/Itembox3/Item#0"));
		Assert.Null(UnityEngine.Player.FindPath(Root + "/OkCanclePopupUI"));
		Assert.Equal(BiLocalization.Get(100333), Label(Root + "/OkPopupUI/LabelPanel/Text"));
		Assert.Equal(2, ruby.Count);
	}

	[Fact]
	public void ALockedBagPageIsBoughtWholeForAHundredCubic()
	{
		GameServer.Account acc = Boot();
		Assert.Equal(100, acc.Cash);
		ForgeHarness.OpenPopUp("HeroUI");
		string pages = Hero + "/Itembox2/Page Indicator/Btn_Right";
		for (int i = 0; i < 4; i++) ForgeHarness.Do("tap " + pages);
		// 50 places, 12 a page: page 5 is past the bag's size.
		Assert.NotNull(UnityEngine.Player.FindPath(Hero + "/Itembox2/ItemPanel/Lock"));
		ForgeHarness.Do("tap " + Hero + "/Itembox2/ItemPanel/Lock/BtnConfirm");
		Assert.Equal(BiLocalization.Get(100344), Label(Root + "/OkCanclePopupUI/LabelPanel/Text"));
		o.WriteLine(ForgeHarness.Do("tap " + Root + "/OkCanclePopupUI/BtnPanel/OK"));
		Assert.Equal(60, acc.MaxInven);                  // to the end of page 5
		Assert.Equal(0, acc.Cash);
		Assert.Equal(60, NetDataManager.Instance.userData.MaxInven);
		Assert.Equal(0, NetDataManager.Instance.userData.Cash);
		Assert.Equal(BiLocalization.Get(100345), Label(Root + "/OkPopupUI/LabelPanel/Text"));
		Assert.Null(UnityEngine.Player.FindPath(Hero + "/Itembox2/ItemPanel/Lock"));   // the page bought is open
	}

	const string Training = Root + "/LevelTraining";

	[Fact]
	public void HoldingAHeroSpendsExperiencePotionsAndOneUseRequestTellsTheServer()
	{
		GameServer.Account acc = Boot();
		GameServer.ItemRec potions = Grant(500001, 3);   // 100 experience each (the table's attak)
		GameServer.Hero guardian = acc.Heroes[0];
		ForgeHarness.OpenPopUp("HeroUI");
		// The general bag: the potion's popup offers Sell and Use; Use opens the training screen.
		ForgeHarness.Do("tap " + Hero + "/Asset/View/View2");
		PressItem(Hero + "/Itembox3", 1);
		ForgeHarness.Do("tap " + Root + "/ItemDetailUI/Btn_Kind/Button#1");
		Assert.Equal("LevelTraining", ForgeHarness.Top);

		// Holding a hero with no potion chosen: 0x188CE.
		ForgeHarness.Do("press " + Training + "/Item0/Item#0");
		Assert.Equal(BiLocalization.Get(0x188CE), Label(Root + "/OkPopupUI/LabelPanel/Text"));
		ForgeHarness.Do("release " + Training + "/Item0/Item#0");
		ForgeHarness.Do("tap " + Root + "/OkPopupUI/BtnPanel/OK");

		ForgeHarness.Do("press " + Training + "/Item2/Item#0");
		ForgeHarness.Do("release " + Training + "/Item2/Item#0");
		const int slot = 0;   // the heroes by level, ties in list order: the Guardian first
		o.WriteLine(ForgeHarness.Do("press " + Training + "/Item0/Item#" + slot));
		o.WriteLine(ForgeHarness.Do("wait 3"));
		o.WriteLine(ForgeHarness.Do("release " + Training + "/Item0/Item#" + slot));
		o.WriteLine(ForgeHarness.Do("screen"));
		// Three potions, 300 experience: level 1 -> 2 (100) -> 3 (200), as the server counts levels.
		Assert.DoesNotContain(acc.Items, r => r == potions);
		Assert.Equal(3, guardian.LV);
		Assert.Equal(3, NetDataManager.Instance.characterList.Single(c => c.CharacterIDX == guardian.Idx).LV);
	}

	const string Mix = Root + "/ItemMixUI";

	/// <summary>The list slot (1-based) whose name label starts with this text, as the player reads the screen.</summary>
	static int SlotNamed(string bag, string name)
	{
		UnityEngine.Transform t = UnityEngine.Player.FindPath(bag).transform;
		int n = 0;
		for (int i = 0; i < t.childCount; i++)
		{
			UnityEngine.Transform c = t.GetChild(i);
			if (c.name != "Item") continue;
			n++;
			UnityEngine.Transform l = c.FindChild("Lab_Top/Name");
			if (l != null && l.GetComponent<UILabel>().text.StartsWith(name)) return n;
		}
		Assert.True(false, "no slot named " + name + " in " + bag);
		return 0;
	}

	[Fact]
	public void MixTakesTheRecipesMaterialsAndRefusesWhenOneIsShort()
	{
		GameServer.Account acc = Boot(5);
		GameServer.ItemRec ore = Grant(400001, 5);
		ForgeHarness.OpenPopUp("ForgeUI");
		ForgeHarness.Do("tap " + Root + "/ForgeUI/Btn_Rhm-Kind/Rhm2");
		Assert.Equal("ItemMixUI", ForgeHarness.Top);

		// Ruby = 3 Iron Ore + 500 gold (MixItemData.csv, type 3: the third tab): 5 ore in the bag.
		ForgeHarness.Do("tap " + Mix + "/Asset/View/View3");
		PressItem(Mix + "/Itembox2", SlotNamed(Mix + "/Itembox2", "Ruby"));
		Assert.Equal("5/3", Label(Mix + "/Itembox1/Item0/Label1").Replace("[00ff00]", "").Replace("[-]", "").Replace("[ffffff]", ""));
		int gold = acc.Gold;
		o.WriteLine(ForgeHarness.Do("tap " + Mix + "/Itembox1/Btn_Str"));
		o.WriteLine(ForgeHarness.Do("wait 2"));
		Assert.Equal(2, ore.Count);
		Assert.Equal(gold - 500, acc.Gold);
		Assert.Contains(acc.Items, r => r.Code == 200001 && r.Inv == 3);

		// Rare Guardian Weapon = Ruby + 2 Iron Ore + 2000 gold (kinds the screen counts): crafted; then a second one with
		// none left is refused by the client (100326).
		ForgeHarness.Do("tap " + Root + "/OkPopupUI/BtnPanel/OK");
		ForgeHarness.Do("tap " + Mix + "/Asset/View/View1");
		PressItem(Mix + "/Itembox2", SlotNamed(Mix + "/Itembox2", "Rare G"));
		o.WriteLine(ForgeHarness.Do("tap " + Mix + "/Itembox1/Btn_Str"));
		o.WriteLine(ForgeHarness.Do("wait 2"));
		Assert.Contains(acc.Items, r => r.Code == 117201 && r.Inv == 1);
		Assert.DoesNotContain(acc.Items, r => r.Code == 200001 || r.Code == 400001);
		Assert.Equal(gold - 2500, acc.Gold);
		ForgeHarness.Do("tap " + Root + "/OkPopupUI/BtnPanel/OK");
		PressItem(Mix + "/Itembox2", SlotNamed(Mix + "/Itembox2", "Rare G"));
		ForgeHarness.Do("tap " + Mix + "/Itembox1/Btn_Str");
		Assert.Equal(BiLocalization.Get(100326), Label(Root + "/OkPopupUI/LabelPanel/Text"));
	}

	[Fact]
	public void AMissingMaterialsDetailFindsTheQuestThatGivesItAndOpensIt()
	{
		Boot(5);
		// The quest list ItemMixUI asks for when first opened (UIMgr keeps the screen: an earlier test may have opened it).
		Networker.Instance.mIOCPClient.send(new Net.PacketQuestListReq(), false);
		E_GAME_MODE mode = gamemanager.Instance.m_eGameMode;
		ForgeHarness.OpenPopUp("ForgeUI");
		ForgeHarness.Do("tap " + Root + "/ForgeUI/Btn_Rhm-Kind/Rhm2");
		PressItem(Mix + "/Itembox2", SlotNamed(Mix + "/Itembox2", "Rare G"));
		// Its second material (0/2 Iron Ore) is no open quest's reward: the detail keeps its heading, QuestStart starts nothing.
		o.WriteLine(ForgeHarness.Do("tap " + Mix + "/Itembox1/Item1"));
		Assert.Equal(BiLocalization.Get(100327), Label(Mix + "/ItemMatDetailUI/LabelPanel/QuestScript"));
		ForgeHarness.Do("tap " + Mix + "/ItemMatDetailUI/BtnPanel/QuestStart");
		Assert.Equal("ItemMixUI", ForgeHarness.Top);
		// Its first material (0/1 Ruby) is quest 1001's reward (QuestData.csv Reward2).
		o.WriteLine(ForgeHarness.Do("tap " + Mix + "/Itembox1/Item0"));
		Assert.Equal("Goblin Woods", Label(Mix + "/ItemMatDetailUI/LabelPanel/QuestScript"));
		o.WriteLine(ForgeHarness.Do("tap " + Mix + "/ItemMatDetailUI/BtnPanel/QuestStart"));
		Assert.Equal("NormalQuestUI", ForgeHarness.Top);
		Assert.Equal(1001, gamemanager.Instance.m_DirectQuestID);
		gamemanager.Instance.m_eGameMode = mode;   // StartQuest set DUNGEON for the quest to come; the next test is in town
		gamemanager.Instance.m_IsDirectQuestPopup = false;
	}

	const string Skills = Root + "/SkillInfoUI/Itembox3";

	[Fact]
	public void SkillsAreLearnedForTheTablesGoldAtTheShownLevelAndRefusedWithoutEither()
	{
		GameServer.Account acc = Boot(2);
		ForgeHarness.OpenPopUp("HeroUI");
		o.WriteLine(ForgeHarness.Do("tap " + Hero + "/Itembox1/Model_Status/Btn_Skillinfo"));
		// The server's first tree (10100 and its tiers 10101..10104); a new hero owns the base at level 1. Tier 1: its
		// CharacterSkill.csv price, 100 gold, from level 7 (ReqLV 6 + the tree's level 1).
		Assert.Equal("Holysword Lv1", Label(Skills + "/SkillBox/SkillList#0/Name0"));
		ForgeHarness.Do("tap " + Skills + "/My_Skill/SkillTreeIcon#1");
		Assert.StartsWith("Holysword1", Label(Skills + "/Label/Lab_Name"));
		Assert.Equal("7", Label(Skills + "/Label/Status/Status_Count/Count0"));
		Assert.Equal("100", Label(Skills + "/Label/Status/Status_Count/Count1"));
		int gold = acc.Gold;
		// At hero level 1 the server refuses and the game says so (100100).
		ForgeHarness.Do("tap " + Skills + "/Btn_Learn");
		o.WriteLine(ForgeHarness.Do("tap " + Root + "/OkCanclePopupUI/BtnPanel/OK"));
		Assert.Equal(BiLocalization.Get(100100), Label(Root + "/OkPopupUI/LabelPanel/Text"));
		ForgeHarness.Do("tap " + Root + "/OkPopupUI/BtnPanel/OK");
		Assert.Equal(10100, acc.Heroes[0].ActiveSkill[0]);
		acc.Heroes[0].LV = 7; NetDataManager.Instance.playCharacter.LV = 7;
		ForgeHarness.Do("tap " + Skills + "/Btn_Learn");
		o.WriteLine(ForgeHarness.Do("tap " + Root + "/OkCanclePopupUI/BtnPanel/OK"));
		Assert.Equal(10101, acc.Heroes[0].ActiveSkill[0]);
		Assert.Equal(gold - 100, acc.Gold);
		Assert.Equal(10101, NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][0]);

		// Its fourth tier (from level 22) at level 22 with 50 gold: the server refuses and the game says so (100087).
		acc.Gold = 50; acc.Heroes[0].LV = 22; NetDataManager.Instance.playCharacter.LV = 22;
		ForgeHarness.Do("tap " + Skills + "/My_Skill/SkillTreeIcon#4");
		Assert.StartsWith("Holysword4", Label(Skills + "/Label/Lab_Name"));
		ForgeHarness.Do("tap " + Skills + "/Btn_Learn");
		o.WriteLine(ForgeHarness.Do("tap " + Root + "/OkCanclePopupUI/BtnPanel/OK"));
		Assert.Equal(BiLocalization.Get(100087), Label(Root + "/OkPopupUI/LabelPanel/Text"));
		Assert.Equal(10101, acc.Heroes[0].ActiveSkill[0]);
		ForgeHarness.Do("tap " + Root + "/OkPopupUI/BtnPanel/OK");
		// The passive tab: one tree (19001 and its tiers 19002..19004), the new hero's 19001 owned.
		ForgeHarness.Do("tap " + Root + "/SkillInfoUI/View/View3");
		Assert.Equal("Guardian Vigor", Label(Root + "/SkillInfoUI/Itembox4/SkillBox/SkillList#0/SpeStatus"));
	}

	[Fact]
	public void AFullScreenClosesBothOfHeroUIsDetailPopups()
	{
		ForgeHarness.Boot();
		ForgeHarness.OpenPopUp("HeroUI");
		PressItem(Hero + "/Itembox2", 1);
		Assert.Equal(2, BiSingleton<UIMgr>.Instance.mOpenPopupPopupList.Count);
		BiSingleton<UIMgr>.Instance.Open("LoadingUI");
		Assert.Empty(BiSingleton<UIMgr>.Instance.mOpenPopupPopupList);
	}

	[Theory]
	[InlineData(0, 5500)]   // (20 + 5 x level 1) x 100, + the Fine weapon's table attack 30 (hundredths)
	[InlineData(3, 6400)]   // at +3: 30 x 1.3, as UIBehaviour.SetStatus shows it
	public void TheStatsSumTheWornItemsTableAttackAndDefenceAtTheirEnchantLevel(short lv, int atk)
	{
		GameServer.Account acc = Boot();
		GameServer.ItemRec fine = acc.Items.Single(r => r.Code == 117101);
		lock (GameServer.World.Sync) fine.LV = lv;
		ForgeHarness.OpenPopUp("HeroUI");
		Assert.Equal(4500, NetDataManager.Instance.GetCharacterState(acc.SelectedHero).Atk);   // the Novice weapon's 20
		PressItem(Hero + "/Itembox2", SlotOf(Hero + "/Itembox2", fine));
		ForgeHarness.Do("tap " + Root + "/ItemDetailUI#1/Btn_Kind/Button#0");
		Net.PacketCharacterStatusAns st = NetDataManager.Instance.GetCharacterState(acc.SelectedHero);
		Assert.Equal(atk, st.Atk);
		Assert.Equal(8300, st.Def);   // (10 + 3) x 100 + the seven Novice pieces' defence 10 each
		ForgeHarness.Do("tap " + Hero + "/Itembox1/Model_Status/Btn_Detailinfo");
		Assert.Equal(((int)gamemanager.Instance.localplayer.m_fWeaponDamage).ToString(), Label(Root + "/CharacterInfoUI/Status/StatusCount/Count4"));
	}

	[Fact]
	public void TheConsumablesMarketSellsTheExperiencePotionThatLevelTrainingSpends()
	{
		GameServer.Account acc = Boot();
		ForgeHarness.OpenPopUp("ShopUI");
		ForgeHarness.Do("tap " + Root + "/ShopUI/Btn_Rhm-Kind/Rhm4");
		int n = NetDataManager.Instance.jipsySaleList[3].items.FindIndex(g => g.ItemCode == 500001);
		Assert.True(n >= 0, "no Experience Potion on sale");
		ForgeHarness.Do("tap " + Root + "/ConsumableShopUI/Itembox1/Item#" + n);
		o.WriteLine(ForgeHarness.Do("tap " + Root + "/JipsySaleDetailUI/Btn_Kind/Btn_0"));
		Assert.Contains(acc.Items, r => r.Code == 500001 && r.Inv == 3);
		ForgeHarness.OpenPopUp("HeroUI");
		ForgeHarness.Do("tap " + Hero + "/Asset/View/View2");
		PressItem(Hero + "/Itembox3", 1);   // the general bag's only item
		ForgeHarness.Do("tap " + Root + "/ItemDetailUI/Btn_Kind/Button#1");
		Assert.Equal("LevelTraining", ForgeHarness.Top);
		Assert.Equal("Experi..", Label(Training + "/Item2/Item#0/Lab_Top/Name"));
	}

	static string Label(string path)
	{
		UnityEngine.GameObject go = UnityEngine.Player.FindPath(path);
		Assert.True(go != null, "no object at " + path);
		return go.GetComponent<UILabel>().text;
	}
}
