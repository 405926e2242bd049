/*
 * Heals the lowest-HP ally on this pet's team through its first skill. OnSkill1 fetches the skill
 * data with m_Data.SkillID[0] and m_SkillLV[0] and hands it to HealSkill1. HealSkill1 adds the
 * scaled weapon damage to the target's HP and caps it at full HP. It then shows a heal number and
 * effect and lets the target's Player component process the skill's buff arrays.
 */
using UnityEngine;
using System.Collections.Generic;

public class Kuzack : EnemyPet
{

    void OnSkill1(int SkillIndex = 0)
    {

        if (m_Data != null)
        {

            // Unlike the sibling pets, the level comes from this pet's own m_SkillLV array rather
            // than from gamemanager.GetPetSkill.
            PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(m_Data.SkillID[0], m_SkillLV[0]);
            //일반 힐
            HealSkill1(cPatnerActiveSkillData, SkillIndex);

        }


    }

    private void HealSkill1(PatnerActiveSkillData cPatnerActiveSkillData, int SkillIndex)
    {
        // The heal amount uses the same formula the damage skills use: weapon damage raised by the
        // buff rate percentage, then scaled by the skill's Damage percentage.
        float fAttackDamage = (m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) * cPatnerActiveSkillData.Damage * 0.01f;
        //힐적용 
        E_PET_SKILL_TARGET _target = cPatnerActiveSkillData.eTargetType;

        List<Actor> LstActor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
        //힐
        GameObject obj_heal = BiSingleton<EffectMgr>.Instance.GetEffect("Angelica_Skill01", false);
        // Only the Single target type is handled; any other eTargetType heals nobody.
        if (_target == E_PET_SKILL_TARGET.Single)	//한명 힐일 경우
        {
            // The target is the lowest-HP actor ZoneMng returns for this team. It must still be on
            // this team, above 0 HP and not in the Death state.
            Actor _Target = BiSingleton<ZoneMng>.Instance.GetMinHpActor(this, m_eTeam, 9999);
            if (_Target != null)
                if (m_eTeam == _Target.m_eTeam)
                    if (_Target.m_hp > 0 && !(_Target.IsActorState(E_ACTOR_STATE.Death)))
                    {
                        // HP is raised first and clamped afterwards, so at 90 of 100 HP a 30 heal
                        // reaches 120 and then drops to 100. The number shown is the full 30.
                        _Target.m_hp += fAttackDamage;
                        GameObject go = GameObject.Instantiate(obj_heal) as GameObject;
                        go.layer = LayerMask.NameToLayer("GoInDungeon");
                        go.transform.position = _Target.transform.position;
                        if (_Target.m_fullhp < _Target.m_hp)
                            _Target.m_hp = _Target.m_fullhp;

                        _Target.DamageHud(false, fAttackDamage, putnum.PutnumType.HealType);
                        _Target.RefreshUIHp();

                        var type = (E_PET_SKILL_TYPE)cPatnerActiveSkillData.SkillType;
                        // The target must carry a Player component. The skill's buff arrays are
                        // handed over whole, along with slot 0's skill id.
                        _Target.GetComponent<Player>().CheckMyBuff(gameObject, m_Data.SkillID[0], cPatnerActiveSkillData.Buff, cPatnerActiveSkillData.BuffTime,
                            cPatnerActiveSkillData.BuffValue, cPatnerActiveSkillData.BuffTic,
                            cPatnerActiveSkillData.BuffTarget, cPatnerActiveSkillData.DamageType);
                    }


        }
    }
}
