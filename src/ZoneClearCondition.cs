/*
 * Decides whether a zone's clear goals are met and reports the outcome through ZoneMng. Each
 * ClearContionValue describes one goal, with comma-separated mob ids in m_SubValue[0] and required
 * counts in the later slots. Progress counters live in six ZoneArchive slots, addressed by an
 * entry's position in m_ClearConditionList. CheckZoneClearCondition combines the entries with AND
 * or OR, folds in the zone timer for TimeAttack and TimeDeffece goals, sets m_eSuccess, opens the
 * zone block on success and asks the dungeon-level condition to recheck. CheckClearCondition is
 * virtual, so a subclass can change how one entry is judged.
 */
using System.Collections.Generic;
using UnityEngine;


public class ClearContionValue
{
	public bool m_bAnd = false;			// true-- and, false--or
	public EZoneClearCondition m_eZoneClearCondition = EZoneClearCondition.MonsterAllKill;
	/// <summary>
	/// Slot 0 holds comma-separated mob ids, slot 1 the kill count for Static_Monster and slot 2
	/// the item count for GetItem; int.Parse throws on non-numeric text.
	/// </summary>
	public string[] m_SubValue = new string[3] { "0", "0", "0" };
}

class ClearConditonMsg
{
	EZoneClearCondition eType;
}

// 클리어조건의 속성을 가지고 있는 클래스.
public class ZoneClearCondition : ObjectInfo
{
	/// <summary>
	/// Also sizes aArchive, so its value at construction fixes the array length.
	/// </summary>
	public static int MAX_CLEAR_GOAL_CNT = 6;
	public EClearCondition m_eClearCondition;
	private E_ZONE_SUCCESS m_eSuccess;

	public List<ClearContionValue> m_ClearConditionList = new List<ClearContionValue>();

	public E_ZONE_SUCCESS eSucces
	{
		get { return m_eSuccess; }
		set { m_eSuccess = value; }
	}

	/// <summary>
	/// Archive slot i pairs with m_ClearConditionList[i], because GetIndex returns the list
	/// position.
	/// </summary>
	private ZoneArchive[] aArchive = new ZoneArchive[MAX_CLEAR_GOAL_CNT];

	public ZoneClearCondition()
	{
		// Filling every slot means GetArchive never returns null for indexes 0 to 5.
		for (int i = 0; i < MAX_CLEAR_GOAL_CNT; ++i)
		{
			aArchive[i] = new ZoneArchive();
		}
	}

	public ZoneArchive GetArchive(int nIndex)
	{
		// Indexes must be 0 to 5; there is no range check here.
		return aArchive[nIndex];
	}

	public int GetArchiveValue(int nIndex)
	{
		// Out-of-range indexes, including the -1 that GetIndex returns for no match, read as 0
		// progress.
		if (nIndex < 0 || MAX_CLEAR_GOAL_CNT <= nIndex)
			return 0;

		return aArchive[nIndex].nValue;
	}

	public bool SetArchiveValue(int nIndex, int nValue)
	{
		// Returns false and stores nothing for an index outside 0–5, such as a list position of 6
		// or more.
		if (nIndex < 0 || MAX_CLEAR_GOAL_CNT <= nIndex)
			return false;
		aArchive[nIndex].nValue = nValue;
		return true;
	}

	public ClearContionValue Get(EZoneClearCondition eZoneClearCondition, int nMobID)
	{
		for (int i = 0; i < m_ClearConditionList.Count; ++i)
		{
			ClearContionValue Value = m_ClearConditionList[i];

			if (Value.m_eZoneClearCondition == eZoneClearCondition)
			{
				// RemoveEmptyEntries lets "101,,102" parse as two ids; for nMobID 102 this entry
				// matches, and the first matching entry wins.
				string[] mobids = Value.m_SubValue[0].Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);

				for (int j = 0; j < mobids.Length; ++j)
				{
					if (int.Parse(mobids[j]) == nMobID)
					{
						return Value;
					}
				}
			}
		}
		return null;
	}

	public int GetIndex(EZoneClearCondition eZoneClearCondition, int nMobID)
	{
		for (int i = 0; i < m_ClearConditionList.Count; ++i)
		{
			ClearContionValue Value = m_ClearConditionList[i];

			if (Value.m_eZoneClearCondition == eZoneClearCondition)
			{
				string[] mobids = Value.m_SubValue[0].Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);

				for (int j = 0; j < mobids.Length; ++j)
				{
					if (int.Parse(mobids[j]) == nMobID)
					{
						// The list position also serves as the archive slot index.
						return i;
					}
				}
			}
		}
		return  -1;
	}

	// 제한시간을 가져올 때 사용한다.
	public ClearContionValue GetLimitTime()
	{
		for (int i = 0; i < m_ClearConditionList.Count; ++i)
		{
			var Value = m_ClearConditionList[i];

			// Only the first time entry is returned, whether TimeAttack or TimeDeffece.
			if (Value.m_eZoneClearCondition == EZoneClearCondition.TimeAttack || Value.m_eZoneClearCondition == EZoneClearCondition.TimeDeffece)
			{

				return Value;
			}
		}
		return null;
	}

	// 특정 Condition을 가지고 있는지 확인할 때 사용한다.
	public bool IsHaveClearCondition(EZoneClearCondition eEZoneClearCondition)
	{
		for (int i = 0; i < m_ClearConditionList.Count; ++i)
		{
			var Value = m_ClearConditionList[i];

			if (Value.m_eZoneClearCondition == eEZoneClearCondition)
			{

				return true;
			}
		}
		return false;
	}

	public void CheckZoneClearCondition()
	{
		bool bSucces = true;

		// Or 조건의 클리어 조건이 있는지 확인.
		bool bOrSubConditionCheck = false;

		// One entry with m_bAnd false switches the whole list to OR; the m_bAnd values of the
		// other entries are then ignored.
		for (int i = 0; i < m_ClearConditionList.Count; ++i)
		{
			var Value = m_ClearConditionList[i];
			if (!Value.m_bAnd)
			{
				bOrSubConditionCheck = true;
				break;
			}
		}

		// In the OR path one passing entry is enough.
		if (bOrSubConditionCheck)
		{
			bSucces = false;
			for (int i = 0; i < m_ClearConditionList.Count; ++i)
			{
				var Value = m_ClearConditionList[i];

				if (CheckClearCondition(Value))
				{
					bSucces = true;
					break;
				}
			}
		}
		else
		{
			// AND path: stops at the first failing entry. An empty list leaves bSucces true, so a
			// zone with no goals counts as met.
			for (int i = 0; i < m_ClearConditionList.Count; ++i)
			{
				var Value = m_ClearConditionList[i];

				bSucces = CheckClearCondition(Value);

				if (bSucces == false)
				{
					break;
				}
			}
		}

		// Time entries always pass CheckClearCondition, so in OR mode a time entry alone makes
		// bSucces true; the timer checks below then decide the result.
		bool bHaveTimeCondition = IsHaveTimeCondition();
		bool bTimeOver = GetTimeOver();
		bool bSuccessCaseTimeOver = GetSuccessCaseTimeOver();

		if (bHaveTimeCondition)
		{
			// TimeAttack rules apply when there is no TimeDeffece entry. Success before the timer
			// ends wins, failure once it ends loses, and both success after the end and failure
			// while it still runs set None.
			if (!bSuccessCaseTimeOver)
			{
				if (bSucces && !bTimeOver)
				{
					m_eSuccess = E_ZONE_SUCCESS.Success;

					BiSingleton<ZoneMng>.Instance.SetActiveZoneBlock(m_nZoneID, false);

					DungeonClearCondition dungeonClearCondition = BiSingleton<ZoneMng>.Instance.GetDungeonClearCondition();

					if (dungeonClearCondition)
					{
						dungeonClearCondition.CheckDungeonClearCondition();
					}

					return;
				}
				else if (!bSucces && bTimeOver)
				{
					m_eSuccess = E_ZONE_SUCCESS.Fail;

					DungeonClearCondition dungeonClearCondition = BiSingleton<ZoneMng>.Instance.GetDungeonClearCondition();

					if (dungeonClearCondition)
					{
						dungeonClearCondition.CheckDungeonClearCondition();
					}

					return;
				}
				else
				{
					m_eSuccess = E_ZONE_SUCCESS.None;
					return;
				}
			}
			else
			{
				// TimeDeffece rules: nothing is decided until the timer ends, then it is Success
				// if the goals hold and Fail otherwise; before that m_eSuccess keeps its value.
				if (bSucces && bTimeOver)
				{
					m_eSuccess = E_ZONE_SUCCESS.Success;

					BiSingleton<ZoneMng>.Instance.SetActiveZoneBlock(m_nZoneID, false);

					DungeonClearCondition dungeonClearCondition = BiSingleton<ZoneMng>.Instance.GetDungeonClearCondition();

					if (dungeonClearCondition)
					{
						dungeonClearCondition.CheckDungeonClearCondition();
					}
					return;
				}
				else if (!bSucces && bTimeOver)
				{
					m_eSuccess = E_ZONE_SUCCESS.Fail;

					DungeonClearCondition dungeonClearCondition = BiSingleton<ZoneMng>.Instance.GetDungeonClearCondition();

					if (dungeonClearCondition)
					{
						dungeonClearCondition.CheckDungeonClearCondition();
					}
					return;
				}
				else
				{
					return;
				}
			}
		}

		// Without time goals, success opens the block and rechecks the dungeon, but m_eSuccess is
		// not changed and failure does nothing.
		if (bSucces)
		{
			BiSingleton<ZoneMng>.Instance.SetActiveZoneBlock(m_nZoneID, false);

			DungeonClearCondition dungeonClearCondition = BiSingleton<ZoneMng>.Instance.GetDungeonClearCondition();

			if (dungeonClearCondition)
			{
				dungeonClearCondition.CheckDungeonClearCondition();
			}
		}
		return;
	}

	public virtual bool CheckClearCondition(ClearContionValue clearConditonValue)
	{
		switch (clearConditonValue.m_eZoneClearCondition)
		{
			case EZoneClearCondition.MonsterAllKill:
				{
					// Passes once ZoneMng reports zero or fewer living monsters in this zone.
					int AliveMonsterCount = BiSingleton<ZoneMng>.Instance.GetZoneAliveMonsterCount(m_nZoneID);

					if (AliveMonsterCount <= 0)
						return true;
				}
				break;
			case EZoneClearCondition.Static_Monster:
				{
					string[] mobids = clearConditonValue.m_SubValue[0].Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);

					// Only the first listed id is used to find the progress slot.
					int nMobID = int.Parse(mobids[0]);

					int nNeedKillCnt = int.Parse(clearConditonValue.m_SubValue[1]);

					// Progress is read from the ZoneClearCondition that ZoneMng holds for this
					// zone id. Example: SubValue {"205","3","0"} at list position 1 passes once
					// archive slot 1 reaches 3.
					ZoneClearCondition sameZoneClearCondition = BiSingleton<ZoneMng>.Instance.GetZoneClearCondition(m_nZoneID);

					int nArchiveIndex = sameZoneClearCondition.GetIndex(EZoneClearCondition.Static_Monster, nMobID);

					int nArchiveValue = sameZoneClearCondition.GetArchiveValue(nArchiveIndex);

					if (nArchiveValue >= nNeedKillCnt)
					{
						return true;
					}
				}
				break;
			case EZoneClearCondition.GetItem:
				{
					string[] mobids = clearConditonValue.m_SubValue[0].Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);

					int nMobID = int.Parse(mobids[0]);

					// Item goals take their required count from slot 2, not slot 1.
					int nNeedGetItemCnt = int.Parse(clearConditonValue.m_SubValue[2]);

					ZoneClearCondition sameZoneClearCondition = BiSingleton<ZoneMng>.Instance.GetZoneClearCondition(m_nZoneID);

					int nArchiveIndex = sameZoneClearCondition.GetIndex(EZoneClearCondition.GetItem, nMobID);

					int nArchiveValue = sameZoneClearCondition.GetArchiveValue(nArchiveIndex);

					if (nArchiveValue >= nNeedGetItemCnt)
					{
						return true;
					}
				}
				break;
			case EZoneClearCondition.Npc_Protect:
				{
					// Always passes here; no protection state is checked.
					return true;
				}
			case EZoneClearCondition.Switch:
				{
					ZoneSwitchDungeonTrigger zoneSwitchDungeonTrigger = BiSingleton<ZoneMng>.Instance.GetZoneSwitchTrigger(m_nZoneID);
					// Fails when the zone has no switch trigger or its switch is off.
					if (zoneSwitchDungeonTrigger && zoneSwitchDungeonTrigger.GetSwitch())
						return true;
					else
						return false;
				}
			case EZoneClearCondition.TimeAttack:
			case EZoneClearCondition.TimeDeffece:
				{
					// Time goals always pass here; their outcome is judged against the timer in
					// CheckZoneClearCondition.
					return true;
				}
		}
		// Unlisted condition types and unmet counts fall through to false.
		return false;
	}

	protected bool GetTimeOver()
	{
		// Only the End timer state counts as time over.
		if (DungeonManager.m_ZoneTimer.GetState() == ETIMERSTATE.End)
		{
			return true;
		}
		return false;
	}

	// 타임어택일때 클리어조건을 만족하면 성공! 타임디펜스일때 클리어조건을 만족하면 실패.
	protected bool GetSuccessCaseTimeOver()
	{
		// Any TimeDeffece entry selects the defend rules, even when a TimeAttack entry is also
		// present.
		for (int i = 0; i < m_ClearConditionList.Count; ++i)
		{
			var Value = m_ClearConditionList[i];

			if (Value.m_eZoneClearCondition == EZoneClearCondition.TimeDeffece)
			{
				return true;
			}
		}
		return false;
	}

	protected bool IsHaveTimeCondition()
	{
		for (int i = 0; i < m_ClearConditionList.Count; ++i)
		{
			var Value = m_ClearConditionList[i];

			if (Value.m_eZoneClearCondition == EZoneClearCondition.TimeAttack || Value.m_eZoneClearCondition == EZoneClearCondition.TimeDeffece)
			{
				return true;
			}
		}
		return false;
	}
}
