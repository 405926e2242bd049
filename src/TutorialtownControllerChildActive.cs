/*
 * Exposes an Active flag and a ChildPath string; its OnEnter runs no code.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Weldato")]
public class TutorialtownControllerChildActive : FsmStateAction
{
	public FsmBool Active;
	public FsmString ChildPath;
	public override void OnEnter()
	{


	}

	
}
