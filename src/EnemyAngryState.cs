/*
 * Plays the "angry" animation for boss enemies and sends ANGRY_END once the animation controller
 * stops playing. Non-boss enemies, or enemies with no angry animation name, send ANGRY_END at
 * once. The Enemy is read from the FSM object's parent.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Weldato")]
public class EnemyAngryState : FsmStateAction
{
	GameObject m_goParent;
	PlayMakerFSM m_PlayMakerFSM;
	Enemy m_Enemy;
	
	public EnemyAngryState()
	{
		
	}
	
	public override void OnEnter()
	{
		m_goParent = Fsm.GameObject.transform.parent.gameObject;
		m_PlayMakerFSM = Fsm.GameObject.GetComponent<PlayMakerFSM>();
		m_Enemy = Fsm.GameObject.transform.parent.GetComponent<Enemy>();
		
		if ( m_Enemy.m_Data.eGrade != E_ENEMY_GRADE.Boss )
		{
			m_PlayMakerFSM.SendEvent("ANGRY_END");
			return;
		}
		
		string animationName = m_Enemy.GetAnimationName("angry");
		if ( animationName == null )
		{
			m_PlayMakerFSM.SendEvent("ANGRY_END");
			return;
		}
		
		m_Enemy.animControler.Play("angry");
	}

	public override void OnUpdate()
	{
		if ( m_Enemy.animControler.isPlaying == false )
		{
			m_PlayMakerFSM.SendEvent("ANGRY_END");
		}
	}

	public override void OnExit()
	{
	}
}
