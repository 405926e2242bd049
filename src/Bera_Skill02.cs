/*
 * Applies damage over time to actors of other teams within a flat XZ radius. Start finds the
 * shooter through EffectShooter and reads skill02 data for damage, lifetime, tick interval and
 * radius. Update hits once whenever time is zero, then resets time after repeattime seconds, so
 * the first hit lands on the first frame. The object destroys itself after lifetime seconds when
 * that is positive.
 */
using UnityEngine;

public class Bera_Skill02 : MonoBehaviour {
	private bossskill m_MobSkillData;
	private GameObject m_GoShooter;
	private Enemy m_Enemy;
	private float m_fDamage;
	/// <summary>
	/// The -1 default means no timed destruction unless the skill data supplies a positive
	/// lifetime.
	/// </summary>
	public float lifetime = -1;
	private float time;
	public float repeattime;
		
	void Start()
	{
		EffectShooter efcShooer = gameObject.GetComponent<EffectShooter>();
		if(efcShooer != null)
			m_GoShooter = efcShooer.goShotter;
		else
		{
		}
		
		if(m_GoShooter != null)
			m_Enemy = m_GoShooter.GetComponent<Enemy>();
		else
		{
		}
		
		if ( m_Enemy != null )
		{
			m_MobSkillData = m_Enemy.m_skills.getskillfromanimation("skill02");
		}
		else
		{
		}
		
		if(m_MobSkillData != null && m_MobSkillData.mobskilldata != null)
		{
			// Damage is weapon damage times (damagerate + buff rate) percent, computed once at
			// start.
			m_fDamage = 
				m_GoShooter.GetComponent<Actor>().m_fWeaponDamage * (m_MobSkillData.mobskilldata.damagerate + m_GoShooter.GetComponent<Actor>().m_fAddBuffWeaponDamageRate)* 0.01f;
			lifetime = m_MobSkillData.mobskilldata.lifetime;
			repeattime = m_MobSkillData.mobskilldata.attacktick;
			// The collider radius is also read in Update as the hit radius.
			gameObject.GetComponent<SphereCollider>().radius = m_MobSkillData.mobskilldata.attackrage;
		}
		else
		{
		}
		time = 0;
		
		if(lifetime > 0)
			Destroy(this.gameObject,lifetime);		
	}
	
	void Update()
	{
		// With no shooter found, the area never deals damage.
		if(m_GoShooter == null)
			return;
		
		// The exact zero check works because the reset below sets time to exactly 0.
		if(time == 0)
		{
			System.Collections.Generic.List<Actor> actors = BiSingleton<ZoneMng> .Instance.GetAllActor(false);
			if(actors != null)
            {
				for(int i = 0; i < actors.Count; i++)
                {
					if(actors[i].m_eTeam == m_GoShooter.GetComponent<Actor>().m_eTeam)
						continue;
					
					if(actors[i].gameObject.activeInHierarchy == false)
						continue;
					
					Vector3 offset = actors[i].transform.position - transform.position;
					float len = Mathf.Sqrt(offset.x * offset.x + offset.z * offset.z);
					float radius = gameObject.GetComponent<SphereCollider>().radius;
					if(len < radius)
                    {
						SkillDamageInfo inf = new SkillDamageInfo();
                        inf.Set(m_MobSkillData, m_GoShooter, m_Enemy.m_eTeam, m_fDamage, m_GoShooter.transform.forward);
						if (actors[i])
                        {
                            bool bDummy = false;
                            inf.Damage = actors[i].GetDamageCalc(m_fDamage, ref bDummy, inf.DamageType, m_GoShooter, inf.eEffectType, inf.nEffectLifeTime, inf.nEffectValue);
							actors[i].OnSkillDameage(inf,true,true);
						}
					}
				}
			}
		}
		
		time += Time.deltaTime;
		
		// A repeattime of 0 resets the timer every frame, so hits land every frame.
		if(time >= repeattime)
			time = 0;
	}
}
