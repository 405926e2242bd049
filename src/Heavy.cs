/*
 * Heavy enemy whose skill01 keeps facing its target while the clip plays and whose skill02 hits
 * every active opponent within 5 units, then kills itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class Heavy : Enemy
{
	/// <summary>
	/// Unlike Goat, there is no health check before testing whether the clip has ended.
	/// </summary>
	public override void UpdateAttack()
	{
		string animationName = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
		if (animationName == null)
		{
			return;
		}
		if (!animControler.IsPlaying(animationName))
		{
			m_ai.SendEvent("ATTACK_COMPLETED");
		}
		else if (animationName == "skill01")
		{
			lookenemy();
		}
	}

	private void OnSkill_01()
	{
	}

	private void OnSkill_02()
	{
		bossskill skillfromanimation = m_skills.getskillfromanimation("skill02");
		List<Actor> allActor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		for (int i = 0; i < allActor.Count; i++)
		{
			if (m_eTeam == allActor[i].m_eTeam)
			{
				continue;
			}
			if (!allActor[i].gameObject.activeInHierarchy)
			{
				continue;
			}
			if (Vector3.Distance(base.transform.position, allActor[i].transform.position) <= 5f)
			{
				// Same formula per target: weapon 100, rate 200 and buff 0 give 200 damage.
				float damage = m_fWeaponDamage * (skillfromanimation.mobskilldata.damagerate + m_fAddBuffWeaponDamageRate) * 0.01f;
				SkillDamageInfo skillDamageInfo = new SkillDamageInfo();
				skillDamageInfo.Set(skillfromanimation, base.gameObject, m_eTeam, damage, base.gameObject.transform.forward);
				bool bAvoidStrike = false;
				skillDamageInfo.Damage = allActor[i].GetDamageCalc(damage, ref bAvoidStrike, skillDamageInfo.DamageType, base.gameObject, skillDamageInfo.eEffectType, skillDamageInfo.nEffectLifeTime, skillDamageInfo.nEffectValue);
				allActor[i].OnSkillDameage(skillDamageInfo, true, true);
			}
		}
		// Health drops to zero and DIE is sent after the blast, so skill02 always ends this enemy.
		m_hp = 0f;
		m_ai.SendEvent("DIE");
	}
}
