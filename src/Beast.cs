/*
 * An Enemy with three skill handlers and a growth effect. OnSkill_02 applies a self buff and
 * enters E_BIG_CHANGE, during which UpdateAttack enlarges the model toward 1.5 times its base
 * scale while skill02 plays. Update holds that state for 8 seconds, then lerps back for one second
 * and snaps to the scale saved in Init. OnSkill_01 spawns a lobbed Beast_Skill01 projectile, and
 * OnSkill_03 damages the actor returned by GetMinDistanceActor. Attack completion and death are
 * sent to m_ai as FSM events.
 */
using UnityEngine;

public class Beast : Enemy 
{
	public enum E_BIG_STATE
    {
		E_BIG_NONE   = 0,
		E_BIG_CHANGE,
		e_BIG_BACK
	}
	public Transform m_ShotDir;
	private E_BIG_STATE m_eBigState;
	/// <summary>
	/// Single timer shared by both phases; it is reset to zero at each phase change.
	/// </summary>
	private float m_CurChangeBigTime;
	private Vector3 m_BaseScale; 

	public override void Init()
    {
		base.Init ();

		// Captured after base.Init, so the shrink phase returns to the starting size.
		m_BaseScale = transform.localScale;
	}
	
	public override void Update()
    {
		base.Update();

		if(m_eBigState == E_BIG_STATE.E_BIG_CHANGE)
        {
			m_CurChangeBigTime += Time.deltaTime;
			// The enlarged size is kept for 8 seconds after skill02 fires before shrinking begins.
			if(m_CurChangeBigTime > 8.0f)
            {
				m_eBigState = E_BIG_STATE.e_BIG_BACK;
				m_CurChangeBigTime = 0;
			}
		}
		else if(m_eBigState == E_BIG_STATE.e_BIG_BACK)
        {
			m_CurChangeBigTime += Time.deltaTime;
			// Lerping by deltaTime closes a fraction of the remaining gap each frame, about 1.7%
			// at 60 frames per second, so the final snap below is needed to reach the exact base
			// scale.
			transform.localScale = Vector3.Lerp(transform.localScale,m_BaseScale,1.0f * Time.deltaTime);
			// The shrink phase ends after one second and settles the scale at the base size.
			if(m_CurChangeBigTime > 1.0f)
            {
				transform.localScale = m_BaseScale;
				m_CurChangeBigTime = 0;
				m_eBigState = E_BIG_STATE.E_BIG_NONE;
			}
		}
	}

	public override void BeginAttack()
    {
	}
	
	public override void UpdateAttack()
    {
		// Health is checked first, so a boss killed mid-attack goes to DIE instead of finishing
		// the attack.
		if(m_hp <= 0.0f)
        {	
			m_ai.SendEvent("DIE");
			return;						  
		}
		
		string animationname = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
		if(animationname == null)
			return;
			
		if(!animControler.IsPlaying(animationname))
        {
			m_ai.SendEvent("ATTACK_COMPLETED");
		}
		else
		{
			// Growth only happens while skill02 is still playing; the 8-second hold in Update then
			// keeps the size.
			if(animationname == "skill02")
            {
				transform.localScale = Vector3.Lerp(transform.localScale,m_BaseScale * 1.5f,1.0f * Time.deltaTime);
			}
		}
	}
	
	void OnSkill_01()
	{
		bossskill skill = m_skills.getskillfromanimation("skill01");
		if(skill != null && skill.mobskilldata != null)
        {
            // The shared skill data's SearchRange is overwritten to 5 before the target lookup.
            skill.mobskilldata.SearchRange = 5.0f;
			Actor enemyActor = BiSingleton<ZoneMng>.Instance.GetMinDistanceActor(this,skill.mobskilldata.SearchRange);
			if(enemyActor != null)
			{
				GameObject target= null;
				// Index 1 selects both the effect prefab name and its spawn point in EffectChild.
				int nEffectID = 1;
				Transform[] effectpos = GetComponent<EffectChild>().effectposition;
				string[] effects = GetComponent<EffectChild>().effects;
				target = BiSingleton<EffectMgr>.Instance.GetEffect(effects[nEffectID], effectpos[nEffectID].position, effectpos[nEffectID].rotation, true);
				target.layer = LayerMask.NameToLayer("GoInDungeon");
				Vector3 shotDir = m_ShotDir.transform.position - effectpos[nEffectID].position;
				shotDir.Normalize();
				target.transform.position = effectpos[nEffectID].position;
				target.GetComponent<Beast_Skill01>().m_dir = shotDir;
				target.GetComponent<Beast_Skill01>().m_Speed = 3.0f;
				target.GetComponent<Beast_Skill01>().m_LifeTime = 10.0f;
				target.GetComponent<Beast_Skill01>().m_eTeam = m_eTeam;
				target.GetComponent<Beast_Skill01>().m_TargetPos = enemyActor.transform.position;
				target.GetComponent<Beast_Skill01>().m_GoShooter = gameObject;
			}
			else
			{
				GameObject target= null;
				int nEffectID = 1;
				Transform[] effectpos = GetComponent<EffectChild>().effectposition;
				string[] effects = GetComponent<EffectChild>().effects;
				target = BiSingleton<EffectMgr>.Instance.GetEffect(effects[nEffectID], effectpos[nEffectID].position, effectpos[nEffectID].rotation, true);
				target.layer = LayerMask.NameToLayer("GoInDungeon");
				Vector3 shotDir = m_ShotDir.transform.position - effectpos[nEffectID].position;
				shotDir.Normalize();
				target.transform.position = effectpos[nEffectID].position;
				target.GetComponent<Beast_Skill01>().m_dir = shotDir;
				target.GetComponent<Beast_Skill01>().m_Speed = 3.0f;
				target.GetComponent<Beast_Skill01>().m_LifeTime = 10.0f;
				target.GetComponent<Beast_Skill01>().m_eTeam = m_eTeam;
				// Without a target, the projectile is aimed at a point 5 units in front of the
				// boss.
				target.GetComponent<Beast_Skill01>().m_TargetPos = transform.position + transform.forward * 5.0f;
				target.GetComponent<Beast_Skill01>().m_GoShooter = gameObject;
			}
		}
		else
		{
		}
	}

	void OnSkill_02()
	{
		bossskill skill = m_skills.getskillfromanimation("skill02");
		CheckMyBuff(skill);
		// Resetting the timer lets a repeated cast restart the full 8-second hold.
		m_CurChangeBigTime = 0;
		m_eBigState = E_BIG_STATE.E_BIG_CHANGE;
	}
	
	void OnSkill_03()
	{
		bossskill skill = m_skills.getskillfromanimation("skill03");
		
		System.Collections.Generic.List<Actor> actors = BiSingleton<ZoneMng> .Instance.GetAllActor(false);
		if(skill != null && skill.mobskilldata != null)
		{
            skill.mobskilldata.SearchRange = 5.0f;
			Actor enemyActor = BiSingleton<ZoneMng>.Instance.GetMinDistanceActor(this,skill.mobskilldata.SearchRange);
			if(enemyActor != null)
			{
				// Damage is weapon damage times the summed percentage rates; for example, 200 ×
				// (150 + 10) × 0.01 = 320.
				float fDamage = m_fWeaponDamage * (skill.mobskilldata.damagerate + m_fAddBuffWeaponDamageRate) * 0.01f;
				
				SkillDamageInfo inf = new SkillDamageInfo();
				inf.Set(skill, gameObject, m_eTeam, fDamage, gameObject.transform.forward);

                bool bDummy = false;
                // The value from GetDamageCalc replaces the damage set by inf.Set before it is
                // applied.
                inf.Damage = enemyActor.GetComponent<Actor>().GetDamageCalc(fDamage, ref bDummy, inf.DamageType, gameObject, inf.eEffectType, inf.nEffectLifeTime, inf.nEffectValue);
                enemyActor.GetComponent<Actor>().OnSkillDameage(inf, true, true);
            }
		}  
		else
		{
			
		}
	}
}
