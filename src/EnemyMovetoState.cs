/*
 * Drives an enemy's walk and hands off to other FSM states. OnEnter takes the first exit that
 * applies: DIE, a skill triggered by an HP condition (ATTACK), a visible attack or a target in
 * range (CATCH_PLAYER). If none applies, it cross-fades the walk or run clip. OnUpdate repeats the
 * death and targeting checks each frame, steps movement through movingproc, and raises AVOID_WALL
 * or AVOID_ALLY through m_Enemy.m_ai. Flags such as avoidcharacter and the path live on the Enemy,
 * so they persist across states.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;
[ActionCategory("Weldato")]
public class EnemyMovetoState : FsmStateAction
{
	GameObject m_goParent;
	PlayMakerFSM m_PlayMakerFSM;
	Enemy m_Enemy;

	EnemyAi m_EnemyAi;
	
	public override void OnEnter()
	{		
		m_goParent = Fsm.GameObject.transform.parent.gameObject;
		m_PlayMakerFSM = Fsm.GameObject.GetComponent<PlayMakerFSM>();
		m_Enemy = Fsm.GameObject.transform.parent.GetComponent<Enemy>();

		m_EnemyAi = Fsm.GameObject.GetComponent<EnemyAi>();

		if (m_Enemy.m_hp <= 0)
		{
			m_PlayMakerFSM.SendEvent("DIE");
			return;
		}
		// The name from CheckConditionSkillReachHp is resolved through GetAnimationName. A
		// non-null result goes straight to ATTACK.
		m_EnemyAi.attackstartname = m_EnemyAi.CheckConditionSkillReachHp();
		m_EnemyAi.attackstartname = m_EnemyAi.GetAnimationName(m_EnemyAi.attackstartname);
		if (m_EnemyAi.attackstartname != null)
		{
			m_PlayMakerFSM.SendEvent("ATTACK");
			return;
		}		
		// walk01 falls back to run01. An enemy with neither clip returns without starting any
		// clip; only a boss with a visible attack can still leave through CATCH_PLAYER.
		string walkAnimName = m_Enemy.GetAnimationName("walk01");
		if (walkAnimName == null)
		{
			walkAnimName = m_Enemy.GetAnimationName("run01");
			if (walkAnimName == null)
			{
				if (m_Enemy.m_Data.eGrade == E_ENEMY_GRADE.Boss)
				{
					m_EnemyAi.attackstartname = m_EnemyAi.checkattackvisible();
					m_EnemyAi.attackstartname = m_Enemy.GetAnimationName(m_EnemyAi.attackstartname);
					if (m_EnemyAi.attackstartname != null)
					{
						bossskill m_k = m_Enemy.m_skills.getskillfromanimation(m_EnemyAi.attackstartname);
						m_PlayMakerFSM.SendEvent("CATCH_PLAYER");	
						return;
					}
				}
				return;
			}
		}
		
		if (m_Enemy.avoidcharacter == false)
		{
			List<Actor> actors = ZoneMng.Instance.GetAllActor(true);
			// Random.Range(0, 100) yields 0 to 99, so an AvoidChance of 30 passes 30 times in 100.
			// Only the first active, opposing-team actor within attackregion[0] is picked. After
			// the break, OnEnter does not return; it carries on to the checks below.
			if (Random.Range(0, 100) < m_Enemy.m_Data.AvoidChance)
			{
				for (int i = 0; i < actors.Count; ++i)
				{


					if (m_Enemy.gameObject == actors[i].gameObject)
					{
						continue;
					}
					if (m_Enemy.m_eTeam == actors[i].m_eTeam)
					{
						continue;
					}
					if (actors[i].gameObject.activeInHierarchy == false)
					{

						continue;
					}
					
					if (Vector3.Distance(m_Enemy.gameObject.transform.position, actors[i].gameObject.transform.position) <= m_Enemy.attackregion[0])
					{
						
						m_Enemy.avoidcharacter = true;
						m_Enemy.charactertoavoid = actors[i].gameObject.transform;
						m_Enemy.m_ai.SendEvent("AVOID_CHARACTER");
						break;
					}
				}
			}
		}
		m_EnemyAi.attackstartname = m_EnemyAi.checkattackvisible();
		m_EnemyAi.attackstartname = m_Enemy.GetAnimationName(m_EnemyAi.attackstartname);
		if (m_EnemyAi.attackstartname != null)
		{
			m_PlayMakerFSM.SendEvent("CATCH_PLAYER");	
			return;
		}
		m_Enemy.m_target = m_Enemy.findtarget();
		if (m_Enemy.m_target != null)
		{
			m_Enemy.m_attacktype = m_Enemy.checktarget();
			if (m_Enemy.m_attacktype > 0)
			{
				// Atan2 of the z and x offsets gives an angle measured from +x. Negating it and
				// adding 90 turns it into a heading measured clockwise from +z. For example, a
				// target straight along +z gives atan2(1,0)=90, and -90+90=0 degrees.
				float xdis = m_Enemy.m_target.transform.position.x - m_goParent.transform.position.x;
				float ydis = m_Enemy.m_target.transform.position.z - m_goParent.transform.position.z;

				m_Enemy.m_turnto.eulerAngles = new Vector3(0.0f, -Mathf.Atan2(ydis, xdis) * 180 / Mathf.PI + 90, 0.0f);	

				m_PlayMakerFSM.Fsm.Event("CATCH_PLAYER");	
				return;
			}
		}
		m_goParent.animation.CrossFade(walkAnimName);
	}
	
	public override void OnUpdate()
	{	
		if (m_Enemy.m_hp <= 0 || DungeonManager.m_eGameState > DungeonManager.GAMESTATE.GAMECLEAR)
		{
			m_PlayMakerFSM.SendEvent("DIE");
			return;
		}

		// Bosses re-check visible attacks every frame. Here the raw name is tested without going
		// through GetAnimationName.
		if (m_Enemy.m_Data.eGrade == E_ENEMY_GRADE.Boss)
		{
			m_EnemyAi.attackstartname = m_EnemyAi.checkattackvisible();
			if (m_EnemyAi.attackstartname != null)
			{
				m_PlayMakerFSM.Fsm.Event("CATCH_PLAYER");	
				return;
			}
		}
		m_Enemy.movingproc();
		// The target search runs only on frames whose count is a multiple of 30. In between, the
		// last m_target keeps being checked.
		if (Time.frameCount % 30 == 0)
		{
			m_Enemy.m_target = m_Enemy.findtarget();
		}
		if (m_Enemy.m_target != null)
		{			
			m_Enemy.m_attacktype = m_Enemy.checktarget();
			if (m_Enemy.m_attacktype > 0)
			{
				float xdis = m_Enemy.m_target.transform.position.x - m_goParent.transform.position.x;
				float ydis = m_Enemy.m_target.transform.position.z - m_goParent.transform.position.z;

				m_Enemy.m_turnto.eulerAngles = new Vector3(0.0f, -Mathf.Atan2(ydis, xdis) * 180 / Mathf.PI + 90, 0.0f);	
				
				m_PlayMakerFSM.Fsm.Event("CATCH_PLAYER");	
				return;						
			}
			else
			{
				// With no attack type, a navmesh path to the target is computed into the shared
				// _path using area mask 255. An empty corner list ends this frame before the wall
				// and ally checks.
				bool m_pathcheck = NavMesh.CalculatePath(m_goParent.transform.position, m_Enemy.m_target.transform.position, 255, m_Enemy._path);	
				if (m_Enemy._path.corners.Length < 1) 
				{
					return;
				}  
			}
		}
		// The segment from the parent's position to EyeTm is tested against the GROUND, Default
		// and ZoneBlock layers. The & 31 keeps each shift within 0 to 31.
		LayerMask LandLayer = (1 << LayerMask.NameToLayer("GROUND"));
		LandLayer |= (1 << (LayerMask.NameToLayer("Default") & 31));
		LandLayer |= (1 << (LayerMask.NameToLayer("ZoneBlock") & 31));
		RaycastHit hit = new RaycastHit();
		if (Physics.Linecast(m_goParent.transform.position ,m_Enemy.EyeTm.position, out hit ,LandLayer))
		{
			m_Enemy.m_ai.SendEvent("AVOID_WALL");
			return;
		}

		if (m_Enemy.avoidcharacter == false)
		{
			// Only same-team enemies other than this one count as allies to avoid. They must be
			// non-null, enabled, alive, and not Death, invisible or NoDamage.
			List<Actor> actors = ZoneMng.Instance.GetEnemys();

			for (int i = 0; i < actors.Count; ++i)
			{
				if (actors[i] == null)
					continue;

				if (actors[i].enabled == false)
					continue;

				if (actors[i].m_hp <= 0.0f)
					continue;

				if (actors[i].IsActorState(E_ACTOR_STATE.Death))
					continue;

				if (actors[i].IsActorState(E_ACTOR_STATE.invisible))
					continue;

				if (actors[i].IsActorState(E_ACTOR_STATE.NoDamage))
					continue;

				if (m_Enemy.gameObject == actors[i].gameObject)
					continue;

				if (m_Enemy.m_eTeam != actors[i].m_eTeam)
					continue;

				float otherCharRadius = actors[i].m_CharacterController != null ? actors[i].m_CharacterController.radius : actors[i].GetComponent<CapsuleCollider>().radius;
				// The probe point sits 1.5 radii ahead, scaled by m_ScaleAttackRange/3. An ally
				// blocks when it is closer than both radii scaled the same way, plus 0.2. The
				// ally's radius comes from its CapsuleCollider if it has no CharacterController.
				// For example, radii of 0.5 and 0.5 with scale 3 put the probe 0.75 ahead and give
				// a threshold of 1.2.
				if (Vector3.Distance( (m_Enemy.transform.position + m_Enemy.transform.forward * m_Enemy.m_CharacterController.radius * 1.5f * m_Enemy.m_ScaleAttackRange/3), actors[i].gameObject.transform.position) < m_Enemy.m_CharacterController.radius * m_Enemy.m_ScaleAttackRange / 3 + otherCharRadius * m_Enemy.m_ScaleAttackRange / 3+0.2f)
				{
					m_Enemy.avoidcharacter = true;
					m_Enemy.charactertoavoid = actors[i].gameObject.transform;
					m_Enemy.characteravoidPos = actors[i].gameObject.transform.position;
					m_Enemy.m_ai.SendEvent("AVOID_ALLY");
					break;
				}
			}
		}
	}
	
	public override void OnExit()
	{
	}
}
