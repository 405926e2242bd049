/*
 * Picks uniformly among ready skills for a pet AI whose pet is read as P_Kun. Skill 24412 counts
 * only while GetSummonCnt is below 3. Skill 24413 counts only when GetHaveBoomSummon returns a
 * non-null value.
 */
using UnityEngine;
using System.Collections.Generic;

public class P_KunAi : PetAI2
{
    public override int getskill()
    {
        Actor actor = gameObject.GetComponent<Actor>();
        if (actor.IsBuff(E_BUFF_TYPE.Silence))
        {
            return -1;
        }
        if (Time.time - gamemanager.Instance.skilllasttime < gamemanager.Instance.refreshskilltime)
        {
            return -1;
        }
        List<int> readySkills = new List<int>();
        for (int i = 0; i < skillList.Count; i++)
        {
            // A slot must be non-null, with curcooltime at or above RunCondition, before the
            // id-specific gates apply.
            if (skillList[i] != null && skillList[i].RunCondition <= skillList[i].curcooltime)
            {
                if (skillList[i].id == 24412)
                {
                    P_Kun p_Kun = this.m_Pet as P_Kun;
                    if (p_Kun.GetSummonCnt() < 3)
                    {
                        readySkills.Add(i);
                    }
                }
                else if (skillList[i].id == 24413)
                {
                    P_Kun p_Kun = this.m_Pet as P_Kun;
                    if (p_Kun.GetHaveBoomSummon() != null)
                    {
                        readySkills.Add(i);
                    }
                }
                else
                {
                    readySkills.Add(i);
                }
            }
        }
        int result = -1;
        if (readySkills.Count == 0)
        {
            return result;
        }
        // Random.Range with int bounds excludes the maximum. With three ready slots, result is 0,
        // 1 or 2, which maps back to a real slot index.
        result = Random.Range(0, readySkills.Count);

        return readySkills[result];
    }
    
}
