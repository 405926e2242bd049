/*
 * Gets the ZoneClearCondition on the owner target and asks the ZoneMng singleton to turn that
 * zone's block on or off by its zone ID. If no target resolves, it finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Weldato")]
public class ActiveZoneBlock : FsmStateAction
{
	public FsmOwnerDefault gameObject;
	public bool bActive;
	
	public ActiveZoneBlock()
	{
		
	}
	
	public override void OnEnter() 
	{
		GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
		if (go == null)
		{
			Finish();
			return ;
		}
		
		ZoneClearCondition zoneClear = go.GetComponent<ZoneClearCondition>();
		
		BiSingleton<ZoneMng>.Instance.SetActiveZoneBlock(zoneClear.m_nZoneID, bActive);
		Finish();
		
	}

}
