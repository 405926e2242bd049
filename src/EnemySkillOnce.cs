/*
 * Applies an enemy skill's damage from a spawned effect object, at most once per target. Start
 * follows a chain from the EffectShooter's shooter to its Actor team, its Enemy component and the
 * skill data for slot m_SkillIndex, and caches the range and damage from them; any missing link
 * logs a warning and leaves the defaults. Without m_IsTrigger, one coroutine sweep after
 * m_DelayStart seconds hits every enemy actor in range. With it, OnTriggerEnter hits actors as
 * they enter the collider. Both paths share mAttackActor, so no Actor takes damage twice from this
 * object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////
// EnemySkillOnce
///////////////////////////////////////////////////////////////////////////////
public class EnemySkillOnce : MonoBehaviour
{
    private Enemy m_Enemy;
    private bossskill m_MobSkillData;
    private GameObject m_GoShooter;
    private float m_AttackRange;
    private float m_fDamage;
    /// <summary>
    /// Team used to tell friend from foe; it stays Blue when the shooter has no Actor.
    /// </summary>
    private E_TEAM m_eTeam = E_TEAM.Blue;
    public int m_SkillIndex = 1;
    public int m_DelayStart = 0;
    public bool m_IsTrigger = false;
    /// <summary>
    /// Actors already damaged by this object, whether by the sweep or by the trigger path.
    /// </summary>
    List<Actor> mAttackActor = new List<Actor>();

    // =======================================================================
    void Start()
    {
        EffectShooter cComponent = gameObject.transform.GetComponent<EffectShooter>();
        if (cComponent != null)
        {
            m_GoShooter = cComponent.goShotter;
        }
        else
        {
            Debug.LogWarning("** EffectShooterComponent is null");
        }

        if (m_GoShooter != null)
        {
            Actor SkillActor = m_GoShooter.GetComponent<Actor>();
            if (SkillActor != null)
            {
                m_eTeam = SkillActor.m_eTeam;
            }
            else
            {
                Debug.LogWarning("** EffectShooterComponent is null");
            }
        }
        else
        {
            Debug.LogWarning("** m_GoShooter is null");
        }

        if (m_GoShooter != null)
        {
            m_Enemy = m_GoShooter.GetComponent<Enemy>();
        }
        else
        {
            Debug.LogWarning("** m_GoShooter is null");
        }

        if (m_Enemy != null && m_Enemy.m_skills != null)
        {
            // The animation name is built from the index, so 1 gives skill01 and 12 gives
            // skill012.
            m_MobSkillData = m_Enemy.m_skills.getskillfromanimation("skill0" + m_SkillIndex);
        }
        else
        {
            Debug.LogWarning("** m_Enemy or m_Enemy.m_skills is null");
        }

        if (m_MobSkillData != null && m_MobSkillData.mobskilldata != null)
        {
            m_AttackRange = m_MobSkillData.mobskilldata.attackrage;
        }
        else
        {
            Debug.LogWarning("** m_MobSkillData or m_MobSkillData.mobskilldata is null");
        }

        if (m_Enemy != null && m_MobSkillData != null && m_MobSkillData.mobskilldata != null)
        {
            // Both rates are percentages: weapon damage 100, damagerate 150 and weapon rate 100
            // give 100 × 1.5 × 1.0 = 150.
            m_fDamage = m_Enemy.m_fWeaponDamage * m_MobSkillData.mobskilldata.damagerate * 0.01f * m_Enemy.m_fWeaponDamageRate * 0.01f;
            // The buff percentage adds on top of that: with a buff of 20, 150 + 150 × 0.2 = 180.
            m_fDamage += m_fDamage * m_Enemy.m_fAddBuffWeaponDamageRate * 0.01f;
        }
        else
        {
            Debug.LogWarning("** m_Enemy or m_Enemy.m_skills or m_MobSkillData or m_MobSkillData.mobskilldata is null");
        }

        // In trigger mode no sweep runs, and damage comes only from OnTriggerEnter.
        if (!m_IsTrigger)
            StartCoroutine(Attack(m_DelayStart));
    }
    // =======================================================================
    void Update()
    {
    }
    // =======================================================================
    private IEnumerator Attack(float delay)
    {
        yield return new WaitForSeconds(delay);

        List<Actor> objs = ZoneMng.Instance.GetAllActor(false);

        bool bCritical = false;

        for (int i = 0; i < objs.Count; i++)
        {
            if (objs[i].m_eTeam == this.m_eTeam)
                continue;

            if (!objs[i].gameObject.activeInHierarchy)
                continue;

            if (mAttackActor.Contains(objs[i]))
                continue;

            Vector3 pos = objs[i].transform.position - transform.position;
            // Range is measured on the XZ plane only, so height differences are ignored; if the
            // range is still 0, no actor qualifies.
            float distance = Mathf.Sqrt(pos.x * pos.x + pos.z * pos.z);
            if (distance < m_AttackRange)
            {
                float fDamage = objs[i].GetDamageCalc(m_fDamage, ref bCritical
                    , (E_DAMAGE_TYPE)m_MobSkillData.mobskilldata.damagetype, m_GoShooter, null, null, null);

                SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                cSkillDamageInfo.Set(m_MobSkillData, m_GoShooter, m_eTeam, fDamage, this.gameObject.transform.forward);
                // The hit direction sent with the damage is this effect object's forward, not the
                // direction to the target.
                objs[i].OnSkillDameage(cSkillDamageInfo, true, true);
                mAttackActor.Add(objs[i]);
            }
        }
    }
    // =======================================================================
    public virtual void OnTriggerEnter(Collider col)
    {
        if (!m_IsTrigger)
            return;

        if (col.gameObject.GetComponent<Actor>() != null)
        {
            if (m_eTeam != col.gameObject.GetComponent<Actor>().m_eTeam)
            {
                // An actor already hit by the sweep or by an earlier entry is skipped, so leaving
                // and re-entering deals no second hit.
                if (mAttackActor.Contains(col.gameObject.GetComponent<Actor>()))
                    return;

                // Actors at or below zero hp take no damage and are not recorded, so they could
                // still be hit later if their hp rises above zero.
                if (col.gameObject.GetComponent<Actor>().m_hp <= 0.0f)
                    return;

                bool bCritical = false;
                float fDamage = col.gameObject.GetComponent<Actor>().GetDamageCalc(m_fDamage, ref bCritical
                    , (E_DAMAGE_TYPE)m_MobSkillData.mobskilldata.damagetype, m_GoShooter, null, null, null);

                SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                cSkillDamageInfo.Set(m_MobSkillData, m_GoShooter, m_eTeam, fDamage, this.gameObject.transform.forward);
                col.gameObject.GetComponent<Actor>().OnSkillDameage(cSkillDamageInfo, true, true);
                mAttackActor.Add(col.gameObject.GetComponent<Actor>());
            }
        }

    }
}
