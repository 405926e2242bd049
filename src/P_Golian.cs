/*
 * Golian's skill dispatch. OnPSkill routes index 1 to OnPSkill_02, which builds a zero-damage
 * SkillDamageInfo for the slot-1 skill and passes it to CheckBuff. It routes index 2 to
 * OnPSkill_03, which clears State_CantSkill from this actor. OnReturnSpeedSkill02 passes 1.0 to
 * animControler.SetInfo for every animation state.
 */
using UnityEngine;

public class P_Golian : EnemyPet
{
    public override void Update()
    {
        base.Update();
    }

    void OnPSkill(int SkillIndex = 0)
    {

        // Any other index, including the default 0, does nothing, and so does a null m_Data.
        if (m_Data != null)
        {
            if (SkillIndex == 1)
            {
                OnPSkill_02();
            }
            else if (SkillIndex == 2)
            {
                OnPSkill_03();
            }

        }

    }

    void OnPSkill_02()
    {
        if (m_Data != null)
        {

            int nSkillID = gamemanager.Instance.GetPetSkill(this.gameObject, 1).id;
            int nSkillLV = gamemanager.Instance.GetPetSkill(this.gameObject, 1).level;

            PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(nSkillID, nSkillLV);

            float fAttackDamage = GeAttackDamage(cPatnerActiveSkillData);


            SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
            // The damage field is 0; the SkillDamageInfo carries the skill data, team, attacker
            // and facing to CheckBuff.
            cSkillDamageInfo.Set(cPatnerActiveSkillData, this.gameObject, m_eTeam, 0, transform.forward);
            CheckBuff(cSkillDamageInfo);
        }


    }

    void OnReturnSpeedSkill02()
    {
        foreach (AnimationState state in animation)
        {
            animControler.SetInfo(state.name, 1.0f);
        }
    }

    void OnPSkill_03()
    {
        // OnPSkill_03 neither checks m_Data nor reads any skill data.
        E_ACTOR_STATE state = E_ACTOR_STATE.State_CantSkill;
        ClearActorState(state);

    }

}
