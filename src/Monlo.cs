/*
 * Controls a pet whose skill is triggered through a shared key-status table rather than by polling
 * keys. It has a basic projectile, a skill shot aimed at the nearest actor, and an area skill that
 * applies several buff statuses to each enemy in range. Update consumes a Press on this pet's
 * skillKey, starts the skill01 clip and enters Frenge, which blocks the base update until skill01
 * and skill02 have finished. The skill handlers read their table rows through the game manager's
 * skill slots 0 and 1 for this pet.
 */
using UnityEngine;
using System.Collections.Generic;

public class Monlo : Pet 
{
	//manus point
	public GameObject m_ShotPos;
	public Transform SkillShotPos;
	
	public override void PrevInit()
	{
		base.PrevInit();
		m_speed = 2.5f;
	}
	
	public override void Update()
	{
		// Resetting the entry to NonPress consumes the press, so one press starts the clip once; a
		// missing key counts as no press.
		if( gamemanager.Instance.petSkillstatus.ContainsKey(skillKey)
			&& gamemanager.Instance.petSkillstatus[skillKey] == gamemanager.keyStatus.Press)
		{
			gamemanager.Instance.petSkillstatus[skillKey] = gamemanager.keyStatus.NonPress;
			m_action = Actor.Action.Frenge;

			animControler.Play("skill01");
		}

		CheckSkill();
		
		
		if(m_action == Action.Frenge)
		{
			if( animControler.IsPlaying("skill01") 
				|| animControler.IsPlaying("skill02") )
			{
				return;	
			}
			
			SetAction( Action.Idle );
		}
		
		base.Update();
	}
	
	#region //animation event of pet's
	void onAttack(int type)
	{//I usually attack by this event is issued
		float attackdamage =   m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f;
		GameObject goPrefab = BiSingleton<EffectMgr>.Instance.GetEffect("HereticFire_Projectile");

		GameObject goShot = (GameObject)GameObject.Instantiate( goPrefab );
		// m_ShotPos is a GameObject here, so the spawn position is read from its transform.
		goShot.transform.position = m_ShotPos.transform.position;
		goShot.layer = LayerMask.NameToLayer("GoInDungeon");
		
		
		Vector3 vec = transform.forward;
		ShotObject so = goShot.GetComponent<ShotObject>();
		so.enabled = true;
		so.m_dir = new Vector3(vec.x, 0, vec.z);
		so.m_speed = 8;
		
		// Without m_Data, the shot keeps its default damage type and a warning is logged.
		if( m_Data != null )
		{
			so.m_damagetype = (E_DAMAGE_TYPE)m_Data.AtkAtt;
		}
		else
		{
			Debug.LogWarning("** m_Data is null");
		}
		
		so.goShotter = gameObject;
		so.m_dameage = m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate *0.01f;
		
		Quaternion effectRotate = new Quaternion(0,0,0,0);
		effectRotate.eulerAngles = new Vector3(0, -Mathf.Atan2(vec.z, vec.x) * 180 / 3.141592f, 0);	
		goShot.transform.localRotation = effectRotate;
	}

	void onlookTarget()
	{
		if( m_Data != null )
		{
			int skillID = m_Data.SkillID[0];
			
			Actor actor = null;
			
				// Faces the actor that ZoneMng reports as nearest to this pet; nothing happens
				// when it returns null.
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

	void onSkill()
	{//I usually attack by this event is issued
			// Turning toward the nearest actor comes first, before transform.forward is read for
			// the shot's rotation.
			onlookTarget();
			float attackdamage =   m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f;
		GameObject goPrefab = BiSingleton<EffectMgr>.Instance.GetEffect("Monloshot");

		GameObject goShot = (GameObject)GameObject.Instantiate( goPrefab );
		goShot.transform.position = SkillShotPos.transform.position;
		goShot.layer = LayerMask.NameToLayer("GoInDungeon");
		
		
		Vector3 vec = transform.forward;
		ShotObject3 so = goShot.GetComponent<ShotObject3>();
		so.enabled = true;
		
		so.goShotter = gameObject;
		
		// The skill row, damage and rotation are set only when m_Data exists; otherwise the
		// spawned shot keeps what the prefab holds and a warning is logged.
		if( m_Data != null )
		{
			int Skillid = (gamemanager.Instance.GetPetSkill( gameObject , 0 )).id;
			int Skilllevl = (gamemanager.Instance.GetPetSkill( gameObject , 0 )).level;
			PatnerActiveSkillData attacker = DataLoader.m_PatnerActiveSkillDataList.GetData(Skillid,Skilllevl);
			
			// Replaces the unscaled value with buffed weapon damage times the skill's Damage
			// percent, e.g. 120 with 50 gives 60.
			attackdamage =  (m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) * (attacker.Damage * 0.01f);
 
			SkillDamageInfo skillDamageInfo = new SkillDamageInfo();
			skillDamageInfo.Set(attacker, gameObject, m_eTeam, attackdamage,gameObject.transform.forward);
			so.cSkillDamageInfo = skillDamageInfo;
			
			so.m_dameage = attackdamage;
			
			Quaternion effectRotate = new Quaternion(0,0,0,0);
			effectRotate.eulerAngles = new Vector3(0, -Mathf.Atan2(vec.z, vec.x) * 180 / 3.141592f, 0);	
			goShot.transform.localRotation = effectRotate;
		}
		else
		{
			Debug.LogWarning("** m_Data is null");
		}
	}
	
	void onSkill02()
	{
		if( m_Data == null ) return;
		
		// Slot 1 supplies the area skill's row; a missing row ends the handler.
		int Skillid = (gamemanager.Instance.GetPetSkill( gameObject , 1 )).id;
		int Skilllevl = (gamemanager.Instance.GetPetSkill( gameObject , 1 )).level;	
		PatnerActiveSkillData attacker = DataLoader.m_PatnerActiveSkillDataList.GetData(Skillid,Skilllevl);
		if(attacker == null) return;
		
		float attackdamage =  m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f;
		
		List<Actor> EnemyList = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		for( int i = 0; i < EnemyList.Count;  ++i )
		{
			Actor aEnemy = EnemyList[i];
			if( aEnemy == null)	continue;
			// Targets are chosen by team and by a distance under AtkArea from a point
			// AtkAreaOffset units ahead. With offset 2 and area 4, an enemy 5 units straight ahead
			// is 3 units from that point and is hit.
			if(GetComponent<Actor>().m_eTeam != aEnemy.m_eTeam
				&& Vector3.Distance(transform.position + transform.forward * attacker.AtkAreaOffset, aEnemy.transform.position) < attacker.AtkArea)
			{					
				// One buff status is built per effect column j from the Buff, BuffTime, BuffValue
				// and BuffTic arrays, so those arrays need at least MAX_SKILL_EFFECT entries.
				for( int j = 0; j < skillinfo.MAX_SKILL_EFFECT; ++j )
				{
					BUFF_STATUS cStatus = new BUFF_STATUS();
					cStatus.goAttacker = gameObject;
					cStatus.fLifeTime = attacker.BuffTime[j];
					cStatus.fSkillVal = attacker.BuffValue[j];
					cStatus.fGapTime = attacker.BuffTic[j];
	
					cStatus.nSkillID = gamemanager.Instance.GetPetSkill( gameObject , 1 ).id;
					
					cStatus.eType = (E_BUFF_TYPE)attacker.Buff[j];
					cStatus.eDamageType = (E_DAMAGE_TYPE)attacker.DamageType;
					
					// Carries buffed weapon damage that is not scaled by the skill's Damage
					// percent.
					cStatus.fSkillValExt = attackdamage;
				
					aEnemy.SetBuffStatus(cStatus);
				}
			}
		}


	}
	#endregion
}
