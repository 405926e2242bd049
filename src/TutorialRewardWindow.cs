/*
 * Puts the TutorialSuccessPopup prefab under the UI Root child of the UIMgr object on entry.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Weldato")]
public class TutorialRewardWindow : FsmStateAction
{
	public override void OnEnter()
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Common/TutorialSuccessPopup"));
		GameObject goUIMgr = GameObject.Find("UIMgr");
		Transform root = goUIMgr.transform.FindChild("UI Root");
		go.transform.parent = root;
		// Setting parent keeps world scale, so local scale is reset.
		go.transform.localScale = Vector3.one;
	}

}
