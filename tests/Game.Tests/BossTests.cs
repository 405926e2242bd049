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
}
