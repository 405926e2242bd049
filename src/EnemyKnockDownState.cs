using UnityEngine;

using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

/// <summary>
/// Knockdown state. It plays down01, sends DOWN_END when it stops, and can slide the enemy while
/// isKnockback is set.
/// </summary>
[ActionCategory("Weldato")]
public class EnemyKnockDownState : FsmStateAction
{
    private GameObject m_goParent = null;
    private PlayMakerFSM m_PlayMakerFSM;
    private Enemy m_Enemy;
	
    private Vector3 m_Base;
    private Vector3 m_Impact;
    private string m_Animation;
    private bool m_IsExistAni;
    private float m_KnockBackSpeed = 5.0f;

    public override void OnEnter()
    {
        m_goParent = base.Fsm.GameObject.transform.parent.gameObject;
        m_PlayMakerFSM = base.Fsm.GameObject.GetComponent<PlayMakerFSM>();
        m_Enemy = base.Fsm.GameObject.transform.parent.GetComponent<Enemy>();
		
        //적의 HP가 0일 경우 바로 다는 상태로 전이 후 종료
        if (m_Enemy.m_hp <= 0)
        {
            m_PlayMakerFSM.SendEvent("DIE");
			
            return;
        }
		
        //현재 실행중인 애니메이션 종료 여부 확인을 위해서 down 애니메이션이 있는지부터 확인한다
        //애니메이션이 없으면 바로 다운 상태로 전이
        m_Animation = m_Enemy.GetAnimationName("down01");
        // With no down clip, DOWN_END is sent here and again on every update until the state
        // changes.
        if (m_Animation == null)
        {
            m_PlayMakerFSM.SendEvent("DOWN_END");
            m_IsExistAni = false;
			
            return;
        }
        else
        {
            //공격을 당하면 p3 히트 모션으로 전환
            m_Enemy.animControler.Play(m_Animation);
			
            //normalize(전방벡터 * distance + 현재 위치) - 현재 위치
            m_Impact = (-m_Enemy.m_vAttackerForward) * m_Enemy.m_KnockDist;
            m_Base = m_Impact;
			
            m_IsExistAni = true;
        }
    }

    public override void OnUpdate()
    {
        if (m_Enemy.m_hp <= 0 || DungeonManager.m_eGameState > EGameState.INGAME)
        {
            m_PlayMakerFSM.SendEvent("DIE");
			
            return;
        }
		
        //애니메이션이 없다면 DOWN_END 이벤트 발생시킨 후 Update를 더 실행하지 않도록 한다
        if (m_IsExistAni == false)
        {
            m_PlayMakerFSM.SendEvent("DOWN_END");
			
            return;
        }
        
        //애니메이션이 실행중인지 체크
        //모션이 재생되지 않은 경우 DOWN_END 이벤트 발생
        if (!m_goParent.animation.IsPlaying(m_Animation))
        {
            m_PlayMakerFSM.SendEvent("DOWN_END");
        }

        // This assumes m_Attacker is set whenever isKnockback is true.
        if (m_Enemy.isKnockback == true)
        {
            float speed = m_Enemy.knockbackdistance * Time.deltaTime;
            Transform target = m_Enemy.GetComponent<Enemy>().m_Attacker.transform;
            Vector3 direct = m_Enemy.transform.position - target.position;
            // The direction points away from the attacker, so the enemy slides back while facing
            // it.
            BiUtil.MoveTo(m_Enemy.gameObject, direct.normalized * speed);
            m_Enemy.transform.LookAt(new Vector3(target.position.x, m_Enemy.transform.position.y, target.position.z));
            // This halves the distance each second, independent of frame rate.
            m_Enemy.knockbackdistance *= Mathf.Pow(0.5f, Time.deltaTime);
        }
    }

    public override void OnExit()
    {
    }
}
