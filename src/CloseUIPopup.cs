/*
 * Finds the UIContainer at ChildPath under the scene object named UIMgr and closes it as a popup
 * through the UIMgr singleton. Finish is never called.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Weldato")]
public class CloseUIPopup : FsmStateAction
{
	public FsmString ChildPath;
	
	public CloseUIPopup()
	{
		
	}
	
	public override void OnEnter() 
	{
		GameObject goUIMng = GameObject.Find("UIMgr");
		UIContainer popUp = goUIMng.transform.FindChild(ChildPath.Value).GetComponent<UIContainer>();
		if(popUp != null)
		{
			BiSingleton<UIMgr>.Instance.ClosePopUp(popUp);
		}
	}

}
