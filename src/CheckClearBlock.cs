/*
 * Checks on entry whether a zone's clear conditions are met and sends IsSuccess, IsFaied or
 * IsEmpty. OnEnter reads the condition list from the owner target's ZoneClearCondition and
 * combines the CheckClearCondition results as OR when any entry has m_bAnd false, or as AND
 * otherwise. In both cases it skips entries of type m_ExceptEventClearType. The ZoneTimer state
 * and any TimeAttack or TimeDeffece entries then decide which event is sent. Finish is never
 * called, so only a sent event moves the FSM on.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Weldato")]
public class CheckClearBlock : FsmStateAction
{
	[RequiredField]
	[UIHint(UIHint.Variable)]
	public FsmOwnerDefault gameObject;
	
	public FsmEvent IsSuccess;
	public FsmEvent IsEmpty;
	public FsmEvent IsFaied;
	
	/// <summary>
	/// Condition type that both the OR pass and the AND pass skip.
	/// </summary>
	public EZoneClearCondition m_ExceptEventClearType;
	
	ZoneClearCondition m_ZoneClearCondition;
	bool m_bHaveOrClearCondition = false;
	private bool m_bTimeOver = false;
	
	/// <summary>
	/// Reset to true on each entry, so an empty or fully skipped AND list counts as met.
	/// </summary>
	bool m_bOpen = true;
	
	public FsmGameObject goZoneTimer;
	ZoneTimer m_ZoneTimer;
	
	public CheckClearBlock()
	{
		
	}
	
	public override void OnEnter() 
	{
		// Read before the target check, so goZoneTimer must hold a ZoneTimer even when the target
		// is missing.
		m_ZoneTimer = goZoneTimer.Value.GetComponent<ZoneTimer>();
		m_bOpen = true;
		m_bHaveOrClearCondition = false;
		
		GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
		if (go == null)
		{
			// With no target, no event is sent and the FSM stays in this state.
			return ;
		}
		
		m_ZoneClearCondition = go.GetComponent<ZoneClearCondition>();
		
		// and와 or가 섞인 조건문은 미지원.
		
		// 그래서 여러개의 or중 하나만 만족해도 되지만 그렇지않은 :and 조건에 대해서는 모두 만족하게 혼합 조건문 방식을 제작함,
		
		for(int i = 0; i < m_ZoneClearCondition.m_ClearConditionList.Count; ++i)
		{
			ClearContionValue contion = m_ZoneClearCondition.m_ClearConditionList[i];
			if(contion.m_bAnd == false)
			{
				// One entry with m_bAnd false is enough to put the whole list in OR mode.
				m_bHaveOrClearCondition = true;
			}
		}
		
		// or연산을 갖고 있으면 하나만 충족하면된다. 
		if(m_bHaveOrClearCondition)
		{
			// In OR mode the result starts false, so a list whose entries are all skipped or all
			// fail stays closed.
			m_bOpen = false;
			for(int i = 0; i < m_ZoneClearCondition.m_ClearConditionList.Count; ++i)
			{
				ClearContionValue contion = m_ZoneClearCondition.m_ClearConditionList[i];
				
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
			for(int i = 0; i < m_ZoneClearCondition.m_ClearConditionList.Count; ++i)
			{
				ClearContionValue contion = m_ZoneClearCondition.m_ClearConditionList[i];
				
				if(m_ExceptEventClearType == contion.m_eZoneClearCondition)
				{
					continue;
				}
				
				// Each checked entry overwrites m_bOpen, and the break keeps the first false. For
				// example, results true, false, true end as false after two checks.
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
		
		
		// Example with TimeAttack and no TimeDeffece: conditions met before the timer ends gives
		// IsSuccess, timer ended with conditions unmet gives IsFaied, and every other case gives
		// IsEmpty.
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
				
				// With TimeDeffece in the list, success needs both the timer ended and the
				// conditions still held.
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
			// Without a time condition there is no failure result; unmet conditions send IsEmpty.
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
	/// Tests one condition against live zone data from ZoneMng. Types with no case fall to the
	/// default and return false.
	/// </summary>
	bool CheckClearCondition(ClearContionValue clearConditonValue)
	{
		switch (clearConditonValue.m_eZoneClearCondition)
		{
		
		case EZoneClearCondition.MonsterAllKill:
			{
				int bodyCount = BiSingleton<ZoneMng>.Instance.GetZoneAliveMonsterCount(m_ZoneClearCondition.m_nZoneID);
				if(bodyCount <= 0)
				{
					return true;
				}
			}
			break;

			
		case EZoneClearCondition.Static_Monster:
			
			// The first comma-separated item of m_SubValue[0] is the ID key and m_SubValue[1] is
			// the required count. int.Parse throws if either is not a number.
			string[] strContionSubValueParse = clearConditonValue.m_SubValue[0].Split(new char[1]{','},System.StringSplitOptions.RemoveEmptyEntries);
			int nIDKey = int.Parse(strContionSubValueParse[0]);
			int nMaxCount = int.Parse(clearConditonValue.m_SubValue[1]);
			
			ZoneClearCondition zoneClearCondition  = BiSingleton<ZoneMng>.Instance.GetZoneClearCondition(m_ZoneClearCondition.m_nZoneID);
			
			int nIndex = zoneClearCondition.GetIndex(EZoneClearCondition.Static_Monster, nIDKey);
			int nArchiveCount = zoneClearCondition.GetArchiveValue(nIndex);
			if(nMaxCount <= nArchiveCount)
			{
				return true;
			}
			
			break;
		case EZoneClearCondition.GetItem:
			
			string[] strContionSubValueParse2 = clearConditonValue.m_SubValue[0].Split(new char[1]{','},System.StringSplitOptions.RemoveEmptyEntries);
			int nIDKey2 = int.Parse(strContionSubValueParse2[0]);
			// GetItem reads its required count from m_SubValue[2], not from [1].
			int nMaxCount2 = int.Parse(clearConditonValue.m_SubValue[2]);
			
			ZoneClearCondition zoneClearCondition2  = BiSingleton<ZoneMng>.Instance.GetZoneClearCondition(m_ZoneClearCondition.m_nZoneID);
	
			int nIndex2 = zoneClearCondition2.GetIndex(EZoneClearCondition.GetItem, nIDKey2);
			int nArchiveCount2 = zoneClearCondition2.GetArchiveValue(nIndex2);
			if(nMaxCount2 <= nArchiveCount2)
			{
				return true;
			}
			break;
		// Npc_Protect, TimeAttack and TimeDeffece always pass here, so for them only the timer
		// logic in OnEnter decides.
		case EZoneClearCondition.Npc_Protect:
		{
			return true;
		}
		
		case EZoneClearCondition.Switch:
		{
			ZoneSwitchDungeonTrigger trigger = BiSingleton<ZoneMng>.Instance.GetZoneSwitchTrigger(m_ZoneClearCondition.m_nZoneID);
			// Passes only when the zone has a switch trigger and that trigger reports on.
			if(trigger && trigger.GetSwitch() == true)
			{
				return true;
			}
			else
			{
				return false;
			}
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
	
	bool GetTimeOver()
	{
		if(m_ZoneTimer.GetState() == ETIMERSTATE.End)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// A TimeDeffece entry selects the branch where success requires the timer to have ended.
	/// </summary>
	bool GetSuccessCaseTimeOver()
	{
		for(int i = 0; i < m_ZoneClearCondition.m_ClearConditionList.Count; ++i)
		{
			ClearContionValue contion = m_ZoneClearCondition.m_ClearConditionList[i];
			if(contion.m_eZoneClearCondition == EZoneClearCondition.TimeDeffece)
			{
				return true;
			}
		}
		return false;
	}
	
	
	/// <summary>
	/// Timer state changes the result only when this returns true.
	/// </summary>
	bool IsHaveTimeCondition()
	{
		for(int i = 0; i < m_ZoneClearCondition.m_ClearConditionList.Count; ++i)
		{
			ClearContionValue contion = m_ZoneClearCondition.m_ClearConditionList[i];
			if(EZoneClearCondition.TimeAttack == contion.m_eZoneClearCondition || EZoneClearCondition.TimeDeffece == contion.m_eZoneClearCondition)
			{
				return true;
			}
		}
		return false;
	}
	
}
