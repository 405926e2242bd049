/*
 * Turns a pet shot effect into a damage source that ends on its first hit. Start reads the shooter
 * from EffectShooter, loads the skill data for the pet's first skill slot and level, and
 * subscribes to the trigger events of every OnTriggerchild in the hierarchy. A trigger enter on an
 * active, living enemy actor computes damage, applies it and destroys the whole effect. Exit and
 * stay events do nothing.
 */
using UnityEngine;

public class WilliamShot : MonoBehaviour {

	GameObject m_collision;
	public GameObject goShotter;

	public E_TEAM m_Team;
    PatnerActiveSkillData m_PatnerActiveSkillData;

	// Use this for initialization
	void Start () {
		
		m_collision = GetComponentInChildren<SphereCollider>().gameObject;//이펙트내의 충돌조절 콜라이더 리턴.
		goShotter = GetComponent<EffectShooter>().goShotter;
        Pet pet = goShotter.GetComponent<Pet>();

        //없으면 예외처리
        if (pet == null)
        {
            return;
        }

        // Index 0 is used for both the skill id and its level.
        int SkillID = pet.m_Data.SkillID[0];
        int SkillLV = pet.m_SkillLV[0];


        //스킬 정보
        m_PatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(SkillID, SkillLV);

        m_Team = pet.m_eTeam;

        OnTriggerchild[] scripts = gameObject.GetComponentsInChildren<OnTriggerchild>();
        

        // Handlers are added to each child trigger, so a hit on any child collider reaches Attack.
        for (int i = 0; i < scripts.Length; i++ )
        {
            scripts[i].onTriggerEnter += new OnTriggerchild.OnTrigger(OnTrigger);
            scripts[i].onTriggerExit += new OnTriggerchild.OnTrigger(OnTriggerExit);
            scripts[i].onTriggerStay += new OnTriggerchild.OnTrigger(OnTriggerStay);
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
        Actor actor = col.gameObject.GetComponent<Actor>();

        //액터 검사
        if (actor == null)
        {
            return;
        }

        E_TEAM targetTeam = actor.m_eTeam;

        if (m_Team != targetTeam)
        {
            // Targets at or below zero hp and inactive objects are ignored, and the effect stays
            // alive.
            if (col.gameObject.GetComponent<Actor>().m_hp <= 0)
                return;

            Actor other = col.gameObject.GetComponent<Actor>();
            
            if (!other.gameObject.activeInHierarchy)
                return;

            {
                bool bCritical = false;

                Pet pet = goShotter.GetComponent<Pet>();
                // Skill damage is scaled by the pet's weapon damage as a percentage before
                // defense, e.g. 80 at 150 gives 120.
                float fBaseDamage = (float)(m_PatnerActiveSkillData.Damage * pet.m_fWeaponDamage * 0.01f);
                float fDamage = other.GetDamageCalc(fBaseDamage, ref bCritical,
                    (E_DAMAGE_TYPE)m_PatnerActiveSkillData.DamageType, goShotter);

                SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                cSkillDamageInfo.Set(m_PatnerActiveSkillData,
                    goShotter,
                    m_Team,
                    fDamage,
                    gameObject.transform.forward);

                other.OnSkillDameage(cSkillDamageInfo);

                // The first hit that gets this far removes the effect.
                removeobject();
            }
        }
    }

	// Update is called once per frame
	void Update () {
       
	}
    public void removeobject()
    {       
        Destroy(this.gameObject);
    }
}
