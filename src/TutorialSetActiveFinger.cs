/*
 * Passes Active to the tutorial controller's SetActiveFinger when the state is entered.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Weldato")]
public class TutorialSetActiveFinger : FsmStateAction
{
	public FsmBool Active;
	public override void OnEnter()
	{

		TutorialManager.Instance.m_TutorialController.SetActiveFinger(Active.Value);
	}

}
