using UnityEngine;

/// <summary>
/// Projectile launched by Bera skill01; it arcs to the target in a fixed time and explodes on
/// touching the ground layer.
/// </summary>
public class Bera_Skill01 : MonoBehaviour {
	public Vector3 m_dir;
	public float m_Speed;
	public float m_LifeTime;
	public Vector3 m_TargetPos;
	public E_TEAM m_eTeam;
	public GameObject m_HitEffect;
	private ParticleSystem[] m_HitParticles;
	
	private ParticleSystem[] m_ParticleSystems;
	private Vector3 m_OriginPos;
	
	private Enemy m_Enemy;
	private bossskill m_MobSkillData;
	public GameObject m_GoShooter;
	private float m_fDamage;
	
	void Awake()
	{
		
		m_ParticleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();

		// The hit effect comes from the effect manager and is stopped until impact so it can be
		// placed and played there.
		m_HitEffect = BiSingleton<EffectMgr>.Instance.GetEffect("Bera_Skill01_Hit01", true);
		m_HitEffect.layer = LayerMask.NameToLayer("GoInDungeon");
		m_HitParticles = m_HitEffect.GetComponentsInChildren<ParticleSystem>();
		for(int i = 0; i < m_HitParticles.Length; i++) {
			m_HitParticles[i].Stop();
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		m_OriginPos = transform.position;

		// Flight time is fixed at 1.5 s, so far targets get a faster throw: 6 units away needs 4
		// units per second horizontally.
		Vector3 Speed = calculateBestThrowSpeed(m_OriginPos,m_TargetPos,1.5f);
		this.rigidbody.AddForce(Speed,ForceMode.VelocityChange);

		m_Enemy = m_GoShooter.GetComponent<Enemy>();
		// Damage and radius use skill02 data even though Bera fires this projectile from skill01.
		m_MobSkillData = m_Enemy.m_skills.getskillfromanimation("skill02");

		// Without skill data the damage stays zero, and ExplosionPosion would then fail reading
		// the radius.
		if(m_MobSkillData != null && m_MobSkillData.mobskilldata != null)
		{
			m_fDamage = m_GoShooter.GetComponent<Actor>().m_fWeaponDamage * (m_MobSkillData.mobskilldata.damagerate + m_GoShooter.GetComponent<Actor>().m_fAddBuffWeaponDamageRate)* 0.01f;
		}
		else
		{
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
		
	Vector3 calculateBestThrowSpeed(Vector3 origin, Vector3 target, float timeToTarget) {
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
		for(int i = 0; i < m_HitParticles.Length; i++) {
			m_HitParticles[i].Play();
		}
		
		System.Collections.Generic.List<Actor> actors = BiSingleton<ZoneMng> .Instance.GetAllActor(false);
		bool bDummy = false;
		for(int i = 0; i < actors.Count; i++) {
			if(actors[i].m_eTeam == m_eTeam)
				continue;
			
			if(actors[i].gameObject.activeInHierarchy == false)
				continue;
			
			Vector3 offset = actors[i].transform.position - transform.position;
			// Only the ground-plane distance counts for the blast radius.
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
			
	        // Both objects are kept 2 seconds so the impact particles can finish.
	        Destroy(gameObject, 2.0f);
			Destroy(m_HitEffect, 2.0f);
		}
	}
}
