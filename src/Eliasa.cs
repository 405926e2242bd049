/*
 * Eliasa is an enemy pet whose wave skill fires three damage pulses along a straight line.
 * OnPSkill stores the start position and the flattened facing. EliasaSkill then places an effect
 * 2, 4 and 6 units ahead, half a second apart, and each pulse hits enemies within 3 units of its
 * effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using Net;

public class Eliasa : EnemyPet
{
    /// <summary>
    /// These are stored when the skill starts, so later pulses follow the original line even if
    /// Eliasa moves or turns.
    /// </summary>
    Vector3 m_vSkillBasePos;
    Vector3 m_vSkillBaseDir;

    public Eliasa()
    {
    }

    //파동 스킬
    private void OnPSkill(int SkillIndex = 0)
    {
        m_vSkillBasePos = transform.position;
        // The y component is dropped without renormalising, so a tilted facing shortens the steps:
        // forward (0.6, 0.8, 0) turns the 2-unit step into 1.2.
        m_vSkillBaseDir = new Vector3(transform.forward.x, 0, transform.forward.z);
        StartCoroutine(EliasaSkill());
    }



    IEnumerator EliasaSkill()
    {
        GameObject Obj = BiSingleton<EffectMgr>.Instance.GetEffect("Eliasa_Skill01", true);
        Obj.transform.position = m_vSkillBasePos + m_vSkillBaseDir * 2;
        SkillDamage(Obj.transform.position, m_vSkillBaseDir);

        yield return new WaitForSeconds(0.5f);


        Obj = BiSingleton<EffectMgr>.Instance.GetEffect("Eliasa_Skill01", true);
        Obj.transform.position = m_vSkillBasePos + m_vSkillBaseDir * 4;
        SkillDamage(Obj.transform.position, m_vSkillBaseDir);

        yield return new WaitForSeconds(0.5f);


        Obj = BiSingleton<EffectMgr>.Instance.GetEffect("Eliasa_Skill01", true);
        Obj.transform.position = m_vSkillBasePos + m_vSkillBaseDir * 6;
        SkillDamage(Obj.transform.position, m_vSkillBaseDir);


        yield return null;
    }

    void SkillDamage(Vector3 vSourcePos, Vector3 vDir)
    {
        if (m_Data != null)
        {
            // The skill row comes from m_Data.SkillID[0] and m_SkillLV[0], not from the
            // gamemanager slots.
            PatnerActiveSkillData skilldata = DataLoader.m_PatnerActiveSkillDataList.GetData(m_Data.SkillID[0], m_SkillLV[0]);
            float skillDamage = (m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) * (skilldata.Damage * 0.01f);

            List<Actor> list = ZoneMng.Instance.GetAllActor(false);
            for (int i = 0; i < list.Count; i++)
            {
                Actor actor = list[i];
                if (!actor.gameObject.activeInHierarchy)
                    continue;
                if (GetComponent<Actor>().m_eTeam != actor.m_eTeam)
                {
                    // Pulse centres are 2 units apart and the radius is 3, so one enemy can be hit
                    // by more than one pulse.
                    if (Vector3.Distance(vSourcePos, actor.transform.position) < 3.0f)
                    {
                        bool isCritical = false;
                        float _skillDamage = actor.GetDamageCalc(skillDamage, ref isCritical, (E_DAMAGE_TYPE)skilldata.DamageType, gameObject, null, null, null);
                        SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                        cSkillDamageInfo.Set(skilldata, gameObject, this.m_eTeam, _skillDamage, vDir);
                        actor.OnSkillDameage(cSkillDamageInfo, true, true);
                    }
                }
            }
        }
        else
        {
            Debug.LogWarning("** m_Data is null");
        }
    }


}
