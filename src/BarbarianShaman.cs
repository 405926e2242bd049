/*
 * BarbarianShaman is a support enemy. Skill01 fires a FireBall ShotObject along the shaman's
 * facing. Skill02 heals the same-team ally with the lowest HP among those below full HP. Skill03
 * applies skill03's buff to every active same-team actor. UpdateAttack keeps the shaman facing the
 * enemy while skill01 plays, and sends ATTACK_COMPLETED when the animation stops.
 */
using UnityEngine;
using System.Collections.Generic;

public class BarbarianShaman : Enemy
{
    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }
    public override void UpdateAttack()
    {
        string pName = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);

        if (null == pName)
            return;
        if (!animation.isPlaying)
        {
            m_ai.SendEvent("ATTACK_COMPLETED");
        }
        else
        {
            if (pName == "skill01")
            {
                lookenemy();
            }
        }

    }
    void OnSkill_01()
    {
        bossskill skill = m_skills.getskillfromanimation("skill01");

        GameObject effect_ob = EffectMgr.Instance.GetEffect("FireBall", true);
        // The ball is spawned at half the CharacterController height above the shaman's position.
        effect_ob.transform.position = new Vector3(transform.position.x, transform.position.y + m_CharacterController.height * 0.5f, transform.position.z);
        effect_ob.transform.localRotation = transform.localRotation;
        effect_ob.layer = LayerMask.NameToLayer("GoInDungeon");
		
        Vector3 forward = transform.forward;

        ShotObject script = effect_ob.GetComponent<ShotObject>();
        script.enabled = true;
        script.m_dir = new Vector3(forward.x, 0.0f, forward.z);
        script.m_speed = 8.0f;
        script.crashtype = "Player";
        script.goShotter = gameObject;
        // The ball carries raw weapon damage, with no skill damage rate applied.
        script.m_dameage = m_fWeaponDamage;

        Quaternion rot = new Quaternion(0, 0, 0, 0);
        // This replaces the rotation copied from the shaman, using the negated Atan2 of forward's
        // z and x.
        rot.eulerAngles = new Vector3(0, -Mathf.Atan2(forward.z, forward.x) * 180 / Mathf.PI, 0);
        effect_ob.transform.localRotation = rot;
    }
    void OnSkill_02()
    {
        bossskill skill = m_skills.getskillfromanimation("skill02");

        List<Actor> LstAcotr = ZoneMng.Instance.GetAllActor(false);
        // The very large start value means any damaged ally's HP is lower. Actors at or above full
        // HP are skipped, so when no ally is hurt, no heal happens.
        float min = 1000000000000.0f;
        Actor targetActor = null;
        for (int i = 0; i < LstAcotr.Count; i++)
        {
            if (LstAcotr[i].m_eTeam != m_eTeam) continue;
            if (LstAcotr[i].m_hp >= LstAcotr[i].m_fullhp) continue;
            if (LstAcotr[i].gameObject.activeInHierarchy == false) continue;

            if (min > LstAcotr[i].m_hp)
            {
                min = LstAcotr[i].m_hp;
                targetActor = LstAcotr[i];
            }
        }

        if (targetActor != null)
        {
            // The first three effect types from the skill data are passed to CheckRecoverySkill,
            // along with the skill's effect lifetime and value.
            E_SKILL_EFFECT_TYPE[] effecttype = new E_SKILL_EFFECT_TYPE[3];
            for (int i = 0; i < 3; i++) effecttype[i] = (E_SKILL_EFFECT_TYPE)skill.mobskilldata.effecttype[i];
            targetActor.CheckRecoverySkill(effecttype, skill.mobskilldata.effectlifetime, skill.mobskilldata.effectvalue);
        }

    }
    void OnSkill_03()
    {
        bossskill skill = m_skills.getskillfromanimation("skill03");


        List<Actor> LstAcotr = ZoneMng.Instance.GetAllActor(false);
        for (int i = 0; i < LstAcotr.Count; i++)
        {
            if (LstAcotr[i].m_eTeam != m_eTeam) continue;
            if (LstAcotr[i].gameObject.activeInHierarchy == false) continue;

            SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
            // Damage is 0 because this info only carries the skill for CheckBuff.
            cSkillDamageInfo.Set(skill, gameObject, m_eTeam, 0.0f, gameObject.transform.forward);
            LstAcotr[i].CheckBuff(cSkillDamageInfo);
        }
    }

}
