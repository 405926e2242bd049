/*
 * Ground effect for Grafell's skill01 that snaps onto a random active opponent at start and lives
 * m_DestroyTime seconds. Its SphereCollider radius grows to 10 over the first half of that time,
 * and about every half second it damages each opponent closer than the current radius. Damage is
 * fixed in Start from the shooter's weapon damage, skill rate and buff rate.
 */
using System.Collections.Generic;
using UnityEngine;

public class Grafell_Skill01 : MonoBehaviour
{
	private bossskill m_MobSkillData;

	private GameObject m_GoShooter;

	private Enemy m_Enemy;

	private SphereCollider m_SphereCollider;

	private float m_fDamage;

	public float m_time;

	public float m_DestroyTime = 10f;

	public float m_DamageTicktime;

	private float m_DamageTick = 0.5f;

	private void Start()
	{
		// The shooter comes from EffectShooter.goShotter; each later lookup runs only if the
		// previous one found something.
		EffectShooter effectShooter = GetComponent<EffectShooter>();
		if (effectShooter != null)
		{
			m_GoShooter = GetComponent<EffectShooter>().goShotter;
		}
		if (m_GoShooter != null)
		{
			m_Enemy = m_GoShooter.GetComponent<Enemy>();
		}
		if (m_Enemy != null)
		{
			m_MobSkillData = m_Enemy.m_skills.getskillfromanimation("skill01");
		}
		if (m_MobSkillData != null && m_MobSkillData.mobskilldata != null)
		{
			m_fDamage = m_GoShooter.GetComponent<Actor>().m_fWeaponDamage * (m_MobSkillData.mobskilldata.damagerate + m_GoShooter.GetComponent<Actor>().m_fAddBuffWeaponDamageRate) * 0.01f;
		}
		m_SphereCollider = GetComponent<SphereCollider>();
		List<Actor> allActor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		List<Transform> targets = new List<Transform>();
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
			targets.Add(allActor[i].gameObject.transform);
		}
		// Lifted 0.05 units above the chosen target; with no opponents the effect stays where it
		// spawned.
		if (targets.Count > 0)
		{
			int index = Random.Range(0, targets.Count);
			base.transform.position = targets[index].position + new Vector3(0f, 0.05f, 0f);
		}
		Object.Destroy(base.gameObject, m_DestroyTime);
	}

	private void Update()
	{
		m_time += Time.deltaTime;
		m_DamageTicktime += Time.deltaTime;
		if (!(m_time < m_DestroyTime))
		{
			return;
		}
		// Growth is linear to full size at half the lifetime: with m_DestroyTime 10 the radius is
		// 5 at 2.5 s and 10 from 5 s on.
		m_SphereCollider.radius = 10f * Mathf.Min(m_time * 2f / m_DestroyTime, 1f);
		// Must exceed 0.5 s, then the tick timer restarts at zero.
		if (!(m_DamageTicktime > m_DamageTick))
		{
			return;
		}
		m_DamageTicktime = 0f;
		List<Actor> allActor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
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
			// Full 3D distance against the radius decides hits, not collider contacts.
			if (Vector3.Distance(base.gameObject.transform.position, allActor[i].gameObject.transform.position) < m_SphereCollider.radius)
			{
				SkillDamageInfo skillDamageInfo = new SkillDamageInfo();
				skillDamageInfo.Set(m_MobSkillData, m_GoShooter, m_Enemy.m_eTeam, m_fDamage, m_GoShooter.transform.forward);
				bool bAvoidStrike = false;
				skillDamageInfo.Damage = allActor[i].GetDamageCalc(m_fDamage, ref bAvoidStrike, skillDamageInfo.DamageType, m_GoShooter, skillDamageInfo.eEffectType, skillDamageInfo.nEffectLifeTime, skillDamageInfo.nEffectValue);
				allActor[i].OnSkillDameage(skillDamageInfo, true, true);
			}
		}
	}
}
