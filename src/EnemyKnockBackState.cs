using UnityEngine;

using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

/// <summary>
/// Hit-react state. It plays hit01 and sends KNOCKBACK_END when the clip stops. With no clip, it
/// ends at once.
/// </summary>
[ActionCategory("Weldato")]
public class EnemyKnockBackState : FsmStateAction
{	
	private GameObject m_goParent = null;
    private PlayMakerFSM m_PlayMakerFSM;
    private Enemy m_Enemy;
	
	private string m_Animation;
	private bool m_IsExistAni;

    private Vector3 m_Base;
    private Vector3 m_Impact;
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
		
        //현재 실행중인 애니메이션 종료 여부 확인을 위해서 hit 애니메이션이 있는지부터 확인한다
        //애니메이션이 없으면 바로 넉백 종료 상태로 전이
        m_Animation = m_Enemy.GetAnimationName("hit01");
        if (m_Animation == null)
        {
            m_PlayMakerFSM.SendEvent("KNOCKBACK_END");
            // Without the clip OnUpdate does nothing, so the KNOCKBACK_END sent here is the only
            // exit.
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
		
        //애니메이션이 없다면 실행하지 않음
        if (m_IsExistAni == false)
            return;
        
        //애니메이션이 실행중인지 체크
        //모션이 재생되지 않은 경우 KNOCKBACK_END 이벤트 발생
        if (!m_goParent.animation.IsPlaying(m_Animation))
        {
            m_PlayMakerFSM.SendEvent("KNOCKBACK_END");
        }
    }

    public override void OnExit()
    {
    }

    
}
