/*
 * Projectile spawned by Tartos' skill01: on Start it takes skill data, damage and direction from
 * the shooter set through Shooter, then flies straight at the skill's bullet speed and damages
 * each actor of another team it touches until removed after 2 seconds.
 */
using UnityEngine;

public class Tartos_Skill01 : MonoBehaviour
{
	private bossskill m_MobSkillData;

	private GameObject m_GoShooter;

	private Enemy m_Enemy;

	private float m_fDamage;

	private Vector3 m_Dir;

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

	private void Start()
	{
		// Shooter must be assigned before Start runs, since everything here is read from it.
		m_Enemy = m_GoShooter.GetComponent<Enemy>();
		m_MobSkillData = m_Enemy.m_skills.getskillfromanimation("skill01");
		if (m_MobSkillData != null && m_MobSkillData.mobskilldata != null)
		{
			m_fDamage = m_GoShooter.GetComponent<Actor>().m_fWeaponDamage * m_MobSkillData.mobskilldata.damagerate * 0.01f;
		}
		else
		{
			Debug.LogWarning("** m_MobSkillData or m_MobSkillData.mobskilldata is null");
		}
		gameObject.AddComponent<RemoveEffectNew>().m_LifeTime = 2f;
		// Direction is fixed at start, so the projectile doesn't follow later turns of the
		// shooter.
		m_Dir = m_GoShooter.transform.forward;
	}

	private void Update()
	{
		if (m_MobSkillData != null && m_MobSkillData.mobskilldata != null)
		{
			base.transform.position += m_Dir * m_MobSkillData.mobskilldata.bulletspeed * Time.deltaTime;
		}
	}

	public virtual void OnTriggerEnter(Collider col)
	{
		if (!(m_Enemy == null))
		{
			// No hit-once record is kept, so it can damage several actors along its path.
			if (col.gameObject.GetComponent<Actor>() != null && m_Enemy.m_eTeam != col.gameObject.GetComponent<Actor>().m_eTeam)
			{
				Actor component = col.gameObject.GetComponent<Actor>();
				if (component != null)
				{
					SkillDamageInfo skillDamageInfo = new SkillDamageInfo();
					skillDamageInfo.Set(m_MobSkillData, m_GoShooter, m_Enemy.m_eTeam, m_fDamage, m_GoShooter.transform.forward);
					bool isCri = false;
					skillDamageInfo.Damage = component.GetDamageCalc(m_fDamage, ref isCri, skillDamageInfo.DamageType, m_GoShooter, skillDamageInfo.eEffectType, skillDamageInfo.nEffectLifeTime, skillDamageInfo.nEffectValue);
					component.OnSkillDameage(skillDamageInfo, true, true);
				}
			}
		}
	}
}
