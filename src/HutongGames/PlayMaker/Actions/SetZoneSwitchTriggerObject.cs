/*
 * Stores the game object of ZoneMng's zone switch trigger for ZoneID in variable. When no trigger
 * is found, variable is left unchanged; the action then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Weldato")]
	public class SetZoneSwitchTriggerObject : FsmStateAction
	{
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmGameObject variable;
		[UIHint(UIHint.Variable)]
		public FsmInt ZoneID;
		public override void Reset()
		{
			this.variable = null;
		}
		public override void OnEnter()
		{			
			ZoneSwitchDungeonTrigger ZCC = BiSingleton<ZoneMng>.Instance.GetZoneSwitchTrigger(ZoneID.Value);
			if (ZCC)
			{
				this.variable.Value = ZCC.gameObject;
			}

			Finish();
		}
	}
}
