/*
 * Ansor is an enemy pet with two skill handlers, and each one reads its skill row through
 * gamemanager's pet skill slots and DataLoader. OnSkill02 damages every active actor of another
 * team within the skill's area around attackposition. OnSkill03 applies the skill's buff list to
 * Ansor itself and passes the scaled damage along in each buff. Both return early when the skill
 * row is missing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using Net;

// Ansor
public class Ansor : EnemyPet
{
    public Ansor()
    {
    }

    private void OnSkill02()
    {
        if (m_Data != null)
        {
            int id = gamemanager.Instance.GetPetSkill(gameObject, 1).id;
            int level = gamemanager.Instance.GetPetSkill(gameObject, 1).level;
            PatnerActiveSkillData skilldata = DataLoader.m_PatnerActiveSkillDataList.GetData(id, level);

            if (skilldata == null)
                return;
            // Weapon damage is first raised by the buff rate in percent, then scaled by the
            // skill's Damage percent: weapon 100 with rate 20 gives 120, and Damage 150 turns that
            // into 180.
            float skillDamage = (m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) * skilldata.Damage * 0.01f;
            List<Actor> list = ZoneMng.Instance.GetAllActor(false);
            foreach (Actor item in list)
            {
                if (!item.gameObject.activeInHierarchy)
                    continue;

                if (GetComponent<Actor>().m_eTeam != item.m_eTeam)
                {
                    Vector3 temp = item.gameObject.transform.position - attackposition.transform.position;
                    // Distance is measured on the x–z plane only, so height is ignored: an offset
                    // of (3, 5, 4) counts as 5.
                    float distancllength = Mathf.Sqrt(temp.x * temp.x + temp.z * temp.z);
                    if (distancllength <= skilldata.AtkArea)
                    {
                        bool isCritical = false;
                        // isCritical starts false for each target, so each GetDamageCalc call
                        // reports criticality for that target alone.
                        float finalDamage = item.GetDamageCalc(skillDamage, ref isCritical, (E_DAMAGE_TYPE)skilldata.DamageType, gameObject, null, null, null);
                        SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                        cSkillDamageInfo.Set(skilldata, gameObject, this.m_eTeam, finalDamage, gameObject.transform.forward);
                        item.OnSkillDameage(cSkillDamageInfo, true, true);
                    }
                }
            }
        }
    }

    private void OnSkill03()
    {
        int id = gamemanager.Instance.GetPetSkill(gameObject, 2).id;
        int level = gamemanager.Instance.GetPetSkill(gameObject, 2).level;
        PatnerActiveSkillData skilldata = DataLoader.m_PatnerActiveSkillDataList.GetData(id, level);

        if (skilldata == null)
            return;

        float skillDamage = (m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) * skilldata.Damage * 0.01f;
        // Buff codes are read in order and the first zero ends the list; the Buff, BuffTime,
        // BuffValue and BuffTic arrays are indexed in parallel.
        for (int i = 0; i < skillinfo.MAX_SKILL_EFFECT; i++)
        {
            if (skilldata.Buff[i] == 0)
                break;
            BUFF_STATUS cBuffStatus = new BUFF_STATUS();
            cBuffStatus.goAttacker = gameObject;
            cBuffStatus.fLifeTime = skilldata.BuffTime[i];
            cBuffStatus.fSkillVal = skilldata.BuffValue[i];
            cBuffStatus.fGapTime = skilldata.BuffTic[i];
            cBuffStatus.nSkillID = id;
            cBuffStatus.eType = (E_BUFF_TYPE)skilldata.Buff[i];
            // The scaled skill damage travels with each buff in fSkillValExt.
            cBuffStatus.fSkillValExt = skillDamage;
            SetBuffStatus(cBuffStatus);
        }
    }

}
