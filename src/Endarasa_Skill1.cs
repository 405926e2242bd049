/*
 * Applies the skill01 hit of the scene's Endarasa whenever any collider enters this trigger; every
 * active actor on another team is damaged, not only the one that entered.
 */
using UnityEngine;
using System.Collections.Generic;

public class Endarasa_Skill1 : MonoBehaviour
{
    Endarasa mEndrasa;

    private void Awake()
    {
        mEndrasa = GameObject.FindObjectOfType<Endarasa>();
    }

    void OnTriggerEnter(Collider coll)
    {
        if (coll == null || mEndrasa == null)
            return;

        List<Actor> allactor = ZoneMng.Instance.GetAllActor();
        for (int i = 0; i < allactor.Count; i++)
        {
            if (allactor[i].m_eTeam == mEndrasa.m_eTeam)
                continue;

            if (allactor[i].gameObject.activeInHierarchy == false)
                continue;

            bossskill skill = mEndrasa.m_skills.getskillfromanimation("skill01");

            bool isCritical = false;
            // Damage is the raw weapon damage passed through the target's GetDamageCalc, with the
            // skill's damage type and no effect values; that result is given to Set.
            float fDamage = allactor[i].GetDamageCalc(mEndrasa.m_fWeaponDamage, ref isCritical, (E_DAMAGE_TYPE)(skill.mobskilldata.damagetype), mEndrasa.gameObject, null,null,null);
            
            SkillDamageInfo skillDamageinfo = new SkillDamageInfo();
            skillDamageinfo.Set(skill, mEndrasa.gameObject, mEndrasa.m_eTeam, fDamage, mEndrasa.gameObject.transform.forward);
            allactor[i].OnSkillDameage(skillDamageinfo);
        }
    }
}
