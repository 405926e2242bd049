/*
 * Fire variant of the attack logic. The attack update works the same way as the other enemies.
 * OnSkill_01 drops a fire effect on one random opposing, active actor within the skill's
 * SearchRange. The effect is spawned from EffectChild slot 1 first and then moved onto the chosen
 * actor. That actor takes percent-scaled damage, which GetDamageCalc then recalculates for that
 * target.
 */
using UnityEngine;
using System.Collections.Generic;

public class HereticFire : Enemy 
{
    public override void UpdateAttack()
    {
        string animationName = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
        if (animationName == null)
        {
            return;
        }
        if (animControler.IsPlaying(animationName) == false)
        {
            m_ai.SendEvent("ATTACK_COMPLETED");
        }
        // update
        else
        {
            if (animationName == "skill01")
            {
                lookenemy();
            }
        }
    }


    void OnSkill_01()
    {
        bossskill skill = m_skills.getskillfromanimation("skill01");

        // 랜덤한 규정 범위 내 적들에게 화염 폭발 
        List<Actor> ranActors = BiSingleton<ZoneMng>.Instance.GetAllActor(false);

        List<Actor> available = new List<Actor>();
        // Candidates exclude same-team and inactive actors, and the range test uses full 3D
        // distance.
        for (int i = 0;i < ranActors.Count;i++)
        {
            if (m_eTeam == ranActors[i].m_eTeam)
            {
                continue;
            }
            if (ranActors[i].gameObject.activeInHierarchy == false)
            {
                continue;
            }
            if (Vector3.Distance(transform.position, ranActors[i].transform.position) <=
                skill.mobskilldata.SearchRange)
            {
                available.Add(ranActors[i]);
            }
        }

        // Integer Random.Range excludes its upper bound, so with 3 candidates ranIndex is 0, 1 or
        // 2. With no candidates it is 0, which the bounds check below rejects.
        int ranIndex = Random.Range(0, available.Count);

        GameObject fire;
        // 스킬 2(폭발)
        int type = 1;  
        Transform[] posArray = GetComponent<EffectChild>().effectposition;
        string[] effects = GetComponent<EffectChild>().effects;

        // The EffectChild arrays are indexed in parallel, so effects[1] spawns at
        // effectposition[1].
        fire = BiSingleton<EffectMgr>.Instance.GetEffect(effects[type], posArray[type].position, posArray[type].rotation, true);
        fire.layer = LayerMask.NameToLayer("GoInDungeon");                      // 던전에서 다른 플레이어들의 스킬이펙트 비활성화시 사라지지 않도록.

        if (skill != null && skill.mobskilldata != null)
        {
            float dmg = m_fWeaponDamage * (skill.mobskilldata.damagerate + m_fAddBuffWeaponDamageRate) * 0.01f;
            SkillDamageInfo info = new SkillDamageInfo();
            info.Set(skill, gameObject, m_eTeam, dmg, gameObject.transform.forward);

            bool critical = false;

            // With no candidate the fire stays at its spawn slot and nobody is damaged.
            if (ranIndex < available.Count && available[ranIndex] != null)
            {
                fire.transform.position = available[ranIndex].transform.position;

                // 크리티컬 데미지 계산.
                info.Damage = available[ranIndex].GetDamageCalc(dmg, ref critical, info.DamageType, gameObject, info.eEffectType, info.nEffectLifeTime, info.nEffectValue);	
                available[ranIndex].OnSkillDameage(info, true, true);
            }
        }
        else
        {
        }
    }


    void OnSkill_02()
    {

    }
}
