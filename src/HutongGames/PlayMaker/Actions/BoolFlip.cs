/*
 * A PlayMaker action that inverts a bool variable once when its state is entered, then finishes at
 * once so the state can move on.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Logic)]
    [Tooltip("Flips the value of a Bool Variable.")]
    public class BoolFlip : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        [RequiredField]
        [Tooltip("Bool variable to flip.")]
        public FsmBool boolVariable;
        
        public override void Reset()
        {
            boolVariable = null;
        }

        public override void OnEnter()
        {
            // Writing through Value updates the shared FSM variable in place.
            boolVariable.Value = !boolVariable.Value;
            Finish();
        }
    }
}
