/*
 * Drives a delayed damage area for a boss's skill04. Awake hides the Collision child, and Start
 * finds the shooter, copies its team, sets the base damage from the skill04 entry and schedules
 * removal after 5 s. Past 2 s, Update hooks OnTrigger to the child's trigger event and shows it.
 * OnTrigger then damages living actors of other teams.
 */
using UnityEngine;

public class Kalgon_Skill04 : MonoBehaviour {
    Enemy m_Enemy;
    bossskill m_MobSkillData;
    E_TEAM m_eTeam;
    float m_fDamage;
    GameObject m_GoShooter;
    public GameObject Shooter
    {
        set { m_GoShooter = value; }
        get { return m_GoShooter; }
    }
    float fDamageStart = 0;
    GameObject m_Collision = null;
    void Awake()
    {
        if (transform.FindChild("Collision"))
        {
            m_Collision = transform.FindChild("Collision").gameObject;
            m_Collision.SetActive(false);
        }
    }
    void Start () {
        EffectShooter shooterScript = (EffectShooter)GetComponent("EffectShooter");
        if (shooterScript != null)
        {
            m_GoShooter = gameObject.GetComponent<EffectShooter>().goShotter;
        }
        if (m_GoShooter != null)
        {
            m_Enemy = m_GoShooter.GetComponent<Enemy>();
        }
        else
        {
            // Without a shooter Start stops here, so no team, damage or 5 s destroy is set up.
            return;
        }
        m_eTeam = m_Enemy.m_eTeam;
        m_MobSkillData = m_Enemy.m_skills.getskillfromanimation(string.Format("skill0{0}", 4));
        if (m_MobSkillData != null)
        {
            // For example weapon damage 300 and damagerate 80 give 300 * 80 * 0.01 = 240, with no
            // buff rate added.
            m_fDamage = m_Enemy.m_fWeaponDamage * m_MobSkillData.mobskilldata.damagerate * 0.01f;
        }
        
        // This removes the whole GameObject after 5 s, including the collision child.
        Destroy(gameObject, 5);
    }
    
    // Update is called once per frame
    void Update () {
        if (m_Collision == null) return;
        fDamageStart += Time.deltaTime;
        // The inactive check makes the hook and activation happen on the first frame past 2 s, not
        // again while the child stays active.
        if (fDamageStart > 2 && m_Collision.activeInHierarchy == false)
        {
            m_Collision.GetComponent<OnTriggerchild>().onTriggerEnter += OnTrigger;
            m_Collision.SetActive(true);
        }
    }

    void OnTrigger(Collider col)
    {
        if (col.gameObject.GetComponent<Actor>() != null && m_eTeam != col.gameObject.GetComponent<Actor>().m_eTeam)
        {
            if (col.gameObject.GetComponent<Actor>().m_hp <= 0) return;
            bool bCrit = false;

            float fDamage = col.gameObject.GetComponent<Actor>().GetDamageCalc(m_fDamage, ref bCrit, (E_DAMAGE_TYPE)m_MobSkillData.mobskilldata.damagetype, m_Enemy.gameObject);

            SkillDamageInfo info = new SkillDamageInfo();
            info.Set(m_MobSkillData, m_Enemy.gameObject, m_eTeam, fDamage, gameObject.transform.forward);
            col.gameObject.GetComponent<Actor>().OnSkillDameage(info, true, true);
        }
    }
}
