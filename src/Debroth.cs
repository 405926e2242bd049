/*
 * Drives this boss's attacks by chaining skill animation clips. BeginAttack turns the boss toward
 * a target and resets state for the chosen skill. UpdateAttack runs each frame: when the current
 * clip stops it plays the next clip in the chain, and after the last clip it sends
 * ATTACK_COMPLETED. The current clip name is kept in the EnemyAi component's attackanimationname,
 * which each step rewrites so the next frame knows where the chain stands. While some clips play,
 * UpdateAttack also moves the body and deals contact damage. The OnSkill_ methods are separate
 * area hits, each reading its own skill entry and damaging opposing-team actors within a range and
 * arc.
 */
using System.Collections.Generic;
using UnityEngine;

public class Debroth : Enemy
{
    /// <summary>
    /// Counts dash01 plays in the skill02 chain; BeginAttack resets it to zero for skill02 and
    /// skill04.
    /// </summary>
    float m_CurChangeDirCount = 0;
    /// <summary>
    /// Number of dash01 plays after which the chain moves to dash02; it is compared with ==, so the
    /// count must step through this exact value.
    /// </summary>
    float m_MaxChangeDirCount = 2;

    /// <summary>
    /// Distance to the skill01 target, measured in BeginAttack and used as forward speed per second
    /// during skill01_2attack; it keeps its last value when no target is found.
    /// </summary>
    public float m_AttackMoveDist = 0;
    /// <summary>
    /// True only from the switch to skill01_2attack until the switch to skill01_3return; it gates
    /// the forward move in UpdateAttack.
    /// </summary>
    public bool attackmovingflag = false;

    public override void BeginAttack()
    {
        // Each later comparison uses the name returned by GetAnimationName; a null result ends the
        // call with nothing set up.
        string animationname = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
        if (animationname == null)
        {
            return;
        }

        if(animationname == "skill01")
        {
            bossskill skill   = m_skills.getskillfromanimation("skill01");
            // Nearest actor within the skill's SearchRange; when there is none, the boss does not
            // turn and m_AttackMoveDist keeps its old value.
            Actor targetactor = ZoneMng.Instance.GetMinDistanceActor(this, skill.mobskilldata.SearchRange);
            if (targetactor != null)
            {
                lookenemy(targetactor.gameObject);
                m_AttackMoveDist = Vector3.Distance(transform.position, targetactor.transform.position);
            }
        }
        if(animationname == "skill02")
        {
            m_CurChangeDirCount = 0;
            lookenemy();
        }
        if(animationname == "skill04")
        {
            m_CurChangeDirCount = 0;
            bossskill skill = m_skills.getskillfromanimation("skill04");
            List<Actor> allactors = ZoneMng.Instance.GetAllActor();
            Actor targetactor = ZoneMng.Instance.GetMinDistanceActor(this, skill.mobskilldata.SearchRange);
            if (targetactor != null)
            {
                lookenemy(targetactor.gameObject);
            }
        }
    }
    /// <summary>
    /// Advances the chain when a clip stops: skill01 → skill01_2attack → skill01_3return, and
    /// skill02 → dash01 → dash01 → dash02. Any other stopped clip, including the last one in each
    /// chain, sends ATTACK_COMPLETED. While a clip is still playing, it moves the boss for
    /// skill01_2attack and for the dashes.
    /// </summary>
    public override void UpdateAttack()
    {
        string animationname = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
        if (animationname == null)
        {
            return;
        }


        if (animControler.isPlaying == false)
        {
            if (animationname == "skill01")
            {
                attackmovingflag = true;
                animationname = GetAnimationName("skill01_2attack");
                animControler.Play(animationname);
                // Writing the new name back to EnemyAi lets the next frame recognise the current
                // step of the chain.
                m_ai.GetComponent<EnemyAi>().attackanimationname = animationname;
            }
            else if(animationname == "skill01_2attack")
            {
                attackmovingflag = false;
                animationname = GetAnimationName("skill01_3return");
                animControler.Play(animationname);
                m_ai.GetComponent<EnemyAi>().attackanimationname = animationname;
            }

            else if (animationname == "skill02")
            {
                m_CurChangeDirCount++;
                animationname = GetAnimationName("skill02_2dash01");
                animControler.Play(animationname);
                m_ai.GetComponent<EnemyAi>().attackanimationname = animationname;
            }
            // 돌격 후 
            else if (animationname == "skill02_2dash01")
            {
                // Trace with a max of 2: when skill02 ends the count is 1, so dash01 replays and
                // the count becomes 2. When that dash01 ends the count equals 2, so dash02 plays.
                // The boss re-faces its enemy before each dash.
                if (m_CurChangeDirCount == m_MaxChangeDirCount)
                {
                    lookenemy();
                    animationname = GetAnimationName("skill02_3dash02");
                    animControler.Play(animationname);
                    m_ai.GetComponent<EnemyAi>().attackanimationname = animationname;
                }
                else
                {
                    lookenemy();
                    m_CurChangeDirCount++;
                    animationname = GetAnimationName("skill02_2dash01");
                    animControler.Play(animationname);
                    m_ai.GetComponent<EnemyAi>().attackanimationname = animationname;
                }
            }
            else
            {
                m_ai.SendEvent("ATTACK_COMPLETED");
            }
        }
        else 
        {
            if (animationname == "skill01_2attack")
            {
                if(attackmovingflag == true)
                {
                    // Moves along the rotated forward axis by m_AttackMoveDist times the frame
                    // time, with height dropped. The boss therefore covers m_AttackMoveDist units
                    // per second of the clip, so a 6-unit target and a 1-second clip give about 6
                    // units of travel.
                    Vector3 AttackMoveVec = new Vector3(0f, 0f, m_AttackMoveDist);
                    AttackMoveVec = transform.localRotation * AttackMoveVec;
                    AttackMoveVec = AttackMoveVec * Time.deltaTime;
                    AttackMoveVec = new Vector3(AttackMoveVec.x, 0, AttackMoveVec.z);
                    BiUtil.MoveTo(gameObject, AttackMoveVec);
                }
            }
            if (animationname == "skill02_2dash01" || animationname == "skill02_3dash02")
            {
                // Each dash moves forward at 1.5 times m_speed, and contact damage is checked on
                // every frame of both dash clips.
                BiUtil.MoveTo(gameObject, transform.forward, m_speed * 1.5f);

                List<Actor> allactor = ZoneMng.Instance.GetAllActor();
                bossskill skill = m_skills.getskillfromanimation("skill02");

                for (int i = 0; i < allactor.Count; i++)
                {
                    if (allactor[i].m_eTeam == m_eTeam)
                        continue;

                    if (allactor[i].gameObject.activeInHierarchy == false)
                        continue;

                    // No per-target record is kept, so an opposing active actor that stays within
                    // 2 units is hit again on each frame of the dash.
                    if (Vector3.Distance(transform.position, allactor[i].transform.position) < 2f)
                    {
                        // damagerate works as a percentage: weapon damage 200 with damagerate 150
                        // gives 200 × 150 × 0.01 = 300, before the target's own GetDamageCalc is
                        // applied.
                        float fDamage = m_fWeaponDamage * skill.mobskilldata.damagerate * 0.01f;

                        SkillDamageInfo skillDamageinfo = new SkillDamageInfo();
                        // The hit direction is forward turned 45 degrees about the vertical axis.
                        Vector3 hitDir = Quaternion.Euler(0f, 45f, 0f) * gameObject.transform.forward;
                        skillDamageinfo.Set(skill, gameObject, m_eTeam, m_fWeaponDamage, hitDir);
                        bool isCritical = false;
                        // The result of GetDamageCalc is assigned to Damage after Set, and
                        // OnSkillDameage receives that info object.
                        skillDamageinfo.Damage = allactor[i].GetDamageCalc(fDamage, ref isCritical, skillDamageinfo.DamageType, gameObject, skillDamageinfo.eEffectType, skillDamageinfo.nEffectLifeTime, skillDamageinfo.nEffectValue);
                        allactor[i].OnSkillDameage(skillDamageinfo);
                    }
                }
            }
            
        }
        
    }

    /// <summary>
    /// Hits opposing active actors within 3 units whose direction is within 90 degrees of forward,
    /// which is a half circle in front. The damage path is the same as the dash hit, except that
    /// the hit direction is plain forward.
    /// </summary>
    void OnSkill_01()
    {
        List<Actor> allactor = ZoneMng.Instance.GetAllActor();

        bossskill skill = m_skills.getskillfromanimation("skill01");

        for (int i = 0; i < allactor.Count; i++)
        {
            if (allactor[i].m_eTeam == m_eTeam)
                continue;

            if (allactor[i].gameObject.activeInHierarchy == false)
                continue;

            if (Vector3.Distance(transform.position, allactor[i].transform.position) < 3f)
            {
                Vector3 dir = allactor[i].transform.position - transform.position;
                dir.Normalize();

                // Vector3.Angle returns 0 to 180, so an actor at exactly 90 degrees, straight to
                // the side, is still hit.
                if (Vector3.Angle(transform.forward, dir) > 90.0f)
                {
                    continue;
                }

                float fDamage = m_fWeaponDamage * skill.mobskilldata.damagerate * 0.01f;

                SkillDamageInfo skillDamageinfo = new SkillDamageInfo();
                skillDamageinfo.Set(skill, gameObject, m_eTeam, m_fWeaponDamage, gameObject.transform.forward);
                bool isCritical = false;
                skillDamageinfo.Damage = allactor[i].GetDamageCalc(fDamage, ref isCritical, skillDamageinfo.DamageType, gameObject, skillDamageinfo.eEffectType, skillDamageinfo.nEffectLifeTime, skillDamageinfo.nEffectValue);
                allactor[i].OnSkillDameage(skillDamageinfo);
            }

        }
    }
    
    /// <summary>
    /// Same pattern as OnSkill_01 with a longer, narrower reach: up to 10 units and within 45
    /// degrees of forward, a 90-degree cone.
    /// </summary>
    void OnSkill_03()
    {
        List<Actor> allactor = ZoneMng.Instance.GetAllActor();

        bossskill skill = m_skills.getskillfromanimation("skill03");

        for (int i = 0; i < allactor.Count; i++)
        {
            if (allactor[i].m_eTeam == m_eTeam)
                continue;

            if (allactor[i].gameObject.activeInHierarchy == false)
                continue;

            if (Vector3.Distance(transform.position, allactor[i].transform.position) < 10f)
            {
                Vector3 dir = allactor[i].transform.position - transform.position;
                dir.Normalize();

                if (Vector3.Angle(transform.forward, dir) > 45.0f)
                {
                    continue;
                }

                float fDamage = m_fWeaponDamage * skill.mobskilldata.damagerate * 0.01f;

                SkillDamageInfo skillDamageinfo = new SkillDamageInfo();
                skillDamageinfo.Set(skill, gameObject, m_eTeam, m_fWeaponDamage, gameObject.transform.forward);
                bool isCritical = false;
                skillDamageinfo.Damage = allactor[i].GetDamageCalc(fDamage, ref isCritical, skillDamageinfo.DamageType, gameObject, skillDamageinfo.eEffectType, skillDamageinfo.nEffectLifeTime, skillDamageinfo.nEffectValue);
                allactor[i].OnSkillDameage(skillDamageinfo);
            }

        }
    }
    /// <summary>
    /// Front half circle of radius 3 using the skill04 entry; there is no activeInHierarchy test,
    /// so actors on inactive objects are included.
    /// </summary>
    void OnSkill_04()
    {
        
        List<Actor> allactor = ZoneMng.Instance.GetAllActor();

        bossskill skill = m_skills.getskillfromanimation("skill04");

        for (int i = 0; i < allactor.Count; i++)
        {
            if (allactor[i].m_eTeam == m_eTeam)
                continue;
            
            if (Vector3.Distance(transform.position, allactor[i].transform.position) < 3f)
            {
                Vector3 dir = allactor[i].transform.position - transform.position;
                dir.Normalize();

                if (Vector3.Angle(transform.forward, dir) > 90.0f)
                {
                    continue;
                }

                float fDamage = m_fWeaponDamage * skill.mobskilldata.damagerate * 0.01f;

                SkillDamageInfo skillDamageinfo = new SkillDamageInfo();
                skillDamageinfo.Set(skill, gameObject, m_eTeam, m_fWeaponDamage, gameObject.transform.forward);
                bool isCritical = false;
                skillDamageinfo.Damage = allactor[i].GetDamageCalc(fDamage, ref isCritical, skillDamageinfo.DamageType, gameObject, skillDamageinfo.eEffectType, skillDamageinfo.nEffectLifeTime, skillDamageinfo.nEffectValue);
                allactor[i].OnSkillDameage(skillDamageinfo);
            }
        }
    }
    /// <summary>
    /// Full circle of radius 3 with no facing test, using the skill05 entry.
    /// </summary>
    void OnSkill_05()
    {

        List<Actor> allactor = ZoneMng.Instance.GetAllActor();

        bossskill skill = m_skills.getskillfromanimation("skill05");

        for (int i = 0; i < allactor.Count; i++)
        {
            if (allactor[i].m_eTeam == m_eTeam)
                continue;

            if (allactor[i].gameObject.activeInHierarchy == false)
                continue;

            if (Vector3.Distance(transform.position, allactor[i].transform.position) < 3f)
            {
                float fDamage = m_fWeaponDamage * skill.mobskilldata.damagerate * 0.01f;

                SkillDamageInfo skillDamageinfo = new SkillDamageInfo();
                skillDamageinfo.Set(skill, gameObject, m_eTeam, m_fWeaponDamage, gameObject.transform.forward);
                bool isCritical = false;
                skillDamageinfo.Damage = allactor[i].GetDamageCalc(fDamage, ref isCritical, skillDamageinfo.DamageType, gameObject, skillDamageinfo.eEffectType, skillDamageinfo.nEffectLifeTime, skillDamageinfo.nEffectValue);
                allactor[i].OnSkillDameage(skillDamageinfo);
            }

        }
    }
}
