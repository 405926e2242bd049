/*
 * A boss whose skill01 is a lunge: animation events pick a target, switch movement on and off, and
 * deal the hit, while UpdateAttack slides the boss toward the target between those events.
 * onSkillLockTarget fills skilltarget, Onmovingflag sets attackmovingflag, and OnSkill_01 damages
 * enemies near m_Skill1Pos.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class SkeletonLord : Enemy
{	
	public Transform m_Skill1Pos;
	public float m_AttackMoveDist = 0;
	
	public bool attackmovingflag = false;
	
	public Actor skilltarget;
	public override void BeginAttack ()
	{		
		
	}
	
	public override void UpdateAttack()
	{
		if( m_hp <= 0 ) {m_ai.SendEvent("DIE"); return;}
	
		string pAnimName = GetAnimationName( m_ai.GetComponent<EnemyAi>().attackanimationname );
		if( pAnimName == null )
			return;
		
		if( animControler.IsPlaying(pAnimName) == false )
		{
			m_ai.SendEvent("ATTACK_COMPLETED");
		}
		else
		{
			if( pAnimName == "skill01" && attackmovingflag && skilltarget != null )
			{
				// Moves a fraction of the remaining horizontal gap each frame, so the boss slows
				// as it closes in. No move happens while skilltarget is unset.
				Vector3 pos = skilltarget.transform.position;
				pos-=transform.position;
				// With a 10-unit gap and a 0.02-second frame, the boss moves 0.2 units.
				pos*=Time.deltaTime;
				pos = new Vector3(pos.x,0,pos.z);
				BiUtil.MoveTo( gameObject, pos );
			}
		}
	}
	
	void OnSkill_01()
	{		
		bossskill pSkill = m_skills.getskillfromanimation("skill01");
	
		List< Actor > pActorList = BiSingleton<ZoneMng>.Instance.GetAllActor( false );		
		for( int i = 0; i < pActorList.Count; ++i )
		{
			Actor pActor = pActorList[i];
			/// 꺼져있는놈은 제외.
			if( pActor.gameObject.activeInHierarchy==false )
				continue;
			
			/// 아군 제외.
			if( m_eTeam == pActor.m_eTeam )
				continue;			
			
			// The reach scales with m_ScaleAttackRange divided by 3: a scale of 3 gives 2.4 units
			// and a scale of 6 gives 4.8. It is measured from m_Skill1Pos, not from the boss.
			if( Vector3.Distance( m_Skill1Pos.position, pActor.transform.position ) <= 2.4f*(m_ScaleAttackRange/3) )
			{	
				float fDamage = m_fWeaponDamage*(pSkill.mobskilldata.damagerate+m_fAddBuffWeaponDamageRate)*0.01f;
				SkillDamageInfo sskill = new SkillDamageInfo();
				sskill.Set( pSkill, gameObject, m_eTeam, fDamage, gameObject.transform.forward );
				bool isCri = false;
				sskill.Damage = pActor.GetComponent<Actor>().GetDamageCalc( fDamage, ref isCri, sskill.DamageType, gameObject, sskill.eEffectType, sskill.nEffectLifeTime, sskill.nEffectValue );
				pActor.GetComponent<Actor>().OnSkillDameage( sskill, true, true );
			}
		}
	}
	
	/// <summary>
	/// Takes a comma-separated event parameter such as "1,3.5". A first field of 1 turns movement
	/// on and any other integer turns it off, and an optional second field sets m_AttackMoveDist. A
	/// first field that is not an integer makes int.Parse throw.
	/// </summary>
	void Onmovingflag(string param)
	{
		string[] ret = param.Split(new char[]{','},StringSplitOptions.RemoveEmptyEntries);
		if( int.Parse(ret[0]) == 1 )
		{
			attackmovingflag = true;
		}
		else
		{
			attackmovingflag = false;
		}
		
		if( ret.Length == 2 )
		{
			m_AttackMoveDist = System.Convert.ToSingle( ret[1] );
		}
	}
	
	void onSkillLockTarget()
	{
		bossskill pSkill = m_skills.getskillfromanimation("skill01");
	
		// Candidates are non-allied actors closer than the skill's SearchRange. A new lock
		// replaces skilltarget, while an empty search keeps the old one.
		List< Actor > pActorList = BiSingleton<ZoneMng>.Instance.GetAllActor( false );	
		
		List<Actor> findTargetActor = new List<Actor>();
		for(int i=0; i<pActorList.Count; ++i)
		{
			Actor pActor = pActorList[i];
			
			/// 아군 제외.
			if( m_eTeam == pActor.m_eTeam )
				continue;	
			
			//거리 체크해서 수집
			if( Vector3.Distance(transform.position, pActor.transform.position) < pSkill.mobskilldata.SearchRange )
				findTargetActor.Add(pActor);
		}
		
		//수집된 타겟이 한명이면 정조준
		if(findTargetActor.Count == 1)
		{
			skilltarget = findTargetActor[0];
		}
		
		//수집된 타겟이 여러명이면 랜덤으로 조준
		else if(findTargetActor.Count > 1)
		{
			// Random.Range with integer bounds excludes the upper bound, so any index from 0 to
			// Count-1 can be picked.
			int pick=UnityEngine.Random.Range(0,findTargetActor.Count);
			skilltarget = findTargetActor[pick];
		}
		
		else
		{
			// With no candidates, the boss turns toward the previous target, if there is one.
			if( skilltarget != null )
				lookenemy(skilltarget.gameObject);
		}
	}
}
