/*
 * Holds the enemy idle. OnEnter loops idle01 at normal speed with a 0.3-second cross-fade, and
 * OnUpdate only sends DIE on death or once the game state passes GAMECLEAR.
 */
using HutongGames.PlayMaker;
using UnityEngine;
[ActionCategory("Weldato")]
public class EnemyPauseState : FsmStateAction
{
	GameObject m_goParent;
	PlayMakerFSM m_PlayMakerFSM;
	Enemy m_Enemy;	
	public override void OnEnter()
	{
		m_goParent = Fsm.GameObject.transform.parent.gameObject;
		m_PlayMakerFSM = Fsm.GameObject.GetComponent<PlayMakerFSM>();
		m_Enemy = Fsm.GameObject.transform.parent.GetComponent<Enemy>();
		
		EnemyAi m_EnemyAi = Fsm.GameObject.GetComponent<EnemyAi>();
		string idleName = m_Enemy.GetAnimationName("idle01");
		// An enemy without idle01 keeps whatever animation was already playing.
		if (idleName == null)
			return;
		m_goParent.animation[idleName].wrapMode = WrapMode.Loop;
		m_goParent.animation[idleName].speed = 1.0f;
		m_goParent.animation.CrossFade(idleName, 0.3f);
	}
	
	public override void OnUpdate()
	{
		if (m_Enemy.m_hp <= 0 || DungeonManager.m_eGameState > DungeonManager.GAMESTATE.GAMECLEAR)
		{
			m_PlayMakerFSM.SendEvent("DIE");
			return;
		}
	}
	
	public override void OnExit()
	{
	}
}
