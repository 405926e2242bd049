/*
 * Fire patch dropped along the fire boss's charge. Its shooter must be assigned by the spawner
 * before Start runs. Start fixes a 2 s lifetime, a 0.5 s tick and a 2-unit radius, with damage
 * from the caster's "skill03" and buff rates. Update damages active opposing actors within that
 * horizontal radius on each tick, giving about four pulses before the patch is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class Arkma_Skill03 : MonoBehaviour
{
	bossskill m_MobSkillData;
	/// <summary>
	/// Public because Arkma sets it right after creating the patch, since no EffectShooter is added
	/// here.
	/// </summary>
	public GameObject m_GoShooter;
	Enemy m_Enemy;
	
	float m_fDamage ;	
	float time;
	float repeattime;
	float m_fAttackRange;
	float lifetime = -1;
	// Use this for initialization
	void Start ()
    {
        m_Enemy         = m_GoShooter.GetComponent<Enemy>();
        m_MobSkillData  = m_Enemy.m_skills.getskillfromanimation("skill03");		
						
		m_fDamage       = m_GoShooter.GetComponent<Actor>().m_fWeaponDamage * (m_MobSkillData.mobskilldata.damagerate + m_GoShooter.GetComponent<Actor>().m_fAddBuffWeaponDamageRate) * 0.01f;
		
		lifetime = 2;
		repeattime = 0.5f;
		m_fAttackRange = 2;
		time = 0.0f;
		
		if ( lifetime > 0.0f )
        {
			Destroy(gameObject,lifetime);
        }
	}
	
	
	void Update ()
	{
		// A pulse fires on frames where the timer is exactly 0, which is the first frame and the
		// frame after each reset.
		if( time == 0)
		{            
			List<Actor> allActor = ZoneMng.Instance.GetAllActor();
			if( allActor != null )
	        {
		        for( int i = 0 ; i < allActor.Count;i++ )
				{
					if ( allActor[i].m_eTeam == m_GoShooter.GetComponent<Actor>().m_eTeam )
						continue;
					
					if (!allActor[i].gameObject.activeInHierarchy)
                    	continue;
					
					Vector3 Delta = allActor[i].transform.position - transform.position;
					// Only x and z count, so actors above or below the patch are still hit within
					// 2 units.
					float distance = Mathf.Sqrt(Delta.x * Delta.x + Delta.z * Delta.z);
					if ( distance < m_fAttackRange )
					{
						SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();			
						cSkillDamageInfo.Set(m_MobSkillData, m_GoShooter, m_Enemy.m_eTeam, m_fDamage, m_GoShooter.transform.forward );
					
						if ( allActor[i] )
                    	{
							bool	bCritical = false;
							cSkillDamageInfo.Damage = allActor[i].GetDamageCalc( m_fDamage, ref bCritical, cSkillDamageInfo.DamageType, m_GoShooter, cSkillDamageInfo.eEffectType, 
                                                                                    cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue );
							allActor[i].OnSkillDameage(cSkillDamageInfo, true, true);
						}
					}
				}
			}
		}
		
		time += Time.deltaTime;
		// The reset to zero arms the next pulse for the following frame.
		if( time >= repeattime)
		{
			time = 0;
		}
	}
}
