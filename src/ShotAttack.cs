/*
 * Flies a projectile horizontally toward a fixed point and deals damage either on arrival or while
 * passing targets. The SetData overload that is called sets the mode. The single-target overload
 * damages goTarget once on arrival. The list overload (penetrate) damages each listed actor as the
 * shot passes that actor's distance from the start point. Update handles movement, hits and expiry
 * each frame. removeobject then destroys the object or returns it to the pool, and OnDisable and
 * OnEnable reset the timers and replay the particles so a pooled instance can be fired again.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShotAttack : MonoBehaviour
{
    public Vector3 m_dir;
    public float m_speed;
    public E_DAMAGE_TYPE m_damagetype;
    public float m_damage;

    /// <summary>
    /// Lifetime in seconds. Start and OnDisable both set it to 2, so a shot is removed about 2 s
    /// after it starts moving even if it never arrives.
    /// </summary>
    float m_limitTime;
    float m_time;
    bool m_finish;

    public SkillDamageInfo cSkillDamageInfo = null;

    public GameObject goShotter;
    public GameObject goTarget;
    /// <summary>
    /// Only the penetrating SetData overload fills this, and it stores the caller's list itself.
    /// Each actor is removed from the list once hit, so it is damaged at most once per shot.
    /// </summary>
    List<Actor> targetList;

    public Vector3 m_startPos;
    public Vector3 m_targetPos;


    public bool penetrate = false;

    public E_TEAM m_Team;
    public bool removeflag = false;

    ParticleSystem[] m_particles;
    ParticleSystem m_ps;
    public bool m_IsDestroy = true;

    /// <summary>
    /// Turns off particle looping so no new cycles start. It then either destroys the GameObject
    /// or, when m_IsDestroy is false, returns it to the pool.
    /// </summary>
    public void removeobject()
    {
        foreach (var p in m_particles)
        {
            p.loop = false;
        }
        if (m_ps != null)
        {
            m_ps.loop = false;
        }

        if (m_IsDestroy)
        {
            GameObject.Destroy(gameObject);
        }
        else
        {
            // Disabling first runs OnDisable while goShotter is still set, so the team is read
            // there before the reference is cleared below.
            this.enabled = false;
            if (GetComponent<EffectShooter>() != null)
                Destroy(GetComponent<EffectShooter>());

            goShotter = null;
            cSkillDamageInfo = null;
            PoolManager.Despawn(this.gameObject);
        }
    }

    void Awake()
    {
        // Cached once here; OnEnable and OnDisable reuse these arrays each time a pooled instance
        // is toggled.
        m_particles = GetComponentsInChildren<ParticleSystem>();
        m_ps = GetComponent<ParticleSystem>();
    }

    // Use this for initialization
    void Start()
    {
        m_limitTime = 2.0f;
        m_time = 0.0f;
        removeflag = false;

        if (goShotter != null)
            m_Team = goShotter.GetComponent<Actor>().m_eTeam;

        if (cSkillDamageInfo != null)
        {
            // This assignment comes last, so when skill info is present its shooter's team
            // replaces goShotter's team.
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
        // Start runs only once per object, so a pooled shot relies on these resets for its next
        // flight.
        m_limitTime = 2.0f;
        m_finish = false;
        m_time = 0.0f;

        if (goShotter != null)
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
    void Update()
    {
        if (m_finish == false)
        {
            float fSpeed = m_speed * Time.deltaTime;
            // Keeps the shot's current height, so only X and Z move toward the target. For
            // example, a shot at y 1.2 aimed at (5, 0, 5) heads for (5, 1.2, 5).
            Vector3 vTarg = new Vector3(m_targetPos.x, this.transform.position.y, m_targetPos.z);
            transform.position = Vector3.MoveTowards(transform.position, vTarg, fSpeed);
          

            m_time += Time.deltaTime;
            {
                // Once the remaining distance is within one frame's step, MoveTowards lands
                // exactly on vTarg, so the 0.01 tolerance is met on the arriving frame.
                float fDis = (transform.position - vTarg).magnitude;
                if (fDis <= 0.01f)
                {                    
                    m_finish = true;                    
                    // A single-target shot damages goTarget only here, on arrival; nothing is hit
                    // while it is in flight.
                    if (penetrate == false)
                    {
                        bool isCritical = false;
                        if (goShotter != null)
                        {
                            Actor cCurrActor = goTarget.GetComponent<Actor>();
                            float m_KnockDist = goShotter.GetComponent<Actor>().m_KnockDist;
                            float m_DownPw = goShotter.GetComponent<Actor>().m_DownPw;
                            Vector3 m_vAtkPos = goShotter.transform.forward;

                            if (this.cSkillDamageInfo == null)
                            {
                                float fDamage = cCurrActor.GetDamageCalc((int)m_damage, ref isCritical, m_damagetype, goShotter);

                                cCurrActor.OnDamage(fDamage, isCritical, m_KnockDist, m_DownPw, m_vAtkPos, goShotter);
                            }
                            else
                            {
                                // The computed value is written into the shared cSkillDamageInfo
                                // and stays there after the call.
                                float fDamage = cCurrActor.GetDamageCalc((int)m_damage, ref isCritical, cSkillDamageInfo.DamageType, goShotter, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue);
                                
                                cSkillDamageInfo.Damage = fDamage;
                                cCurrActor.OnSkillDameage(cSkillDamageInfo);                                                              
                            }
                        }
                    }
                    if (penetrate == false)
                    {
                        removeobject();
                        return;
                    }
                    // A penetrating shot is not removed here. The flag lets the loop below hit the
                    // remaining passed targets in this frame, and the removeflag check further
                    // down then removes it.
                    removeflag = true;
                }
            }

            if (penetrate == true)
            {
                // A listed actor counts as passed once it is closer to the start than the shot is.
                // For example, with the shot 4 m out and actors at 3 m and 6 m, only the first is
                // hit this frame.
                float fDis = (transform.position - m_startPos).magnitude;
                for (int i = 0; i < targetList.Count; i++)
                {
                    float fDis2 = (targetList[i].transform.position - m_startPos).magnitude;
                    if (fDis2 < fDis)
                    {
                        bool isCritical = false;
                        if (goShotter != null)
                        {
                            float m_KnockDist = goShotter.GetComponent<Actor>().m_KnockDist;
                            float m_DownPw = goShotter.GetComponent<Actor>().m_DownPw;
                            Vector3 m_vAtkPos = goShotter.transform.forward;

                            if (this.cSkillDamageInfo == null)
                            {
                                float fDamage = targetList[i].GetDamageCalc((int)m_damage, ref isCritical, m_damagetype, goShotter);
                                targetList[i].OnDamage(fDamage, isCritical, m_KnockDist, m_DownPw, m_vAtkPos, goShotter);
                            }
                            else
                            {
                                float fDamage = targetList[i].GetDamageCalc((int)m_damage, ref isCritical, cSkillDamageInfo.DamageType, goShotter, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue);
                                    cSkillDamageInfo.Damage = fDamage;
                                    targetList[i].OnSkillDameage(cSkillDamageInfo);
                               
                            }

                            // Removing the element shifts the list left, so i is stepped back to
                            // avoid skipping the next one.
                            targetList.Remove(targetList[i]);
                            i--;
                        }
                    }
                }
            }
        }

        if (removeflag == true)
        {
            removeobject();
            return;
        }
        // Expiry after m_limitTime seconds of flight, whether or not the shot has arrived.
        if (m_limitTime < m_time)
        {
            removeobject();
            return;
        }
    }

    public void SetData(GameObject gameObject, GameObject targetObject, Vector3 targetPos, float fDamage, Vector3 startPos, Vector3 dir, float speed)
    {
        // Single-target mode. goTarget must carry an Actor, because the arrival code reads it.
        penetrate = false;
        this.goShotter = gameObject;
        this.goTarget = targetObject;
        this.m_damage = fDamage;
        this.m_startPos = startPos;
        this.m_targetPos = targetPos;
        this.m_dir = dir;
        this.m_speed = speed;
    }

    public void SetData(GameObject gameObject, List<Actor> list, Vector3 targetPos, float fDamage, Vector3 startPos, Vector3 dir, float speed)
    {
        // Penetrating mode: goTarget is not used, and the actors in list are hit as the shot
        // passes them.
        penetrate = true;
        this.goShotter = gameObject;
        this.targetList = list;
        this.m_damage = fDamage;
        this.m_startPos = startPos;
        this.m_targetPos = targetPos;
        this.m_dir = dir;
        this.m_speed = speed;
    }
}
