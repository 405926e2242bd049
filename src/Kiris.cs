/*
 * Kiris is an enemy pet whose OnSkillEX damages every active actor of another team within the
 * skill's range. The range is centred on Kiris for slot 1 and on attackposition for slot 2.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using Net;

public class Kiris : EnemyPet
{
    public Kiris()
    {
    }

    private void OnSkillEX(int _idx)
    {
        if (m_Data != null)
        {

            int id = gamemanager.Instance.GetPetSkill(gameObject, _idx).id;
            int level = gamemanager.Instance.GetPetSkill(gameObject, _idx).level;
            Transform target;
            // Any index other than 1 or 2 returns before the skill row is read.
            if (_idx == 1)
            {
                target = gameObject.transform;
            }
            else if (_idx == 2)
            {
                target = attackposition;
            }
            else
            {
                return;
            }
            PatnerActiveSkillData skilldata = DataLoader.m_PatnerActiveSkillDataList.GetData(id, level);
            if (skilldata == null)
                return;
            // Damage here is weapon damage raised by the buff percent only, without scaling by the
            // skill's Damage: weapon 100 with rate 20 gives 120.
            float damage = m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f;
            List<Actor> list = ZoneMng.Instance.GetAllActor(false);
            foreach (Actor item in list)
            {
                if (!item.gameObject.activeInHierarchy)
                    continue;

                if (GetComponent<Actor>().m_eTeam != item.m_eTeam)
                {
                    Vector3 temp = item.gameObject.transform.position - target.position;
                    float distancllength = Mathf.Sqrt(temp.x * temp.x + temp.z * temp.z);
                    float attackrange = attackposition.GetComponent<SphereCollider>().radius;
                    // The range is skilldata.skillrange, compared inclusively with the x–z
                    // distance from the chosen centre.
                    if (distancllength <= skilldata.skillrange)
                    {
                        bool isCritical = false;
                        float finalDamage = item.GetDamageCalc(damage, ref isCritical, (E_DAMAGE_TYPE)skilldata.DamageType, gameObject, null, null, null);
                        SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                        // Each hit reports Kiris's facing as its direction, whichever centre was
                        // used.
                        cSkillDamageInfo.Set(skilldata, gameObject, this.m_eTeam, finalDamage, gameObject.transform.forward);
                        item.OnSkillDameage(cSkillDamageInfo, true, true);
                    }
                }
            }

        }
    }
}
