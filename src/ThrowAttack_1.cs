/*
 * Moves a thrown projectile in a straight line and damages enemy actors its trigger touches.
 * SetData supplies the shooter, damage, start point, direction and speed, and Start resets the
 * timers, sets the range and takes the team from the shooter. Update moves the object and calls
 * removeobject once it passes the range, exceeds 2 seconds or has been flagged. Hits use
 * cSkillDamageInfo when it is set, otherwise m_damage with knockback values read from the shooter.
 * removeobject either destroys the object or disables it and hands it to PoolManager, and
 * OnEnable/OnDisable reset the state that reuse depends on.
 */
using UnityEngine;

public class ThrowAttack_1 : MonoBehaviour {
	public Vector3 m_dir;
	public float m_speed;
	public float m_throwRange;

	public E_DAMAGE_TYPE m_damagetype;
	public float m_damage;

	float m_limitTime;
	float m_time;

	public SkillDamageInfo cSkillDamageInfo = null;
	public GameObject goShotter;

    //팀
	public  E_TEAM m_Team;

	public bool removeflag = false;
	/// <summary>
	/// When true, a hit does not call removeobject, so one projectile can damage several actors.
	/// </summary>
	public bool isPenetrate = false;//관통 유무
	public Vector3 m_startPos;

    public bool m_IsDestroy = true;

    private ParticleSystem[] m_particles;
    private ParticleSystem m_ps;
    /// <summary>
    /// Removal requested in the first 0.3 seconds is only recorded in removeflag, and Update keeps
    /// calling this every frame until m_time reaches 0.3. E.g. a hit at 0.1 s sets the flag, later
    /// hits are ignored, and the object goes on the first frame past 0.3 s.
    /// </summary>
    public void removeobject()
    {
        if (m_time < 0.3f)
        {
            removeflag = true;
            return;
        }
        foreach (ParticleSystem p in m_particles)
        {
            p.loop = false;
        }

        if(m_ps != null)
        {
            m_ps.loop = false;
        }

        if (m_IsDestroy)
        {
            Destroy(this.gameObject);
        }
        else
        {
            // Pooled path: the component is disabled and the shooter references are dropped, so a
            // reused instance does not carry the previous owner.
            enabled = false;

            if(GetComponent<EffectShooter>() != null)
            {
                Destroy(GetComponent<EffectShooter>());
            }
            goShotter = null;
            cSkillDamageInfo = null;

            PoolManager.Despawn(gameObject);
        }
    }

	public virtual void OnTriggerEnter(Collider col){
		
		if(removeflag == true)return;
		
		if(col.gameObject.GetComponent<Actor>() != null&& m_Team != col.gameObject.GetComponent<Actor>().m_eTeam){
			// Actors already at zero hp are skipped, and the projectile is not removed.
			if(col.gameObject.GetComponent<Actor>().m_hp == 0f)
				return;
			// Halves the travel direction, so a penetrating projectile slows down after each hit.
			m_dir *=0.5f;
			Actor actor =  col.gameObject.GetComponent<Actor>();
			//에너미 스크립트가 있으면.
			if(actor != null) {
                
                // cSkillDamageInfo is shared, so Damage holds the result after defense only for
                // this hit and is then put back to its base value.
                if (cSkillDamageInfo != null)
                {
                    var fBaseDamage = cSkillDamageInfo.Damage;
                    //상대방의 방어력에 따른 데미지 계산
                    cSkillDamageInfo.Damage = actor.GetDamageCalc((int)cSkillDamageInfo.Damage,
                                                                    ref cSkillDamageInfo.bCritical,
                                                                    cSkillDamageInfo.DamageType,
                                                                    cSkillDamageInfo.goShotter,
                                                                    cSkillDamageInfo.eEffectType,
                                                                    cSkillDamageInfo.nEffectLifeTime,
                                                                    cSkillDamageInfo.nEffectValue);
                    actor.OnSkillDameage(cSkillDamageInfo);
                    cSkillDamageInfo.Damage = fBaseDamage;
                }
                else
                {
                    bool bCritical = false;
                    // Without a shooter this branch deals no damage, but the projectile is still
                    // removed below unless it penetrates.
                    if (goShotter != null)
                    {
                        float fKnockDist = goShotter.GetComponent<Actor>().m_KnockDist;
                        float fDownPw = goShotter.GetComponent<Actor>().m_DownPw;
                        Vector3 fForward = goShotter.transform.forward;

                        actor.OnDamage(actor.GetDamageCalc((int)m_damage,
                            ref bCritical,
                            m_damagetype,
                            goShotter),
                            bCritical,
                            fKnockDist,
                            fDownPw,
                            fForward,
                            goShotter);

                    }
                }
			}

			if(isPenetrate==false)
				removeobject();
		}
	}




    void Awake()
    {
        m_particles = GetComponentsInChildren<ParticleSystem>();
        m_ps = GetComponent<ParticleSystem>();
    }
	/// <summary>
	/// Start runs once per component, so on pool reuse OnDisable has to repeat the timer reset. The
	/// team from cSkillDamageInfo overrides the one from goShotter because it is assigned second.
	/// </summary>
	void Start () {
		m_limitTime = 2.0F;
		m_time = 0.0F;
		// Any range set in the inspector is replaced by 20 units from the start position.
		m_throwRange = 20f;
		removeflag = false;

        if (goShotter != null)
        {
            m_Team = goShotter.GetComponent<Actor>().m_eTeam;
        }

        if (cSkillDamageInfo != null)
        {
            m_Team = cSkillDamageInfo.goShotter.GetComponent<Actor>().m_eTeam;
        }
	}
    void OnEnable()
    {
        removeflag = false;
        foreach (ParticleSystem p in m_particles)
        {
            p.Play();
        }

        if (m_ps != null)
        {
            m_ps.Play();
        }
    }
    void OnDisable()
    {
        m_limitTime = 2.0F;
        m_time = 0.0F;

        if (goShotter != null)
        {
            m_Team = goShotter.GetComponent<Actor>().m_eTeam;
        }

        if (m_particles != null)
        {
            foreach (ParticleSystem p in m_particles)
            {
                if(p != null)
                    p.Clear();
            }
        }
        if (m_ps != null && m_ps != null)
        {
            m_ps.Clear();
        }
    }

	void Update () {

		// m_speed is in units per second along m_dir, scaled by the frame time.
		transform.position += m_dir * m_speed * Time.deltaTime;
		m_time += Time.deltaTime;
		
		float dis = Vector3.Distance(m_startPos,transform.position);
		if( dis > m_throwRange)
		{
			removeobject();
			return;
		}
		if (removeflag == true)
		{
			removeobject();
			return;
		}
		if(m_limitTime < m_time)
		{
			removeobject();
			return;
		}
	}
	public void SetData(GameObject gameObject,float fDamage, Vector3 startPos, Vector3 dir, float speed){
		
		goShotter = gameObject;
		m_damage = fDamage;
		m_startPos = startPos;
		m_dir = dir;
		m_speed = speed;
	}
}
