using UnityEngine;

/// <summary>
/// Projectile launched by Beast skill01; it flies on physics toward a target point and explodes on
/// touching the ground layer.
/// </summary>
public class Beast_Skill01 : MonoBehaviour {
	public Vector3 m_dir;
	public float m_Speed;
	public float m_LifeTime;
	public Vector3 m_TargetPos;
	public E_TEAM m_eTeam;
	private GameObject m_HitEffect;
	private ParticleSystem[] m_HitParticles;
	
	private ParticleSystem[] m_ParticleSystems;
	private Vector3 m_OriginPos;
	
	private Enemy m_Enemy;
	private bossskill m_MobSkillData;
	public GameObject m_GoShooter;
	private float m_fDamage;
    public GameObject m_HitRes;

	/// <summary>
	/// The hit effect is created here and kept stopped so it can be moved and played at the impact
	/// point later.
	/// </summary>
	void Awake()
	{
		
		m_ParticleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();

		m_HitEffect = (GameObject)Instantiate(m_HitRes);
		m_HitEffect.layer = LayerMask.NameToLayer("GoInDungeon");
		m_HitParticles = m_HitEffect.GetComponentsInChildren<ParticleSystem>();
		for(int i = 0; i < m_HitParticles.Length; i++)
        {
			m_HitParticles[i].Stop();
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		m_OriginPos = transform.position;

		// Flight time is half the distance capped at 1 second: a target 1.2 units away lands in
		// 0.6 s, anything 2 units or more in 1 s. A target at the origin gives zero time and a
		// division by zero below.
		Vector3 Speed = calculateBestThrowSpeed(m_OriginPos,m_TargetPos,Mathf.Min(Vector3.Distance(m_OriginPos,m_TargetPos) * 0.5f,1.0f));
		// VelocityChange sets the launch speed directly, ignoring mass, so the computed arc is
		// followed as is.
		this.rigidbody.AddForce(Speed,ForceMode.VelocityChange);

		// Shooter data is read in Start, so m_GoShooter and m_TargetPos must be set right after
		// spawning, before the first frame.
		m_Enemy = m_GoShooter.GetComponent<Enemy>();
		m_MobSkillData = m_Enemy.m_skills.getskillfromanimation("skill01");
		
		m_fDamage = m_GoShooter.GetComponent<Actor>().m_fWeaponDamage * (m_MobSkillData.mobskilldata.damagerate + m_GoShooter.GetComponent<Actor>().m_fAddBuffWeaponDamageRate)* 0.01f;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
		
	Vector3 calculateBestThrowSpeed(Vector3 origin, Vector3 target, float timeToTarget)
	{     
        // calculate vectors
        Vector3 toTarget = target - origin;
        Vector3 toTargetXZ = toTarget;
        toTargetXZ.y = 0;
     
        // calculate xz and y
		float y = toTarget.y;
        float xz = toTargetXZ.magnitude;
     
		// calculate starting speeds for xz and y. Physics forumulase deltaX = v0 * t + 1/2 * a * t * t
		// where a is "-gravity" but only on the y plane, and a is 0 in xz plane.
		// so xz = v0xz * t => v0xz = xz / t
		// and y = v0y * t - 1/2 * gravity * t * t => v0y * t = y + 1/2 * gravity * t * t => v0y = y / t + 1/2 * gravity * t
		float t = timeToTarget;
		float v0y = y / t + 0.5f * Physics.gravity.magnitude * t;
		float v0xz = xz / t;
		
        // create result vector for calculated starting speeds
        Vector3 result = toTargetXZ.normalized;        
        result *= v0xz;  // get direction with magnitude
        result.y = v0y;  // set speed on y plane
     
        return result;
    }

	void ExplosionPosion()
	{
		m_HitEffect.transform.position = transform.position;
		for(int i = 0; i < m_HitParticles.Length; i++)
        {
			m_HitParticles[i].Play();
		}
		
		System.Collections.Generic.List<Actor> actors = BiSingleton<ZoneMng> .Instance.GetAllActor(false);
		bool bDummy = false;
		for(int i = 0; i < actors.Count; i++)
        {
			if(actors[i] == null)
				continue;
			
			if(actors[i].m_eTeam == m_eTeam)
				continue;
			
			if(actors[i].gameObject.activeInHierarchy == false)
				continue;
			
			Vector3 offset = actors[i].transform.position - transform.position;
			// Distance is measured on the ground plane only, so height difference does not matter
			// for the blast radius.
			float len = Mathf.Sqrt(offset.x * offset.x + offset.z * offset.z);
			float radius = m_MobSkillData.mobskilldata.attackrage;
			if(len < radius)
            {
				SkillDamageInfo inf = new SkillDamageInfo();
                inf.Set(m_MobSkillData, m_GoShooter, m_Enemy.m_eTeam, m_fDamage, m_GoShooter.transform.forward);
				if (actors[i].gameObject.GetComponent<Actor>())
                {
					inf.Damage = actors[i].GetDamageCalc(m_fDamage, ref bDummy, inf.DamageType, m_GoShooter, inf.eEffectType, inf.nEffectLifeTime, inf.nEffectValue);
					actors[i].OnSkillDameage(inf,true,true);
				}
			}
		}
	}
	
	public void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("GROUND"))
		{
			ExplosionPosion();
			
	        // Both objects are kept for 2 seconds so the hit particles can finish playing.
	        Destroy(gameObject, 2.0f);
			Destroy(m_HitEffect, 2.0f);
		}
	}
}
