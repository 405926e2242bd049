/*
 * Runs a boss enemy with five skills driven by its attack animation. When a skill starts,
 * BeginSkillAttackDir picks the nearest actor as m_SkillTarget and turns toward it. Each frame
 * UpdateAttack sends DIE at zero hit points and ends the attack with ATTACK_COMPLETED once the
 * clip stops. It also keeps facing the target during skill01 and slides the boss forward during
 * skill02 and skill03 while OnSetMove has m_IsMove on. OnSkill_01, 02, 03 and 05 deal each skill's
 * area damage, and OnSkill_05 also handles a buff and doubles weapon damage for the boss and its
 * team.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Kalgon : Enemy {
    /// <summary>
    /// Child named Skill_1_Pos, looked up in Init before base.Init runs; OnSkill_01 measures its
    /// damage circle from this point.
    /// </summary>
    Transform m_Skill1Pos;
    bool m_Skill02OnceDamage = false;
    bool m_Skill03OnceDamage = false;
    /// <summary>
    /// Written by OnSetMove and reset only when skill03 starts, so skill02 uses whatever value was
    /// last set.
    /// </summary>
    bool m_IsMove = false;
    float m_AddMoveSpeed;
    GameObject m_SkillTarget;
    /// <summary>
    /// Seconds toward the next skill02 contact tick; it is not reset when a skill begins, so
    /// leftover time carries into the next charge.
    /// </summary>
    float m_Skill02RunAttackTic = 0;

    public override void Init()
    {
        m_Skill1Pos = transform.FindChild("Skill_1_Pos");
        base.Init();

    }

    public override void BeginSkillAttackDir(string skillname)
    {
        // Hit points are checked first so a boss killed mid-attack leaves through DIE instead of
        // running skill logic.
        if (m_hp <= 0)
        {
            m_ai.SendEvent("DIE");
            return;
        }

        string animationName = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
        if (animationName == null)
        {
            return;
        }
        if (animationName == "skill01")
        {
            // Skill01, skill04 and skill05 search up to 999 units, skill02 and skill03 up to 50.
            // If no actor is found, m_SkillTarget keeps the target from an earlier skill.
            Actor actor = BiSingleton<ZoneMng>.Instance.GetMinDistanceActor(this, 999);
            if (actor != null)
            {
                m_SkillTarget = actor.gameObject;
                lookenemy(actor.gameObject);
            }
        }
        else if (animationName == "skill02")
        {
            m_Skill02OnceDamage = false;
            Actor actor = BiSingleton<ZoneMng>.Instance.GetMinDistanceActor(this, 50);
            if (actor != null)
            {
                m_SkillTarget = actor.gameObject;
                lookenemy(actor.gameObject);
            }

        }
        else if(animationName == "skill03")
        {
            m_IsMove = false;
            m_Skill03OnceDamage = false;
            Actor actor = BiSingleton<ZoneMng>.Instance.GetMinDistanceActor(this,50);
            if (actor != null)
            {
                m_SkillTarget = actor.gameObject;
                lookenemy(actor.gameObject);
            }
        }
        else if (animationName == "skill04")
        {
            Actor actor = BiSingleton<ZoneMng>.Instance.GetMinDistanceActor(this, 999);
            if (actor != null)
            {
                m_SkillTarget = actor.gameObject;
                lookenemy(actor.gameObject);
            }
        }
        else if (animationName == "skill05")
        {
            Actor actor = BiSingleton<ZoneMng>.Instance.GetMinDistanceActor(this, 999);
            if (actor != null)
            {
                m_SkillTarget = actor.gameObject;
                lookenemy(actor.gameObject);
            }
        }
    }

    public override void BeginAttack()
    {
        if (m_hp <= 0)
        {
            m_ai.SendEvent("DIE");
            return;
        }
    }

    public override void UpdateAttack()
    {
        if (m_hp <= 0)
        {
            m_ai.SendEvent("DIE");
            return;
        }

        string animationName = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
        if (animationName == null)
        {
            return;
        }

        // IsPlaying checks the named clip only, so the attack completes as soon as that clip stops
        // even if another clip is playing.
        if (animControler.IsPlaying(animationName) == false)
        {
            m_ai.SendEvent("ATTACK_COMPLETED");
        }
        else
        {
            if (animationName == "skill01")
            {
                lookenemy(m_SkillTarget);
            }
            else if (animationName == "skill02")
            {
                if(m_IsMove == true)
                {
                    // Steps forward by 4 * m_speed units per second along the boss's rotation:
                    // with m_speed 2 and a 0.02 s frame the step is 0.16 units.
                    Vector3 eDes = transform.position + transform.localRotation * new Vector3(0, 0, m_speed * 4) * Time.deltaTime;
                    Vector3 dirVector = eDes - transform.position;
                    RaycastHit hit = new RaycastHit();
                    LayerMask mask = 1 << LayerMask.NameToLayer("GROUND") | 1 << LayerMask.NameToLayer("ZoneBlock") | 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Terrain");
                    
                    // The line runs 0.1 units above both points so the ground under the boss does
                    // not count; on a hit the destination is pulled back from the hit point by the
                    // controller radius so the boss stops short of the obstacle.
                    if (Physics.Linecast(transform.position + new Vector3(0, 0.1f, 0), eDes + new Vector3(0, 0.1f, 0), out hit, mask))
                    {
                        eDes = hit.point - dirVector.normalized * GetComponent<CharacterController>().radius;
                    }
                    transform.position = new Vector3(eDes.x, transform.position.y, eDes.z);

                    m_Skill02RunAttackTic += Time.deltaTime;

                    // Every 0.4 s of movement, active actors of other teams within 5 units
                    // horizontally of a point 5 units ahead take the full m_fWeaponDamage through
                    // OnDamage, without the skill's damage rate.
                    if (m_Skill02RunAttackTic > 0.4)
                    {
                        m_Skill02RunAttackTic = 0;
                        List<Actor> actors = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
                        for (int i = 0; i < actors.Count; i++)
                        {
                            if (actors[i].m_eTeam == this.m_eTeam)
                                continue;

                            if (actors[i].gameObject.activeInHierarchy == false)
                                continue;
                            Vector3 distancevector = actors[i].transform.position - (transform.position + transform.forward * 5);
                            float distance = Mathf.Sqrt(distancevector.x * distancevector.x + distancevector.z * distancevector.z);
                            if (distance < 5)
                            {
                                float damage = m_fWeaponDamage;
                                actors[i].OnDamage(damage, false, 0, 0, transform.forward, gameObject, false);
                            }
                        }
                    }


                }
                
            } 
            else if (animationName == "skill03")
            {
                if(m_IsMove == true)
                {
                    // Same slide as skill02 at half the rate, 2 * m_speed per second, with no
                    // contact damage.
                    Vector3 eDes = transform.position + transform.localRotation * new Vector3(0, 0, m_speed * 2) * Time.deltaTime;
                    Vector3 dirVector = eDes - transform.position;
                    RaycastHit hit = new RaycastHit();
                    LayerMask mask = 1 << LayerMask.NameToLayer("GROUND") | 1 << LayerMask.NameToLayer("ZoneBlock") | 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Terrain");
                    if (Physics.Linecast(transform.position + new Vector3(0, 0.1f, 0), eDes + new Vector3(0, 0.1f, 0), out hit,mask))
                    {
                        eDes = hit.point - dirVector.normalized * GetComponent<CharacterController>().radius;
                    }
                    transform.position = new Vector3(eDes.x, transform.position.y, eDes.z);
                }
                
            }

        }
    }

    void OnSkill_01()
    {
        bossskill skill = m_skills.getskillfromanimation("skill01");
        List<Actor> actors = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
        for (int i = 0; i < actors.Count; i++)
        {
            if (actors[i].m_eTeam == this.m_eTeam)
                continue;

            if (actors[i].gameObject.activeInHierarchy == false)
                continue;
            // Distance is measured on the horizontal plane from Skill_1_Pos: an actor offset by
            // (3, 8, 4) gives sqrt(9 + 16) = 5 and is missed, because the test needs less than 5.
            Vector3 distancevector = actors[i].transform.position - m_Skill1Pos.position;
            float distance = Mathf.Sqrt(distancevector.x * distancevector.x + distancevector.z * distancevector.z);
            if (distance < 5)
            {
                // Skill damage is weapon damage times damage rate plus buff rate, as a percentage:
                // 200 with rate 150 and buff 50 gives 200 * 200 * 0.01 = 400, before the target's
                // GetDamageCalc adjusts it.
                float damage = m_fWeaponDamage * (skill.mobskilldata.damagerate + m_fAddBuffWeaponDamageRate) * 0.01f;

                SkillDamageInfo info = new SkillDamageInfo();
                info.Set(skill, gameObject, m_eTeam, damage, gameObject.transform.forward);
                bool bCritical = false;
                // The value from GetDamageCalc replaces the damage info.Set stored, and the
                // critical flag it reports is copied into the info.
                info.Damage = actors[i].GetDamageCalc(damage, ref bCritical,info.DamageType, gameObject,info.eEffectType,info.nEffectLifeTime,info.nEffectValue);
                
                info.bCritical = bCritical;

                actors[i].OnSkillDameage(info, true, true);
            }
        }
    }

    void OnSkill_02()
    {
        bossskill skill = m_skills.getskillfromanimation("skill02");
        List<Actor> actors = BiSingleton<ZoneMng>.Instance.GetDistanceActors(this, 5);
        for (int i = 0; i < actors.Count; i++)
        {
            if (actors[i].m_eTeam == this.m_eTeam)
                continue;

            if (actors[i].gameObject.activeInHierarchy == false)
                continue;
            float damage = m_fWeaponDamage * (skill.mobskilldata.damagerate+m_fAddBuffWeaponDamageRate) * 0.01f;

            SkillDamageInfo info = new SkillDamageInfo();
            info.Set(skill, gameObject, m_eTeam, damage, gameObject.transform.forward);
            bool bCritical = false;
            info.Damage = actors[i].GetDamageCalc(damage, ref bCritical,info.DamageType, gameObject,info.eEffectType,info.nEffectLifeTime,info.nEffectValue);
            info.bCritical = bCritical;

            actors[i].OnSkillDameage(info, true, true);

        }
    }


    void OnSkill_03()
    {
        bossskill skill = m_skills.getskillfromanimation("skill03");
        List<Actor> actors = BiSingleton<ZoneMng>.Instance.GetDistanceActors(this, 5);
        for (int i = 0; i < actors.Count; i++)
        {
            if (actors[i].m_eTeam == this.m_eTeam)
                continue;

            if (actors[i].gameObject.activeInHierarchy == false)
                continue;

            float damage = m_fWeaponDamage * (skill.mobskilldata.damagerate + m_fAddBuffWeaponDamageRate) * 0.01f;

            SkillDamageInfo info = new SkillDamageInfo();
            info.Set(skill, gameObject, m_eTeam, damage, gameObject.transform.forward);
            bool bCritical = false;
            info.Damage = actors[i].GetDamageCalc(damage, ref bCritical,info.DamageType, gameObject,info.eEffectType,info.nEffectLifeTime,info.nEffectValue);
            info.bCritical = bCritical;

            actors[i].OnSkillDameage(info, true, true);

        }
    }

    void OnSkill_04_SetCollider(int bActive)
    {
    }

    IEnumerator CheckSafeSkill04End()
    {
        // Polls once per second, so the end of skill04 is noticed up to a second late.
        while (animation.IsPlaying("skill04"))
        {
            yield return new WaitForSeconds(1f);
        }
        OnSkill_04_SetCollider(0);
    }

    void OnSkill_05()
    {
        bossskill skill = m_skills.getskillfromanimation("skill05");
        // A range of 999999 takes in practically every actor in the zone; the same list serves
        // both the damage pass and the ally doubling below.
        List<Actor> actors = BiSingleton<ZoneMng>.Instance.GetDistanceActors(this, 999999);

        // If a WeaponDamagePecent buff from this skill is already on the boss, checkBossBuff runs;
        // otherwise CheckMyBuff does.
        BUFF_STATUS buff = GetBuffID(E_BUFF_TYPE.WeaponDamagePecent, skill.mobskilldata.id);

        if (buff != null)
        {
            checkBossBuff(skill);
        
        }
        else
        {
            CheckMyBuff(skill);
        }

        for (int i = 0; i < actors.Count; i++)
        {
            if (actors[i].m_eTeam == this.m_eTeam)
                continue;

            if (actors[i].gameObject.activeInHierarchy == false)
                continue;

            // Damage is computed before the doubling below, so each cast hits with the weapon
            // damage the boss had going in.
            float damage = m_fWeaponDamage * (skill.mobskilldata.damagerate + m_fAddBuffWeaponDamageRate) * 0.01f;

            SkillDamageInfo info = new SkillDamageInfo();
            info.Set(skill, gameObject, m_eTeam, damage, gameObject.transform.forward);
            bool bCritical = false;
            info.Damage = actors[i].GetDamageCalc(damage, ref bCritical,info.DamageType, gameObject,info.eEffectType,info.nEffectLifeTime,info.nEffectValue);
            info.bCritical = bCritical;

            actors[i].OnSkillDameage(info, true, true);
        }

        // Each cast doubles the damage CalcAbility gives, so repeated casts do not compound. It
        // also applies to ally actors, active or not.
        CalcAbility();
        m_fWeaponDamage *= 2f;
        for (int i = 0; i < actors.Count; i++)
        {
            if (actors[i].m_eTeam != this.m_eTeam)
                continue;

            actors[i].m_fWeaponDamage *= 2f;
        }
    }

    void OnSetMove(int bMove)
    {
        // Only 1 turns movement on; any other value turns it off.
        m_IsMove = bMove == 1 ? true : false;
    }

    void OnSetAddMoveSpeed(float addSpeed)
    {
        m_AddMoveSpeed = addSpeed;
    }

}
