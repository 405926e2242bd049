/*
 * Flies a bomb arrow in a straight line, deals a first skill hit to the enemy actor it touches,
 * then sets off follow-up blasts at that spot whose count, timing and size depend on skilltype.
 * Start schedules self-destruction after m_limit; the trigger disables the arrow's collider so it
 * cannot strike again, and DelayDamage coroutines take over the object's lifetime. The single
 * cSkillDamageInfo instance is reused for every hit, its Damage overwritten each time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HunterBombArrow : ShotObject
{
    public int skilltype;
    public float fWeaponDamage = 0.0f;
    public float fDamageRate = 0.0f;
    /// <summary>
    /// Impact point captured at the first hit; blasts are centred here, not at wherever the arrow
    /// is later.
    /// </summary>
    private Vector3 vDamagePos = new Vector3();
    /// <summary>
    /// Number of DelayDamage coroutines still waiting; the last one to finish destroys the object.
    /// </summary>
    private int nPendingBlasts = 0;

    void Start()
    {
        Invoke("DestroySelf", m_limit);
    }

    private void DestroySelf()
    {
        Destroy(gameObject);
    }

    void Update()
    {
        // Moves m_speed units per second along m_dir, scaled by frame time.
        transform.position += m_dir * m_speed * Time.deltaTime;
    }

    void OnTriggerEnter(Collider col)
    {
        Actor target = col.gameObject.GetComponent<Actor>();
        if (target != null)
        {
            if (target.m_hp <= 0)
                return;
            if (target.IsActorState(E_ACTOR_STATE.Death))
                return;

            // Without skill info the arrow passes through actors without effect.
            if(cSkillDamageInfo != null)
            {
                if (target.m_eTeam == cSkillDamageInfo.goShotter.GetComponent<Actor>().m_eTeam)
                    return;

                // fDamageRate is a percentage of weapon damage; 200 weapon damage at rate 120
                // gives 240, truncated to int before GetDamageCalc.
                float Damage = fWeaponDamage * fDamageRate * 0.01f;
                cSkillDamageInfo.Damage = Damage;
                cSkillDamageInfo.Damage = target.GetDamageCalc((int)cSkillDamageInfo.Damage, ref cSkillDamageInfo.bCritical, cSkillDamageInfo.DamageType, cSkillDamageInfo.goShotter, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue);
                target.OnSkillDameage(cSkillDamageInfo);

                // Disabling the collider stops further OnTriggerEnter calls, so only one actor
                // takes the direct hit.
                GetComponent<SphereCollider>().enabled = false;
                for (int i = 0; i < transform.childCount; ++i)
                {
                    Destroy(transform.GetChild(i).gameObject);
                }

                // Blast damage is fixed at 150% of weapon damage, independent of fDamageRate: 200
                // weapon damage gives 300.
                Damage = fWeaponDamage * 150.0f * 0.01f;
                vDamagePos = transform.position;

                // With 300 blast damage, type 1 gives two area blasts of 300 at 1 s and 2 s, type
                // 2 one blast of 600 at 1 s, type 3 an immediate 150 to the struck actor only, and
                // any other value one blast of 300 at 1 s.
                if(skilltype == 1)
                {
                    StartCoroutine(DelayDamage(1.0f, Damage));
                    StartCoroutine(DelayDamage(2.0f, Damage));
                }
                else if (skilltype == 2)
                {
                    StartCoroutine(DelayDamage(1.0f, Damage * 2.0f));
                }
                else if (skilltype == 3)
                {
                    // Type 3 starts no coroutine, so the destroy scheduled in Start still removes
                    // the arrow after m_limit.
                    AfterDamage(Damage * 0.5f, target);
                }
                else
                {
                    StartCoroutine(DelayDamage(1.0f, Damage));
                }
            }
        }
    }

    /// <summary>
    /// Plays the hit effect at the impact point and applies fDamage to the given actor alone,
    /// passing it through GetDamageCalc like the direct hit.
    /// </summary>
    void AfterDamage(float fDamage, Actor target)
    {
        GameObject obj = BiSingleton<EffectMgr>.Instance.GetEffect("GrandFirestrike_Hit01");
        obj.transform.position = vDamagePos;

        cSkillDamageInfo.Damage = fDamage;
        cSkillDamageInfo.Damage = target.GetDamageCalc((int)cSkillDamageInfo.Damage, ref cSkillDamageInfo.bCritical, cSkillDamageInfo.DamageType, cSkillDamageInfo.goShotter, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue);
        target.OnSkillDameage(cSkillDamageInfo);
    }

    /// <summary>
    /// The coroutine runs on this object, so the m_limit destroy from Start is put off until the
    /// last pending blast has fired.
    /// </summary>
    IEnumerator DelayDamage(float delay, float fDamage)
    {
        CancelInvoke("DestroySelf");
        nPendingBlasts++;
        yield return new WaitForSeconds(delay);
        GameObject obj = BiSingleton<EffectMgr>.Instance.GetEffect("GrandFirestrike_Hit01");
        obj.transform.position = vDamagePos;

        // Every actor within 5 units of the impact point that is alive and not on m_Team takes
        // fDamage; the range is a straight-line distance, so height difference counts too.
        List<Actor> targets = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
        for (int i = 0; i < targets.Count; i++)
        {
            // This filter compares with m_Team, while the direct hit compares with the shooter
            // actor's team.
            if (targets[i].m_eTeam == m_Team)
                continue;
            if (targets[i].m_hp <= 0)
                continue;
            if (targets[i].IsActorState(E_ACTOR_STATE.Death))
                continue;

            float Distance = Vector3.Distance(vDamagePos, targets[i].transform.position);
            if (Distance < 5.0f)
            {
                cSkillDamageInfo.Damage = fDamage;
                cSkillDamageInfo.Damage = targets[i].GetDamageCalc((int)cSkillDamageInfo.Damage, ref cSkillDamageInfo.bCritical,
                    cSkillDamageInfo.DamageType, cSkillDamageInfo.goShotter, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue);
                targets[i].OnSkillDameage(cSkillDamageInfo);
            }
        }

        // With skilltype 1 the counter reaches 2, so only the second blast at 2 s destroys the
        // arrow.
        if (--nPendingBlasts == 0)
            Destroy(gameObject);
    }
}
