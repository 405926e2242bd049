/*
 * Snaps the enemy's parent object onto the position from FindClosestEdge and fires
 * OUTRANGE_NAVI_END at once, so the whole move happens in OnEnter. OnUpdate only sends DIE when
 * the enemy dies or the game state passes GAMECLEAR.
 */
using HutongGames.PlayMaker;
using UnityEngine;
[ActionCategory("Weldato")]
public class EnemyOutRangeNavi : FsmStateAction
{
	GameObject m_goParent;
	PlayMakerFSM m_PlayMakerFSM;
	Enemy m_Enemy;
	Vector3 m_MovePosition;

	public override void OnEnter()
	{
		m_goParent = Fsm.GameObject.transform.parent.gameObject;
		m_PlayMakerFSM = Fsm.GameObject.GetComponent<PlayMakerFSM>();
		m_Enemy = Fsm.GameObject.transform.parent.GetComponent<Enemy>();
		
		EnemyAi m_EnemyAi = Fsm.GameObject.GetComponent<EnemyAi>();

		m_goParent.transform.position = m_Enemy.FindClosestEdge;
		m_PlayMakerFSM.Fsm.Event("OUTRANGE_NAVI_END");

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
