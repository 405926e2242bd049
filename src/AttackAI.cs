/*
 * Drives the player automatically in combat. Each fixed step, PrevLoop may fire a skill by marking
 * its key as pressed in gamemanager.keystatus. Each frame, Loop either starts a basic attack on
 * enemies in attack range or walks toward the nearest monster of the current zone, using the
 * NavMesh path following inherited from BaseAI. Per-skill timers in mUserSkill count up every
 * frame and drop to 0 when the skill is fired, so the skill left unused longest is tried first.
 * mMoveTarget and mMovePos hold the chase target and where it stood when the path was last
 * computed, and Reset clears both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LitJson;

class AttackAI : BaseAI {

	/// <summary>
	/// Keyed by skill engname. curcooltime in each entry grows with elapsed time and is set to 0
	/// when the AI fires that skill.
	/// </summary>
	Dictionary<string, AiSkillInfo> mUserSkill = new Dictionary<string, AiSkillInfo>();

	Actor		mMoveTarget;
	Vector3		mMovePos;
	/// <summary>
	/// Skill data at the local player's level, fetched when a skill is fired. UpdateMage reads its
	/// range and name from here, and it is cleared whenever the AI switches to chasing or to a
	/// basic attack.
	/// </summary>
	skillinfo	mCurrentSkill;

	public AttackAI()
	{
	}

	public override void Init(Player user)
	{
		// The type is set before base.Init so that AutoPlay can match this instance to
		// AI_TYPE.Att.
		mMyType		= AutoPlay.AI_TYPE.Att;
		base.Init(user);

		InitSkill();
	}

	public override void Open()
	{
		Reset();

		base.Open();
	}

	protected override void Reset()
	{
		mMoveTarget	= null;
		mMovePos	= Vector3.zero;

		base.Reset();
	}

	/// <summary>
	/// Skill table settup
	/// </summary>
	void InitSkill()
	{
		// Only the first entry for each engname is kept, and later duplicates are ignored.
		foreach (skillinfo pSkill in gamemanager.Instance.skillinfoList)
		{
			if (pSkill == null) continue;

			if (mUserSkill.ContainsKey(pSkill.engname) == false)
			{
				// area, delay_Time, cooldown, effect_life 는 임시임
				mUserSkill.Add(pSkill.engname, new AiSkillInfo(pSkill.attackrange[0], pSkill.attackrange[1],
																				0, 0,
																				pSkill.Cooltime, pSkill.ConsumeValue[0],
																				pSkill.id, 0, pSkill.engname));
			}
		}
	}

	/// <summary>
	/// Returns the name of a skill to fire now, or an empty string. Candidates are ordered from the
	/// largest curcooltime to the smallest, and a timer of exactly 0 (just fired) is skipped. A
	/// skill qualifies when some enemy lies inside its range on the horizontal plane, the user can
	/// use skills and is not NoAttack, gamemanager.IsCoolTime is true for it, and current MP plus
	/// its first consume value is not negative. On success the user is turned to face that enemy.
	/// </summary>
	string FindUseSkill()
	{
        if (mUserSkill.Count == 0 || mUser.IsBuff(E_BUFF_TYPE.Silence)) {
            return string.Empty;
        }

        List<AiSkillInfo> tempSkill = new List<AiSkillInfo>();
		for(int i = 0; i < mUserSkill.Count; i++)
		{
			KeyValuePair<string, AiSkillInfo> ptemp = mUserSkill.ElementAt(i);
			tempSkill.Add(ptemp.Value);
		}
		tempSkill.Sort(delegate(AiSkillInfo lhs, AiSkillInfo rhs) {
			return (lhs.curcooltime > rhs.curcooltime) ? -1 : 1;
		}); 

		List<Actor>	pList = GetOtherActor();
		for (int j = 0; j < tempSkill.Count; j++)
		{
			AiSkillInfo pSkill = tempSkill[j];
			if (pSkill.curcooltime == 0)	continue;

			for (int i = 0; i < pList.Count; i++)
			{
				// 범위 확인
				float fTempDist = Vector3.Distance(new Vector3(mUser.transform.position.x, 0f, mUser.transform.position.z), new Vector3(pList[i].transform.position.x, 0f, pList[i].transform.position.z));
				// The range bounds are inclusive. With attackrange {2, 8}, an enemy 8 units away
				// passes, while one at 1.5 or 8.5 is skipped.
				if (pSkill.attackrange[0] > fTempDist || pSkill.attackrange[1] < fTempDist)	
					continue;

				if (mUser.IsCanSkill() && !mUser.IsActorState(E_ACTOR_STATE.NoAttack))
				{
					int nSkillIdx = 0;
					// Finds this skill's index in the global table by name. If several entries
					// share the name, the last one wins.
					for (int k = 0; k < gamemanager.Instance.skillinfoList.Count; k++)
					{
						if (gamemanager.Instance.skillinfoList[k] == null) continue;
						if(pSkill.skillName	== gamemanager.Instance.skillinfoList[k].engname)
						{
							nSkillIdx = k;
						}
					}
					if (gamemanager.Instance.IsCoolTime(gamemanager.Instance.skillinfoList[nSkillIdx].engname) == true)
					{
						mUser.CancelBaseAttack();
						string szSkill = gamemanager.Instance.skillinfoList[nSkillIdx].engname;
						skillinfo	pInfo = DataLoader.m_CharacterSkill.GetSkillInfoByLevel (gamemanager.Instance.localplayer, szSkill);
						if(pInfo != null)
						{
							// Example: with m_mp 30 and a consume value of -20 the sum is 10 and
							// the skill is chosen; with -40 the sum is -10 and the search moves
							// on.
							float fUserMp = mUser.m_mp + pInfo.ConsumeValue[0];
							if (fUserMp >= 0) 
							{
								mUser.transform.LookAt(new Vector3(pList[i].transform.position.x, mUser.transform.position.y, pList[i].transform.position.z));
								return pSkill.skillName;
							}
						}
					}
				}
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Called from AutoPlay.FixedUpdate. Does nothing while the pad is in use. Otherwise it updates
	/// job-specific behaviour and then, only when the user is Idle or Moving, fires the skill
	/// chosen by FindUseSkill.
	/// </summary>
	public override void PrevLoop()
	{
		if (AutoPlay.IsUserControl() == true)
			return;

		// These calls run before the Idle/Move check because the Mage beam handling must act while
		// the user is in its beam action.
		UpdateBerserker();
		UpdateGuadian();
		UpdateHunter();
		UpdateMage();

		
		if (mUser.m_action != Actor.Action.Idle && mUser.m_action != Actor.Action.Move)
			return;

		string szUseSkillName = FindUseSkill();
		if (szUseSkillName != string.Empty)
		{
			mCurrentSkill						= DataLoader.m_CharacterSkill.GetSkillInfoByLevel (gamemanager.Instance.localplayer, szUseSkillName);

			gamemanager.Instance.keystatus[szUseSkillName] = gamemanager.keyStatus.Press;
			// Zeroing the timer keeps this skill out of FindUseSkill until UpdateCoolTime next
			// adds time to it.
			mUserSkill[szUseSkillName].curcooltime	= 0;

			if (mUser.animation.GetClip(szUseSkillName) != null)
				mUser.skillLenth = mUser.animation[szUseSkillName].length;

			// Reset ends the current path leg, so the user is not slid along the path while the
			// skill plays.
			Reset();
		}

		base.PrevLoop();
	}

	public override void Loop()
	{
		// Timers advance even while the user is busy, because this call comes before the action
		// check.
		UpdateCoolTime();

		// 가만히 서 있을 때만 탐색
		if (mUser.m_action != Actor.Action.Idle && mUser.m_action != Actor.Action.Move)
			return;
		
        bool isAttackEnable = IsAttackEnable();
		// A chase target is looked up only when nothing is in attack range.
		Actor targetActor	= (isAttackEnable == true) ? null : IsMoveActor();

		//길 갱신
		if (mMoveTarget == null || mMoveTarget != targetActor)
		{
			if (isAttackEnable == false && targetActor != null)
			{
				// 타겟이 바뀌었다면 타겟 방향으로 이동
				mCurrentSkill		= null;
				mMovePos			= Vector3.zero;
				mMoveTarget			= targetActor;
			}
		}

		if (isAttackEnable == true)
		{
			mCurrentSkill			= null;
			// BeginAttack resets movement, so the user stops before the basic attack starts.
			BeginAttack();
		}

		float fResetUpdatePathDist = 1f;
		//적의 위치가 바뀌었을 경우 길 정보 갱신.
		if (isAttackEnable == false && mMoveTarget != null && Vector3.Distance(mMovePos, mMoveTarget.transform.position) > fResetUpdatePathDist && mIsMove == true)
		{
			mMovePos = mMoveTarget.transform.position;
			UpdatePath(mUser.transform.position, mMovePos);
		}
		//paht 정보가 없는 경우 다시 path 정보 update.
		else if(isAttackEnable == false && mIsMove == false && mMoveTarget != null)
		{
			mMovePos = mMoveTarget.transform.position;
			UpdatePath(mUser.transform.position, mMovePos);
		}
		//모든 조건이 만족하지 않을 경우 Move Animation 중지
		else if(isAttackEnable == false && mIsMove == false && !mUser.animation.IsPlaying("idle01"))
		{
			mCurrentSkill = null;
			mUser.SetAction(Actor.Action.Idle);
		}

		


		// base.Loop moves the user along the current path leg.
		base.Loop();
	}

	/// <summary>
	/// While the Mage is in its AcaneBeam action, aims the beam at the closest enemy whose flat
	/// distance lies within the current skill's range. It releases the skill key once
	/// currentLazeTime exceeds 3 or no enemy remains in range.
	/// </summary>
	void UpdateMage()
	{
		Mage pMage = mUser as Mage;

		if (pMage == null || mCurrentSkill == null) return;

		if (pMage.m_action == Actor.Action.AcaneBeam)
		{
			List<Actor>	pList = GetOtherActor();
			List<Actor> pTargetList = new List<Actor>();
			
			for (int i = 0; i < pList.Count; i++)
			{
				float fTempDist = Vector3.Distance(new Vector3(mUser.transform.position.x, 0f, mUser.transform.position.z), new Vector3(pList[i].transform.position.x, 0f, pList[i].transform.position.z));
				
				if (mCurrentSkill.attackrange[0] > fTempDist || mCurrentSkill.attackrange[1] < fTempDist)
					continue;

				pTargetList.Add(pList[i]);
			}
			
			//	대상을 가까운 순으로 정렬.
			if (pTargetList.Count > 0)
			{
				pTargetList.Sort(delegate(Actor lhs, Actor rhs) {
					return Vector3.Distance(mUser.transform.position, lhs.transform.position).CompareTo(Vector3.Distance(mUser.transform.position, rhs.transform.position));
				}); 
				
				pMage.m_target = pTargetList[0].gameObject;
				pMage.lookenemy();
			}
			
			if (pMage.currentLazeTime > 3f || pTargetList.Count == 0)
			{
				// Assigning through the indexer would add a missing key, so the release is written
				// only for a key that already exists.
				if (gamemanager.Instance.keystatus.ContainsKey(mCurrentSkill.engname) == true)
				{
					gamemanager.Instance.keystatus[mCurrentSkill.engname] = gamemanager.keyStatus.Release;
				}
			}
		}
	}

	void UpdateGuadian()
	{
		Guardian pGuadian = mUser as Guardian;

		if (pGuadian == null) return;
	}

	void UpdateHunter()
	{
		Hawkeye pHawkeye = mUser as Hawkeye;

		if (pHawkeye == null) return;
	}

	void UpdateBerserker()
	{
		Berserker pBerserker = mUser as Berserker;

		if (pBerserker == null) return;
	}

	void BeginAttack()
	{
		Reset();
		mUser.beginAttack1();
	}

	/// <summary>
	/// update CoolTime
	/// </summary>
	void UpdateCoolTime()
	{
		if (mUserSkill.Count == 0)	return;

		foreach (KeyValuePair<string, AiSkillInfo> pAI in mUserSkill)
		{
			// Each timer gains the frame time. At 60 frames per second that is about 0.0167 per
			// frame.
			pAI.Value.curcooltime += Time.deltaTime;
		}
	}

	/// <summary>
	/// True when at least one living, active enemy of another team is closer than AtkRange on the
	/// flat plane and the job-specific check passes. A Mage fails only if its current target is
	/// dead, Guardian and Berserker need a non-empty target list, and Hunter needs a target. Other
	/// job values pass on the distance test alone.
	/// </summary>
	bool IsAttackEnable()
	{
		List<Actor>	pList = GetOtherActor();
		float fMyAttackRange = mUser.m_CharStatusData.AtkRange;
		int nActiveObjectCount = 0;
		for (int i = 0; i < pList.Count; i++)
		{
			// 같은 높이로 계산함!
			float fTempDist = Vector3.Distance(new Vector3(pList[i].transform.position.x, 0f, pList[i].transform.position.z), new Vector3(mUser.transform.position.x, 0f, mUser.transform.position.z));
			// The comparison is strict, so an enemy exactly at AtkRange is not counted.
			if (fTempDist < fMyAttackRange)
			{
				nActiveObjectCount++;
			}
		}

		if (nActiveObjectCount == 0) return false;

		switch (mUser.player)
		{
			case gamemanager.Job_Type.IS_JOB_MAGE:
			{
					Mage pMage = mUser as Mage;

					if (pMage.m_target != null && pMage.m_target.GetComponent<Actor>() != null && pMage.m_target.GetComponent<Actor>().m_hp <= 0)	return false;
			}
			break;
			
			case gamemanager.Job_Type.IS_JOB_GUARDIAN:
			{
					Guardian pGuardian = mUser as Guardian;

					if (pGuardian.m_target == null)							return false;				// 타겟이 없다면 패스
					if (pGuardian.m_target.Count == 0)						return false;				// 타겟이 없다면 패스
			}
			break;
			
			case gamemanager.Job_Type.IS_JOB_HUNTER:
			{
					Hawkeye pHawkeye = mUser as Hawkeye;

					if (pHawkeye.m_target == null)							return false;				// 타겟이 없다면 패스
			}
			break;

			case gamemanager.Job_Type.IS_JOB_BERSERKER:
				{
					Berserker pTarget = mUser as Berserker;

					if (pTarget.m_target == null)							return false;				// 타겟이 없다면 패스
					if (pTarget.m_target.Count == 0)						return false;				// 타겟이 없다면 패스
				}
				break;
		}

		return true;
	}

	/// <summary>
	/// Returns the nearest monster of the current zone by 3D distance, excluding NoTarget,
	/// invisible and dead ones, or null when the zone has none.
	/// </summary>
	Actor IsMoveActor()
	{
        List<Actor> pList    = GetCurZoneMonster(false);                                              // 주변의 모든 Actor를 가지고 온다.
        if (pList == null)
            return null;
        List<Actor> closeList = new List<Actor>();
        for (int i = 0; i < pList.Count; i++)
        {
            closeList.Add(pList[i]);
        }
		if (closeList.Count == 0)						// 주변에 Actor가 없다면 패스
			return null;

		closeList.Sort(delegate(Actor lhs, Actor rhs) {
			return Vector3.Distance(mUser.transform.position, lhs.transform.position).CompareTo(Vector3.Distance(mUser.transform.position, rhs.transform.position));
		}); 

		return closeList[0];
	}

	/// <summary>
	/// Adds fSec to every skill timer at once. With fSec 5, a skill just fired (timer 0) is no
	/// longer skipped by FindUseSkill and now ranks ahead of skills that have been unused for less
	/// than 5 seconds.
	/// </summary>
	public void DecCoolDownAll(float fSec)
	{
		foreach (KeyValuePair<string, AiSkillInfo> pAI in mUserSkill)
		{
			pAI.Value.curcooltime += fSec;
		}
	}
}
