/*
 * Garda's slot-1 and slot-2 skills. Both read the slot's skill id and level from
 * gamemanager.GetPetSkill and return silently when no skill data is found. OnSkill02 asks ZoneMng
 * for the lowest-HP actor on this pet's team. If that actor is within horizontal skillrange, it
 * gets one buff per effect slot, with a visual effect only for Defence buffs. OnSkill03 damages
 * every active enemy within horizontal AtkArea immediately.
 */
using UnityEngine;

public class P_Garda : EnemyPet
{
    void OnSkill02()
    {
        if (m_Data != null)
        {
            int nSkillID = gamemanager.Instance.GetPetSkill(this.gameObject, 1).id;
            int nSkillLV = gamemanager.Instance.GetPetSkill(this.gameObject, 1).level;
            PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(nSkillID, nSkillLV);
            if (cPatnerActiveSkillData == null) return;
            float fAttackDamage = (m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) * cPatnerActiveSkillData.Damage * 0.01f;


            //타겟 버프
            Actor cActor = BiSingleton<ZoneMng>.Instance.GetMinHpActor(this, m_eTeam, 9999);
            {
                if (cActor != null)
                {
                    Vector3 diff = cActor.gameObject.transform.position - this.gameObject.transform.position;
                    float curdis = Mathf.Sqrt((diff.x * diff.x) + (diff.z * diff.z));
                    // The range check is strict and horizontal: with skillrange 5, an ally 5 units
                    // away in XZ gets no buff.
                    if (cPatnerActiveSkillData.skillrange > curdis)
                    {
                        // Every MAX_SKILL_EFFECT slot is applied, including any with Buff 0, so
                        // the Buff, BuffTime, BuffValue and BuffTic arrays must each be at least
                        // that long.
                        for (int i = 0; i < skillinfo.MAX_SKILL_EFFECT; ++i)
                        {
                            BUFF_STATUS buff = new BUFF_STATUS();
                            buff.goAttacker = this.gameObject;
                            buff.fLifeTime = cPatnerActiveSkillData.BuffTime[i];
                            buff.fSkillVal = cPatnerActiveSkillData.BuffValue[i];
                            buff.fGapTime = cPatnerActiveSkillData.BuffTic[i];
                            buff.nSkillID = gamemanager.Instance.GetPetSkill(this.gameObject, 1).id;
                            buff.eType = (E_BUFF_TYPE)cPatnerActiveSkillData.Buff[i];

                            // Only a Defence buff gets an effect name; the other types pass null.
                            if (buff.eType == E_BUFF_TYPE.Defence)
                            {
                                cActor.SetBuffStatus(buff, "Pet_Garda_skill03_hit_01");
                            }
                            else
                            {
                                cActor.SetBuffStatus(buff, null);
                            }
                        }

                    }
                }
            }

        }
    }


    void OnSkill03()
    {
        if (m_Data != null)
        {
            int nSkillID = gamemanager.Instance.GetPetSkill(this.gameObject, 2).id;
            int nSkillLV = gamemanager.Instance.GetPetSkill(this.gameObject, 2).level;
            PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(nSkillID, nSkillLV);
            if (cPatnerActiveSkillData == null) return;
            // Unlike the other skills here, the skill's Damage percentage is not applied. The
            // value is the buffed weapon damage alone, so weapon 100 with buff rate 20 gives 120.
            float fAttackDamage = (m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f);

            //타겟 공격
            System.Collections.Generic.List<Actor> LstActor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
            foreach (var act in LstActor)
            {
                if (!act.gameObject.activeInHierarchy)
                    continue;

                // Each enemy is checked on its own, so one cast can hit several.
                if (GetComponent<Actor>().m_eTeam != act.m_eTeam)
                {
                    Vector3 diff = act.gameObject.transform.position - this.gameObject.transform.position;
                    float curdis = Mathf.Sqrt((diff.x * diff.x) + (diff.z * diff.z));
                    float BoxCollisionSize = attackposition.GetComponent<SphereCollider>().radius;
                    // An enemy exactly at AtkArea, measured horizontally, is still hit.
                    if (curdis <= cPatnerActiveSkillData.AtkArea)
                    {
                        bool bCritical = false;
                        float fDamage = act.GetDamageCalc(fAttackDamage, ref bCritical, (E_DAMAGE_TYPE)cPatnerActiveSkillData.DamageType, this.gameObject);

                        SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                        cSkillDamageInfo.Set(cPatnerActiveSkillData, this.gameObject, m_eTeam, fDamage, gameObject.transform.forward);
                        // Damage lands at once, with no delay.
                        act.OnSkillDameage(cSkillDamageInfo, true, true);

                    }
                }
            }

        }
    }




}
