/*
 * Drives a pet's attacks and three skills. Update turns a pending skill-key press from
 * gamemanager, or the Q key, into the Frenge action with a skill animation, and holds back the
 * base Update while that animation plays. Each skill handler reads the skill row that DataLoader
 * returns for the pet's slot 0, 1 or 2. onAttack and onSkill launch pooled ShotAttack projectiles,
 * and onSkill first fills m_targetList through CheckTarget and IsExistTarget. onSkill02
 * instantiates a ShotObject and buffs the pet; onSkill03 only applies a buff.
 */
using UnityEngine;
using System.Collections.Generic;

public class Rema_1 : Pet
{
	public Transform m_AttackPos;	
	
	/// <summary>
	/// Origins of the three parallel rays that onSkill casts forward: centre, right and left.
	/// </summary>
	public Transform m_SkillPos_C;
	public Transform m_SkillPos_R;
	public Transform m_SkillPos_L;
	
	/// <summary>
	/// Reused on every skill01 cast: onSkill clears it, then CheckTarget refills it.
	/// </summary>
	List<Actor> m_targetList = new List<Actor>();
	
	//--------------------------------------------------------------
	#region - Initialize
	//--------------------------------------------------------------
	public override void PrevInit()
	{
		base.PrevInit();
		m_speed = 2.5f;
	}
	#endregion
	
	//--------------------------------------------------------------
	#region - Life Cycle
	//--------------------------------------------------------------
	public override void Update()
	{
		// Both ifs must hold, so a key missing from the dictionary is ignored. Setting the key
		// back to NonPress consumes the press, so one press starts skill01 once.
		if (gamemanager.Instance.petSkillstatus.ContainsKey(skillKey) == true)
		if (gamemanager.Instance.petSkillstatus[skillKey] == gamemanager.keyStatus.Press)
		{
			gamemanager.Instance.petSkillstatus[skillKey] = gamemanager.keyStatus.NonPress;
			m_action = Actor.Action.Frenge;
			animControler.Play("skill01");
		}
		
		if (Input.GetKeyDown(KeyCode.Q))
		{
			m_action = Actor.Action.Frenge;
			animControler.Play("skill02");
		}
		
		CheckSkill();
		// While a skill animation plays, the method returns before base.Update; during skill01 the
		// pet also keeps facing the target. Once none of them plays, the pet goes Idle and
		// base.Update runs in the same frame.
		if (m_action == Action.Frenge)
		{
			if (animControler.IsPlaying("skill01") == true)
			{
				onlookTarget();
				return;
			}
			else if (animControler.IsPlaying("skill02") == true  || animControler.IsPlaying("skill03") == true)
			{
				return;
			}
			else
			{
				SetAction(Action.Idle);
			}
		}
		
		base.Update();
	}

	#endregion
	
	//--------------------------------------------------------------
	#region - Function
	//--------------------------------------------------------------
	void onAttack(int type)
	{
		GameObject target = gamemanager.Instance.GetPetTarget(gameObject);
		
		if (target != null)
		{
			// The projectile flies along the pet's flattened forward at speed 80 and is also given
			// the target's position. Damage adds the buff rate as a percent: 100 weapon damage at
			// a rate of 20 gives 100 + 100*20*0.01 = 120.
			GameObject obj = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Rema_attack01_fire_01" ,true);
			obj.transform.position = m_AttackPos.position;
			obj.layer = LayerMask.NameToLayer("GoInDungeon");
			
			float speed = 80.0f;
			Vector3 dir1 = transform.forward;
			
			ShotAttack atk = obj.GetComponent<ShotAttack>();
			atk.SetData(gameObject, target,  target.transform.position, m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f, obj.transform.position, 
					new Vector3(dir1.x, 0, dir1.z), speed);
			 
			 Quaternion myrot = new Quaternion(0.0f, 0.0f, 0.0f, 0.0f);
			// Yaw in degrees from the flat direction: forward (0,0,1) gives 90 - 90 = 0, and
			// (1,0,0) gives 90 - 0 = 90.
			myrot.eulerAngles = new Vector3(0, 90.0f - Mathf.Atan2(dir1.z, dir1.x) * 180.0f / 3.1415927f, 0);
			
			obj.transform.localRotation = myrot;
		}
	}

	void onSkill()
	{

		if (m_Data != null)
		{
			
			int skillid = gamemanager.Instance.GetPetSkill(gameObject, 0).id;
			int skilllvl = gamemanager.Instance.GetPetSkill(gameObject, 0).level;
			
			PatnerActiveSkillData m_skilldata =  DataLoader.m_PatnerActiveSkillDataList.GetData(skillid, skilllvl);
			
				
			// The row's Damage is a percent of weapon damage: 100 and 150 give 150. The buff rate
			// is not added here.
			float fDamage = m_fWeaponDamage * m_skilldata.Damage * 0.01f;
			
			GameObject obj = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Rema_skill01_fire_01", true);
			obj.transform.position = m_SkillPos_C.position;
			obj.layer = LayerMask.NameToLayer("GoInDungeon");
			
			// Clearing first stops targets from an earlier cast from carrying over.
			m_targetList.Clear();
			float speed = 30.0f;
			Vector3 dir1 = transform.forward;			
			
			ShotAttack atk = obj.GetComponent<ShotAttack>();
			
			Vector3 targetpos = transform.position + transform.forward * 20.0f;
			
			// Each ray reaches 20 units. An enemy crossed by several rays is listed once because
			// of IsExistTarget.
			CheckTarget(m_SkillPos_C.transform.position, 20.0f);
			CheckTarget(m_SkillPos_R.transform.position, 20.0f);
			CheckTarget(m_SkillPos_L.transform.position, 20.0f);
			
			atk.SetData(gameObject, m_targetList,  targetpos, fDamage, obj.transform.position, 
					new Vector3(dir1.x, 0, dir1.z), speed);
			 
			Quaternion myrot = new Quaternion(0.0f, 0.0f, 0.0f, 0.0f);
			myrot.eulerAngles = new Vector3(0, 90.0f - Mathf.Atan2(dir1.z, dir1.x) * 180.0f / 3.1415927f, 0);
			
			obj.transform.localRotation = myrot;
			
			SkillDamageInfo mSkillDamageInfo = new SkillDamageInfo();
			mSkillDamageInfo.Set(m_skilldata, gameObject, m_eTeam, fDamage, gameObject.transform.forward);
			atk.cSkillDamageInfo = mSkillDamageInfo;
		}
		else
		{
			Debug.LogWarning("** m_Data is null");	
		}
		
	}
	
	void onlookTarget()
	{
		GameObject target = gamemanager.Instance.GetPetTarget(gameObject);
		
		if(target != null)
			lookenemy(target);
		else
		{
			Debug.LogWarning("** PetAIComponent is null");	
		}
	}
	void CheckTarget(Vector3 StartPos, float fRange)
	{
		// RaycastAll returns every collider along the ray, not just the first, so enemies lined up
		// behind each other are all collected.
		foreach(RaycastHit hit in Physics.RaycastAll(StartPos, transform.forward, fRange))
		{
			if (!hit.transform.gameObject.activeInHierarchy) continue;
			
			Actor actor = hit.transform.gameObject.GetComponent<Actor>();
			
			if( actor != null)
			{
				//: Death Check.
				if (actor.IsActorState(E_ACTOR_STATE.Death))	
				{
					continue;
				}
				
				// 설정.
				if (actor.m_eTeam != m_eTeam && IsExistTarget(actor) == false)
				{
					m_targetList.Add(actor);
				}
			}
		}
	}
	bool IsExistTarget(Actor target)
	{
		for (int i=0; i<m_targetList.Count; i++)
		{
			// Matches on the GameObject, not on the Actor reference.
			if (m_targetList[i].gameObject == target.gameObject)
			{
				return true;
			}
		}
		
		return false;	
	}
	#endregion
	
	//--------------------------------------------------------------
	#region - Function - 두번째 스킬.
	//--------------------------------------------------------------
	void onSkill02()
	{
		if (m_Data != null)
		{
			GameObject target = gamemanager.Instance.GetPetTarget(gameObject);
			
			int skillid = gamemanager.Instance.GetPetSkill(gameObject, 1).id;
			int skilllvl = gamemanager.Instance.GetPetSkill(gameObject, 1).level;
			
			PatnerActiveSkillData m_skilldata =  DataLoader.m_PatnerActiveSkillDataList.GetData(skillid, skilllvl);
			float fDamage = m_fWeaponDamage * m_skilldata.Damage * 0.01f;


			GameObject SkillFire = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Karina_skill03_fire_01" ,false);
			GameObject go = Instantiate(SkillFire, m_AttackPos.position, m_AttackPos.rotation) as GameObject;
			go.layer = LayerMask.NameToLayer("GoInDungeon");
			
			// Points from the pet's centre toward m_AttackPos and is flattened below, so it
			// depends on where that transform sits.
			Vector3 dir1 = -(transform.position - m_AttackPos.position).normalized;
			ShotObject shotObject = go.GetComponent<ShotObject>();
			shotObject.enabled = true;
			shotObject.m_dir = new Vector3(dir1.x, 0, dir1.z);
			shotObject.m_speed = 30.0f;
			shotObject.crashtype = "Player";
			shotObject.goShotter = gameObject;
			// Stacks base, buff and skill: 100 weapon damage, a rate of 20 and a Damage of 150
			// give 100 + 20 + 150 = 270. The same value goes into the SkillDamageInfo.
			shotObject.m_dameage =  m_fWeaponDamage + m_fWeaponDamage* m_fAddBuffWeaponDamageRate * 0.01f + (m_fWeaponDamage * m_skilldata.Damage * 0.01f);
			fDamage = shotObject.m_dameage;
			shotObject.cSkillDamageInfo = new SkillDamageInfo();
			shotObject.cSkillDamageInfo.Set(m_skilldata, gameObject, m_eTeam, fDamage, shotObject.m_dir);
			
			Quaternion myrot = new Quaternion(0.0f, 0.0f, 0.0f, 0.0f);
			myrot.eulerAngles = new Vector3(0, 90.0f - Mathf.Atan2(dir1.z, dir1.x) * 180.0f / 3.1415927f, 0);
			
			go.transform.localRotation = myrot;
			
			// Besides the shot, this skill applies the row's buff through CheckMyBuff.
			CheckMyBuff(gameObject, skillid, m_skilldata.Buff, m_skilldata.BuffTime, m_skilldata.BuffValue, m_skilldata.BuffTic, m_skilldata.BuffTarget, m_skilldata.DamageType);
		}
	}
	void onSkill03()
	{
		int skillid = gamemanager.Instance.GetPetSkill(gameObject, 2).id;
		int skilllvl = gamemanager.Instance.GetPetSkill(gameObject, 2).level;
		
		PatnerActiveSkillData m_data =  DataLoader.m_PatnerActiveSkillDataList.GetData(skillid, skilllvl);
		
		// A missing skill row ends the call with no buff.
		if (m_data == null) return;
		
		CheckMyBuff(gameObject, skillid, m_data.Buff, m_data.BuffTime, m_data.BuffValue, m_data.BuffTic, m_data.BuffTarget, m_data.DamageType);
	}
	#endregion
}
