/*
 * Damage zone for the boss's second skill, spawned with an EffectShooter that names the caster.
 * Start reads "skill02" data from that caster to get damage, lifetime, tick interval and radius.
 * It also schedules the zone's destruction. Update pulses damage into every active opposing actor
 * inside the radius whenever the tick timer sits at zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class Areshe_Skill02 : MonoBehaviour
{
	bossskill m_MobSkillData;
	/// <summary>
	/// Starts at -1. A lifetime of zero or less from the data leaves the zone alive indefinitely.
	/// </summary>
	public float lifetime = -1;
	GameObject m_GoShooter;
	Enemy	   m_Enemy;
	float 	   m_fDamage ;
	
	float 	   time;
	public float repeattime;
	float 	   m_fAttackRange;
	// Use this for initialization
	void Start ()
	{
		m_GoShooter = gameObject.GetComponent<EffectShooter>().goShotter;
		m_Enemy = m_GoShooter.GetComponent<Enemy>();
		m_MobSkillData = m_Enemy.m_skills.getskillfromanimation("skill02");
		// Damage is fixed once at spawn from the caster's weapon damage and its skill plus buff
		// rates, as a percentage.
		m_fDamage = m_GoShooter.GetComponent<Actor>().m_fWeaponDamage * (m_MobSkillData.mobskilldata.damagerate + m_GoShooter.GetComponent<Actor>().m_fAddBuffWeaponDamageRate) * 0.01f;
		
		lifetime = m_MobSkillData.mobskilldata.lifetime;
		repeattime = m_MobSkillData.mobskilldata.attacktick;
		m_fAttackRange = m_MobSkillData.mobskilldata.attackrage;
		time = 0.0f;
		
		if ( lifetime > 0.0f )
        {
			Destroy(gameObject,lifetime);
        }
	}
	
	// Update is called once per frame
	
	void Update ()
	{
		// The timer is exactly 0 on the first frame and on the frame after each reset, so a pulse
		// lands then. With a 0.5 s tick, pulses fall at 0 s and then about every 0.5 s plus one
		// frame.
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
					// Distance uses only x and z, so height is ignored. An actor 1 unit away and 3
					// units up counts as 1.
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
		if( time >= repeattime)
		{
			time = 0;
		}
	}
}
