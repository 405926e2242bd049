/*
 * Handles two of Krig's pet skills. Each reads the skill id and level for its slot from
 * gamemanager.GetPetSkill and fetches the matching PatnerActiveSkillData row. onSkill02 uses slot
 * 1: it marks every active enemy within skillrange with a hit effect at once, and its damage lands
 * 0.9 seconds later through DelaySkillDamage. onSkill03 uses slot 2: it gives every same-team
 * actor within horizontal skillrange one buff per effect slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Krig : EnemyPet
{
    private void	onSkill02()
    {		
        if (m_Data != null)
        {		
            int nSkillID = gamemanager.Instance.GetPetSkill( this.gameObject, 1).id; 
            int nSkillLV = gamemanager.Instance.GetPetSkill(this.gameObject, 1).level;
            PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(nSkillID, nSkillLV);
            // Weapon damage is first raised by the buff rate percentage, then scaled by the
            // skill's Damage percentage. For example, weapon 100, buff rate 20 and Damage 150 give
            // (100 + 20) * 1.5 = 180.
            float fAttackDamage = (m_fWeaponDamage+ m_fWeaponDamage* m_fAddBuffWeaponDamageRate*0.01f) * (cPatnerActiveSkillData.Damage * 0.01f);

            //타겟 공격
            List<Actor> LstActor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
            for (int i = 0; i < LstActor.Count; i++)
            {
                Actor cActor = LstActor[i];
                // Deactivated actors in the zone list are skipped and take no hit.
                if (!cActor.gameObject.activeInHierarchy)
                    continue;

                // An actor passes only if its team differs from this object's Actor component and
                // it is strictly closer than skillrange. The distance is full 3D, unlike the
                // horizontal check in onSkill03.
                if(GetComponent<Actor>().m_eTeam != cActor.m_eTeam)
                if (Vector3.Distance(transform.position, cActor.transform.position) < cPatnerActiveSkillData.skillrange)
                {
                    GameObject obj = BiSingleton<EffectMgr>.Instance.GetEffect( "Pet_Krig_skill03_Hit_01" , true );
                    obj.transform.position = LstActor[i].transform.position;

                    bool bCritical = false;
                    // The damage value is worked out here, at cast time, and stored in the
                    // SkillDamageInfo that the delayed call receives.
                    float fDamage = cActor.GetDamageCalc(fAttackDamage, ref bCritical, (E_DAMAGE_TYPE)cPatnerActiveSkillData.DamageType, this.gameObject );

                    SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                    cSkillDamageInfo.Set(cPatnerActiveSkillData, this.gameObject, m_eTeam, fDamage, transform.forward);

                    // Each target gets its own coroutine on this component, so its hit lands 0.9
                    // seconds after its effect appears.
                    StartCoroutine(DelaySkillDamage(cSkillDamageInfo, cActor, 0.9f));

                }
            }
        }

    }

    /// <summary>
    /// Waits _time seconds, then delivers the prepared hit. Unity stops the coroutine if this
    /// GameObject is deactivated or destroyed first, and the hit is then never delivered.
    /// </summary>
    IEnumerator DelaySkillDamage(SkillDamageInfo _cSkillDamageInfo, Actor _actor, float _time)
    {
        yield return new WaitForSeconds(_time);
        _actor.OnSkillDameage(_cSkillDamageInfo, true, true);
    }

    void onSkill03()
    {
        if (m_Data != null)
        {
            int nSkillID = gamemanager.Instance.GetPetSkill(this.gameObject ,2).id;
            int nSkillLV = gamemanager.Instance.GetPetSkill(this.gameObject, 2).level;
            PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(nSkillID, nSkillLV);
            if (cPatnerActiveSkillData == null) return;
            float fAttackDamage = (m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) * cPatnerActiveSkillData.Damage * 0.01f;

            //버프적용
            List<Actor> LstActor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
            foreach (var _act in LstActor)
            {
                if (_act == null) continue;
                // Only actors on this pet's own team receive the buffs.
                if (_act.m_eTeam != m_eTeam) continue;
                Vector3 diff = _act.gameObject.transform.position - this.gameObject.transform.position;
                // Distance is measured in the XZ plane only, so height differences are ignored,
                // and the actor must be strictly inside skillrange.
                float curdis = Mathf.Sqrt((diff.x * diff.x) + (diff.z * diff.z));
                if (cPatnerActiveSkillData.skillrange > curdis)
                {
                    // Each index j reads the same slot from the parallel Buff, BuffTime, BuffValue
                    // and BuffTic arrays, so each of them needs at least MAX_SKILL_EFFECT entries.
                    // A slot whose Buff is 0 is still passed to SetBuffStatus.
                    for (int j = 0; j < skillinfo.MAX_SKILL_EFFECT; ++j)
                    {
                        BUFF_STATUS buff = new BUFF_STATUS();
                        buff.goAttacker = this.gameObject;
                        buff.fLifeTime = cPatnerActiveSkillData.BuffTime[j];
                        buff.fSkillVal = cPatnerActiveSkillData.BuffValue[j];
                        buff.eDamageType = (E_DAMAGE_TYPE)cPatnerActiveSkillData.DamageType;
                        buff.fGapTime = cPatnerActiveSkillData.BuffTic[j];
                        buff.nSkillID = nSkillID;
                        buff.eType = (E_BUFF_TYPE)cPatnerActiveSkillData.Buff[j];

                        // Only a Defence buff gets an effect name; every other buff type is set
                        // with null.
                        if (buff.eType == E_BUFF_TYPE.Defence)
                        {
                            _act.SetBuffStatus(buff, "Pet_Garda_skill03_hit_01");
                        }
                        else
                        {
                            _act.SetBuffStatus(buff, null);
                        }


                    }

                }
            }





        }
    }
}
