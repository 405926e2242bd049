/*
 * Astrad is an Enemy boss whose OnSkill method dispatches on an index. Index 0 starts a 3-second
 * cone attack, 1 runs a strike that heals Astrad when it hits, 2 runs five ground-checked random
 * blasts, and 3 applies a buff to Astrad itself. Each damaging skill scans every actor from
 * ZoneMng and skips actors on Astrad's team and inactive ones. UpdateAttack tells the AI
 * ATTACK_COMPLETED once the animation ends. BeginAttack stops after its animation name check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Astrad : Enemy
{
    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }
    public override void BeginAttack()
    {
        string pName = GetAnimationName( m_ai.GetComponent<EnemyAi>().attackanimationname );

        if( null == pName )
            return;
    }
    public override void UpdateAttack()
    {
        string pName = GetAnimationName( m_ai.GetComponent<EnemyAi>().attackanimationname );

        if( null == pName )
            return;
        if( !animation.isPlaying )
        {
            m_ai.SendEvent( "ATTACK_COMPLETED" );
        }
    }
    /// <summary>
    /// The attack pulses every 0.2 seconds while the accumulated time stays under 3.0, which gives
    /// about 15 pulses. Each pulse turns Astrad toward the enemy and hits actors of other teams
    /// inside the attack range and within 45 degrees of Astrad's facing.
    /// </summary>
    IEnumerator OnActiveSkill01()
    {
        bossskill cMobSkillData = m_skills.getskillfromanimation("skill01");
        float attackTime = 0.0f;
        while (attackTime < 3.0f)
        {
            attackTime += 0.2f;

            lookenemy();

            List<Actor> objs = ZoneMng.Instance.GetAllActor(false);
            bool bCritical = false;
            for (int i = 0; i < objs.Count; i++)
            {
                if (objs[i].m_eTeam == m_eTeam) continue;
                if (objs[i].gameObject.activeInHierarchy == false) continue;

                Vector3 direction = objs[i].gameObject.transform.position - transform.position;
                // Distance ignores height, because only x and z are used.
                float distance = Mathf.Sqrt(direction.x * direction.x + direction.z * direction.z);

                if (distance < cMobSkillData.mobskilldata.attackrage)
                {
                    Vector3 forward2 = objs[i].m_Transform.position - transform.position;
                    forward2.Normalize();

                    float angle2 = Vector3.Angle(transform.forward, forward2);
                    if (Mathf.Abs(Vector3.Angle(transform.forward, forward2)) > 45.0f)
                        continue;

                    // For example, weapon damage 100 with damagerate 80 gives 80 before
                    // GetDamageCalc.
                    float damage = m_fWeaponDamage * (cMobSkillData.mobskilldata.damagerate * .01f);
                    float fDamage = objs[i].GetDamageCalc(damage, ref bCritical, (E_DAMAGE_TYPE)cMobSkillData.mobskilldata.damagetype, gameObject);
                    SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                    // Here the GetDamageCalc result goes straight into Set, instead of being
                    // assigned to Damage afterwards.
                    cSkillDamageInfo.Set(cMobSkillData, gameObject, m_eTeam, fDamage, gameObject.transform.forward);
                    objs[i].OnSkillDameage(cSkillDamageInfo);

                }
            }
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// The blast repeats count times. Each time it picks a point 1 to attackrage units from Astrad
    /// in a random horizontal direction, spawns effect 5 there and damages actors of other teams.
    /// It then waits 0.4 seconds.
    /// </summary>
    IEnumerator OnActiveSkill03(int count)
    {
        bossskill cMobSkillData = m_skills.getskillfromanimation("skill03");

        for (int i = 0; i < count; i++)
        {
            GameObject obj;
            int type = 5;

            Transform[] effectpos = GetComponent<EffectChild>().effectposition;
            string[] effects = GetComponent<EffectChild>().effects;

            if (cMobSkillData != null && cMobSkillData.mobskilldata != null)
            {
                // This first pick is always replaced inside the do loop before it is used.
                Quaternion rotation = Quaternion.Euler(new Vector3(0, UnityEngine.Random.Range(0, 360), 0));
                Vector3 direction = rotation * Vector3.forward;
                Vector3 target = transform.position + direction * Random.Range(1.0f, cMobSkillData.mobskilldata.attackrage);
                bool isSuccess = false;
                // Retries random points, one a frame, until a downward ray from 5 above the point
                // finds GROUND within 10 units.
                do
                {
                    rotation = Quaternion.Euler(new Vector3(0, UnityEngine.Random.Range(0, 360), 0));
                    direction = rotation * Vector3.forward;
                    target = transform.position + direction * Random.Range(1.0f, cMobSkillData.mobskilldata.attackrage);
                    if (Physics.Raycast(target + new Vector3(0, 5.0f, 0), Vector3.down, 10.0f, 1 << LayerMask.NameToLayer("GROUND")))
                    {
                        isSuccess = true;
                    }
                    else
                    {
                        yield return null;
                    }

                } while (!isSuccess);

                obj = EffectMgr.Instance.GetEffect(effects[type], true);
                obj.layer = LayerMask.NameToLayer("GoInDungeon");
                obj.transform.position = target;

                List<Actor> objs = ZoneMng.Instance.GetAllActor(false);
                bool bCritical = false;
                for (int index = 0; index < objs.Count; index++)
                {
                    if (objs[index].m_eTeam == m_eTeam) continue;
                    if (objs[index].gameObject.activeInHierarchy == false) continue;

                    
                    // The hit check uses a point 2 units ahead of the effect along its forward
                    // vector, with a 2-unit horizontal radius.
                    Vector3 direction2 = objs[index].gameObject.transform.position - (obj.transform.position + obj.transform.forward * 2.0f);
                    float distance = Mathf.Sqrt(direction2.x * direction2.x + direction2.z * direction2.z);

                    if (distance < 2.0f)
                    {
                        // This blast passes raw weapon damage to GetDamageCalc, without the
                        // skill's damage rate.
                        float fDamage = objs[index].GetDamageCalc(m_fWeaponDamage, ref bCritical, (E_DAMAGE_TYPE)cMobSkillData.mobskilldata.damagetype, gameObject);
                        SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                        cSkillDamageInfo.Set(cMobSkillData, gameObject, m_eTeam, fDamage, gameObject.transform.forward);
                        objs[index].OnSkillDameage(cSkillDamageInfo);
                    }
                }
                // The wait sits inside the skill data check, so with null data every iteration
                // ends in the same frame.
                yield return new WaitForSeconds(0.4f);

            }
        }
        yield return null;
    }
    void OnSkill( int SkillIndex )
    {
        // Index 0 runs as a coroutine because it spans 3 seconds. Index 1 resolves immediately.
        if (SkillIndex == 0)
        {
            StartCoroutine( OnActiveSkill01() );   
        }
        else if (SkillIndex == 1)
        {
            bossskill skill = m_skills.getskillfromanimation("skill02");
            if (skill != null && skill.mobskilldata != null)
            {
                List<Actor> objs = ZoneMng.Instance.GetAllActor(false);
                bool bCritical = false;
                bool effectcall = false;

                for (int i = 0; i < objs.Count; i++)
                {
                    if (objs[i].m_eTeam == m_eTeam) continue;
                    if (objs[i].gameObject.activeInHierarchy == false) continue;

                    Vector3 direction = objs[i].gameObject.transform.position - transform.position;
                    float distance = Mathf.Sqrt(direction.x * direction.x + direction.z * direction.z);

                    // Actors within the horizontal attack range are hit. effectcall records
                    // whether at least one target was struck.
                    if (distance < skill.mobskilldata.attackrage)
                    {
                        Vector3 forward2 = objs[i].m_Transform.position - (transform.position + transform.forward * 2.0f);
                        forward2.Normalize();

                        float angle2 = Vector3.Angle(transform.forward, forward2);
                        if (angle2 > 180.0f)
                            continue;

                        float fDamage = objs[i].GetDamageCalc(m_fWeaponDamage, ref bCritical, (E_DAMAGE_TYPE)skill.mobskilldata.damagetype, gameObject);
                        SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                        cSkillDamageInfo.Set(skill, gameObject, m_eTeam, fDamage, gameObject.transform.forward);
                        effectcall = true;
                        objs[i].OnSkillDameage(cSkillDamageInfo);
                    }
                }
                // After any hit, Astrad heals by 30% of its weapon damage, capped at full HP, and
                // the UI is notified. For example, weapon damage 50 at 990 of 1000 HP gives 1005,
                // which is capped to 1000.
                if (effectcall)
                {
                    m_hp += m_fWeaponDamage * 0.3f;
                    if (m_hp > m_fullhp)
                        m_hp = m_fullhp;
                    UIMgr.Instance.SendEvent("INGAME_ResiveEnumyDamege", gameObject, null);

                }
            }
            else
            {
            }
        }
        else if (SkillIndex == 2)
        {
            // Five ground-checked blasts, 0.4 seconds apart.
            StartCoroutine(OnActiveSkill03(5));
        }
        else if (SkillIndex == 3)
        {
            // Skill04 is applied as a buff on Astrad through CheckMyBuff, and only when its data
            // exists.
            bossskill skill = m_skills.getskillfromanimation("skill04");
            if (skill != null && skill.mobskilldata != null)
            {
                CheckMyBuff(skill);
            }
            else
            {
            }
        }
    }
}
