/*
 * Moves its parent object forward as a projectile, and on touching an enemy actor deals one hit
 * and destroys the parent. With skill info set the hit goes through OnSkillDameage; otherwise it
 * is a plain hit using m_dameage, m_damagetype and the shooter's knockback values. The parent is
 * also destroyed once m_limit seconds have passed.
 */
using UnityEngine;

public class HunterShotOBJ : MonoBehaviour
{
    public Vector3 m_dir;
    public float m_speed;
    public float m_limit = 0;
    public float m_time = 0;
    public string crashtype;
    public E_DAMAGE_TYPE m_damagetype;
    public float m_dameage;
    public bool m_Critical;
    public SkillDamageInfo cSkillDamageInfo;
    public GameObject m_Shotter;

    void Start()
    {
        // Overrides any m_limit set before Start, so the lifetime is always 5 seconds.
        m_limit = 5;
        m_time = 0;
    }

    void Update()
    {
        // The parent, not this object, is moved: m_speed units per frame along its local z.
        transform.parent.Translate(new Vector3(0, 0, m_speed));
        m_time += Time.deltaTime;
        
        if (m_limit < m_time)
        {
            removeobject();
        }
    }

    void OnTriggerEnter(Collider col)
    {
        Actor other = col.gameObject.GetComponent<Actor>();
        if (other != null)
        {
            if (other.m_hp <= 0)
                return;

            if (cSkillDamageInfo != null)
            {
                if (other.m_eTeam == cSkillDamageInfo.goShotter.GetComponent<Actor>().m_eTeam)
                    return;
                
                // GetDamageCalc's result replaces Damage, so the base is restored after the hit.
                float Damage = cSkillDamageInfo.Damage;
                cSkillDamageInfo.Damage = other.GetDamageCalc((int)cSkillDamageInfo.Damage, ref cSkillDamageInfo.bCritical, cSkillDamageInfo.DamageType, cSkillDamageInfo.goShotter, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue);
                other.OnSkillDameage(cSkillDamageInfo);                
                cSkillDamageInfo.Damage = Damage;
            }
            else
            {
                if (other.m_eTeam == m_Shotter.GetComponent<Actor>().m_eTeam)
                    return;

                bool bCritical = false;

                float disstun = m_Shotter.GetComponent<Actor>().m_KnockDist;
                float dpwstun = m_Shotter.GetComponent<Actor>().m_DownPw;
                Vector3 dirstun = m_Shotter.transform.forward;

                // The damage value is truncated to int before GetDamageCalc; knockback distance,
                // down power and direction come from the shooter.
                other.OnDamage(other.GetDamageCalc((int)m_dameage, ref bCritical, m_damagetype, m_Shotter), bCritical, disstun, dpwstun, dirstun, m_Shotter);
                other.OnDameageEffect(transform.position);
            }
            // Reached only for enemy actors with hp above zero; same-team actors return earlier
            // and the shot flies on.
            removeobject();
        }        
    }

    void removeobject()
    {
        Destroy(gameObject.transform.parent.gameObject);
    }
}
