/*
 * A stationary damage area that hits each enemy Actor entering its trigger and destroys itself one
 * second after Start. A hit neither removes nor stops it, so every enemy is damaged once per entry
 * into the trigger.
 */
using UnityEngine;

public class ShotObject3 : MonoBehaviour
{
    public float m_limit;
    public float m_time;

    public E_DAMAGE_TYPE m_damagetype;
    public float m_dameage;

    public SkillDamageInfo cSkillDamageInfo = null;

    public GameObject goShotter;
    public E_TEAM m_Team;

    public virtual void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.GetComponent<Actor>() != null)
        {
            if (m_Team != col.gameObject.GetComponent<Actor>().m_eTeam)
            {
                // Only an hp of exactly zero is skipped here.
                if (col.gameObject.GetComponent<Actor>().m_hp == 0)
                {
                    return;
                }

                Actor targetActor = col.gameObject.GetComponent<Actor>();

                if (targetActor != null)
                {
	                Actor attActor = goShotter.GetComponent<Actor>();

                    if (cSkillDamageInfo != null)
                    {
                        // Works on a clone, so the shared skill info keeps its base Damage and
                        // critical flag for the next target.
                        SkillDamageInfo cDamageInfo = cSkillDamageInfo.Clone();
                        cDamageInfo.Damage = targetActor.GetDamageCalc((int)cDamageInfo.Damage, ref cDamageInfo.bCritical, cDamageInfo.DamageType, cDamageInfo.goShotter, cDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue);

                        targetActor.OnSkillDameage(cDamageInfo);
                    }
                    else
                    {
                        bool isCritical = false;
                        if (goShotter != null)
                        {
                            float m_KnockDist = goShotter.GetComponent<Actor>().m_KnockDist;
                            float m_DownPw = goShotter.GetComponent<Actor>().m_DownPw;
                            Vector3 m_vAtkPos = goShotter.transform.forward;


                            float fDamage = targetActor.GetDamageCalc((int)m_dameage, ref isCritical, m_damagetype, goShotter);
                            targetActor.OnDamage(fDamage, isCritical, m_KnockDist, m_DownPw, m_vAtkPos, goShotter);
                        }
                    }
                }
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // Fixed one-second lifetime; any earlier value in m_limit is overwritten.
        m_limit = 1.0f;
        m_time = 0.0f;

        if (goShotter != null)
            m_Team = goShotter.GetComponent<Actor>().m_eTeam;

        if (cSkillDamageInfo != null)
        {
            // When skill info is present, its shooter's team replaces goShotter's team.
            m_Team = cSkillDamageInfo.goShotter.GetComponent<Actor>().m_eTeam;
        }
    }

    // Update is called once per frame
    void Update()
    {
        m_time += Time.deltaTime;

        if (m_limit < m_time)
        {
            GameObject.Destroy(gameObject);
        }
    }
}
