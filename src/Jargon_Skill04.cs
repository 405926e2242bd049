/*
 * Delayed floor blast for Jargon's skill04. Shooter must be assigned before Start runs. Start
 * resolves the boss's Enemy, the skill04 data and the percent damage, sets a RemoveEffectNew
 * lifetime of 2 seconds, and then starts Damage. After 0.3 seconds, Damage hits every active
 * opposing actor within 3 units of the blast, once each. Missing pieces are logged as warnings and
 * Start continues.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Jargon_Skill04 : MonoBehaviour
{
    bossskill m_MobSkillData;
    GameObject m_GoShooter;
    Enemy m_Enemy;
    float m_fDamage;
    float m_fDelayDamage;

    public GameObject Shooter
    {
        get
        {
            return m_GoShooter;
        }
        set
        {
            m_GoShooter = value;
        }
    }

    void Start()
    {
        if (m_GoShooter != null)
        {
            m_Enemy = m_GoShooter.GetComponent<Enemy>();
        }

        if (m_Enemy != null && m_Enemy.m_skills != null)
        {
            m_MobSkillData = m_Enemy.m_skills.getskillfromanimation("skill04");
        }
        else 
        {
            Debug.LogWarning("** m_Enemy or m_Enemy.m_skills is null");
        }

        if ( m_GoShooter  != null)
        {

            Actor shooterActor = m_GoShooter.GetComponent<Actor>();

            if (shooterActor != null && m_MobSkillData != null && m_MobSkillData.mobskilldata != null)
            {
                // Weapon 200 and damagerate 150 give 300 base damage; the buff rate is not added.
                m_fDamage = shooterActor.m_fWeaponDamage * m_MobSkillData.mobskilldata.damagerate * 0.01f;
            }
            else
            {
                Debug.LogWarning("** ActorComponent or m_MobSkillData or m_MobSkillData.mobskilldata is null");
            }
        }
        else
        {
            Debug.LogWarning("** m_GoShooter is null");
        }

        RemoveEffectNew removeComponent = gameObject.AddComponent<RemoveEffectNew>();

        if (removeComponent != null)
        {
            removeComponent.m_LifeTime = 2.0f;
        }
        else 
        {
            Debug.LogWarning("** RemoveEffectNewComponent is null");
        }

        // The blast deals its damage a single time, 0.3 seconds after Start.
        StartCoroutine(Damage(0.3f));
    }

    void Update()
    {

    }

    IEnumerator Damage(float fDelay)
    {
        // Without a shooter there is no team or damage source, so the blast never deals damage.
        if (m_GoShooter == null)
        {
            yield break;
        }

        yield return new WaitForSeconds(fDelay);

        List<Actor> LstActor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
        for (int i = 0; i < LstActor.Count; i++)
        {
            if (LstActor[i] == null)
            {
                continue;
            }

            if (m_Enemy.m_eTeam == LstActor[i].m_eTeam)
            {
                continue;
            }
            if (LstActor[i].gameObject.activeInHierarchy == false)
            {
                continue;
            }

            // The radius is a fixed 3 units of full 3D distance from the blast's own position.
            if (Vector3.Distance(transform.position, LstActor[i].transform.position) < 3f)
            {
                Actor Target = LstActor[i];


                SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                cSkillDamageInfo.Set(m_MobSkillData, m_GoShooter, m_Enemy.m_eTeam, m_fDamage, m_GoShooter.transform.forward);

                bool bCritical = false;
                // GetDamageCalc's result replaces the stored damage, so each target receives its
                // own calculated value.
                cSkillDamageInfo.Damage = Target.GetDamageCalc(m_fDamage, ref bCritical, cSkillDamageInfo.DamageType, m_GoShooter, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue);
                Target.OnSkillDameage(cSkillDamageInfo, true, true);
            }
        }



    }
}
