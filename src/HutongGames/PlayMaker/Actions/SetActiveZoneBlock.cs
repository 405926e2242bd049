/*
 * On entry, passes ZoneID and bActive to ZoneMng.SetActiveZoneBlock, then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Weldato")]
	public class SetActiveZoneBlock : FsmStateAction
	{
		[UIHint(UIHint.Variable)]
		public FsmInt ZoneID;
		public bool bActive;
		public override void OnEnter()
		{			
			BiSingleton<ZoneMng>.Instance.SetActiveZoneBlock(ZoneID.Value, bActive);			
			this.Finish();
		}
	}
}
