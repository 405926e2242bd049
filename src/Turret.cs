/*
 * Provides a timer base for turrets: Start calls Init, and each Update calls Loop, which waits
 * m_StartDelay seconds and then calls Attack each time the accumulated time exceeds
 * m_MaxAttackDelay. Init and Attack are empty hooks.
 */
using UnityEngine;


public class Turret : MonoBehaviour {
    public float m_StartDelay;
    public float m_AttackRange;
    public E_TEAM m_eTeam;
    public float m_MaxAttackDelay;
    private float m_CurAttackDelay;
    private float m_CurStartDelay;
    public GameObject m_goShoter;

    public SkillDamageInfo m_SkillDamageInfo;

    private void Start() 
	{
        Init();
	}
	
	private void Update()
	{
        Loop();	
	}

    public virtual void Init()
    { 
    }

    public virtual void Loop()
    {
        m_CurStartDelay += Time.deltaTime;
        if (m_CurStartDelay < m_StartDelay)
        { 
            return;
        }

        m_CurAttackDelay += Time.deltaTime;
        if (m_CurAttackDelay > m_MaxAttackDelay)
        { 
            // Resetting to 0 drops the overshoot, so each interval runs slightly longer than
            // m_MaxAttackDelay.
            m_CurAttackDelay = 0;
            Attack();
        }
    }

    public virtual void Attack()
    { 
    }
}
