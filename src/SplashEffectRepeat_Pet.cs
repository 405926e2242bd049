/*
 * Applies a partner pet's active skill as repeated area damage. Start resolves the shooting pet
 * and loads the data for that pet's skill at SkillIndex. It also reads the pet's team and all
 * child SphereColliders, then starts the Attack coroutine. The coroutine waits
 * m_DelayStarttimeDamage and then calls _Attack at fixed intervals. If the shooter, the pet or the
 * pet data is missing, Start returns before the coroutine begins, so nothing is damaged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SplashEffectRepeat_Pet : MonoBehaviour
{
    public GameObject goShotter;
    E_TEAM m_Team;

    public float m_AttackTic = -1;

    PatnerActiveSkillData m_PatnerActiveSkillData;

    SphereCollider[] m_SphereColliders;

    public float m_DelayStarttimeDamage;
    public int SkillIndex = 0;
    public float m_Lifetime = 0;
    public void Start()
    {
        if (gameObject.GetComponent<EffectShooter>() != null)
        {
            // An EffectShooter on the same object replaces any shooter assigned beforehand.
            goShotter = gameObject.GetComponent<EffectShooter>().goShotter;
        }
        if (goShotter == null)
            return;

        Pet goShotterpet = goShotter.GetComponent<Pet>();
        if (goShotterpet == null || goShotterpet.m_Data == null)
            return;

        int skillID = 0;
        int skillLevel = 0;
        skillID       = gamemanager.Instance.GetPetSkill(goShotter, SkillIndex).id;
        skillLevel    = gamemanager.Instance.GetPetSkill(goShotter, SkillIndex).level;

        m_PatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(skillID, skillLevel);

        m_Team = goShotterpet.m_eTeam;

        m_SphereColliders = gameObject.GetComponentsInChildren<SphereCollider>();

        // A negative value means the skill's AtkTic is used; zero or a positive preset value is
        // kept.
        if (m_AttackTic < 0)
        {
            m_AttackTic = m_PatnerActiveSkillData.AtkTic;
        }

        StartCoroutine(Attack());
    }
    void Update()
    {   
    }

    IEnumerator Attack()
    {
        // The loop runs count + 1 times. For example, lifetime 3 and tic 1 give count 3, with hits
        // at the delay and then 1, 2 and 3 s after it.
        int count = (int)(m_Lifetime / m_AttackTic);
        yield return new WaitForSeconds(m_DelayStarttimeDamage);
        while (count >= 0)
        {
            _Attack();
            count--;
            yield return new WaitForSeconds(m_AttackTic);
        }
    }
    void _Attack()
    {
        List<Actor> actorList = BiSingleton<ZoneMng>.Instance.GetAllActor(false);

        if (actorList != null)
        {
            Pet goShotterPet = goShotter.GetComponent<Pet>();

            for (int i = 0; i < actorList.Count; i++)
            {
                if (actorList[i].m_eTeam == m_Team)
                    continue;

                if (!actorList[i].gameObject.activeInHierarchy)
                    continue;

                Actor actor = actorList[i].GetComponent<Actor>();

                if (actor == null)
                    continue;

                // Each child sphere is tested separately, so an actor inside two overlapping
                // spheres is hit twice per tick.
                for (int k = 0; k < m_SphereColliders.Length; k++)
                {
                    Vector3 v = actorList[i].transform.position - m_SphereColliders[k].transform.position;
                    float mag = Mathf.Sqrt(v.x * v.x + v.z * v.z);
                    if (mag <= m_SphereColliders[k].radius)
                    {
                        bool isCritical = false;

                        // The skill's Damage acts as a percentage of the pet's weapon damage. For
                        // example, 150 and 200 give 300 before GetDamageCalc.
                        float fBatleDamage = m_PatnerActiveSkillData.Damage * goShotterPet.m_fWeaponDamage * 0.01f;
                        float fDamage = actor.GetDamageCalc(fBatleDamage, ref isCritical, (E_DAMAGE_TYPE)m_PatnerActiveSkillData.DamageType, goShotter);

                        // A new SkillDamageInfo is built for each hit, so no shared damage value
                        // has to be restored.
                        SkillDamageInfo skillDamageInfo = new SkillDamageInfo();
                        skillDamageInfo.Set(m_PatnerActiveSkillData, goShotter, m_Team, fDamage, gameObject.transform.forward);

                        actor.OnSkillDameage(skillDamageInfo);
                    }
                }
            }
        }        
    }
}
