/*
 * Armon is an Enemy boss with summons, area strikes and a projectile. Init prepares summons from
 * its monster data, and OnSkill_02 later draws up to five pooled summon objects and places each
 * one at its own effect point. OnSkill_01 and OnSkill_05 turn the skill's damage rate into area
 * damage in two shapes, and OnSkill_03 fires an Armon_Skill03 projectile. BeginAttack and
 * UpdateAttack turn Armon toward the nearest skill target during skill01 and skill03. UpdateAttack
 * also tells the AI ATTACK_COMPLETED once the attack animation stops.
 */
using UnityEngine;
using System.Collections.Generic;

public class Armon : Enemy
{
    public override void Init()
    {
        base.Init();
        // Summons are set up only when monster data exists. With null data, Init does nothing
        // beyond base.Init.
        if (m_Data != null)
        {
            int nSummonMobCnt = m_Data.SummonMobCnt;
            int nSummonMobID = m_Data.SummonMobID;
            CreateSummonMonster(gameObject, nSummonMobCnt, nSummonMobID);
        }
        else
        {
        }
    }
    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }
    public override void BeginAttack()
    {
        // For skill01, Armon faces the nearest skill target once, when the attack begins. A null
        // animation name skips everything.
        string pName = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);

        if (null == pName)
            return;
        if (pName == "skill01")
        {
            Actor target = GetMinDistanceSkillTargets();
            if (target != null)
            {
                lookenemy(target.gameObject);
            }
        }
    }
    public override void UpdateAttack()
    {
        string pName = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);

        if (null == pName)
            return;
        // When the animation has stopped, the AI gets ATTACK_COMPLETED. While skill03 is playing,
        // Armon turns to the nearest target on every update.
        if (!animation.isPlaying)
        {
            m_ai.SendEvent("ATTACK_COMPLETED");
        }
        else
        {
            if (pName == "skill03")
            {
                Actor target = GetMinDistanceSkillTargets();
                if (target != null)
                {
                    lookenemy(target.gameObject);
                }
            }
        }
    }
    void OnSkill_01()
    {
        bossskill skill = m_skills.getskillfromanimation("skill01");

        if (skill != null && skill.mobskilldata != null)
        {
            // damagerate is a percentage of weapon damage. For example, weapon damage 200 with
            // damagerate 150 gives 200 * 150 * 0.01 = 300.
            float damage = m_fWeaponDamage * skill.mobskilldata.damagerate * .01f;

            // Actors are gathered within twice the skill range. Only those within 60 degrees of
            // Armon's facing are hit, which makes a 120-degree cone.
            List<Actor> objs = ZoneMng.Instance.GetDistanceActors(this, skill.mobskilldata.attackrage * 2.0f);
            for (int nCount = 0; nCount < objs.Count; nCount++)
            {
                Vector3 forward2 = objs[nCount].m_Transform.position - transform.position;
                forward2.Normalize();

                float angle2 = Vector3.Angle(transform.forward, forward2);
                if (angle2 > 60.0f)
                    continue;

                SkillDamageInfo attackInfo = new SkillDamageInfo();
                attackInfo.Set(skill, gameObject, m_eTeam, damage, transform.forward);

                bool bCritical = false;
                // The per-target result of GetDamageCalc replaces the raw damage that Set stored,
                // before OnSkillDameage applies it.
                attackInfo.Damage = objs[nCount].GetDamageCalc(damage, ref bCritical, attackInfo.DamageType
                    , gameObject, attackInfo.eEffectType, attackInfo.nEffectLifeTime, attackInfo.nEffectValue);

                objs[nCount].OnSkillDameage(attackInfo);
            }
        }
        else
        {
            Debug.LogWarning("** skill or skill.mobskilldata is null");
        }
    }
    void OnSkill_02()
    {
        // Five summons are attempted. The loop index picks the effect point that each summon lands
        // on in DelayMobStart.
        for (int count = 0; count < 5; count++)
        {
            _CreateMonster(count);
        }
    }

    void _CreateMonster(int nIndex)
    {
        // If no summon object is free, this index is skipped, so fewer than five summons can
        // appear.
        GameObject ob = GetCanUseSummonObject();
        if (ob == null)
        {
            return;
        }
        Enemy enemy = ob.GetComponent<Enemy>();
        InitSummonEnmey(enemy);
        DelayMobStart(enemy, nIndex);
    }

    void DelayMobStart(Enemy enemy, int index)
    {
        // The summon is made visible, and its CharacterController and any child shadow are
        // switched on, before it is placed.
        enemy.SetVisible(true);

        enemy.gameObject.GetComponent<CharacterController>().enabled = true;
        if (enemy.gameObject.GetComponentInChildren<FS_ShadowSimple>() != null)
        {
            enemy.gameObject.GetComponentInChildren<FS_ShadowSimple>().enabled = true;
        }

        Transform[] effectpos = GetComponent<EffectChild>().effectposition;

        // Indices 0 to 4 map to effect points 18 to 22. A linecast 999 units straight down from
        // the chosen point looks for GROUND. If none is found, the summon is placed at Armon's own
        // position.
        LayerMask mask = 1 << LayerMask.NameToLayer("GROUND");
        RaycastHit hit;
        hit = new RaycastHit();
        if (Physics.Linecast(effectpos[18 + index].transform.position, new Vector3(effectpos[18 + index].transform.position.x, effectpos[18 + index].transform.position.y - 999f, effectpos[18 + index].transform.position.z), out hit, mask))
        {
            enemy.gameObject.transform.position = effectpos[18 + index].transform.position;
        }
        else
        {
            enemy.gameObject.transform.position = this.transform.position;
        }
        // COME is sent only after placement, so the summon's AI starts from its final position.
        enemy.m_ai.SendEvent("COME");
    }
    void OnSkill_03()
    {
        GameObject effect;
        // Index 2 selects both the effect name and the spawn transform for the projectile.
        int type = 2;
        Transform[] effectpos = GetComponent<EffectChild>().effectposition;
        string[] effects = GetComponent<EffectChild>().effects;
        bossskill skill = m_skills.getskillfromanimation("skill03");

        Actor target = GetMinDistanceSkillTargets();
        if (target != null)
        {
            lookenemy(target.gameObject);
        }
        effect = EffectMgr.Instance.GetEffect(effects[type], effectpos[type].position,
            effectpos[type].rotation, true);
        // Armon_Skill03 reads this Shooter in its Start to get the team, the damage and the flight
        // direction.
        effect.GetComponent<Armon_Skill03>().Shooter = this.gameObject;
        effect.layer = LayerMask.NameToLayer("GoInDungeon");
    }
    void OnSkill_05()
    {
        bossskill skill = m_skills.getskillfromanimation("skill05");

        if (skill != null && skill.mobskilldata != null)
        {
            // Unlike OnSkill_01, this hits in every direction within the plain skill range, and it
            // skips actors on Armon's team.
            List<Actor> LstAcotr = ZoneMng.Instance.GetDistanceActors(this, skill.mobskilldata.attackrage);
            float damage = m_fWeaponDamage * skill.mobskilldata.damagerate * .01f;
            for (int i = 0; i < LstAcotr.Count; i++)
            {
                if (m_eTeam == LstAcotr[i].m_eTeam) continue;

                SkillDamageInfo attackInfo = new SkillDamageInfo();
                attackInfo.Set(skill, gameObject, m_eTeam, damage, gameObject.transform.forward);

                bool bCritical = false;
                attackInfo.Damage = LstAcotr[i].GetDamageCalc(damage, ref bCritical, attackInfo.DamageType
                    , gameObject, attackInfo.eEffectType, attackInfo.nEffectLifeTime, attackInfo.nEffectValue);

                LstAcotr[i].OnSkillDameage(attackInfo);
            }
        }
        else
        {
        }
    }
}
