/*
 * On entry, sets the ZoneTimer on the target object to End when one is present, then finishes.
 * Without a target object it returns at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Weldato")]
    public class StopZoneTimer : FsmStateAction
    {
        public FsmOwnerDefault gameObject;
    
        public override void OnEnter()
        {
            UnityEngine.GameObject ownerObject = base.Fsm.GetOwnerDefaultTarget(this.gameObject);
            if (ownerObject == null)
                return;

            ZoneTimer Timer = ownerObject.GetComponent<ZoneTimer>();
            if (Timer != null)
            {
                Timer.SetState(ETIMERSTATE.End);
            }
			Finish();
        }
    }
}
