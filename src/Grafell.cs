/*
 * Boss that builds its summon pool on Init, knocks back nearby opponents with skill02 and
 * activates a free summon with skill03. UpdateAttack acts only in the FSM's Attack state and
 * completes the attack when the clip is missing or finished.
 */
using System.Collections.Generic;
using UnityEngine;

public class Grafell : Enemy
{
	public override void Init()
	{
		base.Init();
		if (!(m_Data == null))
		{
			int summonMobCnt = m_Data.SummonMobCnt;
			int summonMobID = m_Data.SummonMobID;
			CreateSummonMonster(base.gameObject, summonMobCnt, summonMobID);
		}
	}

	public override void Update()
	{
		base.Update();
	}

	public override void UpdateAttack()
	{
		if (!(m_ai.ActiveStateName == "Attack"))
		{
			return;
		}
		string animationName = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
		// Unlike the other enemies here, an unknown clip ends the attack at once instead of
		// waiting.
		if (animationName == null)
		{
			m_ai.SendEvent("ATTACK_COMPLETED");
		}
		else if (!animControler.IsPlaying(animationName))
		{
			m_ai.SendEvent("ATTACK_COMPLETED");
		}
	}

	private void OnSkill_02()
	{
		bossskill skillfromanimation = m_skills.getskillfromanimation("skill02");
		if (skillfromanimation != null && skillfromanimation.mobskilldata != null)
		{
			float damage = m_fWeaponDamage * skillfromanimation.mobskilldata.damagerate * 0.01f;
			List<Actor> allActor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
			if (allActor != null)
			{
				for (int i = 0; i < allActor.Count; i++)
				{
					if (allActor[i].m_eTeam == m_eTeam)
					{
						continue;
					}
					if (!allActor[i].gameObject.activeInHierarchy)
					{
						continue;
					}
					float x = base.transform.position.x - allActor[i].transform.position.x;
					float z = base.transform.position.z - allActor[i].transform.position.z;
					// Half the ground distance is compared with attackrage, so the real reach is
					// twice attackrage: with attackrage 5, opponents up to 10 units away are hit.
					float halfDistance = Mathf.Sqrt(x * x + z * z) * 0.5f;
					if (!(halfDistance <= skillfromanimation.mobskilldata.attackrage))
					{
						continue;
					}
					SkillDamageInfo skillDamageInfo = new SkillDamageInfo();
					skillDamageInfo.Set(skillfromanimation, base.gameObject, m_eTeam, damage, base.gameObject.transform.forward);
					if ((bool)allActor[i])
					{
						bool bAvoidStrike = false;
						skillDamageInfo.Damage = allActor[i].GetDamageCalc(damage, ref bAvoidStrike, skillDamageInfo.DamageType, base.gameObject, skillDamageInfo.eEffectType, skillDamageInfo.nEffectLifeTime, skillDamageInfo.nEffectValue);
						// Turns the victim to face Grafell at the victim's own height and sets its
						// knockbackdistance from the skill before applying the hit.
						allActor[i].transform.LookAt(new Vector3(base.transform.position.x, allActor[i].transform.position.y, base.transform.position.z));
						allActor[i].GetComponent<Actor>().knockbackdistance = skillfromanimation.mobskilldata.knockbackdist;
						allActor[i].OnSkillDameage(skillDamageInfo, true, true);
					}
				}
			}
		}
	}

	private void OnSkill_03()
	{
		GameObject canUseSummonObject = GetCanUseSummonObject();
		// Returns early when no summon object is free.
		if (canUseSummonObject == null)
		{
			return;
		}
		Enemy summonEnemy = canUseSummonObject.GetComponent<Enemy>();
		InitSummonEnmey(summonEnemy);
		StartCoroutine(DelaySummonMobStart(summonEnemy));
	}
}
