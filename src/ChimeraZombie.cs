/*
 * An enemy with two melee skills fired from animation events, each of which hits only the current
 * target and only within a third of the scaled attack range. UpdateAttack just watches the attack
 * clip and sends DIE or ATTACK_COMPLETED to the AI.
 */
using UnityEngine;

public class ChimeraZombie : Enemy
{

    #region virtual amethod
    /// <summary>
    /// Empty override, so starting an attack does nothing in this class.
    /// </summary>
    public override void BeginAttack()
    {
    }

    // Update is called once per frame
    public override void UpdateAttack()
    {
        if (m_hp <= 0)
        {
            m_ai.SendEvent("DIE");
            return;
        }

        //현재 플레이중인 Anim이름 
        string aniname = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);

        //Anim이름을 못찾거나 Anim이 아직 끝나지 않았으면 리턴
        if (aniname == null)
        {
            return;
        }


        //공격이 끝나면 다시 타겟추적 으로 
        if (!animControler.IsPlaying(aniname))
        {
            m_ai.SendEvent("ATTACK_COMPLETED");
        }
        else
        {
        }

    }
    #endregion

    void OnSkill_01()
    {
        bossskill mobbossskill = m_skills.getskillfromanimation(("skill01"));
        if (m_target != null)
        {
            // Example: m_attackregion[0] = 6 and m_ScaleAttackRange = 1.5 give a reach of 6 * 1.5
            // / 3 = 3 units, measured in 3D.
            if (Vector3.Distance(transform.position, m_target.gameObject.transform.position) <= m_attackregion[0] * m_ScaleAttackRange / 3 && mobbossskill != null && mobbossskill.mobskilldata != null) //
            {
                // damagerate and the buff rate are percentages: weapon 200, rate 150 and buff 10
                // give 200 * 160 * 0.01 = 320.
                float fBasedamage = m_fWeaponDamage * (mobbossskill.mobskilldata.damagerate + m_fAddBuffWeaponDamageRate) * 0.01f;
                SkillDamageInfo info = new SkillDamageInfo();
                info.Set(mobbossskill, gameObject, m_eTeam, fBasedamage, gameObject.transform.forward);

                bool isCritical = false;
                // The base figure stored by Set is replaced with the target's own calculation,
                // which also takes the skill's effect type, lifetime and value.
                info.Damage = m_target.GetComponent<Actor>().GetDamageCalc(fBasedamage, ref isCritical, info.DamageType, gameObject, info.eEffectType, info.nEffectLifeTime, info.nEffectValue);
		
                m_target.GetComponent<Actor>().OnSkillDameage(info, true, true);
            }
            else
            {
            }
        }
        else
        {
        }
    }

    void OnSkill_02()
    {
        // Same as OnSkill_01, but with the skill02 entry.
        bossskill mobbossskill = m_skills.getskillfromanimation(("skill02"));
        if (m_target != null)
        {
            if (Vector3.Distance(transform.position, m_target.gameObject.transform.position) <= m_attackregion[0] * m_ScaleAttackRange / 3 && mobbossskill != null && mobbossskill.mobskilldata != null) //
            {
                float fBasedamage = m_fWeaponDamage * (mobbossskill.mobskilldata.damagerate + m_fAddBuffWeaponDamageRate) * 0.01f;
                SkillDamageInfo info = new SkillDamageInfo();
                info.Set(mobbossskill, gameObject, m_eTeam, fBasedamage, gameObject.transform.forward);

                bool isCritical = false;
                info.Damage = m_target.GetComponent<Actor>().GetDamageCalc(fBasedamage, ref isCritical, info.DamageType, gameObject, info.eEffectType, info.nEffectLifeTime, info.nEffectValue);

                m_target.GetComponent<Actor>().OnSkillDameage(info, true, true);
            }
            else
            {
            }
        }
        else
        {
        }
    }

}
