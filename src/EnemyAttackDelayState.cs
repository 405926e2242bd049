/*
 * Keeps the enemy idle between attacks. On entry it plays idle01, and each frame it sends DIE at
 * zero HP or ATTACKDELAY_END once the wait time passes the end delay.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Weldato")]
public class EnemyAttackDelayState : FsmStateAction
{
	GameObject m_goParent;
	PlayMakerFSM m_PlayMakerFSM;
	Enemy m_Enemy;
	
	public string attackanimationname;
	
	public EnemyAttackDelayState()
	{
		
	}
	
	public override void OnEnter()
	{
		m_goParent = Fsm.GameObject.transform.parent.gameObject;
		m_PlayMakerFSM = Fsm.GameObject.GetComponent<PlayMakerFSM>();
		m_Enemy = Fsm.GameObject.transform.parent.GetComponent<Enemy>();
		
		if ( m_Enemy.m_hp <= 0 )
		{
			m_PlayMakerFSM.SendEvent("DIE");
			return;
		}
		
		string name = m_Enemy.GetAnimationName("idle01");
		if ( name == null )
		{
			return;
		}

		m_Enemy.animControler.Play(name);
	}

	public override void OnUpdate()
	{
		if ( m_Enemy.m_hp <= 0 )
		{
			m_PlayMakerFSM.SendEvent("DIE");
			return;
		}
		
		float spdbuffrate = 0.0f;
		if ( m_Enemy.IsBuff(E_BUFF_TYPE.AttackSpeed) == true )
		{
			// An attack speed buff shortens the delay by fSkillVal percent. For example, a delay
			// of 2.0 with a buff of 25 gives 0.5, so the event fires once the wait passes 1.5.
			spdbuffrate = m_Enemy.attackenddelay * m_Enemy.GetBuff(E_BUFF_TYPE.AttackSpeed).fSkillVal * 0.01f;
		}
		
		if ( m_Enemy.m_CurAttackWaitTime > (m_Enemy.attackenddelay - spdbuffrate) )
		{
			m_PlayMakerFSM.SendEvent("ATTACKDELAY_END");
		}
	}

	public override void OnExit()
	{
	}
}
