/*
 * BarbarianWarrior has a timed rage buff and a melee strike. Skill01 applies its buff, switches
 * the angry outline material on, and has returnMat switch it off after 5 seconds. Skill02 hits the
 * current target with physical damage only if the target is within attack range. While skill02
 * plays, the warrior keeps facing the enemy each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BarbarianWarrior : Enemy
{
    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }
    public override void UpdateAttack()
    {
        string pName = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);

        if (null == pName)
            return;
        if (!animation.isPlaying)
        {
            m_ai.SendEvent("ATTACK_COMPLETED");
        }
        else
        {
            if (pName == "skill02")
            {
                lookenemy();
            }
        }

    }
    public IEnumerator returnMat( float fTime )
    {
        yield return new WaitForSeconds( fTime );
        angryoutlinesetmaterial( gameObject, false );
    }
    void OnSkill_01()
    {
        bossskill skill = m_skills.getskillfromanimation("skill01");

        CheckMyBuff(skill);
        angryoutlinesetmaterial( gameObject, true );
        StartCoroutine( returnMat(5.0f) );
    }
    void OnSkill_02()
    {
        // With no current target, skill02 does nothing.
        if (m_target == null) return;

        bossskill skill = m_skills.getskillfromanimation("skill02");

        bool bCritical = false;
        // Damage is calculated from raw weapon damage before the range check. Knockback distance
        // and down power come from this object's own Actor.
        float damage = m_target.gameObject.GetComponent<Actor>().GetDamageCalc(m_fWeaponDamage, ref bCritical, E_DAMAGE_TYPE.Physical, gameObject);
        float knockDist = gameObject.GetComponent<Actor>().m_KnockDist;
        float downPw = gameObject.GetComponent<Actor>().m_DownPw;
        Vector3 hitDir = gameObject.transform.forward;

        // The range check uses full 3D distance to the target.
        if (Vector3.Distance(transform.position, m_target.transform.position) <= skill.mobskilldata.attackrage)
            m_target.gameObject.GetComponent<Actor>().OnDamage(damage, bCritical, knockDist, downPw, hitDir, gameObject);

    }
}
