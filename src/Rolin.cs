/*
 * Implements a melee pet. onAttack hits every active enemy within the attack sphere's radius and
 * may knock them back along the navmesh, and onSkill routes indices 0 to 2 to three area skills.
 * Skill01 hits once, and Skill02 applies each buff entry of its skill row to every enemy in range.
 * Skill03 starts a coroutine that repeats _Skill03Damage. Update starts skill02 on Q and holds
 * back base.Update while a skill animation plays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Rolin : Pet
{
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
		if (Input.GetKeyDown(KeyCode.Q))
		{
			m_action = Actor.Action.Frenge;
			animControler.Play("skill02");
		}
		
		CheckSkill();
		if (m_action == Action.Frenge)
		{
			// Returning skips base.Update while any skill animation runs. After that the pet goes
			// Idle and base.Update runs in the same frame.
			if ((animControler.IsPlaying("skill01") == true) || (animControler.IsPlaying("skill02") == true) ||
			    (animControler.IsPlaying("skill03") == true))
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
		float fDamage = m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f;
		
		List<Actor> actorList = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		
		bool blow = false;
		float distance = 0.0f;
		
		// Push data is looked up for the current animation. Without it there is no stiffness pause
		// and no knockback.
		CharacterPushType data = gamemanager.Instance.getpushdata(player, currentanimationname);
		
		if (data != null)
		{
			animControler.Pause(data.StiffTime);

			// One roll per swing decides knockback for every enemy hit. A BlowChance of 0.3
			// succeeds about 30% of the time.
			if (Random.Range(0.0f, 1.0f) <= data.BlowChance)
			{
				blow = true;
				distance = data.Distance;
			}
		}
		
		foreach (Actor actor in actorList)
		{
			if (!actor.gameObject.activeInHierarchy) continue;

			if (GetComponent<Actor>().m_eTeam != actor.m_eTeam)
			{
				// The range test ignores height. The flat distance from attackposition is compared
				// with its SphereCollider radius, so an enemy 1.5 units away is hit when the
				// radius is 2.
				Vector3 relative = actor.gameObject.transform.position - attackposition.transform.position;
				float distance2 = Mathf.Sqrt((relative.x * relative.x) + (relative.z * relative.z));							
				float range = attackposition.GetComponent<SphereCollider>().radius;
				
				if (distance2 <= range)
				{
					if (blow && actor.gameObject.GetComponent<Enemy>() != null)
					{
						// Asks the navmesh for a path to a point that many units behind the
						// enemy's facing, then moves the enemy to the path's last corner, so it
						// stops where the navmesh allows. Only actors with an Enemy component
						// move, and damage follows either way.
						NavMesh.CalculatePath(actor.transform.position, actor.transform.position - (actor.transform.forward * distance), 255, actor.gameObject.GetComponent<Enemy>()._path);
						
						if (actor.gameObject.GetComponent<Enemy>()._path.corners.Length > 0)
						{
							actor.gameObject.transform.position = actor.gameObject.GetComponent<Enemy>()._path.corners[actor.gameObject.GetComponent<Enemy>()._path.corners.Length - 1];
						}
					}

					bool isCritical = false;
					float fRealDamage = (float)actor.GetDamageCalc(fDamage, ref isCritical, (E_DAMAGE_TYPE)m_Data.AtkAtt, gameObject);
					actor.OnDamage(fRealDamage, isCritical,0.0f,0.0f, Vector3.zero, gameObject);
				}
			}
		}
	}

	void onSkill(int index)
	{
		if (m_Data != null)
		{
			if (index == 0)
			{
				Skill01();
			}
			else if (index == 1)
			{
				Skill02();
			}
			else if (index == 2)
			{
				Skill03();
			}
		}
	}
	
	void Skill01()
	{
		int skillid = gamemanager.Instance.GetPetSkill(gameObject, 0).id;
		int skilllvl = gamemanager.Instance.GetPetSkill(gameObject, 0).level;
		
		PatnerActiveSkillData m_PatnerActiveSkillData =  DataLoader.m_PatnerActiveSkillDataList.GetData(skillid, skilllvl);
		
		float fDamage = GeAttackDamage(m_PatnerActiveSkillData);
		
		List<Actor> actorlist = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		
		foreach (Actor cactor in actorlist)
		{
			if (!cactor.gameObject.activeInHierarchy) continue;
			
			if (m_eTeam != cactor.m_eTeam)
			{
				Vector3 relative = cactor.gameObject.transform.position - gameObject.transform.position;
				float distance = Mathf.Sqrt((relative.x * relative.x) + (relative.z * relative.z));							
		
				// Skill01 uses the flat distance and includes the edge. Skill02 and _Skill03Damage
				// use full 3D distance and a strict <.
				if (distance <= m_PatnerActiveSkillData.AtkArea)
				{
					bool Critical = false;
					float fRealDamage = (float)cactor.GetDamageCalc(fDamage, ref Critical, (E_DAMAGE_TYPE)m_PatnerActiveSkillData.DamageType, gameObject);
					
					SkillDamageInfo cSkillDamageInfo	= new SkillDamageInfo();
					
					cSkillDamageInfo.Set(m_PatnerActiveSkillData, gameObject, m_eTeam, fRealDamage, gameObject.transform.forward);
					cactor.OnSkillDameage(cSkillDamageInfo, true, true);
				}
			}
		}
	}
	
	void Skill02()
	{
		int skillid = gamemanager.Instance.GetPetSkill(gameObject, 1).id;
		int skilllvl = gamemanager.Instance.GetPetSkill(gameObject, 1).level;
		
		PatnerActiveSkillData m_PatnerActiveSkillData =  DataLoader.m_PatnerActiveSkillDataList.GetData(skillid, skilllvl);
		
		float fDamage = GeAttackDamage(m_PatnerActiveSkillData);
		
		List<Actor> cAllActor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		
		for (int i=0; i<cAllActor.Count; i++)
		{
			Actor cTarget = cAllActor[i];
			if (cTarget == null) continue;
			if (m_eTeam == cTarget.m_eTeam) continue;
			
			if (Vector3.Distance(transform.position, cTarget.transform.position) < m_PatnerActiveSkillData.AtkArea)
			{
				// Each of the MAX_SKILL_EFFECT slots becomes its own BUFF_STATUS on the target.
				// Slot ii reads the same index from Buff, BuffTime, BuffValue and BuffTic.
				for(int ii=0; ii< skillinfo.MAX_SKILL_EFFECT; ii++)
				{
					BUFF_STATUS mBuffInfo 			= new BUFF_STATUS();
					mBuffInfo.goAttacker		= gameObject;
					mBuffInfo.fLifeTime			= m_PatnerActiveSkillData.BuffTime[ii];
					mBuffInfo.fSkillVal			= m_PatnerActiveSkillData.BuffValue[ii];
					mBuffInfo.eDamageType		= (E_DAMAGE_TYPE)m_PatnerActiveSkillData.DamageType;
					mBuffInfo.fGapTime			= m_PatnerActiveSkillData.BuffTic[ii];
					mBuffInfo.nSkillID 			= skillid;
					mBuffInfo.eType				= (E_BUFF_TYPE)m_PatnerActiveSkillData.Buff[ii];
					mBuffInfo.fSkillValExt			= fDamage;
					
					// Per-second weapon-damage buffs get a visible effect at the target's feet.
					// Other types are set without one.
					if (mBuffInfo.eType == E_BUFF_TYPE.WeapnDamagePercentPerSec)
					{
						cTarget.SetBuffStatus(mBuffInfo, "Pet_Rolin_skill03_Hit_01", E_BUFF_POS.Foot);
					}
					else
					{
						cTarget.SetBuffStatus(mBuffInfo);
					}
				}
			}
		}
	}
	
	void Skill03()
	{
		int skillid = gamemanager.Instance.GetPetSkill(gameObject, 2).id;
		int skilllvl = gamemanager.Instance.GetPetSkill(gameObject, 2).level;
		
		
		PatnerActiveSkillData m_PatnerActiveSkillData =  DataLoader.m_PatnerActiveSkillDataList.GetData(skillid, skilllvl);
		
		StartCoroutine(Skill03Damage(m_PatnerActiveSkillData));
	}
	
	
	IEnumerator Skill03Damage(PatnerActiveSkillData cPatnerActiveSkillData)
	{
		// One hit lands at once, then five more 0.5 s apart: six hits over 2.5 s.
		int RunCnt = 0;
		_Skill03Damage(cPatnerActiveSkillData);
		
		while (RunCnt < 5)
		{
			yield return new WaitForSeconds(0.5f);
			_Skill03Damage(cPatnerActiveSkillData);
			RunCnt++;
		}
	}
	
	void _Skill03Damage(PatnerActiveSkillData cPatnerActiveSkillData)
	{
		// Damage and targets are recomputed on each tick, so enemies who walk into range later are
		// hit and those who leave are spared.
		float fDamage = GeAttackDamage(cPatnerActiveSkillData);

		List<Actor> List = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		
		for (int i=0; i<List.Count; i++)
		{
			Actor cTarget = List[i];
			if (cTarget == null) continue;
			if (m_eTeam == cTarget.m_eTeam) continue;
			
			if (Vector3.Distance(transform.position, cTarget.transform.position) < cPatnerActiveSkillData.AtkArea)
			{
				bool Critical = false;
				float fRealDamage = (float)cTarget.GetDamageCalc(fDamage, ref Critical, (E_DAMAGE_TYPE)cPatnerActiveSkillData.DamageType, gameObject);
				SkillDamageInfo cSkillDamageInfo	= new SkillDamageInfo();
				cSkillDamageInfo.Set(cPatnerActiveSkillData, gameObject, m_eTeam, fRealDamage, gameObject.transform.forward);
				cTarget.OnSkillDameage(cSkillDamageInfo, true, true);
			}
		}
	}
	#endregion
}
