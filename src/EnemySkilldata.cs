/*
 * Holds a list of bossskill entries and finds the first one whose mobskilldata.animationname
 * equals a given name, returning null when none matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemySkilldata
{

    public List<bossskill> skilldatas = new List<bossskill>();
    public EnemySkilldata()
    {
    }
    public EnemySkilldata(string filename)
    {

    }
    static int Compare(bossskill a, bossskill b)
    {
        if (a.mobskilldata.runvalue > b.mobskilldata.runvalue)
            return 0;
        else
            return 1;
    }

    public bossskill getskillfromanimation(string animationame)
    {
        // The scan follows list order, so with duplicate animation names the earliest entry wins.
        foreach (bossskill data in skilldatas)
        {
            if (data.mobskilldata.animationname == animationame)
                return data;
        }
        return null;
    }
}
