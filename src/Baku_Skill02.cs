/*
 * A projectile for Baku's skill02. Start takes the shooter from an EffectShooter component, fixes
 * the damage once, and schedules destruction after m_DestroyTime. The projectile moves at 12 units
 * per second along the shooter's current facing. When it touches an actor of another team, it
 * deals damage, spawns a Baku_Cleaver01_Hit effect and destroys itself.
 */
using UnityEngine;

public class Baku_Skill02 : MonoBehaviour {

    public float m_DestroyTime;
    bossskill m_MobSkillData;
    GameObject m_GoShooter;
    Enemy m_Enemy;
    float m_fDamage;

    void Start()
    {
        m_GoShooter = gameObject.transform.GetComponent<EffectShooter>().goShotter;

        // With no shooter, every method returns early, and no timed destroy is scheduled.
        if (m_GoShooter == null) return;

        m_Enemy = m_GoShooter.GetComponent<Enemy>();
        m_MobSkillData = m_Enemy.m_skills.getskillfromanimation("skill02");
        // The shooter's added buff rate is added to the skill's damage rate. For example, weapon
        // damage 100 with damagerate 120 and buff rate 30 gives 100 * 150 * 0.01 = 150.
        m_fDamage = m_GoShooter.GetComponent<Actor>().m_fWeaponDamage * (m_MobSkillData.mobskilldata.damagerate + m_GoShooter.GetComponent<Actor>().m_fAddBuffWeaponDamageRate) * .01f;
        Destroy(gameObject.transform.gameObject, m_DestroyTime);
    }

    void Update()
    {
        if (m_GoShooter == null) return;

        transform.position += m_GoShooter.transform.forward * 12.0f * Time.deltaTime;
    }

    void OnTriggerEnter(Collider col)
    {
        if (m_GoShooter == null) return;

        // Here a Unity object converts to true only when the Actor component exists.
        if (col.gameObject.GetComponent<Actor>()
            && col.gameObject.GetComponent<Actor>().m_eTeam != m_GoShooter.GetComponent<Actor>().m_eTeam)
        {
            SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
            cSkillDamageInfo.Set(m_MobSkillData, m_GoShooter, m_Enemy.m_eTeam, m_fDamage, m_GoShooter.transform.forward);
            if (col.gameObject.GetComponent<Actor>())
            {
                bool bCritical = false;
                cSkillDamageInfo.Damage = col.gameObject.GetComponent<Actor>().GetDamageCalc(m_fDamage, ref bCritical, cSkillDamageInfo.DamageType
                    , m_GoShooter, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue);
                col.gameObject.GetComponent<Actor>().OnSkillDameage(cSkillDamageInfo);

                GameObject effect = EffectMgr.Instance.GetEffect("Baku_Cleaver01_Hit", true);
                effect.transform.position = transform.position;
                effect.GetComponent<HitEffect>().enabled = true;
                effect.layer = LayerMask.NameToLayer("GoInDungeon");
                // The projectile is destroyed on its first hit, so each one damages at most one
                // actor.
                Destroy(gameObject.transform.gameObject);
            }
        }
    }
}
