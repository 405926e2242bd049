/*
 * Runs the same kind of clear check for the whole dungeon, using DungeonClearCondition,
 * DungeonTimer and dungeon-wide counts from ZoneMng. Nothing runs unless the FSM on DungeonManger
 * is in GAME_ING. A ZoneClear entry short-circuits the check: the event follows the state name of
 * that zone's FSM. Otherwise entries are combined as OR or AND, m_ExceptEventClearType entries are
 * skipped, and the timer chooses IsSuccess, IsFaied or IsEmpty. Finish is never called.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Weldato")]
public class CheckDungeonClearCondition : FsmStateAction
{
	[RequiredField]
	[UIHint(UIHint.Variable)]
	public FsmOwnerDefault gameObject;
	
	public FsmEvent IsSuccess;
	public FsmEvent IsEmpty;
	public FsmEvent IsFaied;
	
	public EZoneClearCondition m_ExceptEventClearType;
	
	DungeonClearCondition m_ClearCondition;
	bool m_bHaveOrClearCondition = false;
	private bool m_bTimeOver = false;
	
	bool m_bOpen = true;
	
	public FsmGameObject goTimer;
	public FsmGameObject DungeonManger;
	DungeonTimer m_DungeonTimer;
	
	public CheckDungeonClearCondition()
	{
		
	}
	
	public override void OnEnter() 
	{
		// Outside GAME_ING nothing is evaluated or sent.
		if(DungeonManger.Value.GetComponent<PlayMakerFSM>().ActiveStateName != "GAME_ING")
		{
			return ;
		}
		
		GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
		if (go == null)
		{
			return ;
		}
		
		m_ClearCondition = go.GetComponent<DungeonClearCondition>();
		
		
		// The first ZoneClear entry decides everything, and later entries and the timer are
		// ignored.
		for(int i = 0; i < m_ClearCondition.m_ClearConditionList.Count; ++i)
		{
			ClearContionValue contion = m_ClearCondition.m_ClearConditionList[i];
			if(contion.m_eZoneClearCondition == EZoneClearCondition.ZoneClear)
			{
				// m_SubValue[0] holds the zone ID. A zone FSM in "Success" or "Faied" sends the
				// matching event; any other state sends nothing, and the method still returns.
				int nzoneID = int.Parse(contion.m_SubValue[0]);
				ZoneClearCondition zoneClearCon = BiSingleton<ZoneMng>.Instance.GetZoneClearCondition(nzoneID);
				if(zoneClearCon.gameObject.GetComponent<PlayMakerFSM>().ActiveStateName == "Success")
				{
					Fsm.Event(IsSuccess);
				}
				else if(zoneClearCon.gameObject.GetComponent<PlayMakerFSM>().ActiveStateName == "Faied")
				{
					Fsm.Event(IsFaied);
				}
				
				
				return;
			}
			
			
			
		}
		
		
			
		// Set only past the ZoneClear shortcut, so goTimer has to hold a DungeonTimer only when
		// the normal path runs.
		m_DungeonTimer = goTimer.Value.GetComponent<DungeonTimer>();
		m_bOpen = true;
		m_bTimeOver = false;
		m_bHaveOrClearCondition = false;
		
		// Reads the same component that was fetched above.
		m_ClearCondition = go.GetComponent<DungeonClearCondition>();
		// and와 or가 섞인 조건문은 미지원.
		
		// 그래서 여러개의 or중 하나만 만족해도 되지만 그렇지않은 :and 조건에 대해서는 모두 만족하게 혼합 조건문 방식을 제작함,
		
		for(int i = 0; i < m_ClearCondition.m_ClearConditionList.Count; ++i)
		{
			ClearContionValue contion = m_ClearCondition.m_ClearConditionList[i];
			if(contion.m_bAnd == false)
			{
				m_bHaveOrClearCondition = true;
			}
		}
		
		// or연산을 갖고 있으면 하나만 충족하면된다. 
		if(m_bHaveOrClearCondition)
		{
			// In OR mode the result starts false, so all entries skipped or failing means closed.
			m_bOpen = false;
			for(int i = 0; i < m_ClearCondition.m_ClearConditionList.Count; ++i)
			{
				ClearContionValue contion = m_ClearCondition.m_ClearConditionList[i];
				
				if(m_ExceptEventClearType == contion.m_eZoneClearCondition)
				{
					continue;
				}
				
				if(CheckClearCondition(contion) == true)
				{
					m_bOpen = true;
					break;
				}
			}
			
		}
		else
		{
			// 그렇지 않으면 조건을 모두 충족해야한다.
			for(int i = 0; i < m_ClearCondition.m_ClearConditionList.Count; ++i)
			{
				ClearContionValue contion = m_ClearCondition.m_ClearConditionList[i];
				
				if(m_ExceptEventClearType == contion.m_eZoneClearCondition)
				{
					continue;
				}
				
				// In AND mode the first false result stops the loop and stays as the result.
				m_bOpen = CheckClearCondition(contion);
				if(m_bOpen == false)
				{
					break;
				}
			}
		}
		
		
		
		bool bTimeCondition = IsHaveTimeCondition();
		m_bTimeOver = GetTimeOver();
		bool bSucceesTimeOver = GetSuccessCaseTimeOver();
		
		
		// With TimeAttack only: met while the timer runs gives IsSuccess, unmet after End gives
		// IsFaied, and anything else gives IsEmpty.
		if(bTimeCondition)
		{
			// 생존해서 살아남을경우 
			if(bSucceesTimeOver == false)
			{
				if( m_bOpen == true && m_bTimeOver == false )
				{
					Fsm.Event(IsSuccess);
					
				}
				else if(m_bOpen == false && m_bTimeOver == true)
				{
					Fsm.Event(IsFaied);
				}
				else
				{
					Fsm.Event(IsEmpty);
				}
			}
			// 그외의 경우는 
			else
			{
				
				// With TimeDeffece present, success needs the timer at End while the conditions
				// still hold.
				if( m_bOpen == true && m_bTimeOver == true )
				{
					Fsm.Event(IsSuccess);
					
				}
				else if(m_bOpen == false && m_bTimeOver == true)
				{
					Fsm.Event(IsFaied);
				}
				else
				{
					Fsm.Event(IsEmpty);
				}
				
			}	
		}
		else
		{
			// Without a time condition, unmet conditions give IsEmpty and never IsFaied.
			if(m_bOpen == true)
			{
				Fsm.Event(IsSuccess);
			}
			else
			{
				Fsm.Event(IsEmpty);
			}
		}
		
		
		
		
	}
	
	/// <summary>
	/// MonsterAllKill counts living monsters across the whole dungeon, and Switch always fails.
	/// </summary>
	bool CheckClearCondition(ClearContionValue clearConditonValue)
	{
		switch (clearConditonValue.m_eZoneClearCondition)
		{
		
		case EZoneClearCondition.MonsterAllKill:
			{
				int bodyCount = BiSingleton<ZoneMng>.Instance.GetDungeonAliveMonsterCount();
				if(bodyCount <= 0)
				{
					return true;
				}
			}
			break;

			
		case EZoneClearCondition.Static_Monster:
			
			// The first comma-separated item of m_SubValue[0] is the ID key and m_SubValue[1] is
			// the required count. For example, "12,3" with "5" needs at least 5 recorded for key
			// 12.
			string[] strContionSubValueParse = clearConditonValue.m_SubValue[0].Split(new char[1]{','},System.StringSplitOptions.RemoveEmptyEntries);
			int nIDKey = int.Parse(strContionSubValueParse[0]);
			int nMaxCount = int.Parse(clearConditonValue.m_SubValue[1]);
			
			// Progress counts come from the dungeon condition that ZoneMng holds, looked up by
			// condition type and key.
			DungeonClearCondition dungeonClearCondition  = BiSingleton<ZoneMng>.Instance.GetDungeonClearCondition();
			
			int nIndex = dungeonClearCondition.GetIndex(EZoneClearCondition.Static_Monster, nIDKey);
			int nArchiveCount = dungeonClearCondition.GetArchiveValue(nIndex);
			if(nMaxCount <= nArchiveCount)
			{
				return true;
			}
			
			break;
		case EZoneClearCondition.GetItem:
			
			string[] strContionSubValueParse2 = clearConditonValue.m_SubValue[0].Split(new char[1]{','},System.StringSplitOptions.RemoveEmptyEntries);
			int nIDKey2 = int.Parse(strContionSubValueParse2[0]);
			// The GetItem count comes from m_SubValue[2].
			int nMaxCount2 = int.Parse(clearConditonValue.m_SubValue[2]);
			
			DungeonClearCondition dungeonClearCondition2  = BiSingleton<ZoneMng>.Instance.GetDungeonClearCondition();
	
			int nIndex2 = dungeonClearCondition2.GetIndex(EZoneClearCondition.GetItem, nIDKey2);
			int nArchiveCount2 = dungeonClearCondition2.GetArchiveValue(nIndex2);
			if(nMaxCount2 <= nArchiveCount2)
			{
				return true;
			}
			break;
		case EZoneClearCondition.Npc_Protect:
		{
			return true;
		}
		
		// An AND list with a Switch entry never opens unless Switch is the excepted type.
		case EZoneClearCondition.Switch:
		{
			return false;
		}
		
		
		case EZoneClearCondition.TimeAttack:
		{
			return true;
		}
		case EZoneClearCondition.TimeDeffece:
		{
			return true;
		}
			
		default:
			break;
		}
		
		return false;
	}
	
	/// <summary>
	/// True only once the dungeon timer reports End.
	/// </summary>
	bool GetTimeOver()
	{
		if(m_DungeonTimer.GetState() == ETIMERSTATE.End)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// A TimeDeffece entry means the timer has to have ended for success.
	/// </summary>
	bool GetSuccessCaseTimeOver()
	{
		for(int i = 0; i < m_ClearCondition.m_ClearConditionList.Count; ++i)
		{
			ClearContionValue contion = m_ClearCondition.m_ClearConditionList[i];
			if(contion.m_eZoneClearCondition == EZoneClearCondition.TimeDeffece)
			{
				return true;
			}
		}
		return false;
	}
	
	
	/// <summary>
	/// The timer state matters only when this finds TimeAttack or TimeDeffece.
	/// </summary>
	bool IsHaveTimeCondition()
	{
		for(int i = 0; i < m_ClearCondition.m_ClearConditionList.Count; ++i)
		{
			ClearContionValue contion = m_ClearCondition.m_ClearConditionList[i];
			if(EZoneClearCondition.TimeAttack == contion.m_eZoneClearCondition || EZoneClearCondition.TimeDeffece == contion.m_eZoneClearCondition)
			{
				return true;
			}
		}
		return false;
	}
	
}
