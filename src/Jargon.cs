/*
 * Boss enemy with four skills, driven by animation names and AI state. Skill01 is a three-stage
 * charge: BeginAttack records the actor returned by GetMaxDistanceActor and its distance, and
 * UpdateAttack chains skill01 into skill01_2run and then skill01_3attack. A Jargon_Skill01 trigger
 * rides along with the boss during the run. Skill02 damages nearby actors and links each one to
 * the boss with a pair of effects, kept in two index-aligned lists. Update destroys those pairs
 * once skill02 is no longer the attack or the AI reaches Die. Skill03 fires a Jargon_Skill03
 * projectile, and skill04 scatters ten Jargon_Skill04 floor blasts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Jargon : Enemy
{
    public GameObject m_Weapon;
    public GameObject m_Skill01_Trigger;

    public GameObject m_LineRendererEndRes;
    public GameObject m_LineRendererStartRes;

    /// <summary>
    /// Start of the charge run, used to measure how far the boss has travelled.
    /// </summary>
    Vector3 m_BasePos;
    /// <summary>
    /// Seconds spent in the run stage. The run ends after 3 seconds even if the boss has not
    /// reached its stopping distance.
    /// </summary>
    float m_CurSkill02 = 0f;
    /// <summary>
    /// Distance to the charge target when the attack began. The run stops 2 units short of it.
    /// </summary>
    float m_TargeDist = 0f;
    GameObject m_Target = null;

    /// <summary>
    /// Both lists hold one entry per skill02 hit at the same index. Start holds the line objects
    /// spawned near the boss, and End holds the effects parented to each target.
    /// </summary>
    List<GameObject> m_LstLineRendererEnd = new List<GameObject>();
    List<GameObject> m_LstLineRendererStart = new List<GameObject>();

    public override void Update()
    {
        base.Update();

         // The weapon hidden by OnWeaponInActive is shown again whenever the AI is out of the
         // Attack state.
         if (m_ai.ActiveStateName != "Attack")
         {
             if (m_Weapon.activeInHierarchy == false)
                 m_Weapon.SetActive(true);
         }

        // Line pairs exist only while skill02 is the current attack name. Any other attack name
        // removes them all.
        if (m_ai.GetComponent<EnemyAi>().attackanimationname != "skill02")
        {
            if (m_LstLineRendererStart.Count != 0)
            {
                for (int i = 0; i < m_LstLineRendererStart.Count; i++)
                {
                    Destroy(m_LstLineRendererStart[i]);
                }
                m_LstLineRendererStart.Clear();
            }
            if (m_LstLineRendererEnd.Count != 0)
            {
                for (int i = 0; i < m_LstLineRendererEnd.Count; i++)
                {
                    Destroy(m_LstLineRendererEnd[i]);
                }
                m_LstLineRendererEnd.Clear();
            }
        }

        // Entering the Die state clears the line pairs as well.
        if (m_ai.ActiveStateName == "Die")
        {
            if (m_LstLineRendererStart.Count != 0)
            {
                for (int i = 0; i < m_LstLineRendererStart.Count; i++)
                {
                    Destroy(m_LstLineRendererStart[i]);
                }
                m_LstLineRendererStart.Clear();
            }
            if (m_LstLineRendererEnd.Count != 0)
            {
                for (int i = 0; i < m_LstLineRendererEnd.Count; i++)
                {
                    Destroy(m_LstLineRendererEnd[i]);
                }
                m_LstLineRendererEnd.Clear();
            }
        }

    }

    public override void BeginAttack()
    {
        string animationName = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
        if (animationName == null)
        {
            return;
        }

        if (animationName == "skill01")
        {
            // The charge target and its distance are captured once here, so the run length and
            // look target stay fixed for the whole skill.
            Actor target = BiSingleton<ZoneMng>.Instance.GetMaxDistanceActor(this, 100);
            m_TargeDist = Vector3.Distance(transform.position, target.transform.position);

            m_Target = target.gameObject;
        }



    }

    public override void UpdateAttack()
    {

        if (m_hp <= 0)
        {
            // If the boss dies mid-run, enemy-to-enemy collision is turned back on before DIE,
            // because the run stage had turned it off.
            if (m_ai.GetComponent<EnemyAi>().attackanimationname == GetAnimationName("skill01_2run"))
                Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Enemy"), false);
            m_ai.SendEvent("DIE");
            return;
        }

        string animationName = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);

        if (animationName == null)
        {
            return;
        }

        // isPlaying checks whether any clip is playing, not only the attack clip.
        if (animControler.isPlaying == false)
        {

            // When the skill01 wind-up ends, the charge starts instead of the attack completing.
            // The AI's attack name is updated so that the next frame takes the run branch.
            if (animationName == "skill01")
            {
                animationName = GetAnimationName("skill01_2run");
                animControler.Play(animationName);
                m_ai.GetComponent<EnemyAi>().attackanimationname = animationName;

                m_BasePos = transform.position;
                m_CurSkill02 = 0.0f;

                // 몬스터간 충돌 무시
                Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Enemy"), true);

                // The trigger is parented to the boss at its origin, so it moves with the charge.
                // Jargon_Skill01 deals the contact damage.
                GameObject obj = Instantiate(m_Skill01_Trigger) as GameObject;
                obj.transform.parent = transform;
                obj.transform.localPosition = Vector3.zero;

                obj.GetComponent<Jargon_Skill01>().goShotter = gameObject;
                obj.layer = LayerMask.NameToLayer("GoInDungeon");       // 던전에서 다른 플레이어들의 스킬이펙트 비활성화시 사라지지 않도록.

                // Returning here keeps the end of the wind-up from sending ATTACK_COMPLETED.
                return;

            }

            // This is reached when any other attack clip, including skill01_3attack, has finished.
            m_ai.SendEvent("ATTACK_COMPLETED");

        }
        // update
        else
        {

            if (animationName == "skill01")
            {
                lookenemy(m_Target);
            }

            if (animationName == "skill01_2run")
            {
                // The boss runs at four times its normal speed along its current facing.
                BiUtil.MoveTo(gameObject, transform.forward, m_speed * 4.0f);     

                m_CurSkill02 += Time.deltaTime;

                // The run stops when the distance travelled exceeds the target distance minus 2,
                // or when the time exceeds 3 s. With the target 10 units away, it ends after 8
                // units.
                if (Vector3.Distance(m_BasePos, transform.position) > m_TargeDist - 2.0f ||
                    m_CurSkill02 > 3.0f)
                {
                    animationName = GetAnimationName("skill01_3attack");
                    animControler.Play(animationName);
                    m_ai.GetComponent<EnemyAi>().attackanimationname = animationName;

                    // 몬스터간 충돌 유효
                    Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Enemy"), false);
                }
                return;
            }

            if (animationName == "skill02")
            {
                // Each line is set every frame from its target-side end effect (point 0) to its
                // start object (point 1), which relies on both lists sharing indexes.
                for (int i = 0; i < m_LstLineRendererStart.Count; i++)
                {
                    m_LstLineRendererStart[i].GetComponent<LineRenderer>().SetPosition(1, m_LstLineRendererStart[i].transform.position);

                    m_LstLineRendererStart[i].GetComponent<LineRenderer>().SetPosition(0, m_LstLineRendererEnd[i].transform.position);
                }
            }

        }                      

    }

    void OnSkill_01()
    {

        bossskill skill = m_skills.getskillfromanimation("skill01");

        List<Actor> ranActors = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
        bool critical = false;
        for (int i = 0; i < ranActors.Count; i++)
        {
            if (ranActors[i].m_eTeam == m_eTeam)
            {
                continue;
            }
            if (ranActors[i].gameObject.activeInHierarchy == false)
            {
                continue;
            }

            Vector3 dif = ranActors[i].transform.position - transform.position;
            // Distance is measured on the ground plane, ignoring height.
            float distance = Mathf.Sqrt(dif.x * dif.x + dif.z * dif.z);
            if (distance < skill.mobskilldata.attackrage)
            {
                Vector3 dir = ranActors[i].m_Transform.position - transform.position;
                dir.Normalize();

                // Only actors within 90 degrees of the facing are hit, which forms a half-disc in
                // front of the boss.
                if (Vector3.Angle(transform.forward, dir) > 90f)
                {
                    continue;
                }

                // This skill passes raw weapon damage to GetDamageCalc, without the damagerate
                // percentage the other skills apply.
                float dmg = ranActors[i].GetDamageCalc(m_fWeaponDamage, ref critical, (E_DAMAGE_TYPE)skill.mobskilldata.damagetype, gameObject, null, null, null);

                SkillDamageInfo info = new SkillDamageInfo(); 
                info.Set(skill, gameObject, m_eTeam, dmg, gameObject.transform.forward); 
                ranActors[i].OnSkillDameage(info, true, true);
            }
        }

    }

    void OnSkill_02()
    {
        bossskill skill = m_skills.getskillfromanimation("skill02");

        // Every actor returned for a 5 unit radius is damaged and gets its own line pair.
        List<Actor> LstActors = BiSingleton<ZoneMng>.Instance.GetDistanceActors(this, 5.0f);

        foreach (Actor local in LstActors)
        {
            float dmg = m_fWeaponDamage * (skill.mobskilldata.damagerate + m_fAddBuffWeaponDamageRate) * 0.01f;
            SkillDamageInfo info = new SkillDamageInfo();
            info.Set(skill, gameObject, m_eTeam, dmg, gameObject.transform.forward);

            bool critical = false;
            info.Damage = local.gameObject.GetComponent<Actor>().GetDamageCalc(dmg, ref critical, info.DamageType, gameObject, info.eEffectType, info.nEffectLifeTime, info.nEffectValue);
            local.gameObject.GetComponent<Actor>().OnSkillDameage(info, true, true);


            // The line start is created 1 unit above the boss's position at cast time and does not
            // follow the boss afterwards.
            GameObject line = Instantiate(m_LineRendererStartRes, new Vector3(transform.position.x, transform.position.y + 1.0f, transform.position.z), Quaternion.identity) as GameObject;
            GameObject line02 = Instantiate(m_LineRendererEndRes) as GameObject;
            // The target-side effect gets a RemoveEffectNew component with an m_LifeTime of 5
            // seconds.
            line02.AddComponent<RemoveEffectNew>();
            line02.GetComponent<RemoveEffectNew>().m_LifeTime = 5f;

            line02.transform.parent = local.transform;
            line02.transform.localPosition = new Vector3(0.0f, local.transform.position.y + 0.5f, 0.0f);
            line02.GetComponent<ParticleSystem>().startSize = 2.0f;

            m_LstLineRendererStart.Add(line);
            m_LstLineRendererEnd.Add(line02);

            line.layer = LayerMask.NameToLayer("GoInDungeon");			// 던전에서 다른 플레이어들의 스킬이펙트 비활성화시 사라지지 않도록.
            line02.layer = LayerMask.NameToLayer("GoInDungeon");        // 던전에서 다른 플레이어들의 스킬이펙트 비활성화시 사라지지 않도록.
        }


        // CheckMyBuff runs once after all the hits, using the same skill data.
        CheckMyBuff(skill);
    }

    void OnSkill_03()
    {
        GameObject obj;
        int type02 = 2;
        Transform[] posArray = GetComponent<EffectChild>().effectposition;
        string[] effects = GetComponent<EffectChild>().effects;

        // The turn comes before the spawn because Jargon_Skill03.Start copies the shooter's
        // forward as its flight direction.
        Actor target = GetMaxDistanceSkillTargets();
        if (target != null )
        {
            lookenemy(target.gameObject);
        }


        obj = BiSingleton<EffectMgr>.Instance.GetEffect(effects[type02], posArray[type02].position, posArray[type02].rotation, true);

        obj.GetComponent<Jargon_Skill03>().Shooter = gameObject;

        obj.layer = LayerMask.NameToLayer("GoInDungeon");		// 던전에서 다른 플레이어들의 스킬이펙트 비활성화시 사라지지 않도록.

    }

    void OnWeaponInActive()
    {
        m_Weapon.SetActive(false);
    }

    void OnSkill_04()
    {
        // Ten blasts are staggered 0.2 s apart, landing from 0 to 1.8 s after this event.
        for (int i = 0; i < 10; i++)
        {
            StartCoroutine(skill04(0.2f * i));
        }
    }

    IEnumerator skill04(float fDelay)
    {
        yield return new WaitForSeconds(fDelay);

        // 바닥 폭발
        int type = 3;
        string[] effects = GetComponent<EffectChild>().effects;
        Vector3 createPos = transform.position;
        // The position is read after the delay, so blasts follow the boss. Integer Random.Range
        // excludes its upper bound, so each offset on x and z is between -12 and 11 units.
        createPos.x += Random.Range(-12, 12);
        createPos.z += Random.Range(-12, 12);

        GameObject obj = BiSingleton<EffectMgr>.Instance.GetEffect(effects[type], true);
        // Shooter must be set before the effect's Start runs, because Jargon_Skill04 reads the
        // boss's team and skill data from it there.
        obj.GetComponent<Jargon_Skill04>().Shooter = gameObject;
        obj.transform.position = createPos;

        obj.layer = LayerMask.NameToLayer("GoInDungeon");		// 던전에서 다른 플레이어들의 스킬이펙트 비활성화시 사라지지 않도록.
    }
}
