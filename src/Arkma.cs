/*
 * Controls a fire boss with four skills and a plain fireball attack. BeginAttack prepares each
 * skill by facing a target or recording the charge start. UpdateAttack runs skill03 as a
 * three-stage charge: wind-up, a looping forward rush that drops fire patches and hits actors in
 * front, and a return. It withholds "ATTACK_COMPLETED" until the last stage ends. Animation events
 * call the OnSkill methods to spawn the effect objects that carry the damage. During the charge
 * the boss sits on the "IgnorePlayer" layer, and Update restores "Enemy" once the AI leaves the
 * Attack state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Arkma : Enemy
{
	/// <summary>
	/// Position where the looping charge began, used to cap its distance.
	/// </summary>
	Vector3			m_vBasePos;
	/// <summary>
	/// Time spent in the looping charge, capped at 2 s.
	/// </summary>
	float			m_Cur_Skill03_Life_Time;
	/// <summary>
	/// Where the last fire patch was dropped. A new one is dropped every 0.5 units.
	/// </summary>
	Vector3			m_vFireCreateOffSetPos;

	public override void Update()
	{
		base.Update();
		
		// Puts the layer back if an attack is cut short before the return stage can restore it.
		if( m_ai.ActiveStateName != "Attack" )
		{
			if(gameObject.layer == LayerMask.NameToLayer("IgnorePlayer"))
			{
				gameObject.layer = LayerMask.NameToLayer("Enemy");
			}
		}
	}
	
	public override void BeginAttack()
	{			
		string animationname = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
		if( animationname == null ) 
		{
			return ;
		}
		
		if( animationname == "skill01")
		{
			lookenemy();
		}
		
		if( animationname == "skill02")
		{
			bossskill sk = m_skills.getskillfromanimation("skill02");
			// skill02 faces the nearest actor within the search range rather than the current
			// target.
			Actor searchactor = ZoneMng.Instance.GetMinDistanceActor(this, sk.mobskilldata.SearchRange);	
			if(searchactor != null)
			{
				lookenemy(searchactor.gameObject);
			}
		}
		
		if( animationname == "skill03")
		{
			m_vFireCreateOffSetPos = transform.position;
			gameObject.layer = LayerMask.NameToLayer("IgnorePlayer");
		}
	}

	public override void UpdateAttack()
	{
		string animationname = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
		if( animationname == null ) 
		{
			return ;
		}
		
		if (!animControler.isPlaying)
		{
			//근접
			if( animationname == "skill03" )
			{
				//루핑
				animationname = GetAnimationName("skill03_2cycle");
				// When the skill03 wind-up ends, the looping stage starts and becomes the AI's
				// current attack name. The return skips "ATTACK_COMPLETED", so the attack keeps
				// running.
				animControler.Play(animationname);
				m_ai.GetComponent<EnemyAi>().attackanimationname = animationname;
				
				m_vBasePos = transform.position;
				m_Cur_Skill03_Life_Time = 0.0f;
				return ;
			}
			
			if (animationname == "skill03_3return")
			{
				// Only the end of the return stage restores the normal layer.
				gameObject.layer = LayerMask.NameToLayer("Enemy");
			}						
			
			m_ai.SendEvent ( "ATTACK_COMPLETED" );
		}
		else
		{
			if( animationname == "skill03_2cycle")
			{
				// The rush moves straight along the current forward at this enemy's speed.
				BiUtil.MoveTo( gameObject, gameObject.transform.forward, m_speed);
				m_Cur_Skill03_Life_Time += Time.deltaTime;
				
				// The charge ends after 2 s or once it is more than 7 units from its start,
				// whichever comes first.
				if( (m_Cur_Skill03_Life_Time > 2.0f) || ( Vector3.Distance(transform.position,m_vBasePos) > 7.0f) )
				{
					animationname = GetAnimationName("skill03_3return");
					animControler.Play(animationname);
					m_ai.GetComponent<EnemyAi>().attackanimationname = animationname;
					return;
				}
				
				//불 생성
				if ( Vector3.Distance(transform.position, m_vFireCreateOffSetPos) > 0.5f)
				{
					m_vFireCreateOffSetPos = transform.position;
							
					Transform[] effectposition = GetComponent<EffectChild> ().effectposition;
					string[] effects = GetComponent<EffectChild> ().effects;
										
							// Effect slot 2 is the fire patch. Its shooter is set right away so
							// Arkma_Skill03 can read the caster's damage in its Start.
							int type = 2;
							GameObject obj = EffectMgr.Instance.GetEffect (effects[type],transform.position,effectposition[type].rotation, false);
							obj.GetComponent<Arkma_Skill03>().m_GoShooter = gameObject;
							obj.layer = LayerMask.NameToLayer("GoInDungeon");
				}
				
				List<Actor> allActor    = ZoneMng.Instance.GetAllActor();
				bossskill sk = m_skills.getskillfromanimation("skill03");
				// Runs every frame of the rush, so an actor staying in the cone is hit again each
				// frame.
				for( int i = 0; i < allActor.Count ; i++)
				{
					if(m_eTeam != allActor[i].m_eTeam)
					{
						if (!allActor[i].gameObject.activeInHierarchy)
                    		continue;
							
						if( Vector3.Distance(transform.position,allActor[i].transform.position) < 2.0f )
						{
							Vector3 vDir = allActor[i].transform.position - transform.position;
							vDir.Normalize();
							// Only actors within 2 units and within 45° of facing, a 90° wedge
							// ahead, are hit.
							if( Vector3.Angle(transform.forward, vDir) > 45.0f ) continue;
							
							float damage = m_fWeaponDamage * sk.mobskilldata.damagerate * 0.01f ;
							SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();			
							cSkillDamageInfo.Set(sk, gameObject, m_eTeam, m_fWeaponDamage, gameObject.transform.forward );
							bool	bCritical = false;
							cSkillDamageInfo.Damage = allActor[i].GetDamageCalc( damage, ref bCritical, cSkillDamageInfo.DamageType, gameObject, cSkillDamageInfo.eEffectType, 
																				cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue );
							allActor[i].OnSkillDameage(cSkillDamageInfo, true, true);								
						}
					}
				}				
			}
		}
	}

	void OnSkill_01()
	{
		bossskill sk = m_skills.getskillfromanimation("skill01");		

		if(sk != null && sk.mobskilldata != null)
		{
			// Picks a random actor within the search range, and the strike effect lands on that
			// actor's position.
			Actor target = BiSingleton<ZoneMng>.Instance.GetRandomActor(this , sk.mobskilldata.SearchRange);
			if(target != null)
			{	
					Transform[] effectposition = GetComponent<EffectChild> ().effectposition;
					string[] effects = GetComponent<EffectChild> ().effects;
					
					int type = 0;
					GameObject obj = EffectMgr.Instance.GetEffect (effects[type],effectposition[type].position,effectposition[type].rotation, true);
					// Arkma_Skill01 reads the caster from this shooter to deal its blast damage.
					EffectShooter effectShotter = obj.AddComponent<EffectShooter>();
					effectShotter.goShotter = gameObject;
						                       
		            obj.transform.position = target.transform.position;
					obj.layer = LayerMask.NameToLayer("GoInDungeon");
			}
		}
		else
		{
			Debug.LogWarning("** skill or skill.mobskilldata is null");
		}
	}
	
	void OnSkill_02()
	{
		bossskill sk = m_skills.getskillfromanimation("skill02");
		
		int type = 1;
		Transform[] effectposition = GetComponent<EffectChild> ().effectposition;
		// The fireball is placed and layered before the skill data is checked, so it still appears
		// when the data is missing.
		GameObject fireballObj = EffectMgr.Instance.GetEffect ("FireBall" );
		
		fireballObj.transform.position = effectposition[type].position;
		fireballObj.transform.localRotation = effectposition[type].rotation;
        fireballObj.layer = LayerMask.NameToLayer("GoInDungeon");
		
		// Direction runs from the body toward anchor 1 and is flattened to the ground plane for
		// the shot.
		Vector3 dir =-(transform.position - effectposition[type].position).normalized;
		
		if(sk != null && sk.mobskilldata != null)
		{
			float damage = m_fWeaponDamage * (sk.mobskilldata.damagerate + m_fAddBuffWeaponDamageRate) * 0.01f ;
			SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();			
			cSkillDamageInfo.Set(sk, gameObject, m_eTeam, damage, gameObject.transform.forward );
					
                ShotObject shotObject = fireballObj.GetComponent<ShotObject>();
                shotObject.cSkillDamageInfo = cSkillDamageInfo;
				shotObject.enabled = true;
                shotObject.m_dir = new Vector3(dir.x, 0f, dir.z);
                shotObject.m_limit = 3f;
                shotObject.m_speed = 12f;
                shotObject.goShotter = gameObject;

                // FireBall 의 방향 설정.
                Quaternion q = new Quaternion(0,0,0,0);
						                   
				// Yaw is minus the direction's x-z angle in degrees. For example, dir (0, 0, 1)
				// gives atan2(1, 0) = 90°, so yaw is -90°.
				q.eulerAngles = new Vector3(0, -Mathf.Atan2(dir.z, dir.x) * 180 / Mathf.PI, 0);
						                   
				fireballObj.transform.localRotation = q;
		}
		else
		{
			Debug.LogWarning("** skill or skill.mobskilldata is null");
		}
	}
	
	void OnSkill_04()
	{
		bossskill sk = m_skills.getskillfromanimation("skill04");
		if(sk != null)
		{
			CheckMyBuff(sk);
		}
		
		// Five strikes are staggered 0.2 s apart, from 0.1 s to 0.9 s after the event.
		StartCoroutine(Skill04(0.1f));
		StartCoroutine(Skill04(0.3f));
		StartCoroutine(Skill04(0.5f));
		StartCoroutine(Skill04(0.7f));
		StartCoroutine(Skill04(0.9f));
	}

	IEnumerator Skill04(float fDelay)
	{
			yield return new WaitForSeconds(fDelay);
			int type = 0;
			Transform[] effectposition = GetComponent<EffectChild> ().effectposition;
			string[] effects = GetComponent<EffectChild> ().effects;	
			
			Vector3 vCreatePos = Vector3.zero;
			// With integer arguments, Random.Range excludes the maximum, so offsets are whole
			// numbers from -7 to 6 on x and z.
			vCreatePos.x = Random.Range(-7, 7);
			vCreatePos.z = Random.Range(-7, 7);
			
			GameObject obj = EffectMgr.Instance.GetEffect (effects[type],effectposition[type].position,effectposition[type].rotation, true);
			EffectShooter Shotter = obj.AddComponent<EffectShooter>();
			Shotter.goShotter = gameObject;
		                    
            obj.transform.position = transform.position + vCreatePos;
            obj.layer = LayerMask.NameToLayer("GoInDungeon");
	}
	
	void OnBaseAttack()
    {
        GameObject objFireBall = EffectMgr.Instance.GetEffect("FireBall");
        objFireBall.layer = LayerMask.NameToLayer("GoInDungeon");

        Vector3 ptCreatePos = transform.position;
        // The basic fireball starts at half the controller's height and flies along the boss's
        // facing at speed 8.
        ptCreatePos.y += m_CharacterController.height * 0.5f;
        objFireBall.transform.position = ptCreatePos;

        Vector3 dir = transform.forward;

        ShotObject shotObject = objFireBall.GetComponent<ShotObject>();
        shotObject.enabled = true;
        shotObject.m_dir = new Vector3(dir.x, 0f, dir.z);
        shotObject.m_speed = 8f;
        shotObject.goShotter = gameObject;
        // The basic fireball carries raw weapon damage, with no skill or buff rate applied.
        shotObject.m_dameage = m_fWeaponDamage;

        // FireBall 의 방향 설정.
        Quaternion q = new Quaternion(0, 0, 0, 0);
        q.eulerAngles = new Vector3(0, -Mathf.Atan2(dir.z, dir.x) * 180 / Mathf.PI, 0);

        objFireBall.transform.localRotation = q;
    }
}
