/*
 * Makes an enemy flee in random directions for 3 seconds as a PlayMaker state. It sends DIE if the
 * enemy is dead or play is past INGAME, and FEAR_END when the time runs out. OnEnter picks a
 * random XZ velocity and faces it. OnUpdate moves by it, turns toward it and decays it, choosing a
 * new one once it is nearly spent.
 */
using UnityEngine;

using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

[ActionCategory("Weldato")]
public class EnemyFearState : FsmStateAction
{
    private GameObject m_goParent = null;
    private PlayMakerFSM m_PlayMakerFSM;
    private Enemy m_Enemy;

    private float m_CurFearTime;		//현재 공포 상태 유지 시간

    private Vector3 m_FearMove;			//공포시 이동 변화량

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

        //현재 공포 지속 시간 초기화
        m_CurFearTime = 0.0f;

        //공포 모션은 있는 몹과 달릴 수 있는 애니메이션이 우서면 뛰게 한다.
        m_Enemy.animControler.Play("walk01");
        m_Enemy.animControler.Play("run01");

        //공포시 이동
        m_FearMove.x = Random.Range(-6, 7);
        m_FearMove.z = Random.Range(-6, 7);

        Quaternion _rot = new Quaternion(0, 0, 0, 0);

        // Yaw is 90 minus atan2(z, x) in degrees: (1, 0) gives 90, facing +X, and (0, 1) gives 0,
        // facing +Z.
        _rot.eulerAngles = new Vector3(0, -Mathf.Atan2(m_FearMove.z, m_FearMove.x) * 180f / Mathf.PI + 90f, 0);

        m_goParent.transform.localRotation = _rot;
    }

    public override void OnUpdate()
    {
        if (m_Enemy.m_hp <= 0 || DungeonManager.m_eGameState > EGameState.INGAME)
        {
            m_PlayMakerFSM.SendEvent("DIE");

            return;
        }

        m_CurFearTime += Time.deltaTime;

        if (m_FearMove.magnitude > 0.2f)
        {
            BiUtil.MoveTo(m_Enemy.gameObject, m_FearMove * Time.deltaTime);

            Quaternion _rot = new Quaternion(0, 0, 0, 0);

            _rot.eulerAngles = new Vector3(0, -Mathf.Atan2(m_FearMove.z, m_FearMove.x) * 180f / Mathf.PI + 90f, 0);

            Quaternion tempQT = m_goParent.transform.localRotation;

            m_goParent.transform.localRotation = Quaternion.Slerp(m_goParent.transform.localRotation, _rot, Time.deltaTime);
        }
        else
        {
            m_FearMove.x = Random.Range(-6, 7);
            m_FearMove.z = Random.Range(-6, 7);
        }

        // Lerp by 5 * deltaTime removes about 8% per frame at 60 fps, so (6, 0, 6) drops under 0.2
        // in roughly 0.7 seconds.
        m_FearMove = Vector3.Lerp(m_FearMove, Vector3.zero, 5 * Time.deltaTime);

        if (m_CurFearTime > 3.0f)
        {
            m_CurFearTime = 0.0f;

            m_PlayMakerFSM.SendEvent("FEAR_END");
        }
    }
    public override void OnExit()
    {
    }
}
