/*
 * A named stopwatch kept in a singleton. StartCheck stamps both the start and the last mark for a
 * key. Set records the time since the last mark with a label and moves the mark. End prints every
 * lap and the total since the start through Debug.LogError, then forgets the key. Set and End do
 * nothing for a key that was never started.
 */
using UnityEngine;
using System.Collections.Generic;
internal class TimeCheck : BiSingleton< TimeCheck >
{
	public class TimeLog
	{
		public  System.TimeSpan span;
		public string log;
	}
	public class LocalTime
	{
		/// <summary>
		/// m_Time is the last mark, used for laps; m_STime is the start, used for the total.
		/// </summary>
		public System.DateTime m_Time;
		public System.DateTime m_STime;
		public List< TimeLog > m_Log = new List<TimeLog>();
	}

	private Dictionary< string,LocalTime> m_LocalTime = new Dictionary<string, LocalTime>();    


	/// <summary>
	/// Keeps the singleton's GameObject across scene loads before the base setup runs.
	/// </summary>
	public override void Init()
	{
		DontDestroyOnLoad( gameObject );
		base.Init();
	}

	static public void		StartCheck( string key )
	{

		LocalTime newlog = new LocalTime();
		newlog.m_Time = System.DateTime.Now;
		newlog.m_STime = System.DateTime.Now;
		// Restarting a key replaces its entry and drops any laps not yet printed.
		if( Instance.m_LocalTime.ContainsKey( key ) )
		{
			Instance.m_LocalTime[ key ] = newlog; 
		}
		else
		{
			Instance.m_LocalTime.Add( key, newlog );
		}
	}
	static public void		Set( string key, string Log  )
	{
		if(  Instance.m_LocalTime.ContainsKey( key ) == false )
		{
			return;
		}
		// Laps are measured from the previous mark. For example, Set at 1.2 s and again at 3.0 s
		// after StartCheck records spans of 1.2 s and 1.8 s.
		System.TimeSpan time = System.DateTime.Now- Instance.m_LocalTime[key].m_Time;
		Instance.m_LocalTime[ key ].m_Time = System.DateTime.Now; 
		

		TimeLog log = new TimeLog();
		log.span = time;
		log.log = Log;
		Instance.m_LocalTime[ key ].m_Log.Add( log );
	}

	static public void		End( string key )
	{
		if(  Instance.m_LocalTime.ContainsKey( key ) == false )
		{
			return;
		}

		Debug.LogError("======================" + key + "=========================" );

		for( int i = 0; i < Instance.m_LocalTime[ key ].m_Log.Count;++i )
		{
			// Whole seconds in total and Milliseconds (0–999) padded to three digits.
			// For example, 1 s 50 ms prints as "1.050" and 61 s prints as "61.000".
			string strtime = (long)Instance.m_LocalTime[ key ].m_Log[i].span.TotalSeconds + "." +  Instance.m_LocalTime[ key ].m_Log[i].span.Milliseconds.ToString( "D3" );
			Debug.LogError( Instance.m_LocalTime[ key ].m_Log[i].log + "( " + strtime  + " )" );
		}
		// The total is measured from the StartCheck time, not from the last lap.
		System.TimeSpan time = System.DateTime.Now- Instance.m_LocalTime[key].m_STime;
		string strEndtime = (long)time.TotalSeconds + "." +  time.Milliseconds.ToString( "D3" );
		Debug.LogError("======================" + strEndtime + "=========================" );
		// Removing the key lets it be started again, and later Set calls are ignored until then.
		Instance.m_LocalTime.Remove( key );

	}
}
