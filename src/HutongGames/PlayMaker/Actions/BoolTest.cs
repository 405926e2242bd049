/*
 * A PlayMaker branching action that sends isTrue or isFalse depending on a bool variable: once on
 * entry and, when everyFrame is set, again on each update while the state is active.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Brancing)]
	[Tooltip("Sends Events based on the value of a Boolean Variable.")]
	public class BoolTest : FsmStateAction
	{
		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("The Bool variable to test.")]
		public FsmBool boolVariable;
		
		[Tooltip("Event to send if the Bool variable is True.")]
		public FsmEvent isTrue;
		
		[Tooltip("Event to send if the Bool variable is False.")]
		public FsmEvent isFalse;
		
		[Tooltip("Repeat every frame while the state is active.")]
		public bool everyFrame;
		
		public override void Reset()
		{
			boolVariable = null;
			isTrue = null;
			isFalse = null;
			everyFrame = false;
		}

		public override void OnEnter()
		{
			Fsm.Event(boolVariable.Value ? isTrue : isFalse);
			
			// Finishing here stops OnUpdate from running, so only everyFrame keeps re-testing.
			if (!everyFrame)
			{
				Finish();
			}
		}
		
		public override void OnUpdate()
		{
			Fsm.Event(boolVariable.Value ? isTrue : isFalse);
		}
	}
}
