/*
 * Sets TutorialSkillWindowGoldButtonRoot.go and TutorialSkillWindowCubicButtonRoot.go active or
 * inactive together from the one Active flag on entry.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Weldato")]
public class TutorialSkillWindowButtonActive : FsmStateAction
{
	public FsmBool Active;
	public override void OnEnter()
	{
		TutorialSkillWindowGoldButtonRoot.go.active = Active.Value;
		TutorialSkillWindowCubicButtonRoot.go.active = Active.Value;
	}

}
