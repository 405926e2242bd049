/*
 * Drives this enemy's attack state. Each attack update ends the attack once its clip stops, and
 * while skill01 plays the enemy keeps facing its enemy. OnSkill_01 hits the single nearest actor
 * found by ZoneMng, but only if that actor is also within the skill's SearchRange.
 */
using UnityEngine;

public class Heretic : Enemy
{ 
    public override void UpdateAttack ()
    {
        // GetAnimationName maps the AI's stored attack name to a clip name. A null result means
        // there is no clip, so the update does nothing this frame.
        string animationName = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
        if (animationName == null)
        {
            return;
        }
        // This is checked every frame, and once the clip stops, ATTACK_COMPLETED tells the AI to
        // leave the attack state.
        if (animControler.IsPlaying(animationName) == false)
        {
            m_ai.SendEvent("ATTACK_COMPLETED");
        }

        // update
        else
        {
            if (animationName == "skill01")
            {
                lookenemy();
            }
        }       
    }

    void OnSkill_01() {
        bossskill skill = m_skills.getskillfromanimation("skill01");

        if (skill != null && skill.mobskilldata != null)
        {
		    // The search uses attackrage as its radius while the hit check below uses SearchRange,
		    // so the target must satisfy both to take damage.
		    Actor target = BiSingleton<ZoneMng>.Instance.GetMinDistanceActor(this, skill.mobskilldata.attackrage);
            if (target == null) {
                return;
		    }
		
		    // The range check and the damage below both use the nearest actor.
		    if (Vector3.Distance(transform.position, target.gameObject.transform.position) <= skill.mobskilldata.SearchRange * 1.0f) 
            {
                // Damage is weapon damage scaled by a percentage: weapon 200, damagerate 150 and
                // buff rate 10 give 200 * 160 * 0.01 = 320.
                float dmg = m_fWeaponDamage  * (skill.mobskilldata.damagerate  + m_fAddBuffWeaponDamageRate)* 0.01f;
			    SkillDamageInfo info = new SkillDamageInfo();
                info.Set(skill, gameObject, m_eTeam, dmg, gameObject.transform.forward);
			    // Damage goes to the nearest actor found above, the same one that passed the range check.
			    target.OnSkillDameage(info, true, true);	
		    }     
        }
        else 
        {
            Debug.LogWarning("** cMobSkillData or cMobSkillData.mobskilldata is null");   
        }
		
	}
	
    void OnSkill_02()
    {

    }
}
