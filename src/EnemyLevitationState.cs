/*
 * Lifts a struck enemy's parent object straight up toward a peak height, then lowers it until a
 * probe finds ground above its position, and then fires LEVITATION_END. OnEnter caches components
 * from the parent and works out the peak from the hit's effect power and the enemy's levitation
 * resistance. OnUpdate moves the object 10 units per second in either direction. If the enemy dies
 * or the game state passes GAMECLEAR, it sends DIE instead.
 */
using HutongGames.PlayMaker;
using UnityEngine;
[ActionCategory("Weldato")]
public class EnemyLevitationState : FsmStateAction
{
	GameObject m_goParent; 
	PlayMakerFSM m_PlayMakerFSM;
	Enemy m_Enemy; 
	CharacterController m_CharacterController;

	float m_CurLevitationTime;
	Vector3 m_LevitationMove;
	bool m_bLevitation;

	float m_fBaseHeight;
	float m_fMaxHeight;

	public override void OnEnter()
	{
		m_goParent = Fsm.GameObject.transform.parent.gameObject;
		m_PlayMakerFSM = Fsm.GameObject.GetComponent<PlayMakerFSM>();
		m_Enemy = Fsm.GameObject.transform.parent.GetComponent<Enemy>();
		m_CharacterController = Fsm.GameObject.transform.parent.GetComponent<CharacterController>();
		if (m_Enemy.m_hp <= 0)
		{
			m_PlayMakerFSM.SendEvent("DIE");
			return;
		}
		m_goParent.animation.Stop();
		m_LevitationMove = new Vector3(0, Mathf.Min(3, m_Enemy.m_AttackedAddEffectPower), 0);
		m_bLevitation = false;
		m_CurLevitationTime = 0f;

		m_fBaseHeight = m_CharacterController.transform.position.y;
		// The rise is capped at 2 units and then cut by resistance as a percentage. For example,
		// power 5 and resist 25 give min(2,5)=2, minus 2*25*0.01=0.5, so the peak is 1.5 above the
		// start. A resist of 100 or more clamps the rise to 0.
		float fMaxHeight = Mathf.Min(2, m_Enemy.m_AttackedAddEffectPower);
		float fPushBackResist = m_Enemy.m_Data.eEneymyStat[(int)E_ENEMY_STAT.Levitation_Resist];
		float fMinusHeight = fMaxHeight * m_Enemy.m_Data.eEneymyStat[(int)E_ENEMY_STAT.Levitation_Resist] * 0.01f;
		float fTotalHeight = fMaxHeight -fMinusHeight;
		fTotalHeight = Mathf.Max(0, fTotalHeight);
		m_fMaxHeight = m_CharacterController.transform.position.y + fTotalHeight;
	}
	
	public override void OnUpdate()
	{
		if (m_Enemy.m_hp <= 0 || DungeonManager.m_eGameState > DungeonManager.GAMESTATE.GAMECLEAR)
		{
			m_PlayMakerFSM.SendEvent("DIE");
			return;
		}

		// The object rises until it reaches the peak. Once the else branch runs, m_bLevitation
		// latches true, so the object only falls after that, even when it is back below
		// m_fMaxHeight.
		if (m_CharacterController.transform.position.y < m_fMaxHeight && m_bLevitation == false)
		{
			m_CharacterController.transform.position += Vector3.up * Time.deltaTime * 10;
		}
		else
		{
			m_CharacterController.transform.position += -Vector3.up * Time.deltaTime * 10;
			m_bLevitation = true;
		}
		

		if (m_bLevitation)
		{
			// The linecast spans 999 units above and below the current position and checks only
			// the GROUND layer. A hit point above the transform means the object has sunk to or
			// through the ground, so it is snapped onto that point.
			LayerMask LandLayer = (1 << LayerMask.NameToLayer("GROUND"));
			RaycastHit hit = new RaycastHit();
			if (Physics.Linecast( new Vector3(m_CharacterController.transform.position.x, m_CharacterController.transform.position.y + 999, m_CharacterController.transform.position.z), new Vector3(m_CharacterController.transform.position.x, m_CharacterController.transform.position.y - 999, m_CharacterController.transform.position.z), out hit ,LandLayer))
			{
				if (hit.point.y > m_CharacterController.transform.position.y )
				{
					m_CharacterController.transform.position = hit.point;
					m_PlayMakerFSM.SendEvent("LEVITATION_END");
				}
			}	
		}
		
	}
	
	public override void OnExit()
	{
	}
}
