/*
 * Goat enemy whose skill01 turns toward its target and can lunge forward while the clip plays,
 * hitting the current target at close range; skill02 applies a buff through CheckMyBuff.
 * Onmovingflag toggles the lunge.
 */
using UnityEngine;

public class Goat : Enemy
{
	public float m_AttackMoveDist;

	public bool attackmovingflag;

	public override void BeginAttack()
	{
	}

	/// <summary>
	/// Sends DIE first when out of health, then ATTACK_COMPLETED once the clip chosen by EnemyAi
	/// stops playing.
	/// </summary>
	public override void UpdateAttack()
	{
		if (m_hp <= 0f)
		{
			m_ai.SendEvent("DIE");
			return;
		}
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
			if (attackmovingflag)
			{
				// Local forward speed is rotated into the world, scaled by frame time and
				// flattened: m_AttackMoveDist 4 at 0.02 s moves 0.08 units.
				Vector3 motion = new Vector3(0f, 0f, m_AttackMoveDist);
				motion = base.transform.localRotation * motion;
				motion *= Time.deltaTime;
				motion = new Vector3(motion.x, 0f, motion.z);
				BiUtil.MoveTo(base.gameObject, motion);
			}
		}
	}

	private void OnSkill_01()
	{
		bossskill skillfromanimation = m_skills.getskillfromanimation("skill01");
		if (m_target != null)
		{
			// Reach is a third of the scaled first attack region; weapon 200, rate 150 and buff 10
			// give 200*160*0.01 = 320 damage.
			if (Vector3.Distance(base.transform.position, m_target.gameObject.transform.position) <= m_attackregion[0] * m_ScaleAttackRange / 3f && skillfromanimation != null && skillfromanimation.mobskilldata != null)
			{
				float damage = m_fWeaponDamage * (skillfromanimation.mobskilldata.damagerate + m_fAddBuffWeaponDamageRate) * 0.01f;
				SkillDamageInfo skillDamageInfo = new SkillDamageInfo();
				skillDamageInfo.Set(skillfromanimation, base.gameObject, m_eTeam, damage, base.gameObject.transform.forward);
				bool bAvoidStrike = false;
				skillDamageInfo.Damage = m_target.GetComponent<Actor>().GetDamageCalc(damage, ref bAvoidStrike, skillDamageInfo.DamageType, base.gameObject, skillDamageInfo.eEffectType, skillDamageInfo.nEffectLifeTime, skillDamageInfo.nEffectValue);
				m_target.GetComponent<Actor>().OnSkillDameage(skillDamageInfo, true, true);
			}
		}
	}

	private void OnSkill_02()
	{
		bossskill skillfromanimation = m_skills.getskillfromanimation("skill02");
		CheckMyBuff(skillfromanimation);
	}

	private void Onmovingflag(string param)
	{
		// Only the first comma field matters: "1" starts the lunge with skill01's SearchRange as
		// speed, anything else stops it.
		string[] fields = param.Split(new char[1] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
		if (int.Parse(fields[0]) == 1)
		{
			attackmovingflag = true;
			bossskill skillfromanimation = m_skills.getskillfromanimation("skill01");
			if (skillfromanimation != null && skillfromanimation.mobskilldata != null)
			{
				m_AttackMoveDist = skillfromanimation.mobskilldata.SearchRange;
			}
			else
			{
				Debug.LogWarning("** m_target is null");
			}
		}
		else
		{
			attackmovingflag = false;
		}
	}
}
