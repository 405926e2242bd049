/*
 * Goblin shaman that builds its summon pool on Init, places a damaging effect above every nearby
 * opponent with skill01 and activates one summon with skill02. Attacks end when the chosen clip
 * stops playing.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoblinShaman : Enemy
{
	public override void Init()
	{
		base.Init();
		// Without m_Data no summons are created, so skill02 later finds none free.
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
			m_ai.SendEvent("ATTACK_COMPLETED");
		}
	}

	private void OnSkill_01()
	{
		int effectIndex = 0;
		// Only effects[0] is used; effectIndex never changes.
		Transform[] effectposition = GetComponent<EffectChild>().effectposition;
		string[] effects = GetComponent<EffectChild>().effects;
		bossskill skillfromanimation = m_skills.getskillfromanimation("skill01");
		if (skillfromanimation != null && skillfromanimation.mobskilldata != null)
		{
			float damage = m_fWeaponDamage * skillfromanimation.mobskilldata.damagerate * 0.01f;
			List<Actor> allActor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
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
				float distance = Vector3.Distance(base.transform.position, allActor[i].transform.position);
				// Strictly closer than SearchRange; each opponent gets its own effect 6 units
				// above it, and that effect deals the damage, so m_GoShooter must be set here
				// before the effect's Start runs.
				if (distance < skillfromanimation.mobskilldata.SearchRange)
				{
					GameObject effect = BiSingleton<EffectMgr>.Instance.GetEffect(effects[effectIndex], true);
					effect.GetComponent<GoblinShaman_Skill01>().m_GoShooter = base.gameObject;
					effect.transform.position = new Vector3(allActor[i].transform.position.x, allActor[i].transform.position.y + 6f, allActor[i].transform.position.z);
				}
			}
		}
	}

	private void OnSkill_02()
	{
		GameObject canUseSummonObject = GetCanUseSummonObject();
		// Returns early when no summon object is free.
		if (canUseSummonObject == null)
		{
			return;
		}
		Enemy summonEnemy = canUseSummonObject.GetComponent<Enemy>();
		// The summon is initialized before the coroutine receives it.
		InitSummonEnmey(summonEnemy);
		StartCoroutine(DelaySummonMobStart(summonEnemy));
	}
}
