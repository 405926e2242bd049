/*
 * Deals the skill05 hit of the scene's Endarasa: each trigger entry damages every active actor on
 * another team, using the raw weapon damage passed through each target's GetDamageCalc.
 */
using UnityEngine;
using System.Collections.Generic;

public class Endarasa_Skill5 : MonoBehaviour
{
    Endarasa mEndarasa;

    private void Awake()
    {
        mEndarasa = GameObject.FindObjectOfType<Endarasa>();
    }

    void OnTriggerEnter(Collider collider)
    {
        // Past entries are not recorded, so every entry, even by the same collider, deals another
        // round.
        if (collider && mEndarasa != null)
        {
            bossskill skill = mEndarasa.m_skills.getskillfromanimation("skill05");

            List<Actor> allactor = ZoneMng.Instance.GetAllActor();

            bool isCritical = false;

            for (int i = 0; i < allactor.Count; i++)
            {
                if (allactor[i].m_eTeam == mEndarasa.m_eTeam)
                    continue;

                if (allactor[i].gameObject.activeInHierarchy == false)
                    continue;

                float fDamage = allactor[i].GetDamageCalc(mEndarasa.m_fWeaponDamage, ref isCritical, (E_DAMAGE_TYPE)skill.mobskilldata.damagetype, mEndarasa.gameObject, null, null, null);

                SkillDamageInfo skillDamageinfo = new SkillDamageInfo();
                skillDamageinfo.Set(skill, mEndarasa.gameObject, mEndarasa.m_eTeam, fDamage, mEndarasa.gameObject.transform.forward);
                allactor[i].OnSkillDameage(skillDamageinfo);
            }
        }
    }
}
