/*
 * Sets the DungeonTimer on the target object from the dungeon clear condition that ZoneMng
 * returns. If that condition has a limit-time entry, the timer's current time becomes the entry's
 * first sub value read as an integer. Otherwise the timer is left alone and the action finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Weldato")]
    public class SetDungeonTimer : FsmStateAction
    {
        public FsmOwnerDefault gameObject;
    
        public override void OnEnter()
        {
            UnityEngine.GameObject ownerObject = base.Fsm.GetOwnerDefaultTarget(this.gameObject);
            if (ownerObject == null)
                return;

            DungeonTimer Timer = ownerObject.GetComponent<DungeonTimer>();

            DungeonClearCondition DCC = BiSingleton<ZoneMng>.Instance.GetDungeonClearCondition();
            // A missing or destroyed Unity object tests false here, so the timer keeps its time.
            if (DCC)
            {
                ClearContionValue CCV = DCC.GetLimitTime();
                if (CCV != null)
                {
                    // The first sub value must be an integer string; for example, "90" sets 90,
                    // and int.Parse throws on anything else.
                    Timer.SetCurTime(int.Parse(CCV.m_SubValue[0]));
                }
            }
			this.Finish();
        }
    }
}
