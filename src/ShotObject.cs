/*
 * Moves a trigger-driven projectile in a straight line and damages the first enemy Actor it
 * touches, or every enemy it touches when isPenetrate is set. Update moves it by m_dir times
 * m_speed each frame and expires it after m_limit plus 0.3 s. OnTriggerEnter applies either skill
 * damage through cSkillDamageInfo or plain damage from the shooter's stats. removeobject holds
 * back removal until the shot is 0.3 s old, using removeflag to retry from Update, and then
 * destroys the object or returns it to the pool.
 */
using UnityEngine;

public class ShotObject : MonoBehaviour
{
    public bool isSkillShake = true;
    public Vector3 m_dir;
    public float m_speed;
    public float m_limit;
    public float m_time;
    public string crashtype;

    public E_DAMAGE_TYPE m_damagetype;
    public float m_dameage;

    public SkillDamageInfo cSkillDamageInfo = null;

    public GameObject goShotter = null;
    public E_TEAM m_Team;
    public bool removeflag = false;

    public GameObject fireballhit;
    public bool isPenetrate = false;
    ParticleSystem[] m_particles;
    ParticleSystem m_ps;
    public bool m_IsDestroy = true;

	public void removeobject()
	{
        // The shot is too young to remove, so removeflag is set and Update calls this again each
        // frame until m_time reaches 0.3. For example, a hit at 0.1 s removes the shot at about
        // 0.3 s.
        if (m_time < 0.3f)
        {
            removeflag = true;
            return;
        }
        foreach (var p in m_particles)
        {
            p.loop = false;
        }
        if (m_ps != null)
        {
            m_ps.loop = false;
        }

       if(m_IsDestroy)
        {

            GameObject.Destroy(gameObject);
        }
       else
       {
            // Disabling first runs OnDisable while goShotter is still set, so the team reset there
            // can still read the shooter.
            this.enabled = false;

           if(GetComponent<EffectShooter>() != null)
             Destroy(GetComponent<EffectShooter>());

           goShotter = null;
           cSkillDamageInfo = null;
           PoolManager.Despawn(this.gameObject);
       }
    }

    virtual public void OnTriggerEnter(Collider col)
	{

        // Once removal is pending, no further hits are dealt, so a non-penetrating shot damages
        // only one actor.
        if (removeflag == true)
            return;

        if (col.gameObject.GetComponent<Actor>() != null)
        {
            // Same-team actors are passed through with no effect; m_Team is set in Start or
            // OnDisable.
            if (m_Team != col.gameObject.GetComponent<Actor>().m_eTeam)
            {
                // Actors with hp of zero or below take no damage and do not stop the shot.
                if (col.gameObject.GetComponent<Actor>().m_hp <= 0)
                {
                    return;
                }

				// Each enemy hit halves the direction vector and therefore the speed. For a
				// penetrating shot, speed 10 becomes 5, then 2.5.
				m_dir *= 0.5f;

                //---------------------
                Actor targetActor = col.gameObject.GetComponent<Actor>();

                if (targetActor != null)
                {
                    if (cSkillDamageInfo != null)
                    {
                        // The shared skill info's Damage is replaced by the calculated value for
                        // this hit and restored afterwards, so each hit starts from the base figure.
                        var fBaseDamage = cSkillDamageInfo.Damage;
                        cSkillDamageInfo.Damage = targetActor.GetDamageCalc((int)cSkillDamageInfo.Damage, ref cSkillDamageInfo.bCritical, cSkillDamageInfo.DamageType, cSkillDamageInfo.goShotter,  cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue);

                        if (fireballhit != null)
                        {
                            targetActor.OnSkillDameage(cSkillDamageInfo, false, true);
                            // The hit effect spawns 0.05 above the target's position and is placed
                            // on the GoInDungeon layer.
                            GameObject obj = GameObject.Instantiate(fireballhit, targetActor.transform.position + new Vector3(0, 0.05f, 0), Quaternion.identity) as GameObject;
                            obj.GetComponent<HitEffect>().enabled = true;
                            obj.layer = LayerMask.NameToLayer("GoInDungeon");
                        }
                        else
                        {
                            targetActor.OnSkillDameage(cSkillDamageInfo, true, isSkillShake);
                        }
                        cSkillDamageInfo.Damage = fBaseDamage;
                    }
                    else
                    {
                        // Plain damage needs goShotter for knock distance, down power and attack
                        // direction. Without a shooter no damage is dealt, but the shot is still
                        // removed below.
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
                

                //--------------------------

                if (isPenetrate == false)
                {
                    removeobject();
                }
            }
        }
	}

    void Awake()
    {
        m_particles = GetComponentsInChildren<ParticleSystem>();
        m_ps = GetComponent<ParticleSystem>();
    }

	// Use this for initialization
	virtual protected void Start ()
	{
        // Start runs once per instance; OnDisable repeats these resets when the object is pooled.
        m_limit = 2.0f;
        m_time = 0.0f;
        removeflag = false;

        if (goShotter != null)
            m_Team = goShotter.GetComponent<Actor>().m_eTeam;

        if (cSkillDamageInfo != null)
        {
            m_Team = cSkillDamageInfo.goShotter.GetComponent<Actor>().m_eTeam;
        }
	}

    void OnEnable()
    {
        removeflag = false;
        foreach (var p in m_particles)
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
        m_limit = 2.0f;
        m_time = 0.0f;

        if(goShotter != null)
            m_Team = goShotter.GetComponent<Actor>().m_eTeam;
        
        if (m_particles != null)
        {
            foreach (var p in m_particles)
            {
                if (p != null)
                {
                    p.Clear();
                }
            }
        }
        if (m_ps != null && m_ps != null)
        {
            m_ps.Clear();
        }
    }
	// Update is called once per frame
	virtual protected void Update ()
	{
		// Movement happens before the removal checks, so the shot still travels on the frame it is
		// removed.
		transform.position += m_dir * m_speed * Time.deltaTime;
        m_time += Time.deltaTime;
        if (removeflag == true)
        {
            removeobject();
            return;
        }

        // Total lifetime is m_limit plus the 0.3 s minimum age, which is 2.3 s with the value
        // Start sets.
        if (m_limit + 0.3f < m_time)
		{
			removeobject();
		}
	}


}
