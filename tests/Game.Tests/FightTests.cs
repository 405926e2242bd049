using System.Linq;
using UnityEngine;
using Xunit;
using Engine = UnityEngine.Player;

/// <summary>
/// A stage fought through the game's own classes (Dungeon brings quest 1001 or 1002 up as an accepted quest does):
/// the heroes' basic attacks, the monsters' EnemyAi graph, a zone's gate, the dungeon's success and fail ends.
/// </summary>
[Collection("Engine")]
public class FightTests
{
	/// <summary>Walks the hero into zone 1 (its start trigger spawns the goblins) and waits until they are out.</summary>
	static System.Collections.Generic.List<Enemy> EnterZone1()
	{
		Dungeon.Walk(1.2f);
		Assert.Equal(1, BiSingleton<ZoneMng>.Instance.CurZoneID);
		Assert.True(Dungeon.RunUntil(() => Dungeon.Monsters(1).All(e => e.m_IsStart), 5f), "zone 1's monsters spawn");
		return Dungeon.Monsters(1);
	}

	[Theory]
	[InlineData(1)]  // Guardian: sword, targets in reach when the onAttack event comes
	[InlineData(2)]  // Mage: the bolt (ShotObject) hits through its trigger
	[InlineData(3)]  // Berserker: axe, as the Guardian
	[InlineData(4)]  // Hunter: the arrow (HunterShotOBJ) hits through its trigger
	public void EachHerosBasicAttackDamagesAMonster(int job)
	{
		global::Player hero = Dungeon.Enter(job, 1001);
		Assert.Equal((gamemanager.Job_Type)job, hero.player);
		Enemy goblin = EnterZone1().First();
		// Face the goblin from a step away, then hold the attack button as a user does.
		Vector3 at = goblin.transform.position;
		hero.transform.position = at + new Vector3(0f, 0f, -1.5f);
		hero.transform.LookAt(new Vector3(at.x, hero.transform.position.y, at.z));
		float before = goblin.m_hp;
		Dungeon.Do("press " + Dungeon.Attack);
		bool hit = Dungeon.RunUntil(() => goblin.m_hp < before, 3f);
		Dungeon.Do("release " + Dungeon.Attack);
		Assert.True(hit, "the basic attack takes HP off the goblin (" + before + " -> " + goblin.m_hp + ")");
	}

	[Fact]
	public void TheBerserkersBlowPushesTheGoblinHeHits()
	{
		// His first swing's blow chance at 1 (the push table gives attack03 0.3): the goblin he hits is pushed back its
		// distance (0.3) along a path from where it stands.
		global::Player hero = Dungeon.Enter(3, 1001);
		CharacterPushType push = gamemanager.Instance.getpushdata(gamemanager.Job_Type.IS_JOB_BERSERKER, "attack01");
		float chance = push.BlowChance;
		push.BlowChance = 1f;
		try
		{
			Enemy goblin = EnterZone1().First();
			goblin.m_hp = goblin.m_fullhp = 100000f;
			Vector3 at = goblin.transform.position;
			hero.transform.position = at + new Vector3(0f, 0f, -1.5f);
			hero.transform.LookAt(new Vector3(at.x, hero.transform.position.y, at.z));
			Vector3 before = at;
			Dungeon.Do("press " + Dungeon.Attack);
			bool hit = Dungeon.RunUntil(() => { if (goblin.m_hp < goblin.m_fullhp) return true; before = goblin.transform.position; return false; }, 3f);
			Dungeon.Do("release " + Dungeon.Attack);
			Assert.True(hit, "the axe hits the goblin");
			Assert.InRange(Vector3.Distance(before, goblin.transform.position), 0.25f, 0.5f);
		}
		finally
		{
			push.BlowChance = chance;
		}
	}

	[Fact]
	public void TheMagesBoltCarriesHerWeaponDamageBuff()
	{
		// A weapon damage buff of 100% (m_fAddBuffWeaponDamageRate, as a WeaponDamageSec buff raises it), no criticals, a
		// goblin of her level without defence: her bolt takes twice her weapon damage, less OnDamage's 0-20%.
		global::Player hero = Dungeon.Enter(2, 1001);
		Enemy goblin = EnterZone1().First();
		hero.m_CriticalChance = -1000f;
		hero.m_fAddBuffWeaponDamageRate = 100f;
		goblin.m_fDefence = 0f;
		goblin.m_Level = hero.m_Level;
		goblin.m_hp = goblin.m_fullhp = 100000f;
		Vector3 at = goblin.transform.position;
		hero.transform.position = at + new Vector3(0f, 0f, -1.5f);
		hero.transform.LookAt(new Vector3(at.x, hero.transform.position.y, at.z));
		Dungeon.Do("press " + Dungeon.Attack);
		bool hit = Dungeon.RunUntil(() => goblin.m_hp < goblin.m_fullhp, 3f);
		Dungeon.Do("release " + Dungeon.Attack);
		Assert.True(hit, "the bolt hits the goblin");
		Assert.InRange(goblin.m_fullhp - goblin.m_hp, 1.5f * hero.m_fWeaponDamage, 2f * hero.m_fWeaponDamage + 1f);
	}

	[Fact]
	public void ClearingDebuffsKeepsTheBuffsAndGivesBackTheSpeed()
	{
		// A slow (move speed -50%) and a defence buff on the hero; a debuff cleanse (ClearDeBuf, as Angelica's second
		// skill casts on her side) takes the slow away, gives him his speed back and leaves the buff.
		global::Player hero = Dungeon.Enter(1, 1001);
		float speed = hero.m_speed;
		hero.SetBuffStatus(new BUFF_STATUS { eType = E_BUFF_TYPE.MoveSpeed, nSkillID = 1, fSkillVal = -50f, fLifeTime = 30f, fBaseLifeTime = 30f });
		hero.SetBuffStatus(new BUFF_STATUS { eType = E_BUFF_TYPE.Defence, nSkillID = 2, fSkillVal = 10f, fLifeTime = 30f, fBaseLifeTime = 30f });
		Assert.True(hero.m_speed < speed, "the slow takes hold");
		hero.ClearDeBuf();
		Assert.False(hero.IsBuff(E_BUFF_TYPE.MoveSpeed));
		Assert.True(hero.IsBuff(E_BUFF_TYPE.Defence), "the defence buff stays");
		Assert.Equal(speed, hero.m_speed, 3);
	}

	[Theory]
	[InlineData(E_BUFF_TYPE.WeapnDamagePercentPerSec)]  // a damage-over-time debuff
	[InlineData(E_BUFF_TYPE.RecoveryHpPerSecond)]       // a heal-over-time buff
	public void APerSecondBuffWhoseCasterIsGoneTicksNothingAndTheBuffUpdateGoesOn(E_BUFF_TYPE type)
	{
		// Its caster destroyed (a destroyed object reads as null) while the buff still ticks on the hero: the tick
		// leaves his HP as it is and the buff update runs on.
		global::Player hero = Dungeon.Enter(1, 1001);
		hero.m_hp = hero.m_fullhp * 0.5f;
		hero.SetBuffStatus(new BUFF_STATUS { eType = type, nSkillID = 1, goAttacker = null, fSkillVal = 10f, fSkillValExt = 100f,
			fGapTime = 1f, fGapTimeCheck = 1f, fLifeTime = 5f, fBaseLifeTime = 5f });
		hero.UpdateBuffStatus();
		Assert.Equal(hero.m_fullhp * 0.5f, hero.m_hp);
	}

	[Fact]
	public void ADamageOverTimeDebuffWhoseCasterIsGoneTicksNothingOnAGoblin()
	{
		Dungeon.Enter(1, 1001);
		Enemy goblin = EnterZone1().First();
		float hp = goblin.m_hp;
		goblin.SetBuffStatus(new BUFF_STATUS { eType = E_BUFF_TYPE.WeapnDamagePercentPerSec, nSkillID = 1, goAttacker = null, fSkillVal = 10f,
			fSkillValExt = 100f, fGapTime = 1f, fGapTimeCheck = 1f, fLifeTime = 5f, fBaseLifeTime = 5f });
		goblin.UpdateBuffStatus();
		Assert.Equal(hp, goblin.m_hp);
	}

	[Fact]
	public void EnemyGraphGoesToKnockBackAndBackThenDies()
	{
		Dungeon.Enter(1, 1001);
		Enemy goblin = EnterZone1().First();
		PlayMakerFSM ai = goblin.m_ai;
		Assert.True(Dungeon.RunUntil(() => ai.ActiveStateName != "Wait" && ai.ActiveStateName != "Come", 3f));

		ai.SendEvent("KNOCKBACK");
		Assert.Equal("KnockBack", ai.ActiveStateName);
		// EnemyKnockBackState ends with KNOCKBACK_END, back to Idle (and on from there).
		Assert.True(Dungeon.RunUntil(() => ai.ActiveStateName != "KnockBack", 3f), "knock-back ends");

		goblin.m_hp = 0f;
		ai.SendEvent("DIE");
		Assert.Equal("Die", ai.ActiveStateName);
		// EnemyDieState takes the body out of the zone and marks it dead.
		Assert.True(Dungeon.RunUntil(() => goblin.IsActorState(E_ACTOR_STATE.Death), 5f), "the goblin is dead");
		Assert.DoesNotContain(goblin, Dungeon.Monsters(1));
	}

	[Fact]
	public void ClearingAZoneOpensItsGate()
	{
		global::Player hero = Dungeon.Enter(1, 1001);
		var goblins = EnterZone1();
		GameObject gate = BiSingleton<ZoneMng>.Instance.GetObjectList(1, eObjectType.ZoneBlock).Single();
		Assert.True(gate.activeSelf, "the gate closes behind the hero when the zone starts");

		// Each goblin takes blows it cannot survive (Enemy.OnDamage, as a hit does) until it is down (a blow may miss).
		for (int i = 0; i < 20 && goblins.Any(g => g.m_hp > 0f); i++)
		{
			foreach (Enemy goblin in goblins.Where(g => g.m_hp > 0f))
				goblin.OnDamage(goblin.m_fullhp * 10f, false, 0f, 0f, Vector3.forward, hero.gameObject);
			Engine.Step(1);
		}
		Assert.True(Dungeon.RunUntil(() => Dungeon.Monsters(1).Count == 0, 6f), "the dead leave the zone");
		Assert.True(Dungeon.RunUntil(() => !gate.activeSelf, 1f), "the zone's clear condition opens the gate");
		Assert.Equal(E_GAME_STATE.Ing, DungeonManager.m_eGameState);
	}

	[Fact]
	public void AutoPlayClearsTheDungeonToTheSuccessPopup()
	{
		// With Krig in the deck, as a new account has him: the zone starts once the hero and the partner following
		// him are both in its trigger (ExpandTriggerEvent), so auto-play's ways lead past each trigger.
		Dungeon.Enter(1, 1001, 1031001);
		Dungeon.Do("tap " + Dungeon.Auto);
		Assert.True(Dungeon.RunUntil(() => DungeonManager.m_eGameState == E_GAME_STATE.Success_Result, 150f),
			"auto-play clears both zones (state " + DungeonManager.m_eGameState + ")");
		Assert.True(Dungeon.RunUntil(() => BiSingleton<UIMgr>.Instance.IsOpen("QuestSuccessPopupUI"), 2f), "the clear popup opens");
	}

	[Fact]
	public void PotionHealsThirtyPercentWithTheBonusThenCoolsDownTenSeconds()
	{
		// Two potions (code 300001, bag 3) as the item list leaves them; DungeonUI counts them when it opens.
		NetDataManager.Instance.item[3] = new InventoryItemList { items = { new Net.InventoryItem { id = 7, code = 300001, Count = 2 } } };
		global::Player hero = Dungeon.Enter(1, 1001);
		hero.m_hp = hero.m_fullhp * 0.5f;
		hero.m_PosionP = 0.5f;
		Dungeon.Do("tap " + Dungeon.UI + "Bot_Right/Ani_3/Btn_Hp");
		// The server's answer to the InventoryItemRemoveReq the tap sent (the bench's socket answers nothing).
		Networker.Instance.onResivePacket(Net.PacketInventoryItemRemoveAns.getid());
		Assert.InRange(hero.m_hp / hero.m_fullhp, 0.94f, 0.96f);   // 50% + 30% x (1 + 0.5)
		Assert.Equal("1", Engine.FindPath(Dungeon.UI + "Bot_Right/Ani_3/Btn_Hp/Label").GetComponent<UILabel>().text);
		UISprite cool = Engine.FindPath(Dungeon.UI + "Bot_Right/Ani_3/Btn_Hp/CoolTimeIconImage").GetComponent<UISprite>();
		// Ten seconds of game time (a dungeon runs at gamemanager's game speed).
		Engine.RunFor(5f / Time.timeScale);
		Assert.InRange(cool.fillAmount, 0.45f, 0.55f);
		Engine.RunFor(5.5f / Time.timeScale);
		Assert.Equal(0f, cool.fillAmount);
	}

	[Fact]
	public void ASkillThatCutsAllCooldownsCutsTheHerosSkillCooldown()
	{
		// Holy shield used (its cooldown starts), then a skill whose effect cuts all cooldowns by 5 s reaches the hero
		// (CheckRecoverySkill, as an ally's skill passes its effects on): his skill's cooldown is 5 s shorter.
		global::Player hero = Dungeon.Enter(1, 1001, 0, 10201, true);
		gamemanager.Instance.CoolTimeStart("holyshield1");
		CoolTime cool = gamemanager.Instance.mCoolTime["holyshield1"];
		float before = cool.currentCoolTime;
		hero.CheckRecoverySkill(new[] { E_SKILL_EFFECT_TYPE.DecAllCoolTimeAtCompleteCondition, E_SKILL_EFFECT_TYPE.NONE, E_SKILL_EFFECT_TYPE.NONE },
			new float[3], new[] { 5f, 0f, 0f });
		Assert.Equal(before - 5f, cool.currentCoolTime, 3);
	}

	[Fact]
	public void HealAndMissNumbersOnAnActorWithoutAHudPointLeaveNothingBehind()
	{
		// A view without a HUD child leaves HudTextPivot null: the heal lands, and no number is left under the HUD root;
		// nor is a "Miss" when he dodges a goblin's blows (95%, the most checkDodge gives).
		global::Player hero = Dungeon.Enter(1, 1001);
		hero.HudTextPivot = null;
		hero.m_hp = hero.m_fullhp * 0.5f;
		Transform root = BiSingleton<UIMgr>.Instance.nameRoot;
		int numbers = root.childCount;
		hero.CheckRecoverySkill(new[] { E_SKILL_EFFECT_TYPE.RecoveryHp, E_SKILL_EFFECT_TYPE.NONE, E_SKILL_EFFECT_TYPE.NONE },
			new float[3], new[] { 10f, 0f, 0f });
		Assert.Equal(hero.m_fullhp * 0.6f, hero.m_hp, 1);
		Assert.Equal(numbers, root.childCount);
		Enemy goblin = EnterZone1().First();
		hero.m_fdodgeRate = 1000f;
		Transform misses = BiSingleton<UIMgr>.Instance.currentCamera.transform;
		numbers = misses.childCount;
		for (int i = 0; i < 10; i++)
			hero.OnDamage(1f, false, 0f, 0f, Vector3.forward, goblin.gameObject);
		Assert.Equal(numbers, misses.childCount);
	}

	[Fact]
	public void TheHeroDyingFailsTheDungeon()
	{
		global::Player hero = Dungeon.Enter(1, 1001);
		hero.m_hp = 1f;
		System.Collections.Generic.List<Enemy> goblins = EnterZone1();
		Assert.True(Dungeon.RunUntil(() => DungeonManager.m_eGameState == E_GAME_STATE.Die, 20f), "the goblins kill the hero");
		Assert.True(Dungeon.RunUntil(() => BiSingleton<UIMgr>.Instance.IsOpen("QuestFailedPopupUI"), 4f), "the fail popup opens");
		// The goblins stand over the fallen party (the popup's pose), so the paid revive (the server's
		// AccountRevivalAns) brings the hero back at full HP among them, and their graph leaves its pause.
		Assert.All(goblins, g => Assert.True(g.gameObject.activeInHierarchy && g.m_hp > 0, "a goblin is still up"));
		Networker.Instance.onResivePacket(Net.PacketAccountRevivalAns.getid());
		global::Player back = gamemanager.Instance.localplayer;
		Assert.Equal(back.m_fullhp, back.m_hp);
		Assert.Equal(E_GAME_STATE.Ing, DungeonManager.m_eGameState);
		Assert.True(Dungeon.RunUntil(() => goblins.All(g => g.m_ai.ActiveStateName != "Pause"), 2f), "the goblins fight on");
	}

	[Theory]
	[InlineData("Pet/P_Krig")]   // a partner: the under-dungeon's foes, the arena's other side's partners
	[InlineData("Pc/Mage")]      // a hero: the arena's other side (loadingscene.LoadBattle: Pc/<Job>)
	public void HolyShieldHitLandsOnAHeroOrAPartner(string view)
	{
		// The Guardian with holy shield 1 alone (10201): its hit lands where the target's DameageBody is (Guardian.onShiledAttack).
		global::Player hero = Dungeon.Enter(1, 1001, 0, 10201, true);
		hero.m_hp = hero.m_fullhp = 1e6f;
		// The other side, as the arena loads it (LoadingMgr: a copy of Data/<view>; ZoneMng's list; BattleMode's SetTeam(Red)), a step before him.
		GameObject go = (GameObject)Object.Instantiate(Resources.Load("Data/" + view));
		go.transform.position = hero.transform.position + hero.transform.forward * 1.5f;
		BiSingleton<ZoneMng>.Instance.AddPlayer(go);
		Actor foe = go.GetComponent<Actor>();
		foe.SetTeam(E_TEAM.Red);
		foe.m_hp = foe.m_fullhp = 1e6f;
		Engine.Step(2);
		// The first skill button (DungeonUI renames Skill0-3 "Skill"), held as the attack button is.
		Dungeon.Do("press " + Dungeon.UI + "Bot_Right/Ani_3/Skill#0");
		Assert.True(Dungeon.RunUntil(() => foe.m_hp < 1e6f, 3f), "the shield hit takes HP off the " + view);
		Dungeon.Do("release " + Dungeon.UI + "Bot_Right/Ani_3/Skill#0");
	}

	[Fact]
	public void HolyShieldHitsTheFoeItTurnedTo()
	{
		// Three foes in reach; beginSkill (lookenemy) turns him to the one nearest their middle and keeps only that one.
		global::Player hero = Dungeon.Enter(1, 1001, 0, 10201, true);
		hero.m_hp = hero.m_fullhp = 1e6f;
		Vector3 p = hero.transform.position, f = hero.transform.forward, r = hero.transform.right;
		Vector3[] at = { p + f * 1.2f - r * 1.2f, p + f * 1.5f, p + f * 1.2f + r * 1.2f };
		Actor[] foes = new Actor[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject go = (GameObject)Object.Instantiate(Resources.Load("Data/Pc/Mage"));
			go.transform.position = at[i];
			BiSingleton<ZoneMng>.Instance.AddPlayer(go);
			foes[i] = go.GetComponent<Actor>();
			foes[i].SetTeam(E_TEAM.Red);
			foes[i].m_hp = foes[i].m_fullhp = 1e6f;
		}
		Engine.Step(2);
		Dungeon.Do("press " + Dungeon.UI + "Bot_Right/Ani_3/Skill#0");
		bool hit = Dungeon.RunUntil(() => foes[1].m_hp < 1e6f, 3f);
		Dungeon.Do("release " + Dungeon.UI + "Bot_Right/Ani_3/Skill#0");
		Assert.True(hit, "the shield hit lands on the foe he faces (" + foes[0].m_hp + ", " + foes[1].m_hp + ", " + foes[2].m_hp + ")");
		Assert.Equal(1e6f, foes[0].m_hp);
		Assert.Equal(1e6f, foes[2].m_hp);
	}

	[Fact]
	public void TheServersHeroStaysOnHisFeetUnderTheFirstGoblinBlows()
	{
		// The hero's numbers as the server stand-in answers CharacterStatusReq, read as DungeonMode reads them: his
		// knock-down resistance (KnocP) takes several goblin blows before he falls.
		global::Player hero = Dungeon.Enter(1, 1001);
		Net.PacketCharacterStatusAns stats = new Net.PacketCharacterStatusAns();
		stats.deserialize(GameServer.AccountHero.Stats(new GameServer.Ans(Net.PacketCharacterStatusAns.getid()), 1, 8).Fields());
		hero.m_CharacterStatus = stats;
		hero.CalcAbility();
		hero.m_hp = hero.m_fullhp;
		Enemy goblin = EnterZone1().First();
		hero.m_Downdameage = 0f;
		for (int i = 0; i < 3; i++)
			hero.OnDamage(10f, false, 0f, 0f, Vector3.forward, goblin.gameObject);
		Assert.True(hero.m_hp < hero.m_fullhp, "the blows land");
		Assert.NotEqual(Actor.Action.knockDown, hero.m_action);
	}
}
