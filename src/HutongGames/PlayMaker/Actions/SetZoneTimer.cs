/*
 * Sets the ZoneTimer on the target object from the clear condition of zone ZoneID. If that
 * condition has a limit-time entry, its first sub value, read as an integer, becomes the timer's
 * current time. Unlike SetZoneClearConditionObject, the condition type is not checked.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Weldato")]
    public class SetZoneTimer : FsmStateAction
    {
        public FsmOwnerDefault gameObject;
        [UIHint(UIHint.Variable)]
        public FsmInt ZoneID;
        public override void OnEnter()
        {
            UnityEngine.GameObject ownerObject = base.Fsm.GetOwnerDefaultTarget(this.gameObject);
            if (ownerObject == null)
                return;

            ZoneTimer Timer = ownerObject.GetComponent<ZoneTimer>();

            ZoneClearCondition ZCC = BiSingleton<ZoneMng>.Instance.GetZoneClearCondition(ZoneID.Value);
            if (ZCC)
            {
                ClearContionValue CCV = ZCC.GetLimitTime();
                if (CCV != null)
                {
                    // For example, a first sub value of "45" sets 45; a value that is not an
                    // integer string makes int.Parse throw.
                    Timer.SetCurTime(int.Parse(CCV.m_SubValue[0]));
                }
            }
			Finish();
        }
    }
}
