/*
 * Asks TutorialManager to send the next tutorial step when the state is entered.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Weldato")]
public class TutorialNextStepPacket : FsmStateAction
{

	public override void OnEnter()
	{
		TutorialManager.Instance.SendNextStep();
	}


}
