/*
 * A blade spawned by the boss's skill02a that destroys itself three seconds after Start and, until
 * then, damages any actor on another team that enters its trigger.
 */
using UnityEngine;

public class BossZombie_Skill02 : MonoBehaviour
{
    public string      m_SkillID;
    public GameObject  goShotter;
    Enemy              m_Enemy;
    bossskill          m_MobSkillData;

    void Start()
    {
        m_Enemy = goShotter.GetComponent<Enemy>();
        m_MobSkillData = m_Enemy.m_skills.getskillfromanimation(("skill02a"));

        Destroy(this.gameObject, 3.0f);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if (other)
        {
            // Once the shooter object is gone, hits deal nothing.
            if (goShotter == null)
                return;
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
                bool isCritical = false;
                // The damage type comes from the shooter's skill02a entry.
                float fBaseDamage = other.gameObject.GetComponent<Actor>().GetDamageCalc(m_Enemy.m_fWeaponDamage, ref isCritical, (E_DAMAGE_TYPE)m_MobSkillData.mobskilldata.damagetype, goShotter);
                SkillDamageInfo info = new SkillDamageInfo();

                // The hit direction is the shooter's forward turned 45 degrees about the vertical
                // axis.
                Vector3 dir = Quaternion.Euler(0, 45, 0) * goShotter.transform.forward;
                info.Set(m_MobSkillData, goShotter, goShotter.GetComponent<Actor>().m_eTeam, fBaseDamage, dir);
                
                other.gameObject.GetComponent<Actor>().OnSkillDameage(info, true, true);
            }
        }

    }


    
}
