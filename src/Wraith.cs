/*
 * Wraith, an Enemy with a buff that also makes it half transparent for 5 seconds and a beam
 * skill02 that damages the current target and keeps a line effect drawn to it. The line object is
 * destroyed when the attack animation ends, when the AI's attack is no longer skill02, or when the
 * AI is in the Die state.
 */
using UnityEngine;

public class Wraith : Enemy
{
	/// <summary>
	/// Beam effect object; null until OnSkill_02 spawns one.
	/// </summary>
	private GameObject m_LineRenderer;

	public GameObject m_TempTarget;

	public override void Update()
	{
		base.Update();
		if (m_ai.GetComponent<EnemyAi>().attackanimationname != "skill02" && m_LineRenderer != null)
		{
			Object.Destroy(m_LineRenderer);
		}
		if (m_ai.ActiveStateName == "Die" && m_LineRenderer != null)
		{
			Object.Destroy(m_LineRenderer);
		}
	}

	public override void BeginAttack()
	{
	}

	public override void UpdateAttack()
	{
		if (m_hp <= 0f)
		{
			m_ai.SendEvent("DIE");
			return;
		}
		string animationName = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
		if (animationName == null)
		{
			return;
		}
		if (!animControler.IsPlaying(animationName))
		{
			if (animationName == "skill02" && m_LineRenderer != null)
			{
				Object.Destroy(m_LineRenderer);
			}
			m_ai.SendEvent("ATTACK_COMPLETED");
		}
		else if (animationName == "skill02")
		{
			lookenemy();
			if (m_LineRenderer != null && m_target != null)
			{
				// The end at index 1 stays on the effect's own position and index 0 follows the
				// target, flattened to the effect's height so the beam stays level.
				m_LineRenderer.GetComponent<LineRenderer>().SetPosition(1, m_LineRenderer.transform.position);
				m_LineRenderer.GetComponent<LineRenderer>().SetPosition(0, new Vector3(m_target.transform.position.x, m_LineRenderer.transform.position.y, m_target.transform.position.z));
			}
		}
	}

	private void OnSkill_01()
	{
		bossskill skillani = m_skills.getskillfromanimation("skill01");
		CheckMyBuff(skillani);
		// Only alpha changes, to 0.5; ReturnBaseColor is started with 5 seconds.
		BodyColor = new Color(BodyColor.r, BodyColor.g, BodyColor.b, 0.5f);
		setcolor(BodyColor);
		StartCoroutine(ReturnBaseColor(5f));
	}

	private void OnSkill_02()
	{
		bossskill skillAni = m_skills.getskillfromanimation("skill02");
		Transform[] effectposition = GetComponent<EffectChild>().effectposition;
		string[] effects = GetComponent<EffectChild>().effects;
		if (m_target != null)
		{
			// Buff rate adds to the skill's percent rate: weapon 100, rate 120 and buff 30 give
			// 150.
			float damage = m_fWeaponDamage * (skillAni.mobskilldata.damagerate + m_fAddBuffWeaponDamageRate) * 0.01f;
			SkillDamageInfo skillDamageInfo = new SkillDamageInfo();
			skillDamageInfo.Set(skillAni, base.gameObject, m_eTeam, damage, base.gameObject.transform.forward);
			bool isCri = false;
			skillDamageInfo.Damage = m_target.GetComponent<Actor>().GetDamageCalc(damage, ref isCri, skillDamageInfo.DamageType, base.gameObject, skillDamageInfo.eEffectType, skillDamageInfo.nEffectLifeTime, skillDamageInfo.nEffectValue);
			m_target.GetComponent<Actor>().OnSkillDameage(skillDamageInfo, true, true);
			m_LineRenderer = BiSingleton<EffectMgr>.Instance.GetEffect(effects[0], effectposition[0].position, Quaternion.identity, true);
			m_LineRenderer.layer = LayerMask.NameToLayer("GoInDungeon");
		}
	}
}
