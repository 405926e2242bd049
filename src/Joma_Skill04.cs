/*
 * Drives a straight-flying damage effect fired by an enemy. Start finds the shooter through
 * EffectShooter, reads that enemy's skill01 entry and buff rate to set the base damage, starts
 * every child particle system, aims along the shooter's facing and schedules teardown after
 * m_LifeTime seconds. Update moves it in that fixed direction, and OnTriggerEnter damages actors
 * of another team.
 */
using UnityEngine;
using System.Collections;

public class Joma_Skill04 : MonoBehaviour {
    Enemy m_Enemy;
    bossskill m_MobSkillData;
    public GameObject m_GoShooter;
    float m_fDamage = 0f;

    new Rigidbody rigidbody;

    ParticleSystem[] m_ParticleSystems;

    public Vector3 m_dir;
    public float m_Speed;
    public float m_LifeTime;

    void Start()
    {
        EffectShooter shooterScript = (EffectShooter)GetComponent("EffectShooter");
        if (shooterScript != null)
        {
            m_GoShooter = shooterScript.goShotter;
        }
        else Debug.LogWarning("** EffectShooterComponent is null");

        if (m_GoShooter != null)
        {
            m_Enemy = m_GoShooter.GetComponent<Enemy>();
        }
        else Debug.LogWarning("** m_GoShooter is null");

        if (m_Enemy != null)
        {
            m_MobSkillData = m_Enemy.m_skills.getskillfromanimation("skill01");
        }
        else Debug.LogWarning("** m_GoShooter is null");

        if (m_GoShooter != null)
        {
            Actor actor = m_GoShooter.GetComponent<Actor>();
            if (actor != null)
            {
                if (m_MobSkillData != null && m_MobSkillData.mobskilldata != null)
                {
                    // Base damage is weapon damage times skill rate plus buff rate, as a
                    // percentage: 80 weapon damage with rate 100 and buff 25 gives 80 * 125 * 0.01
                    // = 100.
                    m_fDamage = actor.m_fWeaponDamage * (m_MobSkillData.mobskilldata.damagerate + m_GoShooter.GetComponent<Actor>().m_fAddBuffWeaponDamageRate) * 0.01f;
                }

                else Debug.LogWarning("** m_MobSkillData or m_MobSkillData.mobskilldata is null");
            }
            else Debug.LogWarning("** ActorComponent is null");
        }
        else Debug.LogWarning("** m_GoShooter is null");

        rigidbody = gameObject.GetComponent<Rigidbody>();
        m_ParticleSystems = GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < m_ParticleSystems.Length; i++)
        {
            m_ParticleSystems[i].Play();
        }
        
        if (m_GoShooter != null)
        {
            // The heading is set once here and never changes, so the effect flies straight.
            m_dir = m_GoShooter.transform.forward;
        }
        else Debug.LogWarning("** m_GoShooter is null");

        StartCoroutine(DelayDestory(m_LifeTime));
    }

    // Update is called once per frame
    void Update()
    {
        // m_dir is used unnormalized; a unit forward vector moves the effect m_Speed units per
        // second.
        transform.position = transform.position + m_dir * Time.deltaTime * m_Speed;        
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other && m_GoShooter != null)
        {
            if (other.transform == m_GoShooter.transform)
                return;

            if (other.gameObject.GetComponent<Actor>() == null)
                return;

            // Actors on the shooter's own team are ignored; each trigger entry by another team's
            // actor deals one hit.
            if (other.gameObject.GetComponent<Actor>().m_eTeam != m_Enemy.m_eTeam)
            {
                bool bCrit = false;
                // GetDamageCalc turns the base damage into the final physical damage, which the
                // SkillDamageInfo carries with a direction 45 degrees off the shooter's facing.
                float fDamage = other.gameObject.GetComponent<Actor>().GetDamageCalc(m_fDamage, ref bCrit, E_DAMAGE_TYPE.Physical, m_GoShooter);

                SkillDamageInfo info = new SkillDamageInfo();
                Vector3 dir = Quaternion.Euler(0, 45, 0) * m_GoShooter.transform.forward;
                info.Set(m_MobSkillData, m_GoShooter, m_GoShooter.GetComponent<Actor>().m_eTeam, fDamage, dir);

                other.gameObject.GetComponent<Actor>().OnSkillDameage(info, true, true);
            }
        }
    }

    IEnumerator DelayDestory(float Time)
    {

        yield return new WaitForSeconds(Time);
        for (int i = 0; i < m_ParticleSystems.Length; i++)
        {
            // Looping is stopped and the Rigidbody removed first, so particles fade over the final
            // second before the object is destroyed.
            m_ParticleSystems[i].loop = false;
        }

        Destroy(rigidbody);
        Destroy(gameObject, 1f);
    }


}
