/*
 * Sets up a pet's repeating area attack once at Start: reloads the skill data at the pet's current
 * level, builds the damage info and attaches a SplashEffectRepeat to the child sphere collider,
 * which then deals the damage.
 */
using UnityEngine;

public class RunaSkill01 : MonoBehaviour {

    GameObject m_collision = null; //이펙트가 때릴 콜리션 
    public GameObject goShotter;

    public PatnerActiveSkillData m_PatnerActiveSkillData ;

    public E_TEAM m_Team;

    void Start()
    {
        goShotter = GetComponent<EffectShooter>().goShotter;

        Pet Shooter = goShotter.GetComponent<Pet>();

        if (Shooter == null)
            return;

        // Only the ID is taken from the assigned data; the level-matched entry replaces it.
        int Skillid = m_PatnerActiveSkillData.ID;
        int SkillLv = Shooter.getSkillLV(Skillid);

        m_PatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(Skillid, SkillLv);

        m_Team = Shooter.m_eTeam;

        // Weapon damage scaled by the skill's Damage percent: 80 at 150 gives 120.
        float fdamage = Shooter.m_fWeaponDamage * m_PatnerActiveSkillData.Damage * 0.01f;
        
        SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
        cSkillDamageInfo.Set(m_PatnerActiveSkillData, goShotter, m_Team, fdamage, gameObject.transform.forward);


        GameObject Collision = GetComponentInChildren<SphereCollider>().gameObject;

        SplashEffectRepeat sp = Collision.AddComponent<SplashEffectRepeat>();
        sp.cSkillDamageInfo = cSkillDamageInfo;
        sp.repeattime = m_PatnerActiveSkillData.AtkTic;
        // Hits start after 0.5 s, repeat every AtkTic, and end after 4 s, over a radius of
        // AtkArea.
        sp.startdelaytime = 0.5f;
        sp.lifetime = 4.0f;
        
        sp.GetComponent<SphereCollider>().radius = m_PatnerActiveSkillData.AtkArea;
        
    }
	
	void Update () {
	}
}
