/*
 * Stores a target camera position, rotation, field of view and blend timing on a trigger typed as
 * a camera switch.
 */
using UnityEngine;

public class CameraSwitchTrigger : DungeonTrigger 
{
	public Vector3 m_CameraPOS;
	public Vector3 m_CameraROT;
	public float m_CameraFOV;
	public float m_CameraAniTime;
	public bool DirectBlend;
	public bool AlreadyZoneTrigger;


	public CameraSwitchTrigger()
	{
		m_eTriggerType = eTriggerType.CameraSwitch;
	}
}
