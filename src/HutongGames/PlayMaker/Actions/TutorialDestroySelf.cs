/*
 * Destroys the owner and, when one exists, the tutorial controller's game object, then finishes.
 * With detachChildren set, children are unparented first so they are not destroyed along with
 * their parents.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Weldato")]
    public class TutorialDestroySelf : FsmStateAction
    {
		public FsmBool detachChildren;

		public override void Reset()
		{
			detachChildren = false;
		}

		public override void OnEnter()
		{
			if (Owner != null)
			{
				if (detachChildren.Value)
				{
					// DetachChildren moves the children to the scene root, which keeps them alive
					// when the owner is destroyed.
					Owner.transform.DetachChildren();
				}

				UnityEngine.Object.Destroy(Owner);
			}

            if (TutorialManager.Instance.Exist_tutorialController)
            {
                var gameObject = TutorialManager.Instance.m_TutorialController.gameObject;
				if (detachChildren.Value)
				{
					gameObject.transform.DetachChildren();
				}
                UnityEngine.GameObject.Destroy(gameObject);
            }
			Finish();
		}
    }
}
