/*
 * On entry, passes ZoneID, the Trigger object type and bActive to ZoneMng.SetActiveAll, then
 * finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Weldato")]
	public class SetActiveZoneTrigger : FsmStateAction
	{
		[UIHint(UIHint.Variable)]
		public FsmInt ZoneID;
		public bool bActive;
		
		public override void OnEnter()
		{			
			BiSingleton<ZoneMng>.Instance.SetActiveAll(ZoneID.Value, eObjectType.Trigger, bActive);
			
			this.Finish();
		}
	}
}
