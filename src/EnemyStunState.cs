/*
 * Holds an enemy stunned. OnEnter loops stun01 and shows the stun effect if there is one. OnUpdate
 * counts time until it exceeds StunDuringTime, then sends STUN_END. Death, or a game state past
 * GAMECLEAR, sends DIE instead.
 */
using HutongGames.PlayMaker;
using UnityEngine;
[ActionCategory("Weldato")]
public class EnemyStunState : FsmStateAction
{
	GameObject m_goParent; 
	PlayMakerFSM m_PlayMakerFSM;
	Enemy m_Enemy; 
	
	string m_Animation;

	float m_CurDuringTime;
	
	public override void OnEnter()
	{
		m_goParent = Fsm.GameObject.transform.parent.gameObject;
		m_PlayMakerFSM = Fsm.GameObject.GetComponent<PlayMakerFSM>();
		m_Enemy = Fsm.GameObject.transform.parent.GetComponent<Enemy>();
		if (m_Enemy.m_hp <= 0)
		{
			m_PlayMakerFSM.SendEvent("DIE");
			return;
		}
		
		m_Animation = m_Enemy.GetAnimationName("stun01");
		// An enemy with no stun clip skips the stun entirely.
		if (m_Animation == null)
		{
			m_PlayMakerFSM.SendEvent("STUN_END");
			return;
		}
		
		m_Enemy.animControler.SetInfo(m_Animation, WrapMode.Loop);
		m_Enemy.animControler.Play(m_Animation);
		if (m_Enemy.effStun != null)
		{
			m_Enemy.effStun.SetActive(true);
			m_Enemy.effStun.animation.Play();
		}
		m_CurDuringTime = 0.0f;
	}
	
	public override void OnUpdate()
	{
		if (m_Enemy.m_hp <= 0 || DungeonManager.m_eGameState > DungeonManager.GAMESTATE.GAMECLEAR)
		{
			m_PlayMakerFSM.SendEvent("DIE");
			return;
		}
		m_CurDuringTime += Time.deltaTime;
		// StunDuringTime is read every frame, so changing it mid-stun shortens or extends the
		// current stun.
		if (m_CurDuringTime > m_Enemy.StunDuringTime)
		{
			m_PlayMakerFSM.SendEvent("STUN_END");
		}
	}
	
	public override void OnExit()
	{
		m_CurDuringTime = 0.0f;
	}
}
