/*
 * Goblin thief whose skill02 runs in a random direction at extra speed for 2 s and then restores
 * full health, while skill01 hits the nearest opponent in range.
 */
using UnityEngine;

public class GoblinThief : Enemy
{
	private float m_MovingTime;

	private Vector3 m_MoveDir = Vector3.zero;

	public override void BeginAttack()
	{
		string animationName = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
		if (animationName == null)
		{
			return;
		}
		if (animationName == "skill02")
		{
			m_MovingTime = 0f;
			// Integer Range(-1, 2) yields -1, 0 or 1 per axis, giving one of eight directions once
			// the zero vector becomes +z.
			m_MoveDir.x = UnityEngine.Random.Range(-1, 2);
			m_MoveDir.z = UnityEngine.Random.Range(-1, 2);
			if (m_MoveDir.x == 0f && m_MoveDir.z == 0f)
			{
				m_MoveDir.z = 1f;
			}
			base.transform.LookAt(base.transform.position + m_MoveDir);
		}
	}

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
		else if (animationName == "skill02")
		{
			// Moves at 1.5 times normal speed, re-facing the run direction every frame.
			BiUtil.MoveTo(base.gameObject, m_MoveDir, m_speed * 1.5f);
			base.transform.LookAt(base.transform.position + m_MoveDir);
			m_MovingTime += Time.deltaTime;
			// After 2 s the run ends: health refills to m_fullhp and the attack completes even if
			// the clip still plays.
			if (m_MovingTime > 2f)
			{
				m_hp = m_fullhp;
				m_MoveDir = Vector3.zero;
				m_MovingTime = 0f;
				m_ai.SendEvent("ATTACK_COMPLETED");
			}
		}
	}

	private void OnSkill_01()
	{
		bossskill skillfromanimation = m_skills.getskillfromanimation("skill01");
		if (skillfromanimation != null && skillfromanimation.mobskilldata != null)
		{
			// The closest actor within SearchRange per ZoneMng; nothing happens when there is
			// none.
			Actor minDistanceActor = BiSingleton<ZoneMng>.Instance.GetMinDistanceActor(this, skillfromanimation.mobskilldata.SearchRange);
			if (minDistanceActor != null)
			{
				float damage = m_fWeaponDamage * (skillfromanimation.mobskilldata.damagerate + m_fAddBuffWeaponDamageRate) * 0.01f;
				SkillDamageInfo skillDamageInfo = new SkillDamageInfo();
				skillDamageInfo.Set(skillfromanimation, base.gameObject, m_eTeam, damage, base.gameObject.transform.forward);
				bool bAvoidStrike = false;
				skillDamageInfo.Damage = minDistanceActor.GetDamageCalc(damage, ref bAvoidStrike, skillDamageInfo.DamageType, base.gameObject, skillDamageInfo.eEffectType, skillDamageInfo.nEffectLifeTime, skillDamageInfo.nEffectValue);
				minDistanceActor.OnSkillDameage(skillDamageInfo, true, true);
			}
		}
	}
}
