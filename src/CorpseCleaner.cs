/*
 * An enemy whose skill02 is a random wandering run that restores hp to full when its clip ends;
 * skill01 is a melee hit on the current target. BeginAttack picks the run direction, UpdateAttack
 * moves along it while the clip plays, and completion goes to the AI when the clip stops.
 */
using UnityEngine;
public class CorpseCleaner : Enemy
{
    #region virtual amethod
    /// <summary>
    /// Seconds of running since BeginAttack chose a direction.
    /// </summary>
    float m_MovingTime;
    /// <summary>
    /// Run direction; x and z are each -1, 0 or 1.
    /// </summary>
    UnityEngine.Vector3  m_MoveDir = UnityEngine.Vector3.zero;
    public override void BeginAttack()
    {
        string aniname = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);

        //애니메이션이름을 못찾거나 애니메이션이 아직끝나지 않았으면 리턴
        if (aniname == null)
        {
            return;
        }

        if (aniname == "skill02")
        {
            m_MovingTime = 0f;
            // Random.Range with int bounds excludes the upper bound, so each axis gets -1, 0 or 1;
            // the all-zero pick is replaced by +z, so the direction is never zero. Diagonals such
            // as (1, 0, 1) have a length of about 1.41.
            m_MoveDir.x = Random.Range(-1,2);
            m_MoveDir.z = Random.Range(-1, 2);
            if( m_MoveDir.x == 0f && m_MoveDir.z == 0f )
            {
                m_MoveDir.z = 1f;
            }
            transform.LookAt(transform.position + m_MoveDir);
        }
    }

    // Update is called once per frame
    public override void UpdateAttack()
    {
        if (m_hp <= 0)
        {
            m_ai.SendEvent("DIE");
            return;
        }

        //현재 플레이중인 애니메이션 이름 
        string aniname = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);

        //애니메이션 이름을 못찾거나 애니메이션이 아직 끝나지 않았으면 리턴 
        if (aniname == null)
        {
            return;
        }


        //공격이 끝나면 다시 타겟추론으로
        if (false == animControler.isPlaying)
        {
            if( aniname == "skill02")
            {
                // Finishing the run refills hp and clears the direction and timer for the next
                // run.
                m_hp = m_fullhp;
                m_MoveDir = UnityEngine.Vector3.zero;
                m_MovingTime = 0f;
            }
            m_ai.SendEvent("ATTACK_COMPLETED");            
        }
        else if (aniname == "skill02")
        {
            // Runs at 1.5 times normal speed, turned to face the direction of movement.
            BiUtil.MoveTo(gameObject, m_MoveDir, m_speed * 1.5f);
            transform.LookAt(transform.position + m_MoveDir);

            m_MovingTime += Time.deltaTime;
            if (m_MovingTime > 1.0f)
            {
                aniname = GetAnimationName("skill02");
                animControler.Play(aniname);
                m_ai.GetComponent<EnemyAi>().attackanimationname = aniname;
            }
            
        }
    }
    #endregion

    void OnSkill_01()
    {
        bossskill mobbossskill = m_skills.getskillfromanimation(("skill01"));
        if (m_target == null)
        {
            return;
        }
        // Reach is a third of the scaled attack range; for example, 6 * 1.5 / 3 = 3 units.
        if (Vector3.Distance(transform.position, m_target.gameObject.transform.position) <= m_attackregion[0] * m_ScaleAttackRange / 3)
        {
            // The rates are percentages: weapon 100 with rate 120 and no buff gives 120.
            float fBasedamage = m_fWeaponDamage * (mobbossskill.mobskilldata.damagerate + m_fAddBuffWeaponDamageRate) * 0.01f;
            SkillDamageInfo info = new SkillDamageInfo();
            info.Set(mobbossskill, gameObject, m_eTeam, fBasedamage, gameObject.transform.forward);

            bool isCritical = false;
            info.Damage = m_target.GetComponent<Actor>().GetDamageCalc(fBasedamage, ref isCritical, info.DamageType, gameObject, info.eEffectType, info.nEffectLifeTime, info.nEffectValue);

            m_target.GetComponent<Actor>().OnSkillDameage(info, true, true);
        }
    }

}
