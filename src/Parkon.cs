/*
 * Controls a melee pet. Its basic attack hits enemies inside a sphere around its attack position
 * and can knock them back; its first skill hits around a target point; its second passes buff data
 * with the pet as target and queues a follow-up strike. Update reads no keys: it runs CheckSkill
 * and holds the pet in Frenge while skill01, skill02 or skill021 plays, then returns it to Idle.
 * Skill slot 1 plays skill021 again ten seconds later, and onSkill021 deals that follow-up damage
 * from slot 1's row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Parkon : Pet
{
	//near 00point
	public Transform skilltargetposition;
	
	public Parkon()
	{
		
	}
	public override void PrevInit ()
	{
		base.PrevInit ();
		m_speed = 2.5f;
	}
	public override void Update()
	{
		CheckSkill();
		
		//Frenge command after waiting and return to general operation possible
		if( m_action == Action.Frenge ) 
		{
			if( animControler.IsPlaying("skill01") 
				|| animControler.IsPlaying("skill02")
					|| animControler.IsPlaying("skill021") )
			{
				return;
			}
			
			SetAction( Action.Idle );
		}
		
		base.Update();
	}
	
	#region//animation event of pet's
	void onAttack(int type)
	{//I usually attack by this event is issued
		float attackdamage =  m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f;

		// I have found my attack targets
		List<Actor> EnemyList = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
			
		bool bBlowAttack = false;
		float fBlowDistance = 0f;
		
		// Push data for the current animation, when present, pauses the animation for StiffTime
		// and rolls once against BlowChance, so one swing knocks back either all enemies hit or
		// none. With BlowChance 0.3, a roll of 0.25 knocks back.
		CharacterPushType pushData = gamemanager.Instance.getpushdata(player,currentanimationname);
		if(pushData != null)
		{
			animControler.Pause(pushData.StiffTime);
			
			if(Random.Range(0f,1f)<=pushData.BlowChance)
			{
				bBlowAttack = true;
				fBlowDistance = pushData.Distance;
			}
		}
		
		
		foreach( Actor aEnemy in EnemyList )
		{
			if(!aEnemy.gameObject.activeInHierarchy)
			{
				continue;
			}
			
			if(GetComponent<Actor>().m_eTeam != aEnemy.m_eTeam)
			{
				#region
				
				// and soot the distance between attack target setting search
				Vector3 vecTarget = aEnemy.gameObject.transform.position - attackposition.transform.position;
				float fxDist = Mathf.Sqrt(vecTarget.x * vecTarget.x + vecTarget.z * vecTarget.z );
				float fRadius = attackposition.GetComponent<SphereCollider>().radius;	
				
				// The reach is the radius of the SphereCollider on attackposition, compared with
				// horizontal distance only.
				if( fxDist <= fRadius )
				{
					if(bBlowAttack
						&& aEnemy.gameObject.GetComponent<Enemy>() != null)
					{
						// Plans a navmesh path with area mask 255 from the enemy to a point
						// fBlowDistance behind its own facing, and moves the enemy to the path's
						// last corner, so it stops where the route ends. Only actors with an Enemy
						// component are pushed.
						NavMesh.CalculatePath(aEnemy.transform.position,
							aEnemy.transform.position - aEnemy.transform.forward * fBlowDistance,
							255, aEnemy.gameObject.GetComponent<Enemy>()._path);

						if(aEnemy.gameObject.GetComponent<Enemy>()._path.corners.Length > 0)
						{
							aEnemy.gameObject.transform.position 
								= aEnemy.gameObject.GetComponent<Enemy>()._path.corners[aEnemy.gameObject.GetComponent<Enemy>()._path.corners.Length - 1];
						}
					}
					
					//a critical hit and whether the defense
					bool bCritical = false;
					// Without m_Data, the raw damage is applied with bCritical false and a warning
					// is logged.
					float fDamage = attackdamage;
					if( m_Data != null )
					{
						fDamage = aEnemy.GetDamageCalc(attackdamage, ref bCritical
							, (E_DAMAGE_TYPE)m_Data.AtkAtt,gameObject);
					}
					else
					{
						Debug.LogWarning("** m_Data is null");
					}

					aEnemy.OnDamage(fDamage, bCritical,0f,0f, Vector3.zero, gameObject);
				}
				#endregion
			}
		}			
	}

	void onlookTarget()
	{
		if( m_Data != null )
		{
			int skillID = m_Data.SkillID[0];
			
			Actor actor = null;
			
				// Faces the actor ZoneMng reports as nearest; nothing happens when there is none.
				actor = BiSingleton<ZoneMng>.Instance.GetMinDistanceActor(this);
			
			if( actor != null ) 
			{
				lookenemy( actor.gameObject );
			}
		}
		else
		{
			Debug.LogWarning("** m_Data is null");
		}
	}
	
	void onSkill(int index)
	{
		int Skillid = 0;
		int Skilllevl = 0;
		if( m_Data != null )
		{
			if(index == 0)
			{
				// Turns toward the nearest actor before striking.
				onlookTarget();
				float attackdamage =  m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f;

		        List<Actor> EnemyList = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
				
				Skillid = gamemanager.Instance.GetPetSkill( gameObject , index ).id;
				Skilllevl = gamemanager.Instance.GetPetSkill( gameObject , index ).level;
				PatnerActiveSkillData attacker = DataLoader.m_PatnerActiveSkillDataList.GetData(Skillid,Skilllevl);
		       
				foreach( Actor aEnemy in EnemyList )
				{
					if(!aEnemy.gameObject.activeInHierarchy)
					{
						continue;
					}
					
					if(GetComponent<Actor>().m_eTeam != aEnemy.m_eTeam)
					{
						
						Vector3 vecTarget = aEnemy.gameObject.transform.position - skilltargetposition.transform.position;
						float fxDist = Mathf.Sqrt( vecTarget.x * vecTarget.x + vecTarget.y * vecTarget.y + vecTarget.z * vecTarget.z );
						
						// Slot 0 uses a fixed 3.5-unit radius around skilltargetposition, not the
						// row's AtkArea.
						if( fxDist < 3.5f )
						{
 							// Recomputed for each target as buffed weapon damage times the Damage
 							// percent, then passed through the target's calculation, which may set
 							// bCritical.
 							attackdamage = (m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) * (attacker.Damage * 0.01f);
							bool bCritical = false;
							attackdamage = aEnemy.GetDamageCalc(attackdamage, ref bCritical, (E_DAMAGE_TYPE)attacker.DamageType, gameObject);
							
							SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
							cSkillDamageInfo.Set(attacker,gameObject,m_eTeam,attackdamage, gameObject.transform.forward);
							aEnemy.OnSkillDameage(cSkillDamageInfo,true,true);
						}						
					}
				}
			}
			else if(index == 1)
			{
   
				Skillid = gamemanager.Instance.GetPetSkill( gameObject , index ).id;
				Skilllevl =gamemanager.Instance.GetPetSkill( gameObject , index ).level;
				PatnerActiveSkillData attacker = DataLoader.m_PatnerActiveSkillDataList.GetData(Skillid,Skilllevl);
				
				// Passes the row's buff arrays with the pet's own gameObject as the first
				// argument.
				CheckMyBuff(gameObject, Skillid, attacker.Buff,attacker.BuffTime,attacker.BuffValue,
					attacker.BuffTic,attacker.BuffTarget,attacker.DamageType,false);

				// Queues skill021 to start 10 seconds later.
				StartCoroutine(AddPlayAnimation_Skill02());
			}
		}
		else
		{
			Debug.LogWarning("** m_Data is null");
		}
	}
	
	IEnumerator AddPlayAnimation_Skill02()
	{
		// After the wait the pet re-enters Frenge and skill021 plays; Update then holds the pet
		// until that clip ends.
		yield return new WaitForSeconds(10f);
		
		m_action = Action.Frenge;
		animControler.Play("skill021");
	}
	void onSkill021()
	{
		float attackdamage =  0f;

		List<Actor> EnemyList = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
			
		int Skillid = gamemanager.Instance.GetPetSkill( gameObject , 1 ).id;
		int Skilllevl = gamemanager.Instance.GetPetSkill( gameObject , 1 ).level;
		
		PatnerActiveSkillData attacker = DataLoader.m_PatnerActiveSkillDataList.GetData(Skillid,Skilllevl);
		foreach( Actor aEnemy in EnemyList )
		{
			if(!aEnemy.gameObject.activeInHierarchy)
			{
				continue;
			}
			
			if(GetComponent<Actor>().m_eTeam != aEnemy.m_eTeam)
			{
				// and soot the distance between attack target setting search
				Vector3 vecTarget = aEnemy.gameObject.transform.position - skilltargetposition.transform.position;
				float fxDist = Mathf.Sqrt( vecTarget.x * vecTarget.x + vecTarget.y * vecTarget.y + vecTarget.z * vecTarget.z );
				
				// The radius is the larger of 3 and AtkArea: AtkArea 2 gives 3, AtkArea 5 gives 5.
				float fRadius = attacker.AtkArea;
				if( fxDist < Mathf.Max(3f,fRadius) )
				{
					// Damage is scaled by slot 1's Damage percent, then by the target's
					// calculation.
					attackdamage = (m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) * (attacker.Damage * 0.01f);
					bool bCritical = false;
					attackdamage = aEnemy.GetDamageCalc(attackdamage, ref bCritical, (E_DAMAGE_TYPE)attacker.DamageType, gameObject);
					
					SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
					cSkillDamageInfo.Set(attacker,gameObject,m_eTeam,attackdamage, gameObject.transform.forward);
					aEnemy.OnSkillDameage(cSkillDamageInfo,true,true);
				}						
			}	
		}			
	}
	public override void OnPassive ()
	{
		// Assumes m_SkillLV covers every index of m_Data.SkillID; rows that are missing or not
		// passive are skipped.
		for (int i = 0; i < m_Data.SkillID.Length; ++i)
		{
			PatnerActiveSkillData attacker = DataLoader.m_PatnerActiveSkillDataList.GetData(m_Data.SkillID[i], m_SkillLV[i]);
			
			if (attacker == null)
				continue;
			
			E_PET_SKILL_TYPE skilltype = (E_PET_SKILL_TYPE)attacker.SkillType;
			
			if (skilltype != E_PET_SKILL_TYPE.Passive)
				continue;
			
		   	// Each passive skill adds its own effect child, named passive, 0.2 units above the
		   	// pet's origin.
		   	GameObject goEffect = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Parkon_skill03_ready_01",true);
			goEffect.name = "passive";
			goEffect.transform.parent = gameObject.transform;
			goEffect.transform.localPosition = new Vector3(0f, 0.2f, 0f);
		}
		
		// The base handling runs after the effects are attached.
		base.OnPassive ();
	}
	#endregion
}
