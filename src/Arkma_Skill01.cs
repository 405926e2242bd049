/*
 * Single blast for the fire boss's first skill, created with an EffectShooter that names the
 * caster. In Start it computes damage from the caster's "skill01" rate with no buff bonus. It hits
 * every active opposing actor within the attack range once, then gives the effect a 2 s lifetime.
 * Update does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class Arkma_Skill01 : MonoBehaviour {
	
	public float m_DestroyTime;
	
	bossskill m_MobSkillData;
	GameObject m_GoShooter;
	Enemy m_Enemy;
	
	float m_fDamage ;
        
	// Use this for initialization
	void Start ()
    {
        m_GoShooter 	= GetComponent<EffectShooter>().goShotter;
        m_Enemy         = m_GoShooter.GetComponent<Enemy>();
        m_MobSkillData  = m_Enemy.m_skills.getskillfromanimation("skill01");		
						
		// Damage runs only when the skill data exists, but the lifetime below is set either way.
		if ( m_MobSkillData != null && m_MobSkillData.mobskilldata != null )
		{
			m_fDamage       = m_GoShooter.GetComponent<Actor>().m_fWeaponDamage * m_MobSkillData.mobskilldata.damagerate * 0.01f ;
			
			List<Actor> allActor    = ZoneMng.Instance.GetAllActor();					  
			for( int i = 0 ; i < allActor.Count;i++ )
			{
				if ( allActor[i].m_eTeam == m_Enemy.m_eTeam )
					continue;
					
				if (!allActor[i].gameObject.activeInHierarchy)
                   	continue;
					
				// Uses full 3D distance, unlike the fire patches, which measure only x and z.
				if( Vector3.Distance(transform.position,allActor[i].transform.position) < m_MobSkillData.mobskilldata.attackrage )
				{
					SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();			
					// The hit direction is the reverse of each victim's own facing rather than
					// anything based on the blast's position.
					cSkillDamageInfo.Set(m_MobSkillData, m_GoShooter, m_Enemy.m_eTeam, m_fDamage, -allActor[i].transform.forward );
			
			        // 데미지 처리.
					bool	bCritical = false;
					cSkillDamageInfo.Damage = allActor[i].GetDamageCalc( m_fDamage, ref bCritical, cSkillDamageInfo.DamageType, m_GoShooter, cSkillDamageInfo.eEffectType, 
                                                                        cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue );
					allActor[i].OnSkillDameage(cSkillDamageInfo, true, true);
				}
			}

		}
		
		GetComponent<RemoveEffectNew>().m_LifeTime = 2;

	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
