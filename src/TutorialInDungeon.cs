/*
 * Passes bActive to the tutorial controller's InDungeon on entry, only when TutorialManager
 * reports that a controller exists.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Weldato")]
public class TutorialInDungeon : FsmStateAction
{
	public FsmBool bActive;
	
	public override void OnEnter()
	{
		if(TutorialManager.Instance.Exist_tutorialController)
		{
			TutorialManager.Instance.m_TutorialController.InDungeon(bActive.Value);
			
		}


	}

}
