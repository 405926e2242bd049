/*
 * Acts as a pass-through state. OnEnter sends DIE if HP is already at or below zero, and otherwise
 * sends POISON_END at once.
 */
using HutongGames.PlayMaker;
using UnityEngine;
[ActionCategory("Weldato")]
public class EnemyPoisonState : FsmStateAction
{
	GameObject m_goParent; 
	PlayMakerFSM m_PlayMakerFSM;
	Enemy m_Enemy; 

	string m_Animation;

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

		m_PlayMakerFSM.SendEvent("POISON_END");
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
