/*
 * Declares a game-object variable and a zone ID; Reset clears the variable, and entering the state
 * only finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Weldato")]
	public class SetCameraSwitchTriggerObject : FsmStateAction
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
			Finish();
		}		
	}
}
