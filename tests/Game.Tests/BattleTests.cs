using System;
using System.Linq;
using Xunit;
using GameObject = UnityEngine.GameObject;
using Animation = UnityEngine.Animation;

/// <summary>
/// The rules the fight rests on, run through the game's own Actor and Player code: the armour
/// formula of Player.GetDamageCalc and its 70% cap, a buff's life time (Actor.SetBuffStatus and
/// UpdateBuffStatus), and the actor state bits.
/// </summary>
[Collection("Engine")]
public class BattleTests
{
	/// <summary>
	/// An actor with nothing of its own: Actor's own code only.
	/// </summary>
	class PlainActor : Actor
	{
	}

	static void EnsureGameManager()
	{
		if (gamemanager.Instance == null)
			new GameObject("gamemanager").AddComponent<gamemanager>();
	}

	static T MakeActor<T>(string name, int level) where T : Actor
	{
		GameObject go = new GameObject(name);
		// AnimationControler, which every actor adds on Awake, looks for the model's Animation.
		go.AddComponent<Animation>();
		T actor = go.AddComponent<T>();
		actor.m_Level = level;
		return actor;
	}

	static Player MakeHero(string name, int level)
	{
		Player hero = MakeActor<Player>(name, level);
		// No critical hits: both rolls need chance >= a roll in [0, 100).
		hero.m_CriticalChance = -1000f;
		hero.m_AddCriticalChange = 0f;
		return hero;
	}

	[Fact]
	public void DefenceCutsPhysicalDamageByDefOverDefPlus500LevelPlus5000()
	{
		EnsureGameManager();
		Player attacker = MakeHero("attacker", 10);
		Player defender = MakeHero("defender", 10);
		defender.m_fDefence = 5000f;

		bool critical = true;
		float damage = defender.GetDamageCalc(1000f, ref critical, E_DAMAGE_TYPE.Physical, attacker.gameObject, null, null, null);

		// 5000 / (500 * 10 + 5000 + 5000) = 33.3% off.
		Assert.False(critical);
		Assert.Equal(1000f * (1f - 5000f / 15000f), damage, 2);
	}

	[Fact]
	public void HigherLevelAttackerLosesTwoPointsOfDefencePerLevel()
	{
		EnsureGameManager();
		Player attacker = MakeHero("attacker", 15);
		Player defender = MakeHero("defender", 10);
		defender.m_fDefence = 5000f;

		bool critical = false;
		float damage = defender.GetDamageCalc(1000f, ref critical, E_DAMAGE_TYPE.Physical, attacker.gameObject, null, null, null);

		// 5000 / (7500 + 5000 + 5000) = 28.57%, minus 2 points for each of the 5 levels = 18.57%.
		float def = 5000f / 17500f * 100f - 10f;
		Assert.Equal(1000f * (1f - def * 0.01f), damage, 2);
	}

	[Fact]
	public void DefendersCriticalDefenceCutsAPlayersCriticalHit()
	{
		EnsureGameManager();
		Player attacker = MakeHero("attacker", 10);
		Player defender = MakeHero("defender", 10);
		// Both critical rolls hit and add nothing, so only the critical defence changes the damage.
		attacker.m_CriticalChance = 1000f;
		attacker.m_CriticalDamage = 0f;
		defender.m_CriDef = 0.5f;

		bool critical = false;
		float damage = defender.GetDamageCalc(1000f, ref critical, E_DAMAGE_TYPE.Physical, attacker.gameObject, null, null, null);

		Assert.True(critical);
		Assert.Equal(500f, damage, 2);
	}

	[Fact]
	public void ACriticalHitIsMarkedAndAddsItsDamageOnce()
	{
		EnsureGameManager();
		Player attacker = MakeHero("attacker", 10);
		Player defender = MakeHero("defender", 10);
		attacker.m_CriticalDamage = 100f;

		// Both rolls certain: the critical damage (+100%) is added once.
		attacker.m_CriticalChance = 1000f;
		bool critical = false;
		float both = defender.GetDamageCalc(1000f, ref critical, E_DAMAGE_TYPE.Physical, attacker.gameObject, null, null, null);
		Assert.True(critical);
		Assert.Equal(2000f, both, 2);

		// Only the roll with the kill bonus (m_AddCriticalChange, as AddCriBuffer gives it) certain: still a critical hit.
		attacker.m_CriticalChance = -50f;
		attacker.m_AddCriticalChange = 1000f;
		critical = false;
		float first = defender.GetDamageCalc(1000f, ref critical, E_DAMAGE_TYPE.Physical, attacker.gameObject, null, null, null);
		Assert.True(critical);
		Assert.Equal(2000f, first, 2);
	}

	[Fact]
	public void DefenceNeverCutsMoreThanSeventyPercent()
	{
		EnsureGameManager();
		Player attacker = MakeHero("attacker", 1);
		Player defender = MakeHero("defender", 1);
		defender.m_fDefence = 10000000f;

		bool critical = false;
		float physical = defender.GetDamageCalc(1000f, ref critical, E_DAMAGE_TYPE.Physical, attacker.gameObject, null, null, null);
		// Elements take half the armour cut, so 35% at the cap, before resistances (0 here).
		float fire = defender.GetDamageCalc(1000f, ref critical, E_DAMAGE_TYPE.Fire, attacker.gameObject, null, null, null);

		Assert.Equal(300f, physical, 2);
		Assert.Equal(650f, fire, 2);
	}

	[Fact]
	public void BuffLastsItsLifeTimeThenGoes()
	{
		EnsureGameManager();
		PlainActor actor = MakeActor<PlainActor>("buffed", 1);

		BUFF_STATUS buff = new BUFF_STATUS();
		buff.eType = E_BUFF_TYPE.Defence;
		buff.nSkillID = 1;
		buff.fSkillVal = 10f;
		buff.fLifeTime = 1.0f;
		buff.fBaseLifeTime = 1.0f;
		actor.SetBuffStatus(buff, null);

		Assert.True(actor.IsBuff(E_BUFF_TYPE.Defence));
		Assert.Equal(10f, actor.GetBuff(E_BUFF_TYPE.Defence).fSkillValBase);

		// One frame gives Time.deltaTime its frame length.
		UnityEngine.Player.FrameTime = 0.1f;
		UnityEngine.Player.Step(1);

		for (int i = 0; i < 5; i++)
			actor.UpdateBuffStatus();
		Assert.True(actor.IsBuff(E_BUFF_TYPE.Defence));
		Assert.InRange(actor.GetBuff(E_BUFF_TYPE.Defence).fLifeTime, 0.45f, 0.55f);

		// The same buff from the same skill again only restores its life time.
		BUFF_STATUS again = buff.Clone();
		again.fLifeTime = 1.0f;
		actor.SetBuffStatus(again, null);
		Assert.Single(actor.m_LstBuff);
		Assert.Equal(1.0f, actor.GetBuff(E_BUFF_TYPE.Defence).fLifeTime, 3);

		for (int i = 0; i < 11; i++)
			actor.UpdateBuffStatus();
		Assert.False(actor.IsBuff(E_BUFF_TYPE.Defence));
		Assert.Empty(actor.m_LstBuff);
	}

	[Fact]
	public void ARootCastAgainStillGivesTheSpeedBack()
	{
		EnsureGameManager();
		PlainActor actor = MakeActor<PlainActor>("rooted", 1);
		actor.m_speed = 4f;
		GameObject effect = new GameObject("P_Root3");

		// Two roots in a row (Eorr's skill hits again before the first ends): the speed comes back when the last ends.
		actor.DontMove(0.5f, effect);
		UnityEngine.Player.Step(3);
		actor.DontMove(0.5f, effect);
		Assert.Equal(0f, actor.m_speed);
		for (int i = 0; i < 300 && actor.m_speed == 0f; i++)
			UnityEngine.Player.Step(1);
		Assert.Equal(4f, actor.m_speed);
	}

	[Fact]
	public void PassiveBuffNeverRunsOut()
	{
		EnsureGameManager();
		PlainActor actor = MakeActor<PlainActor>("passive", 1);

		BUFF_STATUS buff = new BUFF_STATUS();
		buff.eType = E_BUFF_TYPE.MoveSpeed;
		buff.fLifeTime = 0.1f;
		buff.isPassive = true;
		actor.SetBuffStatus(buff, null);

		UnityEngine.Player.FrameTime = 0.1f;
		UnityEngine.Player.Step(1);
		for (int i = 0; i < 5; i++)
			actor.UpdateBuffStatus();

		Assert.True(actor.IsBuff(E_BUFF_TYPE.MoveSpeed));
		Assert.False(buff.IsLife());
	}

	[Fact]
	public void ActorStateBitsAreSetAndClearedOneByOne()
	{
		PlainActor actor = MakeActor<PlainActor>("states", 1);

		actor.AddActorState(E_ACTOR_STATE.NoDamage | E_ACTOR_STATE.NoTarget);
		Assert.True(actor.IsActorState(E_ACTOR_STATE.NoDamage));
		Assert.True(actor.IsActorState(E_ACTOR_STATE.NoTarget));
		Assert.False(actor.IsActorState(E_ACTOR_STATE.Death));

		actor.ClearActorState(E_ACTOR_STATE.NoDamage);
		Assert.False(actor.IsActorState(E_ACTOR_STATE.NoDamage));
		Assert.True(actor.IsActorState(E_ACTOR_STATE.NoTarget));

		actor.OnIgnorDamage(1);
		Assert.True(actor.IsActorState(E_ACTOR_STATE.NoDamage));

		actor.ClearActorStateAll();
		Assert.False(actor.IsActorState(E_ACTOR_STATE.NoDamage));
		Assert.False(actor.IsActorState(E_ACTOR_STATE.NoTarget));
	}

	[Fact]
	public void ActorStatesAreDistinctBitsOfAUint()
	{
		E_ACTOR_STATE[] states = Enum.GetValues(typeof(E_ACTOR_STATE)).Cast<E_ACTOR_STATE>().Where(s => s != E_ACTOR_STATE.None).ToArray();
		uint seen = 0;
		foreach (E_ACTOR_STATE s in states)
		{
			uint bit = (uint)s;
			Assert.True(bit != 0 && (bit & (bit - 1)) == 0, s + " is not a single bit");
			Assert.True((seen & bit) == 0, s + " shares a bit");
			seen |= bit;
		}
	}

	[Fact]
	public void MonsterStatsAreReadOncePerColumnInto23Slots()
	{
		// MonsterDataList reads the first 23 E_ENEMY_STAT values, by name, into eEneymyStat[23].
		var names = Enum.GetValues(typeof(E_ENEMY_STAT)).Cast<E_ENEMY_STAT>().Take(23).Select(s => s.ToString()).ToList();
		Assert.Equal(23, names.Distinct().Count());
		Assert.All(Enum.GetValues(typeof(MonsterStruct)).Cast<MonsterStruct>(), s => Assert.InRange((int)s, 0, 22));
		Assert.Equal((int)E_ENEMY_STAT.knockBackResi, (int)E_ENEMY_STAT.Levitation_Resist);
	}

	[Fact]
	public void SkillInfoCloneOwnsItsArrays()
	{
		skillinfo info = new skillinfo();
		info.nEffectValue[0] = 5f;
		info.eEffectType[1] = E_SKILL_EFFECT_TYPE.WeapnDamagePercentPerSec;

		skillinfo copy = info.Clone();
		copy.nEffectValue[0] = 9f;

		Assert.Equal(5f, info.nEffectValue[0]);
		Assert.Equal(E_SKILL_EFFECT_TYPE.WeapnDamagePercentPerSec, copy.eEffectType[1]);
		Assert.Equal(3, skillinfo.MAX_SKILL_EFFECT);
		Assert.Equal(skillinfo.MAX_SKILL_EFFECT, SkillData.MAX_SKILL_EFFECT);
		// A skill effect slot that is a buff carries that buff's number (Actor.CheckBuff casts it).
		Assert.Equal(E_BUFF_TYPE.WeapnDamagePercentPerSec, (E_BUFF_TYPE)E_SKILL_EFFECT_TYPE.WeapnDamagePercentPerSec);
	}
}
