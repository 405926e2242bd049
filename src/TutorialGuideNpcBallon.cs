/*
 * Shows a talk balloon over the scene object named NPC_Boy with the Talk text for During seconds,
 * then hides it and finishes. On entry it adds TutorialNpcRoot and NpcBallon components to that
 * object, and builds the balloon from the TalkBallon resource under BallonRoot.go only when none
 * exists yet.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Weldato")]
public class TutorialGuideNpcBallon : FsmStateAction
{
	public FsmString Talk;
	public FsmFloat During;
	float time;
	public override void OnEnter()
	{
		time = 0f;

		GameObject go = GameObject.Find("NPC_Boy");
		if(go!=null)
		{
			go.AddComponent<TutorialNpcRoot>();
			go.AddComponent<NpcBallon>();
		}
		else
		{
			// Without the NPC the action ends at once and OnUpdate never runs.
			Finish();
			return;
		}

		if(go.GetComponent<NpcBallon>().talkBallon == null)
		{
			TutorialNpcRoot.go.GetComponent<NpcBallon>().TalkBallonPrefab = Resources.Load ("TalkBallon") as GameObject;
			
			GameObject npcBallon = NGUITools.AddChild(BallonRoot.go, TutorialNpcRoot.go.GetComponent<NpcBallon>().TalkBallonPrefab);
			TutorialNpcRoot.go.GetComponent<NpcBallon>().talkBallon = npcBallon.GetComponentInChildren<TalkBallon>();
			
			TutorialNpcRoot.go.GetComponent<NpcBallon>().TalkBallonPivot = go.transform.FindChild("BallonPivot");
			
			// UIFollowTarget keeps the balloon placed over the BallonPivot child through the UI
			// camera.
			UIFollowTarget ft = npcBallon.AddComponent<UIFollowTarget>();
			ft.target = TutorialNpcRoot.go.GetComponent<NpcBallon>().TalkBallonPivot;
			ft.uiCamera = BiSingleton<UIMgr>.Instance.currentCamera;
			
		}
		TutorialNpcRoot.go.GetComponent<NpcBallon>().talkBallon.gameObject.active =true;
		
		TutorialNpcRoot.go.GetComponent<NpcBallon>().talkBallon.mLabel.text = Talk.Value;

		 


	}


	public override void OnUpdate ()
	{
		time +=Time.deltaTime;
		if(During.Value < time)
		{
			TutorialNpcRoot.go.GetComponent<NpcBallon>().talkBallon.gameObject.active = false;
			Finish();
		}
	}
}
