/*
 * Shows or hides the tutorial controller's finger. When isActive is false, the finger is hidden
 * and nothing else happens; otherwise the finger is shown and moved to x and y.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Weldato")]
    public class TutorialFingerPosition : FsmStateAction
    {
        public FsmBool isActive;
        public FsmFloat x;
        public FsmFloat y;
        public TutorialControllerAnchor AnchorDirection;
        public FsmBool BottomRight;

        public override void OnEnter()
        {
            if (!isActive.Value)
            {
                TutorialManager.Instance.m_TutorialController.SetActiveFinger(false);
                return;
            }

            TutorialManager.Instance.m_TutorialController.SetActiveFinger(true);

            TutorialControllerAnchor direction = AnchorDirection;

            // x and y are passed to the controller unchanged.
            TutorialManager.Instance.m_TutorialController.SetFingerPostion(x.Value, y.Value);
        }
    }
}
