/*
 * A boss whose first skill is a charge: it faces a chosen target, runs at it, then strikes.
 * BeginAttack picks the target and records its distance. UpdateAttack moves the attack through
 * skill01, skill01_2run and skill01_3attack by playing the next animation and writing its name
 * back to EnemyAi. Animation events call OnSkill by index to deal area hits or apply a self buff.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RaFruze : Enemy
{	
	
	Vector3 m_BasePos;
	float m_CurSkill02;
	float m_TargeDist;
	GameObject m_Target;
	public override void BeginAttack ()
	{		
		string pAnimName = GetAnimationName( m_ai.GetComponent<EnemyAi>().attackanimationname );
		if( pAnimName == null )
			return;
		
		if( pAnimName == "skill01" )
		{
			// The target is whatever actor ZoneMng's GetMaxDistanceActor returns for a 100-unit
			// range. Its distance at this moment fixes how far the later charge may run.
			Actor pActor = BiSingleton<ZoneMng>.Instance.GetMaxDistanceActor( this, 100f );
			m_TargeDist = Vector3.Distance( transform.position, pActor.transform.position );
			m_Target = pActor.gameObject;
		}
	}
	
	public override void UpdateAttack()
	{
		if( m_hp <= 0 ) {m_ai.SendEvent("DIE"); return;}
	
		string pAnimName = GetAnimationName( m_ai.GetComponent<EnemyAi>().attackanimationname );
		if( pAnimName == null )
			return;
		
		// When an animation finishes, skill01 chains into the run. Any other animation that
		// finishes, including skill01_3attack, ends the attack.
		if( animControler.isPlaying == false )
		{
			if( pAnimName == "skill01" )
			{
				pAnimName = GetAnimationName( "skill01_2run" );
				animControler.Play( pAnimName );
				// Writing the new name back to EnemyAi makes the next frame read skill01_2run as
				// the current animation, which is how the state advances.
				m_ai.GetComponent<EnemyAi>().attackanimationname = pAnimName;
				m_BasePos = transform.position;
				m_CurSkill02 = 0;
			}
			else
			{
				m_ai.SendEvent("ATTACK_COMPLETED");
			}	
		}
		else
		{
			if( pAnimName == "skill01")
				lookenemy( m_Target );
			
			if( pAnimName == "skill01_2run" )
			{
				BiUtil.MoveTo( gameObject, transform.forward, m_speed*4 );				
				m_CurSkill02 +=Time.deltaTime;
				
				// The run ends 2 units short of the target's recorded distance or after 3 seconds,
				// whichever comes first. With a target 12 units away, the boss stops after running
				// 10 units. The target's later movement is not followed.
				if( Vector3.Distance( m_BasePos, transform.position ) > m_TargeDist - 2f || m_CurSkill02 > 3 )
				{
					pAnimName = GetAnimationName( "skill01_3attack" );
					animControler.Play( pAnimName );
					m_ai.GetComponent<EnemyAi>().attackanimationname = pAnimName;					
				}
			}
		}
	}
	
	/// <summary>
	/// Called from animation events with an index: 0 to 2 hit enemies around the boss for skill01
	/// to skill03, and 3 applies skill04 through CheckMyBuff. GetDamageCalc receives the raw
	/// m_fWeaponDamage; the skill record supplies range, damage type and the hit info.
	/// </summary>
	void OnSkill( int SkillIndex )
	{		
		
		if( SkillIndex == 0 )
		{
			bossskill pSkill = m_skills.getskillfromanimation("skill01");
			
			List< Actor > pActorList = BiSingleton<ZoneMng>.Instance.GetAllActor( false );
			
			bool isCri = false;
			for( int i = 0; i < pActorList.Count; ++i )
			{
				if( pActorList[i].m_eTeam == m_eTeam )
					continue;
				
				if( pActorList[i].gameObject.activeInHierarchy == false )
				{
					continue;
				}
				
				/// 공격 거리 검사.
				Vector3 dest = pActorList[i].transform.position - transform.position;			
				// Distance is measured on the ground plane only: an actor 3 along x, 4 along z and
				// 10 above is 5 away.
				float fDIstance = Mathf.Sqrt(dest.x*dest.x + dest.z*dest.z);
				if( fDIstance < pSkill.mobskilldata.attackrage )
				{
					/// 각도 검사.
					Vector3 targetDir = pActorList[i].m_Transform.position - transform.position;
					targetDir.Normalize();
					// Only actors within 90 degrees of the boss's facing, a front half circle, are
					// hit.
					if( Vector3.Angle(transform.forward, targetDir) > 90f )
					continue;
	
					float fDamage = pActorList[i].GetDamageCalc(m_fWeaponDamage, ref isCri,(E_DAMAGE_TYPE)pSkill.mobskilldata.damagetype, gameObject, null, null, null );
					SkillDamageInfo sDmgInfo = new SkillDamageInfo();
					sDmgInfo.Set( pSkill, gameObject, m_eTeam, fDamage, gameObject.transform.forward );
					pActorList[i].OnSkillDameage( sDmgInfo, true,true );
				}			
			}
		}
		else if( SkillIndex == 1 )
		{
			bossskill pSkill = m_skills.getskillfromanimation("skill02");
			
			List< Actor > pActorList = BiSingleton<ZoneMng>.Instance.GetAllActor( false );
			
			bool isCri = false;
			for( int i = 0; i < pActorList.Count; ++i )
			{
				if( pActorList[i].m_eTeam == m_eTeam )
					continue;
				
				if( pActorList[i].gameObject.activeInHierarchy == false )
				{
					continue;
				}
				
				/// 공격 거리 검사.
				Vector3 dest = pActorList[i].transform.position - transform.position;			
				float fDIstance = Mathf.Sqrt(dest.x*dest.x + dest.z*dest.z);
				if( fDIstance < pSkill.mobskilldata.attackrage )
				{
					/// 각도 검사를 하지 않음.
					Vector3 targetDir = pActorList[i].m_Transform.position - transform.position;
					targetDir.Normalize();
					
	
					float fDamage = pActorList[i].GetDamageCalc(m_fWeaponDamage, ref isCri,(E_DAMAGE_TYPE)pSkill.mobskilldata.damagetype, gameObject, null, null, null );
					SkillDamageInfo sDmgInfo = new SkillDamageInfo();
					sDmgInfo.Set( pSkill, gameObject, m_eTeam, fDamage, gameObject.transform.forward );
					pActorList[i].OnSkillDameage( sDmgInfo, true,true );
				}			
			}
		}
		else if( SkillIndex == 2 )
		{
			bossskill pSkill = m_skills.getskillfromanimation("skill03");
			
			List< Actor > pActorList = BiSingleton<ZoneMng>.Instance.GetAllActor( false );
			
			bool isCri = false;
			for( int i = 0; i < pActorList.Count; ++i )
			{
				if( pActorList[i].m_eTeam == m_eTeam )
					continue;
				
				if( pActorList[i].gameObject.activeInHierarchy == false )
				{
					continue;
				}
				
				/// 공격 거리 검사.
				Vector3 dest = pActorList[i].transform.position - transform.position;			
				float fDIstance = Mathf.Sqrt(dest.x*dest.x + dest.z*dest.z);
				// A range of 0 is replaced by 5 in the shared skill record itself, so the change
				// persists for later casts.
				if( pSkill.mobskilldata.attackrage == 0 )
					pSkill.mobskilldata.attackrage = 5;
				
				if( fDIstance < pSkill.mobskilldata.attackrage )
				{
					Vector3 targetDir = pActorList[i].m_Transform.position - transform.position;
					targetDir.Normalize();
					if( Vector3.Angle(transform.forward, targetDir) > 90f )
						continue;					
					
	
					float fDamage = pActorList[i].GetDamageCalc(m_fWeaponDamage, ref isCri,(E_DAMAGE_TYPE)pSkill.mobskilldata.damagetype, gameObject, null, null, null );
					SkillDamageInfo sDmgInfo = new SkillDamageInfo();
					sDmgInfo.Set( pSkill, gameObject, m_eTeam, fDamage, gameObject.transform.forward );
					pActorList[i].OnSkillDameage( sDmgInfo, true,true );
				}			
			}
		}
		else if( SkillIndex == 3 )
		{
			bossskill pSkill = m_skills.getskillfromanimation("skill04");
			
			CheckMyBuff( pSkill );
		}
	}
}
