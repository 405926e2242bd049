/*
 * Viper, an Enemy that spawns its summons when initialized and uses an indexed OnSkill: 0 buffs
 * itself from skill01, 1 and 2 both hit every actor within 8 units with skill02 data, and 3
 * activates an available summon. UpdateAttack sends DIE at zero hp, otherwise ATTACK_COMPLETED
 * once the attack animation stops.
 */
using System.Collections.Generic;
using UnityEngine;

public class Viper : Enemy
{
	public override void Init()
	{
		base.Init();
		// Summon count and monster id come from m_Data; when it is null no summons are created.
		if (m_Data != null)
		{
			int mobCnt = m_Data.SummonMobCnt;
			int monsterId = m_Data.SummonMobID;
			CreateSummonMonster(base.gameObject, mobCnt, monsterId);
		}
		else
		{
			UnityEngine.Debug.LogWarning("** m_Data is null");
		}
	}

	public override void UpdateAttack()
	{
		// Hp at or below zero sends DIE before any animation check.
		if (m_hp <= 0f)
		{
			m_ai.SendEvent("DIE");
			return;
		}
		string animationName = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
		if (animationName != null && !animControler.IsPlaying(animationName))
		{
			m_ai.SendEvent("ATTACK_COMPLETED");
		}
	}

	private void OnSkill(int index)
	{
		if (index == 0)
		{
			bossskill skillani = m_skills.getskillfromanimation("skill01");
			CheckMyBuff(skillani);
			return;
		}
		if (index == 1)
		{
			bossskill skillAni = m_skills.getskillfromanimation("skill02");
			// Damage for each actor is weapon damage times the percent rate; at weapon 120 and
			// rate 50 each actor takes 60 before GetDamageCalc.
			List<Actor> distanceActors = BiSingleton<ZoneMng>.Instance.GetDistanceActors(this, 8f);
			if (skillAni != null && skillAni.mobskilldata != null)
			{
				for (int i = 0; i < distanceActors.Count; i++)
				{
					float damage = m_fWeaponDamage * skillAni.mobskilldata.damagerate * 0.01f;
					SkillDamageInfo skillDamageInfo = new SkillDamageInfo();
					// Knockback uses Viper's own forward for every victim.
					skillDamageInfo.Set(skillAni, base.gameObject, m_eTeam, damage, base.gameObject.transform.forward);
					bool isCri = false;
					skillDamageInfo.Damage = distanceActors[i].GetComponent<Actor>().GetDamageCalc(damage, ref isCri, skillDamageInfo.DamageType, base.gameObject, skillDamageInfo.eEffectType, skillDamageInfo.nEffectLifeTime, skillDamageInfo.nEffectValue);
					distanceActors[i].GetComponent<Actor>().OnSkillDameage(skillDamageInfo, true, true);
				}
			}
			else
			{
				UnityEngine.Debug.LogWarning("** cMobSkillData or cMobSkillData.mobskilldata is null");
			}
			return;
		}
		// Index 2 repeats the index 1 area hit with the same skill02 data and 8-unit radius.
		if (index == 2)
		{
			bossskill skillAni = m_skills.getskillfromanimation("skill02");
			List<Actor> distanceActors = BiSingleton<ZoneMng>.Instance.GetDistanceActors(this, 8f);
			if (skillAni != null && skillAni.mobskilldata != null)
			{
				for (int j = 0; j < distanceActors.Count; j++)
				{
					float damage = m_fWeaponDamage * skillAni.mobskilldata.damagerate * 0.01f;
					SkillDamageInfo skillDamageInfo = new SkillDamageInfo();
					skillDamageInfo.Set(skillAni, base.gameObject, m_eTeam, damage, base.gameObject.transform.forward);
					bool isCri = false;
					skillDamageInfo.Damage = distanceActors[j].GetComponent<Actor>().GetDamageCalc(damage, ref isCri, skillDamageInfo.DamageType, base.gameObject, skillDamageInfo.eEffectType, skillDamageInfo.nEffectLifeTime, skillDamageInfo.nEffectValue);
					distanceActors[j].GetComponent<Actor>().OnSkillDameage(skillDamageInfo, true, true);
				}
			}
			else
			{
				UnityEngine.Debug.LogWarning("** cMobSkillData or cMobSkillData.mobskilldata is null");
			}
			return;
		}
		if (index == 3)
		{
			// Returns without effect when no summon object is available; otherwise the summon is
			// initialized and started after a delay by coroutine. Indices other than 0 to 3 do
			// nothing.
			GameObject canUseSummonObject = GetCanUseSummonObject();
			if (canUseSummonObject == null)
			{
				return;
			}
			Enemy m_Script_SummonEnemy = canUseSummonObject.GetComponent<Enemy>();
			InitSummonEnmey(m_Script_SummonEnemy);
			StartCoroutine(DelaySummonMobStart(m_Script_SummonEnemy));
		}
	}
}
