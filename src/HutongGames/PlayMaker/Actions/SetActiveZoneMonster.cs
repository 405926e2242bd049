/*
 * On entry, passes ZoneID and bActive to ZoneMng.ActiveMonster, then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Weldato")]
	public class SetActiveZoneMonster : FsmStateAction
	{
		[UIHint(UIHint.Variable)]
		public FsmInt ZoneID;
		public bool bActive;
		public override void OnEnter()
		{			
			BiSingleton<ZoneMng>.Instance.ActiveMonster(ZoneID.Value, bActive);
			this.Finish();
		}
	}
}
