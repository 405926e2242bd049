/*
 * Hit volume for the boss's skill02 effect. It is destroyed after 3 seconds. Each trigger entry by
 * an actor of another team, other than the shooter, takes the shooter's plain weapon damage.
 */
using UnityEngine;

public class Magron_Skill02 : MonoBehaviour
{
	public GameObject goShotter = null;

	private Enemy m_Enemy;
	private bossskill m_MobSkillData;

	void Start ()
	{
		m_Enemy = goShotter.GetComponent<Enemy>();
		m_MobSkillData = m_Enemy.m_skills.getskillfromanimation("skill02ready");
		Destroy(this.gameObject, 3.0f);
	}
	
	void Update ()
	{
		
	}

	void OnTriggerEnter(Collider other)
	{
		if(other && goShotter != null)
		{
			if(other.transform == goShotter.transform) 
				return;
			
			if(other.gameObject.GetComponent<Actor>() == null) return;


			if(other.gameObject.GetComponent<Actor>().m_eTeam != m_Enemy.m_eTeam)
			{
				bool isCritical = false;
				float damage = other.gameObject.GetComponent<Actor>().GetDamageCalc(m_Enemy.m_fWeaponDamage, ref isCritical, E_DAMAGE_TYPE.Physical, goShotter, null, null, null);
				SkillDamageInfo dmginfo = new SkillDamageInfo();

				// The direction passed is the shooter's forward rotated 45 degrees about the
				// vertical axis.
				Vector3 forwardDir = Quaternion.Euler(0, 45, 0) * goShotter.transform.forward;
				dmginfo.Set(m_MobSkillData, goShotter, goShotter.GetComponent<Actor>().m_eTeam, damage, forwardDir);
				other.gameObject.GetComponent<Actor>().OnSkillDameage(dmginfo, true, true);
			}

		}
		
		
	}
}
