/*
 * Contact trigger spawned by the Jargon charge. On Start it reads skill01 data from its shooter
 * and schedules its own destruction after 3 seconds. It damages each opposing Actor whose collider
 * enters it.
 */
using UnityEngine;

public class Jargon_Skill01 : MonoBehaviour 
{
    public string m_SkillID;
    public GameObject goShotter;

    Enemy m_Enemy;
    bossskill m_MobSkillData;

    void Start()
    {
        // goShotter must be assigned before Start runs, and Jargon does this right after
        // Instantiate.
        m_Enemy = goShotter.GetComponent<Enemy>();
        m_MobSkillData = m_Enemy.m_skills.getskillfromanimation("skill01");
        Destroy(gameObject, 3.0f);
    }

    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if (other)
        {
            // The shooter's own collider is ignored.
            if (other.transform == goShotter.transform)
            {
                return;
            }

            if (other.gameObject.GetComponent<Actor>() == null)
            {
                return;
            }

            if (other.gameObject.GetComponent<Actor>().m_eTeam != m_Enemy.m_eTeam)
            {
                bool critical = false;
                // The raw weapon damage goes through GetDamageCalc, without any damagerate
                // percentage applied.
                float damage = other.gameObject.GetComponent<Actor>().GetDamageCalc(m_Enemy.m_fWeaponDamage, ref critical, (E_DAMAGE_TYPE)m_MobSkillData.mobskilldata.damagetype, goShotter, null, null, null);

                SkillDamageInfo info = new SkillDamageInfo();
                // The hit direction is the shooter's forward turned 45 degrees about the vertical
                // axis.
                Vector3 dir = Quaternion.Euler(0, 45, 0) * goShotter.transform.forward;
                info.Set(m_MobSkillData, goShotter, goShotter.GetComponent<Actor>().m_eTeam, damage, dir);

                other.gameObject.GetComponent<Actor>().OnSkillDameage(info, true, true);
            }
        }
    }
}
