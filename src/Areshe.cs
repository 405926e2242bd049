/*
 * Drives a boss with a beam attack and summoned minions. PrevInit loads the beam-end effect
 * resource, and Init caches the effect anchor points and pre-creates the summons. Through
 * "skill01", OnSkill_01 deals damage and spawns the beam. UpdateAttack stretches the beam to the
 * target each frame and swaps it for a short-lived end effect when the animation ends. Update
 * tears the beam down when another attack takes over or the boss dies. OnSkill_03 pulls a prepared
 * minion and drops it at an anchor chosen by the event index.
 */
using UnityEngine;

public class Areshe : Enemy
{
	/// <summary>
	/// Prototype for the beam-end effect, loaded in PrevInit. New copies are made from it with
	/// Instantiate.
	/// </summary>
	public GameObject m_LineRendererEndRes;
	/// <summary>
	/// Live end effect that follows the target while the beam is up.
	/// </summary>
	private GameObject m_LineRendererEnd;
	/// <summary>
	/// Live beam object, created in OnSkill_01 and destroyed when the beam stops.
	/// </summary>
	private GameObject m_LineRenderer;
	public GameObject m_TempTarget;
	
	private Transform[] m_Effectposition;
	private string[] m_Effects;
	
	public override void PrevInit()
	{
		base.PrevInit();
		
		m_LineRendererEndRes = EffectMgr.Instance.GetEffect("Areshe_Skill01_End", false);						
	}
	
	public override void Init()
	{
		base.Init();
		
		m_Effectposition = GetComponent<EffectChild>().effectposition;
		m_Effects = GetComponent<EffectChild>().effects;
		
		if(m_Data != null)
		{
			// The summon count and mob id come from this enemy's data and go to
			// CreateSummonMonster.
			int Cnt = m_Data.SummonMobCnt;
			int ID  = m_Data.SummonMobID;
			CreateSummonMonster(gameObject ,Cnt,ID);
		}
		else
		{
			Debug.LogWarning("** m_Data is null");
		}
	}		
	
	public override void Update()
	{
		base.Update();
		
		// Removes the beam as soon as the AI's current attack is no longer "skill01", so it cannot
		// linger into other attacks.
		if( m_ai.GetComponent<EnemyAi>().attackanimationname != "skill01")
		{
			if( m_LineRenderer != null )
			{
				Destroy(m_LineRenderer);
				Destroy(m_LineRendererEnd);
			}
			
		}
		if ( m_ai.ActiveStateName == "Die")
		{
			if( m_LineRenderer != null )
			{
				Destroy(m_LineRenderer);
			}
		}
	}
	
	/// <summary>
	/// Empty override, so none of the base class's begin-attack work runs for this enemy.
	/// </summary>
	public override void BeginAttack()
	{		
		
	}
	
	public override void UpdateAttack()
	{
		// Death is checked before any attack handling, so a dead boss raises "DIE" and stops here.
		if( m_hp <= 0.0f)
		{
			m_ai.SendEvent( "DIE" );
			return;
		}		
		
		string animationname = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
		if( animationname == null ) 
		{
			return ;
		}
		
		if (!animation.isPlaying)
		{
			// When skill01 finishes with a beam up, the beam and its follower are swapped for a
			// fresh end effect. The new one lives 5 s on the target at half its controller height.
			if( animationname == "skill01")
			{
				if( m_LineRenderer != null )
				{
					Destroy(m_LineRenderer);
					Destroy(m_LineRendererEnd);
					if(m_target != null)
					{
						GameObject obj = (GameObject)Instantiate(m_LineRendererEndRes);
						obj.AddComponent<RemoveEffectNew>();
						obj.GetComponent<RemoveEffectNew>().m_LifeTime = 5.0f;
						obj.transform.parent = m_target.transform;
						obj.transform.localPosition = new Vector3( 0,m_target.GetComponent<CharacterController>().height * 0.5f,0);						
						obj.GetComponent<ParticleSystem>().startSize = 2;
						obj.layer = LayerMask.NameToLayer("GoInDungeon");
					}
				}			
			}							
			
			// Raised for every attack once its animation stops, skill01 or not.
			m_ai.SendEvent ( "ATTACK_COMPLETED" );
		}
		else
		{
			if( animationname == "skill01")
			{
				lookenemy();
				if( m_LineRenderer != null && m_target != null)
				{
					// Point 1 is the beam object's own position, and point 0 is the target's
					// mid-height. Both are updated every frame, so the line tracks a moving
					// target.
					m_LineRenderer.GetComponent<LineRenderer>().SetPosition(1, m_LineRenderer.transform.position); 
					m_LineRenderer.GetComponent<LineRenderer>().SetPosition(0, new Vector3(m_target.transform.position.x, 
																					m_target.transform.position.y + m_target.GetComponent<Actor>().m_CharacterController.height * 0.5f, 
																				 	m_target.transform.position.z)); 
					m_LineRendererEnd.transform.position = new Vector3(m_target.transform.position.x, 
																		m_target.transform.position.y + m_target.GetComponent<Actor>().m_CharacterController.height * 0.5f, 
																		m_target.transform.position.z);
				}
			}			
		}		
	}
	
	void OnSkill_01()
	{
		bossskill sk = m_skills.getskillfromanimation("skill01");
		
		if(m_target != null)
		{
			float		damage;
			// Damage is weapon damage times the skill rate plus any buff rate, read as a
			// percentage. For example, 100 × (150 + 10) × 0.01 = 160.
			damage = m_fWeaponDamage * (sk.mobskilldata.damagerate + m_fAddBuffWeaponDamageRate) * 0.01f ;
			
			SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();			
			cSkillDamageInfo.Set(sk, gameObject, m_eTeam, damage, gameObject.transform.forward );
			bool	bCritical = false;
			cSkillDamageInfo.Damage = m_target.GetComponent<Actor>().GetDamageCalc( damage, ref bCritical, cSkillDamageInfo.DamageType, gameObject, cSkillDamageInfo.eEffectType, 
																				cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue );
			m_target.GetComponent<Actor>().OnSkillDameage(cSkillDamageInfo, true, true);
			
			// The beam and its end effect are created only when a target exists, and only after
			// the damage is dealt.
			m_LineRenderer = EffectMgr.Instance.GetEffect(m_Effects[0],m_Effectposition[0].position,Quaternion.identity, false);
			m_LineRendererEnd = (GameObject)(Instantiate(m_LineRendererEndRes));
			m_LineRenderer.layer = LayerMask.NameToLayer("GoInDungeon");
			m_LineRendererEnd.layer = LayerMask.NameToLayer("GoInDungeon");
		}
	}
	
	void OnSkill_03(int index)
	{
		// Returns with nothing happening when no prepared summon is free.
		GameObject originalSummonEnemy = GetCanUseSummonObject();
		
        if (originalSummonEnemy == null)
            return;

		Enemy enemyAi = originalSummonEnemy.GetComponent<Enemy>();
 
        InitSummonEnmey(enemyAi);
        DelaySummonMobStart(enemyAi,index);
	}
	
	void DelaySummonMobStart(Enemy enemy,int index)
	{
		enemy.SetVisible(true);
		enemy.gameObject.GetComponent<CharacterController>().enabled=true;
		if( enemy.gameObject.GetComponentInChildren<FS_ShadowSimple>() != null)
		{
			enemy.gameObject.GetComponentInChildren<FS_ShadowSimple>().enabled = true;
		}		

		// Builds a layer mask with only the GROUND bit set for the linecast below.
		LayerMask layer = 1 << LayerMask.NameToLayer ("GROUND");
		RaycastHit hit = new RaycastHit();
		// Anchor slot 13 + index is the spawn point, so index 0 uses slot 13. The linecast looks
		// 999 units straight down for ground.
		if(Physics.Linecast(m_Effectposition[13 + index].transform.position,new Vector3(m_Effectposition[13 + index].transform.position.x,
					m_Effectposition[13 + index].transform.position.y-999,m_Effectposition[13 + index].transform.position.z),out hit,layer))
		{
			// With ground found, the minion goes to the anchor itself rather than the hit point.
			// With no ground, it spawns at the boss's position.
			enemy.gameObject.transform.position = m_Effectposition[13 + index].transform.position;
		}			
		else
		{
			enemy.gameObject.transform.position = transform.position;
		}
		
		enemy.m_ai.SendEvent ( "COME" );			
	}
}
