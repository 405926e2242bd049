/*
 * Babaroth's slot-1 attack and its passive effect. OnSkill_02 damages every active enemy within
 * the skill's AtkArea, measured in the horizontal plane, and the damage is applied at once.
 * OnPassive runs the base passive handling, then attaches a ready effect as a child of this pet
 * for each skill whose data marks it Passive.
 */
using UnityEngine;

public class P_Babaroth : EnemyPet
{
    public void OnSkill_02()
    {
        if (m_Data != null)
        {
            int nSkillID = gamemanager.Instance.GetPetSkill(this.gameObject, 1).id;
            int nSkillLV = gamemanager.Instance.GetPetSkill(this.gameObject, 1).level;
            PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(nSkillID, nSkillLV);
            if (cPatnerActiveSkillData == null) return;
            float fAttackDamage = (m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) * cPatnerActiveSkillData.Damage * 0.01f;

            // 공격
            System.Collections.Generic.List<Actor> LstActor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
            foreach (var act in LstActor)
            {
                if (!act.gameObject.activeInHierarchy)
                    continue;

                // Enemies are actors whose team differs from this object's Actor component.
                if (GetComponent<Actor>().m_eTeam != act.m_eTeam)
                {
                    //타켓 명확히 정해주고 TargetingToSkill에서 다 안함
                    Vector3 diff = act.gameObject.transform.position - this.gameObject.transform.position;
                    // XZ distance ignores height. The check uses AtkArea with <=, so an enemy
                    // exactly on the edge is hit.
                    float curdis = Mathf.Sqrt((diff.x * diff.x) + (diff.z * diff.z));
                    float BoxCollisionSize = attackposition.GetComponent<SphereCollider>().radius;
                    if (curdis <= cPatnerActiveSkillData.AtkArea)
                    {
                        bool bCritical = false;
                        float fDamage = act.GetDamageCalc(fAttackDamage, ref bCritical, (E_DAMAGE_TYPE)cPatnerActiveSkillData.DamageType, this.gameObject);

                        SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                        cSkillDamageInfo.Set(cPatnerActiveSkillData, this.gameObject, m_eTeam, fDamage, gameObject.transform.forward);

                        // Damage is applied immediately, with no delay or hit effect, unlike
                        // Krig's slot-1 skill.
                        act.OnSkillDameage(cSkillDamageInfo, true, true);

                    }
                }
            }



        }
    }


    public override void OnPassive()
    {

        // The base passive handling runs before any effect is attached here.
        base.OnPassive();
        // Each skill is looked up with the level of its own slot.
        for (int i = 0; i < m_Data.SkillID.Length; ++i)
        {
            // m_SkillLV is indexed with the same i as m_Data.SkillID, so it needs at least as many
            // entries.
            PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(m_Data.SkillID[i], m_SkillLV[i]);
            if (cPatnerActiveSkillData == null)	continue;
            E_PET_SKILL_TYPE skilltype = (E_PET_SKILL_TYPE)cPatnerActiveSkillData.SkillType;
            if (skilltype != E_PET_SKILL_TYPE.Passive)   continue;

            // One effect is created per Passive skill, so two Passive entries give two children,
            // both named passive.
            GameObject obj = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Babaroth_skill03_ready_01" ,true );

            obj.name = "passive";
            obj.transform.parent = this.gameObject.transform;
            // The effect is set after parenting, so this is an offset of 0.2 units above the pet,
            // and the effect moves with it.
            obj.transform.localPosition = new Vector3(0, 0.2f,0);

        }
    }
}
