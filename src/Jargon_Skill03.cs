/*
 * Straight projectile for Jargon's skill03. Start resolves the shooter, derives percent damage
 * from the skill03 data, and fixes the flight direction to the shooter's forward at that moment.
 * Update then moves the projectile, and OnTriggerEnter damages opposing actors it passes through.
 */
using UnityEngine;

public class Jargon_Skill03 : MonoBehaviour
{
    bossskill m_MobSkillData;
    GameObject m_GoShooter;
    Enemy m_Enemy;
    float m_fDamage;
    Vector3 m_Dir;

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
    void Awake()
    {
    }

    void Start()
    {
		// An EffectShooter on the same object overrides any Shooter set by the caller.
		EffectShooter shooter = GetComponent<EffectShooter>();
		if (shooter != null)
		{
			m_GoShooter = shooter.goShotter;
		}

		if (m_GoShooter != null)
		{
			m_Enemy = m_GoShooter.GetComponent<Enemy>();
		}

		if (m_Enemy != null)
		{
			m_MobSkillData = m_Enemy.m_skills.getskillfromanimation("skill03");
		}

		if ( m_GoShooter != null)
		{
			Actor shooterActor = m_GoShooter.GetComponent<Actor>();
			if ( shooterActor != null)
			{
				if (m_MobSkillData != null && m_MobSkillData.mobskilldata != null)
				{
					// The buff rate is not included here: weapon 200 with damagerate 150 gives 300
					// before GetDamageCalc.
					m_fDamage = shooterActor.m_fWeaponDamage * m_MobSkillData.mobskilldata.damagerate * 0.01f;
				}
			}
		}
		// A RemoveEffectNew is added here with an m_LifeTime of 2 seconds.
		gameObject.AddComponent<RemoveEffectNew>().m_LifeTime = 2.0f;

		if (m_GoShooter != null)
		{
			m_Dir = m_GoShooter.transform.forward;
		}
    }

    void Update()
    {
        if (m_MobSkillData != null && m_MobSkillData.mobskilldata != null)
        {
            // The skill data's bulletspeed is set to 12 each frame, so the projectile always
            // covers 12 units per second along m_Dir.
            m_MobSkillData.mobskilldata.bulletspeed = 12.0f;
            transform.position += m_Dir * m_MobSkillData.mobskilldata.bulletspeed * Time.deltaTime;
        }
    }

    public virtual void OnTriggerEnter(Collider col)
    {
        // Without a resolved Enemy no team is known, so nothing is hit.
        if (m_Enemy == null)
        {
            return;
        }

        if (col.gameObject.GetComponent<Actor>() != null &&
            m_Enemy.m_eTeam != col.gameObject.GetComponent<Actor>().m_eTeam)
        {

            Actor actor = col.gameObject.GetComponent<Actor>();
            if (actor != null)
            {
                SkillDamageInfo info = new SkillDamageInfo();
                // The hit direction uses the shooter's current forward, not the stored flight
                // direction.
                info.Set(m_MobSkillData, m_GoShooter, m_Enemy.m_eTeam, m_fDamage, m_GoShooter.transform.forward);

                bool critical = false;
                info.Damage = actor.GetDamageCalc(m_fDamage, ref critical, info.DamageType, m_GoShooter, info.eEffectType, info.nEffectLifeTime, info.nEffectValue);
                actor.OnSkillDameage(info, true, true);
            }
        }
    }
}
