/*
 * Advances the tutorial: raises the UIMgr spawning flag, enters tutorial mode, copies the step to
 * do from NetDataManager into TutorialManager and applies it, then destroys this FSM's owner and
 * any tutorial controller before finishing.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Weldato")]
public class TutorialNextStep : FsmStateAction
{

	public override void OnEnter()
	{
		BiSingleton<UIMgr>.Instance.isTutorialSpawning = true;


		TutorialManager.Instance.bTutorialMode = true;
		TutorialManager.Instance.Step = NetDataManager.Instance.HavetoDo_TurorialStep;
		TutorialManager.Instance.SetTutorialStep(TutorialManager.Instance.Step);


		if(Owner != null)
		{
			Object.Destroy(Owner);
		}

		if(TutorialManager.Instance.Exist_tutorialController)
		{
			GameObject go = TutorialManager.Instance.m_TutorialController.gameObject;
			Object.Destroy(go);
		}


		Finish();
	}


}
