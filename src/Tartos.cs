/*
 * Tartos boss skills: skill03 is a charge, where BeginAttack locks the nearest actor within 5
 * units and UpdateAttack moves toward it while hitting everything within 2 units every half
 * second; skill01 fires a projectile effect that deals its own damage, and skill02 strikes every
 * actor within the skill's search range with an effect on each. UpdateAttack also reports
 * ATTACK_COMPLETED to the AI once the attack animation stops.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tartos : Enemy
{
	/// <summary>
	/// Charge target chosen in BeginAttack; when it is null the boss doesn't move but the timed
	/// hits still run.
	/// </summary>
	private Actor m_TargetSkill03;

	/// <summary>
	/// Countdown to the next charge hit; reset to 0.5 after each hit and not reset in BeginAttack,
	/// so leftover time carries into the next charge.
	/// </summary>
	private float m_damageTick = 0.5f;

	public override void BeginAttack()
	{
		string animationName = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
		if (animationName == null)
		{
			return;
		}
		if (animationName == "skill03")
		{
			bossskill bossskill = m_skills.getskillfromanimation("skill03");
			m_TargetSkill03 = BiSingleton<ZoneMng>.Instance.GetMinDistanceActor(this, 5f);
		}
	}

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
			return;
		}
		if (animationName == "skill03")
		{
			m_damageTick -= Time.deltaTime;
			bossskill bossskill = m_skills.getskillfromanimation("skill03");
			if (m_TargetSkill03 != null)
			{
				Vector3 vector = m_TargetSkill03.transform.position - base.transform.position;
				vector.Normalize();
				BiUtil.MoveTo(base.gameObject, vector * m_speed * 1f * Time.deltaTime);
			}
			// Damage rate is a percentage: weapon damage 200 at rate 150 gives 300 per hit.
			float damage = m_fWeaponDamage * bossskill.mobskilldata.damagerate * 0.01f;
			if (m_damageTick < 0f)
			{
				List<Actor> distanceActors = BiSingleton<ZoneMng>.Instance.GetDistanceActors(this, 2f);
				for (int i = 0; i < distanceActors.Count; i++)
				{
					SkillDamageInfo skillDamageInfo = new SkillDamageInfo();
					// Knockback direction is the reverse of each victim's own facing, not the
					// direction from the boss.
					skillDamageInfo.Set(bossskill, base.gameObject, m_eTeam, damage, -distanceActors[i].transform.forward);
					bool isCri = false;
					// GetDamageCalc yields the final damage, which replaces the raw value set by
					// Set before it is applied.
					skillDamageInfo.Damage = distanceActors[i].GetDamageCalc(damage, ref isCri, skillDamageInfo.DamageType, base.gameObject, skillDamageInfo.eEffectType, skillDamageInfo.nEffectLifeTime, skillDamageInfo.nEffectValue);
					distanceActors[i].OnSkillDameage(skillDamageInfo, true, true);
				}
				m_damageTick = 0.5f;
			}
		}
	}

	private void OnSkill_01()
	{
		int effectIndex = 0;
		Transform[] effectposition = GetComponent<EffectChild>().effectposition;
		string[] effects = GetComponent<EffectChild>().effects;
		bossskill skillAni = m_skills.getskillfromanimation("skill01");
		Actor maxDistanceSkillTargets = GetMaxDistanceSkillTargets();
		if (maxDistanceSkillTargets != null)
		{
			lookenemy(maxDistanceSkillTargets.gameObject);
		}
		GameObject effect = BiSingleton<EffectMgr>.Instance.GetEffect(effects[effectIndex], effectposition[effectIndex].position, effectposition[effectIndex].rotation, true);
		// The projectile reads its damage and skill data from this shooter in its Start, so it
		// must be set right after spawning.
		effect.GetComponent<Tartos_Skill01>().Shooter = base.gameObject;
		effect.layer = LayerMask.NameToLayer("GoInDungeon");
	}

	private void OnSkill_02()
	{
		bossskill skillAni = m_skills.getskillfromanimation("skill02");
		// Skill02 uses the third configured effect slot, spawned at that slot's transform and then
		// moved under each target, 0.1 above its position.
		int effectIndex = 2;
		Transform[] effectposition = GetComponent<EffectChild>().effectposition;
		string[] effects = GetComponent<EffectChild>().effects;
		if (skillAni != null && skillAni.mobskilldata != null)
		{
			float damage = m_fWeaponDamage * skillAni.mobskilldata.damagerate * 0.01f;
			List<Actor> distanceActors = BiSingleton<ZoneMng>.Instance.GetDistanceActors(this, skillAni.mobskilldata.SearchRange);
			for (int i = 0; i < distanceActors.Count; i++)
			{
				GameObject effect = BiSingleton<EffectMgr>.Instance.GetEffect(effects[effectIndex], effectposition[effectIndex].position, effectposition[effectIndex].rotation, true);
				effect.layer = LayerMask.NameToLayer("GoInDungeon");
				effect.transform.position = distanceActors[i].transform.position + new Vector3(0f, 0.1f, 0f);
				SkillDamageInfo skillDamageInfo = new SkillDamageInfo();
				skillDamageInfo.Set(skillAni, base.gameObject, m_eTeam, damage, -distanceActors[i].transform.forward);
				bool isCri = false;
				skillDamageInfo.Damage = distanceActors[i].GetDamageCalc(damage, ref isCri, skillDamageInfo.DamageType, base.gameObject, skillDamageInfo.eEffectType, skillDamageInfo.nEffectLifeTime, skillDamageInfo.nEffectValue);
				distanceActors[i].OnSkillDameage(skillDamageInfo, true, true);
			}
		}
		else
		{
			Debug.LogWarning("** skill or skill.mobskilldata is null");
		}
	}
}
