/*
 * A boss projectile for skill01 that flies straight ahead and damages the first opposing actor it
 * touches, then destroys itself. Start resolves the shooter, its Enemy component and the skill01
 * record, and fixes the damage once. Update moves the projectile and OnTriggerEnter applies the
 * hit.
 */
using UnityEngine;

public class Rakusan_Skill01 : MonoBehaviour {
	
	public GameObject Shooter{
		
		get { return m_GoShooter;	}
		
		set	{	m_GoShooter = value;	}
	}
	
	bossskill m_MobSkillData;	
	GameObject m_GoShooter;
	Enemy m_Enemy;
	float m_fDamage;
	
	// Use this for initialization
	void Start () 
	{
		EffectShooter pEff = GetComponent<EffectShooter>();
		if( pEff != null )
		{
			// A shooter taken from EffectShooter replaces any shooter set through the Shooter
			// property. Without EffectShooter, the property's value is kept.
			m_GoShooter = gameObject.GetComponent<EffectShooter>().goShotter;
		}
		else
		{
			Debug.LogWarning("** EffectShooterComponent is null");
		}
	
		if( m_GoShooter != null )
		{
			m_Enemy = m_GoShooter.GetComponent<Enemy>();
		}
		else
		{
			Debug.LogWarning("** m_GoShooter is null");
		}
	
		if( m_Enemy != null && m_Enemy.m_skills !=null)
		{
			m_MobSkillData = m_Enemy.m_skills.getskillfromanimation( "skill01" );	
		}
		else
		{
			// Without an Enemy shooter or its skill table, the projectile is removed at once and
			// the rest of Start does not run.
			Destroy(gameObject);
			return ;	
		}
		
		if( m_GoShooter != null )
		{
			Actor pActor = m_GoShooter.GetComponent<Actor>();
			if( pActor != null )
			{
				if( m_MobSkillData != null && m_MobSkillData.mobskilldata != null)
				{
        			// Weapon damage times the skill rate as a percentage, with no buff term:
        			// weapon 80 and rate 125 give 100.
        			m_fDamage = pActor.m_fWeaponDamage*(m_MobSkillData.mobskilldata.damagerate*0.01f);
				}
				else
				{
					Debug.LogWarning("** m_MobSkillData or m_MobSkillData.mobskilldata is null");
				}
			}
			else
			{
				Debug.LogWarning("** ActorComponent is null");	
			}
		}
		else
		{
			Debug.LogWarning("** m_GoShooter is null");
		}
		
		RemoveEffectNew pRemove = gameObject.AddComponent<RemoveEffectNew>();
		// The RemoveEffectNew component gets a 2-second lifetime. The object itself is destroyed
		// after 3 seconds if it never hits.
		pRemove.m_LifeTime = 2.0f;
		Destroy(gameObject, 3.0f );
	}
	
	void Update () 
	{
		if( m_MobSkillData != null && m_MobSkillData.mobskilldata != null)
		{	
			// Speed is set to 12 on the shared skill record every frame, so the projectile moves
			// 12 units per second along its facing.
			m_MobSkillData.mobskilldata.bulletspeed = 12f;
    		transform.position += transform.forward*m_MobSkillData.mobskilldata.bulletspeed*Time.deltaTime;
		}
	}
	   
	public virtual void OnTriggerEnter(Collider col)
	{
		if( col.gameObject.GetComponent<Actor>() == null )
			return;
			
		if( m_Enemy == null )
			return;
		
		if( col.gameObject.GetComponent<Actor>() != null && m_Enemy.m_eTeam != col.gameObject.GetComponent<Actor>().m_eTeam)
		{
			Actor pActor = col.gameObject.GetComponent<Actor>();	
			if( pActor != null )
			{				
				SkillDamageInfo sskill = new SkillDamageInfo();
				sskill.Set( m_MobSkillData, m_GoShooter, m_Enemy.m_eTeam, m_fDamage, m_GoShooter.transform.forward );
				bool isCri = false;
				sskill.Damage = pActor.GetDamageCalc( m_fDamage, ref isCri, sskill.DamageType, m_GoShooter, sskill.eEffectType, sskill.nEffectLifeTime, sskill.nEffectValue );
				pActor.OnSkillDameage( sskill, true, true );
				
				Destroy(gameObject);
			}
		}	
	}
}
