using System;
using UnityEngine;

/// <summary>
/// Tells the screens when the day rolls over (daily counts, gift boxes and shop limits reset then):
/// onTimeComplete fires once each time the local date changes while the game runs. UIMgr links
/// every open screen's OnResetTime to it.
/// </summary>
public class TimeController : MonoBehaviour
{
	public delegate void OnTimeComplete();

	public event OnTimeComplete onTimeComplete;

	static TimeController instance;

	DateTime mDay;
	float mCheckTime;

	/// <summary>
	/// Finds the controller in the scene, or makes one that lives across scene loads.
	/// </summary>
	public static TimeController Inst()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(TimeController)) as TimeController;

		if (instance == null)
		{
			GameObject container = new GameObject("_TimeController");
			instance = container.AddComponent(typeof(TimeController)) as TimeController;
			DontDestroyOnLoad(container);
		}
		return instance;
	}

	void Awake()
	{
		mDay = DateTime.Now.Date;
	}

	void Update()
	{
		// The date is checked once a second.
		mCheckTime += Time.deltaTime;
		if (mCheckTime < 1f)
			return;
		mCheckTime = 0f;
		CheckDay(DateTime.Now);
	}

	/// <summary>
	/// Fires onTimeComplete when now is on a later date than the last check.
	/// </summary>
	public void CheckDay(DateTime now)
	{
		if (now.Date == mDay)
			return;
		mDay = now.Date;
		if (onTimeComplete != null)
			onTimeComplete();
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}
}
