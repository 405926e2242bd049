/*
 * A ShotObject variant for partner pets that damages enemies repeatedly while they stay inside its
 * trigger. Both the enter and stay callbacks go through Attack. Attack limits hits per enemy using
 * the AtkTic value of the shooter Pet's first skill at its current level. mCollList holds each
 * enemy GameObject's last hit time until OnTriggerExit drops it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShotObject4 : ShotObject
{

    /// <summary>
    /// Last hit time for each enemy GameObject. Entries are removed on exit, so an enemy that
    /// re-enters is treated as a fresh contact.
    /// </summary>
    Dictionary<GameObject, float> mCollList = new Dictionary<GameObject, float>();

    public ShotObject4()
    {

    }

    // Use this for initialization
    void Start()
    {
        // Halves the speed set on the component.
        m_speed *= 0.5F;
    }

    public override void OnTriggerEnter(Collider col)
	{
        Attack(col);
	}
    void OnTriggerStay(Collider col)
    {
        Attack(col);
    }

    void Attack(Collider col)
    {
        if (removeflag == true)
            return;

        if (goShotter == null)
            return;

        // A shooter without a Pet component means this shot never deals damage.
        Pet patner = goShotter.GetComponent<Pet>();
        if (patner == null)
            return;

        int skillID = patner.m_Data.SkillID[0];
        int skillLv = patner.m_SkillLV[0];
        PatnerActiveSkillData skillData = DataLoader.m_PatnerActiveSkillDataList.GetData(skillID, skillLv);
        float interval = skillData.AtkTic;


        if (col.gameObject.GetComponent<Actor>() != null)
        {
            if (m_Team != col.gameObject.GetComponent<Actor>().m_eTeam)
            {
                if (col.gameObject.GetComponent<Actor>().m_hp == 0)
                {
                    return;
                }
                float fLastUpdateTime = 0;
                // On first contact the out value stays 0, so the interval check below passes
                // unless Time.time is still below interval, and the actor is hit at once.
                if (!mCollList.TryGetValue(col.gameObject, out fLastUpdateTime))
                {
                    mCollList.Add(col.gameObject, Time.time);
                }
                // For example, with interval 0.5 and the last hit at 10.0, a stay call at 10.3
                // returns, while one at 10.6 hits and stores 10.6.
                if (fLastUpdateTime + interval > Time.time)
                {
                    return;
                }

                mCollList[col.gameObject] = Time.time;
                // Each hit slows the shot to 90% of its current direction length.
                m_dir *= 0.9f;

                //---------------------
                Actor targetActor = col.gameObject.GetComponent<Actor>();

                if (targetActor != null)
                {
                    if (cSkillDamageInfo != null)
                    {
                        float currDamage = cSkillDamageInfo.Damage;

                        cSkillDamageInfo.Damage = targetActor.GetDamageCalc((int)cSkillDamageInfo.Damage, ref cSkillDamageInfo.bCritical, cSkillDamageInfo.DamageType, cSkillDamageInfo.goShotter, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue);

                        if (fireballhit != null)
                        {
                            targetActor.OnSkillDameage(cSkillDamageInfo, false, true);
                            GameObject obj = GameObject.Instantiate(fireballhit, targetActor.transform.position, Quaternion.identity) as GameObject;
                            obj.GetComponent<HitEffect>().enabled = true;
                            obj.layer = LayerMask.NameToLayer("GoInDungeon");
                        }
                        else
                        {
                            targetActor.OnSkillDameage(cSkillDamageInfo);
                        }
                        // Restores the base value so the next hit or enemy is calculated from it,
                        // not from the last result.
                        cSkillDamageInfo.Damage = currDamage;
                    }
                    else
                    {
                        bool isCritical = false;
                        if (goShotter != null)
                        {
                            float m_KnockDist = goShotter.GetComponent<Actor>().m_KnockDist;
                            float m_DownPw = goShotter.GetComponent<Actor>().m_DownPw;
                            Vector3 m_vAtkPos = goShotter.transform.forward;


                            float fDamage = targetActor.GetDamageCalc((int)m_dameage, ref isCritical, m_damagetype, goShotter);
                            targetActor.OnDamage(fDamage, isCritical, m_KnockDist, m_DownPw, m_vAtkPos, goShotter);
                        }
                    }
                }
                //--------------------------


                if (isPenetrate == false)
                {
                    // A non-penetrating shot still ends after its first hit, so the per-enemy
                    // interval only matters when isPenetrate is set.
                    removeobject();
                }
            }
        }
    }
    private void OnTriggerExit(Collider col)
    {
        if (col.gameObject.GetComponent<Actor>() != null)
        {
            if (m_Team != col.gameObject.GetComponent<Actor>().m_eTeam)
            {
                // Allied actors never get entries, so only enemy entries need removing here.
                mCollList.Remove(col.gameObject);
            }
        }
    }
    class CollisionData
    {

        public float currentTime;
        public Actor actor;
    }
}
