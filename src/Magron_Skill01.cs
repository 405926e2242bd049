/*
 * Three one-shot area-damage components for boss effects. Each finds its owner through the
 * effect's EffectShooter; Magron_Skill01_1 and Magron_Skill01_2 check every step and log a warning
 * when a link is missing. Damage is the owner's weapon damage times skill01's damage rate plus the
 * buff rate. On a single frame, each component damages every active actor of another team inside a
 * horizontal radius. Magron_Skill01 and Magron_Skill01_1 fire on their first Update, and
 * Magron_Skill01_2 waits 0.5 seconds first. Magron_Skill01 uses skill01's attackrage as the
 * radius, while the other two use 3.0.
 */
using UnityEngine;
using System.Collections.Generic;



////////////////////////////////////////////////////////////////////////////////
// 1. 마곤 스킬 1. 마그마 폭발.
public class Magron_Skill01 : MonoBehaviour
{

	#region Variables
	private Enemy m_Enemy;
	private bossskill m_MobSkillData;
	public GameObject m_GoShooter = null;
	
	private float m_fDamage;

   
	/// <summary>
	/// Set after the first Attack and never cleared, so each component deals its hit only once.
	/// </summary>
	private bool m_OnceFlag = false;

	#endregion //Variable



	#region Start
	// Initialization
	void Start ()
	{
		// No null checks: the effect needs an EffectShooter, the shooter needs Enemy and Actor
		// components, and there must be a skill01 entry with data.
		m_GoShooter = GetComponent<EffectShooter>().goShotter;
		m_Enemy = m_GoShooter.GetComponent<Enemy>();
		m_MobSkillData = m_Enemy.m_skills.getskillfromanimation("skill01");
		// The damage rate and the buff rate add before scaling. For example, weapon 200 with
		// damagerate 120 and buff 30 gives 200 * 150 * 0.01 = 300.
		m_fDamage = m_GoShooter.GetComponent<Actor>().m_fWeaponDamage * (m_MobSkillData.mobskilldata.damagerate + m_GoShooter.GetComponent<Actor>().m_fAddBuffWeaponDamageRate) * 0.01f;
	}
	#endregion //Start


	#region Update
	
	void Update ()
	{
		if(m_OnceFlag == false)
		{
			// Attack runs from Update rather than Start, so it happens on the first frame after
			// Start has set m_fDamage.
			Attack();
			m_OnceFlag = true;
		}
	}

	#endregion

	#region RayCast

	void OnDrawGizmos()
	{
		Gizmos.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
		Gizmos.DrawSphere(transform.position, 3.0f);
	}

	#endregion



	////////////////////////////////////////////////////////////////////////////
	//3.항상 거리검사해서 안에 있으면 데미지.
	void Attack()
	{
		List<Actor> aliveallactors = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		bool isCritical = false;
		for(var i = 0; i < aliveallactors.Count; ++i)
		{
			if(aliveallactors[i].m_eTeam == m_Enemy.m_eTeam) continue;
			if(aliveallactors[i].gameObject.activeInHierarchy == false) continue;
			
				Vector3 CurDist = aliveallactors[i].transform.position - this.transform.position;
				// Only the horizontal distance counts. A target 3 across, 4 along and 10 up is at
				// distance 5.
				float MinDist = Mathf.Sqrt(CurDist.x * CurDist.x + CurDist.z * CurDist.z);
				// The test is strict, so an actor exactly at attackrage is not hit.
				if (MinDist < m_MobSkillData.mobskilldata.attackrage)
				{
					// Here the effect object itself is passed as the damage source and as the Set
					// source, whereas the other two classes pass the shooter.
					float damage = aliveallactors[i].GetDamageCalc(m_fDamage, ref isCritical, E_DAMAGE_TYPE.Physical, this.gameObject, null, null, null);
					SkillDamageInfo dmginfo = new SkillDamageInfo();
					dmginfo.Set(m_MobSkillData, this.gameObject, m_Enemy.m_eTeam, damage, this.gameObject.transform.forward);
					aliveallactors[i].OnSkillDameage(dmginfo, true, true);
				}
		}
	}
}

//Skill 02, 01-1 범위현상.
public class Magron_Skill01_1 : MonoBehaviour
{
	#region Variables
	private Enemy m_Enemy;
	private bossskill m_MobSkillData;
	public GameObject m_GoShooter = null;

	private float m_fDamage;
   
	private bool m_OnceFlag = false;

	#endregion //Variable


	#region Start
	// Initialization
	void Start ()
	{
		EffectShooter eft = GetComponent<EffectShooter>();
		if (eft != null)
		{
			// Uses the shooter stored on the EffectShooter component.
			m_GoShooter = eft.goShotter;
		}
		else
		{
			Debug.LogWarning("** EffectShooterComponent is null");
		}

		if (m_GoShooter != null)
		{
			m_Enemy = m_GoShooter.GetComponent<Enemy>();
		}
		else
		{
			Debug.LogWarning("** m_GoShooter is null");
		}

		if (m_Enemy != null && m_Enemy.m_skills != null)
		{
			m_MobSkillData = m_Enemy.m_skills.getskillfromanimation("skill01");
		}
		else
		{
			Debug.LogWarning("** m_Enemy or m_Enemy.m_skills is null");
		}

		if (m_GoShooter != null)
		{
			Actor act = m_GoShooter.GetComponent<Actor>();
			if (act != null && m_MobSkillData != null && m_MobSkillData.mobskilldata != null)
			{
				// Damage stays at 0 if any part of the chain is missing, but Attack still runs.
				m_fDamage = act.m_fWeaponDamage * (m_MobSkillData.mobskilldata.damagerate + act.m_fAddBuffWeaponDamageRate) * 0.01f;
			}
			else
			{
				Debug.LogWarning("** ActorComponent or m_MobSkillData or m_MobSkillData.mobskilldata is null");
			}
		}
		else
		{
			Debug.LogWarning("** m_GoShooter is null");
		}
	}
	#endregion //Start


	#region Update
	
	void Update ()
	{
		if(m_OnceFlag == false)
		{
			Attack();
			m_OnceFlag = true;
		}
	}

	#endregion

	#region RayCast

	void OnDrawGizmos()
	{
		Gizmos.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
		Gizmos.DrawSphere(transform.position, 3.0f);
	}

	#endregion



	////////////////////////////////////////////////////////////////////////////
	//3.항상 거리검사해서 안에 있으면 데미지.
	void Attack()
	{
		List<Actor> aliveallactors = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		bool isCritical = false;
		for(var i = 0; i < aliveallactors.Count; ++i)
		{
			if (aliveallactors[i].m_eTeam == m_Enemy.m_eTeam) continue;
			if (aliveallactors[i].gameObject.activeInHierarchy == false) continue;

				Vector3 CurDist = aliveallactors[i].transform.position - this.transform.position;
				float MinDist = Mathf.Sqrt(CurDist.x * CurDist.x + CurDist.z * CurDist.z);
				// The burst reaches 3.0, whatever the shared skill01 data's attackrage; that data
				// is left as it is.
				float attackrage = 3.0f;
				if (MinDist < attackrage)
				{
					float damage = aliveallactors[i].GetDamageCalc(m_fDamage, ref isCritical, E_DAMAGE_TYPE.Physical, m_GoShooter, null, null, null);
					SkillDamageInfo dmginfo = new SkillDamageInfo();
					// The direction handed to Set is the reverse of the target's own forward, not
					// the effect's forward.
					dmginfo.Set(m_MobSkillData, m_GoShooter, m_Enemy.m_eTeam, damage, -aliveallactors[i].gameObject.transform.forward);
					aliveallactors[i].OnSkillDameage(dmginfo, true, true);
				}
		}
	}
}





//Skill 01, 01-2 범위현상.
public class Magron_Skill01_2 : MonoBehaviour
{
	#region Variables
	private Enemy m_Enemy;
	private bossskill m_MobSkillData;
	public GameObject m_GoShooter = null;

	private float m_fDamage;
   
	private bool m_OnceFlag = false;

	private float m_Curm_StartDelay;
	/// <summary>
	/// Seconds that must pass before the single hit.
	/// </summary>
	private float m_StartDelay = 0.5f;

	#endregion //Variable


	#region Start
	// Initialization
	void Start ()
	{
		EffectShooter eft = GetComponent<EffectShooter>();
		if (eft != null)
		{
			// When an EffectShooter exists, Start replaces any m_GoShooter assigned from outside,
			// such as the one Magron_Skill03 sets. Without one, the assigned value is kept.
			m_GoShooter = eft.goShotter;
		}
		else
		{
			Debug.LogWarning("** EffectShooterComponent is null");
		}

		if (m_GoShooter != null)
		{
			m_Enemy = m_GoShooter.GetComponent<Enemy>();
		}
		else
		{
			Debug.LogWarning("** m_GoShooter is null");
		}

		if (m_Enemy != null && m_Enemy.m_skills != null)
		{
			m_MobSkillData = m_Enemy.m_skills.getskillfromanimation("skill01");
		}
		else
		{
			Debug.LogWarning("** m_Enemy or m_Enemy.m_skills is null");
		}

		if (m_GoShooter != null)
		{
			Actor act = m_GoShooter.GetComponent<Actor>();
			if (act != null && m_MobSkillData != null && m_MobSkillData.mobskilldata != null)
			{
				m_fDamage = act.m_fWeaponDamage * (m_MobSkillData.mobskilldata.damagerate + act.m_fAddBuffWeaponDamageRate) * 0.01f;
			}
			else
			{
				Debug.LogWarning("** ActorComponent or m_MobSkillData or m_MobSkillData.mobskilldata is null");
			}
		}
		else
		{
			Debug.LogWarning("** m_GoShooter is null");
		}
	}
	#endregion //Start


	#region Update
	
	void Update ()
	{
		// The timer counts before the flag check, so the hit lands on the first frame with at
		// least 0.5 s elapsed, roughly the 30th frame at 60 fps.
		m_Curm_StartDelay += Time.deltaTime;
		if (m_Curm_StartDelay < m_StartDelay) return;

		if(m_OnceFlag == false)
		{
			Attack();
			m_OnceFlag = true;
		}
	}

	#endregion

	#region RayCast

	void OnDrawGizmos()
	{
		Gizmos.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
		Gizmos.DrawSphere(transform.position, 3.0f);
	}

	#endregion



	////////////////////////////////////////////////////////////////////////////
	//3.항상 거리검사해서 안에 있으면 데미지.
	void Attack()
	{
		List<Actor> aliveallactors = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		bool isCritical = false;
		for(var i = 0; i < aliveallactors.Count; ++i)
		{
			if(aliveallactors[i].m_eTeam == m_Enemy.m_eTeam) continue;
			if(aliveallactors[i].gameObject.activeInHierarchy == false) continue;
			
				Vector3 CurDist = aliveallactors[i].transform.position - this.transform.position;
				float MinDist = Mathf.Sqrt(CurDist.x * CurDist.x + CurDist.z * CurDist.z);
				// The 3.0 radius matches the sphere drawn by OnDrawGizmos.
				float attackrage = 3.0f;
				if (MinDist < attackrage)
				{
					float damage = aliveallactors[i].GetDamageCalc(m_fDamage, ref isCritical, E_DAMAGE_TYPE.Physical, m_GoShooter, null, null, null);
					SkillDamageInfo dmginfo = new SkillDamageInfo();
					dmginfo.Set(m_MobSkillData, m_GoShooter, m_Enemy.m_eTeam, damage, -aliveallactors[i].gameObject.transform.forward);
					aliveallactors[i].OnSkillDameage(dmginfo, true, true);
				}
		}
	}
}
