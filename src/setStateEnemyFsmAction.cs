/*
 * Drives an enemy's combat FSM as PlayMaker state actions, one class per state. Each action lives
 * on a child object: OnEnter caches that object's PlayMakerFSM and the Enemy on its parent, and
 * OnUpdate rotates or moves the parent each frame, then sends a named event to the same FSM to
 * leave the state. The states share data through Enemy fields (m_hp, m_turnto, charactertoavoid,
 * avoidcharacter, allyAvoidCount, PullPosition) rather than through each other. Every action
 * except the pull state sends DIE from OnUpdate when hp reaches zero or the dungeon state passes
 * SPAWN_READY. The references are cached before the hp check in OnEnter, so OnUpdate can still use
 * them after an early DIE.
 */
using System;

using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// Idle state that turns the enemy toward m_Enemy.m_turnto for a short time, then hands off with
/// ATTACKWAIT_END.
/// </summary>
[ActionCategory("Weldato")]
public class EnemyAttackWaitState : FsmStateAction
{
	/// <summary>
	/// Parent of the FSM's object; it holds the Enemy component and is the transform rotated or
	/// moved by this state.
	/// </summary>
	private GameObject						m_goParent;

	PlayMakerFSM							m_PlayMakerFSM;
	Enemy									m_Enemy;
	
	float									m_fWaittime;
	
	public override void OnEnter()
	{
		// The FSM sits on a child object, so the body and the Enemy component are both taken from
		// transform.parent.
		m_goParent = Fsm.GameObject.transform.parent.gameObject;
		m_PlayMakerFSM = Fsm.GameObject.GetComponent<PlayMakerFSM>();
		m_Enemy = Fsm.GameObject.transform.parent.GetComponent<Enemy>();

		if(m_Enemy.m_hp <= 0)
		{
			m_PlayMakerFSM.SendEvent("DIE");
			return;
		}

		// 대기
		// 모션 플레이
		string AnimationName = m_Enemy.GetAnimationName("idle01");
		// When the enemy has no idle clip, OnEnter returns before m_fWaittime is set to zero, so
		// the timer keeps its previous value.
		if (AnimationName == null)
		{
			return;
		}
		m_Enemy.animControler.Play(AnimationName);

		m_fWaittime = 0f;
	}
	
	public override void OnUpdate()
	{
		// DIE is sent not only on death but also once the dungeon game state moves past
		// SPAWN_READY, so the FSM stops acting outside that phase.
		if (m_Enemy.m_hp <= 0 || DungeonManager.m_eGameState > E_DUNGEON_GAME_STATE.SPAWN_READY)
		{
			m_PlayMakerFSM.SendEvent("DIE");
			return;
		}

		// 케릭터쪽으로 회전
		m_goParent.transform.localRotation = Quaternion.Slerp(m_goParent.transform.localRotation, m_Enemy.m_turnto, ((Time.deltaTime) / 0.2f));
		
		// The Slerp above closes deltaTime/0.2 of the remaining angle each frame (about 8% at 60
		// fps), so it only approaches the target; after 0.2 s the rotation is set exactly to
		// m_turnto.
		m_fWaittime += Time.deltaTime;
		if (m_fWaittime > 0.2f)
		{
			// 케릭터쪽으로 회전
			m_goParent.transform.localRotation = m_Enemy.m_turnto;
			m_PlayMakerFSM.SendEvent("ATTACKWAIT_END");
		}
	}
	
	public override void OnExit()
	{
	}
}

/// <summary>
/// Pulls the enemy toward m_Enemy.PullPosition at 30 units per second and sends IDLE once it is
/// within 2 units; OnUpdate makes no hp or game-state check.
/// </summary>
[ActionCategory("Weldato")]
public class EnemyAttackedPullState : FsmStateAction
{
	private GameObject						m_goParent;

	PlayMakerFSM							m_PlayMakerFSM;
	Enemy									m_Enemy;
	
	public override void OnEnter()
	{
		m_goParent = Fsm.GameObject.transform.parent.gameObject;
		m_PlayMakerFSM = Fsm.GameObject.GetComponent<PlayMakerFSM>();
		m_Enemy = Fsm.GameObject.transform.parent.GetComponent<Enemy>();

		if(m_Enemy.m_hp <= 0)
		{
			m_PlayMakerFSM.SendEvent("DIE");
			return;
		}
	}
	
	public override void OnUpdate()
	{
		Vector3 PullPos = m_Enemy.PullPosition;
		// A zero PullPosition means no pull target, and the state then waits without moving.
		if (PullPos != Vector3.zero)
		{
			if (Vector3.Distance(m_goParent.transform.position, PullPos) < 2f)
			{
				PullPos = Vector3.zero;
				m_PlayMakerFSM.SendEvent("IDLE");
				return;
			}
		
			Vector3 PullDir = PullPos - m_goParent.transform.position;
			PullDir.Normalize();
			// The transform is moved directly, not through BiUtil.MoveTo; at 60 fps each step is
			// 30/60 = 0.5 units.
			m_goParent.transform.position += (PullDir * 30f) * Time.deltaTime;
		}
	}
	
	public override void OnExit()
	{
	}
}

/// <summary>
/// Holds the enemy in idle01 for more than 3 s and then sends AVOID_ALLY_DELAY_END;
/// EnemyAvoidAllyState enters it after too many ally avoidances.
/// </summary>
public class EnemyAvoidAllyDelayState : FsmStateAction
{
	private GameObject						m_goParent;

	PlayMakerFSM							m_PlayMakerFSM;
	Enemy									m_Enemy;
	
	float									time = 0;
	
	public override void OnEnter()
	{
		m_goParent = Fsm.GameObject.transform.parent.gameObject;
		m_PlayMakerFSM = Fsm.GameObject.GetComponent<PlayMakerFSM>();
		m_Enemy = Fsm.GameObject.transform.parent.GetComponent<Enemy>();

		if(m_Enemy.m_hp <= 0)
		{
			m_PlayMakerFSM.SendEvent("DIE");
			return;
		}
		
		// Plays "idle01" by name directly instead of resolving it through GetAnimationName as the
		// other states do.
		m_Enemy.animControler.Play("idle01");
	}
	
	public override void OnUpdate()
	{
		if (m_Enemy.m_hp <= 0 || DungeonManager.m_eGameState > E_DUNGEON_GAME_STATE.SPAWN_READY)
		{
			m_PlayMakerFSM.SendEvent("DIE");
			return;
		}

		time += Time.deltaTime;
		if (time > 3f)
		{
			// The timer is reset both here and in OnExit, so every entry counts a fresh 3 s.
			time = 0f;
			m_PlayMakerFSM.SendEvent("AVOID_ALLY_DELAY_END");
		}
	}
	
	public override void OnExit()
	{
		time = 0f;
	}
}

/// <summary>
/// Walks the enemy away from m_Enemy.characteravoidPos for up to 0.5 s, then sends AVOID_END and
/// clears the avoidance fields on Enemy.
/// </summary>
[ActionCategory("Weldato")]
public class EnemyAvoidAllyState : FsmStateAction
{
	private GameObject						m_goParent;

	PlayMakerFSM							m_PlayMakerFSM;
	Enemy									m_Enemy;
	
	float									m_avoidtime = 0;
	
	Vector3									m_ChangeDir;

	public override void OnEnter()
	{
		m_goParent = Fsm.GameObject.transform.parent.gameObject;
		m_PlayMakerFSM = Fsm.GameObject.GetComponent<PlayMakerFSM>();
		m_Enemy = Fsm.GameObject.transform.parent.GetComponent<Enemy>();

		if(m_Enemy.m_hp <= 0)
		{
			m_PlayMakerFSM.SendEvent("DIE");
			return;
		}
		
		// 모션 플레이
		string AnimationName = m_Enemy.GetAnimationName("walk01");
		// Falls back to run01. If neither clip exists, OnEnter returns before the timer reset and
		// the allyAvoidCount increment.
		if (AnimationName == null)
		{
			AnimationName = m_Enemy.GetAnimationName("run01");
			if (AnimationName == null)
			{
				return;
			}
		}
		m_Enemy.animControler.Play(AnimationName);

		m_avoidtime = 0;
		// Counts ally avoidances since the entrance (EnemyComeState) or the last delay; the eleventh
		// entry sends AVOID_ALLY_DELAY instead of moving on and resets the count.
		m_Enemy.allyAvoidCount ++;
		if (m_Enemy.allyAvoidCount > 10f)
		{
			m_Enemy.allyAvoidCount = 0f;
			m_PlayMakerFSM.SendEvent("AVOID_ALLY_DELAY");
		}
	}
	
	public override void OnUpdate()
	{
		if (m_Enemy.m_hp <= 0 || DungeonManager.m_eGameState > E_DUNGEON_GAME_STATE.SPAWN_READY)
		{
			m_PlayMakerFSM.SendEvent("DIE");
			return;
		}

		// Ends at once when charactertoavoid has been cleared, for example by another state's
		// exit.
		if (m_Enemy.charactertoavoid == null)
		{
			m_Enemy.avoidcharacter = false;
			m_Enemy.charactertoavoid = null;
			m_avoidtime = 0;
			m_PlayMakerFSM.SendEvent("AVOID_END");
			return;
		}

		// 케릭터쪽으로 회전
		m_goParent.transform.rotation = Quaternion.Slerp(m_goParent.transform.rotation, Quaternion.LookRotation(m_goParent.transform.position - m_Enemy.characteravoidPos), 0.3f * Time.deltaTime);
		// The Slerp above targets LookRotation(self minus avoid point), which faces away from it.
		// Its factor of 0.3*deltaTime (about 0.005 at 60 fps) makes the turn slow. This line keeps
		// only the yaw so the body stays upright.
		m_goParent.transform.eulerAngles = new Vector3(0.0f, m_goParent.transform.eulerAngles.y, 0.0f);
		
		// Steps forward along the current facing at m_speed per second.
		BiUtil.MoveTo(m_Enemy.gameObject, (m_goParent.transform.forward * m_Enemy.m_speed) * Time.deltaTime);

		m_avoidtime += Time.deltaTime;
		if (m_avoidtime > 0.5f)
		{
			m_Enemy.avoidcharacter = false;
			m_Enemy.charactertoavoid = null;
			m_avoidtime = 0;
			m_PlayMakerFSM.SendEvent("AVOID_END");
		}
	}
	
	public override void OnExit()
	{
		// Clears the avoidance fields whichever event left the state, so the next state never sees
		// a stale target.
		m_Enemy.avoidcharacter = false;
		m_Enemy.charactertoavoid = null;
		m_avoidtime = 0;
	}
}

/// <summary>
/// Backs away from a Player at 1.5× speed until BiUtil.MoveTo returns true, charactertoavoid is not
/// a Player, or 1 s has passed; each case sends AVOID_END.
/// </summary>
[ActionCategory("Weldato")]
public class EnemyAvoidCharacterState : FsmStateAction
{
	private GameObject						m_goParent;

	PlayMakerFSM							m_PlayMakerFSM;
	Enemy									m_Enemy;
	
	float									m_avoidtime = 0;
	
	// 충돌시 충돌지점과의 충돌거리 유지
	Vector3 								m_BasePos;
	float									m_fAvoidDist;

	public override void OnEnter()
	{
		m_goParent = Fsm.GameObject.transform.parent.gameObject;
		m_PlayMakerFSM = Fsm.GameObject.GetComponent<PlayMakerFSM>();
		m_Enemy = Fsm.GameObject.transform.parent.GetComponent<Enemy>();

		if(m_Enemy.m_hp <= 0)
		{
			m_PlayMakerFSM.SendEvent("DIE");
			return;
		}
		
		// 모션 플레이
		string AnimationName = m_Enemy.GetAnimationName("walk01");
		if (AnimationName == null)
		{
			AnimationName = m_Enemy.GetAnimationName("run01");
			if (AnimationName == null)
			{
				return;
			}
		}
		m_Enemy.animControler.Play(AnimationName);
		
		m_BasePos = m_goParent.transform.position;
		// Needs charactertoavoid to be set on entry. Example: AttackRange 3 with the target 1 unit
		// away gives m_fAvoidDist = 2.
		m_fAvoidDist = m_Enemy.m_Data.eEneymyStat[(int)E_ENEMY_STATE.AttackRange] - Vector3.Distance(m_BasePos, m_Enemy.charactertoavoid.position);
		
		m_avoidtime = 0;
	}
	
	public override void OnUpdate()
	{
		if (m_Enemy.m_hp <= 0 || DungeonManager.m_eGameState > E_DUNGEON_GAME_STATE.SPAWN_READY)
		{
			m_PlayMakerFSM.SendEvent("DIE");
			return;
		}

		// Only a Player target is fled from; a null or non-player target ends the state at once.
		if(m_Enemy.charactertoavoid != null && m_Enemy.charactertoavoid.GetComponent<Player>() != null)
		{
			m_goParent.transform.rotation = Quaternion.LookRotation(m_goParent.transform.position - m_Enemy.charactertoavoid.transform.position);
			m_goParent.transform.eulerAngles = new Vector3(0.0f, m_goParent.transform.eulerAngles.y, 0.0f);
			
			// A true result from BiUtil.MoveTo ends the avoidance.
			if(BiUtil.MoveTo(m_Enemy.gameObject, (m_goParent.transform.forward * m_Enemy.m_speed * 1.5f) * Time.deltaTime) != false)
			{
				m_Enemy.avoidcharacter = false;
				m_Enemy.charactertoavoid = null;
				
				m_PlayMakerFSM.SendEvent("AVOID_END");
			}
		}
		else
		{
			m_Enemy.avoidcharacter = false;
			m_Enemy.charactertoavoid = null;
			m_PlayMakerFSM.SendEvent("AVOID_END");
		}

		// The 1 s timer keeps counting even in a frame where AVOID_END was already sent above, and
		// it caps the state's length.
		m_avoidtime += Time.deltaTime;
		if (m_avoidtime > 1f)
		{
			m_Enemy.avoidcharacter = false;
			m_Enemy.charactertoavoid = null;
			m_avoidtime = 0;
			m_PlayMakerFSM.SendEvent("AVOID_END");
		}
	}
	
	public override void OnExit()
	{
	}
}

/// <summary>
/// Turns away from charactertoavoid and walks: for a Player the turn factor is 30*deltaTime (about
/// 0.5 per frame at 60 fps) and the limit is 1 s; for others it is 0.5*deltaTime and 0.3 s.
/// </summary>
[ActionCategory("Weldato")]
public class EnemyAvoidState : FsmStateAction
{
	private GameObject						m_goParent;

	PlayMakerFSM							m_PlayMakerFSM;
	Enemy									m_Enemy;
	
	float									m_avoidtime = 0;
	
	public override void OnEnter()
	{
		m_goParent = Fsm.GameObject.transform.parent.gameObject;
		m_PlayMakerFSM = Fsm.GameObject.GetComponent<PlayMakerFSM>();
		m_Enemy = Fsm.GameObject.transform.parent.GetComponent<Enemy>();

		if(m_Enemy.m_hp <= 0)
		{
			m_PlayMakerFSM.SendEvent("DIE");
			return;
		}
		
		string AnimationName = m_Enemy.GetAnimationName("walk01");
		if (AnimationName == null)
		{
			AnimationName = m_Enemy.GetAnimationName("run01");
			if (AnimationName == null)
			{
				return;
			}
		}
		m_Enemy.animControler.Play(AnimationName);
	}
	
	public override void OnUpdate()
	{
		if (m_Enemy.m_hp <= 0 || DungeonManager.m_eGameState > E_DUNGEON_GAME_STATE.SPAWN_READY)
		{
			m_PlayMakerFSM.SendEvent("DIE");
			return;
		}

		// Needs charactertoavoid to be non-null; the branch only changes how fast the enemy turns
		// and how long it keeps avoiding.
		if(m_Enemy.charactertoavoid.GetComponent<Player>() != null)
		{
			m_goParent.transform.rotation = Quaternion.Slerp(m_goParent.transform.rotation, Quaternion.LookRotation(m_goParent.transform.position - m_Enemy.charactertoavoid.transform.position), 30.0f * Time.deltaTime);
			m_goParent.transform.eulerAngles = new Vector3(0.0f, m_goParent.transform.eulerAngles.y, 0.0f);

			BiUtil.MoveTo(m_Enemy.gameObject, (m_goParent.transform.forward * m_Enemy.m_speed) * Time.deltaTime);

			m_avoidtime += Time.deltaTime;
			if (m_avoidtime > 1f)
			{
				m_Enemy.avoidcharacter = false;
				m_Enemy.charactertoavoid = null;
				m_avoidtime = 0;
				m_PlayMakerFSM.SendEvent("AVOID_END");
			}
		}
		else
		{
			m_goParent.transform.rotation = Quaternion.Slerp(m_goParent.transform.rotation, Quaternion.LookRotation(m_goParent.transform.position - m_Enemy.charactertoavoid.transform.position), 0.5f * Time.deltaTime);
			m_goParent.transform.eulerAngles = new Vector3(0.0f, m_goParent.transform.eulerAngles.y, 0.0f);

			BiUtil.MoveTo(m_Enemy.gameObject, (m_goParent.transform.forward * m_Enemy.m_speed) * Time.deltaTime);

			m_avoidtime += Time.deltaTime;
			if (m_avoidtime > 0.3f)
			{
				m_Enemy.avoidcharacter = false;
				m_Enemy.charactertoavoid = null;
				m_avoidtime = 0;
				m_PlayMakerFSM.SendEvent("AVOID_END");
			}
		}
	}
	
	public override void OnExit()
	{
	}
}

/// <summary>
/// On entry the enemy turns to face away from its current heading. It then moves that way at
/// m_speed for 0.3 s and sends AVOID_END.
/// </summary>
[ActionCategory("Weldato")]
public class EnemyAvoidWallState : FsmStateAction
{
	private GameObject						m_goParent;

	PlayMakerFSM							m_PlayMakerFSM;
	Enemy									m_Enemy;
	
	float									m_avoidtime = 0;
	
	Vector3									m_ChangeDir;

	public override void OnEnter()
	{
		m_goParent = Fsm.GameObject.transform.parent.gameObject;
		m_PlayMakerFSM = Fsm.GameObject.GetComponent<PlayMakerFSM>();
		m_Enemy = Fsm.GameObject.transform.parent.GetComponent<Enemy>();

		if(m_Enemy.m_hp <= 0)
		{
			m_PlayMakerFSM.SendEvent("DIE");
			return;
		}
		
		// 모션 플레이
		string AnimationName = m_Enemy.GetAnimationName("walk01");
		if (AnimationName == null)
		{
			AnimationName = m_Enemy.GetAnimationName("run01");
			if (AnimationName == null)
			{
				return;
			}
		}
		m_Enemy.animControler.Play(AnimationName);

		// 방향 전환
		m_ChangeDir = -m_goParent.transform.forward;

		// Converts m_ChangeDir to a Unity yaw where 0° faces +z. Example: (0,0,-1) gives
		// atan2(-1,0) = -90°, negated to 90°, plus 90° makes 180°, which faces -z.
		Quaternion Temp = new Quaternion(0, 0, 0, 0);
		Temp.eulerAngles = new Vector3(0.0f, (-Mathf.Atan2(m_ChangeDir.z, m_ChangeDir.x) * 180.0f / 3.14159265358979f) + 90f, 0.0f);
		m_goParent.transform.localRotation = Temp;
	}
	
	public override void OnUpdate()
	{
		if (m_Enemy.m_hp <= 0 || DungeonManager.m_eGameState > E_DUNGEON_GAME_STATE.SPAWN_READY)
		{
			m_PlayMakerFSM.SendEvent("DIE");
			return;
		}

		// Moves along the direction stored at entry, not along the live transform.forward.
		BiUtil.MoveTo(m_Enemy.gameObject, (m_ChangeDir * m_Enemy.m_speed) * Time.deltaTime);
		
		m_avoidtime += Time.deltaTime;
		if (m_avoidtime > 0.3f)
		{
			m_avoidtime = 0;
			m_PlayMakerFSM.SendEvent("AVOID_END");
		}
	}
	
	public override void OnExit()
	{
	}
}

/// <summary>
/// Spawn entrance: re-enables targeting, the CharacterController and the shadow, then plays come01
/// and sends COME_END when it finishes.
/// </summary>
[ActionCategory("Weldato")]
public class EnemyComeState : FsmStateAction
{
	private GameObject						m_goParent;

	PlayMakerFSM							m_PlayMakerFSM;
	Enemy									m_Enemy;
	
	public override void OnEnter()
	{
		m_goParent = Fsm.GameObject.transform.parent.gameObject;
		m_PlayMakerFSM = Fsm.GameObject.GetComponent<PlayMakerFSM>();
		m_Enemy = Fsm.GameObject.transform.parent.GetComponent<Enemy>();

		// Without a come01 clip, COME_END is sent before the spawn effect, the allyAvoidCount
		// reset and the alpha reset.
		m_Enemy.ClearActorState(E_ACTOR_STATE.NoTarget);
        m_Enemy.gameObject.GetComponent<CharacterController>().enabled = true;
        m_Enemy.m_shadow.SetActive(true);

		string AnimationName = m_Enemy.GetAnimationName("come01");
		if (AnimationName == null)
		{
			m_PlayMakerFSM.SendEvent("COME_END");
			return;
		}

		// Non-boss enemies get the spawn effect parented to them, 0.2 units above the origin, with
		// every child particle system restarted.
		if (m_Enemy.m_Data.eGrade != E_ENEMY_GRADE.Boss)
		{
			m_Enemy.effCome.transform.parent = m_Enemy.gameObject.transform;
			m_Enemy.effCome.transform.localPosition = new Vector3(0f, 0.2f, 0f);
			m_Enemy.effCome.SetActive(true);
			ParticleSystem[] particle = m_Enemy.effCome.GetComponentsInChildren<ParticleSystem>();
			for(int i=0; i < particle.Length; i++)
				particle[i].Play();
		}
		// 모션 플레이
		m_Enemy.animControler.Play(AnimationName);

		// Resets the counter that EnemyAvoidAllyState uses to trigger its delay state.
		m_Enemy.allyAvoidCount = 0f;
		m_Enemy.SetAlPha(1f);
	}
	
	public override void OnUpdate()
	{
		if (m_Enemy.m_hp <= 0 || DungeonManager.m_eGameState > E_DUNGEON_GAME_STATE.SPAWN_READY)
		{
			m_PlayMakerFSM.SendEvent("DIE");
			return;
		}
		
		// Ends the state once the "come01" clip is no longer playing on animControler.
		if(! m_Enemy.animControler.IsPlaying("come01"))
		{
			m_PlayMakerFSM.SendEvent("COME_END");
		}
	}
	
	public override void OnExit()
	{
		// Runs on any exit, including DIE: the enemy becomes damageable and targetable, and its HP
		// bar is shown and positioned.
		m_Enemy.ClearActorState(E_ACTOR_STATE.NoDamage);
		m_Enemy.ClearActorState(E_ACTOR_STATE.NoTarget);
		
		if(m_Enemy.m_HpUI)
		{
			m_Enemy.m_HpUI.SetActive(true);
			m_Enemy.m_HpUI.GetComponent<EnemyHP>().SetPos();
		}
	}
}

/// <summary>
/// Hit reaction: knocks the enemy along dameagedir while hit01 plays, and counters early with
/// ATTACKWAIT_END if the attack delay has run out and a target is in range.
/// </summary>
[ActionCategory("Weldato")]
public class EnemyDamageState : FsmStateAction
{
	private GameObject						m_goParent;

	PlayMakerFSM							m_PlayMakerFSM;
	Enemy									m_Enemy;
	EnemyAi									m_EnemyAi;
	
	string									m_Animation;
	
	bool									m_IsExistAni;

	/// <summary>
	/// Public so other code can set the knockback direction; it is zeroed whenever the state ends
	/// through DAMEAGE_END.
	/// </summary>
	public Vector3							dameagedir;
	public float dameagedelta;
	
	public override void OnEnter()
	{
		m_goParent = Fsm.GameObject.transform.parent.gameObject;
		m_PlayMakerFSM = Fsm.GameObject.GetComponent<PlayMakerFSM>();
		m_Enemy = Fsm.GameObject.transform.parent.GetComponent<Enemy>();
		m_EnemyAi = Fsm.GameObject.GetComponent<EnemyAi>();
		// Starts at 1 and is quartered each frame (1, 0.25, 0.0625, …).
		dameagedelta = 1.0f;
		
		if(m_Enemy.m_hp <= 0)
		{
			m_PlayMakerFSM.SendEvent("DIE");
			return;
		}

		m_Animation = m_Enemy.GetAnimationName("hit01");
		if (m_Enemy.animationstoplimit > 0f)
		{
		}
		if (m_Animation == null)
		{
			m_IsExistAni = false;
			return;
		}
		m_Enemy.animControler.Play(m_Animation);
		m_IsExistAni = true;
	}
	
	public override void OnUpdate()
	{
        if (m_Enemy.m_hp <= 0 || DungeonManager.m_eGameState > E_DUNGEON_GAME_STATE.SPAWN_READY)
		{
			m_PlayMakerFSM.SendEvent("DIE");
			return;
		}
		
		// This overload takes a normalized direction plus m_Enemy.m_speed; a zero dameagedir
		// normalizes to zero and gives no knockback.
		BiUtil.MoveTo(m_Enemy.gameObject, dameagedir.normalized, m_Enemy.m_speed);
		dameagedelta = dameagedelta * 0.25f;

        // Without a hit animation the state ends after one knockback step.
        if (!m_IsExistAni)
        {
            dameagedir = new Vector3(0.0f,0.0f,0.0f);
            m_PlayMakerFSM.SendEvent("DAMEAGE_END");
            return;
        }

        // 공격 딜레이 끝나네 공격 시작.
        float fAttackSpeed = 0;
        // The attack-speed buff shortens the delay. Example: attackenddelay 2 and fSkillVal 25
        // give 2*25*0.01 = 0.5, so the threshold drops to 1.5.
        if (m_Enemy.IsBuff(E_BUFF_TYPE.AttackSpeed) == true)
            fAttackSpeed = m_Enemy.attackenddelay * m_Enemy.GetBuff(E_BUFF_TYPE.AttackSpeed).fSkillVal * 0.01f;

        // Once the wait exceeds the delay and checktarget returns a positive attack type, the
        // enemy faces its target and leaves the hit reaction early.
        if (m_Enemy.m_CurAttackWaitTime > (m_Enemy.attackenddelay - fAttackSpeed))
        {
            // 타겟(캐릭터)을 체크
            m_Enemy.m_attacktype = m_Enemy.checktarget();

            // 공격 대기 상태
            if (m_Enemy.m_attacktype > 0)
            {
                // 케릭터쪽으로 회전
                float x = m_Enemy.m_target.transform.position.x - m_goParent.transform.position.x;
                float z = m_Enemy.m_target.transform.position.z - m_goParent.transform.position.z;

                // Same yaw formula as EnemyAvoidWallState; it stores the facing in m_turnto so
                // EnemyAttackWaitState can turn toward it.
                m_Enemy.m_turnto.eulerAngles = new Vector3(0.0f, (-Mathf.Atan2((z), (x)) * 180.0f / 3.14159265358979f) + 90f, 0.0f);

                m_PlayMakerFSM.SendEvent("ATTACKWAIT_END");

                return;
            }
        }
		
        // Checks the parent's legacy Animation component, not animControler, to decide when the
        // hit clip has ended.
        if (m_goParent.animation.IsPlaying(m_Animation) == false)
		{
			dameagedir = new Vector3(0.0f,0.0f,0.0f);
			m_PlayMakerFSM.SendEvent("DAMEAGE_END");
		}
	}
	
	public override void OnExit()
	{
	}
}
