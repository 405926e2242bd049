/*
 * Runs a boss enemy whose attack stage is chained by hand: UpdateAttack, called each frame, reads
 * the attack animation name stored in EnemyAi and replaces it to move from one clip to the next.
 * The charge runs skill02, skill02cycle and skill02return, pushing the boss forward, hurting
 * nearby opposing actors and lifting layer collisions while it lasts. The summon runs skill03,
 * skill03cycle and skill03return. OnSkill_03 spawns from the pool that Init filled and sets
 * m_CompleteSkill03, and the boss keeps NoDamage from then until the return starts.
 */
using UnityEngine;
using System.Collections.Generic;

public class Joma : Enemy
{
    Vector3 m_vBasePos;
    float m_Cur_Skill02_Life_Time;
    /// <summary>
    /// Set by OnSkill_03 after spawning and cleared when skill03return starts, so each summon cast
    /// allows one return.
    /// </summary>
    bool m_CompleteSkill03 = false;
    public override void Init()
    {
        base.Init();

        if (m_Data != null)
        {
            int Count = m_Data.SummonMobCnt;
            int ID = m_Data.SummonMobID;
            CreateSummonMonster(this.gameObject, Count, ID);
        }
        else Debug.LogWarning("** m_Data is null");
    }

    public override void Update()
    {
        base.Update();
    }

    public override void UpdateAttack()
    {
        string animationName = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
        if (animationName == null)
        {
            return;
        }
        // isPlaying is true while any clip plays, so stages change only once the current clip has
        // stopped; any name other than the three handled here ends the attack with
        // ATTACK_COMPLETED.
        if (animControler.isPlaying == false)
        {
            if (animationName == "skill02")
            {
                animationName = GetAnimationName("skill02cycle");
                animControler.Play(animationName);
                // Storing the new name makes later frames take the cycle branches; otherwise they
                // would keep running the wind-up's facing logic.
                m_ai.GetComponent<EnemyAi>().attackanimationname = animationName; 

                m_vBasePos = transform.position;
                m_Cur_Skill02_Life_Time = 0;
            }
            else if (animationName == "skill02cycle")
            {
                // Reached when the cycle clip stops before a limit ends it, and only the
                // collisions are restored. IgnoreLayerCollision is a global physics setting, so it
                // affects every object on these layers.
                Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Player"), false);
                Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Enemy"), false);
            }
            else if(animationName == "skill03")
            {
                animationName = GetAnimationName("skill03cycle");
                m_ai.GetComponent<EnemyAi>().attackanimationname = animationName;
                animControler.Play(animationName);
            }
            else
            {
               m_ai.SendEvent("ATTACK_COMPLETED");
            }
        }
        else
        {
            if (animationName == "skill02")
            {
                Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Player"), true);
                Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Enemy"), true);
                lookenemy();
            }
            if (animationName == "skill03cycle")
            {
                if(m_CompleteSkill03 == true)
                {
                    // The return waits until GetCanUseSummonObjectCount equals SummonMobCnt
                    // exactly; until then the boss stays in skill03cycle.
                    int Count = GetCanUseSummonObjectCount();
                    if(Count == m_Data.SummonMobCnt)
                    {
                        animationName = GetAnimationName("skill03return");
                        animControler.Play(animationName);
                        m_ai.GetComponent<EnemyAi>().attackanimationname = animationName;
                        m_CompleteSkill03 = false;
                        ClearActorState(E_ACTOR_STATE.NoDamage);
                    }
                }
            }
            else if(animationName == "skill02cycle")
            {
                BiUtil.MoveTo(this.gameObject, transform.forward, m_speed * 2);
                m_Cur_Skill02_Life_Time += Time.deltaTime;
                // Either limit ends the charge: with 0.5 s frames the timer reads 2.5 on the fifth
                // frame and passes, and a boss 5.1 units from m_vBasePos stops at once however
                // little time has passed.
                if(m_Cur_Skill02_Life_Time > 2 || Vector3.Distance(transform.position, m_vBasePos) > 5)
                {
                    Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Player"), false);
                    Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Enemy"), false);
                    animationName = GetAnimationName("skill02return");

                    animControler.Play(animationName);
                    m_ai.GetComponent<EnemyAi>().attackanimationname = animationName;
                    return;
                }


                List<Actor> actors = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
                bossskill skill = m_skills.getskillfromanimation("skill02");
                for (int i = 0; i < actors.Count; i++)
                {
                    if (actors[i].m_eTeam == this.m_eTeam)
                        continue;

                    if (actors[i].gameObject.activeInHierarchy == false)
                        continue;

                    // Opposing active actors within 2 units are hit on every frame they stay in
                    // range, as no per-target record is kept.
                    if (Vector3.Distance(transform.position, actors[i].transform.position) < 2)
                    {
                        // For example 200 weapon damage and damagerate 150 give 200 * 150 * 0.01 =
                        // 300 before the target's GetDamageCalc adjusts it.
                        float damage = m_fWeaponDamage * skill.mobskilldata.damagerate * 0.01f;
                        SkillDamageInfo info = new SkillDamageInfo();
                            Vector3 dir = Quaternion.Euler(0, 45, 0) * gameObject.transform.forward;

                        info.Set(skill, gameObject, m_eTeam, m_fWeaponDamage, dir);
                        
                        bool Critical = false;
                        info.Damage = actors[i].GetDamageCalc(damage, ref Critical,info.DamageType, gameObject,info.eEffectType,info.nEffectLifeTime,info.nEffectValue);

                        actors[i].OnSkillDameage(info, true, true);
                    }
                }
            }
        }
    }

    void OnSkill_03()
    {
        AddActorState(E_ACTOR_STATE.NoDamage);

        if (m_Data != null)
        {
            for (int i = 0; i < m_Data.SummonMobCnt; i++)
            {
                _CreateMonster(i);
            }
        }
        else Debug.LogWarning("** m_Data is null");

        m_CompleteSkill03 = true;
    }

    void _CreateMonster(int nIndex)
    {
        GameObject EnemeyObject  = GetCanUseSummonObject();
        // An empty pool skips this summon silently, so fewer than SummonMobCnt monsters may
        // appear.
        if (EnemeyObject == null) return;

        Enemy enmey = EnemeyObject.GetComponent<Enemy>();
        InitSummonEnmey(enmey);
        DelayMobStart(enmey, nIndex);
    }

    void DelayMobStart(Enemy enemy, int index)
    {
        enemy.SetVisible(true);
        enemy.gameObject.GetComponent<CharacterController>().enabled = true;
        if (enemy.gameObject.GetComponentInChildren<FS_ShadowSimple>() != null)
        {
            enemy.gameObject.GetComponentInChildren<FS_ShadowSimple>().enabled = true;
        }
        Transform[] effectSpawnLocations = GetComponent<EffectChild>().effectposition;
        LayerMask mask = 1 << LayerMask.NameToLayer("GROUND") | 1 << LayerMask.NameToLayer("ZoneBlock") | 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Terrain");
        RaycastHit hit = new RaycastHit();

        Vector3 position = transform.position + new Vector3(Random.Range(-4f, 4f), 0.2f, Random.Range(-4f, 4f));
        // A vertical line from 999 above to 999 below checks for ground under the random spot; the
        // monster goes to the spot itself, not the hit point, or to the boss position if nothing
        // is found.
        if (Physics.Linecast(new Vector3(position.x, position.y + 999, position.z), new Vector3(position.x, position.y - 999, position.z), out hit, mask))
        {
            enemy.gameObject.transform.position = position;
        }
        else
        {
            enemy.gameObject.transform.position = transform.position;
        }

        enemy.m_ai.SendEvent("COME");
    }
}
