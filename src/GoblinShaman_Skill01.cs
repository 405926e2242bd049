/*
 * Area effect spawned by the goblin shaman's skill01: after a 1 s start delay it damages every
 * active opponent within 3 horizontal units, repeating each attacktick until destroyed after its
 * lifetime. Damage is fixed at Start from the shooter's weapon damage, skill rate and buff rate.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoblinShaman_Skill01 : MonoBehaviour
{
	private Enemy m_Enemy;

	private bossskill m_MobSkillData;

	public GameObject m_GoShooter;

	public float m_lifetime = -1f;

	private float m_fDamage;

	public float m_repeattime;

	private float m_time;

	public float m_startdelaytime;

	public float m_curstartdelaytime;

	private void Start()
	{
		// m_GoShooter must already be assigned, as GoblinShaman does right after fetching the
		// effect.
		m_Enemy = m_GoShooter.GetComponent<Enemy>();
		m_MobSkillData = m_Enemy.m_skills.getskillfromanimation("skill01");
		m_fDamage = m_GoShooter.GetComponent<Actor>().m_fWeaponDamage * (m_MobSkillData.mobskilldata.damagerate + m_GoShooter.GetComponent<Actor>().m_fAddBuffWeaponDamageRate) * 0.01f;
		// These writes change the skill data object returned for skill01, so every reader of that
		// skill sees lifetime 3, tick 1 and range 3.
		m_MobSkillData.mobskilldata.lifetime = 3f;
		m_MobSkillData.mobskilldata.attacktick = 1f;
		m_MobSkillData.mobskilldata.attackrage = 3f;
		m_lifetime = m_MobSkillData.mobskilldata.lifetime;
		m_startdelaytime = 1f;
		m_repeattime = m_MobSkillData.mobskilldata.attacktick;
		Object.Destroy(base.gameObject, m_MobSkillData.mobskilldata.lifetime);
	}

	private void Update()
	{
		m_curstartdelaytime += Time.deltaTime;
		if (m_curstartdelaytime < m_startdelaytime)
		{
			return;
		}
		// Damage lands on frames where the timer sits at zero: first when the delay ends, then
		// after each tick reset; with a 1 s tick and 3 s life that is about two hits.
		if (m_time == 0f)
		{
			List<Actor> allActor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
			bool bAvoidStrike = false;
			for (int i = 0; i < allActor.Count; i++)
			{
				if (allActor[i].m_eTeam == m_Enemy.m_eTeam)
				{
					continue;
				}
				if (!allActor[i].gameObject.activeInHierarchy)
				{
					continue;
				}
				// Heights are dropped, so a target below the effect still counts.
				float distance = Vector3.Distance(new Vector3(base.transform.position.x, 0f, base.transform.position.z), new Vector3(allActor[i].transform.position.x, 0f, allActor[i].transform.position.z));
				if (distance < m_MobSkillData.mobskilldata.attackrage)
				{
					SkillDamageInfo skillDamageInfo = new SkillDamageInfo();
					skillDamageInfo.Set(m_MobSkillData, m_GoShooter, m_Enemy.m_eTeam, m_fDamage, m_GoShooter.transform.forward);
					skillDamageInfo.Damage = allActor[i].GetDamageCalc(m_fDamage, ref bAvoidStrike, skillDamageInfo.DamageType, m_GoShooter, skillDamageInfo.eEffectType, skillDamageInfo.nEffectLifeTime, skillDamageInfo.nEffectValue);
					allActor[i].OnSkillDameage(skillDamageInfo, true, true);
				}
			}
		}
		m_time += Time.deltaTime;
		if (m_time >= m_repeattime)
		{
			m_time = 0f;
		}
	}
}
