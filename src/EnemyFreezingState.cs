using UnityEngine;

using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

/// <summary>
/// State for a frozen enemy. It stops animation, shows the freeze effect, and sends FREEZING_END
/// after m_MaxFreezingTime.
/// </summary>
[ActionCategory("Weldato")]
public class EnemyFreezingState : FsmStateAction
{
    private GameObject m_goParent = null;
    private PlayMakerFSM m_PlayMakerFSM;
    private Enemy m_Enemy;

    //기존은 2로 고정되어 있었으나 디버프 스킬일 경우 버프 시간으로 변경
    public float m_CurFreezingTime;				//현재 동결 상태 유지 시간
    public float m_MaxFreezingTime = 2.0f;		//동결 상태 유지 시간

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
		
        //현재 동결 지속 시간 초기화
        m_CurFreezingTime = 0.0f;

        //현재 실행 중인 애니메이션 stop
        m_goParent.animation.Stop();
		
        //프리징 효과 및 애니메이션 stop
        m_Enemy.effFreezing.SetActive(true);
        m_Enemy.effFreezing.particleSystem.Play();
		
        //현재 버프들 있는지 확인 후 프리징일때만 시간 갱신
        if (m_Enemy.IsBuff(E_BUFF_TYPE.MoveSpeed) && m_Enemy.GetBuff(E_BUFF_TYPE.MoveSpeed).fSkillValBase == -100)
        {
            m_MaxFreezingTime = m_Enemy.GetBuff(E_BUFF_TYPE.MoveSpeed).fLifeTime;
        }
        
    }

    public override void OnUpdate()
    {			
        if (m_Enemy.m_hp <= 0 || DungeonManager.m_eGameState > EGameState.INGAME)
        {
            m_PlayMakerFSM.SendEvent("DIE");
			
            return;
        }

        m_CurFreezingTime += Time.deltaTime;

        //동결 시간 확인 후 종료
        if (m_CurFreezingTime > m_MaxFreezingTime)
        {
            m_CurFreezingTime = 0.0f;

            m_PlayMakerFSM.SendEvent("FREEZING_END");
        }
    }

    public override void OnExit()
    {
    }
}
