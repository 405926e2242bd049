/*
 * A melee enemy whose skill01 event applies a buff through CheckMyBuff and whose skill02 event
 * hits the current m_target if it is in reach. UpdateAttack ends the attack when the animation
 * stops or has no name.
 */
using UnityEngine;



public class SkeletonWarrior : Enemy
{
	
	public override void BeginAttack ()
	{		
		
	}
	
	public override void UpdateAttack()
	{
		if( m_hp <= 0 ) {m_ai.SendEvent("DIE"); return;}
	
		string pAnimName = GetAnimationName( m_ai.GetComponent<EnemyAi>().attackanimationname );
		if( pAnimName == null )
		{			
			m_ai.SendEvent("ATTACK_COMPLETED");
			return;
		}
		
		if( animControler.IsPlaying(pAnimName) == false )
		{
			m_ai.SendEvent("ATTACK_COMPLETED");
		}
	}
	
	void OnSkill_01()
	{
		bossskill pSkill = m_skills.getskillfromanimation("skill01");
		CheckMyBuff( pSkill );
	}
	
	void OnSkill_02()
	{		
		bossskill pSkill = m_skills.getskillfromanimation("skill02");
		if( m_target == null )
			return;
		
		// Reach is m_attackregion[0] scaled by m_ScaleAttackRange divided by 3: a region of 2 with
		// a scale of 6 reaches 4 units. Only m_target can be hit.
		if( Vector3.Distance( transform.position, m_target.gameObject.transform.position ) <= m_attackregion[0]*m_ScaleAttackRange/3)
		{
			float fDamage = m_fWeaponDamage*(pSkill.mobskilldata.damagerate+m_fAddBuffWeaponDamageRate)*0.01f;
			SkillDamageInfo sskill = new SkillDamageInfo();
			sskill.Set( pSkill, gameObject, m_eTeam, fDamage, gameObject.transform.forward );
			bool isCri = false;
			sskill.Damage = m_target.GetComponent<Actor>().GetDamageCalc( fDamage, ref isCri, sskill.DamageType, gameObject, sskill.eEffectType, sskill.nEffectLifeTime, sskill.nEffectValue );
			m_target.GetComponent<Actor>().OnSkillDameage( sskill, true, true );
		}
	}
}
