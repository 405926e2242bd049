/*
 * Builds the tutorial controller's focus rectangle from left, top, width and height, then calls
 * ReSet so the controller applies it.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Weldato")]
    public class TutorialFocus : FsmStateAction
    {
        public FsmFloat left;
        public FsmFloat top;
        public FsmFloat width;
        public FsmFloat height;
        public TutorialControllerAnchor AnchorDirection;
        public bool BottomRight = false;

        public override void OnEnter()
        {
            TutorialControllerAnchor direction = AnchorDirection;

            // x is left minus half the width and y is top plus half the height; for example, left
            // 100, top 50, width 40 and height 20 give Rect(80, 60, 40, 20).
            TutorialManager.Instance.m_TutorialController.m_fouceRect = new Rect((left.Value - (width.Value / 2)), top.Value + (height.Value / 2), width.Value, height.Value);

            TutorialManager.Instance.m_TutorialController.ReSet();
        }
    }
}
