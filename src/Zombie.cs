/*
 * Zombie, an Enemy whose skill01 melee hit faces the target while the animation plays and damages
 * it only if it is within the skill's search range.
 */
using UnityEngine;

public class Zombie : Enemy
{
	public override void UpdateAttack()
	{
		string animationName = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
		if (animationName != null)
		{
			if (!animControler.IsPlaying(animationName))
			{
				m_ai.SendEvent("ATTACK_COMPLETED");
			}
			else if (animationName == "skill01")
			{
				lookenemy();
			}
		}
	}

	private void OnSkill_01()
	{
		bossskill skillAni = m_skills.getskillfromanimation("skill01");
		if (m_target != null && skillAni != null && skillAni.mobskilldata != null)
		{
			if (Vector3.Distance(base.transform.position, m_target.gameObject.transform.position) <= skillAni.mobskilldata.SearchRange)
			{
				float damage = m_fWeaponDamage * (skillAni.mobskilldata.damagerate + m_fAddBuffWeaponDamageRate) * 0.01f;
				SkillDamageInfo skillDamageInfo = new SkillDamageInfo();
				skillDamageInfo.Set(skillAni, base.gameObject, m_eTeam, damage, base.gameObject.transform.forward);
				// The damage from Set is applied directly, with no GetDamageCalc step; weapon 80,
				// rate 100 and buff 25 give 100.
				m_target.GetComponent<Actor>().OnSkillDameage(skillDamageInfo, true, true);
			}
		}
		else
		{
			Debug.LogWarning("** m_target or cMobSkillData or cMobSkillData.mobskilldata is null");
		}
	}
}
