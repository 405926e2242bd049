/*
 * Chains a healing bolt across allied actors: makelist builds targetlist by hopping from the start
 * object to the nearest ally each time, and Loop then advances one link per call, drawing a
 * short-lived line between consecutive entries and healing the entry it reaches. The chain stops,
 * and the object destroys itself, once processcount reaches maxnum or no next entry exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class RenaChainLighting : lighting {
    public override void Init()
    {
        base.Init();
    }

    public override void Loop() 
    {
        if (!visible)
            return;

        // playtime is reset to zero at the end of each call, so every visible call advances one
        // link.
        if (playtime == 0)
        {
            if (maxnum <= processcount)
            {
                Destroy(gameObject); 
                return;
            }


            // A link needs both a start and an end entry; with the start plus three allies, links
            // run for processcount 0, 1 and 2.
            if (targetlist.Count > processcount + 1)
            {
                // Each link gets its own LineRenderer object, destroyed after 0.4 s.
                GameObject lightingobj = new GameObject();
                lightingobj.AddComponent<LineRenderer>();
                lightingobj.GetComponent<LineRenderer>().material = mat;
                lightingobj.AddComponent<lightingline>();

                if (targetlist[processcount])
                {
                    Actor start = targetlist[processcount].GetComponent<Actor>();
                    // Non-actor entries, such as the start object, anchor the line at their
                    // transform; actors anchor it at DameageBody.
                    if (start == null)
                        lightingobj.GetComponent<lightingline>().start = targetlist[processcount].transform;
                    else
                        lightingobj.GetComponent<lightingline>().start = start.DameageBody.transform;
                }

                if (targetlist[processcount + 1])
                {
                    Actor end = targetlist[processcount + 1].GetComponent<Actor>();

                    // Heal amount is cSkillDamageInfo.Damage, added straight to hp and clamped to
                    // m_fullhp; dead actors get only the visual effect.
                    float addHP = cSkillDamageInfo.Damage;
                    if (end.m_hp > 0 && !end.IsActorState(E_ACTOR_STATE.Death))
                    {
                        end.m_hp += addHP;
                        if (end.m_fullhp < end.m_hp)
                            end.m_hp = end.m_fullhp;
                        end.RefreshUIHp();
                        end.DamageHud(false, addHP, putnum.PutnumType.HealType);
                    }

                    // The hit effect is parented to the reached actor so it follows it.
                    GameObject obj = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Rena_skill04_hit_01");
                    obj.transform.parent = end.transform;
                    obj.transform.localPosition = Vector3.zero;
                    obj.transform.localRotation = Quaternion.identity;
                    obj.layer = LayerMask.NameToLayer("GoInDungeon");

                    if (end == null)
                        lightingobj.GetComponent<lightingline>().end = targetlist[processcount + 1].transform;
                    else
                        lightingobj.GetComponent<lightingline>().end = end.DameageBody.transform;
                }
                

                Destroy(lightingobj,0.4f);
            }
            else
            {
                Destroy(gameObject);
            }

            processcount++;
        }

        playtime += Time.deltaTime;

        playtime = 0.0f;
    }

    public override void makelist(GameObject startpoint) 
    {
        // Candidates are active actors on the shooter's team, the shooter excluded.
        List<Actor> target = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
        List<GameObject> targets = new List<GameObject>();
        for(int i =0 ; i < target.Count ; i++){
            if (target[i].m_eTeam != cSkillDamageInfo.goShotter.GetComponent<Actor>().m_eTeam)
                continue;
            if (target[i] == cSkillDamageInfo.goShotter.GetComponent<Actor>())
                continue;
            if (!target[i].gameObject.activeInHierarchy)
                continue;

            targets.Add(target[i].gameObject);
        }

        targetlist = new List<GameObject>();

        targetlist.Add(startpoint);
        GameObject a = startpoint;
        int count = 0;
        // Greedy walk: each step picks the candidate nearest to the last entry, stopping when none
        // is returned or maxnum allies have been added, so targetlist holds at most maxnum plus
        // one entries.
        while (true)
        {
            GameObject b = findnearobject(a, targets.ToArray());
            if (b == null)
                break;

            targetlist.Add(b);
            a = b;
            count++;
            if (maxnum <= count)
                break;
        }

        processcount = 0;
        target = null;
    }
}
