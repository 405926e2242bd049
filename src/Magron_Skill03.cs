using UnityEngine;
using System.Collections.Generic;

////////////////////////////////////////////////////////////////////////////////
// 녹은용암방울.

public class Magron_Skill03 : MonoBehaviour
{
	public Vector3 m_dir;
	public float m_Speed;
	public float m_LifeTime;
	private float m_CurLifeTime;
	public Vector3 m_TargetPos;

	private Rigidbody rigidbody;

	public E_TEAM m_eTeam = E_TEAM.Enemy;


	public GameObject m_HitEffect = null;
	private ParticleSystem[] m_HitParticles;

	private ParticleSystem[] m_ParticleSystems;
	private float t;

	private Vector3 m_OriginPos;




	private Enemy m_Enemy;
	private bossskill m_MobSkillData;
	public GameObject m_GoShooter = null;
	
	private float m_fDamage;

   
	private bool m_bExplosionFlag = false;






	//////////////////////////////////////////////////////////////////////////
	//Controll.
	// Use this for initialization

	void Awake()
	{
	}

	void Start ()
	{
		//기본 컴포넌트
		rigidbody = gameObject.GetComponent<Rigidbody>();

		//출발과 도착.
		m_OriginPos = this.transform.position;
		// VelocityChange sets the velocity straight away, regardless of mass, so the drop lands at
		// the target after 1.5 seconds under gravity alone.
		Vector3 thrownSpeed = calculateBestThrowSpeed(m_OriginPos, m_TargetPos, 1.5f);
		rigidbody.AddForce(thrownSpeed, ForceMode.VelocityChange);

		m_Enemy = m_GoShooter.GetComponent<Enemy>();
		m_MobSkillData = m_Enemy.m_skills.getskillfromanimation("skill03");
		if(m_MobSkillData != null && m_MobSkillData.mobskilldata != null)
		{
			m_fDamage = m_GoShooter.GetComponent<Actor>().m_fWeaponDamage * (m_MobSkillData.mobskilldata.damagerate + m_GoShooter.GetComponent<Actor>().m_fAddBuffWeaponDamageRate) * 0.01f;
		}
		else
		{
			Debug.LogWarning("** m_MobSkillData or m_MobSkillData.mobskilldata is null");
		}
		
		
		
		// The impact effect is made now, its particles are stopped and it is kept inactive, then it is
		// moved, activated and played on landing. Its Magron_Skill01_2 adds its own delayed burst once it is running.
		m_HitEffect = BiSingleton<EffectMgr>.Instance.GetEffect("Magron_Skill01_Magma01", true);
		m_HitEffect.layer = LayerMask.NameToLayer("GoInDungeon");
		m_HitParticles = m_HitEffect.GetComponentsInChildren<ParticleSystem>();
		Magron_Skill01_2 magimpact = m_HitEffect.GetComponent<Magron_Skill01_2>();
		magimpact.m_GoShooter = m_GoShooter;
		for(int i = 0; i < m_HitParticles.Length; i++)
		{
			m_HitParticles[i].Stop();
		}
		m_HitEffect.SetActive(false);
	}
	
	void Update ()
	{
		
	}

	//포지션이 일정하게 증가하다가 높이가 감소함. 중력은 에디터에서 적용된값으로 계산함
	Vector3 calculateBestThrowSpeed(Vector3 origin, Vector3 target, float timeToTarget)
	{
		//타겟까지의 벡터
		Vector3 toTarget = target - origin;

		//수평성분
		Vector3 toTargetXZ = toTarget;
		toTargetXZ.y = 0;

		//수직 거리
		float y = toTarget.y;
		//수평 거리
		float xz = toTargetXZ.magnitude;

		//시간에 따른 거리, 속도
		float t = timeToTarget;

		//y값을 계산함
		float v0y = y / t + 0.5f * Physics.gravity.magnitude * t;
		//수평 속도
		float v0xz = xz / t;

		// With no horizontal offset, normalized gives zero, so the drop goes straight up and falls
		// back down.
		Vector3 result = toTargetXZ.normalized;
		result *= v0xz;
		result.y = v0y;

		return result;
	}

	
	//터질때 이팩트 적용시키고 범위 데미지 입힘
	void ExplosionPosion()
	{
		m_HitEffect.transform.position = this.transform.position;
		m_HitEffect.SetActive(true);
		for(int i=0; i< m_HitParticles.Length; i++)
			{
				m_HitParticles[i].Play();
			}

		List<Actor> aliveallactors = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		bool isCritical = false;
		for(var i = 0; i < aliveallactors.Count; ++i)
		{
			if(aliveallactors[i].m_eTeam == m_eTeam) continue;
			if(aliveallactors[i].gameObject.activeInHierarchy == false) continue;
			
			
			Vector3 CurDist = aliveallactors[i].transform.position - this.transform.position;
			float MinDist = Mathf.Sqrt(CurDist.x * CurDist.x + CurDist.z * CurDist.z);
			// The landing radius is 4, whatever the shared skill03 data's attackrage.
			float attackrage = 4.0f;
			if(MinDist < attackrage)
				{
					SkillDamageInfo dmginfo = new SkillDamageInfo();
					dmginfo.Set(m_MobSkillData, m_GoShooter, m_Enemy.m_eTeam, m_fDamage, m_GoShooter.transform.forward);
					
					if (aliveallactors[i].gameObject.GetComponent<Actor>())
					{
						//피해량 변경.
						dmginfo.Damage = aliveallactors[i].GetDamageCalc(m_fDamage, ref isCritical, dmginfo.DamageType, m_GoShooter, 
							dmginfo.eEffectType, dmginfo.nEffectLifeTime, dmginfo.nEffectValue);
						aliveallactors[i].OnSkillDameage(dmginfo, true, true);
					}
				}
		}
	}



	public void OnTriggerEnter(Collider other)
	{
		//땅에 닿으면 이팩트 효과발생(범위데미지)
		if(other.gameObject.layer == LayerMask.NameToLayer("GROUND"))
		{
			ExplosionPosion();
			Destroy(this.gameObject, 2.0f);
			Destroy(m_HitEffect, 2.0f);
		}
	}


}
