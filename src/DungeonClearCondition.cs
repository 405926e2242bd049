/*
 * Decides dungeon success or failure from the clear-condition list inherited from
 * ZoneClearCondition. CheckDungeonClearCondition first defers to another zone when a ZoneClear
 * entry exists. Otherwise it combines each entry's CheckClearCondition result with OR if any entry
 * is not marked And, and with AND if all are. It then applies the time rules before calling
 * DungeonManager.SetGameState. CheckClearCondition reads progress counts through the dungeon clear
 * condition held by the ZoneMng singleton.
 */
using UnityEngine;

public class DungeonClearCondition : ZoneClearCondition 
{
	// Use this for initialization
	void Start ()
	{		
		m_eClearCondition = EClearCondition.dungeon;
	}

	// Update is called once per frame
	void Update () {
	
	}
	
	public void CheckDungeonClearCondition()
	{
		// Once the dungeon is marked successful, later checks do nothing.
		if (gamemanager.Instance.m_IsDungeonSuccess)
			return;

		for (int i = 0; i < m_ClearConditionList.Count; ++i)
		{
			ClearContionValue clearConditonValue = m_ClearConditionList[i];

			switch(clearConditonValue.m_eZoneClearCondition)
			{
			// 다른 존 조건에 따른 체크 
			case EZoneClearCondition.ZoneClear:
				{
					// m_SubValue[0] holds the zone ID, and the dungeon state mirrors that zone's
					// result. The method returns even when that zone is neither Success nor Fail,
					// so later entries and the time rules are not evaluated.
					int zoneID = int.Parse( clearConditonValue.m_SubValue[0] );

					ZoneClearCondition zoneClearCondition = BiSingleton<ZoneMng>.Instance.GetZoneClearCondition(zoneID);
					if (zoneClearCondition.eSucces == E_ZONE_SUCCESS.Success)
					{
						DungeonManager.SetGameState(E_GAME_STATE.Success);
					}
					else if (zoneClearCondition.eSucces == E_ZONE_SUCCESS.Fail)
					{
						DungeonManager.SetGameState(E_GAME_STATE.Fail);
					}
					return;
				}
			}
		}


		var timer = DungeonManager.m_DungeonTimer;

		bool bOk = true;
		bool bTimeOver = false;

		// 하나라도 만족하면 성공
		bool bOr = false;
		// A single entry with m_bAnd false switches the whole list to OR: with entries {And, Or},
		// meeting any one condition is enough.
		for (int i = 0; i < m_ClearConditionList.Count; ++i)
		{
			ClearContionValue clearConditonValue = m_ClearConditionList[i];
		
			if (clearConditonValue.m_bAnd == false)
				bOr = true;
		}

		if (bOr)
		{
			bOk = false;
			for (int i = 0; i < m_ClearConditionList.Count; ++i)
			{
				ClearContionValue clearConditonValue = m_ClearConditionList[i];
				
				if (CheckClearCondition(clearConditonValue))
				{
					bOk = true;
					break;
				}
			}
		}
		else
		{
			// AND mode: bOk holds the result of the last entry checked, and the loop stops at the
			// first failure. An empty list leaves bOk true.
			for (int i = 0; i < m_ClearConditionList.Count; ++i)
			{
				ClearContionValue clearConditonValue = m_ClearConditionList[i];
				
				bOk = CheckClearCondition(clearConditonValue);
				if (!bOk)
					break;
			}
		}

		bool bHaveTimeCondition = IsHaveTimeCondition ();
		bTimeOver = GetTimeOver ();
		bool bSuccessCaseTimeOver = GetSuccessCaseTimeOver ();
			
		// With a time condition, two cases apply. Success-at-timeout dungeons resolve only when
		// time is over: success if the conditions hold, fail otherwise. Other timed dungeons
		// succeed as soon as the conditions hold before time runs out, and fail if time runs out
		// first.
		if (bHaveTimeCondition)
		{
			// 시간이 다 된 시점에 성공하는 조건
			if (bSuccessCaseTimeOver)
			{
				if (bOk && bTimeOver)
				{
					DungeonManager.SetGameState(E_GAME_STATE.Success);
					return;
				}

				if (!bOk && bTimeOver)
				{
					DungeonManager.SetGameState(E_GAME_STATE.Fail);
					return;
				}

				return;
			}
			// 시간전에 성공할 수 있는 조건
			else
			{
				if (bOk && !bTimeOver)
				{
					DungeonManager.SetGameState(E_GAME_STATE.Success);
					return;
				}

				if (!bOk && bTimeOver)
				{
					DungeonManager.SetGameState(E_GAME_STATE.Fail);
					return;
				}

				return;
			}
		}
		else
		{
			// Without a time condition this path never fails the dungeon; the state stays
			// unchanged until the conditions hold.
			if (bOk)
				DungeonManager.SetGameState(E_GAME_STATE.Success);
			else
				return;
		}
	}

	/// <summary>
	/// Returns whether one entry's goal is met. Count goals compare the stored achieved value
	/// against a target parsed from m_SubValue. Npc_Protect, TimeAttack and TimeDeffece always
	/// report true, and Switch always reports false.
	/// </summary>
	public override bool CheckClearCondition(ClearContionValue clearConditonValue)
	{
		switch(clearConditonValue.m_eZoneClearCondition)
		{
		// 몬스터 다죽이면
		case EZoneClearCondition.MonsterAllKill:
			{
				if(BiSingleton<ZoneMng>.Instance.GetDungeonAliveMonsterCount()  <= 0)
				{
					return true;
				}
			}
			break;
			// 특정몬스터 잡으면
		case EZoneClearCondition.Static_Monster:
			{
				// m_SubValue[0] is a comma list and only its first ID is used; m_SubValue[1] is
				// the target. For example, "1001,1002" with "3" needs an achieved value of 3
				// recorded for 1001.
				string[] monsterIDs = clearConditonValue.m_SubValue[0].Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
				int monsterID = int.Parse(monsterIDs[0]);
				int targetCount = int.Parse(clearConditonValue.m_SubValue[1]);


				DungeonClearCondition dungeonClear = BiSingleton<ZoneMng>.Instance.GetDungeonClearCondition();
				int index = dungeonClear.GetIndex(EZoneClearCondition.Static_Monster, monsterID);
				int archive = dungeonClear.GetArchiveValue(index);
				
				if (archive >= targetCount)
				{
					return true;
				}
			}
			break;

		// 아이템 얻으면 
		case EZoneClearCondition.GetItem:
			{
				string[] ids = clearConditonValue.m_SubValue[0].Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
				int itemID = int.Parse(ids[0]);
				// Item goals read their target from m_SubValue[2], not from [1].
				int targetCount = int.Parse(clearConditonValue.m_SubValue[2]);


				DungeonClearCondition dungeonClear = BiSingleton<ZoneMng>.Instance.GetDungeonClearCondition();
				int index = dungeonClear.GetIndex(EZoneClearCondition.GetItem, itemID);
				int archive = dungeonClear.GetArchiveValue(index);
				
				if (archive >= targetCount)
				{
					return true;
				}
			}
			break;
		// NPC 살려두기
		case EZoneClearCondition.Npc_Protect:
			{		
				return true;
			}

		case EZoneClearCondition.Switch:
			{
				return false;
			}

		case EZoneClearCondition.TimeAttack:
		case EZoneClearCondition.TimeDeffece:
		    {
			    return true;
		    }

		default:
			break;
		}

		return false;
	}

}
