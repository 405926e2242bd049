/*
 * Runs TutorialManager.StepSetting each time the state is entered.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Weldato")]
public class TutorialLocalSetting : FsmStateAction
{
	public override void OnEnter()
	{
		TutorialManager.Instance.StepSetting();
	}

}
