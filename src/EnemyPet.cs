/*
 * Turns a pet into a fighter whose hits are worked out in code rather than by physics. Init strips
 * the attack-collider components and rigidbodies from its children. Update reads the pet's skill
 * key from the key state shared through gamemanager and switches into the skill animation when
 * that key is pressed. The string-parameter handlers apply area damage, show or hide child
 * objects, or spawn projectiles. Each damage value here starts from the weapon damage raised by
 * the buff rate taken as a percentage.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyPet : Pet {
	

	public override void Init()
	{
		base.Init();
		
		// Each collider child is deactivated and loses its attack component and Rigidbody, so it
		// neither triggers hits itself nor gets simulated.
		EnemyAttackCollider[] ecol = GetComponentsInChildren<EnemyAttackCollider>();
		foreach(EnemyAttackCollider emy in ecol){
			emy.gameObject.SetActive(false);
			if(emy.GetComponent<EnemyAttackCollider>() != null){
				Destroy(emy.GetComponent<EnemyAttackCollider>());
			}
			if(emy.GetComponent<Rigidbody>() != null){
				Destroy(emy.GetComponent<Rigidbody>());
			}
		}

	}
	
	public virtual void Update()
	{
		// The press is consumed by writing NonPress back, so one press starts the skill animation
		// once rather than every frame.
		if (gamemanager.Instance.petSkillstatus.ContainsKey(skillKey)) {		
			if(gamemanager.Instance.petSkillstatus[skillKey] == gamemanager.keyStatus.Press){
				
				gamemanager.Instance.petSkillstatus[skillKey] = gamemanager.keyStatus.NonPress;
				m_action = Actor.Action.Frenge;
				animControler.Play(curskill);
			}
		}
		// While Frenge is active, base.Update is skipped entirely. Once the skill clip stops
		// playing, the action returns to Idle and the next frame runs base.Update again.
		if(m_action == Actor.Action.Frenge){
			if(!animControler.IsPlaying(curskill)) { //스킬 깼을때 
				SetAction(Actor.Action.Idle);
			}	
		}
		else {
			base.Update();
		}

	}
	
	public void onColliderAttack( string attackparam ) 
	{
		// Example: weapon damage 100 with a buff rate of 20 gives 100 + 100 × 20 × 0.01 = 120.
		// attackparam is not read.
		float damage = ( m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) );

		List<Actor> AllActors = BiSingleton<ZoneMng>.Instance.GetAllActor();
		foreach ( Actor actor in AllActors )
		{
			if ( actor.gameObject.activeInHierarchy == false )
				continue;
					
			if(GetComponent<Actor>().m_eTeam != actor.m_eTeam)
			{
				
				// Distance is measured on the XZ plane only, so height is ignored. The hit range
				// is the attack point's sphere radius plus the target's CharacterController radius
				// when it has one. Example: radius 1.5 and controller radius 0.5 reach 2 units
				// horizontally.
				Vector3 dist = actor.gameObject.transform.position - attackposition.transform.position;
				float distance = Mathf.Sqrt(dist.x * dist.x + dist.z * dist.z);
				float hitrange = attackposition.GetComponent<SphereCollider>().radius;
				if(actor.gameObject.GetComponent<CharacterController>() != null){
					hitrange = hitrange + actor.gameObject.GetComponent<CharacterController>().radius; // 내 몸과 부딪히는 모든 몬스터...
				}
				if(distance <= hitrange) {
					
					bool bCritical = false;
					float realdamage = actor.GetDamageCalc( damage, ref bCritical, (E_DAMAGE_TYPE) m_Data.AtkAtt, gameObject );
					actor.OnDamage(realdamage, bCritical, 0, 0, Vector3.zero, gameObject);

				}
			}
		}
	}
	

	void OnActiveObject( string param ) 
	{
		// param has the form "childName,true" or "childName,false". Fewer than two fields does
		// nothing, and bool.Parse throws on any other second field.
		string[] temp = param.Split(',');
		if( temp.Length < 2)
			return;
		
		bool bVisible = bool.Parse(temp[1]);
		
		Transform tr = BiUtil.FindChild(transform, temp[0]);
		if( tr != null ) {
			tr.gameObject.SetActive(bVisible);
		}
	}	

	void onFire( string fireparam )	// 투사체
	{
		// fireparam has the form "childName,effectName,speed". Empty entries are dropped, so
		// doubled commas shift the fields. If the named effect is not found, FireBall is used
		// instead.
		string[] sparam = fireparam.Split( new char[]{','},System.StringSplitOptions.RemoveEmptyEntries );
		
		Transform pnt = BiUtil.FindChild(transform, sparam[0] );
		if( pnt != null )
		{
			GameObject go = BiSingleton<EffectMgr>.Instance.GetEffect( sparam[1], false);
			if( go == null )
				go = BiSingleton<EffectMgr>.Instance.GetEffect( "FireBall", false);

			GameObject objClone  = Instantiate( go, pnt.transform.position, pnt.transform.rotation ) as GameObject;	
			objClone.layer = LayerMask.NameToLayer( "GoInDungeon" );
			
			// Points from the pet's origin out through the fire point, with Y later zeroed so the
			// shot travels horizontally.
			Vector3 fdir = -(transform.position - pnt.transform.position).normalized;
			
			ShotObject shotobj = objClone.GetComponent<ShotObject>();         
		
			shotobj.enabled= true;
			shotobj.m_dir = new Vector3(fdir.x, 0f, fdir.z );
			shotobj.m_speed = float.Parse(sparam[2]);  
			shotobj.crashtype = "Player";
			shotobj.goShotter = gameObject;
			shotobj.m_dameage = ( m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f));
			
		}
	}

	void OnSkill( int SkillIndex = 0 )
	{
		// Skill data always comes from pet skill slot 0; SkillIndex is only passed on to the
		// chosen handler. The buff check runs before dispatch, so other skill types only apply the
		// buff.
		if( m_Data != null)
		{						
			int skillid = gamemanager.Instance.GetPetSkill(gameObject,0).id;
			int skilllv = gamemanager.Instance.GetPetSkill(gameObject,0).level;
		
			PatnerActiveSkillData skilldata = DataLoader.m_PatnerActiveSkillDataList.GetData( skillid, skilllv );
			E_PET_SKILL_TYPE skillType = (E_PET_SKILL_TYPE)skilldata.SkillType;
			
			
			CheckMyBuff(gameObject,
						m_Data.SkillID[0], 
						skilldata.Buff, skilldata.BuffTime, skilldata.BuffValue, skilldata.BuffTic,
						skilldata.BuffTarget, skilldata.DamageType, false);
			

			if (skillType == E_PET_SKILL_TYPE.ImmediatelySkill) {
				ImmediatelyDamageSkill( skilldata, SkillIndex );
			}
			else if (skillType == E_PET_SKILL_TYPE.Bullet) {
				BulletSkill( skilldata ,SkillIndex );
			}
			else if ( skillType == E_PET_SKILL_TYPE.Heal) {
				HealSkill( skilldata, SkillIndex );
			}

		}
		else
		{
			Debug.LogWarning( "** m_Data is null" );
		}
	}
	
	/// <summary>
	/// Cubic Bézier point (1−t)³p0 + 3(1−t)²t·p1 + 3(1−t)t²·p2 + t³p3. Here t=0 returns p0, t=1
	/// returns p3, and t=0.5 weights the points 1/8, 3/8, 3/8, 1/8.
	/// </summary>
	Vector3 CalculateBezierPoint( float t, Vector3 p0,Vector3 p1,Vector3 p2,Vector3 p3 )
	{
		float u = 1.0f - t;
		float tt = t*t;
		float uu = u*u;
		float uuu = uu * u;
		float ttt = tt * t;
	
		Vector3 p = uuu * p0;
		p += 3 * uu * t * p1;
		p += 3 * u * tt * p2;
		p += ttt * p3;
	
		return p;
	}
}
