using System;
using System.Linq;
using Xunit;
using GameObject = UnityEngine.GameObject;
using Engine = UnityEngine.Player;

/// <summary>
/// Partners, through the game's own screens and the server stand-in (PartnerBench): the commands are
/// what the player types on the console; the partners a player would have from the shop are the account's
/// server state. One test per job: the deck (with gear, detail, skill-up and release), enchant, evolve, and the
/// partner book with its sync.
/// </summary>
[Collection("Engine")]
public class PartnerTests
{
	static void Do(string line) { PartnerBench.Do(line); }

	static string Text(string path)
	{
		GameObject go = Engine.FindPath(path);
		Assert.True(go != null, "nothing at " + path);
		return go.GetComponent<UILabel>().text;
	}

	static bool Shown(string path) { return Engine.FindPath(path) != null; }

	static GameServer.PartnerRec Rec(GameServer.Account a, int code, short ability = 1, short lv = 0)
	{
		GameServer.PartnerRec p = new GameServer.PartnerRec { Id = GameServer.World.NewId(), Code = code, AbilityLV = ability, LV = lv };
		a.Partners.Add(p);
		return p;
	}

	[Fact]
	public void DeckGearDetailSkillUpAndRelease()
	{
		// A new account (Krig in deck slot 1, 117101 in the bag) that has bought Rema, a second Krig and Parkon.
		PartnerBench.Boot(a => { a.Partners[0].AbilityLV = 5; Rec(a, 1133001); Rec(a, 1031001); Rec(a, 1151001); });
		PartnerBench.Town("Btn_Partner");
		Do("tap PartnerUI/Btn_Rhm-Kind/Rhm1");
		Assert.Equal("5. Krig", Text("PartnerEquipUI/Itembox1/Model0/Lab_Top/Name"));

		// Rema into slot 2: the list (best grade first) -> her detail -> its equip button.
		Do("tap PartnerEquipUI/Itembox1/Model1");
		Do("press PartnerEquipUI/Itembox2/Item#0"); Do("release PartnerEquipUI/Itembox2/Item#0");
		Assert.Equal("Rema", Text("PartnerDetailUI/ModelStatus/Lab_PartnerName"));
		Do("tap PartnerDetailUI/Btn_Kind/Button#0");
		Assert.Equal("1. Rema", Text("PartnerEquipUI/Itembox1/Model1/Lab_Top/Name"));
		Assert.Equal(2, PartnerBench.Acc.Partners[1].EqPos);

		// The second Krig into slot 3: the same partner is already in the deck (100216), nothing is sent.
		Do("tap PartnerEquipUI/Itembox1/Model2");
		Do("press PartnerEquipUI/Itembox2/Item#1"); Do("release PartnerEquipUI/Itembox2/Item#1");
		Do("tap PartnerDetailUI/Btn_Kind/Button#0");
		Assert.Equal(BiLocalization.Get(100216), Text("OkPopupUI/LabelPanel/Text"));
		Do("tap OkPopupUI/BtnPanel/OK");
		Assert.Equal(string.Empty, Text("PartnerEquipUI/Itembox1/Model2/Lab_Top/Name"));
		Assert.Equal(0, PartnerBench.Acc.Partners[2].EqPos);

		// Gear: Krig (slot 1) takes the bag's weapon 117101 (equip on the item's detail, then OK).
		Do("tap PartnerEquipUI/Itembox1/Model0");
		Do("tap PartnerEquipUI/Asset/View/View2");
		Do("press PartnerEquipUI/Itembox3/Item#0"); Do("release PartnerEquipUI/Itembox3/Item#0");
		Do("tap ItemDetailUI/Btn_Kind/Button#0");
		Do("tap OkCanclePopupUI/BtnPanel/OK");
		Assert.Equal("Fine Guardian Weapon", Text("PartnerEquipUI/Itembox1/Equip1/Lab_Top/Name"));
		Assert.Equal(PartnerBench.Acc.Partners[0].Id, PartnerBench.Acc.Items.First(r => r.Code == 117101).PartnerIdx);

		// Detail and skill-up: skill 1 of Krig, shown price 100 (PatnerSkill Price + (lv-1) x UpPrice).
		Do("tap PartnerEquipUI/Itembox1/ModelStatus/Btn_Detailinfo");
		Assert.Equal("100", Text("PartnerDetailUI/Btn_LevelUp/Lab_Count"));
		Do("tap PartnerDetailUI/Btn_LevelUp");
		Assert.Equal("LV 2", Text("PartnerDetailUI/Status/My_Skill/SkillTreeIcon#0/Lab_Lev"));
		Assert.Equal(9900, PartnerBench.Acc.Gold);
		Do("tap PartnerDetailUI/Btn_back");

		// The second corps: Parkon into its first slot (deck slot 5).
		Do("tap PartnerEquipUI/Asset/View/View1");
		Do("tap PartnerEquipUI/Itembox1/Corps/Corps2");
		Assert.Equal(string.Empty, Text("PartnerEquipUI/Itembox1/Model0/Lab_Top/Name"));
		Do("press PartnerEquipUI/Itembox2/Item#0"); Do("release PartnerEquipUI/Itembox2/Item#0");
		Do("tap PartnerDetailUI/Btn_Kind/Button#0");
		Assert.Equal("1. Park..", Text("PartnerEquipUI/Itembox1/Model0/Lab_Top/Name"));
		Assert.Equal(5, PartnerBench.Acc.Partners[3].EqPos);

		// Release the second Krig: its detail's second button (trade), then OK: the popup's 1000 gold (PartnerData's Price) back.
		Do("press PartnerEquipUI/Itembox2/Item#0"); Do("release PartnerEquipUI/Itembox2/Item#0");
		Do("tap PartnerDetailUI/Btn_Kind/Button#1");
		Assert.Equal("Sell Krig for 1000 gold?", Text("OkCanclePopupUI/LabelPanel/Text"));
		Do("tap OkCanclePopupUI/BtnPanel/OK");
		Assert.Single(PartnerBench.Acc.Partners, p => p.Code == 1031001);
		Assert.Equal("10900", Text("PartnerEquipUI/Asset/Gold/Label"));
	}

	[Fact]
	public void ExperienceLevelsAPartnerByTheLevelTableAndOpensItsSkillUp()
	{
		// A second Krig, out of the deck, at level 1 (UserLevel.csv: 100 EXP to level 2), and one Experience Potion (100 EXP).
		PartnerBench.Boot(a => { Rec(a, 1031001); GameServer.World.Grant(a, 500001, 1); });
		PartnerBench.Log.WriteLine("> (town) tap Btn_LevelTraning");
		BiSingleton<UIMgr>.Instance.OpenPopUp("LevelTraining", true);
		Do("wait 1");                                                       // its lists (partners, consumables)
		Do("press LevelTraining/Item2/Item#0"); Do("release LevelTraining/Item2/Item#0");
		Do("press LevelTraining/Item1/Item#0"); Do("wait 2"); Do("release LevelTraining/Item1/Item#0");
		Assert.Equal(2, PartnerBench.Acc.Partners[1].AbilityLV);
		Assert.Equal(0, PartnerBench.Acc.Partners[1].AbilityExp);
		Do("tap LevelTraining/Btn_Back");
		// His detail from the partner list the server sends: skill 1 (LV 1) is below his level, so it can be raised.
		PartnerBench.Town("Btn_Partner");
		Do("tap PartnerUI/Btn_Rhm-Kind/Rhm1");
		Do("press PartnerEquipUI/Itembox2/Item#0"); Do("release PartnerEquipUI/Itembox2/Item#0");
		Assert.Equal("Krig", Text("PartnerDetailUI/ModelStatus/Lab_PartnerName"));
		Assert.True(Shown("PartnerDetailUI/Btn_LevelUp"));
	}

	[Fact]
	public void EnchantCostsGoldByGradeAndLevel()
	{
		// Enchant (Rhm2) opens at clan level 4: below it the button is locked.
		PartnerBench.Boot(a => { Rec(a, 1133001); Rec(a, 1151001); });
		PartnerBench.Town("Btn_Partner");
		Assert.True(Shown("PartnerUI/Btn_Rhm-Kind/Rhm2/Lock"));
		Do("tap PartnerUI/Btn_Rhm-Kind/Rhm2");
		Assert.False(Shown("EnchentPartnerUI"));

		PartnerBench.Boot(a => { a.ClanLV = 4; Rec(a, 1133001); Rec(a, 1151001); });
		PartnerBench.Town("Btn_Partner");
		Do("tap PartnerUI/Btn_Rhm-Kind/Rhm2");
		Do("press EnchentPartnerUI/Itembox2/Item#0"); Do("release EnchentPartnerUI/Itembox2/Item#0");
		Do("tap PartnerDetailUI/Btn_Kind/Button#0");
		Assert.Equal("1. Rema", Text("EnchentPartnerUI/Itembox1/Card/Card1/Item1/Lab_Top/Name"));
		// Rema: grade 2, +0: (2^2 x 100 + 50 x 2 x 1 + 400) x 1.
		Assert.Equal("900", Text("EnchentPartnerUI/Itembox1/Btn_Str/Label_Number"));

		// Rema as her own material: refused (100378).
		Do("press EnchentPartnerUI/Itembox2/Item#0"); Do("release EnchentPartnerUI/Itembox2/Item#0");
		Assert.Equal(BiLocalization.Get(100378), Text("OkPopupUI/LabelPanel/Text"));
		Do("tap OkPopupUI/BtnPanel/OK");

		// Krig, in the deck, is listed too (grade 1: after them) and refused as material (100372).
		Assert.Equal("1. Kri..", Text("EnchentPartnerUI/Itembox2/Item#2/Lab_Top/Name"));
		Do("press EnchentPartnerUI/Itembox2/Item#2"); Do("release EnchentPartnerUI/Itembox2/Item#2");
		Assert.Equal(BiLocalization.Get(100372), Text("OkPopupUI/LabelPanel/Text"));
		Do("tap OkPopupUI/BtnPanel/OK");

		// Parkon (the same grade: 100%) as material, enchant, OK.
		Do("press EnchentPartnerUI/Itembox2/Item#1"); Do("release EnchentPartnerUI/Itembox2/Item#1");
		Assert.Equal(BiLocalization.Get(100843) + " 100%", Text("EnchentPartnerUI/Itembox1/Lab_Str/Suc2"));
		Do("tap EnchentPartnerUI/Itembox1/Btn_Str");
		Do("tap OkCanclePopupUI/BtnPanel/OK");
		Do("wait 2");
		Assert.Equal(BiLocalization.Get(100302), Text("OkPopupUI/LabelPanel/Text"));
		Do("tap OkPopupUI/BtnPanel/OK");
		Assert.Equal("+1", Text("EnchentPartnerUI/Itembox1/Card/Card1/Item1/Lab_Top/Level"));
		Assert.Equal("9100", Text("EnchentPartnerUI/Asset/Gold/Label"));
		// +1: (400 + 50 x 2 x 2 + 400) x 2.
		Assert.Equal("2000", Text("EnchentPartnerUI/Itembox1/Btn_Str/Label_Number"));
		Assert.DoesNotContain(PartnerBench.Acc.Partners, p => p.Code == 1151001);

		// Over-enchant: Eorr (grade 3) at its maximum +5 with Francis (grade 3): the cost x grade,
		// (3^2 x 100 + 50 x 3 x 6 + 400) x 6 x 3; the screen makes no gold check here; the server refuses 9100 (the game's gold-lack message).
		PartnerBench.Boot(a => { a.ClanLV = 4; Rec(a, 1143001, 1, 5); Rec(a, 1183001); });
		PartnerBench.Town("Btn_Partner");
		Do("tap PartnerUI/Btn_Rhm-Kind/Rhm2");
		Do("press EnchentPartnerUI/Itembox2/Item#0"); Do("release EnchentPartnerUI/Itembox2/Item#0");
		Do("tap PartnerDetailUI/Btn_Kind/Button#0");
		Do("press EnchentPartnerUI/Itembox2/Item#1"); Do("release EnchentPartnerUI/Itembox2/Item#1");
		Assert.Equal("39600", Text("EnchentPartnerUI/Itembox1/Btn_Str/Label_Number"));
		Assert.Equal(BiLocalization.Get(100373), Text("EnchentPartnerUI/Itembox1/Btn_Str/Str"));
		Do("tap EnchentPartnerUI/Itembox1/Btn_Str");
		Do("tap OkCanclePopupUI/BtnPanel/OK");
		Assert.Equal(BiLocalization.Get(100087), Text("OkPopupUI/LabelPanel/Text"));   // IS_CE_GOLD_LACK
		Assert.Equal(5, PartnerBench.Acc.Partners[1].LV);
		Do("tap OkPopupUI/BtnPanel/OK");
		lock (GameServer.World.Sync) PartnerBench.Acc.Gold = 500000;
		Do("tap EnchentPartnerUI/Itembox1/Btn_Str");
		Do("tap OkCanclePopupUI/BtnPanel/OK");
		Do("wait 2");
		Assert.Equal(BiLocalization.Get(100302), Text("OkPopupUI/LabelPanel/Text"));
		Assert.Equal(6, PartnerBench.Acc.Partners[1].LV);
		Assert.Equal(500000 - 39600, PartnerBench.Acc.Gold);
	}

	[Fact]
	public void GachaPartnersFeedTheEnchantAndEvolveRefusesAFreshCard()
	{
		// A new account at clan level 7 (enchant and evolve open): its 100 cubic buy two draws of the shop's partner box.
		PartnerBench.Boot(a => a.ClanLV = 7);
		PartnerBench.Town("Btn_Shop");
		Do("tap ShopUI/Btn_Rhm-Kind/Rhm2");
		Do("tap GachaClipingPanel/ListPanel/GaCha_MoveParant(Clone)#1/OBJPanel");
		Assert.Equal("Cubic: premium Equipment box", Text("GachaUI/Discrip"));   // one partner for 30 cubic
		Do("tap GachaUI/Btn_Select"); Do("tap OkCanclePopupUI/BtnPanel/OK");
		Do("tap GachaUI/Asset/Gacha"); Do("wait 2");
		Do("tap PartnerGachaResultUI/BtnPanel/ActionButton"); Do("wait 2");
		Assert.Equal(3, PartnerBench.Acc.Partners.Count);
		Do("tap PartnerGachaResultUI/BtnPanel/Close"); Do("tap GachaUI/Asset/Btn_Back"); Do("tap ShopUI/Asset/Btn_Back");

		// Enchant: the first listed partner is the card, the second the material, for the cost shown.
		PartnerBench.Town("Btn_Partner");
		Do("tap PartnerUI/Btn_Rhm-Kind/Rhm2");
		Do("press EnchentPartnerUI/Itembox2/Item#0"); Do("release EnchentPartnerUI/Itembox2/Item#0");
		Do("tap PartnerDetailUI/Btn_Kind/Button#0");
		Do("press EnchentPartnerUI/Itembox2/Item#1"); Do("release EnchentPartnerUI/Itembox2/Item#1");
		int cost = int.Parse(Text("EnchentPartnerUI/Itembox1/Btn_Str/Label_Number"));
		Do("tap EnchentPartnerUI/Itembox1/Btn_Str"); Do("tap OkCanclePopupUI/BtnPanel/OK"); Do("wait 2");
		Assert.Equal(2, PartnerBench.Acc.Partners.Count);
		Assert.Equal(10000 - cost, PartnerBench.Acc.Gold);
		Assert.Matches("^Enchant succeeded!$|^Enchant failed", Text("OkPopupUI/LabelPanel/Text"));   // success, or failure with the rate gained
		Do("tap OkPopupUI/BtnPanel/OK"); Do("tap EnchentPartnerUI/Asset/Btn_Back");

		// Evolve: a card below partner level 15 and its full enchant is refused (100381).
		Do("tap PartnerUI/Btn_Rhm-Kind/Rhm3");
		Do("press EvolutionPartnerUI/Itembox2/Item#0"); Do("release EvolutionPartnerUI/Itembox2/Item#0");
		Do("tap PartnerDetailUI/Btn_Kind/Button#0");
		Assert.Equal(BiLocalization.Get(100381), Text("OkPopupUI/LabelPanel/Text"));
	}

	[Fact]
	public void EvolveCosts2500TimesTheGrade()
	{
		// Eorr and a Francis at level 15, enchanted past their grade's maximum (to 25); a Francis at level 3.
		PartnerBench.Boot(a => { a.ClanLV = 7; Rec(a, 1143001, 15, 25); Rec(a, 1183001, 15, 25); Rec(a, 1183001, 3, 0); });
		PartnerBench.Town("Btn_Partner");
		Do("tap PartnerUI/Btn_Rhm-Kind/Rhm3");
		Do("press EvolutionPartnerUI/Itembox2/Item#0"); Do("release EvolutionPartnerUI/Itembox2/Item#0");
		Do("tap PartnerDetailUI/Btn_Kind/Button#0");
		Assert.Equal("15. Eorr", Text("EvolutionPartnerUI/Itembox1/Card/Card1/Item1/Lab_Top/Name"));
		Assert.Equal("7500", Text("EvolutionPartnerUI/Itembox1/Btn_Str/Label_Number"));

		// The level-3 Francis as material: refused (100380).
		Do("press EvolutionPartnerUI/Itembox2/Item#2"); Do("release EvolutionPartnerUI/Itembox2/Item#2");
		Assert.Equal(BiLocalization.Get(100380), Text("OkPopupUI/LabelPanel/Text"));
		Do("tap OkPopupUI/BtnPanel/OK");

		Do("press EvolutionPartnerUI/Itembox2/Item#1"); Do("release EvolutionPartnerUI/Itembox2/Item#1");
		Do("tap EvolutionPartnerUI/Itembox1/Btn_Str");
		Do("tap OkCanclePopupUI/BtnPanel/OK");
		Do("wait 2");
		// Eorr became PartnerEvol's next code, Harkins, back at level 1.
		Assert.Equal("1. Hark..", Text("EvolutionPartnerUI/Itembox1/Card/Card3/Item1/Lab_Top/Name"));
		Assert.Equal("2500", Text("EvolutionPartnerUI/Asset/Gold/Label"));
		Assert.Contains(PartnerBench.Acc.Partners, p => p.Code == 1062001 && p.AbilityLV == 1);
		Assert.True(BiSingleton<CollectionManager>.Instance.IsCollected(1062001));

		// Over-evolution, two of the same partner (Rema, grade 2): ItemOverRankUpReq, the level kept.
		PartnerBench.Boot(a => { a.ClanLV = 7; Rec(a, 1133001, 16, 20); Rec(a, 1133001, 15, 20); });
		PartnerBench.Town("Btn_Partner");
		Do("tap PartnerUI/Btn_Rhm-Kind/Rhm3");
		Do("press EvolutionPartnerUI/Itembox2/Item#0"); Do("release EvolutionPartnerUI/Itembox2/Item#0");
		Do("tap PartnerDetailUI/Btn_Kind/Button#0");
		Do("press EvolutionPartnerUI/Itembox2/Item#1"); Do("release EvolutionPartnerUI/Itembox2/Item#1");
		Assert.Equal("5000", Text("EvolutionPartnerUI/Itembox1/Btn_Str/Label_Number"));
		Assert.Equal(BiLocalization.Get(201383), Text("EvolutionPartnerUI/Itembox1/Btn_Str/Str"));
		Do("tap EvolutionPartnerUI/Itembox1/Btn_Str");
		Assert.Equal("Evolve Rema into Harkins?", Text("OkCanclePopupUI/LabelPanel/Text"));
		Do("tap OkCanclePopupUI/BtnPanel/OK");
		Do("wait 2");
		Assert.Equal("16. Hark..", Text("EvolutionPartnerUI/Itembox1/Card/Card3/Item1/Lab_Top/Name"));
		Assert.Contains(PartnerBench.Acc.Partners, p => p.Code == 1062001 && p.AbilityLV == 16);
		Assert.Equal(5000, PartnerBench.Acc.Gold);
	}

	[Fact]
	public void TheBookComesFromTheServerAtLoginAndGoesBackAtQuit()
	{
		// A new account's book on the server holds its partner Krig (the first PartnerData row); this device has none.
		PartnerBench.Boot();
		// LoginUI, on the partner list at login, asks for the book when the device has none.
		Assert.False(BiSingleton<CollectionManager>.Instance.IsLocalPetCollection());
		Networker.Instance.mIOCPClient.send(new Net.PacketCollectGetReq());
		PartnerBench.Pump();

		PartnerBench.Town("Btn_Illust");
		Assert.Equal("Krig", Text("PartnerCollectionUI/Itembox2/Item#0/Lab_Top/Name"));
		Assert.True(Shown("PartnerCollectionUI/Itembox2/Item#0/IsCollected"));
		Assert.False(Shown("PartnerCollectionUI/Itembox2/Item#1/IsCollected"));
		// Grade A (the fourth tab), then the detail of the first.
		Do("tap PartnerCollectionUI/Asset/View/View#3");
		Assert.Equal("Harkins", Text("PartnerCollectionUI/Itembox1/ModelStatus/Label"));
		Do("tap PartnerCollectionUI/Itembox1/ModelStatus/Btn_Detailinfo");
		Assert.Equal("Harkins", Text("CollectionPartnerDetailUI/ModelStatus/Lab_PartnerName"));

		// A partner from the mail goes into the book (MailUI does this); quitting sends the book.
		BiSingleton<CollectionManager>.Instance.NewPetCollection(9000001);
		Networker.Instance.gameObject.SendMessage("OnApplicationQuit");
		for (int i = 0; i < 100 && PartnerBench.Acc.Collect[6] == 0; i++) System.Threading.Thread.Sleep(20);
		Assert.Equal(new byte[] { 1, 0, 0, 0, 0, 0, 1 }, PartnerBench.Acc.Collect.Take(7).ToArray());
	}

	/// <summary>Krig in quest 1001's fight (the fight bench), from the deck's first slot.</summary>
	static Pet KrigInAFight()
	{
		Dungeon.Enter(1, 1001, 1031001);
		return UnityEngine.Object.FindObjectsOfType<Pet>().First(p => p.m_Data.ID == 1031001);
	}

	[Fact]
	public void APlainHitOnAPartnerWithNoStunOrDownThresholdNeitherStunsNorFellsIt()
	{
		// A partner whose table gives StunP and DownP 0 (Player.OnDamage takes 0 as unset): a goblin's plain blow only hurts.
		Pet krig = KrigInAFight();
		krig.m_stunP = krig.m_DownP = 0;
		float hp = krig.m_hp;
		// Blows until one lands (at least 2 in 100 are dodged).
		for (int i = 0; i < 20 && krig.m_hp == hp; i++)
			krig.OnDamage(1f, false, 0, 0, UnityEngine.Vector3.zero, Dungeon.Monsters(1).First().gameObject);
		Assert.True(krig.m_hp < hp);
		Assert.NotEqual(Actor.Action.Stun, krig.m_action);
		Assert.NotEqual(Actor.Action.knockDown, krig.m_action);
	}

	[Fact]
	public void ThePartnerStatusPercentBonusesRaiseItsAttackAndDefence()
	{
		// PartnerInfoAns in hundredths (PerAtk/PerDef in 1/10000): attack 100 and defence 50, then each doubled by 100%.
		Pet krig = KrigInAFight();
		Net.PacketPartnerInfoAns s = krig.m_stateData;
		s.Atk = 10000; s.Def = 5000; s.HP = 100000; s.PerAtk = s.PerDef = 0;
		krig.CalcAbility();
		float atk = krig.m_fWeaponDamage, def = krig.m_fDefence;
		s.PerAtk = s.PerDef = 10000;
		krig.CalcAbility();
		Assert.True(krig.m_fWeaponDamage > atk, "attack " + atk + " -> " + krig.m_fWeaponDamage);
		Assert.Equal(def + 50f, krig.m_fDefence);
	}
}
