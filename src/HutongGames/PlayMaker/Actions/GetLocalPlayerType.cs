/*
 * Action with an empty OnEnter; entering its state does nothing.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Weldato")]
    public class GetLocalPlayerType : FsmStateAction
    {
        public override void OnEnter()
        {
        }

    }
}
