/*
 * Drives a wandering damage effect fired by an enemy. Start finds the shooter through
 * EffectShooter, reads its skill01 entry and buff rate to set the base damage, aims along the
 * shooter's facing, starts every child particle system and schedules teardown after m_LifeTime
 * seconds. Update moves it at m_Speed and picks a new random horizontal heading every 0.2 seconds,
 * and OnTriggerEnter damages actors of another team.
 */
using UnityEngine;
using System.Collections;

public class Joma_Skill01 : MonoBehaviour
{
    Enemy m_Enemy;
    bossskill m_MobSkillData;
    public GameObject m_GoShooter;
    float m_fDamage = 0f;

    new Rigidbody rigidbody;

    ParticleSystem[] m_ParticleSystems;

    public Vector3 m_dir;
    public float m_Speed;
    public float m_LifeTime;

    float m_CurChangeDirTime = 0;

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
                    // m_fDamage includes the buff rate and is the base damage OnTriggerEnter
                    // passes to GetDamageCalc.
                    m_fDamage = actor.m_fWeaponDamage * (m_MobSkillData.mobskilldata.damagerate + m_GoShooter.GetComponent<Actor>().m_fAddBuffWeaponDamageRate) * 0.01f;
                }
                
                else Debug.LogWarning("** m_MobSkillData or m_MobSkillData.mobskilldata is null");
            }
            else Debug.LogWarning("** ActorComponent is null");
        }
        else Debug.LogWarning("** m_GoShooter is null");

        rigidbody = gameObject.GetComponent<Rigidbody>();
        
        if (m_GoShooter != null)
        {
            // The first heading is the shooter's facing at spawn; Update replaces it after 0.2
            // seconds.
            m_dir = m_GoShooter.transform.forward;
        }
        else Debug.LogWarning("** m_GoShooter is null");

        m_ParticleSystems = GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < m_ParticleSystems.Length; i++)
        {
            m_ParticleSystems[i].Play();
        }
        StartCoroutine(DelayDestory(m_LifeTime));
    }

    // Update is called once per frame
    void Update()
    {
        // Normalizing keeps the speed at m_Speed units per second whatever the random components;
        // a heading of (1, 0, 1) becomes about (0.71, 0, 0.71).
        transform.position = transform.position + m_dir.normalized * Time.deltaTime * m_Speed;

         m_CurChangeDirTime += Time.deltaTime;
         if(m_CurChangeDirTime > 0.2f)
         {
             // The timer restarts at zero, dropping any overshoot past 0.2 s.
             m_CurChangeDirTime = 0;
             m_dir.x = Random.Range(-1f, 1f);
             m_dir.z = Random.Range(-1f, 1f);
             m_dir.y = 0;
         }
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other && m_GoShooter != null)
        {
            // Skips the shooter's own collider and anything without an Actor.
            if (other.transform == m_GoShooter.transform)
                return;

            if (other.gameObject.GetComponent<Actor>() == null)
                return;

            if (other.gameObject.GetComponent<Actor>().m_eTeam != m_Enemy.m_eTeam)
            {
                bool bCrit = false;
                // Each trigger entry deals one hit; the final damage from GetDamageCalc goes into
                // the SkillDamageInfo.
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
            // Turning off looping lets live particles fade during the 1 s before the object is
            // destroyed.
            m_ParticleSystems[i].loop = false;
        }

        Destroy(rigidbody);
        Destroy(gameObject, 1f);
    }

}
