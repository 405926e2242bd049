/*
 * On entry, sets the DungeonTimer on the target object to End when one is present, then finishes.
 * Without a target object it returns at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Weldato")]
    public class StopDungeonTimer : FsmStateAction
    {
        public FsmOwnerDefault gameObject;
    
        public override void OnEnter()
        {
            UnityEngine.GameObject ownerObject = base.Fsm.GetOwnerDefaultTarget(this.gameObject);
            if (ownerObject == null)
                return;

            DungeonTimer Timer = ownerObject.GetComponent<DungeonTimer>();
            if (Timer)
            {
                Timer.SetState(ETIMERSTATE.End);
            }
			Finish();
        }
    }
}
