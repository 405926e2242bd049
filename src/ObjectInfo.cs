/*
 * Base MonoBehaviour that gives zone objects a zone id and overridable Start and Update hooks.
 */
using UnityEngine;

public class ObjectInfo : MonoBehaviour
{
	public int   m_nZoneID;
	
	public virtual void Start()
	{
	
	}
	
	public virtual void Update()
	{
	
	}

	
}
