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
		global::Player hero = Dungeon.Enter(1, 1002);
		hero.m_hp = hero.m_fullhp = 1e6f;
		Dungeon.Do("tap " + Dungeon.Auto);
		BossZombie boss = null;
		Assert.True(Dungeon.RunUntil(() => (boss = Object.FindObjectOfType<BossZombie>()) != null && boss.m_IsStart, 60f), "zone 2 brings the boss out");
		EnemyAi ai = boss.m_ai.GetComponent<EnemyAi>();
		// EnemyMovetoState picks a ready skill (MonsterSkillData 9101 skill01, 9102 skill02a), EnemyAttackState plays it.
		Assert.True(Dungeon.RunUntil(() => boss.m_ai.ActiveStateName == "Attack" && ai.attackanimationname.StartsWith("skill"), 30f), "the boss uses a skill");
		Assert.True(Dungeon.RunUntil(() => DungeonManager.m_eGameState == E_GAME_STATE.Success_Result, 60f), "the boss dies and the dungeon is cleared (" + DungeonManager.m_eGameState + ")");
	}

	[Fact]
	public void APartnerComesInStartsTheZoneWithTheHeroAndStrikesAMonster()
	{
		Dungeon.Enter(1, 1001, 1031001);
		Pet krig = Object.FindObjectOfType<Krig>();
		Assert.NotNull(krig);
		// The hero walks in and stands; the zone's start trigger waits for the partner too (ExpandTriggerEvent).
		Dungeon.Walk(2f);
		Assert.True(Dungeon.RunUntil(() => BiSingleton<ZoneMng>.Instance.CurZoneID == 1 && Dungeon.Monsters(1).All(e => e.m_IsStart), 10f), "zone 1 starts with Krig in it");
		// The hero does not attack: what the goblins lose, Krig's blows (PetAI2, EnemyPet.onColliderAttack) took.
		System.Collections.Generic.List<Enemy> goblins = Dungeon.Monsters(1);
		float before = goblins.Sum(g => g.m_hp);
		Assert.True(Dungeon.RunUntil(() => goblins.Sum(g => g.m_hp) < before, 20f), "Krig lands damage on a goblin");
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

	[Theory]
	[InlineData(1133001)]   // Rema: ShotAttack fire to the AI's target (Rema_1.onAttack)
	[InlineData(1151001)]   // Parkon: its attackcollider's reach (Parkon.onAttack)
	[InlineData(1143001)]   // Eorr: ShotObject shots (Eorr.onAttack)
	[InlineData(1183001)]   // Francis: its attackcollider's reach (Francis.onAttack)
	[InlineData(1062001)]   // Harkins: Arrow shots (Harkins.onAttack)
	public void EachPartnerClassLandsItsOwnBlows(int partner)
	{
		// As the Krig test: zone 1 of quest 1001 with the partner in the deck; the hero does not attack.
		Dungeon.Enter(1, 1001, partner);
		Assert.Contains(Object.FindObjectsOfType<Pet>(), p => p.m_Data.ID == partner);
		Dungeon.Walk(2f);
		Assert.True(Dungeon.RunUntil(() => BiSingleton<ZoneMng>.Instance.CurZoneID == 1 && Dungeon.Monsters(1).All(e => e.m_IsStart), 10f), "zone 1 starts");
		System.Collections.Generic.List<Enemy> goblins = Dungeon.Monsters(1);
		float before = goblins.Sum(g => g.m_hp);
		Assert.True(Dungeon.RunUntil(() => goblins.Sum(g => g.m_hp) < before, 20f), "partner " + partner + " lands damage on a goblin");
	}

	[Theory]
	[InlineData(1031001, "skill02")]   // Krig: onSkill02 strikes every enemy within PatnerSkill SkillRange (0.9 s later)
	[InlineData(1151001, "skill01")]   // Parkon: onSkill(0) strikes around its skilltargetposition point
	[InlineData(1183001, "skill01")]   // Francis: OnSkill_01 strikes the nearest enemy within SkillRange of attackcollider
	[InlineData(1143001, "skill01")]   // Eorr: onSkill(0) strikes (and roots, Effect/P_Root3) every enemy within AtkArea
	public void EachPartnerPlaysItsSkillAndItLands(int partner, string clip)
	{
		// As the partner blows' test: zone 1 of quest 1001 with the partner in the deck, the hero idle. The partner's
		// basic blows are held back (its attack01/02 events cleared), so what a monster loses, its skill took.
		Dungeon.Enter(1, 1001, partner);
		Pet pet = Object.FindObjectsOfType<Pet>().First(p => p.m_Data.ID == partner);
		Dungeon.Walk(2f);
		Assert.True(Dungeon.RunUntil(() => BiSingleton<ZoneMng>.Instance.CurZoneID == 1 && Dungeon.Monsters(1).All(e => e.m_IsStart), 10f), "zone 1 starts");
		global::AnimationEvent events = pet.animControler.animEvent;
		Assert.True(events.GetAnimEventCount(clip) > 0, clip + " has its event (AnimationEvent/P_<EngName>.xml)");
		events.ClearAnimEvent("attack01");
		events.ClearAnimEvent("attack02");
		// The partner is made to last and the monsters' blows kept from stunning or felling it (that cuts its skill clip).
		pet.m_hp = pet.m_fullhp = 1e6f;
		pet.m_stunP = pet.m_DownP = float.MaxValue;
		// PetAI2 picks among the ready skills at random (clip skill0N for skill N): the others are kept from readiness.
		PetAI2 ai = pet.GetComponent<PetAI2>();
		for (int i = 0; i < ai.skillList.Count; i++)
			if ("skill0" + (i + 1) != clip)
				ai.skillList[i].RunCondition = float.MaxValue;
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
	[InlineData(2, 20100)]  // the Mage: fire strike (FireBall from Mage.shotposition, its blast AddEffectRange)
	[InlineData(2, 20200)]  // blizzard (trigger bullets around the hero)
	[InlineData(2, 20300)]  // chain lightning (Effect/Mage_LightingBolt from Mage.shotposition)
	[InlineData(2, 20400)]  // the arcane beam (Mage.shotposition, EffectChild slots 9 and 10)
	[InlineData(2, 20600)]  // ice field (slot 5: Effect/Mage_IceField's SplashEffect)
	[InlineData(2, 20800)]  // thunder strike (slot 7: Effect/Mage_ThunderStrike's SplashEffect)
	[InlineData(3, 30100)]  // the Berserker: whirlwind (AddEffectRange around him)
	[InlineData(3, 30200)]  // pulverize (EffectChild slot 8's sphere)
	[InlineData(3, 30300)]  // war stamp (slot 2's sphere)
	[InlineData(3, 30400)]  // frenzy (slot 5's sphere)
	[InlineData(3, 30600)]  // harvest (onHarverstDamage: within 5 of him)
	[InlineData(3, 30800)]  // thunder stroke (slot 7's sphere)
	[InlineData(3, 30500)]  // battle roar (onBattleRoar_1: AddEffectRange around him)
	[InlineData(3, 30700)]  // ice blade (slot 4: a TurnAroundBullet that flies out and back)
	[InlineData(4, 40100)]  // the Hunter (Hawkeye): rapid shot (arrows from slot 0)
	[InlineData(4, 40200)]  // multiple shot (skill06: a fan of arrows)
	[InlineData(4, 40300)]  // flame arrow (skill03: Effect/HunterFlameArrow)
	[InlineData(4, 40400)]  // bomb arrow (skill04: slot 20, Effect/Hunter_BombArrow)
	public void EachHeroOnAutoCastsItsSkillsAndTheyLandDamage(int job, int skill)
	{
		// As the Guardian's test: quest 1001 on auto, with `skill` the hero's only battle skill. It must be cast
		// (AttackAI presses its key, beginSkill takes it) with no exception in the log, and the monsters must lose HP
		// within 2 s of a cast on a frame when none of the hero's basic blows can have struck (no basic attack action,
		// no basic bolt or arrow ending its flight; the Hunter's eagle held back): what they lose then, the skill took.
		global::Player hero = Dungeon.Enter(job, 1001, 0, skill, true);
		hero.m_hp = hero.m_fullhp = 1e6f;
		string name = DataLoader.m_CharacterSkill.GetCharacterSkill().GetSkill(skill).engname;
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.IO.TextWriter was = UnityEngine.Player.Out;
		UnityEngine.Player.Out = log;
		bool cast = false, landed = false;
		try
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
			// The hero's basic bolts and arrows in flight (a skill's carry its SkillDamageInfo): one that is gone (or, a bolt,
			// flagged for removal) after a frame may have struck in it.
			System.Func<System.Collections.Generic.HashSet<Object>> shots = () => new System.Collections.Generic.HashSet<Object>(
				Object.FindObjectsOfType<ShotObject>().Where(o => o.GetType() == typeof(ShotObject) && o.goShotter == hero.gameObject && !o.removeflag).Cast<Object>()
				.Concat(Object.FindObjectsOfType<HunterShotOBJ>().Where(o => o.cSkillDamageInfo == null && o.m_Shotter == hero.gameObject)));
			System.Func<bool> blow = () => hero.m_action == Actor.Action.Attack1 || hero.m_action == Actor.Action.Attack2 || hero.m_action == Actor.Action.Attack3;
			float at = -10f, t = 0f, prev = goblins.Sum(g => g.m_hp);
			bool wasBlow = false;
			System.Collections.Generic.HashSet<Object> flying = shots();
			Dungeon.RunUntil(() =>
			{
				t += UnityEngine.Player.FrameTime;
				hero.m_mp = hero.m_fullmp;
				if (hero.m_eSKILL_COMPELET == global::Player.E_SKILL_COMPELET.Ing && hero.m_SkillInfo != null && hero.m_SkillInfo.engname == name && t - at > 2f)
				{
					cast = true;
					at = t;
				}
				float sum = goblins.Sum(g => g.m_hp);
				bool isBlow = blow();
				System.Collections.Generic.HashSet<Object> now = shots();
				bool shotGone = flying.Any(o => !now.Contains(o));
				if (sum < prev && t - at <= 2f && !isBlow && !wasBlow && !shotGone)
					landed = true;
				prev = sum;
				wasBlow = isBlow;
				flying = now;
				return landed;
			}, 60f);
		}
		finally
		{
			UnityEngine.Player.Out = was;
		}
		string text = log.ToString();
		Assert.False(text.Contains("Exception"), text.Length > 4000 ? text.Substring(0, 4000) : text);
		Assert.True(cast, name + " is cast on auto");
		Assert.True(landed, name + " lands damage");
	}
}
