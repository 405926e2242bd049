using UnityEngine;

/// <summary>
/// The timer component of a zone's PlayMaker objects (SetZoneTimer, StopZoneTimer, CheckClearBlock;
/// DungeonTimer for the dungeon's): the same count as ZoneTimernew, stepped by the object's own
/// Update.
/// </summary>
public class ZoneTimer : MonoBehaviour
{
	ZoneTimernew m_Timer = new ZoneTimernew();

	public int m_CurTime
	{
		get { return m_Timer.m_CurTime; }
		set { m_Timer.m_CurTime = value; }
	}

	public ETIMERSTATE GetState()
	{
		return m_Timer.GetState();
	}

	public void SetState(ETIMERSTATE eState)
	{
		m_Timer.SetState(eState);
	}

	public void SetCurTime(int nTime)
	{
		m_Timer.SetCurTime(nTime);
	}

	void Update()
	{
		m_Timer.Update();
	}
}
