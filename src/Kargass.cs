/*
 * Runs this boss's attack phase. BeginAttack resets the steering state whenever the "skill01"
 * animation starts. UpdateAttack runs each frame of the attack. It steers the enemy toward the
 * actor returned by GetMinDistanceSkillTargets at fixed points in skill01, and it sends
 * ATTACK_COMPLETED to the AI once the animation stops. The OnSkill_ methods are animation events.
 * Three of them damage actors in a frontal cone, and the skill03 one also heals the enemy. The
 * skill04 event hands its skill to CheckMyBuff. m_nChangeDir and m_vChangeDir are the state that
 * BeginAttack and UpdateAttack share.
 */
using UnityEngine;

public class Kargass : Enemy
{
	/// <summary>
	/// Counts the re-aim points already taken in skill01, from 0 to 4. The points fall after 5, 6,
	/// 7 and 8 seconds, and each fires once because it requires the previous count.
	/// </summary>
	private int m_nChangeDir = 0;
	/// <summary>
	/// Normalized direction toward the last chosen target. Each skill01 frame it is scaled by
	/// m_speed and frame time, and zero means the enemy stands still.
	/// </summary>
	private Vector3 m_vChangeDir = Vector3.zero;
	public override void BeginAttack()
	{
		string anim = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
		if (anim == null)
			return ;

		if (anim == "skill01")
		{
			// Resetting here lets every new skill01 run its re-aim sequence again. Without it the
			// counter would stay at 4 and the old direction would be reused until the 9-second
			// cutoff.
			m_nChangeDir = 0;
			m_vChangeDir = Vector3.zero;
		}
	}
	
	public override void UpdateAttack()
	{
		string anim = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
		if (anim == null)
			return ;

		// Once the attack animation has stopped, the AI is told the attack is over, and the return
		// skips movement for this frame.
		if (animControler.IsPlaying(anim) == false)
		{
			m_ai.SendEvent("ATTACK_COMPLETED");
			return ;
		}

		if (anim == "skill01")
		{
			// Because of the else-if chain and the counter check, at most one re-aim happens per
			// frame. If the first frame seen is at 6.5 s with the count at 0, that frame takes
			// step 1, and the next frame, still past 6 s, takes step 2.
			if (animation[anim].time > 5.0f && m_nChangeDir == 0)
			{
				m_nChangeDir = 1;
				Actor target = GetMinDistanceSkillTargets();
				lookenemy(target.gameObject);

				// The full 3D offset is normalized, so the movement speed comes only from m_speed
				// and not from how far away the target is.
				m_vChangeDir = (target.transform.position - transform.position);
				m_vChangeDir.Normalize();
			}
			else if (animation[anim].time > 6.0f && m_nChangeDir == 1)
			{
				m_nChangeDir = 2;
				Actor target = GetMinDistanceSkillTargets();
				lookenemy(target.gameObject);

				m_vChangeDir = (target.transform.position - transform.position);
				m_vChangeDir.Normalize();
			}
			else if (animation[anim].time > 7.0f && m_nChangeDir == 2)
			{
				m_nChangeDir = 3;
				Actor target = GetMinDistanceSkillTargets();
				lookenemy(target.gameObject);

				m_vChangeDir = (target.transform.position - transform.position);
				m_vChangeDir.Normalize();
			}
			else if (animation[anim].time > 8.0f && m_nChangeDir == 3)
			{
				m_nChangeDir = 4;
				Actor target = GetMinDistanceSkillTargets();
				lookenemy(target.gameObject);

				m_vChangeDir = (target.transform.position - transform.position);
				m_vChangeDir.Normalize();
			}
			else if (animation[anim].time > 9.0f)
			{
				m_vChangeDir = Vector3.zero;
			}

			// Movement is applied on every skill01 frame. Before 5 seconds the direction is the
			// zero vector set by BeginAttack, so nothing moves.
			BiUtil.MoveTo(gameObject, m_vChangeDir * Time.deltaTime * m_speed);
		}
	}

	//////////////////////////////////////////////////////////////////////////
	//AnimationEvent.
	void OnSkill_01()
	{
		bossskill skill = m_skills.getskillfromanimation("skill01");
		if (skill != null && skill.mobskilldata != null)
		{
			// Damage is weapon damage scaled by damagerate as a percentage. For example, 200
			// weapon damage with damagerate 150 gives 200 * 150 * 0.01 = 300.
			float damageMax = m_fWeaponDamage * skill.mobskilldata.damagerate * 0.01f;

			// Actors are gathered within twice the skill's attackrage, then narrowed to a cone.
			System.Collections.Generic.List<Actor> targets = BiSingleton<ZoneMng>.Instance.GetDistanceActors(this, skill.mobskilldata.attackrage * 2.0f);
			for (var i = 0; i < targets.Count; ++i)
			{
				//forward 조사
				Vector3 vDir = targets[i].m_Transform.position - transform.position;
				vDir.Normalize();
				// Vector3.Angle is unsigned, so rejecting anything above 60 degrees keeps a
				// 120-degree cone centred on the enemy's forward.
				if (Vector3.Angle(transform.forward, vDir) > 60.0f)
					continue;


				SkillDamageInfo dmginfo = new SkillDamageInfo();
				dmginfo.Set(skill, gameObject, m_eTeam, damageMax, transform.forward);

				bool isCritical = false;
				// The per-target result replaces the damage given to Set, and the critical flag is
				// not read afterwards.
				dmginfo.Damage = targets[i].GetDamageCalc(damageMax, ref isCritical, dmginfo.DamageType, gameObject, dmginfo.eEffectType, dmginfo.nEffectLifeTime, dmginfo.nEffectValue);
				targets[i].OnSkillDameage(dmginfo, true, true);
			}
		}
		else
		{
			Debug.LogWarning("** skill or skill.mobskilldata is null");
		}
	}


	//////////////////////////////////////////////////////////////////////////
	//AnimationEvent.
	void OnSkill_02()
	{
		// Same cone attack as OnSkill_01, using the "skill02" entry.
		bossskill skill = m_skills.getskillfromanimation("skill02");
		if (skill != null && skill.mobskilldata != null)
		{
			float damageMax = m_fWeaponDamage * skill.mobskilldata.damagerate * 0.01f;

			System.Collections.Generic.List<Actor> targets = BiSingleton<ZoneMng>.Instance.GetDistanceActors(this, skill.mobskilldata.attackrage * 2.0f);
			for (var i = 0; i < targets.Count; ++i)
			{
				//forward 조사
				Vector3 vDir = targets[i].m_Transform.position - transform.position;
				vDir.Normalize();
				if (Vector3.Angle(transform.forward, vDir) > 60.0f)
					continue;


				SkillDamageInfo dmginfo = new SkillDamageInfo();
				dmginfo.Set(skill, gameObject, m_eTeam, damageMax, transform.forward);

				bool isCritical = false;
				dmginfo.Damage = targets[i].GetDamageCalc(damageMax, ref isCritical, dmginfo.DamageType, gameObject, dmginfo.eEffectType, dmginfo.nEffectLifeTime, dmginfo.nEffectValue);
				targets[i].OnSkillDameage(dmginfo, true, true);
			}
		}
		else
		{
			Debug.LogWarning("** skill or skill.mobskilldata is null");
		}
	}


	//////////////////////////////////////////////////////////////////////////
	//AnimationEvent.
	void OnSkill_03()
	{
		bossskill skill = m_skills.getskillfromanimation("skill03");
		if (skill != null && skill.mobskilldata != null)
		{
			float damageMax = m_fWeaponDamage * skill.mobskilldata.damagerate * 0.01f;

			//전방 몬스터.
			System.Collections.Generic.List<Actor> targets = BiSingleton<ZoneMng>.Instance.GetDistanceActors(this, skill.mobskilldata.attackrage * 2.0f);
			for (var i = 0; i < targets.Count; ++i)
			{
				//forward 조사
				Vector3 vDir = targets[i].m_Transform.position - transform.position;
				vDir.Normalize();
				if (Vector3.Angle(transform.forward, vDir) > 60.0f)
					continue;

				SkillDamageInfo dmginfo = new SkillDamageInfo();
				dmginfo.Set(skill, gameObject, m_eTeam, damageMax, transform.forward);

				bool isCritical = false;
				dmginfo.Damage = targets[i].GetDamageCalc(damageMax, ref isCritical, dmginfo.DamageType, gameObject, dmginfo.eEffectType, dmginfo.nEffectLifeTime, dmginfo.nEffectValue);
				targets[i].OnSkillDameage(dmginfo, true, true);

				//흡수는 피격 성공의 경우만 !!.. 
				m_hp += dmginfo.Damage * 0.3f;
				// After each hit the enemy heals by 30% of that target's final damage. Hits of 100
				// and 50 add 45 in total, and hit points are capped here at m_fullhp.
				if (m_hp >= m_fullhp)
					m_hp = m_fullhp;
			}
		}
		else
		{
			Debug.LogWarning("** skill or skill.mobskilldata is null");
		}
	}


	//////////////////////////////////////////////////////////////////////////
	//AnimationEvent.
	void OnSkill_04()
	{
		bossskill skill = m_skills.getskillfromanimation("skill04");
		// The looked-up skill is passed on as is, even when the lookup found nothing.
		CheckMyBuff(skill);
	}

}
