/*
 * Moves the local player's GameObject to the world position vPos when the state is entered.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Weldato")]
public class TutorialPlayerPosition : FsmStateAction
{
	public FsmVector3 vPos;
	
	public override void OnEnter()
	{
		gamemanager.Instance.localplayer.gameObject.transform.position = vPos.Value;
	}
}
