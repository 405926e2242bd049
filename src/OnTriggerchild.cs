/*
 * Forwards Unity's trigger enter, stay and exit messages on this collider to optional delegates so
 * another object can react to them; unset delegates are skipped.
 */
using UnityEngine;

public class OnTriggerchild : MonoBehaviour {
	
	public delegate void OnTrigger(Collider collider);
	
	public OnTrigger onTriggerEnter;
	public OnTrigger onTriggerStay;
	public OnTrigger onTriggerExit;
	

	void OnTriggerEnter(Collider collider)
	{
		if(onTriggerEnter != null)
		{
			onTriggerEnter(collider);	
		}
	}
	void OnTriggerStay(Collider collider)
	{
		if(onTriggerStay != null)
		{
			onTriggerStay(collider);	
		}
	}
	void OnTriggerExit(Collider collider)
	{
		if(onTriggerExit != null)
		{
			onTriggerExit(collider);	
		}
	}
}
