/*
 * Removes the owner target's parent object from ZoneMng as a Monster of the given ZoneID, then
 * finishes. With no target it returns without finishing.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Weldato")]
public class DestroyZoneMonster : FsmStateAction
{
	public FsmOwnerDefault gameObject;
	
	[UIHint(UIHint.Variable)]
	public FsmInt ZoneID;
	
	public DestroyZoneMonster()
	{
		
	}
	
	public override void OnEnter() 
	{
		GameObject monster = Fsm.GetOwnerDefaultTarget(gameObject);
		if (monster == null)
		{
			return ;
		}
		
		BiSingleton<ZoneMng>.Instance.Del(ZoneID.Value,eObjectType.Monster,monster.transform.parent.gameObject);
		
		Finish();
	}
}
