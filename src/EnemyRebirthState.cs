/*
 * Handles an enemy's respawn after death. OnEnter first diverts to REBIRTH_PASSIVE if the enemy
 * has the OnceRebirthCaseDeath passive and PassiveRebirthCurCnt is still 0. Otherwise it hides the
 * enemy, disables its controller and moves it to m_CreatePos. It also deactivates the whole object
 * unless the enemy carries the Rebirth state. OnUpdate adds frame time to CurDelayRegeon. Once
 * that passes DelayRegeon, it resets stats, skills, visuals, shadow and pathing and fires COME.
 */
using HutongGames.PlayMaker;
using UnityEngine;
[ActionCategory("Weldato")]
public class EnemyRebirthState : FsmStateAction
{
	GameObject m_goParent;
	PlayMakerFSM m_PlayMakerFSM;
	Enemy m_Enemy;
	private float m_fDelayTime;
	
	
	public override void OnEnter()
	{
		m_goParent = Fsm.GameObject.transform.parent.gameObject;
		m_PlayMakerFSM = Fsm.GameObject.GetComponent<PlayMakerFSM>();
		m_Enemy = Fsm.GameObject.transform.parent.GetComponent<Enemy>();

		if (m_Enemy.PassiveRebirthCurCnt < 1 && m_Enemy.IsPassive(E_MONSTER_PASSIVE.OnceRebirthCaseDeath))
		{
			m_PlayMakerFSM.Fsm.Event("REBIRTH_PASSIVE");
			return;
		}
		
		if (m_Enemy.m_diebody != null)
		{
			m_Enemy.m_diebody.gameObject.SetActive(false);	
		}
		m_Enemy.SetVisible(false);		
		m_goParent.layer = LayerMask.NameToLayer("Enemy");
		
		m_Enemy.enabled = false;
		m_Enemy.m_CharacterController.enabled = false;
		m_Enemy.gameObject.transform.position = m_Enemy.m_CreatePos;
		m_Enemy.m_searchtype = m_Enemy.m_searchtypebase;
		m_fDelayTime = 0.0f;
		
		m_Enemy.CleraBuffAll();
		m_Enemy.AddActorState(E_ACTOR_STATE.NoTarget);
		if (!m_Enemy.IsActorState(E_ACTOR_STATE.Rebirth))
		{
			// An enemy without the Rebirth state is deactivated here, and OnUpdate's guard also
			// returns early for it, so it is not respawned from this state.
			m_Enemy.gameObject.SetActive(false);
		}
	}
	
	public override void OnUpdate()
	{
		if (!m_Enemy.IsActorState(E_ACTOR_STATE.Rebirth) || DungeonManager.m_eGameState > DungeonManager.GAMESTATE.GAMECLEAR)
			return;
		
		// The timer is kept on the Enemy rather than in this action, and this state never zeroes
		// it.
		m_Enemy.CurDelayRegeon += Time.deltaTime;
		
		if (m_Enemy.CurDelayRegeon > m_Enemy.DelayRegeon)
		{
			m_goParent.transform.position = m_Enemy.m_CreatePos;
			m_Enemy.RebirthReSet();
			m_Enemy.ResetSkillValue();
			m_Enemy.ClearActorState(E_ACTOR_STATE.Death);
			m_Enemy.m_IsStart = true;
			m_Enemy.m_searchtype = Enemy.SearchType.LocalCheck;
			// Both the current and the base search type become LocalCheck. A later pass through
			// OnEnter therefore restores LocalCheck, not the earlier base.
			m_Enemy.m_searchtypebase = Enemy.SearchType.LocalCheck;
			
			if (m_Enemy.gameObject.GetComponentInChildren<FS_ShadowSimple>())
			{
				m_Enemy.gameObject.GetComponentInChildren<FS_ShadowSimple>().gameObject.SetActive(true);
			}
			// shadowoption 0 turns the simple shadow on, 1 or 2 turn it off, and other values
			// leave it as is.
			if(gamemanager.Instance.shadowoption==0)
			{
				m_Enemy.SimpleShadowSet(true);
			}
			else if(gamemanager.Instance.shadowoption==1)
			{
				m_Enemy.SimpleShadowSet(false);
				
			}
			else if(gamemanager.Instance.shadowoption==2)
			{
				m_Enemy.SimpleShadowSet(false);
			}
			
			foreach (GameObject g in m_Enemy.m_mesh)
			{
				g.gameObject.SetActive(true);
			}
			
			m_Enemy.SetVisible(true);
			foreach (SkinnedMeshRenderer skins in m_Enemy.m_skinmeshs)
			{
				foreach( Material m in skins.materials )
				{
					m.SetFloat("_Alpha", 1.0f);
				}
			}
			m_Enemy.enabled = true;
			
			m_Enemy.gameObject.GetComponent<CharacterController>().enabled = true;
			
			m_Enemy._path.ClearCorners();
			m_Enemy._pathcount = 0;
			m_Enemy.m_target = null;
			
			
			m_Enemy.effCome.transform.parent = m_Enemy.gameObject.transform;
			
			
			m_PlayMakerFSM.Fsm.Event("COME");
		}
	}
	
	public override void OnExit()
	{
	}
}
