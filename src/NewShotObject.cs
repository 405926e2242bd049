/*
 * Drives a pet's projectile: Start resolves the shooting pet, loads that pet's active-skill data
 * for SkillIndex at its level and subscribes to the trigger events of its OnTriggerchild children.
 * Each enemy actor a child trigger touches then takes either a skill hit built from that data or a
 * plain weapon hit, and with DestryByHit set the projectile is destroyed after its first hit. If
 * no Pet shooter with data is found, no handlers are attached and the projectile deals no damage.
 */
using UnityEngine;

public class NewShotObject : MonoBehaviour
{

    GameObject m_collision = null; //이펙트가 때릴 콜리션 

    public bool DestryByHit = true; //맞았을 때 소멸할지 유무

    [HideInInspector]
    public GameObject goShotter;

    /// <summary>
    /// Overwritten by the pet's team in Start.
    /// </summary>
    public E_TEAM m_Team;

    PatnerActiveSkillData m_PatnerActiveSkillData;

    /// <summary>
    /// Chooses a skill hit from m_PatnerActiveSkillData over a plain weapon hit.
    /// </summary>
    public bool isSkill=false;

    /// <summary>
    /// Index of the pet skill whose id and level are looked up in Start.
    /// </summary>
    public int SkillIndex = 0;

    void Start()
    {
        if (GetComponentInChildren<SphereCollider>() != null)
            m_collision = GetComponentInChildren<SphereCollider>().gameObject;


        // An EffectShooter's goShotter replaces any shooter assigned beforehand.
        if (GetComponent<EffectShooter>() != null)
            goShotter = GetComponent<EffectShooter>().goShotter;

        if (goShotter == null)
            return;

        Pet Shooter = goShotter.GetComponent<Pet>();

        if (Shooter == null || Shooter.m_Data == null)
            return;

        int Skillid = 0;
        int SkillLv = 0;

        Skillid = gamemanager.Instance.GetPetSkill(goShotter, SkillIndex).id;
        SkillLv = gamemanager.Instance.GetPetSkill(goShotter, SkillIndex).level;

        m_PatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(Skillid, SkillLv);

        m_Team = Shooter.m_eTeam;

        OnTriggerchild[] childrencollider = gameObject.GetComponentsInChildren<OnTriggerchild>();

        // Handlers are added with +=, so they run alongside any others already on each child.
        for (int i = 0; i < childrencollider.Length; i++) { 
            childrencollider[i].onTriggerEnter += OnTrigger;
            childrencollider[i].onTriggerExit += OnTriggerExit;
            childrencollider[i].onTriggerStay += OnTriggerStay;
        }
    }

    void OnTrigger(Collider col)
    {
        Attack(col);
    }

    void OnTriggerExit(Collider col)
    {
    }

    void OnTriggerStay(Collider col)
    {
    }

    void Attack(Collider col)
    {
        Actor target = col.gameObject.GetComponent<Actor>();

        if (target == null)
            return;

        E_TEAM targetTeam = target.m_eTeam;

        // Same-team actors are ignored and do not consume the projectile.
        if (m_Team != targetTeam)
        {
            if (col.gameObject.GetComponent<Actor>().m_hp <= 0)
                return;

            Actor other = col.gameObject.GetComponent<Actor>();

            if (!other.gameObject.activeInHierarchy)
                return;

            bool bCritical = false;

            Pet Shooter = goShotter.GetComponent<Pet>();

            if (isSkill)
            {
                float damage2 = 0;

                // Scans buff slots 0 to 2 for id 141; if more than one matches, the last slot's
                // value wins.
                for (int i = 0; i < 3; i++)
                {
                    if(m_PatnerActiveSkillData.Buff[i] == 141)
                    {
                        damage2 = m_PatnerActiveSkillData.BuffValue[i];
                    }
                }

                float fdamage = 0;

                // A positive value from buff 141 replaces the skill's Damage percent: weapon 40 at
                // 250 gives 100; otherwise the Damage percent is applied the same way.
                if (damage2 > 0)
                {
                    fdamage = (damage2) * Shooter.m_fWeaponDamage * 0.01f;
                }
                else
                {
                    fdamage = m_PatnerActiveSkillData.Damage * Shooter.m_fWeaponDamage * 0.01f;
                }

                float Damage = other.GetDamageCalc(fdamage, ref bCritical, (E_DAMAGE_TYPE)m_PatnerActiveSkillData.DamageType, goShotter);

                SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                cSkillDamageInfo.Set(m_PatnerActiveSkillData, goShotter, m_Team, Damage, gameObject.transform.forward);

                other.OnSkillDameage(cSkillDamageInfo);
            }
            else
            {   
                float disstun = goShotter.GetComponent<Actor>().m_KnockDist;
                float dpwstun = goShotter.GetComponent<Actor>().m_DownPw;
                Vector3 dirstun = goShotter.transform.forward;

                // Plain hit: the pet's weapon damage truncated to int, with the pet's knockback
                // values and facing.
                other.OnDamage(other.GetDamageCalc((int)Shooter.m_fWeaponDamage, ref bCritical, Shooter.m_eDamageType, goShotter), bCritical, disstun, dpwstun, dirstun, goShotter);
            }

            // With DestryByHit off the projectile stays and each new trigger entry hits again.
            if (DestryByHit)
                removeobject();
        }
    }

    void Update() 
    {
        
    }

    public void removeobject() {
        Destroy(gameObject);
    }
}
