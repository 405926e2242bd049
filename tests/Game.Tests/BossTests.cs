using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Through the fight bench (Dungeon): quest 1002's zombie lord (MonsterData 109001: the BossZombie class in
/// Data/Enemy/BossZombie_, on the EnemyAi graph that Enemy.Init gives every monster), a partner in the deck, and the
/// Guardian's area skill on auto-play.
/// </summary>
[Collection("Engine")]
public class BossTests
{
	[Fact]
	public void TheBossUsesItsSkillsAndItsDeathClearsTheDungeon()
	{
		BossZombie boss = BossOut();
		EnemyAi ai = boss.m_ai.GetComponent<EnemyAi>();
		// EnemyMovetoState picks a ready skill (MonsterSkillData 9101 skill01, 9102 skill02a), EnemyAttackState plays it.
		Assert.True(Dungeon.RunUntil(() => boss.m_ai.ActiveStateName == "Attack" && ai.attackanimationname.StartsWith("skill"), 30f), "the boss uses a skill");
		Assert.True(Dungeon.RunUntil(() => DungeonManager.m_eGameState == E_GAME_STATE.Success_Result, 60f), "the boss dies and the dungeon is cleared (" + DungeonManager.m_eGameState + ")");
	}

	/// <summary>Quest 1002 with the Guardian (made to last) on auto until zone 2 brings the zombie lord out.</summary>
	static BossZombie BossOut()
	{
		global::Player hero = Dungeon.Enter(1, 1002);
		hero.m_hp = hero.m_fullhp = 1e6f;
		Dungeon.Do("tap " + Dungeon.Auto);
		BossZombie boss = null;
		Assert.True(Dungeon.RunUntil(() => (boss = Object.FindObjectOfType<BossZombie>()) != null && boss.m_IsStart, 60f), "zone 2 brings the boss out");
		return boss;
	}

	[Fact]
	public void AtHalfHPTheZombieLordRagesWithSkill03()
	{
		// MonsterSkillData 9103 (RunType 1: once, at RunCondition 0.5 of its HP): EnemyMovetoState sends ATTACK
		// (EnemyAi.CheckConditionSkillReachHp), Attack plays skill03, and its event OnSkill_03 gives the boss the row's
		// buff (Buff1 1 = WeaponDamage +20, target 1 = itself) through Enemy.CheckMyBuff.
		BossZombie boss = BossOut();
		// Auto-play off: the hero stands, so the boss lives on at half HP.
		Dungeon.Do("tap " + Dungeon.Auto);
		EnemyAi ai = boss.m_ai.GetComponent<EnemyAi>();
		float damage = boss.m_fWeaponDamage;
		Assert.False(boss.IsBuff(E_BUFF_TYPE.WeaponDamage));
		boss.m_hp = boss.m_fullhp * 0.5f;
		Assert.True(Dungeon.RunUntil(() => boss.m_ai.ActiveStateName == "Attack" && ai.attackanimationname == "skill03", 30f), "the boss uses skill03");
		Assert.True(Dungeon.RunUntil(() => boss.IsBuff(E_BUFF_TYPE.WeaponDamage), 2f), "skill03's buff is on the boss");
		Assert.Equal(damage + 20f, boss.m_fWeaponDamage, 3);
	}

	[Fact]
	public void TheZombieLordsBladeStrikesTheHero()
	{
		// The charge (skill02a, MonsterSkillData 9102): its event OnSkill_02 puts the blade (the view's EffectChild slot 2,
		// Effect/BossZombie_Skill02) on the boss's Head point, and the blade strikes what its trigger touches. The boss is
		// held in place with the hero 2.2 in front of it (the charge's own hit reaches 1.5) and its other skills held
		// back, so what the hero loses in the charge, the blade took.
		BossZombie boss = BossOut();
		global::Player hero = gamemanager.Instance.localplayer;
		Dungeon.Do("tap " + Dungeon.Auto);
		foreach (bossskill s in boss.m_skills.skilldatas)
			if (s.mobskilldata.animationname != "skill02a")
				s.currenttime = -1e9f;
		EnemyAi ai = boss.m_ai.GetComponent<EnemyAi>();
		System.Func<bool> charging = () => boss.m_ai.ActiveStateName == "Attack" && ai.attackanimationname != null && ai.attackanimationname.StartsWith("skill02");
		float hp = 0f;
		bool landed = false;
		Dungeon.RunUntil(() =>
		{
			boss.m_speed = 0f;
			if (!charging())
			{
				Vector3 b = boss.transform.position;
				hero.transform.position = new Vector3(b.x, hero.transform.position.y, b.z - 2.2f);
				hp = hero.m_hp;
				return false;
			}
			landed |= hero.m_hp < hp;
			return landed;
		}, 30f);
		Assert.True(landed, "the blade strikes the hero (" + ai.attackanimationname + ")");
	}

	[Fact]
	public void APartnerComesInStartsTheZoneWithTheHeroAndStrikesAMonster()
	{
		// The hero walks in and stands; the zone's start trigger waits for the partner too (ExpandTriggerEvent).
		Assert.IsType<Krig>(PartnerInZone1(1031001));
		// The hero does not attack: what the goblins lose, Krig's blows (PetAI2, EnemyPet.onColliderAttack) took.
		System.Collections.Generic.List<Enemy> goblins = Dungeon.Monsters(1);
		float before = goblins.Sum(g => g.m_hp);
		Assert.True(Dungeon.RunUntil(() => goblins.Sum(g => g.m_hp) < before, 20f), "Krig lands damage on a goblin");
	}

	[Fact]
	public void AGoblinDoesNotSeeTheHeroThroughTheClosedZoneGate()
	{
		// Enemy.findtarget's sight line (on by default) is blocked by what is not a player or a pet: with the hero (no
		// partner) set behind zone 1's gate (ZoneBlock_Gate, 1 past its z), within the goblin's search region, the
		// goblin must not take him as its target.
		global::Player hero = Dungeon.Enter(1, 1001);
		Dungeon.Walk(2f);
		Assert.True(Dungeon.RunUntil(() => BiSingleton<ZoneMng>.Instance.CurZoneID == 1 && Dungeon.Monsters(1).All(e => e.m_IsStart), 10f), "zone 1 starts");
		GameObject gate = GameObject.Find("ZoneBlock_Gate");
		Enemy goblin = Dungeon.Monsters(1).First();
		hero.transform.position = new Vector3(goblin.transform.position.x, hero.transform.position.y, gate.transform.position.z + 1f);
		Assert.True(Vector3.Distance(goblin.transform.position, hero.transform.position) < goblin.m_searchregion, "the hero is within the goblin's search region");
		Assert.NotEqual(hero.gameObject, goblin.findtarget());
	}

	/// <summary>Quest 1001 with the partner in the deck: the hero walks into zone 1 and stands until it starts.</summary>
	static Pet PartnerInZone1(int partner)
	{
		Dungeon.Enter(1, 1001, partner);
		Pet pet = Object.FindObjectsOfType<Pet>().First(p => p.m_Data.ID == partner);
		Dungeon.Walk(2f);
		Assert.True(Dungeon.RunUntil(() => BiSingleton<ZoneMng>.Instance.CurZoneID == 1 && Dungeon.Monsters(1).All(e => e.m_IsStart), 10f), "zone 1 starts with partner " + partner + " in it");
		return pet;
	}

	/// <summary>The partner made to last and kept from stuns and falls (they cut its skill clip); PetAI2 picks among the
	/// ready skills at random (clip skill0N for skill N), so all but `clip` are kept from readiness.</summary>
	static void OnlySkill(Pet pet, string clip)
	{
		Assert.True(pet.animControler.animEvent.GetAnimEventCount(clip) > 0, clip + " has its event (AnimationEvent/P_<EngName>.xml)");
		pet.m_hp = pet.m_fullhp = 1e6f;
		pet.m_stunP = pet.m_DownP = float.MaxValue;
		PetAI2 ai = pet.GetComponent<PetAI2>();
		for (int i = 0; i < ai.skillList.Count; i++)
			if ("skill0" + (i + 1) != clip)
				ai.skillList[i].RunCondition = float.MaxValue;
	}

	/// <summary>Runs `run` with the game's log caught: no exception may show in it.</summary>
	static void NoExceptionIn(System.Action run)
	{
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.IO.TextWriter was = UnityEngine.Player.Out;
		UnityEngine.Player.Out = log;
		try
		{
			run();
		}
		finally
		{
			UnityEngine.Player.Out = was;
		}
		string text = log.ToString();
		Assert.False(text.Contains("Exception"), text.Length > 4000 ? text.Substring(0, 4000) : text);
	}

	[Fact]
	public void TheGuardianOnAutoCastsHolyLight()
	{
		// Holy light (10300) finds its targets around the Guardian's EffectChild point (Guardian.findrangetarget).
		global::Player hero = Dungeon.Enter(1, 1001, 0, 10300);
		hero.m_hp = hero.m_fullhp = 1e6f;
		Dungeon.Do("tap " + Dungeon.Auto);
		Assert.True(Dungeon.RunUntil(() => hero.m_action == Actor.Action.HolyLight, 60f), "auto-play casts holy light");
	}

	/// <summary>The Hunter on auto in quest 1001 with `skill` his only battle skill, zone 1 under way, its goblins made to
	/// last and his basic arrows held back (the onAttack events of attack01-03 taken out): what the goblins lose, his skill
	/// or his eagle took. The goblins' blows are kept from felling or stunning him (that cuts his skill clip before its
	/// event).</summary>
	static Hawkeye HunterOnAuto(int skill, out System.Collections.Generic.List<Enemy> goblins)
	{
		Hawkeye hero = (Hawkeye)Dungeon.Enter(4, 1001, 0, skill, true);
		hero.m_hp = hero.m_fullhp = 1e6f;
		hero.m_DownP = hero.m_stunP = float.MaxValue;
		HoldBackBlows(hero);
		Dungeon.Do("tap " + Dungeon.Auto);
		Assert.True(Dungeon.RunUntil(() => BiSingleton<ZoneMng>.Instance.CurZoneID == 1 && Dungeon.Monsters(1).All(e => e.m_IsStart), 20f), "zone 1 starts");
		goblins = Dungeon.Monsters(1);
		foreach (Enemy g in goblins)
			g.m_hp = g.m_fullhp = 1e7f;
		return hero;
	}

	/// <summary>The hero's basic blows, bolts and arrows held back: the onAttack events of attack01-03 taken out.</summary>
	static void HoldBackBlows(global::Player hero)
	{
		foreach (string clip in new[] { "attack01", "attack02", "attack03" })
			hero.animControler.animEvent._animEventData[clip].RemoveAll(e => e.eventName == "onAttack");
	}

	[Fact]
	public void TheHuntersBoltStormStrikesWhenItsBoltsHaveFallen()
	{
		// Bolt storm (40500; clip boltstorm, onAttack -> Hawkeye.BoltStrom): the bolts of EffectChild slot 1 fall for 2 s
		// (DelayBoltStorm), then Effect/HunterSplashOBJ's SplashEffectRepeat strikes from 0.8 s on. The eagle is held back.
		System.Collections.Generic.List<Enemy> goblins;
		Hawkeye hero = HunterOnAuto(40500, out goblins);
		hero.eagle.GetComponent<global::eagle>().enabled = false;
		// A cast is the frame the hero enters BoltStorm (one begun before this loop may still strike: not counted). Times are
		// game time (Time.time: the dungeon runs at its game speed).
		float t, cast = -1f, struck = -1f, before = 0f;
		bool was = true;
		Dungeon.RunUntil(() =>
		{
			t = Time.time;
			bool storm = hero.m_action == Actor.Action.BoltStorm;
			if (cast < 0 && storm && !was)
			{
				cast = t;
				before = goblins.Sum(g => g.m_hp);
			}
			was = storm;
			if (cast >= 0 && goblins.Sum(g => g.m_hp) < before)
				struck = t;
			return struck >= 0;
		}, 40f);
		Assert.True(cast >= 0, "auto-play casts bolt storm");
		Assert.True(struck >= 0, "bolt storm lands damage");
		Assert.InRange(struck - cast, 2.8f, 4f);
	}

	[Theory]
	[InlineData(40700, global::eagle.EagleAction.DownHillAttack)]  // downhill: Hawkeye.OnDownHill sends the eagle on a skill dive
	[InlineData(40600, global::eagle.EagleAction.DownHill)]        // concentrate: OnConcentrate sends it on repeated dives
	public void TheHuntersEagleSkillsStrikeThroughTheEagle(int skill, global::eagle.EagleAction dive)
	{
		// The eagle also dives on its own every 3 s (Hawkeye.EagleNormalAttack: isNormalAtt, DownHillAttack). A skill blow is
		// a goblin losing HP on the frame the eagle ends a skill dive (DownHillAttack without isNormalAtt, or DownHill).
		System.Collections.Generic.List<Enemy> goblins;
		Hawkeye hero = HunterOnAuto(skill, out goblins);
		global::eagle bird = hero.eagle.GetComponent<global::eagle>();
		bool cast = false, landed = false, plain = false;
		NoExceptionIn(() =>
		{
			float prev = goblins.Sum(g => g.m_hp);
			bool skillDive = false, plainDive = false;
			Dungeon.RunUntil(() =>
			{
				cast |= hero.m_SkillInfo != null && hero.m_SkillInfo.id == skill && hero.m_eSKILL_COMPELET == global::Player.E_SKILL_COMPELET.Ing;
				float sum = goblins.Sum(g => g.m_hp);
				if (sum < prev && bird.action == global::eagle.EagleAction.DownHillNext)
				{
					landed |= skillDive;
					plain |= plainDive;
				}
				prev = sum;
				skillDive = bird.action == dive && !(dive == global::eagle.EagleAction.DownHillAttack && bird.isNormalAtt);
				plainDive = bird.action == global::eagle.EagleAction.DownHillAttack && bird.isNormalAtt;
				return landed;
			}, 60f);
		});
		Assert.True(cast, skill + " is cast on auto");
		Assert.True(landed, skill + ": the eagle's skill dive lands damage" + (plain ? " (its plain dives did)" : ""));
	}

	[Fact]
	public void TheEagleComesBackWhenItsDiveTargetIsGone()
	{
		// The eagle's plain dive (Hawkeye.EagleNormalAttack: DownHillAttack) at a goblin that the zone takes out of the
		// world mid-dive (ZoneMng.Del destroys a monster marked GameObjectDestroy): the bird goes back to following the
		// Hunter (Normal) instead of hanging where the dive left it until the next one.
		System.Collections.Generic.List<Enemy> goblins;
		Hawkeye hero = HunterOnAuto(0, out goblins);
		global::eagle bird = hero.eagle.GetComponent<global::eagle>();
		Assert.True(Dungeon.RunUntil(() => bird.action == global::eagle.EagleAction.DownHillAttack, 10f), "the eagle dives");
		Enemy prey = bird.downhilltarget.GetComponent<Enemy>();
		prey.AddActorState(E_ACTOR_STATE.GameObjectDestroy);
		BiSingleton<ZoneMng>.Instance.Del(1, eObjectType.Monster, prey.gameObject);
		Assert.True(Dungeon.RunUntil(() => bird.downhilltarget == null && bird.action == global::eagle.EagleAction.Normal, 1f),
			"the eagle gives up the dive (" + bird.action + ")");
	}

	[Fact]
	public void TheHuntersInvigorationQuickensHisAttacks()
	{
		// Invigoration (40800, clip skill05) strikes nothing: beginSkill's CheckSkillToApplyMe gives the Hunter its row's
		// buff (CharacterSkill Effect1 9 AttackSpeed for 10 s, SkillLevel Effect1Value 20 at level 1), which CalcAbility
		// turns into his attack speed (the attack clips' speed, Actor.UpdateAttackSpeed).
		System.Collections.Generic.List<Enemy> goblins;
		Hawkeye hero = HunterOnAuto(40800, out goblins);
		Assert.True(Dungeon.RunUntil(() => hero.IsBuff(E_BUFF_TYPE.AttackSpeed), 30f), "auto-play casts invigoration and it buffs the Hunter");
		Assert.Equal(40800, hero.GetBuff(E_BUFF_TYPE.AttackSpeed).nSkillID);
		float buffed = hero.m_AttackSpeed;
		Assert.True(Dungeon.RunUntil(() => !hero.IsBuff(E_BUFF_TYPE.AttackSpeed), 11f), "the buff ends after its 10 s");
		Assert.Equal(buffed - 0.2f, hero.m_AttackSpeed, 3);
	}

	[Theory]
	[InlineData(1133001)]   // Rema: ShotAttack fire to the AI's target (Rema_1.onAttack)
	[InlineData(1151001)]   // Parkon: its attackcollider's reach (Parkon.onAttack)
	[InlineData(1143001)]   // Eorr: ShotObject shots (Eorr.onAttack)
	[InlineData(1183001)]   // Francis: its attackcollider's reach (Francis.onAttack)
	[InlineData(1062001)]   // Harkins: Arrow shots (Harkins.onAttack)
	public void EachPartnerClassLandsItsOwnBlows(int partner)
	{
		// As the Krig test: zone 1 of quest 1001 with the partner in the deck; the hero does not attack.
		PartnerInZone1(partner);
		System.Collections.Generic.List<Enemy> goblins = Dungeon.Monsters(1);
		float before = goblins.Sum(g => g.m_hp);
		Assert.True(Dungeon.RunUntil(() => goblins.Sum(g => g.m_hp) < before, 20f), "partner " + partner + " lands damage on a goblin");
	}

	[Theory]
	[InlineData(1031001, "skill02")]   // Krig: onSkill02 strikes every enemy within PatnerSkill SkillRange (0.9 s later)
	[InlineData(1151001, "skill01")]   // Parkon: onSkill(0) strikes around its skilltargetposition point
	[InlineData(1183001, "skill01")]   // Francis: OnSkill_01 strikes the nearest enemy within SkillRange of attackcollider
	[InlineData(1143001, "skill01")]   // Eorr: onSkill(0) strikes (and roots, Effect/P_Root3) every enemy within AtkArea
	[InlineData(1151001, "skill02")]   // Parkon: onSkill(1) buffs it, 10 s later it plays skill021: onSkill021 strikes around skilltargetposition
	[InlineData(1133001, "skill01")]   // Rema: onSkill's piercing ShotAttack (Effect/Pet_Rema_skill01_fire_01) on the rays from m_SkillPos_C/R/L
	[InlineData(1133001, "skill02")]   // Rema: onSkill02's ShotObject (Effect/Pet_Karina_skill03_fire_01) from m_AttackPos
	[InlineData(1062001, "skill01")]   // Harkins: onSkill_01's shower (Effect/Pet_Harkins_skill01_ready_02's sphere) on the nearest enemy
	[InlineData(1062001, "skill02")]   // Harkins: onSkill02's fan of Effect/Arrow, as many as PatnerSkill 500062's buff 54 value
	public void EachPartnerPlaysItsSkillAndItLands(int partner, string clip)
	{
		// As the partner blows' test: zone 1 of quest 1001 with the partner in the deck, the hero idle. The partner's
		// basic blows are held back (its attack01/02 events cleared), so what a monster loses, its skill took.
		Pet pet = PartnerInZone1(partner);
		OnlySkill(pet, clip);
		pet.animControler.animEvent.ClearAnimEvent("attack01");
		pet.animControler.animEvent.ClearAnimEvent("attack02");
		// PetAI2 sets curskill when it plays a skill clip (PlaySkill). Any monster (made to last) losing HP after that counts.
		System.Collections.Generic.Dictionary<Enemy, float> hp = new System.Collections.Generic.Dictionary<Enemy, float>();
		bool played = false, landed = false;
		Dungeon.RunUntil(() =>
		{
			played |= pet.curskill == clip;
			foreach (Enemy e in Object.FindObjectsOfType<Enemy>())
			{
				float last;
				if (!hp.TryGetValue(e, out last))
					e.m_hp = e.m_fullhp = 1e7f;
				else if (played && e.m_hp < last)
					landed = true;
				hp[e] = e.m_hp;
			}
			return landed;
		}, 60f);
		Assert.True(played, "partner " + partner + " plays " + clip);
		Assert.True(landed, "partner " + partner + "'s " + clip + " lands damage");
	}

	[Theory]
	[InlineData(1031001, "skill03", E_BUFF_TYPE.Defence, false)]              // Krig: onSkill03, on each ally within SkillRange (itself too)
	[InlineData(1151001, "skill02", E_BUFF_TYPE.WeaponDamagePecent, false)]   // Parkon: onSkill(1), CheckMyBuff with BuffTarget 1 (itself)
	[InlineData(1143001, "skill02", E_BUFF_TYPE.AttackSpeed, false)]          // Eorr: onSkill(1) (Skill02), on each ally within AtkArea (itself too)
	[InlineData(1183001, "skill02", E_BUFF_TYPE.KillDecCoolTime, true)]       // Francis: OnSkill_02 marks the nearest enemy
	[InlineData(1133001, "skill03", E_BUFF_TYPE.WeaponDamagePecent, false)]   // Rema: onSkill03, CheckMyBuff on itself
	public void EachPartnerBuffSkillPlaysAndSetsItsBuff(int partner, string clip, E_BUFF_TYPE buff, bool onEnemy)
	{
		// As the partner skills' test: zone 1 of quest 1001, the hero idle, the partner and the monsters made to last, the
		// partner kept from stuns (they cut its clip) and its other skills from readiness. After PetAI2 plays the clip, the
		// buff of the skill's PatnerSkill row (Buff1, Buff1Value) must be on the partner (or, onEnemy, on a monster).
		Pet pet = PartnerInZone1(partner);
		OnlySkill(pet, clip);
		float value = DataLoader.m_PatnerActiveSkillDataList.GetData(pet.m_Data.SkillID[clip[6] - '1'], 1).BuffValue[0];
		System.Func<Actor, bool> has = a => a.IsBuff(buff) && a.GetBuff(buff).fSkillVal == value;
		System.Func<bool> shows = () => onEnemy ? Object.FindObjectsOfType<Enemy>().Any(e => has(e)) : has(pet);
		Assert.False(shows(), "no " + buff + " before the skill");
		bool played = false;
		Assert.True(Dungeon.RunUntil(() =>
		{
			foreach (Enemy e in Object.FindObjectsOfType<Enemy>())
				if (e.m_fullhp < 1e7f)
					e.m_hp = e.m_fullhp = 1e7f;
			played |= pet.curskill == clip;
			return played && shows();
		}, 60f), "partner " + partner + " plays " + clip + " (" + played + ") and " + buff + " " + value + " shows");
	}

	[Fact]
	public void TheDeathOfFrancissMarkedEnemyReadiesHisSkillSooner()
	{
		// Francis's skill02 marks an enemy (KillDecCoolTime, Buff1Value 5); when it dies, Enemy.OnDamage hands the value to
		// Pet.SetSkillEnable, which moves that skill's cooldown (curcooltime, counting up to RunCondition) 5 s on.
		Pet francis = PartnerInZone1(1183001);
		OnlySkill(francis, "skill02");
		Enemy marked = null;
		// The monsters are made to last until one is marked, so none falls before the test strikes it.
		Assert.True(Dungeon.RunUntil(() =>
		{
			foreach (Enemy e in Object.FindObjectsOfType<Enemy>())
				e.m_hp = e.m_fullhp = 1e7f;
			return (marked = Object.FindObjectsOfType<Enemy>().FirstOrDefault(e => e.IsBuff(E_BUFF_TYPE.KillDecCoolTime))) != null;
		}, 60f), "Francis marks an enemy");
		AiSkillInfo skill = francis.GetComponent<PetAI2>().skillList[1];
		float before = skill.curcooltime, value = marked.GetBuff(E_BUFF_TYPE.KillDecCoolTime).fSkillVal;
		// A blow may miss (Actor.checkDodge rolls first): struck until it falls. A knock-back or fall it rolls would take
		// it to its die state (which clears its buffs) before OnDamage hands the mark on: kept from that, as a boss is.
		marked.AddActorState(E_ACTOR_STATE.NoDamageMotion);
		for (int i = 0; i < 50 && marked.m_hp > 0f; i++)
			marked.OnDamage(1e9f, false, 0f, 0f, Vector3.zero, francis.gameObject);
		Assert.Equal(before + value, skill.curcooltime, 3);
	}

	[Fact]
	public void AStunnedPartnerStaysStunnedForItsStunClip()
	{
		// Zone 1 of quest 1001 with Krig, the hero idle. The goblins' plain blows neither stun nor fell a partner (Pet.OnDamage
		// adds to neither count; PartnerData StunP/DownP 5); a skill's stun does (Pet.OnSkillDameage adds AddEffectValue), with
		// AddEffectPower 0 for its stun01 clip's length (UpdateState(Stun, 0)): 0 with no such clip in the view.
		Pet krig = PartnerInZone1(1031001);
		krig.m_hp = krig.m_fullhp = 1e6f;
		float hp = krig.m_hp;
		int blows = 0;
		bool felled = false;
		Assert.True(Dungeon.RunUntil(() => { blows += krig.m_hp < hp ? 1 : 0; hp = krig.m_hp; felled |= krig.m_action == Actor.Action.Stun || krig.m_action == Actor.Action.knockDown; return blows >= 3; }, 30f), "goblins strike Krig");
		Assert.False(felled, "a goblin's plain blow stuns or fells Krig");
		// No monster skill row stuns: the goblin's hit carries a stun of the row's threshold, as SkillDamageInfo.Set fills it.
		Enemy goblin = Dungeon.Monsters(1).First();
		krig.OnSkillDameage(new SkillDamageInfo { goShotter = goblin.gameObject, m_eTeam = goblin.m_eTeam, AddEffect = E_ADD_EFFECT.Stun, AddEffectValue = krig.m_stunP });
		Assert.Equal(Actor.Action.Stun, krig.m_action);
		// From here no blow lands on Krig (NoDamage), so none cuts the stun.
		krig.AddActorState(E_ACTOR_STATE.NoDamage);
		// Game time (the dungeon runs at a Time.timeScale of its own), as WaitForSeconds counts it.
		float t = 0f;
		Dungeon.RunUntil(() => { t += Time.deltaTime; return krig.m_action != Actor.Action.Stun; }, 3f);
		Assert.InRange(t, 0.95f, 1.1f);
	}

	[Theory]
	[InlineData(1, 10301)]  // the Guardian, a learned tier: holy light 1 (its own clip; OnHolylight: slot 0's SplashEffectRepeat)
	[InlineData(1, 10201)]  // holy shield 1 (its own clip; onShiledAttack strikes the target next to him)
	[InlineData(1, 10500)]  // heavenly hammer (OnHeavenly int:2: slot 2's SplashEffectRepeat at AttackCollider)
	[InlineData(1, 10600)]  // light barrier (onLightBarrierRotate: slot 6's lightingshiled orbs around him)
	[InlineData(1, 10700)]  // light rush (createLightRush: slot 3's SplashEffectRepeat on him as he rushes)
	[InlineData(1, 10800)]  // sanctuary (createSanctuary: slot 4's SplashEffect at his feet)
	[InlineData(2, 20100)]  // the Mage: fire strike (FireBall from Mage.shotposition, its blast AddEffectRange)
	[InlineData(2, 20200)]  // blizzard (trigger bullets around the hero)
	[InlineData(2, 20300)]  // chain lightning (Effect/Mage_LightingBolt from Mage.shotposition)
	[InlineData(2, 20400)]  // the arcane beam (Mage.shotposition, EffectChild slots 9 and 10)
	[InlineData(2, 20600)]  // ice field (slot 5: Effect/Mage_IceField's SplashEffect)
	[InlineData(2, 20800)]  // thunder strike (slot 7: Effect/Mage_ThunderStrike's SplashEffect)
	[InlineData(2, 20700)]  // meteor (slot 4: a copy of Effect/Meteor02, whose SplashEffect strikes)
	[InlineData(2, 20500)]  // arcane gust (slot 8: Effect/Mage_ArcaneGust's tornado shoots Effect/Mage_Tonado 5 s on)
	[InlineData(2, 20101)]  // a tier: fire strike 1 (beginSkill plays clip firestrike1, with its base's events)
	[InlineData(3, 30100)]  // the Berserker: whirlwind (AddEffectRange around him)
	[InlineData(3, 30200)]  // pulverize (EffectChild slot 8's sphere)
	[InlineData(3, 30300)]  // war stamp (slot 2's sphere)
	[InlineData(3, 30400)]  // frenzy (slot 5's sphere)
	[InlineData(3, 30600)]  // harvest (onHarverstDamage: within 5 of him)
	[InlineData(3, 30800)]  // thunder stroke (slot 7's sphere)
	[InlineData(3, 30500)]  // battle roar (onBattleRoar_1: AddEffectRange around him)
	[InlineData(3, 30700)]  // ice blade (slot 4: a TurnAroundBullet that flies out and back)
	[InlineData(3, 30301)]  // a learned tier: war stamp 1 (beginSkill plays its own clip "warstamp1")
	[InlineData(4, 40100)]  // the Hunter (Hawkeye): rapid shot (arrows from slot 0)
	[InlineData(4, 40200)]  // multiple shot (skill06: a fan of arrows)
	[InlineData(4, 40300)]  // flame arrow (skill03: Effect/HunterFlameArrow)
	[InlineData(4, 40400)]  // bomb arrow (skill04: slot 20, Effect/Hunter_BombArrow)
	[InlineData(4, 40103)]  // rapid shot's tier 3 (its own clip rapidshot3, Hawkeye.beginSkill)
	public void EachHeroOnAutoCastsItsSkillsAndTheyLandDamage(int job, int skill)
	{
		// As the Guardian's test: quest 1001 on auto, with `skill` the hero's only battle skill. It must be cast
		// (AttackAI presses its key, beginSkill takes it) with no exception in the log, and the monsters must lose HP
		// within 2 s of a cast. The hero's basic blows are held back and the Hunter's eagle too: what they lose, the skill took.
		global::Player hero = Dungeon.Enter(job, 1001, 0, skill, true);
		hero.m_hp = hero.m_fullhp = 1e6f;
		HoldBackBlows(hero);
		string name = DataLoader.m_CharacterSkill.GetCharacterSkill().GetSkill(skill).engname;
		bool cast = false, landed = false;
		NoExceptionIn(() =>
		{
			Dungeon.Do("tap " + Dungeon.Auto);
			Assert.True(Dungeon.RunUntil(() => BiSingleton<ZoneMng>.Instance.CurZoneID == 1 && Dungeon.Monsters(1).All(e => e.m_IsStart), 20f), "zone 1 starts");
			// The goblins are made to last, so the skill has targets for the whole run.
			System.Collections.Generic.List<Enemy> goblins = Dungeon.Monsters(1);
			foreach (Enemy g in goblins)
				g.m_hp = g.m_fullhp = 1e7f;
			// The Hunter's eagle dives on its own (eagle.Update): held back, so its blows are not taken for the skill's.
			Hawkeye hawkeye = hero as Hawkeye;
			if (hawkeye != null)
				hawkeye.eagle.GetComponent<global::eagle>().enabled = false;
			float at = -10f, t = 0f, prev = goblins.Sum(g => g.m_hp);
			// The Mage's arcane gust strikes when its tornado shoots (tonado.shot, 5 s on or at the skill's next press):
			// that shot counts as its cast.
			global::Mage mage = hero as global::Mage;
			bool tornado = false;
			Dungeon.RunUntil(() =>
			{
				t += UnityEngine.Player.FrameTime;
				hero.m_mp = hero.m_fullmp;
				if (hero.m_eSKILL_COMPELET == global::Player.E_SKILL_COMPELET.Ing && hero.m_SkillInfo != null && hero.m_SkillInfo.engname == name && t - at > 2f)
				{
					cast = true;
					at = t;
				}
				if (tornado && mage.m_tonado == null)
					at = t;
				tornado = mage != null && mage.m_tonado != null;
				float sum = goblins.Sum(g => g.m_hp);
				if (sum < prev && t - at <= 2f)
					landed = true;
				prev = sum;
				return landed;
			}, 120f);
		});
		Assert.True(cast, name + " is cast on auto");
		Assert.True(landed, name + " lands damage");
	}

	[Fact]
	public void TheBerserkersHarvestTakesTheSameHpFromEachGoblinItReaches()
	{
		// Harvest (30600) alone on auto, no criticals, the goblins' defence at its cap (70%): one strike (onHarverstDamage)
		// takes about the same HP (OnSkillDameage adds +-10%) from each goblin within 5 of him, each from the skill's damage.
		global::Player hero = Dungeon.Enter(3, 1001, 0, 30600, true);
		hero.m_hp = hero.m_fullhp = 1e6f;
		hero.m_CriticalChance = -1000f;
		HoldBackBlows(hero);
		Dungeon.Do("tap " + Dungeon.Auto);
		Assert.True(Dungeon.RunUntil(() => BiSingleton<ZoneMng>.Instance.CurZoneID == 1 && Dungeon.Monsters(1).All(e => e.m_IsStart), 20f), "zone 1 starts");
		System.Collections.Generic.List<Enemy> goblins = Dungeon.Monsters(1);
		foreach (Enemy g in goblins)
		{
			g.m_hp = g.m_fullhp = 1e7f;
			g.m_fDefence = 1e6f;
		}
		float[] was = goblins.Select(g => g.m_hp).ToArray();
		System.Collections.Generic.List<float> lost = null;
		Assert.True(Dungeon.RunUntil(() =>
		{
			hero.m_mp = hero.m_fullmp;
			lost = goblins.Select((g, i) => was[i] - g.m_hp).Where(l => l > 0f).ToList();
			was = goblins.Select(g => g.m_hp).ToArray();
			return lost.Count >= 2;
		}, 60f), "one strike reaches two goblins");
		Assert.InRange(lost.Min() / lost.Max(), 0.8f, 1f);
	}

	[Fact]
	public void TheBerserkersNearestTargetComesFirst()
	{
		// Quest 1001 on auto, the goblins made to last: with two or more in his reach, checktarget sorts m_target nearest
		// first (lookenemy faces m_target[0]).
		global::Player hero = Dungeon.Enter(3, 1001);
		hero.m_hp = hero.m_fullhp = 1e6f;
		Dungeon.Do("tap " + Dungeon.Auto);
		Assert.True(Dungeon.RunUntil(() => BiSingleton<ZoneMng>.Instance.CurZoneID == 1 && Dungeon.Monsters(1).All(e => e.m_IsStart), 20f), "zone 1 starts");
		foreach (Enemy g in Dungeon.Monsters(1))
			g.m_hp = g.m_fullhp = 1e7f;
		System.Collections.Generic.List<Target> targets = ((Berserker)hero).m_target;
		int seen = 0;
		Dungeon.RunUntil(() =>
		{
			if (targets.Count >= 2)
			{
				seen++;
				Assert.Equal(targets.Min(t => t.m_distance), targets[0].m_distance);
			}
			return seen >= 30;
		}, 30f);
		Assert.True(seen >= 30, "two or more goblins in his reach");
	}

	[Fact]
	public void TheHolyGuardiansCloneFightsBesideTheHero()
	{
		// Holy guardian (10400) alone on auto: its clip's onHolyGuardian copies the hero under the friend AI (PlayerAI2, the
		// hero its parent) with his battle skills, which the AI looks up by engname (it had the row's name: none came),
		// takes no damage and is gone after the skill's ObTime (1 s). Meanwhile the goblins lose HP on frames when the
		// hero himself is in no basic blow: the clone's.
		Guardian hero = (Guardian)Dungeon.Enter(1, 1001, 0, 10400, true);
		hero.m_hp = hero.m_fullhp = 1e6f;
		Dungeon.Do("tap " + Dungeon.Auto);
		Assert.True(Dungeon.RunUntil(() => BiSingleton<ZoneMng>.Instance.CurZoneID == 1 && Dungeon.Monsters(1).All(e => e.m_IsStart), 20f), "zone 1 starts");
		System.Collections.Generic.List<Enemy> goblins = Dungeon.Monsters(1);
		foreach (Enemy g in goblins)
			g.m_hp = g.m_fullhp = 1e7f;
		PlayerAI2 ai = null;
		Assert.True(Dungeon.RunUntil(() => { hero.m_mp = hero.m_fullmp; return (ai = Object.FindObjectsOfType<PlayerAI2>().FirstOrDefault(a => a.parent == hero.gameObject)) != null; }, 30f), "holy guardian is cast and its clone comes");
		Guardian clone = ai.GetComponent<Guardian>();
		Assert.Equal(new[] { "holyguardian" }, ai.skills.Keys);
		Assert.True(clone.IsActorState(E_ACTOR_STATE.NoDamage), "the clone takes no damage");
		float prev = goblins.Sum(g => g.m_hp);
		bool wasBlow = true, struck = false;
		Dungeon.RunUntil(() =>
		{
			float sum = goblins.Sum(g => g.m_hp);
			bool isBlow = hero.m_action == Actor.Action.Attack1 || hero.m_action == Actor.Action.Attack2 || hero.m_action == Actor.Action.Attack3;
			struck |= sum < prev && !isBlow && !wasBlow && clone != null;
			prev = sum;
			wasBlow = isBlow;
			return struck;
		}, 1f);
		Assert.True(struck, "the clone strikes the goblins");
		Assert.True(Dungeon.RunUntil(() => clone == null, 2f), "the clone is gone after the skill's ObTime");
	}

	[Fact]
	public void HolySwordTakesTheHerosBladeForItsTime()
	{
		// Holy sword (10100) alone on auto: its clip's onHolySword puts Guardian.holysword on the view's "bottom" point (his
		// blade) and marks his blows holy; it strikes nothing itself. Guardian.Update takes it off after the skill's ObTime.
		Guardian hero = (Guardian)Dungeon.Enter(1, 1001, 0, 10100, true);
		hero.m_hp = hero.m_fullhp = 1e6f;
		Dungeon.Do("tap " + Dungeon.Auto);
		Assert.True(Dungeon.RunUntil(() => { hero.m_mp = hero.m_fullmp; return hero.holyswordeffects != null; }, 40f), "holy sword is cast and the sword comes");
		Assert.Equal("bottom", hero.holyswordeffects.transform.parent.name);
		float at = Time.time;
		Assert.True(Dungeon.RunUntil(() => hero.holyswordeffects == null, 3f), "the sword is taken off");
		Assert.InRange(Time.time - at, 0.5f, 1.2f);
	}
}
