/*
 * Runs a boss enemy's attacks: animation-event handlers for an area strike, a thrown blade and a
 * self-buff, plus a per-frame update that chains the skill02a, skill02b and skill02c clips into a
 * wind-up, a forward dash of up to three seconds and a recovery. Damage to actors on other teams
 * goes through each victim's GetDamageCalc, then OnSkillDameage or OnDamage. During the dash,
 * physics collisions of the Enemy layer with itself and with the Player layer are switched off
 * globally. They are switched back on when skill02b ends, at the timeout, and on death during
 * skill02b. m_attacklist is emptied at dash start and collects the actors struck, so each actor
 * takes dash damage at most once per dash.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossZombie : Enemy 
{
    /// <summary>
    /// Set to the boss's position when the dash begins.
    /// </summary>
    UnityEngine.Vector3 m_BasePos;
    /// <summary>
    /// Seconds spent in the skill02b dash; UpdateAttack compares it with 3 to end the dash.
    /// </summary>
    public float     m_CurSkill02;

    /// <summary>
    /// Actors already struck in the current dash; cleared when skill02b starts and searched by
    /// checkenemy.
    /// </summary>
    List<GameObject> m_attacklist;
    /// <summary>
    /// CharacterController radius cached in Init, used to stop the dash one radius short of a
    /// blocking surface.
    /// </summary>
    float m_Radius;

    /// <summary>
    /// Strikes every active actor on another team whose flat distance from effect point 0 is below
    /// the skill's attackrage.
    /// </summary>
    void OnSkill_01()
    {
        bossskill mobbossskill = m_skills.getskillfromanimation(("skill01"));

        //기본공격
        List<Actor> actorlist = ZoneMng.Instance.GetAllActor(false);
        bool isCritical = false;
        UnityEngine.Vector3 myposition =   GetComponent<EffectChild>().effectposition[0].position;
        for (int i = 0; i < actorlist.Count; ++i )
        {
            if( actorlist[i].m_eTeam == this.m_eTeam )
            {
                continue;
            }
            if( false == actorlist[i].gameObject.activeInHierarchy )
            {
                continue;
            }

            UnityEngine.Vector3 distancefromaimy = actorlist[i].transform.position - myposition;       //높이 무시하고 평형거릴 구해서 설정한 몬스터의 체크범위 밖에 있으면 사냥할 UnityEngine.Vector3이유가 없다.
            // Example: a victim offset by (3, 5, 4) from the effect point gives sqrt(3*3 + 4*4) =
            // 5, so it is hit only when the range is above 5.
            float distance = UnityEngine.Mathf.Sqrt(distancefromaimy.x * distancefromaimy.x + distancefromaimy.z * distancefromaimy.z);

            if (distance < mobbossskill.mobskilldata.attackrage)
            {
                // The target point uses the victim's own y, so the victim turns only about the
                // vertical axis to face the boss.
                actorlist[i].transform.LookAt(new UnityEngine.Vector3(this.transform.position.x, actorlist[i].transform.position.y, this.transform.position.z));
                float damage = actorlist[i].GetDamageCalc(m_fWeaponDamage, ref isCritical, E_DAMAGE_TYPE.Physical, this.gameObject);
                SkillDamageInfo info = new SkillDamageInfo();
                info.Set(mobbossskill, gameObject, m_eTeam, damage, gameObject.transform.forward);
                actorlist[i].OnSkillDameage(info, true, true);
            }

            
        }
    }

    /// <summary>
    /// Same sweep as OnSkill_01, but the range and the extra OnDamage arguments come from
    /// m_Data.eEneymyStat entries, and OnDamage is called instead of OnSkillDameage.
    /// </summary>
    public void onColliderAttack(string attackparam)
    {
        List<Actor> actorlist = ZoneMng.Instance.GetAllActor(false);
        bool isCritical = false;
        UnityEngine.Vector3 myposition = GetComponent<EffectChild>().effectposition[0].position;
        for (int i = 0; i < actorlist.Count; ++i)
        {
            if (actorlist[i].m_eTeam == this.m_eTeam)
            {
                continue;
            }
            if (false == actorlist[i].gameObject.activeInHierarchy)
            {
                continue;
            }

            UnityEngine.Vector3 distancefromaimy = actorlist[i].transform.position - myposition;       //높이 무시하고 평형거릴 구해서 설정한 몬스터의 체크범위 밖에 있으면 사냥할 UnityEngine.Vector3이유가 없다.
            float distance = UnityEngine.Mathf.Sqrt(distancefromaimy.x * distancefromaimy.x + distancefromaimy.z * distancefromaimy.z);

            if (distance < m_Data.eEneymyStat[7])
            {
                actorlist[i].transform.LookAt(new UnityEngine.Vector3(this.transform.position.x, actorlist[i].transform.position.y, this.transform.position.z));
                float damage = actorlist[i].GetDamageCalc(m_fWeaponDamage, ref isCritical, E_DAMAGE_TYPE.Physical, this.gameObject);
                UnityEngine.Vector3 dir = this.gameObject.transform.forward;
                actorlist[i].OnDamage(damage, isCritical, m_Data.eEneymyStat[10], m_Data.eEneymyStat[14], dir, this.gameObject);

            }


        }

        // Set after the sweep whether or not any actor was in range.
        bBaseAttackComplete = true;
    }


    /// <summary>
    /// Spawns the blade at effect point 2; the blade deals its own damage through
    /// BossZombie_Skill02's trigger.
    /// </summary>
    void OnSkill_02()
    {
        bossskill mobbossskill = m_skills.getskillfromanimation(("skill02a"));

        //칼날 생성

        EffectChild effectchild = GetComponent<EffectChild>();
        GameObject effect = BiSingleton<EffectMgr>.Instance.GetEffect(effectchild.effects[2], effectchild.effectposition[2].position, effectchild.effectposition[2].rotation, true);
        // Parenting makes the blade follow that node as the boss moves.
        effect.transform.parent = effectchild.effectposition[2];                    //노드 머리위에 생성
        // BossZombie_Skill02 reads goShotter in Start to get the boss's Enemy and skill data, and
        // in OnTriggerEnter to skip the boss itself.
        effect.GetComponent<BossZombie_Skill02>().goShotter = gameObject;
        effect.layer = LayerMask.NameToLayer("GoInDungeon");


    }


    /// <summary>
    /// Turns on the angry outline and passes the skill03 entry to CheckMyBuff.
    /// </summary>
    void OnSkill_03()
    {
        bossskill mobbossskill = m_skills.getskillfromanimation(("skill03"));
        //우측 상단의 이미지 강조		
        angryoutlinesetmaterial(this.gameObject, true);
        CheckMyBuff(mobbossskill);

    }



    /// <summary>
    /// Creates the hit list and caches the controller radius before the base Init runs.
    /// </summary>
    public override void Init()
    {
        m_attacklist = new List<GameObject>();
        m_Radius = GetComponent<CharacterController>().radius;
        base.Init();
    }

    /// <summary>
    /// Linear search of m_attacklist; true when cobj was already struck in this dash.
    /// </summary>
    bool checkenemy( GameObject cobj )
    {
        foreach( GameObject obj in m_attacklist )
        {
            if( obj == cobj )
            {
                return true;
            }
        }
        return false;
    }

    // Update is called once per frame
    public override void UpdateAttack()
    {
        // Each frame checks death first, then a missing clip, then a finished clip (advance the
        // chain or report completion), then does per-clip work while the clip plays.
        if (m_hp <= 0)
        {
            // IgnoreLayerCollision applies to the whole physics scene, so dying mid-dash without
            // this would leave all Enemy-layer objects passing through players and each other.
            if (m_ai.GetComponent<EnemyAi>().attackanimationname == "skill02b")
            {
                Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Enemy"), false);
                Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Player"), false);
            }
            m_ai.SendEvent("DIE");
            return;
        }

        //현재 플레이중인 애니메이션 이름 
        string aniname = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);

        //애니메이션 이름을 못찾거나 애니메이션이 아직 끝나지 않았으면 리턴 
        if (aniname == null)
        {
            return;
        }


        //공격이 끝나면 다시 타겟추론으로
        if (!animControler.isPlaying)
        {
            // skill02a has finished: start the dash clip, reset the timer and hit list, and
            // disable enemy collisions so the boss runs through players and other enemies.
            if( aniname == "skill02a")
            {
                aniname = GetAnimationName("skill02b");
                animControler.Play(aniname);
                m_ai.GetComponent<EnemyAi>().attackanimationname = aniname;

                m_BasePos = transform.position;
                m_CurSkill02 = 0f;
                Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Player"), true);
                Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Enemy"), true);
                m_attacklist.Clear();
            }
            else if (aniname == "skill02b")
            {
                // Collisions are turned back on before skill02c starts, here and at the 3-second
                // timeout below.
                Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Enemy"), false);
                Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Player"), false);
                aniname = GetAnimationName("skill02c");
                animControler.Play(aniname);
                m_ai.GetComponent<EnemyAi>().attackanimationname = aniname;
            }
            else
            {
                // Any other finished clip, including skill02c, ends the attack.
                m_ai.SendEvent("ATTACK_COMPLETED");
            }

            return;
        }
        else
        {
            if (aniname == "skill02a")
            {
                // During the wind-up, lookenemy runs every frame, so the dash leaves along the
                // last facing it sets.
                lookenemy();
            }
            if (aniname == "skill02b")
            {
                bossskill mobbossskill = m_skills.getskillfromanimation(("skill02a"));
                m_ai.GetComponent<EnemyAi>().attackanimationname = "skill02b";

                // The step is 4 × m_speed × deltaTime along the local forward; for example,
                // m_speed 2 at 0.02 s per frame moves 0.16 units.
                Vector3 NextPos = transform.position + transform.localRotation * new Vector3(0, 0, m_speed * 4) * Time.deltaTime;

                Vector3 sub = NextPos - transform.position;

                RaycastHit hit;
                // Only these four layers stop the dash; players and enemies are not in the mask.
                int blockingMask = 1 << LayerMask.NameToLayer("GROUND") | 1 << LayerMask.NameToLayer("ZoneBlock") | 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Terrain");
                // The segment is raised 0.1 above the pivot, so a flat floor at pivot height is
                // not crossed.
                if (Physics.Linecast(transform.position + new Vector3(0, 0.1f, 0), NextPos + new Vector3(0, 0.1f, 0), out hit, blockingMask))
                {
                    // Example: moving along +x into a wall at x = 10 with m_Radius 0.5 leaves the
                    // boss at x = 9.5.
                    NextPos = hit.point - sub.normalized * m_Radius;
                }


                // Only x and z change; the boss keeps its current height.
                transform.position = new Vector3(NextPos.x, transform.position.y, NextPos.z);

                m_CurSkill02 += Time.deltaTime;


                //적체크루틴
                List<Actor> actorlist = ZoneMng.Instance.GetAllActor(false);
                bool isCritical = false;
                for (int i = 0; i < actorlist.Count; ++i)
                {
                    if (actorlist[i].m_eTeam == this.m_eTeam)
                    {
                        continue;
                    }
                    if (checkenemy(actorlist[i].gameObject))
                    {
                        continue;
                    }
                    if (false == actorlist[i].gameObject.activeInHierarchy)
                    {
                        continue;
                    }

                    Vector3 distancefromaimy = actorlist[i].transform.position - transform.position;       //높이 무시하고 평형거릴 구해서 설정한 몬스터의 체크범위 밖에 있으면 사냥할 Vector3이유가 없다.
                    float distance = Mathf.Sqrt(distancefromaimy.x * distancefromaimy.x + distancefromaimy.z * distancefromaimy.z);

                    // A fixed 1.5-unit flat radius around the boss's own position, not around an
                    // effect point.
                    if (distance < 1.5f)
                    {
                        float fBasedamage = actorlist[i].GetDamageCalc(m_fWeaponDamage, ref isCritical, E_DAMAGE_TYPE.Physical, this.gameObject);
                        SkillDamageInfo info = new SkillDamageInfo();
                                
                        info.Set(mobbossskill, gameObject, m_eTeam, fBasedamage, gameObject.transform.forward);
                                
                                                   
                        // Set before OnSkillDameage, so the value is in place when that call runs.
                        actorlist[i].knockbackdistance = mobbossskill.mobskilldata.knockbackdist;
                        actorlist[i].OnSkillDameage(info, true, true);
                        // Recorded so that later frames of this dash skip this actor.
                        m_attacklist.Add(actorlist[i].gameObject);
                    }


                }


                // Ends the dash after 3 seconds even if skill02b is still playing; at 60 frames
                // per second that is about 180 frames of movement.
                if( m_CurSkill02 > 3f )
                {
                    Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Enemy"), false);
                    Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Player"), false);
                    aniname = GetAnimationName("skill02c");
                    animControler.Play(aniname);
                    m_ai.GetComponent<EnemyAi>().attackanimationname = aniname;
                }
            }
        }
    }


}
