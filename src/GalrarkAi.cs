/*
 * Chooses a random ready skill for a pet AI. Skill id 25113 is offered only when its RunType is 3,
 * its cooldown condition is met, and ZoneMng reports at least one dead actor on this pet's team.
 * For that skill, animation names are built from the slot index instead of using the base naming.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class GalrarkAi : PetAI2
{
    public override int getskill()
    {
        Actor selfActor = gameObject.GetComponent<Actor>();
        // Silence, or a shared gamemanager refresh window that has not yet passed, returns -1 so
        // no skill fires.
        if (selfActor.IsBuff(E_BUFF_TYPE.Silence))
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
            if (skillList[i] != null)
            {
                // A RunType 0 slot is ready when curcooltime reaches RunCondition. Any other
                // RunType is never picked, except RunType 3 with id 25113.
                if (skillList[i].RunType == 0)
                {
                    if (skillList[i].RunCondition <= skillList[i].curcooltime)
                    {
                        readySkills.Add(i);
                    }
                }
                else if (skillList[i].RunType == 3 && skillList[i].RunCondition <= skillList[i].curcooltime && skillList[i].id == 25113)
                {
                    if (BiSingleton<ZoneMng>.Instance.GetDeathAllActor(m_Pet.m_eTeam).Count != 0)
                    {
                        readySkills.Add(i);
                    }
                }
            }
        }
        int result = -1;
        if (readySkills.Count == 0)
        {
            return result;
        }
        result = Random.Range(0, readySkills.Count);

        return readySkills[result];
    }

    public override string getHealString(int num)
    {
        if (skillList[num].id == 25113)
        {
            // The name uses the slot number plus one, so slot 1 gives pskill02.
            return new StringBuilder().AppendFormat("pskill0{0}", num + 1).ToString();
        }
        return base.getHealString(num);
    }

    public override string getDealString(int num)
    {
        if (skillList[num].id == 25113)
        {
            return new StringBuilder().AppendFormat("pskill0{0}", num + 1).ToString();
        }
        return base.getDealString(num);
    }
}
