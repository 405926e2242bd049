/*
 * Deals one delayed burst of area damage for a pet skill effect. Start reads the shooter from the
 * attached EffectShooter, looks up the pet's skill data by SkillIndex and level, records the team
 * and start time, and collects every child SphereCollider. Once m_DelayStarttimeDamage seconds
 * have passed, Update checks each enemy actor against those spheres and applies damage. It then
 * removes the effect or just this component, so the damage pass runs a single time.
 */
using UnityEngine;
using System.Collections.Generic;

public class SplashEffect_Pet : MonoBehaviour {

	//생성한 유저 가져옴
	private GameObject goShotter;

    private E_TEAM m_Team;

    PatnerActiveSkillData m_PatnerActiveSkillData;

    /// <summary>
    /// Slot of the pet's skill passed to GetPetSkill; the id and level it returns select the row in
    /// the skill data table.
    /// </summary>
    public int SkillIndex;

    public bool DestryByHit = true;

    public bool isOBJDestroy = true;

    /// <summary>
    /// Filled from this object and its children in Start; each sphere is a separate damage zone.
    /// </summary>
    private SphereCollider[] m_SphereColliders;


    private float m_CurStarttimeDamage;
    public float m_DelayStarttimeDamage;

	/// <summary>
	/// If there is no shooter or pet, setup stops early and the skill data stays null, so Update
	/// deals no damage and only removes the effect.
	/// </summary>
	public void Start () {
        // 스킬을 사용한 유저 가져옴
        EffectShooter Effectshooter = GetComponent<EffectShooter>();

        if (Effectshooter != null)
        {
            goShotter = GetComponent<EffectShooter>().goShotter;
        }

        //없으면 예외처리
        if (goShotter == null)
        {
            return;
        }

        Pet actor = goShotter.GetComponent<Pet>();

        //없으면 예외처리
        if (actor == null || actor.m_Data == null)
        {
            return;
        }

        int SkillID = 0;
        int SkillLV = 0;

        SkillID = gamemanager.Instance.GetPetSkill(goShotter, SkillIndex).id;
        SkillLV = gamemanager.Instance.GetPetSkill(goShotter, SkillIndex).level;

        //스킬 정보
        m_PatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(SkillID, SkillLV);

        m_Team = actor.m_eTeam;

        m_CurStarttimeDamage = Time.time;
        m_SphereColliders = gameObject.GetComponentsInChildren<SphereCollider>();
	}

    void Update()
    {
        // Elapsed time since Start is compared to the delay; e.g. a delay of 0.5 fires on the
        // first frame more than 0.5 seconds after Start.
        if (Time.time - m_CurStarttimeDamage > m_DelayStarttimeDamage)
        {
            List<Actor> actorlist = ZoneMng.Instance.GetAllActor();

            if (actorlist != null && m_PatnerActiveSkillData != null)
            {
                Pet pet = goShotter.GetComponent<Pet>();

                for (int i = 0; i < actorlist.Count; i++)
                {
                    if (actorlist[i].m_eTeam == m_Team)
                        continue;
                    if (!actorlist[i].gameObject.activeInHierarchy)
                        continue;

                    Actor actor = actorlist[i].GetComponent<Actor>();
                    if (actor == null)
                        continue;

                    for (int j = 0; j < m_SphereColliders.Length; j++)
                    {
                        Vector3 offset = actorlist[i].transform.position - m_SphereColliders[j].transform.position;
                        // Distance is measured on the ground plane only (x and z), so height
                        // differences are ignored, and it is compared against the collider's raw
                        // radius value.
                        float dist = Mathf.Sqrt(offset.x * offset.x + offset.z * offset.z);
                        // An actor inside several spheres takes a separate hit from each one.
                        if (dist <= m_SphereColliders[j].radius)
                        {
                            bool bCritical = false;

                            // Skill damage is scaled by the pet's weapon damage as a percentage,
                            // e.g. Damage 150 with m_fWeaponDamage 200 gives 300 before defense.
                            float fBaseDamage = (float)(m_PatnerActiveSkillData.Damage * pet.m_fWeaponDamage * 0.01f);
                            float fDamage = actor.GetDamageCalc(fBaseDamage, ref bCritical,
                                (E_DAMAGE_TYPE)m_PatnerActiveSkillData.DamageType, goShotter);

                            SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                            cSkillDamageInfo.Set(m_PatnerActiveSkillData,
                                goShotter,
                                m_Team,
                                fDamage,
                                gameObject.transform.forward);

                            actor.OnSkillDameage(cSkillDamageInfo);
                        }
                    }
                }
            }

            // Removal happens whether or not anything was hit; with isOBJDestroy false only this
            // component goes, and the visual object stays in place.
            if (isOBJDestroy)
            {
                Destroy(gameObject);
            }
            else
            {
                Destroy(this);
            }
        }
    }
}
