/*
 * Keeps an enemy idle as a PlayMaker state until it has a target reachable on the NavMesh, then
 * sends FIND_PLAYER. OnEnter tidies up after the spawn and status effects and cross-fades into a
 * looping idle clip. OnUpdate sends DIE when the enemy is dead or play is past INGAME, hides the
 * arrival effect after 2 seconds and, outside boss maps, searches only while the local player is
 * within 15 units. Targets come from findtarget every 30th frame, or are borrowed from a nearby
 * ally that already has one.
 */
using UnityEngine;
using System.Collections.Generic;

using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

[ActionCategory("Weldato")]
public class EnemyIdleState : FsmStateAction
{
    const float APPECIATERANGE = 15f;
    private GameObject m_goParent = null;
    private PlayMakerFSM m_PlayMakerFSM;
    private Enemy m_Enemy;
	private float effectdelta;
	
    public override void OnEnter()
    {
        m_goParent = base.Fsm.GameObject.transform.parent.gameObject;
        m_PlayMakerFSM = base.Fsm.GameObject.GetComponent<PlayMakerFSM>();
        m_Enemy = base.Fsm.GameObject.transform.parent.GetComponent<Enemy>();
	
        EnemyAi controll = base.Fsm.GameObject.GetComponent<EnemyAi>();
		
        //보스 계열이 아닌경우는 등장이펙트 이후 히트, 피격 이펙트 재생
        if (m_Enemy.m_Data.eGrade != E_ENEMY_GRADE.Boss)
            m_Enemy.ClearActorState(E_ACTOR_STATE.NoDamageMotion);
		
		effectdelta = 0.0f;
		if (m_Enemy.effCome && m_Enemy.effCome.activeInHierarchy)
        {
            // Detaching leaves the arrival effect at its world position while the enemy moves, and
            // turning off looping lets its particles finish; OnUpdate hides it after 2 seconds.
            m_Enemy.effCome.transform.parent = null;
			
            ParticleSystem[] particle = m_Enemy.effCome.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < particle.Length; ++i)
                particle[i].loop = false;
		}

        if (m_Enemy.effStun && m_Enemy.effStun.activeInHierarchy)
            m_Enemy.effStun.SetActive(false);


        if (m_Enemy.effFreezing && m_Enemy.effFreezing.activeInHierarchy)
            m_Enemy.effFreezing.SetActive(false);
		
        //적의 HP가 0일 경우 바로 다는 상태로 전이 후 종료
        if (m_Enemy.m_hp <= 0 || DungeonManager.m_eGameState > EGameState.INGAME)
        {
            m_PlayMakerFSM.SendEvent("DIE");
			
            return;
        }
	
        string strIdle = m_Enemy.GetAnimationName("idle01");
        // Without an idle clip the state stays entered but plays no animation.
        if (strIdle == null)
            return;
	
        m_goParent.animation[strIdle].wrapMode = WrapMode.Loop;
        m_goParent.animation[strIdle].speed = 1.0f;
        m_goParent.animation.CrossFade(strIdle, 0.3f);
    }

    public override void OnUpdate()
    {
        if (ZoneMng.Instance.m_eEvent == ZoneMng.E_EVENT_STATE.Ing)
            return;

        if (m_Enemy == null)
            return;
		
        //적의 HP가 0일 경우 바로 다는 상태로 전이 후 종료
        if (m_Enemy.m_hp <= 0 || DungeonManager.m_eGameState > EGameState.INGAME)
        {
            m_PlayMakerFSM.SendEvent("DIE");
			
            return;
        }
		
		if (m_Enemy.effCome && m_Enemy.effCome.activeInHierarchy)
        {
			effectdelta += Time.deltaTime;
			if (effectdelta > 2.0f)
				m_Enemy.effCome.SetActive(false);
		}
		
        if (gamemanager.Instance.localplayer == null)
            return;

        Transform target = gamemanager.Instance.localplayer.transform;

        //플레이어와 몬스터 사이의 거리가 일정 거리 이하여야만 길찾기를 수행한다.
        float dist = Vector3.Distance(new Vector3(m_goParent.transform.position.x, 0, m_goParent.transform.position.z), new Vector3(target.position.x, 0, target.position.z));

        if (gamemanager.Instance.isBossMap == false)
        {
            if (dist > APPECIATERANGE)
                return;
        }

        //최대한 천천히 수행되도록 한다.
        bool bIsPath;
        // Running only every 30th frame (about twice a second at 60 fps) limits how often the path
        // and target work is done.
        if (Time.frameCount % 30 == 0)
        {
            if (m_Enemy.FindClosestEdge != Vector3.zero)
            {
                bIsPath = NavMesh.CalculatePath(m_goParent.transform.position, m_goParent.transform.position, 255, m_Enemy._path);
                if (bIsPath == false)
                {
                    m_PlayMakerFSM.Fsm.Event("OUTRANGE_NAVI");
                }
            }
        }

        if (Time.frameCount % 30 == 0)
            m_Enemy.m_target = m_Enemy.findtarget();

        if (m_Enemy.m_target == null)
        {
            // With no target of its own, the enemy takes the target of the first same-team Enemy
            // that is not itself, is alive, visible and damageable, is within m_searchregion (this
            // range check is skipped on boss maps) and already has a target.
            List<Actor> TGTList = ZoneMng.Instance.GetEnemys();

            for (int i = 0; i < TGTList.Count; i++)
            {
                if (TGTList[i] == null)
                    continue;

                if (m_Enemy == null)
                    continue;

                if (m_Enemy.m_eTeam != TGTList[i].m_eTeam)
                    continue;

                if (m_Enemy.transform == TGTList[i].transform)
                    continue;

                if (TGTList[i].IsActorState(E_ACTOR_STATE.Death))
                    continue;

                if (TGTList[i].IsActorState(E_ACTOR_STATE.invisible))
                    continue;

                if (TGTList[i].IsActorState(E_ACTOR_STATE.NoDamage))
                    continue;

                if (gamemanager.Instance.isBossMap == false)
                {
                    if (Vector3.Distance(TGTList[i].gameObject.transform.position, m_Enemy.transform.position) > m_Enemy.m_searchregion)
                        continue;
                }

                Enemy temp = TGTList[i] as Enemy;

                if (temp != null && temp.m_target != null)
                {
                    m_Enemy.m_target = temp.m_target;
                    break;
                }
            }
        }

        if (m_Enemy.m_target == null)
            return;

        // Area mask 255 enables areas 0 to 7. A path with no corners returns early even if
        // CalculatePath succeeded; otherwise _pathcount restarts at 0 before FIND_PLAYER.
        bIsPath = NavMesh.CalculatePath(m_goParent.transform.position, m_Enemy.m_target.transform.position, 255, m_Enemy._path);

        //미리 Path를 그려보고 유효한 경우만 BattleState로 전이
        if (m_Enemy._path.corners.Length < 1)
            return;

        if (bIsPath)
        {
            m_Enemy._pathcount = 0;
            m_PlayMakerFSM.Fsm.Event("FIND_PLAYER");
        }
    }

    public override void OnExit()
    {
    }
}
