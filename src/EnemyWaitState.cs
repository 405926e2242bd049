/*
 * Holding state. OnEnter makes the enemy targetable again by clearing NoTarget, and OnUpdate keeps
 * the simple shadow off every frame. It never sends an event itself.
 */
using HutongGames.PlayMaker;
using UnityEngine;
[ActionCategory("Weldato")]
public class EnemyWaitState : FsmStateAction
{
	GameObject m_goParent;
	PlayMakerFSM m_PlayMakerFSM;
	Enemy m_Enemy;	
	public override void OnEnter()
	{
		m_goParent = Fsm.GameObject.transform.parent.gameObject;
		m_PlayMakerFSM = Fsm.GameObject.GetComponent<PlayMakerFSM>();
		m_Enemy = Fsm.GameObject.transform.parent.GetComponent<Enemy>();
		m_Enemy.ClearActorState(E_ACTOR_STATE.NoTarget);
	}
	
	public override void OnUpdate()
	{
		m_Enemy.SimpleShadowSet(false);
	}
	
	public override void OnExit()
	{
	}
}
