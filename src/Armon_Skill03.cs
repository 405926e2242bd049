/*
 * A projectile for Armon's skill03 flies along its shooter's facing and damages the first actor of
 * another team that it touches. Shooter must be assigned before Start runs, because Start reads
 * the shooter's skill03 data and weapon damage to fix the damage once. Start also adds a
 * RemoveEffectNew with a 2-second lifetime.
 */
using UnityEngine;

public class Armon_Skill03 : MonoBehaviour
{
    bossskill m_MobSkillData;
    GameObject m_GoShooter;
    Enemy m_Enemy;
    float m_fDamage;

    public GameObject Shooter
    {
        set { m_GoShooter = value; }
        get { return m_GoShooter; }
    }

    void Start()
    {
        m_Enemy = m_GoShooter.GetComponent<Enemy>();
        m_MobSkillData = m_Enemy.m_skills.getskillfromanimation("skill03");
        m_fDamage = m_GoShooter.GetComponent<Actor>().m_fWeaponDamage * m_MobSkillData.mobskilldata.damagerate * .01f;
        gameObject.AddComponent<RemoveEffectNew>().m_LifeTime = 2.0f;
    }

    void Update()
    {
        // The shooter's forward vector is read every frame, so the projectile changes course if
        // the shooter turns. Its speed is the skill's bulletspeed.
        transform.position += m_GoShooter.transform.forward * m_MobSkillData.mobskilldata.bulletspeed * Time.deltaTime;
    }

    public virtual void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.GetComponent<Actor>() != null
        && m_Enemy.m_eTeam != col.gameObject.GetComponent<Actor>().m_eTeam)
        {
            Actor targetPlayer = col.gameObject.GetComponent<Actor>();
            if (targetPlayer != null)
            {
                SkillDamageInfo attackInfo = new SkillDamageInfo();
                attackInfo.Set(m_MobSkillData, m_GoShooter, m_Enemy.m_eTeam, m_fDamage, m_GoShooter.transform.forward);
                bool bCritical = false;
                attackInfo.Damage = targetPlayer.GetDamageCalc(m_fDamage, ref bCritical, attackInfo.DamageType
                    , m_GoShooter, attackInfo.eEffectType, attackInfo.nEffectLifeTime, attackInfo.nEffectValue);
                targetPlayer.OnSkillDameage(attackInfo);
                // The projectile is destroyed on its first hit, so each one damages at most one
                // actor.
                Destroy(gameObject);
            }
        }
    }
}
