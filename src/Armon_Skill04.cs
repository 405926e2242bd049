/*
 * A delayed area hit for Armon's skill04 effect. Start finds the enemy that fired the effect
 * through an EffectShooter on the same object, and derives damage from that enemy's weapon damage
 * and skill04's damage rate. Start then adds a RemoveEffectNew with a 2-second lifetime and starts
 * Damage. After 1.2 seconds, Damage hits each active actor of another team within the skill's
 * attack range of the effect's position, once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Armon_Skill04 : MonoBehaviour
{
    bossskill m_MobSkillData;
    GameObject m_GoShooter;
    Enemy m_Enemy;
    float m_fDamage;

    void Start()
    {
        EffectShooter xEffectShooter = gameObject.GetComponent<EffectShooter>();
        if (xEffectShooter != null)
        {
            // Each lookup runs only when the previous one found something. A broken link leaves
            // the later fields null and m_fDamage at 0.
            m_GoShooter = gameObject.GetComponent<EffectShooter>().goShotter;
        }
        else
        {
        }
        if (m_GoShooter != null)
        {
            m_Enemy = m_GoShooter.GetComponent<Enemy>();
        }
        else
        {
        }
        if (m_Enemy != null)
        {
            m_MobSkillData = m_Enemy.m_skills.getskillfromanimation("skill04");
        }
        else
        {
        }
        Actor xShooter = null;
        if (m_GoShooter != null)
        {
            xShooter = m_GoShooter.GetComponent<Actor>();
        }
        else
        {
        }
        if (xShooter != null)
        {
            if (m_MobSkillData != null && m_MobSkillData.mobskilldata != null)
            {
                m_fDamage = xShooter.m_fWeaponDamage * m_MobSkillData.mobskilldata.damagerate * .01f;
            }
            else
            {
            }
        }
        else
        {
        }
        RemoveEffectNew xRemoveEffectNew = gameObject.AddComponent<RemoveEffectNew>();
        if (xRemoveEffectNew != null)
        {
            xRemoveEffectNew.m_LifeTime = 2.0f;
        }
        else
        {
        }
        // Damage runs once, 1.2 seconds after Start.
        StartCoroutine(Damage(1.2f));
    }

    void Update()
    {
    }

    IEnumerator Damage(float fDelay)
    {
        yield return new WaitForSeconds(fDelay);

        List<Actor> LstAcotr = ZoneMng.Instance.GetAllActor(false);
        for (int i = 0; i < LstAcotr.Count; i++)
        {
            // Targets come from all actors, filtered by team, by active state, and by full 3D
            // distance from the effect rather than from the shooter.
            if (m_Enemy.m_eTeam == LstAcotr[i].m_eTeam) continue;
            if (LstAcotr[i].gameObject.activeInHierarchy == false) continue;
            if (Vector3.Distance(this.transform.position, LstAcotr[i].transform.position) > m_MobSkillData.mobskilldata.attackrage)
                continue;
            SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
            // The hit direction is the reverse of each target's own forward vector, not the
            // shooter's facing.
            cSkillDamageInfo.Set(m_MobSkillData, m_GoShooter, m_Enemy.m_eTeam, m_fDamage, -LstAcotr[i].transform.forward);
            bool bCritical = false;
            cSkillDamageInfo.Damage = LstAcotr[i].GetDamageCalc(m_fDamage, ref bCritical, cSkillDamageInfo.DamageType, m_GoShooter, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue);
            LstAcotr[i].OnSkillDameage(cSkillDamageInfo);
        }
    }
}
