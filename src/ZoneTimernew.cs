using UnityEngine;

/// <summary>
/// A zone's time limit, kept by DungeonManager (m_ZoneTimer, and m_DungeonTimer as
/// DungeonTimerNew) and stepped by DungeonManager.Update while the game is on. SetCurTime sets the
/// seconds left and starts the count; at zero the state becomes End, which the time conditions
/// (TimeAttack, TimeDeffece) read. While it counts, the dungeon timer label (UIDgTimer) shows
/// the time left as m:ss.
/// </summary>
public class ZoneTimernew
{
	public int m_CurTime;
	public ETIMERSTATE m_eTimerState = ETIMERSTATE.Redy;
	float m_fElapsed;

	public ETIMERSTATE GetState()
	{
		return m_eTimerState;
	}

	public void SetState(ETIMERSTATE eState)
	{
		m_eTimerState = eState;
	}

	public void SetCurTime(int nTime)
	{
		m_CurTime = nTime;
		m_fElapsed = 0f;
		m_eTimerState = nTime > 0 ? ETIMERSTATE.Ing : ETIMERSTATE.End;
		ShowTime();
	}

	public void Update()
	{
		if (m_eTimerState != ETIMERSTATE.Ing)
			return;

		m_fElapsed += Time.deltaTime;
		while (m_fElapsed >= 1f && m_CurTime > 0)
		{
			m_fElapsed -= 1f;
			m_CurTime--;
			ShowTime();
		}

		if (m_CurTime <= 0)
		{
			m_CurTime = 0;
			m_eTimerState = ETIMERSTATE.End;
		}
	}

	void ShowTime()
	{
		if (UIDgTimer.go == null)
			return;

		UILabel label = UIDgTimer.go.GetComponent<UILabel>();
		if (label != null)
			label.text = string.Format("{0}:{1:00}", m_CurTime / 60, m_CurTime % 60);
	}
}
