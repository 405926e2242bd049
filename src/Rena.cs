/*
 * Implements a support pet. Its attack hits the current target directly, and its skills buff the
 * pet, send chain lightning, or channel a heal beam onto the weakest nearby ally. Skill03 picks
 * the ally and stores it, the skill row and the timers in the Skill03 fields. Update then redraws
 * the beam and heals every half second. It tears the channel down after 5 seconds, when the target
 * reference is null, or when the pet is no longer in Frenge. Skill02 leaves its chain-lightning
 * object in mLightingObj, and onRunSkill02 later makes it visible, so Skill02 must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class Rena : Pet
{
	//스킬.
	GameObject m_healobject;
	
	Transform m_tmSkill03ShotPos;
	
	GameObject mLightingObj;
	
	LineRenderer m_Skill03_LineRenderer;
	GameObject m_Skill03_Effect_Middle;
	Actor m_ActorTargetSkill03;
	float m_CurSkill03Tic;
	float m_CurSkill03During;
	PatnerActiveSkillData m_PatnerActiveSkillDataSkill03;
	/// <summary>
	/// Set by Skill03. Update advances the channel only while this is true and a line renderer is
	/// set.
	/// </summary>
	bool m_IsSkill03;
	//--------------------------------------------------------------
	#region - Initialize
	//--------------------------------------------------------------
	public override void PrevInit()
	{
		base.PrevInit();
		m_speed = 2.5f;
		m_healobject = BiSingleton<EffectMgr>.Instance.GetEffect("Angelica_Skill01", false);
		
		m_AttackType = 1;
		// Start point of the heal beam, read every frame while the channel runs.
		m_tmSkill03ShotPos = transform.FindChild("Skill_3_ShotPos");
	}
	#endregion
	
	//--------------------------------------------------------------
	#region - Life Cycle
	//--------------------------------------------------------------
	public override void Update()
	{
		CheckSkill();
		if (m_action == Action.Frenge)
		{
			if ((animControler.IsPlaying("skill01") == true) || (animControler.IsPlaying("skill02") == true) ||
			    (animControler.IsPlaying("skill03") == true))
			{		
				// The channel advances only while a skill animation keeps the pet in Frenge. The
				// return below skips base.Update for as long as one plays.
				if (m_Skill03_LineRenderer != null && m_IsSkill03 == true)
				{
					if (m_ActorTargetSkill03 != null) 
					{
						lookenemy(m_ActorTargetSkill03.gameObject);	
						m_Skill03_LineRenderer.SetPosition(0, m_tmSkill03ShotPos.position);
						// The beam ends one unit above the target's pivot.
						m_Skill03_LineRenderer.SetPosition(1, new Vector3(m_ActorTargetSkill03.transform.position.x, m_ActorTargetSkill03.transform.position.y + 1, m_ActorTargetSkill03.transform.position.z));
						
						m_CurSkill03During += Time.deltaTime;
						m_CurSkill03Tic	   += Time.deltaTime;
						
						// The tick resets to zero instead of subtracting 0.5, so leftover time is
						// lost. At a steady 60 fps a heal lands every 31 frames (about 0.52 s), so
						// about nine land before the 5 s cutoff.
						if (m_CurSkill03Tic > 0.5f)
						{
							m_CurSkill03Tic = 0.0f;
							
							float fDamage = GeAttackDamage(m_PatnerActiveSkillDataSkill03);
							
							// Only a living target is healed. Hp rises by the damage value and is
							// capped at full hp: 80 of 100 plus 30 becomes 100.
							if (m_ActorTargetSkill03.IsActorState(E_ACTOR_STATE.Death) == false && m_ActorTargetSkill03.m_hp > 0.0f)
							{
								m_ActorTargetSkill03.m_hp += fDamage; 
								if (m_ActorTargetSkill03.m_fullhp < m_ActorTargetSkill03.m_hp)
								{
									m_ActorTargetSkill03.m_hp = m_ActorTargetSkill03.m_fullhp;
								}
								m_ActorTargetSkill03.RefreshUIHp();
								m_ActorTargetSkill03.DamageHud(false, fDamage, putnum.PutnumType.HealType);
							}
						}
						
						if (m_CurSkill03During > 5.0f)
						{
							Destroy(m_Skill03_Effect_Middle);
							m_Skill03_LineRenderer 	= null;
							m_ActorTargetSkill03	= null;
							m_IsSkill03				= false;
							m_CurSkill03Tic			= 0.0f;
							m_CurSkill03During		= 0.0f;
						}
					}
					else
					{
						// The stored target became null, so the beam and timers are cleared at
						// once.
						Destroy(m_Skill03_Effect_Middle);
						m_Skill03_LineRenderer 	= null;
						m_ActorTargetSkill03	= null;
						m_IsSkill03				= false;
						m_CurSkill03Tic			= 0.0f;
						m_CurSkill03During		= 0.0f;
					}
				}
				return;
			}
			else
			{
				SetAction(Action.Idle);
			}
		}
		else
		{
			// Outside Frenge an active channel is torn down, so the beam does not outlast the
			// skill state.
			if (m_Skill03_LineRenderer != null && m_IsSkill03 == true)
			{
				Destroy(m_Skill03_Effect_Middle);
				m_Skill03_LineRenderer 	= null;
				m_ActorTargetSkill03	= null;
				m_IsSkill03				= false;
				m_CurSkill03Tic			= 0.0f;
				m_CurSkill03During		= 0.0f;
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
		
		GameObject target = gamemanager.Instance.GetPetTarget(gameObject);
		if (target != null)
		{
			Actor cTarget = target.GetComponent<Actor>();
			
			// A dead target takes no hit and gets no effect.
			if (cTarget.IsActorState(E_ACTOR_STATE.Death) == true)
			{
				return;
			}
		
			GameObject cInstance = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Rena_attack01_ready_01" ,false);
			GameObject go = Instantiate(cInstance) as GameObject;
			go.transform.position = target.transform.position;
	
			bool Critical = false;
			// Damage goes through the target's own calculation, with the pet's AtkAtt cast as the
			// damage type. Critical is passed by ref so that calculation can set it before
			// OnDamage.
			fDamage = (float)cTarget.GetDamageCalc(fDamage, ref Critical, (E_DAMAGE_TYPE)m_Data.AtkAtt, gameObject);
			cTarget.OnDamage(fDamage, Critical, 0.0f, 0.0f, Vector3.zero, gameObject);
		}
	}
	
	void onSkill_01(int type)
	{
		int skillid = gamemanager.Instance.GetPetSkill(gameObject, 0).id;
		int skilllvl = gamemanager.Instance.GetPetSkill(gameObject, 0).level;
		
		PatnerActiveSkillData m_skilldata =  DataLoader.m_PatnerActiveSkillDataList.GetData(skillid, skilllvl);
		
		CheckMyBuff(gameObject, skillid, m_skilldata.Buff, m_skilldata.BuffTime, m_skilldata.BuffValue, m_skilldata.BuffTic, m_skilldata.BuffTarget, m_skilldata.DamageType);
	}

	void onSkill(int index)
	{
		if (m_Data != null)
		{
			// Indices 1 and 2 map to Skill02 and Skill03. Any other index, 0 included, does
			// nothing here, and nothing runs when m_Data is null.
			if (index == 1)
			{
				Skill02(index);
			}
			else if (index == 2)
			{
				Skill03(index);
			}
		}
	}
	
	void Skill02(int skillindex)
	{
		int skillid = gamemanager.Instance.GetPetSkill(gameObject, skillindex).id;
		int skilllvl = gamemanager.Instance.GetPetSkill(gameObject, skillindex).level;
		
		PatnerActiveSkillData m_PatnerActiveSkillData =  DataLoader.m_PatnerActiveSkillDataList.GetData(skillid, skilllvl);
		
		float fDamage = GeAttackDamage(m_PatnerActiveSkillData);
		
		mLightingObj = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Rena_skill03_ready_01", true);

		RenaChainLighting mRenaChainLighting = mLightingObj.GetComponent<RenaChainLighting>();
		mRenaChainLighting.cSkillDamageInfo	= new SkillDamageInfo();
		float resultDamage = fDamage;
		mRenaChainLighting.cSkillDamageInfo.Set(m_SkillInfo,gameObject, m_eTeam, resultDamage, gameObject.transform.forward);
		
		// The lightning component is configured before makelist is called with this pet.
		mRenaChainLighting.maxnum = 3;
		mRenaChainLighting.makelist(gameObject);
	}
	
	void onRunSkill02()
	{
		// Needs the mLightingObj that Skill02 assigns; called before that, there is no object to
		// read.
		RenaChainLighting mRenaChainLighting = mLightingObj.GetComponent<RenaChainLighting>();
		
		mRenaChainLighting.visible = true;
	}

	void Skill03(int skillindex)
	{
		// Flags and timers are set before the search. If no ally qualifies, no line renderer is
		// assigned, so Update does not run a channel.
		m_IsSkill03				= true;
		m_CurSkill03Tic			= 0.0f;
		m_CurSkill03During		= 0.0f;
		int skillid = gamemanager.Instance.GetPetSkill(gameObject, skillindex).id;
		int skilllvl = gamemanager.Instance.GetPetSkill(gameObject, skillindex).level;
		
		PatnerActiveSkillData m_PatnerActiveSkillData =  DataLoader.m_PatnerActiveSkillDataList.GetData(skillid, skilllvl);
		
		List<Actor> list = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		Actor cTarget	 = null;
		
		// Starts far above any hp fraction, so the first eligible ally always qualifies. The <=
		// below lets a later ally with an equal fraction replace it.
		float fLowHpPro	 = 100000000;
		for (int i=0; i<list.Count; i++)
		{
			if (m_eTeam != list[i].m_eTeam) continue;
			if (!list[i].gameObject.activeInHierarchy) continue;
			
			if (list[i] == this) continue;
			
			// Distance Check..
			if(Vector3.Distance(new Vector3(transform.position.x,0,transform.position.z),new Vector3(list[i].transform.position.x,0,list[i].transform.position.z))>10.0f)
			{
				continue;
			}
			
			// low Check
			float fHp	 = list[i].m_hp / list[i].m_fullhp;
			if (fHp <= fLowHpPro)
			{
				fLowHpPro 	= fHp;
				cTarget		= list[i];
			}
		}

		if (cTarget != null)
		{
			m_Skill03_Effect_Middle 	= BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Rena_skill04_ready_01" ,true);
			m_Skill03_LineRenderer 		= m_Skill03_Effect_Middle.GetComponentInChildren<LineRenderer>();
			m_ActorTargetSkill03		= cTarget;
			m_PatnerActiveSkillDataSkill03 = m_PatnerActiveSkillData;
			
			lookenemy(m_ActorTargetSkill03.gameObject);
			
			GameObject cHIx = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Rena_skill04_hit_01" ,true);
			cHIx.layer = LayerMask.NameToLayer("GoInDungeon");
			// The hit effect is parented to the ally and zeroed, so it follows the healed target.
			cHIx.transform.parent = m_ActorTargetSkill03.transform;
			cHIx.transform.localPosition  = Vector3.zero;
			cHIx.transform.localRotation  = Quaternion.identity;
		}
	}

	#endregion
}
