/*
 * Runs a totem for m_limit seconds that, every m_checktime seconds, finds the actors whose
 * collider bounds overlap its own and acts on them according to m_type: 0 damages enemies, 1
 * applies the skill's first buff, and 2 heals allies. Update counts the lifetime and sets the
 * destroy flag that ends the CheckTotem loop. The amounts come from cPatnerActiveSkillData and the
 * shooter's weapon damage, so goShotter must be set before Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KrashenTotem_1 : MonoBehaviour {
    public float m_time;
    public float m_limit = 1f;
    public float m_area;
    public float m_checktime;
    public int m_type;
    public PatnerActiveSkillData cPatnerActiveSkillData;
    public GameObject goShotter;
    public E_TEAM m_Team;
    private bool destroy = false;
	
	void Start () {
        m_time = 0;
        if(goShotter != null)
            m_Team = goShotter.GetComponent<Actor>().m_eTeam;
        int teamtype = 0;
        if (m_type == 1)
        {
            teamtype = 0;
        }
        else if (m_type == 2)
        {
            teamtype = 1;
        }
        else
        {
            teamtype = -1;
        }
        StartCoroutine(CheckTotem(m_checktime));
	}
	
	void Update () {
        m_time += Time.deltaTime;
        if (m_limit < m_time)
        {
            destroy = true;
            Destroy(gameObject);
        }
    }


    IEnumerator CheckTotem(float fDelay)
    {
        while (!destroy)
        {
            // The wait comes first, so the first check happens m_checktime seconds after Start,
            // not immediately.
            yield return new WaitForSeconds(fDelay);

            List<Actor> otherteamtargets = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
            Actor actor = goShotter.GetComponent<Actor>();
            foreach (var target in otherteamtargets)
            {
                if (!target.gameObject.activeInHierarchy)
                    continue;
                
                //죽어잇으면 취소
                if (target.IsActorState(E_ACTOR_STATE.Death))
                    continue;

                // The overlap test uses the axis-aligned bounds of both colliders, so the totem
                // and each actor need a collider.
                if (gameObject.collider.bounds.Intersects(target.collider.bounds))
                {
                    if (m_type == 0)
                    {
                        if (m_Team != target.m_eTeam && cPatnerActiveSkillData != null)
                        {
                            // Weapon damage raised by the buff rate, then scaled by the skill's
                            // Damage percent: weapon 100 with buff rate 20 gives 120, and Damage
                            // 150 makes it 180.
                            float actorDamage = (actor.m_fWeaponDamage + (actor.m_fWeaponDamage * actor.m_fAddBuffWeaponDamageRate * 0.01f)) * cPatnerActiveSkillData.Damage * 0.01f;
                            bool critcal = false;
                            float fdamage = target.GetDamageCalc(actorDamage, ref critcal, (E_DAMAGE_TYPE)cPatnerActiveSkillData.DamageType, goShotter);

                            SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                            cSkillDamageInfo.Set(cPatnerActiveSkillData, goShotter, actor.m_eTeam, fdamage, gameObject.transform.forward);

                            target.OnSkillDameage(cSkillDamageInfo);
                        }
                    }
                    else if(m_type == 1)
                    {
                        BUFF_STATUS bs = new BUFF_STATUS();

                        // A zero buff id leaves the foreach, so no remaining actor is handled in
                        // this tick.
                        if (cPatnerActiveSkillData.Buff[0] == 0)
                            break;

                        BUFF_STATUS cBuffStatus = new BUFF_STATUS();
                        cBuffStatus.goAttacker = gameObject;
                        cBuffStatus.fLifeTime = cPatnerActiveSkillData.BuffTime[0];
                        cBuffStatus.fSkillVal = cPatnerActiveSkillData.BuffValue[0];
                        cBuffStatus.fGapTime = cPatnerActiveSkillData.BuffTic[0];
                        cBuffStatus.nSkillID = cPatnerActiveSkillData.ID;
                        cBuffStatus.eType = (E_BUFF_TYPE)cPatnerActiveSkillData.Buff[0];

                        // This branch does not check team, so every overlapping live actor
                        // receives the buff.
                        target.SetBuffStatus(cBuffStatus, null, E_BUFF_POS.None);
                    }
                    else if (m_type == 2 && m_Team == target.m_eTeam)
                    {
                        if (target.m_hp <= 0)
                            continue;
                        if (target.IsActorState(E_ACTOR_STATE.Death))
                            continue;

                        // Heal uses the same boosted weapon damage scaled by BuffValue[1] percent:
                        // 120 boosted damage at 50 heals 60, clamped to m_fullhp below.
                        float addHP = (actor.m_fWeaponDamage + (actor.m_fWeaponDamage * actor.m_fAddBuffWeaponDamageRate * 0.01f)) * 
                            cPatnerActiveSkillData.BuffValue[1] * 0.01f;
                        target.m_hp += addHP;
                        if (target.m_hp > target.m_fullhp)
                            target.m_hp = target.m_fullhp;
                        
                        target.RefreshUIHp();
                        target.DamageHud(false, addHP, putnum.PutnumType.HealType);
                    }
                }
            }
        }
    }
}
