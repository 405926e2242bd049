/*
 * Entering the state sets the dungeon game state to Success through DungeonManager.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Weldato")]
    public class GotoTown : FsmStateAction
    {
        public override void OnEnter()
        {
            DungeonManager.SetGameState(E_GAME_STATE.Success);
        }
    }
}
