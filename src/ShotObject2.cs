/*
 * A ShotObject variant that bursts on the first enemy it touches. It stops, damages every active,
 * non-dead enemy within m_AttackRange of the struck actor, and asks to be removed. Movement,
 * expiry and pooling come from ShotObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShotObject2 : ShotObject {

    public float m_AttackRange = 0f;

    public override void OnTriggerEnter(Collider col)
    {
        if (removeflag == true)
            return;

        if (col.gameObject.GetComponent<Actor>() != null)
        {
            if (m_Team != col.gameObject.GetComponent<Actor>().m_eTeam)
            {
                // Zeroing m_dir halts movement in the base Update while removal waits out the 0.3
                // s minimum age.
                m_dir = new Vector3(0, 0, 0);

                Actor targetActor = col.gameObject.GetComponent<Actor>();

                if (targetActor != null)
                {
                    //공격 범위내의 적을 찾아냄
                    List<Actor> lstMonster = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
                    // The struck actor is at distance 0 from itself, so it is damaged too whenever
                    // m_AttackRange is above 0 and it passes the filters.
                    for (int i = 0; i < lstMonster.Count; i++)
                    {
                        if (lstMonster[i].m_eTeam == cSkillDamageInfo.goShotter.GetComponent<Actor>().m_eTeam)
                            continue;

                        if (!lstMonster[i].gameObject.activeInHierarchy)
                            continue;

                        if (lstMonster[i].IsActorState(E_ACTOR_STATE.Death))
                            continue;

                        Vector3 dir = (lstMonster[i].transform.position - targetActor.transform.position);
                        // The distance ignores height. For example, an offset of (3, 5, 4) gives
                        // 5, which is inside a range of 6.
                        float mag = Mathf.Sqrt(dir.x * dir.x + dir.z * dir.z);
                        if (mag < m_AttackRange)
                        {
                            if (cSkillDamageInfo != null)
                            {
                                float currDamage = cSkillDamageInfo.Damage;

                                // Damage is calculated against the struck actor for every victim.
                                // The base value is then restored so the next victim starts from
                                // it.
                                cSkillDamageInfo.Damage = targetActor.GetDamageCalc((int)cSkillDamageInfo.Damage, ref cSkillDamageInfo.bCritical, cSkillDamageInfo.DamageType, cSkillDamageInfo.goShotter, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue);

                                lstMonster[i].GetComponent<Actor>().OnSkillDameage(cSkillDamageInfo);

                                cSkillDamageInfo.Damage = currDamage;
                            }
                            else
                            {
                                bool isCritical = false;
                                float m_KnockDist = goShotter.GetComponent<Actor>().m_KnockDist;
                                float m_DownPw = goShotter.GetComponent<Actor>().m_DownPw;
                                Vector3 m_vAtkPos = goShotter.transform.forward;

                                // The plain-damage path also calculates damage against the struck
                                // actor and applies the result to each actor in range.
                                float fDamage = targetActor.GetDamageCalc((int)m_dameage, ref isCritical, m_damagetype, goShotter);
                                lstMonster[i].GetComponent<Actor>().OnDamage(fDamage, isCritical, m_KnockDist, m_DownPw, m_vAtkPos, goShotter);
							lstMonster[i].GetComponent<Actor>().OnDameageEffect(this.transform.position);
                            }
                        }
                    }

                    // Removal is requested even when no actor was in range.
                    removeobject();
                
                }
            }
        }
    }
}
