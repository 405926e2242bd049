/*
 * Starts an enemy attack on entry and calls Enemy.UpdateAttack every frame until another state
 * takes over. With skills, it plays EnemyAi.attackstartname if that clip exists, otherwise attack0
 * plus the attack type; without skills it uses that base attack. On exit, a completed base attack
 * whose wait has passed the buff-shortened delay resets the wait timer.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Weldato")]
public class EnemyAttackState : FsmStateAction
{
	GameObject m_goParent;
	PlayMakerFSM m_PlayMakerFSM;
	Enemy m_Enemy;
	EnemyAi m_EnemyAi;
	
	public string attackanimationname;
	
	bool m_bBaseAttack;
	
	public EnemyAttackState()
	{
		
	}
	
	public override void OnEnter()
	{
		m_goParent = Fsm.GameObject.transform.parent.gameObject;
		m_PlayMakerFSM = Fsm.GameObject.GetComponent<PlayMakerFSM>();
		m_Enemy = Fsm.GameObject.transform.parent.GetComponent<Enemy>();
		m_EnemyAi = Fsm.GameObject.GetComponent<EnemyAi>();
		
		// Banished enemies go back to IDLE and dead ones to DIE before any attack starts.
		if( m_Enemy.IsBuff( E_BUFF_TYPE.Banish ) == true )
		{
			m_PlayMakerFSM.Fsm.Event("IDLE");
			return ;
		}
		
		if ( m_Enemy.m_hp <= 0 )
		{
			m_PlayMakerFSM.Fsm.Event("DIE");
			return;
		}
		
		// 스킬 있으면 
		if ( m_Enemy.m_skills != null )
		{
			string animationName = m_EnemyAi.attackstartname;
			
			bossskill attackSkill = m_Enemy.m_skills.getskillfromanimation(animationName);
			if ( attackSkill != null )
			{
				// In world boss and raid boss modes, a matched skill stops damage motions. OnExit
				// clears this only for non-boss enemies.
				if ( gamemanager.Instance.m_eGameMode == E_GAME_MODE.WORLDBOSS || gamemanager.Instance.m_eGameMode == E_GAME_MODE.RAIDBOSS )
				{
					m_Enemy.AddActorState(E_ACTOR_STATE.NoDamageMotion);
				}
				attackSkill.currenttime = 0.0f;
			}
			
			m_bBaseAttack = false;
			
			// 공격 에니메이션 시작하는 에니메이션이 없으면 기본공격
			if ( animationName == null || m_goParent.animation.GetClip(animationName) == null )
			{
				// For example, attack type 2 builds the name attack02.
				animationName = m_Enemy.GetAnimationName( "attack0" + m_Enemy.m_attacktype );
				m_bBaseAttack = true;
			}
			
			m_EnemyAi.attackanimationname = animationName;
			m_Enemy.BeginSkillAttackDir( animationName );
			m_Enemy.animControler.Play(animationName);
			
		}
		else
		{
			int attacktype = m_Enemy.m_attacktype;
			string animationName = m_Enemy.GetAnimationName( "attack0" + attacktype );
			
			m_Enemy.animControler.Play(animationName);
			
			m_EnemyAi.attackanimationname = animationName;
			
			m_bBaseAttack = true;
		}
		
		if ( m_bBaseAttack == true )
		{
			// Cleared here so OnExit resets the wait only after this base attack reports
			// completion.
			m_Enemy.bBaseAttackComplete = false;
		}
		
		m_Enemy.BeginAttack();
	}

	public override void OnUpdate()
	{
		// DIE is also sent once the dungeon state is past GAME_ING.
		if ( m_Enemy.m_hp <= 0 || DungeonManager.m_eGameState > DungeonManager.DungeonGameState.GAME_ING )
		{
			m_PlayMakerFSM.SendEvent("DIE");
			return;
		}
		
		m_Enemy.UpdateAttack();
	}

	public override void OnExit()
	{
		// 마지막 공격이 지난 이후 애니메이션이 지연시간을 뻗었으면 딜레이 시간 초기화
		if ( m_bBaseAttack == true && m_Enemy.bBaseAttackComplete == true )
		{
			float spdbuffrate = 0.0f;
			if ( m_Enemy.IsBuff(E_BUFF_TYPE.AttackSpeed) == true )
			{
				spdbuffrate = m_Enemy.attackenddelay * m_Enemy.GetBuff(E_BUFF_TYPE.AttackSpeed).fSkillVal * 0.01f;
			}
			
			// Uses the same buff-shortened delay as the attack delay state.
			if ( m_Enemy.m_CurAttackWaitTime > (m_Enemy.attackenddelay - spdbuffrate) )
			{
				m_Enemy.m_CurAttackWaitTime = 0.0f;
			}
		}
		
		if ( m_Enemy.m_Data.eGrade != E_ENEMY_GRADE.Boss )
		{
			m_Enemy.ClearActorState( E_ACTOR_STATE.NoDamageMotion );	
		}
	}
}
