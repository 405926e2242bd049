/*
 * Zone object carrying an event file name for other code to read.
 */
using UnityEngine;

public class ZoneCallEvent : ObjectInfo
{
	public string m_EventFile;
}
