/*
 * Looks up the dungeon switch trigger for ZoneID and sets it to bOn on entry; a missing trigger is
 * skipped.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Weldato")]
public class ZoneSwitchOnOff : FsmStateAction
{
	[UIHint(UIHint.Variable)]
	public FsmInt ZoneID;
	public bool bOn;
	public override void OnEnter()
	{
		ZoneSwitchDungeonTrigger S = BiSingleton<ZoneMng>.Instance.GetZoneSwitchTrigger(ZoneID.Value);
		if(S)
		{
			S.SetSwitch(bOn);
		}
	}


}
